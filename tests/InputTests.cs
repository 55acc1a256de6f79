/*
 * Tests touch and pad input end to end. Recorder components log the touch messages their objects
 * receive. TouchTests place 2D or 3D box targets on the row y = -4.5 and drive fingers either
 * through the host's tap, click and swipe commands or by setting Input.touches and running one
 * Player.Frame per step. InputExDemoTests checks the pad demo's on-screen text and its back
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Writes down the touch messages that its object receives, as a game script would take them.</summary>
public class Recorder : MonoBehaviour
{
    /// <summary>
    /// The messages in the order they arrived; the tests clear it between steps to check each step
    /// alone.
    /// </summary>
    public readonly List<string> Got = new List<string>();
    void xOnTouchBegan(TouchData d) { Got.Add("began"); }
    void xOnTap(TouchData d) { Got.Add("tap"); }
    void xOnTouchEnded(TouchData d) { Got.Add("ended"); }
    void xOnTouchMoved(TouchData d) { Got.Add("moved"); }
    void xOnTouchStay(TouchData d) { Got.Add("stay"); }
    void xOnTouchCancelled(TouchData d) { Got.Add("cancelled"); }
    void xOnTouchOver(TouchData d) { Got.Add("over"); }
    void xOnTouchOut(TouchData d) { Got.Add("out"); }
    void xOnTouchLeave(TouchData d) { Got.Add(d.is_empty ? "leave(empty)" : "leave"); }
    void xOnTouchDragIn(TouchData d) { Got.Add("dragin from " + d.trans_object.name); }
    void xOnTouchDragOver(TouchData d) { Got.Add("dragover to " + d.trans_object.name); }
    void xOnTouchAnyEvent(TouchData d) { Got.Add("any"); }
}

public class TouchTests : GameTest
{
    static Recorder Target(string name, float x, bool threeD = false)
    {
        var go = new GameObject(name);
        // 3D targets sit at z = 1, behind 2D ones at z = 0 on the same x and y.
        go.transform.position = new Vector3(x, -4.5f, threeD ? 1 : 0);
        if (threeD) go.AddComponent<BoxCollider>(); else go.AddComponent<BoxCollider2D>();
        return go.AddComponent<Recorder>();
    }

    /// <summary>
    /// The main camera turns the target's world position into screen pixels, so the finger lands on
    /// the centre of its collider.
    /// </summary>
    static Vector2 At(Component target) { return Camera.main.WorldToScreenPoint(target.transform.position); }

    static void Fingers(params (int finger, TouchPhase phase, Vector2 at)[] touches)
    {
        // Each call replaces the whole touch list and runs exactly one frame; Fingers() with no
        // touches is a frame in which every finger is gone.
        Input.touches = System.Array.ConvertAll(touches, t => new Touch { fingerId = t.finger, phase = t.phase, position = t.at });
        Player.Frame();
    }

    [Fact]
    public void Touches_and_the_mouse_reach_the_touched_object_and_errors_reach_the_on_screen_text()
    {
        var a = Target("a", -2);
        Run("tap a");
        Assert.Equal(new[] { "began", "tap", "ended", "leave" }, a.Got);
        a.Got.Clear();
        Run("click a");
        Assert.Equal(new[] { "began", "tap", "ended", "leave" }, a.Got);
        a.Got.Clear();
        // A Stationary finger gives stay and a Canceled one cancelled, with no tap or leave.
        Fingers((0, TouchPhase.Stationary, At(a)));
        Fingers((0, TouchPhase.Canceled, At(a)));
        Assert.Equal(new[] { "stay", "cancelled" }, a.Got);
        // Loading a level that is not built ends up as text in the on-screen log.
        Run("level nosuch");
        Assert.Contains("Scene 'nosuch' couldn't be loaded", Get<Text>("log").text);
    }

    [Fact]
    public void A_release_on_another_object_is_a_drag_in_and_over_not_a_tap()
    {
        Recorder a = Target("a", -2), b = Target("b", 0);
        Fingers((0, TouchPhase.Began, At(a)));
        Fingers((0, TouchPhase.Moved, At(b)));
        Fingers((0, TouchPhase.Ended, At(b)));
        Fingers();
        // Moving from a to b sends out to a and over and moved to b; ending on b sends dragin from
        // a to b, dragover to b to a and ended to b, with no tap; a gets leave only in the empty
        // frame after.
        Assert.Equal(new[] { "began", "out", "dragover to b", "leave" }, a.Got);
        Assert.Equal(new[] { "over", "moved", "dragin from a", "ended" }, b.Got);
    }

    [Fact]
    public void A_finger_that_vanished_off_any_collider_sends_leave_to_where_it_began()
    {
        var a = Target("a", -2);
        Fingers((0, TouchPhase.Began, At(a)));
        // A screen point under no collider: a gets out on the move, and nothing on the end.
        Fingers((0, TouchPhase.Moved, new Vector2(360, 1000)));
        Fingers((0, TouchPhase.Ended, new Vector2(360, 1000)));
        Assert.Equal(new[] { "began", "out" }, a.Got);
        Fingers();
        // leave(empty) reaches the object where the finger began only in the frame after the
        // finger is gone.
        Assert.Equal(new[] { "began", "out", "leave(empty)" }, a.Got);
    }

    [Fact]
    public void Colliders_2D_come_before_3D_and_3D_takes_what_2D_misses()
    {
        // flat and deep overlap at x = 0; the tap reaches only the 2D one. Without the moved
        // messages, the swipe on alone gives the same sequence as a tap.
        Recorder flat = Target("flat", 0), deep = Target("deep", 0, true), alone = Target("alone", 2, true);
        Run("tap flat", "swipe alone 2");
        Assert.Equal(new[] { "began", "tap", "ended", "leave" }, flat.Got);
        Assert.Empty(deep.Got);
        Assert.Equal(new[] { "began", "tap", "ended", "leave" }, alone.Got.FindAll(e => e != "moved"));
    }

    [Fact]
    public void A_listener_hears_every_event_of_its_finger_only()
    {
        var listener = Target("listener", -2);
        Fingers((1, TouchPhase.Began, At(listener)));
        // Registered for finger 1 only: finger 0 beginning elsewhere is not heard, while finger 1
        // moving off gives out plus any, and its end in the empty frame gives leave(empty) plus
        // any.
        TouchController.current.add2DListener(listener.gameObject, 1);
        listener.Got.Clear();
        Fingers((0, TouchPhase.Began, new Vector2(360, 1000)), (1, TouchPhase.Moved, new Vector2(360, 900)));
        Assert.Equal(new[] { "out", "any" }, listener.Got);
        Fingers();
        Assert.Equal(new[] { "out", "any", "leave(empty)", "any" }, listener.Got);
    }
}

public class InputExDemoTests : GameTest
{
    [Fact]
    public void The_demo_shows_held_buttons_else_moved_analogs_and_back_loads_the_main_demo()
    {
        // A held button wins over a moved stick; a stick at 0.05 with A released leaves the old
        // text; at -0.5 the analog is shown with two decimals; the back button loads MainDemo.
        Run("level InputExDemo", "pad A 1");
        Assert.Equal("Buttons: A", Get<Text>("InputText").text);
        Run("pad LeftX 0.5");
        Assert.Equal("Buttons: A", Get<Text>("InputText").text);
        Run("pad LeftX 0.05", "pad A 0");
        Assert.Equal("Buttons: A", Get<Text>("InputText").text);
        Run("pad LeftX -0.5");
        Assert.Equal("Analogs: LeftX=-0.50", Get<Text>("InputText").text);
        Run("pad LeftX 0", "button BackButton");
        Assert.Equal("MainDemo", Application.loadedLevelName);
    }
}

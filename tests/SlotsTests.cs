/*
 * Drives the coin-toss game through scripted commands and checks what the scene and the logged
 * output show afterwards. Choose and Toss bundle the common command sequences, so each test can
 * step from picking a side, to the coin moves, the toss, the result, and back to the choice. Other
 * tests cover the back key in each phase, the ad banner and interstitial timing, and the rule that
 * only one AdsController stays alive across scene loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SlotsTests : GameTest
{
    /// <summary>
    /// The one-second wait lets the coins finish moving to the show targets, which the choice test
    /// checks after the same wait.
    /// </summary>
    static void Choose(string side) { Run("tap " + side, "wait 1"); }

    /// <summary>
    /// A 300 swipe is long enough to toss. Three seconds covers the toss, since the result text is
    /// already set 2.5 seconds after such a swipe.
    /// </summary>
    static void Toss() { Run("swipe coin 300", "wait 3"); }

    [Fact]
    public void Start_loads_slots_and_shows_the_banner()
    {
        Run("wait 0.1");
        Assert.Equal("slots", Application.loadedLevelName);
        Assert.Contains("Ad: banner shown", Output);
        Assert.Contains("Banner Created: Succeded", Output);
        Assert.True(AdsController.Inst.BannerCreated);
    }

    [Fact]
    public void Choosing_a_side_clicks_grows_the_button_and_moves_the_coins_to_the_show_targets()
    {
        Run("tap heads");
        Assert.Contains("Sound: click", Output);
        // The tapped button is checked before any wait, so it is still 1.1 times its size at this
        // point.
        Assert.Equal(1.1f, Find("heads").transform.localScale.x, 3);
        Run("wait 1");
        Assert.Null(Find("heads"));
        Assert.Equal(Find("HeadsShowTarget").transform.position, Find("heads(Clone)").transform.position);
        Assert.Equal(Find("TailsShowTarget").transform.position, Find("tails(Clone)").transform.position);
        Assert.Equal(0.7f, Find("heads(Clone)").transform.localScale.x, 3);
        // After the move, the unchosen coin is fully transparent, while the big coin and the arrow
        // are fully opaque.
        Assert.Equal(0f, Get<SpriteRenderer>("tails(Clone)").color.a);
        Assert.Equal(1f, Get<SpriteRenderer>("coin").color.a);
        Assert.Equal(1f, Get<SpriteRenderer>("arrow").color.a);
    }

    [Theory]
    [InlineData("heads", 1, "WIN")]
    [InlineData("heads", 2, "LOSS")]
    [InlineData("tails", 1, "LOSS")]
    [InlineData("tails", 2, "WIN")]
    public void A_long_swipe_tosses_and_the_result_agrees_with_the_face_and_the_side(string side, int seed, string expected)
    {
        // Seeding Random fixes the face the toss lands on, so each seed and side pair has one
        // expected result.
        Random.InitState(seed);
        Choose(side);
        // A 100 swipe is too short to toss, so the result stays empty even after three seconds.
        Run("swipe coin 100", "wait 3");
        Assert.Equal("", Get<TextMesh>("result").text);
        // Halfway through a real toss, the result is still empty and the coin is still above y =
        // -2.
        Run("swipe coin 300", "wait 1.5");
        Assert.Equal("", Get<TextMesh>("result").text);
        Assert.True(Find("coin").transform.position.y > -2);
        Run("wait 1");
        var face = Get<SpriteRenderer>("coin").sprite.name;
        var result = Get<TextMesh>("result");
        Assert.Equal(expected, result.text);
        Assert.Equal(face == side ? "WIN" : "LOSS", result.text);
        // The result's green channel is 150/255 for a win and 50/255 for a loss.
        Assert.Equal(face == side ? 150 / 255f : 50 / 255f, result.color.g, 3);
        // The unchosen small coin turns opaque again and takes the landed face's sprite.
        var unchosen = Get<SpriteRenderer>((side == "heads" ? "tails" : "heads") + "(Clone)");
        Assert.Equal(face, unchosen.sprite.name);
        Assert.Equal(1f, unchosen.color.a);
    }

    [Fact]
    public void A_tap_on_the_result_sends_the_coins_home_and_brings_back_the_choice()
    {
        Choose("tails");
        Toss();
        Run("tap result", "wait 1");
        Assert.Equal("", Get<TextMesh>("result").text);
        Assert.NotNull(Find("heads"));
        Assert.NotNull(Find("tails"));
        Assert.Equal(Find("tails").transform.position, Find("tails(Clone)").transform.position);
        Assert.Equal("tails", Get<SpriteRenderer>("tails(Clone)").sprite.name);
        Assert.Equal(0f, Get<SpriteRenderer>("coin").color.a);
    }

    [Fact]
    public void Back_while_waiting_for_the_swipe_returns_and_back_on_the_choice_quits()
    {
        Choose("heads");
        // Back while waiting for the swipe returns to the choice without quitting and shows the
        // hidden coin again.
        Run("key Escape", "wait 1");
        Assert.False(Player.Quit);
        Assert.NotNull(Find("heads"));
        Assert.Equal(1f, Get<SpriteRenderer>("tails(Clone)").color.a);
        Toss();
        Assert.Equal("", Get<TextMesh>("result").text);
        // At the choice, back quits the player and ends the output with Quit.
        Run("key Escape");
        Assert.True(Player.Quit);
        Assert.EndsWith("Quit\n", Output);
    }

    [Theory]
    [InlineData("wait 0.25", true)]
    [InlineData("wait 1;swipe coin 300;wait 1", true)]
    [InlineData("wait 1;swipe coin 300;wait 3", false)]
    public void Back_quits_during_the_moves_and_the_toss_and_returns_from_the_result(string before, bool quits)
    {
        Run("tap heads");
        // Each InlineData string holds several commands separated by ';'. Back therefore quits
        // mid-move after 0.25 s and mid-toss, and returns once the result is up.
        Run(before.Split(';'));
        Run("key Escape", "wait 1");
        Assert.Equal(quits, Player.Quit);
        if (!quits) Assert.NotNull(Find("heads"));
    }

    [Fact]
    public void Every_fifth_toss_shows_an_interstitial_that_a_click_closes()
    {
        // Before each of the first five tosses no interstitial has appeared, so the first one can
        // only come with the fifth.
        for (int toss = 1; toss <= 5; toss++)
        {
            Assert.DoesNotContain("Interstitial", Output);
            Choose("heads");
            Toss();
            Run("tap result", "wait 1");
        }
        Assert.Contains("Interstitial Created: Succeded", Output);
        Assert.Contains("Ad: interstitial shown", Output);
        Assert.DoesNotContain("Ad: interstitial closed", Output);
        Run("adclick");
        Assert.Contains("Interstitial Event: LeftApplication", Output);
        Assert.Contains("Ad: interstitial closed", Output);
    }

    [Fact]
    public void The_banner_refreshes_every_minute()
    {
        // No refresh is logged by 59 s, one by 61 s and two by 121 s.
        Run("wait 59");
        Assert.DoesNotContain("Banner Refreshed", Output);
        Run("wait 2");
        Assert.Equal(1, Count("Banner Refreshed"));
        Run("wait 60");
        Assert.Equal(2, Count("Banner Refreshed"));
    }

    [Fact]
    public void The_scene_copy_of_AdsController_hands_over_and_a_later_duplicate_leaves_the_ads()
    {
        var kept = AdsController.Inst;
        Assert.True(kept.AutoStartBanner);
        // The instance kept in Inst is not the scene's AdsController object, and that object no
        // longer has the component.
        Assert.NotSame(Find("AdsController"), kept.gameObject);
        Assert.Null(Find("AdsController").GetComponent<AdsController>());
        kept.CreateInterstitial();
        Run("wait 0.1");
        // A later duplicate loses its component, while Inst, the banner and the open interstitial
        // stay as they were.
        new GameObject("duplicate").AddComponent<AdsController>();
        Run("wait 0.1");
        Assert.Null(Find("duplicate").GetComponent<AdsController>());
        Assert.Same(kept, AdsController.Inst);
        Assert.DoesNotContain("Ad: banner hidden", Output);
        Assert.DoesNotContain("Ad: interstitial closed", Output);
        // The click still reaches the interstitial that the kept instance created.
        Run("adclick");
        Assert.Contains("Ad: interstitial closed", Output);
    }

    [Fact]
    public void Info_opens_and_back_or_home_returns_keeping_one_AdsController_and_the_banner()
    {
        Run("tap info_btn", "wait 1");
        Assert.Equal("info", Application.loadedLevelName);
        Run("key Escape");
        Assert.Equal("slots", Application.loadedLevelName);
        Run("tap info_btn", "wait 1");
        Assert.Equal("info", Application.loadedLevelName);
        Run("tap home_btn", "wait 1");
        Assert.Equal("slots", Application.loadedLevelName);
        // After two trips to info, exactly one root object carries an AdsController, and the
        // banner has been shown only once.
        Assert.Single(Player.Roots().Where(go => go.GetComponent<AdsController>() != null));
        Assert.True(AdsController.Inst.BannerCreated);
        Assert.Equal(1, Count("Ad: banner shown"));
        Assert.DoesNotContain("Ad: banner hidden", Output);
    }
}

/*
 * Tests the info level's scripts through the host's text commands. The constructor loads the level
 * and waits a tenth of a second so its start-up has run; each test then taps, scrolls or fades and
 * checks the printed output and the resulting objects. The text area tests also build their own
 * TextAreaMesh objects through NewArea, which sets the field and text and calls updateTextArea
 * directly, so the wrapped text and collider exist without a frame being run.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class InfoTests : GameTest
{
    public InfoTests() { Run("level info", "wait 0.1"); }

    /// <summary>
    /// Looked up anew on each read, so after a level change it gives whatever object is then named
    /// about.
    /// </summary>
    static TextAreaMesh About { get { return Get<TextAreaMesh>("about"); } }

    static TextAreaMesh NewArea(string text, float width, float height)
    {
        var area = new GameObject("area").AddComponent<TextAreaMesh>();
        area.fieldWidth = width;
        area.fieldHeight = height;
        area.text = text;
        area.updateTextArea();
        return area;
    }

    [Fact]
    public void Info_buttons_open_their_pages_and_close_removes_the_panel()
    {
        Run("tap more", "tap rate", "tap mail");
        // The taps alone open nothing; a URL is printed only after the 0.3 second wait that
        // follows, and by then all three have been printed.
        Assert.DoesNotContain("OpenURL", Output);
        Run("wait 0.3");
        Assert.Contains("OpenURL: http://apps.example\n", Output);
        Assert.Contains("OpenURL: market://details?id=com.example.coinflip\n", Output);
        Assert.Contains("OpenURL: mailto:info@apps.example?subject=Feedback%3A%20com.example.coinflip&body=\n", Output);
        Run("tap close", "wait 0.3");
        Assert.Null(Find("panel"));
        Assert.Null(Find("about"));
    }

    [Fact]
    public void Store_buttons_open_the_page_of_each_store()
    {
        string[] buttons = { "az", "ev", "paint1", "pazze1", "eggs", "coffe", "bottle", "coctail" };
        string[] pages = { "alphabet", "evolution", "paint", "puzzle", "eggs", "coffee", "bottle", "cocktail" };
        foreach (var button in buttons) Run("tap " + button);
        var opened = Output.Split('\n').Where(l => l.StartsWith("OpenURL: ")).ToArray();
        // Comparing whole sequences also checks the order: each tap opens exactly one page, in the
        // order of the taps.
        Assert.Equal(pages.Select(p => "OpenURL: market://details?id=com.example." + p), opened);
    }

    [Fact]
    public void Buttons_with_an_unknown_name_do_nothing()
    {
        var other = new GameObject("other");
        // Placed where a tap by name reaches its BoxCollider2D, so both scripts get the press but,
        // with a name neither handles, play no sound, open nothing and leave the scale at 1.
        other.transform.position = new Vector3(0.5f, 4.5f, 0);
        other.AddComponent<BoxCollider2D>();
        other.AddComponent<InfoBtn>().sound = new AudioClip("click");
        other.AddComponent<AdsBtn>().sound = new AudioClip("click");
        Run("tap other", "wait 0.3");
        Assert.DoesNotContain("Sound", Output);
        Assert.DoesNotContain("OpenURL", Output);
        Assert.Equal(1f, other.transform.localScale.x);
    }

    [Fact]
    public void Anchors_place_and_scale_by_aspect_ratio()
    {
        // 720 / 1280 / 0.75 = 0.75, so az is expected at x = -2.1 * 0.75 = -1.575 and coctail at x
        // = 5 * 0.5625 = 2.8125; az keeps scale 1, ev is scaled on x only and coctail on x and y.
        var ratio = 720f / 1280 / 0.75f;
        Assert.Equal(-2.1f * ratio, Find("az").transform.position.x, 3);
        Assert.Equal(new Vector3(1, 1, 1), Find("az").transform.localScale);
        Assert.Equal(-0.7f * ratio, Find("ev").transform.position.x, 3);
        Assert.Equal(new Vector3(ratio, 1, 1), Find("ev").transform.localScale);
        Assert.Equal(new Vector3(5 * 720f / 1280, -5, 0), Find("coctail").transform.position);
        Assert.Equal(new Vector3(ratio, ratio, 1), Find("coctail").transform.localScale);
    }

    [Fact]
    public void An_anchor_without_an_active_orthographic_camera_logs_its_error_and_places_nothing()
    {
        // A perspective camera makes the anchor print an error that quotes the object's name, and
        // the position set before stays unchanged.
        var camera = new GameObject("perspective").AddComponent<Camera>();
        camera.orthographic = false;
        var go = new GameObject("anchored");
        go.transform.position = new Vector3(1, 1, 0);
        var anchor = go.AddComponent<ScreenAnchor>();
        anchor.screenCamera = camera;
        anchor.AnchorType = ScreenAnchor.AnchorTypes.AlignPosition;
        Run("wait 0.1");
        Assert.Contains("Error: Объекту \"anchored\"", Output);
        Assert.Equal(new Vector3(1, 1, 0), go.transform.position);
    }

    [Fact]
    public void A_level_change_is_covered_by_the_screenshot_which_catches_touches_and_fades_away()
    {
        Run("fade slots", "wait 0.1");
        Assert.Equal("slots", Application.loadedLevelName);
        // The cover quad sits at z = -9.5 and has begun to fade by 0.1 seconds; twice
        // vertices[1].x must equal 10 * 720 / 1280 = 5.625.
        var cover = Find("Quad");
        Assert.Equal(-9.5f, cover.transform.position.z);
        Assert.True(cover.GetComponent<MeshFilter>().mesh.colors[0].a < 1);
        Assert.Equal(10 * 720f / 1280, cover.GetComponent<MeshFilter>().mesh.vertices[1].x * 2, 3);
        // While the cover is up a tap on heads plays no click; 0.5 seconds later the quad and
        // ScreenShot are gone, and the same tap is heard.
        Run("tap heads", "wait 0.5");
        Assert.DoesNotContain("Sound: click", Output);
        Assert.Null(Find("Quad"));
        Assert.Null(Find("ScreenShot"));
        Run("tap heads");
        Assert.Contains("Sound: click", Output);
    }

    [Fact]
    public void The_about_text_wraps_in_its_field_and_scrolls_by_whole_lines()
    {
        // The wrapped text shows 6 lines, none wider than the 4-unit field at 0.125 per character;
        // after scrolling one line, the first five shown are the old lines two to six.
        var lines = About.unityTextMesh.text.Split('\n');
        Assert.Equal(6, About.numLines);
        Assert.Equal(lines.Length, About.numLines);
        Assert.All(lines, line => Assert.True(line.TrimEnd().Length * 0.125f <= 4));
        Assert.True(About.maxScrollLine > 0);
        Run("scroll about 1");
        Assert.Equal(lines.Skip(1), About.unityTextMesh.text.Split('\n').Take(5));
        Assert.Equal(1.5f, About.GetComponent<BoxCollider>().size.y, 3);
    }

    [Fact]
    public void Scrolling_is_clamped_to_the_lines_there_are()
    {
        // Scrolling past the end stops at maxScrollLine with the last sentence shown; shrinking
        // fieldHeight to 2.1 and rerunning updateTextArea moves scrollLine to the new maximum;
        // scrolling back past the start stops at 0.
        Run("scroll about 99");
        Assert.Equal(About.maxScrollLine, About.scrollLine);
        var last = About.unityTextMesh.text.Split('\n');
        Assert.EndsWith("more players.", last[last.Length - 1]);
        About.fieldHeight = 2.1f;
        About.updateTextArea();
        Assert.Equal(About.maxScrollLine, About.scrollLine);
        Assert.EndsWith("more players.", About.unityTextMesh.text);
        Run("scroll about -3");
        Assert.Equal(0, About.scrollLine);
        Assert.StartsWith("Coin Flip", About.unityTextMesh.text);
    }

    [Fact]
    public void A_word_wider_than_the_field_is_split()
    {
        // 26 letters at 0.05 each need 1.3 units against a 0.5 field, so the word must be broken
        // into lines of at most 10 characters, and joining the lines without spaces gives the word
        // back.
        var area = NewArea("abcdefghijklmnopqrstuvwxyz", 0.5f, 5);
        var lines = area.unityTextMesh.text.Split('\n');
        Assert.True(lines.Length > 1);
        Assert.All(lines, line => Assert.True(line.Trim().Length * 0.05f <= 0.5f));
        Assert.Equal("abcdefghijklmnopqrstuvwxyz", string.Concat(lines).Replace(" ", ""));
    }

    [Fact]
    public void The_collider_fits_the_text_or_the_field()
    {
        var area = NewArea("one two", 2, 1);
        area.colliderType = 1;
        area.updateTextArea();
        var box = area.GetComponent<BoxCollider>();
        // Seven characters at 0.05 each give a box 0.35 wide and 0.1 high, with its centre at half
        // of that width and height; colliderRectType 1 then sizes it to the 2 by 1 field instead.
        Assert.Equal(new Vector3(0.35f, 0.1f, 0.15f), box.size);
        Assert.Equal(new Vector3(0.175f, 0.05f, 0), box.center);
        area.colliderRectType = 1;
        area.updateTextArea();
        Assert.Equal(new Vector3(2, 1, 0.15f), box.size);
        area.colliderType = 2;
        area.updateTextArea();
        // colliderType 2 removes the BoxCollider and gives a PolygonCollider2D on the field's
        // corners, from top left going clockwise.
        Assert.Null(area.GetComponent<BoxCollider>());
        var polygon = area.GetComponent<PolygonCollider2D>();
        Assert.Equal(new[] { new Vector2(0, 1), new Vector2(2, 1), new Vector2(2, 0), new Vector2(0, 0) }, polygon.points);
    }

    [Fact]
    public void A_field_copies_another()
    {
        var go = new GameObject("copy");
        go.SetActive(false);
        var copy = go.AddComponent<TextAreaMesh>();
        // The private _copySelf is set by reflection while the object is inactive; since no frame
        // runs before the asserts, the copy must be made when SetActive(true) wakes the component.
        typeof(TextAreaMesh).GetField("_copySelf", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, About);
        go.SetActive(true);
        Assert.Equal(About.text, copy.text);
        Assert.Equal(About.fieldWidth, copy.fieldWidth);
        Assert.Equal(About.unityTextMesh.text, copy.unityTextMesh.text);
    }
}

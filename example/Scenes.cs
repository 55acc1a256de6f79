// Builds the game's scenes in code, as their scene files would hold them: each object is made inactive,
// its fields are set, and the whole scene wakes at the end. All art is a blank named placeholder.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Holds the objects made for the scene being built. Make looks names up here, and Wake
    /// activates them all and empties the list.
    /// </summary>
    static readonly List<GameObject> made = new List<GameObject>();
    static readonly AudioClip click = new AudioClip("click");

    public static void Register()
    {
        // Lets Resources.Load find a Material under the path ScreenShot.
        Resources.Register("ScreenShot", new Material("ScreenShot"));
        Player.AddScene("slots", Slots);
        Player.AddScene("info", Info);
        Player.AddScene("InputExDemo", InputExDemo);
        Player.AddScene("MainDemo", () => { MainCamera(); Wake(); });
    }

    static void Slots()
    {
        var cam = MainCamera();
        Make("TouchController", 0, 0).AddComponent<TouchController>().current_camera = cam;
        Make("AdsController", 0, 0).AddComponent<AdsController>().AutoStartBanner = true;
        Sprite headsSprite = new Sprite("heads"), tailsSprite = new Sprite("tails");
        var heads = Button<GameButton>("heads", -1.3f, 0, null, headsSprite);
        var tails = Button<GameButton>("tails", 1.3f, 0, null, tailsSprite);
        var board = Make("board", 0, 0).transform;
        var coin = Make("coin", 0, -2, board);
        coin.AddComponent<BoxCollider2D>().enabled = false;
        // Coin faces start fully transparent (alpha 0), while buttons get alpha 1.
        Sprite(coin, headsSprite, 0);
        Sprite(Make("coinBack", 0, 0, coin.transform), tailsSprite, 0);
        var screen = Make("GameScreen", 0, 0).AddComponent<GameScreen>();
        screen.Coin = coin.AddComponent<Coin>();
        screen.HeadsCoin = heads.GetComponent<SpriteRenderer>();
        screen.TailsCoin = tails.GetComponent<SpriteRenderer>();
        screen.HeadsTexture = headsSprite;
        screen.TailsTexture = tailsSprite;
        screen.CoinArrow = Sprite(Make("arrow", 0, -3.5f, board), new Sprite("arrow"), 0);
        screen.HeadsShowTarget = Make("HeadsShowTarget", -1.3f, 3, board).transform;
        screen.TailsShowTarget = Make("TailsShowTarget", 1.3f, 3, board).transform;
        screen.HeadsShowTarget.localScale = screen.TailsShowTarget.localScale = new Vector3(0.7f, 0.7f, 1);
        screen.TopCoinPos = Make("TopCoinPos", 0, 2, board).transform;
        screen.ResultText = Make("result", 0, 1, board).AddComponent<TextMesh>();
        screen.ResultText.anchor = TextAnchor.MiddleCenter;
        // info_btn is made here at (2.4, 4.4) so the anchor records that position. The Button call
        // below finds the same object by name, so its 0, 0 is ignored and only the sprite,
        // collider and GameButton are added.
        Anchor(Make("info_btn", 2.4f, 4.4f), cam, ScreenAnchor.AnchorTypes.ScalePosition, ScreenAnchor.AnchorScales.Proportion);
        Button<GameButton>("info_btn", 0, 0);
        Make("log", 0, 0).AddComponent<Text>();
        Wake();
    }

    static void Info()
    {
        var cam = MainCamera();
        Make("TouchController", 0, 0).AddComponent<TouchController>();
        Make("InfoScreen", 0, 0).AddComponent<InfoScreen>();
        Button<GameButton>("home_btn", -2, 4.3f);
        var panel = Make("panel", 0, 0.5f).transform;
        Button<InfoBtn>("more", -1.5f, -1.5f, panel);
        Button<InfoBtn>("rate", -0.5f, -1.5f, panel);
        Button<InfoBtn>("mail", 0.5f, -1.5f, panel);
        Button<InfoBtn>("close", 1.5f, 2.8f, panel);
        var about = Make("about", -2, 2, panel);
        var area = about.AddComponent<TextAreaMesh>();
        // A TextMesh is found only if adding TextAreaMesh brought one in through RequireComponent,
        // and the lines after this need it.
        var mesh = about.GetComponent<TextMesh>();
        mesh.characterSize = 0.25f;
        mesh.font = new Font("Arial");
        about.AddComponent<BoxCollider>();
        // Private fields are set by name through reflection. A name that matches no field makes
        // GetField return null and SetValue throw.
        Set(area, "_copySelf", area);
        Set(area, "_fieldWidth", 4f);
        Set(area, "_fieldHeight", 1.5f);
        area.text = "Coin Flip settles any question in a second. Choose heads or tails, then swipe the coin up "
            + "to toss it and see whether you win.\nEvery toss is fair: each side comes up half of the time.\n"
            + "Questions and ideas are welcome by mail, and a rating helps the game reach more players.";
        string[] stores = { "az", "ev", "paint1", "pazze1", "eggs", "coffe", "bottle", "coctail" };
        for (int i = 0; i < stores.Length; i++)
        {
            // Stores run four to a row, 1.4 apart from x = -2.1, with rows 1.3 apart from y = -3.
            // For example, i = 5 gives x = -2.1 + 1 * 1.4 = -0.7 and y = -3 - 1 * 1.3 = -4.3.
            float x = -2.1f + i % 4 * 1.4f, y = -3 - i / 4 * 1.3f;
            // The anchored stores are made first at the same x and y so that the anchor records
            // that spot. Button<AdsBtn> then reuses the object by name.
            if (i == 0) Anchor(Make("az", x, y), cam, ScreenAnchor.AnchorTypes.ScalePosition, ScreenAnchor.AnchorScales.NoScale);
            if (i == 1) Anchor(Make("ev", x, y), cam, ScreenAnchor.AnchorTypes.ScalePosition, ScreenAnchor.AnchorScales.Free);
            if (i == 7) Anchor(Make("coctail", x, y), cam, ScreenAnchor.AnchorTypes.AlignPosition, ScreenAnchor.AnchorScales.Proportion).AnchorAlign = ScreenAnchor.AnchorAligns.BottomRight;
            Button<AdsBtn>(stores[i], x, y);
        }
        Wake();
    }

    static void InputExDemo()
    {
        MainCamera();
        var demo = Make("InputExDemo", 0, 0).AddComponent<InputExDemo>();
        demo.BackButton = Make("BackButton", 0, -4).AddComponent<Button>();
        demo.InputText = Make("InputText", 0, 0).AddComponent<Text>();
        Wake();
    }

    static Camera MainCamera()
    {
        var go = Make("Main Camera", 0, 0);
        go.transform.position = new Vector3(0, 0, -10);
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    /// <summary>An inactive object; a name made before in this scene is taken again.</summary>
    static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        // A name already made in this scene returns that object, and its x, y and parent arguments
        // are ignored.
        var go = made.Find(g => g.name == name);
        if (go != null) return go;
        go = new GameObject(name);
        // The object is made inactive so that AddComponent does not run Awake and OnEnable at
        // once. The fields set afterwards are then in place when Wake activates it.
        go.SetActive(false);
        // The parent setter keeps the world position, but the next line sets the local position,
        // so x and y are relative to the parent.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        made.Add(go);
        return go;
    }

    static void Wake()
    {
        // Objects activate in the order made, and a parent comes before its children. Each child's
        // own inactive flag keeps it asleep until its turn, so every object wakes once.
        foreach (var go in made) go.SetActive(true);
        // Clearing the list means a later scene never reuses an object of this one by name.
        made.Clear();
    }

    static GameObject Button<T>(string name, float x, float y, Transform parent = null, Sprite sprite = null) where T : MonoBehaviour
    {
        var go = Make(name, x, y, parent);
        Sprite(go, sprite ?? new Sprite(name), 1);
        go.AddComponent<BoxCollider2D>();
        // Every button type must declare an instance field named sound, or GetField returns null
        // and this line throws.
        Set(go.AddComponent<T>(), "sound", click);
        return go;
    }

    static SpriteRenderer Sprite(GameObject go, Sprite sprite, float alpha)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        renderer.color = new Color(1, 1, 1, alpha);
        return renderer;
    }

    static ScreenAnchor Anchor(GameObject go, Camera cam, ScreenAnchor.AnchorTypes type, ScreenAnchor.AnchorScales scale)
    {
        var anchor = go.AddComponent<ScreenAnchor>();
        anchor.screenCamera = cam;
        anchor.AnchorType = type;
        anchor.AnchorScale = scale;
        // This records the world position at the moment of the call, so the object must already be
        // placed.
        anchor.SourcePosition = go.transform.position;
        return anchor;
    }

    static void Set(object target, string field, object value)
    {
        // With these flags, GetField sees public and private fields of the type itself, but not
        // private fields declared in a base class.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}

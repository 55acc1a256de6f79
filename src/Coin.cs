/*
 * Swipe-to-toss handle for the coin: when a touch moves upward from its starting point by more
 * than an eighth of the screen height, it tells GameScreen to toss. Awake caches the coin's
 * collider, renderer and transform, and the renderer of its child named coinBack, which must
 * exist.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

    public BoxCollider2D Cldr;
    public SpriteRenderer Rndr;
    public SpriteRenderer BackRndr;
    public Transform Trnsf;

    [HideInInspector]
    public Vector3 startPos;

    Vector2 startTouchPos;
    int touchID = -1;

    void Awake() {
        Cldr = GetComponent<BoxCollider2D>();
        Rndr = GetComponent<SpriteRenderer>();
        Trnsf = GetComponent<Transform>();
        BackRndr = Trnsf.Find("coinBack").GetComponent<SpriteRenderer>();
        startPos = Trnsf.localPosition;
    }

    void xOnTouchBegan(TouchData touchData) {
        touchID = touchData.touchId;
        startTouchPos = touchData.screen_point;
        TouchController.current.add2DListener(this.gameObject, touchID);
    }

    void xOnTouchAnyEvent(TouchData touchData) {
        // This uses integer division, so on a 1280-pixel-tall screen the touch must move up more
        // than 160 pixels.
        if ((touchData.screen_point.y - startTouchPos.y) > (Screen.height / 8)) {
            TouchController.current.remove2DListener(this.gameObject, touchID);
            GameScreen.Inst.TossCoin();            
        }
    }

    void xOnTouchLeave(TouchData touchData) {
        TouchController.current.remove2DListener(this.gameObject, touchID);
    }
}

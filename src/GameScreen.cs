/*
 * Runs the coin-toss screen as a state machine kept in screenType and advanced once per frame in
 * Update. ChoiceCoin starts state 1, which clones both side coins and glides them to the show area
 * while the tossable coin and its arrow fade in. State 2 bobs the arrow until Coin reports an
 * upward swipe and calls TossCoin. State 3 draws a random face, flies and spins the coin, then
 * shows the result, and state 4 waits for a press. State 5 slides the clones back and fades the
 * coin out before returning to state 0. Coin and GameButton reach this object through the static
 * Inst.
 */
using UnityEngine;

public class GameScreen : MonoBehaviour {
    public static GameScreen Inst;

    public Renderer HeadsCoin;
    public Renderer TailsCoin;

    public Transform HeadsShowTarget;
    public Transform TailsShowTarget;

    [HideInInspector]
    public Renderer HeadsShow;

    [HideInInspector]
    public Renderer TailsShow;

    public SpriteRenderer CoinArrow;
    Vector3 arrowPos;

    public Coin Coin;

    public Sprite HeadsTexture;
    public Sprite TailsTexture;

    public TextMesh ResultText;
    public Transform TopCoinPos;

    /// <summary>
    /// The states are: 0 choosing a side, 1 moving to the show area, 2 waiting for a swipe, 3 coin
    /// in the air, 4 result shown, 5 moving back.
    /// </summary>
    int screenType = 0;

    int coinType;

    float deltaTime;

    bool coinModified;
    bool victory;
    SpriteRenderer winShow;

    float TopCoinY;

    int tossCount;

    void Awake() {
        Inst = this;
    }

    void Start() {
        AdsController.Inst.SetVisibleBanner(true);
    }

    public void ChoiceCoin(int type) {
        // After state 5, copies from an earlier choice still sit on top of the originals, so they
        // are destroyed before new ones are made.
        if (HeadsShow != null)
            Destroy(HeadsShow.gameObject);
        if (TailsShow != null)
            Destroy(TailsShow.gameObject);

        HeadsShow = (Instantiate(HeadsCoin.gameObject, HeadsCoin.transform.position, HeadsCoin.transform.rotation) as GameObject).GetComponent<Renderer>();
        TailsShow = (Instantiate(TailsCoin.gameObject, TailsCoin.transform.position, TailsCoin.transform.rotation) as GameObject).GetComponent<Renderer>();

        // The unchosen side's copy is made fully transparent; it is reused later to display the
        // face the coin lands on.
        if (type == 0) {
            TailsShow.GetComponent<SpriteRenderer>().color = Color.clear;
        }
        else {
            HeadsShow.GetComponent<SpriteRenderer>().color = Color.clear;
        }        

        Destroy(HeadsShow.GetComponent<BoxCollider2D>());
        Destroy(TailsShow.GetComponent<BoxCollider2D>());

        // Reparenting with worldPositionStays keeps the copies where they are on screen while
        // moving them under the show area's parent.
        TailsShow.transform.SetParent(HeadsShowTarget.transform.parent, true);
        HeadsShow.transform.SetParent(HeadsShowTarget.transform.parent, true);

        HeadsCoin.gameObject.SetActive(false);
        TailsCoin.gameObject.SetActive(false);

        Color clr = new Color(1, 1, 1, 0);

        CoinArrow.color = clr;
        Coin.Rndr.color = clr;
        Coin.BackRndr.color = clr;

        arrowPos = CoinArrow.transform.position;

        // This is the height of the toss peak above the coin's rest point, in the coin parent's
        // space. For example, if TopCoinPos maps to y 3 and startPos.y is -2, the peak is 5 units
        // up.
        TopCoinY = Coin.Trnsf.parent.InverseTransformPoint(TopCoinPos.position).y - Coin.startPos.y;

        coinType = type;
        screenType = 1;
    }

    public void ResetCoin() {
        
    }

    public void TossCoin() {
        CoinArrow.transform.position = arrowPos;
        // The collider stays off for the whole toss; state 1 had turned it on for the swipe.
        Coin.Cldr.enabled = false;

        Color buf = CoinArrow.color;
        buf.a = 0;
        CoinArrow.color = buf;
        // Clearing coinModified makes state 3 draw a fresh random result on its first frame.
        coinModified = false;
        deltaTime = 0;
        screenType = 3;
    }
	
	void Update () {
        // Escape is handled before any animation step and ends the frame. In states 0, 1, 3 and 5
        // it quits the application, even in the middle of an animation.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (screenType == 4) {//back from result
                TailsShow.transform.SetParent(HeadsCoin.transform.parent, true);
                HeadsShow.transform.SetParent(HeadsCoin.transform.parent, true);
                ResultText.text = string.Empty;
                HeadsShow.GetComponent<SpriteRenderer>().sprite = HeadsTexture;
                TailsShow.GetComponent<SpriteRenderer>().sprite = TailsTexture;
                screenType = 5;
            }
            else if (screenType == 2) {//back from select side
                // Backing out before a toss makes both copies visible again, so they return as a
                // plain heads and tails pair.
                Coin.Cldr.enabled = false;
                CoinArrow.transform.position = arrowPos;
                TailsShow.GetComponent<SpriteRenderer>().color = Color.white;
                HeadsShow.GetComponent<SpriteRenderer>().color = Color.white;
                TailsShow.transform.SetParent(HeadsCoin.transform.parent, true);
                HeadsShow.transform.SetParent(HeadsCoin.transform.parent, true);
                ResultText.text = string.Empty;
                HeadsShow.GetComponent<SpriteRenderer>().sprite = HeadsTexture;
                TailsShow.GetComponent<SpriteRenderer>().sprite = TailsTexture;
                screenType = 5;
            }
            else {
                Application.Quit();                
            }
            return;
        }

        //migration
        if (screenType == 1) {
            // This easing depends on frame rate. At 60 fps the factor is 0.25, so each frame
            // covers a quarter of the remaining distance. A frame of about 67 ms or longer reaches
            // the target at once because Lerp clamps the factor to 1.
            deltaTime = Time.deltaTime * 15;

            // Completion is judged by HeadsShow alone. For side 1 the targets swap, so the visible
            // chosen copy always lands on HeadsShowTarget and the transparent one on
            // TailsShowTarget.
            Transform activCoin = HeadsShow.transform;
            Transform boxedCoin = TailsShow.transform;

            Transform showTarget = HeadsShowTarget;
            Transform boxTarget = TailsShowTarget;

            var coinClr = Coin.Rndr.color;

            if (coinType == 1) {
                showTarget = TailsShowTarget;
                boxTarget = HeadsShowTarget;
            }

            var targetPos = showTarget.position;
            var coinPos = activCoin.transform.position;
            coinPos = Vector3.Lerp(coinPos, targetPos, deltaTime);


            // The easing never quite arrives, so within 0.05 units everything snaps to its target,
            // the coin becomes touchable and state 2 begins.
            if (Vector3.Distance(coinPos, targetPos) < 0.05f) {
                coinPos = targetPos;
                activCoin.transform.position = coinPos;
                boxedCoin.transform.position = boxTarget.position;

                activCoin.transform.localScale = showTarget.localScale;
                boxedCoin.transform.localScale = boxTarget.localScale;

                coinClr.a = 1;
                CoinArrow.color = coinClr;
                Coin.Rndr.color = coinClr;
                Coin.BackRndr.color = coinClr;

                Coin.Cldr.enabled = true;
                deltaTime = 0;
                screenType = 2;
            }
            else {
                activCoin.transform.position = coinPos;
                boxedCoin.transform.position = Vector3.Lerp(boxedCoin.transform.position, boxTarget.position, deltaTime);

                activCoin.transform.localScale = Vector3.Lerp(activCoin.transform.localScale, showTarget.localScale, deltaTime);
                boxedCoin.transform.localScale = Vector3.Lerp(boxedCoin.transform.localScale, boxTarget.localScale, deltaTime);

                if (coinClr.a < 1) {
                    coinClr.a = Mathf.Lerp(coinClr.a, 1, deltaTime);
                    CoinArrow.color = coinClr;
                    Coin.Rndr.color = coinClr;
                    Coin.BackRndr.color = coinClr;
                }
            }
        }

        else if (screenType == 2) {
            // The bobbing phase advances 5 radians per second of unscaled time, a cycle of about
            // 1.26 s, and swings the arrow one unit above and below its rest point.
            deltaTime += Time.unscaledDeltaTime * 5;

            CoinArrow.transform.position = new Vector3(arrowPos.x, arrowPos.y + Mathf.Sin(deltaTime) * 1, arrowPos.z);
        }

        else if (screenType == 3) {
            // At 1.5 radians per second the sine peaks after about 1.05 s and turns negative after
            // about 2.09 s, which is when the coin lands.
            deltaTime += Time.unscaledDeltaTime * 1.5f;

            float ypos = Mathf.Sin(deltaTime);

            // The outcome is drawn once per toss, and a value under 0.5 lands heads. winShow is
            // always the transparent copy of the unchosen side and is given the landed face to
            // reveal later. victory is true when the landed face matches the chosen side.
            if (!coinModified) {
                if (Random.value < 0.5f) {
                    Coin.Rndr.sprite = HeadsTexture;
                    Coin.BackRndr.sprite = TailsTexture;
                    if (coinType == 0) {
                        victory = true;
                        winShow = TailsShow.GetComponent<SpriteRenderer>();
                    }
                    else {
                        victory = false;
                        winShow = HeadsShow.GetComponent<SpriteRenderer>();
                    }
                    winShow.sprite = HeadsTexture;
                }
                else {
                    Coin.Rndr.sprite = TailsTexture;
                    Coin.BackRndr.sprite = HeadsTexture;
                    if (coinType == 0) {
                        victory = false;
                        winShow = TailsShow.GetComponent<SpriteRenderer>();
                    }
                    else {
                        victory = true;
                        winShow = HeadsShow.GetComponent<SpriteRenderer>();
                    }
                    winShow.sprite = TailsTexture;
                }
                coinModified = true;
            }

            if (ypos >= 0) {
                // The coin rises with the sine and reaches TopCoinY at the peak. The angle of
                // 36000 degrees times the sine gives up to 100 full turns about the x axis, and z
                // is fixed at -4.
                Coin.Trnsf.localPosition = new Vector3(0, Coin.startPos.y + TopCoinY * ypos, -4);
                Coin.Trnsf.localEulerAngles = new Vector3(36000 * ypos, 0, 0);
            }
            else {
                Coin.Trnsf.localPosition = Coin.startPos;
                Coin.Trnsf.localEulerAngles = Vector3.zero;

                if (victory) {
                    ResultText.text = "WIN";
                    ResultText.color = new Color(0, 150 / 255f, 0, 1);
                }
                else {
                    ResultText.text = "LOSS";
                    ResultText.color = new Color(160 / 255f, 50 / 255f, 11 / 255f, 1);
                }

                // Restoring the transparent copy's colour reveals the landed face next to the
                // chosen one.
                winShow.color = Color.white;
                tossCount++;
                // Every fifth finished toss requests an interstitial ad and resets the counter.
                if (tossCount == 5) {
                    tossCount = 0;
                    AdsController.Inst.CreateInterstitial();
                }
                screenType = 4;
            }
        }

        else if (screenType == 4) {
            if (Input.GetMouseButton(0)) {
                TailsShow.transform.SetParent(HeadsCoin.transform.parent, true);
                HeadsShow.transform.SetParent(HeadsCoin.transform.parent, true);
                ResultText.text = string.Empty;
                HeadsShow.GetComponent<SpriteRenderer>().sprite = HeadsTexture;
                TailsShow.GetComponent<SpriteRenderer>().sprite = TailsTexture;
                screenType = 5;
            }
        }

        else if (screenType == 5) {
            // This uses the same easing as state 1 but moves toward the original coins, with no
            // side swap, while the arrow and coin fade out.
            deltaTime = Time.deltaTime * 15;

            Transform activCoin = HeadsShow.transform;
            Transform boxedCoin = TailsShow.transform;

            Transform showTarget = HeadsCoin.transform;
            Transform boxTarget = TailsCoin.transform;

            var coinClr = Coin.Rndr.color;

            var targetPos = showTarget.position;
            var coinPos = activCoin.transform.position;
            coinPos = Vector3.Lerp(coinPos, targetPos, deltaTime);


            // On arrival the originals are reactivated and state 0 waits for a new choice. The
            // copies stay in place until the next ChoiceCoin destroys them.
            if (Vector3.Distance(coinPos, targetPos) < 0.05f) {
                coinPos = targetPos;
                activCoin.transform.position = coinPos;
                boxedCoin.transform.position = boxTarget.position;

                activCoin.transform.localScale = showTarget.localScale;
                boxedCoin.transform.localScale = boxTarget.localScale;

                coinClr.a = 0;
                CoinArrow.color = coinClr;
                Coin.Rndr.color = coinClr;
                Coin.BackRndr.color = coinClr;

                HeadsCoin.gameObject.SetActive(true);
                TailsCoin.gameObject.SetActive(true);

                deltaTime = 0;
                screenType = 0;
            }
            else {
                activCoin.transform.position = coinPos;
                boxedCoin.transform.position = Vector3.Lerp(boxedCoin.transform.position, boxTarget.position, deltaTime);

                activCoin.transform.localScale = Vector3.Lerp(activCoin.transform.localScale, showTarget.localScale, deltaTime);
                boxedCoin.transform.localScale = Vector3.Lerp(boxedCoin.transform.localScale, boxTarget.localScale, deltaTime);

                if (coinClr.a > 0) {
                    coinClr.a = Mathf.Lerp(coinClr.a, 0, deltaTime);
                    CoinArrow.color = coinClr;
                    Coin.Rndr.color = coinClr;
                    Coin.BackRndr.color = coinClr;
                }
            }
        }
	}
}

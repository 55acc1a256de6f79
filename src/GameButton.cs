/*
 * Game-screen buttons that act on their object's name after a 0.2 second grow-and-sound effect.
 * The heads and tails buttons pass side 0 or 1 to GameScreen.ChoiceCoin, and the info and home
 * buttons load their scene unless it is already loaded.
 */
using UnityEngine;
using System.Collections;

public class GameButton : MonoBehaviour {
    public AudioClip sound;
    private Vector3 lastScale;
    
    void Start() {
        lastScale = transform.localScale;
    }

    void xOnTouchBegan(TouchData touchData) {
        // Restarting by name cancels an unfinished Click, and resetting the scale keeps a repeated
        // tap from leaving the button enlarged.
        StopCoroutine("Click");
        UnClickEffect();
        StartCoroutine("Click");
    }

    void ClickEffect() {
        AudioSource _audioSource = SoundPlayer.playSound(sound, false, 1f);
        DontDestroyOnLoad(_audioSource);
        transform.localScale = lastScale * 1.1f;
    }

    void UnClickEffect() {
        transform.localScale = lastScale;
    }

    IEnumerator Click() {
        // Each action runs only after the wait, so the enlarged button is seen before the choice
        // or scene change happens.
        switch (name) {
            case "heads":
                ClickEffect();
                yield return new WaitForSeconds(0.2f);
                UnClickEffect();
                GameScreen.Inst.ChoiceCoin(0);
                break;

            case "tails":
                ClickEffect();
                yield return new WaitForSeconds(0.2f);
                UnClickEffect();
                GameScreen.Inst.ChoiceCoin(1);
                break;

            case "info_btn":
                ClickEffect();
                yield return new WaitForSeconds(0.2f);
                if(Application.loadedLevelName != "info") Application.LoadLevel("info");
                UnClickEffect();
                break;

			case "home_btn":
				ClickEffect();
				yield return new WaitForSeconds(0.2f);
				if(Application.loadedLevelName != "slots")Application.LoadLevel("slots");
				UnClickEffect();
				break;
        }
    }
}

/*
 * Store-link buttons that pick which app store page to open from the button object's name, with a
 * short grow-and-sound effect. Start records the resting scale, and each touch restarts the Click
 * coroutine. Click plays the sound, scales the button up by 10%, opens the link at once, waits 0.2
 * seconds and then restores the scale.
 */
using UnityEngine;
using System.Collections;

public class AdsBtn : MonoBehaviour {
    public AudioClip sound;
    private Vector3 lastScale;

    void Start() {
        // Captured once here, so the 1.1x enlargement and the reset always use the scene's
        // original scale and repeated taps cannot compound it.
        lastScale = transform.localScale;
    }

    void xOnTouchBegan(TouchData touchData) {
        // Stopping by name only cancels coroutines that were started by name, which is why Click
        // is started with a string. Restoring the scale first covers a tap during the 0.2 s wait,
        // which would otherwise leave the button enlarged.
        StopCoroutine("Click");
        UnClickEffect();
        StartCoroutine("Click");
    }

    void ClickEffect() {
        AudioSource _audioSource = SoundPlayer.playSound(sound, false, 1f);
        // Keeps the sound's object alive across a scene load so the click sound is not cut off.
        DontDestroyOnLoad(_audioSource);
        transform.localScale = lastScale * 1.1f;
    }

    void UnClickEffect() {
        transform.localScale = lastScale;
    }

    IEnumerator Click() {
        // A name not listed here gets no sound, no scaling and no link.
        switch (name) {
            case "az":
                ClickEffect();
                Application.OpenURL("market://details?id=com.example.alphabet");
                yield return new WaitForSeconds(0.2f);
                UnClickEffect(); break;
            case "ev":
                ClickEffect();
                Application.OpenURL("market://details?id=com.example.evolution");
                yield return new WaitForSeconds(0.2f);
                UnClickEffect(); break;
            case "paint1":
                ClickEffect();
                Application.OpenURL("market://details?id=com.example.paint");
                yield return new WaitForSeconds(0.2f);
                UnClickEffect(); break;
            case "pazze1":
                ClickEffect();
                Application.OpenURL("market://details?id=com.example.puzzle");
                yield return new WaitForSeconds(0.2f);
                UnClickEffect(); break;            
            case "eggs":
                ClickEffect();
                Application.OpenURL("market://details?id=com.example.eggs");
                yield return new WaitForSeconds(0.2f);
                UnClickEffect(); break;            
            case "coffe":
                ClickEffect();
                Application.OpenURL("market://details?id=com.example.coffee");
                yield return new WaitForSeconds(0.2f);
                UnClickEffect(); break;            
            case "bottle":
                ClickEffect();
                Application.OpenURL("market://details?id=com.example.bottle");
                yield return new WaitForSeconds(0.2f);
                UnClickEffect(); break;
            case "coctail":
                ClickEffect();
                Application.OpenURL("market://details?id=com.example.cocktail");
                yield return new WaitForSeconds(0.2f);
                UnClickEffect(); break;
        }
    }

    string MyEscapeURL(string _url) {
        return WWW.EscapeURL(_url).Replace("+","%20");
    }
}

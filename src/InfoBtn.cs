/*
 * Info-screen buttons that act on their object's name after a 0.2 second grow-and-sound effect.
 * Two of them open a web link and a store link, one opens a feedback e-mail draft, and close
 * destroys the button's parent object.
 */
using UnityEngine;
using System.Collections;

public class InfoBtn : MonoBehaviour {
    public AudioClip sound;
    private Vector3 lastScale;
    
    void Start() {
        lastScale = transform.localScale;
    }

    void xOnTouchBegan(TouchData touchData) {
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
        switch (name) {
            case "more":
                ClickEffect();
                yield return new WaitForSeconds(0.2f);
                Application.OpenURL("http://apps.example");
                UnClickEffect(); break;
            case "rate":
                ClickEffect();
                yield return new WaitForSeconds(0.2f);
                Application.OpenURL("market://details?id=com.example.coinflip");
                UnClickEffect(); break;
            case "mail":
                ClickEffect();
                yield return new WaitForSeconds(0.2f);
                // The subject is escaped with spaces as %20, because the plus signs that EscapeURL
                // produces for spaces are not read as spaces in a mailto link. The body is left
                // empty.
                string _url = string.Format("mailto:{0}?subject={1}&body={2}","info@apps.example", MyEscapeURL("Feedback: com.example.coinflip"),string.Empty);
                Application.OpenURL(_url);
                UnClickEffect(); break;

            case "close":
                ClickEffect();
                yield return new WaitForSeconds(0.2f);
                // The scale is not restored here because the button is destroyed along with its
                // parent.
                Destroy(transform.parent.gameObject);
                break;
        }
    }

    string MyEscapeURL(string _url) {
        return WWW.EscapeURL(_url).Replace("+","%20");
    }
}

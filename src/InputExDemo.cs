/*
 * Shows the latest input log text each frame, preferring button output over analog output, and
 * returns to the main demo scene when the back button is pressed.
 */
using Reign;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class InputExDemo : MonoBehaviour
{
    public Button BackButton;
    public Text InputText;

    void Start()
    {
        BackButton.onClick.AddListener(backClicked);
    }

    // Update is called once per frame
    void Update()
    {
        string buttons = InputEx.LogButtons();
        string analogs = InputEx.LogAnalogs();

        // When both logs are null, the text keeps its previous value.
        if (buttons != null)
        {
            InputText.text = buttons;
        }
        else if (analogs != null)
        {
            InputText.text = analogs;
        }
    }


    void backClicked()
    {
        Application.LoadLevel("MainDemo");
    }
}

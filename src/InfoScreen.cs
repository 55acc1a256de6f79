/*
 * Returns to the slots scene when Escape is pressed while another scene is loaded.
 */
using UnityEngine;

public class InfoScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && Application.loadedLevelName != "slots")
            Application.LoadLevel("slots");
    }
}

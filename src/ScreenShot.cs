/*
 * Captures the current frame, covers the view with a darkened copy of it, loads another level, and
 * fades the copy out once that level has loaded. StartLoadScene runs as a coroutine and keeps
 * itself and the quad alive across the load; OnLevelWasLoaded starts ShowLoadedScene only while
 * the quad exists, and ShowLoadedScene destroys both when the fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShot : MonoBehaviour
{
    private Color screenShotColor = Color.white;
    private GameObject screenGo;
    private Mesh screenShotMesh;

    public IEnumerator StartLoadScene(string levelName)
    {
        // ReadPixels in GetScreenShot needs the finished frame, which waiting for the end of frame
        // provides.
        yield return new WaitForEndOfFrame();

        var texture = GetScreenShot();
        var go = screenGo = GameObject.CreatePrimitive(PrimitiveType.Quad);
        screenGo.transform.position = new Vector3(0, 0, -9);
        DestroyImmediate(go.GetComponent<MeshCollider>(), false);
        var boxColl = go.AddComponent<BoxCollider2D>();

        // setup a new quad with the texture
        var trsfm = go.GetComponent<Transform>();

        var pos = Camera.main.GetComponent<Transform>().position;
        // offset towards the camera so it doesnt clip
        pos.z += 0.5f;
        trsfm.position = pos;

        var bounds = ScreenAnchor.OrthographicBounds(Camera.main);

        var spRend = go.GetComponent<Renderer>();
        spRend.material = Resources.Load<Material>("ScreenShot");
        spRend.material.mainTexture = texture;
        // The material color is blended 40% toward black and drawn in a very late render queue so
        // the copy covers the scene.
        spRend.material.color = Color.Lerp(spRend.material.color, Color.black, 0.4f);
        spRend.material.renderQueue = 9999;

        // scale it to the correct size
        var mesh = screenShotMesh = go.GetComponent<MeshFilter>().mesh;
        // Corners follow the default quad's vertex order, so its triangles and UVs still stretch
        // the texture across the camera's bounds.
        mesh.vertices = new[]
        {
            new Vector3(bounds.min.x, bounds.min.y), new Vector3(bounds.max.x, bounds.max.y),
            new Vector3(bounds.max.x, bounds.min.y), new Vector3(bounds.min.x, bounds.max.y)
        };
        boxColl.size = bounds.size;

        // make this object stay alive for coroutine
        gameObject.GetComponent<Transform>().parent = null;
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(screenGo);

        Application.LoadLevel(levelName);
    }

    private void OnLevelWasLoaded()
    {
        if (screenGo != null)
            StartCoroutine(ShowLoadedScene());
    }

    private IEnumerator ShowLoadedScene()
    {
        while (true)
        {
            // Starting from alpha 1, steps of 0.03 reach -0.02 on the 34th frame, which ends the
            // loop.
            screenShotColor.a -= 0.03f;
            screenShotMesh.colors = new[] { screenShotColor, screenShotColor, screenShotColor, screenShotColor };
            if (screenShotColor.a <= 0f)
                break;
            yield return null;
        }

        Destroy(gameObject);
        Destroy(screenGo);
        Resources.UnloadUnusedAssets();
    }

    private Texture2D GetScreenShot()
    {
        var sourceWidth = Screen.width;
        var sourceHeight = Screen.height;
        var screenTex = new Texture2D(sourceWidth, sourceHeight, TextureFormat.RGB24, false);
        screenTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenTex.Apply();
        return screenTex;
    }
}

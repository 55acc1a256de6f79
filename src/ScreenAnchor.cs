/*
 * Positions and optionally stretches an object relative to what an orthographic camera sees, using
 * 4:3 as the reference aspect. Start checks the camera, calls UpdateAnchor once and, in play mode,
 * again after each of the next two frames if the camera's pixel size changed. UpdateAnchor
 * recomputes the shared ratio, refreshes CameraRect through OrthographicBounds, applies the scale
 * mode, then either scales SourcePosition.x or snaps the object to an edge or corner of
 * CameraRect.
 */
using System.Collections;
using UnityEngine;

public class ScreenAnchor : MonoBehaviour
{
    public AnchorTypes AnchorType;
    public AnchorScales AnchorScale;
    public Vector3 SourcePosition;
    public Vector3 SourceScreenPosition;
    public AnchorAligns AnchorAlign = AnchorAligns.MiddleCenter;
    /// <summary>
    /// Camera size in pixels at the last update; Start compares it with the current size to decide
    /// whether to rerun UpdateAnchor.
    /// </summary>
    public Vector3 ScreenSize;
    /// <summary>
    /// World-space rectangle the camera sees, rebuilt by UpdateCameraRect; alignment positions are
    /// read from its edges and center.
    /// </summary>
    public Rect CameraRect;
    public Camera screenCamera;
    public enum AnchorAligns { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight };
    /// <summary>
    /// Static, so every instance reads and overwrites the same value, left by the most recent
    /// UpdateAnchor call.
    /// </summary>
    public static float screen_ratio = 1f;
    public enum AnchorScales { NoScale, Free, Proportion };
    public enum AnchorTypes { ScalePosition, AlignPosition };

    private IEnumerator Start()
    {
        // Without an active orthographic camera nothing is positioned; the coroutine logs an error
        // naming this object and stops.
        if (screenCamera == null || !screenCamera.gameObject.activeInHierarchy || !screenCamera.orthographic)
        {
            Debug.LogError("Объекту \"" + name + "\" для правильной работы, необходимо указать активную камеру, на которую он будет ориентироваться!",this);
            yield break;
        }
        ScreenSize = new Vector3(screenCamera.pixelWidth, screenCamera.pixelHeight);
        UpdateAnchor();
        if (Application.isPlaying)
        {
            // The camera's pixel size can change after the first frame, so it is rechecked at the
            // end of each of two frames.
            yield return new WaitForEndOfFrame();
            if (ScreenSize != new Vector3(screenCamera.pixelWidth, screenCamera.pixelHeight))
                UpdateAnchor();
            yield return new WaitForEndOfFrame();
            if (ScreenSize != new Vector3(screenCamera.pixelWidth, screenCamera.pixelHeight))
                UpdateAnchor();
        }
    }

    public void UpdateAnchor()
    {
        ScreenSize = new Vector3(screenCamera.pixelWidth, screenCamera.pixelHeight);
        float new_ratio = (float)screenCamera.pixelWidth / screenCamera.pixelHeight;
        // Dividing by 0.75 makes a 4:3 screen give 1; 1920x1080 gives 1.7778 / 0.75, about 2.37.
        screen_ratio = new_ratio / (3f / 4);
        UpdateCameraRect();
        // NoScale leaves localScale untouched; Free stretches only x, Proportion stretches x and y
        // equally.
        if (AnchorScale == AnchorScales.Free)
            transform.localScale = new Vector3(screen_ratio, 1, 1);
        else if (AnchorScale == AnchorScales.Proportion)
            transform.localScale = new Vector3(screen_ratio, screen_ratio, 1);

        Vector3 TempPos = SourcePosition;
        // Only x follows the ratio while y and z stay as in SourcePosition, so at 2.37 a
        // SourcePosition.x of 3 becomes 7.11.
        if (AnchorType == AnchorTypes.ScalePosition)
        {
            TempPos.x = SourcePosition.x * screen_ratio;
            TempPos.y = SourcePosition.y;
            transform.position = TempPos;
        }
        else
        switch (AnchorAlign)
        {
            // Each alignment takes x from CameraRect's left, center or right and y from its top,
            // center or bottom, with z fixed at 0.
            case AnchorAligns.TopLeft:
                transform.position = new Vector3(CameraRect.x, CameraRect.yMax, 0);
                break;
            case AnchorAligns.TopCenter:
                transform.position = new Vector3(CameraRect.center.x, CameraRect.yMax, 0);
                break;
            case AnchorAligns.TopRight:
                transform.position = new Vector3(CameraRect.xMax, CameraRect.yMax, 0);
                break;
            case AnchorAligns.MiddleLeft:
                transform.position = new Vector3(CameraRect.x, CameraRect.center.y, 0);
                break;
            case AnchorAligns.MiddleCenter:
                transform.position = new Vector3(CameraRect.center.x, CameraRect.center.y, 0);
                break;
            case AnchorAligns.MiddleRight:
                transform.position = new Vector3(CameraRect.xMax, CameraRect.center.y, 0);
                break;
            case AnchorAligns.BottomLeft:
                transform.position = new Vector3(CameraRect.x, CameraRect.y, 0);
                break;
            case AnchorAligns.BottomCenter:
                transform.position = new Vector3(CameraRect.center.x, CameraRect.y, 0);
                break;
            case AnchorAligns.BottomRight:
                transform.position = new Vector3(CameraRect.xMax, CameraRect.y, 0);
                break;
        }
    }

    private void UpdateCameraRect()
    {
        var CamBounds = OrthographicBounds(screenCamera);
        CameraRect = new Rect(CamBounds.min.x, CamBounds.min.y, CamBounds.size.x, CamBounds.size.y);
    }

    /// <summary>
    /// Height is twice orthographicSize and width is height times the pixel aspect, centered on the
    /// camera; size 5 at 1920x1080 gives 17.78 by 10, starting at (-8.89, -5) for a camera at the
    /// origin.
    /// </summary>
    public static Bounds OrthographicBounds(Camera ortCamera)
    {
        float screenAspect = (float)ortCamera.pixelWidth / ortCamera.pixelHeight;
        float cameraHeight = ortCamera.orthographicSize * 2;
        Bounds bounds = new Bounds(ortCamera.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
        return bounds;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position,0.8f);
    }

    public void OnDrawGizmos()
    {
        if ( screenCamera==null || !screenCamera.orthographic || !screenCamera.gameObject.activeInHierarchy)
            return;
        // The invisible cube (Color.clear) and the icon mark SourcePosition, one unit past the
        // camera's z, in ScalePosition mode, and the current position otherwise.
        Vector3 pos = SourcePosition;
        pos.z = screenCamera.transform.position.z+1.0f;            
        Gizmos.color = Color.clear;
        if (AnchorType == AnchorTypes.ScalePosition)
        {            
            Gizmos.DrawCube(pos, Vector3.one * 0.8f);
            Gizmos.DrawIcon(pos, "anchor.png", false);
        }
        else
        {
            Gizmos.DrawCube(transform.position, Vector3.one * 0.8f);
            Gizmos.DrawIcon(transform.position, "anchor.png", false);
        }
    }
}

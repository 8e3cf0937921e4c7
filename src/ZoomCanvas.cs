using UnityEngine;

/// <summary>
/// Sits on "LevelCanvas" and zooms the level picture within GUIParameters.MinZoom..MaxZoom, by the
/// mouse wheel or a two-finger pinch, as ZoomInfoManager shows the player.
/// </summary>
public class ZoomCanvas : MonoBehaviour
{
    /// <summary>
    /// Scale change for one notch of the mouse wheel.
    /// </summary>
    private const float WheelStep = 0.1f;

    void Update()
    {
        float wheel = Input.mouseScrollDelta.y;
        if (wheel != 0)
        {
            SetScaleFactor(transform.localScale.x + wheel * WheelStep);
        }

        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // The scale follows the ratio of the finger distance now to the one a frame ago, so
            // spreading the fingers to twice their distance doubles the zoom.
            float distance = Vector2.Distance(touchZero.position, touchOne.position);
            float lastDistance = Vector2.Distance(touchZero.position - touchZero.deltaPosition,
                touchOne.position - touchOne.deltaPosition);
            if (lastDistance > 0)
            {
                SetScaleFactor(transform.localScale.x * distance / lastDistance);
            }
        }
    }

    /// <summary>
    /// Clamps f to GUIParameters.MinZoom..MaxZoom and makes it the canvas scale.
    /// </summary>
    public void SetScaleFactor(float f)
    {
        float scale = Mathf.Clamp(f, GUIParameters.MinZoom, GUIParameters.MaxZoom);
        transform.localScale = Vector3.one * scale;
    }
}

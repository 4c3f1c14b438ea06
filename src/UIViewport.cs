/*
 * Fits this camera's viewport to the screen area between two world-space corners, as projected
 * through a source camera. Start caches the camera and picks a source, then LateUpdate refits the
 * rect and orthographic size every frame.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera used to project the corner transforms onto the screen.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left corner of the area this camera's viewport will cover.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right corner of the area this camera's viewport will cover.
	/// </summary>

	public Transform bottomRight;

	public float fullSize = 1f;

	Camera mCam;

	/// <summary>
	/// Cache the camera and make sure we have a reference to the source.
	/// </summary>

	void Start ()
	{
		mCam = camera;

		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	/// <summary>
	/// Fit the viewport rectangle and orthographic size to the area between the corner transforms.
	/// </summary>

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Viewport rects start at the bottom-left, so y comes from the lower corner. On a
			// 1000x800 screen with corners at (100,600) and (500,200), this gives x 0.1, y 0.25,
			// width 0.4 and height 0.5.
			Rect rect = new Rect(
				tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height
			);

			// With that height of 0.5 and fullSize 1, halfSize is 0.5.
			float halfSize = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != halfSize) mCam.orthographicSize = halfSize;
		}
	}
}

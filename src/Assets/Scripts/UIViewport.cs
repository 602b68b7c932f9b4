/*
 * Fits this camera's viewport to the screen rectangle between two marker transforms, as seen by a
 * source camera that defaults to Camera.main. It scales the orthographic size with the rectangle's
 * height and runs every LateUpdate, in edit mode too.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// The viewport rect is measured from the bottom-left corner. On a 1000x500 screen
				// with tl at (100,400) and br at (300,200) it is (0.1, 0.4, 0.2, 0.4), which gives
				// size 0.4 when fullSize is 1.
				Rect scr = new Rect(tl.x / Screen.width, br.y / Screen.height,
					(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

				float s = fullSize * scr.height;

				if (scr != mCam.rect) mCam.rect = scr;
				if (mCam.orthographicSize != s) mCam.orthographicSize = s;

				mCam.enabled = true;
			}
			else mCam.enabled = false;
		}
	}
}

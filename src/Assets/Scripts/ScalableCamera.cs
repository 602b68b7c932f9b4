/*
 * Sets the orthographic camera size once at start so the visible width matches the width designed
 * for baseWidth x baseHeight on any screen shape, and stores the result in Global.fCamScale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScalableCamera : MonoBehaviour {
	public float baseWidth;
	public float baseHeight;
	float baseRatio;
	
	float currentSize;
	float aspectRatio;
	float differSize;
	float resultSize;

    Scene scene;

	void Start () {
		baseRatio = baseWidth / baseHeight;
		currentSize = transform.GetComponent<Camera>().orthographicSize;
		Scailing();
        scene = SceneManager.GetActiveScene();
    }
	
	/// <summary>
	/// Visible width is 2 * size * aspect, and this size makes it 2 * currentSize * baseRatio. For
	/// example, with a 720x1280 base (ratio 0.5625), size 5 and a 1536x2048 screen (aspect 0.75),
	/// the new size is 5 / 0.75 * 0.5625 = 3.75.
	/// </summary>
	void Scailing(){
		aspectRatio = (float)Screen.width/(float)Screen.height;
		differSize = currentSize/aspectRatio;
		resultSize = differSize*baseRatio;
		transform.GetComponent<Camera>().orthographicSize = resultSize;

        Global.fCamScale = resultSize;
	}
}

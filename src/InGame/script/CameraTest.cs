/*
 * Zoom-and-follow camera that starts at orthographic size 13.25 and, while Time.timeScale is
 * exactly 1, shrinks by 1 per frame down to 7 and tracks "Player(Clone)_0" at z = −15.
 */
using UnityEngine;

public class CameraTest : MonoBehaviour {
	
	void Start ()
	{
		Camera.main.orthographicSize = 13.25f;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.timeScale == 1) {
			if(Camera.main.orthographicSize > 7) {
				Camera.main.orthographicSize -= 1f;
				if(Camera.main.orthographicSize <= 7) {
					Camera.main.orthographicSize = 7.0f;
				}
			}
			gameObject.transform.position = new Vector3(GameObject.Find("Player(Clone)_0").GetComponent<Transform>().position.x, 
			GameObject.Find("Player(Clone)_0").GetComponent<Transform>().position.y,-15);
		}
	}
}

/*
 * Moves this object up or down to fit the screen's aspect ratio, recomputed every frame so it
 * follows resolution changes.
 */
using UnityEngine;

public class LevelSelectBackPos : MonoBehaviour 
{
    float DefaultAspect;
    float CompareAspect;
    float calcPos;
    float pos;
	// Use this for initialization
	void Start () 
    {
        calcPos = -0.775f;
        DefaultAspect = 1.7777778f;
        CompareAspect = (float)Screen.width / Screen.height;
        // At 16:9 the offset is 0. At 4:3, (1.7778 - 1.3333) / 0.11 * -0.775 gives about -3.13, so
        // narrower screens move it down.
        pos = ((DefaultAspect - CompareAspect) / 0.11f) * calcPos;
        transform.position = new Vector3(0f, pos, 0f);
	}
	
	// Update is called once per frame
	void Update ()
    {
        calcPos = -0.775f;
        DefaultAspect = 1.7777778f;
        CompareAspect = (float)Screen.width / Screen.height;
        pos = ((DefaultAspect - CompareAspect) / 0.11f) * calcPos;
        transform.position = new Vector3(0f, pos, 0f);
    }
}

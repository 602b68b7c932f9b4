using UnityEngine;

/// <summary>
/// Entering sets cursor type 0 and leaving sets 1, each raising bCursorChanged.
/// </summary>
public class MouseBehaviour : MonoBehaviour {
    
	bool bchanged;

	// Use this for initialization
	void Start () {
		bchanged = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    void OnMouseEnter() {
        MapEditor.nCursorType = 0;
        MapEditor.bCursorChanged = true;
    }

    void OnMouseExit() {
        MapEditor.nCursorType = 1;
        MapEditor.bCursorChanged = true;
    }
}

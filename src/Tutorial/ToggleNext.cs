/*
 * Advances the prologue through the PrologueManager object's Prologue, or hides its own object.
 */
using UnityEngine;

public class ToggleNext : MonoBehaviour {
	
	public TweenAlpha next;
	
	public void UnHideToggle()
	{
		GameObject.Find("PrologueManager").GetComponent<Prologue>().NextScene();
	}
	
	public void InActive()
	{
		this.gameObject.SetActive(false);
	}
}

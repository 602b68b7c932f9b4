/*
 * Shows the player's gems, hint count and stamina in the shop header, reading them from Data.pData
 * every frame. Each label is optional, and a missing one is skipped.
 */
using UnityEngine;

public class ShopInformationUpdate : MonoBehaviour
{
	public UILabel gem;
	public UILabel solution;
	public UILabel stamina;
	public GameObject Infinity;
	void Start()
	{
		if (gem != null) {
			gem.bitmapFont = Global.Fonts [Global.Language - 1];
		}
		if (solution != null) {
			solution.bitmapFont = Global.Fonts [Global.Language - 1];
		}
		if (stamina != null) {
			stamina.bitmapFont = Global.Fonts [Global.Language - 1];
		}
	}
	// Update is called once per frame
	void Update () 
	{
		if (gem != null) {
			gem.text = Data.pData.GetCash ().ToString ();
		}
		if (solution != null) {
			solution.text = Data.pData.GetItemCount (Items.Hint).ToString ();
		}
		if (stamina != null) {
			// Either permanent or timed infinite stamina swaps the number for the Infinity object.
			// This branch runs only when a stamina label is assigned.
			if (Data.pData.IsPermInfStamina () || Data.pData.IsInfStamina ()) {
				Infinity.SetActive (true);
				stamina.gameObject.SetActive (false);
			} else {
				Infinity.SetActive (false);
				stamina.gameObject.SetActive (true);
				stamina.text = Data.pData.GetStamina ().ToString ();
			}
		}
	}

}

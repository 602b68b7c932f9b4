/*
 * Shows a popup offering the perfect package and lists its regular and sale prices. Start hides
 * the banner ad, finds both packages in the special shop, and applies localized fonts and strings.
 * Buying goes through PopupManager with the sale package's index. Closing, by button or by the
 * Escape key, loads a scene chosen from Global.nADNextScene and Global.nMode. Escape is ignored
 * for the popup's first second and fires once per press.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class AD_Popup : MonoBehaviour {
	public UILabel txt_Title, txt_Goods_1, txt_Goods_2, txt_Buy, txt_Textbox;

	bool bAllowBackbutton = false;
	/// <summary>
	/// Shop indices of the sale and the regular package; if a pid is absent from specialShop, its
	/// index stays 0.
	/// </summary>
	private int PerfactPakage, PackageOrigin;
	public bool bBackPressed = false;

	// Use this for initialization
	void Start () {
		Global.pTP_ADMOB.HideBanner ();

		for (int i = 0; i < Data.specialShop.Count; i++) {
			if(Data.specialShop[i].pid == "stellarfox_item_perfect_package_sale"){
				PerfactPakage = i;
			}
			else if(Data.specialShop[i].pid == "stellarfox_item_perfect_package"){
				PackageOrigin = i;
			}
		}

		// Fonts are indexed by Language - 1, so Language must be at least 1 and no more than the
		// number of fonts.
		txt_Title.bitmapFont = Global.Fonts [Global.Language - 1];
		txt_Goods_1.bitmapFont = Global.Fonts [Global.Language - 1];
		txt_Goods_2.bitmapFont = Global.Fonts [Global.Language - 1];
		txt_Buy.bitmapFont = Global.Fonts [Global.Language - 1];
		txt_Textbox.bitmapFont = Global.Fonts [Global.Language - 1];

		txt_Title.text = Global.Strings[19] [92];
		txt_Goods_1.text = Global.Strings[13] [5];
		txt_Goods_2.text = Global.Strings[13] [1];
		// Two lines: the regular package's price above the sale package's price.
		txt_Buy.text = Global.pUnityIAP.GetPriceTag(Data.specialShop[PackageOrigin].pid) + "\n" + Global.pUnityIAP.GetPriceTag(Data.specialShop[PerfactPakage].pid);

		txt_Textbox.text = Global.Strings[0] [107];

		StartCoroutine (AllowBackbutton ());
	}

	/// <summary>
	/// Holds off Escape handling for one second after the popup opens.
	/// </summary>
	IEnumerator AllowBackbutton(){
		yield return new WaitForSeconds(1.0f);
		bAllowBackbutton = true;
	}

	// Update is called once per frame
	void Update () {
		Backbutton ();
	}

	public void Shop(){
		PopupManager.popupManager.BuySpecial (PerfactPakage, null, null);
	}

	public void Exit(){
		// A zero nADNextScene returns to a menu scene, LevelSelect for play modes and MapEditor
		// otherwise; any other value goes to GameScene.
		if (Global.nADNextScene == 0) {
			if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.Game_Camera || Global.nMode == Global.Mode.CustomMap_Play) {
				if(Global.nMode == Global.Mode.CustomMap_Play) Global.nMode = Global.Mode.CustomMap_Play;
				else if(Global.nMode == Global.Mode.Normal) Global.nMode = Global.Mode.Normal;

				SceneManager.LoadScene ("LevelSelect");
			}else{
				Global.nMode = Global.Mode.MapEditor_Edit;
				SceneManager.LoadScene ("MapEditor");
			}
		} else
			SceneManager.LoadScene ("GameScene");
	}

	public void Backbutton(){
		if (bAllowBackbutton) {
			// bBackPressed makes this edge-triggered: holding Escape calls Exit once, and the flag
			// clears only when the key is released.
			if (Input.GetKey (KeyCode.Escape)) {
				if(!bBackPressed){
					bBackPressed = true;
					Exit();
				}
			}else{
				bBackPressed = false;
			}
		}
	}
}

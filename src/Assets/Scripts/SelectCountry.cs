/*
 * Applies a chosen country flag, using the clicked object's name both as the sprite name and as
 * the stored country code.
 */
using UnityEngine;

public class SelectCountry : MonoBehaviour {

	/// <summary>
	/// With the settings popup open, the flag is shown there and the popup is closed; otherwise the
	/// engine's flag setting is used. In both cases the user record is saved under the device UUID.
	/// </summary>
	void OnClick(){
		if (GameObject.Find ("SettingPopup(Clone)") != null) {
			GameObject.Find ("SettingPopup(Clone)").GetComponent<PopupInformation> ().CountryFlag.GetComponent<UISprite> ().spriteName = this.gameObject.name;
			PopupManager.popupManager.CountryClose (GameObject.Find ("SettingPopup(Clone)").GetComponent<PopupInformation> ());
		} else {
			GameEngine.engine.userCountry.spriteName = this.gameObject.name;
			GameEngine.engine.Back (GameEngine.engine.flagSetting);
		}

		Global.userData.country = this.gameObject.name;
		Singleton<DBHelper>.Instance.UpdateUser (Global.userData, Data.pData.GetUUID().ToString ());
	}
}

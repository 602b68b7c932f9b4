/*
 * Builds PopupManager's ad, hint, notice, account-restore, sharing and skin popups. Each builder
 * loads a prefab from Resources, parents it under UI_Camera with a zeroed local position and unit
 * scale, and pushes it onto GameEngine.loadedObjects in GameScene or onto Global.loadedObjects
 * elsewhere. ExitButton and RemoveBannerAD later pop the last entry of that same list, so the list
 * works as a stack whose top must be the popup being closed. Labels take
 * Global.Fonts[Global.Language - 1] and rows of Global.Strings, and buttons are wired with
 * EventDelegate.Add. ADPopup styles the stamina-ad button, and ShowADPopupRefresh restyles it
 * after each press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SA.Common.Pattern;
using UnityEngine.Purchasing;		// UnityIAP
using System.Security.Cryptography;
using Firebase.Database;
using Firebase.Storage;
using Firebase.Analytics;

public partial class PopupManager : MonoBehaviour {

    /// <summary>
    /// Opens the ad popup and puts the stamina button into one of four states. With infinite
    /// stamina it is gray and disabled. If no reward video is loaded, only its text and alarm
    /// change and a load is requested. If stamina is already at staminaMax it is gray and disabled.
    /// Otherwise it is blue, enabled, and shows its icon and alarm. The gem button always calls
    /// RewardVideoShow with the gem kind.
    /// </summary>
    public void ADPopup()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/ShowADPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();

        // SetParent keeps the world transform by default, so the local position and scale are
        // reset right after it to center the popup under UI_Camera at its prefab size.
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1, 1, 1);

        // The popup goes on the current scene's stack. ExitButton pops from the list chosen by the
        // same scene-name test, so the two tests must agree.
        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(Popup);
        else
            Global.loadedObjects.Add(Popup);

        // Global.Language is 1-based here: language 1 uses Global.Fonts[0], and a value of 0 would
        // index -1 and throw.
        Info.ShowAD_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.ShowAD_Description.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.ShowAD_GetGem.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.ShowAD_GetStamina.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.ShowAD_ButtonText_Stamina.bitmapFont = Global.Fonts[Global.Language - 1];

        Info.ShowAD_GetStamina.text = Global.Strings[19][106];
        Info.ShowAD_Title.text = Global.Strings[7][7];
        Info.ShowAD_Description.text = Global.Strings[0][57];

		// Either kind of infinite stamina takes priority over the ad state: the button is grayed
		// and disabled even when a video is loaded.
		if (Data.pData.IsInfStamina() || Data.pData.IsPermInfStamina())
        {
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[0][70];
            Info.ShowAD_StaminaAD_Icon.SetActive(false);
            Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(0, 0, 0);
            Info.ShowAD_StaminaADButton.enabled = false;
            // All four UIButton state sprites get the same name so that hover, press and disable
            // transitions keep the gray look. spriteName is set as well so the change shows at
            // once.
            Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Gray";
            Info.ShowAD_StaminaADButton.normalSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Gray";
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
        }
        else if (!Global.pTP_ADMOB.RewardVideoIsLoaded())
        {
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[7][6];
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
            Global.pTP_ADMOB.RequestRewardAD();
        }
        else
        {
            // Example: with staminaMax 5, a stamina of 5 grays the button, while 4 turns it blue
            // and usable.
            if (Data.pData.GetStamina() >= Data.staminaMax)
            {
                Info.ShowAD_ButtonText_Stamina.text = Global.Strings[0][59];
                Info.ShowAD_StaminaAD_Icon.SetActive(false);
                Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(0, 0, 0);
                Info.ShowAD_StaminaADButton.enabled = false;
                Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Gray";
                Info.ShowAD_StaminaADButton.normalSprite = "Btn_Gray";
                Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Gray";
                Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Gray";
                Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Gray";
                Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
            }
            else
            {
                Info.ShowAD_ButtonText_Stamina.text = Global.Strings[7][6];
                Info.ShowAD_StaminaAD_Icon.SetActive(true);
                // The label shifts 30 units right to leave room for the icon beside it. The gray
                // states move it back to 0.
                Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(30.0f, 0, 0);
                Info.ShowAD_StaminaADButton.enabled = true;
                Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Blue";
                Info.ShowAD_StaminaADButton.normalSprite = "Btn_Blue";
                Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Blue";
                Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Blue";
                Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Blue";
                Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(true);
            }
        }

        Global.FirebaseLog("Popup", "Television");

        EventDelegate.Add(Info.ShowAD_Help.onClick, () => NoticePopup(Info.ShowAD_Help.gameObject)); 
        EventDelegate.Add(Info.ShowAD_GemADButton.onClick, () => Global.pTP_ADMOB.RewardVideoShow(RewardVideoKinds.gem));
        // After WatchAdtoStamina runs, ShowADPopupRefresh re-reads the ad and stamina state so the
        // button matches the new stamina without reopening the popup.
        EventDelegate.Add(Info.ShowAD_StaminaADButton.onClick, () =>
        {
            WatchAdtoStamina(Info.ShowAD_StaminaADButton.gameObject);
            ShowADPopupRefresh(Info);
        });
        EventDelegate.Add(Info.ShowAD_ExitButton.onClick, () => ExitButton(Info.ShowAD_ExitButton.transform));
    }

    /// <summary>
    /// Repeats ADPopup's loaded-video and full-stamina branches on a popup that is already open.
    /// Infinite stamina is not part of this check, so the button state depends only on video
    /// availability and the stamina count.
    /// </summary>
    public void ShowADPopupRefresh(PopupInformation Info)
    {
        if (!Global.pTP_ADMOB.RewardVideoIsLoaded())
        {
            Info.ShowAD_ButtonText_Stamina.text = Global.Strings[7][6];
            Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
            Global.pTP_ADMOB.RequestRewardAD();
        }
        else
        {
            if (Data.pData.GetStamina() >= Data.staminaMax)
            {
                Info.ShowAD_ButtonText_Stamina.text = Global.Strings[0][59];
                Info.ShowAD_StaminaAD_Icon.SetActive(false);
                Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(0, 0, 0);
                Info.ShowAD_StaminaADButton.enabled = false;
                Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Gray";
                Info.ShowAD_StaminaADButton.normalSprite = "Btn_Gray";
                Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Gray";
                Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Gray";
                Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Gray";
                Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(false);
            }
            else
            {
                Info.ShowAD_ButtonText_Stamina.text = Global.Strings[7][6];
                Info.ShowAD_StaminaAD_Icon.SetActive(true);
                Info.ShowAD_ButtonText_Stamina.transform.localPosition = new Vector3(30.0f, 0, 0);
                Info.ShowAD_StaminaADButton.enabled = true;
                Info.ShowAD_StaminaADButton.GetComponent<UISprite>().spriteName = "Btn_Blue";
                Info.ShowAD_StaminaADButton.normalSprite = "Btn_Blue";
                Info.ShowAD_StaminaADButton.disabledSprite = "Btn_Blue";
                Info.ShowAD_StaminaADButton.pressedSprite = "Btn_Blue";
                Info.ShowAD_StaminaADButton.hoverSprite = "Btn_Blue";
                Info.ShowAD_StaminaADButton.transform.FindChild("img_Alarm").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows the update notice on Global.loadedObjects regardless of scene and wires no buttons
    /// here.
    /// </summary>
    public void UpdateNoticePopup()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/UpdateNoticePopup"));

        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1, 1, 1);

        Global.loadedObjects.Add(Popup);
    }

    /// <summary>
    /// Offers a hint in exchange for a reward video. The watch button calls RewardVideoShow with
    /// the hint kind, and btn_No closes the popup through ExitButton.
    /// </summary>
    public void HintAD()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/HintADPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();

        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(Popup);
        else
            Global.loadedObjects.Add(Popup);

        Info.HintAD_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.HintAD_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        // The watch button's label is a child named txt_AD that is looked up by name. If it is
        // renamed in the prefab, FindChild returns null and this line throws.
        Info.HintAD_btn_WatchAd.transform.FindChild("txt_AD").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Info.HintAD_Title.text = Global.Strings[0][71];
        Info.HintAD_Descript.text = Global.Strings[0][72];
        Info.HintAD_btn_WatchAd.transform.FindChild("txt_AD").GetComponent<UILabel>().text = Global.Strings[0][31];

        EventDelegate.Add(Info.HintAD_btn_WatchAd.onClick, () => Global.pTP_ADMOB.RewardVideoShow(RewardVideoKinds.hint));
        EventDelegate.Add(Info.btn_No.onClick, () => ExitButton(Info.btn_No.transform));
    }

    public void NoticeUnlockChallenge()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();

        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1, 1, 1);
        // A sortingOrder of 22 draws this panel above panels with a lower order.
        Popup.GetComponent<UIPanel>().sortingOrder = 22;
        // Because the clone is renamed, RemoveBannerAD does not match it: that method looks for
        // the exact name "NoticePopup(Clone)" on top of the GameScene stack.
        Popup.name = "NoticeUnlockChallenge";

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(Popup);
        else
            Global.loadedObjects.Add(Popup);

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
		Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][108];

		// Yes closes the popup and opens the story of the chapter before Global.selectedChapter
		// (selectedChapter 3 gives ViewStory(2)), then disables the button.
		EventDelegate.Add(Info.btn_Yes.onClick, () => {
			ExitButton(Info.btn_Yes.transform);
			ViewStory(Global.selectedChapter - 1);
			Info.btn_Yes.enabled = false;
		});
    }

    /// <summary>
    /// Notice on the shared NoticePopup prefab whose only button closes it through ExitButton.
    /// </summary>
    public void NoticeLoginGameCenter()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();

        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(Popup);
        else
            Global.loadedObjects.Add(Popup);

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][109];

        EventDelegate.Add(Info.btn_Yes.onClick, () => ExitButton(Info.btn_Yes.transform));
    }

    /// <summary>
    /// Same layout as NoticeLoginGameCenter with only the description string changed. Yes only
    /// closes the popup.
    /// </summary>
    public void NoticeNameLength()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();

        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(Popup);
        else
            Global.loadedObjects.Add(Popup);

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[19][111];

        EventDelegate.Add(Info.btn_Yes.onClick, () => ExitButton(Info.btn_Yes.transform));
    }

    /// <summary>
    /// Builds a yes/no confirmation on the LinkAccountPopup prefab. Only the first description line
    /// is used, and the second is hidden.
    /// </summary>
    public void NoticeRestoreAccount()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/LinkAccountPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();

        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(Popup);
        else
            Global.loadedObjects.Add(Popup);

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_Description_1.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_Description_2.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_Yes.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_No.bitmapFont = Global.Fonts[Global.Language - 1];

        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Info.LinkAccount_txt_Description_1.text = Global.Strings[0][110];
        Info.LinkAccount_txt_Description_2.gameObject.SetActive(false);
        Info.LinkAccount_txt_Yes.text = Global.Strings[0][5];
        Info.LinkAccount_txt_No.text = Global.Strings[0][6];

        // Yes changes the player data through Global.pNetwork, clears the bCreated and bLoaded
        // flags, destroys the objects named GameObject, PrologueSound and MainSound, and loads
        // PreLoad. The app then starts again from its loading scene without those objects.
        EventDelegate.Add(Info.LinkAccount_btn_Yes.onClick, () => {
            Global.pNetwork.CHANGE_PLAYER_DATA(true);
            Global.bCreated = false;
            MainSound.bCreated = false;
            PrologueSound.bCreated = false;
            Global.bLoaded = false;
            Destroy(GameObject.Find("GameObject"));
            Destroy(GameObject.Find("PrologueSound"));
            Destroy(GameObject.Find("MainSound"));
            SceneManager.LoadScene("PreLoad");
        });
        EventDelegate.Add(Info.LinkAccount_btn_No.onClick, () => ExitButton(Info.btn_No.transform));
    }

    /// <summary>
    /// Copies the current text of the ShareURL label to the system clipboard through UniClipboard.
    /// </summary>
    public void CopyURL()
    {
        UniClipboard.SetText(ShareURL.text);
    }

    public void ShareCustomMap(GameObject pressed)
    {
        // The message is a localized line, one space, then the ShareURL text.
        string ShareText = Global.Strings[19][110] + " " + ShareURL.text;

        // Global.bConnectNetwork is read right after CheckNetwork. When it is false, nothing is
        // shared and only the DisconnectNetwork notice appears.
        checkNetwork.CheckNetwork();

        if (Global.bConnectNetwork)
        {
            // The target is chosen by the pressed button's name, and any other name shares
            // nothing. The Instagram branch passes a null texture, so only the text is given.
            switch (pressed.gameObject.name)
            {
                case "btn_ShareFacebook":
                    SPShareUtility.FacebookShare(ShareText);
                    break;
                case "btn_ShareTwitter":
                    SPShareUtility.TwitterShare(ShareText);
                    break;
                case "btn_ShareInstagram":
                    Singleton<SPInstagram>.Instance.Share((Texture2D)null, ShareText);
                    break;
                case "btn_ShareEtc":
                    SPShareUtility.ShareMedia("Share Your Level!", ShareText);
                    break;
            }
        }
        else
            DisconnectNetwork();
    }

    /// <summary>
    /// Copies the input's current value into the label each time it is called.
    /// </summary>
    public void OnChangeName(UIInput input, UILabel name)
    {
        name.text = input.value;
    }

    /// <summary>
    /// Closes the notice above the shop, then refreshes or opens the shop. In GameScene the stack
    /// top is closed only when its name is exactly "NoticePopup(Clone)". In other scenes the top is
    /// closed unconditionally, and an empty list gives index -1 and throws.
    /// </summary>
    public void RemoveBannerAD()
    {
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            if (GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].name == "NoticePopup(Clone)")
            {
                TweenAlpha Tween = GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].GetComponent<TweenAlpha>();

                // The destroy is delayed 0.2 s, equal to the tween duration, so the fade finishes
                // first. Because of the delay, it does not matter that this call comes before the
                // tween setup.
                Destroy(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].gameObject, 0.2f);

                Tween.from = 1.0f;
                Tween.to = 0.0f;
                Tween.duration = 0.2f;
                Tween.ResetToBeginning();
                Tween.enabled = true;

                // The entry is popped immediately, so the stack no longer lists the popup during
                // its 0.2 s fade.
                GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
            }
        }
        else
        {
            TweenAlpha Tween = Global.loadedObjects[Global.loadedObjects.Count - 1].GetComponent<TweenAlpha>();

            Destroy(Global.loadedObjects[Global.loadedObjects.Count - 1].gameObject, 0.2f);

            Tween.from = 1.0f;
            Tween.to = 0.0f;
            Tween.duration = 0.2f;
            Tween.ResetToBeginning();
            Tween.enabled = true;

            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        }

        // If an active ShopPopup clone is found, SpecialTab refreshes it. If none is found,
        // Shop(0) opens one.
        if (GameObject.Find("ShopPopup(Clone)") != null)
        {
            if (GameObject.Find("ShopPopup(Clone)").activeInHierarchy)
            {
                PopupInformation Info = GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>();
                
                SpecialTab(Info);
            }
        }
        else
            Shop(0);

        Global.FirebaseLog("RemoveBannerAD", "Clicked");
    }

    /// <summary>
    /// SkinNum is 1-based: SkinNum 2 shows the name from Global.Strings[18][3] and activates
    /// Info.Fox[1], while SkinNum 0 would index Fox[-1] and throw.
    /// </summary>
    public void BuySkin(int SkinNum)
    {
        if (Global.isSFX)
            Global.SFX.PlayOneShot(SoundManager.audioResource[(int)AudioKind.TapButton]);

        GameObject Popup = Instantiate(Resources.Load("Prefabs/Popups/GetSkin")) as GameObject;
        GetSkinPopup Info = Popup.GetComponent<GetSkinPopup>();

        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1, 1, 1);

        // Pushed onto Global.loadedObjects in every scene, unlike the popups that test the scene
        // name.
        Global.loadedObjects.Add(Popup);

		Info.txt_Title.bitmapFont = Global.Fonts[Global.Language - 1];
		Info.txt_Title.text = Global.Strings[0][7];

		Info.txt_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
		Info.txt_Descript.text = Global.Strings[18][SkinNum + 1] + " " + Global.Strings[0][96];

        Info.Fox[SkinNum - 1].SetActive(true);

		EventDelegate.Add(Info.btn_Yes.onClick, () => 
		{
            ExitButton(Info.btn_Yes.transform);
        });
    }

}

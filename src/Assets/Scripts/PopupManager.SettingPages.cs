/*
 * Drives the setting popup's sub-pages and several small PopupManager entry points. Each sub-page
 * is an entry of the setting popup's SettingMenu array. It is opened or closed with a 0.2-second
 * alpha tween and tracked in Global.loadedObjects while open. The toggle handlers do not flip any
 * setting; they repaint on/off sprites and label brightness from the current Global or Data flag
 * and store that flag in PlayerPrefs. Sharing checks the network, hands the text to a share plugin
 * and pays a one-time 30-gem reward after a delay. The remaining members start GameEngine
 * coroutines by name, fade in the chapter reward panel and expire shop discounts.
 */
using System.Collections;
using Assets.Scripts;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SceneManagement;

// The PopupManager members that the other PopupManager pieces (and GameEngine, Donation, FreeSolutionPopup, SelectCountry)
// call and no piece declares.
public partial class PopupManager : MonoBehaviour
{
    #region Fields
    // language items of the open setting popup (Options marks the current one with "✔")
    UILongPressButton[] item_Languages
    {
        // Looked up again on every access through SettingPopupInfo, so it works only while the
        // setting popup clone is active.
        get { return SettingPopupInfo().Setting_btn_Languages; }
    }

    bool ShareEffectCheck;

    // "ShopUI" shop scene
    int Shop_i;
    public GameObject pop_LevelSolution;
    public Shop_TopMenu Shop_TopMenu;

    // confirm dialogs and credit scroll
    bool Done;
    public GameObject Popup;
    float CreditPositionY;
    public GameObject creditParent;

    // e-mail/SMS restore
    public RestoreInfo RestoreInfo;
    Blue_IO BI;

    // store link of the buy question popup
    System.Diagnostics.Stopwatch pTimer = new System.Diagnostics.Stopwatch();

    // chapter reward panel of the game scene (GameEngine.ChapterRewardPopup)
    public GameObject chapterRewardPopup;
    #endregion

    #region Overloads
    /// <summary>
    /// 획득 팝업 (acquired, alone)
    /// </summary>
    public void GetPopup(int gem, int solution, int stamina)
    {
        // Uses |= so a flag that is already true stays true, then forwards with isBuy false.
        bStamina |= stamina > 0;     // the "ShopUI" stamina goods set no flag
        GetPopup(gem, solution, stamina, false, true);
    }

    public void GetPopup(int gem, int solution, int stamina, bool isBuy)
    {
        GetPopup(gem, solution, stamina, isBuy, true);
    }

    public void BuySpecial(int goodsNum)
    {
        BuySpecial(goodsNum, null, null);
    }
    #endregion

    #region Setting popup
    // Sub-pages of the setting popup (PopupInformation.SettingMenu):
    // 0 profile, 1 options, 2 share, 3 story list ("StoryChapters"), 4 language list, 5 country list
    PopupInformation SettingPopupInfo()
    {
        // Finds the popup by its instantiated clone name. GameObject.Find returns only active
        // objects, so the popup must be open, or GetComponent is called on null and throws.
        return GameObject.Find("SettingPopup(Clone)").GetComponent<PopupInformation>();
    }

    void OpenSettingMenu(GameObject menu)
    {
        // The page is added to the list before it is shown. Alpha then runs 0 to 1 over 0.2
        // seconds, and ResetToBeginning makes a reused tween start again from its from value.
        Global.loadedObjects.Add(menu);
        menu.SetActive(true);
        menu.GetComponent<TweenAlpha>().from = 0.0f;
        menu.GetComponent<TweenAlpha>().to = 1.0f;
        menu.GetComponent<TweenAlpha>().duration = 0.2f;
        menu.GetComponent<TweenAlpha>().ResetToBeginning();
        menu.GetComponent<TweenAlpha>().enabled = true;
    }

    void CloseSettingMenu(GameObject menu)
    {
        // The page leaves the list at once and fades 1 to 0 over 0.2 seconds. HideAfter waits the
        // same 0.2 seconds before deactivating it, so the fade finishes first.
        Global.loadedObjects.Remove(menu);
        menu.GetComponent<TweenAlpha>().from = 1.0f;
        menu.GetComponent<TweenAlpha>().to = 0.0f;
        menu.GetComponent<TweenAlpha>().duration = 0.2f;
        menu.GetComponent<TweenAlpha>().ResetToBeginning();
        menu.GetComponent<TweenAlpha>().enabled = true;
        StartCoroutine(HideAfter(0.2f, menu));
    }

    public void Profile()
    {
        PopupInformation Info = SettingPopupInfo();
        // The page is shown first, then filled through the Profile(PopupInformation) overload.
        OpenSettingMenu(Info.SettingMenu[0]);
        Profile(Info);
    }

    void InitialSetting(PopupInformation Info)
    {
        // Fonts is indexed with Language - 1, so Language 1 uses Fonts[0]; ShareGameTo indexes
        // Strings[8] with Language unchanged.
        Info.PlayerNum.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.PlayTime.bitmapFont = Global.Fonts[Global.Language - 1];
    }

    public void Option()
    {
        PopupInformation Info = SettingPopupInfo();
        OpenSettingMenu(Info.SettingMenu[1]);
        Options(Info);
    }

    /// <summary>
    /// 프로필, 옵션 페이지 닫기
    /// </summary>
    public void Setting_Back(PopupInformation Info)
    {
        // Closes only the pages that are active, so one, both or neither may be open.
        if (Info.SettingMenu[0].activeSelf)
            CloseSettingMenu(Info.SettingMenu[0]);
        if (Info.SettingMenu[1].activeSelf)
            CloseSettingMenu(Info.SettingMenu[1]);
    }

    public void SettingBackButton(PopupInformation Info)
    {
        Setting_Back(Info);
    }

    public void Contact()
    {
        // Opens the game's store listing through Application.OpenURL.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.brisavio.stellarfox");
    }

    public void Facebook()
    {
        Facebook(SettingPopupInfo());
    }

    public void FacebookConnect()
    {
        FacebookManager.instance.Login();
    }

    public void EveryPlay()
    {
        Everyplay.ShowWithPath("/feed/game");
    }

    public void GoogleAchivement()
    {
        Global.pTP_GPS.ShowAchieveBoard();
    }

    public void Setting_Google(PopupInformation Info)
    {
        GoogleLogin(Info.Setting_btn_Google, Info);
    }

    public void Setting_Reset(PopupInformation Info)
    {
        Restore(Info);
    }

    public void Prologue(PopupInformation Info)
    {
        ViewStory(0);
    }
    #endregion

    #region Setting : Sound, Record, Push, Quality
    void SetOnOffSprite(UISprite sprite, bool bOn)
    {
        // All four button states get the same sprite, so hovering or pressing does not swap in a
        // different image.
        string spriteName = bOn ? "Btn_Setting_On" : "Btn_Setting_Off";
        UIButton button = sprite.GetComponent<UIButton>();

        sprite.spriteName = spriteName;

        button.normalSprite = spriteName;
        button.hoverSprite = spriteName;
        button.pressedSprite = spriteName;
        button.disabledSprite = spriteName;
    }

    // SettingStrings_2[n] : On,  SettingStrings_2[n + 4] : Off
    void SetOnOffLabel(PopupInformation info, int n, bool bOn)
    {
        // n is 0 BGM, 1 SFX, 2 record or 3 push. Example: SFX on makes SettingStrings_2[1] fully
        // opaque and [5] half transparent.
        info.SettingStrings_2[n].color = new Color(1, 1, 1, bOn ? 1 : 0.5f);
        info.SettingStrings_2[n + 4].color = new Color(1, 1, 1, bOn ? 0.5f : 1);
    }

    /// <summary>
    /// 옵션 : BGM, SFX, 녹화, 푸시 버튼 상태 불러오기
    /// </summary>
    public void SoundLoad(UISprite BGM, UISprite SFX, UISprite Record, UISprite Push)
    {
        // Repaints the four sprites only; labels and PlayerPrefs are left unchanged.
        SetOnOffSprite(BGM, Global.isBGM);
        SetOnOffSprite(SFX, Global.isSFX);
        SetOnOffSprite(Record, Global.isRecording);
        SetOnOffSprite(Push, Data.bNotify);
    }

    public void Setting_BGM_SFX(PopupInformation Info)
    {
        // Reads Global.isBGM and isSFX without changing them. It mirrors them into sprites, label
        // brightness and the BGM AudioSource's enabled state.
        SetOnOffSprite(Info.Setting_btn_BGM.GetComponent<UISprite>(), Global.isBGM);
        SetOnOffLabel(Info, 0, Global.isBGM);
        SetOnOffSprite(Info.Setting_btn_SFX.GetComponent<UISprite>(), Global.isSFX);
        SetOnOffLabel(Info, 1, Global.isSFX);

        MainSound.BGM.enabled = Global.isBGM;
        // bool.ToString stores "True" or "False", so whatever reads these keys must parse those
        // strings.
        PlayerPrefs.SetString("BGM", Global.isBGM.ToString());
        PlayerPrefs.SetString("SFX", Global.isSFX.ToString());
    }

    public void Setting_Record(PopupInformation Info)
    {
        SetOnOffSprite(Info.Setting_btn_Record.GetComponent<UISprite>(), Global.isRecording);
        SetOnOffLabel(Info, 2, Global.isRecording);

        PlayerPrefs.SetString("Recording", Global.isRecording.ToString());
    }

    public void Setting_Push(PopupInformation Info)
    {
        // Same pattern as BGM and SFX for Data.bNotify, using label index 3.
        SetOnOffSprite(Info.Setting_btn_Push.GetComponent<UISprite>(), Data.bNotify);
        SetOnOffLabel(Info, 3, Data.bNotify);

        PlayerPrefs.SetString("Notification", Data.bNotify.ToString());
    }

    /// <summary>
    /// 그래픽 품질 버튼 표시 (0 Low, 1 Medium, 2 High)
    /// </summary>
    public void Setting_Quality(PopupInformation Info, int quality)
    {
        // Enables the highlight sprites under the chosen button's tweenTarget and disables those
        // of the other two; a quality outside 0..2 disables all three.
        UIButton[] buttons = { Info.Setting_btn_Quality_Low, Info.Setting_btn_Quality_Medium, Info.Setting_btn_Quality_High };

        for (int i = 0; i < buttons.Length; i++)
        {
            UISprite[] list = buttons[i].tweenTarget.GetComponentsInChildren<UISprite>();
            foreach (UISprite item in list)
            {
                item.enabled = (i == quality);
            }
        }
    }

    public void SetGraphicQuality(GameObject pressed, PopupInformation Info)
    {
        // High, Medium and Low map to quality indices 2, 1 and 0 in the project's list. true also
        // applies expensive changes such as anti-aliasing, and an unrecognized button changes
        // nothing.
        if (pressed == Info.Setting_btn_Quality_High.gameObject)
        {
            QualitySettings.SetQualityLevel(2, true);
            Setting_Quality(Info, 2);
        }
        else if (pressed == Info.Setting_btn_Quality_Medium.gameObject)
        {
            QualitySettings.SetQualityLevel(1, true);
            Setting_Quality(Info, 1);
        }
        else if (pressed == Info.Setting_btn_Quality_Low.gameObject)
        {
            QualitySettings.SetQualityLevel(0, true);
            Setting_Quality(Info, 0);
        }
    }
    #endregion

    #region Setting : Language, Country, User name, Story
    public void Setting_Language(PopupInformation Info, bool bOpen)
    {
        if (bOpen)
            LanguagePopup(Info);
        else
            LanguageClose(Info);
    }

    public void LanguageClose(PopupInformation Info)
    {
        // The close button is disabled before the fade starts; nothing in this method enables it
        // again.
        Info.Setting_btn_LanguageClose.enabled = false;
        CloseSettingMenu(Info.SettingMenu[4]);
    }

    public void Setting_Language_Back(PopupInformation Info)
    {
        LanguageClose(Info);
    }

    public void ChangeCountry(PopupInformation Info)
    {
        OpenSettingMenu(Info.SettingMenu[5]);
    }

    public void CountryClose(PopupInformation Info)
    {
        CloseSettingMenu(Info.SettingMenu[5]);
    }

    public void Setting_CountryChange_Back(PopupInformation Info)
    {
        CountryClose(Info);
    }

    public void ChangeUserName(UIInput input)
    {
        // Only focuses the input field; the name is stored later by Setting_UserName.
        input.isSelected = true;
    }

    public void Setting_UserName(PopupInformation Info)
    {
        // The name is written in order to Global.UserName, PlayerPrefs, the save file and the
        // database user record keyed by the save's UUID. The label is then updated and input focus
        // dropped. Empty or repeated names are not checked here.
        Global.UserName = Info.UserName.value;
        PlayerPrefs.SetString("UserName", Global.UserName);
        Data.pData.Profile_Name = Global.UserName;     // shown by Options
        Player_IO.Save();
        Global.userData.username = Global.UserName;    // the custom maps' creator name
        Singleton<DBHelper>.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());

        Info.userName.text = Global.UserName;
        Info.UserName.isSelected = false;
    }

    public void SetUserName(PopupInformation Info)
    {
        Setting_UserName(Info);
    }

    public void SelectStoryChapter(PopupInformation Info)
    {
        OpenSettingMenu(Info.SettingMenu[3]);
    }

    public void StoryClose(PopupInformation Info)
    {
        // The story flag is cleared before the page starts fading out.
        Global.bViewStoryPopup = false;
        CloseSettingMenu(Info.SettingMenu[3]);
    }

    public void Setting_Story_Back(PopupInformation Info)
    {
        StoryClose(Info);
    }
    #endregion

    #region Setting : Share
    public void Share()
    {
        PopupInformation Info = SettingPopupInfo();
        OpenSettingMenu(Info.SettingMenu[2]);
        Share(Info);
    }

    public void Share_Back(PopupInformation Info)
    {
        CloseSettingMenu(Info.SettingMenu[2]);
    }

    public void ShareToSocial(GameObject pressed)
    {
        PopupInformation Info = SettingPopupInfo();

        if (pressed == Info.Setting_btn_ShareFacebook.gameObject)
            ShareFacebook();
        else if (pressed == Info.Setting_btn_ShareTwitter.gameObject)
            ShareTwitter();
        else if (pressed == Info.Setting_btn_ShareInstagram.gameObject)
            ShareInstagram();
        else if (pressed == Info.Setting_btn_ShareEtc.gameObject)
            ShareEtc();
    }

    public void ShareFacebook()
    {
        ShareGameTo("btn_ShareFacebook");
    }

    public void ShareTwitter()
    {
        ShareGameTo("btn_ShareTwitter");
    }

    public void ShareInstagram()
    {
        ShareGameTo("btn_ShareInstagram");
    }

    public void ShareEtc()
    {
        ShareGameTo("btn_ShareEtc");
    }

    void ShareGameTo(string target)
    {
        // The share text is entry 8 of Global.Strings for the current language.
        string ShareText = Global.Strings[8][Global.Language];

        checkNetwork.CheckNetwork();

        // The result of CheckNetwork is read from Global.bConnectNetwork; when it is false,
        // DisconnectNetwork is called and nothing is shared.
        if (Global.bConnectNetwork)
        {
            switch (target)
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
                    SPShareUtility.ShareMedia("Share Stellar Fox!", ShareText);
                    break;
            }

            // The plugins are only handed the text, so the reward coroutine starts whether or not
            // the player completes the share.
            if (!Data.pData.CheckShared())
                StartCoroutine(ShareReward());
        }
        else
            DisconnectNetwork();
    }

    /// <summary>
    /// 공유 보상 (처음 한번)
    /// </summary>
    IEnumerator ShareReward()
    {
        // CheckShared is tested again after the 2-second wait, so two quick taps cannot both pay.
        // The first coroutine to finish sets Flag[4], and the second exits. The 30 gems are saved
        // before the popup appears.
        yield return new WaitForSeconds(2);
        if (Data.pData.CheckShared())
            yield break;

        Data.pData.AddCash(30);
        Data.pData.ShareGame();
        Assets.Scripts.Player_IO.Save();

        bGem = true;
        GetPopup(30, 0, 0, false, true);

        // The reward badge is hidden only if the setting popup is still active when the reward
        // lands.
        if (GameObject.Find("SettingPopup(Clone)") != null)
            GameObject.Find("SettingPopup(Clone)").GetComponent<PopupInformation>().ShareReward.SetActive(false);
    }
    #endregion

    #region Map editor (GameEngine.GoToLobby, GoToEditor, GoToNewMap)
    // GameEngine's own fade-and-load coroutines
    public void Lobby()
    {
        // Started by name on GameEngine.engine, so it runs on that object, not on this popup, and
        // the string must match a GameEngine coroutine name.
        GameEngine.engine.StartCoroutine("GotoMenuWait");
    }

    public void CreateMap()
    {
        GameEngine.engine.StartCoroutine("GotoMapEditorWait");
    }

    public void CreateNewMap()
    {
        GameEngine.engine.StartCoroutine("GotoNewMapEditorWait");
    }
    #endregion

    #region Chapter reward (GameEngine.ChapterRewardPopup)
    public IEnumerator ChapterReward()
    {
        // The cue plays only when sound effects are on.
        if (Global.isSFX)
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);

        // GameScene tracks its popups in GameEngine.loadedObjects and other scenes in
        // Global.loadedObjects; ObjectTutorial.ClosePopup uses the same split when closing.
        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(chapterRewardPopup);
        else
            Global.loadedObjects.Add(chapterRewardPopup);

        chapterRewardPopup.GetComponent<TweenAlpha>().from = 0;
        chapterRewardPopup.GetComponent<TweenAlpha>().to = 1;
        chapterRewardPopup.GetComponent<TweenAlpha>().duration = 0.2f;
        chapterRewardPopup.GetComponent<TweenAlpha>().ResetToBeginning();
        chapterRewardPopup.GetComponent<TweenAlpha>().enabled = true;

        // The single yield lets this run as a coroutine; all the work happens in the first frame.
        yield return null;
    }
    #endregion

    #region "ShopUI" shop scene (PopupManager.OptionsAndShopScene.cs)
    public void DiscountPopup(ShopGoods goodsInfo, UIButton button)
    {
        // Swaps the goods' normal price label for its sale display.
        goodsInfo.Goods_Sale.SetActive(true);
        goodsInfo.txt_Goods_Price.gameObject.SetActive(false);
    }

    public void DiscountPopup(GameObject hidden, GameObject detail)
    {
        hidden.SetActive(false);
        detail.SetActive(true);
    }

    public void ApplyResult(PopupInformation info)
    {
        // Refreshes the gem and stamina counters from the save after a purchase or reward.
        info.GemEA.text = Data.pData.Gem.ToString();
        info.StaminaEA.text = Data.pData.Stamina.ToString();
    }

    /// <summary>
    /// 끝난 할인 닫기
    /// </summary>
    public void DiscountCheck()
    {
        // Discount[i] is an end time in ticks, paired with DiscountTime[i]. Once the current time
        // reaches it, the flag turns off; for example, an end at T checked at T or later clears
        // it. Nothing here turns a discount back on.
        for (int i = 0; i < Data.pData.DiscountTime.Length; i++)
        {
            if (Data.pData.DiscountTime[i] && Data.pData.Discount[i] <= System.DateTime.Now.Ticks)
                Data.pData.DiscountTime[i] = false;
        }
    }
    #endregion
}

/*
 * Creates and wires the game's modal popups: notices, yes/no questions, purchase and reward
 * results, shortfall warnings, and the settings panel with its language switcher. Each popup
 * method loads a prefab from Resources and instantiates it. It parents the copy under UI_Camera at
 * local origin and unit scale, then records it in GameEngine.loadedObjects when the active scene
 * is "GameScene" and in Global.loadedObjects otherwise; Settings always uses Global.loadedObjects.
 * Labels take text from the Global.Strings tables and fonts from Global.Fonts[Global.Language -
 * 1], so Language is 1-based. Buttons get NGUI EventDelegate listeners that call other
 * PopupManager members such as ExitButton. Choosing a language starts a coroutine that rewrites
 * the shared bitmap fonts, realigns ground objects in the game scene, waits half a second, applies
 * LanguageChange, and reopens Settings when bRestartPopup is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class PopupManager : MonoBehaviour
{
    /// <summary>
    /// Shows a one-button notice whose description depends on Global.LevelType: values below 2 use
    /// table 0 entry 77, and any other value uses table 19 entry 24. The title is the same in both
    /// cases. The only listener closes the popup through ExitButton.
    /// </summary>
    public void LackStars()//별이 부족할 경우
    {
        // Resources.Load returns null when no prefab exists at the path, and Instantiate then
        // throws. Each popup method in this file depends on its prefab path staying valid.
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        // SetParent keeps world position by default, so the next two lines reset local position
        // and scale. This centres the popup on the UI camera at the prefab's own size, whatever
        // transform it was created with.
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // The popup goes into the tracking list of the current context: GameEngine's list inside
        // "GameScene", Global's list in every other scene. Popups here are only added to these
        // lists; SettingClose is the only method in this file that removes an entry.
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        // Fonts are indexed by Global.Language - 1. For example, Language 1 selects Fonts[0] and
        // Language 3 selects Fonts[2]. A Language of 0 would index -1 and throw.
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        if (Global.LevelType < 2)
        {
            Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][77];
        }
        else
        {
            Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[19][24];
        }
        // The lambda captures Info, so the button's own transform is handed to ExitButton when it
        // is clicked.
        EventDelegate.Add(Info.btn_Yes.onClick, () => { ExitButton(Info.btn_Yes.transform); });
    }

    /// <summary>
    /// Asks the question shown by the link-account prefab. Before building it, this method sets
    /// Time.timeScale to 0, which stops time-scaled gameplay and any WaitForSeconds. This method
    /// does not set it back.
    /// </summary>
    public void LinkAccountQuestionPopup()//연동여부를 물어보는 팝업
    {
        Time.timeScale = 0.0f;
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/LinkAccountPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        // This prefab keeps its description and answer labels as direct PopupInformation
        // references instead of looking them up by child name, so all four get the current font
        // and text here.
        Info.LinkAccount_txt_Description_1.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_Description_2.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_Yes.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LinkAccount_txt_No.bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Info.LinkAccount_txt_Description_1.text = Global.Strings[0][47];
        Info.LinkAccount_txt_Description_2.text = Global.Strings[0][48];
        Info.LinkAccount_txt_Yes.text = Global.Strings[0][50];
        Info.LinkAccount_txt_No.text = Global.Strings[0][49];

        // EventDelegate.Add appends, and NGUI runs delegates in list order. Each answer therefore
        // first calls CHANGE_PLAYER_DATA (true for Yes, false for No) and then ExitVersionCheck
        // with the same transform argument for both buttons.
        EventDelegate.Add(Info.LinkAccount_btn_Yes.onClick, () => { Global.pNetwork.CHANGE_PLAYER_DATA(true); });
        EventDelegate.Add(Info.LinkAccount_btn_Yes.onClick, () => { ExitVersionCheck(Info.btn_No.transform); });
        EventDelegate.Add(Info.LinkAccount_btn_No.onClick, () => { Global.pNetwork.CHANGE_PLAYER_DATA(false); });
        EventDelegate.Add(Info.LinkAccount_btn_No.onClick, () => { ExitVersionCheck(Info.btn_No.transform); });
    }

    /// <summary>
    /// Shows the generic question prefab with the shared title and table 0 entry 15 as the
    /// description. Only the No button gets a listener here, and it closes the popup.
    /// </summary>
    public void UnlockQuestionPopup(int chapter, int price, int type)//챕터 구매 여부를 물어보는 팝업
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/QuestionPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][15];
        EventDelegate.Add(Info.btn_No.onClick, () => { ExitButton(Info.btn_No.transform); });
    }

    /// <summary>
    /// Shows a purchase question and routes the Yes button by type: 1 calls BuySolution, 2 calls
    /// BuyStamina, and 0 attaches a store-page link. For any other type, Yes stays visible with no
    /// listener attached by this method. The caller's popup arrives as info (lower case), which is
    /// a different object from this popup's Info.
    /// </summary>
    public void BuyQuestionPopup(int type, int goodsNum, int price, PopupInformation info)//구매 여부를 물어보는 팝업
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/QuestionPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][15];
        // Yes is active for every nonzero type. For example, type 2 shows it and type 0 hides it.
        Info.btn_Yes.gameObject.SetActive(type != 0);//구매버튼이 없을 경우
        if (type == 0)
        {
            // Starts pTimer and then opens a store page. The page address is built with UriBuilder
            // from Global.sPackageNames[11] and handed to Application.OpenURL.
            EventDelegate.Add(Info.btn_Yes.onClick, () => { pTimer.Start(); System.UriBuilder uriBuilder = new System.UriBuilder("http://market.android.com/details?id=" + Global.sPackageNames[11]); Application.OpenURL(uriBuilder.ToString()); });//리뷰어드를 구매할 경우 스토어 링크
        }
        else if (type == 1)
        {
            // goodsNum and the caller's info are passed through to BuySolution together with this
            // popup's Yes button, so the buy routine can reach both popups.
            EventDelegate.Add(Info.btn_Yes.onClick, () => { BuySolution(goodsNum, info, Info.btn_Yes); });
        }
        else if (type == 2)
        {
            EventDelegate.Add(Info.btn_Yes.onClick, () => { BuyStamina(goodsNum, info, Info.btn_Yes); });
        }
        EventDelegate.Add(Info.btn_No.onClick, () => { ExitButton(Info.btn_No.transform); });
    }

    /// <summary>
    /// Asks the review question with table 0 entry 111. Yes hands the popup GameObject itself to
    /// ConnectReview, so that method receives the instance it may need to close. No closes the
    /// popup through ExitButton.
    /// </summary>
    public void ReviewQuestionPopup()
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/QuestionPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][111];
        EventDelegate.Add(Info.btn_Yes.onClick, () => { ConnectReview(Popup); });
        EventDelegate.Add(Info.btn_No.onClick, () => { ExitButton(Info.btn_No.transform); });
    }

    /// <summary>
    /// Shows a purchase or reward result. The item icons shown are chosen by the instance flags
    /// bGem, bSolution, bStamina, bAd, bInfinity_One, bInfinity_Perm and bInfinity_Package, which
    /// callers must set before the call. Each flag read below is cleared once it has been used. The
    /// gem, solution and stamina arguments only fill the "x N" count labels; for example, bGem true
    /// with gem 50 shows Items[0] labelled "x 50".
    /// </summary>
    public void GetPopup(int gem, int solution, int stamina, bool isBuy, bool isAlone)//획득 팝업 생성
    {
        // The pickup sound plays only when sound effects are on. It plays before the popup is
        // built, so it starts at the moment the popup appears.
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        }
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/GetPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_Item_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_Desript.bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Info.txt_Desript.text = Global.Strings[0][16];
        // txt_Desript receives its text and is then hidden, and the Item container is shown, so
        // the item row takes the place of the plain description.
        Info.txt_Desript.gameObject.SetActive(false);
        Info.Item.SetActive(true);
        // In the purchase case the description is fixed to entry 16, and every flag that is set
        // adds its icon. Several items can therefore appear together.
        if (isBuy == true)//구매할 경우
        {
            Info.txt_Item_Descript.text = Global.Strings[0][16];
            if (bGem == true)
            {
                Info.Items[0].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + gem;
                Info.Items[0].SetActive(true);
                bGem = false;
            }
            if (bSolution == true)
            {
                Info.Items[1].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + solution;
                Info.Items[1].SetActive(true);
                bSolution = false;
            }
            if (bStamina == true)
            {
                Info.Items[2].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + stamina;
                Info.Items[2].SetActive(true);
                bStamina = false;
            }
            if (bAd == true)
            {
                Info.Items[3].SetActive(true);
                bAd = false;
            }
            if (bInfinity_One == true)
            {
                Info.Items[4].SetActive(true);
                bInfinity_One = false;
            }
            if (bInfinity_Perm == true)
            {
                Info.Items[5].SetActive(true);
                bInfinity_Perm = false;
            }
            // The package flag activates Items[3] and Items[5], the same slots used by bAd and
            // bInfinity_Perm. It shows those two icons rather than an icon of its own.
            if (bInfinity_Package == true)
            {
                Info.Items[3].SetActive(true);
                Info.Items[5].SetActive(true);
                bInfinity_Package = false;
            }
        }
        else//획득일 경우
        {
            // In the acquisition case, each set flag overwrites the description, so the last set
            // flag among gem, solution and stamina decides the text. For example, bGem and
            // bStamina both set give entry 18. Only these three flags are read and cleared in this
            // branch; the other flags keep their values.
            if (bGem == true)
            {
                Info.txt_Item_Descript.text = Global.Strings[0][17];
                Info.Items[0].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + gem;
                Info.Items[0].SetActive(true);
                bGem = false;
            }
            if (bSolution == true)
            {
                Info.txt_Item_Descript.text = Global.Strings[0][19];
                Info.Items[1].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + solution;
                Info.Items[1].SetActive(true);
                bSolution = false;
            }
            if (bStamina == true)
            {
                Info.txt_Item_Descript.text = Global.Strings[0][18];
                Info.Items[2].transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x " + stamina;
                Info.Items[2].SetActive(true);
                bStamina = false;
            }
            // When isAlone is false, entry 36 replaces whatever description the flags chose above.
            if (isAlone == false)
            {
                Info.txt_Item_Descript.text = Global.Strings[0][36];
            }
        }
        // The grid is enabled only after the item children have been activated, so it works on the
        // final set of visible items.
        Info.ItemGrid.enabled = true;

        Info.btn_Yes.gameObject.SetActive(true);
        // The Yes action depends on the scene. In "GameScene" it closes this popup and then calls
        // OpenItemOrPause. In "ADScene" it calls Exit on the AD_Popup component of the object
        // named "AD_BuyPopup" and does not call ExitButton. In any other scene it only closes this
        // popup.
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            EventDelegate.Add(Info.btn_Yes.onClick, () => { ExitButton(Info.btn_Yes.transform); UI_Manager.UIManager_Inst.OpenItemOrPause(); });
        }
        else if (SceneManager.GetActiveScene().name == "ADScene")
        {
            // GameObject.Find runs when the button is clicked, not when the popup is built. If
            // "AD_BuyPopup" is absent at that moment, GetComponent is called on null and throws.
            EventDelegate.Add(Info.btn_Yes.onClick, () => { GameObject.Find("AD_BuyPopup").GetComponent<AD_Popup>().Exit(); });
        }
        else
        {
            EventDelegate.Add(Info.btn_Yes.onClick, () => { ExitButton(Info.btn_Yes.transform); });
        }
    }

    /// <summary>
    /// Warns that gems are short, using the shared shortfall prefab. The Buy label is moved to (0,
    /// -180) and the gem image is hidden. The Yes button is shown only while an object named
    /// "ShopPopup(Clone)" exists; Unity gives that name to an instantiated ShopPopup prefab.
    /// </summary>
    public void GemInfficientPopup()//젬이 부족할 경우
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/InfficientPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Buy").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][20];
        Popup.transform.FindChild("txt_Buy").GetComponent<UILabel>().text = Global.Strings[0][35];
        Popup.transform.FindChild("txt_Buy").transform.localPosition = new Vector3(0.0f, -180.0f, 0);
        Popup.transform.FindChild("img_gem").gameObject.SetActive(false);
        // GameObject.Find only returns active objects, so this evaluates to true only when an
        // instantiated shop popup is currently active.
        Info.btn_Yes.gameObject.SetActive(GameObject.Find("ShopPopup(Clone)") != null);
        if (GameObject.Find("ShopPopup(Clone)") == null)//여행중에 상점오브젝트를 찾지 못했다면 구매버튼 숨기기
        {
            EventDelegate.Add(Info.btn_Yes.onClick, () => { Info.btn_Yes.gameObject.SetActive(false); });
        }
        else if (GameObject.Find("ShopPopup(Clone)").activeInHierarchy)//여행중에 상점이 열려있다면 암석 탭으로 이동
        {
            EventDelegate.Add(Info.btn_Yes.onClick, () => { ExitButton(Info.btn_Yes.transform); });
            EventDelegate.Add(Info.btn_Yes.onClick, () => { GemTab(GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>()); });
        }
        EventDelegate.Add(Info.btn_No.onClick, () => { ExitButton(Info.btn_No.transform); });
    }

    /// <summary>
    /// Warns that hints are short. Yes is always shown and opens Shop(1) without closing this
    /// popup; only No closes it.
    /// </summary>
    public void HintInfficientPopup()//힌트가 부족할 경우
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/InfficientPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.Add(Popup);
        }
        else
        {
            Global.loadedObjects.Add(Popup);
        }
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_Buy").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Popup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        Popup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][22];
        Popup.transform.FindChild("txt_Buy").GetComponent<UILabel>().text = Global.Strings[0][23];
        Info.btn_Yes.gameObject.SetActive(true);
        EventDelegate.Add(Info.btn_Yes.onClick, () => { Shop(1); });
        EventDelegate.Add(Info.btn_No.onClick, () => { ExitButton(Info.btn_No.transform); });
    }

    /// <summary>
    /// Closes a settings layer with a fade. The pressed button plays its click sound and is then
    /// disabled so it cannot fire again during the fade. The last entry of Global.loadedObjects is
    /// removed, whichever object that is, so this method expects the closing layer to be the most
    /// recently added one.
    /// </summary>
    public void SettingClose(GameObject parent, UIButton pressed)//환경설정 닫기버튼 누를 시
    {
        pressed.GetComponent<ButtonSFX>().OnClick();
        pressed.GetComponent<UIButton>().enabled = false;
        // With an empty list, Count - 1 is -1 and RemoveAt throws ArgumentOutOfRangeException, so
        // at least one entry must be present.
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        // The alpha tween is reset to start at 1 and end at 0 over 0.2 seconds. The delayed
        // Destroy on the next lines uses the same 0.2 seconds, so the object is removed when the
        // fade ends.
        parent.GetComponent<TweenAlpha>().from = 1.0f;
        parent.GetComponent<TweenAlpha>().to = 0.0f;
        parent.GetComponent<TweenAlpha>().duration = 0.2f;
        parent.GetComponent<TweenAlpha>().ResetToBeginning();
        parent.GetComponent<TweenAlpha>().enabled = true;
        Destroy(parent, 0.2f);
    }

    /// <summary>
    /// Builds the settings popup. Unlike the other popups, it always goes into
    /// Global.loadedObjects. The Facebook like row and the share reward row are hidden once
    /// Data.pData reports that action as already done. After filling texts and wiring every
    /// sub-menu button, the method may open a sub-menu at once, depending on global flags.
    /// </summary>
    public void Settings()//환경설정 팝업 생성
    {
        GameObject Popup = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/SettingPopup"));
        PopupInformation Info = Popup.GetComponent<PopupInformation>();
        Popup.transform.SetParent(UI_Camera);
        Popup.transform.localPosition = new Vector3(0, 0, 0);
        Popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        Global.loadedObjects.Add(Popup);
        Info.LikeFacebook.SetActive(!Data.pData.CheckLiked());
        Info.ShareReward.SetActive(!Data.pData.CheckShared());

        // Setting labels read table 6 with an offset of one: label 0 gets entry 1, label 1 gets
        // entry 2, and so on. Table 6 must therefore hold at least SettingStrings.Length + 1
        // entries.
        for (int i = 0; i < Info.SettingStrings.Length; i++)
        {
            Info.SettingStrings[i].text = Global.Strings[6][i + 1];
            Info.SettingStrings[i].bitmapFont = Global.Fonts[Global.Language - 1];
        }

        // SettingStrings_2 labels get text by range: indices 0–3 get entry 1, 4–7 get entry 2, and
        // 10–11 get entry 27. Indices 8, 9 and 12 onward only get their font in this loop; their
        // text is set after it, which needs an array of at least 18 labels.
        for (int i = 0; i < Info.SettingStrings_2.Length; i++)
        {
            Info.SettingStrings_2[i].bitmapFont = Global.Fonts[Global.Language - 1];
            if (i < 4)
            {
                Info.SettingStrings_2[i].text = Global.Strings[0][1];
            }
            else if (i >= 4 && i < 8)
            {
                Info.SettingStrings_2[i].text = Global.Strings[0][2];
            }
            else if (i >= 10 && i < 12)
            {
                Info.SettingStrings_2[i].text = Global.Strings[0][27];
            }
        }

        Info.Setting_txt_Title.bitmapFont = Global.Fonts[Global.Language - 1];//설정 제목
        Info.Setting_txt_Title.text = Global.Strings[0][41];

        Info.SettingStrings_2[8].text = Global.Strings[0][28];//페블스
        Info.SettingStrings_2[9].text = Global.Strings[0][29];//낙서장

        // Labels 12 to 17 each take an individual entry from tables 6 and 19, in the
        // non-sequential order written here.
        Info.SettingStrings_2[12].text = Global.Strings[6][27];//프롤로그
        Info.SettingStrings_2[13].text = Global.Strings[6][30];
        Info.SettingStrings_2[14].text = Global.Strings[6][29];
        Info.SettingStrings_2[15].text = Global.Strings[6][28];
        Info.SettingStrings_2[16].text = Global.Strings[19][22];
        Info.SettingStrings_2[17].text = Global.Strings[19][23];

        // Main menu buttons open the profile, options, contact, social, achievement and exit
        // actions. Each is wired once per popup instance because every call to Settings creates a
        // new prefab.
        EventDelegate.Add(Info.Setting_btn_Profile.onClick, () => { Profile(); });//환경설정 버튼모음 리스너
        EventDelegate.Add(Info.Setting_btn_Setting.onClick, () => { Option(); });
        EventDelegate.Add(Info.Setting_btn_Contact.onClick, () => { Contact(); });
        EventDelegate.Add(Info.Setting_btn_Facebook.onClick, () => { Facebook(); });
        EventDelegate.Add(Info.Setting_btn_EveryPlay.onClick, () => { EveryPlay(); });
        EventDelegate.Add(Info.Setting_btn_Share.onClick, () => { Share(); });
        EventDelegate.Add(Info.Setting_btn_GooglePlay.onClick, () => { GoogleAchivement(); });
        EventDelegate.Add(Info.Setting_btn_Exit.onClick, () => { ExitButton(Info.Setting_btn_Exit.transform); });

        EventDelegate.Add(Info.Setting_btn_LoginFacebook.onClick, () => { FacebookConnect(); });//프로필 버튼모음 리스너
        EventDelegate.Add(Info.Setting_btn_ProfileBack.onClick, () => { Setting_Back(Info); });

        // Each sound or recording toggle flips its Global flag first and then calls the refresh
        // method, so the refresh sees the new value.
        EventDelegate.Add(Info.Setting_btn_BGM.onClick, () => { Global.isBGM = (Global.isBGM ? false : true); Setting_BGM_SFX(Info); });//옵션 버튼모음 리스너
        EventDelegate.Add(Info.Setting_btn_SFX.onClick, () => { Global.isSFX = (Global.isSFX ? false : true); Setting_BGM_SFX(Info); });
        EventDelegate.Add(Info.Setting_btn_Record.onClick, () => { Global.isRecording = (Global.isRecording ? false : true); Setting_Record(Info); });
        // While notifications are on, Check is called on the object named "Push_NotificationPush"
        // before the flag flips. Check therefore runs only when notifications are being turned
        // off, and it throws if that object is not active in the scene.
        EventDelegate.Add(Info.Setting_btn_Push.onClick, () =>
        {
            if (Data.bNotify)
            {
                GameObject.Find("Push_NotificationPush").GetComponent<Push_NotificationPush>().Check();
            }
            Data.bNotify = (Data.bNotify ? false : true);
            Setting_Push(Info);
        });
        EventDelegate.Add(Info.Setting_btn_Language.onClick, () => { Setting_Language(Info, true); });
        EventDelegate.Add(Info.Setting_btn_LanguageClose.onClick, () => { Setting_Language_Back(Info); });
        EventDelegate.Add(Info.Setting_btn_CountryClose.onClick, () => { Setting_CountryChange_Back(Info); });
        EventDelegate.Add(Info.Setting_btn_StoryClose.onClick, () => { Setting_Story_Back(Info); });
        // Quality buttons map the Unity level and the value passed to Setting_Quality in opposite
        // directions: High sets level 0 and passes 2, Medium passes 1 for 1, and Low sets 2 and
        // passes 0. The true argument makes Unity apply the expensive changes as well.
        EventDelegate.Add(Info.Setting_btn_Quality_High.onClick, () => { QualitySettings.SetQualityLevel(0, true); Setting_Quality(Info, 2); });
        EventDelegate.Add(Info.Setting_btn_Quality_Medium.onClick, () => { QualitySettings.SetQualityLevel(1, true); Setting_Quality(Info, 1); });
        EventDelegate.Add(Info.Setting_btn_Quality_Low.onClick, () => { QualitySettings.SetQualityLevel(2, true); Setting_Quality(Info, 0); });
        // Changing country sends the same CHANGE_PLAYER_DATA(true) call as the Yes answer in
        // LinkAccountQuestionPopup.
        EventDelegate.Add(Info.ChangeCountry.onClick, () => { Global.pNetwork.CHANGE_PLAYER_DATA(true); ;});//국가 변경하기
        EventDelegate.Add(Info.Setting_btn_SetUserName.onClick, () => { Setting_UserName(Info); });
        // On submit, the typed name is stored in Global.UserName and saved under the PlayerPrefs
        // key "UserName". The user-name display is then refreshed.
        EventDelegate.Add(Info.UserName.onSubmit, () => { Global.UserName = Info.UserName.value; PlayerPrefs.SetString("UserName", Global.UserName); Setting_UserName(Info); });
        // The three language buttons pass indices 0–2. ApplyLanguage adds 1 to store
        // Global.Language as 1–3, which matches the Language - 1 font lookup used everywhere in
        // this file.
        EventDelegate.Add(Info.Setting_btn_Languages[0].onClick, () => { SelectLanguage(Info.Setting_btn_Languages[0], Info, 0); });
        EventDelegate.Add(Info.Setting_btn_Languages[1].onClick, () => { SelectLanguage(Info.Setting_btn_Languages[1], Info, 1); });
        EventDelegate.Add(Info.Setting_btn_Languages[2].onClick, () => { SelectLanguage(Info.Setting_btn_Languages[2], Info, 2); });

        // On iPhone both Google buttons are hidden and Restore calls Setting_Reset. On other
        // platforms Restore is enabled and shows the Btn_Setting_4 sprite in every state.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Info.Setting_btn_Google.gameObject.SetActive(false);
            Info.Setting_btn_GooglePlay.gameObject.SetActive(false);
            EventDelegate.Add(Info.Setting_btn_Restore.onClick, () => { Setting_Reset(Info); });
        }
        else
        {
            Info.Setting_btn_Restore.enabled = true;
            Info.Setting_btn_Restore.normalSprite = "Btn_Setting_4";
            Info.Setting_btn_Restore.disabledSprite = "Btn_Setting_4";
            Info.Setting_btn_Restore.hoverSprite = "Btn_Setting_4";
            Info.Setting_btn_Restore.pressedSprite = "Btn_Setting_4";
            Info.Setting_btn_Restore.GetComponent<UISprite>().spriteName = "Btn_Setting_4";
        }

        EventDelegate.Add(Info.Setting_btn_Google.onClick, () => { Setting_Google(Info); });

        EventDelegate.Add(Info.Setting_btn_Credit.onClick, () => { Credit(); });
        EventDelegate.Add(Info.Setting_btn_Prologue.onClick, () => { Prologue(Info); });
        EventDelegate.Add(Info.Setting_btn_OptionBack.onClick, () => { Setting_Back(Info); });
        EventDelegate.Add(Info.Setting_btn_ShareBack.onClick, () => { Share_Back(Info); });
        EventDelegate.Add(Info.Setting_btn_ShareFacebook.onClick, () => { ShareFacebook(); });
        EventDelegate.Add(Info.Setting_btn_ShareTwitter.onClick, () => { ShareTwitter(); });
        EventDelegate.Add(Info.Setting_btn_ShareInstagram.onClick, () => { ShareInstagram(); });
        EventDelegate.Add(Info.Setting_btn_ShareEtc.onClick, () => { ShareEtc(); });

        // Global flags can open a sub-menu as soon as the popup is built: credits through Options,
        // prologue or story through Options plus SelectStoryChapter, and a restart request through
        // Options.
        if (Global.bViewCredit)
        {
            Options(Info);
        }
        if(Global.bViewPrologue == true || Global.bViewStory == true)
        {
            Options(Info);
            SelectStoryChapter(Info);
        }
        // bRestartPopup is cleared here, after RestartSettingPopup has already checked it. A
        // single request therefore reopens Settings once and lands on the options view.
        if (bRestartPopup)
        {
            Options(Info);
            bRestartPopup = false;
        }
        // This line runs after the platform branch above, so the Restore button is inactive when
        // the popup first appears on every platform.
        Info.Setting_btn_Restore.gameObject.SetActive(false);
    }

    /// <summary>
    /// Highlights the chosen language button with Btn_Setting_2 and disables it so it cannot be
    /// pressed again. All other language buttons are reset to Btn_Setting_4 and re-enabled. The
    /// coroutine then applies the change.
    /// </summary>
    public void SelectLanguage(UIButton btn, PopupInformation info, int languageNum)
    {
        for (int i = 0; i < info.Setting_btn_Languages.Length; i++)
        {
            if(i == languageNum)
            {
                info.Setting_btn_Languages[i].GetComponent<UISprite>().spriteName = "Btn_Setting_2";
                info.Setting_btn_Languages[i].normalSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].hoverSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].pressedSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].disabledSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].enabled = false;
            }
            else
            {
                info.Setting_btn_Languages[i].GetComponent<UISprite>().spriteName = "Btn_Setting_4";
                info.Setting_btn_Languages[i].normalSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].hoverSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].pressedSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].disabledSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].enabled = true;
            }
        }
        StartCoroutine(ApplyLanguage(languageNum));
    }

    /// <summary>
    /// Saves the language through Data.pData and Global.Language, both 1-based. It then
    /// reconfigures the shared fonts Fonts[0] and Fonts[3] for the new language. Labels that use
    /// those fonts render with the new settings without being touched individually.
    /// </summary>
    public IEnumerator ApplyLanguage(int languageNum)
    {
        Data.pData.SetLanguage(languageNum + 1);
        Global.Language = languageNum + 1;

        // Only the Korean, English and Japanese values of LanguageType are handled. Any other
        // value leaves both fonts as they were.
        if (Global.Language == (int)Global.LanguageType.Korean)
        {
            // Each dynamic font is loaded once and cached in its Global field. The as-cast yields
            // null if the asset is missing or is not a Font.
            if (Global.FontKOR == null)
                Global.FontKOR = Resources.Load("Prefabs/Font/Font_Kor_Sin") as Font;
            Global.Fonts[0].dynamicFont = Global.FontKOR;
            Global.Fonts[0].alphabet.kern = false;
            Global.Fonts[0].adjustedScale = 1.0f;
            Global.Fonts[0].adjustedYOffset = 5;
            // All three languages write advance values into the same glyph slots of Fonts[0] (0,
            // 1, 2, 45, 55 and 65–96) and of Fonts[3] (65–90). Switching language therefore fully
            // replaces every value set here, and slots outside these ranges keep what they had.
            Global.Fonts[0].glyphs[0].advance = 66;
            Global.Fonts[0].glyphs[1].advance = 0;
            Global.Fonts[0].glyphs[2].advance = 66;
            Global.Fonts[0].glyphs[45].advance = 66;
            Global.Fonts[0].glyphs[55].advance = 66;
            Global.Fonts[0].glyphs[65].advance = 98;
            Global.Fonts[0].glyphs[66].advance = 63;
            Global.Fonts[0].glyphs[67].advance = 81;
            Global.Fonts[0].glyphs[68].advance = 83;
            Global.Fonts[0].glyphs[69].advance = 79;
            Global.Fonts[0].glyphs[70].advance = 64;
            Global.Fonts[0].glyphs[71].advance = 81;
            Global.Fonts[0].glyphs[72].advance = 82;
            Global.Fonts[0].glyphs[73].advance = 35;
            Global.Fonts[0].glyphs[74].advance = 65;
            Global.Fonts[0].glyphs[75].advance = 81;
            Global.Fonts[0].glyphs[76].advance = 63;
            Global.Fonts[0].glyphs[77].advance = 95;
            Global.Fonts[0].glyphs[78].advance = 82;
            Global.Fonts[0].glyphs[79].advance = 82;
            Global.Fonts[0].glyphs[80].advance = 80;
            Global.Fonts[0].glyphs[81].advance = 82;
            Global.Fonts[0].glyphs[82].advance = 81;
            Global.Fonts[0].glyphs[83].advance = 78;
            Global.Fonts[0].glyphs[84].advance = 64;
            Global.Fonts[0].glyphs[85].advance = 81;
            Global.Fonts[0].glyphs[86].advance = 82;
            Global.Fonts[0].glyphs[87].advance = 97;
            Global.Fonts[0].glyphs[88].advance = 74;
            Global.Fonts[0].glyphs[89].advance = 74;
            Global.Fonts[0].glyphs[90].advance = 75;
            Global.Fonts[0].glyphs[91].advance = 27;
            Global.Fonts[0].glyphs[92].advance = 0;
            Global.Fonts[0].glyphs[93].advance = 0;
            Global.Fonts[0].glyphs[94].advance = 37;
            Global.Fonts[0].glyphs[95].advance = 67;
            Global.Fonts[0].glyphs[96].advance = 65;
            //Experience
            Global.Fonts[3].dynamicFont = Global.FontKOR;
            Global.Fonts[3].alphabet.kern = false;
            Global.Fonts[3].adjustedScale = 1.0f;
            Global.Fonts[3].adjustedYOffset = 5;
            Global.Fonts[3].glyphs[65].advance = 100;
            Global.Fonts[3].glyphs[66].advance = 96;
            Global.Fonts[3].glyphs[67].advance = 118;
            Global.Fonts[3].glyphs[68].advance = 120;
            Global.Fonts[3].glyphs[69].advance = 113;
            Global.Fonts[3].glyphs[70].advance = 101;
            Global.Fonts[3].glyphs[71].advance = 119;
            Global.Fonts[3].glyphs[72].advance = 119;
            Global.Fonts[3].glyphs[73].advance = 62;
            Global.Fonts[3].glyphs[74].advance = 110;
            Global.Fonts[3].glyphs[75].advance = 118;
            Global.Fonts[3].glyphs[76].advance = 103;
            Global.Fonts[3].glyphs[77].advance = 129;
            Global.Fonts[3].glyphs[78].advance = 122;
            Global.Fonts[3].glyphs[79].advance = 121;
            Global.Fonts[3].glyphs[80].advance = 114;
            Global.Fonts[3].glyphs[81].advance = 120;
            Global.Fonts[3].glyphs[82].advance = 123;
            Global.Fonts[3].glyphs[83].advance = 119;
            Global.Fonts[3].glyphs[84].advance = 103;
            Global.Fonts[3].glyphs[85].advance = 121;
            Global.Fonts[3].glyphs[86].advance = 119;
            Global.Fonts[3].glyphs[87].advance = 130;
            Global.Fonts[3].glyphs[88].advance = 110;
            Global.Fonts[3].glyphs[89].advance = 110;
            Global.Fonts[3].glyphs[90].advance = 110;
        }
        else if (Global.Language == (int)Global.LanguageType.English)
        {
            if (Global.FontENG == null)
                Global.FontENG = Resources.Load("Prefabs/Font/Font_Eng_Din") as Font;
            Global.Fonts[0].dynamicFont = Global.FontENG;
            // English is the only case that turns kerning on, and only for Fonts[0]. Fonts[3] has
            // kerning off for all three languages.
            Global.Fonts[0].alphabet.kern = true;
            Global.Fonts[0].adjustedScale = 1.0f;
            Global.Fonts[0].adjustedYOffset = 5;
            Global.Fonts[0].glyphs[0].advance = 50;
            Global.Fonts[0].glyphs[1].advance = 0;
            Global.Fonts[0].glyphs[2].advance = 69;
            Global.Fonts[0].glyphs[45].advance = 50;
            Global.Fonts[0].glyphs[55].advance = 50;
            Global.Fonts[0].glyphs[65].advance = 75;
            Global.Fonts[0].glyphs[66].advance = 57;
            Global.Fonts[0].glyphs[67].advance = 60;
            Global.Fonts[0].glyphs[68].advance = 67;
            Global.Fonts[0].glyphs[69].advance = 54;
            Global.Fonts[0].glyphs[70].advance = 54;
            Global.Fonts[0].glyphs[71].advance = 61;
            Global.Fonts[0].glyphs[72].advance = 70;
            Global.Fonts[0].glyphs[73].advance = 35;
            Global.Fonts[0].glyphs[74].advance = 45;
            Global.Fonts[0].glyphs[75].advance = 64;
            Global.Fonts[0].glyphs[76].advance = 52;
            Global.Fonts[0].glyphs[77].advance = 85;
            Global.Fonts[0].glyphs[78].advance = 71;
            Global.Fonts[0].glyphs[79].advance = 67;
            Global.Fonts[0].glyphs[80].advance = 64;
            Global.Fonts[0].glyphs[81].advance = 70;
            Global.Fonts[0].glyphs[82].advance = 64;
            Global.Fonts[0].glyphs[83].advance = 66;
            Global.Fonts[0].glyphs[84].advance = 52;
            Global.Fonts[0].glyphs[85].advance = 70;
            Global.Fonts[0].glyphs[86].advance = 66;
            Global.Fonts[0].glyphs[87].advance = 86;
            Global.Fonts[0].glyphs[88].advance = 63;
            Global.Fonts[0].glyphs[89].advance = 55;
            Global.Fonts[0].glyphs[90].advance = 59;
            Global.Fonts[0].glyphs[91].advance = 30;
            Global.Fonts[0].glyphs[92].advance = 0;
            Global.Fonts[0].glyphs[93].advance = 0;
            Global.Fonts[0].glyphs[94].advance = 30;
            Global.Fonts[0].glyphs[95].advance = 51;
            Global.Fonts[0].glyphs[96].advance = 41;
            //Experience
            Global.Fonts[3].dynamicFont = Global.FontENG;
            Global.Fonts[3].alphabet.kern = false;
            Global.Fonts[3].adjustedScale = 1.0f;
            Global.Fonts[3].adjustedYOffset = 5;
            Global.Fonts[3].glyphs[65].advance = 59;
            Global.Fonts[3].glyphs[66].advance = 49;
            Global.Fonts[3].glyphs[67].advance = 50;
            Global.Fonts[3].glyphs[68].advance = 55;
            Global.Fonts[3].glyphs[69].advance = 50;
            Global.Fonts[3].glyphs[70].advance = 44;
            Global.Fonts[3].glyphs[71].advance = 50;
            Global.Fonts[3].glyphs[72].advance = 55;
            Global.Fonts[3].glyphs[73].advance = 29;
            Global.Fonts[3].glyphs[74].advance = 35;
            Global.Fonts[3].glyphs[75].advance = 51;
            Global.Fonts[3].glyphs[76].advance = 43;
            Global.Fonts[3].glyphs[77].advance = 69;
            Global.Fonts[3].glyphs[78].advance = 55;
            Global.Fonts[3].glyphs[79].advance = 54;
            Global.Fonts[3].glyphs[80].advance = 53;
            Global.Fonts[3].glyphs[81].advance = 54;
            Global.Fonts[3].glyphs[82].advance = 51;
            Global.Fonts[3].glyphs[83].advance = 49;
            Global.Fonts[3].glyphs[84].advance = 43;
            Global.Fonts[3].glyphs[85].advance = 53;
            Global.Fonts[3].glyphs[86].advance = 49;
            Global.Fonts[3].glyphs[87].advance = 69;
            Global.Fonts[3].glyphs[88].advance = 46;
            Global.Fonts[3].glyphs[89].advance = 45;
            Global.Fonts[3].glyphs[90].advance = 45;
        }
        else if (Global.Language == (int)Global.LanguageType.Japanese)
        {
            if (Global.FontJPN == null)
                Global.FontJPN = Resources.Load("Prefabs/Font/Font_Jap_Nel") as Font;
            Global.Fonts[0].dynamicFont = Global.FontJPN;
            Global.Fonts[0].alphabet.kern = false;
            Global.Fonts[0].adjustedScale = 1.0f;
            Global.Fonts[0].adjustedYOffset = 5;
            Global.Fonts[0].glyphs[0].advance = 67;
            Global.Fonts[0].glyphs[1].advance = 0;
            Global.Fonts[0].glyphs[2].advance = 52;
            Global.Fonts[0].glyphs[45].advance = 62;
            Global.Fonts[0].glyphs[55].advance = 62;
            Global.Fonts[0].glyphs[65].advance = 65;
            Global.Fonts[0].glyphs[66].advance = 64;
            Global.Fonts[0].glyphs[67].advance = 66;
            Global.Fonts[0].glyphs[68].advance = 70;
            Global.Fonts[0].glyphs[69].advance = 62;
            Global.Fonts[0].glyphs[70].advance = 59;
            Global.Fonts[0].glyphs[71].advance = 70;
            Global.Fonts[0].glyphs[72].advance = 71;
            Global.Fonts[0].glyphs[73].advance = 33;
            Global.Fonts[0].glyphs[74].advance = 58;
            Global.Fonts[0].glyphs[75].advance = 69;
            Global.Fonts[0].glyphs[76].advance = 62;
            Global.Fonts[0].glyphs[77].advance = 88;
            Global.Fonts[0].glyphs[78].advance = 71;
            Global.Fonts[0].glyphs[79].advance = 71;
            Global.Fonts[0].glyphs[80].advance = 70;
            Global.Fonts[0].glyphs[81].advance = 71;
            Global.Fonts[0].glyphs[82].advance = 68;
            Global.Fonts[0].glyphs[83].advance = 71;
            Global.Fonts[0].glyphs[84].advance = 60;
            Global.Fonts[0].glyphs[85].advance = 70;
            Global.Fonts[0].glyphs[86].advance = 74;
            Global.Fonts[0].glyphs[87].advance = 97;
            Global.Fonts[0].glyphs[88].advance = 71;
            Global.Fonts[0].glyphs[89].advance = 64;
            Global.Fonts[0].glyphs[90].advance = 71;
            Global.Fonts[0].glyphs[91].advance = 26;
            Global.Fonts[0].glyphs[92].advance = 0;
            Global.Fonts[0].glyphs[93].advance = 0;
            Global.Fonts[0].glyphs[94].advance = 37;
            Global.Fonts[0].glyphs[95].advance = 62;
            Global.Fonts[0].glyphs[96].advance = 55;
            //Experience
            Global.Fonts[3].dynamicFont = Global.FontJPN;
            Global.Fonts[3].alphabet.kern = false;
            Global.Fonts[3].adjustedScale = 1.0f;
            Global.Fonts[3].adjustedYOffset = 5;
            Global.Fonts[3].glyphs[65].advance = 66;
            Global.Fonts[3].glyphs[66].advance = 51;
            Global.Fonts[3].glyphs[67].advance = 61;
            Global.Fonts[3].glyphs[68].advance = 69;
            Global.Fonts[3].glyphs[69].advance = 51;
            Global.Fonts[3].glyphs[70].advance = 51;
            Global.Fonts[3].glyphs[71].advance = 64;
            Global.Fonts[3].glyphs[72].advance = 66;
            Global.Fonts[3].glyphs[73].advance = 31;
            Global.Fonts[3].glyphs[74].advance = 37;
            Global.Fonts[3].glyphs[75].advance = 62;
            Global.Fonts[3].glyphs[76].advance = 53;
            Global.Fonts[3].glyphs[77].advance = 80;
            Global.Fonts[3].glyphs[78].advance = 66;
            Global.Fonts[3].glyphs[79].advance = 68;
            Global.Fonts[3].glyphs[80].advance = 66;
            Global.Fonts[3].glyphs[81].advance = 67;
            Global.Fonts[3].glyphs[82].advance = 64;
            Global.Fonts[3].glyphs[83].advance = 67;
            Global.Fonts[3].glyphs[84].advance = 57;
            Global.Fonts[3].glyphs[85].advance = 65;
            Global.Fonts[3].glyphs[86].advance = 71;
            Global.Fonts[3].glyphs[87].advance = 97;
            Global.Fonts[3].glyphs[88].advance = 70;
            Global.Fonts[3].glyphs[89].advance = 62;
            Global.Fonts[3].glyphs[90].advance = 68;
        }
        // In the game scene, the first pooled object on each side whose name contains "Ground," is
        // found. It is moved to y 0 and z 0 with its x kept, undoing any vertical offset it had.
        GameObject Ground = null;
        GameObject Ground_2 = null;
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            for (int i = 0; i < GameEngine.LobjectsPool.Count; i++)
            {
                if (GameEngine.LobjectsPool[i].name.IndexOf("Ground,") >= 0)
                {
                    Ground = GameEngine.LobjectsPool[i].gameObject;
                    break;
                }
            }
            for (int i = 0; i < GameEngine.RobjectsPool.Count; i++)
            {
                if (GameEngine.RobjectsPool[i].name.IndexOf("Ground,") >= 0)
                {
                    Ground_2 = GameEngine.RobjectsPool[i].gameObject;
                    break;
                }
            }
            if (Ground != null) Ground.transform.localPosition = new Vector3(Ground.transform.localPosition.x, 0.0f, 0.0f);
            if (Ground_2 != null) Ground_2.transform.localPosition = new Vector3(Ground_2.transform.localPosition.x, 0.0f, 0.0f);
            GameEngine.bGearSound = false;

            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                // Pooled objects whose names contain "Step1_Ground" are set to y -1.1 with x kept.
                // This covers both the right-side pool and the operation pool.
                for (int i = 0; i < GameEngine.RobjectsPool.Count; i++)
                {
                    if (GameEngine.RobjectsPool[i].name.IndexOf("Step1_Ground") >= 0)
                    {
                        GameEngine.RobjectsPool[i].transform.localPosition = new Vector3(GameEngine.RobjectsPool[i].transform.localPosition.x, -1.1f, 0.0f);
                    }
                }
                for (int i = 0; i < GameEngine.UoperationPool.Count; i++)
                {
                    if (GameEngine.UoperationPool[i].name.IndexOf("Step1_Ground") >= 0)
                    {
                        GameEngine.UoperationPool[i].transform.localPosition = new Vector3(GameEngine.UoperationPool[i].transform.localPosition.x, -1.1f, 0.0f);
                    }
                }
            }
        }
        // WaitForSeconds uses scaled time. If Time.timeScale is 0, as LinkAccountQuestionPopup
        // leaves it, this wait does not finish until time runs again.
        yield return new WaitForSeconds(0.5f);
        // LanguageChange runs first and RestartSettingPopup second, so a reopened settings popup
        // is built with the new strings and fonts.
        LanguageChange(languageNum);
        RestartSettingPopup();
    }

    /// <summary>
    /// Reopens the settings popup only when bRestartPopup has been set before the language change.
    /// Settings then clears the flag.
    /// </summary>
    void RestartSettingPopup()
    {
        if (bRestartPopup)
        {
            Settings();
        }
    }
    /// <summary>
    /// 언어 선택 오브젝트 설정
    /// </summary>
    /// <param name="info"></param>
    public void LanguagePopup(PopupInformation info)
    {
        // Marks the current language button in the same way as SelectLanguage. The index compared
        // is Global.Language - 1, so Language 2 highlights button 1.
        for (int i = 0; i < info.Setting_btn_Languages.Length; i++)
        {
            if (i == Global.Language - 1)
            {
                info.Setting_btn_Languages[i].GetComponent<UISprite>().spriteName = "Btn_Setting_2";
                info.Setting_btn_Languages[i].normalSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].hoverSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].pressedSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].disabledSprite = "Btn_Setting_2";
                info.Setting_btn_Languages[i].enabled = false;
            }
            else
            {
                info.Setting_btn_Languages[i].GetComponent<UISprite>().spriteName = "Btn_Setting_4";
                info.Setting_btn_Languages[i].normalSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].hoverSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].pressedSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].disabledSprite = "Btn_Setting_4";
                info.Setting_btn_Languages[i].enabled = true;
            }
        }
        // The language sub-menu, SettingMenu[4], is pushed onto Global.loadedObjects, activated,
        // and faded from alpha 0 to 1 over 0.2 seconds. This mirrors the fade-out that
        // SettingClose performs.
        info.Setting_btn_LanguageClose.enabled = true;
        Global.loadedObjects.Add(info.SettingMenu[4]);
        info.SettingMenu[4].SetActive(true);
        info.SettingMenu[4].GetComponent<TweenAlpha>().from = 0.0f;
        info.SettingMenu[4].GetComponent<TweenAlpha>().to = 1.0f;
        info.SettingMenu[4].GetComponent<TweenAlpha>().duration = 0.2f;
        info.SettingMenu[4].GetComponent<TweenAlpha>().ResetToBeginning();
        info.SettingMenu[4].GetComponent<TweenAlpha>().enabled = true;
    }
}

/*
 * Drives the settings and shop popups. Each settings toggle flips a flag, swaps the button's four
 * NGUI sprites, dims one label of a pair and saves the flag to PlayerPrefs. The story and credit
 * entries fade out music and screen before loading another scene. Shop builds the shop popup from
 * a prefab, fills three grids from the Data shop lists through the Create*Goods methods, and wires
 * the tab, exit and buy buttons. Creating goods sets the class-level *Best flags, which Shop reads
 * afterwards to show tab badges. Buying hints is a two-step confirm that shares Global.bQuestion
 * with the question popup.
 */
using Assets.Scripts;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class PopupManager : MonoBehaviour
{
    /// <summary>
    /// 설정창 : BGM On/Off
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="button"></param>
    /// <param name="info"></param>
    public void BGMOnOff(UISprite sprite, UIButton button, PopupInformation info)
    {
        // Each toggle owns a pair of labels in SettingStrings_2, at index k and k+4: BGM 0/4, SFX
        // 1/5, recording 2/6, push 3/7. The label for the new state is drawn at full alpha and the
        // other at 0.5, so turning BGM off dims 0 and brightens 4.
        if (Global.isBGM)
        {
            // All four button states get the same sprite, so the button keeps the new look through
            // hover, press and disable.
            sprite.spriteName = "Btn_Setting_Off";

            button.normalSprite = "Btn_Setting_Off";
            button.hoverSprite = "Btn_Setting_Off";
            button.pressedSprite = "Btn_Setting_Off";
            button.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[0].color = new Color(1, 1, 1, 0.5f);
            info.SettingStrings_2[4].color = new Color(1, 1, 1, 1);


            Global.isBGM = false;
        }

        else
        {
            sprite.spriteName = "Btn_Setting_On";

            button.normalSprite = "Btn_Setting_On";
            button.hoverSprite = "Btn_Setting_On";
            button.pressedSprite = "Btn_Setting_On";
            button.disabledSprite = "Btn_Setting_On";


            info.SettingStrings_2[0].color = new Color(1, 1, 1, 1);
            info.SettingStrings_2[4].color = new Color(1, 1, 1, 0.5f);

            Global.isBGM = true;
        }

        // Only BGM drives a live component here; the flag is saved as bool.ToString(), so the
        // "BGM" key holds "True" or "False" and any reader must parse that form.
        MainSound.BGM.enabled = Global.isBGM;
        PlayerPrefs.SetString("BGM", Global.isBGM.ToString());
    }
    /// <summary>
    /// 설정창 : SFX On/Off
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="button"></param>
    /// <param name="info"></param>
    public void SFXOnOff(UISprite sprite, UIButton button, PopupInformation info)
    {
        // Same pattern as BGMOnOff, using labels 1 and 5 and the "SFX" key; no component is
        // switched, only the flag is stored.
        if (Global.isSFX)
        {
            sprite.spriteName = "Btn_Setting_Off";

            button.normalSprite = "Btn_Setting_Off";
            button.hoverSprite = "Btn_Setting_Off";
            button.pressedSprite = "Btn_Setting_Off";
            button.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[1].color = new Color(1, 1, 1, 0.5f);
            info.SettingStrings_2[5].color = new Color(1, 1, 1, 1);

            Global.isSFX = false;
        }
        else
        {
            sprite.spriteName = "Btn_Setting_On";

            button.normalSprite = "Btn_Setting_On";
            button.hoverSprite = "Btn_Setting_On";
            button.pressedSprite = "Btn_Setting_On";
            button.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[1].color = new Color(1, 1, 1, 1);
            info.SettingStrings_2[5].color = new Color(1, 1, 1, 0.5f);

            Global.isSFX = true;
        }

        PlayerPrefs.SetString("SFX", Global.isSFX.ToString());
    }

    public void VideoRecordingOnOff(UISprite sprite, UIButton button, PopupInformation info)
    {
        // Same pattern, using labels 2 and 6 and the "Recording" key.
        if (Global.isRecording)
        {
            sprite.spriteName = "Btn_Setting_Off";

            button.normalSprite = "Btn_Setting_Off";
            button.hoverSprite = "Btn_Setting_Off";
            button.pressedSprite = "Btn_Setting_Off";
            button.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[2].color = new Color(1, 1, 1, 0.5f);
            info.SettingStrings_2[6].color = new Color(1, 1, 1, 1);

            Global.isRecording = false;
        }
        else
        {
            sprite.spriteName = "Btn_Setting_On";

            button.normalSprite = "Btn_Setting_On";
            button.hoverSprite = "Btn_Setting_On";
            button.pressedSprite = "Btn_Setting_On";
            button.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[2].color = new Color(1, 1, 1, 1);
            info.SettingStrings_2[6].color = new Color(1, 1, 1, 0.5f);

            Global.isRecording = true;
        }

        PlayerPrefs.SetString("Recording", Global.isRecording.ToString());
    }

    public void Push(UISprite sprite, UIButton button, PopupInformation info)
    {
        // This flag lives in Data rather than Global and is not saved here. Both branches only
        // restyle the UI and then call Data.ChangeNotify, so changing Data.bNotify and storing it
        // are left to that call.
        if (Data.bNotify) // On -> Off
        {
            sprite.spriteName = "Btn_Setting_Off";

            button.normalSprite = "Btn_Setting_Off";
            button.hoverSprite = "Btn_Setting_Off";
            button.pressedSprite = "Btn_Setting_Off";
            button.disabledSprite = "Btn_Setting_Off";

            info.SettingStrings_2[3].color = new Color(1, 1, 1, 0.5f);
            info.SettingStrings_2[7].color = new Color(1, 1, 1, 1);

            Data.ChangeNotify();
        }
        else // Off -> On
        {
            sprite.spriteName = "Btn_Setting_On";

            button.normalSprite = "Btn_Setting_On";
            button.hoverSprite = "Btn_Setting_On";
            button.pressedSprite = "Btn_Setting_On";
            button.disabledSprite = "Btn_Setting_On";

            info.SettingStrings_2[3].color = new Color(1, 1, 1, 1);
            info.SettingStrings_2[7].color = new Color(1, 1, 1, 0.5f);

            Data.ChangeNotify();
        }
    }

    /// <summary>
    /// 구글 계정 연동을 통한 구매내역 복구
    /// </summary>
    /// <param name="info"></param>
    public void Restore(PopupInformation info)
    {
        // With a signed-in Social.localUser the restore notice is shown, otherwise a prompt to log
        // in first; info is not read.
        if (Social.localUser.authenticated)
            NoticeRestoreAccount();
        else
            NoticeLoginGameCenter();
    }

    /// <summary>
    /// 구글 계정 로그인
    /// </summary>
    /// <param name="info"></param>
    public void GoogleLogin(UIButton button, PopupInformation info)
    {
        // CheckNetwork runs first so Global.bConnectNetwork reflects the current state before it
        // is read.
        this.checkNetwork.CheckNetwork();

        if (Global.bConnectNetwork)
        {
            Global.pTP_GPS.LoginFromButton(button, info);
            // bLoginChange is set as soon as the login is started; the result of LoginFromButton
            // is not awaited here.
            bLoginChange = true;
        }

        else
            this.DisconnectNetwork();

  
    }

    /// <summary>
    /// 계정 변경
    /// </summary>
    /// <param name="info"></param>
    private IEnumerator ChangeClearID(UIButton button, PopupInformation info)
    {
        // Disables the button against a second press, then stores an empty "ID"; the single yield
        // ends the coroutine after one frame.
        button.enabled = false;
        PlayerPrefs.SetString("ID", "");

        yield return null;
    }

    private void ChangeAccount(UIButton button, PopupInformation info)
    {
        // IS_ACCOUNT runs the lambda as its callback, so IsAccount is read only after that request
        // ends. An existing account leads to the link question; otherwise the current ID is logged
        // and CHANGE_LOGIN is sent.
        Global.pNetwork.IS_ACCOUNT(() =>
        {
            if (Global.pNetwork.IsAccount())
                LinkAccountQuestionPopup();
            else
            {
                Debug.Log("Change Login from (" + Data.pData.GetID() + ")");
                Global.pNetwork.CHANGE_LOGIN();
            }
        });

    }

    public bool CheckChangeLogin()
    {
        // Returns the login flag of Global.pTP_GPS as it stands.
        if (Global.pTP_GPS.isLogin)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Change Account
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoginApply()
    {
        // Reruns this component's Start so it rebuilds with the applied account, then ends after
        // one frame.
        this.Start();

        yield return null;
    }

    /// <summary>
    /// 스토리별 재생 씬으로 넘어가기
    /// </summary>
    /// <param name="num"></param>
    public void ViewStory(int num)
    {
        // Runs the scene change as a coroutine so the fade can play before the load.
        this.StartCoroutine(this.StoryScene(num));
    }

    /// <summary>
    /// 스토리별 재생 씬으로 넘어가기
    /// </summary>
    /// <param name="num"></param>
    private IEnumerator StoryScene(int num)
    {
        Debug.Log("STORYSCENE:" + num);
        // The volume and alpha tweens both last 0.5 s, matching the wait below, so the scene loads
        // once the screen is faded and the music is silent. The current build index is kept in
        // Global.nPreviousScene before leaving.
        TweenVolume.Begin(MainSound.BGM.gameObject, 0.5f, 0);
        TweenAlpha.Begin(this.fade.gameObject, 0.5f, 1f);
        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;

        // bViewStoryPopup is set when the last loaded popup is "StoryChapters". An empty list
        // skips the check, so the index never goes below zero.
        if (Global.loadedObjects.Count > 0 && Global.loadedObjects[Global.loadedObjects.Count - 1].name == "StoryChapters")
            Global.bViewStoryPopup = true;

        yield return new WaitForSeconds(0.5f);

        // num 0 loads Prologue, and 1 to 5 load StoryScene with chapter num - 1, so num 3 gives
        // chapter 2. Any other value still fades out and silences the music but loads nothing.
        switch (num)
        {
            case 0:
                Global.bViewPrologue = true;
                SceneManager.LoadScene("Prologue");
                break;
            case 1:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 0;
                SceneManager.LoadScene("StoryScene");
                break;
            case 2:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 1;
                SceneManager.LoadScene("StoryScene");
                break;
            case 3:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 2;
                SceneManager.LoadScene("StoryScene");
                break;
            case 4:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 3;
                SceneManager.LoadScene("StoryScene");
                break;
            case 5:
                Global.bViewStory = true;
                Global.nViewStoryChapter = 4;
                SceneManager.LoadScene("StoryScene");
                break;
        }
    }

    /// <summary>
    /// 크레딧 보여주기
    /// </summary>
    public void Credit()
    {
        // Same fade and silence as StoryScene, but the flags are set at once and only the scene
        // load waits in CreditScene.
        TweenVolume.Begin(MainSound.BGM.gameObject, 0.5f, 0);
        TweenAlpha.Begin(this.fade.gameObject, 0.5f, 1f);
        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        Global.bViewCredit = true;

        this.StartCoroutine(this.CreditScene());
    }

    /// <summary>
    /// 크레딧 씬으로 이동
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreditScene()
    {
        // The 0.5 s wait equals the tween length, so Credit loads once the fade has finished.
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("Credit");
    }



    #region Shop
    /// <summary>
    /// 상점 보여주기
    /// Type 0 : SpecialItem
    ///      1 : Hint
    ///      2 : Stamina
    ///      3 : Cash
    ///      4 : Donation
    /// </summary>
    public void Shop(int type)
    {
        this.checkNetwork.CheckNetwork();

        // Without a connection the disconnect notice is shown and no popup is built.
        if (!Global.bConnectNetwork)
        {
            this.DisconnectNetwork();
            return;
        }

        GameObject ShopPopup = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Popups/ShopPopup"));
        PopupInformation Info = ShopPopup.GetComponent<PopupInformation>();
        // SetParent keeps the world position, so local position and scale are reset to put the
        // popup at the camera's origin at scale 1.
        ShopPopup.transform.SetParent(this.UI_Camera);

        ShopPopup.transform.localPosition = new Vector3(0, 0, 0);
        ShopPopup.transform.localScale = new Vector3(1, 1, 1);


        // Gem slot 0 comes fixed in the prefab. Its buy button plays a rewarded video for gems
        // instead of going through BuyGem.
        EventDelegate.Add(Info.ShopGemGoods[0].transform.FindChild("btn_Buy").GetComponent<UIButton>().onClick, delegate ()
        {
            Global.pTP_ADMOB.RewardVideoShow(RewardVideoKinds.gem);
        });


        // Tabs are ordered 0 hints, 1 stamina, 2 gems, 3 special, 4 donation. This differs from
        // the type numbering of Shop, which the switch below maps.
        EventDelegate.Add(Info.ShopTab[0].onClick, delegate ()
        {
            LevelSolutionTab(Info);
        });

        EventDelegate.Add(Info.ShopTab[1].onClick, delegate ()
        {
            StaminaTab(Info);
        });

        EventDelegate.Add(Info.ShopTab[2].onClick, delegate ()
        {
            GemTab(Info);
        });

        EventDelegate.Add(Info.ShopTab[3].onClick, delegate ()
        {
            SpecialTab(Info);
        });

        EventDelegate.Add(Info.ShopTab[4].onClick, delegate ()
        {
            DonationTab(Info);
        });

        EventDelegate.Add(Info.Shop_btn_Exit.onClick, () =>
        {
            this.ExitButton(Info.Shop_btn_Exit.transform);
        });


        // In GameScene the popup is tracked in GameEngine.loadedObjects, elsewhere in
        // Global.loadedObjects. BuySolution closes the last entry of the same list, so both places
        // must pick the list the same way.
        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(ShopPopup);
        else
            Global.loadedObjects.Add(ShopPopup);

        // The header counters show gems, hint items and stamina at the moment the popup opens;
        // BuySolution refreshes the first two after each call.
        Info.GemEA.text = Data.pData.GetCash().ToString();
        Info.HintEA.text = Data.pData.GetItemCount(Items.Hint).ToString();
        Info.StaminaEA.text = Data.pData.GetStamina().ToString();
        for (int i = 0; i < Info.ShopStrings.Length; i++)
        {
            // Global.Language is 1-based, so Language 1 picks Fonts[0].
            Info.ShopStrings[i].bitmapFont = Global.Fonts[Global.Language - 1];

            // Every label but the last takes Strings[7][i + 1], so label 0 gets entry 1.
            if (i < Info.ShopStrings.Length - 1)
                Info.ShopStrings[i].text = Global.Strings[7][i + 1];
        }
        // Label 4 always gets Strings[19][10], replacing the loop's text when ShopStrings holds
        // more than five labels.
        Info.ShopStrings[4].text = Global.Strings[19][10];

        // Goods are built before the badge checks below, because building a sale item is what sets
        // the *Best flags.
        for (int i = 0; i < Data.solutionShop.Count; i++)
        {
            this.CreateSolutionGoods(Info, i);
        }

        for (int i = 0; i < Data.gemShop.Count; i++)
        {
            this.CreateGemGoods(Info, i);
        }

        for (int i = 0; i < Data.staminaShop.Count; i++)
        {
            this.CreateStaminaGoods(Info, i);
        }

        Info.Shop_txt_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.Shop_txt_Title.text = Global.Strings[0][42];

        // Gem slot 0 from the prefab gets its font and title here; CreateGemGoods builds only the
        // added items.
        Info.ShopGemGoods[0].transform.FindChild("txt_GoodsTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Info.ShopGemGoods[0].transform.FindChild("txt_GoodsTitle").GetComponent<UILabel>().text = Global.Strings[7][7];
        Info.ShopGemGoods[0].transform.FindChild("txt_Price").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];


        // Each *Best flag turns on its tab's img_Best badge. This file only ever sets those flags
        // to true, so a badge stays shown once any sale item has been built.
        if (bGemBest == true)
            Info.ShopTab[2].transform.FindChild("img_Best").gameObject.SetActive(true);

        if (bSolutionBest == true)
            Info.ShopTab[0].transform.FindChild("img_Best").gameObject.SetActive(true);

        if (bStaminaBest == true)
            Info.ShopTab[1].transform.FindChild("img_Best").gameObject.SetActive(true);

        if (bSpecialBest == true)
            Info.ShopTab[3].transform.FindChild("img_Best").gameObject.SetActive(true);

        // The special tab opens first, so a tab is showing even when type is outside 0 to 4; a
        // valid type then switches to its own tab.
        this.SpecialTab(Info);

        switch (type)
        {
            /*
             * Type 0 : SpecialItem
             *      1 : Hint
             *      2 : Stamina
             *      3 : Cash
             *      4 : Donation
             */
            case 0:
                this.SpecialTab(Info);
                break;
            case 1:
                this.LevelSolutionTab(Info);
                break;
            case 2:
                this.StaminaTab(Info);
                break;
            case 3:
                this.GemTab(Info);
                break;
            case 4:
                this.DonationTab(Info);
                break;
        }
    }

    /// <summary>
    /// 상점에 SOLUTION을 생성합니다.
    /// </summary>
    /// <param name="info"></param>
    public void CreateSolutionGoods(PopupInformation info, int i)
    {
        // Builds one hint item from Data.solutionShop[i] into the hint grid at 0.85 scale.
        GameObject goods = Object.Instantiate(info.GoodsPanel);
        ShopGoods GoodsInfo = goods.GetComponent<ShopGoods>();
        goods.transform.SetParent(info.ShopSolutionGrid.transform);
        goods.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        goods.transform.localPosition = new Vector3(0, 0, 0);
        info.ShopSolutionGrid.enabled = true;

        GoodsInfo.txt_Goods_Name.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_EA.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Price.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Currency.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Bonus.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Timer.bitmapFont = Global.Fonts[Global.Language - 1];

        // Hints and stamina are paid in gems, so the gem icon is shown and the text currency label
        // is hidden.
        GoodsInfo.txt_Goods_Currency.gameObject.SetActive(false);
        GoodsInfo.Goods_img_Currency.SetActive(true);
        GoodsInfo.Goods_BonusFlag.SetActive(false);

        GoodsInfo.txt_Goods_Price.alignment = NGUIText.Alignment.Right;

        // GoodsNum keeps the index. The click handler reads it from the captured GoodsInfo at
        // click time.
        GoodsInfo.GoodsNum = i;
        GoodsInfo.BuyType = Data.solutionShop[i].itemType;
        // Names come from string table 12, starting at entry 1, so item 0 uses Strings[12][1].
        GoodsInfo.txt_Goods_Name.text = Global.Strings[12][i + 1];
        GoodsInfo.Goods_Img.spriteName = Data.solutionShop[i].imgName_1;
        GoodsInfo.Goods_BuyButton.GetComponent<UISprite>().spriteName = Data.solutionShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.normalSprite = Data.solutionShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.hoverSprite = Data.solutionShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.pressedSprite = Data.solutionShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.disabledSprite = Data.solutionShop[i].buttonImgName;
        GoodsInfo.txt_Goods_EA.text = "x " + Data.solutionShop[i].EA_1;
        GoodsInfo.txt_Goods_Price.text = Data.solutionShop[i].normalPrice.ToString();

        GoodsInfo.RemoveAds.SetActive(false);

        // Only the last item in the list gets the hot-time mark.
        if (i == Data.solutionShop.Count - 1)
            GoodsInfo.Goods_Hottime.SetActive(true);

        // The bonus rises ten points per index: item 0 has no flag, item 1 shows "+10%" and item 3
        // shows "+30%".
        if (i > 0)
        {
            GoodsInfo.Goods_BonusFlag.SetActive(true);
            GoodsInfo.txt_Goods_Bonus.text = "+" + (i * 10) + "%";
        }

        // A sale item hides the normal price, shows the sale panel and sets bSolutionBest for the
        // hint tab badge.
        if (Data.solutionShop[i].bSale)
        {
            bSolutionBest = true;
            GoodsInfo.Goods_Sale.SetActive(true);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(false);
        }
        else
        {
            GoodsInfo.Goods_Sale.SetActive(false);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(true);
        }
       

        EventDelegate.Add(GoodsInfo.Goods_BuyButton.onClick, () =>
        {
            this.BuySolution(GoodsInfo.GoodsNum, info, GoodsInfo.Goods_BuyButton);
        });
    }

    /// <summary>
    /// 상점에 STAMINA 생성합니다.
    /// </summary>
    /// <param name="info"></param>
    public void CreateStaminaGoods(PopupInformation info, int i)
    {
        // Same build as CreateSolutionGoods, but for Data.staminaShop in the stamina grid, with
        // names from string table 10 and the bStaminaBest badge flag.
        GameObject goods = Object.Instantiate(info.GoodsPanel);
        ShopGoods GoodsInfo = goods.GetComponent<ShopGoods>();
        goods.transform.SetParent(info.ShopStaminaGrid.transform);
        goods.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        goods.transform.localPosition = new Vector3(0, 0, 0);
        info.ShopStaminaGrid.enabled = true;

        GoodsInfo.txt_Goods_Name.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_EA.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Price.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Currency.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Bonus.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Timer.bitmapFont = Global.Fonts[Global.Language - 1];

        GoodsInfo.txt_Goods_Currency.gameObject.SetActive(false);
        GoodsInfo.Goods_img_Currency.SetActive(true);
        GoodsInfo.Goods_BonusFlag.SetActive(false);

        GoodsInfo.txt_Goods_Price.alignment = NGUIText.Alignment.Right;


        GoodsInfo.GoodsNum = i;
        GoodsInfo.BuyType = Data.staminaShop[i].itemType;
        GoodsInfo.txt_Goods_Name.text = Global.Strings[10][i + 1];
        GoodsInfo.Goods_Img.spriteName = Data.staminaShop[i].imgName_1;
        GoodsInfo.Goods_BuyButton.GetComponent<UISprite>().spriteName = Data.staminaShop[i].buttonImgName; 
        GoodsInfo.Goods_BuyButton.normalSprite = Data.staminaShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.hoverSprite = Data.staminaShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.pressedSprite = Data.staminaShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.disabledSprite = Data.staminaShop[i].buttonImgName;
        GoodsInfo.txt_Goods_EA.text = "x " + Data.staminaShop[i].EA_1;
        GoodsInfo.txt_Goods_Price.text = Data.staminaShop[i].normalPrice.ToString();

        GoodsInfo.RemoveAds.SetActive(false);

        if (i == Data.staminaShop.Count - 1)
            GoodsInfo.Goods_Hottime.SetActive(true);
          

        if (i > 0)
        {
            GoodsInfo.Goods_BonusFlag.SetActive(true);
            GoodsInfo.txt_Goods_Bonus.text = "+" + (i * 10) + "%";
        }

        if (Data.staminaShop[i].bSale)
        {
            bStaminaBest = true;
            GoodsInfo.Goods_Sale.SetActive(true);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(false);
        }
        else
        {
            GoodsInfo.Goods_Sale.SetActive(false);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(true);
        }

        EventDelegate.Add(GoodsInfo.Goods_BuyButton.onClick, () =>
        {
            BuyStamina(GoodsInfo.GoodsNum, info,GoodsInfo.Goods_BuyButton);
        });
    }

    /// <summary>
    /// 상점에 GEM을 생성합니다.
    /// </summary>
    /// <param name="info"></param>
    public void CreateGemGoods(PopupInformation info, int i)
    {
        // Gem items are sold for real money, unlike hints and stamina. The currency icon is hidden
        // and the price label is centred under the item, 150 wide.
        GameObject goods = Object.Instantiate(info.GoodsPanel);
        ShopGoods GoodsInfo = goods.GetComponent<ShopGoods>();
        goods.transform.SetParent(info.ShopGemGrid.transform);
        goods.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
        goods.transform.localPosition = new Vector3(0, 0, 0);
        info.ShopGemGrid.enabled = true;

        GoodsInfo.txt_Goods_Name.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_EA.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Price.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Currency.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Bonus.bitmapFont = Global.Fonts[Global.Language - 1];
        GoodsInfo.txt_Goods_Timer.bitmapFont = Global.Fonts[Global.Language - 1];

        GoodsInfo.Goods_img_Currency.SetActive(false);
        GoodsInfo.Goods_BonusFlag.SetActive(false);

        GoodsInfo.txt_Goods_Price.transform.localPosition = new Vector3(0, -157f, -1f);
        GoodsInfo.txt_Goods_Price.alignment = NGUIText.Alignment.Center;
        GoodsInfo.txt_Goods_Price.width = 150;

        GoodsInfo.GoodsNum = i;
        GoodsInfo.BuyType = Data.gemShop[i].itemType;
        GoodsInfo.txt_Goods_Name.text = Global.Strings[11][i + 1];
        GoodsInfo.Goods_Img.spriteName = Data.gemShop[i].imgName_1;
        GoodsInfo.Goods_BuyButton.GetComponent<UISprite>().spriteName = Data.gemShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.normalSprite = Data.gemShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.hoverSprite = Data.gemShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.pressedSprite = Data.gemShop[i].buttonImgName;
        GoodsInfo.Goods_BuyButton.disabledSprite = Data.gemShop[i].buttonImgName;
        GoodsInfo.txt_Goods_EA.text = "x " + Data.gemShop[i].EA_1;
        // The price text is the store's price tag for the item's pid, used as given, not a number
        // from the shop data.
        GoodsInfo.txt_Goods_Price.text = Global.pUnityIAP.GetPriceTag(Data.gemShop[i].pid);
        // Only gem items show the timer label.
        GoodsInfo.txt_Goods_Timer.gameObject.SetActive(true);


        if (i > 0)
        {
            GoodsInfo.Goods_BonusFlag.SetActive(true);
            GoodsInfo.txt_Goods_Bonus.text = "+" + (i * 10) + "%";
        }
        
        if (i == Data.gemShop.Count - 1)
        {
            GoodsInfo.Goods_Hottime.SetActive(true);
        }
        // A sale gem item sets bGemBest for the gem tab badge.
        if (Data.gemShop[i].bSale)
        {
            bGemBest = true;
            GoodsInfo.Goods_Sale.SetActive(true);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(false);
        }
        else
        {
            GoodsInfo.Goods_Sale.SetActive(false);
            GoodsInfo.txt_Goods_Price.gameObject.SetActive(true);
        }
           

        EventDelegate.Add(GoodsInfo.Goods_BuyButton.onClick, () =>
        {
            BuyGem(GoodsInfo.GoodsNum,info, GoodsInfo.Goods_BuyButton);
        });
    }


    void CheckSpecialItem(string pid)
    {
        // Asks SpecialItems.special to recheck its items; pid is not read.
        SpecialItems.special.CheckItem();
    }

    public void BuySolution(int goodsNum, PopupInformation info , UIButton button)
    {
        // Sale items cost salePrice and the others normalPrice; apart from that and the log name,
        // the two branches match.
        if (Data.solutionShop[goodsNum].bSale)
        {
            // With too few gems GemInfficientPopup opens and bQuestion is left as it is.
            if (Data.pData.GetCash() >= Data.solutionShop[goodsNum].salePrice)
            {
                // Two-step confirm: with bQuestion false the question popup opens and bQuestion
                // becomes true, so the next call with enough gems pays. For example, with 100 gems
                // and price 30, the first call asks and the second leaves 70 gems and adds EA_1
                // hints.
                if (Global.bQuestion == true)
                {
                    // The button is disabled before paying so a further tap cannot charge twice.
                    // Save runs right after the cash and item change so both persist.
                    button.enabled = false;
                    Data.pData.UseCash(Data.solutionShop[goodsNum].salePrice);
                    // Item type 0 is also the count read by GetItemCount(0) in the header refresh
                    // below.
                    Data.pData.AddItem(0, Data.solutionShop[goodsNum].EA_1);
                    Player_IO.Save();

                    // Cleared so the next purchase asks again.
                    Global.bQuestion = false;

                    bSolution = true;

                    // Closes the top popup through its btn_Close child, using the same
                    // scene-dependent list that Shop added to.
                    if (SceneManager.GetActiveScene().name == "GameScene")
                        this.ExitButton(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                    else
                        this.ExitButton(Global.loadedObjects[Global.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);

                    // Shows the received amount and an offer ad, then logs the purchase with its
                    // index, "SaleSolution_" for sale items.
                    this.GetPopup(0, Data.solutionShop[goodsNum].EA_1, 0, true, false);
                    MyAdsManager.Instance.ShowAds(eMyAdsTypes.OFFER_PANEL_ADS, "");
                    
                    Global.FirebaseLog("Buy", "SaleSolution_" + goodsNum, null);
                }
                else
                {
                    this.BuyQuestionPopup(1, goodsNum, Data.solutionShop[goodsNum].salePrice, info);
                    Global.bQuestion = true;
                }
            }
            else
                this.GemInfficientPopup();
        }
        else
        {
            if (Data.pData.GetCash() >= Data.solutionShop[goodsNum].normalPrice)
            {
                if (Global.bQuestion == true)
                {
                    button.enabled = false;
                    Data.pData.UseCash(Data.solutionShop[goodsNum].normalPrice);
                    Data.pData.AddItem(0, Data.solutionShop[goodsNum].EA_1);
                    Player_IO.Save();

                    Global.bQuestion = false;

                    bSolution = true;

                    if (SceneManager.GetActiveScene().name == "GameScene")
                        this.ExitButton(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                    else
                        this.ExitButton(Global.loadedObjects[Global.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);

                    this.GetPopup(0, Data.solutionShop[goodsNum].EA_1, 0, true, false);
                    MyAdsManager.Instance.ShowAds(eMyAdsTypes.OFFER_PANEL_ADS, "");
                    Global.FirebaseLog("Buy", "Solution_" + goodsNum, null);

                }
                else
                {
                    this.BuyQuestionPopup(1, goodsNum, Data.solutionShop[goodsNum].normalPrice, info);
                    Global.bQuestion = true;
                }
            }
            else
                this.GemInfficientPopup();
        }

        // The counters are refreshed on every path, including the question and not-enough-gems
        // paths where nothing changed.
        info.GemEA.text = Data.pData.GetCash().ToString();
        info.HintEA.text = Data.pData.GetItemCount(0).ToString();
    }
    #endregion
}

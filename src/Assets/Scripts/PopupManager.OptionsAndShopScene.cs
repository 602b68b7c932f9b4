using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class PopupManager : MonoBehaviour
{
    public void Setting(PopupInformation Info)
    {
        Info.Setting_btn_Record.gameObject.SetActive(true);
        Info.Setting_btn_Push.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Push.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            Push(Info.Setting_btn_Push.GetComponent<UISprite>(), Info.Setting_btn_Push.GetComponent<UIButton>(), Info);
        }));
        Info.Setting_btn_Language.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Language.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            LanguagePopup(Info);
        }));
        Info.Setting_btn_Language_Exit.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Language_Exit.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            LanguageClose(Info);
        }));
        Info.Setting_btn_Country.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Country.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ChangeCountry(Info);
        }));

        Info.Setting_btn_Country_Exit.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Country_Exit.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            CountryClose(Info);
        }));

        Info.Setting_btn_Name.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Name.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ChangeUserName(Info.UserName);
        }));

        Info.Setting_btn_Name_Exit.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Name_Exit.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SetUserName(Info);
        }));

        Info.Setting_btn_Story.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Story.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SelectStoryChapter(Info);
        }));

        Info.Setting_btn_Story_Exit.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Story_Exit.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            StoryClose(Info);
        }));

        Info.Setting_btn_Quality_High.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Quality_High.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SetGraphicQuality(Info.Setting_btn_Quality_High.gameObject, Info);
        }));
        Info.Setting_btn_Quality_Medium.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Quality_Medium.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SetGraphicQuality(Info.Setting_btn_Quality_Medium.gameObject, Info);
        }));
        Info.Setting_btn_Quality_Low.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Quality_Low.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SetGraphicQuality(Info.Setting_btn_Quality_Low.gameObject, Info);
        }));
        // 언어
        Info.Setting_btn_Languages[0].GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Languages[0].GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SelectLanguage(Info.Setting_btn_Languages[0], Info, 0);
        }));

        Info.Setting_btn_Languages[1].GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Languages[1].GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SelectLanguage(Info.Setting_btn_Languages[1], Info, 1);
        }));

        Info.Setting_btn_Languages[2].GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Languages[2].GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SelectLanguage(Info.Setting_btn_Languages[2], Info, 2);
        }));

        Info.Setting_btn_Restore.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Restore.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            Restore(Info);
        }));
        Info.Setting_btn_Google.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Google.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            GoogleLogin(Info.Setting_btn_Google, Info);
        }));
        Info.Setting_btn_Credit.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Credit.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            Credit();
        }));
        //설정창 뒤로가기
        Info.Setting_btn_Back.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Back.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SettingBackButton(Info);
        }));

        Info.Setting_btn_Back1.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Back1.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SettingBackButton(Info);
        }));

        Info.Setting_btn_ShareFacebook.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_ShareFacebook.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ShareToSocial(Info.Setting_btn_ShareFacebook.gameObject);
        }));

        Info.Setting_btn_ShareTwitter.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_ShareTwitter.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ShareToSocial(Info.Setting_btn_ShareTwitter.gameObject);
        }));

        Info.Setting_btn_ShareInstagram.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_ShareInstagram.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ShareToSocial(Info.Setting_btn_ShareInstagram.gameObject);
        }));

        Info.Setting_btn_ShareEtc.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_ShareEtc.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ShareToSocial(Info.Setting_btn_ShareEtc.gameObject);
        }));
    }

    IEnumerator Exit()
    {

        if (SceneManager.GetActiveScene().name != "PreLoad") TweenAlpha.Begin(fade.gameObject, 0.5f, 1f);
        yield return new WaitForSeconds(0.5f);

        if (Global.loadedObjects.Count > 0)
        {
            Destroy(Global.loadedObjects[Global.loadedObjects.Count - 1]);
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        }

        if (SceneManager.GetActiveScene().name == "PreLoad")
        {
            if (Global.loadedObjects.Count > 0)
                Destroy(Global.loadedObjects[Global.loadedObjects.Count - 1]);
            Global.loadedObjects.Clear();
        }
            
        else if (Global.loadedObjects.Count == 0)
        {
            bRestartPopup = true;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            Global.loadedObjects.Clear();
        }
    }

    public void Options(PopupInformation Info)
    {
        Setting(Info);
        UISprite Sound_BGM = Info.Setting_btn_BGM.GetComponent<UISprite>();
        UISprite Sound_SFX = Info.Setting_btn_SFX.GetComponent<UISprite>();
        UISprite Sound_Record = Info.Setting_btn_Record.GetComponent<UISprite>();
        UISprite Sound_Push = Info.Setting_btn_Push.GetComponent<UISprite>();

        UISprite[] list = Info.Setting_btn_Quality_High.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UISprite>();
        foreach (UISprite item in list)
        {
            item.enabled = false;
        }

        list = Info.Setting_btn_Quality_Medium.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UISprite>();
        foreach (UISprite item in list)
        {
            item.enabled = false;
        }

        list = Info.Setting_btn_Quality_Low.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UISprite>();
        foreach (UISprite item in list)
        {
            item.enabled = false;
        }

        switch (QualitySettings.GetQualityLevel())
        {
            case 0:
                list = Info.Setting_btn_Quality_Low.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UISprite>();
                foreach (UISprite item in list)
                {
                    item.enabled = true;
                }
                break;
            case 1:
                list = Info.Setting_btn_Quality_Medium.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UISprite>();
                foreach (UISprite item in list)
                {
                    item.enabled = true;
                }
                break;
            case 2:
                list = Info.Setting_btn_Quality_High.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UISprite>();
                foreach (UISprite item in list)
                {
                    item.enabled = true;
                }
                break;
        }

        SoundLoad(Sound_BGM, Sound_SFX, Sound_Record, Sound_Push);

        Info.GoogleAccount.text = Global.GoogleID;

        Info.userName.text = Data.pData.Profile_Name;

        foreach (UILongPressButton item in Info.Setting_btn_Languages)
        {
            item.GetComponentInChildren<UILabel>().text = item.tag;
        }

        switch (PlayerPrefs.GetInt("Language") - 1)
        {
            case 0:
                Info.Setting_btn_Languages[0].GetComponentInChildren<UILabel>().text = item_Languages[0].tag + "✔";
                break;
            case 1:
                Info.Setting_btn_Languages[1].GetComponentInChildren<UILabel>().text = item_Languages[1].tag + "✔";
                break;
            case 2:
                Info.Setting_btn_Languages[2].GetComponentInChildren<UILabel>().text = item_Languages[2].tag + "✔";
                break;
        }
        if (YSH.currentlyLoggedInAccount != null)
            StartCoroutine(CheckAccount(YSH.currentlyLoggedInAccount, Info));
    }

    EventDelegate.Callback VideoClick = delegate { Global.pTP_ADMOB.RewardVideoShow(RewardVideoKinds.gem); };

    public void Share(PopupInformation Info)
    {
        ShareEffectCheck = false;
        if (Info.ShareEffect.gameObject.activeSelf)
            ShareEffectCheck = true;
        Info.ShareEffect.gameObject.SetActive(!ShareEffectCheck);
    }

    public void Profile(PopupInformation Info)
    {
        Info.ShareReward.SetActive(false);
        Info.PlayerNum.text = Data.pData.Nickname;
        Info.PlayTime.text = Data.GetLocalTimeString(Data.pData.LastPlayTime);

        InitialSetting(Info);
    }

    public void Facebook(PopupInformation Info)
    {
        if (!Global.userInfo.facebook)
        {
            FacebookManager.instance.InvitedToFriend();
            Info.LikeFacebook.SetActive(true);
        }
        else
        {
            Info.LikeFacebook.SetActive(false);
        }
    }

    public void Shop_LevelSolution(PopupInformation info)
    {
    }

    public void Shop_Special(PopupInformation info)
    {
    }

    public void ShopSceneTab(int i)
    {
        Shop_i = i;

        if (!pop_LevelSolution.activeSelf)
        {
            pop_LevelSolution.SetActive(true);

            Shop_TopMenu.Shop_btn_LevelSolution.GetComponent<UIButton>().GetComponent<UIPlaySound>().volume = System.Convert.ToBoolean(PlayerPrefs.GetString("SFX")) ? 1 : 0;

            UITexture[] list = Shop_TopMenu.Shop_btn_LevelSolution.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
            foreach (UITexture item in list)
            {
                item.enabled = false;
            }
            list = Shop_TopMenu.Shop_btn_Stamina.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();

            foreach (UITexture item in list)
            {
                item.enabled = true;
            }
            list = Shop_TopMenu.Shop_btn_Gem.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
            foreach (UITexture item in list)
            {
                item.enabled = true;
            }
            list = Shop_TopMenu.Shop_btn_Special.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
            foreach (UITexture item in list)
            {
                item.enabled = true;
            }
            list = Shop_TopMenu.Shop_btn_Donation.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
            foreach (UITexture item in list)
            {
                item.enabled = true;
            }
        }
        else
        {
            switch (i)
            {
                case 0:
                    UITexture[] list = Shop_TopMenu.Shop_btn_LevelSolution.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = false;
                    }
                    list = Shop_TopMenu.Shop_btn_Stamina.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = true;
                    }
                    list = Shop_TopMenu.Shop_btn_Gem.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = true;
                    }
                    list = Shop_TopMenu.Shop_btn_Special.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = true;
                    }
                    list = Shop_TopMenu.Shop_btn_Donation.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = true;
                    }
                    break;
                case 1:
                    list = Shop_TopMenu.Shop_btn_LevelSolution.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = false;
                    }
                    list = Shop_TopMenu.Shop_btn_Stamina.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = false;
                    }
                    list = Shop_TopMenu.Shop_btn_Gem.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = false;
                    }
                    list = Shop_TopMenu.Shop_btn_Special.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = false;
                    }
                    list = Shop_TopMenu.Shop_btn_Donation.GetComponent<UIButton>().tweenTarget.GetComponentsInChildren<UITexture>();
                    foreach (UITexture item in list)
                    {
                        item.enabled = true;
                    }
                    break;
            }
        }

        if (GameObject.Find("ShopUI") == null)
            StartCoroutine(Shop());
    }

    public void LevelSolutionTabExit(PopupInformation Info)
    {
        Info.Shop_Exit.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ExitButton(Info.Shop_btn_Exit.transform);
        }));
    }

    public void BuySolutionDiscount(int goodsNum, PopupInformation info, UIButton button)
    {
        List<ShopGoods> goodsList = info.LevelGoods;
        ShopGoods goodsInfo = goodsList[goodsNum];
        
        DiscountPopup(goodsInfo, button);
    }

    public void StaminaTabTimer(PopupInformation Info)
    {
        if (Data.pData.LastStaminaTime > System.DateTime.Now.Ticks)
        {
            System.TimeSpan gap = new System.TimeSpan(Data.pData.LastStaminaTime - System.DateTime.Now.Ticks);
            Shop_TopMenu.Shop_lb_PlayRemainTime.text = string.Format("{0:d2}h {1:d2}m {2:d2}s", (int)gap.TotalHours, gap.Minutes, gap.Seconds);
        }
        else
        {
            Shop_TopMenu.Shop_lb_PlayRemainTime.text = "00h 00m 00s";
        }

        if (Data.pData.Stamina > 0)
        {
            Destroy(GameObject.Find("WindowPopup"));
        }
    }

    public void BuyStaminaByGoods(int goodsNum, PopupInformation info, UIButton button)
    {
        List<ShopGoods> goodsList = info.StaminaGoods;
        ShopGoods goodsInfo = goodsList[goodsNum];

        switch (goodsInfo.selectNum)
        {
            case 0:
                if (Data.pData.Gem >= goodsInfo.Goods_Price)
                {
                    Data.pData.Stamina += goodsInfo.Goods_CashPlus;
                    Data.pData.Gem -= goodsInfo.Goods_Price;

                    ApplyResult(info);
                    GetPopup(0, 0, goodsInfo.Goods_CashPlus);
                }
                else
                {
#if UNITY_EDITOR
                    Debug.Log("보유하신 젬이 없습니다.");
#elif UNITY_ANDROID
                    ToastMessage.instance.ShowMessage("보유하신 젬이 없습니다.");
#endif
                }
                break;
            case 1:
                if (Data.pData.Stamina > 0)
                {
#if UNITY_EDITOR
                    Debug.Log("스테미나가 0이 되어야 구매가 가능합니다.");
#elif UNITY_ANDROID
                    ToastMessage.instance.ShowMessage("스테미나가 0이 되어야 구매가 가능합니다.");
#endif
                    return;
                }
                if (Data.pData.Gem >= goodsInfo.Goods_Price)
                {
                    Data.pData.Stamina = goodsInfo.Goods_CashPlus;
                    Data.pData.LastStaminaTime = System.DateTime.Now.Ticks + (Global.STAMINAMAXTIME * 10000000);
                    Data.pData.Gem -= goodsInfo.Goods_Price;


                    ApplyResult(info);
                    GetPopup(0, 0, goodsInfo.Goods_CashPlus);
                }
                else
                {
#if UNITY_EDITOR
                    Debug.Log("보유하신 젬이 없습니다.");
#elif UNITY_ANDROID
                    ToastMessage.instance.ShowMessage("보유하신 젬이 없습니다.");
#endif
                }
                break;
            case 2:
                Application.OpenURL(goodsInfo.Goods_Price.ToString());
                break;
        }
    }

    public void BuyGemByGoods(int goodsNum, PopupInformation info, UIButton button)
    {
        List<ShopGoods> goodsList = info.GemGoods;
        ShopGoods goodsInfo = goodsList[goodsNum];

        switch (goodsInfo.selectNum)
        {
            case 0:
#if UNITY_EDITOR
                Debug.Log("Not Implement Yet");
#elif UNITY_ANDROID
                ToastMessage.instance.ShowMessage("Not Implement Yet");
#endif
                break;
            case 1:

                Application.OpenURL(goodsInfo.Goods_Price.ToString());
                
                break;
        }
    }

    public void SpecialTabDiscount(PopupInformation Info)
    {
        DiscountCheck();

        if (!Data.pData.DiscountTime[0])
        {
            Info.Shop_Special.Special_Hidden.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {
                DiscountPopup(Info.Shop_Special.Special_Hidden, Info.Shop_Special.Special_det_01);
            }));

            Info.Shop_Special.Special_1Day_Oneself.gameObject.SetActive(false);
            Info.Shop_Special.Special_Hidden.gameObject.SetActive(true);
        }
        else
        {
            Info.Shop_Special.Special_1Day_Oneself.gameObject.SetActive(true);
            Info.Shop_Special.Special_Hidden.gameObject.SetActive(false);
        }

        if (!Data.pData.DiscountTime[1])
        {
            Info.Shop_Special.Special_Hidden_1.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {
                DiscountPopup(Info.Shop_Special.Special_Hidden_1, Info.Shop_Special.Special_det_2);
            }));

            Info.Shop_Special.Special_1Day_Oneself_1.gameObject.SetActive(false);
            Info.Shop_Special.Special_Hidden_1.gameObject.SetActive(true);
        }
        else
        {
            Info.Shop_Special.Special_1Day_Oneself_1.gameObject.SetActive(true);
            Info.Shop_Special.Special_Hidden_1.gameObject.SetActive(false);
        }

        if (!Data.pData.DiscountTime[2])
        {
            Info.Shop_Special.Special_Hidden_2.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {
                DiscountPopup(Info.Shop_Special.Special_Hidden_2, Info.Shop_Special.Special_det_3);
            }));

            Info.Shop_Special.Special_1Day_Oneself_2.gameObject.SetActive(false);
            Info.Shop_Special.Special_Hidden_2.gameObject.SetActive(true);
        }
        else
        {
            Info.Shop_Special.Special_1Day_Oneself_2.gameObject.SetActive(true);
            Info.Shop_Special.Special_Hidden_2.gameObject.SetActive(false);
        }
        switch (Global.Language)
        {
            case (int)Global.LanguageType.English:

            Info.Shop_Special.Special_det_04_txPrice.enabled = false;
            Info.Shop_Special.Special_det_04_game_worth_txPrice.enabled = false;
            Info.Shop_Special.Special_det_04_game_worth_txFreePrice.transform.localPosition = new Vector3(31, 0, 0);
            Info.Shop_Special.Special_det_04_game_worth_txFreePrice.text = "$0.99";
            break;

            case (int)Global.LanguageType.Korean:

                Info.Shop_Special.Special_det_04_txPrice.enabled = true;
                Info.Shop_Special.Special_det_04_game_worth_txPrice.enabled = true;
                Info.Shop_Special.Special_det_04_game_worth_txFreePrice.transform.localPosition = new Vector3(11, 0, 0);
                Info.Shop_Special.Special_det_04_game_worth_txFreePrice.text = "1,227";
                break;
        }

        Info.Shop_Special.Special_det_04_btnBuyCost.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            switch (Global.Language)
            {
                case (int)Global.LanguageType.English:
                    Application.OpenURL(Global.Engilsh_Donation_URL);
                    break;
                case (int)Global.LanguageType.Korean:
                    Application.OpenURL(Global.Korean_Donation_URL);
                    break;
            }
            
        }));

        Info.Shop_Special.Special_det_04_txPrice.mainTexture = Info.List_PurchaseImage[3];

        Info.Shop_Special.Special_det_05_txPrice.mainTexture = Info.List_PurchaseImage[4];
        Info.Shop_Special.Special_det_06_txPrice.mainTexture = Info.List_PurchaseImage[5];
        Info.Shop_Special.Special_det_07_txPrice.mainTexture = Info.List_PurchaseImage[6];

        Info.Shop_Special.Special_det_05_cnt.text = Info.Shop_Special.Special_det_05_btnBuy.tag;
        Info.Shop_Special.Special_det_05_btnBuy.tag = "None";
        Info.Shop_Special.Special_det_06_cnt.text = Info.Shop_Special.Special_det_06_btnBuy.tag;
        Info.Shop_Special.Special_det_06_btnBuy.tag = "None";
        Info.Shop_Special.Special_det_07_cnt.text = Info.Shop_Special.Special_det_07_btnBuy.tag;
        Info.Shop_Special.Special_det_07_btnBuy.tag = "None";

        if (Global.ProductID[3] != null)
        {
            Info.Shop_Special.Special_det_04_btnBuy.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {
                if (!Global.TimeOut)
                    GlobalProduct.PP.BuyConsumable(Global.ProductID[3], gameObject);
                else
                {
#if UNITY_EDITOR
                    Debug.Log("최근 구매 정보가 업데이트 되지 않았습니다. 잠시 후 시도해주세요. (최대 1분 소요)");
#elif UNITY_ANDROID
                    ToastMessage.instance.ShowMessage("최근 구매 정보가 업데이트 되지 않았습니다. 잠시 후 시도해주세요. (최대 1분 소요)");
#endif
                }
            }));
        }

        if (Global.ProductID[4] != null)
            Info.Shop_Special.Special_det_05_btnBuy.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {
                if (!Global.TimeOut)
                    GlobalProduct.PP.BuyConsumable(Global.ProductID[4], gameObject);
                else
                {
#if UNITY_EDITOR
                    Debug.Log("최근 구매 정보가 업데이트 되지 않았습니다. 잠시 후 시도해주세요. (최대 1분 소요)");
#elif UNITY_ANDROID
                    ToastMessage.instance.ShowMessage("최근 구매 정보가 업데이트 되지 않았습니다. 잠시 후 시도해주세요. (최대 1분 소요)");
#endif
                }
            }));
        if (Global.ProductID[5] != null)
            Info.Shop_Special.Special_det_06_btnBuy.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {
                if (!Global.TimeOut)
                    GlobalProduct.PP.BuyConsumable(Global.ProductID[5], gameObject);
#if UNITY_EDITOR
                else
                {
                    Debug.Log("최근 구매 정보가 업데이트 되지 않았습니다. 잠시 후 시도해주세요. (최대 1분 소요)");
                }
#elif UNITY_ANDROID
                else
                {
                    ToastMessage.instance.ShowMessage("최근 구매 정보가 업데이트 되지 않았습니다. 잠시 후 시도해주세요. (최대 1분 소요)");
                }
#endif
            }));
        if (Global.ProductID[6] != null)
            Info.Shop_Special.Special_det_07_btnBuy.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {
                if (!Global.TimeOut)
                    GlobalProduct.PP.BuyConsumable(Global.ProductID[6], gameObject);
                else
                {
#if UNITY_EDITOR
                    Debug.Log("최근 구매 정보가 업데이트 되지 않았습니다. 잠시 후 시도해주세요. (최대 1분 소요)");
#elif UNITY_ANDROID
                    ToastMessage.instance.ShowMessage("최근 구매 정보가 업데이트 되지 않았습니다. 잠시 후 시도해주세요. (최대 1분 소요)");
#endif
                }
            }));
    }

    public void DonationTabReset(PopupInformation info)
    {
        info.Shop_Donation.bDonationWindow.SetActive(false);
        info.Shop_Donation.bDonationActionWindow.SetActive(false);
        info.Shop_Donation.Donation_brand_info.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void LikeReward(PopupInformation Info)
    {
        if (!Global.userInfo.facebook)
        {
            StartCoroutine(likeReward(Info));
        }
        else
        {
#if UNITY_EDITOR
            Debug.Log("보상을 받으셔서 재 획득이 불가능합니다.");
#elif UNITY_ANDROID
            ToastMessage.instance.ShowMessage("보상을 받으셔서 재 획득이 불가능합니다.");
#endif
        }
    }

    public void ShareReward(PopupInformation Info)
    {
        if (Data.pData.Flag[4] == 0 || Global.userInfo.dateTime != System.DateTime.Now.Day)
        {
            StartCoroutine(shareReward(Info));
            Info.ShareShow.SetActive(false);
        }
        else
        {
#if UNITY_EDITOR
            Debug.Log("하루에 한번만 보상을 드립니다.");
#elif UNITY_ANDROID
            ToastMessage.instance.ShowMessage("하루에 한번만 보상을 드립니다.");
#endif
            Info.ShareShow.SetActive(false);
        }
    }

    public void ShareEffect(PopupInformation info)
    {
        switch (GameObject.Find("GameEngine").GetComponent<GameEngine>().profile_effect_number)
        {
            case 0:
                Destroy(GameObject.Find("EffectBox_forTest(Clone)"));
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }

    public void CreditClearPopups()
    {
        TweenVolume.Begin(MainSound.BGM.gameObject, 0.5f, 0);
        if (SceneManager.GetActiveScene().name != "PreLoad") TweenAlpha.Begin(fade.gameObject, 0.5f, 1);

        StartCoroutine(loadScene());
    }

    public void CreditScroll(PopupInformation info)
    {
        StartCoroutine(credit());
    }

    public void Language(PopupInformation Info)
    {
        Info.Setting_btn_Record.gameObject.SetActive(true);
        Info.Setting_btn_Push.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Push.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            Push(Info.Setting_btn_Push.GetComponent<UISprite>(), Info.Setting_btn_Push.GetComponent<UIButton>(), Info);
        }));
        Info.Setting_btn_Language.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Language.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            LanguagePopup(Info);
        }));
        Info.Setting_btn_Language_Exit.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Language_Exit.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            LanguageClose(Info);
        }));
        Info.Setting_btn_Country.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Country.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ChangeCountry(Info);
        }));

        Info.Setting_btn_Country_Exit.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Country_Exit.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            CountryClose(Info);
        }));

        Info.Setting_btn_Name.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Name.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ChangeUserName(Info.UserName);
        }));

        Info.Setting_btn_Name_Exit.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Name_Exit.GetComponent<UIButton>().onClick.Add(new EventDelegate(()=>
        {
            SetUserName(Info);
        }));
        Info.Setting_btn_Back.GetComponent<UIButton>().onClick.Clear();
        Info.Setting_btn_Back.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            SettingBackButton(Info);
        }));


    }

    #region Confirm
    public void Confirm(int confirmstate, PopupInformation info)
    {
        switch (confirmstate)
        {
            case 0:

                Confirm_Reset(info);
                break;
            case 1:
                Confirm_Exit(info);
                break;
            case 2:
                Confirm_Going(info);
                break;
            case 3:
                Confirm_Retry(info);
                break;

        }
    }

    public void Confirm_Attendance(PopupInformation info)
    {

        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Clear();
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();

        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            info.Confirm_btn_Cancel.SetActive(false);
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {

                ExitButton(info.btn_No.transform);
                GameObject.Find("GameEngine").GetComponent<GameEngine>().Back(info.PopupBack_Attendance);

            }));
        }));
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {

            ExitButton(info.btn_No.transform);
            GameObject.Find("GameEngine").GetComponent<GameEngine>().Back(info.PopupBack_Attendance);
        }));
    }

    public void Confirm_Reset(PopupInformation info)
    {
        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Clear();
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();

        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            info.Confirm_btn_Cancel.SetActive(false);
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {

                ExitButton(info.btn_No.transform);
                GameObject.Find("GameEngine").GetComponent<GameEngine>().Back(info.PopupBack_Reset);

            }));
        }));
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {

            ExitButton(info.btn_No.transform);
            GameObject.Find("GameEngine").GetComponent<GameEngine>().Back(info.PopupBack_Reset);
        }));
    }

    public void Confirm_Exit(PopupInformation info)
    {
        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Clear();
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();

        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            info.Confirm_btn_Cancel.SetActive(false);
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {

                Done = false;
                ExitButton(info.btn_No.transform);
            }));
        }));
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {

            Done = false;
            ExitButton(info.btn_No.transform);
        }));
    }

    public void Confirm_Going(PopupInformation info)
    {
        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Clear();
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();

        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            info.Confirm_btn_Cancel.SetActive(false);
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {

                ExitButton(info.btn_No.transform);
                GameObject.Find("GameEngine").GetComponent<GameEngine>().Back(Popup);

            }));
        }));
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {

            ExitButton(info.btn_No.transform);
            GameObject.Find("GameEngine").GetComponent<GameEngine>().Back(Popup);
        }));
    }

    public void Confirm_Retry(PopupInformation info)
    {
        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Clear();
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();

        info.Confirm_btn_Cancel.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            info.Confirm_btn_Cancel.SetActive(false);
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Clear();
            info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {

                ExitButton(info.btn_No.transform);
                GameObject.Find("GameEngine").GetComponent<GameEngine>().Reset_Button();
            }));
        }));
        info.Confirm_btn_Ok.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            ExitButton(info.btn_No.transform);
            GameObject.Find("GameEngine").GetComponent<GameEngine>().Reset_Button();
        }));
    }
    #endregion
    #region Restore
    public void EmailOpen()
    {
        if (!Global.GoogleLogin && RestoreInfo.Restore_btn_EmailSMS_Send.tag == "1")
        {
#if UNITY_EDITOR
            Debug.Log("구글 로그인 바랍니다.");
#elif UNITY_ANDROID
            ToastMessage.instance.ShowMessage("구글 로그인 바랍니다.");
#endif
        }
        else
        {
            RestoreInfo.Restore_btn_EmailSMS_Send.tag = "1";
            RestoreInfo.Restore_Ctrl_Email.SetActive(true);
            RestoreInfo.Restore_Ctrl_SMS.SetActive(false);
            RestoreInfo.Restore_Tr_Email.text = Global.GetString("Restore_Email");
            RestoreInfo.Restore_Tr_SMS.text = Global.GetString("Restore_SMS");
            RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().inputType = UIInput.InputType.Standard;
            RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().value = "";
            RestoreInfo.Resotre_Email_2.GetComponent<UIInput>().value = Data.pData.Nickname;

            if (Global.GoogleLogin)
            {
                RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().value = Global.GoogleID;
                RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().readOnly = true;
            }
            else
            {
                RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().readOnly = false;
            }
        }
    }

    public void SMSOpen()
    {
        if (!Global.GoogleLogin && RestoreInfo.Restore_btn_EmailSMS_Send.tag == "0")
        {
#if UNITY_EDITOR
            Debug.Log("구글 로그인 바랍니다.");
#elif UNITY_ANDROID
            ToastMessage.instance.ShowMessage("구글 로그인 바랍니다.");
#endif
        }
        else
        {
            RestoreInfo.Restore_btn_EmailSMS_Send.tag = "0";
            RestoreInfo.Restore_Ctrl_Email.SetActive(false);
            RestoreInfo.Restore_Ctrl_SMS.SetActive(true);
            RestoreInfo.Restore_Tr_Email.text = Global.GetString("Restore_Email");
            RestoreInfo.Restore_Tr_SMS.text = Global.GetString("Restore_SMS");
            RestoreInfo.Resotre_SMS_1.GetComponent<UIInput>().value = "";
            RestoreInfo.Resotre_SMS_2.GetComponent<UIInput>().value = Data.pData.Nickname;
        }
    }

    public void RestoreEmailCopy()
    {
        GUIUtility.systemCopyBuffer = RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().value;

        RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().isSelected = true;
        RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().selectionStart = 0;
        RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().selectionEnd = RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().value.Length;
        RestoreInfo.Resotre_Email_1.GetComponent<UIInput>().isSelected = false;
#if UNITY_EDITOR
        Debug.Log("E-mail 주소 복사 되었습니다.");
#elif UNITY_ANDROID
        ToastMessage.instance.ShowMessage("E-mail 주소 복사 되었습니다.");
#endif
    }

    public void RestoreNameCopy()
    {
        GUIUtility.systemCopyBuffer = RestoreInfo.Resotre_Email_2.GetComponent<UIInput>().value;

        RestoreInfo.Resotre_Email_2.GetComponent<UIInput>().isSelected = true;
        RestoreInfo.Resotre_Email_2.GetComponent<UIInput>().selectionStart = 0;
        RestoreInfo.Resotre_Email_2.GetComponent<UIInput>().selectionEnd = RestoreInfo.Resotre_Email_2.GetComponent<UIInput>().value.Length;
        RestoreInfo.Resotre_Email_2.GetComponent<UIInput>().isSelected = false;
#if UNITY_EDITOR
        Debug.Log("닉네임 복사 완료!");
#elif UNITY_ANDROID
        ToastMessage.instance.ShowMessage("닉네임 복사 완료!");
#endif
    }

    public void EmailPasteButton()
    {
        string LoadPath = Application.persistentDataPath;

        DirectoryInfo dirInfo = new DirectoryInfo(LoadPath + "/save");
        dirInfo.Create();

        if (Data.GetBase64Encode(Data.pData.Nickname) != RestoreInfo.Restore_Ctrl_Email_Name.GetComponent<UIInput>().value)
        {
#if UNITY_EDITOR
            Debug.Log("닉네임이 일치하지 않습니다");
#elif UNITY_ANDROID
            ToastMessage.instance.ShowMessage("닉네임이 일치하지 않습니다");
#endif

            return;
        }

        dirInfo.GetFiles("*.sav", SearchOption.AllDirectories)
        .Where(file => file.Name.StartsWith(RestoreInfo.Restore_Ctrl_Email_Name.GetComponent<UIInput>().value, System.StringComparison.Ordinal)).ToList()
        .ForEach(dellfile =>
        {
            dellfile.Delete();
        });

        string searchFile = RestoreInfo.Restore_Ctrl_Email_Name.GetComponent<UIInput>().value;

        WWW www = new WWW(Global.SERVER_URL_SAVE + searchFile + ".sav");

        while (!www.isDone) { Global.GoogleLoad = true; }

        if (!string.IsNullOrEmpty(www.error))
        {
            Global.GoogleLoad = false;
            return;
        }

        StreamWriter writer = new StreamWriter(LoadPath + "/save/" + RestoreInfo.Restore_Ctrl_Email_Name.GetComponent<UIInput>().value + ".sav");
        writer.Write(www.text);
        writer.Close();

        Global.GoogleLoad = false;

        FileStream loadStream = new FileStream(LoadPath + "/save/" + RestoreInfo.Restore_Ctrl_Email_Name.GetComponent<UIInput>().value + ".sav", FileMode.Open);
        if (loadStream.Length <= 0)
        {
            loadStream.Close();

            GoogleManager.pMyGPGS.SetCloudSaveData("");
        }
        else
        {
            if (GoogleManager.pMyGPGS.IsBased == false)
                GoogleManager.pMyGPGS.Initialize();

            byte[] bRead = new byte[loadStream.Length];
            loadStream.Read(bRead, 0, bRead.Length);

            loadStream.Close();

            string strMain = System.Text.Encoding.UTF8.GetString(bRead);
            GoogleManager.pMyGPGS.SetCloudSaveData(strMain);
        }
        BI = new Blue_IO(Data.pData.Nickname);
        BI.Load();
    }

    public void SMSPasteButton()
    {
        string LoadPath = Application.persistentDataPath;

        DirectoryInfo dirInfo = new DirectoryInfo(LoadPath + "/save");
        dirInfo.Create();

        if (Data.GetBase64Encode(Data.pData.Nickname) != RestoreInfo.Restore_Ctrl_SMS_Name.GetComponent<UIInput>().value)
        {
#if UNITY_EDITOR
            Debug.Log("닉네임이 일치하지 않습니다");
#elif UNITY_ANDROID
            ToastMessage.instance.ShowMessage("닉네임이 일치하지 않습니다");
#endif
            return;
        }

        dirInfo.GetFiles("*.sav", SearchOption.AllDirectories)
.Where(file => file.Name.StartsWith(RestoreInfo.Restore_Ctrl_SMS_Name.GetComponent<UIInput>().value, System.StringComparison.Ordinal)).ToList()
.ForEach(dellfile =>
{
    dellfile.Delete();
});

        string searchFile = RestoreInfo.Restore_Ctrl_SMS_Name.GetComponent<UIInput>().value;

        WWW www = new WWW(Global.SERVER_URL_SAVE + searchFile + ".sav");

        while (!www.isDone) { Global.GoogleLoad = true; }

        if (!string.IsNullOrEmpty(www.error))
        {
            Global.GoogleLoad = false;
            return;
        }

        StreamWriter writer = new StreamWriter(LoadPath + "/save/" + RestoreInfo.Restore_Ctrl_SMS_Name.GetComponent<UIInput>().value + ".sav");
        writer.Write(www.text);
        writer.Close();

        Global.GoogleLoad = false;

        FileStream loadStream = new FileStream(LoadPath + "/save/" + RestoreInfo.Restore_Ctrl_SMS_Name.GetComponent<UIInput>().value + ".sav", FileMode.Open);
        if (loadStream.Length <= 0)
        {
            loadStream.Close();

            GoogleManager.pMyGPGS.SetCloudSaveData("");
        }
        else
        {
            if (GoogleManager.pMyGPGS.IsBased == false)
                GoogleManager.pMyGPGS.Initialize();

            byte[] bRead = new byte[loadStream.Length];
            loadStream.Read(bRead, 0, bRead.Length);

            loadStream.Close();

            string strMain = System.Text.Encoding.UTF8.GetString(bRead);
            GoogleManager.pMyGPGS.SetCloudSaveData(strMain);
        }
        BI = new Blue_IO(Data.pData.Nickname);
        BI.Load();
    }

    IEnumerator FifteenSec()
    {
        RestoreInfo.btn_Restore.GetComponent<UIButton>().enabled = false;
        RestoreInfo.btn_Restore.GetComponent<BoxCollider>().enabled = false;
        RestoreInfo.btx_Restore.mainTexture = Resources.Load("Image/WindowImage/img_start_btn_l03", typeof(Texture)) as Texture;

        yield return new WaitForSeconds(15);

        if (RestoreInfo.Restore_btn_EmailSMS_Send.tag == "1" && Global.GoogleLogin)
        {
            RestoreInfo.btn_Restore.GetComponent<UIButton>().enabled = true;
            RestoreInfo.btn_Restore.GetComponent<BoxCollider>().enabled = true;
            RestoreInfo.btx_Restore.mainTexture = Resources.Load("Image/WindowImage/img_start_btn_c", typeof(Texture)) as Texture;
        }
        else if (RestoreInfo.Restore_btn_EmailSMS_Send.tag == "0")
        {
            RestoreInfo.btn_Restore.GetComponent<UIButton>().enabled = true;
            RestoreInfo.btn_Restore.GetComponent<BoxCollider>().enabled = true;
            RestoreInfo.btx_Restore.mainTexture = Resources.Load("Image/WindowImage/img_start_btn_c", typeof(Texture)) as Texture;
        }
    }

    #endregion

    IEnumerator NowCheck(PopupInformation Info)
    {
        Info.NowChecking.SetActive(true);
        yield return new WaitForSeconds(1);
        Info.NowChecking.SetActive(false);
    }

    IEnumerator HideAfter(float time, GameObject parent)
    {
        yield return new WaitForSeconds(time);
        parent.SetActive(false);
    }

    IEnumerator BlockTouch()
    {
        PreventTouch.SetActive(true);
        yield return new WaitForSeconds(1f);
        PreventTouch.SetActive(false);
    }

    IEnumerator Restart()
    {
        if (SceneManager.GetActiveScene().name == "PreLoad")
        {
            if (Global.loadedObjects.Count > 0)
                Destroy(Global.loadedObjects[Global.loadedObjects.Count - 1]);
            Global.loadedObjects.Clear();
        }
        else
        {
            TweenAlpha.Begin(fade.gameObject, 0.5f, 1f);
            yield return new WaitForSeconds(0.5f);

            bRestartPopup = true;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            Global.loadedObjects.Clear();
        }
    }

    public void LanguageChange(int num)
    {
        StartCoroutine(languagechange(num));
    }

    IEnumerator languagechange(int languageNum)
    {
        Global.Language = languageNum + 1;
        Data.LanguageChanged();
        Global.LoadStrings();
        TweenAlpha.Begin(fade.gameObject, 0.5f, 1f);
        yield return new WaitForSeconds(0.5f);

        bRestartPopup = true;
        Global.loadedObjects.Clear();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }

    IEnumerator ViewStoryRoutine(int num)
    {
        TweenVolume.Begin(MainSound.BGM.gameObject, 0.5f, 0f);
        TweenAlpha.Begin(fade.gameObject, 0.5f, 1f);
        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        if (Global.loadedObjects.Count > 0 && Global.loadedObjects[Global.loadedObjects.Count - 1].name == "StoryChapters")
            Global.bViewStoryPopup = true;

        yield return new WaitForSeconds(0.5f);

        if (num == 0)
        {
            Global.bViewPrologue = true;
            SceneManager.LoadScene("Prologue");
        }
        else if (num >= 1 && num <= 5)
        {
            Global.bViewStory = true;
            Global.nViewStoryChapter = num - 1;
            SceneManager.LoadScene("StoryScene");
        }
    }

    IEnumerator loadScene()
    {
        yield return new WaitForSeconds(0.5f);

        Global.loadedObjects.Clear();
        SceneManager.LoadScene("Credit");
    }

    IEnumerator credit()
    {
        if (!Done)
        {
            yield return new WaitForSeconds(0.7f);

            if (!Done)
            {
                StartCoroutine(credit());

                CreditPositionY += 0.7f;
                creditParent.transform.localPosition = new Vector3(0, CreditPositionY, 130);

                if (CreditPositionY > 12550f)
                {
                    Done = true;

                    yield return new WaitForSeconds(2f);
                    
                    GameObject.Find("GameEngine").GetComponent<GameEngine>().Go("Main");
                }


            }
        }
    }

    IEnumerator likeReward(PopupInformation Info)
    {
        yield return new WaitForSeconds(1);

        Data.pData.AddCash(30);
        Data.pData.LikePage();
        Assets.Scripts.Player_IO.Save();

        bGem = true;
        GetPopup(30, 0, 0, false, true);

        Info.LikeFacebook.SetActive(false);

    }


    IEnumerator shareReward(PopupInformation Info)
    {
        yield return new WaitForSeconds(2);

        Data.pData.AddCash(30);
        Data.pData.ShareGame();
        Assets.Scripts.Player_IO.Save();

        bGem = true;
        GetPopup(30, 0, 0, false, true);

        GameObject.Find("SettingPopup(Clone)").GetComponent<PopupInformation>().ShareReward.SetActive(false);
    }

    IEnumerator Shop()
    {
        Shop_TopMenu.Shop_lb_PlayRemainTime.text = global::Settings.pSettings.Shop_RemainTimeZero;
        if (GlobalEditor.pEditor.bGEStop != true) Destroy(GameObject.Find("GameEngine"));

        if (SceneManager.GetActiveScene().name != "PreLoad") TweenAlpha.Begin(fade.gameObject, 0.5f, 1f);
        yield return new WaitForSeconds(0.5f);

        Destroy(GameObject.Find("WindowPopup"));

        SceneManager.LoadScene("ShopUI");
    }

    IEnumerator CheckAccount(GoogleSignInAccount account, PopupInformation Info)
    {
        var task = account.RequestServerSideAccessAsync("YOUR_WEB_CLIENT_ID.apps.googleusercontent.com", false);

        yield return new WaitWhile
        (
            () => !task.IsCompleted
        );

        if (account != null)
        {
            GetPopupManager.Info = Info;

            GlobalLinkLion.pLion.sLoginType = "GOOGLE";
            GlobalLinkLion.pLion.sCode = account.UserId;

            string email = account.Email;

            string sURL = Global.GetServerURL() + "log_inout.php?key=" + global::Settings.pSSettings.Game_Api_Secret_Key + "&type=" + GlobalLinkLion.pLion.sLoginType + "&token=" + GlobalLinkLion.pLion.sCode + string.Format("&packagename={0}&lang={1}", "com.renrevia.lionsstar", Global.GameLanguageString[Global.Language]);

            if (Global.bPlatformGooglePlay) yield return StartCoroutine(GetPopupManager.Register(sURL));

            Global.UserName = account.GivenName;
            Global.GoogleID = account.Email;
            Global.ImageURL = account.ImageUrl.ToString();

            GoogleManager.pMyGPGS.SetCloudSaveData(Global.LionUUID);

            Info.GoogleAccount.text = email;
        }

    }

    IEnumerator Change(UIButton button, PopupInformation info)
    {
        Debug.Log("Wait for Google Login");
        bFailed = false;
        bLoggedIn = false;
        while (!bFailed && !bLoggedIn)
        {
            yield return null;
        }
        Debug.Log("Wait Finished");

        if (bLoggedIn)
            ChangeAccount(button, info);

        yield return true;
    }

    IEnumerator DiscountCheck(int discountnum, UIButton button, UILabel label)
    {
        yield return new WaitForSeconds(5f);

        DiscountCheck();

        if (Data.pData.DiscountTime[discountnum])
        {
            System.TimeSpan gap = new System.TimeSpan(Data.pData.Discount[discountnum] - System.DateTime.Now.Ticks);
            label.text = gap.Hours.ToString("D2") + ":" + gap.Minutes.ToString("D2") + ":" + gap.Seconds.ToString("D2") + global::Settings.pSettings.Shop_SpecialMenu_Remain_Time;
        }
    }
    #region BillingCheck
    public IEnumerator BilingCheck(int num)
    {
        Global.pGemImage1.mainTexture = Resources.Load("Image/ShopProductImage/img_gem_pack_01", typeof(Texture)) as Texture;
        Global.pGemImage2.mainTexture = Resources.Load("Image/ShopProductImage/img_gem_pack_10", typeof(Texture)) as Texture;
        Global.pGemImage3.mainTexture = Resources.Load("Image/ShopProductImage/img_gem_pack_90", typeof(Texture)) as Texture;
        Global.pGemImage4.mainTexture = Resources.Load("Image/ShopProductImage/img_gem_pack_excetional", typeof(Texture)) as Texture;

        yield return new WaitForSeconds(10);
        if (Global.ProductID[0] != null)
        {
            Global.pTxPrice1.text = YSH.instance.GetProductPriceFromStore(Global.ProductID[0]);
            Global.pTxPrice2.text = YSH.instance.GetProductPriceFromStore(Global.ProductID[1]);
            Global.pTxPrice3.text = YSH.instance.GetProductPriceFromStore(Global.ProductID[2]);
            Global.pTxPrice4.text = YSH.instance.GetProductPriceFromStore(Global.ProductID[3]);
        }
        else
        {
            Global.pTxPrice1.text = "$0.99";
            Global.pTxPrice2.text = "$9.99";
            Global.pTxPrice3.text = "$49.99";
            Global.pTxPrice4.text = "$0.99";
        }
    }
    #endregion
}

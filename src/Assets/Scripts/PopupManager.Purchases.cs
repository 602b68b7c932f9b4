/*
 * Handles in-game purchases, reward-ad payouts and several related popups for the shared popup
 * manager. Stamina is bought with the in-game gem balance behind a two-step confirmation kept in
 * Global.bQuestion. Gem and special items go through Global.pUnityIAP, which is handed the success
 * and failure handlers below as callbacks. Each reward path changes Data.pData, saves through
 * Player_IO, sets a b* flag for the item kind and shows a reward popup through GetPopup. New
 * popups are created under UI_Camera and appended to GameEngine.loadedObjects in the game scene or
 * Global.loadedObjects elsewhere, and the closing code here treats the last entry of that list as
 * the topmost popup.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public partial class PopupManager : MonoBehaviour 
{
    //==================================================================================================================
    // Stamina
    //==================================================================================================================
    public void BuyStamina(int goodsNum, PopupInformation info, UIButton button)
    {
        // Buying is only offered while neither timed nor permanent infinite stamina is active;
        // otherwise the player is shown the stamina status popup instead.
        if (!Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
        {
            // The sale and normal branches are the same flow and differ only in which price is
            // charged and which analytics event name is logged.
            if (Data.staminaShop[goodsNum].bSale)
            {
                // The gem balance must cover the sale price before anything else happens; a short
                // balance shows the insufficient-gems popup and leaves the confirmation flag
                // untouched.
                if (Data.pData.GetCash() >= Data.staminaShop[goodsNum].salePrice)
                {
                    // Two-step flow: the first call with the flag clear only asks for
                    // confirmation, and a later call while the flag is set performs the purchase.
                    if (Global.bQuestion == true)
                    {
                        // Disabling the pressed button first keeps a repeated click from charging
                        // the player twice while the purchase runs.
                        button.enabled = false;

                        // Gems are spent before stamina is added, and both changes are saved
                        // together right after.
                        Data.pData.UseCash(Data.staminaShop[goodsNum].salePrice);
                        Data.pData.AddStamina((short)Data.staminaShop[goodsNum].EA_1);
                        Assets.Scripts.Player_IO.Save();

                        // Clearing the flag makes the next purchase ask for confirmation again.
                        Global.bQuestion = false;

                        bStamina = true;
                        // The open popup list depends on the scene; its last entry is the
                        // confirmation popup, whose close button is passed to ExitButton to
                        // dismiss it.
                        if (SceneManager.GetActiveScene().name == "GameScene")
                            ExitButton(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                        else
                            ExitButton(Global.loadedObjects[Global.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);

                        // When no stamina popup is open, GameObject.Find returns null and the
                        // property access throws; the empty catch absorbs that so the purchase
                        // still completes.
                        try
                        {
                            if(GameObject.Find("StaminaPopup(Clone)").activeInHierarchy == true)
                                GameObject.Find("StaminaPopup(Clone)").GetComponent<StaminaTimer>().StaminaFill();
                        }
                        catch { }
                        

                        // GetPopup takes gem, solution and stamina amounts in that order, so only
                        // the stamina slot is filled here.
                        GetPopup(0, 0, Data.staminaShop[goodsNum].EA_1, true);
                        Global.FirebaseLog("Buy", "SaleStamina_" + goodsNum, null);
                    }
                    else
                    {
                        // Opens the confirmation popup with the sale price and sets the flag so
                        // the confirmed call takes the purchase branch above.
                        BuyQuestionPopup(2, goodsNum, Data.staminaShop[goodsNum].salePrice, info);
                        Global.bQuestion = true;
                    }
                }
                else
                    GemInfficientPopup();
            }
            else
            {
                // Same check as the sale branch, against the regular price.
                if (Data.pData.GetCash() >= Data.staminaShop[goodsNum].normalPrice)
                {
                    // Second step of the confirmation flow for the regular price.
                    if (Global.bQuestion == true)
                    {
                        // Guards against a double charge from repeated clicks during the purchase.
                        button.enabled = false;

                        Data.pData.UseCash(Data.staminaShop[goodsNum].normalPrice);
                        Data.pData.AddStamina((short)Data.staminaShop[goodsNum].EA_1);
                        Assets.Scripts.Player_IO.Save();

                        Global.bQuestion = false;

                        bStamina = true;
                        // Closes the topmost popup in whichever list the current scene uses.
                        if (SceneManager.GetActiveScene().name == "GameScene")
                            ExitButton(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);
                        else
                            ExitButton(Global.loadedObjects[Global.loadedObjects.Count - 1].transform.FindChild("btn_Close").transform);

                        // Refreshes an open stamina popup; the empty catch covers the case where
                        // none exists.
                        try
                        {
                            if (GameObject.Find("StaminaPopup(Clone)").activeInHierarchy == true)
                                GameObject.Find("StaminaPopup(Clone)").GetComponent<StaminaTimer>().StaminaFill();
                        }
                        catch { }


                        // Shows the stamina-only reward popup for the purchased amount.
                        GetPopup(0, 0, Data.staminaShop[goodsNum].EA_1, true);
                        Global.FirebaseLog("Buy", "Stamina_" + goodsNum, null);
                    }
                    else
                    {
                        // First step: ask for confirmation at the regular price and arm the flag.
                        BuyQuestionPopup(2, goodsNum, Data.staminaShop[goodsNum].normalPrice, info);
                        Global.bQuestion = true;
                    }
                }
                else
                    GemInfficientPopup();
            }

            // The shop labels are refreshed on every call, so they also reflect the unchanged
            // balance after a cancelled or unaffordable attempt.
            info.GemEA.text = Data.pData.GetCash().ToString();
            info.StaminaEA.text = Data.pData.GetStamina().ToString();
        }
        else if (Data.pData.IsInfStamina() || Data.pData.IsPermInfStamina())
        {
            // The else-if tests the exact opposite of the first condition, so this branch runs
            // whenever infinite stamina is active.
            StaminaStatus();
        }
    }

    //==================================================================================================================
    // Gem
    //==================================================================================================================
    public void BuyGem(int goodsNum, PopupInformation info, UIButton button)
    {
        // The store purchase is asynchronous; the gems are granted only when BillingSuccess is
        // called back, and the info and button arguments are not used here.
        Global.pUnityIAP.Buy_Item(goodsNum, BillingSuccess, BillingFailed);
    }

    /// <summary>
    /// Called back by the store on success with an index into Data.gemShop; EA_1 of that entry is
    /// the number of gems granted.
    /// </summary>
    public void BillingSuccess(int temp)
    {
        Data.pData.AddCash(Data.gemShop[temp].EA_1);
        // Saved locally first, then pushed to the server at the end once the popup is shown.
        Assets.Scripts.Player_IO.Save();

        bGem = true;

        // Gem amount goes in the first GetPopup slot; solution and stamina stay zero.
        GetPopup(Data.gemShop[temp].EA_1, 0, 0, true);
        Global.pNetwork.SET_USER_DATA();
        
    }

    /// <summary>
    /// Store failure callback for gem purchases; only shows the payment-failed notice.
    /// </summary>
    public void BillingFailed()
    {
        PaymentFailedPopup();
    }

    /// <summary>
    /// Builds the generic notice popup with the payment-failed title and text and a single confirm
    /// button that closes it.
    /// </summary>
    public void PaymentFailedPopup()
    {
        // Loaded from Resources by path, so the prefab must stay at that location.
        GameObject TemplatePopup = (GameObject)Instantiate(Resources.Load("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = TemplatePopup.GetComponent<PopupInformation>();
        //Add Parent
        TemplatePopup.transform.SetParent(UI_Camera);
        // Local position and scale are reset after parenting so the popup sits centred at unit
        // size under the UI camera.
        TemplatePopup.transform.localPosition = new Vector3(0f, 0f, 0f);
        TemplatePopup.transform.localScale = new Vector3(1f, 1f, 1f);
        // Uses a fixed sorting order on its panel so the notice draws above lower-ordered panels.
        TemplatePopup.GetComponent<UIPanel>().sortingOrder = 13;

        // Registering the popup in the scene's list lets ExitButton and other code find it as the
        // last entry.
        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(TemplatePopup);
        else
            Global.loadedObjects.Add(TemplatePopup);

        //Apply Font
        TemplatePopup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        // Global.Language starts at 1, so language 1 uses Fonts[0].
        TemplatePopup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        //Set Text
        TemplatePopup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        // Text comes from the shared string table, row 0.
        TemplatePopup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][21];

        //Add Button Event
        EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
        {
            // The button closes the popup it belongs to.
            ExitButton(Info.btn_Yes.transform);
        });

    }

    //==================================================================================================================
    // Special Items
    //==================================================================================================================
    public void BuySpecial(int goodsNum, PopupInformation info, SpecialItems GoodsInfo)
    {

        // Special items also go through the store asynchronously; info and GoodsInfo are passed
        // along so the success callback receives them back.
        Global.pUnityIAP.Buy_Item_Special(goodsNum, info, GoodsInfo, BillingSpecialSuccess, BillingSpecialFailed);
    }

    /// <summary>
    /// Starts the special-store purchase of the sale package used to remove ads.
    /// </summary>
    public void RemoveAD()
    {
        Global.FirebaseLog("RemoveBannerAD", "Clicked", string.Empty);
        // Scans the special shop for the sale package id and keeps its index in nRemoveAD for the
        // purchase call below.
        for (int i = 0; i < Data.specialShop.Count; i++)
        {
            if(Data.specialShop[i].pid == "stellarfox_item_perfect_package_sale")
            {
                nRemoveAD = i;
                break;
            }
        }
        
        // No popup info or goods info exist on this path, so nulls are passed and come back unused
        // in the callbacks.
        Global.pUnityIAP.Buy_Item_Special(nRemoveAD, null, null, BillingSpecialSuccess, BillingSpecialFailed);
    }

    /// <summary>
    /// Success callback for special items: grants every reward the shop entry is flagged for,
    /// records the purchase, then shows either the reward popup or the donation thank-you.
    /// </summary>
    public void BillingSpecialSuccess(int goodsNum, PopupInformation info, SpecialItems GoodsInfo)
    {
        // Removes the loading panel shown during the store purchase, if one exists.
        if (LoadingPanel != null)
            Destroy(LoadingPanel);

        // Total play time in seconds becomes a TimeSpan for the analytics log; 3725 seconds prints
        // as 01:02:05.
        TimeSpan Time = TimeSpan.FromSeconds(Data.pData.playData["TotalPlayed"]);

        // Finds the first unavailable level of the cleared-chapter value; if all 18 are available
        // the level stays 18.
        int i_Chapter = Data.pData.GetClearedChapters(0);
        int i_LevelTemp = 18;
        for (int i_Level = 0; i_Level < 18; i_Level++)
        {
            if (!Data.pData.GetLevelAvailability(i_Chapter, i_Level, 0))
            {
                i_LevelTemp = i_Level;
                break;
            }
        }
        // Clamped only after the level scan, so the scan uses the raw chapter value while the
        // logged chapter is capped at 4.
        if (i_Chapter >= 4)
            i_Chapter = 4;

        // The four reward flags are checked independently, so one package can grant gems,
        // solutions, stamina and ad removal together.
        if (true == Data.specialShop[goodsNum].bSpecialGem)
        {
            Data.pData.AddCash(Data.specialShop[goodsNum].EA_1);
            bGem = true;
        }
        if (true == Data.specialShop[goodsNum].bSpecialSolution)
        {
            // EA_2 is the solution count, added to item slot 0.
            Data.pData.AddItem(0, Data.specialShop[goodsNum].EA_2);
            bSolution = true;
        }
        if (true == Data.specialShop[goodsNum].bSpecialStamina)
        {
            // EA_3 is the stamina amount.
            Data.pData.AddStamina((short)Data.specialShop[goodsNum].EA_3);
            bStamina = true;
        }
        if (true == Data.specialShop[goodsNum].bSpecialAd)
        {
            // Ad removal is recorded as its own special item in addition to this product's id.
            Data.pData.BuyGame();
            Data.pData.SIPurchaseSpcItem("stellarfox_item_adremove");
            // The banner object is held by a different class in each scene, so only the current
            // scene's banner is hidden.
            if (SceneManager.GetActiveScene().name == "Main")
                MainScene.BannerAD.SetActive(false);
            else if (SceneManager.GetActiveScene().name == "GameScene")
                GameEngine.engine.BannerAD.SetActive(false);
            else if (SceneManager.GetActiveScene().name == "LevelSelect")
                LevelManager.BannerAD.SetActive(false);

            // Both ad paths hide their banners as well.
            Global.pTP_ADMOB.HideBanner();
            UnityEngine.UI.MyAdsManager.Instance.HideAds(UnityEngine.UI.eMyAdsTypes.Banner);

            bAd = true;

            //firebase progress
            Global.FirebaseLog("Buy_Special", "Buy_ADremove_Progress", (i_Chapter + 1).ToString() + "-" + i_LevelTemp);

            //firebase time
            Global.FirebaseLog("Buy_Special", "Buy_ADremove_Time", Time.ToString());
        }
        Debug.Log("Succes6");
        // Products that grant infinite stamina record their id and make the on-screen stamina
        // display recheck its infinity state.
        switch (Data.specialShop[goodsNum].pid)
        {
            case "stellarfox_item_infinity_energy_1day":
                Debug.Log("Succes7");
                Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);
                // Expects a scene object named Stamina that has a StaminaUI component.
                GameObject.Find("Stamina").GetComponent<StaminaUI>().CheckInfinity();
                Debug.Log("Succes8");
                // Flags are read elsewhere to know which infinity item was just bought.
                bInfinity_One = true;

                //firebase progress
                Global.FirebaseLog("Buy_Special", "Buy_1day_Progress", (i_Chapter + 1).ToString() + "-" + i_LevelTemp);

                //firebase time
                Global.FirebaseLog("Buy_Special", "Buy_1day_Time", Time.ToString());
                break;

            // Permanent infinite stamina follows the same steps as the one-day item.
            case "stellarfox_item_infinity_energy_permanent":
                Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);
                GameObject.Find("Stamina").GetComponent<StaminaUI>().CheckInfinity();
                bInfinity_Perm = true;

                //firebase progress
                Global.FirebaseLog("Buy_Special", "Buy_Infinity_Progress", (i_Chapter + 1).ToString() + "-" + i_LevelTemp);

                //firebase time
                Global.FirebaseLog("Buy_Special", "Buy_Infinity_Time", Time.ToString());
                break;

            // The full package also turns on infinite stamina through the same check.
            case "stellarfox_item_perfect_package":
                Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);
                GameObject.Find("Stamina").GetComponent<StaminaUI>().CheckInfinity();
                bInfinity_Package = true;

                //firebase progress
                Global.FirebaseLog("Buy_Special", "Buy_Perfect_Progress", (i_Chapter + 1).ToString() + "-" + i_LevelTemp);

                //firebase time
                Global.FirebaseLog("Buy_Special", "Buy_Perfect_Time", Time.ToString());
                break;

            // The sale package records both its own id and the non-sale package id, so checks for
            // either id see it as owned.
            case "stellarfox_item_perfect_package_sale":
                Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);
                Data.pData.SIPurchaseSpcItem("stellarfox_item_perfect_package");
                GameObject.Find("Stamina").GetComponent<StaminaUI>().CheckInfinity();
                bInfinity_Package = true;

                //firebase progress
                Global.FirebaseLog("Buy_Special", "Buy_Perfect_Sale_Progress", (i_Chapter + 1).ToString() + "-" + i_LevelTemp);

                //firebase time
                Global.FirebaseLog("Buy_Special", "Buy_Perfect_Sale_Time", Time.ToString());
                break;
        }

        // The three donation products show a thank-you popup instead of the reward popup.
        if (Data.specialShop[goodsNum].pid == "stellarfox_donation_1" || Data.specialShop[goodsNum].pid == "stellarfox_donation_2"
            || Data.specialShop[goodsNum].pid == "stellarfox_donation_3")
        {
            ThanksToDonation();
        }
        else
        {
            Debug.Log("Succes9");
            // Gem, solution and stamina amounts come from EA_1, EA_2 and EA_3 of the shop entry.
            GetPopup(Data.specialShop[goodsNum].EA_1, Data.specialShop[goodsNum].EA_2, Data.specialShop[goodsNum].EA_3, true);

            // The item is checked before its id is recorded as purchased on the next line.
            CheckSpecialItem(Data.specialShop[goodsNum].pid);
            Data.pData.SIPurchaseSpcItem(Data.specialShop[goodsNum].pid);
            // Saved locally, then synced to the server.
            Assets.Scripts.Player_IO.Save();
            Global.pNetwork.SET_USER_DATA();
        }
    }

    /// <summary>
    /// Store failure callback for special items: clears the loading panel and shows the
    /// payment-failed notice.
    /// </summary>
    public void BillingSpecialFailed()
    {
        if (LoadingPanel != null)
            Destroy(LoadingPanel);

        PaymentFailedPopup();
    }

    //==================================================================================================================
    // Shop
    //==================================================================================================================
    public void LevelSolutionTab(PopupInformation info)
    {
        // Exactly one of the five shop panels is active; index 0 is this tab's panel.
        info.ShopMenu[0].SetActive(true);
        info.ShopMenu[1].SetActive(false);
        info.ShopMenu[2].SetActive(false);
        info.ShopMenu[3].SetActive(false);
        info.ShopMenu[4].SetActive(false);

        // Every tab is reset to the off sprite first; the selected tab is set to on afterwards,
        // since the reverse order would leave all tabs off.
        for (int i = 0; i < info.ShopTab.Length; i++)
        {

            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";

        }
        // All four button state sprites are set along with the sprite itself so the tab keeps its
        // look when hovered, pressed or disabled.
        info.ShopTab[0].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[0].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[0].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[0].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[0].disabledSprite = "Btn_ShopTab_On";
    }

    /// <summary>
    /// Shows shop panel 1 and marks tab 1 as selected, using the same reset-then-select order as
    /// the other tabs.
    /// </summary>
    public void StaminaTab(PopupInformation info)
    {
        // Only panel 1 stays active.
        info.ShopMenu[0].SetActive(false);
        info.ShopMenu[1].SetActive(true);
        info.ShopMenu[2].SetActive(false);
        info.ShopMenu[3].SetActive(false);
        info.ShopMenu[4].SetActive(false);

        // Resetting all tabs first clears the previously selected one.
        for (int i = 0; i < info.ShopTab.Length; i++)
        {

            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";

        }

        // Marks tab 1 in every button state.
        info.ShopTab[1].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[1].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[1].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[1].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[1].disabledSprite = "Btn_ShopTab_On";

    }

    /// <summary>
    /// Shows shop panel 2 and marks tab 2 as selected.
    /// </summary>
    public void GemTab(PopupInformation info)
    {
        info.ShopMenu[0].SetActive(false);
        info.ShopMenu[1].SetActive(false);
        info.ShopMenu[2].SetActive(true);
        info.ShopMenu[3].SetActive(false);
        info.ShopMenu[4].SetActive(false);

        // Clears every tab before selecting one.
        for (int i = 0; i < info.ShopTab.Length; i++)
        {

            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";

        }

        info.ShopTab[2].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[2].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[2].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[2].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[2].disabledSprite = "Btn_ShopTab_On";
    }

    /// <summary>
    /// Shows shop panel 3 and marks tab 3 as selected.
    /// </summary>
    public void SpecialTab(PopupInformation info)
    {
        info.ShopMenu[0].SetActive(false);
        info.ShopMenu[1].SetActive(false);
        info.ShopMenu[2].SetActive(false);
        info.ShopMenu[3].SetActive(true);
        info.ShopMenu[4].SetActive(false);

        // Clears every tab before selecting one.
        for (int i = 0; i < info.ShopTab.Length; i++)
        {

            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";
        }

        info.ShopTab[3].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[3].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[3].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[3].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[3].disabledSprite = "Btn_ShopTab_On";
    }

    /// <summary>
    /// Shows shop panel 4 and marks tab 4 as selected.
    /// </summary>
    public void DonationTab(PopupInformation info)
    {
        info.ShopMenu[0].SetActive(false);
        info.ShopMenu[1].SetActive(false);
        info.ShopMenu[2].SetActive(false);
        info.ShopMenu[3].SetActive(false);
        info.ShopMenu[4].SetActive(true);

        // Clears every tab before selecting one.
        for (int i = 0; i < info.ShopTab.Length; i++)
        {

            info.ShopTab[i].GetComponent<UISprite>().spriteName = "Btn_ShopTab_Off";
            info.ShopTab[i].normalSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].hoverSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].pressedSprite = "Btn_ShopTab_Off";
            info.ShopTab[i].disabledSprite = "Btn_ShopTab_Off";
        }

        info.ShopTab[4].GetComponent<UISprite>().spriteName = "Btn_ShopTab_On";
        info.ShopTab[4].normalSprite = "Btn_ShopTab_On";
        info.ShopTab[4].hoverSprite = "Btn_ShopTab_On";
        info.ShopTab[4].pressedSprite = "Btn_ShopTab_On";
        info.ShopTab[4].disabledSprite = "Btn_ShopTab_On";
    }

    //==================================================================================================================
    // Stamina
    //==================================================================================================================
    public void StaminaStatus()
    {
        // With infinite stamina active the player only gets a notice; otherwise the full stamina
        // popup with refill, ad and infinity options opens.
        if(Data.pData.IsInfStamina() || Data.pData.IsPermInfStamina())
        {
            //Instantiate window
            GameObject TemplatePopup = (GameObject)Instantiate(Resources.Load("Prefabs/Popups/NoticePopup")); PopupInformation Info = TemplatePopup.GetComponent<PopupInformation>();

            //Add Parent
            TemplatePopup.transform.SetParent(UI_Camera);
            // Centred at unit scale under the UI camera, like the other popups.
            TemplatePopup.transform.localPosition = new Vector3(0f, 0f, 0f);
            TemplatePopup.transform.localScale = new Vector3(1f, 1f, 1f);

            // Registered in the current scene's popup list so it can be closed as the topmost
            // entry.
            if (SceneManager.GetActiveScene().name == "GameScene")
                GameEngine.loadedObjects.Add(TemplatePopup);
            else
                Global.loadedObjects.Add(TemplatePopup);

            //Apply Font
            TemplatePopup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
            TemplatePopup.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

            //Set Text
            TemplatePopup.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            // Same title string as other notices, with a different description row.
            TemplatePopup.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][69];

            // The notice prefab's confirm button is explicitly turned on here.
            Info.btn_Yes.gameObject.SetActive(true);
            //Add Button Event
            EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
            {
                ExitButton(Info.btn_Yes.transform);
            });

        }

        else
        {
            //Set Flag
            bOpenStaminaPopup = true;

            //Instantiate window
            GameObject TemplatePopup = (GameObject)Instantiate(Resources.Load("Prefabs/Popups/StaminaPopup")); PopupInformation Info = TemplatePopup.GetComponent<PopupInformation>();

            //Add Parent
            TemplatePopup.transform.SetParent(UI_Camera);
            // Same placement as the notice popup.
            TemplatePopup.transform.localPosition = new Vector3(0f, 0f, 0f);
            TemplatePopup.transform.localScale = new Vector3(1f, 1f, 1f);

            // Registered so later code, including BuyStamina, can find and close it.
            if (SceneManager.GetActiveScene().name == "GameScene")
                GameEngine.loadedObjects.Add(TemplatePopup);
            else
                Global.loadedObjects.Add(TemplatePopup);

            //Apply Font
            for (int i = 0; i < Info.StaminaStrings.Length; i++)
            {
                // Each label in StaminaStrings gets the current language's font.
                Info.StaminaStrings[i].bitmapFont = Global.Fonts[Global.Language - 1];
            }

            //Set Text
            Info.StaminaStrings[0].text = Global.Strings[0][33];
            // One label reads from string row 19 rather than row 0.
            Info.StaminaStrings[1].text = Global.Strings[19][16];
            Info.StaminaStrings[2].text = Global.Strings[0][32];
            Info.StaminaStrings[3].text = Global.Strings[0][68];

            //Add Button Event
            EventDelegate.Add(Info.Stamina_btn_Refill.onClick, delegate ()
            {
                // Refill opens the shop with argument 2.
                Shop(2);
            });

            EventDelegate.Add(Info.Stamina_btn_WatchAd.onClick, delegate ()
            {
                // The ad button receives its own object so a full-stamina notice can be tied to
                // it.
                WatchAdtoStamina(Info.Stamina_btn_WatchAd.gameObject);
            });

            EventDelegate.Add(Info.Stamina_btn_BuyInfinity.onClick, delegate ()
            {
                // Buy-infinity opens the shop with argument 0.
                Shop(0);
            });

            EventDelegate.Add(Info.Stamina_btn_Exit.onClick, delegate ()
            {
                ExitButton(Info.Stamina_btn_Exit.transform);
            });
        }
        
    }

    /// <summary>
    /// Reward video type 1 is only requested while stamina is below Data.staminaMax; at the cap a
    /// notice is shown instead of the ad.
    /// </summary>
    public void WatchAdtoStamina(GameObject pressed)
    {
        if (Data.pData.GetStamina() < Data.staminaMax)
        {
            // The reward itself is granted later, when HandleRewardAd is called with type 1.
            Global.pTP_ADMOB.RewardVideoShow(1);
        }
        else
            NoticePopup(pressed.gameObject);
    }

    //==================================================================================================================
    // Chapter Lock
    //==================================================================================================================
    public void ChapterLock(int chapter, int type)
    {
        // Builds the area-lock popup; its labels are filled from the string table and both buttons
        // just close it.
        GameObject TemplatePopup = (GameObject)Instantiate(Resources.Load("Prefabs/Popups/AreaLockPopup")); PopupInformation Info = TemplatePopup.GetComponent<PopupInformation>();

        //Add Parent
        TemplatePopup.transform.SetParent(UI_Camera);
        TemplatePopup.transform.localPosition = new Vector3(0f, 0f, 0f);
        TemplatePopup.transform.localScale = new Vector3(1f, 1f, 1f);

        // Registered in the current scene's popup list like the other popups.
        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(TemplatePopup);
        else
            Global.loadedObjects.Add(TemplatePopup);

        //Apply Font
        for (int i = 0; i < Info.AreaLockStrings.Length; i++)
        {
            // Every label in AreaLockStrings gets the current language's font.
            Info.AreaLockStrings[i].bitmapFont = Global.Fonts[Global.Language - 1];
        }
        //Set Text
        Info.AreaLockStrings[0].text = Global.Strings[0][7];
        Info.AreaLockStrings[1].text = Global.Strings[0][30];
        Info.AreaLockStrings[2].text = Global.Strings[0][12];
        Info.AreaLockStrings[3].text = Global.Strings[0][13];
        // Level type 0 shows a fixed message; other types build one around the chapter number
        // shown 1-based, so chapter 2 displays as 3.
        if (Global.LevelType == 0)
            Info.AreaLockStrings[4].text = Global.Strings[0][11];
        else
            Info.AreaLockStrings[4].text = Global.Strings[0][84] + " " + (chapter + 1).ToString() + " " + Global.Strings[0][85];

        //Add Button Event
        EventDelegate.Add(Info.Area_btn_Exit.onClick, delegate ()
        {
            // Exit and confirm both only close the popup.
            ExitButton(Info.Area_btn_Exit.transform);
        });

        EventDelegate.Add(Info.Area_btn_Confirm.onClick, delegate ()
        {
            ExitButton(Info.Area_btn_Confirm.transform);
        });
    }

    //==================================================================================================================
    // Get Ads Reward
    //==================================================================================================================
    public void HandleRewardAd(int type)
    {
        // Requests the next reward ad first, then grants the reward for the video that just
        // finished.
        Global.pTP_ADMOB.RequestRewardAD();

        // Type chooses the reward; the touch blocker is turned off after the switch whatever the
        // type.
        switch (type)
        {
            case RewardVideoKinds.gem:
                // The gem reward uses up one reward cap and always grants 50 gems.
                Data.UseRewardCap();
                Data.pData.AddCash(50);
                Assets.Scripts.Player_IO.Save();

                bGem = true;

                // Extra final argument compared with the purchase popups marks this as an ad
                // reward.
                GetPopup(50, 0, 0, false, true);
                bViewStaminaAD = true;

                // Outside the game scene the ad button alarm is refreshed only while the ad popup
                // is open; in the game scene the engine rechecks its reward ad state instead.
                if (SceneManager.GetActiveScene().name != "GameScene")
                {
                    //Main, LevelSelect
                    if (GameObject.Find("ShowADPopup(Clone)") != null && GameObject.Find("ShowADPopup(Clone)").activeInHierarchy)
                    {
                        //If checker window was opened
                        GameObject.Find("btn_ShowAD").GetComponent<ADButtonAlarm>().CheckAlarm();
                    }
                }
                else
                {
                    //In Game
                    if (SceneManager.GetActiveScene().name == "GameScene")
                    {
                        GameObject.Find("GameEngine").GetComponent<GameEngine>().CheckReawrdAD();
                    }
                }
                Global.FirebaseLog("Reward", "Gem", string.Empty);
                break;

            case 1:
                // Fills stamina exactly to the cap: with a cap of 30 and 12 stamina, 18 is added
                // and shown in the reward popup.
                short StaminaAd = (short)(Data.staminaMax - Data.pData.GetStamina());
                Data.pData.AddStamina(StaminaAd);
                Assets.Scripts.Player_IO.Save();
                // Refreshes an open stamina popup; unlike the purchase path this checks for null
                // instead of catching.
                if (GameObject.Find("StaminaPopup(Clone)") != null)
                {
                    GameObject.Find("StaminaPopup(Clone)").GetComponent<StaminaTimer>().StaminaFill();
                }
                bStamina = true;

                GetPopup(0, 0, StaminaAd, false, true);

                bViewStaminaAD = true;

                // The menu scenes have an ad button whose alarm needs rechecking after the reward.
                if (SceneManager.GetActiveScene().name == "Main" ||
                     SceneManager.GetActiveScene().name == "LevelSelect")
                {
                    GameObject.Find("btn_ShowAD").GetComponent<ADButtonAlarm>().CheckAlarm();
                }

                // An open ad popup is refreshed to reflect the new state.
                if (GameObject.Find("ShowADPopup(Clone)") != null)
                {
                    ShowADPopupRefresh(GameObject.Find("ShowADPopup(Clone)").GetComponent<PopupInformation>());
                }

                // A lack-of-stamina popup is dismissed now that stamina is full.
                if (GameObject.Find("LackStamina(Clone)") != null)
                {
                    ExitButton(GameObject.Find("LackStamina(Clone)").GetComponent<PopupInformation>().btn_No.transform);
                }

                if(SceneManager.GetActiveScene().name=="GameScene")
                {
                    // The game scene engine rechecks its reward ad state.
                    GameObject.Find("GameEngine").GetComponent<GameEngine>().CheckReawrdAD();
                }

                Global.FirebaseLog("Reward", "Stamina", string.Empty);
                break;

            // The hint reward grants no currency; it sets the hint-ad flags, closes the hint ad
            // popup and, in the game scene, uses a hint right away.
            case RewardVideoKinds.hint:
                bViewStaminaAD = true;
                GameEngine.engine.bViewHintAD = true;

                // Closed through its No button's transform, which ExitButton uses to locate the
                // popup.
                if (GameObject.Find("HintADPopup(Clone)") != null)
                {
                    ExitButton(GameObject.Find("HintADPopup(Clone)").GetComponent<PopupInformation>().btn_No.transform);
                }

                if (SceneManager.GetActiveScene().name == "GameScene")
                {
                    GameObject.Find("GameEngine").GetComponent<GameEngine>().CheckReawrdAD();
                    GameEngine.engine.UseHint();
                }

                Global.FirebaseLog("Reward", "Solution", string.Empty);
                break;

            // Daily reward: ADBonus is set to 2 before AfterADView so that call sees the bonus.
            case 3:

                if (GameObject.Find("DailyRewardPopup(Clone)") != null)
                {
                    // Requires the daily reward popup to be open; if it is not, nothing is granted
                    // for this type.
                    GameObject.Find("DailyRewardPopup(Clone)").GetComponent<DailyReward>().ADBonus = 2;
                    GameObject.Find("DailyRewardPopup(Clone)").GetComponent<DailyReward>().AfterADView();
                }
                break;

            case 4:
                // Chapter reward uses the same ADBonus then AfterADView order, only when its popup
                // is open.
                if (GameObject.Find("ChapterReward(Clone)") != null)
                {
                    GameObject.Find("ChapterReward(Clone)").GetComponent<ChapterRewardPopup>().ADBonus = 2;
                    GameObject.Find("ChapterReward(Clone)").GetComponent<ChapterRewardPopup>().AfterADView();
                }
                break;
        }

        // Releases the touch blocker shown by PreventTouchStart while the ad played.
        PreventTouch.SetActive(false);
    }

    /// <summary>
    /// Blocks touches on the UI; HandleRewardAd turns the blocker off again.
    /// </summary>
    public void PreventTouchStart()
    {
        PreventTouch.SetActive(true);
    }

    /// <summary>
    /// Coroutine that lifts the touch blocker after a five-second wait.
    /// </summary>
    IEnumerator Prevent_Touch()
    {
        yield return new WaitForSeconds(5);

        PreventTouch.SetActive(false);
    }

    /// <summary>
    /// Closes the review popup and opens the store page for rating.
    /// </summary>
    public void ConnectReview(GameObject popup)
    {
        // Assumes the review popup is the last entry in the current scene's popup list, and
        // removes that entry.
        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
        else
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);

        // Marks the review as finished before the popup fades out.
        Data.ReviewFinish();
        // Fades alpha from 1 to 0 over 0.2 seconds; ResetToBeginning starts the tween from the
        // from value.
        popup.GetComponent<TweenAlpha>().from = 1f;
        popup.GetComponent<TweenAlpha>().to = 0f;
        popup.GetComponent<TweenAlpha>().duration = 0.2f;
        popup.GetComponent<TweenAlpha>().ResetToBeginning();
        popup.GetComponent<TweenAlpha>().enabled = true;
        // Destroying after the same 0.2 seconds lets the fade finish first.
        Destroy(popup, 0.2f);

        // Opens the store page externally.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.brisavio.stellarfox");
    }    

    /// <summary>
    /// Opens the same store page for updates.
    /// </summary>
    public void ConnectUpdatePage(Transform popup)
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.brisavio.stellarfox");
    }

}

/*
 * Keeps the game's saved settings and play counters as static state on top of PlayerPrefs and the
 * shared pData record. Init fills in every PlayerPrefs key it handles that is missing, using the
 * current Global or Data default, and then builds the shop lists. LoadData reads those keys back
 * into Global and Data, pads pData's chapter and skin lists, and saves through Player_IO. While
 * the game runs, UpdateTime is polled to add whole seconds of play time and to drive
 * UpdateStamina, which refills one stamina point each time staminaCooltime counts down through
 * zero. CheckOfflineStamina credits the refills earned while the app was closed, and Notification
 * schedules local reminders from the same stamina state.
 */
using UnityEngine;
using Assets.Scripts;
using Assets.SimpleAndroidNotifications;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class Data
{
    #region vars

    /// <summary>
    /// Shared player record used by the stamina, statistics, skin-purchase and load methods. It
    /// must be assigned before those run, because only CheckOfflineStamina checks it for null.
    /// </summary>
    public static PlayerData pData;


    /// <summary>
    /// 600 seconds in DateTime ticks (10,000,000 per second), which is 6,000,000,000 ticks or 10
    /// minutes.
    /// </summary>
    public static long nRewardCooldown = 600 * TimeSpan.TicksPerSecond;
    /// <summary>
    /// Remaining rewarded-ad uses. RefreshRewardCap resets it to 5, UseRewardCap lowers it by one,
    /// and LoadData restores it from the RewardCap key with a default of 5.
    /// </summary>
    public static int nRewardCap = 5;
    
    /// <summary>
    /// Stamina ceiling. Refills stop here, and both the offline catch-up and the notification delay
    /// measure the gap from this value.
    /// </summary>
    public static int staminaMax = 5;
    /// <summary>
    /// Ticks left until the next single stamina point. UpdateStamina counts it down, resets it to a
    /// full interval while stamina is at the cap, and adds one interval after each refill, so any
    /// overshoot carries over.
    /// </summary>
    public static long staminaCooltime;
    /// <summary>
    /// Refill interval of 600 s in ticks, so one point every 10 minutes; going from 0 to 5 takes 50
    /// minutes.
    /// </summary>
    private static long staminaUpdateTime = 600L * TimeSpan.TicksPerSecond;

	/// <summary>
	/// Saved under RewardTime as decimal text, because PlayerPrefs has no setter for long values;
	/// LoadData parses it back with long.Parse.
	/// </summary>
	public static long rewardTime;
    /// <summary>
    /// Set by UpdateStamina and CheckOfflineStamina to show whether stamina was at staminaMax on
    /// the last check.
    /// </summary>
    private static bool bStaminaFull = true;
    /// <summary>
    /// Saved as the text "True" or "False" under Notification; ChangeNotify flips it and LoadData
    /// restores it with Convert.ToBoolean.
    /// </summary>
    public static bool bNotify = true;



    //무한 스태미나 시간
    private static long InfStaminaTime = 24 * TimeSpan.TicksPerHour;
    /// <summary>
    /// Ticks left on the timed infinite-stamina item, recomputed each UpdateStamina as
    /// InfStaminaTime minus the time since purchase; bought 20 h ago leaves 4 h.
    /// </summary>
    public static long InfStaminaRemain = 0;
    
    /// <summary>
    /// Store id of the one-day infinite-stamina item. It is also the key pData uses to look up its
    /// purchase time and to revoke it when the 24 h run out.
    /// </summary>
    public static string strISpid = "stellarfox_item_infinity_energy_1day";
    public static string strPermISpis = "stellarfox_item_infinity_energy_permanent";

    public static long nDailyRewardCooldown = 24 * TimeSpan.TicksPerHour;
    public static bool bViewChallengeTutorial = false;
    public static int nDailyRewardNum = 1;


    //Data

    public static string[] datastrings = {"TotalStrokes", "TotalRetries", "TotalFreshRetries", "TotalDirtyRetries", "StarsCollected", "ClonesCreated","TotalDeaths",
										"TotalStagesCleared","TotalPlayed"};
    //time
    public static long timeSinceLastSave = 0;


    /// <summary>
    /// Shop tabs filled by LoadShopData, which clears them first, so calling Init again does not
    /// add duplicate items.
    /// </summary>
    public static List<ShopItem> staminaShop = new List<ShopItem>();
    public static List<ShopItem> solutionShop = new List<ShopItem>();
    public static List<ShopItem> gemShop = new List<ShopItem>();
    public static List<ShopItem> specialShop = new List<ShopItem>();


    /// <summary>
    /// Four chapter prices, filled in Init at indexes 0 to 3.
    /// </summary>
    public static int[] chapterPrice;

    /// <summary>
    /// Set when a stamina reminder is scheduled and cleared by CancelStaminaNotification.
    /// </summary>
    static bool bNotified = false;
    #endregion

    #region 초기화

    /// <summary>
    /// First-run setup. Each block writes a key only when it is absent, so saved values survive a
    /// restart. LoadData later parses many of these keys without a default, so each of them must
    /// exist first. Booleans are stored with ToString so that Convert.ToBoolean can read them back.
    /// Must run before LoadData, and again after ResetData.
    /// </summary>
    public static void Init()
    {
        rewardTime = 0;

        if (!PlayerPrefs.HasKey("RewardTime"))
        {
            // Stored as text because the value is a long tick count.
            PlayerPrefs.SetString("RewardTime", "0");
        }

        if (!PlayerPrefs.HasKey("bFinishPrologue"))
            PlayerPrefs.SetInt("bFinishPrologue", Global.finishPrologue);


		if (!PlayerPrefs.HasKey("LatestPlayChapter"))
			PlayerPrefs.SetInt("LatestPlayChapter", Global.nLatestChapter);

		if (!PlayerPrefs.HasKey("LatestPlayChallengeChapter"))
			PlayerPrefs.SetInt("LatestPlayChallengeChapter", Global.nLatestChallengeChapter);

        if (!PlayerPrefs.HasKey("LatestPlayStage"))
            PlayerPrefs.SetInt("LatestPlayStage", Global.nLatestStage);

        if (!PlayerPrefs.HasKey("LatestPlayStage_Ch"))
            PlayerPrefs.SetInt("LatestPlayStage_Ch", Global.nLatestChallengeStage);

        if (!PlayerPrefs.HasKey("LatestStage"))
            PlayerPrefs.SetInt("LatestStage", Global.selectedLevel);

        if (!PlayerPrefs.HasKey("LatestCustomType"))
            PlayerPrefs.SetInt("LatestCustomType", Global.nSelectedCustomType);


        if (!PlayerPrefs.HasKey("Recording"))
            PlayerPrefs.SetString("Recording", Global.isRecording.ToString());

        if (!PlayerPrefs.HasKey("BGM"))
            PlayerPrefs.SetString("BGM", Global.isBGM.ToString());

        if (!PlayerPrefs.HasKey("SFX"))
            PlayerPrefs.SetString("SFX", Global.isSFX.ToString());

        if (!PlayerPrefs.HasKey("HintTutorial"))
            PlayerPrefs.SetString("HintTutorial", Global.bIsFirstHint.ToString());

        if (!PlayerPrefs.HasKey("Notification"))
            PlayerPrefs.SetString("Notification", bNotify.ToString());

        if (!PlayerPrefs.HasKey("Review"))
            PlayerPrefs.SetString("Review", Global.bFinishReview.ToString());

        if (!PlayerPrefs.HasKey("ReviewCount"))
            PlayerPrefs.SetInt("ReviewCount", Global.nReviewCount);

        // First-run language and resolution are set by Global helpers, not by a plain default
        // written here.
        if (!PlayerPrefs.HasKey("Language"))
            Global.GetLocalLanguage();

        if (!PlayerPrefs.HasKey("Resolution"))
            Global.SetResolution();


        if (!PlayerPrefs.HasKey("ChangeResolution"))
            PlayerPrefs.SetString("ChangeResolution", Global.bChangedResMode.ToString());

        if (!PlayerPrefs.HasKey("LevelType"))
            PlayerPrefs.SetInt("LevelType", Global.LevelType);

		if (!PlayerPrefs.HasKey ("StartTime"))
			PlayerPrefs.SetInt ("StartTime", Global.startTime);

        if (!PlayerPrefs.HasKey("DoNotAsk"))
            PlayerPrefs.SetString("DoNotAsk", Global.bDoNotAsk.ToString());

		if (!PlayerPrefs.HasKey ("ChallengeTutorial"))
			PlayerPrefs.SetString ("ChallengeTutorial", Data.bViewChallengeTutorial.ToString ());

        if (!PlayerPrefs.HasKey("SetDifficulty"))
            PlayerPrefs.SetInt("SetDifficulty", Global.nMapEditorDifficulty);

        // Story-seen flags for chapters 1 to 5, read from ChapterStory_1 to ChapterStory_5 with 0
        // when a key is absent. The array is replaced on each Init.
        Global.bViewStories = new int[5];
        for (int i = 0; i < 5; i++)
        {
            Global.bViewStories[i] = PlayerPrefs.GetInt("ChapterStory_" + (i + 1), 0);
        }

        // The countdown starts at a full interval; CheckOfflineStamina then subtracts the part of
        // an interval that already passed while offline.
        staminaCooltime = staminaUpdateTime;

        //상점 초기화
		chapterPrice = new int[4];
		chapterPrice[0] = 20;
		chapterPrice[1] = 27;
		chapterPrice[2] = 40;
		chapterPrice[3] = 80;

        LoadShopData();
    }

    //상점 상품: 힌트, 스태미나는 젬으로 (normalPrice), 젬, 스페셜, 후원은 스토어 상품 (pid)
    //tab order of the shop: 0 special, 1 solution, 2 stamina, 3 gem, 4 donation (the itemType)
    static void LoadShopData()
    {
        // Clearing first keeps the lists from growing when Init runs more than once.
        ResetShopData();

        // The second argument is the tab index in the order given above: 1 for solution, 2 for
        // stamina, 3 for gem, 0 for special and 4 for donation. The Cash items below also end with
        // a store product id.
        solutionShop.Add(new ShopItem("Gem", 1, "Solution_1", "Img_LevelSolution", "Btn_Blue", false, 1, 50, 50, 0, 0));
        solutionShop.Add(new ShopItem("Gem", 1, "Solution_2", "Img_LevelSolution", "Btn_Blue", false, 3, 135, 135, 0, 0));
        solutionShop.Add(new ShopItem("Gem", 1, "Solution_3", "Img_LevelSolution", "Btn_Blue", false, 5, 210, 210, 0, 0));
        solutionShop.Add(new ShopItem("Gem", 1, "Solution_4", "Img_LevelSolution", "Btn_Blue", false, 10, 385, 385, 0, 0));

        staminaShop.Add(new ShopItem("Gem", 2, "Stamina_1", "Img_Stamina", "Btn_Blue", false, 1, 25, 25, 0, 0));
        staminaShop.Add(new ShopItem("Gem", 2, "Stamina_2", "Img_Stamina", "Btn_Blue", false, 3, 70, 70, 0, 0));
        staminaShop.Add(new ShopItem("Gem", 2, "Stamina_3", "Img_Stamina", "Btn_Blue", false, 5, 105, 105, 0, 0));
        staminaShop.Add(new ShopItem("Gem", 2, "Stamina_4", "Img_Stamina", "Btn_Blue", false, 10, 190, 190, 0, 0));

        gemShop.Add(new ShopItem("Cash", 3, "Gem_1", "Img_Gem", "Btn_Blue", false, 100, 0, 0, 0, 0, "stellarfox_gem_1"));
        gemShop.Add(new ShopItem("Cash", 3, "Gem_2", "Img_Gem", "Btn_Blue", false, 550, 0, 0, 0, 0, "stellarfox_gem_2"));
        gemShop.Add(new ShopItem("Cash", 3, "Gem_3", "Img_Gem", "Btn_Blue", false, 1200, 0, 0, 0, 0, "stellarfox_gem_3"));
        gemShop.Add(new ShopItem("Cash", 3, "Gem_4", "Img_Gem", "Btn_Blue", false, 2600, 0, 0, 0, 0, "stellarfox_gem_4"));

        //gem, solution, stamina, remove ads
        specialShop.Add(new ShopItem("Cash", 0, "Infinity_1Day", "Img_Infinity", "", "", "Btn_Blue", false, 0, 0, 0, 0, 0, 0, 0, false, false, false, false, strISpid));
        specialShop.Add(new ShopItem("Cash", 0, "PerfectPackage", "Img_Infinity", "Img_RemoveAds", "", "Btn_Blue", false, 0, 0, 0, 0, 0, 0, 0, false, false, false, true, "stellarfox_item_perfect_package"));
        specialShop.Add(new ShopItem("Cash", 0, "PerfectPackage_Sale", "Img_Infinity", "Img_RemoveAds", "", "Btn_Blue", true, 0, 0, 0, 0, 0, 0, 0, false, false, false, true, "stellarfox_item_perfect_package_sale"));
        // Donation items use tab 4 but are kept in specialShop, not in a list of their own.
        specialShop.Add(new ShopItem("Cash", 4, "Donation_1", "", "", "", "Btn_Blue", false, 0, 0, 0, 0, 0, 0, 0, false, false, false, false, "stellarfox_donation_1"));
        specialShop.Add(new ShopItem("Cash", 4, "Donation_2", "", "", "", "Btn_Blue", false, 0, 0, 0, 0, 0, 0, 0, false, false, false, false, "stellarfox_donation_2"));
        specialShop.Add(new ShopItem("Cash", 4, "Donation_3", "", "", "", "Btn_Blue", false, 0, 0, 0, 0, 0, 0, 0, false, false, false, false, "stellarfox_donation_3"));
    }

    //스킨 데이터
    public static void LoadSkinData()
    {
        // Skin is read with no default, so a first run gets 0 and loads the base prefabs. A value
        // with no matching case leaves the previous prefabs in place.
        Global.nSelectedSkin = PlayerPrefs.GetInt("Skin");
        switch (Global.nSelectedSkin)
        {
            case 0: //기본 스킨
                Global.Player = Resources.Load<Transform>("Prefabs/Player_0");
                Global.Star = Resources.Load<Transform>("Prefabs/Star");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar");
                break;
            case 1://냥이님
                Global.Player = Resources.Load<Transform>("Prefabs/Player_1");
                Global.Star = Resources.Load<Transform>("Prefabs/Star_Skin_1");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar_Skin_1");
                break;
            case 2://부패
                Global.Player = Resources.Load<Transform>("Prefabs/Player_2");
                Global.Star = Resources.Load<Transform>("Prefabs/Star_Skin_2");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar_Skin_2");
                break;
        }
        // The loaded prefabs are renamed so their names are the same whatever skin is active.
        Global.Player.name = "Player";
        Global.Star.name = "Star";
        Global.BlackStar.name = "DeathStar";
    }

    /// <summary>
    /// Same prefab loading as LoadSkinData, except that the current Global.nSelectedSkin is saved
    /// first instead of read.
    /// </summary>
    public static void SelectSkin()
    {
        // Saved before loading so the choice survives a restart; LoadSkinData reads it back from
        // this key.
        PlayerPrefs.SetInt("Skin", Global.nSelectedSkin);
        switch (Global.nSelectedSkin)
        {
            case 0: //기본 스킨
                Global.Player = Resources.Load<Transform>("Prefabs/Player_0");
                Global.Star = Resources.Load<Transform>("Prefabs/Star");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar");
                break;
            case 1://냥이님
                Global.Player = Resources.Load<Transform>("Prefabs/Player_1");
                Global.Star = Resources.Load<Transform>("Prefabs/Star_Skin_1");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar_Skin_1");
                break;
            case 2://부패
                Global.Player = Resources.Load<Transform>("Prefabs/Player_2");
                Global.Star = Resources.Load<Transform>("Prefabs/Star_Skin_2");
                Global.BlackStar = Resources.Load<Transform>("Prefabs/DeathStar_Skin_2");
                break;
        }
        Global.Player.name = "Player";
        Global.Star.name = "Star";
        Global.BlackStar.name = "DeathStar";
    }

    /// <summary>
    /// Marks the skin as owned in pData and then saves the whole player record; it does not select
    /// the skin.
    /// </summary>
    public static void BuySkin(int id)
    {
        pData.PurchaseSkin(id);
        Player_IO.Save();
    }

    #endregion

    #region 세팅 관련
    /// <summary>
    /// Only writes Global.Language to the Language key; it does not apply the language.
    /// </summary>
    public static void LanguageChanged()
    {
        PlayerPrefs.SetInt("Language", Global.Language);
    }

    /// <summary>
    /// Sets the flag and saves it; nothing in this class sets it back to false.
    /// </summary>
    public static void ChangeResolution()
    {
        Global.bChangedResMode = true;
        PlayerPrefs.SetString("ChangeResolution", Global.bChangedResMode.ToString());
    }

    #endregion

    #region 애플 리뷰
    /// <summary>
    /// Toggles instead of setting, so two calls restore the earlier value.
    /// </summary>
    public static void ReviewFinish()
    {
        Global.bFinishReview = !Global.bFinishReview;

        PlayerPrefs.SetString("Review", Global.bFinishReview.ToString());
    }

    /// <summary>
    /// Increments the counter and saves it right away, so the count persists across sessions.
    /// </summary>
    public static void ReviewCount()
    {
        Global.nReviewCount++;
        PlayerPrefs.SetInt("ReviewCount", Global.nReviewCount);
    }
    #endregion

    #region 리워드 광고 횟수 제한

    /// <summary>
    /// Toggles the preference and saves it as text, matching the format Init and LoadData use.
    /// </summary>
    public static void ChangeNotify()
    {
        bNotify = !bNotify;
        PlayerPrefs.SetString("Notification", bNotify.ToString());
    }

    public static void RefreshRewardCap()
    {
        nRewardCap = 5;
        PlayerPrefs.SetInt("RewardCap", nRewardCap);
    }

    /// <summary>
    /// Lowers the count without checking it first, so a caller that must stop at zero should test
    /// GetRewardCap before calling.
    /// </summary>
    public static void UseRewardCap()
    {
        nRewardCap--;
        PlayerPrefs.SetInt("RewardCap", nRewardCap);
    }

    public static int GetRewardCap()
    {
        return nRewardCap;
    }

    #endregion
    //update time
    public static void UpdateTime()
    {
        // Does nothing until Global.bLoaded is set, so pData and timeSinceLastSave are ready
        // before they are used.
        if (Global.bLoaded)
        {
            long tick = System.DateTime.Now.Ticks;

            long deltaTime = tick - timeSinceLastSave;

            // Acts only after at least one second, so time from per-frame calls builds up.
            // TotalPlayed gets whole seconds only: a 1.7 s delta adds 1, and the 0.7 s is dropped
            // when timeSinceLastSave jumps to now.
            if (deltaTime >= TimeSpan.TicksPerSecond)
            {
                timeSinceLastSave = tick;

                pData.playData["TotalPlayed"] += (int)(deltaTime/TimeSpan.TicksPerSecond);
                pData.LastPlayTime = tick;
                PlayerPrefs.SetInt("TotalPlayed", pData.playData["TotalPlayed"]);

                // Stamina gets the full delta in ticks, including the fraction that TotalPlayed
                // drops.
                UpdateStamina(deltaTime);
            }

        }
    }

    //stamina
    public static void CheckOfflineStamina()
    {
        if (pData == null)
            return;

        // A full bar needs no catch-up, so the countdown and stored update time are left as they
        // are.
        if (pData.GetStamina() >= staminaMax)
        {
            bStaminaFull = true;
        }
        else
        {
            bStaminaFull = false;

            //update stamina
            long tick = DateTime.Now.Ticks - pData.GetStaminaUpdateTime();
            // Counts the whole intervals since the stored update time, capped at the missing
            // amount. For example, stamina 2 after 35 minutes away gives min(35/10 = 3, 5 - 2 = 3)
            // = 3 points.
            int num = Math.Min((int)(tick / staminaUpdateTime), staminaMax - pData.GetStamina());

            if (num > 0)
            {
                pData.AddStamina((short)num);
                if (pData.GetStamina() == staminaMax)
                {
                    bStaminaFull = true;
                }
                // Resets the stored update time to now so the same offline span is not credited
                // again.
                pData.SetStaminaUpdateTime();
                Player_IO.Save();
                // Carries the partial interval into the countdown: with 35 minutes away, the 5
                // minutes left over come off staminaCooltime.
                staminaCooltime -= (tick % staminaUpdateTime);
            }
            else 
            {
                // No full interval passed, so the whole absence comes off the countdown; 4 minutes
                // away leaves 6 of the starting 10.
                staminaCooltime -= tick;
            }
        }
    }

    //if over n time not send, back to home scene
    public static void CheckOfflineTime()
    {
        // A zero timestamp is treated as now, so the three-hour test cannot fire on that call.
        if (timeSinceLastSave == 0)
            timeSinceLastSave = DateTime.Now.Ticks;

        // Three hours or more since timeSinceLastSave loads the Main scene.
        if (DateTime.Now.Ticks - timeSinceLastSave >= TimeSpan.TicksPerHour * 3) //set 3h
        {
            SceneManager.LoadScene("Main");
        }
        
    }

    /// <summary>
    /// After at least one second since timeSinceLastSave, in GameScene only, presses the engine's
    /// HomeButton once it has finished loading and loadedObjects is empty.
    /// </summary>
    public static void CheckNoneFocusTime()
    {
        if (timeSinceLastSave == 0)
            timeSinceLastSave = DateTime.Now.Ticks;

        if (DateTime.Now.Ticks - timeSinceLastSave >= TimeSpan.TicksPerSecond) //set tick seconds
        {
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                // Looks up the object named GameEngine on each call, so that object must exist in
                // GameScene.
                if (GameObject.Find("GameEngine").GetComponent<GameEngine>().bDoneLoading)
                {
                    if (GameEngine.loadedObjects.Count == 0)
                        GameObject.Find("GameEngine").GetComponent<GameEngine>().HomeButton();

                }
            }
        }
		
    }

    /// <summary>
    /// Cancels every pending notification first, then schedules a full-stamina reminder, the next
    /// 18:00 reminder, and reminders at 3 and 7 days, so repeated calls replace the earlier ones
    /// instead of adding to them.
    /// </summary>
    public static void Notification()
    {
        NotificationHelper.CancelAll();

		//step1	//스태미나
		short stamina = pData.GetStamina();

        if (stamina < staminaMax)
        {
            int remainStamina = staminaMax - stamina - 1;

            // One point comes from the running countdown and each further point takes a full
            // interval. For example, stamina 2 with 4 minutes left gives (5 - 2 - 1) × 10 + 4 = 24
            // minutes until full.
            long TicksforNextStamina = remainStamina * staminaUpdateTime + staminaCooltime;

            if (TicksforNextStamina > 0)
            {
                NotificationHelper.SendWithAppIcon(TimeSpan.FromTicks(TicksforNextStamina), Global.Strings[0][38], Global.Strings[0][37], new Color(0, 0.6f, 1), NotificationIcon.Star);
                bNotified = true;
            }

        }



		//시간에 따른 noti

        if (DateTime.Now.Hour < 18)
        {
            // Before 18:00 the delay runs to 18:00 today; at 15:30 that is 2.5 h.
            long time6PM = DateTime.Today.Ticks + 18 * TimeSpan.TicksPerHour;
            NotificationHelper.SendWithAppIcon(TimeSpan.FromTicks(time6PM - DateTime.Now.Ticks),
                            Global.Strings[0][99], Global.Strings[0][102], new Color(0, 0.6f, 1), NotificationIcon.Star);
        }
        else
        {
            long currentTime = DateTime.Today.Ticks;

            long time6PM = 18 * TimeSpan.TicksPerHour;

            // At or after 18:00 the delay is the rest of today plus 18 h, which lands at 18:00
            // tomorrow; at 20:00 that is 4 h + 18 h = 22 h.
            long nTicks = TimeSpan.TicksPerDay - (DateTime.Now.Ticks - currentTime) + time6PM;

            NotificationHelper.SendWithAppIcon(TimeSpan.FromTicks(nTicks), Global.Strings[0][99], Global.Strings[0][102], new Color(0, 0.6f, 1), NotificationIcon.Star);
        }

        //3일동안
        NotificationHelper.SendWithAppIcon(TimeSpan.FromDays(3), Global.Strings[0][100], Global.Strings[0][102], new Color(0, 0.6f, 1), NotificationIcon.Star);

        //7일동안
        NotificationHelper.SendWithAppIcon(TimeSpan.FromDays(7), Global.Strings[0][101], Global.Strings[0][102], new Color(0, 0.6f, 1), NotificationIcon.Star);
    }

    /// <summary>
    /// Spends a point and stamps the update time with the current time, so the offline catch-up
    /// counts refills from this moment; then saves.
    /// </summary>
    public static void UseStamina()
    {
        pData.UseStamina();
        pData.SetStaminaUpdateTime();
        Player_IO.Save();
    }

    /// <summary>
    /// CancelAll removes every scheduled notification, not just the stamina reminder.
    /// </summary>
    public static void CancelStaminaNotification()
    {
        bNotified = false;
        NotificationHelper.CancelAll();
    }

    //actual update
    public static void UpdateStamina(long timesincelastframe)
    {

        //infinity check
        if (pData.IsPermInfStamina())
        {
            // Permanent infinite stamina skips all refill work and the timed-item expiry check
            // below.
            return;
        }


		if (pData.GetStamina () >= staminaMax) 
		{
			bStaminaFull = true;
            // Holds the countdown at a full interval while capped, so the first point spent starts
            // a fresh 10-minute wait.
            staminaCooltime = staminaUpdateTime;
		}

        else if (pData.GetStamina() < staminaMax) 
        {
            if (bStaminaFull)
            {
                bStaminaFull = false;
            }

            //update
            staminaCooltime -= timesincelastframe;

            // At most one point is added per call, even when the delta spans several intervals; a
            // countdown that is still negative adds another point on the next call.
            if (staminaCooltime <= 0)
            {
                pData.AddStamina();
                Global.bGetStamina = true;


                pData.SetStaminaUpdateTime();
                Player_IO.Save();

                // Adding the interval instead of assigning it keeps the overshoot: a countdown at
                // -2 s becomes 598 s.
                staminaCooltime += staminaUpdateTime;
            }
        }


        if (pData.IsInfStamina())
        {
            // Time left on the one-day item, measured from its purchase time in pData. At zero or
            // below, the item is revoked and the infinite flag is cleared.
            InfStaminaRemain = Data.InfStaminaTime - (DateTime.Now.Ticks - pData.SIGetPurchasedTime(Data.strISpid));

            if (InfStaminaRemain <= 0)
            {
                pData.SIUnPurchaseSpcItem(strISpid);
                pData.SetInfStamina(false);
            }

        }
    }

    //save data
    public static void SaveData(string updateData)
    {
        // Increments one counter by name and writes it straight to PlayerPrefs. The name must
        // already be a key in playData, as LoadData makes sure for every datastrings entry;
        // otherwise the indexer throws KeyNotFoundException.
        pData.playData[updateData]++;

        PlayerPrefs.SetInt(updateData, pData.playData[updateData]);
    }

    public static void SaveAll()
    {
        // Writes every counter named in datastrings; this relies on LoadData having added all of
        // them to playData.
        foreach (string str in Data.datastrings)
        {
            PlayerPrefs.SetInt(str, pData.playData[str]);
        }
    }

    //load data
    public static void LoadData()
    {
        // Creates the dictionary if the loaded record has none, so the loop below can fill it.
        if (pData.playData == null)
            pData.playData = new Dictionary<string, int>();

        foreach (string s in Data.datastrings)
        {
            // A counter already in playData is replaced by its PlayerPrefs value, or 0 if the key
            // is absent; a missing counter is added as 0 without reading PlayerPrefs.
            if (pData.playData.ContainsKey(s))
            {
                pData.playData[s] = PlayerPrefs.GetInt(s);
            }
            else
            {
                pData.playData.Add(s, 0);
            }
        }

        // Parses the tick text that Init seeds as "0".
        Data.rewardTime = long.Parse(PlayerPrefs.GetString("RewardTime"));
        Global.finishPrologue = PlayerPrefs.GetInt("bFinishPrologue");
        Global.LevelType = PlayerPrefs.GetInt("LevelType", 0);
        Global.nMapEditorDifficulty = PlayerPrefs.GetInt("SetDifficulty", 0);
        Global.selectedChapter = PlayerPrefs.GetInt("LatestChapter", 1);
        Global.selectedLevel = PlayerPrefs.GetInt("LatestStage", 1);

        Global.nLatestChapter = PlayerPrefs.GetInt("LatestPlayChapter", 1);
		Global.nLatestChallengeChapter = PlayerPrefs.GetInt ("LatestPlayChallengeChapter", 1);
        Global.nLatestStage = PlayerPrefs.GetInt("LatestPlayStage", 1);
        Global.nLatestChallengeStage = PlayerPrefs.GetInt("LatestPlayStage_Ch", 1);

        Global.isRecording = Convert.ToBoolean(PlayerPrefs.GetString("Recording"));
        Global.isBGM = Convert.ToBoolean(PlayerPrefs.GetString("BGM"));
        Global.isSFX = Convert.ToBoolean(PlayerPrefs.GetString("SFX"));
        Global.bIsFirstHint = Convert.ToBoolean(PlayerPrefs.GetString("HintTutorial"));

        Data.bNotify = Convert.ToBoolean(PlayerPrefs.GetString("Notification"));

        Global.bFinishReview = Convert.ToBoolean(PlayerPrefs.GetString("Review"));
        Global.nReviewCount = PlayerPrefs.GetInt("ReviewCount", 0);
        Global.Language = PlayerPrefs.GetInt("Language");
        Global.bChangedResMode = Convert.ToBoolean(PlayerPrefs.GetString("ChangeResolution"));
        Global.bResolutionMode = PlayerPrefs.GetInt("Resolution");

        Global.startTime = PlayerPrefs.GetInt("StartTime", 0);
        Global.bDoNotAsk = Convert.ToBoolean(PlayerPrefs.GetString("DoNotAsk"));

		Data.bViewChallengeTutorial = Convert.ToBoolean(PlayerPrefs.GetString("ChallengeTutorial"));

        Global.nSelectedSkin = PlayerPrefs.GetInt("Skin", 0);

        Data.nRewardCap = PlayerPrefs.GetInt("RewardCap", 5);

        Global.nSelectedCustomType = PlayerPrefs.GetInt("LatestCustomType", 1);
        
        // Starting the timer at load means the first UpdateTime delta counts only time since
        // loading, not time spent offline.
        Data.timeSinceLastSave = DateTime.Now.Ticks;

		int numOfChapters;

			
		//챕터 비어있으면 채워 넣어 주기
		numOfChapters = pData.getChapterCount (0);

		// Pads the normal chapters (type 0) up to Global.chapterLevelCount.Length, appending only
		// the missing ones with their level counts. For example, 3 saved of 5 defined appends the
		// entries at indexes 3 and 4.
		if (numOfChapters < Global.chapterLevelCount.Length)
		{
			for (int i = numOfChapters; i < Global.chapterLevelCount.Length; i++)
			{
				pData.AddChapter (Global.chapterLevelCount [i], 0);
			}

		}

		//도전 챕터
		numOfChapters = pData.getChapterCount (1);

		// Same padding for challenge chapters (type 1), using Global.challengeLevelCount.
		if (numOfChapters < Global.challengeLevelCount.Length)
		{
			for (int i = numOfChapters; i < Global.challengeLevelCount.Length; i++)
			{
				pData.AddChapter (Global.challengeLevelCount [i], 1);
			}
		}


        //스킨초기화
        //스킨 기본 스킨
        pData.AddSkin(0,0);
        pData.AddSkin(0,1);
        pData.AddSkin(300,2);
        pData.AddSkin(300,3);
        pData.SetSkinPrice(300, 2);

        pData.AddReward(0,1,5,1);

        // Grants skin 0 as owned if the save does not already have it.
        if (!pData.isSkinPurchased(0))
        {
            pData.PurchaseSkin(0);
        }

        // Saves so that the chapter padding and skin setup above persist.
        Player_IO.Save();

    }


    /// <summary>
    /// Deletes every PlayerPrefs key, including settings. Init must run again to refill them before
    /// LoadData parses them.
    /// </summary>
    public static void ResetData()
    {
        PlayerPrefs.DeleteAll();

        timeSinceLastSave = DateTime.Now.Ticks;


    }

    public static void ResetShopData()
    {
        // Empties all four tabs; LoadShopData calls this before adding items.
        staminaShop.Clear();
        solutionShop.Clear();
        gemShop.Clear();
        specialShop.Clear();


    }

    /// <summary>
    /// Encodes the text as UTF-8 bytes and then Base64; "Hi" becomes "SGk=".
    /// </summary>
    public static string GetBase64Encode(string text)
    {
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// Builds a DateTime from the raw ticks with no time-zone conversion, then formats it with a
    /// 24-hour HH field.
    /// </summary>
    public static string GetLocalTimeString(long ticks)
    {
        return new DateTime(ticks).ToString("yyyy-MM-dd HH:mm:ss");
    }
    
}

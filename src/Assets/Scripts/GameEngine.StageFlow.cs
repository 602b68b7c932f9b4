/*
 * Drives the stage flow of the play scene: retrying a stage, clearing and refunding drawn strokes,
 * moving to the next stage or chapter, opening the pause popup, leaving for level select, and
 * deciding whether the result ad button shows. ResetMap tears down the current map, the fox and
 * the result UI, then rebuilds the stage from Global.activeLevel through loadlayout, so
 * Global.activeLevel must still hold the stage being retried. NextLevel replaces
 * Global.activeLevel with the next stage read by Level_IO and hands off to scene-loading
 * coroutines, a story view or a lock popup. ClearStrokes and the static RemoveStroke share stroke
 * state through gStrokes, StrokeRenderers, ink_cnt, nRainbowID and nCloneMax, and ResetMap reloads
 * nCloneMax from the level. HomeButton freezes time with Time.timeScale 0, and both ResetMap and
 * Exit set it back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Assets.Scripts;
using UnityEngine.UI;

public partial class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Builds the stage label used in the analytics messages by zero-padding chapter and level to
    /// four characters each. For chapter 3, level 12 it returns "0003/" + Global.Stage + ": 0012".
    /// Each loop starts at the current length, so a value that already has four or more digits is
    /// left as is.
    /// </summary>
    public static string getStageString()
    {
        string co = Global.selectedLevel.ToString();
        for(int i = co.Length; i<4; i++)
        {
            co = "0" + co;
        }
        string ca = Global.selectedChapter.ToString();
        for (int i = ca.Length; i < 4; i++)
        {
            ca = "0" + ca;
        }
        return ca + "/" + Global.Stage + ": " + co;
    }
	/// <summary>
	/// Restarts the current stage in place. It logs which kind of retry this is, may show an
	/// interstitial, destroys the previous map and fox, returns the flags and result widgets to
	/// their pre-play state, and rebuilds the level through loadlayout. The retry logging reads
	/// stageClear and playerDeath, so it has to run before those flags are cleared further down.
	/// </summary>
	public void ResetMap()
	{
        MyAdsManager.Instance.HideAds(eMyAdsTypes.Unknown);
		// Clear up storage
		loadedObjects.Clear();
        // Normal stages (LevelType 0) and challenge stages (LevelType 1) log the same events with
        // a different prefix. stageClear takes precedence over playerDeath, and a retry with
        // neither flag set is logged as a plain retry. Any other LevelType logs nothing.
        if (Global.LevelType == 0)
        {
            if (stageClear)
                Global.FirebaseLog("Game", "Stage_Clear_Retry", "Chapter: " + GameEngine.getStageString());
            else if (playerDeath)
                Global.FirebaseLog("Game", "Stage_Fail_Retry", "Chapter: " + GameEngine.getStageString());
            else
                Global.FirebaseLog("Game", "Stage_Retry", "Chapter: " + GameEngine.getStageString());
            if (bHintOn)
                Global.FirebaseLog("Goods", "Stage_Retry_Use_Hint", "Chapter: " + GameEngine.getStageString());
        }
        else if (Global.LevelType == 1)
        {
            if (stageClear)
                Global.FirebaseLog("Game", "Stage_Clear_Retry", "ChallengeChapter: " + GameEngine.getStageString());
            else if (playerDeath)
                Global.FirebaseLog("Game", "Stage_Fail_Retry", "ChallengeChapter: " + GameEngine.getStageString());
            else
                Global.FirebaseLog("Game", "Stage_Retry", "ChallengeChapter: " + GameEngine.getStageString());
            if (bHintOn)
                Global.FirebaseLog("Goods", "Stage_Retry_Use_Hint", "ChallengeChapter: " + GameEngine.getStageString());
        }
        CheckFailHint();
        // The interstitial is skipped in map editor test play and whenever PurchasedGame returns
        // true.
        if (Global.nMode != Global.Mode.MapEditor_Play && !Data.pData.PurchasedGame())
        {
            Global.pTP_ADMOB.ShowIntervalAD();
        }
        Data.SaveData("TotalRetries");
		// This undoes the timeScale of 0 that HomeButton sets, so the rebuilt stage runs at normal
		// speed.
		Time.timeScale = 1.0f;

		// Reset gravity vector to default value
		Physics2D.gravity = new Vector2(0.0f, -9.81f);

		// In either camera mode the camera is toggled back before the map is rebuilt. The other
		// modes leave it alone.
		if (Global.nMode == Global.Mode.Game_Camera || Global.nMode == Global.Mode.MapEditor_Play_Camera)
			ToggleCamera();
		
        // Every object from the previous layout is destroyed and its list emptied, along with
        // triggerMap and bCloneBars, so the later loadlayout call does not add to what the
        // previous run left behind.
        foreach (GameObject obj in gMapObjects)
        {
            Destroy(obj);
        }
        gMapObjects.Clear();
        triggerMap.Clear();

        bCloneBars.Clear();

		// Remove fox										
		Destroy (Fox.gameObject);
		// FoxFire is destroyed together with the fox. Fox_Fire, handled below, is a different
		// field whose active state is reset instead.
		Destroy (FoxFire);
		
		nStars.Clear();
		bGameStart = false;
		
		playerDeath = false;
		Player.bDead = false;
		stageClear = false;
		bDraw = true;
        bResultFade = false;

        // Order matters here. The ink check may turn Fox_Fire on, and the check for chapter 1 of
        // the normal stages then forces it off, so in that chapter it is always hidden after a
        // reset.
        if (totalInk > 0)
            Fox_Fire.SetActive(true);
        if(Global.selectedChapter == 1 && Global.LevelType == 0)
            Fox_Fire.SetActive(false);

        CameraMove(true);
        ResultClear.SetActive(false); 
        ResultFail.SetActive(false);
        Clear_MapEditor.SetActive(false);
        Fail_MapEditor.SetActive(false);
        bSpeed = false;
        speedButton.GetComponent<UISprite>().spriteName = "Btn_Speed_1";
        speedButton.normalSprite = "Btn_Speed_1";
        speedButton.hoverSprite = "Btn_Speed_1";
        speedButton.pressedSprite = "Btn_Speed_1";
        speedButton.disabledSprite = "Btn_Speed_1";     

        for (int i = 0; i < menuButtons.Length; i++)
        {
            menuButtons[i].GetComponent<UIButton>().enabled = true;
        }

        for (int i = 0; i < playButtons.Length; i++)
        {
            playButtons[i].GetComponent<UIButton>().enabled = true;
        }

        // bGameStart was cleared above, so this hides the play-phase UI while the draw phase is
        // shown at full alpha with its tween rewound.
        playPhase.SetActive(bGameStart);
		drawPhase.SetActive(true);
		drawPhase.GetComponent<UIPanel>().alpha = 1.0f;
		playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
		drawPhase.GetComponent<TweenAlpha>().ResetToBeginning();
        SelectRetry.SetActive(false);
        SelectRetry.GetComponent<UIPanel>().alpha = 0f;
        selectEffect_2.SetActive(false);
        selectEffect_3.SetActive(false);
        selectEffect_4.SetActive(false);
        bmenuOpen = false;
        bRainbow = false;
        bMagnet = false;
        bShield = false;
        rainbowOpen = false;
        bSelectedRainbow = false;

        //스테미너 비었을 때 효과도
        bFinishStaminaEffect = false;

        rainbowButtons.SetActive(rainbowOpen);

        time = 0.1f;
        hintTextBox.gameObject.SetActive(false);
        failHintTextBox.ResetToBeginning();
        failHintTextBox.enabled = true;

        starUI_1.gameObject.GetComponent<Animator>().enabled = false;
        starUI_2.gameObject.GetComponent<Animator>().enabled = false;
        starUI_3.gameObject.GetComponent<Animator>().enabled = false;

        // Each mode resets only its own result panels. Normal and CustomMap_Play share
        // ResultClear, ResultFail and the three result stars, which go back to gray with their
        // animators off. MapEditor_Play uses its own copies. Only Normal re-enables
        // playPhaseRetry, and other modes skip this block.
        if (Global.nMode == Global.Mode.Normal)
        {
            ResultClear.GetComponent<TweenAlpha>().ResetToBeginning();
            ResultClear.GetComponent<TweenAlpha>().enabled = true;
            ResultFail.GetComponent<TweenAlpha>().ResetToBeginning();
            ResultFail.GetComponent<TweenAlpha>().enabled = true;

            resultStarAnim_1.enabled = false;
            resultStarAnim_2.enabled = false;
            resultStarAnim_3.enabled = false;
            resultStarUI_1.spriteName = "Img_Star_Gray";
            resultStarUI_2.spriteName = "Img_Star_Gray";
            resultStarUI_3.spriteName = "Img_Star_Gray";

            playPhaseRetry.enabled = true;
        }
        else if (Global.nMode == Global.Mode.MapEditor_Play)
        {
            Clear_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
            Clear_MapEditor.GetComponent<TweenAlpha>().enabled = true;
            Fail_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
            Fail_MapEditor.GetComponent<TweenAlpha>().enabled = true;

            resultStarAnim_1_MapEditor.enabled = false;
            resultStarAnim_2_MapEditor.enabled = false;
            resultStarAnim_3_MapEditor.enabled = false;
            resultStarUI_1_MapEditor.spriteName = "Img_Star_Gray";
            resultStarUI_2_MapEditor.spriteName = "Img_Star_Gray";
            resultStarUI_3_MapEditor.spriteName = "Img_Star_Gray";
        }
        else if (Global.nMode == Global.Mode.CustomMap_Play)
        {
            ResultClear.GetComponent<TweenAlpha>().ResetToBeginning();
            ResultClear.GetComponent<TweenAlpha>().enabled = true;
            ResultFail.GetComponent<TweenAlpha>().ResetToBeginning();
            ResultFail.GetComponent<TweenAlpha>().enabled = true;

            resultStarAnim_1.enabled = false;
            resultStarAnim_2.enabled = false;
            resultStarAnim_3.enabled = false;
            resultStarUI_1.spriteName = "Img_Star_Gray";
            resultStarUI_2.spriteName = "Img_Star_Gray";
            resultStarUI_3.spriteName = "Img_Star_Gray";
        }
        
        // Both chapter-reward panels are hidden and moved back to y = 125. This undoes
        // NoticeUnlockChallenge, which places ChapterReward_Pos at the origin.
        ChapterReward_Panel.alpha = 0;
        ChapterReward_Pos.position = new Vector3(0f, 125f, 0f);
        ChapterReward_Panel.GetComponent<ChapterReward>().CalculateTime = 0.0f;

        Custom_ChapterReward_Panel.alpha = 0;
        Custom_ChapterReward_Pos.position = new Vector3(0f, 125f, 0f);
        Custom_ChapterReward_Panel.GetComponent<ChapterReward>().CalculateTime = 0.0f;

        if (bTutorial)
        {
            tutorialManager.Restart();
        }

        if (guideStage)
        {
            GuideImage.gameObject.SetActive(true);
        }

		Everyplay.StopRecording();
		// nCloneMax is reloaded from the level because RemoveStroke lowers it when a rainbow
		// stroke of yellow, green or orange ink is erased.
		nCloneMax = Global.activeLevel.nCloneCount;
		

        // The existing goal trigger is destroyed before loadlayout rebuilds the layout. The null
        // check covers a reset that happens while no trigger is assigned.
        if(GoalTrigger != null)
            Destroy(GoalTrigger.gameObject);

        loadlayout(Global.activeLevel);
        
		// nCurrentInk is cast to Global.Ink and stored by name before ToggleInk is called.
		// ToString on a value with no matching enum member yields its number rather than a name.
		Global.Ink ink = (Global.Ink)nCurrentInk;
		Global.btnname = ink.ToString();
		ToggleInk();
        black.enabled = true;


        // Purchasers keep their banner state, while everyone else has the in-game banner hidden
        // and its flags cleared on every reset.
        if (!Data.pData.PurchasedGame())
        {
            Global.bInGameBanner = false;
            Global.isShowBanner = false;
            adMob.HideBanner();
            BannerAD.SetActive(Global.isShowBanner);
        }

        // 리워드 광고 확인
        CheckReawrdAD();

        // 일반 에디터 모드 스톱 힌트 적용
        if (Global.nMode == Global.Mode.Normal)
        {
            // In Normal mode a retry with bHintRetry set applies the hint again through UseHint,
            // unless CheckHintPurchace reports that the hint is already owned. Chapter and level
            // are passed to it zero-based.
            if (bHintRetry && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
            {
                UseHint();
            }
            
            GuideImage.gameObject.SetActive(false);
            
            // The hint image and its dark overlay follow bHintOn, and the guide image is hidden in
            // Normal mode even if guideStage turned it on above.
            if (bHintOn)
            {
                hintImage.gameObject.SetActive(true);
                hintBlack.gameObject.SetActive(true);
            }
            else
            {
                hintImage.gameObject.SetActive(false);
                hintBlack.gameObject.SetActive(false);
            }

            // 힌트 설명 깜빡이
            if (!Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
            {
                StartCoroutine("FlashHintButton");
            }
            else
            {
                // When the hint is already owned, the third menu button's animator is stopped
                // instead of starting the flashing coroutine.
                menuButtons[2].GetComponent<Animator>().enabled = false;
            }

            if (!Data.pData.IsInfStamina() && bHintAble)
            {
                // Stopping a coroutine by string only affects coroutines that were started with
                // the same string name on this behaviour.
                StopCoroutine("ResultStamina");
            }
            
        }

        // While a HintADPopup instance is still in the scene, drawing stays disabled even though
        // bDraw was set true earlier.
        if (GameObject.Find("HintADPopup(Clone)") != null)
            bDraw = false;
		
		StartCoroutine(FinishScreenConversion());
	}

    /// <summary>
    /// While an object named "ConversionDisplay(Clone)" exists, this activates one of PC, HC, UPC
    /// and UHC every 0.05 seconds in the order 0, 1, 2, 3 and then wraps back to 0. If the object
    /// is absent on the first check, it exits without touching them. Otherwise the last one shown
    /// stays active.
    /// </summary>
    IEnumerator FinishScreenConversion()
	{
		int _index = 0;
    	while(true)
        {
            if (GameObject.Find("ConversionDisplay(Clone)") == null)
				break;
				
			
			if (_index == 0)
			{
				PC.SetActive(true);
				HC.SetActive(false);
				UPC.SetActive(false);
				UHC.SetActive(false);
						
			}
			if (_index == 1)
			{
				PC.SetActive(false);
				HC.SetActive(true);
				UPC.SetActive(false);
				UHC.SetActive(false);
				
			}
			if (_index == 2)
			{
				PC.SetActive(false);
				HC.SetActive(false);
				UPC.SetActive(true);
				UHC.SetActive(false);
				
			}
			if (_index == 3)
			{
				PC.SetActive(false);
				HC.SetActive(false);
				UPC.SetActive(false);
				UHC.SetActive(true);
				
			}
			// The index wraps after 3, so a full cycle takes four steps, about 0.2 seconds.
			_index++;
			if (_index > 3)
				_index = 0;
				
				
			yield return new WaitForSeconds(0.05f);
        }
        yield return null;
    }

    /// <summary>
    /// Blinks hintButtonSprite until bHintOn becomes true, then leaves the sprite enabled so it is
    /// not left hidden in the middle of a blink. Each pass waits 0.2 seconds, toggles the sprite
    /// and then waits one more frame, so one toggle takes 0.2 seconds plus a frame.
    /// </summary>
    IEnumerator HintFlash()
    {
        while (true)
        {
            if (bHintOn == true)
                break;
 

            yield return new WaitForSeconds(0.2f);
            hintButtonSprite.enabled = !hintButtonSprite.enabled;

            yield return null;
        }

        hintButtonSprite.enabled = true;
    }

    /// <summary>
    /// Destroys every drawn stroke object and empties the three parallel lists. It then refills
    /// ink_cnt from the active level's nInkAmount, so each ink returns to its starting count. The
    /// loop runs over the length of ink_cnt, so nInkAmount needs at least that many entries.
    /// </summary>
    public void ClearStrokes()
	{
		foreach (List<GameObject> list in gStrokes)
		{
			foreach (GameObject stroke in list)
			{
				Destroy(stroke);
			}
		}
		gStrokes.Clear();
		StrokeRenderers.Clear();
		bCloneCount.Clear();
		
		for (int i = 0; i < ink_cnt.Length; i++)
		{
			ink_cnt[i] = Global.activeLevel.nInkAmount[i];
		}
	}
	
	/// <summary>
	/// Erases the stroke at gStrokes[index] and refunds one unit of its ink, using the clone name
	/// in type to pick the slot in ink_cnt: Black 0, Blue 1, Red 2, Yellow 3, Green 4, Orange 5. A
	/// name that matches none of these leaves redraw false, and nothing is refunded or removed.
	/// </summary>
	public static void RemoveStroke(string type, int index)
	{
		bool redraw = false;
		switch (type)
		{
			case "BlackInk(Clone)":
				// The rainbow stroke, whose index equals nRainbowID, gets no refund and sets
				// bEraseRainbow instead. For example, erasing a RedInk clone at index 2 while
				// nRainbowID is 4 raises ink_cnt[2] by one.
				if (index != nRainbowID)
					ink_cnt[0]++;
                else
                    bEraseRainbow = true;
				redraw = true;
				
				break;
			case "BlueInk(Clone)":
				if (index != nRainbowID)
					ink_cnt[1]++;
                else
                    bEraseRainbow = true;
                redraw = true;
				break;
			case "RedInk(Clone)":
				if (index != nRainbowID)
					ink_cnt[2]++;
                else
                    bEraseRainbow = true;
                redraw = true;
				break;
			case "YellowInk(Clone)":
				if (index != nRainbowID)
					ink_cnt[3]++;
                else
                {
                    // Only the yellow, green and orange rainbow cases also lower nCloneMax, which
                    // ResetMap later restores from the level.
                    nCloneMax--;
                    bEraseRainbow = true;
                }
				redraw = true;
				break;
			case "GreenInk(Clone)":
				if (index != nRainbowID)
					ink_cnt[4]++;
                else
                {
                    nCloneMax--;
                    bEraseRainbow = true;
                }
				redraw = true;
				break;
			case "OrangeInk(Clone)":
				if (index != nRainbowID)
					ink_cnt[5]++;
                else
                {
                    nCloneMax--;
                    bEraseRainbow = true;
                }
				redraw = true;
				break;
		}
		
		if (redraw)
		{   
		    // nRainbowID goes back to -1 once its stroke is erased, so no remaining index matches
		    // it.
		    if(index == nRainbowID)
		        nRainbowID = -1;
		    
			foreach (GameObject stroke in gStrokes[index])
			{
				Destroy(stroke);
			}
			// The slot is emptied and its renderer set to null rather than removed, which keeps
			// the positions of the other strokes in gStrokes and StrokeRenderers unchanged.
			gStrokes[index].Clear();
			StrokeRenderers[index] = null;
		}
 	}

	/// <summary>
	/// Loads build scene 1 asynchronously, yielding a frame at a time until the load is done. It
	/// then adds a black UISprite under "UI Container", scaled to 2000 at depth 20, whose alpha
	/// tweens from 0 to 1 over 0.2 seconds. The sprite is created after the load, so the lookup
	/// finds the UI Container of the scene that is now loaded. The final wait matches the tween's
	/// duration.
	/// </summary>
	private IEnumerator StartNextLevel()
	{
		var async = SceneManager.LoadSceneAsync(1);
		while (!async.isDone)
			yield return null;
	
		GameObject Black = new GameObject("Black");
		TweenAlpha FadeOut = Black.AddComponent<TweenAlpha>();
		Black.AddComponent<UISprite>().atlas = (UIAtlas)Resources.Load("Atlas/Orange Theme");
		Black.transform.parent = GameObject.Find("UI Container").transform;
		Black.transform.localScale = new Vector3(2000, 2000, 0);
		Black.GetComponent<UISprite>().depth = 20;
		FadeOut.from = 0f;
		FadeOut.to = 1f;
		FadeOut.duration = 0.2f;
		FadeOut.ResetToBeginning();
		
		
		yield return new WaitForSeconds(0.2f);
	}

    /// <summary>
    /// Shows the Challenge_Recognition popup from Resources under UI Container, scales it and
    /// records it in loadedObjects. It then turns black off and moves ChapterReward to the origin
    /// with its lock message, while the custom panel stays at y 125. The scale is applied through a
    /// name lookup of the clone, so it goes to the first object found with that name.
    /// </summary>
    IEnumerator NoticeUnlockChallenge()
    {
        GameObject popup = Instantiate(Resources.Load(Global.Path.UIPrefab + "Challenge_Recognition")) as GameObject;
        popup.transform.parent = GameObject.Find("UI Container").transform;
        GameObject.Find("Challenge_Recognition(Clone)").transform.localScale = new Vector3(1125f, 1125f, 1125f);
        loadedObjects.Add(popup);

        black.enabled = false;

        ChapterReward_Pos.position = new Vector3(0f, 0f, 0f);
        ChapterReward_Panel.GetComponent<ChapterReward>().ChangeToLockMent();
        Custom_ChapterReward_Pos.position = new Vector3(0f, 125f, 0f);
        
        yield return null;
    }

    /// <summary>
    /// Advances from the stage just played. limit is the number of chapters for the current
    /// LevelType. On stage 18 of the last chapter it shows story 5 (normal) or the coming-soon
    /// popup (challenge) instead of advancing. Otherwise it needs stamina above 0 or infinite
    /// stamina, and without either it opens the lack-of-stamina popup.
    /// </summary>
    public void NextLevel(GameObject pressed)
    {
        int limit = 0;
        switch (Global.LevelType)
        {
            case 0:
                limit = Global.chapterLevelCount.Length;
                break;
            case 1:
                limit = Global.challengeLevelCount.Length;
                break;
        }

        if (Global.selectedChapter == limit && Global.selectedLevel == 18)
        {
            switch (Global.LevelType)
            {
                case 0:
                    Global.bViewStoryPopup = false;
                    Global.bViewStoryGameScene = true;
                    popupManager.ViewStory(5);
                    break;
                case 1:
                    popupManager.UpdateSoonPopup();
                    break;
            }
        }
        else if (Data.pData.GetStamina() > 0 || Data.pData.IsInfStamina())
        {
            // The first entry of chapterLevelCount for this chapter is its stage count. For
            // example, stage 7 of chapter 3, which has 18 stages, moves to stage 8, records it as
            // the latest stage for the level type and loads the level named "3_8".
            if (Global.selectedLevel < Global.chapterLevelCount[Global.selectedChapter - 1][0])
            {
                pressed.GetComponent<ButtonSFX>().OnClick();

                // The pressed button is disabled right after its click sound plays, so it cannot
                // start a second advance while the next scene loads.
                pressed.GetComponent<UIButton>().enabled = false;
                ++Global.selectedLevel;

                switch (Global.LevelType)
                {
                    case 0:
                        Global.nLatestStage = Global.selectedLevel;
                        PlayerPrefs.SetInt("LatestPlayStage", Global.nLatestStage);
                        break;
                    case 1:
                        Global.nLatestChallengeStage = Global.selectedLevel;
                        PlayerPrefs.SetInt("LatestPlayStage_Ch", Global.nLatestChallengeStage);
                        break;
                }

                string stageName = Global.selectedChapter + "_" + Global.selectedLevel;
                Global.activeLevel = (Assets.Scripts.Level_EX)Level_IO.LoadLevel_Game(stageName);

                loadedObjects.Clear();
                StartCoroutine(LoadGameScene());
            }
            else if (Global.selectedLevel == Global.chapterLevelCount[Global.selectedChapter - 1][0])
            {
                // On the last stage of a normal chapter, the next chapter is unlocked if every
                // stage of this one is cleared. Zero-based, selectedChapter - 1 is the current
                // chapter, so selectedChapter is the next one.
                if (Global.LevelType == 0)
                {
                    if (Data.pData.isChapterAllClear(Global.selectedChapter - 1, 0))
                    {
                        Data.pData.UnlockChapter(Global.selectedChapter, 0);
                    }
                }

                // GetChapterAvailability decides whether the player moves on. If it reports false,
                // ChapterLock is shown for that chapter instead.
                if (Data.pData.GetChapterAvailability(Global.selectedChapter, Global.LevelType))
                {
                    pressed.GetComponent<ButtonSFX>().OnClick();
                    pressed.GetComponent<UIButton>().enabled = false;
                    ++Global.selectedChapter;
                    // "LatestChapter" is saved for both level types, while the type-specific keys
                    // are set in the switch below.
                    PlayerPrefs.SetInt("LatestChapter", Global.selectedChapter);


                    switch (Global.LevelType)
                    {
                        case 0:
                            Global.nLatestChapter = Global.selectedChapter;
                            PlayerPrefs.SetInt("LatestPlayChapter", Global.nLatestChapter);

                            Global.selectedLevel = 1;
                            Global.nLatestStage = Global.selectedLevel;
                            PlayerPrefs.SetInt("LatestPlayStage", Global.nLatestStage);

                            break;
                        case 1:
                            Global.nLatestChallengeChapter = Global.selectedChapter;
                            PlayerPrefs.SetInt("LatestPlayChallengeChapter", Global.nLatestChallengeChapter);

                            Global.selectedLevel = 1;
                            Global.nLatestChallengeStage = Global.selectedLevel;
                            PlayerPrefs.SetInt("LatestPlayStage_Ch", Global.nLatestChallengeStage);

                            break;
                    }

                    string stageName = Global.selectedChapter + "_" + Global.selectedLevel;
                    Global.activeLevel = (Assets.Scripts.Level_EX)Level_IO.LoadLevel_Game(stageName);
                    loadedObjects.Clear();
                    {
                        // After the increment, selectedChapter - 2 is the zero-based index of the
                        // chapter just finished. For example, finishing chapter 2 makes
                        // selectedChapter 3 and checks bViewStories[1]. If that is 0 on a normal
                        // stage, story 2 plays. Finishing chapter 1 starts
                        // NoticeUnlockChallengeAfterFade instead, and seen stories or challenge
                        // stages go straight to LoadGameScene.
                        if (Global.bViewStories[Global.selectedChapter - 2] == 0 && Global.LevelType == 0)
                        {
                            if ((Global.selectedChapter - 1) == 1)
                            {
                                Global.bViewStoryGameScene = true;
                                StartCoroutine(NoticeUnlockChallengeAfterFade());
                            }
                            else
                            {
                                Global.bViewStoryGameScene = true;
                                popupManager.ViewStory(Global.selectedChapter - 1);
                            }
                        }
                        else
                            StartCoroutine(LoadGameScene());
                    }
                }
                else
                {
                    popupManager.ChapterLock(Global.selectedChapter, Global.LevelType);
                }
            }
        }
        else
        {
           popupManager.LackStaminaPopup();
        }
    }

    /// <summary>
    /// Runs the same load-and-fade sequence as StartNextLevel, loading scene 1 and tweening a black
    /// sprite in over 0.2 seconds. The only difference is that the atlas path is built from
    /// Global.Path.UIAtlas.
    /// </summary>
    private IEnumerator StartExit()
    {
        var async = SceneManager.LoadSceneAsync(1);
        while (!async.isDone)
            yield return null;

        GameObject Black = new GameObject("Black");
        TweenAlpha FadeOut = Black.AddComponent<TweenAlpha>();
        Black.AddComponent<UISprite>().atlas = (UIAtlas)Resources.Load(Global.Path.UIAtlas + "Orange Theme");
        Black.transform.parent = GameObject.Find("UI Container").transform;
        Black.transform.localScale = new Vector3(2000, 2000, 0);
        Black.GetComponent<UISprite>().depth = 20;
        FadeOut.from = 0f;
        FadeOut.to = 1f;
        FadeOut.duration = 0.2f;
        FadeOut.ResetToBeginning();

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Opens the pause popup for the current mode. bPause is set before the mode check, so it is
    /// set even when no popup opens: in Normal and CustomMap_Play nothing opens while bRetrying is
    /// true, and other modes fall through the switch.
    /// </summary>
    public void HomeButton()
    {
        bPause = true;
        switch (Global.nMode)
        {
            case Global.Mode.Normal:
            case Global.Mode.CustomMap_Play:
                if (!bRetrying)
                {
                    HomePopup.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
                    loadedObjects.Add(HomePopup);
                    audiosource.loop = false;
                    // A timeScale of 0 freezes gameplay. The popup's TweenAlpha sets
                    // ignoreTimeScale below, so its 0.2-second fade still plays while time is
                    // frozen.
                    Time.timeScale = 0;

                    // During a tutorial, EraseClose is called only once the tutorial panel reports
                    // bTutorialEnd, and it is skipped while no tutorial object exists.
                    if (bTutorial)
                    {
                        if (tutorialManager.Tuto_Object != null)
                            if (tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd == true)
                            {
                                EraseClose();
                            }
                    }
                    else
                    {
                        EraseClose();
                    }

                    // The drawing state is kept in bPrevDraw before drawing is disabled while the
                    // popup is open.
                    bPrevDraw = bDraw;
                    bDraw = false;
                    retryModeCheck_Menu.SetActive(selectRetry);

                    // The BGM and sound buttons get the matching sprite on all four UIButton
                    // states, not just the displayed sprite, so hovering or pressing does not swap
                    // back to the other image.
                    if(Global.isBGM)
                    {
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UISprite>().spriteName = "Btn_BGM_On";
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().normalSprite = "Btn_BGM_On";
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().hoverSprite = "Btn_BGM_On";
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().pressedSprite = "Btn_BGM_On";
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().disabledSprite = "Btn_BGM_On";
                    }
                    else
                    {
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UISprite>().spriteName = "Btn_BGM_Off";
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().normalSprite = "Btn_BGM_Off";
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().hoverSprite = "Btn_BGM_Off";
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().pressedSprite = "Btn_BGM_Off";
                        HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>().disabledSprite = "Btn_BGM_Off";
                    }
                    if (Global.isSFX)
                    {
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UISprite>().spriteName = "Btn_SoundOn";
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().normalSprite = "Btn_SoundOn";
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().hoverSprite = "Btn_SoundOn";
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().pressedSprite = "Btn_SoundOn";
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().disabledSprite = "Btn_SoundOn";
                    }
                    else
                    {
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UISprite>().spriteName = "Btn_SoundOff";
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().normalSprite = "Btn_SoundOff";
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().hoverSprite = "Btn_SoundOff";
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().pressedSprite = "Btn_SoundOff";
                        HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>().disabledSprite = "Btn_SoundOff";
                    }

                    HomePopup.GetComponent<TweenAlpha>().from = 0f;
                    HomePopup.GetComponent<TweenAlpha>().to = 1f;
                    HomePopup.GetComponent<TweenAlpha>().duration = 0.2f;
                    HomePopup.GetComponent<TweenAlpha>().ignoreTimeScale = true;
                    HomePopup.GetComponent<TweenAlpha>().ResetToBeginning();
                    HomePopup.GetComponent<TweenAlpha>().enabled = true;
                    HomePopup.SetActive(true);
                }
                break;
            // The map editor popup follows the same steps without the bRetrying and tutorial
            // checks.
            case Global.Mode.MapEditor_Play:
                HomePopup_MapEditor.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
                
                loadedObjects.Add(HomePopup_MapEditor);
                audiosource.loop = false;
                Time.timeScale = 0;

                EraseClose();
                bPrevDraw = bDraw;
                bDraw = false;
                retryModeCheck_Menu_MapEditor.SetActive(selectRetry);

                if (Global.isBGM)
                {
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UISprite>().spriteName = "Btn_BGM_On";
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().normalSprite = "Btn_BGM_On";
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().hoverSprite = "Btn_BGM_On";
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().pressedSprite = "Btn_BGM_On";
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().disabledSprite = "Btn_BGM_On";
                }
                else
                {
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UISprite>().spriteName = "Btn_BGM_Off";
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().normalSprite = "Btn_BGM_Off";
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().hoverSprite = "Btn_BGM_Off";
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().pressedSprite = "Btn_BGM_Off";
                    HomePopup_MapEditor.transform.FindChild("btn_BGM").GetComponent<UIButton>().disabledSprite = "Btn_BGM_Off";
                }
                if (Global.isSFX)
                {
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UISprite>().spriteName = "Btn_SoundOn";
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().normalSprite = "Btn_SoundOn";
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().hoverSprite = "Btn_SoundOn";
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().pressedSprite = "Btn_SoundOn";
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().disabledSprite = "Btn_SoundOn";
                }
                else
                {
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UISprite>().spriteName = "Btn_SoundOff";
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().normalSprite = "Btn_SoundOff";
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().hoverSprite = "Btn_SoundOff";
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().pressedSprite = "Btn_SoundOff";
                    HomePopup_MapEditor.transform.FindChild("btn_Sound").GetComponent<UIButton>().disabledSprite = "Btn_SoundOff";
                }
                
                HomePopup_MapEditor.GetComponent<TweenAlpha>().from = 0f;
                HomePopup_MapEditor.GetComponent<TweenAlpha>().to = 1f;
                HomePopup_MapEditor.GetComponent<TweenAlpha>().duration = 0.2f;
                HomePopup_MapEditor.GetComponent<TweenAlpha>().ignoreTimeScale = true;
                HomePopup_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
                HomePopup_MapEditor.GetComponent<TweenAlpha>().enabled = true;
                HomePopup_MapEditor.SetActive(true);
                break;
        }
             
    }

    /// <summary>
    /// Leaves the stage for level select. A Stage_Exit event is logged only when the stage was
    /// cleared. The banner is hidden for non-purchasers, and the time scale returns to 1 because
    /// the pause popup sets it to 0, before LoadLevelSelect runs.
    /// </summary>
    public void Exit()
    {
        Debug.Log(">>>>>>>>>>>>>EXIT");
        if(stageClear)
        {
            if (Global.LevelType == 0)
            {
                Global.FirebaseLog("Game", "Stage_Exit", "Chapter: " + GameEngine.getStageString());
            }
            else if (Global.LevelType == 1)
            {
                Global.FirebaseLog("Game", "Stage_Exit", "ChallengeChapter: " + GameEngine.getStageString());
            }
        }

        if (!Data.pData.PurchasedGame())
        {
            Global.bInGameBanner = false;
            Global.isShowBanner = false;
            adMob.HideBanner();
            BannerAD.SetActive(Global.isShowBanner);
        }

        
        Global.SFX.Stop();
        Time.timeScale = 1.0f;
        Everyplay.StopRecording();
        bGameStart = false;
        StartCoroutine(LoadLevelSelect());
    }

    /// <summary>
    /// Shows the ink bar only while startdraw is true. The float casts give a fractional fill, so
    /// 30 remaining out of 120 allowed fills 0.25.
    /// </summary>
    public void RemainInk_Bar()
    {
        if(startdraw)
        {
            InkBar_obj.SetActive(true);
            InkRemain_bar.fillAmount = (float)remaining_ink / (float)allowed_ink;
        }
        else
        {
            InkBar_obj.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps NewReviewEnabled off and NewReviewDisabled on, calls ShowReview with true and then
    /// false, and after one second swaps them back. The enabled object therefore stays hidden for
    /// that second.
    /// </summary>
    IEnumerator ReviewPopup()
    {
        GameEngine.NewReviewEnabled.SetActive(false);
        GameEngine.NewReviewDisabled.SetActive(true);

        GameEngine.ShowReview(true);
        GameEngine.ShowReview(false);
        yield return new WaitForSeconds(1.0f);            

        GameEngine.NewReviewEnabled.SetActive(true);
        GameEngine.NewReviewDisabled.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Instantiates RatingPopup from Resources under UI Container and sets its scale through a name
    /// lookup of the clone, as NoticeUnlockChallenge does. Unlike that popup, it is not added to
    /// loadedObjects.
    /// </summary>
    IEnumerator OpenRatingPopup()
    {
        GameObject popup = Instantiate(Resources.Load("Prefab/UI/" + "RatingPopup")) as GameObject;
        popup.transform.parent = GameObject.Find("UI Container").transform;
        GameObject.Find("RatingPopup(Clone)").transform.localScale = new Vector3(1125f, 1125f, 1125f);

        yield return null;
    }

    /// <summary>
    /// Decides whether the result ad button shows. It is hidden when there is no network, and
    /// hidden when no reward video is loaded, in which case a new one is requested. With a video
    /// loaded, players with either kind of infinite stamina see it only while GetRewardCap is above
    /// 0.
    /// </summary>
    public void CheckReawrdAD()
    {
        checkNetwork.CheckNetwork();
        if (Global.bConnectNetwork)
        {
            if (Global.pTP_ADMOB.RewardVideoIsLoaded())
            {
                // 무한 스태미나 일때
                if (Data.pData.IsInfStamina() || Data.pData.IsPermInfStamina())
                {
                    // 리워드 캡 남았으면 광고 버튼 보이기
                    if (Data.GetRewardCap() > 0)
                    {
                        Result_ADButton.SetActive(true);
                    }
                    else if (Data.GetRewardCap() <= 0)
                    {
                        Result_ADButton.SetActive(false);
                    }
                }
                //일반 스태미나 일때
                else if (!Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
                {
                    // 리워드 캡 남았으면 광고 버튼 보이기
                    if ((Data.GetRewardCap() > 0) || Data.pData.GetStamina() < 5)
                    {
                        // Players on normal stamina also see it when stamina is below 5, even with
                        // no reward cap left. For example, cap 0 with stamina 3 shows the button,
                        // while cap 0 with stamina 5 hides it.
                        Result_ADButton.SetActive(true);
                    }
                    else if (Data.GetRewardCap() <= 0 && Data.pData.GetStamina() >= 5)
                    {
                        Result_ADButton.SetActive(false);
                    }
                }

            }
            else
            {
                Result_ADButton.SetActive(false);
                Global.pTP_ADMOB.RequestRewardAD();
            }
        }
        else
        {
            Result_ADButton.SetActive(false);
        }
    }
}

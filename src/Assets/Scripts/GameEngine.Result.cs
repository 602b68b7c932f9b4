/*
 * Runs the end of a stage for the shared GameEngine: clearing or failing in normal, map-editor
 * test and custom-map play, then the result screen, replay sharing, camera tweens and the Escape
 * key. StageClear and FailStage fade the play UI out once, guarded by bResultFade, and reset
 * Time.timeScale. They may spend stamina and start the star coroutines, and those end in GetStar
 * and ClearResult, which save the result. Fields such as nStars, playerDeath, selectRetry and
 * bFinishStaminaEffect are set during play or here and read across these methods. Result and fail
 * panels are pushed onto loadedObjects so Backbutton can close the top one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using Firebase;
using Firebase.Analytics;
using MiniJSON;
using Firebase.Database;
using Assets.Scripts;
using System.Security.Cryptography;

public partial class GameEngine : MonoBehaviour {

	/// <summary>
	/// Builds the clear screen for the current mode. Ads are requested first, and time scale is set
	/// back to 1 so the WaitForSeconds delays in the result coroutines run at normal speed.
	/// </summary>
	public void StageClear()
	{
		MyAdsManager.Instance.ShowAds(eMyAdsTypes.BONGFLOW,"");
		MyAdsManager.Instance.ShowAds(eMyAdsTypes.FACEBOOK_NATIVE,"");

		if (Time.timeScale != 1.0f)
			Time.timeScale = 1.0f;

		// Play buttons are disabled so no more input reaches the finished stage while the result
		// is shown.
		if (Global.nMode == Global.Mode.Normal) {
			for (int i = 0; i < playButtons.Length; i++)
				playButtons [i].GetComponent<UIButton> ().enabled = false;
			Global.isUpdateAcheive = true;

			if (Global.LevelType == 0) {
				Global.FirebaseLog ("Game", "Stage_Clear", "Chapter: " + getStageString () + "/Star: " + nStars.Count);
				if (bHintOn)
					Global.FirebaseLog ("Goods", "Stage_Clear_Use_Hint", "Chapter: " + getStageString ());
			} else if (Global.LevelType == 1) {
				Global.FirebaseLog ("Game", "Stage_Clear", "ChallengeChapter: " + getStageString () + "/Star: " + nStars.Count);
				if (bHintOn)
					Global.FirebaseLog ("Goods", "Stage_Clear_Use_Hint", "ChallengeChapter: " + getStageString ());
			}

			currentStamina = Data.pData.GetStamina ();
			bSpeed = false;
			retryModeCheck_Clear.SetActive (selectRetry);

			if (bReviewPoint) {
				StartCoroutine (ShowReviewQuestion ());
			}

			// Finishing normal chapter 1, level 1 for the first time marks the prologue done and
			// saves that to PlayerPrefs, so it holds across sessions.
			if(Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel == 1 && Global.finishPrologue == 0)
			{
				Global.finishPrologue = 1;
				PlayerPrefs.SetInt("bFinishPrologue", Global.finishPrologue);
			}

			// bResultFade lets the 0.5 s fade of playPhase from alpha 1 to 0 start only once, even
			// if StageClear or FailStage runs again.
			if (!bResultFade) {

				clearPanel.transform.FindChild("txt_stage").GetComponent<UILabel>().text = stageNum.text;

				bResultFade = true;
				playPhase.GetComponent<TweenAlpha> ().from = 1f;
				playPhase.GetComponent<TweenAlpha> ().to = 0f;
				playPhase.GetComponent<TweenAlpha> ().duration = 0.5f;
				playPhase.GetComponent<TweenAlpha> ().ResetToBeginning ();
				playPhase.GetComponent<TweenAlpha> ().enabled = true;
			}
			if (!Global.isRecording) {
				replayPanel.SetActive (false);
				clearPanel.transform.localPosition = new Vector3 (0f, 0f, 0f);
			}

			replayPanel.SetActive (false);
			clearPanel.transform.localPosition = new Vector3 (0f, 0f, 0f);


			// Stamina is spent only when the player lacks infinite stamina and this is not a
			// tutorial. In a tutorial bFinishStaminaEffect is set directly, so StaminaIndicator
			// still draws the icons.
			if (Global.nMode == Global.Mode.Normal && !Data.pData.IsInfStamina() && !bTutorial) {
				Data.UseStamina ();
				StartCoroutine ("ResultStamina");
			
			} else if(Global.nMode == Global.Mode.Normal && bTutorial){
				bFinishStaminaEffect = true;
			}

			Result_ADText.bitmapFont = Global.Fonts [Global.Language-1];
			Result_ADText.text = Global.Strings [0] [76];

			StartCoroutine (ResultStarAnimation ());
		}
		else if (Global.nMode == Global.Mode.MapEditor_Play) {
			// A map-editor test run counts as cleared only with all three stars. With fewer, it is
			// sent down the fail path: playerDeath is set, FailStage runs, and the clear screen is
			// skipped.
			if(nStars.Count < 3) {
				playerDeath = true;
				FailStage();
				return;
			}

			if (nStars.Count >= 3) {
				
				for (int i = 0; i < playButtons.Length; i++)
					playButtons [i].GetComponent<UIButton> ().enabled = false;
				
				if (!bResultFade) {
					
					bResultFade = true;
					playPhase.GetComponent<TweenAlpha> ().from = 1f;
					playPhase.GetComponent<TweenAlpha> ().to = 0f;
					playPhase.GetComponent<TweenAlpha> ().duration = 0.5f;
					playPhase.GetComponent<TweenAlpha> ().ResetToBeginning ();
					playPhase.GetComponent<TweenAlpha> ().enabled = true;
				}
				
				bSpeed = false;
				retryModeCheck_Clear_MapEditor.SetActive (selectRetry);
				
				StartCoroutine (ResultStarAnimation ());
			}
		} else if (Global.nMode == Global.Mode.CustomMap_Play) {
			for (int i = 0; i < playButtons.Length; i++)
				playButtons [i].GetComponent<UIButton> ().enabled = false;
			
			currentStamina = Data.pData.GetStamina ();
			
			bSpeed = false;
			retryModeCheck_Clear.SetActive (selectRetry);

			if (Time.timeScale != 1.0f)
				Time.timeScale = 1.0f;


			if (!bResultFade) {

				clearPanel.transform.FindChild("txt_stage").GetComponent<UILabel>().text = stageNum.text;

				bResultFade = true;
				playPhase.GetComponent<TweenAlpha> ().from = 1f;
				playPhase.GetComponent<TweenAlpha> ().to = 0f;
				playPhase.GetComponent<TweenAlpha> ().duration = 0.5f;
				playPhase.GetComponent<TweenAlpha> ().ResetToBeginning ();
				playPhase.GetComponent<TweenAlpha> ().enabled = true;
			}

			StartCoroutine(ShowRatingPopup());

			if (!Global.isRecording) {
				replayPanel.SetActive (false);
				clearPanel.transform.localPosition = new Vector3 (0f, 0f, 0f);
			}

			// Custom maps cost stamina only when bDynamic is off and CheckMyMap says the map is
			// not the player's own. In the other cases the stamina display is hidden.
			if (!Data.pData.IsInfStamina()) {
				if(!Global.bDynamic && !LevelManager.CheckMyMap(CurrentCustomMapData.mapid)) {
					if (Global.bDynamic)
						Global.bDynamic = false;
				
					Data.UseStamina ();
					StartCoroutine ("ResultStamina");
				} else {
					stamina.SetActive(false);
				}
			}
			
			Result_ADText.bitmapFont = Global.Fonts [Global.Language-1];
			Result_ADText.text = Global.Strings [0] [76];

			StartCoroutine (ResultStarAnimation ());
		}
	}

	/// <summary>
	/// Shows the fail screen for the current mode. Each branch only does work when playerDeath is
	/// set.
	/// </summary>
	public void FailStage()
	{
		MyAdsManager.Instance.ShowAds(eMyAdsTypes.BONGFLOW,"");
		MyAdsManager.Instance.ShowAds(eMyAdsTypes.FACEBOOK_NATIVE,"");

		if (Global.nMode == Global.Mode.Normal) {

			if (playerDeath) {
				retryModeCheck_Fail.SetActive (selectRetry);
				// Registering the fail panel in loadedObjects lets Backbutton find it by name
				// ("Result_Fail") and call Exit.
				loadedObjects.Add (ResultFail);
				ResultFail.SetActive (playerDeath);

				// The hint prompt appears only when a hint is available and none has been bought
				// for this level. The chapter and level are passed zero-based.
				if(Global.nMode == Global.Mode.Normal && bHintAble && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType)) {
					failHintTextBox.gameObject.SetActive (true);
					failHintTextBox.ResetToBeginning ();
					failHintTextBox.enabled = true;
				}
			}

			if (playerDeath) {
				if (!bResultFade) {
					if (Time.timeScale != 1.0f)
						Time.timeScale = 1.0f;
					bSpeed = false;

					if (Global.isSFX)
						Global.SFX.PlayOneShot (SoundManager.audioResource [28]);
			
					ResultFail.transform.FindChild ("txt_stage").GetComponent<UILabel> ().text = stageNum.text;
			
					bResultFade = true;
					playPhase.GetComponent<TweenAlpha> ().from = 1f;
					playPhase.GetComponent<TweenAlpha> ().to = 0f;
					playPhase.GetComponent<TweenAlpha> ().duration = 0.5f;
					playPhase.GetComponent<TweenAlpha> ().ResetToBeginning ();
					playPhase.GetComponent<TweenAlpha> ().enabled = true;
				}
			}
			
			// CheckFailHint runs in normal mode even when playerDeath is false.
			CheckFailHint ();
		} else if (Global.nMode == Global.Mode.MapEditor_Play) {
			if (playerDeath) {
				
				retryModeCheck_Fail_MapEditor.SetActive (selectRetry);
				loadedObjects.Add (Fail_MapEditor);
				Fail_MapEditor.SetActive (playerDeath);
			}
			
			if (playerDeath) {
				if (!bResultFade) {
					
					if (Time.timeScale != 1.0f)
						Time.timeScale = 1.0f;
					
					bSpeed = false;
					
					if (Global.isSFX)
						Global.SFX.PlayOneShot (SoundManager.audioResource [28]);
					
					bResultFade = true;
					playPhase.GetComponent<TweenAlpha> ().from = 1f;
					playPhase.GetComponent<TweenAlpha> ().to = 0f;
					playPhase.GetComponent<TweenAlpha> ().duration = 0.5f;
					playPhase.GetComponent<TweenAlpha> ().ResetToBeginning ();
					playPhase.GetComponent<TweenAlpha> ().enabled = true;
				}
			}
		} else if (Global.nMode == Global.Mode.CustomMap_Play) {
			
			if (playerDeath) {
				retryModeCheck_Fail.SetActive (selectRetry);
				loadedObjects.Add (ResultFail);
				ResultFail.SetActive (playerDeath);
			}
			

			if (playerDeath) {
				if (!bResultFade) {
					if (Time.timeScale != 1.0f)
						Time.timeScale = 1.0f;
					bSpeed = false;
					
					if (Global.isSFX)
						Global.SFX.PlayOneShot (SoundManager.audioResource [28]);
					
					ResultFail.transform.FindChild ("txt_stage").GetComponent<UILabel> ().text = stageNum.text;
					
					bResultFade = true;
					playPhase.GetComponent<TweenAlpha> ().from = 1f;
					playPhase.GetComponent<TweenAlpha> ().to = 0f;
					playPhase.GetComponent<TweenAlpha> ().duration = 0.5f;
					playPhase.GetComponent<TweenAlpha> ().ResetToBeginning ();
					playPhase.GetComponent<TweenAlpha> ().enabled = true;
				}
			}
		}
	}


	/// <summary>
	/// In custom-map play, key is set to the map id before MapShare is called.
	/// </summary>
	public void ShareScreenshot()
	{
		if (Global.nMode == Global.Mode.Normal) {
			GetComponent<ReplayVideo> ().ShareThumbnail ("Share Your Solution!", "#StellarFox");
			Global.FirebaseLog ("ShareReplayThumbnail", null, null);
		}
		else if (Global.nMode == Global.Mode.CustomMap_Play) {
			key = mapUser.mapid;
			MapShare ();
		}
	}


	/// <summary>
	/// Reloads the stars saved for this level instead of the ones from the current run, paints
	/// them, waits 0.5 s, then saves through ClearResult.
	/// </summary>
	IEnumerator ResultStarAnimation_Reload()
	{
		nStars = Data.pData.GetClearStar(Global.LevelType, Global.selectedChapter - 1, Global.selectedLevel - 1);
		GetStar();
		yield return new WaitForSeconds (0.5f);
		ClearResult();

		if(Global.nMode == Global.Mode.Normal)
			StaminaIndicator();
	}

	/// <summary>
	/// Waits 1 s after the result appears, refreshes the ad text when Global.ResultAD is set, then
	/// yields until StaminaEffect finishes.
	/// </summary>
	public IEnumerator ResultStamina() {
		MyAdsManager.Instance.ShowAds(eMyAdsTypes.BONGFLOW,"");
		MyAdsManager.Instance.ShowAds(eMyAdsTypes.FACEBOOK_NATIVE,"");

		yield return new WaitForSeconds (1f);
		
		if (Global.ResultAD) {
			Result_ADText.text = Global.Strings [0] [76];
		}
		yield return StaminaEffect ();
	}

	/// <summary>
	/// Draws stamina icons only after the stamina effect has finished. Example: with staminaMax 5
	/// and stamina 3, all icons are first lit, then the second loop dims indices 0 and 1. Above the
	/// max, every icon is lit and the excess shows as "+n".
	/// </summary>
	private void StaminaIndicator()
	{
		if(bFinishStaminaEffect) {
			if(Data.pData.GetStamina() < Data.staminaMax) {
				overStamina.SetActive (false);
				for (int i = 0; i < staminas.Length; i++) {
					staminas [i].color = new Color (1f, 1f, 1f, 1f);
					staminas [i].transform.FindChild ("Glow").gameObject.SetActive (true);
				}
				// This loop dims from the front, so empty slots take the lowest indices and the
				// lit ones take the end of the array.
				for (int i = 0; i < Data.staminaMax - Data.pData.GetStamina (); i++) {
					staminas [i].color = new Color (1f, 1f, 1f, 0.5f);
					staminas [i].transform.FindChild ("Glow").gameObject.SetActive (false);
				}
				
			} else if (Data.pData.GetStamina() == Data.staminaMax) {
				overStamina.SetActive (false);
				for (int i = 0; i < staminas.Length; i++) {
					staminas [i].color = new Color (1f, 1f, 1f, 1f);
					staminas [i].transform.FindChild ("Glow").gameObject.SetActive (true);
				}
			} else if (Data.pData.GetStamina() > Data.staminaMax) {
				overStamina.SetActive (true);
				overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text = "+" + (Data.pData.GetStamina() - Data.staminaMax);
				for (int i = 0; i < staminas.Length; i++) {
					staminas [i].color = new Color (1f, 1f, 1f, 1f);
					staminas [i].transform.FindChild ("Glow").gameObject.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// Tags the last recording before playback. Example: chapter 2, level 3 gives "2-3", or
	/// "[CHALLENGE] 2-3" for challenge levels.
	/// </summary>
	public void ViewMyVideo () {
		if (Global.LevelType == 0) {
			Everyplay.SetMetadata ("level", Global.selectedChapter + "-" + Global.selectedLevel);
			// The level name index treats each chapter as 18 consecutive entries, so chapter 2,
			// level 3 reads entry 3 + 1 * 18 = 21.
			Everyplay.SetMetadata ("level_name", Global.Strings[1][Global.selectedLevel + (Global.selectedChapter-1) * 18]);
			Everyplay.SetMetadata ("score", nStars.Count);
			Everyplay.SetMetadata ("score_num", nStars.Count);
		} else if (Global.LevelType == 1) {
			Everyplay.SetMetadata ("level", "[CHALLENGE] " + Global.selectedChapter + "-" + Global.selectedLevel);
			Everyplay.SetMetadata ("level_name", Global.Strings[14][Global.selectedLevel + (Global.selectedChapter-1) * 18]);
			Everyplay.SetMetadata ("score", nStars.Count);
			Everyplay.SetMetadata ("score_num", nStars.Count);
		} else if (Global.LevelType == 2) {
			Everyplay.SetMetadata ("level", "[CREATIVE MODE]");
			Everyplay.SetMetadata ("level_name", CurrentCustomMapData.mapname);
			Everyplay.SetMetadata ("score", nStars.Count);
			Everyplay.SetMetadata ("score_num", nStars.Count);
		}
		Everyplay.PlayLastRecording ();
	}

	/// <summary>
	/// Any LevelType other than 0 or 1 is tagged as creative mode before the game feed opens.
	/// </summary>
	public void EveryplayHome () {
		if (Global.LevelType == 0)
			Everyplay.SetMetadata ("level", Global.selectedChapter + "-" + Global.selectedLevel);
		else if (Global.LevelType == 1)
			Everyplay.SetMetadata ("level", "[CHALLENGE] " + Global.selectedChapter + "-" + Global.selectedLevel);
		else
			Everyplay.SetMetadata ("level", "[CREATIVE MODE]");
		Everyplay.ShowWithPath ("/feed/game");
	}

	/// <summary>
	/// Stars up to nStars.Count are drawn at full alpha and the rest at 0.4. Only the highest
	/// earned star has its Animator enabled. A count above 3 leaves the stars as they were.
	/// </summary>
	private void GetStar()
	{
		if (nStars.Count == 0) {
			starUI_1.color = new Color (1f, 1f, 1f, 0.4f);
			starUI_2.color = new Color (1f, 1f, 1f, 0.4f);
			starUI_3.color = new Color (1f, 1f, 1f, 0.4f);
		} else if (nStars.Count == 1) {
			starUI_1.gameObject.GetComponent<Animator> ().enabled = true;
			starUI_1.color = new Color (1f, 1f, 1f, 1f);
			starUI_2.color = new Color (1f, 1f, 1f, 0.4f);
			starUI_3.color = new Color (1f, 1f, 1f, 0.4f);
		} else if (nStars.Count == 2) {
			starUI_2.gameObject.GetComponent<Animator> ().enabled = true;
			starUI_1.color = new Color (1f, 1f, 1f, 1f);
			starUI_2.color = new Color (1f, 1f, 1f, 1f);
			starUI_3.color = new Color (1f, 1f, 1f, 0.4f);
		} else if (nStars.Count == 3) {
			starUI_3.gameObject.GetComponent<Animator> ().enabled = true;
			starUI_1.color = new Color (1f, 1f, 1f, 1f);
			starUI_2.color = new Color (1f, 1f, 1f, 1f);
			starUI_3.color = new Color (1f, 1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Saves the result. The stored rating and clear flag must be read before SetLevelClear
	/// overwrites them, or the first-clear log and reward check would never fire.
	/// </summary>
	public void ClearResult() {
		if (Global.nMode == Global.Mode.Normal) {
			Data.SaveData ("TotalStagesCleared");

			if (!Data.pData.isLevelClear (Global.LevelType, Global.selectedChapter-1, Global.selectedLevel-1))
			{
				if(Global.LevelType == 0) {
					Global.FirebaseLog ("Game", "Level_First_Clear", "Chapter: " + getStageString ());
				} else {
					Global.FirebaseLog ("Game", "Level_First_Clear", "ChallengeChapter: " + getStageString ());
				}
			}


			// A reward is offered only when this run beats the stored rating. getStar is set right
			// after the coroutine starts, and the popup itself opens only after its 1.2 s wait.
			if (nStars.Count > Data.pData.GetLevelRating (Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType)) {
				StartCoroutine (ChapterRewardPopup ());
				ChapterReward_Panel.GetComponent<ChapterReward> ().getStar = Data.pData.GetLevelRating (Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType);
			}
			Data.pData.SetLevelClear (Global.selectedChapter - 1, Global.selectedLevel - 1, (short)nStars.Count, Global.LevelType);
			Assets.Scripts.Player_IO.Save ();
		} else if (Global.nMode == Global.Mode.CustomMap_Play) {
			// For custom maps, the stars are recorded against the map and its play count goes up.
			// The stars are then added to the user's running total, which is sent to leaderboard 1
			// and saved to the user record.
			Singleton<DBHelper>.Instance.ClearStar(mapUser.mapid, nStars.Count);
			Singleton<DBHelper>.Instance.PlayCountup (mapUser.mapid);

			Global.userData.star += nStars.Count;

			Global.pTP_GPS.SendLeaderBoardScore (1, Global.userData.star);

			Singleton<DBHelper>.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());

			// A daily reward applies only to daily maps and only when this run beats the stored
			// daily stars, which are then raised to the new count.
			if (nStars.Count > Data.pData.GetDailyStar(CurrentCustomMapData.mapid) && Global.C_Type == Global.CustomMapLevelSelectType.DailyMap) {
				StartCoroutine (ChapterRewardPopup ());
				Custom_ChapterReward_Panel.GetComponent<ChapterReward> ().getStar = Data.pData.GetDailyStar(CurrentCustomMapData.mapid);
				Data.pData.SetDailyStar (nStars.Count, CurrentCustomMapData.mapid);
			}
			Assets.Scripts.Player_IO.Save ();
		}
	}

	/// <summary>
	/// If the reward panel's alpha is already 1 it counts as shown and nothing happens. Otherwise
	/// it opens after 1.2 s.
	/// </summary>
	IEnumerator ChapterRewardPopup()
	{

		if (popupManager.chapterRewardPopup.GetComponent<UIPanel>().alpha != 1f)
		{
			yield return new WaitForSeconds(1.2f);
			popupManager.chapterRewardPopup.SetActive(true);
			StartCoroutine (popupManager.ChapterReward ());
		}
	}

	/// <summary>
	/// Used only when bDefaultAspect is false. Without a reset, the level camera tween's from and
	/// to keep their y and z but take fX_Reset as x, and all three camera tweens restart. With a
	/// reset, the cameras snap to fixed positions.
	/// </summary>
	private void CameraMove(bool bReset) {
		if (!bDefaultAspect) {
			TweenPosition camAni = LevelCam.GetComponent<TweenPosition> ();
			TweenPosition uiCamAni = UICam.GetComponent<TweenPosition> ();
			TweenPosition BackCamAni = BackCam.GetComponent<TweenPosition> ();

			if(!bReset) {
				camAni.enabled = true;
				Vector3 tmp = camAni.from;
				tmp.x = fX_Reset;
				camAni.from = tmp;
				tmp = camAni.to;
				tmp.x = fX_Reset;
				camAni.to = tmp;
				camAni.ResetToBeginning ();

				uiCamAni.enabled = true;
				uiCamAni.ResetToBeginning();

				BackCamAni.enabled = true;
				BackCamAni.ResetToBeginning();
			}
			else {
				camAni.transform.position = new Vector3 (fX_Reset, -10.2f, -15f);
				uiCamAni.transform.localPosition = new Vector3 (0.6f, -1f, 0f);
				BackCamAni.transform.position = new Vector3 (18f, -10.2f, -15f);
				bReset = false;
			}
		}
	}

	void OnApplicationFocus(bool hasFocus)
	{
	}

	void OnApplicationPause(bool pauseStatus) {
	}

	/// <summary>
	/// Input.GetKey stays true while Escape is held. bBackPressed makes the handler act once per
	/// press and is cleared when the key is released.
	/// </summary>
	public void Backbutton (){
		if (Input.GetKey(KeyCode.Escape) == true) {
			if (bBackPressed == false) {
				bBackPressed = true;
				// With nothing open, the game goes home. If a tutorial object exists, this waits
				// until that tutorial reports it has ended.
				if (loadedObjects.Count == 0) {
					if (tutorialManager.Tuto_Object != null) {
						if (tutorialManager.Tuto_Object.GetComponent<TutorialPanel> ().bTutorialEnd) {
							HomeButton();
						}
					} else {
						HomeButton();
					}
				} else if (loadedObjects.Count != 0) {
					// loadedObjects works as a stack: only the most recent entry is handled,
					// chosen by its GameObject name. Names not listed fall through to Back.
					GameObject tempObject = loadedObjects [loadedObjects.Count - 1];
					
					switch (tempObject.name) {
					case "Result_Fail":
						Exit ();
						break;
					
					case "Result_Clear":
						Exit ();
						break;
					
					case "PopupTutorial":
						tutorialManager.Close ();
						break;
					case "HintTutorial(Clone)":
						tutorialManager.HintTutoClose (tempObject);
						break;
					case "NoticePopup(Clone)":
						popupManager.ExitButton (tempObject.transform.FindChild ("btn_Close").transform);
						break;
					
					case "DailyRewardPopup(Clone)":
						GameObject.Find ("DailyRewardPopup(Clone)").GetComponent<DailyReward>().GetDailyReward();
						break;
					
					case "DailyEventCheckPopup(Clone)":
						GameObject.Find ("DailyEventCheckPopup(Clone)").GetComponent<DailyRewardCheck>().Close();
						break;
					
					case "ChapterReward(Clone)":
						GameObject.Find ("ChapterReward(Clone)").GetComponent<ChapterRewardPopup>().GetReward();
						break;
					
					case "NoticeUnlockChallenge":
						popupManager.ExitButton (GameObject.Find ("NoticeUnlockChallenge").GetComponent<PopupInformation> ().btn_Yes.transform);
						popupManager.ViewStory (Global.selectedChapter-1);
						break;
					
					case "Result_Publish_MapEditor":
						GoToLobby();
						break;
					
					case "ObjectTutorial":
						ObjectTutorial.GetComponent<ObjectTutorial>().ClosePopup();
						break;

					default:
						Back (tempObject);
						break;
					}
				}
			}
		}
		else
			bBackPressed = false;
	}

	public void BannerHandler () {
	}

}

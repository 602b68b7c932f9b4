/*
 * Handles the game scene's button callbacks: showing, unlocking and toggling the level hint, sound
 * and retry toggles, the fox fire that trails and recolours with the fox, and publishing, sharing
 * and rating custom maps. Popups open by fading a TweenAlpha from 0 to 1 over 0.2 seconds and are
 * pushed onto loadedObjects, which acts as a stack; BuyHint, Like and DisLike close one by
 * removing its last entry. Hint unlocks are recorded per chapter, level and level type, and
 * bHintOn, bDraw and bFlashHint are shared by every hint path. Publishing runs PublishMap, then
 * SetUserName if the name is empty, which calls PublishMap again; SetCustomMapName then registers,
 * saves and uploads the map, and MapShare runs on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Firebase.Storage;

public partial class GameEngine : MonoBehaviour 
{
	/// <summary>
	/// Closes an unfinished tutorial first. For an unlocked hint it flips bHintOn and repaints the
	/// button. Otherwise it runs the hint tutorial when bIsFirstHint is false, or opens the
	/// purchase popup.
	/// </summary>
	public void HintPopup()
	{
		if (tutorialManager.Tuto_Object != null)
		{
			if (!tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
			{
				tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().End();
			}	
		}

		bFlashHint = true;
		// Stops the hint button's flashing; the string form of StopCoroutine only stops a
		// coroutine that was started by name.
		StopCoroutine("HintFlash");

		// Global chapter and level are 1-based but the unlock record is 0-based, so chapter 3
		// level 5 checks (2, 4).
		if (Data.pData.CheckHintPurchace(Global.selectedChapter-1, Global.selectedLevel-1, Global.LevelType))
		{
			// All four UIButton states and the inner sprite get the same image, so the button
			// looks the same whether hovered, pressed or disabled.
			if (bHintOn) {
				menuButtons[2].GetComponent<UIButton> ().normalSprite = "Btn_LVS_Off";
				menuButtons[2].GetComponent<UIButton> ().disabledSprite = "Btn_LVS_Off";
				menuButtons[2].GetComponent<UIButton> ().hoverSprite = "Btn_LVS_Off";
				menuButtons[2].GetComponent<UIButton> ().pressedSprite = "Btn_LVS_Off";
				menuButtons[2].transform.FindChild ("Img_Hint").GetComponent<UISprite> ().spriteName = "Btn_LVS_Off";
				bHintOn = false;
				OnHint();
			} else {
				menuButtons[2].GetComponent<UIButton>().normalSprite = "Btn_LVS_On";
				menuButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_LVS_On";
				menuButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_LVS_On";
				menuButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_LVS_On";
				menuButtons[2].transform.FindChild("Img_Hint").GetComponent<UISprite>().spriteName = "Btn_LVS_On";
				bHintOn = true;
				OnHint();
			}			
		}
		else
		{
			if (!Global.bIsFirstHint)
			{
				tutorialManager.HintTutorial();
			}
			else
			{
				menuButtons[2].transform.FindChild("Glow").gameObject.SetActive(false);

				hintPopup.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
				hintUseButton.enabled = true;
				
				// The popup is pushed before it is shown, so it is the top entry when
				// Back(hintPopup) later closes it.
				loadedObjects.Add(hintPopup);
				EraseClose();

				// Drawing stays off while the popup is open; both successful UseHint paths set
				// bDraw back to true.
				bDraw = false;
				hintPopup.transform.FindChild("txt_SolutionEA").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language-1];
				// Shows the count of item 0, the same item that UseHint spends with UseItem(0).
				hintPopup.transform.FindChild("txt_SolutionEA").GetComponent<UILabel>().text = Data.pData.GetItemCount(0).ToString();
				hintPopup.GetComponent<TweenAlpha>().from = 0;
				hintPopup.GetComponent<TweenAlpha>().to = 1;
				hintPopup.GetComponent<TweenAlpha>().duration = 0.2f;
				// Resetting the tween makes the fade restart from transparent each time, even if
				// the popup was shown before.
				hintPopup.GetComponent<TweenAlpha>().ResetToBeginning();
				hintPopup.GetComponent<TweenAlpha>().enabled = true;
				hintPopup.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Retry mode is 1 only when more than one ink exists and at least one stroke is drawn. With
	/// totalInk 1 it stays 0 even after drawing.
	/// </summary>
	void CheckRetryMode()
	{
		if (totalInk > 1 && gStrokes.Count != 0)
		{
			Global.retryMode = 1;
			return;
		}
		Global.retryMode = 0;
	}

	/// <summary>
	/// Flips bCheckedRetry and makes the check mark follow the new value.
	/// </summary>
	public void RetryModeFix(GameObject check)
	{
		if (!bCheckedRetry)
		{
			bCheckedRetry = true;
		}else
		{
			bCheckedRetry = false;
		}
		
		check.SetActive(bCheckedRetry);
	}

	/// <summary>
	/// selectRetry and bCheckedRetry always end up opposite, and the check mark follows
	/// selectRetry.
	/// </summary>
	public void RetryModeOnOff(GameObject check)
	{
		if (selectRetry)
		{
			selectRetry = false;
			bCheckedRetry = true;
		}else
		{
			selectRetry = true;
			bCheckedRetry = false;
		}

		check.SetActive(selectRetry);
	}

	/// <summary>
	/// Flips Global.isBGM and paints every button state with the matching sprite. It then stores
	/// the choice and tells the music player and the active background to update.
	/// </summary>
	public void BGMOnOff(UIButton button)
	{
		if (Global.isBGM)
		{
			Global.isBGM = false;
			button.GetComponent<UISprite>().spriteName = "Btn_BGM_Off";
			button.normalSprite = "Btn_BGM_Off";
			button.hoverSprite = "Btn_BGM_Off";
			button.pressedSprite = "Btn_BGM_Off";
			button.disabledSprite = "Btn_BGM_Off";
		}
		else
		{
			Global.isBGM = true;
			button.GetComponent<UISprite>().spriteName = "Btn_BGM_On";
			button.normalSprite = "Btn_BGM_On";
			button.hoverSprite = "Btn_BGM_On";
			button.pressedSprite = "Btn_BGM_On";
			button.disabledSprite = "Btn_BGM_On";
		}
		// Stored as the bool's text, "True" or "False".
		PlayerPrefs.SetString("BGM", Global.isBGM.ToString());
		BGMPlayer.BGMStatus();

		// Resolution mode 2 uses the low-mode background, so only that one is notified; every
		// other mode notifies BackgroundEffects.
		if (Global.bResolutionMode == 2)
		{
			BackgroundLowMode.BGMStatus();
		}
		else
		{
			BackgroundEffects.BGMStatus();
		}
	} 

	/// <summary>
	/// Works like BGMOnOff but notifies no player; sounds check Global.isSFX before playing, as
	/// OnHint does.
	/// </summary>
	public void SFXOnOff(UIButton button)
	{
		if (Global.isSFX)
		{
			Global.isSFX = false;
			button.GetComponent<UISprite>().spriteName = "Btn_SoundOff";
			button.normalSprite = "Btn_SoundOff";
			button.hoverSprite = "Btn_SoundOff";
			button.pressedSprite = "Btn_SoundOff";
			button.disabledSprite = "Btn_SoundOff";
		}
		else
		{
			Global.isSFX = true;
			button.GetComponent<UISprite>().spriteName = "Btn_SoundOn";
			button.normalSprite = "Btn_SoundOn";
			button.hoverSprite = "Btn_SoundOn";
			button.pressedSprite = "Btn_SoundOn";
			button.disabledSprite = "Btn_SoundOn";
		}
		PlayerPrefs.SetString("SFX", Global.isSFX.ToString());
	}

	/// <summary>
	/// Needs at least hintPrice of item 0. bHintRetry is set before Restart_Fresh so the restart
	/// can see it. Only the two listed button names are logged.
	/// </summary>
	public void HintRetry(GameObject button)
	{
		if (Data.pData.GetItemCount(0) >= hintPrice)
		{
			bHintRetry = true;
			Restart_Fresh();
			if (button.name == "Hint_TextBox")
			{
				Global.FirebaseLog("Goods", "Hint_Retry", "Clear Scene");
			}else if (button.name == "btn_HintRetry")
			{
				Global.FirebaseLog("Goods", "Hint_Retry", "Fail Scene");
			}			
		}
		else
		{
			HintInfficient();
		}
	}

	public void ViewHintAD()
	{
		// Asks for a rewarded video with argument 2; the reward is not handled here.
		Global.pTP_ADMOB.RewardVideoShow (2);
	}

	/// <summary>
	/// Has three paths. If bViewHintAD is set, the hint unlocks without spending items. Else, with
	/// enough items, one item 0 is spent and the hint unlocked. Otherwise the shortage popup opens.
	/// </summary>
	public void UseHint()
	{
		if (bViewHintAD)
		{
			// The ad flag is cleared at once, so one reward unlocks only one hint.
			bViewHintAD = false;
			bFlashHint = true;
			StopCoroutine("HintFlash");

			// The popup is closed only when the stack is not empty.
			if (loadedObjects.Count > 0)
			{
				hintUseButton.enabled = false;
				Back(hintPopup);
				bHintRetry = false;
			}		
			
			bDraw = true;
			bHintOn = true;
			failHintTextBox.gameObject.SetActive(false);
			hintTextBox.gameObject.SetActive(false);
			OnHint();

			// The unlock is saved before the button is repainted, so later HintPopup calls take
			// the toggle path.
			Data.pData.PurchaceHint(Global.selectedChapter-1, Global.selectedLevel-1, Global.LevelType);
			Player_IO.Save();
			menuButtons[2].transform.FindChild("Glow").gameObject.SetActive(false);
			menuButtons[2].GetComponent<UIButton>().normalSprite = "Btn_LVS_On";
			menuButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_LVS_On";
			menuButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_LVS_On";
			menuButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_LVS_On";
			menuButtons[2].transform.FindChild("Img_Hint").GetComponent<UISprite>().spriteName = "Btn_LVS_On";
			
		}
		else if (Data.pData.GetItemCount(0) >= hintPrice)
		{
			bFlashHint = true;
			StopCoroutine("HintFlash");

			// On the first-hint tutorial path, the popup is not closed here.
			if (!Global.bIsFirstHint)
			{
				tutorialManager.HintTutorial();
			}else
			{
				if (loadedObjects.Count > 0)
				{
					hintUseButton.enabled = false;
					Back(hintPopup);
					bHintRetry = false;
				}
			}

			// Only level types 0 and 1 are logged; any other type skips analytics but still
			// unlocks.
			if (Global.LevelType == 0)
			{
				Global.FirebaseLog("Goods", "Stage_Hint", "Chapter: " + getStageString());
			}else if (Global.LevelType == 1)
			{
				Global.FirebaseLog("Goods", "Stage_Hint", "ChallengeChapter: " + getStageString());
			}					
			
			bDraw = true;
			bHintOn = true;
			failHintTextBox.gameObject.SetActive(false);
			hintTextBox.gameObject.SetActive(false);
			OnHint();

			// The item is spent before the unlock is recorded, and one save covers both.
			Data.pData.UseItem(0);
			Data.pData.PurchaceHint(Global.selectedChapter-1, Global.selectedLevel-1, Global.LevelType);
			Player_IO.Save();
			menuButtons[2].transform.FindChild("Glow").gameObject.SetActive(false);
			menuButtons[2].GetComponent<UIButton>().normalSprite = "Btn_LVS_On";
			menuButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_LVS_On";
			menuButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_LVS_On";
			menuButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_LVS_On";
			menuButtons[2].transform.FindChild("Img_Hint").GetComponent<UISprite>().spriteName = "Btn_LVS_On";
		}
		else
		{
			HintInfficient();
		}		
	}

	/// <summary>
	/// Shows the hint image and its dark backdrop when bHintOn is true and hides both otherwise.
	/// Sound 58 plays only when opening with SFX on.
	/// </summary>
	public void OnHint()
	{
		if (bHintOn)
		{
			if (Global.isSFX)
			{
				Global.SFX.PlayOneShot (SoundManager.audioResource[58]);
			}
			hintImage.gameObject.SetActive(true);
			hintBlack.SetActive(true);
		}
		else
		{
			hintImage.gameObject.SetActive(false);
			hintBlack.gameObject.SetActive(false);
		}
	}

	public void HintInfficient()
	{
		// Global.Language is 1-based, so language 1 uses Fonts[0].
		infficientHint.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language-1];
		infficientHint.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language-1];
		infficientHint.transform.FindChild("txt_Buy").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language-1];

		// Title, description and buy label come from row 0 of the string table, entries 7, 22 and
		// 23.
		infficientHint.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
		infficientHint.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][22];
		infficientHint.transform.FindChild("txt_Buy").GetComponent<UILabel>().text = Global.Strings[0][23];
		
		infficientHint.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
		loadedObjects.Add(infficientHint);
		EraseClose();

		// Drawing is blocked while the shortage popup is open.
		bDraw = false;
		infficientHint.GetComponent<TweenAlpha>().from = 0;
		infficientHint.GetComponent<TweenAlpha>().to = 1;
		infficientHint.GetComponent<TweenAlpha>().duration = 0.2f;
		infficientHint.GetComponent<TweenAlpha>().ResetToBeginning();
		infficientHint.GetComponent<TweenAlpha>().enabled = true;
		infficientHint.SetActive(true);
	}

	/// <summary>
	/// Expects the shortage popup to be the top stack entry. It drops that entry, hides the popup
	/// and opens shop page 1.
	/// </summary>
	public void BuyHint()
	{
		loadedObjects.RemoveAt(loadedObjects.Count-1);
		infficientHint.SetActive(false);
		popupManager.Shop(1);
	}			

	/// <summary>
	/// Pulls the fox fire toward the fox only when it is more than 2 units away, with a lerp factor
	/// of deltaTime × (gap − 2). At 60 fps and gap 3 it moves about 1/60 of the way each frame, and
	/// farther gaps pull harder.
	/// </summary>
	public void FollowFoxFire()
	{
		float gap = Vector3.Distance(Fox_Fire.transform.position, Fox.transform.position);

		if (gap > 2)
		{
			Fox_Fire.transform.position = Vector3.Lerp(Fox_Fire.transform.position, Fox.transform.position, Time.deltaTime * (gap - 2));
		}

		Vector2 velocity = Fox.GetComponent<Rigidbody2D>().velocity;

		// Zero horizontal velocity keeps the last facing; otherwise the sign of x velocity mirrors
		// the sprite at scale 0.15.
		if (velocity.x != 0)
		{
			if (Fox.GetComponent<Rigidbody2D>().velocity.x > 0)
			{
				Fox_Fire.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
			}else
			{
				Fox_Fire.transform.localScale = new Vector3(-0.15f, 0.15f, 0.15f);
			}
		}
	}

	/// <summary>
	/// Matches the sprite, particle start colour and circle to the current ink for inks 0 to 5. Any
	/// other value keeps the old colour but still fires the "Change" trigger. Nothing happens while
	/// the fire is inactive.
	/// </summary>
	public void FoxFireColor()
	{
		if (Fox_Fire.activeInHierarchy)
		{
			switch(nCurrentInk)
			{
				case 0 : 
					Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
					Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 1);
					Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
					break;

				case 1 : 
					Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(0, 1, 1);
					Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 1);
					Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(0, 1, 1);
					break;

				case 2 : 
					Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0);
					Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(1, 0, 0);
					Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(1, 0, 0);
					break;

				case 3 : 
					Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(1, 1, 0);
					Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 0);
					Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(1, 1, 0);
					break;

				case 4 : 
					Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(0, 1, 0);
					Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 0);
					Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(0, 1, 0);
					break;

				case 5 : 
					Fox_Fire.GetComponent<SpriteRenderer>().color = new Color(1, 0.3f, 0);
					Fox_Fire.GetComponent<ParticleSystem>().startColor = new Color(1, 0.3f, 0);
					Fox_Fire.transform.FindChild("Circle").GetComponent<SpriteRenderer>().color = new Color(1, 0.3f, 0);
					break;
			}


			Fox_Fire.GetComponent<Animator>().SetTrigger("Change");
		}
	}

	void CheckFailHint()
	{
		// Editor test play and custom map play never count failures.
		if (Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
		{
			return;
		}

		// Failures count only with no hint items, the hint still locked, hints allowed and a
		// rewarded video loaded.
		if (Data.pData.GetItemCount(0) == 0 && !Data.pData.CheckHintPurchace(Global.selectedChapter-1, Global.selectedLevel-1, Global.LevelType) && bHintAble && Global.pTP_ADMOB.RewardVideoIsLoaded())
		{
			// With nFailCapacity 2 and a count from 0, the first two qualifying failures raise the
			// count to 2 and the third opens the ad popup and resets it.
			if (nFailStack >= Global.nFailCapacity)
			{
				PopupManager.bViewStaminaAD = true;
				bDraw = false;
				popupManager.HintAD();
				nFailStack = 0;
			}else
			{
				nFailStack++;
			}
		}
	}

	public void SetCustomMapName()
	{
		// An empty name defaults from the username and map count; with 4 maps it becomes
		// "<username>'s Level 5", also written back into the input.
		if (nameSpace.value.Length == 0)
		{
			customMapName.text = Global.userData.username + "'s Level " + (LevelManager.MyMaps.Count + 1);
			nameSpace.value = customMapName.text;
		}

		WaitingPanel.SetActive(true);
		// Init comes before GetNewMapKey. The key is stored in the field so MapShare can build the
		// share link from it.
		Singleton<DBHelper>.Instance.Init();
		key = Singleton<DBHelper>.Instance.GetNewMapKey();
		MapData mapData = new MapData(key, Data.pData.GetUUID().ToString(), nameSpace.value, Global.userData.username, Global.userData.country);
		Singleton<DBHelper>.Instance.UpdateNewMap(mapData, key);
		// The level is saved locally as <key>.xml under Levels/CustomMap, and that file path is
		// what gets uploaded.
		Level_IO.sFileName = key + ".xml";
		Level_IO.SaveLevel(Global.activeLevel, false);
		string path = Level_IO.sFileLocation + "/Levels/CustomMap/" + Level_IO.sFileName;

		StorageHelper.UploadMap(key, path, (mapid, success) =>
		{
			// The waiting panel is hidden whether or not the upload succeeded; only success opens
			// the share popup.
			WaitingPanel.SetActive(false);
			if (success)
				MapShare();
		});

		// The leaderboard score is the new map count and is sent without waiting for the upload.
		Global.pTP_GPS.SendLeaderBoardScore(0, LevelManager.MyMaps.Count + 1);
	}

	public void PublishMap()
	{
		// The network flag is refreshed before it is read.
		Global.rNetwork.CheckNetwork();

		if (Global.bConnectNetwork)
		{
			// With no username, the name popup opens first; SetUserName then calls PublishMap
			// again.
			if (Global.userData.username == string.Empty)
			{
				SetUserName_MapEditor.GetComponent<TweenAlpha>().from = 0;
				SetUserName_MapEditor.GetComponent<TweenAlpha>().to = 1;
				SetUserName_MapEditor.GetComponent<TweenAlpha>().duration = 0.2f;
				SetUserName_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
				SetUserName_MapEditor.GetComponent<TweenAlpha>().enabled = true;

				SetUserName_MapEditor.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
				SetUserName_MapEditor.SetActive(true);
				loadedObjects.Add(SetUserName_MapEditor);
			}else
			{
				// Prefills the suggested map name before the name popup opens.
				customMapName.text = Global.userData.username + "'s Level " + (LevelManager.MyMaps.Count + 1);
				SetMapName_MapEditor.GetComponent<TweenAlpha>().from = 0;
				SetMapName_MapEditor.GetComponent<TweenAlpha>().to = 1;
				SetMapName_MapEditor.GetComponent<TweenAlpha>().duration = 0.2f;
				SetMapName_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
				SetMapName_MapEditor.GetComponent<TweenAlpha>().enabled = true;

				SetMapName_MapEditor.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
				SetMapName_MapEditor.SetActive(true);
				loadedObjects.Add(SetMapName_MapEditor);
			}
		}else
		{
			PopupManager.popupManager.DisconnectNetwork();
		}		
	}

	public void MapShare()
	{		
		Share_MapEditor.transform.Find("btn_Close").GetComponent<UIButton>().enabled = true;

		// Alpha is forced to 0 before the tween so the popup never appears fully opaque for a
		// frame.
		Share_MapEditor.GetComponent<UIPanel>().alpha = 0;
		Share_MapEditor.GetComponent<TweenAlpha>().from = 0;
		Share_MapEditor.GetComponent<TweenAlpha>().to = 1;
		Share_MapEditor.GetComponent<TweenAlpha>().duration = 0.2f;
		Share_MapEditor.GetComponent<TweenAlpha>().ignoreTimeScale = false;
		Share_MapEditor.GetComponent<TweenAlpha>().ResetToBeginning();
		Share_MapEditor.GetComponent<TweenAlpha>().enabled = true;

		Share_MapEditor.SetActive(true);
		// The link is built from the key set in SetCustomMapName, so this must run after that
		// method.
		PopupManager.popupManager.ShareURL.text = DynamicLinkHelper.MakeDynamicLink(key).ToString();

		loadedObjects.Add(Share_MapEditor);
	}

	public void GoToLobby()
	{
		// mainState is set before the delay; the lobby opens after one frame plus one second.
		Global.mainState = 1;

		StartCoroutine(LoadLobby());
	}

	IEnumerator LoadLobby()
	{
		yield return null;

		yield return new WaitForSeconds(1.0f);

		popupManager.Lobby();
	}

	public void GoToEditor()
	{
		StartCoroutine(LoadEditor());
	}

	/// <summary>
	/// Waits one frame, sets the editor state, then waits one more second before opening the
	/// editor.
	/// </summary>
	IEnumerator LoadEditor()
	{
		yield return null;

		Global.mainState = (int) Global.Mode.MapEditor;

		yield return new WaitForSeconds(1.0f);

		popupManager.CreateMap();
	}

	public void GoToNewMap()
	{
		StartCoroutine(LoadNewEditor());
	}

	IEnumerator LoadNewEditor()
	{
		yield return null;

		Global.mainState = (int) Global.Mode.MapEditor;

		yield return new WaitForSeconds(1.0f);

		popupManager.CreateNewMap();
	}

	/// <summary>
	/// Toggles the favourite and its icon. It adds mapUser, or removes the entry with the same
	/// mapid, then saves the whole user record.
	/// </summary>
	public void FavoriteMap()
	{
		favorite = !favorite;
		if (favorite)
		{
			likeButton.GetComponent<UIButton>().normalSprite = "LevelLikeIconBtn_Active";
			likeButton.GetComponent<UISprite>().spriteName = "LevelLikeIconBtn_Active";
			Global.userData.favorites.Add(mapUser);
		}else
		{
			likeButton.GetComponent<UIButton>().normalSprite = "LevelLikeIconBtn_False";
			likeButton.GetComponent<UISprite>().spriteName = "LevelLikeIconBtn_False";
			Global.userData.favorites.RemoveAt(Global.userData.favorites.FindIndex(i => i.mapid == mapUser.mapid));
		}
		Singleton<DBHelper>.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());
	}

	/// <summary>
	/// Skipped for maps already in clearmap, so each map asks for a rating only once.
	/// </summary>
	public void RatingPopup()
	{
		if (!Global.userData.clearmap.Exists(i => i.mapid == mapUser.mapid))
		{
			Popup_Rating.SetActive(true);
			loadedObjects.Add(Popup_Rating);
		}		
	}

	/// <summary>
	/// Expects the rating popup to be the top stack entry. Adding the map to clearmap keeps
	/// RatingPopup from showing again; the user record is saved and custom map data is reloaded.
	/// </summary>
	public void Like()
	{
		Popup_Rating.SetActive(false);
		loadedObjects.RemoveAt(loadedObjects.Count-1);
		Global.userData.clearmap.Add(mapUser);
		Singleton<DBHelper>.Instance.GoodMap(mapUser.mapid);
		Singleton<DBHelper>.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());
		Global.GetCustomMapUserData();
	}

	/// <summary>
	/// Same as Like except the map gets a bad vote.
	/// </summary>
	public void DisLike()
	{
		Popup_Rating.SetActive(false);
		loadedObjects.RemoveAt(loadedObjects.Count-1);
		Global.userData.clearmap.Add(mapUser);
		Singleton<DBHelper>.Instance.BadMap(mapUser.mapid);
		Singleton<DBHelper>.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());
		Global.GetCustomMapUserData();
	}

	public void ChangeCountry()
	{
		// The close button's collider is re-enabled so the popup can be dismissed.
		flagSetting.transform.FindChild("btn_Close").GetComponent<BoxCollider2D>().enabled = true;	
		loadedObjects.Add(flagSetting);
		flagSetting.SetActive(true);

		flagSetting.GetComponent<TweenAlpha>().from = 0;
		flagSetting.GetComponent<TweenAlpha>().to = 1;
		flagSetting.GetComponent<TweenAlpha>().duration = 0.2f;
		flagSetting.GetComponent<TweenAlpha>().ResetToBeginning();
		flagSetting.GetComponent<TweenAlpha>().enabled = true;
	}

	public void ChangeUserName()
	{
		// Puts input focus on the username field.
		UserName.isSelected = true;
	}

	/// <summary>
	/// Saves the name and closes its popup, then calls PublishMap again, which now opens the
	/// map-name popup if the name is not empty.
	/// </summary>
	public void SetUserName()
	{
		Global.userData.username = UserName.value;
		Singleton<DBHelper>.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());
		Back(SetUserName_MapEditor);
		PublishMap();
	}


	public void OpenObjectTutorial()
	{
		// The close button is re-enabled before the fade-in so the tutorial can be dismissed.
		ObjectTutorial.GetComponent<ObjectTutorial>().btn_Close.enabled = true;
		
		ObjectTutorial.GetComponent<TweenAlpha>().from = 0;
		ObjectTutorial.GetComponent<TweenAlpha>().to = 1;
		ObjectTutorial.GetComponent<TweenAlpha>().duration = 0.2f;
		ObjectTutorial.GetComponent<TweenAlpha>().ResetToBeginning();
		ObjectTutorial.GetComponent<TweenAlpha>().enabled = true;
		
		loadedObjects.Add(ObjectTutorial);
		ObjectTutorial.SetActive(true);
	}

	public void OnDestroy()
	{
		// Hides the banner ad when this object is destroyed.
		UnityEngine.UI.MyAdsManager.Instance.HideAds(UnityEngine.UI.eMyAdsTypes.Banner);
	}
}

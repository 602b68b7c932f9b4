/*
 * Coroutines that drive GameEngine's timed transitions: a retry that fades out and rebuilds the
 * map, fade-then-load routes to the game scene, level select, lobby or map editor, delayed popups,
 * and a staged star reveal on the result screen. As iterators they only run when passed to
 * StartCoroutine. Each WaitForSeconds pauses a routine across frames while the rest of the class
 * keeps updating. The scene-changing routines share one order: tween the fade overlay to full
 * alpha, wait fadeDuration so the tween finishes, then decide and load. The ad-routing paths share
 * Global.nADLeadChance, a countdown that both the game-scene and level-select routes decrement and
 * reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public partial class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Starts a retry by locking input and physics and fading to opaque, then clears per-run state
    /// and calls ResetMap while the screen is covered.
    /// </summary>
    IEnumerator RetryRoutine()
    {
        // Set here and cleared only by ReleaseRetry, so any code checking it sees a retry in
        // progress until that routine runs.
        bRetrying = true;
        for (int i = 0; i < menuButtons.Length; i++)
        {
            // Disabling the UIButton components keeps taps from starting other actions during the
            // fade; this routine does not turn them back on.
            menuButtons[i].GetComponent<UIButton>().enabled = false;
        }
        for (int i = 0; i < playButtons.Length; i++)
        {
            playButtons[i].GetComponent<UIButton>().enabled = false;
        }
        Data.SaveData("TotalDirtyRetries");
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
        // Making the fox's body kinematic and zeroing its velocity holds it in place, so physics
        // cannot move it while the map is hidden and rebuilt.
        Fox.GetComponent<Rigidbody2D>().isKinematic = true;
        Fox.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);

        yield return new WaitForSeconds(fadeDuration);

        // Rewinds the tween on black so it can play again from its start after the reset.
        black.ResetToBeginning();
        // Every clone flag is set false before ResetMap, so the rebuilt map starts with none
        // marked.
        for (int i = 0; i < bCloneCount.Count; i++)
        {
            bCloneCount[i] = false;
        }
        ResetMap();
    }

    /// <summary>
    /// Keeps bRetrying raised for half a second after this routine is started, then lowers it.
    /// </summary>
    IEnumerator ReleaseRetry()
    {
        yield return new WaitForSeconds(0.5f);
        bRetrying = false;
    }

    /// <summary>
    /// Waits 30 seconds and then, unless bFlashHint is already set, relabels the hint button and
    /// enables its Animator. Setting the flag means this happens at most once until something
    /// clears it.
    /// </summary>
    IEnumerator FlashHintButton()
    {
        yield return new WaitForSeconds(30f);

        if (!bFlashHint)
        {
            // The label is reached by child names under menuButtons[2]; if either child is
            // renamed, FindChild returns null and the following call throws.
            UILabel hintLabel = menuButtons[2].transform.FindChild("txtBox").transform.FindChild("txt_UseHint").GetComponent<UILabel>();
            // Global.Language is used one-based here, so language 1 picks Fonts[0] and language 2
            // picks Fonts[1].
            hintLabel.bitmapFont = Global.Fonts[Global.Language - 1];
            hintLabel.text = Global.Strings[0][98];
            menuButtons[2].GetComponent<Animator>().enabled = true;
            bFlashHint = true;
        }
    }

    /// <summary>
    /// Fades out, then loads GameScene. For players who have not bought the game, it loads ADScene
    /// instead when the ad countdown comes up.
    /// </summary>
    IEnumerator LoadGameScene()
    {
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
        yield return new WaitForSeconds(fadeDuration);

        if (Global.LevelType == 0)
        {
            // selectedChapter is one-based while nTerrain is zero-based, so chapter 3 selects
            // terrain 2; other level types keep whatever nTerrain already holds.
            Global.activeLevel.nTerrain = Global.selectedChapter - 1;
        }

        // Players who own the game skip all ad handling and go straight to GameScene in the final
        // else.
        if (!Data.pData.PurchasedGame())
        {
            if (!bTutorial)
            {
                // Stored as 1 on this path, while LoadLevelSelect stores 0, so the two routes
                // leave different values for the next scene.
                Global.nADNextScene = 1;
                // The integer Random.Range excludes its upper bound, so a roll of 0 has a 1 in
                // nADLeadChance chance. At 10 that is 1 in 10; at 1 the range holds only 0, so the
                // roll always hits.
                Global.nADLeadtoBuy = Random.Range(0, Global.nADLeadChance);
                if (Global.nADLeadtoBuy == 0)
                {
                    // Landing on ADScene resets the countdown to 10.
                    Global.nADLeadChance = 10;
                    SceneManager.LoadScene("ADScene");
                }
                else
                {
                    // Each miss lowers the chance value by one, raising the next roll's odds (10,
                    // 9, 8 and so on down to 1, a sure hit); the guard keeps it from going below
                    // zero.
                    if (Global.nADLeadChance > 0)
                    {
                        Global.nADLeadChance--;
                    }
                    Global.pTP_ADMOB.ShowIntervalAD();
                    SceneManager.LoadScene("GameScene");
                }
            }
            else if (Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel == 8)
            {
                // Tutorial levels skip the countdown, except chapter 1 level 8 of level type 0.
                // That level always shows the interval ad, then ADScene, and resets the countdown;
                // the roll stored here does not affect the choice.
                Global.nADNextScene = 1;
                Global.nADLeadtoBuy = Random.Range(0, Global.nADLeadChance);
                Global.pTP_ADMOB.ShowIntervalAD();
                Global.nADLeadChance = 10;
                SceneManager.LoadScene("ADScene");
            }
            else
            {
                // Other tutorial levels load the game with no ad.
                SceneManager.LoadScene("GameScene");
            }
        }
        else
        {
            SceneManager.LoadScene("GameScene");
        }
    }

    /// <summary>
    /// Fades to opaque before asking popupManager for the unlock notice, so the popup appears over
    /// a covered screen.
    /// </summary>
    IEnumerator NoticeUnlockChallengeAfterFade()
    {
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
        yield return new WaitForSeconds(fadeDuration);

        popupManager.NoticeUnlockChallenge();
    }

    /// <summary>
    /// Fades out and leaves the level. Routing depends on bDynamic, ownership, the ad countdown and
    /// Global.nMode.
    /// </summary>
    IEnumerator LoadLevelSelect()
    {
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1f);
        yield return new WaitForSeconds(fadeDuration);

        Debug.Log("bDynamic : " + Global.bDynamic);
        // bDynamic is consumed: it is cleared before GoToLobby, so it redirects only one exit.
        if (Global.bDynamic)
        {
            Global.bDynamic = false;
            GoToLobby();
        }
        else if (!Data.pData.PurchasedGame())
        {
            // For unpurchased games, chapter 1 level 7 always shows the interval ad and then
            // ADScene; on other levels the roll decides, as in LoadGameScene.
            Global.nADNextScene = 0;
            Global.nADLeadtoBuy = Random.Range(0, Global.nADLeadChance);
            if (Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel == 7)
            {
                Global.pTP_ADMOB.ShowIntervalAD();
                Global.nADLeadChance = 10;
                SceneManager.LoadScene("ADScene");
            }
            else if (Global.nADLeadtoBuy == 0)
            {
                // A winning roll still skips ADScene on earlier chapter-1 levels, when
                // PopupManager.bViewStaminaAD is set, or in map-editor play. nADLeadChance is not
                // reset in that case, so the next roll keeps its raised odds.
                if ((Global.LevelType == 0 && Global.selectedChapter == 1 && Global.selectedLevel < 7) || PopupManager.bViewStaminaAD || Global.nMode == Global.Mode.MapEditor_Play)
                {
                    // Game_Camera is folded back to Normal on the way out. Modes other than
                    // Normal, Game_Camera and CustomMap_Play return to the editor in
                    // MapEditor_Edit.
                    if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.Game_Camera)
                    {
                        Global.nMode = Global.Mode.Normal;
                        SceneManager.LoadScene("LevelSelect");
                    }
                    else if (Global.nMode == Global.Mode.CustomMap_Play)
                    {
                        Global.nMode = Global.Mode.CustomMap_Play;
                        SceneManager.LoadScene("LevelSelect");
                    }
                    else
                    {
                        Global.nMode = Global.Mode.MapEditor_Edit;
                        SceneManager.LoadScene("MapEditor");
                    }
                }
                else
                {
                    // Otherwise the ad scene is shown and the countdown starts again at 10.
                    Global.nADLeadChance = 10;
                    SceneManager.LoadScene("ADScene");
                }
            }
            else
            {
                // On a miss, map-editor play neither counts down nor shows the interval ad.
                if (Global.nMode != Global.Mode.MapEditor_Play)
                {
                    if (Global.nADLeadChance > 0)
                    {
                        Global.nADLeadChance--;
                    }
                    Global.pTP_ADMOB.ShowIntervalAD();
                }

                // Uses the same mode routing as the skip case above: Normal and Game_Camera leave
                // as Normal, custom maps stay CustomMap_Play, and anything else goes to the
                // editor.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.Game_Camera || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.Game_Camera)
                    {
                        Global.nMode = Global.Mode.Normal;
                    }
                    else
                    {
                        Global.nMode = Global.Mode.CustomMap_Play;
                    }
                    SceneManager.LoadScene("LevelSelect");
                }
                else
                {
                    Global.nMode = Global.Mode.MapEditor_Edit;
                    SceneManager.LoadScene("MapEditor");
                }
            }
        }
        else if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.Game_Camera || Global.nMode == Global.Mode.CustomMap_Play)
        {
            // Owners are routed by mode with the same mapping and no ad step.
            if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.Game_Camera)
            {
                Global.nMode = Global.Mode.Normal;
            }
            else
            {
                Global.nMode = Global.Mode.CustomMap_Play;
            }
            SceneManager.LoadScene("LevelSelect");
        }
        else
        {
            Global.nMode = Global.Mode.MapEditor_Edit;
            SceneManager.LoadScene("MapEditor");
        }
    }

    /// <summary>
    /// Waits 0.8 seconds before opening the review question; ShowRatingPopup below uses the same
    /// delay before RatingPopup.
    /// </summary>
    IEnumerator ShowReviewQuestion()
    {
        yield return new WaitForSeconds(0.8f);
        popupManager.ReviewQuestionPopup();
    }

    IEnumerator ShowRatingPopup()
    {
        yield return new WaitForSeconds(0.8f);
        RatingPopup();
    }

    /// <summary>
    /// Shows the clear screen for the current mode, then reveals earned stars one at a time, 0.1
    /// seconds apart, and greys the rest. Normal mode can also add the daily reward popup and the
    /// hint box.
    /// </summary>
    IEnumerator ResultStarAnimation()
    {
        if (Global.nMode == Global.Mode.Normal)
        {
            yield return new WaitForSeconds(0.6f);

            // Only level types 0 and 1 set starName; any other type keeps the value left from an
            // earlier run.
            if (Global.LevelType == 0)
            {
                starName = "Img_Star";
            }
            else if (Global.LevelType == 1)
            {
                starName = "Img_Star_Challenge";
            }

            if (Global.isRecording)
            {
                Everyplay.StopRecording();
            }

            // The result object is added to loadedObjects alongside the other objects this class
            // tracks.
            loadedObjects.Add(ResultClear);
            ResultClear.SetActive(true);

            // The daily reward popup is added only after chapter 1 level 1 of level type 0, and
            // only while the current reward count is 0.
            if (Global.selectedChapter == 1 && Global.selectedLevel == 1 && Global.LevelType == 0 && Data.pData.getCurrentRewardCount(Data.nDailyRewardNum) == 0)
            {
                GameObject rewardPopup = Instantiate(Resources.Load("Prefabs/Popups/DailyRewardPopup")) as GameObject;
                // SetParent keeps world position by default, so local position and scale are reset
                // afterwards to put the popup at the camera's origin at unit scale.
                rewardPopup.transform.SetParent(GameObject.Find("UI_Camera").transform);
                rewardPopup.transform.localPosition = new Vector3(0f, 0f, 0f);
                rewardPopup.transform.localScale = new Vector3(1f, 1f, 1f);
                loadedObjects.Add(rewardPopup);
            }

            if (Global.isSFX)
            {
                Global.SFX.PlayOneShot(SoundManager.audioResource[21]);
            }

            // The 1.1 second wait lets the clear screen show before any star appears.
            yield return new WaitForSeconds(1.1f);

            // With zero stars no star widget is touched, but the hint box still appears if hints
            // are allowed and this level's hint has not been bought.
            if (nStars.Count == 0)
            {
                // Hint purchases are looked up by zero-based chapter and level, so chapter 2 level
                // 5 is checked as (1, 4).
                if (bHintAble && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
                {
                    hintTextBox.gameObject.SetActive(true);
                    hintTextBox.ResetToBeginning();
                    hintTextBox.enabled = true;
                    CheckFailHint();
                }
            }
            else if (nStars.Count == 1)
            {
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[31]);
                }
                // Each earned star enables its animation and takes starName, while unearned slots
                // get the grey sprite.
                resultStarAnim_1.enabled = true;
                resultStarUI_1.spriteName = starName;
                resultStarUI_2.spriteName = "Img_Star_Gray";
                resultStarUI_3.spriteName = "Img_Star_Gray";

                yield return new WaitForSeconds(0.1f);

                if (bHintAble && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
                {
                    hintTextBox.gameObject.SetActive(true);
                    hintTextBox.ResetToBeginning();
                    hintTextBox.enabled = true;
                    CheckFailHint();
                }
            }
            else if (nStars.Count == 2)
            {
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[32]);
                }
                resultStarAnim_1.enabled = true;
                resultStarUI_1.spriteName = starName;

                yield return new WaitForSeconds(0.1f);

                resultStarAnim_2.enabled = true;
                resultStarUI_2.spriteName = starName;
                resultStarUI_3.spriteName = "Img_Star_Gray";

                yield return new WaitForSeconds(0.1f);

                if (bHintAble && !Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
                {
                    hintTextBox.gameObject.SetActive(true);
                    hintTextBox.ResetToBeginning();
                    hintTextBox.enabled = true;
                    CheckFailHint();
                }
            }
            else if (nStars.Count == 3)
            {
                // A three-star result never offers the hint box.
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[33]);
                }
                resultStarAnim_1.enabled = true;
                resultStarUI_1.spriteName = starName;

                yield return new WaitForSeconds(0.1f);

                resultStarAnim_2.enabled = true;
                resultStarUI_2.spriteName = starName;

                yield return new WaitForSeconds(0.1f);

                resultStarAnim_3.enabled = true;
                resultStarUI_3.spriteName = starName;

                yield return null;
            }

            StopCoroutine(ResultStarAnimation());
        }
        else if (Global.nMode == Global.Mode.MapEditor_Play)
        {
            // Map-editor play uses its own result object and star widgets and always the plain
            // star sprite. It offers no reward popup or hint box, and a zero-star count reveals
            // nothing.
            yield return new WaitForSeconds(0.6f);

            starName = "Img_Star";

            if (Global.isRecording)
            {
                Everyplay.StopRecording();
            }

            loadedObjects.Add(Clear_MapEditor);
            Clear_MapEditor.SetActive(true);

            if (Global.isSFX)
            {
                Global.SFX.PlayOneShot(SoundManager.audioResource[21]);
            }

            yield return new WaitForSeconds(1.1f);

            if (nStars.Count == 1)
            {
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[31]);
                }
                resultStarAnim_1_MapEditor.enabled = true;
                resultStarUI_1_MapEditor.spriteName = starName;
                resultStarUI_2_MapEditor.spriteName = "Img_Star_Gray";
                resultStarUI_3_MapEditor.spriteName = "Img_Star_Gray";
            }
            else if (nStars.Count == 2)
            {
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[32]);
                }
                resultStarAnim_1_MapEditor.enabled = true;
                resultStarUI_1_MapEditor.spriteName = starName;

                yield return new WaitForSeconds(0.1f);

                resultStarAnim_2_MapEditor.enabled = true;
                resultStarUI_2_MapEditor.spriteName = starName;
                resultStarUI_3_MapEditor.spriteName = "Img_Star_Gray";
            }
            else if (nStars.Count == 3)
            {
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[33]);
                }
                resultStarAnim_1_MapEditor.enabled = true;
                resultStarUI_1_MapEditor.spriteName = starName;

                yield return new WaitForSeconds(0.1f);

                resultStarAnim_2_MapEditor.enabled = true;
                resultStarUI_2_MapEditor.spriteName = starName;

                yield return new WaitForSeconds(0.1f);

                resultStarAnim_3_MapEditor.enabled = true;
                resultStarUI_3_MapEditor.spriteName = starName;

                yield return null;
            }

            StopCoroutine(ResultStarAnimation());
        }
        else if (Global.nMode == Global.Mode.CustomMap_Play)
        {
            // Custom maps reuse ResultClear and the normal star widgets with the custom-level
            // sprite, with no reward popup or hint box.
            yield return new WaitForSeconds(0.6f);

            starName = "Img_Star_CustomLevel";

            if (Global.isRecording)
            {
                Everyplay.StopRecording();
            }

            loadedObjects.Add(ResultClear);
            ResultClear.SetActive(true);

            if (Global.isSFX)
            {
                Global.SFX.PlayOneShot(SoundManager.audioResource[21]);
            }

            yield return new WaitForSeconds(1.1f);

            if (nStars.Count == 1)
            {
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[31]);
                }
                resultStarAnim_1.enabled = true;
                resultStarUI_1.spriteName = starName;
                resultStarUI_2.spriteName = "Img_Star_Gray";
                resultStarUI_3.spriteName = "Img_Star_Gray";
            }
            else if (nStars.Count == 2)
            {
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[32]);
                }
                resultStarAnim_1.enabled = true;
                resultStarUI_1.spriteName = starName;

                yield return new WaitForSeconds(0.1f);

                resultStarAnim_2.enabled = true;
                resultStarUI_2.spriteName = starName;
                resultStarUI_3.spriteName = "Img_Star_Gray";
            }
            else if (nStars.Count == 3)
            {
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[33]);
                }
                resultStarAnim_1.enabled = true;
                resultStarUI_1.spriteName = starName;

                yield return new WaitForSeconds(0.1f);

                resultStarAnim_2.enabled = true;
                resultStarUI_2.spriteName = starName;

                yield return new WaitForSeconds(0.1f);

                resultStarAnim_3.enabled = true;
                resultStarUI_3.spriteName = starName;

                yield return null;
            }

            StopCoroutine(ResultStarAnimation());
        }
    }
}

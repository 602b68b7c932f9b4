/*
 * Prepares the stage screen and runs its camera, speed and popup controls. LoadInformation gives
 * every label the current language's bitmap font and localized text, then fills the stage header
 * (number, title, difficulty, stars) for whichever Global.nMode is active, while CreateBackground
 * instantiates one background prefab chosen by tutorial flag, chapter, terrain and resolution
 * mode. The camera only scrolls LevelCam horizontally, clamped between 18 and x_bound: StartCamera
 * and Start_CamMove play an intro pan from the right end back to the start, then Update_Camera
 * either follows Fox or lets the player drag. GameSpeed, RetryMode and Back share Time.timeScale,
 * bSpeed, bDraw and the loadedObjects popup stack, so opening and closing popups must stay paired
 * to restore time and drawing correctly.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using EasyMobile;
using Firebase.Analytics;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

public partial class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Fonts are picked with Global.Language - 1, so Language is 1-based (Language 1 uses
    /// Fonts[0]); texts come from Global.Strings as [table][entry]. The header part reads
    /// Global.selectedChapter and Global.selectedLevel as 1-based and subtracts one wherever it
    /// indexes the level tables.
    /// </summary>
    void LoadInformation()
    {
        txt_StageName.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_StageNum.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_StageName_Custom.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Creator.bitmapFont = Global.Fonts[Global.Language - 1];

        Fail_StageNum.bitmapFont = Global.Fonts[Global.Language - 1];
        Fail_StageName_Custom.bitmapFont = Global.Fonts[Global.Language - 1];
        Fail_Creator.bitmapFont = Global.Fonts[Global.Language - 1];

        CustomMapName.bitmapFont = Global.Fonts[Global.Language - 1];
        CustomMapCreator.bitmapFont = Global.Fonts[Global.Language - 1];

        HintAD_txt.bitmapFont = Global.Fonts[Global.Language - 1];

        // The clear and fail panels must each have a direct child named txt_stage carrying a
        // UILabel, since FindChild is dereferenced at once.
        clearPanel.transform.FindChild("txt_stage").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        ResultFail.transform.FindChild("txt_stage").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        // buttons must hold at least seven entries, and the seventh needs a child named Text with
        // a UILabel.
        buttons[6].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];


        //custom map share page
        Share_MapEditor_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        stageNum.bitmapFont = Global.Fonts[Global.Language - 1];
        title.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_ClearCheckbox.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_FailCheckbox.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_ClearCheckbox_MapEditor.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_FailCheckbox_MapEditor.bitmapFont = Global.Fonts[Global.Language - 1];
        Share_MapEditor_Description.bitmapFont = Global.Fonts[Global.Language - 1];

        //Custom rate page
        Rating_CustomMap_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Rating_CustomMap_Description.bitmapFont = Global.Fonts[Global.Language - 1];

        //Set Userpage
        SetUserName_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        SetUserName_Description.bitmapFont = Global.Fonts[Global.Language - 1];
        SetUserName_Maximum.bitmapFont = Global.Fonts[Global.Language - 1];

        //set map name
        SetMapName_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        SetMapName_Description.bitmapFont = Global.Fonts[Global.Language - 1];
        SetMapName_Maximum.bitmapFont = Global.Fonts[Global.Language - 1];

        //Successful upload map
        Publish_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Publish_Description.bitmapFont = Global.Fonts[Global.Language - 1];
        Publish_Home.bitmapFont = Global.Fonts[Global.Language - 1];
        Publish_Share.bitmapFont = Global.Fonts[Global.Language - 1];
        Publish_Editor.bitmapFont = Global.Fonts[Global.Language - 1];
        Publish_NewMap.bitmapFont = Global.Fonts[Global.Language - 1];

        HomePopup_MapEditor_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        HomePopup_MapEditor_PlayTest.bitmapFont = Global.Fonts[Global.Language - 1];
        HomePopup_MapEditor_CheckRetry.bitmapFont = Global.Fonts[Global.Language - 1];

        ResultClear_MapEditor_Clear.bitmapFont = Global.Fonts[Global.Language - 1];
        ResultFail_MapEditor_Clear.bitmapFont = Global.Fonts[Global.Language - 1];

        Load_Custom_MapName.bitmapFont = Global.Fonts[Global.Language - 1];
        Load_Custom_UserName.bitmapFont = Global.Fonts[Global.Language - 1];

        txt_Difficulties.bitmapFont = Global.Fonts[Global.Language - 1];


        // The four retry checkbox labels share entry 4 of table 4, which is also used for
        // HomePopup_MapEditor_CheckRetry below.
        txt_ClearCheckbox.text = Global.Strings[4][4];
        txt_FailCheckbox.text = Global.Strings[4][4];
        txt_ClearCheckbox_MapEditor.text = Global.Strings[4][4];
        txt_FailCheckbox_MapEditor.text = Global.Strings[4][4];
        Share_MapEditor_Title.text = Global.Strings[19][19];
        Share_MapEditor_Description.text = Global.Strings[19][76];

        Rating_CustomMap_Title.text= Global.Strings[19][77];
        Rating_CustomMap_Description.text = Global.Strings[19][78];

        SetUserName_Title.text = Global.Strings[19][85];
        SetUserName_Description.text = Global.Strings[19][86];
        SetUserName_Maximum.text = Global.Strings[19][87];


        SetMapName_Title.text = Global.Strings[19][71];
        SetMapName_Description.text = Global.Strings[19][72];
        SetMapName_Maximum.text = Global.Strings[19][73];

        Publish_Title.text = Global.Strings[19][74];
        Publish_Description.text = Global.Strings[19][75];

        Publish_Home.text = Global.Strings[19][81];
        Publish_Share.text = Global.Strings[19][82];
        Publish_Editor.text = Global.Strings[19][83];
        Publish_NewMap.text = Global.Strings[19][84];

        HomePopup_MapEditor_Title.text = Global.Strings[4][3];
        HomePopup_MapEditor_PlayTest.text = Global.Strings[19][70];
        HomePopup_MapEditor_CheckRetry.text = Global.Strings[4][4];

        ResultClear_MapEditor_Clear.text = Global.Strings[19][80];
        ResultFail_MapEditor_Clear.text = Global.Strings[19][79];

        HintAD_txt.text = Global.Strings[19][91];
        txt_Loading.text = Global.Strings[0][34];

        // Only Normal, MapEditor_Play and CustomMap_Play fill the header; in any other mode the
        // header widgets keep whatever they showed before.
        if (Global.nMode == Global.Mode.Normal)
        {
            // Adventure stages show the chapter/level block and hide the custom map name/creator
            // block; the custom branch does the reverse.
            CustomInfo.SetActive(false);
            AdventureInfo.SetActive(true);

            // sb is a reused StringBuilder, so it is emptied before formatting or earlier text
            // would be prepended; chapter 2, level 5 gives "2 - 5".
            sb.Remove(0, sb.Length);
            stageNum.text
                = sb.AppendFormat("{0} - {1}", Global.selectedChapter, Global.selectedLevel).ToString();

            // LevelType 0 reads the normal difficulty table, title table 1 and gold stars;
            // LevelType 1 reads the challenge table, title table 14 and challenge stars. Any other
            // LevelType leaves difficulty, title and stars untouched.
            if (Global.LevelType == 0) // Normal Mode
            {
                // Difficulty values 1, 2 and 3 map to Easy, Medium and Hard; any other value keeps
                // the previous sprite and text.
                int _getLvlDiff = Global.levelDifficulties[Global.selectedChapter - 1][Global.selectedLevel - 1];
                switch (_getLvlDiff)
                {
                    case 1:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Easy";
                        txt_Difficulties.text = Global.Strings[0][73];
                        break;
                    case 2:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Medium";
                        txt_Difficulties.text = Global.Strings[0][74];
                        break;
                    case 3:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Hard";
                        txt_Difficulties.text = Global.Strings[0][75];
                        break;
                }

                // MakePixelPerfect resizes the sprite to the native size of the sprite just
                // assigned, since the three indicators may differ in size.
                img_Difficulties.MakePixelPerfect();

                // Titles sit in blocks of 18 per chapter, so the index is 18 * (chapter - 1) +
                // level; chapter 3, level 4 reads entry 36 + 4 = 40. Chapter 1 starts at entry 1,
                // and chapters outside 1 to 5 keep the old title.
                switch (Global.selectedChapter)
                {
                    case 1:
                        title.text = Global.Strings[1][Global.selectedLevel];
                        break;
                    case 2:
                        title.text = Global.Strings[1][18 + Global.selectedLevel];
                        break;
                    case 3:
                        title.text = Global.Strings[1][36 + Global.selectedLevel];
                        break;
                    case 4:
                        title.text = Global.Strings[1][54 + Global.selectedLevel];
                        break;
                    case 5:
                        title.text = Global.Strings[1][72 + Global.selectedLevel];
                        break;
                }

                // A rating above zero lights stars[0] to stars[rating - 1]; stars from index
                // rating onward are not touched here, and the rating must not exceed stars.Length.
                // GetLevelRating is called again as the loop bound on every pass.
                if (Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType) > 0)
                {
                    for (int s = 0; s < Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType); ++s)
                    {
                        stars[s].spriteName = "Img_Star";
                        stars[s].transform.FindChild("Glow").gameObject.SetActive(true);
                    }
                }
                else
                {
                    // With no rating every star is grayed and its Glow child hidden, so each star
                    // needs a child named Glow.
                    for (int s = 0; s < stars.Length; ++s)
                    {
                        stars[s].spriteName = "Img_Star_Gray";
                        stars[s].transform.FindChild("Glow").gameObject.SetActive(false);
                    }
                }
            }
            else if (Global.LevelType == 1) // Challenge
            {
                // Same layout as the normal branch, but the difficulty comes from the challenge
                // table and titles from table 14 with the same 18-per-chapter offsets.
                int _getLvlDiff = Global.levelDifficulties_Challenge[Global.selectedChapter - 1][Global.selectedLevel - 1];
                switch (_getLvlDiff)
                {
                    case 1:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Easy";
                        txt_Difficulties.text = Global.Strings[0][73];
                        break;
                    case 2:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Medium";
                        txt_Difficulties.text = Global.Strings[0][74];
                        break;
                    case 3:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Hard";
                        txt_Difficulties.text = Global.Strings[0][75];
                        break;
                }

                img_Difficulties.MakePixelPerfect();

                switch (Global.selectedChapter)
                {
                    case 1:
                        title.text = Global.Strings[14][Global.selectedLevel];
                        break;
                    case 2:
                        title.text = Global.Strings[14][18 + Global.selectedLevel];
                        break;
                    case 3:
                        title.text = Global.Strings[14][36 + Global.selectedLevel];
                        break;
                    case 4:
                        title.text = Global.Strings[14][54 + Global.selectedLevel];
                        break;
                    case 5:
                        title.text = Global.Strings[14][72 + Global.selectedLevel];
                        break;
                }

                if (Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType) > 0)
                {
                    for (int s = 0; s < Data.pData.GetLevelRating(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType); ++s)
                    {
                        // Challenge stars also swap the Glow child's sprite to the challenge glow,
                        // which the normal branch never resets.
                        stars[s].spriteName = "Img_Star_Challenge";
                        stars[s].transform.FindChild("Glow").gameObject.SetActive(true);
                        stars[s].transform.FindChild("Glow").GetComponent<UISprite>().spriteName = "Img_StarGlow_Challenge";
                    }
                }
                else
                {
                    for (int s = 0; s < stars.Length; ++s)
                    {
                        stars[s].spriteName = "Img_Star_Gray";
                        stars[s].transform.FindChild("Glow").gameObject.SetActive(false);
                    }
                }
            }
        }
        else if (Global.nMode == Global.Mode.MapEditor_Play) // for normal maps in Map Editor.
        {
            // Play-testing an editor map hides difficulty and stars, shows the play-test caption
            // (the same entry as the PlayTest button) centred at the local origin and clears the
            // title. CustomInfo and AdventureInfo are not switched in this mode.
            img_Difficulties.gameObject.SetActive(false);
            txt_Difficulties.gameObject.SetActive(false);

            for (int i = 0; i < stars.Length; ++i)
            {
                stars[i].gameObject.SetActive(false);
            }

            stageNum.text = Global.Strings[19][70];
            stageNum.transform.localPosition = Vector3.zero;
            title.text = string.Empty;
        }
        else if (Global.nMode == Global.Mode.CustomMap_Play) // for Custom Maps.
        {
            CustomInfo.SetActive(true);
            AdventureInfo.SetActive(false);

            // nMapEditorDifficulty counts from 0, unlike the 1-based level tables: 0 is Easy, 1
            // Medium, 2 Hard, and other values keep the old indicator.
            switch (Global.nMapEditorDifficulty)
                {
                    case 0:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Easy";
                        txt_Difficulties.text = Global.Strings[0][73];
                        break;
                    case 1:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Medium";
                        txt_Difficulties.text = Global.Strings[0][74];
                        break;
                    case 2:
                        img_Difficulties.spriteName = "Img_Diff_Indicator_Hard";
                        txt_Difficulties.text = Global.Strings[0][75];
                        break;
                }

                img_Difficulties.MakePixelPerfect();

            // Only daily maps show earned stars, looked up by CurrentCustomMapData.mapid with the
            // same lighting and graying rules as adventure stages; every other custom map type
            // hides all stars.
            if (Global.C_Type == Global.CustomMapLevelSelectType.DailyMap)
            {   
                if (Data.pData.GetDailyStar(CurrentCustomMapData.mapid) > 0)
                {
                    for (int s = 0; s < Data.pData.GetDailyStar(CurrentCustomMapData.mapid); ++s)
                    {
                        stars[s].spriteName = "Img_Star_CustomLevel";
                        stars[s].transform.FindChild("Glow").gameObject.SetActive(true);
                        stars[s].transform.FindChild("Glow").GetComponent<UISprite>().spriteName = "Img_StarGlow_CustomLevel";
                    }
                }
                else
                {
                    for (int s = 0; s < stars.Length; ++s)
                    {
                        stars[s].spriteName = "Img_Star_Gray";
                        stars[s].transform.FindChild("Glow").gameObject.SetActive(false);
                    }
                }
           }
           else
           {
               for (int i = 0; i < stars.Length; ++i)
               {
                   stars[i].gameObject.SetActive(false);
               }
           }

            // Name and creator come from CurrentCustomMapData, which must be set before this runs
            // in CustomMap_Play mode.
            Load_Custom_MapName.text = CurrentCustomMapData.mapname;
            Load_Custom_UserName.text = CurrentCustomMapData.username;
        }
    }

    /// <summary>
    /// In Normal mode drawing is blocked and, on tutorial stages, the tutorial starts. In every
    /// mode the pressed object loses its collider so it cannot be pressed again, and its TweenAlpha
    /// plays the fade; the object needs both components.
    /// </summary>
    public void FadeoutTitle(GameObject pressed)
    {
        if (Global.nMode == Global.Mode.Normal)
        {
            bDraw = false;
            if (bTutorial)
            {
                tutorialManager.StartTutorial();
            }
        }

        pressed.GetComponent<BoxCollider2D>().enabled = false;
        pressed.GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// Drawing is enabled here only outside tutorials, leaving it to the tutorial flow otherwise.
    /// bDoneLoading marks the end of loading, and the guide image appears only when guideStage is
    /// set.
    /// </summary>
    public void RemoveLoadingFrame(GameObject obj)
    {
        if (!bTutorial)
        {
            bDraw = true;
        }

        if (guideStage)
        {
            GuideImage.gameObject.SetActive(true);
        }

        obj.SetActive(false);
        bDoneLoading = true;
    }

    /// <summary>
    /// Every background is spawned at (18, -9, 0), and x = 18 is also the camera's left limit. A
    /// bResolutionMode of 2 loads the variant from the LowModeBackground folder.
    /// </summary>
    void CreateBackground()
    {
        if (Global.nMode == Global.Mode.Normal && Global.LevelType == 0)
        {
            // The tutorial flag is read only for normal adventure stages; Convert.ToBoolean turns
            // any nonzero entry into true. In other modes and level types bTutorial keeps its
            // earlier value.
            bTutorial = System.Convert.ToBoolean(Global.bIsTutorial[Global.selectedChapter - 1][Global.selectedLevel - 1]);
        }

        if (bTutorial)
        {
            // Chapter 1, level 1 gets StartBackground, other chapter 1 tutorials get
            // Tuto_Background_1, and chapters 2 to 5 get their own tutorial background; a chapter
            // outside 1 to 5 spawns nothing.
            if (Global.selectedChapter == 1 && Global.selectedLevel == 1)
            {
                if (Global.bResolutionMode == 2)
                {
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/StartBackground"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
                else
                {
                    Instantiate(Resources.Load("Prefabs/StartBackground"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
            }
            else if (Global.selectedChapter == 1)
            {
                if (Global.bResolutionMode == 2)
                {
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_1"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
                else
                {
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_1"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
            }
            else if (Global.selectedChapter == 2)
            {
                if (Global.bResolutionMode == 2)
                {
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_2"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
                else
                {
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_2"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
            }
            else if (Global.selectedChapter == 3)
            {
                if (Global.bResolutionMode == 2)
                {
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_3"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
                else
                {
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_3"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
            }
            else if (Global.selectedChapter == 4)
            {
                if (Global.bResolutionMode == 2)
                {
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_4"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
                else
                {
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_4"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
            }
            else if (Global.selectedChapter == 5)
            {
                if (Global.bResolutionMode == 2)
                {
                    Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_5"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
                else
                {
                    Instantiate(Resources.Load("Prefabs/Tuto_Background_5"),
                                 new Vector3(18f, -9f, 0f), Quaternion.identity);
                }
            }
        }
        else
        {
            // Terrain 0 to 4 picks Background to Background_5, 5 to 9 reuses Tuto_Background_1 to
            // _5, and 10 picks StartBackground. Any other value falls back to the same prefab as
            // terrain 0.
            switch (Global.activeLevel.nTerrain)
            {
                case 0:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Background"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 1:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background_2"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Background_2"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 2:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background_3"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Background_3"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 3:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background_4"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Background_4"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 4:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background_5"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Background_5"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 5:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_1"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_1"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 6:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_2"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_2"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 7:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_3"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_3"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 8:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_4"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_4"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 9:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Tuto_Background_5"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Tuto_Background_5"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                case 10:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/StartBackground"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/StartBackground"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;

                default:
                    if (Global.bResolutionMode == 2)
                    {
                        Instantiate(Resources.Load("Prefabs/LowModeBackground/Background"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(Resources.Load("Prefabs/Background"),
                                     new Vector3(18f, -9f, 0f), Quaternion.identity);
                    }

                    break;
        }
        }
    }
    /// <summary>
    /// Switches a play mode to its free-camera counterpart and back again. Modes not listed, such
    /// as CustomMap_Play, are left unchanged.
    /// </summary>
    public void ToggleCamera()
    {
        switch (Global.nMode)
        {
            case Global.Mode.Normal:
                Global.nMode = Global.Mode.Game_Camera;
                break;

            case Global.Mode.Game_Camera:
                Global.nMode = Global.Mode.Normal;
                break;
            case Global.Mode.MapEditor_Play:
                Global.nMode = Global.Mode.MapEditor_Play_Camera;
                break;

            case Global.Mode.MapEditor_Play_Camera:
                Global.nMode = Global.Mode.MapEditor_Play;
                break;
        }
    }

    #region Camera
    /// <summary>
    /// Only the camera's x changes; y and z are carried over from its current position. Once
    /// bGameStart is set the camera follows Fox, otherwise the player can drag it, and both paths
    /// clamp x to [18, x_bound]. The lower limit is checked first, so if x_bound were below 18 a
    /// value under 18 would end at 18.
    /// </summary>
    void Update_Camera()
    {
        if (bGameStart)
        {
            Campos = LevelCam.GetComponent<Transform>().position;
            Campos.x = Fox.position.x;

            if (Campos.x < 18f)
            {
                Campos.x = 18f;
            }
            else if (Campos.x > x_bound)
            {
                Campos.x = x_bound;
            }

            LevelCam.GetComponent<Transform>().position = Campos;
        }
        else
        {
            // Dragging is ignored while two or more fingers touch, so multi-touch gestures do not
            // move the camera; a single touch arrives through the mouse button events.
            if (Input.touchCount <= 1)
            {
                if(Input.GetMouseButtonDown(0))
                {
                    lastpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
                    startmove = true;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    startmove = false;
                }

                if (startmove)
                {
                    // The camera moves by half the pointer's world-space travel and in the
                    // opposite direction: dragging 4 units left moves the camera 2 units right.
                    Campos = LevelCam.GetComponent<Transform>().position + new Vector3((lastpos.x - LevelCam.ScreenToWorldPoint(Input.mousePosition).x) / 2, 0);
                    if (Campos.x < 18f)
                    {
                        Campos.x = 18f;
                    }
                    else if (Campos.x > x_bound)
                    {
                        Campos.x = x_bound;
                    }

                    LevelCam.GetComponent<Transform>().position = Campos;
                    // lastpos is re-sampled after the camera moves, so the next frame's delta
                    // measures only new pointer travel and not the camera's own shift.
                    lastpos = LevelCam.ScreenToWorldPoint(Input.mousePosition);
                }
            }
        }
    }

    /// <summary>
    /// isUpdateAcheive is set on every call. Without selectRetry, a dirty-capable stage reads
    /// retryMode after CheckRetryMode to pick fresh (0) or dirty (1), and a fresh-only stage always
    /// restarts fresh; if neither flag is set nothing restarts. Time is frozen before each restart.
    /// </summary>
    public void RetryMode()
    {
        Global.isUpdateAcheive = true;
        if (!selectRetry)
        {
            if (bRestartDirty)
            {
                CheckRetryMode();

                if (Global.retryMode == 0) // fresh
                {
                    Time.timeScale = 0.0f;
                    Restart_Fresh();
                }
                else if (Global.retryMode == 1) // dirty
                {
                    Time.timeScale = 0.0f;
                    Restart_Dirty();
                }
            }
            else if (bRestartFresh)
            {
                Time.timeScale = 0.0f;
                Restart_Fresh();
            }
        }
        else
        {
            // With selectRetry, mode 0 restarts fresh, while mode 1 opens the SelectRetry popup
            // instead of restarting, so the player picks the restart type there.
            CheckRetryMode();
            if (Global.retryMode == 0) // fresh
            {
                Time.timeScale = 0.0f;
                Restart_Fresh();
            }
            else if (Global.retryMode == 1) // dirty
            {
                Time.timeScale = 0.0f;
                bDraw = false;
                retryModeCheck_Retry.SetActive(bCheckedRetry);
                // The popup is pushed onto loadedObjects so Back can pop it; drawing stays off
                // until the stack empties.
                loadedObjects.Add(SelectRetry);
                SelectRetry.SetActive(true);

                // Back disables the close button when a popup closes, so it is re-enabled on every
                // opening.
                SelectRetry.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;
                // The tween is rewound before being enabled so the fade-in replays from its start
                // on each opening.
                SelectRetry.GetComponent<TweenAlpha>().ResetToBeginning();
                SelectRetry.GetComponent<TweenAlpha>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Sets the right scroll limit as level width minus 27 (width 60 gives 33), jumps the camera
    /// there, and stores Fox's x clamped to [18, x_bound] as the point where the intro pan ends.
    /// </summary>
    public void StartCamera()
    {
        x_bound = Global.activeLevel.width - 27;
        fX_Reset = Fox.position.x;

        if (fX_Reset < 18)
        {
            fX_Reset = 18;
        }
        else if (fX_Reset > x_bound)
        {
            fX_Reset = x_bound;
        }

        Campos = LevelCam.GetComponent<Transform>().position;
        Campos.x = x_bound;

        LevelCam.GetComponent<Transform>().position = Campos;

        // The pan runs only when there is room to scroll, that is x_bound above 18. In that case
        // the draw UI is hidden until the pan finishes; otherwise startCam stays false and the UI
        // is left as it is.
        if (Campos.x > 18.0f)
        {
            drawPhase.GetComponent<UIPanel>().alpha = 0;
            startCam = true;
        }
    }

    /// <summary>
    /// Moves the camera left by camSpeed on each call while x is at least 18. On the first call
    /// with x below 18 it snaps to fX_Reset, fades the draw UI from 0 to 1 and stops. With x_bound
    /// 33 and camSpeed 0.5, the 31st call reaches 17.5 and the 32nd snaps.
    /// </summary>
    public void Start_CamMove()
    {
        if (startCam)
        {
            if (Campos.x >= 18)
            {
                Campos.x -= camSpeed;
                LevelCam.GetComponent<Transform>().position = Campos;
            }
            else if (Campos.x <= 18)
            {
                Campos.x = fX_Reset;
                LevelCam.GetComponent<Transform>().position = Campos;
                drawPhase.GetComponent<TweenAlpha>().from = 0;
                drawPhase.GetComponent<TweenAlpha>().to = 1;

                drawPhase.GetComponent<TweenAlpha>().ResetToBeginning();
                drawPhase.GetComponent<TweenAlpha>().enabled = true;
                startCam = false;
            }
        }
    }
    #endregion
    #region game speed

    /// <summary>
    /// WaitForSeconds counts scaled time, so the new scale applies 0.25 scaled seconds later; while
    /// Time.timeScale is 0 the wait does not finish.
    /// </summary>
    IEnumerator ChangeTimeScale(float scale)
    {
        yield return new WaitForSeconds(0.25f);
        Time.timeScale = scale;
    }

    /// <summary>
    /// Toggles between 1x and 3x. bSpeed flips at once while the time scale changes after the
    /// delay, and Back reads bSpeed to restore the right scale.
    /// </summary>
    public void GameSpeed()
    {
        if (!bSpeed)
        {
            // All four UIButton state sprites are set too; otherwise hovering or pressing would
            // swap the icon back to the old speed.
            speedButton.GetComponent<UISprite>().spriteName = "Btn_Speed_3";

            //update hover sprite
            speedButton.normalSprite = "Btn_Speed_3";
            speedButton.hoverSprite = "Btn_Speed_3";
            speedButton.pressedSprite = "Btn_Speed_3";
            speedButton.disabledSprite = "Btn_Speed_3";

            StartCoroutine(ChangeTimeScale(3));
            bSpeed = true;
        }
        else if (bSpeed)
        {
            speedButton.GetComponent<UISprite>().spriteName = "Btn_Speed_1";

            //update hover sprite
            speedButton.normalSprite = "Btn_Speed_1";
            speedButton.hoverSprite = "Btn_Speed_1";
            speedButton.pressedSprite = "Btn_Speed_1";
            speedButton.disabledSprite = "Btn_Speed_1";

            StartCoroutine(ChangeTimeScale(1));
            bSpeed = false;
        }
    }
    #endregion
    #region Pop up

    /// <summary>
    /// Closes the topmost popup. It assumes parent is the last entry in loadedObjects, and an empty
    /// list makes RemoveAt throw. The close button needs a UIButton; a ButtonSFX is optional.
    /// </summary>
    public void Back(GameObject parent)
    {
        if (parent.transform.FindChild("btn_Close").GetComponent<ButtonSFX>() != null)
        {
            parent.transform.FindChild("btn_Close").GetComponent<ButtonSFX>().OnClick();
        }
        // The close button is disabled so a second tap during the fade cannot pop the stack twice.
        parent.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = false;
        
        Global.bQuestion = false;
        loadedObjects.RemoveAt(loadedObjects.Count - 1);

        // Time resumes at 3 or 1 depending on bSpeed, except for the tutorial object, whose pause
        // is left to the tutorial flow.
        if (parent.name != "ObjectTutorial")
        {
            if (bSpeed)
            {
                Time.timeScale = 3;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
        // The tween is forced to fade from 1 to 0 over 0.2 seconds, matching the FadePopup delay,
        // so the object is deactivated when the fade ends.
        parent.GetComponent<TweenAlpha>().from = 1;
        parent.GetComponent<TweenAlpha>().to = 0;
        parent.GetComponent<TweenAlpha>().duration = 0.2f;
        parent.GetComponent<TweenAlpha>().ResetToBeginning();
        parent.GetComponent<TweenAlpha>().enabled = true;
        StartCoroutine(FadePopup(0.2f, parent));

        // Drawing comes back only when no popup is left open. Outside tutorials it is always
        // re-enabled. In a tutorial it is re-enabled once the tutorial has ended, otherwise it
        // goes back to bPrevDraw, and if Tuto_Object is null bDraw is left unchanged.
        if (loadedObjects.Count == 0)
        {
            if (bTutorial)
            {
                if (tutorialManager.Tuto_Object != null)
                {
                    if (tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
                    {
                        bDraw = true;
                    }
    
                    else
                    {
                        bDraw = bPrevDraw;
                    }
                }
            }
            else
            {

                bDraw = true;
            }
          
        }
    }

    /// <summary>
    /// Deactivates the popup after the fade. The delay runs in scaled time, so when Time.timeScale
    /// is 0 the popup stays active until time resumes.
    /// </summary>
    private IEnumerator FadePopup(float time, GameObject parent)
    {
        yield return new WaitForSeconds(time);
        parent.SetActive(false);
    }
    #endregion
}

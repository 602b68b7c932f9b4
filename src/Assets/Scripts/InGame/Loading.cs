/*
 * Fills in the loading screen for the selected mode, then loads the next scene in the background
 * and shows its progress. Start sets the loading priority, then calls LoadInformation once to set
 * labels, the difficulty badge, stars and a background from the Global selection state, and last
 * starts the Load coroutine. Normal and custom-map play go to GameScene, and every other mode goes
 * to MapEditor. Fonts come from Global.Fonts at Global.Language - 1, so Language is one-based.
 */
using UnityEngine;
using System.Collections;

using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    /// <summary>
    /// Handle for the scene load started in Load, which polls it every frame until it reports done.
    /// </summary>
    AsyncOperation async;

	public UILabel stageNum;
    public UILabel title;
    public UI2DSprite LoadingProgress;
    public UISprite[] stars;

    public UILabel progressLabel;
    public GameObject[] Backgrounds;
    public GameObject[] ChallengeBackgrounds;

    public UILabel txt_Difficulties;
    public UISprite img_Difficulties;
    public GameObject AdventureInfo;
    public GameObject CustomInfo;
    public UILabel Custom_UserName;
    public UILabel Custom_MapName;
    public UISprite Custom_Country;
    /// <summary>
    /// One builder is shared by the stage label and the percent text, and each use clears it first
    /// so earlier text does not pile up.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    

    void Start()
    {
        Global.bPreviewMap = false;

        // Raises the thread priority for background loading while this screen is up.
        Application.backgroundLoadingPriority = ThreadPriority.High;
        LoadInformation();

        // LoadInformation runs synchronously first, so every label is set before the coroutine's
        // first frame.
        StartCoroutine(Load());
    }

    void LoadInformation()
    {
        stageNum.bitmapFont = Global.Fonts[Global.Language - 1];
        title.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Difficulties.bitmapFont = Global.Fonts[Global.Language - 1];

        // Each mode builds the screen on its own, and a mode matched by no branch keeps the
        // scene's default layout. Load then sends such a mode to MapEditor.
        if (Global.nMode == Global.Mode.Normal)
        {
            if (Global.LevelType == 0)
            {
                // Chapter and level are one-based, hence the - 1 for the table lookup. Only
                // difficulties 1 to 3 change the badge; any other value keeps the sprite and text
                // the scene already has.
                int difficulty = Global.levelDifficulties[Global.selectedChapter - 1][Global.selectedLevel - 1];
                switch (difficulty)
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
                // Resizes the badge to the size of whichever sprite is now set.
                img_Difficulties.MakePixelPerfect();

                // All chapter titles sit in one table at a stride of 18 entries per chapter,
                // indexed by the one-based level: chapter 2, level 3 reads entry 18 + 3 = 21.
                // Chapters outside 1 to 5 leave the title unchanged.
                switch (Global.selectedChapter)
                {
                    case 1: title.text = Global.Strings[1][Global.selectedLevel]; break;
                    case 2: title.text = Global.Strings[1][18 + Global.selectedLevel]; break;
                    case 3: title.text = Global.Strings[1][36 + Global.selectedLevel]; break;
                    case 4: title.text = Global.Strings[1][54 + Global.selectedLevel]; break;
                    case 5: title.text = Global.Strings[1][72 + Global.selectedLevel]; break;
                }

                // Clones the chapter's background under StageInformation, then resets its local
                // position and scale so it sits at the parent's origin at full size, whatever the
                // prefab's own transform.
                GameObject background = GameObject.Instantiate(Backgrounds[Global.selectedChapter - 1]);
                background.transform.SetParent(GameObject.Find("StageInformation").transform);
                background.transform.localPosition = new Vector3(0, 0, 0);
                background.transform.localScale = new Vector3(1f, 1f, 1f);


                // A rating above zero lights that many stars from the start of the array, so a
                // rating of 2 sets stars 0 and 1, and the rest keep their scene state. The rating
                // must not exceed stars.Length. With no rating, every star is grayed and its glow
                // hidden.
                if (Data.pData.GetLevelRating((Global.selectedChapter - 1), (Global.selectedLevel - 1), Global.LevelType) > 0)
                {
                    for (int i = 0; i < Data.pData.GetLevelRating((Global.selectedChapter - 1), (Global.selectedLevel - 1), Global.LevelType); i++)
                    {
                        stars[i].spriteName = "Img_Star";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(true);
                    }
                }
                else
                {
                    for (int i = 0; i < stars.Length; i++)
                    {
                        stars[i].spriteName = "Img_Star_Gray";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(false);
                    }
                }

                // Clears the shared builder so the label holds only this stage's text; chapter 3,
                // level 7 gives "3 - 7".
                sb.Remove(0, sb.Length);
                stageNum.text = sb.AppendFormat("{0} - {1}", Global.selectedChapter, Global.selectedLevel).ToString();
            }

            else if (Global.LevelType == 1)
            {


                // Challenge levels reuse the chapter backgrounds but have their own difficulty
                // table, their own title table (same stride of 18) and their own star sprites.
                GameObject background = GameObject.Instantiate(Backgrounds[Global.selectedChapter - 1]);
                background.transform.SetParent(GameObject.Find("StageInformation").transform);
                background.transform.localPosition = new Vector3(0, 0, 0);
                background.transform.localScale = new Vector3(1f, 1f, 1f);

                int difficulty = Global.levelDifficulties_Challenge[Global.selectedChapter - 1][Global.selectedLevel - 1];
                switch (difficulty)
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
                    case 1: title.text = Global.Strings[14][Global.selectedLevel]; break;
                    case 2: title.text = Global.Strings[14][18 + Global.selectedLevel]; break;
                    case 3: title.text = Global.Strings[14][36 + Global.selectedLevel]; break;
                    case 4: title.text = Global.Strings[14][54 + Global.selectedLevel]; break;
                    case 5: title.text = Global.Strings[14][72 + Global.selectedLevel]; break;
                }

                if (Data.pData.GetLevelRating((Global.selectedChapter - 1), (Global.selectedLevel - 1), Global.LevelType) > 0)
                {
                    for (int i = 0; i < Data.pData.GetLevelRating((Global.selectedChapter - 1), (Global.selectedLevel - 1), Global.LevelType); i++)
                    {
                        // Here the glow child also gets its sprite swapped to the challenge
                        // version.
                        stars[i].spriteName = "Img_Star_Challenge";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(true);
						stars[i].transform.FindChild("Glow").GetComponent<UISprite>().spriteName = "Img_StarGlow_Challenge";
                    }
                }
                else
                {
                    for (int i = 0; i < stars.Length; i++)
                    {
                        stars[i].spriteName = "Img_Star_Gray";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(false);
                    }
                }

                sb.Remove(0, sb.Length);
                stageNum.text = sb.AppendFormat("{0} - {1}", Global.selectedChapter, Global.selectedLevel).ToString();
            }
        }

        else if (Global.nMode == Global.Mode.MapEditor_New)
        {
            // Both editor modes hide the badge and every star, use the first challenge background,
            // center the stage label and blank the title; they differ only in the string shown.
            img_Difficulties.gameObject.SetActive(false);
            txt_Difficulties.gameObject.SetActive(false);
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(false);
            }
            GameObject background = GameObject.Instantiate(ChallengeBackgrounds[0]);
            background.transform.SetParent(GameObject.Find("StageInformation").transform);
            background.transform.localPosition = new Vector3(0, 0, 0);
            background.transform.localScale = new Vector3(1f, 1f, 1f);

            stageNum.text = Global.Strings[19][1];
            stageNum.transform.localPosition = Vector3.zero;
            title.text = string.Empty;
        }


        else if (Global.nMode == Global.Mode.MapEditor_Play)
        {
            img_Difficulties.gameObject.SetActive(false);
            txt_Difficulties.gameObject.SetActive(false);
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(false);
            }
            GameObject background = GameObject.Instantiate(ChallengeBackgrounds[0]);
            background.transform.SetParent(GameObject.Find("StageInformation").transform);
            background.transform.localPosition = new Vector3(0, 0, 0);
            background.transform.localScale = new Vector3(1f, 1f, 1f);

            stageNum.text = Global.Strings[19][70];
            stageNum.transform.localPosition = Vector3.zero;
            title.text = string.Empty;
        }


        else if (Global.nMode == Global.Mode.CustomMap_Play)
        {
            // Swaps the adventure panel for the custom-map panel, which shows the map name, author
            // and country sprite.
            CustomInfo.SetActive(true);
            AdventureInfo.SetActive(false);

            // Custom-map difficulty is zero-based (0 to 2), while the chapter tables above use 1
            // to 3. Other values leave the badge as it is.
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
            // Only daily maps show stars, taken from the player's saved star count for the current
            // map id. Other custom maps hide every star.
            if (Global.C_Type == Global.CustomMapLevelSelectType.DailyMap)
            {
                if (Data.pData.GetDailyStar(GameEngine.CurrentCustomMapData.mapid) > 0)
                {
                    for (int i = 0; i < Data.pData.GetDailyStar(GameEngine.CurrentCustomMapData.mapid); i++)
                    {
                        stars[i].spriteName = "Img_Star_CustomLevel";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(true);
						stars[i].transform.FindChild("Glow").GetComponent<UISprite>().spriteName = "Img_StarGlow_CustomLevel";
                    }
                }
                else
                {
                    for (int i = 0; i < stars.Length; i++)
                    {
                        stars[i].spriteName = "Img_Star_Gray";
                        stars[i].transform.FindChild("Glow").gameObject.SetActive(false);
                    }
                }
            }

            else
            {
                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].gameObject.SetActive(false);
                }
            }

            // The background and custom labels are set for every custom map, daily or not.
            GameObject background = GameObject.Instantiate(ChallengeBackgrounds[0]);
            background.transform.SetParent(GameObject.Find("StageInformation").transform);
            background.transform.localPosition = new Vector3(0, 0, 0);
            background.transform.localScale = new Vector3(1f, 1f, 1f);

            Custom_MapName.bitmapFont = Global.Fonts[Global.Language - 1];
            Custom_UserName.bitmapFont = Global.Fonts[Global.Language - 1];

            Custom_MapName.text = GameEngine.CurrentCustomMapData.mapname;
            Custom_UserName.text = GameEngine.CurrentCustomMapData.username;
            // The country value is used directly as a sprite name, so it must match a sprite name
            // in the atlas this sprite uses.
            Custom_Country.spriteName = GameEngine.CurrentCustomMapData.country;
        }
    }

    /// <summary>
    /// Drives the progress display: it resets the bar, waits half a second, starts the async scene
    /// load, then updates the bar and label once per frame until the load is done.
    /// </summary>
    IEnumerator Load()
    {
		progressLabel.text = "0%";
		LoadingProgress.fillAmount = 0;

        // The load does not start until this wait ends, so the screen shows 0% for at least half a
        // second.
        yield return new WaitForSeconds(0.5f);
		float f;
		int display;

        if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.CustomMap_Play)
        {

            async = SceneManager.LoadSceneAsync("GameScene");
            // This priority only orders the operation among other pending async operations and is
            // separate from the thread priority set in Start.
            async.priority = 0;
        }

        else
        {

            async = SceneManager.LoadSceneAsync("MapEditor");
            async.priority = 0;
        }

        while(!async.isDone)
        {
            // Progress runs from 0 to 1 and is scaled to a percent and rounded: 0.456 becomes 45.6
            // and shows as 46%.
            f = async.progress * 100f;
            display = Mathf.RoundToInt(f);

            sb.Remove(0, sb.Length);
            LoadingProgress.fillAmount = async.progress;
            progressLabel.text = sb.Append(display + "%").ToString();

            // Only when progress reads a full 1 while the load is still not done does the label
            // move down and swap the percent for a fixed string.
            if(f >= 100f)
            {
                progressLabel.transform.localPosition = new Vector3(0, -260f, 0);
                progressLabel.text = Global.Strings[0][34];
            }
            // Yielding a plain value resumes the coroutine on the next frame.
            yield return true;
        }
    }
}

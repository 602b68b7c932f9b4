/*
 * Runs the level-select scene in one of two modes, chosen once in Start. The first is a chapter
 * grid of built-in levels loaded from Resources; the second is a browser of user-made maps whose
 * lists arrive through DBHelper callbacks into MapList. Each entry gets an instantiated button
 * whose click closure either starts a game level or previews a custom map. Starting a level writes
 * the choice into Global and fades to the Loading scene. Remote fetches are wrapped by
 * StartLoading and CancelLoading, and the daily list is held back until ParsingTime sets
 * bCheckReset. Stamina icons are redrawn from Data.pData whenever Update sees a pending flag.
 */
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts;
using System;
using Firebase;
using UnityEngine.SceneManagement;

// ReSharper disable Unity.PreferAddressByIdToGraphicsParams

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Holds the shared MainSound.BGM source, taken in Start; each scene-changing coroutine fades
    /// its volume to 0 before loading.
    /// </summary>
    private AudioSource audiosource;

    /// <summary>
    /// Static handle to the live instance, assigned at the start of Start, so it stays unset until
    /// this component has started.
    /// </summary>
    public static LevelManager levelManager;

    /// <summary>
    /// Looked up by name in both Start branches and hidden immediately, so a "BannerAD" object must
    /// exist in the scene.
    /// </summary>
    public static GameObject BannerAD;

    /// <summary>
    /// Stamina icons from left to right. StaminaIndicator and UpdateStamina index them up to
    /// Data.staminaMax - 1, so the array needs at least staminaMax entries.
    /// </summary>
    [HideInInspector]
    public UISprite[] staminas = new UISprite[5];

    public AudioClip mainBGM;

    public GameObject levelbutton;

    public GameObject customLevelbutton;

    public Transform Spacer;

    public Transform Spacer_2;

    public GameObject CustomScroll_1;

    public GameObject CustomScroll_2;

    public GameObject TitlePanel_Default;

    public GameObject TitlePanel_Daily;

    public GameObject TitlePanel_Random;

    public GameObject TitlePanel_Ranking;

    public GameObject DragArea_1;

    public GameObject DragArea_2;

    /// <summary>
    /// This placeholder instance is replaced in Start by the component on the scene object named
    /// "PopupManager"; popups are opened through that replacement.
    /// </summary>
    private PopupManager popupManager = new PopupManager();

    /// <summary>
    /// Built-in levels of the selected chapter, sorted by TextAssetComparer, so index i here is the
    /// stageNum given to button i.
    /// </summary>
    public List<LevelInfo> levellist;

    public UILabel chapterNum;

    public UILabel totalRating;

    public UILabel chapterRating;

    public UILabel chapterTitle;

    public GameObject overStamina;

    public Transform staminaGrid;

    public GameObject Arcade_Reward;

    public GameObject Daily_Reward;

    public GameObject Challenge_Stars;

    public AudioClip buttonSound;

    public GameObject AdventureStar;

    public GameObject ChallengeStar;

    public GameObject CustomMapStar;

    public GameObject AdventureStar_Under;

    public GameObject ChallengeStar_Under;

    public GameObject wasteStaminaEffect;

    public GameObject chargeStaminaEffect;

    public GameObject ViewStory;

    public GameObject MapEditor_Mode;

    public GameObject Loading;

    public UILabel NonSelectLevel_txt;

    public UILabel LevelList_txt;

    public UILabel Likes;

    public UILabel Share;

    public UILabel Play;

    public UILabel map_All_txt;

    public UILabel map_Daily_txt;

    public UILabel map_Preview_txt;

    public UILabel map_Difficulty_easy;

    public UILabel map_Difficulty_normal;

    public UILabel map_Difficulty_hard;

    public UILabel Share_title;

    public UILabel Share_description;


    /// <summary>
    /// Set by the first button that is created locked; it stays set, so only that first locked
    /// button writes nLatestOpenLevel.
    /// </summary>
    private bool bLocked = false;

    /// <summary>
    /// Built-in level buttons in creation order. HighlightLevel scans it, and LoadLevel_Game
    /// disables every collider in it.
    /// </summary>
    private List<GameObject> buttonList = new List<GameObject>();

    /// <summary>
    /// Index one below the first locked level, or -1 when every created level is unlocked.
    /// </summary>
    private int nLatestOpenLevel = -1;

    public GameObject LoadingCancel;

    /// <summary>
    /// The "FadeBlack" sprite, tweened to alpha 1 by every coroutine that changes scene.
    /// </summary>
    private UISprite fade;

    public float fadeDuration = 0.5f;

    public GameObject MapEditor_Preview;

    // ReSharper disable once UnassignedField.Global
    public SpriteRenderer CustomBackground;

    /// <summary>
    /// The list from the most recent DB callback. Button index i and the Ranking badge logic both
    /// refer to positions in this list.
    /// </summary>
    public List<MapData> MapList = new List<MapData>();

    /// <summary>
    /// Static, so it keeps its contents across scene loads. It is filled from SearchMap by the
    /// player's UUID, and CheckMyMap reads only this list.
    /// </summary>
    public static List<MapData> MyMaps = new List<MapData>();

    // ReSharper disable once FieldCanBeMadeReadOnly.Global
    public List<UIButton> CustomMapButtons = new List<UIButton>();

    // ReSharper disable once FieldCanBeMadeReadOnly.Local
    MapUser mapUser = new MapUser();

    /// <summary>
    /// Filter passed to SearchMap for the Random list. Start sets it from
    /// Global.nMapEditorDifficulty and SelectDifficulties changes it.
    /// </summary>
    private GameDifficulty difficulty;

    /// <summary>
    /// Indexed directly by Global.nMapEditorDifficulty (0, 1, 2), so the array order must match
    /// easy, normal and hard as set in SelectDifficulties.
    /// </summary>
    public UIButton[] DifficultyButtons;

    public UILabel NoneSelectLevel;

    public GameObject SearchingMap;

    public UILabel Daily_RemainTime;

    /// <summary>
    /// Gate for WaitCheckResetTime. ParsingTime sets it to true on both of its branches, and
    /// nothing in this class sets it back to false.
    /// </summary>
    private bool bCheckReset = false;

    Scene currentScene;

    /// <summary>
    /// Root object of the current preview; the objects of the loaded layout are parented under it,
    /// so destroying it removes the whole preview.
    /// </summary>
    GameObject Map;

    /// <summary>
    /// Element 0 takes the like/favorite sprites and is toggled by FavoriteMap, element 1 takes the
    /// share sprites and element 2 the play sprites.
    /// </summary>
    public UIButton[] PreviewButtons;

    /// <summary>
    /// Raised when the app loses focus and consumed by the next Update, which redraws the stamina
    /// bar once.
    /// </summary>
    private bool update;

    /// <summary>
    /// Ticks left until the daily reset. Update refreshes it only while in CustomMap_Play mode on
    /// the DailyMap list, and StartLoadLevel_Game reads it.
    /// </summary>
    private long remainTime;

    /// <summary>
    /// The custom-map button that was last clicked. FavoriteMap, ShareMap, LoadLevel_CustomMap and
    /// ScenePreview all read it, so it must be set before any of them runs.
    /// </summary>
    public CustomLevelButton CurrentMapData;

    public GameObject SharePopup;

    private bool bRefreshDaily;


    /// <summary>
    /// Reused by DataUI for the rating labels; it is emptied before each use.
    /// </summary>
    private StringBuilder sb = new StringBuilder();

    private void Start()
    {
        levelManager = this;
        // Empties both loaded-object lists before this scene registers anything, so ShareMap's
        // later addition is the only kind of entry this class puts in.
        Global.loadedObjects.Clear();
        GameEngine.loadedObjects.Clear();
        Global.GetCustomMapUserData();
        Global.bViewStoryGameScene = false;
        audiosource = MainSound.BGM;
        // The first block only starts the BGM when the prologue is unfinished and no clip is
        // assigned. The second block restarts a disabled source and resets its volume to 1,
        // because scene exits tween it down to 0.
        if (Global.finishPrologue == 0)
            if (audiosource.clip == null)
            {
                audiosource.enabled = Global.isBGM;
                audiosource.clip = SoundManager.audioResource[67];
                audiosource.Play();
            }

        if (!audiosource.enabled)
        {
            audiosource.enabled = Global.isBGM;
            audiosource.clip = SoundManager.audioResource[67];
            audiosource.volume = 1f;
            audiosource.Play();
        }

        // Built-in chapter levels need Normal mode combined with the MyMap type; any other
        // combination of mode and type falls to the custom-map browser in the else branch.
        if (Global.nMode == Global.Mode.Normal && Global.C_Type == Global.CustomMapLevelSelectType.MyMap)
        {
            MapEditor_Preview.SetActive(false);
            CustomBackground.gameObject.SetActive(false);
            MapEditor_Mode.SetActive(false);
            BannerAD = GameObject.Find("BannerAD");
            BannerAD.SetActive(false);
            // FillList_Game starts the button coroutine, so buttons keep appearing over several
            // frames after Start has returned. DataUI fills the header labels.
            FillList_Game();
            DataUI();
            popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
            fade = GameObject.Find("FadeBlack").GetComponent<UISprite>();
            // Adventure (LevelType 0) and Challenge (LevelType 1) share these chapter backgrounds
            // but differ in which star widgets are shown. Chapters outside 1..5 get no background,
            // and chapters 3 to 5 are placed higher on Y.
            if (Global.LevelType == 0)
            {
                Arcade_Reward.SetActive(true);
                Challenge_Stars.SetActive(false);
                AdventureStar.SetActive(true);
                ChallengeStar.SetActive(false);
                AdventureStar_Under.SetActive(false);
                ChallengeStar_Under.SetActive(false);
                switch (Global.selectedChapter)
                {
                    case 1:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_1"), new Vector3(0f, 0f, 0f),
                            Quaternion.identity);
                        break;
                    case 2:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_2"), new Vector3(0f, 0f, 0f),
                            Quaternion.identity);
                        break;
                    case 3:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_3"), new Vector3(0f, 0.9f, 0f),
                            Quaternion.identity);
                        break;
                    case 4:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_4"), new Vector3(0f, 1.33f, 0f),
                            Quaternion.identity);
                        break;
                    case 5:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_5"), new Vector3(0f, 0.9f, 0f),
                            Quaternion.identity);
                        break;
                }
            }
            else if (Global.LevelType == 1)
            {
                Arcade_Reward.SetActive(true);
                Challenge_Stars.SetActive(false);
                ChallengeStar.SetActive(true);
                AdventureStar.SetActive(false);
                AdventureStar_Under.SetActive(false);
                ChallengeStar_Under.SetActive(false);
                switch (Global.selectedChapter)
                {
                    case 1:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_1"), new Vector3(0f, 0f, 0f),
                            Quaternion.identity);
                        break;
                    case 2:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_2"), new Vector3(0f, 0f, 0f),
                            Quaternion.identity);
                        break;
                    case 3:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_3"), new Vector3(0f, 0.9f, 0f),
                            Quaternion.identity);
                        break;
                    case 4:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_4"), new Vector3(0f, 1.33f, 0f),
                            Quaternion.identity);
                        break;
                    case 5:
                        Instantiate(Resources.Load("Prefabs/SelectBackground_5"), new Vector3(0f, 0.9f, 0f),
                            Quaternion.identity);
                        break;
                }
            }

            if (Global.LevelType == 0)
                ViewStory.SetActive(true);
            else
                ViewStory.SetActive(false);

            // The first time a player visits a later adventure chapter, the story popup opens
            // automatically. For example, chapter 3 checks bViewStories[1] and calls ViewStory(2).
            if (Global.selectedChapter > 1 && Global.LevelType == 0 &&
                Global.bViewStories[Global.selectedChapter - 2] == 0)
            {
                Global.bViewStoryPopup = false;
                popupManager.ViewStory(Global.selectedChapter - 1);
            }
        }
        else
        {
            // Turns the stored index into the query difficulty; any value other than 0, 1 or 2
            // leaves the field at its default.
            switch (Global.nMapEditorDifficulty)
            {
                case 0:
                    difficulty = GameDifficulty.Easy;
                    break;
                case 1:
                    difficulty = GameDifficulty.Normal;
                    break;
                case 2:
                    difficulty = GameDifficulty.Hard;
                    break;
            }

            // SetPanels picks the drag area, title panel and scroll view for the list type before
            // the labels below are filled.
            SetPanels();
            AdventureStar.SetActive(false);
            CustomMapStar.SetActive(true);
            ViewStory.SetActive(false);
            NoneSelectLevel.transform.parent.gameObject.SetActive(true);
            BannerAD = GameObject.Find("BannerAD");
            BannerAD.SetActive(false);
            popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
            fade = GameObject.Find("FadeBlack").GetComponent<UISprite>();
            MapEditor_Mode.SetActive(true);
            MapEditor_Preview.SetActive(true);
            Arcade_Reward.SetActive(false);
            // Global.Language is 1-based: Language 1 uses Fonts[0].
            chapterNum.bitmapFont = Global.Fonts[Global.Language - 1];
            totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
            chapterTitle.bitmapFont = Global.Fonts[Global.Language - 1];
            NonSelectLevel_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            LevelList_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            Likes.bitmapFont = Global.Fonts[Global.Language - 1];
            Share.bitmapFont = Global.Fonts[Global.Language - 1];
            Play.bitmapFont = Global.Fonts[Global.Language - 1];
            map_All_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Daily_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Preview_txt.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Difficulty_easy.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Difficulty_normal.bitmapFont = Global.Fonts[Global.Language - 1];
            map_Difficulty_hard.bitmapFont = Global.Fonts[Global.Language - 1];
            Share_title.bitmapFont = Global.Fonts[Global.Language - 1];
            Share_description.bitmapFont = Global.Fonts[Global.Language - 1];
            NonSelectLevel_txt.text = Global.Strings[19][17];
            LevelList_txt.text = Global.Strings[19][21];
            Likes.text = Global.Strings[19][18];
            Share.text = Global.Strings[19][19];
            Play.text = Global.Strings[19][20];
            map_All_txt.text = Global.Strings[19][25];
            map_Daily_txt.text = Global.Strings[19][26];
            map_Preview_txt.text = Global.Strings[19][27];
            map_Difficulty_easy.text = Global.Strings[19][88];
            map_Difficulty_normal.text = Global.Strings[19][89];
            map_Difficulty_hard.text = Global.Strings[19][90];
            Share_title.text = Global.Strings[19][19];
            Share_description.text = Global.Strings[19][76];
            totalRating.text = Global.userData.star.ToString();
            chapterNum.text = Global.Strings[3][3];
            // Prefetches the player's own maps so that CheckMyMap can exempt them from the stamina
            // cost. The result comes back asynchronously, so a check made before the callback sees
            // the earlier static list.
            if (!Data.pData.IsInfStamina())
            {
                Singleton<DBHelper>.Instance.SearchMap(Data.pData.GetUUID().ToString(), maps =>
                {
                    if (maps != null) MyMaps = maps;
                });
            }

            // Starts the fetch for whichever list Global.C_Type selects; buttons appear only when
            // the DB callback returns.
            DownLoadMapData();
        }

        // When returning from the prologue, the credits or a story that asked for a popup,
        // Settings reopens and only the first raised flag is cleared. Otherwise all three flags
        // are cleared so that none of them carries into a later visit.
        if (Global.bViewPrologue && Global.bViewStoryPopup ||
            Global.bViewCredit || (Global.bViewStory && Global.bViewStoryPopup))
        {
            popupManager.Settings();
            if (Global.bViewPrologue)
            {
                Global.bViewPrologue = false;
            }
            else if (Global.bViewCredit)
            {
                Global.bViewCredit = false;
            }
            else if (Global.bViewStory)
            {
                Global.bViewStory = false;
            }
        }
        else
        {
            Global.bViewPrologue = false;
            Global.bViewCredit = false;
            Global.bViewStory = false;
        }

        // StaminaIndicator runs last so that Global.currentStamina holds the value UpdateStamina
        // later compares against.
        Global.mainState = 2;
        StaminaIndicator();
    }

    /// <summary>
    /// Linear scan of the static MyMaps by mapid; an empty list returns false without looping.
    /// </summary>
    public static bool CheckMyMap(string mapid)
    {
        if (MyMaps.Count > 0)
        {
            for (int i = 0; i < MyMaps.Count; i++)
                if (MyMaps[i].mapid == mapid)
                {
                    return true;
                }

            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Lists the built-in level assets for the selected chapter, keeping only their names.
    /// Adventure reads Levels/ChapterN and Challenge reads Levels/ChallengeN.
    /// </summary>
    private List<LevelInfo> getLevelList_Game()
    {
        List<LevelInfo> list = new List<LevelInfo>();
        string path = null;
        if (Global.LevelType == 0)
            path = "Levels/Chapter" + Global.selectedChapter + "/";
        else if (Global.LevelType == 1)
            path = "Levels/Challenge" + Global.selectedChapter + "/";
        // The sort orders names by their numeric second part rather than as plain text, so that
        // stage 10 follows stage 9.
        var array = Resources.LoadAll<TextAsset>(path);
        Array.Sort(array, new TextAssetComparer());
        foreach (TextAsset text in array)
        {
            var item = new LevelInfo
            {
                LevelText = text.name
            };
            list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// Lists XML map files from a "map" folder under the data path on desktop, or under the
    /// persistent data path elsewhere, in numeric name order.
    /// </summary>
    private List<LevelInfo> getLevelList_Editor()
    {
        List<LevelInfo> list = new List<LevelInfo>();
        string root;
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            root = Application.dataPath;
        }
        else
        {
            root = Application.persistentDataPath;
        }

        var directoryInfo = new DirectoryInfo(root + "/map");
        FileInfo[] files = directoryInfo.GetFiles();
        Array.Sort(files, new LevelNumberComparer());
        foreach (FileInfo fileInfo in files)
        {
            // Matches any extension that contains "xml", compared as case-sensitive text.
            if (fileInfo.Extension.Contains("xml"))
            {
                var item = new LevelInfo
                {
                    LevelText = fileInfo.Name
                };
                list.Add(item);
            }
        }

        return list;
    }

    /// <summary>
    /// Shows the loading overlay, clears the old buttons, and asks DBHelper for the list that
    /// matches Global.C_Type. Each callback replaces MapList and builds the buttons. A null result
    /// changes nothing, and the overlay stays until its timeout offers the cancel control.
    /// </summary>
    public void DownLoadMapData()
    {
        StartLoading();
        // Old buttons are destroyed only when a previous list existed; both grids are cleared
        // because the list types parent into different spacers.
        if (MapList.Count > 0)
        {
            if (Spacer.childCount > 0)
                NGUITools.DestroyChildren(Spacer);
            if (Spacer_2.childCount > 0)
                NGUITools.DestroyChildren(Spacer_2);
        }

        if (CustomMapButtons.Count > 0)
        {
            CustomMapButtons.Clear();
        }

        switch (Global.C_Type)
        {
            case Global.CustomMapLevelSelectType.MyMap:
                Singleton<DBHelper>.Instance.SearchMap(Data.pData.GetUUID().ToString(),
                    (maps) =>
                    {
                        if (maps != null)
                        {
                            MapList = maps;
                            FillList_Editor(false);
                        }
                    });
                break;
            case Global.CustomMapLevelSelectType.DailyMap:
                // Two callbacks: the map list starts the wait coroutine, while the time string
                // goes to ParsingTime, which releases that wait. Either callback may arrive first.
                Singleton<DBHelper>.Instance.getDailyMap(maps =>
                {
                    if (maps != null)
                    {
                        Global.DailyMapList.Clear();
                        Global.DailyMapList = maps;
                        MapList = maps;
                        // Started by name so that StopCheckCoroutine can stop it by the same
                        // string.
                        StartCoroutine("WaitCheckResetTime");
                    }
                }, time => { ParsingTime(time); });

                break;
            case Global.CustomMapLevelSelectType.Ranking:
                Singleton<DBHelper>.Instance.TopPlayMap(
                    (maps) =>
                    {
                        if (maps != null)
                        {
                            MapList = maps;
                            // PlayCountCompare sorts in ascending order, and
                            // FillList_Editor(false) walks the list backwards, so the most played
                            // map is created first.
                            MapList.Sort(new PlayCountCompare());
                            FillList_Editor(false);
                        }
                    });
                break;
            case Global.CustomMapLevelSelectType.Random:
                Singleton<DBHelper>.Instance.SearchMap(difficulty,
                    (maps) =>
                    {
                        if (maps != null)
                        {
                            MapList = maps;
                            FillList_Editor(false);
                        }
                    });
                break;
            case Global.CustomMapLevelSelectType.NewMaps:
                Singleton<DBHelper>.Instance.LatestMap(
                    (maps) =>
                    {
                        if (maps != null)
                        {
                            MapList = maps;
                            FillList_Editor(false);
                        }
                    });
                break;
            case Global.CustomMapLevelSelectType.Favorites:
                // Builds the mapid list from the locally held favorites; the DB search returns the
                // full map records for them.
                List<string> mapids = new List<string>();
                for (int i = 0; i < Global.userData.favorites.Count; i++)
                {
                    mapids.Add(Global.userData.favorites[i].mapid);
                }
                Singleton<DBHelper>.Instance.SearchMap(mapids,
                    (maps) =>
                    {
                        if (maps != null)
                        {
                            MapList = maps;
                            FillList_Editor(false);
                        }
                    });
                break;
        }
    }


    /// <summary>
    /// Waits one frame at a time until ParsingTime has handled the reset time, so that daily stars
    /// are reset before the buttons read them. It then builds the list in forward order.
    /// </summary>
    IEnumerator WaitCheckResetTime()
    {
        while (!bCheckReset)
        {
            yield return null;
        }

        FillList_Editor(true);
    }

    /// <summary>
    /// Assigns levellist before starting the coroutine, because each created button reads levellist
    /// by its index.
    /// </summary>
    private void FillList_Game()
    {
        levellist = getLevelList_Game();
        StartCoroutine(CreateLevelButton_Game());
    }

    /// <summary>
    /// The flag is passed on as upperAlign: true builds in list order, false builds from the end of
    /// the list.
    /// </summary>
    public void FillList_Editor(bool reverse)
    {
        CreateLevelButton_Editor(reverse);
    }

    /// <summary>
    /// Places the chapter's buttons one at a time, 0.03 s apart. Spacing and start X scale with 10
    /// / Global.fSaveCamScale; for example, a cam scale of 10 gives a spacing of 2.4 and a first X
    /// of -14.35.
    /// </summary>
    private IEnumerator CreateLevelButton_Game()
    {
        float scale = 10f / Global.fSaveCamScale;
        float spacing = 2.4f * scale;
        float firstX = -14.35f * scale;
        float firstY = -2f;
        // The loop count comes from chapterLevelCount rather than from levellist. Indices with no
        // matching asset create nothing, but they still trigger a highlight pass and a delay.
        for (int i = 0; i < Global.chapterLevelCount[Global.selectedChapter - 1][0]; i++)
        {
            if (i < levellist.Count)
            {
                // The column is i / 3 * 2 + i % 3 and the row is 2 - (i + i / 17) % 3. For
                // example, i = 4 gives column 3 and row 1, while i = 17 gives column 12 and row 0,
                // because i / 17 shifts the row by one from index 17 onward.
                CreateLevelButton(i, firstX + (i / 3 * 2 + i % 3) * spacing, firstY + (2 - (i + i / 17) % 3) * spacing);
            }

            // Runs after every creation, so the last-played stage lights up as soon as its button
            // exists.
            HighlightLevel();
            yield return new WaitForSeconds(0.03f);
        }
    }

    /// <summary>
    /// Creates at most 40 custom buttons and hides the loading overlay once the last button or the
    /// cap is reached. An empty MapList creates nothing and leaves the overlay as it is.
    /// </summary>
    private void CreateLevelButton_Editor(bool upperAlign)
    {
        if (upperAlign)
        {
            for (var i = 0; i < MapList.Count; i++)
            {
                CreateLevelButton(i, 0, 0);

                if (i == MapList.Count - 1)
                    CancelLoading();

                // i >= 39 stops after the fortieth button (indices 0 to 39).
                if (i >= 39)
                {
                    CancelLoading();
                    break;
                }
            }
        }
        else
        {
            int count = 0;
            // Walks from the end of the list; count caps the run at 40. For example, a list of 50
            // creates indices 49 down to 10.
            for (var i = MapList.Count - 1; i >= 0; i--)
            {
                count++;
                CreateLevelButton(i, 0, 0);

                if (i == 0)
                    CancelLoading();

                if (count >= 40)
                {
                    CancelLoading();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Turns on the panels and sets the title for the current list type. The Random case also draws
    /// the difficulty buttons, with the stored difficulty shown as active and disabled.
    /// </summary>
    private void SetPanels()
    {
        switch (Global.C_Type)
        {
            case Global.CustomMapLevelSelectType.MyMap:
                DragArea_1.SetActive(true);
                TitlePanel_Default.SetActive(true);
                CustomScroll_1.SetActive(true);
                CustomScroll_2.SetActive(false);
                chapterTitle.text = Global.Strings[19][2];
                break;
            case Global.CustomMapLevelSelectType.Favorites:
                DragArea_1.SetActive(true);
                TitlePanel_Default.SetActive(true);
                CustomScroll_1.SetActive(true);
                CustomScroll_2.SetActive(false);
                chapterTitle.text = Global.Strings[19][6];
                break;
            case Global.CustomMapLevelSelectType.DailyMap:
                DragArea_2.SetActive(true);
                TitlePanel_Daily.SetActive(true);
                CustomScroll_1.SetActive(false);
                CustomScroll_2.SetActive(true);
                chapterTitle.text = Global.Strings[19][3];
                break;
            case Global.CustomMapLevelSelectType.Random:
                DragArea_2.SetActive(true);
                TitlePanel_Random.SetActive(true);
                CustomScroll_1.SetActive(false);
                CustomScroll_2.SetActive(true);
                // Every button is reset to the inactive sprite first, so that only the selected
                // index ends up active.
                for (int i = 0; i < DifficultyButtons.Length; i++)
                {
                    DifficultyButtons[i].enabled = true;
                    DifficultyButtons[i].GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_False";
                    DifficultyButtons[i].normalSprite = "CustomLevelListSelectBtn_False";
                    DifficultyButtons[i].hoverSprite = "CustomLevelListSelectBtn_False";
                    DifficultyButtons[i].pressedSprite = "CustomLevelListSelectBtn_False";
                    DifficultyButtons[i].disabledSprite = "CustomLevelListSelectBtn_False";
                }

                DifficultyButtons[Global.nMapEditorDifficulty].enabled = false;
                DifficultyButtons[Global.nMapEditorDifficulty].GetComponent<UISprite>().spriteName =
                    "CustomLevelListSelectBtn_Active";
                DifficultyButtons[Global.nMapEditorDifficulty].normalSprite = "CustomLevelListSelectBtn_Active";
                DifficultyButtons[Global.nMapEditorDifficulty].hoverSprite = "CustomLevelListSelectBtn_Active";
                DifficultyButtons[Global.nMapEditorDifficulty].pressedSprite = "CustomLevelListSelectBtn_Active";
                DifficultyButtons[Global.nMapEditorDifficulty].disabledSprite = "CustomLevelListSelectBtn_Active";
                chapterTitle.text = Global.Strings[19][5];
                break;
            case Global.CustomMapLevelSelectType.Ranking:
                DragArea_2.SetActive(true);
                TitlePanel_Ranking.SetActive(true);
                CustomScroll_1.SetActive(false);
                CustomScroll_2.SetActive(true);
                chapterTitle.text = Global.Strings[19][4];
                break;
            case Global.CustomMapLevelSelectType.NewMaps:
                DragArea_1.SetActive(true);
                TitlePanel_Default.SetActive(true);
                CustomScroll_1.SetActive(true);
                CustomScroll_2.SetActive(false);
                chapterTitle.text = Global.Strings[19][6];
                break;
        }
    }

    /// <summary>
    /// Builds one button. In Normal mode it is a built-in level from levellist[i], placed at (x,
    /// y). In the other mode it is a custom map from MapList[i], placed by a UIGrid, which is why
    /// the editor callers pass 0, 0.
    /// </summary>
    private void CreateLevelButton(int i, float x, float y)
    {
        if (Global.nMode == Global.Mode.Normal)
        {
            GameObject level = Instantiate(levelbutton, new Vector3(x, y, -1f), Quaternion.identity);
            LevelButton button = level.GetComponent<LevelButton>();
            button.LevelText.bitmapFont = Global.Fonts[Global.Language - 1];
            string filename = levellist[i].LevelText;
            // The label is the second part of the asset name split on '_' or '.'; for example,
            // "Stage_12" would show "12". A name without a separator throws here.
            string[] number = filename.Split(new char[]
                {
                    '_',
                    '.'
                }
            );
            buttonList.Add(level);
            // Re-parented under UI_Camera and its scale reset to 1, so it keeps its instantiated
            // world position.
            level.transform.SetParent(GameObject.Find("UI_Camera").transform);
            level.transform.localScale = new Vector3(1f, 1f, 1f);
            button.LevelText.text = number[1];
            button.stageNum = i;
            // Indexes use a 0-based chapter and a 0-based stage; the same pair is passed to
            // GetLevelRating below.
            button.unlocked = Data.pData.GetLevelAvailability(Global.selectedChapter - 1, i, Global.LevelType);

            if (button.unlocked)
            {
                level.transform.FindChild("LevelButton").GetComponent<UIButton>().isEnabled = true;
                button.img_Lock.SetActive(false);
                button.LevelText.gameObject.SetActive(true);
                button.Star1.SetActive(true);
                button.Star2.SetActive(true);
                button.Star3.SetActive(true);
            }
            else
            {
                level.transform.FindChild("LevelButton").GetComponent<UIButton>().isEnabled = false;
                button.img_Lock.SetActive(true);
                button.LevelText.gameObject.SetActive(false);
                button.Star1.SetActive(false);
                button.Star2.SetActive(false);
                button.Star3.SetActive(false);

                // Only the first locked button records the index; with stages unlocked in order,
                // this marks the last open stage.
                if (bLocked == false)
                {
                    bLocked = true;
                    nLatestOpenLevel = i - 1;
                }
            }

            string spriteName = null;

            if (Global.LevelType == 0)
                spriteName = "Img_Star";
            else if (Global.LevelType == 1)
                spriteName = "Img_Star_Challenge";

            // Ratings 1 to 3 fill that many stars from the left with the colored sprite for the
            // level type; any other rating keeps the prefab's sprites.
            if (Data.pData.GetLevelRating(Global.selectedChapter - 1, i, Global.LevelType) == 0)
            {
                button.Star1.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
                button.Star2.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
                button.Star3.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
            }
            else if (Data.pData.GetLevelRating(Global.selectedChapter - 1, i, Global.LevelType) == 1)
            {
                button.Star1.GetComponent<UISprite>().spriteName = spriteName;
                button.Star2.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
                button.Star3.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
            }
            else if (Data.pData.GetLevelRating(Global.selectedChapter - 1, i, Global.LevelType) == 2)
            {
                button.Star1.GetComponent<UISprite>().spriteName = spriteName;
                button.Star2.GetComponent<UISprite>().spriteName = spriteName;
                button.Star3.GetComponent<UISprite>().spriteName = "Img_Star_Gray";
            }
            else if (Data.pData.GetLevelRating(Global.selectedChapter - 1, i, Global.LevelType) == 3)
            {
                button.Star1.GetComponent<UISprite>().spriteName = spriteName;
                button.Star2.GetComponent<UISprite>().spriteName = spriteName;
                button.Star3.GetComponent<UISprite>().spriteName = spriteName;
            }

            // The closure captures this call's filename and level object, so each button loads its
            // own level.
            EventDelegate.Add(level.transform.FindChild("LevelButton").GetComponent<UIButton>().onClick, () =>
            {
                LoadLevel_Game(filename, level);
            }
            );
        }
        else
        {
            GameObject level = Instantiate(customLevelbutton, new Vector3(x, y, -1f), Quaternion.identity);
            CustomLevelButton button = level.GetComponent<CustomLevelButton>();
            string filename = MapList[i].mapname;
            #region Editor

            string[] number = filename.Split(new char[]
                {
                    '_',
                    '.'
                }
            );
            // The list type chooses the grid (Spacer or Spacer_2) and the UI block to show.
            // Enabling the UIGrid makes it lay out the new child.
            switch (Global.C_Type)
            {
                case Global.CustomMapLevelSelectType.MyMap:
                    // Passing false keeps the prefab's local transform under the grid instead of
                    // keeping its world position.
                    level.transform.SetParent(Spacer, false);
                    button.CustomUI.SetActive(true);
                    Spacer.GetComponent<UIGrid>().enabled = true;
                    // Shows the list size against the cap of 40 buttons that
                    // CreateLevelButton_Editor enforces, for example "(12/40)".
                    TitlePanel_Default.transform.Find("txt_ListEA").GetComponent<UILabel>().text = "(" +
                        MapList.Count + "/40)";
                    break;
                case Global.CustomMapLevelSelectType.Favorites:
                    level.transform.SetParent(Spacer, false);
                    button.CustomUI.SetActive(true);
                    Spacer.GetComponent<UIGrid>().enabled = true;
                    TitlePanel_Default.transform.Find("txt_ListEA").GetComponent<UILabel>().text = "(" +
                        MapList.Count + "/40)";
                    break;
                case Global.CustomMapLevelSelectType.DailyMap:
                    level.transform.SetParent(Spacer_2, false);
                    button.DailyUI.SetActive(true);
                    // Colors the first dailyStars entries of Stars, so GetDailyStar must not
                    // return more than Stars holds.
                    int dailyStars = Data.pData.GetDailyStar(MapList[i].mapid);
                    for (int j = 0; j < dailyStars; j++)
                    {
                        button.Stars[j].spriteName = "Img_Star_CustomLevel";
                    }

                    Spacer_2.GetComponent<UIGrid>().enabled = true;
                    break;
                case Global.CustomMapLevelSelectType.Random:
                    level.transform.SetParent(Spacer_2, false);
                    button.CustomUI.SetActive(true);
                    Spacer_2.GetComponent<UIGrid>().enabled = true;
                    break;
                case Global.CustomMapLevelSelectType.NewMaps:
                    level.transform.SetParent(Spacer, false);
                    button.CustomUI.SetActive(true);
                    Spacer.GetComponent<UIGrid>().enabled = true;
                    TitlePanel_Default.transform.Find("txt_ListEA").GetComponent<UILabel>().text = "(" +
                        MapList.Count + "/40)";
                    break;
                case Global.CustomMapLevelSelectType.Ranking:
                    level.transform.SetParent(Spacer_2, false);
                    button.CustomUI.SetActive(true);
                    button.MapName.transform.localPosition = new Vector3(-258f, -24f, 0f);
                    // MapList is in ascending play order, so the last three indices get the top
                    // badges. With 10 maps, i = 9 gets Ranking[0], i = 8 gets [1], i = 7 gets [2],
                    // and i <= 6 gets [3].
                    if (i > MapList.Count - 4)
                    {
                        if (i == MapList.Count - 1)
                        {
                            button.Ranking[0].SetActive(true);
                        }
                        else if (i == MapList.Count - 2)
                        {
                            button.Ranking[1].SetActive(true);
                        }
                        else if (i == MapList.Count - 3)
                        {
                            button.Ranking[2].SetActive(true);
                        }
                    }
                    else
                    {
                        button.Ranking[3].SetActive(true);
                    }

                    Spacer_2.GetComponent<UIGrid>().enabled = true;
                    break;

            }

            button.MapName.text = MapList[i].mapname;
            button.Creator.text = MapList[i].username;
            button.PlayTime.text = MapList[i].playcount.ToString();
            // When there are no plays, "0%" is shown without calling PerfactClearRate. Otherwise
            // the rate is cut to an integer percent, for example 0.456 becomes "45%".
            if (MapList[i].playcount == 0)
            {
                button.Rating.text = "0%";
            }
            else
            {
                button.Rating.text = ((int)(MapList[i].PerfactClearRate() * 100)) + "%";
            }
            button.Like.text = MapList[i].good.ToString();
            button.DisLike.text = MapList[i].bad.ToString();
            button.mapid = MapList[i].mapid;
            // The favorite state is computed from Global.userData.favorites when the button is
            // built; FavoriteMap flips it afterwards.
            button.Favorite = Global.userData.favorites.Exists(j => j.mapid == MapList[i].mapid);
            button.URL = DynamicLinkHelper.MakeDynamicLink(MapList[i].mapid).ToString();
            button.Country.spriteName = MapList[i].country;
            CustomMapButtons.Add(level.GetComponent<UIButton>());

            // i is a parameter of this call, so each closure keeps its own index and MapList
            // entry, and Global.nSelectedCustomMap receives that index.
            EventDelegate.Add(level.GetComponent<UIButton>().onClick, () =>
            {
                LoadLevel_MapEditor(
                    filename, button, MapList[i], level.GetComponent<UIButton>(), i);
            }
            );

            #endregion
        }
    }

    /// <summary>
    /// Rebuilds the small preview of Global.activeLevel. The old preview is destroyed, a Map root
    /// is created, the layout is loaded into GameEngine.gMapObjects and parented under the root,
    /// and the preview buttons and terrain background are then set.
    /// </summary>
    public void ScenePreview()
    {
        Global.bPreviewMap = true;
        // The previous preview and GameEngine.FoxFire are destroyed first, so that repeated
        // selections do not stack previews.
        if (Map != null)
        {
            Destroy(GameEngine.FoxFire);
            Destroy(Map);
            Map = null;
        }

        Map = Instantiate(Resources.Load("Prefabs/Map"), new Vector3(4.45f, 5.8f, -2f), Quaternion.identity) as GameObject;
        // gMapObjects is cleared before loadlayout so that only this layout's objects are
        // re-parented into Map.
        GameEngine.gMapObjects.Clear();
        GameEngine.loadlayout(Global.activeLevel);
        for (var j = 0; j < GameEngine.gMapObjects.Count; j++)
        {
            GameEngine.gMapObjects[j].transform.SetParent(Map.transform);
        }


        // The scale is applied after the objects are parented, so it shrinks the whole layout
        // around the Map position.
        Map.transform.localScale = new Vector3(0.347f, 0.347f, 0.347f);
        NoneSelectLevel.transform.parent.gameObject.SetActive(false);
        CustomBackground.gameObject.SetActive(true);

        // The preview buttons are switched on only here, so they stay inactive until a map has
        // been previewed.
        for (int i = 0; i < PreviewButtons.Length; i++)
        {
            PreviewButtons[i].enabled = true;
            PreviewButtons[i].GetComponent<UIButtonScale>().enabled = true;
        }

        if (CurrentMapData.Favorite)
        {
            PreviewButtons[0].normalSprite = "CustomLevelLikeBtn_Active";
            PreviewButtons[0].GetComponent<UISprite>().spriteName = "CustomLevelLikeBtn_Active";
        }
        else
        {
            PreviewButtons[0].normalSprite = "CustomLevelLikeBtn_False";
            PreviewButtons[0].GetComponent<UISprite>().spriteName = "CustomLevelLikeBtn_False";
        }

        PreviewButtons[1].normalSprite = "CustomLevelShareBtn_Active";
        PreviewButtons[1].GetComponent<UISprite>().spriteName = "CustomLevelShareBtn_Active";

        PreviewButtons[2].normalSprite = "CustomLevelPlayBtn_Active";
        PreviewButtons[2].GetComponent<UISprite>().spriteName = "CustomLevelPlayBtn_Active";

        // nTerrain 0 to 4 pick chapter backgrounds and 5 to 10 pick tutorial backgrounds; any
        // other value falls back to the first chapter's background.
        switch (Global.activeLevel.nTerrain)
        {
            case 0:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_1_Low");
                break;
            case 1:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_2_Low");
                break;
            case 2:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_3_Low");
                break;
            case 3:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_4_Low");
                break;
            case 4:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_5_Low");
                break;
            case 5:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_1_Low");
                break;
            case 6:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_2_Low");
                break;
            case 7:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_3_Low");
                break;
            case 8:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_4_Low");
                break;
            case 9:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_5_Low");
                break;
            case 10:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Tuto_0_Low");
                break;
            default:
                CustomBackground.sprite = Resources.Load<Sprite>("BackgroundImages/Chapter_1_Low");
                break;
        }
    }

    /// <summary>
    /// Fades the music and the screen out over fadeDuration, then loads "Loading". On the daily
    /// list, once the reset time has passed, it refetches the list instead of starting.
    /// </summary>
    private IEnumerator StartLoadLevel_Game()
    {
        if (Global.C_Type == Global.CustomMapLevelSelectType.DailyMap)
        {
            if (remainTime <= 0)
            {
                DownLoadMapData();
                yield break;
            }
        }

        TweenVolume.Begin(audiosource.gameObject, fadeDuration, 0);
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
        yield return new WaitForSeconds(fadeDuration);
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Starts a built-in level only when stamina is above 0 or infinite; otherwise the
    /// lack-of-stamina popup opens. This method does not spend stamina.
    /// </summary>
    private void LoadLevel_Game(string filename, GameObject pressed)
    {
        if (Data.pData.GetStamina() > 0 || Data.pData.IsInfStamina())
        {
            // Adventure levels take their terrain from the chapter (chapter 2 gives nTerrain 1);
            // challenge levels keep the terrain stored in the file.
            Global.activeLevel = (Level_EX)Level_IO.LoadLevel_Game(filename);

            if (Global.LevelType == 0)
                Global.activeLevel.nTerrain = Global.selectedChapter - 1;

            // stageNum is 0-based and selectedLevel is 1-based; the latest stage is stored
            // separately for each level type in both Global and PlayerPrefs.
            Global.selectedLevel = pressed.GetComponent<LevelButton>().stageNum + 1;
            if (Global.LevelType == 0)
            {
                Global.nLatestStage = Global.selectedLevel;
                PlayerPrefs.SetInt("LatestPlayStage", Global.nLatestStage);
                Global.nLatestChapter = Global.selectedChapter;
                PlayerPrefs.SetInt("LatestPlayChapter", Global.nLatestChapter);
            }
            else if (Global.LevelType == 1)
            {
                Global.nLatestChallengeStage = Global.selectedLevel;
                PlayerPrefs.SetInt("LatestPlayStage_Ch", Global.nLatestChallengeStage);
                Global.nLatestChallengeChapter = Global.selectedChapter;
                PlayerPrefs.SetInt("LatestPlayChallengeChapter", Global.nLatestChallengeChapter);
            }


            Global.sCurrentFile = filename;

            // All level colliders are turned off so that no second level can be chosen during the
            // fade.
            for (int j = 0; j < buttonList.Count; j++)
            {
                buttonList[j].transform.FindChild("LevelButton").GetComponent<BoxCollider2D>().enabled = false;
            }

            StartCoroutine(StartLoadLevel_Game());
        }
        else
        {
            popupManager.LackStaminaPopup();
        }
    }

    /// <summary>
    /// Marks the clicked custom button as the only selected one and records the map in
    /// CurrentMapData and GameEngine. If the level is cached, the preview opens at once; otherwise
    /// the download starts with the loading overlay shown.
    /// </summary>
    private void LoadLevel_MapEditor(string filename, CustomLevelButton data, MapData mapdata, UIButton pressed,
        int index)
    {
        Global.nSelectedCustomMap = index;
        for (int i = 0; i < CustomMapButtons.Count; i++)
        {
            CustomMapButtons[i].GetComponent<UISprite>().spriteName = "CustomLevelList_Default";
            CustomMapButtons[i].normalSprite = "CustomLevelList_Default";
            CustomMapButtons[i].disabledSprite = "CustomLevelList_Default";
            CustomMapButtons[i].hoverSprite = "CustomLevelList_Default";
            CustomMapButtons[i].pressedSprite = "CustomLevelList_Default";
        }

        pressed.GetComponent<UISprite>().spriteName = "CustomLevelList_Selected";
        pressed.normalSprite = "CustomLevelList_Selected";
        pressed.disabledSprite = "CustomLevelList_Selected";
        pressed.hoverSprite = "CustomLevelList_Selected";
        pressed.pressedSprite = "CustomLevelList_Selected";
        CurrentMapData = data;
        GameEngine.CurrentCustomMapData = mapdata;

        // A null result means the level is not stored locally, so it is downloaded instead of
        // previewed here.
        if (Level_IO.LoadLevel(mapdata.mapid) == null)
        {
            StartLoading();
            StorageHelper.DownloadMap(mapdata.mapid);
        }
        else
        {
            Global.activeLevel = (Level_EX)Level_IO.LoadLevel(mapdata.mapid);
            Global.sCurrentFile = filename;
            ScenePreview();
        }
    }

    /// <summary>
    /// The player's own maps, found in MyMaps, start without a stamina check; any other map needs
    /// stamina above 0 or infinite stamina.
    /// </summary>
    public void LoadLevel_CustomMap()
    {
        if (!CheckMyMap(CurrentMapData.mapid))
        {
            if (Data.pData.GetStamina() > 0 || Data.pData.IsInfStamina())
            {
                Global.currentMapid = CurrentMapData.mapid;
                StartCoroutine(StartLoadLevel_Game());
            }
            else
            {
                popupManager.LackStaminaPopup();
            }
        }
        else
        {
            Global.currentMapid = CurrentMapData.mapid;
            StartCoroutine(StartLoadLevel_Game());
        }
    }

    /// <summary>
    /// Fades the screen, sets mainState to 1 and loads "Main"; the music is not faded on this path.
    /// </summary>
    IEnumerator StartBack()
    {
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
        yield return new WaitForSeconds(fadeDuration);
        Global.mainState = 1;
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// In the Normal and CustomMap_Play modes it fades back to Main. From the "MapEditorLevel"
    /// scene it goes straight to Loading with no fade; any other case does nothing.
    /// </summary>
    public void Back()
    {
        if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.CustomMap_Play)
        {
            StartCoroutine(StartBack());
        }
        else if (SceneManager.GetActiveScene().name == "MapEditorLevel")
        {
            Global.mainState = 1;
            SceneManager.LoadScene("Loading");
        }
    }

    #region 레벨 하이라이트

    /// <summary>
    /// Gives the button of the last-played stage the selected sprites and particles, but only when
    /// the last-played chapter is the chapter on screen. Adventure and challenge track their last
    /// stage separately.
    /// </summary>
    private void HighlightLevel()
    {
        if (Global.nMode == Global.Mode.Normal)
        {
            if (Global.LevelType == 0)
            {
                for (int i = 0; i < buttonList.Count; i++)
                {
                    if (Global.nLatestChapter == Global.selectedChapter)
                    {
                        // Stored stages are 1-based and stageNum is 0-based, hence the - 1.
                        if (buttonList[i].GetComponent<LevelButton>().stageNum == Global.nLatestStage - 1)
                        {
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UISprite>().spriteName =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().normalSprite =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().hoverSprite =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().disabledSprite =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().pressedSprite =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("Particle").gameObject.SetActive(true);
                        }
                    }
                }
            }
            else if (Global.LevelType == 1)
            {
                for (int i = 0; i < buttonList.Count; i++)
                {
                    if (Global.nLatestChallengeChapter == Global.selectedChapter)
                    {
                        if (buttonList[i].GetComponent<LevelButton>().stageNum == Global.nLatestChallengeStage - 1)
                        {
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UISprite>().spriteName =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().normalSprite =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().hoverSprite =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().disabledSprite =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("LevelButton").GetComponent<UIButton>().pressedSprite =
                                "Btn_Stage_Selected";
                            buttonList[i].transform.FindChild("Particle").gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Only loss of focus sets the flag; the next Update redraws the stamina bar.
    /// </summary>
    private void OnApplicationFocus(bool bFocus)
    {
        if (!bFocus)
        {
            update = true;
        }
    }

    /// <summary>
    /// Lights the icons that were refilled since the last draw and spawns a charge effect on each
    /// one. Above the maximum, the whole bar is lit and the surplus is shown. It then records the
    /// new stamina and clears the pending flag.
    /// </summary>
    public void UpdateStamina()
    {
        if (!Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
        {
            if (Data.pData.GetStamina() <= Data.staminaMax)
            {
                overStamina.SetActive(false);
                staminaGrid.localPosition = new Vector3(0f, 0f, 0f);
                // For example, with staminaMax 5, a previous stamina of 2 and a new stamina of 4,
                // dimmedBefore is 3 and i is 1, so icons 2 and 1 are relit while icon 0 stays dim.
                int dimmedBefore = Data.staminaMax - Global.currentStamina;
                for (int i = Data.staminaMax - Data.pData.GetStamina(), j = dimmedBefore - 1; j >= i; j--)
                {
                    staminas[j].color = new Color(1f, 1f, 1f, 1f);
                    staminas[j].transform.FindChild("Glow").gameObject.SetActive(true);
                    GameObject effect = Instantiate(chargeStaminaEffect);
                    effect.transform.SetParent(staminas[j].transform);
                    effect.transform.localPosition = new Vector3(-5.5f, -8.5f, 0f);
                    effect.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
            else if (Data.pData.GetStamina() > Data.staminaMax)
            {
                overStamina.SetActive(true);
                staminaGrid.localPosition = new Vector3(-43f, 0f, 0f);
                overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text =
                    "+" + (Data.pData.GetStamina() - Data.staminaMax);
                for (int k = 0; k < staminas.Length; k++)
                {
                    staminas[k].color = new Color(1f, 1f, 1f, 1f);
                    staminas[k].transform.FindChild("Glow").gameObject.SetActive(true);
                }
            }

            // Saving the value here makes it the baseline for the next UpdateStamina comparison.
            Global.currentStamina = Data.pData.GetStamina();
            Global.bGetStamina = false;

            Global.tempRefreshStamina = true;
        }
    }

    /// <summary>
    /// Full redraw from the current stamina: the first staminaMax - stamina icons are dimmed to
    /// half alpha, a full bar is lit, and a bar above the maximum is lit with a "+N" label and the
    /// grid shifted 43 units left.
    /// </summary>
    private void StaminaIndicator()
    {
        if (Data.pData.GetStamina() < Data.staminaMax)
        {
            overStamina.SetActive(false);
            staminaGrid.localPosition = new Vector3(0f, 0f, 0f);
            // Only the dimmed icons are touched below the maximum, so icons lit earlier stay lit.
            for (int i = 0; i < Data.staminaMax - Data.pData.GetStamina(); i++)
            {
                staminas[i].color = new Color(1f, 1f, 1f, 0.5f);
                staminas[i].transform.FindChild("Glow").gameObject.SetActive(false);
            }
        }
        else if (Data.pData.GetStamina() == Data.staminaMax)
        {
            overStamina.SetActive(false);
            staminaGrid.localPosition = new Vector3(0f, 0f, 0f);
            for (int j = 0; j < staminas.Length; j++)
            {
                staminas[j].color = new Color(1f, 1f, 1f, 1f);
                staminas[j].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }
        else if (Data.pData.GetStamina() > Data.staminaMax)
        {
            overStamina.SetActive(true);
            staminaGrid.localPosition = new Vector3(-43f, 0f, 0f);
            overStamina.transform.FindChild("txt_OverStamina").GetComponent<UILabel>().text =
                "+" + (Data.pData.GetStamina() - Data.staminaMax);
            for (int k = 0; k < staminas.Length; k++)
            {
                staminas[k].color = new Color(1f, 1f, 1f, 1f);
                staminas[k].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }

        Global.currentStamina = Data.pData.GetStamina();
    }

    /// <summary>
    /// Fills the header: the total stars for the level type, "earned/possible" for the chapter, and
    /// the chapter number and title for the level type.
    /// </summary>
    private void DataUI()
    {
        sb.Remove(0, sb.Length);
        totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
        totalRating.text = sb.Append(Data.pData.GetTotalRating(Global.LevelType)).ToString();
        sb.Remove(0, sb.Length);
        chapterRating.bitmapFont = Global.Fonts[Global.Language - 1];
        // Three stars are possible per level; for example, a chapter with 20 levels and 35 stars
        // earned shows "35/60".
        chapterRating.text = sb.AppendFormat("{0}/{1}",
            Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType),
            Global.chapterLevelCount[Global.selectedChapter - 1][0] * 3).ToString();
        if (Global.LevelType == 0)
        {
            chapterNum.bitmapFont = Global.Fonts[Global.Language - 1];
            // Adventure strings start at chapter * 2 + 2 (chapter 1 uses 4 for the title and 5 for
            // the number); challenge strings are offset by 14.
            chapterNum.text = Global.Strings[3][Global.selectedChapter * 2 + 3];
            chapterTitle.bitmapFont = Global.Fonts[Global.Language - 1];
            chapterTitle.text = Global.Strings[3][Global.selectedChapter * 2 + 2];
        }
        else if (Global.LevelType == 1)
        {
            chapterNum.bitmapFont = Global.Fonts[Global.Language - 1];
            chapterNum.text = Global.Strings[3][Global.selectedChapter * 2 + 17];
            chapterTitle.bitmapFont = Global.Fonts[Global.Language - 1];
            chapterTitle.text = Global.Strings[3][Global.selectedChapter * 2 + 16];
        }
    }

    /// <summary>
    /// Handles the stamina flags first. On the daily list it then redraws the countdown each frame
    /// and clamps it to 00:00:00 once the reset time has passed.
    /// </summary>
    void Update()
    {
        if (Global.bGetStamina)
            UpdateStamina();
        if (update)
        {
            StaminaIndicator();
            update = false;
        }

        if (Global.nMode == Global.Mode.CustomMap_Play && Global.C_Type == Global.CustomMapLevelSelectType.DailyMap)
        {
            // Both values are DateTime ticks, so the difference is the time left in 100 ns units.
            remainTime = Data.pData.GetDailyResetTime() - DateTime.Now.Ticks;
            if (remainTime >= 0)
            {
                var span = new TimeSpan(remainTime);
                // span.Hours leaves out whole days, so a wait longer than 24 hours shows only the
                // hours left over.
                Daily_RemainTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds) +
                                        Global.Strings[19][94];
            }
            else
            {
                Daily_RemainTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0) + Global.Strings[19][94];
            }
        }
    }


    public void StoryScene()
    {
        StartCoroutine(StartLoadStory());
    }

    /// <summary>
    /// A later adventure chapter opens the story of the chapter before it (chapter 3 sets
    /// nViewStoryChapter to 1); any other case opens the prologue. The scene index is recorded as
    /// nPreviousScene in both branches.
    /// </summary>
    private IEnumerator StartLoadStory()
    {
        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        if (Global.selectedChapter > 1 && Global.LevelType == 0)
        {
            TweenVolume.Begin(audiosource.gameObject, fadeDuration, 0);
            TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
            Global.nViewStoryChapter = Global.selectedChapter - 2;
            Global.bViewStory = false;
            Global.bViewStoryPopup = false;
            yield return new WaitForSeconds(fadeDuration);
            SceneManager.LoadScene("StoryScene");
        }
        else
        {
            TweenVolume.Begin(audiosource.gameObject, fadeDuration, 0);
            TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
            Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
            Global.bViewPrologue = true;
            Global.bViewStoryPopup = false;
            yield return new WaitForSeconds(fadeDuration);
            SceneManager.LoadScene("Prologue");
        }
    }


    public void FoxRoom()
    {
        StartCoroutine(LoadFoxRoom());
    }

    /// <summary>
    /// Records the current scene and sets mainState to 4 before loading FoxRoom; only the screen
    /// fades, not the music.
    /// </summary>
    private IEnumerator LoadFoxRoom()
    {
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1);
        yield return new WaitForSeconds(fadeDuration);
        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        Global.mainState = 4;
        SceneManager.LoadScene("FoxRoom");
    }

    /// <summary>
    /// Flips the favorite state of CurrentMapData, updates the like sprite, adds or removes the
    /// entry in Global.userData.favorites, then sends the whole user record to the DB.
    /// </summary>
    public void FavoriteMap()
    {
        CurrentMapData.Favorite = !CurrentMapData.Favorite;
        mapUser = new MapUser { mapid = CurrentMapData.mapid };
        if (CurrentMapData.Favorite)
        {
            PreviewButtons[0].normalSprite = "CustomLevelLikeBtn_Active";
            PreviewButtons[0].GetComponent<UISprite>().spriteName = "CustomLevelLikeBtn_Active";
            Global.userData.favorites.Add(mapUser);
        }
        else
        {
            PreviewButtons[0].normalSprite = "CustomLevelLikeBtn_False";
            PreviewButtons[0].GetComponent<UISprite>().spriteName = "CustomLevelLikeBtn_False";
            // Removes the entry whose mapid matches, which relies on the map already being in
            // favorites whenever the state was on.
            Global.userData.favorites.RemoveAt(Global.userData.favorites.FindIndex(i => i.mapid == mapUser.mapid));
        }

        Singleton<DBHelper>.Instance.UpdateUser(Global.userData, Data.pData.GetUUID().ToString());
    }

    /// <summary>
    /// Fills the share popup with the button's link and replays its fade-in tween. The popup is
    /// registered in Global.loadedObjects.
    /// </summary>
    public void ShareMap()
    {
        PopupManager.popupManager.ShareURL.text = CurrentMapData.URL;
        SharePopup.GetComponent<TweenAlpha>().ResetToBeginning();
        SharePopup.GetComponent<TweenAlpha>().enabled = true;
        SharePopup.SetActive(true);
        Global.loadedObjects.Add(SharePopup);
    }

    /// <summary>
    /// Maps the pressed button's name to a difficulty, redraws the buttons, reloads the list and
    /// saves the choice under "SetDifficulty". An unmatched name keeps the previous difficulty but
    /// still reloads.
    /// </summary>
    public void SelectDifficulties(GameObject pressed)
    {
        switch (pressed.name)
        {
            case "btn_Easy":
                difficulty = GameDifficulty.Easy;
                Global.nMapEditorDifficulty = 0;
                break;
            case "btn_Normal":
                difficulty = GameDifficulty.Normal;
                Global.nMapEditorDifficulty = 1;
                break;
            case "btn_Hard":
                difficulty = GameDifficulty.Hard;
                Global.nMapEditorDifficulty = 2;
                break;
        }

        for (int i = 0; i < DifficultyButtons.Length; i++)
        {
            DifficultyButtons[i].enabled = true;
            DifficultyButtons[i].GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_False";
            DifficultyButtons[i].normalSprite = "CustomLevelListSelectBtn_False";
            DifficultyButtons[i].hoverSprite = "CustomLevelListSelectBtn_False";
            DifficultyButtons[i].pressedSprite = "CustomLevelListSelectBtn_False";
            DifficultyButtons[i].disabledSprite = "CustomLevelListSelectBtn_False";
        }

        DifficultyButtons[Global.nMapEditorDifficulty].enabled = false;
        DifficultyButtons[Global.nMapEditorDifficulty].GetComponent<UISprite>().spriteName =
            "CustomLevelListSelectBtn_Active";
        DifficultyButtons[Global.nMapEditorDifficulty].normalSprite = "CustomLevelListSelectBtn_Active";
        DifficultyButtons[Global.nMapEditorDifficulty].hoverSprite = "CustomLevelListSelectBtn_Active";
        DifficultyButtons[Global.nMapEditorDifficulty].pressedSprite = "CustomLevelListSelectBtn_Active";
        DifficultyButtons[Global.nMapEditorDifficulty].disabledSprite = "CustomLevelListSelectBtn_Active";
        // The refetch uses the new difficulty, since DownLoadMapData passes this field to
        // SearchMap.
        DownLoadMapData();
        PlayerPrefs.SetInt("SetDifficulty", Global.nMapEditorDifficulty);
    }

    /// <summary>
    /// Switches the ranking between all-time and daily. The old buttons are cleared, the pressed
    /// tab is marked active and disabled, the other tab is found by name and reset, and the
    /// matching top list is fetched.
    /// </summary>
    public void DailyRanking(GameObject pressed)
    {
        if (MapList.Count > 0)
        {
            if (Spacer.childCount > 0)
                NGUITools.DestroyChildren(Spacer);
            if (Spacer_2.childCount > 0)
                NGUITools.DestroyChildren(Spacer_2);
            MapList.Clear();
        }

        if (CustomMapButtons.Count > 0)
        {
            CustomMapButtons.Clear();
        }

        pressed.GetComponent<UIButton>().enabled = false;
        pressed.GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_Active";
        pressed.GetComponent<UIButton>().normalSprite = "CustomLevelListSelectBtn_Active";
        pressed.GetComponent<UIButton>().hoverSprite = "CustomLevelListSelectBtn_Active";
        pressed.GetComponent<UIButton>().pressedSprite = "CustomLevelListSelectBtn_Active";
        pressed.GetComponent<UIButton>().disabledSprite = "CustomLevelListSelectBtn_Active";

        switch (pressed.name)
        {
            case "btn_All":
                GameObject.Find("btn_Daily").GetComponent<UIButton>().enabled = true;
                GameObject.Find("btn_Daily").GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_Daily").GetComponent<UIButton>().normalSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_Daily").GetComponent<UIButton>().hoverSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_Daily").GetComponent<UIButton>().pressedSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_Daily").GetComponent<UIButton>().disabledSprite = "CustomLevelListSelectBtn_False";
                Singleton<DBHelper>.Instance.TopPlayMap(
                    (maps) =>
                    {
                        if (maps != null)
                        {
                            MapList = maps;
                            MapList.Sort(new PlayCountCompare());
                            FillList_Editor(false);
                        }
                    });
                break;
            case "btn_Daily":
                GameObject.Find("btn_All").GetComponent<UIButton>().enabled = true;
                GameObject.Find("btn_All").GetComponent<UISprite>().spriteName = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_All").GetComponent<UIButton>().normalSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_All").GetComponent<UIButton>().hoverSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_All").GetComponent<UIButton>().pressedSprite = "CustomLevelListSelectBtn_False";
                GameObject.Find("btn_All").GetComponent<UIButton>().disabledSprite = "CustomLevelListSelectBtn_False";
                // The daily ranking ignores its time callback, so ParsingTime and the reset gate
                // do not take part on this path.
                Singleton<DBHelper>.Instance.TopPlayMapDaily(
                    maps =>
                    {
                        if (maps != null)
                        {
                            MapList = maps;
                            MapList.Sort(new PlayCountCompare());
                            FillList_Editor(false);
                        }
                    },
                    time => { });
                break;
        }
    }

    /// <summary>
    /// Stops the coroutine only because it was started by name; StopCoroutine with a string matches
    /// only string-started coroutines.
    /// </summary>
    public void StopCheckCoroutine()
    {
        StopCoroutine("WaitCheckResetTime");
    }

    /// <summary>
    /// Runs when the server's reset time string differs from the stored one: it stores the new
    /// string and a reset tick value, clears the daily stars, and replaces the reward popup. Either
    /// branch then releases WaitCheckResetTime.
    /// </summary>
    private void ParsingTime(string datetime)
    {
        if (datetime != Data.pData.GetDailyResetTimeString())
        {
            // The string is parsed as a fixed 14-digit year-to-second stamp; any other layout
            // throws FormatException, and the gate is then never set.
            IFormatProvider format = new System.Globalization.CultureInfo("ko-KR", true);
            DateTime time = DateTime.ParseExact(datetime, "yyyyMMddHHmmss", format);
            // 324000000000 ticks is nine hours at 10,000,000 ticks per second.
            long resetTime = time.Ticks + 324000000000L;
            Debug.Log("ResetDaily!");
            Data.pData.SetDailyResetTimeString(datetime);
            Data.pData.SetDailyResetTime(resetTime);
            Data.pData.ResetDailyStars();
            // The reward popup is destroyed and a fresh prefab is instantiated under the daily
            // title panel, with its position and scale set here.
            Destroy(Daily_Reward);
            Daily_Reward = Instantiate(Resources.Load("Prefabs/Popups/Custom_DailyReward")) as GameObject;
            Daily_Reward.transform.SetParent(TitlePanel_Daily.transform);
            Daily_Reward.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            Daily_Reward.transform.localPosition = new Vector3(300f, -531f, 0f);
            bCheckReset = true;
        }
        else
        {
            bCheckReset = true;
        }
    }

    /// <summary>
    /// Started by name so that CancelLoading can stop the same timer with StopCoroutine.
    /// </summary>
    public void StartLoading()
    {
        StartCoroutine("CheckLoadingTime");
        Loading.SetActive(true);
    }

    /// <summary>
    /// If the load has not finished after 10 seconds, the cancel control appears and scales up from
    /// zero using its TweenScale.
    /// </summary>
    public IEnumerator CheckLoadingTime()
    {
        yield return new WaitForSeconds(10);
        LoadingCancel.transform.localScale = Vector3.zero;
        LoadingCancel.GetComponent<TweenScale>().ResetToBeginning();
        LoadingCancel.GetComponent<TweenScale>().enabled = true;
        LoadingCancel.SetActive(true);
        yield break;
    }

    /// <summary>
    /// Stops the timer and hides both the overlay and the cancel control, so a late timeout does
    /// not show the control.
    /// </summary>
    public void CancelLoading()
    {
        StopCoroutine("CheckLoadingTime");
        Loading.SetActive(false);
        LoadingCancel.SetActive(false);
    }


    /// <summary>
    /// Wraps only the asset or file name of one level; the number shown on a level button is taken
    /// from this name.
    /// </summary>
    [Serializable]
    public class LevelInfo
    {
        public string LevelText;
    }

    /// <summary>
    /// Orders level assets by the numeric second part of the name. That part is left-padded with
    /// zeros to 10 digits and every part is joined, so "Stage_2" and "Stage_10" compare as
    /// "Stage0000000002" and "Stage0000000010".
    /// </summary>
    public class TextAssetComparer : IComparer<TextAsset>
    {
        public int Compare(TextAsset x, TextAsset y)
        {
            string[] xNum = x.name.Split(new char[]
                {
                    '_',
                    '.'
                }
            );
            string[] yNum = y.name.Split(new char[]
                {
                    '_',
                    '.'
                }
            );
            // The name must split into at least two parts and its second part must be at most 10
            // characters; otherwise indexing or the zero count throws.
            int digit0 = 10 - xNum[1].Length;
            int digit1 = 10 - yNum[1].Length;
            xNum[1] = xNum[1].Insert(0, (new String('0', digit0)));
            yNum[1] = yNum[1].Insert(0, (new String('0', digit1)));
            string xx = string.Join(string.Empty, xNum);
            string yy = string.Join(string.Empty, yNum);
            // Comparison is by culture-aware string order, which matches numeric order once the
            // digits are padded.
            return xx.CompareTo(yy);
        }
    }

    /// <summary>
    /// Same padding rule for file names, extension included; for example, "Map_3.xml" becomes
    /// "Map0000000003xml".
    /// </summary>
    public class LevelNumberComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y)
        {
            string[] xNum = x.Name.Split(new char[]
                {
                    '_',
                    '.'
                }
            );
            string[] yNum = y.Name.Split(new char[]
                {
                    '_',
                    '.'
                }
            );
            int digit0 = 10 - xNum[1].Length;
            int digit1 = 10 - yNum[1].Length;
            xNum[1] = xNum[1].Insert(0, (new String('0', digit0)));
            yNum[1] = yNum[1].Insert(0, (new String('0', digit1)));
            string xx = string.Join(string.Empty, xNum);
            string yy = string.Join(string.Empty, yNum);
            return xx.CompareTo(yy);
        }
    }

    /// <summary>
    /// Ascending by play count with ties equal; callers build the list from the end to show the
    /// highest first.
    /// </summary>
    public class PlayCountCompare : IComparer<MapData>
    {
        public int Compare(MapData a, MapData b)
        {
            if (a.playcount < b.playcount)
                return -1;
            if (a.playcount > b.playcount)
                return 1;
            else
                return 0;
        }
    }

}

/*
 * Runs the title and main menu scene. Start hides the logo objects, reopens whichever of the three
 * scrolls Global.LevelType names (0 adventure, 1 challenge, 2 map editor), starts the background
 * music and banner ad, and then uses Global.mainState to either play the tap-to-start intro or
 * jump straight to chapter selection. ScrollPos, SettingMode and ChapterUI all read
 * Global.LevelType, so they must be rerun together whenever it changes, and ChangeGameMode does
 * exactly that. The button handlers write the chosen mode, chapter and scroll offsets into Global
 * and PlayerPrefs, fade the fade sprite to black and then load another scene. Update polls Global
 * flags to redraw the stamina icons.
 */
using Firebase.Storage;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainScene : MonoBehaviour
{
    /// <summary>
    /// Start points this at the running instance so other scripts can reach it; nothing in this
    /// class clears it.
    /// </summary>
    public static MainScene mainScene;

    AudioSource audiosource;

    /// <summary>
    /// Start finds this by the object name "FadeBlack". Every scene-changing coroutine fades it to
    /// opaque, so Start must have run before any of them.
    /// </summary>
    UISprite fade;
    /// <summary>
    /// Serves as both the fade tween length and the wait before LoadScene, so the new scene loads
    /// just as the screen turns fully black.
    /// </summary>
    public float fadeDuration = 0.5f;
    static bool bFirstOpen = true;

    static bool wasPopup;

    /// <summary>
    /// Start copies Global.mainState into this field. TouchStart sets Global.mainState to 1 but
    /// checks this copy, so the notice and daily reward popups appear only when the scene was
    /// entered with state 0.
    /// </summary>
    int mainState;

    /// <summary>
    /// Holds the adventure scroll's panel position and clip offset. The two are mirrored: the
    /// position x is -600 per page and the clip offset x is +600 per page, so the clip window
    /// follows the moved content.
    /// </summary>
    Vector3 scrollState;
    Vector3 offsetState;

    /// <summary>
    /// Holds the challenge scroll's position and offset, using the same 600-per-page mirroring as
    /// the adventure pair.
    /// </summary>
    Vector3 ChallengeScrollState;
    Vector3 ChallengeOffsetState;
    /// <summary>
    /// Holds the map editor scroll's position and offset, using the same 600-per-page mirroring.
    /// </summary>
    Vector3 MapEditorScrollState;
    Vector3 MapEditorOffsetState;

    public static GameObject BannerAD;

    public TweenColor ColorFilter;

    public BoxCollider2D startCollider;

    public GameObject scene_1;
    public GameObject scene_2;

    public TweenPosition cameraAnim;
    public TweenPosition UIcameraAnim;

    public TweenPosition scrollTweenPos;
    public TweenPosition challengerScrollTweenPos;

    public Transform cloud;

    public TweenAlpha UpperUI;
    public TweenAlpha UnderUI;

    public TweenAlpha romoEffect;

    public GameObject button_Challenge;

    public GameObject overStamina;
    public Transform staminaGrid;
    public UILabel staminaText;

    public GameObject tapToStart;

    public Transform chapterScroll;
    public Transform challengerScroll;
    public Transform MapEditorScroll;
    public UICenterOnChild Adventure_Scroll_Center;
    public UICenterOnChild Challenge_Scroll_Center;
    public UICenterOnChild MapEditor_Scroll_Center;

    public UILabel totalRating;


    public UILabel[] chapterRating;
    public UISprite[] staminas;
    public UIButton[] chapters;
    public UIButton[] challengeChapters;
    public UIButton[] MapEditorButtons;
    public UILabel[] challengeChapterRating;
    
    public TweenScale[] chapterDots;
    public UIGrid DotsGrid;
    
    public UILabel txt_tapToStart;

    public GameObject wasteStaminaEffect;
    public GameObject chargeStaminaEffect;

    public GameObject Adventure_TotalStar;
    public GameObject Challenge_TotalStar;
    public GameObject MapEditor_TotalStar;

    public UIButton btn_Challenge;
    public UIButton btn_Adventure;
    public UIButton btn_Mapeditor;

    public UILabel txt_Challenge;
    public UILabel txt_Adventure;
    public UILabel txt_Mapeditor;

    public UIButton[] Allbuttons;

    public GameObject btn_Leaderboard;
    public GameObject btn_YoutubeTutorial;

    public GameObject FreeSolution_Popup;

    public GameObject EpilogueChapter;

    public UILabel txt_Freesolution;
    public UILabel txt_Freesolution_Title;

    public GameObject FreeSolution_Button;

    /// <summary>
    /// A single builder shared by the rating labels. It is cleared with Remove(0, Length) before
    /// each use, so skipping a clear would prepend the previous label's text.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    /// <summary>
    /// The name of the last mode button handled. ChangeGameMode skips its switching block when the
    /// same button is pressed again. It starts as null, so the first press always switches.
    /// </summary>
    string modeName;

    /// <summary>
    /// Start replaces this with the PopupManager component on the scene object of that name. The
    /// handlers below use that found component.
    /// </summary>
    PopupManager popupManager = new PopupManager();

    /// <summary>
    /// OnApplicationFocus sets this when focus is lost. Update then redraws the stamina icons once
    /// and clears the flag.
    /// </summary>
    bool update = false;

    #region Start/Update
    void Start ()
    {
        //비디오 광고
        var ad = MyAdsManager.Instance;


        //시작부분 숨기기
        GameObject[] objs = FindObjectsOfType<GameObject>();
        // Scans the GameObjects that FindObjectsOfType returns. Logo pieces are deactivated by
        // exact name, while LogoTwinkle objects stay active but are moved 10000 units along x, out
        // of view.
        for (int i = 0; i < objs.Length; i++)
        {
            Debug.Log("GO: " + objs[i].name);
            switch (objs[i].name)
            {
                case "GameLogo":
                case "teltanix":
                case "S":
                case "T":
                case "E":
                case "L":
                case "A":
                case "R":
                case "F":
                case "O":
                case "X":
                case "L2":
                    objs[i].SetActive(false);
                    break;
                default:
                    // A prefix match, so every numbered LogoTwinkle variant is moved.
                    if (objs[i].name.StartsWith("LogoTwinkle"))
                        objs[i].transform.localPosition = Vector3.right * 10000;
                    break;
            }
        }

        // Assigned before the setup calls below, so code those calls trigger can already use
        // MainScene.mainScene.
        mainScene = this;

        #region These.
        //진행 중이던 게임 스토리지 불러오기
        Global.GetCustomMapUserData();

        //맵 리스트를 보여주기 위한 임시 객체 불러오기
        Global.bPreviewMap = false;

        //스토리 뷰어 끄기
        Global.bViewStoryGameScene = false;
        #endregion

        #region Where selected Mode was?

        //챌린지에서 왔는지 확인
        if (Global.LevelType == 0)
            chapterScroll.gameObject.SetActive(true);
        else if (Global.LevelType == 1)
            challengerScroll.gameObject.SetActive(true);
        else if (Global.LevelType == 2)
            MapEditorScroll.gameObject.SetActive(true);
        #endregion


        #region For banner AD.
        // Stored in a static field so it can be toggled later. It is deactivated here, and a
        // banner is requested below only for players who have not purchased the game.
        BannerAD = GameObject.Find("BannerAD");
        BannerAD.SetActive(false);

        if (!Data.pData.PurchasedGame())
            MyAdsManager.Instance.ShowAds(eMyAdsTypes.Banner, "");

        #endregion
        #region For BGM/SFX

        audiosource = MainSound.BGM;

        //프롤로그 끝나고 왔으면 강제 재생
        if (Global.finishPrologue != 0 && audiosource.clip == null)
        {
            // This block and the next one both restart the same clip on the shared MainSound.BGM
            // source. The first covers returning after the prologue with no clip loaded. The
            // second covers the source being disabled, which also resets volume to 1. The enabled
            // state always follows Global.isBGM.
            audiosource.enabled = Global.isBGM;
            audiosource.clip = SoundManager.audioResource[67];
            audiosource.Play();
        }

        //연달아 스테이지를 보다가 타이틀 화면으로 왔을 때는 BGM재생.
        if (!audiosource.enabled)
        {
            audiosource.enabled = Global.isBGM;
            audiosource.clip = SoundManager.audioResource[67];
            audiosource.volume = 1;
            audiosource.Play();
        }
        #endregion
        
        popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();


        #region Start Tap to Start
        //처음 시작하면 시작하기 누를 수 없도록
        if (Global.finishPrologue == 0 && !Data.pData.GetLevelAvailability(0, 1, 0))
        {
            // First launch is when the prologue is not finished and level (0,1,0) is not
            // available. In that case the start collider stays off until StartCollider finishes
            // waiting. It is started by name so that StopCoroutine("StartCollider") can cancel it
            // later.
            startCollider.enabled = false;
            StartCoroutine("StartCollider");
        }
        else
        {
            // Started through an IEnumerator rather than by name, so
            // StopCoroutine("StartCollider") does not stop it. It only fades in the prompt and
            // leaves the collider alone.
            StartCoroutine(StartTaptoStart());
            startCollider.enabled = true;
        }
        #endregion

        #region Set Mother Animation speed
        // Both camera Animators are switched on for the intro. The mainState 1 and 3 branches and
        // TouchStart switch them off again before moving the cameras themselves.
        UIcameraAnim.gameObject.GetComponent<Animator>().enabled = true;
        cameraAnim.gameObject.GetComponent<Animator>().enabled = true;
        #endregion

        scene_2.SetActive(false);

        #region Only for first-time play: actions.
        // State 1 opens directly on chapter selection. State 3 shows tap-to-start with time sped
        // up. Any other value, such as 0, leaves the intro animation to run.
        mainState = Global.mainState;
        // Global.Fonts is indexed by Global.Language - 1, so Language is 1-based: Language 1 picks
        // Fonts[0].
        txt_tapToStart.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_tapToStart.text = Global.Strings[0][34];
        fade = GameObject.Find("FadeBlack").GetComponent<UISprite>();

        // Puts the scene straight into its post-intro look: the UI fades in after 0.5 s,
        // tap-to-start is hidden, scene_2 is shown and scene_1 is destroyed at once.
        if (mainState == 1)
        {
            UpperUI.enabled = true;
            UpperUI.delay = 0.5f;
            UnderUI.enabled = true;
            UnderUI.delay = 0.5f;
            tapToStart.SetActive(false);
            startCollider.enabled = false;
            scene_2.SetActive(true);

            UIcameraAnim.gameObject.GetComponent<Animator>().enabled = false;
            cameraAnim.gameObject.GetComponent<Animator>().enabled = false;

            // The Animators were just disabled, so these fixed positions place both cameras on the
            // chapter selection view without playing the animation.
            cameraAnim.transform.position = new Vector3(0, 40.39f, -15);
            UIcameraAnim.transform.localPosition = new Vector3(0, 14541, 0);

            Destroy(scene_1);
            
            romoEffect.enabled = true;

            // Cancels the 11-second first-launch wait so it cannot later re-enable the start
            // collider on the selection screen.
            StopCoroutine("StartCollider");

            #region Init all selections.
            ChapterUI();

            // The reward popup appears one second later, but RefreshRewardCap runs right away,
            // before the popup exists.
            if (Data.pData.isRewardAvailable())
            {
                StartCoroutine(DailyReward());
                Data.RefreshRewardCap();
            }

            // Opens the settings popup when returning from the prologue or a story with the
            // story-popup flag set, or from the credits. Only the first set flag, checked in the
            // order prologue, credit, story, is cleared. Otherwise all three flags are cleared.
            if ((Global.bViewPrologue && Global.bViewStoryPopup) || ((Global.bViewCredit) || (Global.bViewStory && Global.bViewStoryPopup)))
            {
                popupManager.Settings();

                if (Global.bViewPrologue)
                    Global.bViewPrologue = false;
                else if (Global.bViewCredit)
                    Global.bViewCredit = false;
                else if (Global.bViewStory)
                    Global.bViewStory = false;
            }
            else
            {
                Global.bViewPrologue = false;
                Global.bViewCredit = false;
                Global.bViewStory = false;
            }
            // Runs on every mainState 1 entry. StartChallengeTutorial itself decides whether the
            // tutorial should appear.
            StartChallengeTutorial();
            #endregion
        }

        else if (mainState == 3)
        {
            tapToStart.SetActive(true);
            GameObject.Find("Black").GetComponent<TweenAlpha>().enabled = false;
            // At timeScale 100, Speed's 10-second WaitForSeconds lasts about 0.1 s of real time,
            // because WaitForSeconds counts scaled time. Any StartTaptoStart wait that is running
            // also advances mostly during this burst.
            Time.timeScale = 100;
            StartCoroutine(Speed());
            startCollider.enabled = true;
            scene_2.SetActive(true);
            ChapterUI();

            UIcameraAnim.gameObject.GetComponent<Animator>().enabled = false;
            cameraAnim.gameObject.GetComponent<Animator>().enabled = false;

            // Puts both cameras at the origin for state 3 instead of the selection-view positions
            // used for state 1.
            cameraAnim.transform.position = new Vector3(0, 0, -15);
            UIcameraAnim.transform.localPosition = new Vector3(0, 0, 0);

            romoEffect.enabled = true;
        }
        #endregion


        #region Lang Set
        //Txt
        txt_Freesolution.bitmapFont = Global.Fonts[Global.Language - 1];
        // Labels for the free-solution popup, localised with the same 1-based Language index.
        txt_Freesolution_Title.bitmapFont = Global.Fonts[Global.Language - 1];

        //Str
        txt_Freesolution.text = Global.Strings[19][7];
        txt_Freesolution_Title.text = Global.Strings[19][107];
        #endregion


        // Run in this order: draw the stamina icons, move the active scroll to its saved page,
        // then set the mode tabs and page dots.
        StaminaIndicator();
        ScrollPos();
        SettingMode();


        // Shown unconditionally, whatever the mode or state.
        FreeSolution_Button.SetActive(true);

    }

    /// <summary>
    /// Moves the active mode's scroll panel to a saved page and writes that page into
    /// Global.scrollState and Global.offsetState as well. The page index is the saved one-based
    /// value minus 1, clamped at 0. For example, nLatestChapter 3 gives index 2, a localPosition x
    /// of -1200 and a clipOffset x of 1200; a value of 0 also lands on page 0.
    /// </summary>
    public void ScrollPos()
    {
        // Assigning a Vector2 to the Vector3 offset field leaves z at 0, so the clip offset is
        // built with z 0.
        if (Global.LevelType == 0)
        {
            int nState = (Global.nLatestChapter - 1);
            if (nState < 0)
                nState = 0;
            Global.scrollState = new Vector3(-600 * nState, -35f, -1);
            Global.offsetState = new Vector2(600 * nState, -35f);
            scrollState = Global.scrollState;
            offsetState = Global.offsetState;

            chapterScroll.localPosition = new Vector3(scrollState.x, -35f, scrollState.z);
            chapterScroll.gameObject.GetComponent<UIPanel>().clipOffset = new Vector3(offsetState.x, -35f, offsetState.z);
        }

        else if (Global.LevelType == 1)
        {
            int nState = (Global.nLatestChallengeChapter - 1);
            if (nState < 0)
                nState = 0;
            Global.scrollState = new Vector3(-600 * nState, -35f, -1);
            Global.offsetState = new Vector2( 600 * nState, -35f);
            ChallengeScrollState = Global.scrollState;
            ChallengeOffsetState = Global.offsetState;

            challengerScroll.localPosition = new Vector3(ChallengeScrollState.x, -35f, ChallengeScrollState.z);
            challengerScroll.gameObject.GetComponent<UIPanel>().clipOffset = new Vector3(ChallengeOffsetState.x, -35f, ChallengeOffsetState.z);
        }

        else if (Global.LevelType == 2)
        {
            // The map editor page comes from nSelectedCustomType. LoadEditor sets it to 1 and
            // CustomMapLevelSelect sets it to 2–7, giving pages 0–6.
            int nState = (Global.nSelectedCustomType - 1);
            if (nState < 0)
                nState = 0;
            Global.scrollState = new Vector3(-600 * nState, -35f, -1);
            Global.offsetState = new Vector2(600 * nState, -35f);
            MapEditorScrollState = Global.scrollState;
            MapEditorOffsetState = Global.offsetState;

            MapEditorScroll.localPosition = new Vector3(MapEditorScrollState.x, -35f, MapEditorScrollState.z);
            MapEditorScroll.gameObject.GetComponent<UIPanel>().clipOffset = new Vector3(MapEditorOffsetState.x, -35f, MapEditorOffsetState.z);
        }
    }

    /// <summary>
    /// Restyles the three mode tabs for Global.LevelType. The active tab gets opaque black text and
    /// a full-alpha button, while the others drop to half alpha. It also switches the leaderboard
    /// and tutorial buttons, the total-star panel and the page dots to match the mode.
    /// </summary>
    public void SettingMode()
    {
        if (Global.LevelType == 0)
        {
            btn_Leaderboard.SetActive(false);
            btn_YoutubeTutorial.SetActive(false);
            Adventure_TotalStar.SetActive(true);
            Challenge_TotalStar.SetActive(false);
            MapEditor_TotalStar.SetActive(false);

            DotsGrid.enabled = true;
            txt_Adventure.color = new Color(0, 0, 0, 1f);
            btn_Adventure.defaultColor = new Color(1, 1, 1, 1f);

            txt_Challenge.color = new Color(1, 1, 1, 0.5f);
            btn_Challenge.defaultColor = new Color(1, 1, 1, 0.5f);

            txt_Mapeditor.color = new Color(1, 1, 1, 0.5f);
            btn_Mapeditor.defaultColor = new Color(1, 1, 1, 0.5f);

            // Deactivates only the dots whose index is greater than the chapter count. It never
            // reactivates any.
            for (int i = 0; i < chapterDots.Length; i++)
            {
                if (i > chapters.Length)
                {
                    chapterDots[i].gameObject.SetActive(false);
                }
            }
            // The epilogue chapter and the last page dot stay hidden until adventure chapter index
            // 4 is fully cleared.
            if (!Data.pData.isChapterAllClear(4, 0))
            {
                EpilogueChapter.SetActive(false);
                chapterDots[chapterDots.Length - 1].gameObject.SetActive(false);
                DotsGrid.enabled = true;
            }
        }
        else if (Global.LevelType == 1)
        {
            btn_Leaderboard.SetActive(false);
            btn_YoutubeTutorial.SetActive(false);
            Adventure_TotalStar.SetActive(false);
            Challenge_TotalStar.SetActive(true);
            MapEditor_TotalStar.SetActive(false);
            // In challenge mode the last dot is hidden whatever the progress.
            chapterDots[chapterDots.Length - 1].gameObject.SetActive(false);
            DotsGrid.enabled = true;
            txt_Adventure.color = new Color(1, 1, 1, 0.5f);
            btn_Adventure.defaultColor = new Color(1, 1, 1, 0.5f);

            txt_Challenge.color = new Color(0, 0, 0, 1f);
            btn_Challenge.defaultColor = new Color(1, 1, 1, 1f);

            txt_Mapeditor.color = new Color(1, 1, 1, 0.5f);
            btn_Mapeditor.defaultColor = new Color(1, 1, 1, 0.5f);

            for (int i = 0; i < chapterDots.Length; i++)
            {
                if (i > challengeChapters.Length)
                {
                    chapterDots[i].gameObject.SetActive(false);
                }
            }

        }
        else if (Global.LevelType == 2)//MapEditorScroll
        {
            // This branch sets every dot explicitly: index below MapEditorButtons.Length is
            // active, the rest inactive. So dots hidden by another mode come back here.
            for (int i = 0; i < chapterDots.Length; i++)
            {
                if (i >= MapEditorButtons.Length)
                {
                    chapterDots[i].gameObject.SetActive(false);
                }
                if (i < MapEditorButtons.Length)
                {
                    chapterDots[i].gameObject.SetActive(true);
                }
            }
            btn_Leaderboard.SetActive(true);
            btn_YoutubeTutorial.SetActive(true);
            Adventure_TotalStar.SetActive(false);
            Challenge_TotalStar.SetActive(false);
            MapEditor_TotalStar.SetActive(true);

            DotsGrid.enabled = true;
            txt_Adventure.color = new Color(1, 1, 1, 0.5f);
            btn_Adventure.defaultColor = new Color(1, 1, 1, 0.5f);

            txt_Challenge.color = new Color(1, 1, 1, 0.5f);
            btn_Challenge.defaultColor = new Color(1, 1, 1, 0.5f);

            txt_Mapeditor.color = new Color(0, 0, 0, 1f);
            btn_Mapeditor.defaultColor = new Color(1, 1, 1, 1f);

            
            
            if(Global.mainState == 1)
                ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f / 255, 150f / 255, 255f / 255, 40f / 255);
            else
                ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f / 255, 150f / 255, 255f / 255, 40f / 255);

            if (Global.LevelType == 1)
            {
                ColorFilter.to = new Color(30f / 255, 150f / 255, 255f / 255, 40f / 255);
                ColorFilter.from = new Color(1f, 0f/255, 200f/255, 40f / 255);
                ColorFilter.ResetToBeginning();
                ColorFilter.enabled = true;
            }
        }
    }

    /// <summary>
    /// Restores normal time after the state-3 speed-up and re-enables the Black fade tween that
    /// Start disabled.
    /// </summary>
    IEnumerator Speed()
    {


        // This is scaled time, so it ends about 0.1 s after timeScale was set to 100.
        yield return new WaitForSeconds(10f);


        Time.timeScale = 1;
        GameObject.Find("Black").GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// Fades in the tap-to-start prompt after 11 scaled seconds. It does not change the start
    /// collider.
    /// </summary>
    IEnumerator StartTaptoStart()
    {
        yield return new WaitForSeconds(11f);
        tapToStart.GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// The first-launch version: after the same 11-second wait it also enables the collider, so
    /// tapping is blocked until the prompt appears.
    /// </summary>
    IEnumerator StartCollider()
    {
        yield return new WaitForSeconds(11f);
        tapToStart.GetComponent<TweenAlpha>().enabled = true;
        startCollider.enabled = true;
    }

    /// <summary>
    /// Scrolls the cloud, then services stamina redraw requests raised by other code or by losing
    /// focus.
    /// </summary>
    void Update ()
    {
        // Moves 0.5 units per second to the left. From x 0 it reaches the -41.6 wrap point in
        // about 83 seconds at normal time scale.
        cloud.transform.Translate(-.5f * Time.deltaTime, 0, 0);

        if (cloud.transform.localPosition.x <= -41.6f)
        {
            cloud.transform.localPosition = new Vector3(0, -6.95f, -2);
        }

        // UpdateStamina clears this flag only when stamina is not infinite, so with infinite
        // stamina the call repeats every frame and does nothing.
        if (Global.bGetStamina)
        {
            UpdateStamina();
        }
        if(update)
        {
            StaminaIndicator();
            update = false;
        }
    }


    #endregion


    #region Chapter Level
    /// <summary>
    /// Sends a first-time player straight into level "1_1". It sets chapter and level 1, loads the
    /// level data into Global.activeLevel, and sets the terrain to selectedChapter - 1 = 0 before
    /// fading into the Loading scene.
    /// </summary>
    void StartTutorial()
    {
        Global.LevelType = 0;
        Global.selectedChapter = 1;
        Global.selectedLevel = 1;
        // The level file name uses the chapter_level pattern that sCurrentFile also records below.
        Global.activeLevel = (Assets.Scripts.Level_EX)Assets.Scripts.Level_IO.LoadLevel_Game("1_1");
        Global.activeLevel.nTerrain = Global.selectedChapter - 1;
        Global.sCurrentFile = "1_1";
        Global.fSaveCamScale = Global.fCamScale;

        StartCoroutine(StartLoadLevel_Game());
    }

    /// <summary>
    /// Shows the challenge tutorial popup at most when adventure chapter 0 is fully cleared, the
    /// tutorial has not been viewed and no popup is on Global.loadedObjects. When
    /// PopupManager.bLoginChange is set, the call only clears that flag and shows nothing.
    /// </summary>
    public void StartChallengeTutorial()
    {
        if (PopupManager.bLoginChange == false)
        {
            if (Data.pData.isChapterAllClear(0, 0) && Data.bViewChallengeTutorial == false && Global.loadedObjects.Count == 0)
            {
                // The popup is parented under UI_Camera with zero local position and unit scale,
                // then pushed onto Global.loadedObjects. That list is what the empty-check above
                // reads.
                GameObject Challenge = Instantiate(Resources.Load("Prefabs/Popups/ChallengeTutorial")) as GameObject;
                Challenge.transform.SetParent(GameObject.Find("UI_Camera").transform);
                Challenge.transform.localPosition = new Vector3(0, 0, 0);
                Challenge.transform.localScale = new Vector3(1, 1, 1);
                Global.loadedObjects.Add(Challenge);
            }
        }
        else
        {
            PopupManager.bLoginChange = false;

        }
    } 

    /// <summary>
    /// Fades the prologue music and the screen together, waits the same duration, then loads the
    /// Loading scene.
    /// </summary>
    IEnumerator StartLoadLevel_Game()
    {
        TweenVolume.Begin(PrologueSound.BGM.gameObject, fadeDuration, 0.0f);
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1.0f);

        yield return new WaitForSeconds(fadeDuration);
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Handles the tap on the title screen. Setting Global.mainState to 1 first means a later
    /// return to this scene opens directly on chapter selection. A first-time player goes to the
    /// tutorial level; anyone else gets the same setup as Start's state-1 branch, but animated.
    /// </summary>
    public void TouchStart()
    {
        Global.mainState = 1;

        MyAdsManager.Instance.HideAds(eMyAdsTypes.Banner);


        // Uses the same first-launch test as Start, so the tutorial level loads exactly when the
        // collider started out blocked.
        if (Global.finishPrologue == 0 && !Data.pData.GetLevelAvailability(0, 1, 0))
        {
            StartTutorial();
        }
        else
        {
            // The UI fades in after 1.2 s, later than the 0.5 s in Start, so it follows the camera
            // tweens enabled below.
            UpperUI.enabled = true;
            UpperUI.delay = 1.2f;
            UnderUI.enabled = true;
            UnderUI.delay = 1.2f;
            tapToStart.SetActive(false);
            startCollider.enabled = false;

            // Animators off so the TweenPosition components enabled below can drive the cameras.
            UIcameraAnim.gameObject.GetComponent<Animator>().enabled = false;
            cameraAnim.gameObject.GetComponent<Animator>().enabled = false;

            scene_2.SetActive(true);

            ChapterUI();

            // In challenge mode, tints the colour filter from the blue (30,150,255) to the pink
            // (255,0,200), both at alpha 40/255.
            if (Global.LevelType == 1)
            {
                ColorFilter.from = new Color(30f / 255, 150.0f / 255, 255f / 255, 40f / 255);
                ColorFilter.to = new Color(1f, 0f / 255, 200f / 255, 40f / 255);
                ColorFilter.ResetToBeginning();
                ColorFilter.enabled = true;
            }

            // Fades the prologue music only while its source is enabled.
            if (PrologueSound.BGM.enabled)
            PrologueSound.BGM.GetComponent<TweenVolume>().enabled = true;

            cameraAnim.enabled = true;
            UIcameraAnim.enabled = true;
            romoEffect.enabled = true;

            StopCoroutine("StartCollider");

            // Compared with the mainState copy taken in Start, not with Global.mainState, which
            // was just set to 1.
            if (!Global.bDoNotAsk && mainState == 0)
            {
                popupManager.UpdateNoticePopup();
            }
            if (Data.pData.isRewardAvailable() && mainState == 0)
            {
                StartCoroutine(DailyReward());
                Data.RefreshRewardCap();
            }
            // Delayed by 3 seconds rather than immediate, unlike Start, so scene_1 stays visible
            // while the transition plays.
            Destroy(scene_1, 3.0f);
        }
    }
    /// <summary>
    /// Waits one second, then instantiates the reward popup under UI_Camera and pushes it onto
    /// Global.loadedObjects.
    /// </summary>
    IEnumerator DailyReward()
    {
                yield return new WaitForSeconds(1f);
                GameObject obj_DailyReward = Instantiate(Resources.Load("Prefabs/Popups/DailyRewardPopup")) as GameObject;
                obj_DailyReward.transform.SetParent(GameObject.Find("UI_Camera").transform);
                obj_DailyReward.transform.localPosition = new Vector3(0, 0, 0);
                obj_DailyReward.transform.localScale = new Vector3(1, 1, 1);
                Global.loadedObjects.Add(obj_DailyReward);
    }

    /// <summary>
    /// Handles a press on an adventure or challenge chapter button. Global.nMode is set to Normal
    /// before the position check, so a rejected press still changes it.
    /// </summary>
    public void OnClickChapter(ChapterInformation pressed)
    {
        // The button position is converted with ScreenToWorldPoint. The top-right screen corner is
        // converted the same way for the bound check below.
        Vector3 pos = Camera.main.ScreenToWorldPoint(pressed.transform.position);
        Vector2 res = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));
        
        Global.nMode = Global.Mode.Normal;

        // Accepts the press only when pos.x lies strictly between -(res.x + 0.1) and -(res.x -
        // 0.1). For res.x 5 that band is -5.1 to -4.9, and anything outside it returns.
        if (pos.x <= -(res.x + 0.1f) || pos.x >= -(res.x - 0.1f))
        {
            return;
        }
        // ChapterNum is zero-based. Case 0 is the first chapter, which is never locked; every
        // other number goes through ChapterPressed's lock check.
        int buttonindex = pressed.ChapterNum;


        Global.mainState = 1;

        Global.fSaveCamScale = Global.fCamScale;
        
        switch (buttonindex)
        {
            // Sets the same values ChapterPressed would for page 0, without consulting isLock.
            case 0:
                if (Global.isSFX)
                    Global.SFX.PlayOneShot(SoundManager.audioResource[27]);
                Global.selectedChapter = 1;
                PlayerPrefs.SetInt("LatestChapter", Global.selectedChapter);
                Global.scrollState = new Vector3(0f, -35f, -1);
                Global.offsetState = new Vector2(0f, -35f);
                Global.C_Type = Global.CustomMapLevelSelectType.Default;
                StartCoroutine(LevelSelect());
                break;
            default:
                ChapterPressed(pressed);
                break;
        }
    }

    /// <summary>
    /// Turns the zero-based ChapterNum into a one-based Global.selectedChapter. For ChapterNum 2
    /// that gives selectedChapter 3, a scroll x of -1200 and an offset x of 1200. The value is
    /// saved under "LatestChapter" in every mode before LevelSelect loads.
    /// </summary>
    void ChapterPressed(ChapterInformation chapterinfo)
    {
        int buttonindex = chapterinfo.ChapterNum + 1;

        // A locked chapter only plays its sound and opens the lock popup for this chapter and
        // mode. No scene change follows.
        if (chapterinfo.isLock)
        {
            if (Global.isSFX)
                Global.SFX.PlayOneShot(SoundManager.audioResource[45]);
            popupManager.ChapterLock(chapterinfo.ChapterNum, Global.LevelType);
            return;
        }

        if (Global.isSFX)
            Global.SFX.PlayOneShot(SoundManager.audioResource[27]);

        Global.selectedChapter = buttonindex;

        PlayerPrefs.SetInt("LatestChapter", Global.selectedChapter);
        Global.scrollState = new Vector3( -600 * (buttonindex - 1), -35f, -1);
        Global.offsetState = new Vector2(600 * (buttonindex - 1), -35f);

        //커스텀 맵에서 넘어온 경우가 아니라면 퍼블릭(어드벤쳐, 챌린지)에서 진행 중!
        Global.C_Type = Global.CustomMapLevelSelectType.Default;
        StartCoroutine(LevelSelect());
    }

    /// <summary>
    /// Fades the screen, then loads LevelSelect. Unlike the Loading transitions, it does not fade
    /// the music.
    /// </summary>
    IEnumerator LevelSelect()
    {
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1.0f);

        yield return new WaitForSeconds(fadeDuration);
        SceneManager.LoadScene("LevelSelect");
    }

    /// <summary>
    /// Opens one of the custom map lists, but only while online. The pressed object's name picks
    /// Global.C_Type and an nSelectedCustomType from 2 to 7. A name not in the switch leaves both
    /// at their previous values, which are still saved and still lead to LevelSelect.
    /// </summary>
    public void CustomMapLevelSelect(GameObject pressed)
    {
        // CheckNetwork is expected to refresh Global.bConnectNetwork before it is read on the next
        // line.
        Global.rNetwork.CheckNetwork();
        if (Global.bConnectNetwork)
        {
            Global.nMode = Global.Mode.CustomMap_Play;
            if (Global.isSFX)
                Global.SFX.PlayOneShot(SoundManager.audioResource[27]);
            switch (pressed.name)
            {
                case "MyMap":
                    Global.C_Type = Global.CustomMapLevelSelectType.MyMap;
                    Global.nSelectedCustomType = 2;
                    break;
                case "LatestMap":
                    Global.C_Type = Global.CustomMapLevelSelectType.NewMaps;
                    Global.nSelectedCustomType = 3;
                    break;
                case "DailyMap":
                    Global.C_Type = Global.CustomMapLevelSelectType.DailyMap;
                    Global.nSelectedCustomType = 4;
                    break;
                case "GloryHall":
                    Global.C_Type = Global.CustomMapLevelSelectType.Ranking;
                    Global.nSelectedCustomType = 5;
                    break;
                case "RandomLevel":
                    Global.C_Type = Global.CustomMapLevelSelectType.Random;
                    Global.nSelectedCustomType = 6;
                    break;
                case "Favorites":
                    Global.C_Type = Global.CustomMapLevelSelectType.Favorites;
                    Global.nSelectedCustomType = 7;
                    break;
            }
            // Saved so ScrollPos can reopen the map editor scroll on this page next time.
            PlayerPrefs.SetInt("LatestCustomType", Global.nSelectedCustomType);
            StartCoroutine(LevelSelect());
        }
        else
        {
            // When offline, plays the error sound and shows the disconnect popup through the
            // static PopupManager instance, leaving the selection state unchanged.
            if (Global.isSFX)
                Global.SFX.PlayOneShot(SoundManager.audioResource[45]);
            PopupManager.popupManager.DisconnectNetwork();
        }
    }

    /// <summary>
    /// Same fade-and-load as StartLoadLevel_Game, except it fades this scene's BGM source instead
    /// of the prologue source.
    /// </summary>
    IEnumerator StartLoadEditor()
    {
        TweenVolume.Begin(audiosource.gameObject, fadeDuration, 0.0f);
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1.0f);

        yield return new WaitForSeconds(fadeDuration);
        SceneManager.LoadScene("Loading");
    }
    /// <summary>
    /// Starts the map editor on a new, initialised empty level with no file name. Custom type 1 is
    /// saved so the scroll returns to page 0, and mainState is set to 5.
    /// </summary>
    public void LoadEditor()
    {
        Global.nSelectedCustomType = 1;
        PlayerPrefs.SetInt("LatestCustomType", Global.nSelectedCustomType);
        Global.nMode = Global.Mode.MapEditor_New;
        Global.mainState = 5;
        Global.activeLevel = new Assets.Scripts.Level_EX();
        Global.activeLevel.Init();
        Global.sCurrentFile = "None";
        if (Global.isSFX)
            Global.SFX.PlayOneShot(SoundManager.audioResource[27]);
        StartCoroutine(StartLoadEditor());
    }
    #endregion


    #region Stamina (GO to ShopPopup.cs)
    /// <summary>
    /// Animates icons relighting when stamina has grown since the last draw, held in
    /// Global.currentStamina. Icons fill from the end of the array, so the first max − stamina
    /// icons are the empty ones.
    /// </summary>
    public void UpdateStamina()
    {
        // With temporary or permanent infinite stamina nothing is drawn and no flags are cleared.
        if (!Data.pData.IsInfStamina() && !Data.pData.IsPermInfStamina())
        {

            // Runs when stamina is at or below the maximum. Only this range gets the per-icon
            // charge animation.
            if (Data.pData.GetStamina() <= Data.staminaMax)
            {
                overStamina.SetActive(false);

                staminaGrid.localPosition = new Vector3(0, 0, 0);

                // With max 5, previously 2 and now 4: staminaLeft 3 and leftMax 1, so the loop
                // lights icons 2 and 1 and adds a charge effect to each. If stamina went down, the
                // loop does not run.
                int staminaLeft = Data.staminaMax - Global.currentStamina;

                int leftMax = Data.staminaMax - Data.pData.GetStamina();
                for (int n = staminaLeft - 1; n >= leftMax; n--)
                {
                    staminas[n].color = new Color(1, 1, 1, 1);
                    staminas[n].transform.FindChild("Glow").gameObject.SetActive(true);
                    GameObject effect = Instantiate(chargeStaminaEffect);
                    effect.transform.SetParent(staminas[n].transform);
                    effect.transform.localPosition = new Vector3(-5.5f, -8.5f, 0);
                    effect.transform.localScale = new Vector3(1, 1, 1);

                }
            }
            else if (Data.pData.GetStamina() > Data.staminaMax)
            {
                // Above the maximum, the grid shifts 43 units left to make room for a "+extra"
                // label. For 7 stamina with max 5 the label reads "+2".
                overStamina.SetActive(true);

                staminaGrid.localPosition = new Vector3(-43f, 0, 0);

                staminaText.text = "+" + (Data.pData.GetStamina() - Data.staminaMax);

                for (int n = 0; n < staminas.Length; n++)
                {
                    staminas[n].color = new Color(1, 1, 1, 1);
                    staminas[n].transform.FindChild("Glow").gameObject.SetActive(true);
                }
            }

            // Recording the drawn value makes the next gain animate only the new icons. The
            // tempRefreshStamina flag is raised for other code to read.
            Global.currentStamina = Data.pData.GetStamina();
            Global.bGetStamina = false;
            Global.tempRefreshStamina = true;
        }
    }
   
    /// <summary>
    /// Redraws every stamina icon from the current value with no effects, and records that value in
    /// Global.currentStamina. With max 5 and stamina 3, icons 0 and 1 are dimmed to half alpha
    /// without glow and icons 2–4 are lit. Above the maximum, all icons light and the "+extra"
    /// label shows. The staminas array must hold at least staminaMax icons.
    /// </summary>
    void StaminaIndicator()
    {
        if (Data.pData.GetStamina() < Data.staminaMax)
        {
            overStamina.SetActive(false);

            staminaGrid.localPosition = new Vector3(0, 0, 0);
            
            for (int n = 0; n < Data.staminaMax - Data.pData.GetStamina(); n++)
            {
                staminas[n].color = new Color(1, 1, 1, 0.5f);
                staminas[n].transform.FindChild("Glow").gameObject.SetActive(false);
            }
            for (int n = Data.staminaMax - Data.pData.GetStamina(); n < staminas.Length; n++)
            {
                staminas[n].color = new Color(1, 1, 1, 1);
                staminas[n].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }
        else if (Data.pData.GetStamina() == Data.staminaMax)
        {
            overStamina.SetActive(false);

            staminaGrid.localPosition = new Vector3(0, 0, 0);

            for (int n = 0; n < staminas.Length; n++)
            {
                staminas[n].color = new Color(1, 1, 1, 1);
                staminas[n].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }
        else if (Data.pData.GetStamina() > Data.staminaMax)
        {
            overStamina.SetActive(true);

            staminaGrid.localPosition = new Vector3(-43f,0,0);

            staminaText.text = "+" + (Data.pData.GetStamina() - Data.staminaMax);
            
            for (int n = 0; n < staminas.Length; n++)
            {
                staminas[n].color = new Color(1, 1, 1, 1);
                staminas[n].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }
        Global.currentStamina = Data.pData.GetStamina();
    }
    #endregion

    #region Chapter & Lv Button
    /// <summary>
    /// Refreshes the chapter buttons for the current mode. It sets the colour filter, the total
    /// star label, then each chapter's lock state, sprites and "earned/max" rating. Chapters are
    /// unlocked here through Data.pData as progress allows, so calling it after clearing levels
    /// updates the buttons.
    /// </summary>
    public void ChapterUI()
    {
        if (Global.LevelType == 0)
        {
            if (Global.mainState == 1)
            {
                ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f / 255, 150f / 255, 255f / 255, 40f / 255);
            }
            else
            {
                ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f / 255, 150f / 255, 255f / 255, 40f / 255);
                
            }

            //star count
            sb.Remove(0, sb.Length);

            // The total comes from Data.pData for the current mode.
            totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
            totalRating.text = sb.Append(Data.pData.GetTotalRating(Global.LevelType)).ToString();

            #region First Chapter/No Lock.
            // The first chapter is always enabled and unlocked. Its maximum is the level count
            // times 3, so 12 levels show "x/36".
            chapters[0].isEnabled = true;

            chapters[0].gameObject.transform.FindChild("img_Lock").gameObject.SetActive(false);
            chapters[0].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive(true);
            sb.Remove(0, sb.Length);
            chapterRating[0].bitmapFont = Global.Fonts[Global.Language - 1];
            chapterRating[0].text = sb.AppendFormat("{0}/{1}",
                Data.pData.GetChapterRating(0, Global.LevelType),
                Global.chapterLevelCount[0][0] * 3).ToString();
            #endregion

            #region Sub-chapter/Lock check.
            // Adventure chapter i is unlocked once adventure chapter i−1 is fully cleared. That
            // unlock is stored through Data.pData before availability is read below.
            for (int i = 1; i < chapters.Length; i++)
            {
                //Unlock check
                if (Data.pData.isChapterAllClear(i - 1, 0))
                {
                    Data.pData.UnlockChapter(i, Global.LevelType);
                }

                //txt-display
                chapterRating[i].bitmapFont = Global.Fonts[Global.Language - 1];

                // The button sprites follow the name pattern "Btn_Area" plus i+1, with "_Locked"
                // appended when the chapter is locked. All three button states use the same
                // sprite.
                if (Data.pData.GetChapterAvailability(i, Global.LevelType))
                {
                    chapters[i].GetComponent<ChapterInformation>().isLock = false;
                    chapters[i].gameObject.transform.FindChild("img_Lock").gameObject.SetActive(false);
                    chapters[i].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive(true);
                    chapters[i].GetComponent<UISprite>().spriteName = "Btn_Area" + (i + 1);
                    chapters[i].normalSprite = "Btn_Area" + (i + 1);
                    chapters[i].hoverSprite = "Btn_Area" + (i + 1);
                    chapters[i].pressedSprite = "Btn_Area" + (i + 1);

                    sb.Remove(0, sb.Length);
                    chapterRating[i].text = sb.AppendFormat("{0}/{1}",
                        Data.pData.GetChapterRating(i, Global.LevelType),
                        Global.chapterLevelCount[i][0] * 3).ToString();
                }
                else
                {
                    // isLock on ChapterInformation is what ChapterPressed checks to show the lock
                    // popup instead of loading.
                    chapters[i].GetComponent<ChapterInformation>().isLock = true;
                    //resource img check
                    chapters[i].GetComponent<UISprite>().spriteName = "Btn_Area" + (i + 1) + "_Locked";
                    chapters[i].normalSprite = "Btn_Area" + (i + 1) + "_Locked";
                    chapters[i].hoverSprite = "Btn_Area" + (i + 1) + "_Locked";
                    chapters[i].pressedSprite = "Btn_Area" + (i + 1) + "_Locked";

                    chapters[i].gameObject.transform.FindChild("img_Lock").gameObject.SetActive(true);
                    chapters[i].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive(false);
                    sb.Remove(0, sb.Length);
                    // A locked chapter hides the rating label's parent object.
                    chapterRating[i].transform.parent.gameObject.SetActive(false);
                }
            }
            #endregion
        }
        else if (Global.LevelType == 1)
        {
            if (Global.mainState == 1)
            {
                ColorFilter.GetComponent<SpriteRenderer>().color = new Color(1f, 0f / 255, 200f / 255, 40f / 255);
            }
            else
            {
                ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f / 255, 150f / 255, 255f / 255, 40f / 255);
            }

            //star count
            sb.Remove(0, sb.Length);

            totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
            totalRating.text = sb.Append(Data.pData.GetTotalRating(Global.LevelType)).ToString();

            #region First Chapter/No Lock.
            challengeChapters[0].isEnabled = true;

            challengeChapters[0].gameObject.transform.FindChild("img_Lock").gameObject.SetActive(false);
            challengeChapters[0].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive(true);
            sb.Remove(0, sb.Length);
            challengeChapterRating[0].bitmapFont = Global.Fonts[Global.Language - 1];
            challengeChapterRating[0].text = sb.AppendFormat("{0}/{1}",
                Data.pData.GetChapterRating(0, Global.LevelType),
                Global.chapterLevelCount[0][0] * 3).ToString();
            #endregion
            #region Sub-chapter/Lock check.
            // Starts from 0, so chapter 0 is processed again. Challenge chapter i unlocks when
            // adventure chapter i (type 0) is fully cleared, the same index and not the previous
            // one.
            for (int i = 0; i < challengeChapters.Length; i++)
            {
                //Unlock check.
                //순차적으로.
                if (Data.pData.isChapterAllClear(i, 0))
                {
                    Data.pData.UnlockChapter(i, Global.LevelType);
                }

                //txt-display
                challengeChapterRating[i].bitmapFont = Global.Fonts[Global.Language - 1];

                if (Data.pData.GetChapterAvailability(i, Global.LevelType))
                {
                    challengeChapters[i].GetComponent<ChapterInformation>().isLock = false;
                    challengeChapters[i].gameObject.transform.FindChild("img_Lock").gameObject.SetActive(false);
                    challengeChapters[i].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive(true);

                    //챕터 내부 픽쳐 스프라이트 변경
                    challengeChapters[i].GetComponent<UISprite>().spriteName = "Btn_Area" + (i + 1);
                    challengeChapters[i].normalSprite = "Btn_Area" + (i + 1);
                    challengeChapters[i].hoverSprite = "Btn_Area" + (i + 1);
                    challengeChapters[i].pressedSprite = "Btn_Area" + (i + 1);

                    sb.Remove(0, sb.Length);
                    // Re-shows the rating's parent, so a chapter that unlocks after being drawn
                    // locked displays its rating again.
                    challengeChapterRating[i].transform.parent.gameObject.SetActive(true);
                    challengeChapterRating[i].text = sb.AppendFormat("{0}/{1}",
                        Data.pData.GetChapterRating(i, Global.LevelType),
                        Global.chapterLevelCount[i][0] * 3).ToString();
                }
                else
                {
                    challengeChapters[i].GetComponent<ChapterInformation>().isLock = true;
                    //resource img check
                    challengeChapters[i].GetComponent<UISprite>().spriteName = "Btn_Area" + (i + 1) + "_Locked";
                    challengeChapters[i].normalSprite = "Btn_Area" + (i + 1) + "_Locked";
                    challengeChapters[i].hoverSprite = "Btn_Area" + (i + 1) + "_Locked";
                    challengeChapters[i].pressedSprite = "Btn_Area" + (i + 1) + "_Locked";

                    challengeChapters[i].gameObject.transform.FindChild("img_Lock").gameObject.SetActive(true);
                    challengeChapters[i].gameObject.transform.FindChild("txt_Chapter").gameObject.SetActive(false);
                    sb.Remove(0, sb.Length);
                    challengeChapterRating[i].transform.parent.gameObject.SetActive(false);
                }
            }
            #endregion
        }
        if(Global.LevelType == 2)
        {
            if (Global.mainState == 1)
            {
                ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f / 255, 150f / 255, 255f / 255, 40f / 255);
            }
            else
            {
                ColorFilter.GetComponent<SpriteRenderer>().color = new Color(30f / 255, 150f / 255, 255f / 255, 40f / 255);
            }

            //star count
            sb.Remove(0, sb.Length);

            totalRating.bitmapFont = Global.Fonts[Global.Language - 1];
            // Map editor mode shows the star count from Global.userData and has no chapter buttons
            // to refresh.
            totalRating.text = Global.userData.star.ToString();
        }
    }
    #endregion

    /// <summary>
    /// Application.Quit has no effect inside the Unity editor.
    /// </summary>
    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Switches between the three modes by button name. Whatever branch runs, the calls after the
    /// branches always refresh the scroll position, tabs, chapters and filter colour, and advance
    /// an open challenge tutorial, even when the same button is pressed again.
    /// </summary>
    public void ChangeGameMode(GameObject pressed)
    {
        if (pressed.name == "btn_Challenge")
        {
            // Challenge mode requires adventure chapter 0 to be fully cleared. Otherwise a notice
            // popup appears and LevelType stays unchanged.
            if (!Data.pData.isChapterAllClear(0, 0))
                popupManager.NoticePopup(pressed);
            else
            {
                // The same check on the last pressed name appears in all three branches.
                if (modeName != pressed.name)
                {
                    modeName = pressed.name;

                    // Restarts the alpha tween from 0 so the newly shown scroll fades in.
                    challengerScroll.GetComponent<TweenAlpha>().from = 0;
                    challengerScroll.GetComponent<TweenAlpha>().to = 1;
                    challengerScroll.GetComponent<TweenAlpha>().ResetToBeginning();
                    challengerScroll.GetComponent<TweenAlpha>().enabled = true;

                    challengerScroll.gameObject.SetActive(true);
                    chapterScroll.gameObject.SetActive(false);
                    MapEditorScroll.gameObject.SetActive(false);

                    // Disabling and re-enabling UICenterOnChild makes it recentre on a child as
                    // the scroll becomes active.
                    Challenge_Scroll_Center.enabled = false;
                    Challenge_Scroll_Center.enabled = true;

                    MapEditor_Scroll_Center.enabled = false;

                    // Adventure and challenge selections are saved to PlayerPrefs; the map editor
                    // branch only updates Global.
                    Global.LevelType = 1;

                    PlayerPrefs.SetInt("LevelType", Global.LevelType);


                    // Sets the scroll from the latest chapter without clamping. ScrollPos, called
                    // at the end, repeats this with the index clamped at 0.
                    Global.scrollState = new Vector3((-600 * (Global.nLatestChallengeChapter - 1)), -35f, -1);
                    Global.offsetState = new Vector2(600 * (Global.nLatestChallengeChapter - 1), -35f);
                    ChallengeScrollState = Global.scrollState;
                    ChallengeOffsetState = Global.offsetState;

                    challengerScroll.localPosition = new Vector3(ChallengeScrollState.x, -35f, ChallengeScrollState.z);
                    challengerScroll.gameObject.GetComponent<UIPanel>().clipOffset = new Vector3(ChallengeOffsetState.x, -35f, ChallengeOffsetState.z);
                }
            }
        }
        else if (pressed.name == "btn_Adventure")
        {
            if (modeName != pressed.name)
            {
                modeName = pressed.name;

                chapterScroll.GetComponent<TweenAlpha>().from = 0;
                chapterScroll.GetComponent<TweenAlpha>().to = 1;
                chapterScroll.GetComponent<TweenAlpha>().ResetToBeginning();
                chapterScroll.GetComponent<TweenAlpha>().enabled = true;

                chapterScroll.gameObject.SetActive(true);
                challengerScroll.gameObject.SetActive(false);
                MapEditorScroll.gameObject.SetActive(false);


                Adventure_Scroll_Center.enabled = false;
                Adventure_Scroll_Center.enabled = true;

                MapEditor_Scroll_Center.enabled = false;

                Global.LevelType = 0;
                PlayerPrefs.SetInt("LevelType", Global.LevelType);

                Global.scrollState = new Vector3((-600 * (Global.nLatestChapter - 1)), -35f, -1);
                Global.offsetState = new Vector2(600 * (Global.nLatestChapter - 1), -35f);
                scrollState = Global.scrollState;
                offsetState = Global.offsetState;

                chapterScroll.localPosition = new Vector3(scrollState.x, -35f, scrollState.z);
                chapterScroll.gameObject.GetComponent<UIPanel>().clipOffset = new Vector3(offsetState.x, -35f, offsetState.z);

            }
        }
        else if (pressed.name == "btn_MapEditor")
        {
            if (modeName != pressed.name)
            {
                modeName = pressed.name;

                MapEditorScroll.GetComponent<TweenAlpha>().from = 0;
                MapEditorScroll.GetComponent<TweenAlpha>().to = 1;
                MapEditorScroll.GetComponent<TweenAlpha>().ResetToBeginning();
                MapEditorScroll.GetComponent<TweenAlpha>().enabled = true;

                MapEditorScroll.gameObject.SetActive(true);
                challengerScroll.gameObject.SetActive(false);
                chapterScroll.gameObject.SetActive(false);

                // Only Adventure_Scroll_Center is toggled here. Challenge_Scroll_Center is left as
                // it is.
                Adventure_Scroll_Center.enabled = false;
                Adventure_Scroll_Center.enabled = false;

                MapEditor_Scroll_Center.enabled = false;
                MapEditor_Scroll_Center.enabled = true;

                // Not written to PlayerPrefs, unlike the other two modes.
                Global.LevelType = 2;
            }
        }
        // The order matters because SettingMode and ChapterUI both read the LevelType just set.
        // ChangeColor reads the sprite colour that ChapterUI has just written.
        ScrollPos();

        SettingMode();

        ChapterUI();

        ChangeColor();

        // If the challenge tutorial popup is open, each mode change advances it by one step.
        if (GameObject.Find("ChallengeTutorial(Clone)") != null )
            GameObject.Find("ChallengeTutorial(Clone)").GetComponent<ChallengeTutorial>().Next();
    }

    /// <summary>
    /// Tweens the colour filter from its current sprite colour to the mode's tint. Mode 2 is not
    /// handled, so the filter keeps whatever colour it had.
    /// </summary>
    public void ChangeColor()
    {
        if (Global.LevelType == 0)
        {
            ColorFilter.to = new Color(30f / 255, 150f / 255, 255f / 255, 40f / 255);
            ColorFilter.from = ColorFilter.GetComponent<SpriteRenderer>().color;
            ColorFilter.ResetToBeginning();
            ColorFilter.enabled = true;
        }
        else if (Global.LevelType == 1)
        {
            ColorFilter.from = ColorFilter.GetComponent<SpriteRenderer>().color;
            ColorFilter.to = new Color(1f, 0f / 255, 200f / 255, 40f / 255);
            ColorFilter.ResetToBeginning();
            ColorFilter.enabled = true;
        }
    }

    /// <summary>
    /// Re-triggers centring on the active adventure or challenge scroll by toggling its
    /// UICenterOnChild; the map editor scroll is not handled.
    /// </summary>
    public void ChildOnCenter()
    {
        if (Global.LevelType == 0)
        {
            Adventure_Scroll_Center.enabled = false;
            Adventure_Scroll_Center.enabled = true;

        }
        else if (Global.LevelType == 1)
        {
            Challenge_Scroll_Center.enabled = false;
            Challenge_Scroll_Center.enabled = true;
        }
    }



    /// <summary>
    /// Deactivates the given object after 0.5 s of scaled time.
    /// </summary>
    IEnumerator HideUI(GameObject scroll)
    {
        yield return new WaitForSeconds(0.5f);
        scroll.SetActive(false);
    }

    /// <summary>
    /// Only a focus loss sets the flag; the redraw happens on the next Update that runs.
    /// </summary>
    void OnApplicationFocus(bool bFocus)
    {
        if (!bFocus)
        {
            update = true;
        }
    }
    /// <summary>
    /// Public entry point that starts the fade before the FoxRoom scene loads.
    /// </summary>
    public void FoxRoom()
    {
        StartCoroutine(LoadFoxRoom());
    }

    /// <summary>
    /// Fades to black, then loads FoxRoom with mainState 4.
    /// </summary>
    IEnumerator LoadFoxRoom()
    {
        TweenAlpha.Begin(fade.gameObject, fadeDuration, 1.0f);

        yield return new WaitForSeconds(fadeDuration);
        // The current build index is recorded just before loading, so the next scene can tell
        // which scene it came from.
        Global.nPreviousScene = SceneManager.GetActiveScene().buildIndex;
        Global.mainState = 4;
        SceneManager.LoadScene("FoxRoom");
    }

    /// <summary>
    /// Toggles the free-solution popup and plays an open or close sound when SFX is on.
    /// </summary>
    public void FreeSolution()
    {
        bool open = !FreeSolution_Popup.activeInHierarchy;

        if (open)
        {
            // Opening pushes the popup onto Global.loadedObjects and restarts its fade-in.
            Global.loadedObjects.Add(FreeSolution_Popup);
            FreeSolution_Popup.GetComponent<TweenAlpha>().ResetToBeginning();
            FreeSolution_Popup.GetComponent<TweenAlpha>().enabled = true;
        }
        else
        {
            // Closing removes the last entry of Global.loadedObjects, so this popup is expected to
            // be on top of that list. The list must not be empty.
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        }

        FreeSolution_Popup.SetActive(open);

        if (Global.isSFX)
        {
            if (open)
                Global.SFX.PlayOneShot(SoundManager.audioResource[18]);
            else
                Global.SFX.PlayOneShot(SoundManager.audioResource[46]);
        }
    }

    /// <summary>
    /// Delegates to Global.pTP_GPS to show the leaderboard UI.
    /// </summary>
    public void OpenLeaderBoard()
    {
        Global.pTP_GPS.ShowLeaderBoard();
    }

    /// <summary>
    /// Opens a fixed tutorial video address with Application.OpenURL, which hands it to the
    /// system's default handler.
    /// </summary>
    public void OpenYoutubeTutorial()
    {
        Application.OpenURL("https://youtu.be/cDeqrnWcKGg");
    }
}

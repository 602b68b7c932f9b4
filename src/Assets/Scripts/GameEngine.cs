/*
 * Sets up a level scene when it starts: Start records the running instance in the static engine
 * field, adds a background chosen by game mode and chapter, and calls the static loadlayout to
 * rebuild the level's objects from the active level grid. It then resets the shared static play
 * state and prepares the ink buttons from ink_cnt, the hint button and image, a pre-drawn tutorial
 * stroke, and the stage or custom-map labels. Many fields are static, so their values are shared
 * with the rest of the partial class and carry over between scenes unless they are reset here or
 * in loadlayout. The order of steps in Start matters: hint availability, for example, is read only
 * after every step that may hide the hint button.
 */
using Assets.Scripts;
using Firebase.Database;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public partial class GameEngine : MonoBehaviour
{
	/// <summary>
	/// Static reference to the running engine, assigned at the top of Start; later steps in Start,
	/// such as reading bAnimationTutorial, go through it.
	/// </summary>
	public static GameEngine engine;
	[SerializeField]
	private BezierCurve bCurve = new BezierCurve();
	[SerializeField]
	private NMath_CR cCurve = new NMath_CR();
	private StringBuilder sb = new StringBuilder();
	public float fadeDuration = 0.5f;

	private RequestNetwork checkNetwork;
	private ThirdParty_ADMob adMob;

	public static AudioSource audiosource;

	private PopupManager popupManager;

	public GameObject BannerAD;

	public Tutorial tutorialManager;

	public TutorialPanel AnimationTuto;
	
	public GameObject deleteBlack;
	public TweenAlpha txt_Delete;

	public GameObject InkBar_obj;
	public UISprite InkRemain_bar;

	public GameObject drawPhase;
	public GameObject playPhase;
	public GameObject stamina;

	private UISprite fade;
	public TweenAlpha black;

	public static GameObject Fox_Fire;
	public GameObject selectEffect_1, selectEffect_2, selectEffect_3, selectEffect_4;
	public GameObject rainbowButtons;
	public UIButton eraser;

	public UIButton play;
	public UIButton playPhaseRetry;

	public TweenScale hintTextBox;
	public TweenScale failHintTextBox;

	public GameObject HomePopup;

	public UILabel txt_StageNum, txt_StageName, txt_StageName_Custom, txt_Creator;
	public UIButton speedButton;
	public UIButton hintUseButton;
	public UILabel HintAD_txt;

	public GameObject notEnoughStroke;
	public GameObject replayPanel;
	public GameObject clearPanel;
	public GameObject LetterboxGradient;

	public UILabel Fail_StageNum, Fail_StageName_Custom, Fail_Creator;

	public static List<int> nStars;
	public UISprite starUI_1, starUI_2, starUI_3;
	public UISprite resultStarUI_1, resultStarUI_2, resultStarUI_3;
	public Animator resultStarAnim_1, resultStarAnim_2, resultStarAnim_3;
	public UISprite resultStarUI_1_MapEditor, resultStarUI_2_MapEditor, resultStarUI_3_MapEditor;
	public Animator resultStarAnim_1_MapEditor, resultStarAnim_2_MapEditor, resultStarAnim_3_MapEditor;

	// Needed UI Components
	public GameObject StageTitleNum;
	public GameObject ResultFail;
	public GameObject ResultClear;
	public GameObject SelectRetry;
	public GameObject nextButton;

	public GameObject likeButton;

	// Custom Map
	public GameObject CustomMapUI;
	public UILabel CustomMapName;
	public UILabel CustomMapCreator;
	public UISprite CreatorCountry_ResultClear;
	public UISprite CreatorCountry_Fail;
	public UISprite CreatorCountry_LoadInformation;
	public UISprite CreatorCountry_Home;
	public UILabel noStamina_temp;

	// Result Clear AD Button
	public UILabel Result_ADText;
	public GameObject Result_ADButton;

	public UIButton btn_Publish;

	public GameObject drawingThings;

	public GameObject hintPopup;
	public GameObject hintBlack;
	public GameObject infficientHint;

	public UIGrid inkGrid;

	public GameObject LoadingPanel;

	public GameObject[] playButtons;

	public GameObject overStamina;
	public Transform staminaGrid;

	// chapter reward
	public UIPanel ChapterReward_Panel;
	public Transform ChapterReward_Pos;

	public UIPanel Custom_ChapterReward_Panel;
	public Transform Custom_ChapterReward_Pos;

	// Review System
	public UILabel txt_ClearCheckbox;
	public UILabel txt_FailCheckbox;

	// Review System (MapEditor, CustomMap)
	public UILabel txt_ClearCheckbox_MapEditor;
	public UILabel txt_FailCheckbox_MapEditor;


	public GameObject[] Backgrounds;
	public GameObject[] ChallengeBackgrounds;

	// Loading Information UI Components
	public UILabel stageNum;
	public UILabel title;
	public UISprite[] stars;

	public UILabel txt_Loading;

	public UILabel txt_Difficulties;
	public UISprite img_Difficulties;

	public GameObject CustomInfo;
	public GameObject AdventureInfo;

	public UILabel Load_Custom_MapName;
	public UILabel Load_Custom_UserName;

	public SpriteRenderer hintImage;
	private bool bHintAble;

	private int nCurrentInk;

	public Transform[] ink = new Transform[9];

	public UIButton[] buttons = new UIButton[9];

	public GameObject[] menuButtons = new GameObject[9];
	public UISprite[] staminas = new UISprite[5];
	public UILabel[] itemEA = new UILabel[3];
	public GameObject[] buyItem = new GameObject[3];
	public UIButton[] itemButtons = new UIButton[3];
	public GameObject[] rainbowInk = new GameObject[6];

	private bool selectRetry = true;
	private bool bDefaultAspect = true;

	/// <summary>
	/// Ink budget per stroke; Start copies it into remaining_ink before drawing the tutorial
	/// stroke.
	/// </summary>
	private int allowed_ink = 400;
	private int remaining_ink;

	private Vector3 prevPos = new Vector3(99999, 99999);

	private bool bStrokeStart = true;

	private bool bNewStroke = true;

	private float time = 0.1f;

	public static GameObject FoxFire;
	public static Transform Fox;
	public static Transform GoalTrigger;
	public static Vector3 position;

	public static bool bGameStart;
	private bool bResulStar;
	private bool bResultFade;
	private bool bmenuOpen;
	public bool bDraw = false;
	private bool bPrevDraw = false;
	private bool bSelectedRainbow = false;

	private bool bRainbowAvailable = true;

	private float perspectiveZoomSpeed = 0.5f;
	private float orthoZoomSpeed = 0.1f;

	private bool bIsRecord = false;

	private float camSpeed = 0.3f;

	private int hintPrice = 1;

	#region Variables For RetryModeCheck_Touch
	bool bLineDraw = false;

	public GameObject retryModeCheck_Clear;
	public GameObject retryModeCheck_Fail;
	public GameObject retryModeCheck_Menu;
	public GameObject retryModeCheck_Retry;

	public GameObject retryModeCheck_Clear_MapEditor;
	public GameObject retryModeCheck_Fail_MapEditor;
	public GameObject retryModeCheck_Menu_MapEditor;

	public UILabel retryModeCheck_Clear_MapEditor_text;
	public UILabel retryModeCheck_Fail_MapEditor_text;
	public UILabel retryModeCheck_Menu_MapEditor_text;
	#endregion

	public GameObject wasteStaminaEffect;
	public GameObject wasteStaminaEffect_2;
	public GameObject chargeStaminaEffect;

	private int nPrevInk;

	/// <summary>
	/// Static lists and counters shared across the partial class; loadlayout calls Clear on
	/// bBlueStar and triggerMap, so those objects must already exist whenever it runs.
	/// </summary>
	public static List<bool> bCloneCount;
	public static List<bool> bCloneBars;
	public static int nCloneMax;
	public static bool bStrokeErase;
	public static List<GameObject> gDots;
	public static List<List<GameObject>> gStrokes;
	public static List<GameObject> gMapObjects;
	public static TriggerMap triggerMap;
	public static int[] ink_cnt;
	private int totalInk;

	public static bool bShield;
	public static bool bMagnet;
	public static bool bRainbow;
	public static bool bEraseRainbow;
	/// <summary>
	/// Reset to -1 in Start, so no rainbow ink is selected when a level begins.
	/// </summary>
	private static int nRainbowID;
	public static bool playerDeath;
	public static bool stageClear;
	public static List<bool> bBlueStar;

	private bool bAnimationTutorial;

	private Sprite img;
	private Sprite GuideImg;
	public SpriteRenderer GuideImage;
	private bool guideStage;

	private Vector3[] tutorialInkPos;

	public Camera LevelCam;
	public Camera BackCam;
	public Camera UICam;

	public static List<LineRenderer> StrokeRenderers;
	private float fX_Reset;

	public GameObject Stars;

	// Map Editor
	public GameObject HomePopup_MapEditor;
	public GameObject Fail_MapEditor;
	public GameObject Clear_MapEditor;
	public GameObject Publish_MapEditor;
	public GameObject Share_MapEditor;
	public GameObject SetMapName_MapEditor;
	public GameObject SetUserName_MapEditor;

	public UILabel Share_MapEditor_Title;
	public UILabel Share_MapEditor_Description;
	public UILabel Rating_CustomMap_Title;
	public UILabel Rating_CustomMap_Description;
	public UILabel SetUserName_Title;
	public UILabel SetUserName_Description;
	public UILabel SetUserName_Maximum;
	public UILabel SetMapName_Title;
	public UILabel SetMapName_Description;
	public UILabel SetMapName_Maximum;
	public UILabel Publish_Title;
	public UILabel Publish_Description;
	public UILabel Publish_Home;
	public UILabel Publish_Share;
	public UILabel Publish_Editor;
	public UILabel Publish_NewMap;
	public UILabel HomePopup_MapEditor_Title;
	public UILabel HomePopup_MapEditor_PlayTest;
	public UILabel HomePopup_MapEditor_CheckRetry;
	public UILabel ResultClear_MapEditor_Clear;
	public UILabel ResultFail_MapEditor_Clear;

	public GameObject flagSetting;
	public UISprite userCountry;
	public UIInput UserName;

	public GameObject UI_Root;
	public GameObject ObjectTutorial;

	public static MapData CurrentCustomMapData;

	/// <summary>
	/// Scratch cell used only while loadlayout walks the level grid.
	/// </summary>
	private static Cell currentCell;

	private bool warning;
	public bool startdraw;
	public static int currentSlot;
	private bool rainbowOpen;
	private Vector3 drawPos;
	private int drawCount;
	public bool bRetrying;
	private bool bFlashHint;
	private bool bCloneAdded;
	private bool bPause;
	private bool bReviewPoint;
	private string starName;
	private bool isPopup;
	private int currentStamina;
	private bool bFinishStaminaEffect;

	public static List<GameObject> loadedObjects;

	public bool bBackPressed;
	public bool bDoneLoading;
	public static bool bTutorial;

	private bool startmove;
	private Vector3 lastpos;
	private Vector3 Campos;
	private float x_bound;
	private bool bRestartFresh;
	private bool bRestartDirty;
	private bool startCam;
	private bool bSpeed;
	private bool bHintOn;
	private bool bCheckedRetry;
	public bool bHintRetry;
	public bool bViewHintAD;
	private int nFailStack;

	public UIInput nameSpace;
	public UILabel customMapName;
	public GameObject WaitingPanel;

	private string key;
	private MapUser mapUser;
	private bool favorite;

	public GameObject Popup_Rating;

	void Start()
	{
		Debug.Log("#################: start");
		// Must stay first: the line that copies bAnimationTutorial reads it through engine, and it
		// would hit a null reference if this came later.
		engine = this;

		// Var for returning from storygamescene.
		if (Global.bViewStoryGameScene)
		{
			Global.bViewStoryGameScene = false;
		}

		audiosource = GetComponent<AudioSource>();
		checkNetwork = GameObject.Find("GameObject").GetComponent<RequestNetwork>();

		// Narrower screens get the letterbox gradient and an anchored star bar. For example, 4:3
		// gives an aspect of about 1.33, which is below 16/9 (about 1.78), so the branch runs; an
		// exact 16:9 screen keeps the defaults.
		if (Camera.main.aspect < 16f / 9f)
		{
			LetterboxGradient.SetActive(true);

			bDefaultAspect = false;
			Stars.GetComponent<UIAnchor>().enabled = true;
		}

		// Players who have not bought the game get a full-screen ad requested and the banner
		// hidden for the in-game scene.
		if (!Data.pData.PurchasedGame())
		{
			Global.pTP_ADMOB.RequestFrontAD();

			Global.bInGameBanner = false;
			Global.pTP_ADMOB.HideBanner();
		}

		// Reset timescale.
		Time.timeScale = 1;

		bTutorial = false;

		// Story and Challenge both index Backgrounds by selectedChapter - 1, so chapter 1 uses
		// element 0, and the chapter must be between 1 and the array length. Editor and custom
		// plays always use ChallengeBackgrounds[0]. Any other mode adds no background here.
		if (Global.nMode == Global.Mode.Normal && Global.LevelType == Global.LevelTypes.Story)
		{
			var temp = Instantiate(Backgrounds[Global.selectedChapter - 1]);
			temp.transform.SetParent(GameObject.Find("StageInformation").transform);
			temp.transform.localPosition = Vector3.zero;
			temp.transform.localScale = Vector3.one;

			// The fade runs from alpha 1 to 200/255, about 0.78, over 5 seconds after a 1 second
			// delay. With ignoreTimeScale false it follows Time.timeScale, which was reset to 1
			// just above.
			temp.AddComponent<TweenAlpha>();
			temp.GetComponent<TweenAlpha>().from = 1;
			temp.GetComponent<TweenAlpha>().to = 200f / 255f;
			temp.GetComponent<TweenAlpha>().delay = 1.0f;
			temp.GetComponent<TweenAlpha>().duration = 5.0f;
			temp.GetComponent<TweenAlpha>().ignoreTimeScale = false;

			temp.GetComponent<TweenAlpha>().enabled = true;
		}
		else if (Global.nMode == Global.Mode.Normal && Global.LevelType == Global.LevelTypes.Challenge)
		{
			var temp = Instantiate(Backgrounds[Global.selectedChapter - 1]);
			temp.transform.SetParent(GameObject.Find("StageInformation").transform);
			temp.transform.localPosition = Vector3.zero;
			temp.transform.localScale = Vector3.one;

			temp.AddComponent<TweenAlpha>();
			temp.GetComponent<TweenAlpha>().from = 1;
			temp.GetComponent<TweenAlpha>().to = 200f / 255f;
			temp.GetComponent<TweenAlpha>().delay = 1.0f;
			temp.GetComponent<TweenAlpha>().duration = 5.0f;
			temp.GetComponent<TweenAlpha>().ignoreTimeScale = false;

			temp.GetComponent<TweenAlpha>().enabled = true;
		}
		else if (Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
		{
			var temp = Instantiate(ChallengeBackgrounds[0]);
			temp.transform.SetParent(GameObject.Find("StageInformation").transform);
			temp.transform.localPosition = Vector3.zero;
			temp.transform.localScale = Vector3.one;

			temp.AddComponent<TweenAlpha>();
			temp.GetComponent<TweenAlpha>().from = 1;
			temp.GetComponent<TweenAlpha>().to = 200f / 255f;
			temp.GetComponent<TweenAlpha>().delay = 1.0f;
			temp.GetComponent<TweenAlpha>().duration = 5.0f;
			temp.GetComponent<TweenAlpha>().ignoreTimeScale = false;

			temp.GetComponent<TweenAlpha>().enabled = true;
		}

		CreateBackground();

		Physics2D.gravity = new Vector2(0, -9.81f);

		Physics2D.IgnoreLayerCollision(10, 8);

		// With multitouch off, Unity reports only one touch, so drawing input never sees a second
		// finger.
		Input.multiTouchEnabled = false;

		// Rebuilds the level objects and resets the static power-up flags before anything below
		// reads them. Fox_Fire is created only after this.
		loadlayout(Global.activeLevel);

		adMob = GameObject.Find("GameObject").GetComponent<ThirdParty_ADMob>();

		popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();

		Fox_Fire = Instantiate(Resources.Load("Prefabs/Fox_Fire")) as GameObject;
		// Only a Normal-mode Story play of chapter 1 hides Fox_Fire here; Challenge plays of
		// chapter 1 keep it.
		if (Global.nMode == Global.Mode.Normal)
		{
			if (Global.selectedChapter == 1)
			{
				if (Global.LevelType == Global.LevelTypes.Story)
				{
					Fox_Fire.SetActive(false);
				}
			}
		}

		// A clone count of zero or less later hides button 6 and shifts the drawing and star
		// panels left.
		nCloneMax = Global.activeLevel.nCloneCount;

		ClearStrokes();

		nCurrentInk = 0;
		nPrevInk = 0;

		nStars = new List<int>();
		nStars.Clear();

		bGameStart = false;
		stageClear = false;
		playerDeath = false;
		Player.bDead = false;
		bRainbow = false;
		bMagnet = false;
		bShield = false;
		bSelectedRainbow = false;

		engine.bAnimationTutorial = tutorialManager.bAnimationTuto;

		playPhase.SetActive(bGameStart);

		selectEffect_1.SetActive(false);
		selectEffect_2.SetActive(false);
		selectEffect_3.SetActive(false);
		selectEffect_4.SetActive(false);

		fade = GameObject.Find("FadeBlack").GetComponent<UISprite>();

		LoadInformation();

		ResultClear.SetActive(false);
		ResultFail.SetActive(false);

		Clear_MapEditor.SetActive(false);
		Fail_MapEditor.SetActive(false);

        if (Global.selectedChapter == 1 && Global.selectedLevel == 5 && Global.LevelType == Global.LevelTypes.Story || Global.selectedChapter == 1 && Global.selectedLevel == 6 && Global.LevelType == Global.LevelTypes.Story)
            guideStage = true;

        if (nCloneMax <= 0)
		{
			drawingThings.transform.localPosition = new Vector3(-90, 0, 0);
			buttons[6].gameObject.SetActive(false);
			Stars.transform.localPosition = new Vector3(-535, 0, 0);
		}

		bool bTriggered = false;

		#region Ink UI Initialize
		// Goes through the six ink types. Types whose count is below 1 have their button hidden.
		// The first type with at least one ink becomes the selected ink by its enum name. For
		// example, counts {0, 3, 2, 0, 0, 0} hide button 0 and select ink 1. ToggleInk is skipped
		// during the animation tutorial, and bDraw is forced false afterwards whatever the toggle
		// set.
		for (int inkIdx = 0; inkIdx < 6; inkIdx++)
		{
			if (ink_cnt[inkIdx] < 1)
				buttons[inkIdx].gameObject.SetActive(false);
			else if (!bTriggered)
			{
				Global.btnname = ((Global.Ink)inkIdx).ToString();

				if(!bAnimationTutorial)
				{
					ToggleInk();
				}

				bDraw = false;

				bTriggered = true;
			}
			inkGrid.enabled = true;
		}
		#endregion

		#region Menu Buttons Initalize
		// Sums only the positive counts, so a negative entry cannot lower the total; counts {2, 0,
		// 1, 0, 0, 0} give 3. A total of 0 hides Fox_Fire, the drawing panel and the hint button
		// below.
		totalInk = 0;

		for (int idx = 0; idx < 6; ++idx)
		{
			if (ink_cnt[idx] > 0)
				totalInk += ink_cnt[idx];
		}

		if (bTutorial && Global.nMode == Global.Mode.Normal)
		{
			if (Global.selectedChapter == 1 && Global.selectedLevel < 7)
				tutorialManager.buttons[3].gameObject.SetActive(false);
			else
				tutorialManager.buttons[3].gameObject.SetActive(true);
			tutorialManager.menuButtonsGrid.enabled = true;
		}

		// Editor and custom plays never offer the hint button.
		if (Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
		{
			tutorialManager.buttons[3].gameObject.SetActive(false);
			tutorialManager.menuButtonsGrid.enabled = true;
		}

		if (totalInk <= 0)
		{
			Fox_Fire.SetActive(false);
			drawingThings.SetActive(false);
			tutorialManager.buttons[3].gameObject.SetActive(false);
		}

		#endregion

		// Story stage 1-2 starts with a scripted stroke through four fixed points, the last one
		// repeated. Point 0 is sent as type 0, the last as type 1 with bEnd true, and the middle
		// ones as type 2. Each time Stack_DrawDots reports a ready curve, its rows are fed to
		// checkTouch as if the player had drawn them. AddStroke and the ink refill must come
		// before the loop.
		if (Global.LevelType == Global.LevelTypes.Story && Global.selectedChapter == 1 && Global.selectedLevel == 2)
		{
			tutorialInkPos = new Vector3[4];

			tutorialInkPos[0] = new Vector3(9.15f, -15.42f);
			tutorialInkPos[1] = new Vector3(16.4f, -8.755f);
			tutorialInkPos[2] = new Vector3(23.65f, -2.09f);
			tutorialInkPos[3] = new Vector3(23.65f, -2.09f);

			AddStroke();

			remaining_ink = allowed_ink;

			RemoveInk();

			for (int idx = 0; idx < tutorialInkPos.Length; idx++)
			{
				int _type;
				bool bEnd;

				if (idx == 0)
				{
					_type = 0;
					bEnd = false;
				}
				else if (idx == tutorialInkPos.Length - 1)
				{
					_type = 1;
					bEnd = true;
				}
				else
				{
					_type = 2;
					bEnd = false;
				}

				if (cCurve.Stack_DrawDots(tutorialInkPos[idx], _type))
				{
					for (int i = 0; i < cCurve.Curve.GetLength(0); i++)
					{
						Vector3 pos = new Vector3((float)cCurve.Curve[i, 0], (float)cCurve.Curve[i, 1], 0);

						checkTouch(pos, (float)cCurve.Curve[i, 2], (float)cCurve.Curve[i, 3], bEnd);
					}
				}
			}

			// FoxFire is set to null in loadlayout, so it must have been assigned again while the
			// layout was placed, or this line throws.
			FoxFire.GetComponent<FoxfireParticle>().ToggleParticle(false);

			gStrokes[currentSlot][gStrokes[currentSlot].Count - 1].GetComponent<SpriteRenderer>().enabled = true;
		}

		/// Activate Hint UI (if purchased)
		if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.Game_Camera)
		{
			// Purchase records are looked up with zero-based chapter and level, hence the -1 on
			// both.
			if (Data.pData.CheckHintPurchace(Global.selectedChapter - 1, Global.selectedLevel - 1, Global.LevelType))
			{
				menuButtons[2].GetComponent<UIButton>().normalSprite = "Btn_LVS_Off";
				menuButtons[2].GetComponent<UIButton>().disabledSprite = "Btn_LVS_Off";
				menuButtons[2].GetComponent<UIButton>().hoverSprite = "Btn_LVS_Off";
				menuButtons[2].GetComponent<UIButton>().pressedSprite = "Btn_LVS_Off";

				menuButtons[2].transform.FindChild("Img_Hint").GetComponent<UISprite>().spriteName = "Btn_LVS_Off";
			}
		}

		// Rainbow choices follow the level's active inks; each hidden entry re-enables the grid so
		// the remaining buttons are laid out again.
		for (int idx = 0; idx < 6; idx++)
		{
			if (!Global.activeLevel.bActiveInk[idx])
			{
				rainbowInk[idx].SetActive(false);
				rainbowButtons.transform.FindChild("Grid").GetComponent<UIGrid>().enabled = true;
			}
		}

		nRainbowID = -1;

		// Each retry-mode prompt is hidden through its parent object, covering both the normal and
		// the map editor variants.
		retryModeCheck_Clear.transform.parent.gameObject.SetActive(false);
		retryModeCheck_Fail.transform.parent.gameObject.SetActive(false);
		retryModeCheck_Menu.transform.parent.gameObject.SetActive(false);

		retryModeCheck_Clear_MapEditor.transform.parent.gameObject.SetActive(false);
		retryModeCheck_Fail_MapEditor.transform.parent.gameObject.SetActive(false);
		retryModeCheck_Menu_MapEditor.transform.parent.gameObject.SetActive(false);

		// Read from the hint button's actual visibility, so it reflects every earlier step that
		// hid that button; moving it up would give a stale answer.
		bHintAble = tutorialManager.buttons[3].gameObject.activeInHierarchy;

		if (bHintAble)
		{
			// The hint sprite path is built from chapter and level; chapter 2, level 7 of Story
			// loads "HintImages/2-7". Other level types leave img unchanged.
			if (Global.LevelType == Global.LevelTypes.Story)
				img = Resources.Load("HintImages/" + Global.selectedChapter + "-" + Global.selectedLevel, typeof(Sprite)) as Sprite;
			else if (Global.LevelType == Global.LevelTypes.Challenge)
				img = Resources.Load("ChallengeHintImages/" + Global.selectedChapter + "-" + Global.selectedLevel, typeof(Sprite)) as Sprite;

			hintImage.sprite = img;
		}
		#region Allow Special Element Initalize

		StartCamera();

		Global.loadedObjects.Clear();
		loadedObjects.Clear();

		// The review point is set only on the last stage, level 18, of Story chapters 1 to 3,
		// while the chapter is not yet fully cleared and the review has not been finished.
		if (!Global.bFinishReview && Global.LevelType == Global.LevelTypes.Story)
		{
			if (Global.selectedChapter == 1 || Global.selectedChapter == 2 || Global.selectedChapter == 3)
			{
				if (Global.selectedLevel == 18 && !Data.pData.isChapterAllClear(Global.selectedChapter - 1, (Global.LevelTypes)Global.LevelType))
					bReviewPoint = true;
			}
		}

		// Only Story chapter 5, level 18 gets this alternate look for the next button, applied to
		// the sprite and all four button states.
		if(Global.selectedChapter == 5 && Global.LevelType == Global.LevelTypes.Story && Global.selectedLevel == 18)
		{
			#region 다음 스테이지 버튼 색상 -> 노란색
			nextButton.GetComponent<UISprite>().spriteName = "Btn_Movie_Yellow";
			nextButton.GetComponent<UIButton>().disabledSprite = "Btn_Movie_Yellow";
			nextButton.GetComponent<UIButton>().hoverSprite = "Btn_Movie_Yellow";
			nextButton.GetComponent<UIButton>().normalSprite = "Btn_Movie_Yellow";
			nextButton.GetComponent<UIButton>().pressedSprite = "Btn_Movie_Yellow";
			#endregion
		}

		// GUIDE QRD
		if (guideStage == true)
		{
			// Loads the guide line for stage 1-5 or 1-6, for example "GuideLine/GuideLine_1-5",
			// and places it at a fixed offset from (12, 2) that depends on the level.
			img = Resources.Load("GuideLine/GuideLine_" + Global.selectedChapter + "-" + Global.selectedLevel, typeof(Sprite)) as Sprite;

			GuideImage.sprite = img;

			if(Global.selectedLevel == 5)
			{
				GuideImage.transform.position = new Vector3(12f + 4.74f, 2f - 10.83f, 0);
			}
			else if (Global.selectedLevel == 6)
			{
				GuideImage.transform.position = new Vector3(12f + 1.5f, 2f - 12.7f, 0);
			}
		}
		#endregion

		// Challenge Check stamina.
		CheckReawrdAD();

		// Custom-map play: a MapUser is created once, keyed by the current map id, and the like
		// button shows the active look when that id is in the user's favorites.
		if (Global.nMode == Global.Mode.CustomMap_Play)
		{
			Global.GetCustomMapUserData();

			// Initialize.
			if (mapUser == null)
			{
				mapUser = new MapUser();

				mapUser.mapid = Global.currentMapid;
			}

            if (Global.userData.favorites.Exists(i => i.mapid == mapUser.mapid))
            {
                favorite = true;
                likeButton.GetComponent<UIButton>().normalSprite = "LevelLikeIconBtn_Active";
                likeButton.GetComponent<UISprite>().spriteName = "LevelLikeIconBtn_Active";
            }
            else
            {
                favorite = false;
                likeButton.GetComponent<UIButton>().normalSprite = "LevelLikeIconBtn_False";
                likeButton.GetComponent<UISprite>().spriteName = "LevelLikeIconBtn_False";
            }

            // The custom map hides the stage number and name and shows the custom name, creator
            // and like button instead, on the title, fail and home panels.
            StageTitleNum.SetActive(false);
			nextButton.SetActive(false);
			CustomMapUI.SetActive(true);
			likeButton.SetActive(true);

			// Fix original stage info.
			txt_StageName.gameObject.SetActive(false);
			txt_StageNum.gameObject.SetActive(false);

			txt_StageName_Custom.gameObject.SetActive(true);
			txt_Creator.gameObject.SetActive(true);

			// Fix fail stage info.
			Fail_StageNum.gameObject.SetActive(false);
			Fail_Creator.gameObject.SetActive(true);
			Fail_StageName_Custom.gameObject.SetActive(true);

            // CurrentCustomMapData must be set before this scene starts, because its name, creator
            // and country fill every custom label and flag below.
            txt_StageName_Custom.text = CurrentCustomMapData.mapname;
            txt_Creator.text = CurrentCustomMapData.username;

            Fail_StageName_Custom.text = CurrentCustomMapData.mapname;
            Fail_Creator.text = CurrentCustomMapData.username;

            CustomMapName.text = CurrentCustomMapData.mapname;
            CustomMapCreator.text = CurrentCustomMapData.username;

			// Activate UI.
			CreatorCountry_ResultClear.gameObject.SetActive(true);
			CreatorCountry_Fail.gameObject.SetActive(true);
			CreatorCountry_LoadInformation.gameObject.SetActive(true);
			CreatorCountry_Home.gameObject.SetActive(true);

			// Fix UI.
			CreatorCountry_ResultClear.spriteName = CurrentCustomMapData.country;
			CreatorCountry_Fail.spriteName = CurrentCustomMapData.country;
			CreatorCountry_LoadInformation.spriteName = CurrentCustomMapData.country;
			CreatorCountry_Home.spriteName = CurrentCustomMapData.country;
		}
		else if (Global.nMode == Global.Mode.Normal)
		{
			// Activate original stage info.
			txt_StageName.gameObject.SetActive(true);
			txt_StageNum.gameObject.SetActive(true);

			txt_StageName_Custom.gameObject.SetActive(false);
			txt_Creator.gameObject.SetActive(false);

			// Fix fail stage info.
			Fail_StageNum.gameObject.SetActive(true);
			Fail_Creator.gameObject.SetActive(false);
			Fail_StageName_Custom.gameObject.SetActive(false);

			txt_StageNum.text = stageNum.text;
			txt_StageName.text = title.text;

			Fail_StageNum.text = stageNum.text;

			StageTitleNum.SetActive(true);
			nextButton.SetActive(true);
			CustomMapUI.SetActive(false);
			likeButton.SetActive(false);
		}

		#region Allow Special Element Initalize
		// The map search is asynchronous: Start does not wait, and LevelManager.MyMaps changes
		// only when the callback gets a non-null result, so a null result keeps the earlier list.
		// It runs for the map editor and for custom plays opened from the player's own maps, keyed
		// by the device UUID.
		if (Global.nMode == Global.Mode.MapEditor_Play)
		{
			Singleton<DBHelper>.Instance.SearchMap(Data.pData.GetUUID().ToString(), (maps) =>
			{
				if (maps != null)
				{
					LevelManager.MyMaps = maps;
				}
			});
		}
		else if (Global.nMode == Global.Mode.CustomMap_Play && Global.C_Type == Global.CustomMapLevelSelectType.MyMap)
		{
			Singleton<DBHelper>.Instance.SearchMap(Data.pData.GetUUID().ToString(), (maps) =>
			{
				if (maps != null)
				{
					LevelManager.MyMaps = maps;
				}
			});
		}
		#endregion
	}

	/// <summary>
	/// Rebuilds the scene from a level grid. It first clears the fox references, the power-up
	/// flags, the blue-star list and the trigger map. It then places every object of each non-null
	/// cell, row by row, and finally sets the goal's state from the number of blue stars placed.
	/// </summary>
	public static void loadlayout(Assets.Scripts.Level_EX level)
	{
		Fox = null;
		FoxFire = null;
		bShield = false;
		bRainbow = false;
		bMagnet = false;
		bBlueStar.Clear();
		triggerMap.Clear();

		for (int row = 0; row < level.height; row++)
		{
			for (int col = 0; col < level.width; col++)
			{

				currentCell = level.GetCell(col, row);

				if (currentCell != null)
				{
					// Grid cells map to world units with x = col - 4 and y = -(row - 2). For
					// example, column 0, row 0 lands at (-4, 2), and column 6, row 5 lands at (2,
					// -3).
					int tempX = col - 4;

					int tempY = (row - 2) * -1;

					// Uses nObjectCount rather than the length of Objects, so only the first
					// nObjectCount entries are placed, all at the same cell coordinates.
					for (int idx = 0; idx < currentCell.nObjectCount; idx++)
					{
						PlaceObject(currentCell.Objects[idx].type, tempX, tempY);
					}
				}
			}
		}
		// Skipped in Game_Camera mode. Any exception in the goal setup, including a null
		// GoalTrigger or a missing component, is caught and ignored, so loading continues without
		// it.
		if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
		{
			try
			{
				#region Additionally Code
				// If any blue stars were placed, the goal's collider is turned off and its
				// animator gets the BlackHole trigger; with none left, the Idle trigger fires and
				// the collider is enabled.
				if(bBlueStar.Count > 0)
				{
					GoalTrigger.GetComponent<CircleCollider2D>().enabled = false;

					GoalTrigger.GetComponent<Animator>().SetTrigger("BlackHole");
				}
				else
				{
					// 파란별이 남아있으면 골 중력을 무시하고, 없으면 중력을 적용시킵니다.
					GoalTrigger.GetComponent<Animator>().SetTrigger("Idle");

					GoalTrigger.GetComponent<CircleCollider2D>().enabled = true;
				}
				#endregion
			}
			catch
			{
				// No GoalTrigger found
			}
		}
	}
}

/*
 * Shows per-level tutorial help in play mode and a two-page hint popup, driving NGUI tweens,
 * sprites and labels. Start reads the mode and the level's tutorial kind, then chooses between an
 * animation tutorial with dimmed buttons and a static panel. StartTutorial either spawns a level
 * prefab under UI_Camera or fills the panel's sprites and text from string row 5. Open and Close
 * fade, move and scale the panel, push it onto and pop it off GameEngine.loadedObjects, and toggle
 * engine.bDraw. Start must run before StartTutorial or Open, since both read bAnimationTuto.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour 
{
	/// <summary>
	/// Found by name in Start for the play modes and again in Open and Close; HintTutorial and
	/// HintTutoClose use whatever was stored last, so one of those must have run first.
	/// </summary>
	private GameEngine engine = null;
	
	public TweenAlpha Tuto;
	public TweenPosition TutoPos;
	public TweenScale TutoScale;

	public GameObject nextButton_Right;
	public GameObject nextButton_Left;
	
	public UISprite[] TutorialImage;
	public UILabel[] TutorialText;
	
	public UIButton confirm;
	public GameObject HintTuto;
	public GameObject Tuto_Object;

	/// <summary>
	/// Both are 0-based, and totalPage is the index of the last page, not a count: totalPage 3
	/// means pages 0 to 3.
	/// </summary>
	private int totalPage = 0;
	private int currentPage = 0;

	public UIButton[] buttons;

	public GameObject tutoPanel;

	public UIGrid menuButtonsGrid;

	public bool bAnimationTuto;

	/// <summary>
	/// Set by the first Open, so only that call delays the opening sound.
	/// </summary>
	bool bFirstOpen;	// 첫 Open 여부

	/// <summary>
	/// Filled by HintTutorial from the popup it spawns and read by the hint arrow methods, so those
	/// must not run before a popup exists.
	/// </summary>
	private int hintTotalPage;
	private int hintCurrentPage;
	private GameObject hintPage_1;
	private GameObject hintPage_2;
	private UILabel hintText_1;
	private UILabel hintText_2;
	private GameObject hintNext;
	private GameObject hintPrevious;

	void Start () 
	{
		// Play modes: give every label the current language's font (Global.Language is 1-based)
		// and decide the tutorial kind.
		if(Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.Game_Camera)
		{
			engine = GameObject.Find("GameEngine").GetComponent<GameEngine>();

			for(int i=0;i<TutorialText.Length;i++)
			{
				TutorialText[i].bitmapFont = Global.Fonts[Global.Language-1];
			}

			// Chapter and level are 1-based. For level type 0, a bIsTutorial value of 1 marks an
			// animation tutorial, which hides buttons[4], and 2 marks a static panel, which shows
			// it. Any other value leaves bAnimationTuto at its Inspector value.
			if(Global.LevelType == 0)
			{
				if (Global.bIsTutorial[Global.selectedChapter-1][Global.selectedLevel-1] == 1)
				{
					bAnimationTuto = true;
					buttons[4].gameObject.SetActive(false);
					menuButtonsGrid.enabled = true;
				}
				else if (Global.bIsTutorial[Global.selectedChapter-1][Global.selectedLevel-1] == 2)
				{
					bAnimationTuto = false;
					buttons[4].gameObject.SetActive(true);
					menuButtonsGrid.enabled = true;
				}
			}
			// In animation mode every menu button is disabled and drawn at 25% alpha until Restart
			// or SetDefaultColor restores it.
			if (bAnimationTuto)
			{
				for (int i =0; i < buttons.Length; i++)
				{
					buttons[i].enabled = false;
					buttons[i].defaultColor = new Color(1f, 1f, 1f, 0.25f);
				}
			}
		}
		else if(Global.nMode == Global.Mode.MapEditor_New || Global.nMode == Global.Mode.MapEditor_Edit)
		{
			// Map editor: start on page 0 with both arrows hidden, and wire the arrows to the page
			// methods.
			totalPage = 0;
			currentPage = 0;
			
			nextButton_Right.SetActive(false);
			nextButton_Left.SetActive(false);
			
			EventDelegate.Add(nextButton_Right.GetComponent<UIButton>().onClick, delegate(){ NextButton(); });
			EventDelegate.Add(nextButton_Left.GetComponent<UIButton>().onClick, delegate(){ PreviousButton(); });
		}
	}
	
	public void StartTutorial()
	{
		// Runs only in normal mode, for level type 0, with GameEngine.bTutorial set. In static
		// mode the panel is opened first and its content is filled later in this same call.
		if(Global.nMode == Global.Mode.Normal && Global.LevelType == 0 && GameEngine.bTutorial)
		{
			if (!bAnimationTuto)
			{
				tutoPanel.SetActive(true);
				Open();
			}
			if(Global.selectedChapter == 1)
			{
				if(Global.selectedLevel == 1)
				{
					// Prefab levels: the tutorial is a separate object loaded from Resources by
					// the path Tutorial_{chapter}-{level}, parented to UI_Camera and reset to unit
					// scale at the origin.
					Tuto_Object = Instantiate(Resources.Load("Prefabs/Tutorials/Tutorial_1-1")) as GameObject;

					Tuto_Object.transform.SetParent(GameObject.Find("UI_Camera").transform);
					Tuto_Object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					Tuto_Object.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				else if(Global.selectedLevel == 2)
				{
					Tuto_Object = Instantiate(Resources.Load("Prefabs/Tutorials/Tutorial_1-2")) as GameObject;
					
					Tuto_Object.transform.SetParent(GameObject.Find("UI_Camera").transform);
					Tuto_Object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					Tuto_Object.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				else if(Global.selectedLevel == 3)
				{
					Tuto_Object = Instantiate(Resources.Load("Prefabs/Tutorials/Tutorial_1-3")) as GameObject;
					
					Tuto_Object.transform.SetParent(GameObject.Find("UI_Camera").transform);
					Tuto_Object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					Tuto_Object.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				else if(Global.selectedLevel == 4)
				{
					Tuto_Object = Instantiate(Resources.Load("Prefabs/Tutorials/Tutorial_1-4")) as GameObject;
					
					Tuto_Object.transform.SetParent(GameObject.Find("UI_Camera").transform);
					Tuto_Object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					Tuto_Object.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				else if(Global.selectedLevel == 5)
				{
					// Multi-page levels set the last page index and show only the right arrow.
					// Here totalPage 3 gives four pages: TutorialImage[0..3], with entries 1 to 4
					// of string row 5.
					totalPage = 3;
					currentPage = 0;
					
					nextButton_Right.SetActive(true);
					
					EventDelegate.Add(nextButton_Right.GetComponent<UIButton>().onClick, delegate(){ NextButton(); });
					EventDelegate.Add(nextButton_Left.GetComponent<UIButton>().onClick, delegate(){ PreviousButton(); });
					
					TutorialImage[0].spriteName = "Tuto_YellowInk1";
					TutorialImage[1].spriteName = "Tuto_YellowInk2";
					TutorialImage[2].spriteName = "Tuto_YellowInk3";
					TutorialImage[3].spriteName = "Tuto_YellowInk4";
					
					TutorialText[0].text = Global.Strings[5][1];
					TutorialText[1].text = Global.Strings[5][2];
					TutorialText[2].text = Global.Strings[5][3];
					TutorialText[3].text = Global.Strings[5][4];
				}
				else if(Global.selectedLevel == 6)
				{
					totalPage = 1;
					currentPage = 0;
					
					nextButton_Right.SetActive(true);
					
					EventDelegate.Add(nextButton_Right.GetComponent<UIButton>().onClick, delegate(){ NextButton(); });
					EventDelegate.Add(nextButton_Left.GetComponent<UIButton>().onClick, delegate(){ PreviousButton(); });
					
					TutorialImage[0].spriteName = "Tuto_Thorn1";
					TutorialImage[1].spriteName = "Tuto_Thorn2";
					
					TutorialText[0].text = Global.Strings[5][5];
					TutorialText[1].text = Global.Strings[5][6];
				}
				else if(Global.selectedLevel == 7)
				{
					Tuto_Object = Instantiate(Resources.Load("Prefabs/Tutorials/Tutorial_1-7")) as GameObject;
					
					Tuto_Object.transform.SetParent(GameObject.Find("UI_Camera").transform);
					Tuto_Object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					Tuto_Object.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				else if(Global.selectedLevel == 8)
				{
					// Single-page levels fill only slot 0 and leave totalPage unchanged; chapter
					// and level pairs not listed leave the sprites and labels as they were.
					TutorialImage[0].spriteName = "Tuto_StarKey";
					TutorialText[0].text = Global.Strings[5][7];
				}
				else if(Global.selectedLevel == 9)
				{
					Tuto_Object = Instantiate(Resources.Load("Prefabs/Tutorials/Tutorial_1-9")) as GameObject;
					
					Tuto_Object.transform.SetParent(GameObject.Find("UI_Camera").transform);
					Tuto_Object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					Tuto_Object.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				else if (Global.selectedLevel == 10)
				{
					TutorialImage[0].spriteName = "Tuto_BlueInk";
					TutorialText[0].text = Global.Strings[5][8];
				}
				else if (Global.selectedLevel == 13)
				{
					TutorialImage[0].spriteName = "Tuto_Marimo";
					TutorialText[0].text = Global.Strings[5][9];
				}
				else if (Global.selectedLevel == 16)
				{
					TutorialImage[0].spriteName = "Tuto_Wormhole";
					TutorialText[0].text = Global.Strings[5][10];
				}
			}
			else if(Global.selectedChapter == 2)
			{
				if (Global.selectedLevel == 1)
				{
					TutorialImage[0].spriteName = "Tuto_RedInk";
					TutorialText[0].text = Global.Strings[5][11];
				}
				else if (Global.selectedLevel == 5)
				{
					Tuto_Object = Instantiate(Resources.Load("Prefabs/Tutorials/Tutorial_2-5")) as GameObject;
					
					Tuto_Object.transform.SetParent(GameObject.Find("UI_Camera").transform);
					Tuto_Object.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					Tuto_Object.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				else if(Global.selectedLevel == 6)
				{
					TutorialImage[0].spriteName = "Tuto_MagnetItem";
					TutorialText[0].text = Global.Strings[5][12];
				}
				else if (Global.selectedLevel == 9)
				{
					TutorialImage[0].spriteName = "Tuto_MultiWormhole";
					TutorialText[0].text = Global.Strings[5][31];
				}
				else if(Global.selectedLevel == 10)
				{
					TutorialImage[0].spriteName = "Tuto_GreenInk";
					TutorialText[0].text = Global.Strings[5][13];
				}
				else if(Global.selectedLevel == 15)
				{
					TutorialImage[0].spriteName = "Tuto_ShieldItem";
					TutorialText[0].text = Global.Strings[5][14];
				}
			}
			else if(Global.selectedChapter == 3)
			{
				if (Global.selectedLevel == 1)
				{
					TutorialImage[0].spriteName = "Tuto_GravityReverseItem";
					TutorialText[0].text = Global.Strings[5][15];
				}
				else if (Global.selectedLevel == 8)
				{
					TutorialImage[0].spriteName = "Tuto_OrangeInk";
					TutorialText[0].text = Global.Strings[5][16];
				}
				else if (Global.selectedLevel == 13)
				{
					TutorialImage[0].spriteName = "Tuto_Blackhole";
					TutorialText[0].text = Global.Strings[5][17];
				}
			}
			else if(Global.selectedChapter == 4)
			{
				if (Global.selectedLevel == 1)
				{
					totalPage = 1;
					currentPage = 0;
					
					nextButton_Right.SetActive(true);
					
					EventDelegate.Add(nextButton_Right.GetComponent<UIButton>().onClick, delegate(){ NextButton(); });
					EventDelegate.Add(nextButton_Left.GetComponent<UIButton>().onClick, delegate(){ PreviousButton(); });
					
					TutorialImage[0].spriteName = "Tuto_UnderWater1";
					TutorialImage[1].spriteName = "Tuto_UnderWater2";
					
					TutorialText[0].text = Global.Strings[5][18];
					TutorialText[1].text = Global.Strings[5][19];
				}
				else if(Global.selectedLevel == 6)
				{
					TutorialImage[0].spriteName = "Tuto_BlueWaterOrb";
					TutorialText[0].text = Global.Strings[5][20];
				}
				else if(Global.selectedLevel == 11)
				{
					TutorialImage[0].spriteName = "Tuto_GreenWaterOrb";
					TutorialText[0].text = Global.Strings[5][21];
				}
			}
			else if(Global.selectedChapter == 5)
			{
				if (Global.selectedLevel == 1)
				{
					totalPage = 1;
					currentPage = 0;
					
					nextButton_Right.SetActive(true);
					
					EventDelegate.Add(nextButton_Right.GetComponent<UIButton>().onClick, delegate(){ NextButton(); });
					EventDelegate.Add(nextButton_Left.GetComponent<UIButton>().onClick, delegate(){ PreviousButton(); });
					
					TutorialImage[0].spriteName = "Tuto_RedStar1";
					TutorialImage[1].spriteName = "Tuto_RedStar2";
					
					TutorialText[0].text = Global.Strings[5][22];
					TutorialText[1].text = Global.Strings[5][23];
				}
				else if(Global.selectedLevel == 4)
				{
					totalPage = 1;
					currentPage = 0;
					
					nextButton_Right.SetActive(true);
					
					EventDelegate.Add(nextButton_Right.GetComponent<UIButton>().onClick, delegate(){ NextButton(); });
					EventDelegate.Add(nextButton_Left.GetComponent<UIButton>().onClick, delegate(){ PreviousButton(); });
					
					TutorialImage[0].spriteName = "Tuto_BlackStar1";
					TutorialImage[1].spriteName = "Tuto_BlackStar2";
					
					TutorialText[0].text = Global.Strings[5][24];
					TutorialText[1].text = Global.Strings[5][25];
				}
				else if(Global.selectedLevel == 7)
				{
					TutorialImage[0].spriteName = "Tuto_WhiteBar";
					TutorialText[0].text = Global.Strings[5][26];
				}
				else if(Global.selectedLevel == 10)
				{
					TutorialImage[0].spriteName = "Tuto_YellowBar";
					TutorialText[0].text = Global.Strings[5][27];
				}
				else if(Global.selectedLevel == 13)
				{
					TutorialImage[0].spriteName = "Tuto_BarSwitch";
					TutorialText[0].text = Global.Strings[5][28];
				}
			}

			// MakePixelPerfect resizes each sprite to its atlas size after its name changes, so
			// images of different sizes are not stretched; it runs for every level in this branch.
			for(int i=0;i<TutorialImage.Length;i++)
			{
				TutorialImage[i].MakePixelPerfect();
			}
		}
	}
	
	/// <summary>
	/// Steps back one page only while currentPage is in 1..totalPage, then shows just the image and
	/// label at the new index. TutorialText needs at least as many entries as TutorialImage,
	/// because one loop indexes both.
	/// </summary>
	public void PreviousButton()
	{
		if(currentPage > 0 && currentPage <= totalPage)
		{
			currentPage-=1;
			for(int i=0;i<TutorialImage.Length;i++)
			{
				if(i == currentPage)
				{
					TutorialImage[i].gameObject.SetActive(true);
					TutorialText[i].gameObject.SetActive(true);
				}
				else
				{
					TutorialImage[i].gameObject.SetActive(false);
					TutorialText[i].gameObject.SetActive(false);
				}
			}
		}
		
		ArrowIndicate();
	}
	
	/// <summary>
	/// Only the lower bound is checked here; ArrowIndicate hiding the right arrow at totalPage is
	/// what stops currentPage at the last page. Example: with totalPage 3, clicks from page 0 show
	/// slots 1, 2 and then 3.
	/// </summary>
	public void NextButton()
	{
		if(currentPage >= 0)
		{
			currentPage+=1;
			for(int i=0;i<TutorialImage.Length;i++)
			{
				if(i == currentPage)
				{
					TutorialImage[i].gameObject.SetActive(true);
					TutorialText[i].gameObject.SetActive(true);
				}
				else
				{
					TutorialImage[i].gameObject.SetActive(false);
					TutorialText[i].gameObject.SetActive(false);
				}
			}
		}
		
		ArrowIndicate();
	}
	
	/// <summary>
	/// Inside the range both arrows show, at the last page only the left one, and at page 0 only
	/// the right one. The totalPage test comes before the zero test, so with totalPage 0 the right
	/// arrow is hidden and the left one shown.
	/// </summary>
	void ArrowIndicate()
	{
		if(currentPage < totalPage && currentPage > 0)
		{
			nextButton_Right.SetActive(true);
			nextButton_Left.SetActive(true);
		}
		else if (currentPage == totalPage)
		{
			nextButton_Right.SetActive(false);
			nextButton_Left.SetActive(true);
		}
		else if (currentPage == 0)
		{
			nextButton_Right.SetActive(true);
			nextButton_Left.SetActive(false);
		}
	}

	// 첫 Open 시에는 잠시 후 튜토리얼 음원을 재생
	IEnumerator OpenSound() {

		yield return new WaitForSeconds(0.8f);

		// Clip 57 of SoundManager.audioResource plays only when Global.isSFX is set; Open plays
		// the same clip directly on later opens.
		if(Global.isSFX) Global.SFX.PlayOneShot(SoundManager.audioResource[57]);

		yield return null;
	}

	public void Open()
	{
		if(!bFirstOpen)
		{
			// The coroutine is started by its name as a string, so renaming OpenSound breaks this
			// call without a compile-time error.
			StartCoroutine("OpenSound");
			bFirstOpen = true;
		}
		else
		{
			if(Global.isSFX) Global.SFX.PlayOneShot(SoundManager.audioResource[57]);
		}

		// Re-enables the close button that Close disabled, then pushes the panel onto
		// loadedObjects. Close pops the last entry, so anything pushed between Open and Close
		// would be removed in the panel's place.
		tutoPanel.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = true;

		GameEngine.loadedObjects.Add(tutoPanel);

		engine = GameObject.Find("GameEngine").GetComponent<GameEngine>();

		Tuto.gameObject.SetActive(true);

		// Fades from 0 to 1 and flies in from a bottom-right offset while scaling from 0 to 1. The
		// offset is (240,-315) for static tutorials and (315,-315) for animation ones, and Close
		// uses the same offsets in reverse.
		Tuto.from = 0f;
		Tuto.to = 1f;
		Tuto.ResetToBeginning();
		Tuto.enabled = true;

		if (!bAnimationTuto)
		{
			TutoPos.to = new Vector3(0f,0f,0f);
			TutoPos.from = new Vector3(240f, -315f, 0f);
			TutoPos.ResetToBeginning();
			TutoPos.enabled = true;
		}
		else
		{
			TutoPos.to = new Vector3(0f,0f,0f);
			TutoPos.from = new Vector3(315f, -315f, 0f);
			TutoPos.ResetToBeginning();
			TutoPos.enabled = true;
		}
	
		TutoScale.to = new Vector3(1f, 1f, 1f);
		TutoScale.from = new Vector3(0f, 0f, 0f);
		TutoScale.ResetToBeginning();
		TutoScale.enabled = true;
		
		// engine.bDraw stays false until Close sets it back.
		engine.bDraw = false;
	}

	public void Close()
	{

		// Plays the close sound by calling ButtonSFX.OnClick directly, then disables the button so
		// a second click during the fade cannot run Close again and pop another loadedObjects
		// entry.
		tutoPanel.transform.FindChild("btn_Close").GetComponent<ButtonSFX>().OnClick();

		tutoPanel.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = false;

		GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);

		engine = GameObject.Find("GameEngine").GetComponent<GameEngine>();
		
		// The fade-out gets a 0.5 s duration, and the position and scale tweens get no delay; Open
		// does not reset these, so they carry over to later opens.
		Tuto.from = 1f;
		Tuto.to = 0f;
		Tuto.duration = 0.5f;
		Tuto.ResetToBeginning();
		Tuto.enabled = true;

		if (!bAnimationTuto)
		{
			TutoPos.from = new Vector3(0f,0f,0f);
			TutoPos.to = new Vector3(240f, -315f, 0f);
			TutoPos.delay = 0f;
			TutoPos.ResetToBeginning();
			TutoPos.enabled = true;
		}
		else
		{
			TutoPos.from = new Vector3(0f,0f,0f);
			TutoPos.to = new Vector3(315f, -315f, 0f);
			TutoPos.delay = 0f;
			TutoPos.ResetToBeginning();
			TutoPos.enabled = true;
		}

		TutoScale.from = new Vector3(1f, 1f, 1f);
		TutoScale.to = new Vector3(0f, 0f, 0f);
		TutoScale.delay = 0f;
		TutoScale.ResetToBeginning();
		TutoScale.enabled = true;

		engine.bDraw = true;
	}
	
	public void AnimationInactive(GameObject panel)
	{
		panel.SetActive(false);
	}

	public void InActive()
	{
		// Hides the tutorial only once its UIPanel alpha is exactly 0, after a full fade-out;
		// called mid-fade or after the fade-in, it does nothing.
		if(Tuto.GetComponent<UIPanel>().alpha == 0)
		{
			Tuto.gameObject.SetActive(false);
		}
	}
	
	
	public void HintTutorial()
	{
		// Each call spawns a fresh copy of the HintTuto prefab under UI_Camera, at unit scale and
		// the origin, and rebinds the hint fields to it.
		GameObject popup = Instantiate(HintTuto) as GameObject;

		popup.transform.SetParent(GameObject.Find("UI_Camera").transform);
		popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		popup.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		// Two pages, 0 and 1, with hintTotalPage as the last index. Children are found by name
		// (txt_Tuto_1, img_Tuto_1, btn_Right and so on), so renaming them in the prefab breaks
		// these lookups.
		hintTotalPage  = 1;
		hintCurrentPage = 0;

		hintText_1 = popup.transform.FindChild("txt_Tuto_1").GetComponent<UILabel>();
		hintText_2 = popup.transform.FindChild("txt_Tuto_2").GetComponent<UILabel>();

		hintText_1.bitmapFont = Global.Fonts[Global.Language-1];
		hintText_2.bitmapFont = Global.Fonts[Global.Language-1];

		hintText_1.text = Global.Strings[5][29];
		hintText_2.text = Global.Strings[5][30];

		hintText_1.gameObject.SetActive(true);
		hintText_2.gameObject.SetActive(false);

		hintPage_1 = popup.transform.FindChild("TutorialPanel").transform.FindChild("img_Tuto_1").gameObject;
		hintPage_2 = popup.transform.FindChild("TutorialPanel").transform.FindChild("img_Tuto_2").gameObject;
		hintPage_2.SetActive(false);

		hintNext = popup.transform.FindChild("btn_Right").gameObject;
		hintPrevious = popup.transform.FindChild("btn_Left").gameObject;
		hintPrevious.SetActive(false);

		// HintTutoClose pops the last loadedObjects entry to undo this push.
		GameEngine.loadedObjects.Add(popup);

		EventDelegate.Add(hintNext.GetComponent<UIButton>().onClick, () => {HintNextButton();});
		EventDelegate.Add(hintPrevious.GetComponent<UIButton>().onClick, delegate(){ HintPreviousButton(); });

		// The close handler captures this popup, so HintTutoClose fades and destroys this exact
		// instance.
		EventDelegate.Add(popup.transform.FindChild("btn_Close").GetComponent<UIButton>().onClick, delegate(){ HintTutoClose(popup); });

		engine.bDraw = false;

		// Records that the hint has been shown; bool.ToString stores the text "True" under the
		// HintTutorial key.
		Global.bIsFirstHint = true;
		PlayerPrefs.SetString("HintTutorial", Global.bIsFirstHint.ToString());
	}

	public void HintTutoClose(GameObject popup)
	{
		// Pops the entry that HintTutorial pushed, plays the close sound and disables the button,
		// so a repeat click cannot pop another entry.
		GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
		popup.transform.FindChild("btn_Close").GetComponent<ButtonSFX>().OnClick();

		popup.transform.FindChild("btn_Close").GetComponent<UIButton>().enabled = false;

		// Fades the popup from 1 to 0; both branches below destroy it after 0.5 s.
		popup.GetComponent<TweenAlpha>().from = 1f;
		popup.GetComponent<TweenAlpha>().to = 0f;
		popup.GetComponent<TweenAlpha>().ResetToBeginning();
		popup.GetComponent<TweenAlpha>().enabled = true;

		// If engine.bHintRetry is set, it is only cleared; otherwise engine.HintPopup is called
		// before the popup goes away.
		if (engine.bHintRetry)
		{
			Destroy(popup, 0.5f);
			engine.bHintRetry = false;
		}
		else
		{
			engine.HintPopup();
			Destroy(popup, 0.5f);
		}
	}

	public void HintPreviousButton()
	{
		// Same pattern as PreviousButton but with two fixed pages: going back lands on page 0 and
		// shows img_Tuto_1 and txt_Tuto_1.
		if(hintCurrentPage > 0 && hintCurrentPage <= hintTotalPage)
		{
			hintCurrentPage-=1;
	
			if(hintCurrentPage == 0)
			{
				hintPage_1.gameObject.SetActive(true);
				hintPage_2.gameObject.SetActive(false);
				hintText_1.gameObject.SetActive(true);
				hintText_2.gameObject.SetActive(false);
			}
			else if (hintCurrentPage == 1)
			{
				hintPage_1.gameObject.SetActive(false);
				hintPage_2.gameObject.SetActive(true);
				hintText_1.gameObject.SetActive(false);
				hintText_2.gameObject.SetActive(true);
			}
		}

		HintArrowIndicate();
	}

	public void HintNextButton()
	{
		// Page 1 shows the second image and label. HintArrowIndicate hides the next arrow at page
		// 1, which keeps a click from taking the index to 2.
		if(hintCurrentPage >= 0)
		{
			hintCurrentPage+=1;

			if(hintCurrentPage == 1)
			{
				hintPage_1.gameObject.SetActive(false);
				hintPage_2.gameObject.SetActive(true);
				hintText_1.gameObject.SetActive(false);
				hintText_2.gameObject.SetActive(true);
			}
			else if (hintCurrentPage == 2)
			{
				hintPage_1.gameObject.SetActive(false);
				hintPage_2.gameObject.SetActive(false);
				hintText_1.gameObject.SetActive(false);
				hintText_2.gameObject.SetActive(false);
			}
		}

		HintArrowIndicate();
	}

	void HintArrowIndicate()
	{
		// At page 0 only the next arrow shows, and at page 1, the last, only the previous arrow.
		if(hintCurrentPage < hintTotalPage && hintCurrentPage > 0)
		{
			hintNext.SetActive(true);
			hintPrevious.SetActive(true);
		}
		else if (hintCurrentPage == hintTotalPage)
		{
			hintNext.SetActive(false);
			hintPrevious.SetActive(true);
		}
		else if (hintCurrentPage == 0)
		{
			hintNext.SetActive(true);
			hintPrevious.SetActive(false);
		}
	}

	public void TutorialPlay()
	{
		// Hides tutoPanel at once with no tween, unlike Close, and leaves loadedObjects and bDraw
		// unchanged.
		tutoPanel.SetActive(false);
	}

	public void Restart ()
	{
		// Undoes the animation-mode dimming from Start: every button is enabled again and back to
		// full alpha.
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].enabled = true;
			buttons[i].defaultColor = new Color(1f, 1f, 1f, 1f);
		}

	}

	public void SetDefaultColor(GameObject obj)
	{
		// Restores full alpha to one button, picked by the toggle's object name, without enabling
		// it. buttons must hold at least 12 entries for index 11, and any other name changes
		// nothing.
		if(obj.gameObject.name == "ToggleWhite")
		{
			buttons[5].defaultColor = new Color(1f, 1f, 1f, 1f);
		}
		else if (obj.gameObject.name == "TogglePlay")
		{
			buttons[0].defaultColor = new Color(1f, 1f, 1f, 1f);
		}
		else if (obj.gameObject.name == "ToggleGameEraser")
		{
			buttons[11].defaultColor = new Color(1f, 1f, 1f, 1f);
		}
	}
}

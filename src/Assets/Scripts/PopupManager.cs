/*
 * Holds PopupManager's shared state and core popup routines: setup in Awake, the close paths every
 * popup uses, the quit and back-button flow, and the simpler notice, stamina and reward popups.
 * Awake publishes the instance in the static popupManager and caches UI_Camera, the FadeBlack
 * sprite and the RequestNetwork component for the builders and ShareCustomMap. Every builder
 * parents a Resources prefab under UI_Camera and pushes it onto GameEngine.loadedObjects in
 * GameScene or Global.loadedObjects elsewhere. ExitButton and ClosePopup pop the last entry of
 * that list, so popups must close in the reverse order they opened.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using System;

public partial class PopupManager : MonoBehaviour {

    /// <summary>
    /// Static handle to the most recently awakened PopupManager. Each Awake overwrites it.
    /// </summary>
    public static PopupManager popupManager;
    /// <summary>
    /// RequestNetwork component found on the object named "GameObject". ShareCustomMap calls
    /// CheckNetwork on it before reading Global.bConnectNetwork.
    /// </summary>
    RequestNetwork checkNetwork;

    public GameObject PreventTouch;
    UISprite fade;

    /// <summary>
    /// Parent transform for every popup this class builds, cached in Awake.
    /// </summary>
    Transform UI_Camera;

    GameObject LoadingPanel;

    /// <summary>
    /// Reset to false in every Awake, so its value does not carry over a scene load even though it
    /// is static.
    /// </summary>
    public static bool bViewStaminaAD;

    bool bBanner;
    /// <summary>
    /// Static, so it survives scene loads and LoadPopups runs only in the first Awake of the
    /// process.
    /// </summary>
    static bool bLoaded;

    public static bool bRestartPopup;

    public static bool bLoginChange;
    public static bool bLoggedIn;
    public static bool bFailed;

    bool bGemBest;
    bool bSolutionBest;
    bool bStaminaBest;
    bool bSpecialBest;

    public bool bGem;
    public bool bSolution;
    public bool bStamina;
    public bool bAd;

    public bool bInfinity_One;
    public bool bInfinity_Perm;
    public bool bInfinity_Package;
    int nRemoveAD;
    public bool bOpenStaminaPopup;

    int chapter_unlock_price;


    /// <summary>
    /// Label whose text CopyURL copies and ShareCustomMap appends to the share message.
    /// </summary>
    public UILabel ShareURL;


    /// <summary>
    /// Awake needs objects named UI_Camera, FadeBlack and GameObject (the last with RequestNetwork)
    /// in the scene. If one is missing, Find returns null and the chained call throws.
    /// </summary>
    private void Awake()
    {
        popupManager = this;

        if (!bLoaded)
        {
           
            LoadPopups();

            bLoaded = true;
        }

        UI_Camera = GameObject.Find("UI_Camera").transform;
        fade = GameObject.Find("FadeBlack").GetComponent<UISprite>();
        checkNetwork = GameObject.Find("GameObject").GetComponent<RequestNetwork>();

        bViewStaminaAD = false;
    }

    /// <summary>
    /// Start runs after every object's Awake, so RestartSettingPopup can rely on the cached
    /// references.
    /// </summary>
    void Start()
    {
        RestartSettingPopup();

    }

    void LoadPopups()
    {
       
    }

    

    /// <summary>
    /// Destroys the first entry of Global.loadedObjects, then quits. An empty list throws before
    /// Application.Quit is reached, and Destroy itself is deferred to the end of the frame.
    /// </summary>
    public void QuitGame()
    {
        Destroy(Global.loadedObjects[0]);
        Application.Quit();
    }

    /// <summary>
    /// Closes the popup that owns the pressed button. It plays the button's click sound and
    /// disables the button, so a second tap cannot pop the stack twice. It then pops the scene's
    /// stack, fades the button's parent from 1 to 0 over 0.2 s, clears Global.bQuestion and
    /// destroys the parent after 0.2 s. The button must be a direct child of a popup root that
    /// carries TweenAlpha, and that popup must be the stack top.
    /// </summary>
    public void ExitButton(Transform pressed)
    {
        pressed.GetComponent<ButtonSFX>().OnClick();

        pressed.GetComponent<UIButton>().enabled = false;

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
        else
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);

        pressed.parent.GetComponent<TweenAlpha>().from = 1;
        pressed.parent.GetComponent<TweenAlpha>().to = 0;
        pressed.parent.GetComponent<TweenAlpha>().duration = 0.2f;
        // ResetToBeginning before enabling restarts the fade from full opacity even if the tween
        // has already played once.
        pressed.parent.GetComponent<TweenAlpha>().ResetToBeginning();
        pressed.parent.GetComponent<TweenAlpha>().enabled = true;

        Global.bQuestion = false;

        // The delay matches the tween duration so the fade is visible. Destroy's delay counts
        // scaled time, so it would not fire while Time.timeScale is 0.
        Destroy(pressed.parent.gameObject, 0.2f);

    }

    /// <summary>
    /// Hides and pops the stack top without a fade or destroy, so the object stays in the scene,
    /// inactive. An empty stack throws.
    /// </summary>
    public void ClosePopup()
    {
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1].SetActive(false);
            GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);

        }
        else
        {
            Global.loadedObjects[Global.loadedObjects.Count - 1].SetActive(false);
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        }

    }

    /// <summary>
    /// Restores Time.timeScale to 1 first, because ExitButton's delayed Destroy runs on scaled time
    /// and would never fire while time is stopped.
    /// </summary>
    public void ExitVersionCheck(Transform pressed)
    {
        Time.timeScale = 1.0f;
        ExitButton(pressed);
    }



    public void ExitPopup()
    {
        // When the PlayerPrefs key exit is above 0 (it reads 0 when unset), an in-game quit dialog
        // is shown. Otherwise the back press goes to the Java static method onReturnButtonClicked
        // on UnityPlayer.
        if (PlayerPrefs.GetInt("exit", 0) > 0)
        {
            GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/ExitPopup"));
            PopupInformation Info = pop.GetComponent<PopupInformation>();
            pop.transform.SetParent(UI_Camera);
            pop.transform.localPosition = new Vector3(0, 0, 0);
            pop.transform.localScale = new Vector3(1, 1, 1);

            Global.loadedObjects.Add(pop);

            // The ad area is hidden and the description raised to y 65 to take its place.
            Info.Exit_Ads.SetActive(false);
            pop.transform.FindChild("txt_Description").transform.localPosition = new Vector3(0, 65, 0);

            pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
            pop.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
            pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][8];
            pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][9];

            Info.btn_Yes.gameObject.SetActive(true);
            EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
            {
                QuitGame();
            });
            EventDelegate.Add(Info.btn_No.onClick, delegate ()
            {
                ExitButton(Info.btn_No.transform);
            });
        }
        else
        {
            Debug.Log("####################OnReturnButtonClicked");

            // The using block disposes the AndroidJavaClass and its Java reference right after the
            // static call.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                jc.CallStatic("onReturnButtonClicked");
            }
        }
    }

    /// <summary>
    /// Logs a Firebase event and opens a store page chosen by the button's name. Any other name
    /// does nothing.
    /// </summary>
    public void PromotionLink(GameObject pressed)
    {
        if (pressed.name == "btn_Promotion_1")
        {
            Global.FirebaseLog("Promotion_1", "", "");
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.promoone");
        }
        else if (pressed.name == "btn_Promotion_2")
        {
            Global.FirebaseLog("Promotion_2", "", "");
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.promotwo");
        }
    }

	/// <summary>
	/// Shows the permission notice on the current scene's stack and hides the ad banner while it is
	/// open.
	/// </summary>
	public void CheckPermission()
	{
		GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/PermissionNotice"));
		PopupInformation Info = pop.GetComponent<PopupInformation>();
		pop.transform.SetParent(UI_Camera);
		pop.transform.localPosition = new Vector3(0, 0, 0);
		pop.transform.localScale = new Vector3(1, 1, 1);
		if (SceneManager.GetActiveScene().name == "GameScene")
			GameEngine.loadedObjects.Add(pop);
		else
			Global.loadedObjects.Add(pop);
		
		pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
		pop.transform.FindChild("txt_Description_1").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
		pop.transform.FindChild("txt_Description_2").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
		pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][54];
		pop.transform.FindChild("txt_Description_1").GetComponent<UILabel>().text = Global.Strings[0][55];
		pop.transform.FindChild("txt_Description_2").GetComponent<UILabel>().text = Global.Strings[0][56];

		Info.btn_Yes.gameObject.SetActive(true);
		EventDelegate.Add(Info.btn_Yes.onClick, delegate()
		{
            // Outside a scene that holds an active object named PreLoad with StartPreLoad, Find
            // returns null and this handler throws.
            GameObject.Find("PreLoad").GetComponent<StartPreLoad>().CheckAndroidPermissions();
		});
		// EventDelegate.Add appends, so one tap of btn_Yes runs both handlers in order: first the
		// permission check, then ExitButton.
		EventDelegate.Add(Info.btn_Yes.onClick, delegate()
		{
			ExitButton(Info.btn_No.transform);
		});

		Global.pTP_ADMOB.HideBanner();
	}

    /// <summary>
    /// Plays a sound when SFX is on, then shows a thanks notice whose yes button only closes it.
    /// </summary>
    public void ThanksToDonation()
    {
        if(Global.isSFX)
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        
        GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = pop.GetComponent<PopupInformation>();
        pop.transform.SetParent(UI_Camera);
        pop.transform.localPosition = new Vector3(0, 0, 0);
        pop.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(pop);
        else
            Global.loadedObjects.Add(pop);

        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[19][108];
        
        Info.btn_Yes.gameObject.SetActive(true);
        EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
        {
            ExitButton(Info.btn_Yes.transform);
        });

    }

    


    /// <summary>
    /// The description, and for btn_Help also the title, is picked from the pressed button's name.
    /// An unmatched name keeps the prefab's own texts with only the localized fonts applied.
    /// </summary>
    public void NoticePopup(GameObject pressed)
    {
        GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = pop.GetComponent<PopupInformation>();
        pop.transform.SetParent(UI_Camera);
        pop.transform.localPosition = new Vector3(0, 0, 0);
        pop.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(pop);
        else
            Global.loadedObjects.Add(pop);

        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        if (pressed.gameObject.name == "btn_MapEditor")
        {
            pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][10];
        }
        else if (pressed.gameObject.name == "btn_WatchAD")
        {
            pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][24];
        }else if(pressed.gameObject.name == "btn_Languae")
        {
            pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][26];
        }else if(pressed.gameObject.name == "btn_NextStage")
        {
            pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][39];
        }else if(pressed.gameObject.name == "btn_Challenge")
        {
            pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
            pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][58];
        }else if(pressed.gameObject.name == "btn_Help")
        {
            pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][81];
            pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][82];

        }

        Info.btn_Yes.gameObject.SetActive(true);
        EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Shows the same description string as the btn_NextStage case of NoticePopup, and yes only
    /// closes the popup.
    /// </summary>
    public void UpdateSoonPopup()
    {
        GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = pop.GetComponent<PopupInformation>();
        pop.transform.SetParent(UI_Camera);
        pop.transform.localPosition = new Vector3(0, 0, 0);
        pop.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(pop);
        else
            Global.loadedObjects.Add(pop);


        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][39];

        Info.btn_Yes.gameObject.SetActive(true);
        EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }



    /// <summary>
    /// Reuses the notice prefab for a chapter update. The description label is moved to y 180 and
    /// then hidden, and the Story group is shown with its own texts. The story button calls
    /// ViewStory(5) without closing the popup.
    /// </summary>
    public void UpdateChapter()
    {
        GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = pop.GetComponent<PopupInformation>();
        pop.transform.SetParent(UI_Camera);
        pop.transform.localPosition = new Vector3(0, 0, 0);
        pop.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(pop);
        else
            Global.loadedObjects.Add(pop);

        pop.transform.FindChild("txt_Description").transform.localPosition = new Vector3(0, 180, 0);
        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_ViewStory.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.txt_StoryDescription.bitmapFont = Global.Fonts[Global.Language - 1];

        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        pop.transform.FindChild("txt_Description").gameObject.SetActive(false);

        Info.txt_StoryDescription.text = Global.Strings[19][68];
        Info.txt_ViewStory.text = Global.Strings[19][69];
        Info.Story.SetActive(true);
        Info.btn_Yes.gameObject.SetActive(true);
        EventDelegate.Add(Info.btn_ViewStory.onClick, delegate ()
        {
            ViewStory(5);

        });
        EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }





    


    /// <summary>
    /// Offers ways to get stamina: share, like, two shop entries and a stamina ad. Opening the
    /// popup and each choice are logged through Global.FirebaseLog.
    /// </summary>
    public void LackStaminaPopup()
    {

        GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/LackStamina"));
        PopupInformation Info = pop.GetComponent<PopupInformation>();
        pop.transform.SetParent(UI_Camera);
        pop.transform.localPosition = new Vector3(0, 0, 0);
        pop.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(pop);
        else
            Global.loadedObjects.Add(pop);

        
        Info.LackStamina_Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Description_1.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Description_2.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Timer.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Text_Share.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Text_Like.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Text_Shop.bitmapFont = Global.Fonts[Global.Language - 1];
        Info.LackStamina_Text_AD.bitmapFont = Global.Fonts[Global.Language - 1];
        
        Info.LackStamina_btn_ShopInfinity.transform.FindChild("txt_GoShop").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        Info.LackStamina_Title.text = Global.Strings[0][62];
        Info.LackStamina_Description_1.text = Global.Strings[0][63];
        Info.LackStamina_Description_2.text = Global.Strings[0][64];
        Info.LackStamina_Text_Share.text = Global.Strings[0][65];
        Info.LackStamina_Text_Like.text = Global.Strings[0][66];
        Info.LackStamina_Text_Shop.text = Global.Strings[0][32];
        Info.LackStamina_Text_AD.text = Global.Strings[19][16];
        Info.LackStamina_btn_ShopInfinity.transform.FindChild("txt_GoShop").GetComponent<UILabel>().text = Global.Strings[0][68];

        // Share and like are one-time actions. A button already used is hidden, and enabling
        // Lackstamina_Grid lets it lay out the buttons that remain.
        if (Data.pData.CheckShared())
        {
            Info.LackStamina_btn_Share.gameObject.SetActive(false);
            Info.Lackstamina_Grid.enabled = true;
        }
        if (Data.pData.CheckLiked())
        {
            Info.LackStamina_btn_Like.gameObject.SetActive(false);
            Info.Lackstamina_Grid.enabled = true;
        }

        Global.FirebaseLog("NoStamina", "Popup_Enter", "");
        EventDelegate.Add(Info.LackStamina_btn_Share.onClick, delegate ()
        {
            // The share text is Global.Strings[8][Global.Language], indexed by the language itself
            // rather than by Language - 1 as the fonts are.
            SPShareUtility.ShareMedia("Share Stellar Fox!", Global.Strings[8][Global.Language]);

            // The reward coroutine starts only when CheckShared reports no earlier share, and the
            // button is hidden either way.
            if (!Data.pData.CheckShared())
                StartCoroutine(ShareReward());

            Info.LackStamina_btn_Share.gameObject.SetActive(false);
            Info.Lackstamina_Grid.enabled = true;

            Global.FirebaseLog("NoStamina", "Share", "");
        });
        EventDelegate.Add(Info.LackStamina_btn_Like.onClick, delegate ()
        {
            Facebook(Info);
            Info.LackStamina_btn_Like.gameObject.SetActive(false);
            Info.Lackstamina_Grid.enabled = true;

            Global.FirebaseLog("NoStamina", "Like_Facebook", "");

        });
        // The two shop buttons call Shop with 0 and 2 and log separate events, so the two entry
        // points can be told apart.
        EventDelegate.Add(Info.LackStamina_btn_ShopInfinity.onClick, delegate ()
        {
            Shop(0);
            Global.FirebaseLog("NoStamina", "EnterShop_Event", "");

        });
        EventDelegate.Add(Info.LackStamina_btn_Shop.onClick, delegate ()
        {
            Shop(2);
            Global.FirebaseLog("NoStamina", "EnterShop_Common", "");
        });
        EventDelegate.Add(Info.LackStamina_btn_AD.onClick, delegate ()
        {
            WatchAdtoStamina(Info.LackStamina_btn_AD.gameObject);
            Global.FirebaseLog("NoStamina", "ViewStaminaAD", "");
        });
        // The popup stays on the stack until btn_No closes it through ExitButton.
        EventDelegate.Add(Info.btn_No.onClick, delegate ()
        {
            ExitButton(Info.btn_No.transform);
        });
    }

    public void NewVersionNoticePopup()
    {
    }

   
    /// <summary>
    /// One-button notice; yes closes it through ExitButton.
    /// </summary>
    public void NotLoadedShop()
    {
        GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = pop.GetComponent<PopupInformation>();
        pop.transform.SetParent(UI_Camera);
        pop.transform.localPosition = new Vector3(0, 0, 0);
        pop.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(pop);
        else
            Global.loadedObjects.Add(pop);

        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][78];

        Info.btn_Yes.gameObject.SetActive(true);
        EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

	/// <summary>
	/// Plays a sound when SFX is on, then passes type to the ChapterRewardPopup component of the
	/// ChapterReward prefab before pushing it. No handlers are wired here.
	/// </summary>
	public void ChapterRewardPopup(int type)
	{
        if(Global.isSFX)
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        
		GameObject go =Instantiate(Resources.Load<GameObject>("Prefabs/Popups/ChapterReward"));
		ChapterRewardPopup popup = go.GetComponent<ChapterRewardPopup>();
		go.transform.SetParent (UI_Camera);
		go.transform.localPosition = new Vector3 (0, 0, 0);
		go.transform.localScale = new Vector3 (1, 1, 1);
        popup.Type = type;
		if (SceneManager.GetActiveScene ().name == "GameScene")
			GameEngine.loadedObjects.Add (go);
		else
			Global.loadedObjects.Add (go);

	}
    /// <summary>
    /// Same as ChapterRewardPopup but with the DailyChallengeReward prefab, which also carries a
    /// ChapterRewardPopup component.
    /// </summary>
    public void DailyChapterRewardPopup(int type)
    {
        if (Global.isSFX)
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);

        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/DailyChallengeReward"));
        ChapterRewardPopup popup = go.GetComponent<ChapterRewardPopup>();
        go.transform.SetParent(UI_Camera);
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = new Vector3(1, 1, 1);
        popup.Type = type;
        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(go);
        else
            Global.loadedObjects.Add(go);

    }
    /// <summary>
    /// Shown by ShareCustomMap when Global.bConnectNetwork is false. Yes closes it.
    /// </summary>
    public void DisconnectNetwork()
    {
        GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = pop.GetComponent<PopupInformation>();
        pop.transform.SetParent(UI_Camera);
        pop.transform.localPosition = new Vector3(0, 0, 0);
        pop.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(pop);
        else
            Global.loadedObjects.Add(pop);

        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[0][25];

        Info.btn_Yes.gameObject.SetActive(true);
        EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
        {
            ExitButton(Info.btn_Yes.transform);
        });
    }

    /// <summary>
    /// Notice using Global.Strings[7][11]. btn_Yes keeps the active state it has in the prefab, and
    /// tapping it closes the popup through ExitButton.
    /// </summary>
    public void ADNotLoaded()
    {
        GameObject pop = Instantiate(Resources.Load<GameObject>("Prefabs/Popups/NoticePopup"));
        PopupInformation Info = pop.GetComponent<PopupInformation>();
        pop.transform.SetParent(UI_Camera);
        pop.transform.localPosition = new Vector3(0, 0, 0);
        pop.transform.localScale = new Vector3(1, 1, 1);

        if (SceneManager.GetActiveScene().name == "GameScene")
            GameEngine.loadedObjects.Add(pop);
        else
            Global.loadedObjects.Add(pop);

        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        pop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][7];
        pop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[7][11];

        EventDelegate.Add(Info.btn_Yes.onClick, delegate ()
        {
            ExitButton(Info.btn_Yes.transform);
        });

    }
        

}

/*
 * Builds each scene's objects by name when the game opens it. Load picks a builder that fetches
 * named objects through Engine.SceneObject, attaches the game's scripts with Part and Parts, fills
 * the arrays and references those scripts read, and deactivates what starts hidden. PreLoad also
 * runs Prefabs, which sets up the loaded prefabs (popups, tutorials, level objects, the fox skins,
 * backgrounds) and is guarded by prefabsDone. Menu is shared by the menu-like scenes and returns
 * their PopupManager, so builders can wire click delegates to it. Inside a builder, a component is
 * added before any of its fields are read or filled.
 */
using System.Linq;
using UnityEngine;

// Unity's part for each scene: what the scene file (and each prefab whose scripts the code uses) holds that the code
// needs, put in as Unity loads the scene: the named objects with their entry scripts, the arrays and references the
// scripts read, and what starts hidden. What a scene leaves unset is a blank placeholder of the engine stand-in.
public static class Scenes
{
    /// <summary>
    /// Six ink prefab names. Index i here matches engine.ink[i], engine.buttons[i] and
    /// (Global.Ink)i in GameScene, and Prefabs gives each one its erase effect.
    /// </summary>
    static readonly string[] inks = { "BlackInk", "BlueInk", "RedInk", "YellowInk", "GreenInk", "OrangeInk" };
    /// <summary>The main menu's trigger at its lists' centre, where the centred card meets it.</summary>
    public const string CentreTrigger = "CenterTrigger";

    /// <summary>Engine.SceneLoaded: the objects of the scene that the game opened.</summary>
    public static void Load(string scene)
    {
        // An unknown scene name matches no case, so nothing is built. MapEditorLevel and ADScene
        // combine Menu with other parts.
        switch (scene)
        {
            case "PreLoad": PreLoad(); break;
            case "Prologue": Prologue(); break;
            case "Main": MainMenu(); break;
            case "LevelSelect": LevelSelect(); break;
            case "MapEditorLevel": Menu(); Levels(); break;
            case "Loading": Loading(); break;
            case "GameScene": GameScene(); break;
            case "MapEditor": MapEditor(); break;
            case "StoryScene": StoryScene(); break;
            case "FoxRoom": FoxRoom(); break;
            case "Credit": Credit(); break;
            case "ADScene": Menu(); Part<AD_Popup>("AD_BuyPopup"); break;
            case "ShopUI": ShopUI(); break;
        }
    }

    /// <summary>
    /// Gets the named object, optionally moves it under parent with worldPositionStays false so its
    /// local position is kept relative to the new parent, then adds a new T and returns it.
    /// </summary>
    static T Part<T>(string name, Transform parent = null) where T : Component
    {
        var go = Engine.SceneObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Objects are named name_i for i from first to first + count - 1. For example, ("Story", 6,
    /// parent, 1) yields Story_1 to Story_6, in index order.
    /// </summary>
    static T[] Parts<T>(string name, int count, Transform parent = null, int first = 0) where T : Component =>
        Enumerable.Range(first, count).Select(i => Part<T>(name + "_" + i, parent)).ToArray();

    /// <summary>
    /// Returns the object it deactivated, so it can sit inside a Select chain.
    /// </summary>
    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

    /// <summary>An effect: a prefab of its own (not a child of the one that spawns it) with the script that removes it.</summary>
    static GameObject Effect<T>(string name) where T : Component
    {
        // Returns the prefab asset from Resources/Prefabs/Effects itself. Spawners therefore
        // instantiate a separate object rather than a child of their own.
        var effect = Resources.Load<GameObject>("Prefabs/Effects/" + name);
        effect.GetComponent<T>();
        return effect;
    }

    /// <summary>The UI root of a menu scene, its fade and its popup manager.</summary>
    static PopupManager Menu()
    {
        // The three objects every menu-like scene needs. The returned PopupManager lets MainMenu,
        // GameScene and ShopUI point click delegates at it.
        Engine.SceneObject("UI_Camera");
        Engine.SceneObject("FadeBlack");
        return Part<PopupManager>("PopupManager");
    }

    public static void PreLoad()
    {
        // One object carries the sound source, the network requests, the ads script and Global
        // together.
        var global = Engine.SceneObject("GameObject");
        global.AddComponent<AudioSource>();
        global.AddComponent<RequestNetwork>();
        global.AddComponent<ThirdParty_ADMob>();
        global.AddComponent<Global>();
        Engine.SceneObject("UI_Camera");
        Engine.SceneObject("FadeBlack");
        // The fox's Rolling animation is defined on the skeleton data before the Fox object gets
        // its SkeletonAnimation on the next line.
        Spine.Unity.SkeletonDataAsset.DefineAnimation("Rolling", 2f, ("TransformSkin", 1f));   // the fox's skeleton data
        Part<Spine.Unity.SkeletonAnimation>("Fox");
        var prologueSound = Engine.SceneObject("PrologueSound");     // the persistent music holders (made in PreLoad:
        prologueSound.AddComponent<AudioSource>();                    // the account relink destroys them and reloads it)
        prologueSound.AddComponent<PrologueSound>();
        var mainSound = Engine.SceneObject("MainSound");
        mainSound.AddComponent<AudioSource>();
        mainSound.AddComponent<MainSound>();
        Part<PopupManager>("PopupManager");
        // The prefabs are set up before the PreLoad object receives StartPreLoad, which is added
        // last.
        Prefabs();
        Part<StartPreLoad>("PreLoad");
    }

    /// <summary>
    /// Remembers the StaminaPopup timer from the last setup. If Resources hands back the same
    /// object, Prefabs returns at once, so components are not added to the same prefabs twice. A
    /// different instance runs the whole setup again.
    /// </summary>
    static Object prefabsDone;

    /// <summary>
    /// Resources.Load returns null for a missing path, so a wrong path here throws on GetComponent.
    /// </summary>
    static T Prefab<T>(string path) where T : Component => Resources.Load<GameObject>(path).GetComponent<T>();

    /// <summary>The prefabs as their files hold them (once a start: the loaded prefabs are kept).</summary>
    static void Prefabs()
    {
        var timer = Prefab<StaminaTimer>("Prefabs/Popups/StaminaPopup");
        if (prefabsDone == timer) return;
        prefabsDone = timer;
        // Stamina_0 to Stamina_4, under the popup's own transform.
        timer.Stamina = Parts<UISprite>("Stamina", 5, timer.transform);
        Prefab<LackStaminaTimer>("Prefabs/Popups/LackStamina");
        var shop = Prefab<PopupInformation>("Prefabs/Popups/ShopPopup");
        // ShopMenu must hold at least five entries. Index 3 gets SpecialItems and index 4 gets
        // Donation.
        shop.ShopMenu[3].AddComponent<SpecialItems>();
        shop.ShopMenu[4].AddComponent<Donation>();
        shop.gameObject.AddComponent<CheckNetwork>();                   // the shop needs the network: closed when it is lost
        var setting = Prefab<PopupInformation>("Prefabs/Popups/SettingPopup");
        string[] languages = { "한국어", "English", "日本語" };
        // The language buttons' tags get the names in this order, index 0 to 2. The same order is
        // used for the country codes KR, US, JP below.
        for (int i = 0; i < 3; i++) setting.Setting_btn_Languages[i].tag = languages[i];
        setting.SettingMenu[3].name = "StoryChapters";                  // the story list: the prologue and the chapters' stories
        // Worked example: Parts names the objects Story_1 to Story_6, and Substring(6) drops the
        // six characters of "Story_". So "Story_3" gives num 3.
        foreach (var story in Parts<StoryChapter>("Story", 6, setting.SettingMenu[3].transform, 1)) story.num = int.Parse(story.name.Substring(6));
        // Country flags in the settings menu. GameScene builds the same three under its flag
        // popup.
        foreach (var country in new[] { "KR", "US", "JP" }) Part<SelectCountry>(country, setting.SettingMenu[5].transform);
        Prefab<DailyReward>("Prefabs/Popups/DailyRewardPopup");
        var card = Prefab<DailyRewardCheck>("Prefabs/Popups/DailyEventCheckPopup");
        // Five stamps and five day panels, Stamp_0 to 4 and Day_0 to 4, with matching indices. The
        // shine starts off.
        card.Checker = Parts<UISprite>("Stamp", 5, card.transform);
        card.CheckPanel = Parts<UISprite>("Day", 5, card.transform);
        card.Shine.SetActive(false);
        Prefab<ChapterRewardPopup>("Prefabs/Popups/ChapterReward");
        Prefab<ChapterRewardPopup>("Prefabs/Popups/DailyChallengeReward");
        var skin = Prefab<GetSkinPopup>("Prefabs/Popups/GetSkin");
        // Fox_0 to Fox_2 are turned into hidden GameObjects, one per skin.
        skin.Fox = Parts<Transform>("Fox", 3, skin.transform).Select(t => Hidden(t.gameObject)).ToArray();
        Prefab<ChallengeTutorial>("Prefabs/Popups/ChallengeTutorial");
        Prefab<UpdateNoticePopup>("Prefabs/Popups/UpdateNoticePopup");
        // Each pair is a tutorial stage and its number of phases. For example, ("1-1", 7) reads
        // Phase_0 to Phase_6. Every Phase_i needs a txt child with a UILabel, or Find returns null
        // and GetComponent throws.
        foreach (var (stage, phases) in new[] { ("1-1", 7), ("1-2", 5), ("1-3", 3), ("1-4", 3), ("1-7", 2), ("1-9", 2), ("2-5", 2) })
        {
            var tutorial = Resources.Load<GameObject>("Prefabs/Tutorials/Tutorial_" + stage);   // its phase panels, each
            var panel = tutorial.GetComponent<TutorialPanel>();                                   // hidden until its turn
            // The text array and the panel array share length and index, so phase i's label
            // belongs to phase i's panel.
            panel.Tutorial_text = Enumerable.Range(0, phases).Select(i => tutorial.transform.Find("Phase_" + i + "/txt").GetComponent<UILabel>()).ToArray();
            panel.Tutorials = Enumerable.Range(0, phases).Select(i => Hidden(tutorial.transform.Find("Phase_" + i).gameObject)).ToArray();
        }

        // LevelManager.customLevelbutton later loads this same prefab in Levels.
        var row = Resources.Load<GameObject>("Prefabs/CustomLevelButton");   // a custom map's row: 3 daily stars, 4 ranking badges
        var button = row.GetComponent<CustomLevelButton>();
        button.Stars = Enumerable.Range(0, 3).Select(i => row.transform.Find("Star_" + i).GetComponent<UISprite>()).ToArray();
        button.Ranking = Enumerable.Range(0, 4).Select(i => row.transform.Find("Ranking_" + i).gameObject).ToArray();
        row.GetComponent<UIButton>();
        // Loaded from the Resources root. LevelSelect assigns this same asset to its list.
        var levelButton = Resources.Load<GameObject>("LevelButton");     // the uGUI list's button: a Button with its Text
        levelButton.AddComponent<UnityEngine.UI.Button>();
        levelButton.transform.Find("Text").gameObject.AddComponent<UnityEngine.UI.Text>();

        // the level objects: each has its Destroy script (erase, select, link) and a collider; the things the fox
        // passes through are triggers
        foreach (var f in typeof(Global).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
        {
            // Reflection visits every public static field of Global. It skips any field that is
            // not a Transform, that is null, or that is named Player.
            if (f.FieldType != typeof(Transform) || !(f.GetValue(null) is Transform prefab) || f.Name == "Player") continue;
            prefab.GetComponent<Destroy>();
            // The trigger test is by field name. A Global prefab without a Collider2D makes
            // GetComponent return null and this line throw.
            prefab.GetComponent<Collider2D>().isTrigger = new[] { "Star", "BlueStar", "Goal", "ReviveStar", "Magnet", "Shield",
                "RestoreGravity", "GravityBall", "Warp_In", "Warp_Out", "Birds1", "Birds2" }.Contains(f.Name);
        }
        for (int i = 0; i < 3; i++)                                     // the fox of each skin: layer "Player", its magnet
        {                                                               // field and shield off until picked up
            // Player_0 to Player_2. Each fox skin shares the same StarGetEffect and DeathEffect
            // prefabs.
            var fox = Resources.Load<Transform>("Prefabs/Player_" + i);
            fox.gameObject.layer = 10;
            var player = fox.GetComponent<Player>();
            player.magnetEffect.SetActive(false);
            player.magnetEffect.GetComponent<Magnet>();
            player.magnetEffect.GetComponent<Collider2D>().isTrigger = true;
            player.shieldEffect.SetActive(false);
            player.StarGetEffect = Effect<EffectDestroy>("StarGetEffect");
            player.DeathEffect = Effect<EffectDestroy>("DeathEffect");
        }
        Global.WaterOrb.GetComponent<Orb>();
        Global.ReviveStar.GetComponent<ReviveStar>();
        Global.YellowBar.Find("YellowTrigger");
        // The spring ball's stay sound is taken from the SFX folder.
        Global.SpringBall.GetComponent<StayObject_Sound>().clip = Resources.Load<AudioClip>("Audio/SFX/SpringBallSound");
        Global.Birds1.GetComponent<EnvironEffect>();
        Global.Birds2.GetComponent<EnvironEffect>();
        // All six ink prefabs share one EraseEffect prefab as their eraseEffect.
        foreach (var ink in inks) Resources.Load<Transform>("Prefabs/" + ink).GetComponent<Destroy>().eraseEffect = Effect<EffectDestroy>("EraseEffect");
        // the stage backgrounds: their ambience (faded in from silence), music and effects
        foreach (var name in new[] { "StartBackground", "Background" }.Concat(Enumerable.Range(1, 5).Select(i => "Tuto_Background_" + i))
            .Concat(Enumerable.Range(2, 4).Select(i => "Background_" + i)))
            foreach (var low in new[] { false, true })
            {
                // The list holds twelve background names, StartBackground, Background,
                // Tuto_Background_1 to 5 and Background_2 to 5. Each is set up in both folders, so
                // twenty-four prefabs change here.
                var background = Resources.Load<GameObject>(low ? "Prefabs/LowModeBackground/" + name : "Prefabs/" + name);
                // The source starts silent.
                background.AddComponent<AudioSource>().volume = 0;
                // The low mode gets BackgroundLowMode and the normal mode BackgroundEffects, never
                // both.
                if (low) background.AddComponent<BackgroundLowMode>(); else background.AddComponent<BackgroundEffects>();
                background.AddComponent<BGMPlayer>();
                // Only Background_4 has a whale, in both modes.
                if (name == "Background_4") Part<WhaleControl>("Whale", background.transform);
            }
    }

    static void Prologue()
    {
        // Scene_1 to Scene_6 and ChangeScene_1 to ChangeScene_6 share index 0 to 5. The change
        // scenes start hidden.
        var prologue = Part<Prologue>("PrologueManager");
        prologue.Scenes = Enumerable.Range(1, 6).Select(i => Engine.SceneObject("Scene_" + i)).ToArray();
        prologue.ChangeScenes = Enumerable.Range(1, 6).Select(i => Hidden(Engine.SceneObject("ChangeScene_" + i))).ToArray();
        Part<ToggleNext>("btn_Next");
    }

    static void MainMenu()
    {
        // The returned PopupManager is also used below by the promotion buttons.
        var popups = Menu();
        popups.pop_LevelSolution.SetActive(false);                      // the sister project's shop: its window closed, a
        var tabs = popups.Shop_TopMenu;                                 // highlight on each tab, the shop a scene of its own
        foreach (var tab in new[] { tabs.Shop_btn_LevelSolution, tabs.Shop_btn_Stamina, tabs.Shop_btn_Gem, tabs.Shop_btn_Special, tabs.Shop_btn_Donation })
            tab.GetComponent<UIButton>().tweenTarget.GetComponent<UITexture>();
        // DestroyImmediate removes the menu's ShopUI object within this call, not at the end of
        // the frame.
        Object.DestroyImmediate(Engine.SceneObject("ShopUI"));          // the menu holds no "ShopUI": the stand-in makes none
        var main = Part<MainScene>("MainScene");
        // Five chapter cards and five challenge cards, each array paired index by index with its
        // rating label array.
        main.chapters = new UIButton[5];
        main.chapterRating = new UILabel[5];
        main.challengeChapters = new UIButton[5];
        main.challengeChapterRating = new UILabel[5];
        for (int i = 0; i < 5; i++)                                     // each card has its star label under "Rating"
        {
            // Chapter i sits at x = 600 * i in chapterScroll. Challenge chapters use the same
            // spacing in their own scroll.
            main.chapters[i] = Card("Chapter_" + (i + 1), i, false, main.chapterScroll, out main.chapterRating[i]);
            main.challengeChapters[i] = Card("ChallengeChapter_" + (i + 1), i, true, main.challengerScroll, out main.challengeChapterRating[i]);
        }
        // The epilogue takes ChapterNum 5, after the chapters numbered 0 to 4.
        main.EpilogueChapter.AddComponent<ChapterInformation>().ChapterNum = 5;
        // Seven map-editor cards are placed by their index. Btn_MapEditor sits at x 0, MyMap at
        // 600, and Favorites at 3600.
        main.MapEditorButtons = new[] { "Btn_MapEditor", "MyMap", "LatestMap", "DailyMap", "GloryHall", "RandomLevel", "Favorites" }
            .Select((n, i) => Card(n, i, main.MapEditorScroll)).ToArray();
        main.staminas = Parts<UISprite>("Stamina", 5, main.staminaGrid);
        main.chapterDots = Parts<TweenScale>("Dot", 7, main.DotsGrid.transform);
        main.tapToStart.GetComponent<TweenAlpha>().enabled = false;     // shown when the title animation ends
        main.FreeSolution_Popup.SetActive(false);
        // Each tuple gives a promoted game, its reward kind and amount: 30 gems or 1 hint.
        foreach (var (game, kind, ea) in new[] { ("ColorDash", FreeSolutionPopup.rewardType.gem, 30), ("EzMirroBattle", FreeSolutionPopup.rewardType.gem, 30),
            ("LolRanDe", FreeSolutionPopup.rewardType.hint, 1), ("MasterOfGrab", FreeSolutionPopup.rewardType.hint, 1) })
        {
            // For example, ColorDash_Item, whose Games child is renamed ColorDash.
            var promo = Part<FreeSolutionPopup>(game + "_Item", main.FreeSolution_Popup.transform);   // the promoted games
            promo.Games.name = game;
            promo.reward = kind;
            promo.rewardEA = ea;
            promo.obj_AfterReward.SetActive(false);                    // shown once the reward is taken
        }
        main.btn_Adventure.name = "btn_Adventure";
        main.btn_Challenge.name = "btn_Challenge";
        main.btn_Mapeditor.name = "btn_MapEditor";
        // Allbuttons keeps the order Adventure, Challenge, MapEditor.
        main.Allbuttons = new[] { main.btn_Adventure, main.btn_Challenge, main.btn_Mapeditor };
        var labels = Part<StringManager>("StringManager");
        // txt_Mode_0 to 2 and txt_MapEditor_0 to 1, under StringManager.
        labels.MainSceneString = Parts<UILabel>("txt_Mode", 3, labels.transform);
        labels.MapEditorChapterName = Parts<UILabel>("txt_MapEditor", 2, labels.transform);
        Part<ScrollSnapping>(CentreTrigger).gameObject.AddComponent<BoxCollider2D>().isTrigger = true;   // meets the card at the lists' centre
        foreach (var name in new[] { "btn_Promotion_1", "btn_Promotion_2" })   // the promoted games' store links
        {
            var promotion = Part<UIButton>(name);
            // foreach gives each iteration its own variable, so each button's closure passes its
            // own object.
            EventDelegate.Add(promotion.onClick, () => popups.PromotionLink(promotion.gameObject));
        }
        Part<StaminaUI>("Stamina");
        Part<ADButtonAlarm>("btn_ShowAD");
        Part<LogoTitleSound>("GameLogo");
        Part<FPSDisplay>("FPS");
        // The menu camera gets an orthographic size of 10 and scales from 1280 by 720.
        var camera = Part<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.orthographicSize = 10;
        var scalable = camera.gameObject.AddComponent<ScalableCamera>();   // the same width on every screen shape
        scalable.baseWidth = 1280;
        scalable.baseHeight = 720;
        // The viewport reads from this camera.
        Part<UIViewport>("ViewportCamera").sourceCamera = camera;
    }

    /// <summary>
    /// Builds a card with the other overload, then adds its chapter data: num is 0-based and
    /// challenge separates the two lists. The rating label lives at card/Rating/txt_Rating and is
    /// handed back through the out parameter.
    /// </summary>
    static UIButton Card(string name, int num, bool challenge, Transform scroll, out UILabel rating)
    {
        var card = Card(name, num, scroll);
        var info = card.gameObject.AddComponent<ChapterInformation>();
        info.ChapterNum = num;
        info.isChallenge = challenge;
        rating = Part<UILabel>("txt_Rating", Part<Transform>("Rating", card.transform));
        return card;
    }

    /// <summary>Card n (from 0) of a scrolled list: 600 apart, as MainScene.ScrollPos moves the list a card at a time.</summary>
    static UIButton Card(string name, int num, Transform scroll)
    {
        // Worked example: num 2 gives a local x of 1200. Each card gets a 2D box collider.
        var card = Part<UIButton>(name, scroll);
        card.transform.localPosition = new Vector3(600 * num, 0, 0);
        card.gameObject.AddComponent<BoxCollider2D>();
        return card;
    }

    /// <summary>The stage list (LevelManager): its difficulty and preview buttons, its custom map rows and the "select a
    /// map" label in its own panel.</summary>
    static LevelManager Levels()
    {
        // Its buttons are the object's children, in the order Easy, Normal, Hard and then
        // Favorite, Share, Play.
        var lm = Part<LevelManager>("LevelManager");
        var t = lm.transform;
        lm.DifficultyButtons = new[] { "btn_Easy", "btn_Normal", "btn_Hard" }.Select(n => Part<UIButton>(n, t)).ToArray();
        lm.PreviewButtons = new[] { "btn_Favorite", "btn_Share", "btn_Play" }.Select(n => Part<UIButton>(n, t)).ToArray();
        lm.customLevelbutton = Resources.Load<GameObject>("Prefabs/CustomLevelButton");
        // The label is moved into its own panel, keeping its local placement.
        lm.NoneSelectLevel.transform.SetParent(Engine.SceneObject("NoneSelectPanel").transform, false);
        return lm;
    }

    static void LevelSelect()
    {
        Menu();
        // LevelSelect is the one scene that gives the stage list its charge-stamina effect.
        Levels().chargeStaminaEffect = Effect<EffectDestroyNoneInGame>("ChargeStaminaEffect");
        Part<ChapterReward>("ChapterReward_Panel");
        Part<LevelSelectBackPos>("btn_Back");
        Part<ADButtonAlarm>("btn_ShowAD");
        // The list is put under the scene's uGUI Canvas.
        var list = Part<LevelSelect>("LevelList", Engine.SceneObject("Canvas").transform);   // the uGUI list of the stages
        // The list's button becomes the LevelButton prefab set up in Prefabs, and its panel
        // becomes the scene's Panel object beside the list.
        Object.DestroyImmediate(list.LevelButton);                     // a prefab, not an object of the scene
        list.LevelButton = Resources.Load<GameObject>("LevelButton");
        Object.DestroyImmediate(list.Panel.gameObject);
        list.Panel = Part<RectTransform>("Panel", list.transform.parent);
    }

    static void Loading()
    {
        var loading = Part<Loading>("Loading");
        // Loading keeps Background_1 to 5, ChallengeBackground_1 to 5 and Star_0 to Star_2.
        loading.Backgrounds = Enumerable.Range(1, 5).Select(i => Engine.SceneObject("Background_" + i)).ToArray();
        loading.ChallengeBackgrounds = Enumerable.Range(1, 5).Select(i => Engine.SceneObject("ChallengeBackground_" + i)).ToArray();
        loading.stars = Parts<UISprite>("Star", 3);
    }

    static void GameScene()
    {
        var popups = Menu();
        var camera = Part<Camera>("Main Camera");
        camera.tag = "MainCamera";
        // The level camera has an orthographic size of 12 and starts at (18, -10.2, -15).
        camera.orthographicSize = 12f;
        camera.transform.position = new Vector3(18f, -10.2f, -15f);
        camera.gameObject.AddComponent<CameraMove>();
        // The script is added but left disabled.
        camera.gameObject.AddComponent<CameraTest>().enabled = false;  // the prototype's fox camera, switched off

        var tutorial = Part<Tutorial>("TutorialManager");              // 4 tutorial pages (image and text) and the 13 tools
        // Pages are numbered from 1 under the tutorial panel, and the 13 tool buttons from 0 with
        // no parent.
        tutorial.TutorialImage = Parts<UISprite>("img_Tuto", 4, tutorial.tutoPanel.transform, 1);
        tutorial.TutorialText = Parts<UILabel>("txt_Tuto", 4, tutorial.tutoPanel.transform, 1);
        tutorial.buttons = Parts<UIButton>("TutorialButton", 13);
        tutorial.tutoPanel.SetActive(false);
        // The field is set to null after the object is destroyed, so the script sees no tutorial
        // object rather than a destroyed one.
        Object.DestroyImmediate(tutorial.Tuto_Object);                  // made by StartTutorial, none in the scene
        tutorial.Tuto_Object = null;

        var engine = Part<GameEngine>("GameEngine");
        engine.gameObject.AddComponent<ReplayVideo>();
        engine.LevelCam = camera;
        // GameEngine's backgrounds are named as in the Loading scene.
        engine.Backgrounds = Enumerable.Range(1, 5).Select(i => Engine.SceneObject("Background_" + i)).ToArray();
        engine.ChallengeBackgrounds = Enumerable.Range(1, 5).Select(i => Engine.SceneObject("ChallengeBackground_" + i)).ToArray();
        engine.stars = Parts<UISprite>("Star", 3);
        // The button name is the Global.Ink name for index i, so that enum's order decides which
        // name each button gets.
        for (int i = 0; i < inks.Length; i++)
        {
            engine.ink[i] = Resources.Load<Transform>("Prefabs/" + inks[i]);
            engine.buttons[i].name = ((Global.Ink)i).ToString();        // the ink buttons, named as the ink toggles
        }
        engine.eraser.name = "ToggleGameEraser";
        engine.play.name = "TogglePlay";
        engine.AnimationTuto.gameObject.SetActive(false);
        // Each check moves under a scene object named after it plus "_Box", keeping its local
        // placement.
        foreach (var check in new[] { engine.retryModeCheck_Clear, engine.retryModeCheck_Fail, engine.retryModeCheck_Menu,
            engine.retryModeCheck_Clear_MapEditor, engine.retryModeCheck_Fail_MapEditor, engine.retryModeCheck_Menu_MapEditor })
            check.transform.SetParent(Engine.SceneObject(check.name + "_Box").transform, false);   // each check in its own box
        foreach (var popup in new[] { engine.SetUserName_MapEditor, engine.SetMapName_MapEditor, engine.Share_MapEditor,
            engine.WaitingPanel, engine.flagSetting, engine.Popup_Rating, engine.hintImage.gameObject, engine.hintBlack })
            popup.SetActive(false);
        foreach (var country in new[] { "KR", "US", "JP" }) Part<SelectCountry>(country, engine.flagSetting.transform);
        // The panel starts inactive at alpha 0, with ChapterReward added. The PopupManager gets
        // this same object, so its chapter reward is the level's panel.
        engine.ChapterReward_Panel.gameObject.SetActive(false);
        engine.ChapterReward_Panel.alpha = 0;                           // a hidden panel, faded in when it opens
        engine.ChapterReward_Panel.gameObject.AddComponent<ChapterReward>();
        engine.ChapterReward_Panel.name = "ChapterReward_Panel";
        popups.chapterRewardPopup = engine.ChapterReward_Panel.gameObject;

        // The tween stays disabled until used. A tap on the frame calls FadeoutTitle, and when the
        // tween finishes RemoveLoadingFrame gets the frame.
        var frame = Part<TweenAlpha>("LoadingFrame");                  // the stage's title card: tapped, it fades away
        frame.enabled = false;
        frame.gameObject.AddComponent<BoxCollider2D>();
        EventDelegate.Add(frame.gameObject.AddComponent<UIButton>().onClick, () => engine.FadeoutTitle(frame.gameObject));
        EventDelegate.Add(frame.onFinished, () => engine.RemoveLoadingFrame(frame.gameObject));
        Part<AudioSource>("StageBGM");
        // The pause button plays the default button sound.
        Part<ButtonSFX>("btn_Pause").buttonSFX = Resources.Load<AudioClip>("Audio/SFX/Button_Default");
        Part<UI2DSprite>("img_EveryPlay");
        var canvas = Part<StrokeCanvas>("StrokeCanvas");               // the stroke-to-sprite experiment
        // Arrays are references, so the canvas and GameEngine share one ink array.
        canvas.ink = engine.ink;
        Part<Camera>("RenderCamera", canvas.transform);
        Part<InkTest>("InkTrail");
        var animation = Part<AnimationTutorial>("AnimationTutorial");   // the prototype's tutorial
        // AnimationButton_0 to 5, with the indicator hidden.
        animation.buttons = Parts<UIButton>("AnimationButton", 6, animation.transform);
        animation.indicator.gameObject.SetActive(false);
    }

    static void MapEditor()
    {
        Menu();
        var cam = Part<Camera>("Main Camera");
        cam.tag = "MainCamera";
        // The editor camera starts at (18, -9, -10) with size 12.
        cam.transform.position = new Vector3(18, -9, -10);
        cam.orthographicSize = 12;
        Part<AudioSource>("StageBGM");
        var ed = Part<MapEditor>("EditorEngine");
        var t = ed.transform;
        ed.LevelCam = cam;
        // Index order matters: 0 Settings, 1 Brush, 2 Object, 3 ObjectControl, all hidden at
        // first.
        ed.panels = new[] { "Panel_Settings", "Panel_Brush", "Panel_Object", "Panel_ObjectControl" }.Select(n => Hidden(Engine.SceneObject(n))).ToArray();
        // Eleven backgrounds match the eleven List_Background buttons. The six ink labels, sliders
        // and plus and minus buttons match the six inks.
        ed.backGrounds = Parts<Transform>("Background", 11, t).Select(x => x.gameObject).ToArray();
        ed.objectControlButtons = Parts<UIButton>("ObjectControl", 6, t).Select(x => x.gameObject).ToArray();
        ed.inklabels = Parts<UILabel>("InkLabel", 6, t);
        ed.inksliders = Parts<UISlider>("InkSlider", 6, t);
        ed.MenuButtons = Parts<UIButton>("MenuButton", 3, t);          // music, sound, grid
        ed.AnchorButtons = Parts<UIButton>("AnchorButton", 4, t);
        // Five history slots, each given its HistorySlot script.
        ed.History = Parts<UIButton>("HistorySlot", 5, t).ToList();
        foreach (var h in ed.History) h.gameObject.AddComponent<HistorySlot>();
        ed.selectedObject = null;
        Part<UIButton>("btn_ObjectMode", t);
        Parts<UIButton>("List_Background", 11, t);                     // the settings' background list
        Parts<UIButton>("Ink_Plus", 6, t);
        Parts<UIButton>("Ink_Minus", 6, t);
        // Names starting with "Obj_" go under Panel_Object, and all others under Panel_Brush. For
        // example, Obj_Fox goes to index 2 and Ground to index 1.
        foreach (var name in palette)                                   // the brushes and the objects of the palette
            Part<UIButton>(name, ed.panels[name.StartsWith("Obj_") ? 2 : 1].transform);
    }

    /// <summary>
    /// A single space-separated string, split into the palette's object names.
    /// </summary>
    static readonly string[] palette = ("ToggleEraser Ground AngleGround RoundGround InvertRound_Ground AngleBlock_Right AngleBlock_Left " +
        "AngleBlock_DownRight AngleBlock_DownLeft LinkObjects Grass_1 Grass_2 Grass_3 Bush_1 Bush_2 Flower_1 Flower_2 Mushroom Rock_1 " +
        "Rock_2 Vine_1 Vine_2 Vine_3 Branch_1_Left Branch_1_Right Branch_2_Left Branch_2_Right CliffRock AngleGrass_1 AngleGrass_2 " +
        "AngleGrass_3 AngleFlower_1 CliffRock_1 CliffGrass_Left CliffGrass_Right Bird_1 Bird_2 CeilingGrass_1 CeilingGrass_2 " +
        "CeilingSeaWeed CliffRock_2 Coral_1 Coral_2 Coral_3 Coral_4 Coral_5 Coral_6 Coral_7 LightFlower_1 LightFlower_2 LightFlower_3 " +
        "Rock_3 Rock_4 Rock_5 Root_1 Root_2 Root_Grass_1 Sea_Rock_1 Sea_Rock_2 Sea_Rock_3 Sea_Rock_4 SeaWeed_1 SeaWeed_2 SeaWeed_3 " +
        "SeaWeed_4 SeaWeed_5 SeaWeed_6 Shattered_Rock_1 Shattered_Rock_2 Shattered_Rock_3 Shattered_Rock_4 ShellFish_1 ShellFish_2 " +
        "Star_Rock Diagonal_Round_DownLeft Diagonal_Round_DownRight Diagonal_Round_UpLeft Diagonal_Round_UpRight " +
        "Diagonal_InRound_DownLeft Diagonal_InRound_DownRight Diagonal_InRound_UpLeft Diagonal_InRound_UpRight " +
        "Obj_Fox Obj_Goal Obj_Star Obj_Spike Obj_Marimo Obj_Warp_Orange Obj_Warp_Blue Obj_Airspike Obj_Blackhole Obj_StarKey " +
        "Obj_Magnet Obj_Shield Obj_GravityBall Obj_WaterJet Obj_Orb_Blue Obj_Orb_Green Obj_Star_Super Obj_Pillar_White " +
        "Obj_Pillar_Yellow Obj_MagicStone Obj_BrickCracked Obj_BrickCracked2 Obj_Orb_Light").Split(' ');

    static void StoryScene()
    {
        // The music source and StoryScene sit on one object.
        var go = Engine.SceneObject("StoryScene");
        go.AddComponent<AudioSource>();                                 // its music
        var story = go.AddComponent<StoryScene>();
        // Story_1 to Story_5, all hidden at first.
        story.Stories = Enumerable.Range(1, 5).Select(i => Hidden(Engine.SceneObject("Story_" + i))).ToArray();   // a story a chapter, the epilogue last
        var captions = Part<StoryStringManager>("StoryStringManager");
        captions.txt_CenterDialouge.gameObject.SetActive(false);
    }

    static void FoxRoom()
    {
        Menu();
        var room = Part<FoxRoom>("FoxRoom");
        // Skin_0 to Skin_2 get SkinNum 0 to 2. Only index 2 has bSelling set.
        room.Skins = Parts<SkinData>("Skin", 3, room.transform);
        for (int i = 0; i < 3; i++) { room.Skins[i].SkinNum = i; room.Skins[i].bSelling = i == 2; }
        Part<BoxCollider2D>("CenterCollider").isTrigger = true;        // the skin scrolled to the centre meets it
        Part<BackButton>("btn_Back");
    }

    static void Credit()
    {
        var credit = Part<CreditManager>("CreditManager");
        // Six credit labels, txt_Credit_0 to 5, under the scroll.
        credit.Credits = Parts<UILabel>("txt_Credit", 6, credit.scroll.transform);
        credit.end.localPosition = new Vector3(0, -5, 0);               // the roll's end, 5 units below
    }

    static void ShopUI()
    {
        var popups = Menu();
        // A single stamina row, price 10 and amount 3, at index 0 of StaminaGoods.
        var shop = Part<PopupInformation>("ShopUI");                    // the shop, its stamina row: 3 points for 10 gems
        var row = Part<ShopGoods>("StaminaGoods_0", shop.transform);
        row.Goods_Price = 10;
        row.Goods_CashPlus = 3;
        shop.StaminaGoods = new System.Collections.Generic.List<ShopGoods> { row };
        // The 0 passed to BuyStaminaByGoods is that row's index in StaminaGoods.
        EventDelegate.Add(row.Goods_BuyButton.onClick, () => popups.BuyStaminaByGoods(0, shop, row.Goods_BuyButton));
        var manager = Part<TempManager>("TempManager");                 // the back key's exit question
        // The exit popup starts hidden and is moved under TempManager.
        manager.ExitPopup = Hidden(Engine.SceneObject("ExitPopup"));
        manager.ExitPopup.transform.SetParent(manager.transform, false);
    }
}

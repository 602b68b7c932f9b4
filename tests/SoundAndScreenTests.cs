using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace StellarFox.Tests
{
    /// <summary>Issue 9: replay video (job 23), backgrounds, ambience and music (24), camera and screen helpers and
    /// AutoLoad (26).</summary>
    public class SoundAndScreenTests : World
    {
        static AudioClip Clip(int index) => SoundManager.audioResource[index];

        /// <summary>GameScene of an adventure stage of the chapter (1-based), started and playing.</summary>
        static void PlayingStage(int chapter)
        {
            Global.LevelType = 0;
            Global.selectedChapter = chapter;
            Global.selectedLevel = 3;
            Global.nMode = Global.Mode.Game;
            Open("GameScene");
            GameEngine.bGameStart = true;
        }

        /// <summary>A background prefab as its file holds it (an AudioSource faded in from silence and the scripts),
        /// instantiated as GameEngine.CreateBackground does.</summary>
        static GameObject Background(string path, params System.Type[] scripts)
        {
            var prefab = Resources.Load<GameObject>(path);
            prefab.AddComponent<AudioSource>().volume = 0;
            foreach (var t in scripts) prefab.AddComponent(t);
            return (GameObject)Object.Instantiate(Resources.Load(path), new Vector3(18f, -9f, 0f), Quaternion.identity);
        }

        // ---- job 23: replay video ----

        [Fact]
        public void ReplayThumbnailIsShownWhenTheRecordingStopsAndSharedWithTheSolution()
        {
            if (Everyplay.Recording) Everyplay.StopRecording();
            Boot();
            PlayingStage(1);
            var engine = MenuScenes.IdleEngine();
            engine.gameObject.AddComponent<ReplayVideo>();
            var shot = MenuScenes.Part<UI2DSprite>("img_EveryPlay");
            Assert.Same(Global.gThumbnail, Everyplay.ThumbnailTarget);
            Assert.Equal((450, 254), (Global.gThumbnail.width, Global.gThumbnail.height));

            int taken = Everyplay.ThumbnailsTaken;
            Everyplay.StartRecording();                                 // Everyplay records the stage
            Assert.True(Everyplay.ThumbnailsTaken > taken);
            Everyplay.StopRecording();
            Assert.Same(Global.gThumbnail, shot.sprite2D.texture);

            engine.ShareScreenshot();                                   // the result panel's share button
            var share = SPShareUtility.Shares.Last();
            Assert.Equal(("Media", "Share Your Solution!", "#StellarFox"), (share.target, share.caption, share.message));
            Assert.Equal((450, 254), (share.image.width, share.image.height));
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 24: backgrounds, ambience and music ----

        [Fact]
        public void LowQualityStagePlaysItsChapterMusicAndAmbienceAndTheMusicSwitchSilencesThem()
        {
            Boot();
            Global.bResolutionMode = 2;                                 // low quality
            PlayingStage(2);
            var stageBgm = Engine.SceneObject("StageBGM").AddComponent<AudioSource>();
            var background = Background("Prefabs/LowModeBackground/Background_2", typeof(BackgroundLowMode), typeof(BGMPlayer));
            var ambience = background.GetComponent<AudioSource>();
            Engine.RunSeconds(6);

            Assert.Same(Clip(62), stageBgm.clip);                       // Chapter2_BGM
            Assert.True(stageBgm.enabled);
            Assert.Equal(1f, stageBgm.volume);
            Assert.Same(Clip(5), ambience.clip);                        // the woods at night
            Assert.True(ambience.enabled);
            Assert.Equal(1f, ambience.volume);

            Global.isBGM = false;                                       // the settings' music switch
            BGMPlayer.BGMStatus();
            BackgroundLowMode.BGMStatus();
            Assert.False(stageBgm.enabled);
            Assert.Equal(0f, ambience.volume);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StageSoundsFollowTheSwitchesAndWhatTheFoxTouches()
        {
            Boot();
            PlayingStage(4);
            var background = Background("Prefabs/Background_4", typeof(BackgroundEffects));
            Engine.Run(2);
            Assert.Same(Clip(8), background.GetComponent<AudioSource>().clip);    // the sea's ambience

            var fox = MenuScenes.Part<CircleCollider2D>("Player(Clone)_0");
            GameEngine.audiosource = Engine.SceneObject("GameEngine").AddComponent<AudioSource>();
            var spring = MenuScenes.Part<StayObject_Sound>("SpringBall(Clone)_13");
            spring.clip = Clip(20);
            spring.SendMessage("OnCollisionEnter2D", new Collision2D(fox));
            Assert.Same(Clip(20), GameEngine.audiosource.clip);
            Assert.True(GameEngine.audiosource.loop && GameEngine.audiosource.isPlaying);
            spring.SendMessage("OnCollisionExit2D", new Collision2D(fox));
            Assert.False(GameEngine.audiosource.loop);

            var birds = MenuScenes.Part<EnvironEffect>("Birds1(Clone)_53");
            Engine.Run(1);
            birds.SendMessage("OnTriggerEnter2D", fox);
            Assert.Equal(new[] { "isFly" }, birds.GetComponent<Animator>().Triggers);
            Assert.False(birds.GetComponent<BoxCollider2D>().enabled);

            var sfx = Global.SFX.Played;
            var whale = MenuScenes.Part<WhaleControl>("Whale");
            Engine.Run(1);
            whale.Whale();                                              // an animation event of the whale
            Assert.Same(Clip(9), sfx.Last());
            var button = MenuScenes.Part<ButtonSFX>("btn_Pause");
            button.buttonSFX = Clip(18);
            button.gameObject.AddComponent<UIButton>().enabled = false;
            button.OnClick();
            Assert.Same(Clip(9), sfx.Last());                           // a disabled button is silent
            button.GetComponent<UIButton>().enabled = true;
            button.OnClick();
            Assert.Same(Clip(18), sfx.Last());
            Global.isSFX = false;
            int count = sfx.Count;
            button.OnClick();
            spring.SendMessage("OnCollisionEnter2D", new Collision2D(fox));
            Assert.Equal(count, sfx.Count);

            Global.isSFX = true;
            Global.mainState = 0;                                       // the title's logo jingle
            MenuScenes.Part<LogoTitleSound>("GameLogo").SoundPlay();
            Assert.Same(Clip((int)SoundManager.SHList.LOGO), sfx.Last());
            Assert.Equal("LogoSound", sfx.Last().name);
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 26: camera and screen helpers ----

        [Fact]
        public void BackKeyOpensTheExitPopupAndAgainClosesIt()
        {
            Boot();
            var manager = MenuScenes.Part<TempManager>("TempManager");
            var exitPopup = manager.transform.Find("ExitPopup").gameObject;     // the scene's exit popup, hidden
            exitPopup.SetActive(false);
            Engine.RunSeconds(0.6f);
            Input.PressKey(KeyCode.Escape);
            Engine.Run(1);
            Assert.True(exitPopup.activeSelf);
            Assert.True(TempManager.isPopup);
            Input.PressKey(KeyCode.Escape);                             // too soon after: ignored
            Engine.Run(1);
            Assert.True(exitPopup.activeSelf);
            Engine.RunSeconds(0.6f);
            Input.PressKey(KeyCode.Escape);
            Engine.Run(1);
            Assert.False(exitPopup.activeSelf);
            manager.ExitGame();
            Assert.Contains("Application.Quit", Engine.LogLines);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CamerasFitTheScreenShapeFollowTheFoxAndFrameTheViewport()
        {
            var (w, h) = (Screen.width, Screen.height);
            try
            {
                Boot();
                var camera = MenuScenes.Part<Camera>("Main Camera");
                camera.tag = "MainCamera";
                camera.orthographicSize = 10;
                var scalable = camera.gameObject.AddComponent<ScalableCamera>();
                scalable.baseWidth = 1280;
                scalable.baseHeight = 720;
                Engine.Run(1);
                Assert.Equal(10f, Global.fCamScale, 3);                 // 16:9 as designed
                Screen.SetResolution(1024, 768, true);
                camera.orthographicSize = 10;
                camera.gameObject.AddComponent<ScalableCamera>().baseWidth = 1280;
                camera.GetComponents<ScalableCamera>()[1].baseHeight = 720;
                Engine.Run(1);
                Assert.Equal(13.333f, camera.orthographicSize, 2);      // 4:3 shows the same width
                Assert.Equal(camera.orthographicSize, Global.fCamScale);
                Screen.SetResolution(w, h, true);

                PlayingStage(1);
                camera = MenuScenes.Part<Camera>("Main Camera");
                camera.tag = "MainCamera";
                GameEngine.PlaceObject(0, 12, 4);                       // the fox, as the stage builds it
                camera.gameObject.AddComponent<CameraTest>();
                Engine.Run(10);
                Assert.Equal(7f, camera.orthographicSize);
                Assert.Equal(new Vector3(12, 4, -15), camera.transform.position);

                var viewport = MenuScenes.Part<UIViewport>("ViewportCamera");
                Object.DestroyImmediate(viewport.sourceCamera.gameObject);   // left unset: the main camera
                viewport.sourceCamera = null;
                viewport.topLeft.position = camera.ScreenToWorldPoint(new Vector3(0, h, 0));
                viewport.bottomRight.position = camera.ScreenToWorldPoint(new Vector3(w / 2f, h / 2f, 0));
                viewport.fullSize = 8;
                Engine.Run(2);
                var view = viewport.GetComponent<Camera>();
                Assert.Equal(new[] { 0f, 0.5f, 0.5f, 0.5f }, new[] { view.rect.x, view.rect.y, view.rect.width, view.rect.height }.Select(v => (float)System.Math.Round(v, 3)));
                Assert.Equal(4f, view.orthographicSize, 3);
                Assert.Empty(Engine.Exceptions);
            }
            finally { Screen.SetResolution(w, h, true); }
        }

        [Fact]
        public void FpsDisplayDrawsTheFrameTimeAndEffectsRemoveThemselves()
        {
            Boot();
            MenuScenes.Part<FPSDisplay>("FPS");
            Engine.Run(120);
            Assert.Equal("16.7 ms (60 fps)", GUI.Labels.Single());

            PlayingStage(1);
            var effect = MenuScenes.Part<EffectDestroy>("StarGetEffect(Clone)");
            var menuEffect = MenuScenes.Part<EffectDestroyNoneInGame>("ChargeStaminaEffect(Clone)");
            Engine.RunSeconds(4.9f);
            Assert.False(effect == null);
            Assert.False(menuEffect == null);
            Engine.RunSeconds(0.2f);
            Assert.True(effect == null);                                // five seconds during play
            Assert.True(menuEffect == null);

            var erase = MenuScenes.Part<EffectDestroy>("EraseEffect(Clone)");
            var other = MenuScenes.Part<EffectDestroy>("DeathEffect(Clone)");
            GameEngine.bGameStart = false;                              // the stage stopped
            Engine.Run(2);
            Assert.True(other == null);
            Assert.False(erase == null);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BackButtonReturnsToThePreviousSceneAndAutoLoadLoadsTheFirstScreen()
        {
            Boot();
            Global.nPreviousScene = Engine.BuildScenes.IndexOf("LevelSelect");
            Open("FoxRoom");
            MenuScenes.Part<BackButton>("btn_Back").SendMessage("Back");
            Engine.Run(1);
            Assert.Equal("LevelSelect", Engine.ActiveScene);

            Global.finishPrologue = 0;
            MenuScenes.Part<AutoLoad>("AutoLoad");
            Engine.RunSeconds(1);
            Assert.Equal("Prologue", Engine.ActiveScene);
            Global.finishPrologue = 1;
            MenuScenes.Part<AutoLoad>("AutoLoad");
            Engine.RunSeconds(1);
            Assert.Equal("Main", Engine.ActiveScene);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ChosenFlagIsShownAndSavedForTheCustomMapPlayer()
        {
            Boot();
            MenuScenes.Main();
            Engine.Run(5);
            PopupManager.popupManager.Settings();
            var settings = GameObject.Find("SettingPopup(Clone)").GetComponent<PopupInformation>();
            PopupManager.popupManager.ChangeCountry(settings);
            Assert.True(settings.SettingMenu[5].activeSelf);

            MenuScenes.Part<SelectCountry>("KR", settings.SettingMenu[5].transform).SendMessage("OnClick");
            Engine.Run(30);
            Assert.Equal("KR", settings.CountryFlag.GetComponent<UISprite>().spriteName);
            Assert.False(settings.SettingMenu[5].activeSelf);
            Assert.Equal("KR", Global.userData.country);

            UserData saved = null;
            Singleton<DBHelper>.Instance.getUserData(Data.pData.GetUUID(), user => saved = user);
            Engine.RunUntil(() => saved != null, 60);
            Assert.Equal("KR", saved.country);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EpilogueCardOffersTheEpilogueOnceTheFifthChapterIsCleared()
        {
            Boot();
            Global.mainState = 1;
            var main = MenuScenes.Main();
            var epilogue = main.EpilogueChapter.AddComponent<ChapterInformation>();
            epilogue.ChapterNum = 5;
            Engine.Run(2);
            epilogue.SendMessage("OnClick");
            Assert.Null(GameObject.Find("NoticePopup(Clone)"));

            MenuScenes.ClearChapter(4, 3);
            epilogue.SendMessage("OnClick");
            var offer = GameObject.Find("NoticePopup(Clone)").GetComponent<PopupInformation>();
            Assert.Equal(Global.Strings[19][68], offer.txt_StoryDescription.text);
            offer.btn_ViewStory.OnClick();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Main", 120));
            Assert.Equal("StoryScene", Engine.ActiveScene);
            var story = MenuScenes.Story(out var captions);
            Engine.Run(2);
            Assert.True(story.Stories[4].activeSelf);
            Assert.False(story.StoryInfo.activeSelf);
            Assert.Equal(Global.Strings[(int)Global.StringType.CHAVICONTEXT][21], captions.Dialogue.text);
            Assert.Equal(1, PlayerPrefs.GetInt("ChapterStory_5"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}

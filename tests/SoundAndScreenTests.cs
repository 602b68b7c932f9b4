/*
 * These tests boot the game in the World test engine, drive scenes through the same handlers their
 * buttons and animation events call, and then check audio sources, cameras, popups and spawned
 * effects. LevelSelect and PlayStage are shared navigation steps: the first goes from the title to
 * a chapter's level select, and the second builds on it to open one stage in GameScene. Each test
 * calls Boot first. Saved preferences that startup must see are written before that call. Between
 * actions the tests advance time with Run, RunSeconds or RunUntil, and most end by asserting that
 * Engine.Exceptions is empty.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace StellarFox.Tests
{
    /// <summary>Issue 9: replay video (job 23), backgrounds, ambience and music (24), camera and screen helpers (26).</summary>
    public class SoundAndScreenTests : World
    {
        /// <summary>
        /// Assert.Same on these clips checks for the very object held in
        /// SoundManager.audioResource, not just a clip with the same name.
        /// </summary>
        static AudioClip Clip(int index) => SoundManager.audioResource[index];

        /// <summary>From the title, tapped to start, through the chapter's (1-based) card into its level select.</summary>
        static LevelManager LevelSelect(int chapter)
        {
            var main = MainScene.mainScene;
            main.TouchStart();
            // The chapter carousel moves 600 units per card, so chapter 1 scrolls by 0 and chapter
            // 3 scrolls by -1200, which brings the wanted card into place before it is clicked.
            Program.Scroll(main.chapterScroll, -600 * (chapter - 1));
            // Chapters are 1-based here but the chapters array is 0-based, hence chapter - 1.
            main.OnClickChapter(main.chapters[chapter - 1].GetComponent<ChapterInformation>());
            // RunUntil returns false if the condition is not met within its limit, and the assert
            // turns that timeout into a failure.
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 120));
            Engine.Run(60);                                             // the stage buttons come one by one
            // The check runs only after the 60 frames. A story that replaces the level select in
            // that time is skipped, and the wait is repeated with a longer limit of 300.
            if (Engine.ActiveScene == "StoryScene")                     // the chapter's story, the first time
            {
                Scene<StoryScene>().Skip();
                Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 300));
                Engine.Run(60);
            }
            // Returns the LevelManager of the level select that is now active, whichever path led
            // there.
            return Scene<LevelManager>();
        }

        /// <summary>The stage (1-based) of the chapter started from its level select: GameScene once Loading has run.</summary>
        static GameEngine PlayStage(int chapter, int stage = 1)
        {
            LevelSelect(chapter);
            // stageNum is 0-based, so stage 1 matches stageNum 0. Single throws unless exactly one
            // button carries that number. The click goes to the child named "LevelButton", not to
            // the LevelButton object itself.
            Object.FindObjectsOfType<LevelButton>().Single(b => b.stageNum == stage - 1).transform.Find("LevelButton").GetComponent<UIButton>().OnClick();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene", 300));
            // A few frames let GameScene finish its setup before the static GameEngine.engine is
            // read.
            Engine.Run(5);
            return GameEngine.engine;
        }

        // ---- job 23: replay video ----

        [Fact]
        public void ReplayThumbnailIsShownWhenTheRecordingStopsAndSharedWithTheSolution()
        {
            // The recording flag persists across tests, so it is cleared before Boot to let
            // StartRecording below begin from a stopped state.
            if (Everyplay.Recording) Everyplay.StopRecording();
            Boot();
            var engine = PlayStage(1);
            var shot = GameObject.Find("img_EveryPlay").GetComponent<UI2DSprite>();
            // Thumbnails go into the shared Global.gThumbnail texture, which is why later checks
            // compare object identity and not pixels.
            Assert.Same(Global.gThumbnail, Everyplay.ThumbnailTarget);
            Assert.Equal((450, 254), (Global.gThumbnail.width, Global.gThumbnail.height));

            // Taking the count before StartRecording lets the test prove that starting a recording
            // takes at least one thumbnail.
            int taken = Everyplay.ThumbnailsTaken;
            Everyplay.StartRecording();                                 // Everyplay records the stage
            Assert.True(Everyplay.ThumbnailsTaken > taken);
            Everyplay.StopRecording();
            // Once recording stops, the img_EveryPlay sprite must draw from that same shared
            // texture.
            Assert.Same(Global.gThumbnail, shot.sprite2D.texture);

            engine.ShareScreenshot();                                   // the result panel's share button
            // Shares is appended to, so its last entry is the share just made by ShareScreenshot.
            var share = SPShareUtility.Shares.Last();
            Assert.Equal(("Media", "Share Your Solution!", "#StellarFox"), (share.target, share.caption, share.message));
            Assert.Equal((450, 254), (share.image.width, share.image.height));
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 24: backgrounds, ambience and music ----

        [Fact]
        public void LowQualityStagePlaysItsChapterMusicAndAmbienceAndTheMusicSwitchSilencesThem()
        {
            // This must come before Boot, since the quality setting is read at startup.
            PlayerPrefs.SetInt("Resolution", 2);                        // a save in low quality
            Boot();
            // ClearChapter takes a 0-based chapter, so this clears the first chapter, and
            // PlayStage(2) then opens the second.
            ClearChapter(0, 3);
            var engine = PlayStage(2);
            var stageBgm = GameObject.Find("StageBGM").GetComponent<AudioSource>();
            // In low quality the background is a BackgroundLowMode, and the ambience plays from
            // its AudioSource.
            var ambience = Scene<BackgroundLowMode>().GetComponent<AudioSource>();
            Engine.RunSeconds(6);

            Assert.Same(Clip(62), stageBgm.clip);                       // Chapter2_BGM
            Assert.True(stageBgm.enabled);
            Assert.Equal(1f, stageBgm.volume);
            Assert.Same(Clip(5), ambience.clip);                        // the woods at night
            Assert.True(ambience.enabled);
            Assert.Equal(1f, ambience.volume);
            Assert.True(stageBgm.isPlaying && ambience.isPlaying);     // Play On Awake: enabled with a clip

            // HomeButton opens HomePopup, the pause menu, and BGMOnOff is handed that popup's
            // btn_BGM button.
            engine.HomeButton();                                        // the pause menu's music switch
            engine.BGMOnOff(engine.HomePopup.transform.Find("btn_BGM").GetComponent<UIButton>());
            // The two sources are silenced in different ways: the stage music source is disabled,
            // while the ambience stays enabled with its volume at 0.
            Assert.False(stageBgm.enabled);
            Assert.Equal(0f, ambience.volume);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheLobbyMusicFadedOutForAStageIsPlayedAgainBackInTheLevelSelect()
        {
            Boot();
            // Exit leaves the stage; the lobby music that faded out for the stage must be enabled,
            // playing and back at volume 1 in the level select.
            PlayStage(1).Exit();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 300));
            Engine.Run(2);
            Assert.True(MainSound.BGM.enabled && MainSound.BGM.isPlaying);
            Assert.Equal(1f, MainSound.BGM.volume);
        }

        [Fact]
        public void MusicSwitchedOnInAFastStageBringsTheDayOrNightAmbience()
        {
            // This is stored as the string "False" and, like the quality setting, must be written
            // before Boot reads it.
            PlayerPrefs.SetString("BGM", "False");                      // a save with the music off
            Boot();
            ClearChapter(0, 3);
            ClearChapter(1, 3);
            // Together with the two ClearChapter calls, this prepares the save so that
            // PlayStage(3, 2) can reach the second stage of chapter three.
            Data.pData.SetLevelClear(2, 0, 3, 0);
            var engine = PlayStage(3, 2);                               // area 3: a background with no weather
            engine.TogglePlay();
            // GameSpeed is called after play starts; the test then expects the stage to keep
            // running at the faster speed after the popup closes.
            engine.GameSpeed();
            Engine.RunSeconds(1);
            engine.HomeButton();                                        // music on, and back at triple speed at once
            engine.BGMOnOff(engine.HomePopup.transform.Find("btn_BGM").GetComponent<UIButton>());
            Engine.RunSeconds(0.5f);
            // Back closes the pause popup so play resumes. The four seconds that follow give the
            // ambience time to start.
            engine.Back(engine.HomePopup);
            Engine.RunSeconds(4);
            var ambience = Scene<BackgroundEffects>().GetComponent<AudioSource>();
            // The ambience source sits on the instantiated background prefab for area 3, hence the
            // "(Clone)" name.
            Assert.Equal("Background_3(Clone)", ambience.name);
            Assert.True(ambience.enabled && ambience.isPlaying);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StageSoundsFollowTheSwitchesAndWhatTheFoxTouches()
        {
            Boot();
            // sfx is held as a live reference, so later calls to Last and Count see each sound
            // played after this point.
            var sfx = Global.SFX.Played;
            Engine.All.Single(o => o.name == "GameLogo").GetComponent<LogoTitleSound>().SoundPlay();   // the logo's jingle (an animation event)
            Assert.Same(Clip((int)SoundManager.SHList.LOGO), sfx.Last());
            Assert.Equal("LogoSound", sfx.Last().name);

            var level = new Level_EX();                                 // a chapter-4 stage: fox, goal, spring ball, birds
            level.Init();
            level.addObject(4, 10, 0);
            level.addObject(40, 10, 2);
            level.addObject(10, 10, 13);
            level.addObject(20, 10, 53);
            level.nTerrain = 3;                                         // the sea, as the level select sets it
            // Choose hands the hand-built level over, and GameScene is then opened directly,
            // skipping the level select.
            Choose(4, 3, level);
            Open("GameScene");
            Engine.Run(2);
            Assert.Same(Clip(8), Scene<BackgroundEffects>().GetComponent<AudioSource>().clip);    // the sea's ambience

            var engine = GameEngine.engine;
            engine.TogglePlay();
            Engine.Run(3);
            var fox = GameEngine.Fox.GetComponent<CircleCollider2D>();
            var spring = GameEngine.gMapObjects.First(o => o.name.StartsWith("SpringBall(Clone)"));
            // Physics contacts are simulated by sending the callbacks by name, with a Collision2D
            // built around the fox's collider.
            spring.SendMessage("OnCollisionEnter2D", new Collision2D(fox));
            Assert.Same(Clip(52), GameEngine.audiosource.clip);         // SpringBallSound
            // The spring sound loops for as long as contact lasts; the exit callback below must
            // clear the loop flag.
            Assert.True(GameEngine.audiosource.loop && GameEngine.audiosource.isPlaying);
            spring.SendMessage("OnCollisionExit2D", new Collision2D(fox));
            Assert.False(GameEngine.audiosource.loop);

            var birds = GameEngine.gMapObjects.First(o => o.name.StartsWith("Birds1(Clone)"));
            birds.SendMessage("OnTriggerEnter2D", fox);
            // Triggers lists the animator triggers that were set, so exactly one, isFly, must have
            // fired.
            Assert.Equal(new[] { "isFly" }, birds.GetComponent<Animator>().Triggers);
            // The birds' collider is switched off after the first touch, so the fox cannot start
            // them again.
            Assert.False(birds.GetComponent<BoxCollider2D>().enabled);

            Scene<WhaleControl>().Whale();                              // an animation event of the whale
            Assert.Same(Clip(9), sfx.Last());
            var button = GameObject.Find("btn_Pause").GetComponent<ButtonSFX>();
            button.GetComponent<UIButton>().enabled = false;            // a button switched off is silent
            button.OnClick();
            // The disabled button adds nothing, so the last sound is still the whale's clip 9.
            Assert.Same(Clip(9), sfx.Last());
            button.GetComponent<UIButton>().enabled = true;
            button.OnClick();
            Assert.Same(Clip(18), sfx.Last());
            engine.HomeButton();                                        // the pause menu's sound switch
            engine.SFXOnOff(engine.HomePopup.transform.Find("btn_Sound").GetComponent<UIButton>());
            // After the sound switch is turned off, neither a button click nor a spring contact
            // may add to the played list.
            int count = sfx.Count;
            button.OnClick();
            spring.SendMessage("OnCollisionEnter2D", new Collision2D(fox));
            Assert.Equal(count, sfx.Count);
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 26: camera and screen helpers ----

        [Fact]
        public void BackKeyOpensTheExitPopupAndAgainClosesIt()
        {
            Boot();
            Open("ShopUI");
            var manager = Scene<TempManager>();
            var exitPopup = manager.ExitPopup;                          // the scene's exit popup, hidden
            // The Escape key has a cooldown. A press 0.6 s after the scene opens is accepted, a
            // press one frame after it is ignored, and a press 0.6 s later closes the popup again.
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
            // Quitting is observed through the engine's log line, since the test process itself
            // keeps running.
            Assert.Contains("Application.Quit", Engine.LogLines);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CamerasFitTheScreenShapeFollowTheFoxAndFrameTheViewport()
        {
            // The screen size is saved so the finally block can restore it even if an assertion in
            // between fails.
            var (w, h) = (Screen.width, Screen.height);
            try
            {
                Boot();
                var camera = Camera.main;
                Assert.Equal(10f, Global.fCamScale, 3);                 // 16:9 as designed
                var viewport = Scene<UIViewport>();                     // its corners over the upper left quarter
                viewport.topLeft.position = camera.ScreenToWorldPoint(new Vector3(0, h, 0));
                // The top-left corner sits at the screen's top-left and the bottom-right at its
                // centre, so the expected rect is x 0, y 0.5, width 0.5, height 0.5, rounded to
                // three places.
                viewport.bottomRight.position = camera.ScreenToWorldPoint(new Vector3(w / 2f, h / 2f, 0));
                Engine.Run(2);
                var view = viewport.GetComponent<Camera>();
                Assert.Equal(new[] { 0f, 0.5f, 0.5f, 0.5f }, new[] { view.rect.x, view.rect.y, view.rect.width, view.rect.height }.Select(v => (float)System.Math.Round(v, 3)));
                // The viewport covers half the screen height, so its orthographic size is half of
                // fullSize.
                Assert.Equal(viewport.fullSize / 2, view.orthographicSize, 3);

                Screen.SetResolution(1024, 768, true);
                Open("Main");
                Engine.Run(1);
                camera = Camera.main;
                // The width is kept fixed, so the size scales with height over width: 10 × (16/9)
                // / (4/3) = 13.333. Global.fCamScale must follow the camera.
                Assert.Equal(13.333f, camera.orthographicSize, 2);      // 4:3 shows the same width
                Assert.Equal(camera.orthographicSize, Global.fCamScale);
                // The original resolution is restored before the stage opens, so the stage runs at
                // its usual aspect.
                Screen.SetResolution(w, h, true);

                PlayStage(1);
                camera = Camera.main;
                camera.GetComponent<CameraTest>().enabled = true;       // the prototype's fox camera, switched on
                Engine.Run(10);
                var fox = GameEngine.Fox.position;
                Assert.Equal(7f, camera.orthographicSize);
                // With CameraTest on, the camera uses size 7 and sits on the fox's x and y at z
                // -15.
                Assert.Equal(new Vector3(fox.x, fox.y, -15), camera.transform.position);
                Assert.Empty(Engine.Exceptions);
            }
            finally { Screen.SetResolution(w, h, true); }
        }

        [Fact]
        public void FpsDisplayDrawsTheFrameTimeAndEffectsRemoveThemselves()
        {
            Boot();
            Engine.Run(120);
            // At 60 frames per second a frame takes 1000 / 60 ≈ 16.67 ms, which is shown as "16.7
            // ms (60 fps)", and it must be the only label drawn.
            Assert.Equal("16.7 ms (60 fps)", GUI.Labels.Single());

            ClearChapter(0, 3);
            var engine = PlayStage(1, 11);
            // With the first ink button chosen, a stroke is drawn at world height -8.5 from x 6 to
            // x 14. Each point is converted to screen space, and one frame runs per mouse event.
            engine.ToggleInk_temp(engine.buttons[0].gameObject);       // a stroke drawn
            Input.PressMouse(Camera.main.WorldToScreenPoint(new Vector3(6, -8.5f))); Engine.Frame();
            foreach (var x in new[] { 8f, 10f, 12f, 14f }) { Input.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(x, -8.5f))); Engine.Frame(); }
            Input.ReleaseMouse(Input.mousePosition); Engine.Frame();
            engine.TogglePlay();
            Engine.Run(3);
            var star = GameEngine.gMapObjects.First(o => o.name == "Star(Clone)_3");
            GameEngine.Fox.SendMessage("OnTriggerEnter2D", star.GetComponent<Collider2D>());
            Engine.Frame();
            var effect = GameObject.Find("StarGetEffect(Clone)");
            Engine.RunSeconds(4.9f);
            Assert.False(effect == null);
            Engine.RunSeconds(0.2f);
            // The star effect removes itself after five seconds: it still exists at 4.9 s and is
            // gone by 5.1 s. The check relies on Unity's overloaded == null for destroyed objects.
            Assert.True(effect == null);                                // five seconds during play

            // Moving the fox down to y -25 makes it fall out of the stage, which spawns the death
            // effect.
            GameEngine.Fox.position = new Vector3(5, -25, 0);           // the fox falls out
            Engine.Run(3);
            var other = GameObject.Find("DeathEffect(Clone)");
            Assert.False(other == null);
            engine.Restart_Dirty();                                     // the stage stopped, the stroke kept
            Engine.RunSeconds(1.5f);
            // Within 1.5 s of the restart the death effect has removed itself, while the drawn
            // stroke is still there for the eraser.
            Assert.True(other == null);
            engine.ToggleInk_temp(engine.eraser.gameObject);
            var dot = GameEngine.gStrokes[0][2];
            Input.MoveMouse(Camera.main.WorldToScreenPoint(dot.transform.position));
            // The mouse is moved over the stroke's third dot before OnMouseDown is sent, with the
            // eraser selected.
            dot.SendMessage("OnMouseDown");
            var erase = GameObject.Find("EraseEffect(Clone)");
            Engine.Run(2);
            Assert.False(erase == null);

            engine.TogglePlay();                                        // a clear takes a point of stamina
            Engine.Run(3);
            GameEngine.Fox.SendMessage("OnTriggerEnter2D", GameEngine.GoalTrigger.GetComponent<Collider2D>());
            Engine.RunSeconds(2.5f);
            engine.Exit();                                              // the level select, ten minutes later: a point back
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "GameScene", 120));
            // If ADScene appears between the stage and the level select, it is closed so the wait
            // below can continue.
            if (Engine.ActiveScene == "ADScene") { Engine.Run(2); Scene<AD_Popup>().Exit(); }   // one exit in ten offers ad removal first
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 120));
            Engine.Run(2);
            // Taking ten minutes of ticks off timeSinceLastSave makes the last save look ten
            // minutes older, which gives back a point of stamina.
            Data.timeSinceLastSave -= System.TimeSpan.FromMinutes(10).Ticks;
            Engine.Run(2);
            var menuEffect = GameObject.Find("ChargeStaminaEffect(Clone)");
            Engine.RunSeconds(4.8f);
            Assert.False(menuEffect == null);
            Engine.RunSeconds(0.2f);
            // The stamina effect likewise lasts about five seconds: it is present at 4.8 s and
            // gone 0.2 s later.
            Assert.True(menuEffect == null);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BackButtonReturnsToThePreviousScene()
        {
            Boot();
            LevelSelect(1).FoxRoom();                                   // the level select's fox room button
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "FoxRoom", 120));
            // BackButton is called through its message name. One frame later the scene must be the
            // one the fox room was opened from.
            Scene<BackButton>().SendMessage("Back");
            Engine.Run(1);
            Assert.Equal("LevelSelect", Engine.ActiveScene);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ChosenFlagIsShownAndSavedForTheCustomMapPlayer()
        {
            Boot();
            Engine.Run(5);
            PopupManager.popupManager.Settings();
            var settings = GameObject.Find("SettingPopup(Clone)").GetComponent<PopupInformation>();
            // ChangeCountry shows SettingMenu[5], the flag list, which clicking a flag hides
            // again.
            PopupManager.popupManager.ChangeCountry(settings);
            Assert.True(settings.SettingMenu[5].activeSelf);

            settings.SettingMenu[5].transform.Find("KR").SendMessage("OnClick");
            Engine.Run(30);
            Assert.Equal("KR", settings.CountryFlag.GetComponent<UISprite>().spriteName);
            Assert.False(settings.SettingMenu[5].activeSelf);
            Assert.Equal("KR", Global.userData.country);

            UserData saved = null;
            // getUserData reports through a callback, so the test runs frames until saved is
            // filled in before reading the stored country.
            Singleton<DBHelper>.Instance.getUserData(Data.pData.GetUUID(), user => saved = user);
            Engine.RunUntil(() => saved != null, 60);
            Assert.Equal("KR", saved.country);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EpilogueCardOffersTheEpilogueOnceTheFifthChapterIsCleared()
        {
            Boot();
            var main = MainScene.mainScene;
            main.TouchStart();
            Engine.Run(2);
            var epilogue = main.EpilogueChapter.GetComponent<ChapterInformation>();
            epilogue.SendMessage("OnClick");
            // Until the fifth chapter is cleared, clicking the epilogue card opens no notice
            // popup.
            Assert.Null(GameObject.Find("NoticePopup(Clone)"));

            // Chapter index 4 is 0-based, so this clears the fifth chapter.
            ClearChapter(4, 3);
            epilogue.SendMessage("OnClick");
            var offer = GameObject.Find("NoticePopup(Clone)").GetComponent<PopupInformation>();
            Assert.Equal(Global.Strings[19][68], offer.txt_StoryDescription.text);
            offer.btn_ViewStory.OnClick();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Main", 120));
            Assert.Equal("StoryScene", Engine.ActiveScene);
            var story = Scene<StoryScene>();
            var captions = Scene<StoryStringManager>();
            Engine.Run(2);
            // The story scene opens on the fifth story with StoryInfo hidden, shows the expected
            // first caption, and sets ChapterStory_5 to 1.
            Assert.True(story.Stories[4].activeSelf);
            Assert.False(story.StoryInfo.activeSelf);
            Assert.Equal(Global.Strings[(int)Global.StringType.CHAVICONTEXT][21], captions.Dialogue.text);
            Assert.Equal(1, PlayerPrefs.GetInt("ChapterStory_5"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}

/*
 * Drives the game end to end through the test world's engine. Each test boots, walks the real menu
 * path into a level, and then presses buttons, fakes touches and sends collision messages. It
 * checks UI state, the static GameEngine fields, saved player data and PlayerPrefs counters. Play
 * and Select take a chapter 1 stage from the main scene through the level select and loading
 * screen into GameScene, after marking every earlier stage of that chapter cleared. Stroke, Tap,
 * Clear and Fall are the actions the tests build on, and they need a running GameEngine. Every
 * test also asserts that the engine recorded no exceptions.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace StellarFox.Tests
{
    /// <summary>Jobs 5–7: the loading screen, playing a level to its clear, and fail, retry, hint, pause, speed, camera,
    /// exit and the next stage.</summary>
    public class PlayTests : World
    {
        // ---- job 5 ----

        [Fact]
        public void LoadingShowsTheStageCardAndOpensTheLevel()
        {
            Boot();
            // Gives stage index 1 of chapter index 0 (stage 1-2) a two-star rating, so the card's
            // first two stars can be checked. Select(2) only marks stage index 0 cleared, with
            // three stars, so this rating is the one the card shows.
            Data.pData.SetLevelClear(0, 1, 2, 0);
            Select(2);
            var loading = Scene<Loading>();
            // One frame lets the loading screen fill its labels before they are read.
            Engine.Frame();

            Assert.Equal("1 - 2", loading.stageNum.text);
            Assert.Equal(Global.Strings[1][2], loading.title.text);
            // The difficulty label is an entry of string table 0 at 72 plus the stored difficulty
            // of chapter index 0, level index 1. It is the same stage as the card.
            Assert.Equal(Global.Strings[0][72 + Global.levelDifficulties[0][1]], loading.txt_Difficulties.text);
            Assert.Equal(new[] { "Img_Star", "Img_Star" }, loading.stars.Take(2).Select(s => s.spriteName));
            // The loading screen moves on to GameScene by itself. 120 is the frame budget for
            // RunUntil.
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene", 120));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LoadingShowsACustomMapsMakerAndSendsANewMapToTheEditor()
        {
            Boot();
            // MainScene.LoadEditor goes through the loading screen. There stageNum shows string
            // 19/1 in place of a stage number before MapEditor opens.
            var main = Scene<MainScene>();                                   // a new map: the editor
            main.TouchStart();
            main.LoadEditor();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Loading", 120));
            Engine.Frame();
            Assert.Equal(Global.Strings[19][1], Scene<Loading>().stageNum.text);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "MapEditor", 120));

            // These globals are set by hand instead of through menus. They make the loading screen
            // treat the next open as a played daily custom map at editor difficulty 2.
            Global.nMode = Global.Mode.CustomMap_Play;                       // a daily map someone made
            Global.LevelType = 2;
            Global.C_Type = Global.CustomMapLevelSelectType.DailyMap;
            Global.nMapEditorDifficulty = 2;
            GameEngine.CurrentCustomMapData = new MapData("m1", "u1", "Fox Hill", "Mina", "KR");
            // The saved daily star count for map "m1" is 2. The card then draws its second star
            // with the custom-level sprite.
            Data.pData.SetDailyStar(2, "m1");
            Open("Loading");
            var loading = Scene<Loading>();
            Engine.Frame();
            Assert.Equal(("Fox Hill", "Mina", "KR"), (loading.Custom_MapName.text, loading.Custom_UserName.text, loading.Custom_Country.spriteName));
            // For a custom map the difficulty label is the fixed string 0/75, not one taken from
            // the level difficulty table.
            Assert.Equal(Global.Strings[0][75], loading.txt_Difficulties.text);
            Assert.Equal("Img_Star_CustomLevel", loading.stars[1].spriteName);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene", 120));
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 6 ----

        [Fact]
        public void PlayingStageOneOneClearsItAndSavesTheStarsOnce()
        {
            var engine = Play(1);
            // The three "Star(Clone)_3" objects are the collectibles this stage loads with. The
            // goal trigger sits at (23, -8).
            Assert.Equal(3, GameEngine.gMapObjects.Count(o => o.name == "Star(Clone)_3"));
            Assert.Equal(new Vector3(23, -8, 0), GameEngine.GoalTrigger.position);

            // Ink 0 from world x 6 to 14 at y = -8.5 gives one press, five moves (7.5, 9, 10.5,
            // 12, 13.5) and a release at 14.
            Stroke(engine, 0, 6, 14);                                         // white ink over the gap
            var dots = GameEngine.gStrokes[0].ToList();
            Assert.True(dots.Count > 10);
            // Every dot of this stroke is a "BlackInk(Clone)_0" object, and the suffix follows ink
            // index 0.
            Assert.All(dots, d => Assert.Equal("BlackInk(Clone)_0", d.name));
            // Each ink starts this stage at 3 and a finished stroke takes one. TotalStrokes counts
            // strokes across play.
            Assert.Equal(2, GameEngine.ink_cnt[0]);
            Assert.Equal(1, PlayerPrefs.GetInt("TotalStrokes"));

            // Picking the eraser and tapping any one dot removes the whole stroke and refunds its
            // ink, 2 back to 3.
            engine.ToggleInk_temp(engine.eraser.gameObject);                  // erase it: the ink comes back
            Tap(dots[3]);
            Engine.Frame();
            // Unity's == on destroyed objects returns true, so this passes once every dot has been
            // destroyed even though the list still holds them.
            Assert.All(dots, d => Assert.True(d == null));
            Assert.Equal(3, GameEngine.ink_cnt[0]);

            Stroke(engine, 1, 6, 14);                                         // blue ink instead
            Assert.Equal(2, GameEngine.ink_cnt[1]);
            // TogglePlay releases the fox. Three frames let bGameStart turn on.
            engine.TogglePlay();
            Engine.Run(3);
            Assert.True(GameEngine.bGameStart);

            var fox = GameEngine.Fox.gameObject;
            // ToList takes a snapshot, so the loop is unaffected by any change a pickup makes to
            // gMapObjects.
            foreach (var star in GameEngine.gMapObjects.Where(o => o.name == "Star(Clone)_3").ToList())
            {
                // A collision is faked by calling the fox's trigger handler directly with the
                // star's collider, which leaves physics out of it.
                fox.SendMessage("OnTriggerEnter2D", star.GetComponent<Collider2D>());
                Engine.Frame();
            }
            Assert.Equal(3, GameEngine.nStars.Count);
            fox.SendMessage("OnTriggerEnter2D", GameEngine.GoalTrigger.GetComponent<Collider2D>());
            // 2.5 seconds in 0.05 second steps is 50 frames. That is time for the clear sequence
            // to bring up its result panel.
            Engine.RunSeconds(2.5f, 0.05f);

            Assert.True(engine.ResultClear.activeSelf);
            Assert.Equal("Img_Star", engine.resultStarUI_3.spriteName);
            Assert.True(engine.ChapterReward_Panel.gameObject.activeSelf);    // the chapter's stars went up: its rewards open
            Assert.Equal(1, PlayerPrefs.GetInt("TotalStagesCleared"));
            Assert.Empty(Engine.Exceptions);

            // The checks after this read back, after a fresh boot, what the run above stored.
            // Stage index 0 has 3 stars and stage index 1 is open.
            Restart();                                                        // what was saved
            Boot();
            Assert.Equal(3, Data.pData.GetLevelRating(0, 0, 0));
            Assert.True(Data.pData.GetLevelAvailability(0, 1, 0));
        }

        // ---- job 7 ----

        [Fact]
        public void FailingThenRetryingDirtyAndFreshOffersTheHintThatAnAdUnlocks()
        {
            // Play(18) is stage 18 of chapter 1, with stages 1-17 marked cleared first.
            var engine = Play(18);
            Stroke(engine, 0, 6, 14);
            // The dot count is kept so the dirty retry can be shown to leave the stroke whole.
            int dots = GameEngine.gStrokes[0].Count;
            var glow = GameObject.Find("GoalEffects").transform.Find("Glow").GetComponent<SpriteRenderer>();

            Fall(engine);
            Assert.True(engine.ResultFail.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("TotalDeaths"));
            Engine.RunSeconds(1.5f, 0.05f);
            // The goal's glow is still at alpha 0 after 1.5 seconds of the failed try.
            Assert.Equal(0f, glow.color.a);                                   // lost in the first second: the goal's glow stays out

            engine.Restart_Dirty();                                           // the stroke stays, the fox is back
            Engine.RunSeconds(1.5f, 0.05f);
            Assert.False(engine.ResultFail.activeSelf);
            // After a dirty restart exactly one fox object exists: the fox is back, not doubled.
            Assert.Single(Engine.All, o => o.name.StartsWith("Player(Clone)"));
            Assert.Equal(dots, GameEngine.gStrokes[0].Count(d => d != null));
            // TotalDirtyRetries goes up by one for each dirty restart.
            Assert.Equal(1, PlayerPrefs.GetInt("TotalDirtyRetries"));

            Fall(engine);
            // No hint offer comes on the fail screen itself. It only appears after the fresh
            // restart below.
            Assert.Null(GameObject.Find("HintADPopup(Clone)"));
            engine.Restart_Fresh();                                           // strokes gone, ink back, and the hint offered
            Engine.RunSeconds(1.5f, 0.05f);
            // A fresh restart empties gStrokes and sets ink 0 back to its starting 3.
            Assert.Empty(GameEngine.gStrokes);
            Assert.Equal(3, GameEngine.ink_cnt[0]);
            var offer = GameObject.Find("HintADPopup(Clone)").GetComponent<PopupInformation>();

            offer.HintAD_btn_WatchAd.OnClick();                               // watching the ad shows the hint
            Engine.RunSeconds(1, 0.05f);
            Assert.True(engine.hintImage.gameObject.activeSelf);
            // Hint purchase flags are zero-based: chapter index 0, stage index 17 is stage 18.
            Assert.True(Data.pData.CheckHintPurchace(0, 17, 0));

            engine.TogglePlay();                                              // the fox of the new try: the glow comes back
            Engine.RunSeconds(1.5f, 0.05f);
            // Once the new try's fox is released, the glow is back at full alpha.
            Assert.Equal(1f, glow.color.a);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ADirtyRestartThatRemakesTheFoxLeavesOnlyTheNewOne()
        {
            var engine = Play(18);
            Stroke(engine, 0, 6, 14);
            engine.TogglePlay();
            Engine.Run(3);
            // Starting the dirty-restart coroutine by name while the fox is in play skips the fail
            // screen. The restart then replaces a live fox.
            engine.StartCoroutine("StartRestart_Dirty");                      // the retry that puts a new fox where the old one is
            Engine.RunSeconds(1.5f, 0.05f);
            var fox = Assert.Single(Engine.All, o => o.name.StartsWith("Player(Clone)"));
            // GameEngine.Fox and the camera's follow target must both point at the surviving fox,
            // or the game would keep tracking a destroyed one.
            Assert.Same(fox.transform, GameEngine.Fox);
            Assert.Same(GameEngine.Fox, Camera.main.GetComponent<CameraMove>().target);
            Assert.Empty(Engine.Exceptions);
        }

        // ---- rules the jobs rest on ----

        [Fact]
        public void BlueStarKeysOpenTheGoalOnlyWhenAllAreTaken()
        {
            Boot();
            // A level is built in code. Objects of type 41 appear in play as "Star2(Clone)_41_..."
            // and serve as the keys below.
            var level = new Level_EX();
            level.Init();
            level.addObject(4, 10, 0);
            level.addObject(10, 10, 41);
            level.addObject(14, 10, 41);
            level.addObject(20, 10, 2);
            Choose(1, 11, level);
            Open("GameScene");
            var engine = Scene<GameEngine>();
            Engine.Run(3);
            var goal = GameEngine.GoalTrigger.GetComponent<CircleCollider2D>();
            // With keys uncollected the goal's collider starts disabled, so reaching it does
            // nothing.
            Assert.False(goal.enabled);

            engine.TogglePlay();
            var keys = GameEngine.gMapObjects.Where(o => o.name.StartsWith("Star2(Clone)_41_")).ToList();
            Assert.Equal(2, keys.Count);
            // The second key is taken first. The goal stays shut after one key and opens only when
            // both are in, whatever the order.
            GameEngine.Fox.SendMessage("OnTriggerEnter2D", keys[1].GetComponent<Collider2D>());
            Engine.Frame();
            Assert.False(goal.enabled);
            GameEngine.Fox.SendMessage("OnTriggerEnter2D", keys[0].GetComponent<Collider2D>());
            Engine.Frame();
            Assert.True(goal.enabled);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ClearingAStageTakesOneStaminaAndTheResultShowsIt()
        {
            var engine = Play(18);
            // One clear spends one stamina point, leaving 4.
            Clear(engine);
            Engine.RunSeconds(5, 0.1f);
            Assert.Equal(4, Data.pData.GetStamina());
            // The result's stamina icons show the spent point at alpha 0.5 and every remaining
            // point at 1.
            Assert.Equal(0.5f, engine.staminas[0].color.a);                  // the spent point greys out
            Assert.All(engine.staminas.Skip(1), s => Assert.Equal(1f, s.color.a));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void DrawingWithAnEmptyInkWarnsAndDrawsNothing()
        {
            var engine = Play(18);
            // Three short strokes with ink 2 (x 6 to 9: one move at 7.5, release at 9) use up its
            // 3 units.
            for (int i = 0; i < 3; i++) Stroke(engine, 2, 6, 9);
            Assert.Equal(0, GameEngine.ink_cnt[2]);
            // The warning is hidden first, so it being shown afterwards can only come from the
            // fourth stroke.
            engine.notEnoughStroke.SetActive(false);

            Stroke(engine, 2, 6, 9);
            Assert.True(engine.notEnoughStroke.activeSelf);
            // The fourth stroke adds nothing: three strokes remain and ink 2 stays at 0.
            Assert.Equal(3, GameEngine.gStrokes.Count);
            Assert.Equal(0, GameEngine.ink_cnt[2]);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheRetryChoiceIsAskedUntilRememberedThenTakenAtOnce()
        {
            var engine = Play(18);
            Stroke(engine, 0, 6, 14);
            engine.RetryMode();                                               // strokes drawn: fresh or dirty?
            // With strokes on the board, RetryMode asks fresh or dirty and pauses the game with
            // timeScale 0 while it waits.
            Assert.True(engine.SelectRetry.activeSelf);
            Assert.Equal(0, Time.timeScale);

            // RetryModeFix with the retry popup's check stores the choice. A later RetryMode then
            // restarts dirty without asking.
            engine.RetryModeFix(engine.retryModeCheck_Retry);                 // "remember", then dirty
            engine.Restart_Dirty();
            Engine.RunSeconds(1.5f, 0.05f);
            Assert.False(engine.SelectRetry.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("TotalDirtyRetries"));

            engine.RetryMode();                                               // remembered: no question, dirty again
            Assert.False(engine.SelectRetry.activeSelf);
            Engine.RunSeconds(1.5f, 0.05f);
            // The second dirty retry ran without the popup, so the counter reads 2 and the stroke
            // is still there.
            Assert.Equal(2, PlayerPrefs.GetInt("TotalDirtyRetries"));
            Assert.NotEmpty(GameEngine.gStrokes[0]);

            engine.HomeButton();                                              // the pause menu shows the choice
            // The menu's check is inactive because the choice was remembered. RetryModeOnOff turns
            // asking back on.
            Assert.False(engine.retryModeCheck_Menu.activeSelf);
            engine.RetryModeOnOff(engine.retryModeCheck_Menu);                // and can ask again
            Assert.True(engine.retryModeCheck_Menu.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RetryWithoutStaminaAsksForStaminaInstead()
        {
            var engine = Play(18);
            // Five stamina uses drain the bar before the fall.
            for (int i = 0; i < 5; i++) Data.UseStamina();
            Fall(engine);
            engine.Restart_Fresh();
            engine.Restart_Dirty();
            Engine.RunSeconds(1.5f, 0.05f);
            // Each of the two restart calls is refused with its own LackStamina popup, 2 in all.
            // The fail result stays up and TotalRetries is not counted.
            Assert.Equal(2, GameEngine.loadedObjects.Count(o => o.name == "LackStamina(Clone)"));
            Assert.True(engine.ResultFail.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("TotalRetries"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PauseMenuShowsAndSavesTheSoundTogglesAndResumes()
        {
            var engine = Play(18);
            engine.HomeButton();
            Assert.True(engine.HomePopup.activeSelf);
            // Opening the pause menu freezes the game with timeScale 0.
            Assert.Equal(0, Time.timeScale);
            var bgm = engine.HomePopup.transform.FindChild("btn_BGM").GetComponent<UIButton>();
            var sfx = engine.HomePopup.transform.FindChild("btn_Sound").GetComponent<UIButton>();
            Assert.Equal("Btn_BGM_On", bgm.normalSprite);

            engine.BGMOnOff(bgm);
            engine.SFXOnOff(sfx);
            // The toggles store their states as the strings "False" in PlayerPrefs and swap the
            // buttons' sprites to the off ones.
            Assert.Equal(("False", "False"), (PlayerPrefs.GetString("BGM"), PlayerPrefs.GetString("SFX")));
            Assert.Equal(("Btn_BGM_Off", "Btn_SoundOff"), (bgm.normalSprite, sfx.normalSprite));

            // Back closes the popup. Half a second is allowed for its close, after which timeScale
            // is 1 again.
            engine.Back(engine.HomePopup);
            Engine.RunSeconds(0.5f, 0.05f);
            Assert.False(engine.HomePopup.activeSelf);
            Assert.Equal(1, Time.timeScale);
            engine.HomeButton();
            // Opening the menu again keeps the sound button's off sprite.
            Assert.Equal("Btn_SoundOff", sfx.normalSprite);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EditorTestPlayRetryResetsItsResultAndItsPauseShowsTheRetryChoice()
        {
            Boot();
            Choose(1, 18);
            // Setting MapEditor_Play makes GameScene use the editor's own clear, fail and pause
            // panels in place of the normal ones.
            Global.nMode = Global.Mode.MapEditor_Play;
            Open("GameScene");
            var engine = Scene<GameEngine>();
            Engine.Run(3);
            engine.TogglePlay();
            Engine.Run(3);
            foreach (var star in GameEngine.gMapObjects.Where(o => o.name == "Star(Clone)_3").ToList())
                GameEngine.Fox.SendMessage("OnTriggerEnter2D", star.GetComponent<Collider2D>());
            Engine.Frame();
            GameEngine.Fox.SendMessage("OnTriggerEnter2D", GameEngine.GoalTrigger.GetComponent<Collider2D>());
            Engine.RunSeconds(2.5f, 0.05f);
            Assert.True(engine.Clear_MapEditor.activeSelf);
            Assert.Equal("Img_Star", engine.resultStarUI_3_MapEditor.spriteName);

            engine.ToggleCamera();                                            // look around, then retry
            engine.Restart_Fresh();
            Engine.RunSeconds(1.5f, 0.05f);
            Assert.Equal(Global.Mode.MapEditor_Play, Global.nMode);
            // After the fresh retry the mode is still MapEditor_Play and the editor result's third
            // star is back to gray.
            Assert.Equal("Img_Star_Gray", engine.resultStarUI_3_MapEditor.spriteName);

            Fall(engine);                                                     // untick "ask" on the fail popup
            Assert.True(engine.Fail_MapEditor.activeSelf);
            // Unticking "ask" on the editor fail popup also shows on the editor pause menu's
            // check. The setting is shared between the two.
            engine.RetryModeOnOff(engine.retryModeCheck_Fail_MapEditor);
            engine.Restart_Fresh();
            Engine.RunSeconds(1.5f, 0.05f);
            engine.HomeButton();
            Assert.True(engine.HomePopup_MapEditor.activeSelf);
            Assert.False(engine.retryModeCheck_Menu_MapEditor.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheCameraKeepsTheFoxInViewFromPlayToTheGoalAndDrawsAgainAtItsSizeAfterARetry()
        {
            var engine = Play(1);
            var cam = engine.LevelCam;
            engine.TogglePlay();
            Engine.RunSeconds(3, 0.05f);
            // The level camera stays at orthographic size 12 while it follows the fox.
            Assert.Equal(12f, cam.orthographicSize);
            InView(cam, GameEngine.Fox.position);                             // the fox at its start, (0, -8)
            // The fox is moved straight onto the goal at (23, -8). One frame lets the camera catch
            // up before the view check.
            GameEngine.Fox.position = GameEngine.GoalTrigger.position;        // rolled on to the goal
            Engine.Frame();
            InView(cam, GameEngine.Fox.position);

            engine.Restart_Fresh();
            Engine.RunSeconds(1.5f, 0.05f);
            // After a fresh retry the camera is back at size 12 for drawing.
            Assert.Equal(12f, cam.orthographicSize);

            Choose(1, 1);                                                     // a level 60 wide: followed to its end
            // Stage 1-1 is widened to 60 units. Sixty frames of 0.1 seconds let the opening pan
            // finish.
            Global.activeLevel.setWidth(60);
            Open("GameScene");
            engine = Scene<GameEngine>();
            Engine.Run(60, 0.1f);
            engine.TogglePlay();
            Engine.RunSeconds(3, 0.05f);
            GameEngine.Fox.position = new Vector3(45, -8, 0);
            Engine.Frame();
            // With the fox at x 45 the camera stops at 60 - 27 = 33, not centered on the fox, yet
            // the fox stays on screen. The last argument is three decimal places of precision.
            Assert.Equal(60 - 27, engine.LevelCam.transform.position.x, 3);
            InView(engine.LevelCam, GameEngine.Fox.position);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// A world point counts as in view when its screen position falls inside the screen's width
        /// and height. Depth is not checked.
        /// </summary>
        static void InView(Camera cam, Vector3 p)
        {
            var s = cam.WorldToScreenPoint(p);
            Assert.InRange(s.x, 0, UnityEngine.Screen.width);
            Assert.InRange(s.y, 0, UnityEngine.Screen.height);
        }

        [Fact]
        public void SpeedAndFreeCameraThenExitGoToTheLevelSelectInPlayMode()
        {
            Boot();
            Choose(1, 1);
            Global.activeLevel.setWidth(60);
            Open("GameScene");
            var engine = Scene<GameEngine>();
            Engine.Run(60, 0.1f);                                             // the view pans in from the level's end

            // GameSpeed switches between timeScale 3 and 1, and the speed button's sprite follows.
            engine.GameSpeed();
            Engine.RunSeconds(0.3f, 0.05f);
            Assert.Equal(3, Time.timeScale);
            Assert.Equal("Btn_Speed_3", engine.speedButton.normalSprite);
            engine.GameSpeed();
            Engine.RunSeconds(0.3f, 0.05f);
            Assert.Equal(1, Time.timeScale);

            engine.ToggleCamera();                                            // drag the view right, as far as the level goes
            Assert.Equal(Global.Mode.Game_Camera, Global.nMode);
            Input.PressMouse(new Vector3(1800, 500));
            Engine.Frame();
            // Dragging left from screen x 1800 to 100 in steps of 100 is 17 moves. It pushes the
            // view right until it stops at 33 on the 60-wide level.
            for (int x = 1700; x >= 100; x -= 100) { Input.MoveMouse(new Vector3(x, 500)); Engine.Frame(); }
            Input.ReleaseMouse(new Vector3(100, 500));
            Engine.Frame();
            Assert.Equal(60 - 27, engine.LevelCam.transform.position.x, 3);
            Assert.Empty(GameEngine.gStrokes);                                // a drag in camera mode draws nothing

            engine.HomeButton();
            // Exit from the pause menu returns to LevelSelect in Normal mode and puts timeScale
            // back to 1, even though the menu had paused it.
            engine.Exit();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "GameScene", 120));
            Assert.Equal("LevelSelect", Engine.ActiveScene);
            Assert.Equal(Global.Mode.Normal, Global.nMode);
            Assert.Equal(1, Time.timeScale);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NextLevelOpensStageOneTwoWithItsGuideStroke()
        {
            var engine = Play(1);
            Clear(engine);
            // NextLevel reloads a scene with the same name, so ActiveScene cannot show the change.
            // Counting the "Scene: GameScene" log lines can.
            int loads = Loads("GameScene");
            engine.NextLevel(engine.nextButton);
            Assert.True(Engine.RunUntil(() => Loads("GameScene") > loads, 120));
            Assert.Equal((1, 2), (Global.selectedChapter, Global.selectedLevel));
            // LatestPlayStage records the stage now opened, 2.
            Assert.Equal(2, PlayerPrefs.GetInt("LatestPlayStage"));
            Engine.Run(3);
            Assert.Equal(new Vector3(26, -8, 0), GameEngine.GoalTrigger.position);
            var guide = GameEngine.gStrokes[0];                               // drawn for the player from (9.15,-15.42) to (23.65,-2.09)
            // The ranges allow for dot spacing along the guide stroke: its leftmost dot and its
            // last dot must sit near the guide's two ends.
            Assert.InRange(guide.Min(d => d.transform.position.x), 9.1f, 9.2f);
            Assert.InRange(guide.Last().transform.position.x, 23.5f, 23.7f);
            Assert.InRange(guide.Last().transform.position.y, -2.2f, -2.0f);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NextChapterAfterTheLastStageNoticesTheChallengeThenTellsTheStory()
        {
            var engine = Play(18);                                            // stages 1-17 cleared before it
            Clear(engine);
            engine.NextLevel(engine.nextButton);
            Engine.RunSeconds(1, 0.05f);

            // After the last stage, NextLevel moves on to chapter 2, stage 1, and
            // LatestPlayChapter becomes 2.
            Assert.Equal((2, 1), (Global.selectedChapter, Global.selectedLevel));
            Assert.Equal(2, PlayerPrefs.GetInt("LatestPlayChapter"));
            // The next level is already loaded into activeLevel and holds an object of type 34 at
            // (10, 2).
            Assert.NotNull(Global.activeLevel.FindObject_type(34, 10, 2));
            var notice = GameObject.Find("NoticeUnlockChallenge");
            Assert.Equal(Global.Strings[0][108], notice.transform.FindChild("txt_Description").GetComponent<UILabel>().text);

            // Yes on the challenge notice leads away from GameScene into StoryScene.
            notice.GetComponent<PopupInformation>().btn_Yes.OnClick();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "GameScene", 120));
            Assert.Equal("StoryScene", Engine.ActiveScene);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheFirstClearOfStageEighteenAsksForAReviewAndYesOpensTheStorePage()
        {
            // The opened-URL record is emptied first, so the check below sees only what this test
            // opens.
            Application.OpenedURLs.Clear();
            Clear(Play(18));
            var question = GameObject.Find("QuestionPopup(Clone)").GetComponent<PopupInformation>();
            Assert.Equal(Global.Strings[0][111], question.transform.FindChild("txt_Description").GetComponent<UILabel>().text);
            // Yes closes the question popup, opens the store page and saves "True" under "Review".
            question.btn_Yes.OnClick();
            Engine.RunSeconds(0.3f);
            Assert.Null(GameObject.Find("QuestionPopup(Clone)"));
            Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.brisavio.stellarfox" }, Application.OpenedURLs);
            Assert.Equal("True", PlayerPrefs.GetString("Review"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AfterARetryTheHintButtonPromptsAndAHintItemShowsTheSolution()
        {
            // Marking the hint tutorial as seen keeps it from taking over the hint button.
            PlayerPrefs.SetString("HintTutorial", "True");                   // the hint tutorial was seen before
            var engine = Play(18);
            engine.Restart_Fresh();
            // 31 seconds after a fresh retry, in 0.5 second steps, the hint menu button shows the
            // use-hint prompt from string 0/98.
            Engine.RunSeconds(31, 0.5f);
            var prompt = engine.menuButtons[2].transform.FindChild("txtBox").FindChild("txt_UseHint").GetComponent<UILabel>();
            Assert.Equal(Global.Strings[0][98], prompt.text);

            Data.pData.AddItem(Items.Hint, 1);
            engine.HintPopup();
            // The hint popup shows the held count of hint items, "1" after adding one.
            Assert.Equal("1", engine.hintPopup.transform.FindChild("txt_SolutionEA").GetComponent<UILabel>().text);
            // Using a hint spends the item, shows the solution image and records the hint for
            // stage index 17 as bought.
            engine.UseHint();
            Assert.True(engine.hintImage.gameObject.activeSelf);
            Assert.Equal(0, Data.pData.GetItemCount(Items.Hint));
            Assert.True(Data.pData.CheckHintPurchace(0, 17, 0));
            Assert.Empty(Engine.Exceptions);
        }

        // ---- helpers ----

        static int Loads(string scene) => Engine.LogLines.Count(l => l == "Scene: " + scene);

        /// <summary>Starts a stage of chapter 1 as a player does, on a save where the stages before it are cleared: tap to
        /// start, the chapter's card, the stage's button in the level select, and the loading screen opens it.</summary>
        GameEngine Play(int level)
        {
            Boot();
            Select(level);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene", 120));
            // Five frames of 0.1 seconds let the level finish setting up before the engine is
            // returned.
            Engine.Run(5, 0.1f);
            return Scene<GameEngine>();
        }

        static void Select(int level)
        {
            // Every stage before the chosen one is saved cleared with 3 stars. For level 18 that
            // is indices 0 to 16.
            for (int l = 0; l < level - 1; l++) Data.pData.SetLevelClear(0, l, 3, 0);
            var main = Scene<MainScene>();
            main.TouchStart();
            main.OnClickChapter(main.chapters[0].GetComponent<ChapterInformation>());
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 120));
            Engine.Run(60);                                                   // the 18 buttons come one by one
            // LevelButton.stageNum is zero-based, so stage n is the button with n - 1. Single
            // fails if none or more than one matches.
            var stage = Object.FindObjectsOfType<LevelButton>().Single(b => b.stageNum == level - 1);
            stage.transform.Find("LevelButton").GetComponent<UIButton>().OnClick();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Loading", 120));
        }

        /// <summary>
        /// World points are turned into screen points through Camera.main, the view the fake finger
        /// presses on.
        /// </summary>
        static Vector3 Screen(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

        /// <summary>Taps an ink button, then draws from x0 to x1 along y = -8.5 with the finger.</summary>
        static void Stroke(GameEngine engine, int ink, float x0, float x1)
        {
            // The ink is chosen through ToggleInk_temp with that ink's button. The path is
            // pressed, moved in 1.5 unit steps while short of x1, and released at x1.
            engine.ToggleInk_temp(engine.buttons[ink].gameObject);
            Input.PressMouse(Screen(x0, -8.5f));
            Engine.Frame();
            for (float x = x0 + 1.5f; x < x1; x += 1.5f)
            {
                Input.MoveMouse(Screen(x, -8.5f));
                Engine.Frame();
            }
            Input.ReleaseMouse(Screen(x1, -8.5f));
            Engine.Frame();
        }

        static void Tap(GameObject target)
        {
            // The pointer is put over the target before OnMouseDown is sent, so anything reading
            // the pointer position sees it over the target.
            Input.MoveMouse(Screen(target.transform.position.x, target.transform.position.y));
            target.SendMessage("OnMouseDown");
        }

        /// <summary>Releases the fox straight into the goal.</summary>
        static void Clear(GameEngine engine)
        {
            engine.TogglePlay();
            Engine.Run(3);
            // No stars are collected first, so the clear is made with whatever rating an empty
            // star count gives.
            GameEngine.Fox.SendMessage("OnTriggerEnter2D", GameEngine.GoalTrigger.GetComponent<Collider2D>());
            Engine.RunSeconds(2.5f, 0.05f);
        }

        /// <summary>Releases the fox and lets it fall out of the level.</summary>
        static void Fall(GameEngine engine)
        {
            engine.TogglePlay();
            Engine.Run(3);
            // The fox is put at (5, -25), below the level. Three frames let the engine register
            // the loss and show the fail result.
            GameEngine.Fox.position = new Vector3(5, -25, 0);
            Engine.Run(3);
        }
    }
}

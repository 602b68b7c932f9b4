/*
 * Drives the menu scenes through their public handlers on a booted game. It checks scene changes,
 * labels drawn from Global.Strings, saved PlayerPrefs and the sounds played. Helpers set up the
 * usual starting points: a save with chapter one cleared, the chapter list reached from the title
 * with its opening popups closed, a first run past the prologue, and the chapter-1 level select
 * with a tutorial stage opened from it. Scene changes are awaited with a frame limit and wrapped
 * in Assert.True, so a scene that never loads fails the test instead of hanging. State that must
 * survive is checked by Restart followed by Boot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace StellarFox.Tests
{
    /// <summary>Issue 9: menus and scenes — prologue, stories and credits (job 2), main menu (3), level select (4),
    /// tutorials (9), network check and update notice (25).</summary>
    public class MenuTests : World
    {
        /// <summary>
        /// Returns entries first through first + count − 1 of one string table. For example,
        /// Table(2, 1, 6) gives Strings[2][1] to Strings[2][6] and skips entry 0.
        /// </summary>
        static string[] Table(int table, int first, int count) => Enumerable.Range(first, count).Select(i => Global.Strings[table][i]).ToArray();

        /// <summary>Starts on a save whose first chapter is cleared with two stars a stage (36 of 54).</summary>
        void BootWithChapterOneCleared()
        {
            // The clear is written to the save, and Restart followed by a second Boot makes the
            // menu start from that saved state. Eighteen stages at two stars give 36 out of 18 × 3
            // = 54.
            Boot();
            ClearChapter(0, 2);
            Restart();
            Boot();
        }

        /// <summary>The title tapped: the chapter list, once the popups that open with it (the update notice, the day's
        /// reward and its attendance card) are closed as the player closes them.</summary>
        static MainScene ChapterList()
        {
            var main = MainScene.mainScene;
            // TouchStart is the title tap, and 1.5 s gives the opening popups time to appear.
            main.TouchStart();
            Engine.RunSeconds(1.5f);
            // Each popup is closed only if it opened, through the null-conditional call, so this
            // works on any save. The reward is claimed before its attendance card is closed.
            Scene<DailyReward>()?.GetDailyReward();
            Engine.Run(1);
            Scene<DailyRewardCheck>()?.Close();
            Scene<UpdateNoticePopup>()?.CloseButton.OnClick();
            Engine.Run(2);
            return main;
        }

        // ---- job 2: prologue, stories, credits ----

        [Fact]
        public void PrologueShowsItsSixCaptionsFromTheStringTableAndEndsInMain()
        {
            // With prologueDone: false the boot lands in the Prologue scene.
            Boot(prologueDone: false);
            Assert.Equal("Prologue", Engine.ActiveScene);
            var prologue = Scene<Prologue>();
            var next = Scene<ToggleNext>();
            Engine.Run(2);

            var captions = new List<string>();
            // Each pass records the caption, presses next and waits up to 1800 frames for either a
            // new caption or a scene change. The cap of ten captions ends the loop if the prologue
            // never leaves.
            while (Engine.ActiveScene == "Prologue" && captions.Count < 10)
            {
                captions.Add(prologue.prologueText.text);
                next.UnHideToggle();                                    // the panel's "next" button
                Engine.RunUntil(() => Engine.ActiveScene != "Prologue" || prologue.prologueText.text != captions[captions.Count - 1], 60 * 30);
            }

            // Six captions are expected, entries 1 to 6 of table 2, and the scene moves on to Main
            // after the last of them.
            Assert.Equal(Table(2, 1, 6), captions);
            Assert.Equal("Long ago, a little fox lived under the stars.", captions[0]);
            Assert.Equal("Main", Engine.ActiveScene);
            Assert.Same(SoundManager.audioResource[0], PrologueSound.BGM.clip);
            Assert.True(PrologueSound.BGM.isPlaying);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StoryListPlaysAnUnlockedStoryWithItsCaptionsMarksItSeenAndReturnsToTheMenu()
        {
            // With chapter one cleared, the chapter-2 story is unlocked and the chapter-3 story
            // stays locked.
            BootWithChapterOneCleared();
            ChapterList();                                              // the chapter list unlocks chapter 2
            PopupManager.popupManager.Settings();
            var setting = GameObject.Find("SettingPopup(Clone)").GetComponent<PopupInformation>();
            setting.Setting_btn_Story.OnClick();
            // SettingMenu[3] is the page that Setting_btn_Story shows, holding one Story_n entry
            // per chapter. A locked entry uses the Btn_Area3_Locked sprite.
            var locked = setting.SettingMenu[3].transform.Find("Story_3").GetComponent<StoryChapter>();   // chapters 2 and 3
            var story2 = setting.SettingMenu[3].transform.Find("Story_2").GetComponent<StoryChapter>();
            Assert.False(locked.Unlock);
            Assert.Equal("Btn_Area3_Locked", locked.GetComponent<UISprite>().spriteName);
            Assert.True(story2.Unlock);
            // An unlocked entry takes its title from entry 6 of the STORY table.
            Assert.Equal(Global.Strings[(int)Global.StringType.STORY][6], story2.ChapterName.text);

            // Clicking the locked entry leaves the game in Main after 60 frames; clicking the
            // unlocked one loads StoryScene.
            locked.SendMessage("OnClick");
            Engine.Run(60);
            Assert.Equal("Main", Engine.ActiveScene);
            story2.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "StoryScene", 120));

            var story = Scene<StoryScene>();
            var captions = Scene<StoryStringManager>();
            // 150 frames let the story scene start and fill its chapter name before the first
            // caption is read.
            Engine.Run(150);
            Assert.Equal(story2.ChapterName.text, story.ChapterName.text);
            Assert.True(story.Stories[0].activeSelf);
            var seen = new List<string> { captions.Dialogue.text };
            // The first caption plus four Change calls gives five captions, which are compared
            // with entries 1 to 5 of CHAVICONTEXT.
            for (int i = 0; i < 4; i++)
            {
                captions.Change();                                      // the story's animation events
                Engine.Run(60);
                seen.Add(captions.Dialogue.text);
            }
            Assert.Equal(Table((int)Global.StringType.CHAVICONTEXT, 1, 5), seen);
            captions.End();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "StoryScene", 120));

            Assert.Equal("Main", Engine.ActiveScene);
            // Ending the story saves ChapterStory_1 as 1, and the next boot reads it into
            // bViewStories[0].
            Assert.Equal(1, PlayerPrefs.GetInt("ChapterStory_1"));
            Restart();
            Boot();
            Assert.Equal(1, Global.bViewStories[0]);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CreditsRollTheirTextsAndCloseBackToTheMenu()
        {
            Boot();
            PopupManager.popupManager.Credit();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Credit", 120));
            var credit = Scene<CreditManager>();
            Engine.RunSeconds(2);

            // The six credit labels are filled from entries 1 to 6 of table 9.
            Assert.Equal(Table(9, 1, 6), credit.Credits.Select(c => c.text));
            // The end marker starts at y = -5; after 2 s it sits at -5 + 1.2 × 2 = -2.6, inside
            // the range.
            Assert.InRange(credit.end.localPosition.y, -5 + 2.3f, -5 + 2.5f);   // 1.2 units a second
            Assert.Same(SoundManager.audioResource[0], PrologueSound.BGM.clip);
            // Exit returns to Main with the prologue music faded to volume 0.
            credit.Exit(credit.closeButton);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Credit", 120));
            Assert.Equal("Main", Engine.ActiveScene);
            Assert.Equal(0f, PrologueSound.BGM.volume);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PrologueReplayedFromTheMenuSkipsBackToTheChapterList()
        {
            Boot();
            // ViewStory(0) replays chapter 1's story, which is the prologue, from the menu.
            PopupManager.popupManager.ViewStory(0);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Prologue", 120));
            var prologue = Scene<Prologue>();
            Engine.Run(2);
            // Skipping leads back to Main with the chapter list showing, and the prologue music is
            // disabled.
            prologue.Skip();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Prologue", 300));

            Assert.Equal("Main", Engine.ActiveScene);
            Assert.Equal(1, Global.mainState);                          // the chapter list, not the title
            Assert.False(PrologueSound.BGM.enabled);
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 3: main menu ----

        [Fact]
        public void MainMenuShowsTheSavedStarsUnlocksChapterTwoAndOpensItsLevelSelect()
        {
            BootWithChapterOneCleared();
            Assert.Equal("Main", Engine.ActiveScene);
            var main = MainScene.mainScene;
            // 30 frames let the title fill its tap-to-start label and start the lobby music.
            Engine.Run(30);
            Assert.Equal(Global.Strings[0][34], main.txt_tapToStart.text);
            Assert.Same(SoundManager.audioResource[67], MainSound.BGM.clip);   // Lobby_BGM
            Assert.True(MainSound.BGM.isPlaying);
            main.TouchStart();
            Engine.Run(60);

            // After the title tap the total shows the saved 36 and chapter 1 shows 36/54. Chapter
            // 2 opens at 0/54 with its Btn_Area2 sprite, and chapter 3 stays locked with its
            // locked sprite.
            Assert.Equal("36", main.totalRating.text);
            Assert.Equal("36/54", main.chapterRating[0].text);
            Assert.False(main.chapters[1].GetComponent<ChapterInformation>().isLock);
            Assert.Equal("Btn_Area2", main.chapters[1].GetComponent<UISprite>().spriteName);
            Assert.Equal("0/54", main.chapterRating[1].text);
            Assert.True(main.chapters[2].GetComponent<ChapterInformation>().isLock);
            Assert.Equal("Btn_Area3_Locked", main.chapters[2].GetComponent<UISprite>().spriteName);

            // A card opens the level select only when it sits in the centre of the list, as the
            // locked-card test shows for chapter 1. So the list is scrolled by -600 first to
            // centre chapter 2.
            Program.Scroll(main.chapterScroll, -600);                   // the list dragged to chapter 2
            main.OnClickChapter(main.chapters[1].GetComponent<ChapterInformation>());
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Main", 120));
            Assert.Equal("LevelSelect", Engine.ActiveScene);
            Assert.Equal(2, Global.selectedChapter);
            // Both selectedChapter and the saved LatestChapter are one-based, so chapter 2 is
            // stored as 2.
            Assert.Equal(2, PlayerPrefs.GetInt("LatestChapter"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ChallengeTabOpensOnlyAfterChapterOneAndUnlocksByAdventureChapters()
        {
            Boot();
            var main = ChapterList();

            // On a fresh save the challenge tab refuses: LevelType stays 0 and a notice shows
            // Strings[0][58].
            main.ChangeGameMode(main.btn_Challenge.gameObject);
            Assert.Equal(0, Global.LevelType);
            var notice = GameObject.Find("NoticePopup(Clone)");
            Assert.Equal(Global.Strings[0][58], notice.transform.Find("txt_Description").GetComponent<UILabel>().text);

            // With chapter one cleared at three stars a stage, the same tap switches to challenge
            // mode and saves LevelType 1. Challenge chapter 1 opens at 0/54, and challenge chapter
            // 2 stays locked because adventure chapter 2 is not cleared.
            ClearChapter(0, 3);
            main.ChangeGameMode(main.btn_Challenge.gameObject);
            Assert.Equal(1, Global.LevelType);
            Assert.Equal(1, PlayerPrefs.GetInt("LevelType"));
            Assert.False(main.challengeChapters[0].GetComponent<ChapterInformation>().isLock);
            Assert.Equal("0/54", main.challengeChapterRating[0].text);
            Assert.True(main.challengeChapters[1].GetComponent<ChapterInformation>().isLock);   // adventure chapter 2 not cleared

            Engine.Run(2);
            // The map-editor mode shows userData.star as its total, here 12, and shows the
            // leaderboard button.
            Global.userData.star = 12;                                  // stars won on custom maps
            main.ChangeGameMode(main.btn_Mapeditor.gameObject);
            Assert.Equal(2, Global.LevelType);
            Assert.Equal("12", main.totalRating.text);
            Assert.True(main.btn_Leaderboard.activeSelf);

            main.ChangeGameMode(main.btn_Adventure.gameObject);
            Assert.Equal(0, Global.LevelType);
            // Back in adventure mode the total is 54: 18 stages at the three stars that
            // ClearChapter(0, 3) gave.
            Assert.Equal("54", main.totalRating.text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LockedOrOffCentreChapterCardsDoNotOpenTheLevelSelect()
        {
            Boot();
            var main = ChapterList();

            // On a fresh save chapter 2 is locked, so centring and clicking it shows AreaLockPopup
            // instead, with Strings[0][11] as its fifth label.
            Program.Scroll(main.chapterScroll, -600);
            main.OnClickChapter(main.chapters[1].GetComponent<ChapterInformation>());
            Engine.Run(60);
            Assert.Equal("Main", Engine.ActiveScene);
            var lockPopup = GameObject.Find("AreaLockPopup(Clone)").GetComponent<PopupInformation>();
            Assert.Equal(Global.Strings[0][11], lockPopup.AreaLockStrings[4].text);

            // Chapter 1 is unlocked, but after the scroll it is off centre, so clicking it opens
            // nothing either.
            main.OnClickChapter(main.chapters[0].GetComponent<ChapterInformation>());
            Engine.Run(60);
            Assert.Equal("Main", Engine.ActiveScene);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StaminaSlotsDimTheMissingPointsShowTheSurplusAndLightARefill()
        {
            Boot();
            // Each UseStamina call takes one of the five points. Saving, restarting and booting
            // make the menu draw from the saved count.
            Data.pData.UseStamina();
            Data.pData.UseStamina();                                    // 3 of 5
            Player_IO.Save();
            Restart();
            Boot();
            var main = MainScene.mainScene;
            // Missing points dim from the first slot onward: with 3 of 5 points, slots 0 and 1 sit
            // at alpha 0.5.
            Assert.Equal(new[] { .5f, .5f, 1f, 1f, 1f }, main.staminas.Select(s => s.color.a));
            Assert.False(main.staminas[1].transform.Find("Glow").gameObject.activeSelf);

            // Moving the last-save time ten minutes back lets the clock give one point back, and
            // two frames let the menu show it.
            Data.timeSinceLastSave -= TimeSpan.FromMinutes(10).Ticks;   // ten minutes on the clock: a point comes back
            Engine.Run(2);
            // Slot 1 refills and lights its Glow, a single copy of chargeStaminaEffect is spawned
            // under it, and bGetStamina ends up false.
            Assert.Equal(new[] { .5f, 1f, 1f, 1f, 1f }, main.staminas.Select(s => s.color.a));
            Assert.True(main.staminas[1].transform.Find("Glow").gameObject.activeSelf);
            Assert.Single(main.staminas[1].GetComponentsInChildren<Transform>(), t => t.name == main.chargeStaminaEffect.name + "(Clone)");
            Assert.False(Global.bGetStamina);

            // 4 + 4 = 8 points, three over the cap of 5. All slots stay full, overStamina shows +3
            // and the slot grid moves to x = -43.
            Data.pData.AddStamina(4);                                   // 8: three over the cap
            Player_IO.Save();
            Restart();
            Boot();
            main = MainScene.mainScene;
            Assert.True(main.overStamina.activeSelf);
            Assert.Equal("+3", main.staminaText.text);
            Assert.Equal(-43f, main.staminaGrid.localPosition.x);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SmallMenuButtonsOpenTheFoxRoomTheEditorThePopupAndTheLinks()
        {
            Boot();
            var main = ChapterList();
            var sfx = Global.SFX.Played;

            // FreeSolution toggles its popup. Opening adds the popup to loadedObjects and plays
            // sound 18; closing removes it and plays sound 46.
            main.FreeSolution();
            Assert.True(main.FreeSolution_Popup.activeSelf);
            Assert.Same(main.FreeSolution_Popup, Global.loadedObjects.Last());
            Assert.Same(SoundManager.audioResource[18], sfx.Last());
            main.FreeSolution();
            Assert.False(main.FreeSolution_Popup.activeSelf);
            Assert.Empty(Global.loadedObjects);
            Assert.Same(SoundManager.audioResource[46], sfx.Last());

            // The outside links are read back from Application.OpenedURLs and from the screens
            // recorded for the social platform.
            main.OpenYoutubeTutorial();
            Assert.Equal("https://youtu.be/cDeqrnWcKGg", Application.OpenedURLs.Last());
            main.OpenLeaderBoard();
            Assert.EndsWith("leaderboards", UnityEngine.SocialPlatforms.SocialStandIn.ScreensShown.Last());

            // The fox room sets mainState to 4 and records Main as the previous scene, which its
            // back button returns to.
            main.FoxRoom();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Main", 120));
            Assert.Equal("FoxRoom", Engine.ActiveScene);
            Assert.Equal(4, Global.mainState);
            Assert.Equal("Main", Engine.BuildScenes[Global.nPreviousScene]);

            Scene<BackButton>().SendMessage("Back");                    // the fox room's back button
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main", 120));
            Engine.Run(2);
            main = MainScene.mainScene;
            // LoadEditor goes through Loading with a new level of the default width 45, in
            // MapEditor_New mode, with mainState 5 and sCurrentFile set to None.
            main.LoadEditor();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Main", 120));
            Assert.Equal("Loading", Engine.ActiveScene);
            Assert.Equal((Global.Mode.MapEditor_New, 5, "None"), (Global.nMode, Global.mainState, Global.sCurrentFile));
            Assert.Equal(45, Global.activeLevel.width);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Loading", 120));
            Assert.Equal("MapEditor", Engine.ActiveScene);

            Engine.Run(2);
            MapEditor.mapEditor.Exit();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main", 120));
            Engine.Run(2);
            // ExitGame only raises quitRequested, and the flag is reset so it does not carry into
            // later tests.
            MainScene.mainScene.ExitGame();
            Assert.True(Application.quitRequested);
            Application.quitRequested = false;
        }

        [Fact]
        public void CentredChapterCardAndItsDotAreHighlightedAndLabelsComeFromTheStringTables()
        {
            Boot();
            var main = ChapterList();
            var labels = Scene<StringManager>();
            // The labels come from entries 1 to 3 of table 3 and entries 1 to 2 of table 19. The
            // latest-level label uses entry 112 of table 19.
            Assert.Equal(Table(3, 1, 3), labels.MainSceneString.Select(l => l.text));
            Assert.Equal(Table(19, 1, 2), labels.MapEditorChapterName.Select(l => l.text));
            Assert.Equal(Global.Strings[19][112], labels.latestLevel.text);

            var card = main.chapters[2].GetComponent<BoxCollider2D>();
            // 1.1 s gives the highlight time to settle before its scales are read.
            Program.Scroll(main.chapterScroll, -1150);                  // the scroll brings chapter 3 to the centre
            Engine.RunSeconds(1.1f);
            // The centred card shows its SelectParticle and grows to scale 1.2. Its dot grows to
            // 1.4 at full alpha, while the other dots stay at scale 1 and alpha 0.5.
            Assert.True(card.transform.Find("SelectParticle").GetComponent<ParticleSystemRenderer>().enabled);
            Assert.Equal(1.2f, card.transform.localScale.x, 3);
            Assert.Equal(1.4f, main.chapterDots[2].transform.localScale.x, 3);
            Assert.Equal(1f, main.chapterDots[2].GetComponent<UISprite>().alpha);
            Assert.Equal(.5f, main.chapterDots[0].GetComponent<UISprite>().alpha);
            Assert.Equal(1f, main.chapterDots[0].transform.localScale.x);

            // Scrolling 1250 the other way moves chapter 3 off centre; after 0.6 s its card is
            // back at scale 1 without particles.
            Program.Scroll(main.chapterScroll, 1250);
            Engine.RunSeconds(0.6f);
            Assert.False(card.transform.Find("SelectParticle").GetComponent<ParticleSystemRenderer>().enabled);
            Assert.Equal(1f, card.transform.localScale.x, 3);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>A first start: the prologue skipped, into the title.</summary>
        MainScene FirstRunTitle()
        {
            Boot(prologueDone: false);
            Scene<Prologue>().Skip();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main", 300));
            // One more frame lets the title scene start before MainScene.mainScene is read.
            Engine.Frame();
            return MainScene.mainScene;
        }

        [Fact]
        public void FirstRunTapToStartLoadsTheTutorialStageOneOne()
        {
            var main = FirstRunTitle();
            // On a first run the start collider is still off at 10 s and is on by 11.5 s, so it is
            // enabled somewhere in between.
            Engine.RunSeconds(10);
            Assert.False(main.startCollider.enabled);                   // not before the title animation ends
            Engine.RunSeconds(1.5f);
            Assert.True(main.startCollider.enabled);

            // The first-run tap loads stage 1_1 straight away, with a fox in its level, instead of
            // opening the chapter list. The game then reaches GameScene as chapter 1, stage 1,
            // adventure mode.
            main.TouchStart();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Loading", 120));
            Assert.Equal("1_1", Global.sCurrentFile);
            Assert.True(Global.activeLevel.PlayerExists());
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Loading", 120));
            Assert.Equal("GameScene", Engine.ActiveScene);
            Assert.Equal((1, 1, 0), (Global.selectedChapter, Global.selectedLevel, Global.LevelType));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FirstRunStartColliderStaysOffOnceTheChapterListIsShown()
        {
            FirstRunTitle();
            Engine.RunSeconds(11.5f);
            MainScene.mainScene.TouchStart();                           // the tutorial stage, left uncleared
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene", 300));
            Engine.Run(2);
            // Exiting the stage leads to LevelSelect, and Back leads to the chapter list in Main.
            GameEngine.engine.Exit();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 120));
            Engine.Run(2);
            Scene<LevelManager>().Back();                               // back on the chapter list
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main", 120));
            Engine.Frame();
            var main = MainScene.mainScene;
            // Twelve seconds is past the point where a first-run title would turn its collider on.
            // On the chapter list neither the start collider nor the tap-to-start fade comes on.
            Engine.RunSeconds(12);

            Assert.False(main.startCollider.enabled);
            Assert.False(main.tapToStart.GetComponent<TweenAlpha>().enabled);
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 4: level select ----

        /// <summary>From the chapter list into the level select of chapter 1.</summary>
        static LevelManager OpenChapterOne()
        {
            var main = ChapterList();
            // Chapter 1 is in the centre when the list opens, so it is clicked without scrolling.
            main.OnClickChapter(main.chapters[0].GetComponent<ChapterInformation>());
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 120));
            Engine.Run(60);                                             // the 18 buttons come one by one
            return Scene<LevelManager>();
        }

        [Fact]
        public void LevelSelectShowsTheStageStarsAndStartsTheStage()
        {
            Boot();
            // This records two stars for the first stage of chapter 1, both indices zero-based.
            // The button then shows two lit stars and one grey star.
            Data.pData.SetLevelClear(0, 0, 2, 0);
            Player_IO.Save();
            OpenChapterOne();

            var buttons = UnityEngine.Object.FindObjectsOfType<LevelButton>();
            Assert.Equal(LevelLoader.GetTotalLevels(), buttons.Length); // one per stage file of the chapter
            Assert.Equal(Enumerable.Range(1, 18).Select(n => n.ToString()),   // stage i is the file 1_i
                buttons.OrderBy(b => b.stageNum).Select(b => b.LevelText.text));
            // stageNum is zero-based while the labels run from 1 to 18, so stage 0 is labelled 1,
            // is unlocked and shows no lock.
            var stage = Assert.Single(buttons, b => b.stageNum == 0);
            Assert.Equal("1", stage.LevelText.text);
            Assert.True(stage.unlocked);
            Assert.False(stage.img_Lock.activeSelf);
            Assert.Equal(new[] { "Img_Star", "Img_Star", "Img_Star_Gray" },
                new[] { stage.Star1, stage.Star2, stage.Star3 }.Select(s => s.GetComponent<UISprite>().spriteName));

            // The stage starts through Loading with 1_1, and the latest chapter and stage are
            // saved one-based.
            stage.transform.Find("LevelButton").GetComponent<UIButton>().OnClick();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "LevelSelect", 120));
            Assert.Equal("Loading", Engine.ActiveScene);
            Assert.Equal("1_1", Global.sCurrentFile);
            Assert.True(Global.activeLevel.PlayerExists());
            Assert.Equal(1, PlayerPrefs.GetInt("LatestPlayStage"));
            Assert.Equal(1, PlayerPrefs.GetInt("LatestPlayChapter"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LevelSelectWithoutStaminaOffersStaminaAndItsOtherButtonsLeave()
        {
            Boot();
            // Five uses empty the stamina, so the stage tap opens the LackStamina popup and the
            // game stays in the level select.
            for (int i = 0; i < 5; i++) Data.pData.UseStamina();
            var levels = OpenChapterOne();
            var stage = UnityEngine.Object.FindObjectsOfType<LevelButton>().Single(b => b.stageNum == 0);
            stage.transform.Find("LevelButton").GetComponent<UIButton>().OnClick();
            Engine.Run(60);
            Assert.Equal("LevelSelect", Engine.ActiveScene);
            Assert.NotNull(GameObject.Find("LackStamina(Clone)"));

            levels.StoryScene();                                        // chapter 1's story is the prologue
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "LevelSelect", 120));
            Assert.Equal("Prologue", Engine.ActiveScene);
            // bViewPrologue is set, and skipping this prologue returns to LevelSelect, not to Main
            // as the replay from the menu does.
            Assert.True(Global.bViewPrologue);
            Scene<Prologue>().Skip();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Prologue", 300));
            Assert.Equal("LevelSelect", Engine.ActiveScene);

            Engine.Run(2);
            levels = Scene<LevelManager>();
            // Back leads to Main with the chapter list, mainState 1.
            levels.Back();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "LevelSelect", 120));
            Assert.Equal("Main", Engine.ActiveScene);
            Assert.Equal(1, Global.mainState);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void UGuiLevelListMakesAButtonPerLevelFileAndPlaysTheClickedOne()
        {
            Boot();
            OpenChapterOne();
            var list = Scene<LevelSelect>();

            // LevelSelect builds a second list under Panel, with one UI Button per stage file,
            // labelled from Level 0.
            var buttons = list.Panel.GetComponentsInChildren<UnityEngine.UI.Button>();
            Assert.Equal(LevelLoader.GetTotalLevels(), buttons.Length);
            Assert.Equal("Level 0", buttons[0].GetComponentInChildren<UnityEngine.UI.Text>().text);
            // buttons[1] plays 1_2 with selectedLevel 2 and reaches GameScene within one frame,
            // without the Loading scene.
            buttons[1].onClick.Invoke();
            Engine.Run(1);
            Assert.Equal("GameScene", Engine.ActiveScene);
            Assert.Equal(("1_2", 2), (Global.sCurrentFile, Global.selectedLevel));
            Engine.Run(5, 0.1f);
            Assert.Equal(new Vector3(26, -8, 0), GameEngine.GoalTrigger.position);  // 1_2's map

            // Exit returns to LevelSelect, and its Back Button leads to Main within one frame.
            GameEngine.engine.Exit();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 120));
            Engine.Run(1);
            GameObject.Find("Back Button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Engine.Run(1);
            Assert.Equal("Main", Engine.ActiveScene);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LevelSelectBackButtonSitsByTheScreenShape()
        {
            // The screen size is saved and restored in finally, so a failed assertion cannot leave
            // other tests running at 4:3.
            var (w, h) = (Screen.width, Screen.height);
            try
            {
                Boot();
                OpenChapterOne();
                var back = Scene<LevelSelectBackPos>();
                Assert.Equal(0f, back.transform.position.y, 3);         // 16:9
                Screen.SetResolution(1024, 768, true);
                Engine.Run(1);
                // At 1024×768 the back button sits at y = -3.13, checked to two decimals.
                Assert.Equal(-3.13f, back.transform.position.y, 2);     // 4:3 moves it down
            }
            finally { Screen.SetResolution(w, h, true); }
        }

        // ---- job 9: tutorials ----

        /// <summary>Adventure stage 1-level started from the level select: its tutorial manager and engine, the title shown.</summary>
        static (Tutorial, GameEngine) TutorialStage(int level)
        {
            // Stage n is the button with stageNum n − 1. Two frames in GameScene let the tutorial
            // manager start while the title card is still up.
            OpenChapterOne();
            UnityEngine.Object.FindObjectsOfType<LevelButton>().Single(b => b.stageNum == level - 1)
                .transform.Find("LevelButton").GetComponent<UIButton>().OnClick();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene", 300));
            Engine.Run(2);
            return (Scene<Tutorial>(), GameEngine.engine);
        }

        /// <summary>
        /// Tapping LoadingFrame dismisses the title card, and a stage's tutorial shows after that.
        /// </summary>
        static void TapTheTitle() => GameObject.Find("LoadingFrame").GetComponent<UIButton>().OnClick();

        [Fact]
        public void StagePageTutorialPagesThroughItsTextsAndTheFirstHintTutorialIsSavedAsSeen()
        {
            Boot();
            // Chapter index 0 and stage index 3 mean the fourth stage of chapter 1; one star there
            // opens stage 5.
            Data.pData.SetLevelClear(0, 3, 1, 0);                       // stage 4 cleared: stage 5 open
            var (tuto, engine) = TutorialStage(5);
            Assert.True(tuto.buttons[4].gameObject.activeSelf);          // the tutorial's replay button

            TapTheTitle();
            Assert.True(tuto.tutoPanel.activeSelf);
            Assert.Same(tuto.tutoPanel, GameEngine.loadedObjects.Last());
            // While the tutorial panel is open and tracked in loadedObjects, drawing is off.
            Assert.False(engine.bDraw);
            Assert.Equal(Table(5, 1, 4), tuto.TutorialText.Select(t => t.text));
            Assert.Equal("Tuto_YellowInk1", tuto.TutorialImage[0].spriteName);
            // One second after the tap, sound 57 has played.
            Engine.RunSeconds(1);
            Assert.Same(SoundManager.audioResource[57], Global.SFX.Played.Last());

            var right = tuto.nextButton_Right.GetComponent<UIButton>();
            // Three right clicks go from page 1 to page 4, the last page: only the fourth text
            // shows, the right arrow hides and the left arrow shows.
            for (int i = 0; i < 3; i++) right.OnClick();
            Assert.Equal(new[] { false, false, false, true }, tuto.TutorialText.Select(t => t.gameObject.activeSelf));
            Assert.False(tuto.nextButton_Right.activeSelf);
            Assert.True(tuto.nextButton_Left.activeSelf);
            // One left click goes back to page 3 and brings the right arrow back.
            tuto.nextButton_Left.GetComponent<UIButton>().OnClick();
            Assert.Equal(new[] { false, false, true, false }, tuto.TutorialImage.Select(t => t.gameObject.activeSelf));
            Assert.True(tuto.nextButton_Right.activeSelf);

            // Closing removes the panel from loadedObjects and turns drawing back on.
            tuto.Close();
            Assert.Empty(GameEngine.loadedObjects);
            Assert.True(engine.bDraw);

            engine.HintPopup();                                         // the hint button, the first time
            var hint = GameObject.Find(tuto.HintTuto.name + "(Clone)");
            Assert.Equal(Global.Strings[5][29], hint.transform.Find("txt_Tuto_1").GetComponent<UILabel>().text);
            // The first hint saves HintTutorial as True, and after a reboot this is read into
            // bIsFirstHint.
            Assert.Equal("True", PlayerPrefs.GetString("HintTutorial"));
            hint.transform.Find("btn_Close").GetComponent<UIButton>().OnClick();
            Engine.Run(60);
            Assert.Null(GameObject.Find(tuto.HintTuto.name + "(Clone)"));

            Restart();
            Boot();
            Assert.True(Global.bIsFirstHint);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AnimatedTutorialOfStageOneOneUnlocksToolsPhaseByPhaseAndEnds()
        {
            Boot();
            var (tuto, engine) = TutorialStage(1);
            // Stage 1-1 uses the animated tutorial, so every tool button starts disabled.
            Assert.True(tuto.bAnimationTuto);
            Assert.All(tuto.buttons, b => Assert.False(b.enabled));     // every tool locked

            TapTheTitle();
            Engine.Run(1);
            // Its panel holds seven pages, texts 1 to 7 of table 16, and only the first page
            // starts active.
            var shown = GameObject.Find("Tutorial_1-1(Clone)").GetComponent<TutorialPanel>();
            Assert.Equal(Table(16, 1, 7), shown.Tutorial_text.Select(t => t.text));
            Assert.Equal(new[] { true, false, false, false, false, false, false }, shown.Tutorials.Select(t => t.activeSelf));
            var unlocked = new List<int[]>();
            // After each of phases 1 to 6, the loop records which of buttons 0 to 12 are enabled.
            // The expected sets are none, none, button 5 three times, then buttons 0 and 5.
            for (int phase = 1; phase < 7; phase++)
            {
                shown.NextTutorial();                                   // the engine as the player follows each step
                unlocked.Add(Enumerable.Range(0, 13).Where(b => tuto.buttons[b].enabled).ToArray());
            }
            Assert.Equal(new[] { new int[0], new int[0], new[] { 5 }, new[] { 5 }, new[] { 5 }, new[] { 0, 5 } }, unlocked);

            // The seventh NextTutorial ends the tutorial: the panel hides, every button is enabled
            // and drawing comes on.
            shown.NextTutorial();
            Assert.True(shown.bTutorialEnd);
            Assert.False(shown.gameObject.activeSelf);
            Assert.All(tuto.buttons, b => Assert.True(b.enabled));
            Assert.True(engine.bDraw);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ChallengeTutorialAppearsOnceChapterOneIsClearedAndIsSavedAsSeen()
        {
            BootWithChapterOneCleared();
            var main = ChapterList();

            // With chapter one cleared, the chapter list opens the challenge tutorial on its first
            // page, text Strings[16][25], with the adventure tab disabled and only the challenge
            // tab usable.
            var popup = GameObject.Find("ChallengeTutorial(Clone)").GetComponent<ChallengeTutorial>();
            Assert.Equal(Global.Strings[16][25], popup.txt_Tuto_1.text);
            Assert.True(popup.Tuto_1.activeSelf);
            Assert.False(main.btn_Adventure.enabled);
            Assert.True(main.btn_Challenge.enabled);
            main.ChangeGameMode(main.btn_Challenge.gameObject);        // the highlighted tab
            // Tapping that tab moves the popup to step 1 and its second page.
            Assert.Equal(1, popup.step);
            Assert.True(popup.Tuto_2.activeSelf);
            popup.Next();                                               // the second page
            Engine.Run(1);

            // Next closes the popup, enables the adventure tab again, empties loadedObjects and
            // saves ChallengeTutorial as True, so the popup is not shown again after a reboot.
            Assert.Null(GameObject.Find("ChallengeTutorial(Clone)"));
            Assert.True(main.btn_Adventure.enabled);
            Assert.Empty(Global.loadedObjects);
            Assert.Equal("True", PlayerPrefs.GetString("ChallengeTutorial"));
            Restart();
            Boot();
            ChapterList();
            Assert.Null(GameObject.Find("ChallengeTutorial(Clone)"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PrototypeAnimationTutorialShowsItsTextThenPointsAtPlay()
        {
            Boot();
            TutorialStage(1);
            var anim = Scene<AnimationTutorial>();
            // StartTutorial_1 sets its text, keeps button 0 disabled and keeps button 1 hidden.
            // After 2.2 s the indicator appears and button 0 is enabled.
            anim.StartTutorial_1();
            Assert.Equal("여우는 중력에 의해서 움직여요.", anim.text.text);
            Assert.False(anim.buttons[0].enabled);
            Assert.False(anim.buttons[1].gameObject.activeSelf);
            Engine.RunSeconds(2.2f);
            Assert.True(anim.indicator.gameObject.activeSelf);
            Assert.True(anim.buttons[0].enabled);
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 25: network check and update notice ----

        [Fact]
        public void TapToStartShowsTheUpdateNoticeUntilDoNotAskIsTicked()
        {
            Boot();
            var main = MainScene.mainScene;
            main.TouchStart();
            Engine.Run(2);

            // The update notice opens as the first loaded popup, parented to UI_Camera. Its title
            // and description come from table 19 and its tick-box label from Strings[0][61].
            var notice = GameObject.Find("UpdateNoticePopup(Clone)").GetComponent<UpdateNoticePopup>();
            Assert.Same(notice.gameObject, Global.loadedObjects[0]);
            Assert.Same(GameObject.Find("UI_Camera").transform, notice.transform.parent);
            Assert.Equal(Global.Strings[19][29], notice.Title.text);
            Assert.Equal(Global.Strings[19][28], notice.Descript_2.text);
            Assert.Equal(Global.Strings[0][61], notice.DoNotAskAgain.text);
            // Ticking the box shows its Check child and saves DoNotAsk as True.
            notice.DoNotAsk.OnClick();
            Assert.True(notice.DoNotAsk.transform.Find("Check").gameObject.activeSelf);
            Assert.Equal("True", PlayerPrefs.GetString("DoNotAsk"));
            // Clicking the picture closes the notice and switches to map-editor mode, LevelType 2.
            notice.NoticeImage.OnClick();                               // the picture advertises the map editor
            Engine.Run(1);
            Assert.Null(GameObject.Find("UpdateNoticePopup(Clone)"));
            Assert.Equal(2, Global.LevelType);

            // After a reboot the saved tick keeps the notice from opening on the title tap.
            Restart();
            Boot();
            MainScene.mainScene.TouchStart();
            Engine.Run(2);
            Assert.Null(GameObject.Find("UpdateNoticePopup(Clone)"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NetworkPopupClosesAfterTwoFailedChecksAndOnlineCategoriesNeedTheNetwork()
        {
            Boot();
            // MapEditorButtons[3] is the daily-map button, used once offline and once online.
            var dailyMap = MainScene.mainScene.MapEditorButtons[3].gameObject;
            PopupManager.popupManager.Shop(0);                          // a popup that needs the network
            // Online, the shop stays open for 16 s and no notice appears.
            Engine.RunSeconds(16);
            var shop = GameObject.Find("ShopPopup(Clone)");
            Assert.NotNull(shop);
            Assert.Null(GameObject.Find("NoticePopup(Clone)"));
            shop.GetComponent<PopupInformation>().Shop_btn_Exit.OnClick();
            Engine.RunSeconds(0.5f);

            PopupManager.popupManager.Shop(0);
            // Setting STELLARFOX_OFFLINE to 1 makes the network checks fail. The finally block
            // clears it so later tests run online.
            Environment.SetEnvironmentVariable("STELLARFOX_OFFLINE", "1");
            try
            {
                Engine.RunSeconds(6);
                // The shop is read at 6 s and again at 11 s. It survives one failed check, then
                // closes, leaving the disconnect notice, Strings[0][25], as the only loaded popup.
                Assert.NotNull(GameObject.Find("ShopPopup(Clone)"));     // one failed check is not enough
                Engine.RunSeconds(5);
                Assert.Null(GameObject.Find("ShopPopup(Clone)"));
                var notice = GameObject.Find("NoticePopup(Clone)");
                Assert.Equal(Global.Strings[0][25], notice.transform.Find("txt_Description").GetComponent<UILabel>().text);
                Assert.Single(Global.loadedObjects);

                // Offline, the daily-map button keeps the game in Main and adds a second
                // disconnect notice.
                MainScene.mainScene.CustomMapLevelSelect(dailyMap);
                Engine.Run(60);
                Assert.Equal("Main", Engine.ActiveScene);
                Assert.Equal(2, Global.loadedObjects.Count);            // a second disconnect notice
            }
            finally { Environment.SetEnvironmentVariable("STELLARFOX_OFFLINE", null); }

            // Back online, the same button opens the level select in CustomMap_Play mode with the
            // DailyMap type and saves LatestCustomType as 4.
            MainScene.mainScene.CustomMapLevelSelect(dailyMap);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "Main", 120));
            Assert.Equal("LevelSelect", Engine.ActiveScene);
            Assert.Equal((Global.Mode.CustomMap_Play, Global.CustomMapLevelSelectType.DailyMap), (Global.nMode, Global.C_Type));
            Assert.Equal(4, PlayerPrefs.GetInt("LatestCustomType"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}

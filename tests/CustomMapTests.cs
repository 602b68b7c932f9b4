using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Firebase.Database;
using UnityEngine;
using Xunit;

namespace StellarFox.Tests
{
    /// <summary>Issue 8: the map editor (job 19), publishing a map (job 20) and the custom-map lists (job 21).</summary>
    public class CustomMapTests : World
    {
        // ---- job 19: map editor ----

        [Fact]
        public void MapBuiltInTheEditorIsAutosavedAndReopened()
        {
            Boot();
            var ed = OpenEditor();
            Assert.True(ed.panels[0].activeSelf);                     // a new map opens on its settings
            ed.ToggleSettings();

            Press(0, -10);                                           // paint a floor by dragging, erase one brick
            for (int x = 1; x <= 10; x++) Drag(x, -10);
            Release(10, -10);
            ed.ToggleEraser(PaletteButton("ToggleEraser").transform);
            // World x 5 is level cell 9, the cell asserted empty after reopening.
            Live("Brick(Clone)").First(b => b.transform.position.x == 5).SendMessage("OnMouseDown");
            Engine.Frame();
            ed.ToggleBrushPanel();                                   // an angle block, turned once
            ed.ToggleEditObject_temp(PaletteButton("AngleGround"));
            ed.RotateBrush();
            Tap(11, -10);

            ed.ToggleObjectMode(GameObject.Find("btn_ObjectMode").transform);
            Place(ed, "Obj_Fox", 0, -9);
            Place(ed, "Obj_Goal", 10, -9);
            Place(ed, "Obj_Star", 2, -8);
            Assert.Equal("Obj_Star", ed.History.Last().GetComponent<HistorySlot>().objName);
            ed.History.Last().SendMessage("OnClick");               // the recent-objects bar picks the star again
            Tap(4, -8);
            ed.History.Last().SendMessage("OnClick");
            Tap(6, -8);

            Place(ed, "Obj_Warp_Orange", 14, -9);
            Place(ed, "Obj_Warp_Blue", 20, -6);                      // placed and selected: link it to the orange one
            ed.SetWarpLink(); Tap(14, -9); ed.SetWarpLink();
            Place(ed, "Obj_Orb_Blue", 14, -13);
            Place(ed, "Obj_WaterJet", 18, -13);
            Tap(14, -13);                                            // select the orb, link it to the jet
            ed.SetWarpLink(); Tap(18, -13); ed.SetWarpLink();
            Tap(18, -13);                                            // select the jet: rotate (up-right to right), switch off
            ed.RotateObject();
            ed.ToggleObject();
            Place(ed, "Obj_Orb_Light", 8, -6);                       // the light orb turns the middle star black
            ed.SetStarType(); Tap(4, -8); ed.SetStarType();
            Tap(10, -9);                                             // move the goal two cells right
            ed.ToggleObjectMove();
            Press(10, -9); Drag(11, -9); Drag(12, -9); Release(12, -9);
            ed.ToggleObjectMove();
            Place(ed, "Obj_Magnet", 16, -5);                         // placed, then deleted
            ed.RemoveObject();

            ed.ToggleSettings();
            ed.ChangeBackground(GameObject.Find("List_Background_4"));   // under water: gravity 0.3, drag 0.5
            ed.slider_clones.value = 1f; ed.ChangeClones();
            ed.ChangeInkCount_Plus(GameObject.Find("Ink_Plus_1"));
            ed.ToggleSettings();
            ed.GridOnOff(ed.MenuButtons[2]);
            ed.SFXOnOff(ed.MenuButtons[1]);
            Assert.False(ed.GridButton.activeSelf);
            Assert.Equal("False", PlayerPrefs.GetString("SFX"));

            Engine.RunSeconds(30, 0.5f);                             // the 30 s autosave
            Assert.True(File.Exists(MapFile("WIP.xml")));
            ed.Exit();
            Engine.Frame();
            Assert.Equal("Main", Engine.ActiveScene);

            ed = OpenEditor();                                       // the editor again: the work in progress is back
            var level = Global.activeLevel;
            Assert.Equal("WIP.xml", Global.sCurrentFile);
            // World (x, y) is level cell (x + 4, 2 - y). The floor painted at world x 0 to 10, y
            // -10 is cells 4 to 14 of row 12: eleven cells less the erased one at cell 9, so ten.
            Assert.Equal(10, Enumerable.Range(4, 11).Count(x => level.FindObject_type(x, 12, 1) != null));
            Assert.Null(level.FindObject_type(9, 12, 1));
            Assert.NotNull(level.FindObject_type(15, 12, (int)GameEngine.Objects.AngleBlock_DownRight));
            Assert.NotNull(level.FindObject_type(4, 11, 0));
            // The goal, moved from world x 10 to 12, is in cell (16, 11).
            Assert.NotNull(level.FindObject_type(16, 11, 2));
            // Stars at world x 2, 4 and 6 sit in cells 6, 8 and 10 of row 10. The middle one,
            // changed by the light orb, holds type 69; the others hold 3.
            Assert.Equal(new[] { 3, 69, 3 }, new[] { 6, 8, 10 }.Select(x => level.GetCell(x, 10).Objects.Single().type));
            var orange = level.FindObject_type(18, 11, 14);
            var blue = level.FindObject_type(24, 8, 15);
            // The blue warp at world (20, -6) is cell (24, 8) and the orange one at (14, -9) is
            // cell (18, 11). The link lists blue's id and cell, then orange's.
            Assert.Equal(new[] { blue.id, 24, 8, orange.id, 18, 11 }, level.GetWarpLink(blue.id));
            var jet = level.FindObject_type(22, 15, 63);
            var link = Assert.Single(level.FindObject_type(18, 15, 62).linkedObjects);
            // The orb at world (14, -13) is cell (18, 15), and the jet at (18, -13) is cell (22,
            // 15).
            Assert.Equal((jet.id, 22, 15, 63), (link.id, link.x, link.y, link.type));
            // The light orb at world (8, -6) is cell (12, 8). The magnet's cell (20, 7) is empty
            // because the magnet was removed.
            Assert.NotNull(level.FindObject_type(12, 8, 81));
            Assert.Null(level.FindObject_type(20, 7, 55));
            // These are the settings made above: the under-water background, the clone slider at
            // 1, and one ink plus.
            Assert.Equal((0.3f, 0.5f, 9, 4, 3), (level.fGravity, level.fDrag, level.nCloneCount, level.nInkAmount[1], level.nTerrain));
            Assert.Equal(0, ed.StarCount);

            ed.TogglePlay();                                         // three stars, a fox and a goal: play-test
            Engine.Frame();
            Assert.Equal("GameScene", Engine.ActiveScene);
            Assert.Equal(Global.Mode.MapEditor_Play, Global.nMode);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EditorKeepsItsToolAfterAFailedStarSwapAndRefusesPlayTestWithoutThreeStars()
        {
            Boot();
            var ed = OpenEditor();
            ed.ToggleSettings();
            ed.ToggleObjectMode(GameObject.Find("btn_ObjectMode").transform);
            Place(ed, "Obj_Fox", 0, -9);
            Place(ed, "Obj_Goal", 10, -9);
            Place(ed, "Obj_Star", 2, -8);
            Place(ed, "Obj_Star", 4, -8);
            ed.TogglePlay();                                          // two stars: the notice instead of the play-test
            Engine.Frame();
            Assert.Equal("MapEditor", Engine.ActiveScene);
            Assert.True(ed.Popup_Notice.activeSelf);
            ed.PopupDisable();

            Place(ed, "Obj_Orb_Light", 8, -6);
            ed.SetStarType(); Tap(4, -8); ed.SetStarType();          // (8,10) now holds a black star
            Place(ed, "Obj_Star", 4, -8);                             // and a star on top of it
            Tap(8, -6);                                               // the light orb again: swap within the stack
            ed.SetStarType();
            Tap(4, -8);
            var stack = ed.objectSelectGrid.GetComponentsInChildren<UIButton>();
            Assert.Equal(2, stack.Length);
            stack[0].OnClick(); stack[0].OnClick();                   // pick one, confirm: its swap finds the other kind there
            Assert.Equal(-3, Global.btnSelected);                     // a swap that cannot be made leaves the star-change tool on
            Tap(14, -4);                                              // a tap on an empty cell places nothing
            // World (14, -4) is cell (18, 6).
            Assert.Null(Global.activeLevel.GetCell(18, 6));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BrushesOpenedStraightFromTheSettingsAndClosedLeaveTheEditorPainting()
        {
            Boot();
            var ed = OpenEditor();                                   // a new map opens on its settings
            ed.ToggleBrushPanel();                                   // the brushes over them, then closed
            ed.ToggleBrushPanel();
            Tap(3, -10);
            // World (3, -10) is cell (7, 12), so the brush still paints after its panel was opened
            // over the settings and closed.
            Assert.NotNull(Global.activeLevel.GetCell(7, 12));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EditorSavesKeepTheMapBeingEdited()
        {
            Boot();
            var ed = OpenEditor();
            ed.ToggleSettings();
            Tap(3, -10);
            ed.Save();                                                // the first save, before any autosave
            // Read back from the file, so this checks what was saved rather than what is in
            // memory.
            Assert.NotNull(((Level_EX)Level_IO.LoadLevel(Global.sCurrentFile)).FindObject_type(7, 12, 1));
            ed.AutoSave();                                            // saved again after the work in progress
            ed.Save();
            string saved = Global.sCurrentFile;

            ed.ToggleSettings();                                      // a wider map: the editor reopens on it
            ed.slider_mapsize.value = 0.5f; ed.ChangeMapSize();
            ed.ToggleSettings();
            Engine.Frame();
            ed = Scene<MapEditor>();
            Engine.Run(2);
            // A slider at 0.5 gives width 90, twice the 45 of a new map checked below.
            Assert.Equal(90, Global.activeLevel.width);
            ed.ToggleCamera();                                        // the camera pans over the wider map
            Press(20, -9); Drag(10, -9); Release(10, -9);
            ed.ToggleCamera();
            Assert.Equal(23, ed.LevelCam.transform.position.x);
            // Cell (64, 12) lies past a 45-wide map, so finding it after reopening shows that the
            // wider size was kept.
            Tap(60, -10);
            ed.Exit();
            Engine.Frame();

            ed = OpenEditor();
            Assert.Equal(90, Global.activeLevel.width);
            Assert.NotNull(Global.activeLevel.FindObject_type(64, 12, 1));

            ed.NewMapPopup();                                         // a new map: the work in progress is dropped
            // The click arrives after the next frame's Update, so NewMap is checked in that order
            // too.
            ClickAfterUpdate(ed, ed.NewMap);
            Engine.Run(2);
            Assert.Equal(45, Global.activeLevel.width);
            Assert.False(Global.activeLevel.PlayerExists() || File.Exists(MapFile("WIP.xml")));
            // ?. makes a missing file fail NotNull instead of throwing.
            Assert.NotNull(((Level_EX)Level_IO.LoadLevel(saved))?.FindObject_type(7, 12, 1));   // the saved level stays
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 20: publish and share ----

        [Fact]
        public void PlayTestedMapIsPublishedToTheStoreWithAShareLink()
        {
            var engine = BuildAndPublish("Fox Valley");

            var map = Store("maps").Children.Single();
            Assert.Equal(("Fox Valley", "Foxy", "KR", Data.pData.GetUUID()),
                ((string)map.Child("mapname").Value, (string)map.Child("username").Value, (string)map.Child("country").Value, (string)map.Child("userid").Value));
            var uploaded = Path.Combine(dataPath, "firebase", "storage", "maps", map.Key + ".xml");
            Assert.Equal(File.ReadAllText(MapFile(map.Key + ".xml")), File.ReadAllText(uploaded));
            // Split gives one more piece than there are matches: three stars of type 3 give four
            // pieces.
            Assert.Equal(3, File.ReadAllText(uploaded).Split("<type>3</type>").Length - 1);
            Assert.Equal("Foxy", Store("users/" + Data.pData.GetUUID() + "/username").Value);
            // %3D is a URL-encoded '=', so the link carries mapid=<key> inside an encoded
            // parameter.
            Assert.Contains("mapid%3D" + map.Key, PopupManager.popupManager.ShareURL.text);   // the upload ended: the share popup
            Assert.Equal(engine.Share_MapEditor, GameEngine.loadedObjects.Last());
            Assert.False(engine.WaitingPanel.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AnotherPlayerOpensTheShareLinkAtStartUpPlaysAndRatesTheMap()
        {
            BuildAndPublish("Fox Valley");
            // This is set before the other player boots, so the link is there at start-up. It is
            // cleared in finally so that later tests start without it.
            Environment.SetEnvironmentVariable("STELLARFOX_LINK", PopupManager.popupManager.ShareURL.text);
            try
            {
                AsAnotherPlayer(() =>
                {
                    Assert.Equal("Loading", Engine.ActiveScene);          // the linked map, downloaded, is played
                    Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene"));
                    var engine = Scene<GameEngine>();
                    Engine.Run(5);
                    Assert.Equal(("Fox Valley", "Foxy"), (engine.txt_StageName_Custom.text, engine.txt_Creator.text));
                    ClearStage(engine);
                    Assert.Contains(engine.Popup_Rating, GameEngine.loadedObjects);
                    engine.DisLike();
                    Assert.Equal(5, Data.pData.GetStamina());               // a linked map costs no stamina
                    var map = Store("maps").Children.Single();
                    // One play and one DisLike, with no like.
                    Assert.Equal((1L, 0L, 1L), ((long)map.Child("playcount").Value, (long)map.Child("good").Value, (long)map.Child("bad").Value));
                    Assert.Empty(Engine.Exceptions);
                });
            }
            finally { Environment.SetEnvironmentVariable("STELLARFOX_LINK", null); }
        }

        // ---- job 21: custom-map lists ----

        [Fact]
        public void AnotherPlayerFindsThePublishedMapFavouritesPlaysAndRatesIt()
        {
            BuildAndPublish("Fox Valley");
            AsAnotherPlayer(() =>
            {
                var lm = OpenList("LatestMap");
                var row = Assert.Single(Rows(lm));
                // PlayTime shows the play count: 0 here, and 1 in the daily ranking after one play
                // counted.
                Assert.Equal(("Fox Valley", "Foxy", "KR", "0"), (row.MapName.text, row.Creator.text, row.Country.spriteName, row.PlayTime.text));

                row.GetComponent<UIButton>().OnClick();              // downloaded and previewed
                Engine.Frame();
                Assert.True(Global.bPreviewMap);
                Assert.True(Global.activeLevel.PlayerExists());
                Assert.True(lm.CustomBackground.gameObject.activeSelf);
                lm.FavoriteMap();
                Assert.Equal("CustomLevelLikeBtn_Active", lm.PreviewButtons[0].normalSprite);

                lm.LoadLevel_CustomMap();                            // played: Loading, then the level
                Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Loading"));
                Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene"));
                var engine = Scene<GameEngine>();
                Engine.Run(5);
                ClearStage(engine);
                Assert.True(engine.ResultClear.activeSelf);
                Assert.Contains(engine.Popup_Rating, GameEngine.loadedObjects);   // rated once
                engine.Like();
                // One less than the 5 left after a linked map, so a map played from the list costs
                // one point.
                Assert.Equal(4, Data.pData.GetStamina());
                engine.ShareScreenshot();                            // shared from the result: the link names the map
                Assert.Contains("mapid%3D" + Global.currentMapid, PopupManager.popupManager.ShareURL.text);

                var map = Store("maps").Children.Single();
                // Each is 1: one play, one Like, and all three stars taken.
                Assert.Equal((1L, 1L, 1L), ((long)map.Child("playcount").Value, (long)map.Child("good").Value, (long)map.Child("perfectclear").Value));
                var user = Store("users/" + Data.pData.GetUUID());
                Assert.Equal(3L, user.Child("star").Value);
                Assert.Equal(map.Key, user.Child("clearmap/0/mapid").Value);

                lm = OpenList("Favorites");   // the favourite is listed, with its likes
                row = Assert.Single(Rows(lm));
                // One like and no dislike show as 1 and 100%.
                Assert.Equal(("Fox Valley", "1", "100%"), (row.MapName.text, row.Like.text, row.Rating.text));
                Assert.True(row.Favorite);
                Assert.Empty(Engine.Exceptions);
            });
        }

        [Fact]
        public void FavouritesFollowEachMapAddedAndRemoved()
        {
            Boot();
            Seed("Map A"); Seed("Map B");
            var lm = OpenList("LatestMap");
            var rows = Rows(lm);
            Click(Row(rows, "Map A")); lm.FavoriteMap();
            Click(Row(rows, "Map B")); lm.FavoriteMap();
            Click(Row(rows, "Map A")); lm.FavoriteMap();             // A taken off again
            // A on, B on, A off leaves only B, both locally and in the store's favorites/0.
            Assert.Equal(new[] { Row(rows, "Map B").mapid }, Global.userData.favorites.Select(f => f.mapid));
            Assert.Equal(Row(rows, "Map B").mapid, Store("users/" + Data.pData.GetUUID() + "/favorites/0/mapid").Value);

            lm = OpenList("Favorites");
            Assert.Equal(new[] { "Map B" }, Rows(lm).Select(r => r.MapName.text));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AMapAlreadyDownloadedIsPreviewedFromItsFile()
        {
            Boot();
            Seed("Cave");
            var lm = OpenList("LatestMap");
            var row = Rows(lm).Single();
            Click(row);                                               // downloaded
            Assert.True(File.Exists(MapFile(row.mapid)));
            // An empty level, so PlayerExists below proves the map was read again.
            Global.activeLevel = new Level_EX();

            lm = OpenList("LatestMap");  // the list again: the map is on the device
            Click(Rows(lm).Single());
            Assert.True(Global.activeLevel.PlayerExists());
            Assert.True(Global.bPreviewMap);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void DailyMapsAreListedAfterEachResetWithTheirCountdown()
        {
            Boot();
            string id = Seed("Sunrise");
            var lm = OpenList("DailyMap");  // the first visit of the day resets the daily stars
            Assert.Equal(new[] { "Sunrise" }, Rows(lm).Select(r => r.MapName.text));
            var reset = (string)Store("daily/time").Value;
            Assert.Equal(reset, Data.pData.GetDailyResetTimeString());
            // The difference in ticks, as a TimeSpan, is the time left until the stored reset.
            var left = new TimeSpan(Data.pData.GetDailyResetTime() - DateTime.Now.Ticks);
            Assert.InRange(left.TotalHours, 0, 33);
            Assert.EndsWith(Global.Strings[19][94], lm.Daily_RemainTime.text);
            var shown = TimeSpan.ParseExact(lm.Daily_RemainTime.text.Substring(0, 8), @"hh\:mm\:ss", null);
            // The label's first eight characters are hh:mm:ss. left.Hours drops whole days, as hh
            // does, and two seconds of slack cover the frames run since.
            Assert.InRange((new TimeSpan(left.Hours, left.Minutes, left.Seconds) - shown).TotalSeconds, -2, 2);

            Data.pData.SetDailyStar(2, id);                          // stars earned today stay while the day lasts
            lm = OpenList("DailyMap");
            Assert.Equal("Img_Star_CustomLevel", Rows(lm).Single().Stars[1].spriteName);

            // The stored reset is a yyyyMMddHHmmss string. Adding one day to it puts the server in
            // the next day, so opening the list resets again.
            string tomorrow = DateTime.ParseExact(reset, "yyyyMMddHHmmss", null).AddDays(1).ToString("yyyyMMddHHmmss");
            FirebaseDatabase.DefaultInstance.RootReference.Child("daily/time").SetValueAsync(tomorrow);   // the next day on the server
            lm = OpenList("DailyMap");
            // After that reset not even the first star is lit, and the map's daily stars read 0.
            Assert.NotEqual("Img_Star_CustomLevel", Rows(lm).Single().Stars[0].spriteName);
            Assert.Equal(0, Data.pData.GetDailyStar(id));
            Assert.Equal(tomorrow, Data.pData.GetDailyResetTimeString());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MyMapsAndTheRankingsListWhatTheStoreHolds()
        {
            Boot();
            Seed("Mine", playcount: 1, maker: Data.pData.GetUUID());
            Seed("Popular", playcount: 9);
            string quiet = Seed("Quiet", playcount: 2);
            var lm = OpenList("MyMap");
            Assert.Equal(new[] { "Mine" }, Rows(lm).Select(r => r.MapName.text));
            Assert.Equal("(1/40)", lm.TitlePanel_Default.transform.Find("txt_ListEA").GetComponent<UILabel>().text);

            lm = OpenList("GloryHall");  // most played on top, with the first badge
            var rows = Rows(lm);
            Assert.Equal(new[] { "Popular", "Quiet", "Mine" }, rows.Select(r => r.MapName.text));
            // Each row shows the badge at its own rank index: 0 for the first, 1 for the second
            // and 2 for the third.
            Assert.True(rows[0].Ranking[0].activeSelf && rows[1].Ranking[1].activeSelf && rows[2].Ranking[2].activeSelf);

            Singleton<DBHelper>.Instance.PlayCountup(quiet);         // today's plays rank the daily list
            lm.DailyRanking(GameObject.Find("btn_Daily"));
            Engine.Frame();
            Assert.Equal(new[] { "Quiet" }, Rows(lm).Select(r => r.MapName.text));
            Assert.Equal("1", Rows(lm).Single().PlayTime.text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RandomMapsAreSearchedByDifficulty()
        {
            Boot();
            Seed("Easy one", playcount: 3, perfect: 3);
            Seed("Fresh one");
            Seed("Hard one", playcount: 4, perfect: 0);
            Global.nMapEditorDifficulty = 0;
            var lm = OpenList("RandomLevel");
            // Difficulty 0 lists only "Easy one" (3 plays, 3 perfect), 2 only "Hard one" (4 plays,
            // none perfect), and 1 only the unplayed "Fresh one".
            Assert.Equal(new[] { "Easy one" }, Rows(lm).Select(r => r.MapName.text));
            lm.SelectDifficulties(lm.DifficultyButtons[2].gameObject);
            Engine.Frame();
            Assert.Equal(new[] { "Hard one" }, Rows(lm).Select(r => r.MapName.text));
            // The chosen difficulty is kept in PlayerPrefs.
            Assert.Equal(2, PlayerPrefs.GetInt("SetDifficulty"));
            lm.SelectDifficulties(lm.DifficultyButtons[1].gameObject);
            Engine.Frame();
            Assert.Equal(new[] { "Fresh one" }, Rows(lm).Select(r => r.MapName.text));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StaminaInTheListRelightsEverySlotGainedAndInfiniteStaminaPlays()
        {
            Boot();
            Seed("Meadow");
            for (int i = 0; i < 5; i++) Data.pData.UseStamina();
            var lm = OpenList("LatestMap");
            // Five points used leave every slot dimmed to alpha 0.5.
            Assert.All(lm.staminas, s => Assert.Equal(0.5f, s.color.a));
            Data.pData.AddStamina();                                 // two points come in while the list is open:
            Data.timeSinceLastSave -= TimeSpan.FromMinutes(10).Ticks;   // one given, then one back with the clock
            Engine.Run(2);
            // Two points back light two slots, the last two: alpha 1 at indexes 3 and 4.
            Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 1f, 1f }, lm.staminas.Select(s => s.color.a));

            // Both points are used again, so only the infinite stamina lets the map load.
            for (int i = 0; i < 2; i++) Data.pData.UseStamina();
            Data.pData.SetInfStamina(true);                          // a day of infinite stamina, no points left
            Click(Rows(lm).Single());
            lm.LoadLevel_CustomMap();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Loading"));
            Assert.Empty(Engine.Exceptions);
        }

        // ---- helpers ----

        static string MapFile(string name) => Path.Combine(Application.persistentDataPath, "Levels", "CustomMap", name);

        /// <summary>
        /// g &amp;&amp; skips objects that Unity has destroyed but the list still holds.
        /// </summary>
        static IEnumerable<GameObject> Live(string prefix) => GameEngine.gMapObjects.Where(g => g && g.name.StartsWith(prefix));

        /// <summary>
        /// .Result waits for the read, so the value is there when the assert runs.
        /// </summary>
        static DataSnapshot Store(string path) => FirebaseDatabase.DefaultInstance.RootReference.Child(path).GetValueAsync().Result;

        /// <summary>The editor from the main menu (MainScene.LoadEditor: a new map that picks up the work in progress).</summary>
        static MapEditor OpenEditor()
        {
            Menu().LoadEditor();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "MapEditor"));
            Engine.Run(2);
            return Scene<MapEditor>();
        }

        /// <summary>The main menu, once it has started: tapped to start where the title shows, then on its map-editor tab
        /// (through the update notice, which points there, where it opens).</summary>
        static MainScene Menu()
        {
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main"));
            Engine.Run(2);
            var main = Scene<MainScene>();
            // Tapped only while the title still waits for a tap; otherwise the menu is already
            // past it.
            if (main.startCollider.enabled) { main.TouchStart(); Engine.Frame(); }
            var notice = Scene<UpdateNoticePopup>();
            // The update notice, when shown, leads to the map-editor tab itself; otherwise the tab
            // is picked with its button.
            if (notice != null) notice.NoticeImage.OnClick(); else main.ChangeGameMode(main.btn_Mapeditor.gameObject);
            return main;
        }

        /// <summary>The palette button of that name (objects panel for "Obj_…", brushes panel for the rest).</summary>
        static GameObject PaletteButton(string name) =>
            MapEditor.mapEditor.panels[name.StartsWith("Obj_") ? 2 : 1].transform.Find(name).gameObject;

        /// <summary>A tap on the grid cell at world (x, y): press, a frame, release, a frame.</summary>
        static void Tap(int x, int y) { Press(x, y); Release(x, y); }

        static void Press(int x, int y) { Input.PressMouse(Screen(x, y)); Engine.Frame(); }

        static void Drag(int x, int y) { Input.MoveMouse(Screen(x, y)); Engine.Frame(); }

        static void Release(int x, int y) { Input.ReleaseMouse(Screen(x, y)); Engine.Frame(); }

        // the screen point inside the cell that the editor's (int) casts take to world (x, y)
        static Vector3 Screen(int x, int y) =>
            Camera.main.WorldToScreenPoint(new Vector3(x + (x < 0 ? -0.4f : 0.4f), y + (y < 0 ? -0.4f : 0.4f)));

        /// <summary>A button click that arrives after the scripts' Update of the next frame (as NGUI's event camera may deliver it).</summary>
        static void ClickAfterUpdate(MonoBehaviour on, Action click)
        {
            // The coroutine yields once, so the click runs in the next frame, after Update, and
            // Frame runs that frame before this returns.
            on.StartCoroutine(AfterUpdate(click));
            Engine.Frame();
        }

        static IEnumerator AfterUpdate(Action click) { yield return null; click(); }

        static void Place(MapEditor ed, string button, int x, int y)
        {
            ed.ToggleObjectPanel();
            ed.ToggleEditObject_temp(PaletteButton(button));
            Tap(x, y);
        }

        static GameObject Fox => GameObject.Find("Player(Clone)_0");

        // the engine reports the fox entering the stars and the goal, after Play
        static void ClearStage(GameEngine engine)
        {
            engine.TogglePlay();
            Engine.Frame();
            // ToList fixes the set first, because a frame between entries may change gMapObjects,
            // which Live reads lazily.
            foreach (var thing in Live("Star(Clone)").Concat(Live("Goal(Clone)")).ToList())
            {
                Fox.SendMessage("OnTriggerEnter2D", thing.GetComponent<Collider2D>());
                Engine.Frame();
            }
            Engine.RunSeconds(3, 0.1f);
        }

        /// <summary>Player one: builds a small map in the editor (a floor, the fox, the goal, three stars), leaves and comes
        /// back to it, play-tests and clears it, picks a country and publishes it under that name.</summary>
        GameEngine BuildAndPublish(string name)
        {
            Boot();
            var ed = OpenEditor();
            ed.ToggleSettings();
            Press(0, -10);
            for (int x = 1; x <= 10; x++) Drag(x, -10);
            Release(10, -10);
            ed.ToggleObjectMode(GameObject.Find("btn_ObjectMode").transform);
            Place(ed, "Obj_Fox", 0, -9);
            Place(ed, "Obj_Goal", 10, -9);
            foreach (var x in new[] { 2, 4, 6 }) Place(ed, "Obj_Star", x, -8);
            // Left and opened again before the play-test, so the map played and published is the
            // work in progress picked up again.
            ed.Exit();
            Engine.Frame();
            ed = OpenEditor();
            ed.TogglePlay();
            Engine.Frame();
            var engine = Scene<GameEngine>();
            Engine.Run(5);
            ClearStage(engine);
            Assert.True(engine.Clear_MapEditor.activeSelf);
            engine.ChangeCountry();
            engine.flagSetting.transform.Find("KR").SendMessage("OnClick");
            engine.PublishMap();                                     // a new player: the name first
            // A player with no name yet gets the name popup first; the map-name popup comes only
            // after SetUserName.
            Assert.Equal(engine.SetUserName_MapEditor, GameEngine.loadedObjects.Last());
            engine.ChangeUserName();
            engine.UserName.value = "Foxy";
            engine.SetUserName();
            Assert.True(engine.SetMapName_MapEditor.activeSelf);
            Assert.Equal("Foxy's Level 1", engine.customMapName.text);
            engine.nameSpace.value = name;
            engine.SetCustomMapName();
            Engine.Frame();
            return engine;
        }

        /// <summary>A map published as SetCustomMapName does (record, level file, upload), by a player "Maker".</summary>
        static string Seed(string name, int playcount = 0, int perfect = 0, string maker = "maker")
        {
            var level = new Level_EX();
            level.Init();
            level.addObject(4, 10, 0);
            level.addObject(20, 10, 2);
            var db = Singleton<DBHelper>.Instance;
            string key = db.GetNewMapKey();
            db.UpdateNewMap(new MapData(key, maker, name, "Maker", "JP") { playcount = playcount, perfectclear = perfect }, key);
            // Global.activeLevel is kept and put back, so seeding leaves the scene's level as it
            // was.
            var active = Global.activeLevel;
            Level_IO.sFileName = key + ".xml";
            Level_IO.SaveLevel(level, false);
            StorageHelper.UploadMap(key, MapFile(key + ".xml"));
            // Only the uploaded copy stays, so a device has to download the map as it would
            // another player's. The preview-from-file test relies on this.
            File.Delete(MapFile(key + ".xml"));
            Global.activeLevel = active;
            return key;
        }

        /// <summary>The custom-map list from the main menu (MainScene.CustomMapLevelSelect); from a played map or a list,
        /// back to the menu first (the result's exit, past an ad, then the list's back button).</summary>
        static LevelManager OpenList(string button)
        {
            // Each step back runs only in the scene it belongs to, so a list can be opened from a
            // played map, an ad, another list or the menu.
            if (Engine.ActiveScene == "GameScene") Scene<GameEngine>().Exit();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "GameScene"));
            Engine.Run(2);
            if (Engine.ActiveScene == "ADScene") { Scene<AD_Popup>().Exit(); Engine.Run(3); }
            if (Engine.ActiveScene == "LevelSelect") Scene<LevelManager>().Back();
            var main = Menu();
            main.CustomMapLevelSelect(main.MapEditorButtons.Single(b => b.name == button).gameObject);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect"));
            Engine.Run(2);
            return Scene<LevelManager>();
        }

        static List<CustomLevelButton> Rows(LevelManager lm) => lm.CustomMapButtons.Select(b => b.GetComponent<CustomLevelButton>()).ToList();

        static CustomLevelButton Row(List<CustomLevelButton> rows, string name) => rows.Single(r => r.MapName.text == name);

        static void Click(CustomLevelButton row)
        {
            row.GetComponent<UIButton>().OnClick();
            Engine.Frame();
        }

        /// <summary>Another player's device: a new install (its own save, settings and local maps) on the same cloud store.</summary>
        void AsAnotherPlayer(Action play)
        {
            Restart();
            // A fresh install: no save, no local maps, no settings and another device id, on the
            // same store.
            File.Delete(Path.Combine(dataPath, "PlayerData.json"));
            Directory.Delete(Path.Combine(dataPath, "Levels"), true);
            PlayerPrefs.DeleteAll();
            SystemInfo.deviceUniqueIdentifier = "stand-in-device-0002";
            try
            {
                Boot();
                play();
            }
            finally { SystemInfo.deviceUniqueIdentifier = "stand-in-device-0001"; }
        }
    }
}

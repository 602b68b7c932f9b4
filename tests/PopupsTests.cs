using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace StellarFox.Tests
{
    /// <summary>Issue 6: settings, language, account, notices and the sister-project pieces (jobs 10, 18, 27, 28).</summary>
    public class PopupsTests : World, IDisposable
    {
        public PopupsTests()
        {
            SocialStandIn.Reset();
            Application.OpenedURLs.Clear();
            WWW.Requests.Clear();
            NotificationManager.Scheduled.Clear();
            UniAndroidPermission.Requests.Clear();
            AndroidJavaClass.StaticCalls.Clear();
            ToastMessage.Shown.Clear();
            UnityEngine.Purchasing.StandInStore.Reset();
            // Cleared so that only an exit "Yes" pressed in this test can set it.
            Application.quitRequested = false;
        }

        /// <summary>
        /// Runs after every test, so one test's changes to sign-in and permissions cannot leak into
        /// the next.
        /// </summary>
        void IDisposable.Dispose()
        {
            SocialStandIn.Reset();
            // Requests are allowed again before the re-grant below, so that the request can
            // succeed even when a test has turned requests off.
            UniAndroidPermission.AllowRequests = true;
            // The permission test revokes write storage; granting it back here lets later tests
            // boot straight past the permission notice.
            if (!UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
                UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, null, null);
            // An explicit interface member cannot be called by its simple name, so this call
            // reaches a different Dispose, not this method again.
            Dispose();
        }

        /// <summary>The main menu with its popup manager, after a start.</summary>
        PopupManager Main()
        {
            // Boot has to leave the engine in the main menu; the assertion stops a test early, at
            // the true cause, if the start failed.
            Boot();
            Assert.Equal("Main", Engine.ActiveScene);
            return PopupManager.popupManager;
        }

        /// <summary>
        /// Unity names an instantiated copy with a "(Clone)" suffix, so "SettingPopup" finds the
        /// object "SettingPopup(Clone)". Find returns null when no such popup is open, and the
        /// GetComponent call then throws.
        /// </summary>
        static PopupInformation Popup(string name) => GameObject.Find(name + "(Clone)").GetComponent<PopupInformation>();

        /// <summary>
        /// The child is looked up by its path under the popup's transform, for example
        /// "txt_Description".
        /// </summary>
        static UILabel Label(PopupInformation popup, string child) => popup.transform.Find(child).GetComponent<UILabel>();

        /// <summary>The game's account server on this machine: answers each page with the JSON the test gives (with the
        /// status given, 200 unless said).</summary>
        sealed class AccountServer : IDisposable
        {
            /// <summary>
            /// Each server owns its own listener. It is started in the constructor and stopped in
            /// Dispose, and a using block keeps that pairing.
            /// </summary>
            readonly System.Net.HttpListener listener = new System.Net.HttpListener();
            /// <summary>
            /// Keys are request paths with the outer slashes trimmed, for example "log_inout.php"
            /// or "save/name.sav". Each value is the whole response body.
            /// </summary>
            readonly Dictionary<string, string> answers;
            /// <summary>
            /// One status is used for every known page, so a server built to fail fails on each
            /// page it knows.
            /// </summary>
            readonly int status;
            /// <summary>
            /// Read while the field is initialised, before the constructor overwrites the variable.
            /// Dispose writes this value back, which lets servers be nested: an inner server
            /// restores the outer server's URL.
            /// </summary>
            readonly string previous = Environment.GetEnvironmentVariable("STELLARFOX_SERVER_URL");
            /// <summary>
            /// Filled from the serving task while the test thread reads it, hence the concurrent
            /// queue. Each entry is a path plus its unescaped query.
            /// </summary>
            public readonly System.Collections.Concurrent.ConcurrentQueue<string> Asked = new System.Collections.Concurrent.ConcurrentQueue<string>();

            public AccountServer(Dictionary<string, string> answers, int status = 200)
            {
                this.answers = answers;
                this.status = status;
                // Binding to port 0 makes the system choose a free port. That port is read back
                // and released at once so that the HttpListener can take it.
                var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                free.Start();
                int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                // The trailing slash is needed because an HttpListener prefix must end with "/".
                string url = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(url);
                listener.Start();
                // The serving loop runs on the thread pool, because GetContext blocks until a
                // request arrives.
                System.Threading.Tasks.Task.Run(Serve);
                // The variable is set only after the listener has started, so the game never
                // receives a URL that nothing is listening on.
                Environment.SetEnvironmentVariable("STELLARFOX_SERVER_URL", url);
            }

            void Serve()
            {
                // The loop ends once Dispose stops the listener. A GetContext call that is waiting
                // at that moment throws, and the catch below ends the task.
                while (listener.IsListening)
                {
                    System.Net.HttpListenerContext context;
                    try { context = listener.GetContext(); } catch { return; }
                    // For a request to "/save/abc.sav?x=1" the page is "save/abc.sav". The query
                    // is added separately in the next step.
                    string page = context.Request.Url.AbsolutePath.Trim('/');
                    // With a query of "?key=&type=GOOGLE" the entry is
                    // "log_inout.php?key=&type=GOOGLE". Escaped characters in the query are
                    // decoded first, so tests can compare plain text.
                    Asked.Enqueue(page + "?" + Uri.UnescapeDataString(context.Request.Url.Query.TrimStart('?')));
                    // A page that is not in the answers gets an empty body.
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(answers.TryGetValue(page, out var a) ? a : "");
                    // Known pages get the server's status, which is 200 unless the test gave
                    // another; every other page gets 404.
                    context.Response.StatusCode = answers.ContainsKey(page) ? status : 404;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                // Setting the variable back to null removes it when none existed before this
                // server started.
                Environment.SetEnvironmentVariable("STELLARFOX_SERVER_URL", previous);
                listener.Stop();
                listener.Close();
            }
        }

        /// <summary>A copy of the local save file with more gems.</summary>
        static string JsonSave(int moreGems)
        {
            // Needs a booted player, because Data.pData must exist. The gems are added only long
            // enough to write one save file that contains them.
            Data.pData.AddCash(moreGems);
            Player_IO.Save();
            // The file just written is read back as text. That text is the payload that carries
            // the extra gems.
            string save = File.ReadAllText(Path.Combine(Application.persistentDataPath, Player_IO.sFileName));
            // Taking the gems back and saving again restores both the player and the file. Only
            // the returned copy keeps the extra gems, so a later restore from it can be measured
            // as exactly plus moreGems.
            Data.pData.UseCash(moreGems);
            Player_IO.Save();
            return save;
        }

        /// <summary>The account server's answer with its copy of the save (more gems).</summary>
        static string ServerSave(int moreGems)
        {
            // The save text sits as a string inside the JSON answer, so its quotes are escaped.
            // The uuid 7 is the value that the linking test then expects in the "UUID" preference.
            return Newtonsoft.Json.JsonConvert.SerializeObject(new { uuid = 7, version = 1, user_data = JsonSave(moreGems) });
        }

        // ---- job 10: settings ----

        [Fact]
        public void SettingsSaveTheMusicSwitchAndAChosenLanguageReloadsTheTable()
        {
            // Stored before the start so that the popup opens in that language, as the first title
            // check shows.
            PlayerPrefs.SetInt("Language", 1);
            var popups = Main();
            popups.Settings();
            var setting = Popup("SettingPopup");
            Assert.Equal("설정", setting.Setting_txt_Title.text);

            // The music switch is stored as the text "False", not as a number, and the background
            // music source is turned off with it.
            setting.Setting_btn_BGM.OnClick();
            Assert.Equal("False", PlayerPrefs.GetString("BGM"));
            Assert.False(MainSound.BGM.enabled);

            setting.Setting_btn_Setting.OnClick();
            setting.Setting_btn_Language.OnClick();
            // Language buttons are counted from zero while the stored language is counted from
            // one: the button at index 1 stores language 2.
            setting.Setting_btn_Languages[1].OnClick();
            // The language choice reloads the scene after a delay; 1.5 seconds of play lets that
            // reload and the reopening of the popup finish.
            Engine.RunSeconds(1.5f);

            Assert.Equal(2, PlayerPrefs.GetInt("Language"));
            setting = Popup("SettingPopup");            // the scene is reloaded and the popup opened again on its options page
            Assert.Equal("Settings", setting.Setting_txt_Title.text);
            // Changing the language also swaps the bitmap font used by the popup's texts.
            Assert.Same(Global.Fonts[1], setting.Setting_txt_Title.bitmapFont);
            // The check mark appended to the label marks the chosen language.
            Assert.Equal("English✔", setting.Setting_btn_Languages[1].GetComponentInChildren<UILabel>().text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EachSwitchIsOneSettingUnderEverySpellingAndIsReadBackAtTheNextStart()
        {
            var popups = Main();
            // Puts notifications in the schedule first, so that switching push off can be seen to
            // empty it.
            Data.Notification();
            Assert.NotEmpty(NotificationManager.Scheduled);
            popups.Settings();
            var setting = Popup("SettingPopup");

            setting.Setting_btn_SFX.OnClick();
            setting.Setting_btn_Record.OnClick();       // the sister project's switches (Global.isRecording, Data.bNotify)
            setting.Setting_btn_Push.OnClick();
            Assert.True(Global.isRecording);
            Assert.Equal("True", PlayerPrefs.GetString("Recording"));
            Assert.False(Data.bNotify);
            Assert.Equal("False", PlayerPrefs.GetString("Notification"));
            Assert.Empty(NotificationManager.Scheduled);     // switching push off cancels what was scheduled

            setting.Setting_btn_Setting.OnClick();      // the options page wires the game's own push switch
            setting.Setting_btn_Push.OnClick();
            Assert.True(Data.bNotify);
            Assert.Equal("Btn_Setting_On", setting.Setting_btn_Push.GetComponent<UISprite>().spriteName);
            // Low quality is level 0 and high quality is level 2 of the quality settings.
            setting.Setting_btn_Quality_Low.OnClick();
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            setting.Setting_btn_Quality_High.OnClick();
            Assert.Equal(2, QualitySettings.GetQualityLevel());

            // The restart and the second boot check that the switches were written to storage, not
            // only to static fields.
            Restart();
            Boot();
            Assert.False(Global.isSFX);
            Assert.True(Global.isRecording);
            Assert.True(Data.bNotify);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OptionsPagesKeepTheNameAndTheCountryAndOpenAStoryFromTheList()
        {
            var popups = Main();
            popups.Settings();
            var setting = Popup("SettingPopup");
            // Real time must pass here, because the play time shown is read from the clock and not
            // from engine frames.
            System.Threading.Thread.Sleep(1100);        // a second of play
            Engine.Frame();
            setting.Setting_btn_Profile.OnClick();
            // The profile page shows a clock time, which must fall within the last minute.
            Assert.InRange(DateTime.Parse(setting.PlayTime.text), DateTime.Now.AddMinutes(-1), DateTime.Now);
            setting.Setting_btn_ProfileBack.OnClick();
            setting.Setting_btn_Setting.OnClick();

            setting.Setting_btn_Name.OnClick();
            Assert.True(setting.UserName.isSelected);
            // Setting the input value does not store the name; the name is stored only when the
            // edit box is closed by its exit button.
            setting.UserName.value = "Rolling Fox";
            setting.Setting_btn_Name_Exit.OnClick();
            Assert.Equal("Rolling Fox", PlayerPrefs.GetString("UserName"));
            Assert.Equal("Rolling Fox", Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference
                .Child("users/" + Data.pData.GetUUID() + "/username").GetValueAsync().Result.Value);   // the custom maps' name too
            // Leaving the options page and opening it again checks that the label reloads the
            // stored name.
            setting.Setting_btn_OptionBack.OnClick();
            Engine.RunSeconds(0.5f);
            setting.Setting_btn_Setting.OnClick();
            Assert.Equal("Rolling Fox", setting.userName.text);

            setting.Setting_btn_Country.OnClick();
            // SettingMenu[5] is the country page and SettingMenu[3] is the story list.
            var countries = setting.SettingMenu[5];
            Assert.True(countries.activeSelf);
            // Country buttons are children named by country code, and they answer the same OnClick
            // message that NGUI sends.
            countries.transform.Find("KR").SendMessage("OnClick");
            // Half a second lets the page close and the flag sprite change.
            Engine.RunSeconds(0.5f);
            Assert.Equal("KR", setting.CountryFlag.GetComponent<UISprite>().spriteName);
            Assert.False(countries.activeSelf);
            Assert.Equal("KR", Global.userData.country);

            setting.Setting_btn_Story.OnClick();
            setting.SettingMenu[3].transform.Find("Story_1").SendMessage("OnClick");     // the list's prologue
            Engine.RunSeconds(1f);
            Assert.Equal("Prologue", Engine.ActiveScene);
            Assert.True(Global.bViewPrologue && Global.bViewStoryPopup);

            // Two frames let the prologue scene start before it is skipped.
            Engine.Run(2);
            Scene<Prologue>().Skip();                   // back from the prologue, the menu opens the settings again
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main"));
            Engine.Run(2);
            Assert.True(Popup("SettingPopup").SettingMenu[3].activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 18: Play Games and account ----

        [Fact]
        public void GoogleLoginFindsTheAccountOnTheServerAndLinkingTakesItsSave()
        {
            // Signing in fails at the start, so no automatic login happens during the boot; the
            // sign-in is then tried again through the Google button.
            SocialStandIn.SignInFails = true;           // not signed in at the start
            var popups = Main();
            int gems = Data.pData.GetCash();
            // check_login tells the game that this account already exists with uuid 7.
            // change_player_data answers with a server copy that holds 500 more gems than the
            // local save.
            var answers = new Dictionary<string, string> { { "check_login", "{\"uuid\":7}" }, { "change_player_data", ServerSave(500) } };
            using (var server = new AccountServer(answers))
            {
                SocialStandIn.SignInFails = false;
                popups.Settings();
                var setting = Popup("SettingPopup");
                setting.Setting_btn_Setting.OnClick();
                setting.Setting_btn_Google.OnClick();
                // Two frames let the sign-in and the server check finish before the link question
                // is read.
                Engine.Run(2);

                var link = Popup("LinkAccountPopup");
                Assert.Equal(Global.Strings[0][47], link.LinkAccount_txt_Description_1.text);
                link.LinkAccount_btn_Yes.OnClick();
                Engine.RunSeconds(0.5f);

                Assert.Equal(gems + 500, Data.pData.GetCash());
                Assert.Equal(SocialStandIn.UserId, Data.pData.GetID());
                Assert.Equal(7, PlayerPrefs.GetInt("UUID"));
                Assert.Null(GameObject.Find("LinkAccountPopup(Clone)"));
                // The time scale must be back at 1 once the popup closes, so the game runs again.
                Assert.Equal(1f, Time.timeScale);
            }
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void RestoreAsksForASignInFirstThenRebootsIntoPreLoadWithTheServerSave()
        {
            // Without a sign-in, Restore shows a notice asking the player to sign in, instead of
            // the restore question.
            SocialStandIn.SignInFails = true;
            var popups = Main();
            int gems = Data.pData.GetCash();
            popups.Settings();
            var setting = Popup("SettingPopup");
            popups.Restore(setting);
            Assert.Equal(Global.Strings[0][109], Label(Popup("NoticePopup"), "txt_Description").text);

            SocialStandIn.SignInFails = false;
            setting.Setting_btn_GooglePlay.OnClick();   // the achievements screen signs in first
            Engine.Run(2);
            Assert.Contains("PlayGames: achievements", SocialStandIn.ScreensShown);
            // The leaderboard number is passed as 1 while the recorded board ends in "_2", and the
            // score is sent as a long.
            Global.pTP_GPS.SendLeaderBoardScore(1, 40);
            Assert.Contains(("PlayGames", "YOUR_LEADERBOARD_ID_2", 40L, true), SocialStandIn.Scores);

            // Only change_player_data is answered, so the restore takes this server copy with 500
            // more gems.
            var answers = new Dictionary<string, string> { { "change_player_data", ServerSave(500) } };
            using (new AccountServer(answers))
            {
                popups.Restore(setting);
                var restore = Popup("LinkAccountPopup");
                Assert.Equal(Global.Strings[0][110], restore.LinkAccount_txt_Description_1.text);
                restore.LinkAccount_btn_Yes.OnClick();
                // One frame after "Yes" the game is already in PreLoad, so the restore reboots
                // straight away.
                Engine.Frame();
                Assert.Equal("PreLoad", Engine.ActiveScene);
                Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main"));
            }
            Assert.Equal(gems + 500, Data.pData.GetCash());
            // The reboot must not leave a second Global object behind.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Global>());
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 27: notices and common popups ----

        [Fact]
        public void PermissionNoticeHoldsTheStartUntilYesAsksForThePermission()
        {
            // Write storage is taken away so that the start has to stop at the permission notice.
            UniAndroidPermission.Revoke(AndroidPermission.WRITE_EXTERNAL_STORAGE);
            // With the prologue marked as finished, the start leads from PreLoad to the main menu.
            PlayerPrefs.SetInt("bFinishPrologue", 1);
            Program.LoadPreLoad();
            // After 300 frames the game is still in PreLoad, which shows that the notice holds the
            // start until it is answered.
            Engine.Run(300);
            Assert.Equal("PreLoad", Engine.ActiveScene);
            var notice = Popup("PermissionNotice");
            Assert.Equal(Global.Strings[0][54], Label(notice, "txt_PopupTitle").text);
            Assert.Equal(Global.Strings[0][56], Label(notice, "txt_Description_2").text);

            notice.btn_Yes.OnClick();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main"));
            // "Yes" asks for the permission exactly once and for nothing else.
            Assert.Equal(new[] { AndroidPermission.WRITE_EXTERNAL_STORAGE }, UniAndroidPermission.Requests);
            Assert.True(UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NoticeQuestionAndAcquiredPopupsShowTheirTextsAndLinksOpenTheStorePages()
        {
            var popups = Main();
            popups.ExitPopup();                         // the back key, without the exit question set
            // Without the "exit" preference the back key is handed to the Android player through
            // this static call, and no popup opens.
            Assert.Contains("com.unity3d.player.UnityPlayer.onReturnButtonClicked", AndroidJavaClass.StaticCalls);
            PlayerPrefs.SetInt("exit", 1);
            popups.ExitPopup();
            var exit = Popup("ExitPopup");
            Assert.Equal(Global.Strings[0][9], Label(exit, "txt_Description").text);
            exit.btn_No.OnClick();
            Engine.RunSeconds(0.3f);
            Assert.Null(GameObject.Find("ExitPopup(Clone)"));

            // The map editor button gets a notice and not its editor.
            popups.NoticePopup(GameObject.Find("btn_MapEditor"));
            var notice = Popup("NoticePopup");
            Assert.Equal(Global.Strings[0][10], Label(notice, "txt_Description").text);
            notice.btn_Yes.OnClick();
            popups.UnlockQuestionPopup(2, 100, 0);
            var question = Popup("QuestionPopup");
            Assert.Equal(Global.Strings[0][15], Label(question, "txt_Description").text);
            question.btn_No.OnClick();
            // With bGem set, GetPopup shows the gem entry, and the count is printed as "x 30".
            popups.bGem = true;
            popups.GetPopup(30, 0, 0);
            var acquired = Popup("GetPopup");
            Assert.Equal(Global.Strings[0][17], acquired.txt_Item_Descript.text);
            Assert.Equal("x 30", acquired.Items[0].transform.Find("txt_EA").GetComponent<UILabel>().text);
            acquired.btn_Yes.OnClick();
            Engine.RunSeconds(0.3f);
            // Each popup closed by its button leaves the list of loaded objects, so after the
            // closes nothing remains in it.
            Assert.Empty(Global.loadedObjects);

            popups.PromotionLink(GameObject.Find("btn_Promotion_2"));
            popups.UpdateSoonPopup();
            // A review button closes the popup it belongs to, marks the review as done and stores
            // that mark.
            popups.ConnectReview(Popup("NoticePopup").gameObject);     // a review button closes its popup
            Engine.RunSeconds(0.3f);
            Assert.Empty(Global.loadedObjects);
            // Exactly two store pages are opened: first the promotion link's page, then the game's
            // own page for the review.
            Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.examplestudio.promotwo",
                "https://play.google.com/store/apps/details?id=com.brisavio.stellarfox" }, Application.OpenedURLs);
            Assert.True(Global.bFinishReview);
            Assert.Equal("True", PlayerPrefs.GetString("Review"));

            popups.ExitPopup();
            Popup("ExitPopup").btn_Yes.OnClick();
            Assert.True(Application.quitRequested);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NotEnoughGemsInTheShopLeadsToTheGemTab()
        {
            var popups = Main();
            // Outside the shop the "Yes" button is hidden, since there is no gem tab to send the
            // player to.
            popups.GemInfficientPopup();                // outside the shop there is nothing to buy gems with
            var insufficient = Popup("InfficientPopup");
            Assert.False(insufficient.btn_Yes.gameObject.activeSelf);
            insufficient.btn_No.OnClick();
            Engine.RunSeconds(0.3f);

            // The tab number passed to Shop counts from one: Shop(2) shows ShopMenu[1].
            popups.Shop(2);                             // "refill stamina" opens the shop on its stamina tab
            var shop = Popup("ShopPopup");
            Assert.Equal(new[] { false, true, false, false, false }, shop.ShopMenu.Select(m => m.activeSelf));
            popups.GemInfficientPopup();
            insufficient = Popup("InfficientPopup");
            Assert.Equal(Global.Strings[0][20], Label(insufficient, "txt_Description").text);
            // Inside the shop, "Yes" closes the notice and moves the shop to ShopMenu[2], the gem
            // tab.
            insufficient.btn_Yes.OnClick();
            Engine.RunSeconds(0.3f);
            Assert.Null(GameObject.Find("InfficientPopup(Clone)"));
            Assert.Equal(new[] { false, false, true, false, false }, shop.ShopMenu.Select(m => m.activeSelf));
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 28: the sister-project pieces ----

        [Fact]
        public void EmailRestoreDownloadsTheSaveFromTheSaveServerAndLoadsIt()
        {
            var popups = Main();
            int gems = Data.pData.GetCash();
            // Save files on the save server are named by the nickname in base64, and the player
            // types that encoded name when restoring.
            string name = Data.GetBase64Encode(Data.pData.Nickname);
            var server = Directory.CreateDirectory(Path.Combine(dataPath, "saveserver"));      // the save server's folder
            string saved = JsonSave(500);
            // A file URI lets the game download from the folder as if it were a web server.
            Global.SERVER_URL_SAVE = new Uri(server.FullName + "/").AbsoluteUri;

            popups.EmailOpen();
            var restore = popups.RestoreInfo;
            Assert.True(restore.Restore_Ctrl_Email.activeSelf);
            Assert.Equal(Data.pData.Nickname, restore.Resotre_Email_2.GetComponent<UIInput>().value);
            restore.Restore_Ctrl_Email_Name.GetComponent<UIInput>().value = "another name";
            popups.EmailPasteButton();
            // A name that does not match the nickname is refused with a toast, and nothing is
            // downloaded.
            Assert.Equal(new[] { "닉네임이 일치하지 않습니다" }, ToastMessage.Shown);
            restore.Restore_Ctrl_Email_Name.GetComponent<UIInput>().value = name;
            popups.EmailPasteButton();                  // a new data folder and no save on the server: nothing restored
            Assert.Equal(gems, Data.pData.GetCash());
            Assert.Empty(Engine.Exceptions);

            // Putting the save copy on the server makes the next attempt succeed.
            File.WriteAllText(Path.Combine(server.FullName, name + ".sav"), saved);
            popups.EmailPasteButton();
            // Two requests for the same URL are recorded, one for the empty try and one for this
            // one. The name mismatch made no request.
            Assert.Equal(Enumerable.Repeat(Global.SERVER_URL_SAVE + name + ".sav", 2), WWW.Requests);
            // The download is kept in the save folder under the same name as on the server.
            Assert.Equal(new[] { name + ".sav" }, Directory.GetFiles(Application.persistentDataPath + "/save").Select(Path.GetFileName));
            Assert.Equal(saved, GoogleManager.pMyGPGS.CloudSaveData);
            Assert.Equal(gems + 500, Data.pData.GetCash());
            Assert.Empty(Engine.Exceptions);

            using (new AccountServer(new Dictionary<string, string> { { "save/" + name + ".sav", "<html>Not Found</html>" } }, 404))
            {
                Global.SERVER_URL_SAVE = Global.GetServerURL() + "save/";
                popups.EmailPasteButton();              // the save server answers an error page: the save stays as it is
            }
            // Loading from storage shows that the saved file was not overwritten by the error
            // page.
            Assert.Equal(gems + 500, Player_IO.Load().GetCash());
            Assert.Equal(saved, GoogleManager.pMyGPGS.CloudSaveData);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SignedInGoogleAccountLogsInOnTheGameServerWhenTheOptionsOpen()
        {
            var popups = Main();
            // The login answer ends with a newline, and the stored id is trimmed to "lion-7".
            using (var server = new AccountServer(new Dictionary<string, string> { { "log_inout.php", "lion-7\n" } }))
            {
                popups.Settings();
                var setting = Popup("SettingPopup");
                setting.Setting_btn_Setting.OnClick();
                // Two frames let the login request and its answer finish.
                Engine.Run(2);

                Assert.Equal("lion-7", Global.LionUUID);
                Assert.Equal("lion-7", GoogleManager.pMyGPGS.CloudSaveData);
                Assert.Equal("local.user@localhost", setting.GoogleAccount.text);
                Assert.Equal("local.user@localhost", Global.GoogleID);
                // A single login request is sent when the options page opens, with the Google
                // token, the package name and the language in its query.
                Assert.Equal("log_inout.php?key=&type=GOOGLE&token=local-user-0001&packagename=com.renrevia.lionsstar&lang=en", Assert.Single(server.Asked));

                // Nesting points the game at the failing server. When it is disposed, the outer
                // server's URL comes back.
                using (var failing = new AccountServer(new Dictionary<string, string> { { "log_inout.php", "Service Unavailable" } }, 503))
                {
                    setting.Setting_btn_Setting.OnClick();  // the server answers an error: the account stays as it was
                    Engine.Run(2);
                    // The request did reach the failing server, so the unchanged values below come
                    // from its 503 answer being ignored, not from a request that was never sent.
                    Assert.Single(failing.Asked);
                }
                Assert.Equal("lion-7", Global.LionUUID);
                Assert.Equal("lion-7", GoogleManager.pMyGPGS.CloudSaveData);
            }
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ShopSceneTabTakesTheSoundSettingAndLoadsTheShopScene()
        {
            var popups = Main();
            var menu = popups.Shop_TopMenu;
            // The highlight of a tab is the UITexture on its button's tween target.
            UITexture Highlight(GameObject tab) => tab.GetComponent<UIButton>().tweenTarget.GetComponent<UITexture>();
            popups.ShopSceneTab(0);                     // the closed shop window opens on the first tab
            Assert.True(popups.pop_LevelSolution.activeSelf);
            // Volume 1 on the tab's click sound shows that the sound setting, which is on, was
            // passed to it.
            Assert.Equal(1f, menu.Shop_btn_LevelSolution.GetComponent<UIPlaySound>().volume);
            Assert.False(Highlight(menu.Shop_btn_LevelSolution).enabled);
            Assert.True(Highlight(menu.Shop_btn_Gem).enabled);
            popups.ShopSceneTab(1);                     // then the second: its highlights change
            Assert.False(Highlight(menu.Shop_btn_Gem).enabled);
            Assert.True(Highlight(menu.Shop_btn_Donation).enabled);
            // With no play time left the countdown reads "00:00:00".
            Assert.Equal("00:00:00", menu.Shop_lb_PlayRemainTime.text);
            // The ShopUI scene loads after a delay, and 0.6 seconds of play covers it.
            Engine.RunSeconds(0.6f);
            Assert.Equal("ShopUI", Engine.ActiveScene);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ShopUIStaminaGoodsShowWhatWasBoughtAndASpecialGoodGetsTheStoresAnswer()
        {
            // Opening the first shop tab leads to the ShopUI scene, and two frames let its objects
            // start.
            Main().ShopSceneTab(0);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "ShopUI"));
            Engine.Run(2);
            var popups = PopupManager.popupManager;
            var shop = GameObject.Find("ShopUI").GetComponent<PopupInformation>();     // the "ShopUI" shop: 3 stamina for 10 gems
            // Ten gems are added so that the purchase can be paid whatever gems the player had.
            Data.pData.AddCash(10);
            int stamina = Data.pData.Stamina;
            shop.StaminaGoods[0].Goods_BuyButton.OnClick();             // the row's buy button, as the scene wires it
            var acquired = Popup("GetPopup");
            Assert.Equal(Global.Strings[0][18], acquired.txt_Item_Descript.text);
            // Items[2] is the stamina slot of the popup, and it shows the bought count of 3.
            Assert.True(acquired.Items[2].activeSelf);
            Assert.Equal("x 3", acquired.Items[2].transform.Find("txt_EA").GetComponent<UILabel>().text);
            Assert.Equal(stamina + 3, Data.pData.Stamina);

            // The discount setup gives the special tab its buy buttons before one is pressed.
            popups.SpecialTabDiscount(shop);
            shop.Shop_Special.Special_det_05_btnBuy.GetComponent<UIButton>().OnClick();
            Assert.Equal((Data.specialShop[0].pid, "failed: PaymentDeclined"), Assert.Single(UnityEngine.Purchasing.StandInStore.Purchases));
            Assert.Equal(Global.Strings[0][21], Label(Popup("NoticePopup"), "txt_Description").text);   // the payment failed
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ConfirmDialogAsksTwiceOnCancelAndClosesOnOk()
        {
            var popups = Main();
            popups.UnlockQuestionPopup(2, 100, 0);      // an open question gets the exit confirmation's buttons
            var confirm = Popup("QuestionPopup");
            // Confirm(1, ...) gives the open question popup the exit confirmation's buttons.
            popups.Confirm(1, confirm);

            // The first cancel only hides the cancel button and asks again.
            confirm.Confirm_btn_Cancel.GetComponent<UIButton>().OnClick();
            Assert.False(confirm.Confirm_btn_Cancel.activeSelf);
            // OK must have exactly one listener, so one press closes the dialog once.
            Assert.Single(confirm.Confirm_btn_Ok.GetComponent<UIButton>().onClick);
            confirm.Confirm_btn_Ok.GetComponent<UIButton>().OnClick();
            Engine.RunSeconds(0.3f);
            Assert.Null(GameObject.Find("QuestionPopup(Clone)"));
            Assert.Empty(Global.loadedObjects);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void InTheLevelAClosedRewardGivesDrawingBackAndALanguageChoiceIsAppliedAndSaved()
        {
            Main();
            // Clearing stage 1-1 with three stars unlocks stage 1-2, the button whose stageNum is
            // 1.
            Data.pData.SetLevelClear(0, 0, 3, 0);       // stage 1-1 cleared: stage 1-2 is played from the chapter list
            var main = Scene<MainScene>();
            main.TouchStart();
            Engine.Frame();
            // The update notice opens after the touch and has to be closed before a chapter can be
            // chosen.
            Scene<UpdateNoticePopup>().CloseButton.OnClick();     // the update notice closed
            main.OnClickChapter(main.chapters[0].GetComponent<ChapterInformation>());
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect"));
            // The stage buttons are shown one after another, and 60 frames let them all appear.
            Engine.Run(60);                             // the stage buttons come one by one
            var stage = UnityEngine.Object.FindObjectsOfType<LevelButton>().Single(b => b.stageNum == 1);
            stage.transform.Find("LevelButton").GetComponent<UIButton>().OnClick();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene"));
            var engine = Scene<GameEngine>();
            Engine.Run(5);
            var popups = PopupManager.popupManager;
            popups.bGem = true;                         // a reward shown in the level gives the drawing back when closed
            popups.GetPopup(5, 0, 0);
            // Drawing is switched off by hand so that the closing of the reward popup can be seen
            // to turn it on again.
            engine.bDraw = false;
            Popup("GetPopup").btn_Yes.OnClick();
            Assert.True(engine.bDraw);

            popups.Settings();                          // the language list of the settings
            var languages = Popup("SettingPopup");

            // The third button, index 2, stores language 3 and sets its dynamic font.
            popups.SelectLanguage(languages.Setting_btn_Languages[2], languages, 2);
            Assert.Equal(3, Global.Language);
            Assert.Same(Global.FontJPN, Global.Fonts[3].dynamicFont);
            // The chosen button is disabled while the others stay enabled.
            Assert.False(languages.Setting_btn_Languages[2].enabled);
            Assert.True(languages.Setting_btn_Languages[0].enabled);

            // The choice is saved and the level reloaded after a delay, and 1.1 seconds covers
            // both.
            Engine.RunSeconds(1.1f);
            Assert.Equal(3, PlayerPrefs.GetInt("Language"));
            // Two "Scene: GameScene" log lines mean the level was loaded once from the stage list
            // and once more by the language change.
            Assert.Equal(2, Engine.LogLines.Count(line => line == "Scene: GameScene"));      // the level is loaded again
            Assert.Empty(Engine.Exceptions);
        }
    }
}

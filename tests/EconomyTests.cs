/*
 * Tests the game's economy by booting it through the World base class, acting on it by tapping UI
 * buttons or calling the same handlers, running engine frames, and then asserting on player data,
 * popups and the records that StandInStore, MyAdsManager and NotificationManager keep. Most tests
 * finish by dumping and asserting an empty Engine.Exceptions list, so an exception thrown inside a
 * frame fails the test even when every other assertion passes. The static helpers are shared
 * across tests: ClockPasses ages stored timestamps through reflection, PlayDownTo spends stamina,
 * and ChapterOneStages, OpenStage and BuyPaid navigate scenes and the shop. Tests that check
 * persistence always call Player_IO.Save, then Restart, then Boot, so the reloaded state comes
 * from the saved data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace StellarFox.Tests
{
    /// <summary>Issue 7, the economy: stamina, daily and chapter rewards, shop and purchases, ads, free solution, skins,
    /// notifications.</summary>
    public class EconomyTests : World
    {
        /// <summary>
        /// Only Dump writes to this, so engine exceptions show up in the test's own output.
        /// </summary>
        readonly ITestOutputHelper output;
        /// <summary>
        /// xUnit builds a fresh instance for each fact, so this runs before every test. It clears
        /// the static store, notification and ad records, so earlier tests cannot leak into
        /// assertions such as Purchases.Last() or Shown.Count.
        /// </summary>
        public EconomyTests(ITestOutputHelper output)
        {
            this.output = output;
            StandInStore.Reset();
            NotificationManager.CancelAll();
            MyAdsManager.Shown.Clear();
        }

        /// <summary>
        /// Called just before Assert.Empty(Engine.Exceptions), so that when that assertion fails
        /// the full stack traces are already in the log.
        /// </summary>
        void Dump() { foreach (var e in Engine.Exceptions) output.WriteLine(e.ToString()); }

        /// <summary>The device clock moves on by the span: every time the game stored (last frame, stamina, purchases,
        /// daily reward) is that much older.</summary>
        static void ClockPasses(TimeSpan span)
        {
            // Making stored times older has the same effect as moving the clock forward. For
            // example, 25 minutes is 25 × 60 × 10,000,000 = 15,000,000,000 ticks taken off each
            // stamp.
            Data.timeSinceLastSave -= span.Ticks;
            var data = Data.pData;
            foreach (var name in new[] { "staminaUpdateTime", "lastRewardTime" })
            {
                // These are private instance fields of PlayerData and must hold a long, because
                // the value is unboxed with a long cast before the span is subtracted.
                var f = typeof(PlayerData).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                f.SetValue(data, (long)f.GetValue(data) - span.Ticks);
            }
            // specialItems maps a product id to a tick value, and each entry is aged the same way,
            // so a timed item such as the one-day infinite stamina can run out.
            var items = (Dictionary<string, long>)typeof(PlayerData).GetField("specialItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(data);
            // Keys is copied with ToList before the loop, because assigning through the indexer
            // while enumerating the live key collection can invalidate the enumerator.
            foreach (var pid in items.Keys.ToList()) items[pid] -= span.Ticks;
        }

        /// <summary>
        /// Treats the last entry of Global.loadedObjects as the newest popup. This throws if
        /// nothing is loaded.
        /// </summary>
        static GameObject Top() => Global.loadedObjects[Global.loadedObjects.Count - 1];

        /// <summary>
        /// FindChild searches only direct children by name. A missing child or label makes this
        /// throw instead of returning null.
        /// </summary>
        static string Text(GameObject popup, string child) => popup.transform.FindChild(child).GetComponent<UILabel>().text;

        /// <summary>Stamina lowered to n as playing stages does (each use stamps the time).</summary>
        static void PlayDownTo(int n) { while (Data.pData.GetStamina() > n) Data.UseStamina(); }

        /// <summary>The player taps to start and picks chapter 1's card: its stage list opens, its buttons come one by one.</summary>
        static void ChapterOneStages()
        {
            // Tapping the title first is needed before the chapter card can be chosen.
            var main = MainScene.mainScene;
            main.TouchStart();
            main.OnClickChapter(main.chapters[0].GetComponent<ChapterInformation>());
            // Waits at most 120 frames for the scene change and fails the test if it does not
            // happen.
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 120));
            // Sixty more frames let the stage buttons, which appear one at a time, all exist
            // before OpenStage looks them up.
            Engine.Run(60);
        }

        /// <summary>The stage list's button of stage n tapped: Loading opens the stage.</summary>
        static GameEngine OpenStage(int n)
        {
            // stageNum is zero-based, so stage n matches n − 1; for example, OpenStage(7) taps the
            // button with stageNum 6. Single throws unless exactly one button matches.
            UnityEngine.Object.FindObjectsOfType<LevelButton>().Single(b => b.stageNum == n - 1).transform.Find("LevelButton").GetComponent<UIButton>().OnClick();
            // Loading can take up to 600 frames before GameScene becomes active.
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "GameScene", 600));
            // A few more frames let the stage finish setting up before GameEngine.engine is read.
            Engine.Run(5, 0.1f);
            return GameEngine.engine;
        }

        /// <summary>
        /// Reads an "mm:ss" timer as whole seconds; for example, "04:55" gives 4 × 60 + 55 = 295.
        /// Only the first two fields are used, and text that is not a number makes int.Parse throw.
        /// </summary>
        static int Seconds(string mmss) { var p = mmss.Split(':'); return int.Parse(p[0]) * 60 + int.Parse(p[1]); }

        // ---- job 11: stamina ----------------------------------------------------------------------------------------

        [Fact]
        public void StaminaComesBackOffLineAndThePopupsCountDownToTheNextPoint()
        {
            Boot();
            // Leaves 2 of 5 points, and each use stamps the time, so the offline gap is measured
            // from a known moment.
            PlayDownTo(2);
            // 25 minutes is 1,500 s, which is two full 600 s intervals (1,200 s) plus 300 s left
            // over. That gives +2 points and about 600 − 300 = 300 s until the next one.
            ClockPasses(TimeSpan.FromMinutes(25));
            // Saving the aged stamps and then restarting makes the credit come from the load path,
            // not from frames running.
            Player_IO.Save();
            Restart();
            Boot();
            Assert.Equal(4, Data.pData.GetStamina());                          // two whole intervals of 600 s
            // The 295–300 s range allows for the few seconds that pass while the test itself runs.
            Assert.InRange(Data.staminaCooltime, 295 * TimeSpan.TicksPerSecond, 300 * TimeSpan.TicksPerSecond);

            var pm = PopupManager.popupManager;
            pm.StaminaStatus();
            Engine.Run(2);
            var popup = GameObject.Find("StaminaPopup(Clone)").GetComponent<StaminaTimer>();
            // The popup's timer text must agree with the stored cooltime worked out above.
            Assert.InRange(Seconds(popup.txt_Timer.text), 290, 300);
            Assert.Equal(0.5f, popup.Stamina[0].color.a);                      // one slot empty
            Assert.Equal(1f, popup.Stamina[1].color.a);

            // Puts 25 gems on the account before the lack-of-stamina popup opens, so that popup
            // shows its buy box.
            Data.pData.AddCash(25);
            pm.LackStaminaPopup();
            Engine.Run(2);
            var lack = GameObject.Find("LackStamina(Clone)").GetComponent<LackStaminaTimer>();
            Assert.InRange(Seconds(lack.Timer.text), 290, 300);
            // The popup text is compared with the string table entry as it stands, not with a
            // literal, so the test holds in any language.
            Assert.Equal(Global.Strings[0][106], lack.Text.text);
            Assert.True(lack.textBox.activeSelf);                              // enough gems to buy a point
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OfflineCreditStopsAtFiveAndAShortGapOnlyShortensTheWait()
        {
            Boot();
            // Starting at 4, the same two-interval credit would give 6, so this checks the cap of
            // 5.
            PlayDownTo(4);
            ClockPasses(TimeSpan.FromMinutes(25));
            Player_IO.Save();
            Restart();
            Boot();
            Assert.Equal(5, Data.pData.GetStamina());                          // not 6: the credit stops at the cap

            // Spending stamina stamps the time again, so the 5-minute gap that follows is measured
            // from the new use, not from the earlier load.
            PlayDownTo(2);
            // 300 s is less than one 600 s interval, so no point is added. Only the remaining wait
            // drops from 600 s to about 300 s.
            ClockPasses(TimeSpan.FromMinutes(5));
            Player_IO.Save();
            Restart();
            Boot();
            Assert.Equal(2, Data.pData.GetStamina());
            Assert.InRange(Data.staminaCooltime, 295 * TimeSpan.TicksPerSecond, 300 * TimeSpan.TicksPerSecond);
        }

        [Fact]
        public void APauseOfMinutesCountsOnceTowardsPlayTimeAndStamina()
        {
            Boot();
            PlayDownTo(2);
            int played = Data.pData.playData["TotalPlayed"];
            // Pausing stands for the app going to the background. The clock is moved while paused,
            // so only the resume path can count the gap.
            Engine.Pause(true);
            ClockPasses(TimeSpan.FromMinutes(5));                              // longer than an int of ticks holds
            // On resume the 5-minute gap is 3,000,000,000 ticks, which is more than int.MaxValue
            // (2,147,483,647).
            Engine.Pause(false);
            Engine.Run(2);
            // 300 s for the gap plus up to two seconds for the frames run after resuming. A result
            // near 600 would mean the gap was counted twice.
            Assert.InRange(Data.pData.playData["TotalPlayed"] - played, 300, 302);
            Assert.Equal(2, Data.pData.GetStamina());                          // half an interval, counted once
            Assert.InRange(Data.staminaCooltime, 295 * TimeSpan.TicksPerSecond, 300 * TimeSpan.TicksPerSecond);

            // A second 5-minute gap adds 300 s to the 300 s already banked, which completes one
            // 600 s interval: stamina goes from 2 to 3 and the next wait starts again near 600 s.
            Engine.Pause(true);
            ClockPasses(TimeSpan.FromMinutes(5));
            Engine.Pause(false);
            Engine.RunUntil(() => Data.pData.GetStamina() == 3, 300);
            Assert.Equal(3, Data.pData.GetStamina());
            Assert.InRange(Data.staminaCooltime, 590 * TimeSpan.TicksPerSecond, 600 * TimeSpan.TicksPerSecond);
        }

        // ---- job 14: shop ---------------------------------------------------------------------------------------------

        static ShopGoods[] Rows(UIGrid grid) => grid.transform.Cast<Transform>().Select(t => t.GetComponent<ShopGoods>()).ToArray();

        [Fact]
        public void ShopSellsStaminaAndSolutionsForGemsOnceTheQuestionIsAnswered()
        {
            Boot();
            var pm = PopupManager.popupManager;
            // Leaves 3 points, so a one-point pack has room to land below the cap of 5.
            PlayDownTo(3);
            Data.pData.AddCash(100);

            pm.Shop(2);                                                        // "refill stamina"
            Engine.Run(2);
            var shop = GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>();
            // Shop(2) opens menu 1. Elsewhere Shop(3) opens menu 2 and Shop(0) opens menu 3, so
            // the argument is not the index into ShopMenu.
            Assert.Equal(new[] { false, true, false, false, false }, shop.ShopMenu.Select(m => m.activeSelf));
            var rows = Rows(shop.ShopStaminaGrid);
            Assert.Equal(new[] { "x 1", "x 3", "x 5", "x 10" }, rows.Select(r => r.txt_Goods_EA.text));
            Assert.Equal("25", rows[0].txt_Goods_Price.text);
            Assert.Equal("Small Stamina Pack", rows[0].txt_Goods_Name.text);

            // The buy button only asks the question; gems and stamina change after btn_Yes is
            // tapped.
            rows[0].Goods_BuyButton.OnClick();
            Engine.Run(2);
            Assert.Equal(100, Data.pData.GetCash());                           // nothing yet: the question first
            Assert.Equal("QuestionPopup(Clone)", Top().name);
            Top().GetComponent<PopupInformation>().btn_Yes.OnClick();
            // Thirty frames give the purchase time to finish and the result popup time to open.
            Engine.Run(30);
            // 100 − 25 = 75 gems, and stamina goes from 3 to 4.
            Assert.Equal(75, Data.pData.GetCash());
            Assert.Equal(4, Data.pData.GetStamina());
            // The result popup's third item row shows how many stamina points were granted.
            Assert.Equal("x 1", Text(Top().GetComponent<PopupInformation>().Items[2], "txt_EA"));
            Assert.Equal("75", shop.GemEA.text);
            Assert.Null(GameObject.Find("QuestionPopup(Clone)"));

            // The tab switch takes effect at once, so it is asserted without running any frames.
            shop.ShopTab[0].OnClick();
            Assert.True(shop.ShopMenu[0].activeSelf);
            var solution = Rows(shop.ShopSolutionGrid)[0];
            Assert.Equal("50", solution.txt_Goods_Price.text);
            solution.Goods_BuyButton.OnClick();
            Engine.Run(2);
            Top().GetComponent<PopupInformation>().btn_Yes.OnClick();
            Engine.Run(30);
            // 75 − 50 = 25 gems, paid for one solution item.
            Assert.Equal(25, Data.pData.GetCash());
            Assert.Equal(1, Data.pData.GetItemCount(Items.Hint));
            // The shop's hint counter refreshes together with the item count.
            Assert.Equal("1", shop.HintEA.text);

            Rows(shop.ShopSolutionGrid)[0].Goods_BuyButton.OnClick();         // 25 gems are not enough
            Engine.Run(2);
            Assert.Equal("InfficientPopup(Clone)", Top().name);
            Assert.Equal(25, Data.pData.GetCash());
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RealMoneyGoodsEndInThePaymentFailedNoticeUnlessTheStoreWasPaid()
        {
            Boot();
            var pm = PopupManager.popupManager;
            // The gem page holds the packs paid with real money.
            pm.Shop(3);
            Engine.Run(2);
            var shop = GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>();
            Assert.True(shop.ShopMenu[2].activeSelf);
            var gems = Rows(shop.ShopGemGrid);
            Assert.Equal(new[] { "x 100", "x 550", "x 1200", "x 2600" }, gems.Select(r => r.txt_Goods_EA.text));

            // StandInStore records each attempt as a pair of product id and result, and an id not
            // marked as paid is declined.
            gems[0].Goods_BuyButton.OnClick();
            Engine.Run(2);
            Assert.Equal(("stellarfox_gem_1", "failed: PaymentDeclined"), StandInStore.Purchases.Last());
            Assert.Equal(0, Data.pData.GetCash());
            // A declined purchase opens a notice whose description is string table entry 21.
            Assert.Equal(Global.Strings[0][21], Text(Top(), "txt_Description"));

            // After MarkPaid, the next purchase of that id succeeds and grants the pack's 100
            // gems.
            StandInStore.MarkPaid("stellarfox_gem_1");
            gems[0].Goods_BuyButton.OnClick();
            Engine.Run(2);
            Assert.Equal(100, Data.pData.GetCash());
            Assert.Equal("x 100", Text(Top().GetComponent<PopupInformation>().Items[0], "txt_EA"));

            // Unlike ShopTab[0] earlier, this tab is given two frames before its Donation
            // component is used.
            shop.ShopTab[4].OnClick();                                         // donations
            Engine.Run(2);
            var donation = shop.ShopMenu[4].GetComponent<Donation>();
            donation.Donation_2.OnClick();
            Engine.Run(2);
            Assert.Equal(("stellarfox_donation_2", "failed: PaymentDeclined"), StandInStore.Purchases.Last());
            Assert.Equal(Global.Strings[0][21], Text(Top(), "txt_Description"));
            StandInStore.MarkPaid("stellarfox_donation_2");
            donation.Donation_2.OnClick();
            Engine.Run(2);
            // A paid donation shows a thank-you description from a different string table, and
            // gives no gems.
            Assert.Equal(Global.Strings[19][108], Text(Top(), "txt_Description"));
            Assert.Equal(100, Data.pData.GetCash());                           // a donation grants nothing
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void InfiniteStaminaBoughtInTheShopLastsADayAndThePackageForGood()
        {
            Boot();
            var pm = PopupManager.popupManager;
            // Scene<T> comes from the World base; at the start the stamina bar shows its normal
            // UI, not a timer.
            var stamina = Scene<StaminaUI>();
            Assert.True(stamina.NormalUI.activeSelf);
            pm.Shop(0);
            Engine.Run(2);
            var special = GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>().ShopMenu[3].GetComponent<SpecialItems>();

            special.Goods_BuyButton.OnClick();                                 // unpaid: nothing opens
            Engine.Run(2);
            Assert.False(Data.pData.IsInfStamina());
            Assert.True(stamina.NormalUI.activeSelf);

            // Data.strISpid is the product id of the one-day item, the same id that BuyPaid
            // compares against.
            StandInStore.MarkPaid(Data.strISpid);
            special.Goods_BuyButton.OnClick();
            Engine.Run(2);
            Assert.True(Data.pData.IsInfStamina());
            Assert.False(Data.pData.IsPermInfStamina());
            Assert.True(stamina.InfinityTimerUI.activeSelf);
            Assert.False(special.Goods_BuyButton.enabled);                     // not for sale while it runs
            // An hour after buying, about 24:00:00 − 1:00:00 = 23:00:00 is left. The seconds spent
            // running frames bring it below that, to 22:59:xx.
            ClockPasses(TimeSpan.FromHours(1));
            Engine.Run(2);
            Assert.StartsWith("22:59:", stamina.InfinityTimer.text);

            // Another 23 hours makes 24 in total, so the day's item runs out.
            ClockPasses(TimeSpan.FromHours(23));
            Engine.Run(2);
            Assert.False(Data.pData.IsInfStamina());                           // the day is over
            // Once it expires, the purchase record is cleared too, so the item reads as not
            // bought.
            Assert.False(Data.pData.SICheckPurchased(Data.strISpid));

            // The package gives permanent infinite stamina and removes ads together.
            StandInStore.MarkPaid("stellarfox_item_perfect_package_sale");
            special.PerfactPackage_Button.OnClick();
            Engine.Run(2);
            Assert.True(Data.pData.IsPermInfStamina());
            Assert.True(Data.pData.PurchasedGame());                           // ads removed with it
            Assert.True(stamina.InfinityPermUI.activeSelf);
            Assert.False(special.PerfactPackage_Button.enabled);
            Assert.False(MainScene.BannerAD.activeSelf);
            // Three days on, stamina is still infinite, which shows the package does not use the
            // one-day timer.
            ClockPasses(TimeSpan.FromDays(3));
            Engine.Run(2);
            Assert.True(Data.pData.IsInfStamina());
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>Buys a special item in the shop's special page (the 1-day item or the package on sale), the store having been paid for it.</summary>
        static void BuyPaid(PopupManager pm, string pid)
        {
            // Opens the shop on its special page every time it is called, so callers can be on any
            // scene that has the popup manager.
            pm.Shop(0);
            Engine.Run(2);
            var special = GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>().ShopMenu[3].GetComponent<SpecialItems>();
            // Marking the id as paid before the tap is what lets the store accept it. Any id other
            // than Data.strISpid taps the package button.
            StandInStore.MarkPaid(pid);
            (pid == Data.strISpid ? special.Goods_BuyButton : special.PerfactPackage_Button).OnClick();
            Engine.Run(2);
        }

        // ---- job 15: ads --------------------------------------------------------------------------------------------

        [Fact]
        public void RewardedVideosPayGemsAndRefillStaminaThroughHandleReward()
        {
            Boot();
            var pm = PopupManager.popupManager;

            pm.Shop(3);
            Engine.Run(2);
            var shop = GameObject.Find("ShopPopup(Clone)").GetComponent<PopupInformation>();
            // The first row of the gem page plays a rewarded video instead of charging money.
            shop.ShopGemGoods[0].transform.FindChild("btn_Buy").GetComponent<UIButton>().OnClick();   // free gems
            Engine.Run(2);
            Assert.Equal(eMyAdsTypes.VIDEO, MyAdsManager.Shown.Last().type);
            Assert.Equal(50, Data.pData.GetCash());
            // One watched gem video reads back as 4 here; the next test starts it at 1 through
            // PlayerPrefs and reads 0 after one video.
            Assert.Equal(4, Data.GetRewardCap());
            Assert.Equal("x 50", Text(Top().GetComponent<PopupInformation>().Items[0], "txt_EA"));

            PlayDownTo(2);
            pm.StaminaStatus();
            Engine.Run(2);
            var popup = GameObject.Find("StaminaPopup(Clone)");
            // Watching the ad fills stamina from 2 to 5, and the result row below shows the 5 − 2
            // = 3 points added.
            popup.GetComponent<PopupInformation>().Stamina_btn_WatchAd.OnClick();
            Engine.Run(2);
            Assert.Equal(5, Data.pData.GetStamina());
            Assert.Equal("x 3", Text(Top().GetComponent<PopupInformation>().Items[2], "txt_EA"));
            Assert.All(popup.GetComponent<StaminaTimer>().Stamina, slot => Assert.Equal(1f, slot.color.a));

            popup.GetComponent<PopupInformation>().Stamina_btn_WatchAd.OnClick();   // full: a notice, no ad
            Engine.Run(2);
            Assert.Equal(5, Data.pData.GetStamina());
            Assert.Equal("NoticePopup(Clone)", Top().name);
            // One gem video and one stamina video; the refused third tap is not counted as shown.
            Assert.Equal(2, MyAdsManager.Shown.Count(a => a.type == eMyAdsTypes.VIDEO));
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AdBadgeStaysOffForInfiniteStaminaOnceTheDaysGemAdsAreUsed()
        {
            // Set before Boot, so the loaded reward counter starts with one gem ad left.
            PlayerPrefs.SetInt("RewardCap", 1);
            Boot();
            var alarm = Scene<ADButtonAlarm>();
            var pm = PopupManager.popupManager;
            // With one-day infinite stamina, missing stamina points are no reason to show the ad
            // badge.
            BuyPaid(pm, Data.strISpid);
            PlayDownTo(3);
            pm.ADPopup();
            Engine.Run(2);
            // Uses up the last gem ad, after which no reason for the badge is left.
            Top().GetComponent<PopupInformation>().ShowAD_GemADButton.OnClick();
            Engine.Run(2);
            Assert.Equal(0, Data.GetRewardCap());
            Assert.False(alarm.Alarm.activeSelf);                              // no gem ad left, stamina needs none
            // Thirty-one seconds in half-second steps cover at least one run of the 30 s poll.
            Engine.RunSeconds(31, 0.5f);                                       // the 30 s poll agrees
            Assert.False(alarm.Alarm.activeSelf);
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AdRemovalUpsellFailsUnpaidAndGoesBackToTheStageList()
        {
            Boot();
            ClearChapter(0, 3);
            ChapterOneStages();
            // Stage 1-7 is reached through the stage list of the chapter cleared just above.
            OpenStage(7).Exit();                                               // leaving stage 1-7 shows the upsell
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "ADScene", 120));
            Engine.Run(2);
            var upsell = Scene<AD_Popup>();
            Assert.Equal(Global.Strings[19][92], upsell.txt_Title.text);
            // The banner is off while the upsell is shown.
            Assert.False(Global.isShowBanner);

            // No MarkPaid comes first, so the package purchase started from the upsell is
            // declined.
            upsell.Shop();
            Engine.Run(2);
            Assert.Equal(("stellarfox_item_perfect_package_sale", "failed: PaymentDeclined"), StandInStore.Purchases.Last());
            Assert.Equal(Global.Strings[0][21], Text(Top(), "txt_Description"));
            Assert.False(Data.pData.PurchasedGame());

            // Leaving the upsell returns to the stage list, not to the title.
            upsell.Exit();
            Engine.Run(2);
            Assert.Equal("LevelSelect", Engine.ActiveScene);
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 12: daily reward and attendance card -------------------------------------------------------------------

        /// <summary>The daily reward popup, a second after the title is tapped or the chapter list is opened again.</summary>
        static DailyReward DailyRewardPopup()
        {
            // One and a half seconds cover the popup's one-second delay after the title or chapter
            // list.
            Engine.RunSeconds(1.5f);
            var popup = GameObject.Find("DailyRewardPopup(Clone)");
            // Returns null when no popup opened, so tests can assert that no reward was offered.
            return popup == null ? null : popup.GetComponent<DailyReward>();
        }

        [Fact]
        public void DailyRewardIsGivenOnceADayAndDoubledByTheAd()
        {
            Boot();
            // Seeding makes the choice repeatable, yet the assertions below accept either reward
            // kind.
            UnityEngine.Random.Seed(1);
            MainScene.mainScene.TouchStart();                                  // the day's first visit
            var reward = DailyRewardPopup();
            bool gems = reward.Gem.activeSelf;
            // Only the first four characters of the gem text are compared.
            Assert.Equal(gems ? "x 50" : "x 1", gems ? reward.GemEA.text.Substring(0, 4) : reward.SolutionEA.text);

            reward.ShowAD();                                                   // rewarded video type 3
            Engine.Run(2);
            // A watched video sets the multiplier to 2 and hides the ad button, so the bonus can
            // be taken only once.
            Assert.Equal(2, reward.ADBonus);
            Assert.False(reward.btn_ADView.activeSelf);
            string shown = gems ? reward.GemEA.text : reward.SolutionEA.text;
            // The shown text is "x " followed by the amount; for example, "x 100" gives 100.
            int amount = int.Parse(shown.Substring(2));

            reward.GetDailyReward();
            Engine.Run(2);
            Assert.Equal(amount, gems ? Data.pData.GetCash() : Data.pData.GetItemCount(Items.Hint));
            // Doubled rewards: 1 solution × 2 = 2, or 50 gems × 2 = 100.
            Assert.True(amount == 2 || amount >= 100);
            Assert.Equal(1, Data.pData.getCurrentRewardCount(1));
            var card = GameObject.Find("DailyEventCheckPopup(Clone)").GetComponent<DailyRewardCheck>();
            Assert.Equal("Img_Stamp_Red", card.Checker[0].spriteName);           // first stamp of five
            Assert.NotEqual("Img_Stamp_Red", card.Checker[1].spriteName);

            // The same day, so the stored reward time still blocks a second popup.
            Open("Main");                                                      // back to Main the same day
            Assert.Null(DailyRewardPopup());
            Assert.Equal(1, Data.pData.getCurrentRewardCount(1));
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FifthAttendanceStampGivesTheEndMeSkinOnce()
        {
            Boot();
            MainScene.mainScene.TouchStart();
            // Each pass claims one day's reward and then ages the reward time by a day, so the
            // next visit to Main offers a new one.
            for (int day = 1; day <= 5; day++)
            {
                DailyRewardPopup().GetDailyReward();
                Engine.Run(2);
                // The skin is granted only on the fifth claim.
                Assert.Equal(day == 5, Data.pData.isSkinPurchased(1));
                var card = GameObject.Find("DailyEventCheckPopup(Clone)").GetComponent<DailyRewardCheck>();
                Assert.Equal(day == 5, card.Shine.activeSelf);
                if (day == 5)
                {
                    // Closing the card opens the skin notice, whose text joins the skin name and a
                    // shared suffix with a space.
                    card.Close();
                    Engine.Run(2);
                    Assert.Equal(Global.Strings[18][2] + " " + Global.Strings[0][96], Text(GameObject.Find("GetDailyReward(Clone)"), "txt_Description"));
                }
                ClockPasses(TimeSpan.FromDays(1));
                Open("Main");                                                  // the next day, back to the chapter list
            }
            // After the fifth stamp no attendance card appears, and the count keeps rising to 6
            // with no second skin.
            DailyRewardPopup().GetDailyReward();                               // day six: no card, no second skin
            Engine.Run(2);
            Assert.Null(GameObject.Find("DailyEventCheckPopup(Clone)"));
            Assert.Equal(6, Data.pData.getCurrentRewardCount(1));
            Assert.True(Data.pData.receivedCurrentReward(1));
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 13: chapter and daily-map star rewards ---------------------------------------------------------------

        [Fact]
        public void ChapterAndDailyMapStarRewardsAreClaimedOncePerTier()
        {
            Boot();
            // Seven levels × 3 stars each.
            for (int level = 0; level < 7; level++)
                Data.pData.SetLevelClear(0, level, 3, 0);                      // 21 stars in chapter 1
            ChapterOneStages();
            var panel = Scene<ChapterReward>();
            Assert.Equal("21/54", panel.TotalStar.text);
            // At 21 stars the first tier is shown as claimable.
            Assert.Equal("Btn_ChapReward_Getable", panel.Reward_1.normalSprite);
            panel.Reward_2.OnClick();                                          // 36 not reached
            Engine.Run(2);
            Assert.Equal(Global.Strings[0][77], Text(Top(), "txt_Description"));

            panel.Reward_1.OnClick();
            Engine.Run(2);
            var popup = GameObject.Find("ChapterReward(Clone)").GetComponent<ChapterRewardPopup>();
            popup.ADButton.OnClick();                                          // rewarded video type 4: doubled
            Engine.Run(2);
            // The ad doubles the tier's gem amount before confirming.
            Assert.Equal("x150", Text(popup.ChapterReward_Gem, "txt_EA"));
            popup.Confirm.OnClick();
            Engine.Run(2);
            Assert.Equal(150, Data.pData.GetCash());
            // The claimed amount is also kept in playData under this key.
            Assert.Equal(150, Data.pData.playData["0_1_0"]);
            Assert.Null(GameObject.Find("ChapterReward(Clone)"));

            // Saving before the restart checks that the claim persists, not just the in-memory
            // state.
            Player_IO.Save();
            Restart();                                                         // claimed, also after a restart
            Boot();
            ChapterOneStages();
            panel = Scene<ChapterReward>();
            Assert.False(panel.Reward_1.gameObject.activeSelf);
            Assert.True(panel.Reward_2.gameObject.activeSelf);
            // Five more levels at 3 stars: 21 + 15 = 36 stars.
            for (int level = 7; level < 12; level++)
                Data.pData.SetLevelClear(0, level, 3, 0);                      // 36 stars when the panel is shown again:
            // Turning the panel off and on runs its enable logic again, so it recounts stars
            // without reloading the scene.
            panel.gameObject.SetActive(false);
            panel.gameObject.SetActive(true);
            panel.Reward_2.OnClick();                                          // the second reward, and no lack of stars
            Engine.Run(2);
            Assert.NotNull(GameObject.Find("ChapterReward(Clone)"));
            Assert.Null(GameObject.Find("NoticePopup(Clone)"));

            // 3 + 12 = 15 stars from two daily custom maps.
            Data.pData.SetDailyStar(3, "a");                                   // the day's custom maps: 15 of 45 stars
            Data.pData.SetDailyStar(12, "b");
            Scene<LevelManager>().Back();                                      // to the chapter list, the editor tab, the daily maps
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "Main", 120));
            Engine.Run(2);
            var main = MainScene.mainScene;
            // Switching to the editor tab first is what makes the daily-map buttons reachable.
            main.ChangeGameMode(main.btn_Mapeditor.gameObject);
            main.CustomMapLevelSelect(main.MapEditorButtons[3].gameObject);
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 120));
            Engine.Run(2);
            panel = Scene<ChapterReward>();
            Assert.Equal("15/45", panel.TotalStar.text);
            panel.Reward_1.OnClick();
            Engine.Run(2);
            var daily = GameObject.Find("DailyChallengeReward(Clone)").GetComponent<ChapterRewardPopup>();
            Assert.False(daily.ADButton.gameObject.activeSelf);                // no ad bonus on daily maps
            daily.Confirm.OnClick();
            Engine.Run(2);
            // 150 + 20 = 170, so this daily tier granted 20 gems, without the ad doubling.
            Assert.Equal(170, Data.pData.GetCash());
            Assert.True(Data.pData.CheckDailyMapReward(0));
            // The same off-and-on refresh hides the tier that was just claimed.
            panel.gameObject.SetActive(false);
            panel.gameObject.SetActive(true);
            Assert.False(panel.Reward_1.gameObject.activeSelf);
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 16: free solution ----------------------------------------------------------------------------------

        [Fact]
        public void PromotedGameLinkGrantsItsGemsOrSolutionOnce()
        {
            Boot();
            var main = MainScene.mainScene;
            // Two promoted-game entries are found by child name: one grants gems, the other a
            // solution item.
            var gems = main.FreeSolution_Popup.transform.Find("ColorDash_Item").GetComponent<FreeSolutionPopup>();   // two of the promoted games
            var hint = main.FreeSolution_Popup.transform.Find("LolRanDe_Item").GetComponent<FreeSolutionPopup>();
            main.FreeSolution();
            Engine.Run(2);
            Assert.Equal("x 30", gems.txt_Get.text);

            // LinkGame opens the store page, which the test reads from Application.OpenedURLs, and
            // grants the reward right away.
            gems.LinkGame();
            Engine.Run(2);
            Assert.Equal("market://details?id=com.ZalneMex.ColorDash", Application.OpenedURLs.Last());
            Assert.Equal(30, Data.pData.GetCash());
            Assert.Equal("x 30", Text(Top().GetComponent<PopupInformation>().Items[0], "txt_EA"));
            Assert.True(Top().GetComponent<PopupInformation>().Items[0].activeSelf);
            Assert.True(gems.obj_AfterReward.activeSelf);

            // The second entry grants one solution item instead of gems.
            hint.LinkGame();
            Engine.Run(2);
            Assert.Equal(1, Data.pData.GetItemCount(Items.Hint));

            gems.LinkGame();                                                   // once per promoted game
            hint.LinkGame();
            Engine.Run(2);
            Assert.Equal(30, Data.pData.GetCash());
            Assert.Equal(1, Data.pData.GetItemCount(Items.Hint));
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 17: skins and fox room -----------------------------------------------------------------------------

        [Fact]
        public void FoxRoomSellsSkinTwoForThreeHundredGemsAndSelectsIt()
        {
            Boot();
            MainScene.mainScene.TouchStart();
            MainScene.mainScene.FoxRoom();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "FoxRoom", 120));
            Engine.Run(2);
            var room = Scene<FoxRoom>();
            // Sending OnTriggerEnter2D with this collider stands for a skin reaching the centre,
            // without waiting for physics after NextSkin.
            var center = GameObject.Find("CenterCollider").GetComponent<BoxCollider2D>();

            room.NextSkin();
            // Skin 1 cannot be bought, so the room shows the no-sale button and a description of
            // where it comes from.
            room.Skins[1].SendMessage("OnTriggerEnter2D", center);
            Assert.Equal(Global.Strings[18][2], room.SkinName.text);
            Assert.True(room.Btn_NoneSell.activeSelf);                         // End-ME: from the attendance card
            Assert.Equal(Global.Strings[17][4], room.txt_NoneSellDescript.text);

            room.NextSkin();
            room.Skins[2].SendMessage("OnTriggerEnter2D", center);
            Assert.True(room.Btn_Buy.activeSelf);
            Assert.Equal("300", room.txt_Price.text);
            // With 0 gems, buying opens the insufficient-gems popup and leaves the skin unowned.
            room.BuySkin();                                                    // no gems yet
            Engine.Run(2);
            Assert.Equal("InfficientPopup(Clone)", Top().name);
            Assert.False(Data.pData.isSkinPurchased(2));

            // 350 − 300 = 50 gems left after the purchase.
            Data.pData.AddCash(350);
            room.BuySkin();
            Engine.Run(2);
            Assert.Equal(50, Data.pData.GetCash());
            Assert.True(Data.pData.isSkinPurchased(2));
            var popup = Top().GetComponent<GetSkinPopup>();
            // Skin 2 is shown by Fox[1], so that array is offset by one from the skin number.
            Assert.True(popup.Fox[1].activeSelf);
            Assert.Equal(Global.Strings[18][3] + " " + Global.Strings[0][96], popup.txt_Descript.text);
            Assert.True(room.Btn_Select.activeSelf);

            // Selecting writes the choice to PlayerPrefs under "Skin".
            room.SelectSkin();
            Assert.True(room.Btn_Selected.activeSelf);
            Assert.Equal(2, PlayerPrefs.GetInt("Skin"));
            Assert.Equal("Player", Global.Player.name);
            Player_IO.Save();
            Restart();
            Boot();
            Assert.Equal(2, Global.nSelectedSkin);                             // kept: owned and selected
            Assert.True(Data.pData.isSkinPurchased(2));
            // After the restart, the player prefab loaded is the one for skin 2, because the skin
            // is both owned and selected.
            Assert.Equal(Resources.Load<Transform>("Prefabs/Player_2"), Global.Player);
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        // ---- job 22: notifications ----------------------------------------------------------------------------------

        [Fact]
        public void LeavingTheGameSchedulesStaminaFullAndReturnNotifications()
        {
            Boot();
            PlayDownTo(2);
            // Going to the background is what schedules the notifications; nothing is scheduled
            // while the game runs.
            Engine.Pause(true);
            var sent = NotificationManager.Scheduled.ToList();
            Assert.Equal(new[] { Global.Strings[0][38], Global.Strings[0][99], Global.Strings[0][100], Global.Strings[0][101] }, sent.Select(n => n.Title));
            Assert.Equal(Global.Strings[0][37], sent[0].Message);
            // At 2 of 5, the current interval (up to 600 s) plus two more (1,200 s) is about 1,800
            // s until stamina is full.
            Assert.InRange(sent[0].Delay.TotalSeconds, 1790, 1800);            // two more intervals after this one
            var now = DateTime.Now;
            // The expected time is the next 18:00 local time: today's if it is still ahead,
            // otherwise tomorrow's.
            var evening = now.Date.AddHours(18);
            if (now >= evening) evening = evening.AddDays(1);
            // Duration() takes the absolute difference, so the fire time may be up to 2 s either
            // side.
            Assert.InRange((sent[1].ScheduledAt + sent[1].Delay - evening).Duration().TotalSeconds, 0, 2);   // the next 18:00
            Assert.Equal(TimeSpan.FromDays(3), sent[2].Delay);
            Assert.Equal(TimeSpan.FromDays(7), sent[3].Delay);

            // Coming back cancels everything that was scheduled.
            Engine.Pause(false);
            Assert.Empty(NotificationManager.Scheduled);                       // back in the game: cancelled

            // The setting is saved to PlayerPrefs as the string "False", and a later pause then
            // schedules nothing.
            Data.ChangeNotify();                                               // push notifications off
            Engine.Pause(true);
            Assert.Empty(NotificationManager.Scheduled);
            Assert.Equal("False", PlayerPrefs.GetString("Notification"));
        }

        [Fact]
        public void AdRemovalTakesTheBannerOffTheTitleScreenForItsOwner()
        {
            Boot();
            var main = MainScene.mainScene;
            // Checked before any purchase, so the later assertions show a change.
            Assert.True(MyAdsManager.BannerShowing);                           // not bought: the title banner shows
            BuyPaid(PopupManager.popupManager, "stellarfox_item_perfect_package_sale");
            Assert.True(Data.pData.PurchasedGame());
            Assert.False(MainScene.BannerAD.activeSelf);
            Assert.False(MyAdsManager.BannerShowing);                          // gone the moment it is bought

            // Leaving the title also takes its banner away, so the revisit below checks that the
            // banner does not come back.
            main.TouchStart();                                                 // the title goes, with its banner
            Engine.Run(2);
            Open("Main");                                                      // the next visit of the title screen
            Engine.Run(2);
            Assert.False(MyAdsManager.BannerShowing);
            Dump();
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>Stage 1-1 opened from the stage list; the fox released and lost, then a fresh retry.</summary>
        static GameEngine PlayOneOneAndRetry()
        {
            // Opens stage 1-1 through the button whose stageNum is 0.
            var engine = OpenStage(1);
            engine.TogglePlay();
            Engine.Run(3);
            // Moving the fox to this position after release is how the attempt is lost here.
            GameEngine.Fox.position = new Vector3(5, -25, 0);
            Engine.Run(3);
            // A fresh retry, which is where the interstitial check happens.
            engine.Restart_Fresh();
            // Small 0.05 s steps over 1.5 s give the ad time to be recorded.
            Engine.RunSeconds(1.5f, 0.05f);
            return engine;
        }

        [Fact]
        public void RetryShowsAnInterstitialExceptToTheAdRemovalOwner()
        {
            Boot();
            ChapterOneStages();
            var engine = PlayOneOneAndRetry();
            // Exactly one interstitial for one retry.
            Assert.Equal(1, MyAdsManager.Shown.Count(a => a.type == eMyAdsTypes.INTER));

            engine.Exit();                                                     // back to the stage list, where the shop opens too
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene == "LevelSelect", 120));
            Engine.Run(60);
            // The shop also opens from the stage list, so the package is bought without leaving
            // it.
            BuyPaid(PopupManager.popupManager, "stellarfox_item_perfect_package_sale");
            Assert.True(Data.pData.PurchasedGame());
            // Cleared so that only ads from the second retry are counted.
            MyAdsManager.Shown.Clear();
            PlayOneOneAndRetry();
            // Both retries are counted, which shows the second one happened even though no ad was
            // shown.
            Assert.Equal(2, PlayerPrefs.GetInt("TotalRetries"));              // retried again, without the ad
            Assert.DoesNotContain(MyAdsManager.Shown, a => a.type == eMyAdsTypes.INTER);
            Dump();
            Assert.Empty(Engine.Exceptions);
        }
    }
}

/*
 * Two start-up tests run the game from PreLoad on a fresh World. The first expects Prologue while
 * the prologue flag is unset, and Main after the flag is set and the game restarts. The second
 * expects an offline start to stay in PreLoad and show a menu string in a notice.
 */
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace StellarFox.Tests
{
    public class StartTests : World
    {
        [Fact]
        public void FirstStartGoesToPrologueAndAStartAfterItToMain()
        {
            Program.LoadPreLoad();
            var fox = GameObject.Find("Fox").GetComponent<Spine.Unity.SkeletonAnimation>();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "PreLoad"));
            Assert.Equal("Prologue", Engine.ActiveScene);
            Assert.Equal(68, SoundManager.audioResource.Count);
            Assert.Equal("RollingFox", fox.skeleton.Skin.Name);
            Assert.Equal("Tap to start", Global.Strings[0][34]);
            Assert.Empty(Engine.Exceptions);

            // Restart keeps the data folder, so this PlayerPrefs flag is still there on the second
            // start.
            PlayerPrefs.SetInt("bFinishPrologue", 1);
            Restart();
            Program.LoadPreLoad();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "PreLoad"));
            Assert.Equal("Main", Engine.ActiveScene);
        }

        [Fact]
        public void OfflineStartShowsTheNoticeFromTheStringTable()
        {
            // Cleared in finally, so a failed assertion cannot leave later tests starting offline.
            System.Environment.SetEnvironmentVariable("STELLARFOX_OFFLINE", "1");
            try
            {
                Program.LoadPreLoad();
                // A fixed run of 600 frames, not RunUntil, because success here means PreLoad is
                // never left.
                Engine.Run(600);
                Assert.Equal("PreLoad", Engine.ActiveScene);
                var text = GameObject.Find("NoticePopup(Clone)").transform.Find("txt_Description").GetComponent<UILabel>().text;
                Assert.Equal(Global.Strings[(int)Global.StringType.MENU][95], text);
                // Without this check, the Equal above would also pass when both the table entry
                // and the label are empty.
                Assert.NotEmpty(text);
            }
            finally { System.Environment.SetEnvironmentVariable("STELLARFOX_OFFLINE", null); }
        }
    }
}

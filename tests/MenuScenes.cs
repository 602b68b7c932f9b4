using System.Linq;
using Assets.Scripts;
using UnityEngine;

namespace StellarFox.Tests
{
    /// <summary>The objects of the menu, story and stage scenes that issue 9's jobs use, as their scene files or prefab
    /// files would hold them (named as the code finds them); the rest is made blank by the engine stand-in on use.</summary>
    static class MenuScenes
    {
        public static T Part<T>(string name, Transform parent = null) where T : Component
        {
            var go = Engine.SceneObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        /// <summary>A save on which every stage of the chapter (0-based) is cleared with the given stars.</summary>
        public static void ClearChapter(int chapter, short stars, int levelType = 0)
        {
            for (int level = 0; level < Global.chapterLevelCount[chapter][0]; level++)
                Data.pData.SetLevelClear(chapter, level, stars, levelType);
            Player_IO.Save();
        }

        /// <summary>Scene "Main": the MainScene script with its chapter cards (5 adventure, 5 challenge, 7 map-editor
        /// cards; each adventure and challenge card has its star label under "Rating"), 5 stamina slots, 7 page dots and
        /// the three mode tabs, and the scene's popup manager.</summary>
        public static MainScene Main()
        {
            Engine.SceneObject("PopupManager").AddComponent<PopupManager>();
            var main = Engine.SceneObject("MainScene").AddComponent<MainScene>();
            main.chapters = new UIButton[5];
            main.chapterRating = new UILabel[5];
            main.challengeChapters = new UIButton[5];
            main.challengeChapterRating = new UILabel[5];
            for (int i = 0; i < 5; i++)
            {
                main.chapters[i] = Card("Chapter_" + (i + 1), i, false, main.chapterScroll, out main.chapterRating[i]);
                main.challengeChapters[i] = Card("Chapter_" + (i + 1), i, true, main.challengerScroll, out main.challengeChapterRating[i]);
            }
            main.MapEditorButtons = new[] { "Btn_MapEditor", "MyMap", "LatestMap", "DailyMap", "GloryHall", "RandomLevel", "Favorites" }
                .Select(n => Part<UIButton>(n, main.MapEditorScroll)).ToArray();
            main.staminas = Enumerable.Range(0, 5).Select(i => Part<UISprite>("Stamina_" + i, main.staminaGrid)).ToArray();
            main.chapterDots = Enumerable.Range(0, 7).Select(i => Part<TweenScale>("Dot_" + i, main.DotsGrid.transform)).ToArray();
            main.tapToStart.GetComponent<TweenAlpha>().enabled = false;     // shown when the title animation ends
            main.FreeSolution_Popup.SetActive(false);
            main.Allbuttons = new[] { main.btn_Adventure, main.btn_Challenge, main.btn_Mapeditor };
            main.btn_Challenge.name = "btn_Challenge";
            main.btn_Adventure.name = "btn_Adventure";
            main.btn_Mapeditor.name = "btn_MapEditor";
            return main;
        }

        static UIButton Card(string name, int num, bool challenge, Transform scroll, out UILabel rating)
        {
            var card = Part<UIButton>(name, scroll);
            var info = card.gameObject.AddComponent<ChapterInformation>();
            info.ChapterNum = num;
            info.isChallenge = challenge;
            rating = Part<UILabel>("txt_Rating", Part<Transform>("Rating", card.transform));
            return card;
        }

        /// <summary>Scene "Loading": its stage card with a background per chapter and three stars.</summary>
        public static Loading Loading()
        {
            var loading = Engine.SceneObject("Loading").AddComponent<Loading>();
            loading.Backgrounds = Enumerable.Range(1, 5).Select(i => Engine.SceneObject("Background_" + i)).ToArray();
            loading.ChallengeBackgrounds = Enumerable.Range(1, 5).Select(i => Engine.SceneObject("ChallengeBackground_" + i)).ToArray();
            loading.stars = Enumerable.Range(0, 3).Select(i => Part<UISprite>("Star_" + i)).ToArray();
            return loading;
        }

        /// <summary>Scene "Prologue": the PrologueManager with its six panels and their transitions, and the "next" toggle.</summary>
        public static Prologue Prologue()
        {
            var prologue = Engine.SceneObject("PrologueManager").AddComponent<Prologue>();
            prologue.Scenes = Enumerable.Range(0, 6).Select(i => Engine.SceneObject("Scene_" + (i + 1))).ToArray();
            prologue.ChangeScenes = Enumerable.Range(0, 6).Select(i => Engine.SceneObject("ChangeScene_" + (i + 1))).ToArray();
            foreach (var panel in prologue.ChangeScenes) panel.SetActive(false);
            return prologue;
        }

        /// <summary>Scene "StoryScene": the StoryScene (its music on its AudioSource, one story per chapter and the
        /// epilogue) and the captions' StoryStringManager.</summary>
        public static StoryScene Story(out StoryStringManager captions)
        {
            var go = Engine.SceneObject("StoryScene");
            go.AddComponent<AudioSource>();
            var story = go.AddComponent<StoryScene>();
            story.Stories = Enumerable.Range(0, 5).Select(i => Engine.SceneObject("Story_" + (i + 1))).ToArray();
            foreach (var s in story.Stories) s.SetActive(false);
            captions = Engine.SceneObject("StoryStringManager").AddComponent<StoryStringManager>();
            captions.txt_CenterDialouge.gameObject.SetActive(false);
            return story;
        }

        /// <summary>Scene "Credit": the CreditManager with its six credit labels, the roll's end 5 units below.</summary>
        public static CreditManager Credit()
        {
            var credit = Engine.SceneObject("CreditManager").AddComponent<CreditManager>();
            credit.Credits = Enumerable.Range(0, 6).Select(i => Part<UILabel>("txt_Credit_" + i, credit.scroll.transform)).ToArray();
            credit.end.localPosition = new Vector3(0, -5, 0);
            return credit;
        }

        /// <summary>Scene "LevelSelect": its popup manager and the LevelManager.</summary>
        public static LevelManager LevelSelect()
        {
            Engine.SceneObject("PopupManager").AddComponent<PopupManager>();
            return Engine.SceneObject("LevelManager").AddComponent<LevelManager>();
        }

        /// <summary>Scene "GameScene" for the scripts that only talk to the engine: the "GameEngine" object holds a
        /// GameEngine that the stage never started (its handlers are called as the engine's buttons would).</summary>
        public static GameEngine IdleEngine(Tutorial tutorialManager = null)
        {
            var engine = Engine.SceneObject("GameEngine").AddComponent<GameEngine>();
            engine.enabled = false;
            Object.DestroyImmediate(engine.AnimationTuto.gameObject);     // a reference the scene leaves unset
            engine.AnimationTuto = null;
            if (tutorialManager != null) engine.tutorialManager = tutorialManager;
            return engine;
        }

        /// <summary>The stage's "TutorialManager": 4 tutorial pages (image and text) and the 13 tool buttons.</summary>
        public static Tutorial TutorialManager()
        {
            var tuto = Engine.SceneObject("TutorialManager").AddComponent<Tutorial>();
            tuto.TutorialImage = Enumerable.Range(0, 4).Select(i => Part<UISprite>("img_Tuto_" + (i + 1), tuto.tutoPanel.transform)).ToArray();
            tuto.TutorialText = Enumerable.Range(0, 4).Select(i => Part<UILabel>("txt_Tuto_" + (i + 1), tuto.tutoPanel.transform)).ToArray();
            tuto.buttons = Enumerable.Range(0, 13).Select(i => Part<UIButton>("Button_" + i)).ToArray();
            tuto.tutoPanel.SetActive(false);
            Object.DestroyImmediate(tuto.Tuto_Object);                    // set by StartTutorial for the animated ones
            tuto.Tuto_Object = null;
            return tuto;
        }
    }
}

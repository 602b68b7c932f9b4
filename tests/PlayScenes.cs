using System.Linq;
using UnityEngine;

namespace StellarFox.Tests
{
    /// <summary>The scenes of a level ("Loading", "GameScene") as their scene files would hold them, named as the code
    /// finds them; what a scene leaves unset is a blank placeholder.</summary>
    static class PlayScenes
    {
        static readonly string[] inks = { "BlackInk", "BlueInk", "RedInk", "YellowInk", "GreenInk", "OrangeInk" };

        static T Part<T>(string name) where T : Component => Engine.SceneObject(name).AddComponent<T>();

        /// <summary>Scene "Loading": its stage card with a background per chapter and three stars.</summary>
        public static Loading Loading()
        {
            var loading = Part<Loading>("Loading");
            loading.Backgrounds = Enumerable.Range(1, 5).Select(i => Engine.SceneObject("Background_" + i)).ToArray();
            loading.ChallengeBackgrounds = new[] { Engine.SceneObject("ChallengeBackground_1") };
            loading.stars = Enumerable.Range(0, 3).Select(i => Part<UISprite>("Star_" + i)).ToArray();
            return loading;
        }

        /// <summary>Scene "GameScene": the main camera over the drawing area, the TutorialManager with its 13 toolbar
        /// buttons, and GameEngine with a background per chapter, the six ink prefabs, the ink buttons named as the ink
        /// toggles, the eraser, three stage-card stars and each retry check in its own box. The prefabs it uses carry
        /// their scripts: the fox (layer "Player") its Player, an ink dot its Destroy, a background its BackgroundEffects.</summary>
        public static GameEngine GameScene()
        {
            var camera = Part<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.orthographicSize = 12f;
            camera.transform.position = new Vector3(18f, -10.2f, -15f);
            camera.gameObject.AddComponent<CameraMove>();

            Global.Player.gameObject.layer = 10;
            Global.Player.GetComponent<Player>();
            foreach (var background in new[] { "StartBackground", "Background" }
                .Concat(Enumerable.Range(1, 5).Select(i => "Tuto_Background_" + i))
                .Concat(Enumerable.Range(2, 4).Select(i => "Background_" + i)))
                Resources.Load<GameObject>("Prefabs/" + background).GetComponent<BackgroundEffects>();

            var tutorial = Part<Tutorial>("TutorialManager");
            Object.Destroy(tutorial.Tuto_Object);                             // made by StartTutorial, none in the scene
            tutorial.Tuto_Object = null;
            tutorial.buttons = Enumerable.Range(0, 13).Select(i => Part<UIButton>("TutorialButton_" + i)).ToArray();

            var engine = Part<GameEngine>("GameEngine");
            engine.LevelCam = camera;
            engine.Backgrounds = Enumerable.Range(1, 5).Select(i => Engine.SceneObject("Background_" + i)).ToArray();
            engine.ChallengeBackgrounds = new[] { Engine.SceneObject("ChallengeBackground_1") };
            engine.stars = Enumerable.Range(0, 3).Select(i => Part<UISprite>("Star_" + i)).ToArray();
            for (int i = 0; i < inks.Length; i++)
            {
                engine.ink[i] = Resources.Load<Transform>("Prefabs/" + inks[i]);
                engine.ink[i].GetComponent<Destroy>();
                engine.buttons[i].name = ((Global.Ink)i).ToString();
            }
            engine.eraser.name = "ToggleGameEraser";
            engine.play.name = "TogglePlay";
            engine.AnimationTuto.gameObject.SetActive(false);
            foreach (var check in new[] { engine.retryModeCheck_Clear, engine.retryModeCheck_Fail, engine.retryModeCheck_Menu,
                engine.retryModeCheck_Clear_MapEditor, engine.retryModeCheck_Fail_MapEditor, engine.retryModeCheck_Menu_MapEditor })
                check.transform.SetParent(Engine.SceneObject(check.name + "_Box").transform, false);
            return engine;
        }
    }
}

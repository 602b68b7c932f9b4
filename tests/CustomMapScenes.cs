using System;
using System.Linq;
using UnityEngine;

namespace StellarFox.Tests
{
    /// <summary>The map editor's and the custom-map list's scenes as their scene files would hold them (array lengths as the
    /// code indexes them), and the editor's input: taps on the map grid.</summary>
    static class CustomMapScenes
    {
        /// <summary>Scene "MapEditor": the level camera, MapEditor on "EditorEngine" with its four panels (settings, brushes,
        /// objects, object control), 11 backgrounds, 6 object-control buttons, 6 ink sliders, 3 menu buttons (music, sound,
        /// grid), 4 anchor buttons and 5 history slots; no object selected.</summary>
        public static MapEditor Editor()
        {
            LevelPrefabs();
            var cam = Engine.SceneObject("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(18, -9, -10);
            var ed = Engine.SceneObject("EditorEngine").AddComponent<MapEditor>();
            var t = ed.transform;
            ed.LevelCam = cam.AddComponent<Camera>();
            ed.LevelCam.orthographicSize = 12;
            ed.panels = new[] { "Panel_Settings", "Panel_Brush", "Panel_Object", "Panel_ObjectControl" }.Select(Engine.SceneObject).ToArray();
            foreach (var p in ed.panels) p.SetActive(false);
            ed.backGrounds = Parts<Transform>("Background", 11, t).Select(x => x.gameObject).ToArray();
            ed.objectControlButtons = Parts<UIButton>("ObjectControl", 6, t).Select(x => x.gameObject).ToArray();
            ed.inklabels = Parts<UILabel>("InkLabel", 6, t);
            ed.inksliders = Parts<UISlider>("InkSlider", 6, t);
            ed.MenuButtons = Parts<UIButton>("MenuButton", 3, t);
            ed.AnchorButtons = Parts<UIButton>("AnchorButton", 4, t);
            ed.History = Parts<UIButton>("HistorySlot", 5, t).ToList();
            foreach (var h in ed.History) h.gameObject.AddComponent<HistorySlot>();
            ed.selectedObject = null;
            return ed;
        }

        /// <summary>The level objects' prefabs as their files hold them: every map object has its Destroy script (erase,
        /// select, link) and a collider that taps hit (asked of a blank prefab, they are made blank).</summary>
        static void LevelPrefabs()
        {
            foreach (var f in typeof(Global).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if (f.FieldType != typeof(Transform) || !(f.GetValue(null) is Transform prefab)) continue;
                prefab.GetComponent<Destroy>();
                prefab.GetComponent<Collider2D>();
            }
        }

        /// <summary>The palette button of that name (objects panel for "Obj_…", brushes panel for the rest).</summary>
        public static GameObject PaletteButton(string name)
        {
            var panel = MapEditor.mapEditor.panels[name.StartsWith("Obj_") ? 2 : 1].transform;
            var b = panel.Find(name);
            return b != null ? b.gameObject : Part<UIButton>(name, panel).gameObject;
        }

        /// <summary>A tap on the grid cell at world (x, y): press, a frame, release, a frame.</summary>
        public static void Tap(int x, int y)
        {
            Press(x, y);
            Release(x, y);
        }

        public static void Press(int x, int y)
        {
            Input.PressMouse(Screen(x, y));
            Engine.Frame();
        }

        public static void Drag(int x, int y)
        {
            Input.MoveMouse(Screen(x, y));
            Engine.Frame();
        }

        public static void Release(int x, int y)
        {
            Input.ReleaseMouse(Screen(x, y));
            Engine.Frame();
        }

        // the screen point inside the cell that the editor's (int) casts take to world (x, y)
        static Vector3 Screen(int x, int y) =>
            Camera.main.WorldToScreenPoint(new Vector3(x + (x < 0 ? -0.4f : 0.4f), y + (y < 0 ? -0.4f : 0.4f)));

        /// <summary>A button click that arrives after the scripts' Update of the next frame (as NGUI's event camera may deliver it).</summary>
        public static void ClickAfterUpdate(Action click)
        {
            Engine.SceneObject("UI Root").AddComponent<LateClick>().click = click;
            Engine.Frame();
        }

        class LateClick : MonoBehaviour
        {
            public Action click;
            void LateUpdate() { click?.Invoke(); click = null; }
        }

        /// <summary>Scene "LevelSelect" entered for a custom-map list: the main menu's kept music, then LevelManager with its
        /// 3 difficulty buttons, 3 preview buttons (favourite, share, play), the list row prefab (3 daily stars, 4 ranking
        /// badges) and the "select a map" label in its own panel.</summary>
        public static LevelManager LevelSelect()
        {
            if (MainSound.BGM == null) Engine.SceneObject("MainSound").AddComponent<MainSound>();
            var lm = Engine.SceneObject("LevelManager").AddComponent<LevelManager>();
            var t = lm.transform;
            lm.DifficultyButtons = new[] { "btn_Easy", "btn_Normal", "btn_Hard" }.Select(n => Part<UIButton>(n, t)).ToArray();
            lm.PreviewButtons = Parts<UIButton>("PreviewButton", 3, t);
            var row = Resources.Load<GameObject>("Prefabs/CustomLevelButton");
            var button = row.GetComponent<CustomLevelButton>();
            button.Stars = Enumerable.Range(0, 3).Select(i => row.transform.Find("Star_" + i).GetComponent<UISprite>()).ToArray();
            button.Ranking = Enumerable.Range(0, 4).Select(i => row.transform.Find("Ranking_" + i).gameObject).ToArray();
            row.GetComponent<UIButton>();
            lm.customLevelbutton = row;
            lm.NoneSelectLevel.transform.SetParent(Engine.SceneObject("NoneSelectPanel").transform, false);
            return lm;
        }

        /// <summary>Scene "Loading": the Loading script with its backgrounds and three stars.</summary>
        public static Loading LoadingScene()
        {
            var loading = Engine.SceneObject("Loading").AddComponent<Loading>();
            loading.ChallengeBackgrounds = new[] { Engine.SceneObject("ChallengeBackground") };
            loading.Backgrounds = Enumerable.Range(1, 5).Select(i => Engine.SceneObject("Background_" + i)).ToArray();
            loading.stars = Parts<UISprite>("Star", 3, loading.transform);
            return loading;
        }

        static T Part<T>(string name, Transform parent) where T : Component
        {
            var go = Engine.SceneObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        static T[] Parts<T>(string name, int count, Transform parent) where T : Component =>
            Enumerable.Range(0, count).Select(i => Part<T>(name + "_" + i, parent)).ToArray();
    }
}

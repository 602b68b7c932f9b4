using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StellarFox.Tests
{
    /// <summary>A fresh start for each test: its own data folder, an empty engine world and the game's static state as a
    /// new process has it.</summary>
    public abstract class World : IDisposable
    {
        /// <summary>
        /// Each test gets its own instance and so its own folder.
        /// </summary>
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "stellarfox-tests", Guid.NewGuid().ToString("N"));

        protected World()
        {
            Engine.Reset(dataPath);
            ResetStatics();
        }

        /// <summary>Quits and starts the game again on the same data folder (PlayerPrefs and saves are kept).</summary>
        protected void Restart()
        {
            Engine.Reset(dataPath);
            ResetStatics();
        }

        /// <summary>Starts the game as the host does (its scenes: PreLoad now, each other one as the game opens it) and runs
        /// it to its first screen ("Main" once the prologue is done).</summary>
        protected void Boot(bool prologueDone = true)
        {
            if (prologueDone) PlayerPrefs.SetInt("bFinishPrologue", 1);
            Program.LoadPreLoad();
            Assert.True(Engine.RunUntil(() => Engine.ActiveScene != "PreLoad"), "start-up did not leave PreLoad");
            Engine.Run(2);
        }

        /// <summary>Switches to a scene as the game does (the objects not kept are destroyed at the end of the frame).</summary>
        protected static void Open(string scene)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            // Without this frame the old scene's objects are still there to be found.
            Engine.Frame();
        }

        /// <summary>The script of that kind in the open scene, as the host's scene put it in (or the game made it).</summary>
        protected static T Scene<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>A story stage chosen as the level select chooses one (its layout, or the stage's own file); then the test
        /// opens GameScene.</summary>
        protected static void Choose(int chapter, int level, Assets.Scripts.Level_EX layout = null)
        {
            Global.nMode = Global.Mode.Normal;
            Global.LevelType = 0;
            Global.selectedChapter = chapter;
            Global.selectedLevel = level;
            // The stage file key is chapter and level joined by an underscore, e.g. chapter 2,
            // level 5 gives "2_5".
            Global.activeLevel = layout ?? (Assets.Scripts.Level_EX)Assets.Scripts.Level_IO.LoadLevel_Game(chapter + "_" + level);
        }

        /// <summary>A save on which every stage of the chapter (0-based) is cleared with the given stars.</summary>
        protected static void ClearChapter(int chapter, short stars, int levelType = 0)
        {
            for (int level = 0; level < Global.chapterLevelCount[chapter][0]; level++)
                Data.pData.SetLevelClear(chapter, level, stars, levelType);
            // Written to the data folder so a later Restart loads these clears.
            Assets.Scripts.Player_IO.Save();
        }

        /// <summary>Every static field of the game's own classes back to its value in a new process.</summary>
        static void ResetStatics()
        {
            // The snapshot is taken once, on the first construction, before any test has changed a
            // static.
            if (initial == null)
            {
                initial = new List<(FieldInfo, object)>();
                foreach (var type in typeof(Global).Assembly.GetTypes())
                {
                    // Open generic types have no static fields of their own to run or read.
                    if (type.IsGenericTypeDefinition) continue;
                    // Static constructors run only once per process, so their results must be
                    // captured here to be restored later.
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) initial.Add((f, Copy(f.GetValue(null), new Dictionary<object, object>())));
                }
            }
            // A fresh copy each time, so a test that changes a collection cannot alter the
            // snapshot.
            foreach (var (f, v) in initial) f.SetValue(null, Copy(v, new Dictionary<object, object>()));
        }
        static List<(FieldInfo, object)> initial;

        static object Copy(object v, Dictionary<object, object> done)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate || v is Type) return v;
            // Keeps shared references shared in the copy and stops endless recursion on cycles.
            if (done.TryGetValue(v, out var d)) return d;
            if (v is Array a)
            {
                // Registered before its elements are copied, so a cycle back to this array ends
                // here.
                var c = (Array)a.Clone(); done[v] = c;
                for (int i = 0; i < a.Length; i++) c.SetValue(Copy(a.GetValue(i), done), i);
                return c;
            }
            // MemberwiseClone is protected, so it is called by reflection.
            var copy = MemberwiseClone(v); done[v] = copy;
            // DeclaredOnly gives a type's own fields only, so base types are walked to reach their
            // private fields.
            for (var t = v.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsPrimitive) f.SetValue(copy, Copy(f.GetValue(v), done));
            return copy;
        }
        static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseClone(object v) => clone.Invoke(v, null);

        public void Dispose()
        {
            // A missing or locked folder must not fail the test.
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}

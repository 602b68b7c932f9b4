using System;
using System.IO;
using UnityEngine;

// Does Unity's part for the first scene: loads "PreLoad" (its objects, as the scene file would hold them), runs the
// frame loop, and prints each scene change and the game's log until the game reaches its first screen.
public static class Program
{
    public static int Main(string[] args)
    {
        Engine.Reset(Path.GetFullPath(args.Length > 0 ? args[0] : Engine.DataPath));
        Engine.Logged += Console.WriteLine;
        Console.WriteLine("Data folder: " + Engine.DataPath);
        Console.WriteLine("Scene: " + Engine.ActiveScene);
        LoadPreLoad();
        bool reached = Engine.RunUntil(() => Engine.ActiveScene == "Prologue" || Engine.ActiveScene == "Main", 60 * 120);
        Engine.Run(30);
        Console.WriteLine(reached ? "First screen: " + Engine.ActiveScene : "Still in " + Engine.ActiveScene + " after 120 s");
        foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("Shown: " + label.name + ": " + label.text);
        return reached ? 0 : 1;
    }

    /// <summary>The PreLoad scene's objects that the code expects.</summary>
    public static void LoadPreLoad()
    {
        var global = Engine.SceneObject("GameObject");
        global.AddComponent<AudioSource>();
        global.AddComponent<RequestNetwork>();
        global.AddComponent<ThirdParty_ADMob>();
        global.AddComponent<Global>();
        Engine.SceneObject("UI_Camera");
        Engine.SceneObject("FadeBlack");
        Spine.Unity.SkeletonDataAsset.DefineAnimation("Rolling", 2f, ("TransformSkin", 1f));   // the fox's skeleton data
        Engine.SceneObject("Fox").AddComponent<Spine.Unity.SkeletonAnimation>();
        var prologueSound = Engine.SceneObject("PrologueSound");     // the persistent music holders (made in PreLoad:
        prologueSound.AddComponent<AudioSource>();                    // the account relink destroys them and reloads it)
        prologueSound.AddComponent<PrologueSound>();
        var mainSound = Engine.SceneObject("MainSound");
        mainSound.AddComponent<AudioSource>();
        mainSound.AddComponent<MainSound>();
        Engine.SceneObject("PopupManager").AddComponent<PopupManager>();
        Engine.SceneObject("PreLoad").AddComponent<StartPreLoad>();
    }
}

using System;
using UnityEngine;

// Level files for LevelSelect: the stages of the selected chapter (Resources/Levels/Chapter<n>/ or Challenge<n>/).
public static class LevelLoader
{
    public static int GetTotalLevels()
    {
        return Resources.LoadAll<TextAsset>(GetPath()).Length;
    }

    // the level-th file (from 0) in the order LevelManager lists them
    public static string GetLevelFile(int level)
    {
        var array = Resources.LoadAll<TextAsset>(GetPath());
        Array.Sort(array, new LevelManager.TextAssetComparer());
        return array[level].name;
    }

    static string GetPath()
    {
        return (Global.LevelType == 1 ? "Levels/Challenge" : "Levels/Chapter") + Global.selectedChapter + "/";
    }
}

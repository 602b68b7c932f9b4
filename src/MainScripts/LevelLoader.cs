using UnityEngine;

// Level files for LevelSelect: the stages of the selected chapter (Resources/Levels/Chapter<n>/ or Challenge<n>/).
public static class LevelLoader
{
    public static int GetTotalLevels()
    {
        string path = (Global.LevelType == 1 ? "Levels/Challenge" : "Levels/Chapter") + Global.selectedChapter + "/";
        return Resources.LoadAll<TextAsset>(path).Length;
    }
}

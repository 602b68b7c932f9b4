// Difficulty of a custom map in the Random list (Global.nMapEditorDifficulty 0/1/2).
public enum GameDifficulty
{
    Easy,
    Normal,
    Hard
}

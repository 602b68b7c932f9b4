using UnityEngine;

// On the stage button prefab of the level select (LevelManager.CreateLevelButton): its number, lock and stars.
public class LevelButton : MonoBehaviour
{
    public UILabel LevelText;
    public int stageNum;        // 0-based stage index in the chapter
    public bool unlocked;
    public GameObject img_Lock;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
}

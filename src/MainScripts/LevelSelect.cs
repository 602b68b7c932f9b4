/*
 * Builds the level-select screen when the scene starts. It creates a back button in code, placed
 * under this object's parent, which reloads the "Main" scene. It then instantiates one LevelButton
 * prefab per level reported by LevelLoader.GetTotalLevels and lines them up inside Panel. Clicking
 * a level button stores its index in Global.currentLevel and then loads "GameScene".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class LevelSelect : MonoBehaviour {

    public GameObject LevelButton;
    public RectTransform Panel;

    // Use this for initialization
    void Start()
    {
        GameObject button = new GameObject();
        button.name = "Back Button";
        button.transform.parent = this.transform.parent;
        button.AddComponent<RectTransform>();
        RectTransform rectTransform = button.GetComponent<RectTransform>();
        rectTransform.anchoredPosition3D = new Vector3(0, 0, 0);
        rectTransform.sizeDelta = new Vector2(50, 50);
        rectTransform.localPosition = new Vector3(-800, 475, 0);
        rectTransform.localScale = new Vector3(1, 1, 1);
        button.AddComponent<Button>();
        Button backButton = button.GetComponent<Button>();
        backButton.transition = Selectable.Transition.None;
        backButton.onClick.AddListener(() => { Back(); });
        Image image = button.AddComponent<Image>();
        image.sprite = Resources.Load<Sprite>("back");
        // Level indices start at 0, so the sprite and label both use that index: level 2 loads the
        // sprite "level2" and shows "Level 2".
        for (int i = 0; i < LevelLoader.GetTotalLevels(); i++)
        {
            GameObject go = Instantiate(LevelButton);
            go.transform.SetParent(Panel, false);
            go.transform.localScale = new Vector3(1, 1, 1);
            // Buttons sit 1100 units apart, with level 0 at x = 0.
            go.transform.localPosition = new Vector3(1100 * i, 0, 1);
            // This runs on every pass, so only the last index counts: with 3 levels the panel ends
            // up 2600 wide.
            Panel.sizeDelta = new Vector2(1300 * i, 900);
            Button button_nextlevel = go.GetComponent<Button>();
            button_nextlevel.image.sprite = Resources.Load<Sprite>("level" + i);
            Text txt = go.GetComponentInChildren<Text>();
            txt.text = "Level " + i;
            // A C# for loop shares one variable across all iterations. Capturing i directly would
            // make every button report the final value of i, which is the level count, instead of
            // its own index.
            int levelnum = i;
            button_nextlevel.onClick.AddListener(() => { ButtonClicked(levelnum); });
        }
    }

    void Back ()
    {
        SceneManager.LoadScene("Main");
    }

    void ButtonClicked(int level){
        Global.currentLevel = level;
        SceneManager.LoadScene("GameScene");
    }

    // Update is called once per frame
    void Update () {
	
	}

}

/*
 * Two-step tutorial overlay for the challenge button on the main scene. Start locks every
 * main-scene button and both scroll views, then shows step 0. Next moves to step 1, and a second
 * Next calls Close. Close saves the seen flag, unlocks the UI, drops the last entry of
 * Global.loadedObjects and destroys the overlay.
 */
using UnityEngine;

public class ChallengeTutorial : MonoBehaviour
{
    MainScene main;

    public int step = 0;
    public GameObject Tuto_1;
    public UILabel txt_Tuto_1;
    public GameObject Tuto_2;
    public UILabel txt_Tuto_2;
    
    void Start()
    {
        main = GameObject.Find("MainScene").GetComponent<MainScene>();

        // Global.Language is 1-based, hence the −1 index into Fonts.
        txt_Tuto_1.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Tuto_2.bitmapFont = Global.Fonts[Global.Language - 1];

        txt_Tuto_1.text = Global.Strings[16][25];
        txt_Tuto_2.text = Global.Strings[16][26];

        for(int i = 0; i < main.Allbuttons.Length; i++) //메인씬의 모든 버튼 OFF
            main.Allbuttons[i].enabled = false;

        main.challengerScroll.GetComponent<UIScrollView>().enabled = false;
        main.chapterScroll.GetComponent<UIScrollView>().enabled = false;

        Tutorial();
    }

    public void Tutorial()
    {
        switch(step)
        {
            case 0 :
                Tuto_1.SetActive(true);
                main.btn_Challenge.enabled = true;
                main.btn_Challenge.defaultColor = new Color(1,1,1,1f);
                main.btn_Adventure.defaultColor = new Color(1,1,1,0.5f);
                main.btn_Mapeditor.defaultColor = new Color(1,1,1,0.5f);
                main.txt_Adventure.color = new Color(1, 1, 1, 0.5f);
                main.txt_Challenge.color = new Color(0, 0, 0, 1);
                main.txt_Mapeditor.color = new Color(1, 1, 1, 0.5f);
                // Raises the challenge button's panel above the overlay so it stays visible and
                // clickable. Step 1 restores sorting order 0.
                main.btn_Challenge.transform.parent.GetComponent<UIPanel>().sortingOrder = 12;
                break;

            case 1 :
                Tuto_1.SetActive(false);
                Tuto_2.SetActive(true);
                main.btn_Challenge.transform.parent.GetComponent<UIPanel>().sortingOrder = 0;
                break;
        }
    }

    public void Next()
    {
        if(step == 0) {
            step++;
            Tutorial();
        }
        else 
            Close();
    }

    public void Close()
    {
        Data.bViewChallengeTutorial = true;
        // Stored as the bool's string form, "True".
        PlayerPrefs.SetString("ChallengeTutorial", Data.bViewChallengeTutorial.ToString());

        for(int i = 0; i < main.Allbuttons.Length; i++) //메인씬 버튼 ON
            main.Allbuttons[i].enabled = true;

        main.challengerScroll.GetComponent<UIScrollView>().enabled = true;
        main.chapterScroll.GetComponent<UIScrollView>().enabled = true;
        // Expects this overlay to be the most recently added loaded object.
        Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        
        Destroy(this.gameObject);
    }
}

/*
 * Runs a step-by-step tutorial overlay. Start picks a string-table offset from the clone's object
 * name, fills the labels and shows step 0. Each NextTutorial call hides the current step object
 * and shows the next one. Tutorial() then enables or dims buttons on the Tutorial component,
 * depending on the selected chapter, level and phase. After the last step, End re-enables every
 * button, hides this panel, toggles ink for levels 1-7 and 2-5, and sets engine.bDraw.
 * TutorialPhase is static, so every instance shares it, and Start resets it to 0.
 */
using UnityEngine;

public class TutorialPanel : MonoBehaviour {
    
    private GameEngine engine;
    private Tutorial tuto;

    /// <summary>
    /// Step objects shown one at a time and indexed by TutorialPhase, so their order in the
    /// inspector is the order of the tutorial.
    /// </summary>
    public GameObject[] Tutorials;

    public UILabel[] Tutorial_text;

    /// <summary>
    /// Static, so a second panel starting resets the phase for all panels.
    /// </summary>
    public static int TutorialPhase;

    /// <summary>
    /// Offset into Global.Strings[16] for this tutorial's first label.
    /// </summary>
    private int TutorialNum;

    public bool bTutorialEnd;

    //튜토리얼 컨트롤 패널.
    void Start () {

        bTutorialEnd = false;
        TutorialPhase = 0;

        // Both scene objects must exist when Start runs, since GetComponent is called on the
        // result of Find without a check.
        engine = GameObject.Find("GameEngine").GetComponent<GameEngine>();
        tuto = GameObject.Find("TutorialManager").GetComponent<Tutorial>();

        string name = gameObject.name;

        //공간 인식 코드
        switch(name)
        {
            case "Tutorial_1-1(Clone)":     TutorialNum = 1;    break;
            case "Tutorial_1-2(Clone)":     TutorialNum = 8;    break;
            case "Tutorial_1-3(Clone)":     TutorialNum = 13;   break;
            case "Tutorial_1-4(Clone)":     TutorialNum = 16;   break;
            case "Tutorial_1-7(Clone)":     TutorialNum = 19;   break;
            case "Tutorial_1-9(Clone)":     TutorialNum = 21;   break;
            case "Tutorial_2-5(Clone)":     TutorialNum = 23;   break;
        }

        for(int i = 0; i<Tutorial_text.Length; ++i)
        {
            // Global.Language is 1-based, so language 1 uses Fonts[0].
            Tutorial_text[i].bitmapFont = Global.Fonts[Global.Language - 1];
            // Label i reads entry TutorialNum + i. For "Tutorial_1-2(Clone)" with three labels,
            // that is entries 8, 9 and 10.
            Tutorial_text[i].text = Global.Strings[16][i + TutorialNum];
        }

        TutorialPhase = 0;
        Tutorial();
    }

    public void NextTutorial()
    {
        // Hides the step being left before the index advances.
        Tutorials[TutorialPhase].SetActive(false);
        TutorialPhase++;
        // If the condition is false, the else-if below is always true, so the last step always
        // leads to End.
        if (TutorialPhase < Tutorials.Length)
        {
            Tutorial();
        }
        else if(TutorialPhase >= Tutorials.Length)
        {
            End();
        }
    }

    /// <summary>
    /// Shows the step at TutorialPhase, then unlocks or dims buttons for that chapter, level and
    /// phase. Phases with no branch keep whatever state earlier phases left.
    /// </summary>
    private void Tutorial()
    {
        Tutorials[TutorialPhase].SetActive(true);
        if (Global.selectedChapter == 1 )
        {
            if (Global.selectedLevel == 1)      //1-1.
            {
                if (TutorialPhase == 3)            //초크버튼 가능.
                {
                    tuto.buttons[5].enabled = true;
                    // 255f/255f is 1, so this is opaque white, the normal button colour.
                    tuto.buttons[5].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
                else if (TutorialPhase == 6)       //파란색 초크버튼 가능.
                {
                    tuto.buttons[0].enabled = true;
                    tuto.buttons[0].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
            }
            else if(Global.selectedLevel == 2)  //1-2.
            {
                if(TutorialPhase == 1)              //선삭제 가능.
                {
                    tuto.buttons[11].enabled = true;
                    tuto.buttons[11].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
                else if (TutorialPhase == 2)        //선삭제 불가능.
                {
                    tuto.buttons[11].enabled = false;
                    // Alpha 0.25 greys the button out while it is disabled.
                    tuto.buttons[11].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.25f);
                    engine.txt_Delete.gameObject.SetActive(false);
                }
                else if (TutorialPhase == 3)        //선삭제,초크 가능.
                {
                    tuto.buttons[11].enabled = true;
                    tuto.buttons[11].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                    tuto.buttons[5].enabled = true;
                    tuto.buttons[5].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
                else if (TutorialPhase == 4)        //선삭제,초크,붓/지우개/잠금 전부 가능.
                {
                    // Phase 4 restores the delete label hidden in phase 2 and unlocks every
                    // button.
                    engine.txt_Delete.gameObject.SetActive(true);
                    for (int i = 0; i<tuto.buttons.Length; ++i)
                    {
                        tuto.buttons[i].enabled = true;
                        tuto.buttons[i].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                    }
                }
            }
            else if(Global.selectedLevel == 3)     //1-3.
            {
                if (TutorialPhase == 0)             //초크버튼 가능.
                {
                    // Only the colour changes here; the enabled flag is left as it is.
                    tuto.buttons[5].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
                else if (TutorialPhase == 1)        //초크버튼 불가능.
                {
                    tuto.buttons[5].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.25f);
                }
                else if(TutorialPhase == 2)         //이후 전부 가능.
                {
                    for(int i = 0; i < tuto.buttons.Length; ++i)
                    {
                        tuto.buttons[i].enabled = true;
                        tuto.buttons[i].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                    }
                    // Phase 2 unlocks every button and then calls ToggleInk.
                    engine.ToggleInk();
                }
            }
            else if(Global.selectedLevel == 4)
            {
                if (TutorialPhase == 0)
                {
                    tuto.buttons[5].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
                else if (TutorialPhase == 1)
                {
                    tuto.buttons[5].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.25f);
                }
                else if (TutorialPhase == 2)
                {
                    for (int i = 0; i < tuto.buttons.Length; ++i)
                    {
                        tuto.buttons[i].enabled = true;
                        tuto.buttons[i].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                    }
                    engine.ToggleInk();
                }
            }
            else if(Global.selectedLevel == 7)      //튜토리얼 1-7.
            {
                if(TutorialPhase == 1)               //색지우개 가능.
                {
                    tuto.buttons[3].enabled = true;
                    tuto.buttons[3].defaultColor = new Color(255f/255f, 255f/255f, 255f/255f, 255f/255f);
                }
            }
            else if(Global.selectedLevel == 9)
            {
                // Buttons 5 and 8 are brightened in phase 0 but made clickable only in phase 1.
                if (TutorialPhase == 0)             //초크,격려어 가능.
                {
                    tuto.buttons[5].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);     //초크.
                    tuto.buttons[8].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);     //격려어.
                }
                else if (TutorialPhase == 1)        
                {
                    tuto.buttons[5].enabled = true;
                    tuto.buttons[8].enabled = true;
                }
            }
        }
        else if(Global.selectedChapter == 2)
        {
            if(Global.selectedLevel == 5)           //튜토리얼 2-5
            {
                if (TutorialPhase == 0)             //바다별 가능
                {
                    tuto.buttons[12].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
                }
                else if (TutorialPhase == 1)        //바다별 불가능
                {
                    tuto.buttons[12].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.25f);
                }
            }
        }
    }

    /// <summary>
    /// Public, so it can be called before the last step. Sets bTutorialEnd and turns every button
    /// back on at full colour.
    /// </summary>
    public void End()
    {
        bTutorialEnd = true;
        for (int i = 0; i < tuto.buttons.Length; ++i)
        {
            tuto.buttons[i].enabled = true;
            tuto.buttons[i].defaultColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
        }
        // Deactivating this panel stops its own Update and coroutines, but the code after it still
        // runs in this call.
        gameObject.SetActive(false);

        // Only levels 1-7 and 2-5 call ToggleInk when the tutorial ends.
        if((Global.selectedChapter == 1 && Global.selectedLevel == 7) || (Global.selectedChapter == 2 && Global.selectedLevel == 5))
        {
            engine.ToggleInk();
        }

        engine.bDraw = true;
    }
}

/*
 * Runs the credits screen. On start it restarts the background music when music is on and fills
 * each credit label with localized text. Each frame it drifts the cloud backdrop, scrolls the
 * credit roll upward until its end marker reaches local y 0, and checks the Escape key. Leaving by
 * button or by Escape fades the screen to black and the music to silence, then loads the
 * previously recorded scene after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditManager : MonoBehaviour {

    public GameObject closeButton;
    public Transform Cloud;
    public GameObject scroll;
    public Transform end;
    public UILabel[] Credits;

    /// <summary>
    /// Records whether Escape was already down on an earlier frame, so holding the key starts the
    /// exit only once.
    /// </summary>
    public bool bBackPressed = false;


	// Use this for initialization
	void Start () {

        if (Global.isBGM)
        {
            PrologueSound.BGM.clip = SoundManager.audioResource[0];
            PrologueSound.BGM.enabled = false;
            PrologueSound.BGM.volume = 1.0f;
            PrologueSound.BGM.enabled = true;
            PrologueSound.BGM.Play();
        }

        for (int i = 0; i < Credits.Length; i++)
        {
            // Credit i reads entry i + 1 of string table 9, so entry 0 of that table is never
            // shown here; the font index is the language number minus one.
            Credits[i].bitmapFont = Global.Fonts[Global.Language-1];
            Credits[i].text = Global.Strings[9][i + 1];
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        Backbutton();

        Cloud.transform.Translate(-0.5f * Time.deltaTime, 0, 0);
        // Once the cloud has drifted past -41.6 on local x, it jumps back to x 0, so the backdrop
        // loops at 0.5 units per second.
        if (Cloud.transform.localPosition.x <= -41.6f)
        {
            Cloud.transform.localPosition = new Vector3(0, -6.95f, -2.0f);
        }
        Scrolling();
    }

    public void Exit(GameObject pressed)
    {

        // Disabling the pressed button stops a second click from starting another fade and scene
        // load.
        pressed.GetComponent<UIButton>().enabled = false;
        TweenAlpha.Begin(GameObject.Find("FadeBlack"), 0.5f, 1);

        TweenVolume.Begin(PrologueSound.BGM.gameObject, 0.4f, 0);
        StartCoroutine(CreditClose());
    }
    IEnumerator CreditClose()
    {
        // The wait matches the 0.5 second fade, so the new scene loads once the screen is black.
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(Global.nPreviousScene);
    }

    public void Backbutton()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            if (bBackPressed == false)
            {
                bBackPressed = true;
                Exit(closeButton);
            }
        }
        else
        {
            bBackPressed = false;
        }
    }

    private void Scrolling()
    {
        // The scroll and the end marker move together at 1.2 units per second; once the marker's
        // local y reaches 0, both stop.
        if (end.transform.localPosition.y >= 0)
        {
            scroll.transform.Translate(0, 0, 0);
            end.transform.Translate(0, 0, 0);
        }
        else
        {
            scroll.transform.Translate(0, Time.deltaTime * 1.2f, 0);
            end.transform.Translate(0, Time.deltaTime * 1.2f, 0);
        }
    }
}

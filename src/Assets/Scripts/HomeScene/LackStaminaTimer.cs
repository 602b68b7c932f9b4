/*
 * Shows the stamina cooldown as a minutes:seconds countdown. Every frame it also shows or hides a
 * text box, depending on whether the player has at least 25 cash.
 */
using UnityEngine;
using System;

public class LackStaminaTimer : MonoBehaviour 
{
    public UILabel Timer;
    public GameObject textBox;

    public UILabel Text;

	// Use this for initialization
	void Start () 
    {
        Text.bitmapFont = Global.Fonts[Global.Language - 1];
        Text.text = Global.Strings[0][106];
	}
	
	// Update is called once per frame
    void Update()
    {
        // The cooldown is held in ticks, and only the Minutes and Seconds parts are printed, so
        // 1:02:03 displays as 02:03.
        TimeSpan t = TimeSpan.FromTicks(Data.staminaCooltime);
        Timer.text = string.Format("{0:D2}:{1:D2}",
            t.Minutes,
            t.Seconds);

        if (Data.pData.GetCash() >= 25)
        {
            // This check stops the scale-in tween from restarting every frame, so it replays from
            // zero scale only when the box reappears.
            if (!textBox.activeInHierarchy)
            {
                textBox.SetActive(true);
                textBox.transform.localScale = new Vector3(0f, 0f, 0f);
                textBox.GetComponent<TweenScale>().ResetToBeginning();
                textBox.GetComponent<TweenScale>().enabled = true;
            }
        }
        else if (textBox.activeInHierarchy)
        {
            textBox.SetActive(false);
        }
    }
}

/*
 * Shows the stamina pips and the refill countdown. Update calls Timer every frame, and Timer
 * refreshes the countdown text while the stamina popup is open. Timer calls UpdateStamina while
 * Global.bGetStamina or Global.tempRefreshStamina is set, and redraws everything through
 * StaminaFill after the app has lost focus. Global.currentUIStamina records how much stamina the
 * pips currently show, and UpdateStamina compares it with the real value to light and animate only
 * the newly gained pips. The Stamina array needs at least Data.staminaMax entries, and dimmed pips
 * fill from index 0 upward.
 */
using UnityEngine;

public class StaminaTimer : MonoBehaviour {

    PopupManager popupManager;

    public GameObject img_Timer;
    public UILabel txt_Timer;

    public GameObject StaminaIndicator;
    public UIGrid StaminaGrid;
    
    public UISprite[] Stamina;
    public GameObject wasteStaminaEffect;
    public GameObject chargeStaminaEffect;

    bool update;

    void Start () {
        popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();

        StaminaFill();

        // Start has just drawn the current state, so a pending refresh request would be redundant.
        Global.tempRefreshStamina = false;
    }
	void Update () {
        Timer(); 
    }

    void Timer()
    {
        if (popupManager.bOpenStaminaPopup)
        {
            if (Data.pData.GetStamina() < Data.staminaMax)
            {
                // Data.staminaCooltime is in ticks and shown as mm:ss; any whole hours are not
                // shown.
                System.TimeSpan time = System.TimeSpan.FromTicks(Data.staminaCooltime);
                txt_Timer.text = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
            }
            else if (Data.pData.GetStamina() >= Data.staminaMax)
            {
                img_Timer.SetActive(false);
                txt_Timer.text = Global.Strings[0][45];
                txt_Timer.transform.localPosition = new Vector3(0, -22f, 0);
            }

        }

        // Neither flag is cleared here, so UpdateStamina repeats every frame while one stays set;
        // a repeat finds shown and actual equal and lights nothing.
        if (Global.bGetStamina || Global.tempRefreshStamina)
        {
            UpdateStamina();
        }

        // Set when focus is lost, so the first frame after focus returns redraws every pip from
        // the current stamina, without charge effects.
        if (update)
        {
            StaminaFill();
            update = false;
        }
    }

    void OnApplicationFocus(bool bFocus)
    {
        if (!bFocus)
        {
            update = true;
        }
    }

    /// <summary>
    /// Lights the pips between the old shown value and the real one. For example, with max 5, shown
    /// 2 and actual 4, loop = 3 and t = 1, so pips 2 and 1 turn bright, each with a new charge
    /// effect. If stamina fell, t exceeds loop - 1 and nothing changes.
    /// </summary>
    public void UpdateStamina()
    {
        // Uses <= so that a refill up to exactly max still animates; the > case below handles
        // overflow.
        if (Data.pData.GetStamina() <= Data.staminaMax)
        {
            // Stamina indicator turn off
            StaminaIndicator.SetActive(false);
            StaminaGrid.enabled = true;
            // Show timer.
            img_Timer.SetActive(true);
            txt_Timer.transform.localPosition = new Vector3(11f, -22f, 0);
            // Find how many sprites are in disable state, then show diffrent color.
            int loop = Data.staminaMax - Global.currentUIStamina;
            int t = Data.staminaMax - Data.pData.GetStamina();
            for (int i = loop - 1; i >= t; i--)
            {
                Stamina[i].color = new Color(1f, 1f, 1f, 1f);
                Stamina[i].transform.FindChild("Glow").gameObject.SetActive(true);

                // A new effect is created for each pip and parented to it.
                GameObject effect = GameObject.Instantiate(chargeStaminaEffect);
                effect.transform.SetParent(Stamina[i].transform);
                effect.transform.localPosition = new Vector3(-5.5f, -8.5f, 0);
                effect.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        if (Data.pData.GetStamina() > Data.staminaMax)
        {
            // Show Stamina Indicator.
            StaminaIndicator.SetActive(true);
            StaminaGrid.enabled = true;
            // Turn off timer.
            img_Timer.SetActive(false);
            txt_Timer.transform.localPosition = new Vector3(0, -22f, 0);
            // Show string +?/5
            StaminaIndicator.transform.FindChild("txt_StminaOver").GetComponent<UILabel>().text = "+" + (Data.pData.GetStamina() - Data.staminaMax);

            // Show max Stamina amount.
            for (int i = 0; i < Data.staminaMax; i++)
            {
                Stamina[i].color = new Color(1f, 1f, 1f, 1f);
                Stamina[i].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }
        // Records the value now on screen, so the next call animates only further gains.
        Global.currentUIStamina = Data.pData.GetStamina();
    }

    /// <summary>
    /// Redraws every pip from the current stamina with no animation, and syncs
    /// Global.currentUIStamina. Its three branches cover below max, exactly max and above max.
    /// </summary>
    public void StaminaFill()
    {
        Global.currentUIStamina = Data.pData.GetStamina();
        if (Global.currentUIStamina < Data.staminaMax)
        {
            // Stamina indicator turn off
            StaminaIndicator.SetActive(false);
            StaminaGrid.enabled = true;
            // Show timer.
            img_Timer.SetActive(true);
            txt_Timer.transform.localPosition = new Vector3(11f, -22f, 0);
            // Show every stamina object.
            for (int i = 0; i < Data.staminaMax; i++)
            {
                Stamina[i].color = new Color(1f, 1f, 1f, 1f);
                Stamina[i].transform.FindChild("Glow").gameObject.SetActive(true);
            }
            // Find how many sprites are in disable state, then show diffrent color.
            int x = Data.staminaMax - Data.pData.GetStamina();
            for (int i = 0; i < x; i++)
            {
                Stamina[i].color = new Color(1f, 1f, 1f, 0.5f);
                Stamina[i].transform.FindChild("Glow").gameObject.SetActive(false);
            }
        }
        else if (Global.currentUIStamina == Data.staminaMax)
        {
            // Stamina indicator turn off
            StaminaIndicator.SetActive(false);
            StaminaGrid.enabled = true;
            // Hide timer.
            img_Timer.SetActive(false);
            txt_Timer.transform.localPosition = new Vector3(0, -22f, 0);
            // Show every stamina object.
            for (int i = 0; i < Data.staminaMax; i++)
            {
                Stamina[i].color = new Color(1f, 1f, 1f, 1f);
                Stamina[i].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }
        else if(Global.currentUIStamina > Data.staminaMax)
        {
            // Show Stamina Indicator.
            StaminaIndicator.SetActive(true);
            StaminaGrid.enabled = true;
            // Turn off timer.
            img_Timer.SetActive(false);
            txt_Timer.transform.localPosition = new Vector3(0, -22f, 0);
            // Show string +?/5
            StaminaIndicator.transform.FindChild("txt_StminaOver").GetComponent<UILabel>().text = "+" + (Data.pData.GetStamina() - Data.staminaMax);

            // Show max Stamina amount.
            for (int i = 0; i < Data.staminaMax; i++)
            {
                Stamina[i].color = new Color(1f, 1f, 1f, 1f);
                Stamina[i].transform.FindChild("Glow").gameObject.SetActive(true);
            }
        }
    }
}

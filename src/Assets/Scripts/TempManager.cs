/*
 * Opens and closes an exit-confirmation popup on the Escape key, and quits the application on
 * request. The static isPopup and intervalTimer hold the state. After each toggle the timer
 * restarts at backbuttonInterval (0.5 s), so a held key toggles the popup at most once per
 * interval.
 */
using UnityEngine;

public class TempManager : MonoBehaviour {

	public static float backbuttonInterval = 0.5F;
	public static float intervalTimer;
	
	public GameObject ExitPopup;
	public static bool isPopup;

	// Use this for initialization
	void Start () 
	{
		isPopup = false;
		intervalTimer = backbuttonInterval;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Unscaled time keeps the timer counting even while Time.timeScale is 0.
		intervalTimer -= Time.unscaledDeltaTime;
		
		if (intervalTimer <= 0.0f && Input.GetKey (KeyCode.Escape))
		{
			if(!isPopup)
			{
				exitPopup();
				intervalTimer = backbuttonInterval;
			}
			else if(isPopup && intervalTimer <= 0.0f)
			{
				closePopup();
				intervalTimer = backbuttonInterval;
			}
		}
	}
	
	public void exitPopup()
	{
		ExitPopup.SetActive(true);
		ExitPopup.transform.localPosition = new Vector3(0.0F, 0.0F, 0.0F);
		isPopup = true;
	}
	
	public void closePopup()
	{
		ExitPopup.SetActive(false);
		ExitPopup.transform.localPosition = new Vector3(0.0F, 0.0F, 0.0F);
		isPopup = false;
	}
	
	public void ExitGame()
	{
		Application.Quit();
	}
}

/*
 * Drives a scripted in-game tutorial over the game's buttons: it dims the screen, fades in hint
 * text, enables only the button the player should press and points an indicator at it. Progress is
 * tracked in phase. StartTutorial_2 acts only at phase 0, and WhiteInkActivate sets it to 1.
 * TogglePlay starts the Play step only when phase is 2, then sets phase to 3. ToggleWhiteInk
 * forwards to GameEngine.ToggleInk and removes the dimming, and SetDefaultColor and Restart
 * restore full button opacity.
 */
using UnityEngine;
using System.Collections;

public class AnimationTutorial : MonoBehaviour {
	GameEngine engine;
	public Transform indicator;
	public TweenAlpha black;
	public GameObject anim;
	public UILabel text;
	public UIButton[] buttons;

	/// <summary>
	/// Tutorial step: 0 before the second tutorial, 1 once white ink is offered, 3 after the play
	/// button is pressed.
	/// </summary>
	public int phase = 0;

	/// <summary>
	/// Hides every button except 0, which stays visible but disabled at half opacity until
	/// Indicator enables it.
	/// </summary>
	public void StartTutorial_1(){
		for(int i = 0; i < buttons.Length; i++){
			buttons[i].gameObject.SetActive(false);
		}

		buttons [0].gameObject.SetActive (true);
		buttons [0].enabled = false;
		buttons [0].defaultColor = new Color (1, 1, 1, 0.5f);

		text.gameObject.SetActive (true);
		text.GetComponent<TweenAlpha> ().delay = 2.0f;
		text.GetComponent<TweenAlpha> ().from = 0;
		text.GetComponent<TweenAlpha> ().to = 1;
		text.GetComponent<TweenAlpha> ().enabled = true;
		text.text = "여우는 중력에 의해서 움직여요.";

		// The overlay fades from clear to half-black after the same 2-second delay as the text.
		black.delay = 2.0f;
		black.from = 0;
		black.to = 0.5f;
		black.enabled = true;

		StartCoroutine(Indicator());
	}

	IEnumerator Indicator(){
		// 2.1 seconds lets the 2-second-delayed fades begin before the indicator appears.
		yield return new WaitForSeconds(2.1f);

		indicator.gameObject.SetActive (true);
		// Same position Play uses for the indicator over button 0.
		indicator.transform.localPosition = new Vector3 (565, -315, -5);
		buttons [0].GetComponent<TweenAlpha> ().enabled = true;

		EndTutorial_1 ();

		yield return 0;
	}

	public void EndTutorial_1(){
		buttons [0].enabled = true;
	}

	public void Restart(){
		for(int i = 0; i < buttons.Length; i++){
			buttons[i].enabled = true;
			buttons[i].defaultColor = new Color(1, 1, 1, 1);
		}
	}

	public void StartTutorial_2(){
		// Ignored after the first call, because WhiteInkActivate moves phase past 0.
		if (phase == 0) {
			engine = GameObject.Find ("GameEngine").GetComponent<GameEngine> ();
		
			for (int i = 0; i < buttons.Length; i++) {
				buttons [i].enabled = false;
				buttons [i].defaultColor = new Color (1, 1, 1, 0.5f);
			}
		
			// Stops the engine's own highlight on its play button so only the tutorial's cues
			// remain.
			engine.selectEffect_1.SetActive (false);
			engine.buttons [0].GetComponent<TweenScale> ().enabled = false;
		
			text.gameObject.SetActive (true);
			text.GetComponent<TweenAlpha> ().delay = 2.0f;
			text.GetComponent<TweenAlpha> ().from = 0;
			text.GetComponent<TweenAlpha> ().to = 1;
			text.GetComponent<TweenAlpha> ().enabled = true;
			text.text = "끊어진 길을 이어주세요!";
		
			black.delay = 2.0f;
			black.from = 0;
			black.to = 0.5f;
			black.enabled = true;
		
			StartCoroutine (WhiteInkActivate ());
			}
	}

	public IEnumerator WhiteInkActivate(){
		yield return new WaitForSeconds(2.1f);
		
		// buttons[5] is the one button made pressable in this step.
		buttons [5].enabled = true;
		buttons [5].GetComponent<TweenAlpha> ().enabled = true;
		
		indicator.gameObject.SetActive (true);
		indicator.localPosition = new Vector3 (-518, -318, -5);
		
		phase = 1;
	}
	
	/// <summary>
	/// Restores full opacity by object name; any other name changes nothing.
	/// </summary>
	public void SetDefaultColor(GameObject obj){
		if (obj.gameObject.name == "ToggleWhite") {
			buttons [5].defaultColor = new Color (1, 1, 1, 1);
						
		} else if(obj.gameObject.name == "TogglePlay"){
			buttons [0].defaultColor = new Color (1, 1, 1, 1);
		}
	}

	public void ToggleWhiteInk () {
		engine = GameObject.Find ("GameEngine").GetComponent<GameEngine> ();

		indicator.gameObject.SetActive (false);

		engine.ToggleInk ();

		text.GetComponent<TweenAlpha> ().delay = 0;
		text.GetComponent<TweenAlpha> ().duration = 0.2f;
		text.GetComponent<TweenAlpha> ().from = 1;
		text.GetComponent<TweenAlpha> ().to = 0;
		// ResetToBeginning restarts the tween from its new from value, here fading the text from 1
		// to 0 over 0.2 seconds.
		text.GetComponent<TweenAlpha> ().ResetToBeginning ();
		text.GetComponent<TweenAlpha> ().enabled = true;

		black.delay = 0;
		black.duration = 0.2f;
		black.from = 0.5f;
		black.to = 0;
		black.ResetToBeginning ();
		black.enabled = true;

		anim.SetActive (true);
	}

	public void TogglePlay(){
		anim.SetActive (false);

		// Play only runs when phase is 2 at the moment of the press; phase becomes 3 either way.
		if (phase == 2) {
			StartCoroutine (Play ());
		}

		phase = 3;
	}

	IEnumerator Play(){
		yield return new WaitForSeconds(0.5f);

		// Locks every button at half opacity, then re-enables only button 0 and dims the screen
		// again over 0.5 seconds.
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].enabled = false;
			buttons[i].defaultColor = new Color(1, 1, 1, 0.5f);
		}

		buttons [0].enabled = true;
		buttons [0].GetComponent<TweenAlpha> ().enabled = true;
		
		indicator.gameObject.SetActive (true);
		indicator.transform.localPosition = new Vector3 (565, -315, -5);

		black.delay = 0f;
		black.duration = 0.5f;
		black.from = 0;
		black.to = 0.5f;
		black.ResetToBeginning ();
		black.enabled = true;
	}

	public void InActive(){
		gameObject.SetActive (false);
	}
}

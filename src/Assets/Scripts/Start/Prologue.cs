/*
 * Plays the prologue as a series of scene objects with captions and sends the player on when it
 * ends or is skipped. CurrentScene shows the scene at prologueProgress and fades its caption in.
 * NextScene waits the caption's display time, fades it out, plays a transition and moves on. After
 * the last scene, or after a skip, the scene Main loads, or the previous scene when the prologue
 * is only being viewed again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Prologue : MonoBehaviour
{
	public AudioClip prologuBGM;
	private AudioSource audiosource = new AudioSource();

	public float sceneFadeDuration = 1.5f;
	public float fadeDuration = 1.5f;

	public GameObject[] Scenes;
	public GameObject[] ChangeScenes;
	public UILabel prologueText;
	public TweenAlpha textBox;
	public TweenAlpha next;
	public UIPanel skip;
	public UISprite fade;

	private int prologueProgress;
	private bool skipped;

	private float time;
	public bool bBackPressed;

    /// <summary>
    /// Global.Language is 1-based here, so language 1 uses Fonts[0]. Turning the AudioSource off
    /// and on before Play restarts it with the new clip at full volume.
    /// </summary>
    void Start()
	{
		prologueText.bitmapFont = Global.Fonts[Global.Language-1];
       
		prologueProgress = 0;
		CurrentScene ();

		if (Global.isBGM) {
			PrologueSound.BGM.clip = SoundManager.audioResource [0];
			PrologueSound.BGM.enabled = false;
			PrologueSound.BGM.volume = 1.0f;
			PrologueSound.BGM.enabled = true;
			PrologueSound.BGM.Play ();
		}

        Global.loadedObjects.Clear();
    }

    void Update()
    {
        Backbutton();
    }

	/// <summary>
	/// Every scene is turned off before the current one is turned on, so only one is visible. The
	/// first caption waits 6 s before fading in, and later captions fade in at once.
	/// </summary>
	private void CurrentScene(){

		for(int i =0;i<Scenes.Length;i++){
			Scenes [i].SetActive (false);
		}

		Scenes [prologueProgress].SetActive (true);

		if (prologueProgress == 0) {
			textBox.delay = 6.0f;
			textBox.from = 0f;
			textBox.to = 1f;
			textBox.ResetToBeginning ();
			textBox.enabled = true;
		} else {
			textBox.delay = 0f;
			textBox.from = 0f;
			textBox.to = 1f;
			textBox.ResetToBeginning ();
			textBox.enabled = true;
		}

		PrologueText ();
	}

	public void NextScene(){

		next.gameObject.SetActive (false);

		StartCoroutine (ChangeScene());
	}

	/// <summary>
	/// The skipped flag makes a second call do nothing, so the fade coroutine cannot start twice.
	/// </summary>
	public void Skip(){

		if (!skipped) {
			skipped = true;
			skip.gameObject.SetActive (false);
			next.gameObject.SetActive (false);
			StartCoroutine (SkipFadeOut ());
		}

	}

	/// <summary>
	/// The music fades with the screen only when Global.finishPrologue is nonzero. The next scene
	/// loads after fadeDuration (1.5 s by default).
	/// </summary>
	IEnumerator SkipFadeOut(){

		if (Global.finishPrologue != 0) {
			TweenVolume.Begin (PrologueSound.BGM.gameObject, fadeDuration, 0f);
		}

		TweenAlpha.Begin (fade.gameObject, fadeDuration, 1f);

		yield return new WaitForSeconds (fadeDuration);
		if (!Global.bViewPrologue) {
			SceneManager.LoadScene ("Main");
		} else {
            PrologueSound.BGM.enabled = false;
            Global.mainState = (int)MainProcess.MainChapter;
			SceneManager.LoadScene (Global.nPreviousScene);
		}
	}

	/// <summary>
	/// The wait comes from PrologueText, for example 12 s on scene 0. Scene 5 plays its Animator
	/// "Next" trigger instead of turning on a transition object, and it does not wait for
	/// sceneFadeDuration.
	/// </summary>
	IEnumerator ChangeScene(){

		yield return new WaitForSeconds (time);

		textBox.delay = 0;
		textBox.from = 1f;
		textBox.to = 0f;
		textBox.ResetToBeginning ();
		textBox.enabled = true;

		if (prologueProgress == 5) {

			Scenes [prologueProgress].GetComponent<Animator> ().SetTrigger ("Next");

			if (Global.finishPrologue != 0) {
				TweenVolume.Begin (PrologueSound.BGM.gameObject, 2f, 0f);
			}

		} else {

			ChangeScenes [prologueProgress].SetActive (true);

			yield return new WaitForSeconds (sceneFadeDuration);

		}

		// Once progress reaches the last index of Scenes, there is a 2 s pause before leaving
		// instead of advancing.
		if (prologueProgress < Scenes.Length - 1) {

			prologueProgress++;

			CurrentScene ();

		} else {
			yield return new WaitForSeconds (2f);

			if (!Global.bViewPrologue) {
				SceneManager.LoadScene ("Main");
			} else {
                PrologueSound.BGM.enabled = false;
                Global.mainState = (int)MainProcess.MainChapter;
				SceneManager.LoadScene (Global.nPreviousScene);
			}
		}
	}

	/// <summary>
	/// Sets how long each caption stays before the next change and reads its text from row 2 at
	/// entry progress + 1, so scene 0 uses entry 1.
	/// </summary>
	private void PrologueText(){
		switch (prologueProgress) {
		case 0:
			time = 12;
			prologueText.text = Global.Strings [2] [prologueProgress+1];
			break;
		case 1:
			time = 7;
			prologueText.text = Global.Strings [2] [prologueProgress+1];
			break;
		case 2:
			time = 2;
			prologueText.text = Global.Strings [2] [prologueProgress+1];
			break;
		case 3:
			time = 2;
			prologueText.text = Global.Strings [2] [prologueProgress+1];
			break;
		case 4:
			time = 2;
			prologueText.text = Global.Strings [2] [prologueProgress+1];
			break;
		case 5:
			time = 2.5f;
			prologueText.text = Global.Strings [2] [prologueProgress+1];
			break;
		}
	}
	/// <summary>
	/// Holding Escape calls Skip, and its skipped guard keeps repeats harmless; releasing the key
	/// clears bBackPressed.
	/// </summary>
	public void Backbutton()
	{
		if (Input.GetKey (KeyCode.Escape)) {
			if (!bBackPressed) {
				if (!skipped) {
					Skip ();
				}
			}
		}
		else {
			bBackPressed = false;
		}
	}
}

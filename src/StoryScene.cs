/*
 * Plays the story chapter chosen by Global.nViewStoryChapter. Start sets the title labels, marks
 * the chapter as viewed, seeks the music to a per-chapter point and starts the story. Skip, from
 * the skip button or Escape, runs End once. End fades the picture and volume out and loads the
 * next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class StoryScene : MonoBehaviour {

	public GameObject StoryInfo;
	public UILabel ChapterNum;
	public UILabel ChapterName;
	public GameObject[] Stories;
	public GameObject fade;
	public GameObject skip;
	public bool skipped;
	public bool bBackPressed;
	void Start(){
		Global.pTP_ADMOB.HideBanner ();
		Global.loadedObjects.Clear ();

		ChapterNum.bitmapFont = Global.Fonts[Global.Language-1];
		ChapterName.bitmapFont = Global.Fonts[Global.Language-1];

		if(Global.nViewStoryChapter < 4)
		{
			// For chapter 0 the name is entry 6 and the number is entry 7 of string table 3;
			// chapter 4 shows no title.
			ChapterName.text = Global.Strings[3][(Global.nViewStoryChapter+1) * 2 + 4];
			ChapterNum.text = Global.Strings[3][(Global.nViewStoryChapter+1) * 2 + 5];
		}
		else
		{
			StoryInfo.SetActive(false);
		}

		StartCoroutine (StartStory());

		Global.bViewStories[Global.nViewStoryChapter] = 1;
		// The key is one-based, so chapter 0 is saved as "ChapterStory_1".
		PlayerPrefs.SetInt("ChapterStory_" + (Global.nViewStoryChapter+1), 1);
		GetComponent<AudioSource>().enabled = Global.isBGM;
		switch (Global.nViewStoryChapter) 
		{
		case 0: GetComponent<AudioSource> ().time = 66.242f; break;
		case 1: GetComponent<AudioSource> ().time = 43.616f; break;
		case 2: GetComponent<AudioSource> ().time = 100.208f; break;
		case 3: GetComponent<AudioSource> ().time = 140.224f; break;
		case 4: GetComponent<AudioSource> ().time = 93.424f; break;
		}
		if(Global.isBGM)
		{
			TweenVolume.Begin (this.gameObject, 2, 1);
		}
	}

	void Update()
	{
		Backbutton ();
	}

	IEnumerator StartStory()
	{
		if(Global.nViewStoryChapter < 4)
		{
			// Chapters 0 to 3 wait 2 seconds while the title shows; chapter 4 has no title and
			// starts at once.
			yield return new WaitForSeconds(2);
		}
		Debug.Log("###SHOW STORY");
		Stories[Global.nViewStoryChapter].SetActive(true);
		Transform[] children = Stories[Global.nViewStoryChapter].GetComponentsInChildren<Transform>();
		for (int i = 0; i < children.Length; i++)
		{
			Debug.Log("####: " + children[i].name);
		}
	}

	public void Hide(GameObject obj){
		obj.SetActive (false);
	}

	IEnumerator End()
	{
		TweenAlpha.Begin(fade, 0.8f, 1);
		TweenVolume.Begin(this.gameObject, 0.8f, 0);
		// The 1 second wait outlasts the 0.8 second fades, so the next scene loads after the
		// screen is black and silent.
		yield return new WaitForSeconds (1f);
		
		if(Global.bViewStoryGameScene)
		{
			if (Global.LevelType == 0)
			{
				Global.activeLevel.nTerrain = Global.selectedChapter - 1;
			}

			// When coming from the game, chapter 4 returns to level select and other chapters go
			// to GameScene; otherwise the scene stored in nPreviousScene is loaded.
			if(Global.nViewStoryChapter == 4)
			{
				SceneManager.LoadSceneAsync("LevelSelect");
			}
			else
			{
				SceneManager.LoadSceneAsync("GameScene");
			}
		}
		else
		{
			SceneManager.LoadSceneAsync(Global.nPreviousScene);
		}
	}
	public void Backbutton()
	{
		if ((Input.GetKey(KeyCode.Escape))) {
			if (!bBackPressed && !skipped) {
				Skip ();
			}
		} else {
			bBackPressed = false;
		}
	}

	public void Skip()
	{
		// skipped makes Skip act once, so End is never started twice.
		if(!skipped)
		{
			skipped = true;
			skip.gameObject.SetActive (false);
			StartCoroutine (End());
		}
	}
}

/*
 * Steps through the story dialogue for the current chapter. Start picks the chapter's first line
 * and fades it in after 2 seconds. Each Change fades the line out, moves to the next entry and
 * shows it. Some steps switch to a centred line instead, and End hands over to the scene's Skip.
 */
using UnityEngine;
using System.Collections;

public class StoryStringManager : MonoBehaviour {

	public GameObject fade;

	public UILabel Dialogue;
	public GameObject textBox;
	private int DialogueNum = 0;

	public GameObject DarkGlow;
	public UILabel txt_CenterDialouge;

	void Start()
	{
		Dialogue.bitmapFont = Global.Fonts[Global.Language-1];

		switch(Global.nViewStoryChapter)
		{
		// These are indexes into the CHAVICONTEXT strings: chapter 0 starts at entry 1 and chapter
		// 4 at entry 21.
		case 0: DialogueNum = 1; break;
		case 1: DialogueNum = 6; break;
		case 2: DialogueNum = 10; break;
		case 3: DialogueNum = 16; break;
		case 4: DialogueNum = 21; break;
		}

		Dialogue.text = Global.Strings[(int)Global.StringType.CHAVICONTEXT][DialogueNum];

		StartCoroutine (StartDialogue ());
	}

	IEnumerator StartDialogue()
	{
		yield return new WaitForSeconds (2);
		TweenAlpha.Begin (Dialogue.gameObject, 1, 1);
		TweenAlpha.Begin (textBox, 1, 0.65f);
	}

	public void Change()
	{
		StartCoroutine (DialogueChange ());
	}

	IEnumerator DialogueChange()
	{
		TweenAlpha.Begin (Dialogue.gameObject, 0.5f, 0f);
		if((Global.nViewStoryChapter == 1 && DialogueNum == 8) || (Global.nViewStoryChapter == 3 && DialogueNum == 19) || (Global.nViewStoryChapter == 4 && DialogueNum == 25))
		{
			TweenAlpha.Begin (textBox.gameObject, 0.5f, 0f);
		}
		// Waiting 0.6 seconds after a 0.5 second fade means the text is swapped while it is
		// invisible.
		yield return new WaitForSeconds (0.6f);
		DialogueNum++;
		if((Global.nViewStoryChapter == 1 && DialogueNum == 9) || (Global.nViewStoryChapter == 3 && DialogueNum == 20))
		{
			DarkGlow.SetActive(true);
			txt_CenterDialouge.gameObject.SetActive(true);
			txt_CenterDialouge.bitmapFont = Global.Fonts[Global.Language-1];
			txt_CenterDialouge.text = Global.Strings[(int)Global.StringType.CHAVICONTEXT][DialogueNum];

			if(Global.nViewStoryChapter == 1)
			{
				// In chapter 1 the fade sprite is set to transparent white once the centred line
				// appears.
				fade.GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
			}
		}
		else if(Global.nViewStoryChapter == 4 && DialogueNum == 26)
		{
			// Chapter 4's centred line starts with zero alpha, so it is set up without being seen.
			txt_CenterDialouge.color = new Color(0, 0, 0, 0);
			txt_CenterDialouge.gameObject.SetActive(true);
			txt_CenterDialouge.bitmapFont = Global.Fonts[Global.Language-1];
			txt_CenterDialouge.text = Global.Strings[(int)Global.StringType.CHAVICONTEXT][DialogueNum];
		}
		else
		{
			Dialogue.text = Global.Strings[(int)Global.StringType.CHAVICONTEXT][DialogueNum];

			yield return new WaitForSeconds (0.1f);
			TweenAlpha.Begin (Dialogue.gameObject, 0.5f, 1f);
		}
	}

	public void End()
	{
		GameObject.Find ("StoryScene").GetComponent<StoryScene> ().Skip ();
	}
}

/*
 * Sets the text and the current-language bitmap font of NGUI labels when a scene starts, choosing
 * which labels by the active scene's name; any other scene is left alone.
 */
using UnityEngine;
using System.Text;

public class StringManager : MonoBehaviour {
	
	public static string[,] LevelStrings;
	public UILabel[] MainSceneString;
	public UILabel[] MapEditorChapterName;
	public UILabel[] GameSceneString;
	public UILabel latestLevel;

	StringBuilder sb = new StringBuilder();
	
	void Start()
	{
		switch(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
		{
		case "Main" :
			for(int i = 0; i < MainSceneString.Length; i++)
			{
				// Label i takes entry i+1, so entry 0 of each string row is skipped:
				// MainSceneString[0] gets Global.Strings[3][1].
				MainSceneString[i].text = Global.Strings[3][i+1];
				// Global.Language is 1-based, hence the -1.
				MainSceneString[i].bitmapFont = Global.Fonts[Global.Language-1];
			}
			for(int j = 0; j < MapEditorChapterName.Length; j++)
			{
				MapEditorChapterName[j].text = Global.Strings[19][j+1];
				MapEditorChapterName[j].bitmapFont = Global.Fonts[Global.Language-1];
			}
			latestLevel.text = Global.Strings[19][112];
			latestLevel.bitmapFont = Global.Fonts[Global.Language-1];
			break;
		case "GameScene" :
			for (int i = 0; i < GameSceneString.Length; i++)
			{
				GameSceneString[i].text = Global.Strings[4][i+1];
				GameSceneString[i].bitmapFont = Global.Fonts[Global.Language-1];
			}
			break;
		}
	}
}

/*
 * Click handler that reacts only for chapter 5 outside challenge mode when isChapterAllClear(4, 0)
 * is true, then sets mainState to 1 and refreshes the chapter view.
 */
using UnityEngine;

public class ChapterInformation : MonoBehaviour
{
    public bool isChallenge = false;
    public bool isLock = false;
    public int ChapterNum;
    public int ChapterTreshold;
    void OnClick()
    {
        if(ChapterNum == 5 && isChallenge == false)
        {
            if(Data.pData.isChapterAllClear(4, 0) == true)
            {
                Global.mainState = 1;
                GameObject.Find("PopupManager").GetComponent<PopupManager>().UpdateChapter();
            }
        }
    }
}

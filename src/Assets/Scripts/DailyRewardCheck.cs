/*
 * Shows the stamp card for a daily reward track of five stamps. On start it marks one stamp per
 * counted day and animates the newest one. If the track qualifies and its reward has not been
 * received, it marks the reward as given and saves. Each frame the reward skin is tinted grey
 * below five counts and set to full color once qualified. Closing drops the popup from its scene's
 * loaded-object list and, when qualified, opens a follow-up popup with a close button and a fox
 * room button.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyRewardCheck : MonoBehaviour
{
    /// <summary>
    /// In the loops below, only the first four stamps change sprite; a panel is shown for every
    /// counted day.
    /// </summary>
    public UISprite[] Checker;
    public UISprite[] CheckPanel;

    public UILabel Title;
    public UILabel Description;

    public MeshRenderer RewardSkin;
    public GameObject SkinEffects;
    public GameObject Shine;

    // Use this for initialization
    void Start()
    {
        Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Description.bitmapFont = Global.Fonts[Global.Language - 1];

        Title.text = Global.Strings[0][92];
        Description.text = Global.Strings[0][93] + " " + Global.Strings[18][2] + " " + Global.Strings[0][94];

        DailyCheck();
    }

    void Update()
    {
        // Grey below five counts; at five or more, the tint only changes when the track is
        // qualified, which sets it to white.
        if (Data.pData.getCurrentRewardCount(Data.nDailyRewardNum) < 5)
        {
            RewardSkin.material.color = new Color(0.5f, 0.5f, 0.5f);
        }
        else if(Data.pData.isRewardQualified(Data.nDailyRewardNum) == true)
        {
            RewardSkin.material.color = new Color(1, 1, 1);
        }
    }

    private void DailyCheck()
    {
        // With a count of 3, stamps 0 to 2 turn red and panels 0 to 2 show; stamp 2 is then scaled
        // to 5 and made transparent, and its scale and alpha tweens are enabled to animate it in.
        if (Data.pData.getCurrentRewardCount(Data.nDailyRewardNum) < 5)
        {
            for (int i = 0; i < Data.pData.getCurrentRewardCount(Data.nDailyRewardNum); i++)
            {
                // Stamps past index 3 keep their sprite, so a fifth day only shows its panel.
                if (i < 4)
                {
                    Checker[i].spriteName = "Img_Stamp_Red";
                }
                CheckPanel[i].alpha = 1;
            }

            Checker[Data.pData.getCurrentRewardCount(Data.nDailyRewardNum)-1].transform.localScale = new Vector3(5, 5, 5);
            Checker[Data.pData.getCurrentRewardCount(Data.nDailyRewardNum) - 1].GetComponent<UISprite>().alpha = 0;
            Checker[Data.pData.getCurrentRewardCount(Data.nDailyRewardNum) - 1].GetComponent<TweenScale>().enabled = true;
            Checker[Data.pData.getCurrentRewardCount(Data.nDailyRewardNum) - 1].GetComponent<TweenAlpha>().enabled = true;
        }
        // The reward is given only once: receivedCurrentReward guards it, and giveReward followed
        // by Save records it on this same visit.
        if (Data.pData.receivedCurrentReward(Data.nDailyRewardNum) == false)
        {
            if (Data.pData.isRewardQualified(Data.nDailyRewardNum))
            {
                // Repeats the stamp marking for the qualified case, which also covers a count of
                // five, where the first block is skipped.
                for (int i = 0; i < Data.pData.getCurrentRewardCount(Data.nDailyRewardNum); i++)
                {
                    if (i < 4)
                    {
                        Checker[i].spriteName = "Img_Stamp_Red";
                    }
                    CheckPanel[i].alpha = 1;
                }
                // Shine is shown only on the visit that grants the reward.
                Shine.SetActive(true);
                Data.pData.giveReward(Data.nDailyRewardNum);
                Player_IO.Save();
            }
        }
    }

    public void GetReward()
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        }

        // The popup is parented under the UI camera at local origin and unit scale, then pushed
        // onto Global's loaded-object list; each button handler pops that entry.
        GameObject LoadPop = Instantiate(Resources.Load("Prefabs/Popups/GetDailyReward")) as GameObject;
        LoadPop.transform.SetParent(GameObject.Find("UI_Camera").transform);
        LoadPop.transform.localPosition = new Vector3(0, 0, 0);
        LoadPop.transform.localScale = new Vector3(1, 1, 1);
        Global.loadedObjects.Add(LoadPop);
        LoadPop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        LoadPop.transform.FindChild("txt_PopupTitle").GetComponent<UILabel>().text = Global.Strings[0][95];
        LoadPop.transform.FindChild("txt_Description").GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];
        LoadPop.transform.FindChild("txt_Description").GetComponent<UILabel>().text = Global.Strings[18][2] + " " + Global.Strings[0][96];
        EventDelegate.Add(LoadPop.transform.FindChild("btn_Close").GetComponent<UIButton>().onClick, delegate ()
        {
            // Closing destroys the popup through Global's DestroyBack, pops its list entry and
            // starts the daily challenge tutorial.
            GameObject.Find("GameObject").GetComponent<Global>().DestroyBack(LoadPop);
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
            GameObject.Find("MainScene").GetComponent<MainScene>().StartChallengeTutorial();
        });

        EventDelegate.Add(LoadPop.transform.FindChild("btn_FoxRoom").GetComponent<UIButton>().onClick, delegate ()
        {
            // The fox room button opens the fox room through the main scene component, then
            // destroys the popup and pops its entry.
            GameObject.Find("MainScene").GetComponent<MainScene>().FoxRoom();
            Destroy(LoadPop);
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        });
    }

    public void Close()
    {
        // Resets the game clock to normal speed before leaving.
        Time.timeScale = 1;
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
        }
        else
        {
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
            GameObject.Find("MainScene").GetComponent<MainScene>().StartChallengeTutorial(); //일일 챌린지 튜토리얼
        }
        // Qualification is checked after this popup's list entry is removed, so the follow-up
        // popup's entry becomes the new last one.
        if (Data.pData.isRewardQualified(Data.nDailyRewardNum))
        {
            GetReward();
        }
        Destroy(gameObject);
    }
}

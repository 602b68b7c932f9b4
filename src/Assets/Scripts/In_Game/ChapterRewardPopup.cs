/*
 * Reward popup for one goal slot, chosen by Type 0 to 2. Start fills in the texts, the star count
 * and bar, and the reward icon with its amount; Confirm runs GetReward, which grants the reward,
 * records the claim, saves and closes. For LevelType below 2, slots 0 and 2 add 75 through AddCash
 * and slot 1 adds item 0, each scaled by ADBonus. The claim is stored under the playData key that
 * ChapterReward checks to hide claimed buttons. Other level types add 20/30/40, mark the slot
 * through SetDailyMapReward and hide the AD button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class ChapterRewardPopup : MonoBehaviour
{
    public UILabel Title;
    public UILabel Descript;
    public UILabel Star;
    public UILabel AD_ButtonText;
    public UISprite Progress;

    public GameObject ChapterReward_Gem;
    public GameObject ChapterReward_Solution;

    public UIButton Confirm;
    public UIButton ADButton;

    public UILabel Goal_1;
    public UILabel Goal_2;
    public UILabel Goal_3;

    string RewardData_1;
    string RewardData_2;
    string RewardData_3;

    /// <summary>
    /// Read by Start and GetReward, so it must be assigned before Start runs.
    /// </summary>
    public int Type;

    /// <summary>
    /// Multiplier on the chapter rewards; at its default of 1 the base amounts are granted.
    /// </summary>
    public int ADBonus = 1;

    void Start()
    {
        Goal_1.bitmapFont = Global.Fonts[Global.Language - 1];
        Goal_2.bitmapFont = Global.Fonts[Global.Language - 1];
        Goal_3.bitmapFont = Global.Fonts[Global.Language - 1];

        Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        Star.bitmapFont = Global.Fonts[Global.Language - 1];

        // Title and description come from fixed entries in Global.Strings[0].
        Title.text = Global.Strings[0][79];
        Descript.text = Global.Strings[0][36];

        // AD_ButtonText may be unassigned, so it is only set up when present.
        if (AD_ButtonText != null)
        {
            AD_ButtonText.bitmapFont = Global.Fonts[Global.Language - 1];
            AD_ButtonText.text = Global.Strings[0][91];
        }

        if (Global.LevelType < 2)
        {
            Goal_1.text = "18";
            Goal_2.text = "36";
            Goal_3.text = "54";

            RewardData_1 = Global.LevelType + "_" + Global.selectedChapter + "_0";
            RewardData_2 = Global.LevelType + "_" + Global.selectedChapter + "_1";
            RewardData_3 = Global.LevelType + "_" + Global.selectedChapter + "_2";

            // Example: rating 20 in a chapter whose count is 18 shows "20/54".
            Star.text = Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) + "/" 
                + Global.chapterLevelCount[Global.selectedChapter - 1][0] * 3;

            Progress.fillAmount =
                (float)Data.pData.GetChapterRating(Global.selectedChapter - 1, Global.LevelType) /
                (float)(Global.chapterLevelCount[Global.selectedChapter - 1][0] * 3);

            // Slots 0 and 2 show the gem icon with 75; slot 1 shows the solution icon with 1.
            switch(Type)
            {
                case 0:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 75;
                    break;
                case 1:
                    this.ChapterReward_Gem.SetActive(false);
                    this.ChapterReward_Solution.SetActive(true);
                    this.ChapterReward_Solution.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 1;
                    break;
                case 2:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 75;
                    break;
            }
        }
        else
        {
            Goal_1.text = "15";
            Goal_2.text = "30";
            Goal_3.text = "45";

            // No AD option in this branch, so Confirm is centred by setting x to 0 while keeping y
            // and z.
            if (ADButton != null)
                this.ADButton.gameObject.SetActive(false);
            this.Confirm.transform.localPosition = new Vector3
                (
                    0,
                    this.Confirm.transform.localPosition.y,
                    this.Confirm.transform.localPosition.z
                );

            // Read once and used for both the label and the fill, e.g. 30 gives "30/45" and a fill
            // of 0.667.
            int num = Data.pData.GetAllDailyStars();
            Star.text = num + "/" + 45;
            Progress.fillAmount = (float)num / 45f;
            switch (Type)
            {
                case 0:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 20;
                    break;
                case 1:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 30;
                    break;
                case 2:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + 40;
                    break;
            }
        }

        // Opening sound plays only when SFX is enabled.
        if(Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        }

        // The AD button only starts the video; the popup's labels change only when AfterADView is
        // called.
        if (ADButton != null)
            EventDelegate.Add(ADButton.onClick, delegate ()
            {
                Global.pTP_ADMOB.RewardVideoShow(4);
            });
        EventDelegate.Add(Confirm.onClick, delegate ()
        {
            GetReward();
        });
    }

    /// <summary>
    /// Chapter example: Type 0 with ADBonus 2 adds 150 and stores 150 under RewardData_1. The other
    /// level types grant fixed amounts that ADBonus does not scale.
    /// </summary>
    public void GetReward()
    {
        switch (Type)
        {
            case 0:
                if (Global.LevelType == 0)
                {
                    int ea = 75 * ADBonus;
                    Data.pData.AddCash(ea);
                    Data.pData.playData.Add(RewardData_1, ea);
                    Global.FirebaseLog("ChapterReward", Global.selectedChapter.ToString(), "1");
                }
                else if (Global.LevelType == 1)
                {
                    int ea = 75 * ADBonus;
                    Data.pData.AddCash(ea);
                    Data.pData.playData.Add(RewardData_1, ea);
                    Global.FirebaseLog("Chall_ChapterReward", Global.selectedChapter.ToString(), "1");
                }
                else if (Global.LevelType == 2)
                {
                    int ea = 20;
                    Data.pData.AddCash(ea);
                    // Claims in this branch are recorded by slot index rather than by a playData
                    // key.
                    Data.pData.SetDailyMapReward(0, true);
                }
                break;
            case 1:
                if (Global.LevelType == 0)
                {
                    int ea = ADBonus;
                    Data.pData.AddItem(0, ea);
                    Data.pData.playData.Add(RewardData_2, ea);
                    Global.FirebaseLog("ChapterReward", Global.selectedChapter.ToString(), "2");
                }
                else if (Global.LevelType == 1)
                {
                    int ea = ADBonus;
                    Data.pData.AddItem(0, ea);
                    Data.pData.playData.Add(RewardData_2, ea);
                    Global.FirebaseLog("Chall_ChapterReward", Global.selectedChapter.ToString(), "2");
                }
                else if (Global.LevelType == 2)
                {
                    int ea = 30;
                    Data.pData.AddCash(ea);
                    Data.pData.SetDailyMapReward(1, true);
                }
                break;
            case 2:
                if (Global.LevelType == 0)
                {
                    int ea = 75 * ADBonus;
                    Data.pData.AddCash(ea);
                    Data.pData.playData.Add(RewardData_3, ea);
                    Global.FirebaseLog("ChapterReward", Global.selectedChapter.ToString(), "3");
                }
                else if (Global.LevelType == 1)
                {
                    int ea = 75 * ADBonus;
                    Data.pData.AddCash(ea);
                    Data.pData.playData.Add(RewardData_3, ea);
                    Global.FirebaseLog("Chall_ChapterReward", Global.selectedChapter.ToString(), "3");
                }
                else if (Global.LevelType == 2)
                {
                    int ea = 40;
                    Data.pData.AddCash(ea);
                    Data.pData.SetDailyMapReward(2, true);
                }
                break;
        }

        // Saves after the grant and claim record so both persist, and before Close destroys this
        // object.
        Assets.Scripts.Player_IO.Save();

        Close();
    }

    /// <summary>
    /// Only updates the display: it hides the AD button, centres Confirm and redraws the amount
    /// from the current ADBonus. Nothing is granted until Confirm runs GetReward.
    /// </summary>
    public void AfterADView()
    {
        if (ADButton != null)
            this.ADButton.gameObject.SetActive(false);
        this.Confirm.transform.localPosition = new Vector3
            (
                0,
                this.Confirm.transform.localPosition.y,
                this.Confirm.transform.localPosition.z
            );

        if (Global.LevelType == 2)
        {
            switch (Type)
            {
                case 0:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + (20 * ADBonus);
                    break;
                case 1:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + (30 * ADBonus);
                    break;
                case 2:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + (40 * ADBonus);
                    break;
            }
        }
        else
        {
            switch (Type)
            {
                case 0:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + (75 * ADBonus);
                    break;
                case 1:
                    this.ChapterReward_Gem.SetActive(false);
                    this.ChapterReward_Solution.SetActive(true);
                    this.ChapterReward_Solution.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + ADBonus;
                    break;
                case 2:
                    this.ChapterReward_Gem.SetActive(true);
                    this.ChapterReward_Solution.SetActive(false);
                    this.ChapterReward_Gem.transform.FindChild("txt_EA").GetComponent<UILabel>().text = "x" + (75 * ADBonus);
                    break;
            }
        }
    }

    /// <summary>
    /// Pops the last entry of the scene's loadedObjects list, which assumes this popup is the most
    /// recently added; on an empty list RemoveAt(Count - 1) would be out of range.
    /// </summary>
    public void Close()
    {
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
        }
        else
        {
            Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
        }
        Destroy(this.gameObject);
    }
}

/*
 * Shows and grants a daily reward popup. On start it localizes its labels and rolls one of four
 * outcomes: 50, 55 or 60 gems, or a hint item, each scaled by ADBonus. AfterADView redraws the
 * same outcome with the current ADBonus, so the bonus has to be set before that call.
 * GetDailyReward credits the rolled outcome, advances the reward count, and swaps or pops the top
 * entry of the active scene's loaded-popup list. It then saves and destroys the popup.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyReward : MonoBehaviour
{
    public UILabel GemEA;
    public UILabel SolutionEA;

    public GameObject Gem;
    public GameObject Solution;

    public UILabel Title;
    public UILabel Description;
    public UILabel AD_Description;

    public GameObject btn_Confirm;
    public GameObject btn_ADView;

    /// <summary>
    /// Multiplier on every payout; with 1, a roll of 2 gives 60 gems, and with 2 the same roll
    /// would give 120.
    /// </summary>
    public int ADBonus = 1;

    /// <summary>
    /// Outcome rolled in Reward; AfterADView and GetDailyReward read it again, so the display and
    /// the grant agree.
    /// </summary>
    private int ran;

    // Use this for initialization
    void Start()
    {
        Title.bitmapFont = Global.Fonts[Global.Language - 1];
        Description.bitmapFont = Global.Fonts[Global.Language - 1];
        AD_Description.bitmapFont = Global.Fonts[Global.Language - 1];

        Title.text = Global.Strings[0][89];
        Description.text = Global.Strings[0][90];
        AD_Description.text = Global.Strings[0][91];

        Reward();
    }

    public void Reward()
    {
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[60]);
        }

        // Random.Range with int arguments excludes the upper bound, so ran is 0 to 3, each with
        // about one chance in four.
        ran = Random.Range(0, 4);

        switch (ran)
        {
            case 0:
                Gem.SetActive(true);
                GemEA.text = "x " + (50 * ADBonus);
                break;

            case 1:
                Gem.SetActive(true);
                GemEA.text = "x " + (55 * ADBonus);
                break;

            case 2:
                Gem.SetActive(true);
                GemEA.text = "x " + (60 * ADBonus);
                break;

            case 3:
                Solution.SetActive(true);
                SolutionEA.text = "x " + ADBonus;
                break;
        }
    }

    public void ShowAD()
    {
        Global.pTP_ADMOB.RewardVideoShow(3);
    }

    public void AfterADView()
    {
        btn_ADView.SetActive(false);

        // Centers the confirm button on x while keeping its y and z, since the ad button beside it
        // is now hidden.
        btn_Confirm.transform.localPosition = new Vector3(0, btn_Confirm.transform.localPosition.y, btn_Confirm.transform.localPosition.z);

        // Same mapping as in Reward, so the labels now show the amounts scaled by the current
        // ADBonus.
        switch (ran)
        {
            case 0:
                Gem.SetActive(true);
                GemEA.text = "x " + (50 * ADBonus);
                break;

            case 1:
                Gem.SetActive(true);
                GemEA.text = "x " + (55 * ADBonus);
                break;

            case 2:
                Gem.SetActive(true);
                GemEA.text = "x " + (60 * ADBonus);
                break;

            case 3:
                Solution.SetActive(true);
                SolutionEA.text = "x " + ADBonus;
                break;
        }
    }

    public void GetDailyReward()
    {
        // The count is advanced before the check below, so the claim that brings the count to five
        // still opens the stamp popup, and later claims do not.
        Data.pData.addRewardCount(Data.nDailyRewardNum);

        switch(ran)
        {
            case 0:
                Data.pData.AddCash(50 * ADBonus);
                break;

            case 1:
                Data.pData.AddCash(55 * ADBonus);
                break;

            case 2:
                Data.pData.AddCash(60 * ADBonus);
                break;

            case 3:
                Data.pData.AddItem(Items.Hint, ADBonus);
                break;
        }
        // At five counts or fewer, the stamp check popup takes this popup's place as the last
        // entry of the loaded-object list, so the list's top entry is the new popup.
        if (Data.pData.getCurrentRewardCount(Data.nDailyRewardNum) <= 5)
        {
            GameObject LoadPop = Instantiate(Resources.Load("Prefabs/Popups/DailyEventCheckPopup")) as GameObject;
            LoadPop.transform.SetParent(GameObject.Find("UI_Camera").transform);
            LoadPop.transform.localPosition = new Vector3(0, 0, 0);
            LoadPop.transform.localScale = new Vector3(1, 1, 1);
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                // The scene name picks which list holds this popup: GameEngine's inside the game
                // scene, Global's everywhere else.
                GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
                GameEngine.loadedObjects.Add(LoadPop);
            }
            else
            {
                Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
                Global.loadedObjects.Add(LoadPop);
            }
        }
        else
        {
            // Past five counts, this popup's entry is just dropped from the list.
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                GameEngine.loadedObjects.RemoveAt(GameEngine.loadedObjects.Count - 1);
            }
            else
            {
                Global.loadedObjects.RemoveAt(Global.loadedObjects.Count - 1);
            }
        }        
        Player_IO.Save();
        // The daily challenge tutorial starts only in the Main scene, after the save.
        if(SceneManager.GetActiveScene().name == "Main")
            GameObject.Find("MainScene").GetComponent<MainScene>().StartChallengeTutorial(); //일일 챌린지 튜토리얼
        Destroy(gameObject);
    }

}

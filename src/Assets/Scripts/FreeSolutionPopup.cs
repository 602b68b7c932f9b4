/*
 * One entry in a list of other games that each offer a one-time reward. Start localizes the texts,
 * picks the reward icon, and maps the Games object's name to a reward index and description. If
 * that index was already rewarded, it shows the claimed state, then enables the parent grid.
 * LinkGame opens the store page for the matching game and calls Get, which grants rewardEA gems or
 * hints once per index, shows the reward popup and records the claim.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FreeSolutionPopup : MonoBehaviour
{
    public enum rewardType { gem, hint }

    /// <summary>
    /// Only this object's name is read; it selects the index, the description and the store link.
    /// </summary>
    public GameObject Games;

    public GameObject obj_Reward;
    public GameObject obj_AfterReward;

    public UILabel txt_Recommend;
    public UILabel txt_Descript;
    public UILabel txt_Get;
    public UILabel txt_Button;
    public UISprite reward_img;

    public rewardType reward;

    public UIButton btn_Get;

    /// <summary>
    /// Reward slot, 0 to 3 for the four known names; any other name leaves it at 0.
    /// </summary>
    private int index;
    /// <summary>
    /// Set per entry; both the amount label and the amount granted use it.
    /// </summary>
    public int rewardEA = 0;

    // Use this for initialization
    void Start()
    {
        txt_Recommend.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Descript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Get.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Button.bitmapFont = Global.Fonts[Global.Language - 1];
        obj_AfterReward.GetComponent<UILabel>().bitmapFont = Global.Fonts[Global.Language - 1];

        txt_Recommend.text = Global.Strings[19][98];
        txt_Button.text = Global.Strings[19][99];
        obj_AfterReward.GetComponent<UILabel>().text = Global.Strings[19][105];
        txt_Get.text = "x " + rewardEA;

        switch (reward)
        {
            case rewardType.gem:
                reward_img.spriteName = "Img_Gem";
                break;

            case rewardType.hint:
                reward_img.spriteName = "Img_LevelSolution";
                break;

        }

        switch (Games.name)
        {
            case "ColorDash":
                index = 0;
                txt_Descript.text = Global.Strings[19][100];
                break;

            case "EzMirroBattle":
                index = 1;
                txt_Descript.text = Global.Strings[19][102];
                break;

            case "LolRanDe":
                gameObject.SetActive(true);
                index = 2;
                txt_Descript.text = Global.Strings[19][103];
                break;

            case "MasterOfGrab":
                index = 3;
                txt_Descript.text = Global.Strings[19][104];
                break;
        }

        // A reward already recorded for this index shows the claimed label instead of the reward
        // icon.
        if (Data.pData.CheckDownloadReward(index))
        {
            txt_Button.text = Global.Strings[19][101];
            obj_Reward.SetActive(false);
            obj_AfterReward.SetActive(true);
        }

        // The parent grid is enabled only now, after this entry's content is set.
        transform.parent.GetComponent<UIGrid>().enabled = true;
    }

    public void LinkGame()
    {
        switch (Games.name)
        {
            case "ColorDash":
                Application.OpenURL("market://details?id=com.ZalneMex.ColorDash");
                // Get is called right after the store page opens; nothing here checks whether the
                // game was installed.
                Get();
                break;

            case "EzMirroBattle":
                Application.OpenURL("market://details?id=com.Zalvovex.EzrealMirror");
                Get();
                break;

            case "LolRanDe":
                Application.OpenURL("market://details?id=com.zalmeren.lolrande");
                Get();
                break;

            case "MasterOfGrab":
                Application.OpenURL("market://details?id=com.Zalvovex.MasterOfGrab");
                Get();
                break;
        }
    }

    public void Get()
    {
        // This guard keeps the reward to one per index; GetDownloadGameReward(index, true) at the
        // end records the claim.
        if (Data.pData.CheckDownloadReward(index) == false)
        {
            txt_Button.text = Global.Strings[19][101];
            switch (reward)
            {
                case rewardType.gem:
                    Data.pData.AddCash(rewardEA);

                    obj_Reward.SetActive(false);
                    obj_AfterReward.SetActive(true);

                    PopupManager.popupManager.bGem = true;
                    // The gem amount goes in the first argument after bGem is set; the hint case
                    // below uses the second argument after bSolution is set.
                    PopupManager.popupManager.GetPopup(rewardEA, 0, 0);
                    break;
                case rewardType.hint:
                    Data.pData.AddItem(Items.Hint, rewardEA);

                    obj_Reward.SetActive(false);
                    obj_AfterReward.SetActive(true);

                    PopupManager.popupManager.bSolution = true;
                    PopupManager.popupManager.GetPopup(0, rewardEA, 0);
                    break;
            }
            Data.pData.GetDownloadGameReward(index, true);
        }
    }
}

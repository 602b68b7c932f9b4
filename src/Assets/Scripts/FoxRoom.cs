/*
 * Drives the skin shop screen. On start it clears the global popup list, hides the banner,
 * localizes the labels and centers the scroll on the selected skin. Next and previous step
 * CurrentSkinNum and slide the scroll panel 400 units per skin. Buttons decides which of the buy,
 * select, selected or not-for-sale controls a skin shows. Buying spends gems when the balance
 * covers the cost and logs the purchase, and Back fades out and returns to the previous scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

public class FoxRoom : MonoBehaviour
{
    private PopupManager popupManager;

    public SkinData[] Skins;

    public GameObject fade;

    /// <summary>
    /// Static, so other scripts can reach the banner after it is found and hidden here.
    /// </summary>
    public static GameObject BannerAD;

    public UIPanel FoxScroll;
    public GameObject NextButton, PrevButton;
    public UILabel SkinName;

    //스킨 종류에 따른 버튼들
    public GameObject Btn_Select, Btn_Selected, Btn_Buy, Btn_NoneSell;

    //스킨 종류에 따른 텍스트들
    public UILabel txt_Title, txt_NoneSellDescript, txt_Price, txt_Selected, txt_CurrentGem;

    /// <summary>
    /// Static index of the skin being viewed, shared with other scripts; it starts at the selected
    /// skin.
    /// </summary>
    public static int CurrentSkinNum;


    // Use this for initialization
    void Start()
    {
        Global.loadedObjects.Clear();
        BannerAD = GameObject.Find("BannerAD");
        BannerAD.SetActive(false);
        popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
        SkinName.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_NoneSellDescript.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Selected.bitmapFont = Global.Fonts[Global.Language - 1];
        txt_Title.bitmapFont = Global.Fonts[Global.Language - 1];

        txt_Title.text = Global.Strings[17][1];
        txt_Selected.text = Global.Strings[17][2];

        CurrentSkinNum = Global.nSelectedSkin;
        Scrolling();
    }

    // Update is called once per frame
    void Update()
    {
        // The gem counter is refreshed every frame, so spending shows at once.
        txt_CurrentGem.text = Data.pData.GetCash().ToString();
    }

    public void NextSkin()
    {
        // Stays in range because Scrolling hides the next arrow on the last skin and the previous
        // arrow on the first.
        CurrentSkinNum += 1;
        Scrolling();
    }

    public void PrevSkin()
    {
        CurrentSkinNum -= 1;
        Scrolling();
    }

    void Scrolling()
    {
        if (CurrentSkinNum == 0)
        {
            PrevButton.SetActive(false);
            NextButton.SetActive(true);
        }
        else if (CurrentSkinNum == Skins.Length - 1)
        {
            PrevButton.SetActive(true);
            NextButton.SetActive(false);
        }
        else
        {
            NextButton.SetActive(true);
            PrevButton.SetActive(true);
        }

        // The panel moves left while the clip offset moves right by the same amount, so the clip
        // window stays in place over the current skin: skin 2 gives position -800 and offset 800.
        FoxScroll.transform.localPosition = new Vector2(-400 * CurrentSkinNum, 0);
        FoxScroll.clipOffset = new Vector2(400 * CurrentSkinNum, 0);
    }

    public void SelectSkin()
    {
        // Sets the selection globally, records it through Data, then redraws the buttons so the
        // skin shows as selected.
        Global.nSelectedSkin = CurrentSkinNum;
        Data.SelectSkin();
        Buttons(CurrentSkinNum, true);
    }

    public void BuySkin()
    {
        // The cost is read by skin index; a balance equal to the cost is enough.
        if (Data.pData.GetCash() >= Data.pData.getSkinCost(CurrentSkinNum))
        {

            Data.pData.UseCash(Data.pData.getSkinCost(CurrentSkinNum));
            Data.BuySkin(CurrentSkinNum);
            Buttons(CurrentSkinNum, true);
            // After the purchase, the buttons switch to select, the popup manager shows its
            // purchase popup, and the buy is logged.
            popupManager.BuySkin(CurrentSkinNum);
            Global.FirebaseLog("Buy","Skin", CurrentSkinNum.ToString());
        }
        else
        {
            GameObject.Find("PopupManager").GetComponent<PopupManager>().GemInfficientPopup();
        }
    }

    /// <summary>
    /// The arrow state comes from CurrentSkinNum, while the action buttons use SkinNum.
    /// </summary>
    public void Buttons(int SkinNum, bool bSelling)
    {
        if (CurrentSkinNum == 0)
        {
            PrevButton.SetActive(false);
            NextButton.SetActive(true);
        }
        else if (CurrentSkinNum == Skins.Length - 1)
        {
            PrevButton.SetActive(true);
            NextButton.SetActive(false);
        }
        else
        {
            NextButton.SetActive(true);
            PrevButton.SetActive(true);
        }
            // Exactly one of the four action buttons ends up active: owned and selected shows
            // Selected, owned shows Select, unowned and on sale shows Buy with its price, and
            // anything else shows the not-for-sale notice.
            if (Data.pData.isSkinPurchased(SkinNum))
        {
            if (SkinNum == Global.nSelectedSkin)
            {
                Btn_Buy.SetActive(false);
                Btn_Select.SetActive(false);
                Btn_Selected.SetActive(true);
                Btn_NoneSell.SetActive(false);
            }
            else
            {
                Btn_Buy.SetActive(false);
                Btn_Select.SetActive(true);
                Btn_Selected.SetActive(false);
                Btn_NoneSell.SetActive(false);
            }
        }
        else
        {
            if (bSelling == true)
            {
                Btn_Buy.SetActive(true);
                Btn_Select.SetActive(false);
                Btn_Selected.SetActive(false);
                Btn_NoneSell.SetActive(false);
                txt_Price.text = Data.pData.getSkinCost(SkinNum).ToString();
            }
            else
            {
                Btn_Buy.SetActive(false);
                Btn_Select.SetActive(false);
                Btn_Selected.SetActive(false);
                Btn_NoneSell.SetActive(true);
                // Only skin 1 sets a not-for-sale description; other unsold skins keep whatever
                // text the label already has.
                if (SkinNum == 1) //End-ME 스킨일 때
                {
                    txt_NoneSellDescript.text = Global.Strings[17][4];
                }
            }
        }
    }

    public void Back()
    {
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        // The fade and the wait both last 0.5 s, so the scene switches once the screen is covered.
        TweenAlpha.Begin(fade, 0.5f, 1);
        yield return new WaitForSeconds(0.5f);
        Global.mainState = 1;
        SceneManager.LoadScene(Global.nPreviousScene);
    }
}

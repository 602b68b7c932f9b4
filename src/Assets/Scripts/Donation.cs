/*
 * Fills a three-item donation panel. It localizes the labels and finds where each of three fixed
 * product ids sits in the special shop list. It then shows each product's price and wires each
 * button to buy that shop entry through the popup manager.
 */
using UnityEngine;


public class Donation : MonoBehaviour
{
    public UILabel Text;
    public UILabel Donation_1_Name, Donation_2_Name, Donation_3_Name;
    public UILabel Donation_1_Price, Donation_2_Price, Donation_3_Price;
    public UIButton Donation_1, Donation_2, Donation_3;

    /// <summary>
    /// Index into Data.specialShop for each donation tier; an id missing from the list leaves its
    /// slot at 0.
    /// </summary>
    private int[] donation = new int[3];
    // Use this for initialization
    void Start () {
        Text.bitmapFont = Global.Fonts[Global.Language - 1];
        Donation_1_Name.bitmapFont = Global.Fonts[Global.Language - 1];
        Donation_2_Name.bitmapFont = Global.Fonts[Global.Language - 1];
        Donation_3_Name.bitmapFont = Global.Fonts[Global.Language - 1];
        Donation_1_Price.bitmapFont = Global.Fonts[Global.Language - 1];
        Donation_2_Price.bitmapFont = Global.Fonts[Global.Language - 1];
        Donation_3_Price.bitmapFont = Global.Fonts[Global.Language - 1];

        Text.text = Global.Strings[19][11];
        Donation_1_Name.text = Global.Strings[19][12];
        Donation_2_Name.text = Global.Strings[19][13];
        Donation_3_Name.text = Global.Strings[19][14];


        // One pass over the shop; if an id appeared twice, the later index would win.
        for (int i = 0; i < Data.specialShop.Count; i++)
        {
            if (Data.specialShop[i].pid == "stellarfox_donation_1")
            {
                donation[0] = i;
            }
            else if (Data.specialShop[i].pid == "stellarfox_donation_2")
            {
                donation[1] = i;
            }
            else if(Data.specialShop[i].pid == "stellarfox_donation_3")
            {
                donation[2] = i;
            }
        }

        // Price tags are looked up by product id through the purchase wrapper.
        Donation_1_Price.text = Global.pUnityIAP.GetPriceTag(Data.specialShop[donation[0]].pid);
        Donation_2_Price.text = Global.pUnityIAP.GetPriceTag(Data.specialShop[donation[1]].pid);
        Donation_3_Price.text = Global.pUnityIAP.GetPriceTag(Data.specialShop[donation[2]].pid);

        // Each handler reads donation[n] at click time, from the array filled above.
        EventDelegate.Add(Donation_1.onClick,delegate ()
        {
            PopupManager.popupManager.BuySpecial(donation[0]);
        });

        EventDelegate.Add(Donation_2.onClick, delegate ()
        {
            PopupManager.popupManager.BuySpecial(donation[1]);
        });

        EventDelegate.Add(Donation_3.onClick, delegate ()
        {
            PopupManager.popupManager.BuySpecial(donation[2]);
        });
    }
}

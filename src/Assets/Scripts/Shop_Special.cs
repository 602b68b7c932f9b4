/*
 * Holds the scene references of the shop's special tab for other code to fill and show: the hidden
 * and one-day offers, three detail panels, and the prices, buy buttons and counts of goods 04 to
 * 07.
 */
using UnityEngine;

// The special tab of the "ShopUI" shop (PopupInformation.Shop_Special): hidden discount offers and the special goods.
public class Shop_Special : MonoBehaviour
{
    public GameObject Special_Hidden;
    public GameObject Special_Hidden_1;
    public GameObject Special_Hidden_2;
    public GameObject Special_1Day_Oneself;
    public GameObject Special_1Day_Oneself_1;
    public GameObject Special_1Day_Oneself_2;
    public GameObject Special_det_01;
    public GameObject Special_det_2;
    public GameObject Special_det_3;

    /// <summary>
    /// Goods 04 alone has a second price, a free-price label and a separate cost button; 05 to 07
    /// each have just one price, one button and one count.
    /// </summary>
    public UITexture Special_det_04_txPrice;
    public UITexture Special_det_04_game_worth_txPrice;
    public UILabel Special_det_04_game_worth_txFreePrice;
    public GameObject Special_det_04_btnBuy;
    public GameObject Special_det_04_btnBuyCost;

    public UITexture Special_det_05_txPrice;
    public UITexture Special_det_06_txPrice;
    public UITexture Special_det_07_txPrice;
    public GameObject Special_det_05_btnBuy;    // tag = count of the goods
    public GameObject Special_det_06_btnBuy;
    public GameObject Special_det_07_btnBuy;
    public UILabel Special_det_05_cnt;
    public UILabel Special_det_06_cnt;
    public UILabel Special_det_07_cnt;
}

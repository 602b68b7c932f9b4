/*
 * Holds the display fields for one shop product and sets its localized timer and remove-ads
 * labels. It polls the purchase state every frame so those extras disappear as soon as the game
 * counts as purchased.
 */
using UnityEngine;

public class ShopGoods : MonoBehaviour
{
	public int BuyType;
	public int GoodsNum;
	public int selectNum;
	public int Goods_Price;
	public int Goods_CashPlus;

	public UISprite Goods_Img;
	public UILabel txt_Goods_Name;
	public UILabel txt_Goods_EA;
	public UILabel txt_Goods_Price;
    public UILabel txt_Goods_Currency;
	public UILabel txt_Goods_Bonus;
	public UILabel txt_Goods_Timer;
	public GameObject Goods_Hottime;
	public GameObject Goods_Sale;
	public GameObject Goods_BonusFlag;
    public UILabel txt_RemoveAds;

	public UIButton Goods_BuyButton;
	public GameObject Goods_img_Currency;
	public GameObject RemoveAds;

	/// <summary>
	/// The timer label shows the same string as the remove-ads label with a leading "+", using the
	/// 1-based language font.
	/// </summary>
	void Start()
	{
		txt_Goods_Timer.bitmapFont = Global.Fonts[Global.Language-1];
		txt_RemoveAds.bitmapFont = Global.Fonts[Global.Language-1];
        txt_Goods_Timer.text = "+" + Global.Strings [13] [1];
		txt_RemoveAds.text = Global.Strings [13] [1];
    }
	void Update()
	{
		// This check runs every frame, so a purchase made while the shop is open hides these
		// objects without reopening it.
		if (Data.pData.PurchasedGame ()) {
			if (RemoveAds != null) {
				RemoveAds.SetActive (false);
			}
			if (txt_Goods_Timer != null) {
				txt_Goods_Timer.gameObject.SetActive (false);
			}
		}
	}

}

/*
 * Plain data for one shop offer: currency, images, quantities, prices and sale details. The
 * constructors turn a sale duration in seconds into an absolute end time in ticks.
 */
using UnityEngine;
using System;

public class ShopItem
{
	public string currencyType;
	public int itemType;
	public string goodsName;
	public string imgName_1;
	public string imgName_2;
	public string imgName_3;
	public string buttonImgName;
	public bool bSale;
	public int EA_1;
	public int EA_2;
	public int EA_3;
	public int normalPrice;
	public int salePrice;
	public float saleDiscount;
	public long saleTime;
	/// <summary>
	/// These flags mark which extras a special bundle includes; only the full constructor sets
	/// them.
	/// </summary>
	public bool bSpecialAd, bSpecialGem, bSpecialSolution, bSpecialStamina;
    public string pid;
	public ShopItem()
	{
	}
	/// <summary>
	/// This constructor fills only the first image and quantity, leaving the second and third and
	/// the special flags at their defaults.
	/// </summary>
	public ShopItem(string currency, int type, string name, string img, string btnImg, bool sale, int ea, int nPrice, int sPrice, float discount, float time, string pid = "")
	{
		this.currencyType = currency;
		this.itemType = type;
		this.goodsName = name;
		this.imgName_1 = img;
		this.buttonImgName = btnImg;
		this.bSale = sale;
		this.EA_1 = ea;
		this.normalPrice = nPrice;
		this.salePrice = sPrice;
		this.saleDiscount = discount;
		// The cast truncates time before multiplying, and one second is 10,000,000 ticks. For
		// example, time 90.7 becomes 90, so the sale ends 900,000,000 ticks (90 s) after now.
		this.saleTime = DateTime.Now.Ticks + (long)time * 10000000L;
        this.pid = pid;
	}
	/// <summary>
	/// The three images and quantities describe up to three items in one bundle, and the end time
	/// is worked out exactly as in the shorter constructor.
	/// </summary>
	public ShopItem(string currency, int type, string name, string img, string img_2, string img_3, string btnImg, bool sale, int ea, int ea_2, int ea_3,int nPrice, int sPrice, float discount, float time, bool sellGem, bool sellSolution, bool sellStamina, bool removeAD, string pid = "")
	{
		this.currencyType = currency;
		this.itemType = type;
		this.goodsName = name;
		this.imgName_1 = img;
		this.imgName_2 = img_2;
		this.imgName_3 = img_3;
		this.buttonImgName = btnImg;
		this.bSale = sale;
		this.EA_1 = ea;
		this.EA_2 = ea_2;
		this.EA_3 = ea_3;
		this.normalPrice = nPrice;
		this.salePrice = sPrice;
		this.saleDiscount = discount;
		this.saleTime = DateTime.Now.Ticks + (long)time * 10000000L;
		this.bSpecialGem = sellGem;
		this.bSpecialSolution = sellSolution;
		this.bSpecialStamina = sellStamina;
		this.bSpecialAd = removeAD;
        this.pid = pid;
	}
}

/*
 * Holds the scene references of all popup kinds in one component, grouped by region, so one script
 * serves every popup prefab; it has no logic of its own. Fields a popup does not use can stay
 * unassigned, so code reading them has to know which popup it is on. The array initializers only
 * set lengths for a newly added component; once a prefab is saved, Unity's serialized data decides
 * each array's contents and size.
 */
using System.Collections.Generic;
using UnityEngine;

// On every popup prefab (Prefabs/Popups/...): the references PopupManager fills and wires.
// Arrays that the code indexes by number are sized as the prefabs have them.
public class PopupInformation : MonoBehaviour
{
	#region common (NoticePopup, QuestionPopup, ExitPopup, GetPopup, InfficientPopup ...)
	public UIButton btn_Yes;
	public UIButton btn_No;
	public UILabel txt_Desript;
	public UILabel txt_Item_Descript;
	public GameObject Item;
	public GameObject[] Items = new GameObject[6];		// gem, hint, stamina ... (child "txt_EA")
	public UIGrid ItemGrid;
	public GameObject Exit_Ads;
	public UILabel txt_ViewStory;
	public UILabel txt_StoryDescription;
	public UIButton btn_ViewStory;
	public GameObject Story;
	#endregion

	#region ShopPopup
	/// <summary>
	/// Five menus for the shop's tabs; ShopTab and ShopStrings have the same default length.
	/// </summary>
	public GameObject[] ShopMenu = new GameObject[5];		// 0 solution, 1 stamina, 2 gem, 3 special, 4 donation
	public UIButton[] ShopTab = new UIButton[5];		// child "img_Best"
	/// <summary>
	/// Only one slot by default; the prefab's saved array sets how many gem rows there are.
	/// </summary>
	public GameObject[] ShopGemGoods = new GameObject[1];	// children "btn_Buy", "txt_GoodsTitle", "txt_Price"
	public UILabel[] ShopStrings = new UILabel[5];
	public UIButton Shop_btn_Exit;
	public UILabel Shop_txt_Title;
	public GameObject GoodsPanel;		// row prefab (ShopGoods)
	public UIGrid ShopSolutionGrid;
	public UIGrid ShopGemGrid;
	public UIGrid ShopStaminaGrid;
	public UILabel GemEA;
	public UILabel HintEA;
	public UILabel StaminaEA;

	/// <summary>
	/// No initializer: the contents of these lists come from the prefab's saved data.
	/// </summary>
	public List<ShopGoods> LevelGoods;
	public List<ShopGoods> StaminaGoods;
	public List<ShopGoods> GemGoods;
	public GameObject Shop_Exit;
	/// <summary>
	/// The special and donation tabs keep their own references in these components, not in this
	/// class.
	/// </summary>
	public Shop_Special Shop_Special;
	public Shop_Donation Shop_Donation;
	public Texture[] List_PurchaseImage = new Texture[7];
	#endregion

	#region StaminaPopup
	public UILabel[] StaminaStrings = new UILabel[4];
	public UIButton Stamina_btn_Refill;
	public UIButton Stamina_btn_WatchAd;
	public UIButton Stamina_btn_BuyInfinity;
	public UIButton Stamina_btn_Exit;
	#endregion

	#region LackStamina
	/// <summary>
	/// Each way to get stamina (share, like, shop, ad) has a text label and a button in this group.
	/// </summary>
	public UILabel LackStamina_Title;
	public UILabel LackStamina_Description_1;
	public UILabel LackStamina_Description_2;
	public UILabel LackStamina_Timer;
	public UILabel LackStamina_Text_Share;
	public UILabel LackStamina_Text_Like;
	public UILabel LackStamina_Text_Shop;
	public UILabel LackStamina_Text_AD;
	public UIButton LackStamina_btn_ShopInfinity;	// child "txt_GoShop"
	public UIButton LackStamina_btn_Share;
	public UIButton LackStamina_btn_Like;
	public UIButton LackStamina_btn_Shop;
	public UIButton LackStamina_btn_AD;
	public UIGrid Lackstamina_Grid;
	#endregion

	#region ShowADPopup
	/// <summary>
	/// Stamina and gem ads each have their own button and reward label.
	/// </summary>
	public UILabel ShowAD_Title;
	public UILabel ShowAD_Description;
	public UILabel ShowAD_GetGem;
	public UILabel ShowAD_GetStamina;
	public UILabel ShowAD_ButtonText_Stamina;
	public GameObject ShowAD_StaminaAD_Icon;
	public UIButton ShowAD_StaminaADButton;		// child "img_Alarm"
	public UIButton ShowAD_GemADButton;
	public UIButton ShowAD_Help;
	public UIButton ShowAD_ExitButton;
	#endregion

	#region HintADPopup
	public UILabel HintAD_Title;
	public UILabel HintAD_Descript;
	public UIButton HintAD_btn_WatchAd;		// child "txt_AD"
	#endregion

	#region AreaLockPopup
	public UILabel[] AreaLockStrings = new UILabel[5];
	public UIButton Area_btn_Confirm;
	public UIButton Area_btn_Exit;
	#endregion

	#region LinkAccountPopup
	public UILabel LinkAccount_txt_Description_1;
	public UILabel LinkAccount_txt_Description_2;
	public UILabel LinkAccount_txt_Yes;
	public UILabel LinkAccount_txt_No;
	public UIButton LinkAccount_btn_Yes;
	public UIButton LinkAccount_btn_No;
	#endregion

	#region SettingPopup
	public GameObject[] SettingMenu = new GameObject[6];	// 0 profile, 1 options, 2 share, 3 story list, 4 language list, 5 country list
	/// <summary>
	/// No default length: the array is as long as the prefab makes it, empty if it sets none.
	/// </summary>
	public UILabel[] SettingStrings;
	/// <summary>
	/// Eight On/Off labels at 0-7 leave ten page labels at 8-17.
	/// </summary>
	public UILabel[] SettingStrings_2 = new UILabel[18];	// On/Off labels 0-7, then page labels
	public UILabel Setting_txt_Title;

	public UIButton Setting_btn_Profile;
	public UIButton Setting_btn_ProfileBack;
	public UIButton Setting_btn_Setting;
	public UIButton Setting_btn_OptionBack;
	public UIButton Setting_btn_Contact;
	public UIButton Setting_btn_Facebook;
	public UIButton Setting_btn_LoginFacebook;
	public UIButton Setting_btn_EveryPlay;
	public UIButton Setting_btn_GooglePlay;
	public UIButton Setting_btn_Google;
	public UIButton Setting_btn_Restore;
	public UIButton Setting_btn_Credit;
	public UIButton Setting_btn_Prologue;
	public UIButton Setting_btn_Exit;
	public UIButton Setting_btn_Back;
	public UIButton Setting_btn_Back1;

	public UIButton Setting_btn_BGM;
	public UIButton Setting_btn_SFX;
	public UIButton Setting_btn_Record;
	public UIButton Setting_btn_Push;
	public UIButton Setting_btn_Quality_High;
	public UIButton Setting_btn_Quality_Medium;
	public UIButton Setting_btn_Quality_Low;

	public UIButton Setting_btn_Language;
	public UIButton Setting_btn_LanguageClose;
	public UIButton Setting_btn_Language_Exit;
	/// <summary>
	/// UILongPressButton repeats its click while held: after holdTime (0.5 s by default) and then
	/// every repeatTime (0.1 s) until release.
	/// </summary>
	public UILongPressButton[] Setting_btn_Languages = new UILongPressButton[3];	// tag = language name

	public UIButton Setting_btn_Country;
	public UIButton Setting_btn_CountryClose;
	public UIButton Setting_btn_Country_Exit;
	public UIButton ChangeCountry;
	public GameObject CountryFlag;

	public UIButton Setting_btn_Name;
	public UIButton Setting_btn_Name_Exit;
	public UIButton Setting_btn_SetUserName;
	/// <summary>
	/// UserName is the input field and userName the label; C# tells them apart only by case.
	/// </summary>
	public UIInput UserName;
	public UILabel userName;

	public UIButton Setting_btn_Story;
	public UIButton Setting_btn_StoryClose;
	public UIButton Setting_btn_Story_Exit;

	public UIButton Setting_btn_Share;
	public UIButton Setting_btn_ShareBack;
	public UIButton Setting_btn_ShareFacebook;
	public UIButton Setting_btn_ShareTwitter;
	public UIButton Setting_btn_ShareInstagram;
	public UIButton Setting_btn_ShareEtc;
	public GameObject ShareEffect;
	public GameObject ShareShow;
	public GameObject ShareReward;
	public GameObject LikeFacebook;

	public UILabel GoogleAccount;
	public UILabel PlayerNum;
	public UILabel PlayTime;
	#endregion

	#region confirm dialogs
	/// <summary>
	/// These are GameObjects, not UIButtons, so code reaching their buttons has to get the
	/// component first.
	/// </summary>
	public GameObject Confirm_btn_Ok;
	public GameObject Confirm_btn_Cancel;
	public GameObject PopupBack_Attendance;
	public GameObject PopupBack_Reset;
	public GameObject NowChecking;
	#endregion
}

using UnityEngine;

// The tab bar of the "ShopUI" shop (PopupManager.Shop_TopMenu): each tab is a UIButton whose tweenTarget holds the highlight textures.
public class Shop_TopMenu : MonoBehaviour
{
    public GameObject Shop_btn_LevelSolution;
    public GameObject Shop_btn_Stamina;
    public GameObject Shop_btn_Gem;
    public GameObject Shop_btn_Special;
    public GameObject Shop_btn_Donation;
    public UILabel Shop_lb_PlayRemainTime;
}

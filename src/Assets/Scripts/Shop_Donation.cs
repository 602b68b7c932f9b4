using UnityEngine;

// The donation tab of the "ShopUI" shop (PopupInformation.Shop_Donation).
public class Shop_Donation : MonoBehaviour
{
    public GameObject bDonationWindow;
    public GameObject bDonationActionWindow;
    public GameObject Donation_brand_info;
}

// Settings of the sister project (LionsStar) whose shop scene and login PopupManager.OptionsAndShopScene.cs carries:
// texts of its "ShopUI" shop (pSettings) and the key of its login server (pSSettings).
public class Settings
{
    public static Settings pSettings = new Settings();
    public static Settings pSSettings = new Settings();

    public string Shop_RemainTimeZero = "00:00:00";         // play-time label when nothing is left
    public string Shop_SpecialMenu_Remain_Time = " left";   // after the "hh:mm:ss" of a discount offer
    public string Game_Api_Secret_Key = "";                 // log_inout.php key; the server on this machine asks none
}

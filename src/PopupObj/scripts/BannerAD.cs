/*
 * Localizes the banner label, then removes the whole banner object when PurchasedGame() returns
 * true.
 */
using UnityEngine;

public class BannerAD : MonoBehaviour 
{
    public UILabel text;

	void Start () 
	{
        text.bitmapFont = Global.Fonts[Global.Language - 1];
        text.text = Global.Strings[7][5];

        BannerCheck();
	}

    public void BannerCheck()
    {
        if(Data.pData.PurchasedGame())
        {
            Destroy(this.transform.gameObject);
        }
    }
}

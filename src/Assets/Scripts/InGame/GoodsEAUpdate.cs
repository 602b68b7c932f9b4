/*
 * Keeps a label updated every frame with either the player's cash or the count of item 0, chosen
 * once in Start from this object's name.
 */
using UnityEngine;

public class GoodsEAUpdate : MonoBehaviour
{
    public UILabel Goods;
    private int type;

    // Use this for initialization
    void Start()
    {
        // Names must match exactly; any other name leaves type at its default of 0, so cash is
        // shown.
        if (this.transform.gameObject.name == "AreaLockPopup(clone)")
            type = 0;
        else if (this.transform.gameObject.name == "Hint_Popup")
            type = 1;
        else if (this.transform.gameObject.name == "FreeSolutionPopup")
            type = 1;
    }

    // Update is called once per frame
    void Update()
    {
        switch (type)
        {
            case 0:
                Goods.text = Data.pData.GetCash().ToString();
                break;
            case 1:
                Goods.text = Data.pData.GetItemCount(0).ToString();
                break;
        }

    }
}

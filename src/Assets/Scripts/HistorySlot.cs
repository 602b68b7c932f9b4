using UnityEngine;

// A slot of the map editor's "History" bar: the objects placed last, one palette entry per slot.
// MapEditor.SetObjectHistory empties the oldest slot and calls SettingHistory; clicking a slot selects its object again.
public class HistorySlot : MonoBehaviour
{
    public static bool bSelectedHistory;

    public string objName;          // name of the palette button (Global.btnname) this slot stands for
    public GameObject Selected;     // highlight of the selected slot

    public void SettingHistory()
    {
        if (objName == null)
        {
            objName = Global.btnname;
        }

        // the slot shows the icon of its palette button
        foreach (GameObject panel in MapEditor.mapEditor.panels)
        {
            foreach (UIButton item in panel.GetComponentsInChildren<UIButton>(true))
            {
                if (item.name == objName && item.GetComponent<UISprite>() != null)
                {
                    string spriteName = item.GetComponent<UISprite>().spriteName;
                    GetComponent<UISprite>().spriteName = spriteName;
                    GetComponent<UIButton>().normalSprite = spriteName;
                    GetComponent<UIButton>().hoverSprite = spriteName;
                    GetComponent<UIButton>().pressedSprite = spriteName;
                    GetComponent<UIButton>().disabledSprite = spriteName;
                    Selected.SetActive(false);
                    return;
                }
            }
        }
        Selected.SetActive(false);
    }

    void OnClick()
    {
        if (string.IsNullOrEmpty(objName))
        {
            return;
        }
        MapEditor.mapEditor.HistoryUnselect();

        Global.btnname = objName;
        MapEditor.mapEditor.ToggleEditObject();

        bSelectedHistory = true;
        Selected.SetActive(true);
    }
}

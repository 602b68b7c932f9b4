/*
 * Holds references to a skin popup's description, title, confirm button and fox objects, with no
 * behavior of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GetSkinPopup : MonoBehaviour
{

    public UILabel txt_Descript;
    public UILabel txt_Title;
    public UIButton btn_Yes;
    public GameObject[] Fox;
}

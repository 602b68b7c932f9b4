/*
 * Plays buttonSFX once on Global.SFX, only when this object's UIButton is enabled and sound
 * effects are on.
 */
using UnityEngine;

public class ButtonSFX : MonoBehaviour
{
    public AudioClip buttonSFX;

    public void OnClick ()
    {
        if (GetComponent<UIButton>().enabled && Global.isSFX)
        {
            Global.SFX.PlayOneShot(buttonSFX); // 버튼 SFX 실행
        }		
    }
}

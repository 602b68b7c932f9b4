/*
 * Plays the logo sound at half volume only with BGM and SFX on, finishPrologue nonzero and
 * mainState 0.
 */
using UnityEngine;

public class LogoTitleSound : MonoBehaviour
{
    public void SoundPlay()
    {
        if (Global.isBGM && Global.finishPrologue != 0 && Global.mainState == 0 && Global.isSFX)
		{
            Global.SFX.PlayOneShot(SoundManager.audioResource[(int)SoundManager.SHList.LOGO], 0.5f);
        }
    }
}

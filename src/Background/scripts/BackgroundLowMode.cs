/*
 * Lightweight counterpart to BackgroundEffects that only maps the instance name to a backType and
 * starts a fixed music clip, with no weather, day/night cycle or animation. Start must run
 * CheckBackground before BGM, because BGM chooses the clip from backType.
 */
using UnityEngine;

public class BackgroundLowMode : MonoBehaviour
{
	/// <summary>
	/// Separate from BackgroundEffects.backgroundBGM. Each started instance overwrites it, and
	/// BGMStatus acts on the latest one.
	/// </summary>
	public static AudioSource backgroundBGM;
    private int backType;

    void Start()
    {
        backgroundBGM = GetComponent<AudioSource>();
        CheckBackground();
        BGM();
    }

    void CheckBackground()
    {
        var getName = this.gameObject.name;

        // Unmatched names leave backType at 0. Tutorial backgrounds share their counterparts'
        // types.
        switch(getName)
        {
            case "StartBackground(Clone)" :
                backType = 0;
                break;

            case "Background(Clone)" :
                backType = 1;
                break;

            case "Background_2(Clone)":
                backType = 2;
                break;

            case "Background_3(Clone)" :
                backType = 3;
                break;

            case "Background_4(Clone)" :
                backType = 4;
                break;

            case "Background_5(Clone)" :
                backType = 5;
                break;

            case "Tuto_Background_1(Clone)" :
                backType = 1;
                break;

            case "Tuto_Background_2(Clone)" :
                backType = 2;
                break;
             
            case "Tuto_Background_3(Clone)" :
                backType = 3;
                break;
            
            case "Tuto_Background_4(Clone)" :
                backType = 4;
                break;
            
            case "Tuto_Background_5(Clone)" :
                backType = 5;
                break;
        }
    }

    void BGM()
    {
        backgroundBGM.enabled = Global.isBGM;

        // Types 1–3 get the clips that BackgroundEffects.ChangeSound uses when bNight is set
        // (indices 3, 5 and 7). Types 0, 4 and 5 match BackgroundEffects.BGM.
        switch (backType) {
            case 0 :
                backgroundBGM.clip = SoundManager.audioResource[3];
                break;
            case 1 :
                backgroundBGM.clip = SoundManager.audioResource[3];
                break;
            case 2 :
                backgroundBGM.clip = SoundManager.audioResource[5];
                break;
            case 3 :
                backgroundBGM.clip = SoundManager.audioResource[7];
                break;
            case 4 :
                backgroundBGM.clip = SoundManager.audioResource[8];
                break;
            case 5:
                backgroundBGM.clip = SoundManager.audioResource[10];
                break;
        }

        // Play is never called, so toggling the source off and on restarts playback. Volume then
        // fades to 1 over five seconds.
        if(Global.isBGM) {
            backgroundBGM.enabled = false;
            backgroundBGM.enabled = true;
            TweenVolume.Begin(backgroundBGM.gameObject, 5.0f, 1);
        }
    }

    /// <summary>
    /// Applies the global music toggle immediately, setting the volume to 1 or 0 without a fade.
    /// </summary>
    public static void BGMStatus()
    {
        backgroundBGM.enabled = Global.isBGM;

        if(Global.isBGM) {
            backgroundBGM.enabled = false;
            backgroundBGM.enabled = true;
            backgroundBGM.volume = 1;
        }
        else
            backgroundBGM.volume = 0;
    }
}

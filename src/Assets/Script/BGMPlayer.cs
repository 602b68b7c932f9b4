using UnityEngine;

/// <summary>
/// Picks the stage background music from this background object's clone name and starts it on the
/// StageBGM source with a fade-in, but only in Normal, MapEditor_Play and CustomMap_Play modes. The
/// source is kept in a static field so BGMStatus can apply later changes to Global.isBGM.
/// </summary>
public class BGMPlayer : MonoBehaviour {
	/// <summary>
	/// Shared by all instances; stays null until a Start in one of the listed modes assigns it,
	/// which BGMStatus checks.
	/// </summary>
	public static AudioSource bgm;
	int backType;

	// Use this for initialization
	void Start () {
		if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play) {
			bgm = GameObject.Find ("StageBGM").GetComponent<AudioSource> ();

			// An unmatched name leaves backType at its default 0, which selects the same clip as
			// type 1.
			switch (gameObject.name) {
			case "StartBackground(Clone)": backType = 0; break;
			case "Tuto_Background_1(Clone)": backType = 1; break;
			case "Background(Clone)": backType = 1;	break;
			case "Tuto_Background_2(Clone)": backType = 2; break;
			case "Background_2(Clone)": backType = 2; break;
			case "Tuto_Background_3(Clone)": backType = 3; break;
			case "Background_3(Clone)"	: backType = 3; break;
			case "Tuto_Background_4(Clone)": backType = 4; break;
			case "Background_4(Clone)"	:	backType = 4; break;
			case "Tuto_Background_5(Clone)": backType = 5; break;
			case "Background_5(Clone)"	: backType = 5; break;
			}

			switch (backType) {
			case 0: bgm.clip = SoundManager.audioResource [61]; break;
			case 1: bgm.clip = SoundManager.audioResource [61]; break;
			case 2: bgm.clip = SoundManager.audioResource [62]; break;
			case 3: bgm.clip = SoundManager.audioResource [63]; break;
			case 4: bgm.clip = SoundManager.audioResource [64]; break;
			case 5: bgm.clip = SoundManager.audioResource [65]; break;
			}

			bgm.enabled = Global.isBGM;
			if (Global.isBGM) {
				// Turning the source off and on after the clip change re-enables it with the new
				// clip, and volume 0 lets TweenVolume fade it up to 1 over 5 seconds.
				bgm.enabled = false;
				bgm.enabled = true;
				bgm.volume = 0.0f;

				TweenVolume.Begin (bgm.gameObject, 5.0f, 1);
			}
		}
	}

	/// <summary>
	/// Switching music on re-enables the source at full volume with no fade; switching it off
	/// disables the source and zeroes its volume.
	/// </summary>
	public static void BGMStatus(){
		if (bgm != null) {
			bgm.enabled = Global.isBGM;
			if (Global.isBGM) {
				bgm.enabled = false;
				bgm.enabled = true;
				bgm.volume = 1f;
			}else{
				bgm.enabled = false;
				bgm.volume = 0.0f;
			}
		}
	}
}

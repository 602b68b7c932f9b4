/*
 * Keeps one background-music object alive across scene loads: the first instance publishes its
 * AudioSource through the static BGM field, and any later duplicate destroys itself.
 */
using UnityEngine;

public class PrologueSound : MonoBehaviour {
	public static AudioClip PrologueClip;
	public static bool bCreated;
	public static bool bMusicOn;

	public static AudioSource BGM;

	// Use this for initialization
	void Start () {
		if(!bCreated)
		{
			BGM = GetComponent<AudioSource>();
			DontDestroyOnLoad(transform.gameObject);
			bCreated = true;
		}
		else
			Destroy(gameObject);
	}
}

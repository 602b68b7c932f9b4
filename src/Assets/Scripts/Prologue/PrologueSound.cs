using UnityEngine;

public class PrologueSound : MonoBehaviour {
	public static AudioClip PrologueClip;
	public static bool bCreated;
	public static bool bMusicOn;

	public static AudioSource BGM;

	// Use this for initialization
	void Start () {
		BGM = GetComponent<AudioSource>();
		if(!bCreated)
		{
			DontDestroyOnLoad(transform.gameObject);
			bCreated = true;
		}
	}
}

using UnityEngine;

// On the persistent "MainSound" object (made in PreLoad): its AudioSource plays the lobby music of Main and LevelSelect.
public class MainSound : MonoBehaviour {
	public static bool bCreated;

	public static AudioSource BGM;

	void Awake () {
		BGM = GetComponent<AudioSource>();
		if(!bCreated)
		{
			DontDestroyOnLoad(transform.gameObject);
			bCreated = true;
		}
	}
}

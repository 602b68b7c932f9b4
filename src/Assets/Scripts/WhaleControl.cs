/*
 * Plays the whale cry through the shared Global.SFX source. NextAnimation waits 5 to 10 seconds,
 * sets a random "Swim" value, then resets it to 999 one second later. Start must run before Whale
 * uses audioSource.
 */
using UnityEngine;
using System.Collections;

public class WhaleControl : MonoBehaviour {
    public Animator whale;
    
    AudioSource audioSource;
    public AudioClip clip;

    private void Start() {
        audioSource = Global.SFX;
    }

    //고래 울음소리.
    public void Whale() {
        if (Global.isBGM)
            audioSource.PlayOneShot(SoundManager.audioResource[9]);
    }

    //고래 랜덤 애니메이션.
    public IEnumerator NextAnimation() {
        yield return new WaitForSeconds(Random.Range(5f, 10f));
        // The int overload excludes the maximum, giving 0 to 6.
        whale.SetInteger("Swim", Random.Range(0, 7));
        StartCoroutine(WhaleAnimation());
    }

    //고래 정지 애니메이션.
    IEnumerator WhaleAnimation() {
        yield return new WaitForSeconds(1f);
        whale.SetInteger("Swim", 999);
    }
}

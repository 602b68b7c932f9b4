/*
 * Environment prop that plays a fly animation when the player touches it during a running game in
 * normal, custom map or editor play, then turns off its collider so this happens once. At start it
 * hides itself in those modes when weather is active, unless the resolution mode is 2.
 */
using UnityEngine;

public class EnvironEffect : MonoBehaviour {

    Animator anim;
    BackgroundEffects background;

    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();

        if(Global.bResolutionMode != 2)
        {
            if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.CustomMap_Play || Global.nMode == Global.Mode.MapEditor_Play)
            {

                if(BackgroundEffects.isWeather)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only the part of the name before the first underscore is compared, so a name such as
        // PlayerClone_1 still matches.
        string[] tag = col.gameObject.name.Split('_');
        if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.CustomMap_Play || Global.nMode == Global.Mode.MapEditor_Play)
        {
            if (GameEngine.bGameStart == true)
            {
                if (tag[0] == "Player(Clone)" || tag[0] == "PlayerClone")
                {
                    anim.SetTrigger("isFly");
                    transform.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        }
    }
}

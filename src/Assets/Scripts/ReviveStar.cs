/*
 * A pickup that, when a player touches it, switches every object linked to it to the REVIVE state,
 * spawns a pickup effect and destroys itself. The linked objects are read once in Start from the
 * map trigger of type 81.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;

public class ReviveStar : MonoBehaviour
{
    public GameObject reviveGetEffect;

    List<string[]> objects = new List<string[]>();

    private List<GameObject> linkedList = new List<GameObject>();
    // Use this for initialization
    void Start()
    {
        if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
        {
            Trigger reviveTrigger = GameEngine.triggerMap.getTriggerbyType(81);
            // If the map has no such trigger, the list stays empty and a touch only plays the
            // effect.
            if (reviveTrigger != null)
            { linkedList = reviveTrigger.getList(); }
        }
    }

    void FixedUpdate()
    {
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        string[] temp = col.gameObject.name.Split('_');
        // Only the part of the name before the first underscore is compared, so suffixed player
        // names still match.
        if (temp[0] == "Player(Clone)" || temp[0] == "PlayerClone")
        {
            foreach (GameObject go_temp in linkedList)
            {
                // An exception on one entry is swallowed, so the remaining objects are still
                // switched.
                try
                {
                    go_temp.GetComponent<BlackStar>().setType((int)BlackStar.TYPE.REVIVE);
                }
                catch
                {

                }
            }
            Instantiate(reviveGetEffect, gameObject.transform.position, Quaternion.identity);
            Destroy(gameObject.transform.gameObject);

        }
    }
}

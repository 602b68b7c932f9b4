/*
 * A brick that cracks on its first hit by a player object and is destroyed on its second.
 * Collisions are only queued in objects while the game runs. FixedUpdate then applies one damage
 * step per queued hit and empties the queue, and setType swaps which crack sprite is visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrickCrack : MonoBehaviour {
    public enum BROKEN_BRICK_TYPE { BREAK_NORMAL = 0, BREAK_BURNING = 1 }
    public int type;
    Animator anim;
    List<string[]> objects = new List<string[]>();
    public GameObject crackParticle;

    // Use this for initialization
    void Start () {
        anim = gameObject.GetComponent<Animator>();
    }
	
	void FixedUpdate () {
        if (GameEngine.bGameStart)
        {
            // Every hit queued in the same physics step counts, so two at once take a normal brick
            // to burning and then destroy it in a single pass.
            int  nHits = objects.Count;
            for (int i = 0; i < nHits; i++)
            {

                if (type == (int)BROKEN_BRICK_TYPE.BREAK_NORMAL)
                {
                    setType((int)BROKEN_BRICK_TYPE.BREAK_BURNING);
                }
                else if (type == (int)BROKEN_BRICK_TYPE.BREAK_BURNING)
                {
                    Destroy(transform.gameObject);
                }
            }
            objects.Clear();
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (GameEngine.bGameStart)
        {
            string[] tempName;
            // Only the part before the first underscore is compared, so a name such as
            // "Player(Clone)_3" still matches "Player(Clone)".
            tempName = col.gameObject.name.Split('_');
            // 태그로 분리하면 안되고 정확하게 분리해야 함.
            if (tempName[0] == "Player(Clone)" || tempName[0] == "PlayerClone")
            {
                objects.Add(tempName);
                anim.SetTrigger("Hit");
                Instantiate(crackParticle, this.transform.position, Quaternion.identity);
            }
        }
    }
    void OnCollisionStay2D(Collision2D col)
    {
        
    }
  

    public void setType(int type)
    {
        this.type = type;
        
        // Crack1 shows the normal state and Crack2 the burning one; any other value only sets
        // type.
        switch(type)
        {
            case 0:
                transform.FindChild("Crack1").GetComponent<SpriteRenderer>().enabled = true;
                transform.FindChild("Crack2").GetComponent<SpriteRenderer>().enabled = false;
                break;
            case 1:
                transform.FindChild("Crack1").GetComponent<SpriteRenderer>().enabled = false;
                transform.FindChild("Crack2").GetComponent<SpriteRenderer>().enabled = true;
                break;
        }
    }
}

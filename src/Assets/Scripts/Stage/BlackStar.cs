/*
 * Shows a star either dark or lit for a revive by activating one of two named children; setType
 * does all the work, while Start and Update are empty.
 */
using UnityEngine;

public class BlackStar : MonoBehaviour
{
    public enum TYPE { STAR = 0, REVIVE = 1 }

    public int type;
    public GameObject reviveEffect;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
    }

    public void setType(int type)
    {
        this.type = type;
        // Only 0 and 1 change the children; any other value is stored in type and nothing else
        // happens.
        switch (type)
        {
            case 0:
                transform.FindChild("BlackStar_69").gameObject.SetActive(true);
                transform.FindChild("Star(Clone)_69").gameObject.SetActive(false);
                break;
            case 1:
                GameObject eff;
                // Each REVIVE call spawns another effect under the lit child, at its local origin
                // and unit scale, so the effect moves with that child.
                eff = Instantiate(reviveEffect);
                eff.transform.SetParent(gameObject.transform.FindChild("Star(Clone)_69"));
                eff.transform.localPosition = new Vector3(0, 0, 0);
                eff.transform.localScale = new Vector3(1, 1, 1);

                transform.FindChild("BlackStar_69").gameObject.SetActive(false);
                transform.FindChild("Star(Clone)_69").gameObject.SetActive(true);

                break;
        }
    }
}

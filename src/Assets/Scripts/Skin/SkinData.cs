/*
 * Controls one fox skin in a scrolling skin selector. While the skin is not centred it is drawn
 * grey every frame. When it touches CenterCollider it turns white, grows, and reports its number
 * to FoxRoom so the name and buttons update.
 */
using UnityEngine;

public class SkinData : MonoBehaviour {

    FoxRoom foxRoom;

	public int SkinNum;
	public bool bSelling;
	public bool bSelected;
	bool bCurrent;

	public MeshRenderer Fox;

	// Use this for initialization
	void Start () {
		foxRoom = GameObject.Find ("FoxRoom").GetComponent<FoxRoom>();
	}

	// Update is called once per frame
	void Update () {
		
		if (!bCurrent) {
			Fox.material.color = new Color (0.5f, 0.5f, 0.5f);
			if (SkinNum == 2) {
				transform.FindChild ("Fox").transform.FindChild ("Particle").GetComponent<ParticleSystem> ().startColor = new Color (0.5f, 0.5f, 0.5f);
			}
		}
	}

	/// <summary>
	/// Only CenterCollider marks the skin as current and scales it from 1 to 1.3.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
        if (col.gameObject.name == "CenterCollider")
        {
            bCurrent = true;
            this.GetComponent<TweenScale>().from = new Vector3(1, 1, 1);
            this.GetComponent<TweenScale>().to = new Vector3(1.3f, 1.3f, 1.3f);
            this.GetComponent<TweenScale>().ResetToBeginning();
            this.GetComponent<TweenScale>().enabled = true;

            CheckSkinData();
            Fox.material.color = new Color(1f, 1f, 1f);

            if (SkinNum == 2) {
				transform.FindChild ("Fox").transform.FindChild ("Particle").GetComponent<ParticleSystem> ().startColor = new Color (1f, 1f, 1f);
			}

        }
	}
	/// <summary>
	/// Leaving any collider, not only the centre one, clears bCurrent and scales the skin back from
	/// 1.3 to 1.
	/// </summary>
	void OnTriggerExit2D(Collider2D col)
	{
		bCurrent = false;
		this.GetComponent<TweenScale> ().from = new Vector3 (1.3f, 1.3f, 1.3f);
		this.GetComponent<TweenScale> ().to = new Vector3 (1, 1, 1);
		this.GetComponent<TweenScale> ().ResetToBeginning ();
		this.GetComponent<TweenScale> ().enabled = true;
	}
	/// <summary>
	/// The name is row 18, entry 1 + SkinNum; for SkinNum 2 that is entry 3. The static
	/// CurrentSkinNum is also set so other code can read the centred skin.
	/// </summary>
	void CheckSkinData()
	{
        FoxRoom.CurrentSkinNum = SkinNum;
        foxRoom.SkinName.text = Global.Strings [18] [1 + SkinNum];

		foxRoom.Buttons (SkinNum, bSelling);
	}
}

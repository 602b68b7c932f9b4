/*
 * Highlights whichever menu item enters this trigger, as in a snapping scroll list. An item's name
 * picks an index into main.chapterDots, the page-indicator tweens. Entering resets all other dots
 * and then enlarges the item and its dot, while leaving shrinks the item back. The chapter names
 * and the map-editor menu names share the indices 0–6, so either list can drive the same dots.
 */
using UnityEngine;

public class ScrollSnapping : MonoBehaviour {
    public MainScene main;

    int chapterSelect;

	/// <summary>
	/// A collider whose name matches no case keeps the previous chapterSelect. ShrinkDot must run
	/// before Increase so the dot that was just selected is excluded from the reset.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		switch (col.name) {
		case "Chapter_1":
            chapterSelect = 0;
            break;
		case "Chapter_2":
            chapterSelect = 1;
            break;
		case "Chapter_3":
			chapterSelect = 2;
		break;
		case "Chapter_4":
			chapterSelect = 3;
		break;
		case "Chapter_5":
			chapterSelect = 4;
		break;
		case "Chapter_6":
			chapterSelect = 5;
			break;
		case "Chapter_7":
			chapterSelect = 6;
			break;
		case "Btn_MapEditor":
			chapterSelect = 0;
			break;
		case "MyMap":
			chapterSelect = 1;
			break;
		case "LatestMap":
			chapterSelect = 2;
			break;
		case "DailyMap":
			chapterSelect = 3;
			break;
		case "GloryHall":
			chapterSelect = 4;
			break;
		case "RandomLevel":
			chapterSelect = 5;
			break;
		case "Favorites":
			chapterSelect = 6;
			break;
		};

        ShrinkDot();
        Increase(col.gameObject);
	}
    void OnTriggerExit2D(Collider2D col)
	{
        ShrinkChapter(col.gameObject);
    }

    /// <summary>
    /// Turns on the item's SelectParticle renderer and scales the item from 1 to 1.2 over 0.1 s.
    /// The matching dot scales from 1 to 1.4 and fades from alpha 0.5 to 1. ResetToBeginning
    /// restarts each tween from its new "from" value.
    /// </summary>
    void Increase(GameObject col){
		col.transform.FindChild ("SelectParticle").GetComponent<ParticleSystemRenderer> ().enabled = true;

		col.GetComponent<TweenScale> ().from = new Vector3 (1, 1, 1);
		col.GetComponent<TweenScale> ().to = new Vector3 (1.2f, 1.2f, 1.2f);
		col.GetComponent<TweenScale> ().duration = 0.1f;
		col.GetComponent<TweenScale> ().ResetToBeginning ();
		col.GetComponent<TweenScale> ().enabled = true;
		
		main.chapterDots [chapterSelect].from = new Vector3 (1, 1, 1);
		main.chapterDots [chapterSelect].to = new Vector3 (1.4f, 1.4f, 1.4f);
		main.chapterDots [chapterSelect].ResetToBeginning ();
		main.chapterDots [chapterSelect].enabled = true;

		main.chapterDots [chapterSelect].GetComponent<TweenAlpha> ().from = 0.5f;
		main.chapterDots [chapterSelect].GetComponent<TweenAlpha> ().to = 1f;
		main.chapterDots [chapterSelect].GetComponent<TweenAlpha> ().ResetToBeginning ();
		main.chapterDots [chapterSelect].GetComponent<TweenAlpha> ().enabled = true;

	}

    /// <summary>
    /// Each dot except the selected one has its tweens stopped and is put straight back to scale 1
    /// and alpha 0.5, so no half-finished animation is left on it.
    /// </summary>
    void ShrinkDot(){
        for (int i = 0; i < main.chapterDots.Length; i++)
        {
            if (i != chapterSelect)
            {
                main.chapterDots[i].enabled = false;
                main.chapterDots[i].GetComponent<TweenAlpha>().enabled = false;
                main.chapterDots[i].transform.localScale = new Vector3(1f, 1f, 1f);
                main.chapterDots[i].GetComponent<UISprite>().color = new Color(1, 1, 1, 0.5f);
            }
        }
    }

    /// <summary>
    /// This reverses Increase more slowly, scaling the item from 1.2 to 1 over 0.5 s, and hides its
    /// particle.
    /// </summary>
    void ShrinkChapter(GameObject col){
		col.gameObject.transform.FindChild ("SelectParticle").GetComponent<ParticleSystemRenderer> ().enabled = false;	
		col.gameObject.GetComponent<TweenScale>().from = new Vector3( 1.2f, 1.2f, 1.2f);
		col.gameObject.GetComponent<TweenScale>().to = new Vector3(1,1,1);
		col.gameObject.GetComponent<TweenScale>().duration = 0.5f;
		col.gameObject.GetComponent<TweenScale>().ResetToBeginning();	
		col.gameObject.GetComponent<TweenScale>().enabled = true;
	}
}

/*
 * Handles clicks on placed map objects and ink strokes. In the map editor, a click erases the
 * object, marks it for a link tool, flags it in object mode, or hides the warp-link display,
 * depending on the selected tool. In play with stroke erasing on, a click spawns an erase effect
 * in the ink's colour and removes the stroke through GameEngine. Start splits the object's name
 * into objectname and objectType, and Remove, Link and the stroke erase all depend on those
 * values. Link runs separately from OnMouseDown and acts on the current tool code in
 * Global.btnSelected.
 */
using UnityEngine;
using Assets.Scripts;

public class Destroy : MonoBehaviour
{

    #region vars
    //Effect
    public GameObject eraseEffect;

    //Sound
    public AudioClip eraseSound;
    
    /// <summary>
    /// Last spawned erase effect, replaced on each stroke erase.
    /// </summary>
    private GameObject effect;
    
    private AudioSource audiosource;

    /// <summary>
    /// Separates objects from other placed items: erase removes only items where this is false, and
    /// object-mode flagging requires it to be true.
    /// </summary>
    public bool bIsObject = false;
    /// <summary>
    /// Raised on click in object mode; this class never clears it.
    /// </summary>
    public bool bMouseDown = false;
    public bool bUIActive = false;

    public string objectname;
    public int objectType;
    
    /// <summary>
    /// Set by the link tools in OnMouseDown.
    /// </summary>
    private bool bLink = false;
    private int nDownCount = 0;
    #endregion
    
    private void Start()
    {
        // Preview maps skip setup, so objectname and objectType keep their defaults.
        if (Global.bPreviewMap)
            return;

        if (Global.nMode == Global.Mode.Normal)
        {
            // The audio source comes from GameEngine in normal play and from an object named
            // GameObject otherwise; that object must exist, or GetComponent is called on null.
            audiosource = GameObject.Find("GameEngine").GetComponent<AudioSource>();
        }

        else
        {
            audiosource = GameObject.Find("GameObject").GetComponent<AudioSource>();
        }


        // Names must look like prefix_number. For example, "BlackInk(Clone)_3" gives objectname
        // "BlackInk(Clone)" and objectType 3. PlayerClone is exempt; any other name without a
        // numeric second part throws here.
        if (this.gameObject.name != "PlayerClone")
        {
            string[] splitname = this.gameObject.name.Split('_');

            objectname = splitname[0];
            objectType = int.Parse(splitname[1]);

        }

    }


    /// <summary>
    /// Removes the object from GameEngine.gMapObjects, passes its position and type to
    /// MapEditor.ObjectDestroyed, and then destroys it.
    /// </summary>
    public void Remove()
    {
        GameEngine.gMapObjects.Remove(this.gameObject);

        MapEditor.ObjectDestroyed(transform.position, objectType);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Same removal without calling MapEditor.
    /// </summary>
    public void Remove_GameObjectOnly()
    {
        GameEngine.gMapObjects.Remove(this.gameObject);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// The editor branch picks one action by priority: erase first, then the link tool codes, then
    /// object mode; anything else hides the warp links.
    /// </summary>
    void OnMouseDown()
    {
        //When clicked, the object it self should be erased.
        if (Global.nMode == Global.Mode.MapEditor_Edit)
        {
            // Erasing needs erase mode on, a non-object item and an unpaused editor; the object
            // director is hidden before removal.
            if (MapEditor.bErase && bIsObject == false && !MapEditor.mapEditor.bPause)
            {
                MapEditor.mapEditor.Object_Director.SetActive(false);
                Remove();
            }
            //Warp Player's function
            else if (Global.btnSelected == 21)
            {
                // Tool codes 21, -2 and -3 only set bLink here; the linking itself is done in
                // Link.
                bLink = true;
            }

            //Warp's Warp things
            else if (Global.btnSelected == -2)
            {
                bLink = true;
            }

            //Star's Star change
            else if (Global.btnSelected == -3) //for star linking
            {
                bLink = true;

            }

            else if (Global.btnSelected == -1 && MapEditor.bObjectMode && bIsObject) //맵 에디터 모드 일때엔 이거
            {
                // With no tool (-1) in object mode, a click on an object only raises bMouseDown.
                bMouseDown = true;

            }
            //포탈 케이블 처리.
            else
            {
                GameObject.Find("EditorEngine").GetComponent<MapEditor>().HideWarpLinks();
                GameObject.Find("EditorEngine").GetComponent<MapEditor>().linkWarp.gameObject.SetActive(false);
            }
        }


        else if (GameEngine.bStrokeErase)
        {
            // Converts the click to world space; clicks at y -20.5 or below are ignored.
            Vector3 camPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (camPos.y > -20.5f)
            {
                switch (objectname)
                {
                    case "BlackInk(Clone)":

                        // Each ink colour spawns the erase effect at the click with matching
                        // particle and ring colours, and plays the shared erase sound when SFX is
                        // on. An unknown name skips the effect but still reaches RemoveStroke
                        // after the switch.
                        effect = Instantiate(eraseEffect, new Vector3(camPos.x, camPos.y, -10), Quaternion.identity);
                        effect.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 1);
                        effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                        if (Global.isSFX)
                            Global.SFX.PlayOneShot(SoundManager.audioResource[(int)SoundManager.AudioList.GomSound]);

                        // During tutorial phase 2, erasing black ink moves the 1-2 tutorial panel
                        // on to its next step.
                        if (GameObject.Find("Tutorial_1-2(Clone)") != null && GameEngine.bTutorial && TutorialPanel.TutorialPhase == 2)
                        {
                            GameObject.Find("Tutorial_1-2(Clone)").GetComponent<TutorialPanel>().NextTutorial();
                        }
                        break;
                    case "BlueInk(Clone)":

                        effect = Instantiate(eraseEffect, new Vector3(camPos.x, camPos.y, -10), Quaternion.identity);
                        effect.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 1, 1);
                        effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(0, 0.5f, 1);
                        if (Global.isSFX)
                            Global.SFX.PlayOneShot(SoundManager.audioResource[(int)SoundManager.AudioList.GomSound]);
                        break;
                    case "RedInk(Clone)":

                        effect = Instantiate(eraseEffect, new Vector3(camPos.x, camPos.y, -10), Quaternion.identity);
                        effect.GetComponent<ParticleSystem>().startColor = new Color(1, 0, 0);
                        effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(1, 0, 0);
                        if (Global.isSFX)
                            Global.SFX.PlayOneShot(SoundManager.audioResource[(int)SoundManager.AudioList.GomSound]);
                        break;
                    case "YellowInk(Clone)":

                        effect = Instantiate(eraseEffect, new Vector3(camPos.x, camPos.y, -10), Quaternion.identity);
                        effect.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 0);
                        effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(1, 1, 0);
                        if (Global.isSFX)
                            Global.SFX.PlayOneShot(SoundManager.audioResource[(int)SoundManager.AudioList.GomSound]);
                        break;
                    case "GreenInk(Clone)":

                        effect = Instantiate(eraseEffect, new Vector3(camPos.x, camPos.y, -10), Quaternion.identity);
                        effect.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 0);
                        effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(0, 1, 0);
                        if (Global.isSFX)
                            Global.SFX.PlayOneShot(SoundManager.audioResource[(int)SoundManager.AudioList.GomSound]);
                        break;
                    case "OrangeInk(Clone)":

                        effect = Instantiate(eraseEffect, new Vector3(camPos.x, camPos.y, -10), Quaternion.identity);
                        effect.GetComponent<ParticleSystem>().startColor = new Color(1, 0.68f, 0.22f);
                        effect.transform.FindChild("Ring_Effect_2").GetComponent<SpriteRenderer>().color = new Color(1, 0.5f, 0);
                        if (Global.isSFX)
                            Global.SFX.PlayOneShot(SoundManager.audioResource[(int)SoundManager.AudioList.GomSound]);
                        break;

                }

                //검정 선 지우기
                GameEngine.RemoveStroke(objectname, objectType);
            }


        }




    }

    /// <summary>
    /// Acts on the current tool: 21 starts a link from this object's position, -2 ends a warp link
    /// only on types 14 or 15, and -3 swaps stars. Any other code does nothing.
    /// </summary>
    public void Link()
    {
        if (Global.btnSelected == 21)
        {
            GameObject.Find("EditorEngine").GetComponent<MapEditor>().InitiateLink(this.gameObject.transform.position, objectType);
        }

        else if (Global.btnSelected == -2)
        {
            if (objectType == 14 || objectType == 15) //warp to warp
                GameObject.Find("EditorEngine").GetComponent<MapEditor>().EndWarpLink(this.gameObject.transform.position, objectType);
        }

        //star change
		else if (Global.btnSelected == -3)
        {
            GameObject.Find("EditorEngine").GetComponent<MapEditor>().SwapStars(this.gameObject, objectType);
        }

    }

}

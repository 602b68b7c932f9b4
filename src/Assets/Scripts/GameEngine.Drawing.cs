/*
 * Runs the drawing phase of a level: each frame Update routes input to Update_Game. Update_Game
 * turns a press, drag and release into a stroke of dots built from cCurve.Stack_DrawDots output
 * and spends both per-color ink counts and a per-stroke dot budget. Strokes live as lists in
 * gStrokes indexed by currentSlot, with a parallel StrokeRenderers list whose LineRenderer sits on
 * each stroke's first dot. ToggleInk, keyed by Global.btnname, switches color, eraser mode and
 * tutorial steps, with eraser mode enlarging dot colliders until ShrinkStrokeSize restores them.
 * TogglePlay ends drawing and starts the Play coroutine, and the restart methods check stamina
 * before reloading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
using System.Collections.Generic;

//Firebase
using Firebase;
using Firebase.Database;

//IAP
using UnityEngine.Purchasing;
using System;

public partial class GameEngine : MonoBehaviour
{
  /// <summary>
  /// Runs every drawing frame. It writes each of the six ink counts to its button and disables a
  /// button whose count is 0; while bSelectedRainbow is true, all six are disabled. The two
  /// conditions are exact complements, so one branch always runs. The enabled branch only restores
  /// colors and leaves particles, shine and tween as ToggleInk and InkSelectEffect set them.
  /// </summary>
  public void UpdateInkStatus()
  {
    // When Used, Gray Out // When Not used - Default Color // Activate/DeActivate
    for(int i = 0; i < 6; i++)
    {
      buttons[i].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = ink_cnt[i].ToString();

      if(ink_cnt[i] == 0 || (bSelectedRainbow))
      {
        buttons[i].isEnabled = false;
        buttons[i].transform.FindChild("Text").GetComponent<UILabel>().color = buttons[i].disabledColor;
        buttons[i].transform.FindChild("Img_Cap").GetComponent<UISprite>().color = buttons[i].disabledColor;
        buttons[i].transform.FindChild("Particle").gameObject.SetActive(false);
        buttons[i].transform.FindChild("Shine").gameObject.SetActive(false);
        buttons[i].GetComponent<TweenScale>().enabled = false;
				// Stopping TweenScale mid-tween would leave the button at a partial scale, so the
				// scale is reset here.
				buttons[i].transform.localScale = new Vector3(1, 1, 1);
      }
      else if(ink_cnt[i] !=0 && !(bSelectedRainbow))
      {
        buttons[i].isEnabled = true;
        buttons[i].transform.FindChild("Text").GetComponent<UILabel>().color = buttons[i].defaultColor;
        buttons[i].transform.FindChild("Img_Cap").GetComponent<UISprite>().color = buttons[i].defaultColor;
      }
    }
  }

  /// <summary>
  /// Refreshed every FixedUpdate; button 6 sits after the six ink buttons and shows nCloneMax.
  /// </summary>
  public void CloneRemain()
  {
    buttons[6].gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = nCloneMax.ToString();
  }

  /// <summary>
  /// nCurrentInk indexes ink_cnt directly, so it must be 0 to 5.
  /// </summary>
  int GetRemainingInk()
  {
    return ink_cnt[nCurrentInk];
  }

  public void Update_Game()
  {
    // Labels are refreshed before the multi-touch return, so counts stay current even on frames
    // that draw nothing.
    UpdateInkStatus();

		// Any frame with two or more touches starts, extends and ends no stroke.
		if (Input.touchCount > 1)
		{
			return;
		}

    // Drawing happens only before play starts and once an ink has been picked, since ToggleInk
    // sets bDraw.
    if(!bGameStart && bDraw)
    {
			// Presses count only between world y 2.5 and -19.5, both here for the warning and
			// below for starting a stroke.
			Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			// Shows the warning once per press when the current color is empty but totalInk
			// remains and the eraser is off; the warning latch clears on release so the next press
			// can show it again.
			if (!warning && ink_cnt[nCurrentInk] <= 0 && totalInk > 0 && !bStrokeErase && Input.GetMouseButtonDown(0) && mPos.y < 2.5 && mPos.y > -19.5)
			{
				warning = true;
				notEnoughStroke.SetActive(true);
				notEnoughStroke.GetComponent<TweenAlpha>().ResetToBeginning();
				notEnoughStroke.GetComponent<TweenAlpha>().enabled = true;

				notEnoughStroke.GetComponent<TweenPosition>().ResetToBeginning();
				notEnoughStroke.GetComponent<TweenPosition>().enabled = true;
			}

			if (Input.GetMouseButtonUp(0))
			{
				warning = false;
			}

      // startdraw stays true from the press that began a stroke until its release.
      if(startdraw)
      {
        // On release the final point goes in with mode 1. When that returns true, each row of
        // cCurve.Curve is read as x, y and two values passed as scale and opacity, and each row is
        // drawn with bEnd true so the spacing test cannot drop the stroke's end.
        if(Input.GetMouseButtonUp(0))
        {
          mPos.z = 0f;
          startdraw = false;
          if(cCurve.Stack_DrawDots(mPos, 1) == true)
          {
            for (int i = 0; i < cCurve.Curve.GetLength(0); i++)
            {
                Vector3 pos = new Vector3((float)(cCurve.Curve[i, 0]), (float)(cCurve.Curve[i, 1]), 0f); ;
                checkTouch(pos, (float)cCurve.Curve[i, 2], (float)cCurve.Curve[i, 3], true);
            }
          }

          FoxFire.GetComponent<FoxfireParticle>().ToggleParticle(false);
          
          // Shows the sprite of the stroke's last dot.
          gStrokes[currentSlot][gStrokes[currentSlot].Count - 1].GetComponent<SpriteRenderer>().enabled = true;

          // Ends the looping draw sound that the press started.
          Global.SFX.loop = false;
          bLineDraw = false;

					if (GameObject.Find("Tutorial_1-1(Clone)") != null && TutorialPanel.TutorialPhase == 4)
					{
						GameObject.Find ("Tutorial_1-1(Clone)").GetComponent<TutorialPanel>().NextTutorial();
					}

          // Whenever bRainbowAvailable is false at release, nCurrentInk returns to nPrevInk and
          // the particle color is set to match. This includes a rainbow stroke, because its press
          // cleared the flag. The colors mirror those in ToggleInk.
          if(!bRainbowAvailable)
          {
           	nCurrentInk = nPrevInk;
            switch (nCurrentInk)
            {
              case 0:
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 1);
                break;
              case 1:
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 1, 1);
                break;
              case 2:
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 0, 0);
                break;
              case 3:
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 0);
                break;
              case 4:
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 0);
                break;
              case 5:
                FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 0.68f, 0.22f);
                break;
            }
          }

          // Persists the stroke total after every finished stroke.
          Data.SaveData("TotalStrokes");
        }
        else if(remaining_ink > 0)
        {
          // While the pointer is held and dot budget remains, points go in with mode 2 and are
          // drawn with bEnd false. Once remaining_ink reaches 0, the stroke stops growing until
          // release.
          mPos.z = 0f;
          if(cCurve.Stack_DrawDots(mPos, 2) == true)
          {
            for (int i = 0; i < cCurve.Curve.GetLength(0); i++)
            {
                Vector3 pos = new Vector3((float)(cCurve.Curve[i, 0]), (float)(cCurve.Curve[i, 1]), 0f); ;
                checkTouch(pos, (float)cCurve.Curve[i, 2], (float)cCurve.Curve[i, 3], false);
            }
          }
        }
      }
      else if(Input.GetMouseButtonDown(0) && mPos.y < 2.5 && mPos.y > -19.5)
      {
				// Rainbow stroke: it spends no ink_cnt, uses up rainbow availability, records the
				// new stroke's index and re-enables the eraser and play buttons.
				if (bRainbow && bRainbowAvailable)     	// When Rainbow is selected
        {
					if (!bLineDraw )
						bLineDraw = true;
  
		      // Stack_DrawDots with mode 0 has its result ignored, so no dot is placed on the
		      // press frame. AddStroke therefore precedes the first DrawDot in both branches
		      // whatever their order.
		      AddStroke();

		      remaining_ink = allowed_ink;
		      startdraw = true;
		      mPos.z = 0f;
		      cCurve.Stack_DrawDots(mPos, 0);

		      bRainbowAvailable = false;
		      bSelectedRainbow = false;

					// Equals currentSlot just set by AddStroke.
					nRainbowID = gStrokes.Count - 1;

          eraser.isEnabled = true;
          play.isEnabled = true;

		      selectEffect_1.SetActive(true);
       	}
				else if (GetRemainingInk () > 0 && !bStrokeErase)
        {
					if (!bLineDraw) 
          {
						bLineDraw = true;

            // The draw sound loops until release turns looping off.
            if(Global.isSFX)
            {
              Global.SFX.loop = true;
              Global.SFX.clip = SoundManager.audioResource[26];
              Global.SFX.Play();
            }
					}

          // One unit of the current color is spent, and remaining_ink gets the per-stroke dot
          // budget allowed_ink.
          RemoveInk();
					remaining_ink = allowed_ink;
					startdraw = true;
					mPos.z=0f;
					cCurve.Stack_DrawDots(mPos, 0);

					AddStroke();
       	}
			}
    }
  }

  /// <summary>
  /// Opens a new empty slot at the end of gStrokes. currentSlot takes the old Count, so with 2
  /// strokes it becomes 2 and Count becomes 3. bCloneCount gets a parallel entry so it stays
  /// aligned. bStrokeStart makes the next DrawDot set up the LineRenderer, and bNewStroke makes
  /// DrawDot append to StrokeRenderers rather than overwrite.
  /// </summary>
  void AddStroke()
  {
		bStrokeStart = true;

    currentSlot = gStrokes.Count;
    bCloneCount.Add(false);
    gStrokes.Add(new List<GameObject>());

    bNewStroke = true;
  }

  /// <summary>
  /// Before play, the fade is cleared each frame and the mode picks drawing or camera control;
  /// after play starts only the camera updates. The back button, stamina and banner handlers run
  /// every frame.
  /// </summary>
  void Update()
  {
    if (!bGameStart)
    {
      fade.color = new Color(0, 0, 0, 0);

      if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
        Update_Game();
      else if (Global.nMode == Global.Mode.Game_Camera || Global.nMode == Global.Mode.MapEditor_Play_Camera)
        Update_Camera();
    }
    else
    {
      Update_Camera();
    }
    Backbutton();
    StaminaIndicator();
    BannerHandler();
  }

  /// <summary>
  /// Runs at the physics rate, so the Time.deltaTime read by StartTimer here is the fixed timestep.
  /// </summary>
  void FixedUpdate()
  {
    Start_CamMove();
    RemainInk_Bar();
    GetStar();
    StartTimer();
    FollowFoxFire();
    CloneRemain();
  }

  /// <summary>
  /// Applies an item pickup by type: 0 is magnet, 1 is shield and 2 flips gravity; other values do
  /// nothing. A pickup effect spawns at the collider's position.
  /// </summary>
  public static void ToggleObject(int type, Transform col)
  {
    switch(type)
    {
      case 0: // Magnet

        bMagnet = true;
        Fox.GetComponent<Player>().magnetEffect.SetActive(bMagnet);
        Instantiate(Fox.GetComponent<Player>().StarGetEffect, col.transform.position, Quaternion.identity);  // Effect On Item Get
        break;

      case 1: // Shield

        bShield = true;

				// Picking up a shield clears Player.bCrush and marks the shield alive.
				Player.bCrush = false;
				Player.bShieldAlive = true;
        Fox.GetComponent<Player>().shieldEffect.SetActive(bShield);
        Instantiate(Fox.GetComponent<Player>().KeyGetEffect, col.transform.position, Quaternion.identity);  // Effect On Item Get
        break;

      case 2: // Gravity

        // Zeroes x and negates y: (0, -9.81) becomes (0, 9.81), and a second pickup flips it back.
        Physics2D.gravity = new Vector2(0f , -Physics2D.gravity.y);   // Ink Reverse to Gravity

        Instantiate(Fox.GetComponent<Player>().gravityGetEffect, col.transform.position, Quaternion.identity);  // Effect On Item Get

        // Must follow the flip, because the effect reads the new gravity direction.
        ReverseGravityEffect();
        break;
    }
  }

  /// <summary>
  /// Loads and spawns the prefab on each call, triggering "Down" when gravity now points down and
  /// "Up" otherwise.
  /// </summary>
  static void ReverseGravityEffect()
  {
    GameObject GravEffect = Instantiate(Resources.Load("Prefabs/GravityReverse")) as GameObject;

    if (Physics2D.gravity.y < 0)
      GravEffect.GetComponent<Animator>().SetTrigger("Down");
    else
      GravEffect.GetComponent<Animator>().SetTrigger("Up");
  }

  /// <summary>
  /// The switch has the same effect as ink_cnt[nCurrentInk]--. Update_Game calls it only after
  /// GetRemainingInk() &gt; 0, so a count reaches at most 0, and the selection highlight is hidden
  /// when it does.
  /// </summary>
  void RemoveInk()  // Ink Count-- for each ink
  {
    switch (nCurrentInk)
    {
      case 0:
        ink_cnt[0]--;
        break;
      case 1:
        ink_cnt[1]--;
        break;
      case 2:
        ink_cnt[2]--;
        break;
      case 3:
        ink_cnt[3]--;
        break;
      case 4:
        ink_cnt[4]--;
        break;
      case 5:
        ink_cnt[5]--;
        break;
    }
    if (ink_cnt[nCurrentInk] <= 0)
    {
  		selectEffect_1.SetActive(false);
    }
  }

  /// <summary>
  /// Places a dot when budget remains and the point is more than 0.125 from the last dot, or when
  /// it is the stroke's end. With prevPos (0,0), point (0.1,0) is skipped unless bEnd is set, while
  /// (0.2,0) is drawn. prevPos is a field, so a new stroke's first point is measured against the
  /// previous stroke's last dot.
  /// </summary>
  void checkTouch(Vector3 pos, float scale, float opacity, bool bEnd)
  {
		if ((remaining_ink > 0 && (prevPos - pos).magnitude > 0.125) || (remaining_ink > 0 && bEnd != false))
		{
      FoxFire.transform.position = pos;

      FoxFire.GetComponent<FoxfireParticle>().ToggleParticle(true);

      // Each placed dot costs one unit of the per-stroke budget.
      remaining_ink--;
			prevPos = pos;
			DrawDot(pos, bEnd);
		}
  }

  /// <summary>
  /// Spawns a dot of the current color, tags its name with the slot, and puts inks 0 to 2 on layer
  /// 10 and 3 to 5 on layer 8. The stroke's first dot carries the LineRenderer that traces the
  /// whole stroke.
  /// </summary>
  void DrawDot(Vector3 pos, bool bEnd)
  {
    //Inks, Slot
    Transform Dot;
    Dot = Instantiate(ink[nCurrentInk], pos, Quaternion.identity) as Transform;
    Dot.name += "_" + currentSlot.ToString();

    if (nCurrentInk < 3)
      Dot.gameObject.layer = 10;
    else
      Dot.gameObject.layer = 8;

    //Add Clone Object on Each Stroke Slot
    gStrokes[currentSlot].Add(Dot.gameObject);

// Line Renderer
		if(bStrokeStart)
		{       
      // Index 0 is the dot just added.
      gStrokes[currentSlot][0].GetComponent<SpriteRenderer>().enabled = true;
			bStrokeStart = false;
			Dot.GetComponent<LineRenderer>().enabled = true;

      // A new stroke appends its renderer. Otherwise the entry at currentSlot is replaced, which
      // needs StrokeRenderers to already hold that index.
      if(bNewStroke)
      {
        StrokeRenderers.Add(Dot.GetComponent<LineRenderer>());
      }
      else
      {
        StrokeRenderers[currentSlot] = Dot.GetComponent<LineRenderer>();
      }
      StrokeRenderers[currentSlot].sortingOrder = 16; 

      // Vertex count equals the dot count, here 1, so position index 0 is set.
      StrokeRenderers[currentSlot].SetVertexCount(gStrokes[currentSlot].Count);	
      StrokeRenderers[currentSlot].SetPosition(gStrokes[currentSlot].Count - 1, pos); //Always SetPosition with Vertexcount

			drawPos = pos;

			// drawCount counts line vertices, which are fewer than dots.
			drawCount = 1;
		}
		
      // A vertex is added only after moving more than 0.25 from the last vertex, or at the end.
      // With dots about every 0.125, this gives roughly one vertex per two or three dots.
      if ((drawPos - pos).magnitude > 0.25f || bEnd)
      {
				drawCount++;
        StrokeRenderers[currentSlot].SetVertexCount(drawCount);	
				StrokeRenderers[currentSlot].SetPosition(drawCount - 1, pos);
				drawPos = pos;
			}
// Line Renderer
  }

	/// <summary>
	/// Acts on Global.btnname. It switches to drawing in camera modes, consumes a pending clone,
	/// leaves eraser mode for any other button, resets all six buttons and then applies the named
	/// one. FoxFireColor runs last.
	/// </summary>
	public void ToggleInk()  // Call this when pressed a button
	{
    
     	if (Global.nMode == Global.Mode.Game_Camera || Global.nMode == Global.Mode.MapEditor_Play_Camera)
      	ToggleCamera();

    // A pending clone with rainbow still available is consumed here: the flag clears and nCloneMax
    // drops by one, which CloneRemain then displays.
    if (bCloneAdded && bRainbowAvailable)
    {
      bCloneAdded = false;
      nCloneMax--;
    }

    // Any other button exits eraser mode: the overlay is undone, the label fades from 0.75 to 0
    // and collider radius is restored.
    if (bStrokeErase && (Global.btnname != "ToggleGameEraser"))
    {
      bStrokeErase = false;
      deleteBlack.GetComponent<Animator>().SetTrigger("Undelete");
      txt_Delete.from = 0.75f;
      txt_Delete.to = 0f;
      txt_Delete.ResetToBeginning();
      txt_Delete.enabled = true;
      ShrinkStrokeSize();
    }
    
    for (int i = 0; i < 6; i++)
    {
      buttons[i].GetComponent<TweenScale>().enabled = false;
      buttons[i].transform.localScale = new Vector3(1, 1, 1);
      buttons[i].transform.FindChild("Img_Cap").gameObject.SetActive(true);
      buttons[i].transform.FindChild("Particle").gameObject.SetActive(false);
      buttons[i].transform.FindChild("Shine").gameObject.SetActive(false);
      buttons[i].transform.FindChild("Shine").GetComponent<UISprite>().alpha = 0;
    }
    eraser.GetComponent<TweenScale>().enabled = false;
    eraser.transform.localScale = new Vector3(1, 1, 1);

    // Names map to ink indices 0 to 5 or the eraser; an unrecognized name only resets visuals.
    switch (Global.btnname)
		{
      case "ToggleWhite":
        nCurrentInk = 0;
        bDraw = true;
        InkSelectEffect();
				selectEffect_1.GetComponent<UISprite>().color = new Color(1 , 1, 1, 1); // Color BG
				FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 1); //Particle Color
			        // The White button also advances the first-stage tutorials at specific phases.
			        if (GameObject.Find ("Tutorial_1-1(Clone)") != null) 
      	{
				if (bTutorial && TutorialPanel.TutorialPhase == 3) 
				{
					GameObject.Find ("Tutorial_1-1(Clone)").GetComponent<TutorialPanel> ().NextTutorial ();
				}
      	}
			else
				if (GameObject.Find ("Tutorial_1-2(Clone)") != null)
			{
				if (bTutorial && TutorialPanel.TutorialPhase == 3) 
				{
					GameObject.Find ("Tutorial_1-2(Clone)").GetComponent<TutorialPanel> ().NextTutorial ();
				}
			}
			else
				if (GameObject.Find ("Tutorial_1-9(Clone)") != null)
			{
				if (bTutorial && TutorialPanel.TutorialPhase == 1) 
				{
					GameObject.Find ("Tutorial_1-9(Clone)").GetComponent<TutorialPanel> ().NextTutorial ();
				}
			}

      // Only the White case reopens a hidden tutorial panel that has not ended.
      if (tutorialManager.Tuto_Object != null && !tutorialManager.Tuto_Object.activeInHierarchy && !tutorialManager.Tuto_Object.GetComponent<TutorialPanel> ().bTutorialEnd)
      {
			  tutorialManager.Tuto_Object.SetActive (true);
			}
        break;

      case "ToggleBlue":

       	nCurrentInk = 1;
        bDraw = true;
        InkSelectEffect();
				selectEffect_1.GetComponent<UISprite>().color = new Color(0 , 1, 1, 1); // Color BG
        FoxFire.GetComponent<ParticleSystem>().startColor = new Color(0 , 1, 1, 1); //Particle Color
        break;

      case "ToggleRed":

       	nCurrentInk = 2;
        bDraw = true;
        InkSelectEffect();
				selectEffect_1.GetComponent<UISprite>().color = new Color(1 , 0, 0, 1); // Color BG
        FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 0, 0); //Particle Color
        break;

      case "ToggleYellow":

       	nCurrentInk = 3;
        bDraw = true;
        InkSelectEffect();
				selectEffect_1.GetComponent<UISprite>().color = new Color(1 , 1, 0, 1); // Color BG
        FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 0); //Particle Color

        if (GameObject.Find ("Tutorial_1-9(Clone)") != null)
      	{
					if (bTutorial && TutorialPanel.TutorialPhase == 1) 
					{
						GameObject.Find ("Tutorial_1-9(Clone)").GetComponent<TutorialPanel> ().NextTutorial ();
					}
      	}
        break;

      case "ToggleGreen":

       	nCurrentInk = 4;
        bDraw = true;
        InkSelectEffect();
				selectEffect_1.GetComponent<UISprite>().color = new Color(0 , 1, 0, 1); // Color BG
        FoxFire.GetComponent<ParticleSystem>().startColor = new Color(0, 1, 0); //Particle Color
        break;

      case "ToggleOrange":

       	nCurrentInk = 5;
        bDraw = true;
        InkSelectEffect();
				selectEffect_1.GetComponent<UISprite>().color = new Color(1 , 0.68f, 0.22f, 1); // Color BG
        FoxFire.GetComponent<ParticleSystem>().startColor = new Color(1, 0.68f, 0.22f); //Particle Color
        break;
        
      // The eraser toggles: the first press enters erase mode and the second leaves it.
      case "ToggleGameEraser":

        if (!bStrokeErase)
        {
          deleteBlack.SetActive(true);
          deleteBlack.GetComponent<Animator>().SetTrigger("Delete");

          bStrokeErase = true;

          txt_Delete.from = 0f;
          txt_Delete.to = 0.75f;
          txt_Delete.GetComponent<TweenAlpha>().ResetToBeginning();
          txt_Delete.GetComponent<TweenAlpha>().enabled = true;

          // Every dot's collider grows to radius 2.0 so it is easier to hit while erasing.
          IncreaseStrokeSize();
          eraser.GetComponent<TweenScale>().enabled = true;

          selectEffect_1.SetActive(true);
          // The shared highlight moves under the eraser button.
          selectEffect_1.transform.SetParent(eraser.transform);
          selectEffect_1.GetComponent<UISprite>().color = new Color(1, 1, 1, 1); // Color BG
          selectEffect_1.transform.localPosition = new Vector3(0, 0, -1); // Pos BG
                	
					if (GameObject.Find ("Tutorial_1-2(Clone)") != null) 
					{
						if (bTutorial && TutorialPanel.TutorialPhase == 1) 
						{
							GameObject.Find ("Tutorial_1-2(Clone)").GetComponent<TutorialPanel> ().NextTutorial ();
						}
						else if (bTutorial && TutorialPanel.TutorialPhase == 4)
						{
							tutorialManager.Tuto_Object.SetActive(false);
						}
					}
					else if (tutorialManager.Tuto_Object != null && !tutorialManager.Tuto_Object.GetComponent<TutorialPanel> ().bTutorialEnd)
					{
						// Outside tutorial 1-2, each press toggles an unfinished tutorial panel's
						// visibility.
						tutorialManager.Tuto_Object.SetActive (!tutorialManager.Tuto_Object.activeInHierarchy);				
					}
        }
        else
        {
      		if (tutorialManager.Tuto_Object != null) 
					{
						if (GameObject.Find ("Tutorial_1-2(Clone)") != null) {
							if (bTutorial && TutorialPanel.TutorialPhase == 4) {
								tutorialManager.Tuto_Object.SetActive (!tutorialManager.Tuto_Object.activeInHierarchy);
							}
						} else if (!tutorialManager.Tuto_Object.GetComponent<TutorialPanel> ().bTutorialEnd) {
							tutorialManager.Tuto_Object.SetActive (!tutorialManager.Tuto_Object.activeInHierarchy);
						}
					}
          bStrokeErase = false;

          deleteBlack.GetComponent<Animator>().SetTrigger("Undelete");
          txt_Delete.from = 0.75f;
          txt_Delete.to = 0f;
          txt_Delete.ResetToBeginning();
          txt_Delete.enabled = true;

          ShrinkStrokeSize();

          // Reselects the current color through a recursive call, which only matches a case if the
          // enum name for the index equals a label above. The recursion stops because btnname is
          // no longer the eraser and bStrokeErase is false.
          Global.Ink InkToChange = (Global.Ink)nCurrentInk;
          if (ink_cnt[nCurrentInk] > 0)
          {
            Global.btnname = InkToChange.ToString();
            ToggleInk();
          }
          else
            selectEffect_1.SetActive(false);
        }

        break;
    }
    
			FoxFireColor ();
	}

  /// <summary>
  /// Highlights the button at nCurrentInk, so it must run after nCurrentInk is set. It moves the
  /// single shared selectEffect_1 under that button.
  /// </summary>
  void InkSelectEffect()
  {
    buttons[nCurrentInk].GetComponent<TweenScale>().enabled = true;
    buttons[nCurrentInk].transform.FindChild("Img_Cap").gameObject.SetActive(false);
    buttons[nCurrentInk].transform.FindChild("Particle").gameObject.SetActive(true);
    buttons[nCurrentInk].transform.FindChild("Shine").gameObject.SetActive(true);
    buttons[nCurrentInk].transform.FindChild("Shine").GetComponent<TweenAlpha>().ResetToBeginning();
    buttons[nCurrentInk].transform.FindChild("Shine").GetComponent<TweenAlpha>().enabled = true;

    selectEffect_1.SetActive(true);
    selectEffect_1.transform.SetParent(buttons[nCurrentInk].transform);
    selectEffect_1.transform.localPosition = new Vector3(0, 0, -1); // Pos BG
  }

  /// <summary>
  /// Same exit as a second eraser press but without tutorial handling; it does nothing when not
  /// erasing. Play and both restarts call it first.
  /// </summary>
  void EraseClose()
  {
    if (bStrokeErase)
    {
      bStrokeErase = false;
      deleteBlack.GetComponent<Animator>().SetTrigger("Undelete");
      txt_Delete.from = 0.75f;
      txt_Delete.to = 0f;
      txt_Delete.ResetToBeginning();
      txt_Delete.enabled = true;
      ShrinkStrokeSize();

      Global.Ink InkToChange = (Global.Ink)nCurrentInk;
      if (ink_cnt[nCurrentInk] > 0)
      {
        Global.btnname = InkToChange.ToString();
        ToggleInk();
      }
      else
        selectEffect_1.SetActive(false);
    }
  }

  /// <summary>
  /// Button callback: the pressed object's name becomes btnname, then an open rainbow menu is
  /// closed.
  /// </summary>
  public void ToggleInk_temp(GameObject pressed)
  {
    Global.btnname = pressed.gameObject.name;
    ToggleInk();

    if(rainbowOpen)
    {
       bRainbow = false;
       rainbowOpen = false;
       bDraw = true;
       rainbowButtons.GetComponent<Animator>().SetTrigger("close");
    }
  }

  /// <summary>
  /// Timeline: at 0 s the barrier hides and the fox idles, at 1 s zoom and fade happen, and at 2 s
  /// the camera starts following. Player.bDead is checked at each step, so dying during the intro
  /// skips zoom and follow.
  /// </summary>
  IEnumerator Play()
  {
    bGameStart = true;

    NoBarrier.SetActive(false);
    GetComponent<PauseEngine>().PauseClose();

    GameObject.Find("GoalEffects").GetComponent<FadeEffects>().FadeOut();
    Fox.GetComponent<Player>().PlayState = 0; // Player start Idle state

    yield return new WaitForSeconds(1.0f);

    if (!Player.bDead)
    {
      Camera.main.GetComponent<CameraMove>().ZoomIn();
      GameObject.Find("GoalEffects").GetComponent<FadeEffects>().FadeIn();
    }
    Camera.main.GetComponent<CameraMove>().ResetLimitOut();

    yield return new WaitForSeconds(1.0f);
    
    if (!Player.bDead)
    {
      Player.bfirstplay = true;
      bCameraMove = true;
    }
    yield return 0;
  }

  /// <summary>
  /// Guarded by bGameStart. StartCoroutine runs Play up to its first yield immediately, so
  /// bGameStart is already true before a second tap.
  /// </summary>
  public void TogglePlay()
  {
    EraseClose();
    Scene scene = SceneManager.GetActiveScene();
		if(!bGameStart)
		{
      play.GetComponent<ButtonSFX>().OnClick();

      if(Global.isRecording)
      {
        Everyplay.StartRecording();
      }
      if(bTutorial)
      {
        tutorialManager.TutorialPlay();
      }
      
      playPhase.SetActive(true);

      ShrinkStrokeSize(); //Fix For 1-3 stage

      drawPhase.GetComponent<TweenAlpha>().from = 1f;
      drawPhase.GetComponent<TweenAlpha>().to = 0f;
      drawPhase.GetComponent<TweenAlpha>().ResetToBeginning();
      drawPhase.GetComponent<TweenAlpha>().enabled = true;

      playPhase.GetComponent<TweenAlpha>().from = 0f;
      playPhase.GetComponent<TweenAlpha>().to = 1f;
      playPhase.GetComponent<TweenAlpha>().duration = 0.5f;
      playPhase.GetComponent<TweenAlpha>().ResetToBeginning();
      playPhase.GetComponent<TweenAlpha>().enabled = true;

      // Menu buttons stay disabled for the whole play phase.
      for (int i = 0; i < menuButtons.Length; i++)
        menuButtons[i].GetComponent<UIButton>().enabled = false;

      for(int i = 0; i < 6; i++)
      {
        buttons[i].transform.FindChild("Particle").gameObject.SetActive(false);
      }

      selectEffect_1.SetActive(false);
      selectEffect_2.SetActive(false);
      selectEffect_3.SetActive(false);
      selectEffect_4.SetActive(false);

      hintImage.gameObject.SetActive(false);
      hintBlack.gameObject.SetActive(false);
      GuideImage.gameObject.SetActive(false);

			if (tutorialManager.Tuto_Object != null && !tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().bTutorialEnd)
					tutorialManager.Tuto_Object.GetComponent<TutorialPanel>().End();

      StartCoroutine(Play());
		}
  }

  public void DrawUIHide()
  {
    drawPhase.SetActive(false);
  }
  
  /// <summary>
  /// During play in GameScene, time counts down. On reaching 0, the fox's rigidbody is woken and
  /// time resets to 0.1, so it wakes every 0.1 s from then on: 0.02 minus a 0.02 step gives 0,
  /// which wakes it and resets.
  /// </summary>
  void StartTimer()
  {
    Scene scene = SceneManager.GetActiveScene();
    if (bGameStart && scene.name == "GameScene" && time >= 0f)
    {
      time -= Time.deltaTime;

      if (time <= 0f)
      {
        Fox.GetComponent<Rigidbody2D>().WakeUp();
        time = 0.1f;
      }
    }
  }

  /// <summary>
  /// Sets bRestarting and plays the restart animation, then tears down the stage after 0.8 s.
  /// </summary>
  IEnumerator StartRestart_Fresh()
  {
    bRestarting = true;
    anim.SetTrigger("restart");
    StartCoroutine(resourceLoad.ScreenUpdate());
    yield return new WaitForSeconds(0.8f);
    StartCoroutine(resourceLoad.Stage_DestroyEditor());
  }

  /// <summary>
  /// After 1 s, it replaces Fox with a copy at the same pose and retargets the camera. The play
  /// button stays disabled, while the eraser is re-enabled.
  /// </summary>
  IEnumerator StartRestart_Dirty()
  {
    StartCoroutine(resourceLoad.Restart_Dirty());

    yield return new WaitForSeconds(1.0f);

    eraser.isEnabled = false;
    play.isEnabled = false;

    Vector3 pos = Fox.transform.position;
    Quaternion rot = Fox.transform.rotation;
    FoxFire.transform.position = pos;
    // The copy is made before Destroy so the pose carries over. Its name is restored because
    // Instantiate appends "(Clone)".
    GameObject NewFox = Instantiate(Fox.gameObject, pos, rot) as GameObject;
    NewFox.name = Fox.name;

    Destroy(Fox.gameObject);

    Camera.main.GetComponent<CameraMove>().target = NewFox.transform;

    eraser.isEnabled = true;

    Fox = NewFox.transform;
  }

  /// <summary>
  /// timeScale is restored to 1 because WaitForSeconds uses scaled time and would never finish at
  /// 0.
  /// </summary>
  public void Restart_Fresh()
  {
    Time.timeScale = 1.0f;
    EraseClose();

    // When the retry choice is being recorded, the fresh choice is flagged and all retry check
    // groups are shown.
    if (bCheckedRetry)
    {
      bRestartFresh = true;
      selectRetry = false;

      retryModeCheck_Clear.transform.parent.gameObject.SetActive(true);
      retryModeCheck_Fail.transform.parent.gameObject.SetActive(true);
      retryModeCheck_Menu.transform.parent.gameObject.SetActive(true);

      retryModeCheck_Clear_MapEditor.transform.parent.gameObject.SetActive(true);
      retryModeCheck_Fail_MapEditor.transform.parent.gameObject.SetActive(true);
      retryModeCheck_Menu_MapEditor.transform.parent.gameObject.SetActive(true);
    }

    // Custom maps restart regardless of stamina; other modes need infinite stamina or more than 0.
    if (Data.pData.IsInfStamina() || Data.pData.GetStamina() > 0 || Global.nMode == Global.Mode.CustomMap_Play)
      StartCoroutine(StartRestart_Fresh());
    else
      popupManager.LackStaminaPopup();
  }

  /// <summary>
  /// Starts resourceLoad.Restart_Dirty directly, with no custom-map exemption from the stamina
  /// check.
  /// </summary>
  public void Restart_Dirty()
  {
    Time.timeScale = 1.0f;
    EraseClose();
    if (bCheckedRetry)
    {
      bRestartDirty = true;
      selectRetry = false;

      retryModeCheck_Clear.transform.parent.gameObject.SetActive(true);
      retryModeCheck_Fail.transform.parent.gameObject.SetActive(true);
      retryModeCheck_Menu.transform.parent.gameObject.SetActive(true);

      retryModeCheck_Clear_MapEditor.transform.parent.gameObject.SetActive(true);
      retryModeCheck_Fail_MapEditor.transform.parent.gameObject.SetActive(true);
      retryModeCheck_Menu_MapEditor.transform.parent.gameObject.SetActive(true);
    }

    if (Data.pData.IsInfStamina() || Data.pData.GetStamina() > 0)
    {
      StartCoroutine(resourceLoad.Restart_Dirty());
    }
    else
    {
      popupManager.LackStaminaPopup();
    }
  }
  
  /// <summary>
  /// Assumes every dot carries a CircleCollider2D.
  /// </summary>
  public void IncreaseStrokeSize()
  {
    foreach (List<GameObject> _gst in gStrokes)
    {
      foreach (GameObject _gs in _gst)
      {
        _gs.transform.GetComponent<CircleCollider2D>().radius = 2.0f;
      }
    }
  }

  /// <summary>
  /// Restores the normal 0.25 radius that IncreaseStrokeSize raised to 2.0.
  /// </summary>
  public void ShrinkStrokeSize()
  {
        foreach (List<GameObject> _gst in gStrokes)
        {
            foreach (GameObject _gs in _gst)
            {
        _gs.transform.GetComponent<CircleCollider2D>().radius = 0.25f;
            }
        }
  }

}

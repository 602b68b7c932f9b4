/*
 * Builds the scene object for one map tile from an integer item code. PlaceObject instantiates the
 * matching prefab from Global at (x, y), appends the code to the instance name and adds the
 * instance to the shared gMapObjects list. Interactive pieces also get their Destroy.bIsObject
 * flag set, and that flag is what the method returns. In the three play modes, warps read their
 * link from the active level, and jets, bars and orbs register with triggerMap under a shared link
 * id found through currentCell. The goal and blue stars each check for the other, so the goal's
 * BlackHole animation fires whichever is placed first, and edit mode ends every call by recording
 * editor history.
 */
using Assets.Scripts;
using UnityEngine;

public partial class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Creates the object for item code at grid cell (x, y), with both ints cast to float for the
    /// world position, and returns true only when the chosen branch set Destroy.bIsObject. A code
    /// with no case, such as 4 or 21, skips the whole switch: nothing is created and the result is
    /// false, but edit mode still records history. Every field used here is read from a static
    /// method, so each is static state shared by all callers. Placing a second fox or goal
    /// overwrites Fox, FoxFire or GoalTrigger.
    /// </summary>
    public static bool PlaceObject(int item, int x, int y)
    {
        // Holds the new instance for every case except 0 and 2, which keep theirs in the static
        // Fox and GoalTrigger fields instead; it stays null for unknown codes.
        Transform tObj = null;
        // Stays false unless a branch runs the chained assignment isObject = ... bIsObject = true,
        // which writes true into the Destroy component and then copies the same value here;
        // scenery and bricks leave it false.
        bool isObject = false;

        // Most cases follow one pattern: instantiate, append "_" + item to the name, do optional
        // extra setup, then add the instance to gMapObjects. An instance Unity names Brick(Clone)
        // therefore becomes Brick(Clone)_1. The diagonal jets, codes 127 to 134, replace the name
        // instead of appending to it. There is no default branch, so an unlisted code falls
        // straight through to the edit-mode check at the end.
        switch (item)
        {
            case 0: //Fox
                // The player spawns unrotated at the cell and is kept in the static Fox field
                // rather than in tObj, so placing a fox twice replaces the earlier reference while
                // both instances stay in the scene.
                Fox = Instantiate(Global.Player, new Vector3((float)x, (float)y, 0), Quaternion.identity);
                Fox.name = Fox.name + "_" + item;
                // position is a shared static field overwritten on every fox placement. The orb is
                // offset one unit left and half a unit up from the fox, so a fox at cell (3, 4)
                // gets its orb at (2, 4.5, 0).
                position = new Vector3(-1, 0.5f, 0);
                // The orb instance is cast to GameObject and stored in the static FoxFire field,
                // replacing any earlier orb reference.
                FoxFire = (GameObject)Instantiate(Global.Orb, new Vector3((float)x, (float)y, 0) + position, Quaternion.identity);
                // The orb's particle effect starts switched off through
                // FoxfireParticle.ToggleParticle(false); the orb prefab must carry that component,
                // or GetComponent returns null and the call throws.
                FoxFire.GetComponent<FoxfireParticle>().ToggleParticle(false);
                // The fox's physics come from the active level: its gravity scale and linear drag
                // are copied onto the fox's Rigidbody2D. Global.activeLevel must therefore be
                // loaded before the fox is placed, and a level with fGravity 0 leaves the fox
                // unaffected by gravity.
                Fox.GetComponent<Rigidbody2D>().gravityScale = Global.activeLevel.fGravity;
                Fox.GetComponent<Rigidbody2D>().drag = Global.activeLevel.fDrag;
                // Marks the fox as an interactive object and makes the method return true. The
                // player prefab needs a Destroy component, because GetComponent returns null when
                // it is missing and writing the field then throws.
                isObject = Fox.GetComponent<Destroy>().bIsObject = true;
                // Only the fox itself goes into gMapObjects; the orb is reachable only through
                // FoxFire.
                gMapObjects.Add(Fox.gameObject);
                break;
            case 1: //Brick
                // Plain bricks set no Destroy flag, so this case returns false, the same as
                // scenery.
                tObj = Instantiate(Global.Brick, new Vector3((float)x, (float)y, 0), Quaternion.identity);
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 2: //Goal
                // The goal is kept in the static GoalTrigger field. The blue-star case checks that
                // field, so the goal can switch to its black-hole animation when a blue star is
                // placed after it.
                GoalTrigger = Instantiate(Global.Goal, new Vector3((float)x, (float)y, 0), Quaternion.identity);
                GoalTrigger.name = GoalTrigger.name + "_" + item;
                isObject = GoalTrigger.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(GoalTrigger.gameObject);

                // If bBlueStar already holds entries, a blue star was placed before the goal and
                // the goal switches to its BlackHole animation at once. Case 41 covers the reverse
                // order, so the trigger fires whichever of the two is placed first. The goal
                // prefab must have an Animator with a trigger of that name.
                if (bBlueStar.Count > 0) //Change to BlachHole when there is blue star
                    GoalTrigger.GetComponent<Animator>().SetTrigger("BlackHole");
                break;
            case 3: //Star
                // A regular star, flagged interactive; in the play modes nothing happens beyond
                // the flag.
                tObj = Instantiate(Global.Star, new Vector3((float)x, (float)y, 0), Quaternion.identity);
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);

                // Only the editor's edit mode adjusts stars further, and its two branches exclude
                // each other. Outside link mode, the editor's StarCount is decremented by one for
                // each star placed.
                if (Global.nMode == Global.Mode.MapEditor_Edit)
                {
                    // In link mode the star's sprites and particle renderers are lifted by 25
                    // sorting orders. GetComponentsInChildren includes the root and its children,
                    // so a child sprite at order 3 moves to 28 and draws over renderers whose
                    // order is at least 25 lower.
                    if (MapEditor.mapEditor.bLinkMode)
                    {
                        var sprites = tObj.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var sprite in sprites)
                        {
                            sprite.sortingOrder += 25;
                        }
                        var particles = tObj.GetComponentsInChildren<ParticleSystemRenderer>();
                        foreach (var particle in particles)
                        {
                            particle.sortingOrder += 25;
                        }
                    }
                    else
                        MapEditor.mapEditor.StarCount--;
                }
                break;
            case 5: //Spike_1
                // Spike codes 5 to 8 share one prefab and differ only in their z rotation: 0, 270,
                // 180 and 90 degrees. Code 5 keeps the prefab's own orientation.
                tObj = Instantiate(Global.Spike, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 6: //Spike_2
                // Code 6 turns the spike 270 degrees about z, the same orientation as -90.
                tObj = Instantiate(Global.Spike, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 270));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 7: //Spike_3
                // Code 7 turns the spike half a turn, 180 degrees, so it faces the opposite way
                // from code 5.
                tObj = Instantiate(Global.Spike, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 180));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 8: //Spike_4
                // Code 8 turns the spike 90 degrees, the opposite quarter turn to code 6.
                tObj = Instantiate(Global.Spike, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 90));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 9: //Angle_Right
                // Angle bricks, codes 9 to 12, each have their own prefab and are placed
                // unrotated, so their slope comes from the prefab. Like plain bricks they are not
                // flagged, and these cases return false.
                tObj = Instantiate(Global.AngleBrick_Right, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 10: //Angle_Left
                tObj = Instantiate(Global.AngleBrick_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 11: //Angle_DowmRight
                tObj = Instantiate(Global.AngleBrick_DownRight, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 12: //Angle_DownLeft
                tObj = Instantiate(Global.AngleBrick_DownLeft, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 13: //SpringBall
                // The spring ball is flagged interactive and needs a Destroy component on its
                // prefab.
                tObj = Instantiate(Global.SpringBall, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 14: //Warp_In
                // Warp entrances sit at z = -0.1 instead of 0, a small depth offset from the tiles
                // placed in the same cell.
                tObj = Instantiate(Global.Warp_In, new Vector3((float)x, (float)y, -0.1f), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);

                // Warp links are resolved only in Normal, MapEditor_Play and CustomMap_Play. In
                // any other mode, including edit mode, the warp keeps only its item suffix.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Takes the first MapObject of type 14 in currentCell, so currentCell must be
                    // the cell being placed and must contain that entry. If Find returns null,
                    // reading id throws.
                    Assets.Scripts.MapObject tMaObj = currentCell.Objects.Find(r => r.type == 14);
                    // GetWarpLink returns an int array for this warp's id, or null, which is
                    // checked next; when it is null the name keeps only its item suffix.
                    int[] link = Global.activeLevel.GetWarpLink(tMaObj.id);

                    // Appends two numbers derived from the link: link[4] minus 4, then link[5]
                    // minus 2 with its sign flipped. For link[4] = 7 and link[5] = 5 this gives
                    // _3_-3, so the full name reads Name(Clone)_14_3_-3. The array needs at least
                    // six elements, or the indexing throws.
                    if (link != null)
                        tObj.name = tObj.name + "_" + (link[4] - 4) + "_" + (-(link[5] - 2));
                }
                break;
            case 15: //Warp_Out
                // Warp exits match warp entrances: they sit at the same -0.1 depth and use the
                // same naming, but their MapObject lookup uses type 15.
                tObj = Instantiate(Global.Warp_Out, new Vector3((float)x, (float)y, -0.1f), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // As with entrances, only the first type-15 entry of currentCell is used.
                    Assets.Scripts.MapObject tMaObj = currentCell.Objects.Find(r => r.type == 15);
                    int[] link = Global.activeLevel.GetWarpLink(tMaObj.id);

                    // Uses the same offsets as the entrance: link[4] = 2 and link[5] = 0 give
                    // _-2_2, because 2 - 4 = -2 and -(0 - 2) = 2.
                    if (link != null)
                        tObj.name = tObj.name + "_" + (link[4] - 4) + "_" + (-(link[5] - 2));
                }
                break;
            case 16: //Angle_Spike_Right
                // Angle spike codes 16 to 19 share one prefab. Code 16 is turned 315 - 360 = -45
                // degrees, which gives the same orientation as 315.
                tObj = Instantiate(Global.AngleSpike, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 315 - 360));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 17: //Angle_Spike_DownRight
                // Code 17 is turned 225 - 360 = -135 degrees, which gives the same orientation as
                // 225.
                tObj = Instantiate(Global.AngleSpike, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 225 - 360));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 18: //Angle_Spike_DownLeft
                // Code 18 is turned 135 - 360 = -225 degrees, which gives the same orientation as
                // 135.
                tObj = Instantiate(Global.AngleSpike, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 135 - 360));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 19: //Angle_Spike_Left
                // Code 19 is turned 45 - 360 = -315 degrees, which gives the same orientation as
                // 45. The four codes together cover the four diagonals, each 90 degrees apart.
                tObj = Instantiate(Global.AngleSpike, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 45 - 360));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 20: //Air Spike
                // The air spike is placed unrotated and flagged interactive, unlike the scenery
                // that follows.
                tObj = Instantiate(Global.AirSpike, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 22: //Gravity_Ball
                // The gravity ball is flagged interactive and needs a Destroy component on its
                // prefab.
                tObj = Instantiate(Global.GravityBall, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 23: //Grass_1
                // Codes 23 to 40 are scenery: one prefab each, no rotation and no Destroy flag, so
                // they return false. Codes 37 and 39 also mirror their prefab.
                tObj = Instantiate(Global.Grass_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 24: //Grass_2
                tObj = Instantiate(Global.Grass_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;

            case 25: //Grass_3
                tObj = Instantiate(Global.Grass_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 26: //Bush_1
                tObj = Instantiate(Global.Bush_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 27: //Bush_2
                tObj = Instantiate(Global.Bush_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 28: //Flower_1
                tObj = Instantiate(Global.Flower_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 29: //Flower_2
                tObj = Instantiate(Global.Flower_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 30: //Mushroom
                tObj = Instantiate(Global.Mushroom, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 31: //Rock_1
                tObj = Instantiate(Global.Rock_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 32: //Rock_2
                tObj = Instantiate(Global.Rock_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 33: //Vine_1
                tObj = Instantiate(Global.Vine_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 34: //Vine_2
                tObj = Instantiate(Global.Vine_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 35: //Vine_3
                tObj = Instantiate(Global.Vine_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 36: //Branch_1
                tObj = Instantiate(Global.Branch_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 37: //Branch_2
                // Code 37 reuses the Branch_1 prefab and sets localScale to (-1, 1, 1), which
                // mirrors it left to right and replaces any scale stored on the prefab root.
                tObj = Instantiate(Global.Branch_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.transform.localScale = new Vector3(-1f, 1f, 1f);
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 38: //Barnch_3
                // Code 38 instantiates Branch_2 unflipped; code 39 below is its mirror image.
                tObj = Instantiate(Global.Branch_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 39: //Branch_4
                tObj = Instantiate(Global.Branch_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                // Mirrors Branch_2 for code 39 in the same way code 37 mirrors Branch_1.
                tObj.transform.localScale = new Vector3(-1f, 1f, 1f);
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 40: //CliffRock
                tObj = Instantiate(Global.CliffRock, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 41: //BlueStar
                // Blue stars, code 41, are unrotated and keep a per-star slot in bBlueStar.
                tObj = Instantiate(Global.BlueStar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                // The third name suffix is the number of blue stars registered before this one, so
                // it equals the index this star is about to take in bBlueStar. The first blue star
                // is named Name(Clone)_41_0 and the second Name(Clone)_41_1.
                tObj.name = tObj.name + "_" + item + "_" + bBlueStar.Count;
                // The false entry is added after the name is built, which keeps the name suffix
                // and the list index equal. Swapping these two lines would shift every suffix up
                // by one.
                bBlueStar.Add(false);
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);

                // If the goal was placed before this star, the goal switches to BlackHole now;
                // case 2 handles stars placed first. Every further blue star sets the trigger
                // again while a goal exists.
                if (GoalTrigger != null) //Change to BlachHole when there is blue star
                    GoalTrigger.GetComponent<Animator>().SetTrigger("BlackHole");

                break;
            case 42: //Angle_Grass_1 OK
                // Angle grass pairs 42–43, 44–45 and 46–47, and angle flower pair 48–49, each
                // reuse one prefab. The first code of each pair is turned 45 - 360 = -315 degrees,
                // which is the same orientation as 45.
                tObj = Instantiate(Global.AngleGrass_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 45 - 360));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 43: //Angle_Grass_2 OK
                // Code 43 uses the same prefab as 42, turned 315 - 360 = -45 degrees, the opposite
                // diagonal.
                tObj = Instantiate(Global.AngleGrass_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 315 - 360));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 44: //Angle_Grass_3 OK
                // Code 44 uses AngleGrass_2 on the 45 degree diagonal, paired with code 45.
                tObj = Instantiate(Global.AngleGrass_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 45 - 360));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 45: //Angle_Grass_4 OK
                // Code 45 uses AngleGrass_2 on the -45 degree diagonal.
                tObj = Instantiate(Global.AngleGrass_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 315 - 360));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 46: //Angle_Grass_5 OK
                // Code 46 uses AngleGrass_3 on the 45 degree diagonal.
                tObj = Instantiate(Global.AngleGrass_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 45 - 360));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 47: //Angle_Grass_6 OK
                // Code 47 uses AngleGrass_3 on the -45 degree diagonal.
                tObj = Instantiate(Global.AngleGrass_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 315 - 360));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 48: //Angle_Flower_1 OK
                // Code 48 uses AngleFlower_1 at -315 degrees, the same orientation as 45.
                tObj = Instantiate(Global.AngleFlower_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 45 - 360));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 49: //Angle_Flower_2 OK
                // Code 49 uses AngleFlower_1 at -45 degrees, mirroring code 48 across the vertical
                // axis.
                tObj = Instantiate(Global.AngleFlower_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 315 - 360));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 50: //CliffRock_1
                // More scenery, codes 50 to 54, none of it flagged. Code 52 mirrors CliffGrass the
                // way the branch cases mirror their prefabs.
                tObj = Instantiate(Global.CliffRock_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 51: //CliffGrass
                tObj = Instantiate(Global.CliffGrass, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 52: //CliffGrass_2
                tObj = Instantiate(Global.CliffGrass, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                // A localScale of (-1, 1, 1) flips CliffGrass horizontally for code 52.
                tObj.transform.localScale = new Vector3(-1f, 1f, 1f);
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 53: //Birds_1
                tObj = Instantiate(Global.Birds1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                // Both bird cases set localScale to (1, 1, 1), which discards any scale stored on
                // the prefab root.
                tObj.transform.localScale = new Vector3(1f, 1f, 1f);
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 54: //Birds_2
                tObj = Instantiate(Global.Birds2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.transform.localScale = new Vector3(1f, 1f, 1f);
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 55: //Magnet
                // Magnet, shield and restore-gravity, codes 55 to 57, are flagged interactive, so
                // each of their prefabs needs a Destroy component.
                tObj = Instantiate(Global.Magnet, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 56: //Shield
                tObj = Instantiate(Global.Shield, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 57: //RestoreGravity
                tObj = Instantiate(Global.RestoreGravity, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 58:
                // Water jet code 58 uses the right-facing horizontal prefab unrotated. Codes 58 to
                // 61 and 127 to 130 share the same linking scheme and leave the jet's prefab
                // settings as they are.
                tObj = Instantiate(Global.WaterJet_Horizontal_Right, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // In the play modes the jet's own MapObject is found by the type equal to item.
                // Each linked object of type 62 or 67 then registers this jet with triggerMap
                // under that link's id, with false. Links of other types are skipped, and an empty
                // list registers nothing.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Find returns the first entry of this type in currentCell. If the cell has
                    // none, Find returns null and reading linkedObjects throws before the jet
                    // reaches gMapObjects.
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        // The two orb types take the same call, so a jet linked to one orb of each
                        // type is registered twice, once under each orb's id.
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }

                // The jet is added to gMapObjects only after its links are registered.
                gMapObjects.Add(tObj.gameObject);
                break;
            case 59:
                // Code 59 is the left-facing horizontal jet, linked the same way as code 58.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // The same play-mode linking as code 58: links of type 62 or 67 register this jet
                // under their id.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                }

                gMapObjects.Add(tObj.gameObject);
                break;
            case 60:
                // Code 60 is the upward vertical jet, unrotated and linked like the horizontal
                // ones.
                tObj = Instantiate(Global.WaterJet_Vertical_Up, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // In the play modes, links to orb types 62 and 67 register this upward jet with
                // false.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }

                gMapObjects.Add(tObj.gameObject);
                break;
            case 61:
                // Code 61 is the downward vertical jet, the last of the four jets that keep their
                // prefab settings.
                tObj = Instantiate(Global.WaterJet_Vertical_Down, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // In the play modes, links to orb types 62 and 67 register this downward jet with
                // false.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }

                gMapObjects.Add(tObj.gameObject);
                break;
            case 62:

                // Water orb code 62 sits at z = -1, further along negative z than the warps at
                // -0.1.
                tObj = Instantiate(Global.WaterOrb, new Vector3((float)x, (float)y, -1), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;


                // In the play modes the orb registers itself with triggerMap under its own
                // MapObject id with true. Jets store that same id with false, so both ends of a
                // link meet on one key. The id is also appended to the name: id 12 gives
                // Name(Clone)_62_12.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Like the other lookups, this takes the first type-62 entry of currentCell
                    // and throws if none exists.
                    int triggerId = currentCell.Objects.Find(o => o.type == item).id;
                    triggerMap.add(tObj.gameObject, triggerId, true);
                    tObj.name = tObj.name + "_" + triggerId;
                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 63:
                // Codes 63 to 66 use the same four jet prefabs as 58 to 61 and link the same way,
                // but their emitters and triggers are set to an off state.
                tObj = Instantiate(Global.WaterJet_Horizontal_Right, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                    // After linking, the play modes turn off the root BoxCollider2D and the
                    // JetTrigger collider, turn on JetTriggerOff, and zero three child emitters.
                    // Each named child must exist, because FindChild returns null when no child
                    // has that name and the chained GetComponent call then throws.
                    tObj.GetComponent<BoxCollider2D>().enabled = false;
                    // The root particle system's start size is drawn between 1.6 and 2.6, so each
                    // off jet gets its own size in that range.
                    tObj.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    tObj.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    tObj.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    tObj.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                // WaterJet emission is zeroed in every mode, edit mode included. An off jet shows
                // no stream even in the editor, while its colliders and other emitters keep their
                // prefab settings there.
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(tObj.gameObject);
                break;
            case 64:
                // Code 64 is the left-facing jet in the off state, set up exactly like code 63.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // Links to orb types 62 and 67 register the jet with false; the colliders and
                // emitters are then switched to the off state.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {                        
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                    tObj.GetComponent<BoxCollider2D>().enabled = false;
                    tObj.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    tObj.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    tObj.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    tObj.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(tObj.gameObject);
                break;
            case 65:
                // Code 65 is the upward jet in the off state.
                tObj = Instantiate(Global.WaterJet_Vertical_Up, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // Same linking and off-state setup as codes 63 and 64, applied to the upward
                // prefab's children.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                    tObj.GetComponent<BoxCollider2D>().enabled = false;
                    tObj.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    tObj.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    tObj.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    tObj.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(tObj.gameObject);
                break;
            case 66:
                // Code 66 is the downward jet in the off state, the last of the four off codes
                // that share prefabs with 58 to 61.
                tObj = Instantiate(Global.WaterJet_Vertical_Down, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // Same linking and off-state setup, applied to the downward prefab's children.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                    tObj.GetComponent<BoxCollider2D>().enabled = false;
                    tObj.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    tObj.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    tObj.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    tObj.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(tObj.gameObject);
                break;
            case 67:
                // Code 67 is the second orb type. It is handled exactly like 62 but uses the
                // WaterOrb2 prefab, also at z = -1.
                tObj = Instantiate(Global.WaterOrb2, new Vector3((float)x, (float)y, -1), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;


                // Registers under its own id with true, pairing with jets that listed it as a
                // type-67 link, and appends that id to the name, for example _67_5 for id 5.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    int triggerId = currentCell.Objects.Find(o => o.type == item).id;
                    triggerMap.add(tObj.gameObject, triggerId, true);
                    tObj.name = tObj.name + "_" + triggerId;
                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 68: //RedStar
                // The red star is unrotated and flagged interactive, with no mode-specific setup.
                tObj = Instantiate(Global.RedStar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 69:    //BlackStar
                // The black star prefab carries child objects named BlackStar and Star, and both
                // must exist for the renames below.
                tObj = Instantiate(Global.BlackStar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // The BlackStar child gets the item suffix, becoming BlackStar_69.
                tObj.FindChild("BlackStar").GetComponent<Transform>().name += "_" + item;
                // The Star child becomes Star(Clone)_69, the same "(Clone)_code" pattern an
                // instantiated object receives in the other cases.
                tObj.FindChild("Star").GetComponent<Transform>().name += "(Clone)_" + item;
                // Sets the black star's initial type to BlackStar.TYPE.STAR through its int value.
                tObj.GetComponent<BlackStar>().setType((int)BlackStar.TYPE.STAR);

                // In the play modes the black star is registered with triggerMap using the
                // four-argument overload: id -1, the number 81, which equals the Revive Star item
                // code, and false. It does no MapObject lookup, unlike the jets and bars.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    triggerMap.add(tObj.gameObject, -1, 81, false);
                }

                // In edit mode the black star gets the same treatment as a regular star: it is
                // lifted 25 sorting orders in link mode, and otherwise StarCount is decremented.
                if (Global.nMode == Global.Mode.MapEditor_Edit)
                {
                    if (MapEditor.mapEditor.bLinkMode)
                    {
                        var sprites = tObj.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var sprite in sprites)
                        {
                            sprite.sortingOrder += 25;
                        }
                        var particles = tObj.GetComponentsInChildren<ParticleSystemRenderer>();
                        foreach (var particle in particles)
                        {
                            particle.sortingOrder += 25;
                        }
                    }
                    else
                        MapEditor.mapEditor.StarCount--;
                }

                gMapObjects.Add(tObj.gameObject);
                break;
            case 70: //WhiteBar 0 degrees
                // White bars, codes 70 to 73, share one prefab rotated 0, 90, 45 and 135 degrees.
                tObj = Instantiate(Global.WhiteBar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // In the play modes only links of type 78, the bar orb, register the bar with
                // triggerMap with false; jet orbs 62 and 67 are ignored for bars.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 78)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }

                gMapObjects.Add(tObj.gameObject);
                break;
            case 71: //WhiteBar 90 degrees
                // Code 71 places the white bar turned a quarter turn, at 90 degrees.
                tObj = Instantiate(Global.WhiteBar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 90));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // Links of type 78 register this bar with false; other link types are skipped.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 78)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 72: //WhiteBar 45 degrees
                // Code 72 places the white bar on the 45 degree diagonal.
                tObj = Instantiate(Global.WhiteBar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 45));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // Links of type 78 register this bar with false; other link types are skipped.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 78)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 73: //WhiteBar 135 degrees
                // Code 73 places the white bar on the 135 degree diagonal, completing the four
                // orientations.
                tObj = Instantiate(Global.WhiteBar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 135));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // Links of type 78 register this bar with false; other link types are skipped.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 78)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 74: //YellowBar 0 degrees
                // Yellow bars, codes 74 to 77, use the same four angles as the white bars but also
                // take a slot in bCloneBars.
                tObj = Instantiate(Global.YellowBar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                // As with blue stars, the last suffix is the count before adding, so the first
                // yellow bar is Name(Clone)_74_0 and a second one placed later at 45 degrees is
                // Name(Clone)_76_1. All four yellow codes share this one counter.
                tObj.name = tObj.name + "_" + item + "_" + bCloneBars.Count;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                // Added after naming so that the name suffix matches this bar's index in
                // bCloneBars.
                bCloneBars.Add(false);

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 78)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 75: //YellowBar 90 degrees
                // Code 75 places the yellow bar at 90 degrees; its suffix continues the shared
                // bCloneBars count.
                tObj = Instantiate(Global.YellowBar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 90));
                tObj.name = tObj.name + "_" + item + "_" + bCloneBars.Count;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                bCloneBars.Add(false);

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 78)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 76: //YellowBar 45 degrees
                tObj = Instantiate(Global.YellowBar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 45));
                // Code 76 places the yellow bar at 45 degrees, indexed and linked like the other
                // yellow bars.
                tObj.name = tObj.name + "_" + item + "_" + bCloneBars.Count;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                bCloneBars.Add(false);

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 78)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 77: //YellowBar 135 degrees
                tObj = Instantiate(Global.YellowBar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 135));
                // Code 77 places the yellow bar at 135 degrees; its name index and list slot come
                // from bCloneBars.Count, as in 74 to 76.
                tObj.name = tObj.name + "_" + item + "_" + bCloneBars.Count;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                bCloneBars.Add(false);

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 78)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 78: //Bar Orb
                // The bar orb, code 78, sits at z = -1 like the water orbs.
                tObj = Instantiate(Global.BarOrb, new Vector3((float)x, (float)y, -1), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Registers under its own id with true, the id that bar cases store with
                    // false, and appends the id to the name.
                    int triggerId = currentCell.Objects.Find(o => o.type == item).id;
                    triggerMap.add(tObj.gameObject, triggerId, true);
                    tObj.name = tObj.name + "_" + triggerId;
                }
                gMapObjects.Add(tObj.gameObject);
                break;
            case 79: //Brick_Cracked
                // Codes 79 and 80 share the cracked-brick prefab and differ only in the type
                // passed to BrickCrack.setType.
                tObj = Instantiate(Global.BrickCracked, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                // The break type is set before the name and flag, and it comes from the
                // BROKEN_BRICK_TYPE enum cast to int.
                tObj.GetComponent<BrickCrack>().setType((int)BrickCrack.BROKEN_BRICK_TYPE.BREAK_NORMAL);
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 80: //Burning Brick_Cracked
                tObj = Instantiate(Global.BrickCracked, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                // Same prefab as code 79, set to the burning break type.
                tObj.GetComponent<BrickCrack>().setType((int)BrickCrack.BROKEN_BRICK_TYPE.BREAK_BURNING);
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 81: //Revive Star
                // The revive star is flagged interactive; 81 is also the number the black star
                // passes to triggerMap.
                tObj = Instantiate(Global.ReviveStar, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 82: //CeilingGrass_1
                // Codes 82 to 126 are all scenery: one prefab each, no rotation or scaling, and no
                // Destroy flag, so they return false.
                tObj = Instantiate(Global.CeilingGrass_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 83: //CeilingGrass_2
                tObj = Instantiate(Global.CeilingGrass_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 84: //CeilingSeaWeed
                tObj = Instantiate(Global.CeilingSeaWeed, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 85: //CliffRock_2
                tObj = Instantiate(Global.CliffRock_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 86: //Coral_1
                tObj = Instantiate(Global.Coral_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 87: //Coral_2
                tObj = Instantiate(Global.Coral_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 88: //Coral_3
                tObj = Instantiate(Global.Coral_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 89: //Coral_4
                tObj = Instantiate(Global.Coral_4, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 90: //Coral_5
                tObj = Instantiate(Global.Coral_5, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 91: //Coral_6
                tObj = Instantiate(Global.Coral_6, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 92: //Coral_7
                tObj = Instantiate(Global.Coral_7, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 93: //LightFlower_1
                tObj = Instantiate(Global.LightFlower_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 94: //LightFlower_2
                tObj = Instantiate(Global.LightFlower_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 95: //LightFlower_3
                tObj = Instantiate(Global.LightFlower_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 96: //Rock_3
                tObj = Instantiate(Global.Rock_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 97: //Rock_4
                tObj = Instantiate(Global.Rock_4, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 98: //Rock_5
                tObj = Instantiate(Global.Rock_5, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 99: //Root_1
                tObj = Instantiate(Global.Root_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 100: //Root_2
                tObj = Instantiate(Global.Root_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 101: //Root_Grass_1
                tObj = Instantiate(Global.Root_Grass_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 102: //Sea_Rock_1
                tObj = Instantiate(Global.Sea_Rock_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 103: //Sea_Rock_2
                tObj = Instantiate(Global.Sea_Rock_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 104: //Sea_Rock_3
                tObj = Instantiate(Global.Sea_Rock_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 105: //Sea_Rock_4
                tObj = Instantiate(Global.Sea_Rock_4, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 106: //SeaWeed_1
                tObj = Instantiate(Global.SeaWeed_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 107: //SeaWeed_2
                tObj = Instantiate(Global.SeaWeed_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 108: //SeaWeed_3
                tObj = Instantiate(Global.SeaWeed_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 109: //SeaWeed_4
                tObj = Instantiate(Global.SeaWeed_4, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 110: //SeaWeed_5
                tObj = Instantiate(Global.SeaWeed_5, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 111: //SeaWeed_6
                tObj = Instantiate(Global.SeaWeed_6, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 112: //Shattered_Rock_1
                tObj = Instantiate(Global.Shattered_Rock_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 113: //Shattered_Rock_2
                tObj = Instantiate(Global.Shattered_Rock_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 114: //Shattered_Rock_3
                tObj = Instantiate(Global.Shattered_Rock_3, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 115: //Shattered_Rock_4
                tObj = Instantiate(Global.Shattered_Rock_4, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 116: //ShellFish_1
                tObj = Instantiate(Global.ShellFish_1, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 117: //ShellFish_2
                tObj = Instantiate(Global.ShellFish_2, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 118: //Star_Rock
                tObj = Instantiate(Global.Star_Rock, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 119: //Diagonal round down left
                // Codes 119 to 126 are the rounded and inward-rounded diagonal pieces. Each has
                // its own prefab and, with no Destroy flag, each returns false.
                tObj = Instantiate(Global.Diagonal_Round_DownLeft, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 120: //Diagonal round down right
                tObj = Instantiate(Global.Diagonal_Round_DownRight, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 121: //Diagonal round up left
                tObj = Instantiate(Global.Diagonal_Round_UpLeft, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 122: //Diagonal round up right
                tObj = Instantiate(Global.Diagonal_Round_UpRight, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 123: //Diagonal in Round down left
                tObj = Instantiate(Global.Diagonal_InRound_DownLeft, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 124: //Diagonal in Round down right
                tObj = Instantiate(Global.Diagonal_InRound_DownRight, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 125: //Diagonal in Round up left
                tObj = Instantiate(Global.Diagonal_InRound_UpLeft, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 126: //Diagonal in Round up right
                tObj = Instantiate(Global.Diagonal_InRound_UpRight, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 0));
                tObj.name = tObj.name + "_" + item;
                gMapObjects.Add(tObj.gameObject);
                break;
            case 127: //WaterJet45
                // Diagonal jets reuse the left-facing horizontal prefab and rotate it: codes 127
                // and 131 use 45 degrees, 128 and 132 use -45, 129 and 133 use -135, and 130 and
                // 134 use 135.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 45));
                // The name is replaced rather than appended to, so the prefab's clone name is lost
                // and every diagonal jet reads WaterJetDiagonal_ followed by its code.
                tObj.name = "WaterJetDiagonal_" + item;
                // Particle startRotation is in radians, so Mathf.PI / 4 is 45 degrees. In every
                // diagonal case ForceDirection takes the same sign as the transform's angle and
                // WaterJet the opposite sign: here +45 and -45 degrees for a 45 degree jet.
                tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = Mathf.PI / 4;
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = -Mathf.PI / 4;
                // The flag is set only after both children are adjusted, so a missing
                // ForceDirection or WaterJet child throws before the jet is flagged.
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // The play-mode linking is the same as for the straight jets: links to orb types
                // 62 and 67 register this jet with false.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }

                gMapObjects.Add(tObj.gameObject);
                break;
            case 128:
                // Code 128 turns the jet -45 degrees, which gives ForceDirection -π/4 and WaterJet
                // +π/4.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, -45));
                tObj.name = "WaterJetDiagonal_" + item;
                tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = -Mathf.PI / 4;
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = Mathf.PI / 4;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // Links of type 62 or 67 register this diagonal jet with false.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }

                gMapObjects.Add(tObj.gameObject);
                break;
            case 129:
                // Code 129 turns the jet -135 degrees, which gives ForceDirection -3π/4 and
                // WaterJet +3π/4, that is -135 and +135 degrees.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, -135));
                tObj.name = "WaterJetDiagonal_" + item;
                tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = -3 * Mathf.PI / 4;
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = 3 * Mathf.PI / 4;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                // Links of type 62 or 67 register this diagonal jet with false.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }

                gMapObjects.Add(tObj.gameObject);
                break;
            case 130:
                // Code 130 turns the jet 135 degrees, which gives ForceDirection +3π/4 and
                // WaterJet -3π/4.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 135));
                tObj.name = "WaterJetDiagonal_" + item;
                tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = 3 * Mathf.PI / 4;
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = -3 * Mathf.PI / 4;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                // Links of type 62 or 67 register this diagonal jet with false.
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }

                }

                gMapObjects.Add(tObj.gameObject);
                break;
            case 131:
                // Codes 131 to 134 repeat the angles of 127 to 130 but add the off-state setup of
                // codes 63 to 66.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 45));
                tObj.name = "WaterJetDiagonal_" + item;
                tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = Mathf.PI / 4;
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = -Mathf.PI / 4;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                    // After linking, the play modes turn off the root and JetTrigger colliders,
                    // turn on JetTriggerOff and zero three emitters. ForceDirection's rotation set
                    // above stays, but its emission is now zero.
                    tObj.GetComponent<BoxCollider2D>().enabled = false;
                    // Each off diagonal jet gets its own random start size between 1.6 and 2.6.
                    tObj.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    tObj.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    tObj.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    tObj.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                // The main stream is zeroed in every mode, so the off diagonal jet shows no water
                // even in the editor.
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(tObj.gameObject);
                break;
            case 132:
                // Code 132 is the -45 degree off jet, set up like 128 plus the off state.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, -45));
                tObj.name = "WaterJetDiagonal_" + item;
                tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = -Mathf.PI / 4;
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = Mathf.PI / 4;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                    // The off-state switch-over happens only in the play modes; edit mode keeps
                    // the prefab colliders.
                    tObj.GetComponent<BoxCollider2D>().enabled = false;
                    tObj.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    tObj.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    tObj.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    tObj.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(tObj.gameObject);
                break;
            case 133:
                // Code 133 is the -135 degree off jet.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, -135));
                tObj.name = "WaterJetDiagonal_" + item;
                tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = -3 * Mathf.PI / 4;
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = 3 * Mathf.PI / 4;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;
                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                    // The same off-state changes as 131; the children JetTrigger, JetTriggerOff,
                    // NearBubble, JetBubble and ForceDirection must all exist.
                    tObj.GetComponent<BoxCollider2D>().enabled = false;
                    tObj.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    tObj.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    tObj.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    tObj.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(tObj.gameObject);
                break;
            case 134:
                // Code 134 is the 135 degree off jet, the last case.
                tObj = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3((float)x, (float)y, 0), Quaternion.Euler(0, 0, 135));
                tObj.name = "WaterJetDiagonal_" + item;
                tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = 3 * Mathf.PI / 4;
                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = -3 * Mathf.PI / 4;
                isObject = tObj.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Normal || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    var tLinks = currentCell.Objects.Find(r => r.type == item).linkedObjects;
                    foreach (var link in tLinks)
                    {
                        if (link.type == 62)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                        else if (link.type == 67)
                        {
                            triggerMap.add(tObj.gameObject, link.id, false);
                        }
                    }
                    // The same off-state changes as codes 131 to 133: the main trigger is off, the
                    // off-trigger is on and the bubbles and force display are silent.
                    tObj.GetComponent<BoxCollider2D>().enabled = false;
                    tObj.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    tObj.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    tObj.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    tObj.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    tObj.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                tObj.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(tObj.gameObject);
                break;
        }

        // Runs after every call in edit mode, whether or not a case matched, so even an unknown
        // code records an editor history step.
        if (Global.nMode == Global.Mode.MapEditor_Edit)
            MapEditor.mapEditor.SetObjectHistory();

        // True only for branches that set Destroy.bIsObject; bricks, scenery and unknown codes
        // give false.
        return isObject;
    }
}

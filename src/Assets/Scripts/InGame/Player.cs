/*
 * Drives one fox body, either the player or a clone spawned from it, through a level's physics.
 * Unity trigger and collision callbacks sort each touched object into a per-kind list, chosen by
 * the first underscore-separated field of the object's name. The next FixedUpdate flushes those
 * lists in a fixed priority order into one queue and runs the matching handler for each entry.
 * Handlers apply ink, jet, gravity-sphere and red-star forces, collect stars and keys, warp, spawn
 * clones, and end the run through KillFox or EnterGoal, which call into GameEngine. Each physics
 * step also clamps speed, applies the accumulated pulls, checks the level bounds and drives the
 * Spine sit and roll animations. Static flags such as bDead, bCrush and bShieldAlive are shared by
 * every instance, clones included.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// Instances on layer 10 are treated as the player fox. CreateClone puts its copies on layer 8, and
/// every layer check in this class sends those through the clone branches instead.
/// </summary>
public class Player : MonoBehaviour
{
    //===========================================================
    //                           Player
    //===========================================================

    private GameEngine gameEngine;

    //===========================================================
    //                           Animation
    //===========================================================

    private SkeletonAnimation spineAnim;

    //===========================================================
    //                           Effect
    //===========================================================

    public GameObject Clone;
    /// <summary>
    /// These prefabs are spawned with Instantiate at the fox's or the touched object's position
    /// when the matching event fires. They are not parented to the fox, so they stay where the
    /// event happened.
    /// </summary>
    public GameObject DeathEffect;
    public GameObject CloneDeathEffect;
    public GameObject StarGetEffect;
    public GameObject BlackStarGetEffect;
    public GameObject RedStarGetEffect;
    public GameObject KeyGetEffect;
    public GameObject GoalEffect;
    public GameObject PortalEffect;
    /// <summary>
    /// SpikeCollision instantiates this Animator, which copies the component's whole GameObject at
    /// the broken spike's position.
    /// </summary>
    public Animator SpikeBreak;
    public GameObject shieldBreak;
    public GameObject gravityGetEffect;
    /// <summary>
    /// Only its Animator is used here. A hazard hit while shielded sets its Damage trigger, and
    /// ShieldTimer then removes the shield itself.
    /// </summary>
    public GameObject shieldEffect;
    public GameObject magnetEffect;
    public GameObject bounceBarEffect;
    public GameObject bubbleParticle;

    //===========================================================
    //                           Physics
    //===========================================================
    private Rigidbody2D rg;

    //===========================================================
    //                     Particle Effect
    //===========================================================
    private ParticleSystem ringEffect;
    /// <summary>
    /// Start sets its sorting order to 7 and enables it for every instance outside map preview.
    /// </summary>
    public TrailRenderer trail;

    //===========================================================
    //                           Etc
    //===========================================================
    public static GameObject FoxFire;

    //===========================================================
    //                           Audio
    //===========================================================

    AudioSource audiosource;
    AudioSource effectSound;
    public AudioClip deathSound, goalInSound, getStarSound, spikeBreakSound, cloneCreateSound, cloneDeathSound, springballSound, gravitySound, getKeySound, portalSound, goalOpenSound;

    //===========================================================
    //                           Bool
    //===========================================================
    //Skill
    private float shieldTime;
    /// <summary>
    /// BurnOut sets this when spin passes 15000 degrees per second in either direction. While it is
    /// true, AddTorque ignores ink contacts, and BurnOutTimer clears it after two seconds.
    /// </summary>
    private bool burnOut;
    //Fox State
    private bool cloned;
    /// <summary>
    /// Latch that stops a second warp straight after one. Only an exit event from a trigger whose
    /// name differs from TriggerName releases it.
    /// </summary>
    private bool bWarped;
    private bool bInterstellar;
    //Trigger
    private string TriggerName;
    //Number
    private float getStar;
    /// <summary>
    /// Right edge of the alive area, set to the level width minus 3.5. For a width of 30, the fox
    /// is out of bounds past x = 26.5.
    /// </summary>
    private float fBoundOffset;
    private int timesincewarp;

    //Skill 
    public static bool bCrush = false, bShieldAlive = false;

    //State
    public int PlayState;
    /// <summary>
    /// bDead is static and shared with clones. KillFox returns at once while it is true, so the
    /// death sequence runs at most once while the flag stays set.
    /// </summary>
    public static bool bDead = false, bfirstplay = false;

    //Skin
    private bool bStop = false, bStartPose = false, bTransform = false, bSit = false;

    //Layer
    static Dictionary<string, int> bni;
    static Dictionary<string, int> bnj;
    //===========================================================
    //                           System
    //===========================================================
    
    class InteractObject
    {
        /// <summary>
        /// Holds 1 for enter, 0 for stay and -1 for exit, as set by the physics callbacks. Warp,
        /// TriggerGravity, EnterGoal, JetAction and the spring ball case branch on it.
        /// </summary>
        public int type;
        public Transform obj;
        /// <summary>
        /// Filled only for collision events. The white and yellow bar handlers read col.contacts[0]
        /// from it to place their bounce effect.
        /// </summary>
        public Collision2D col;
        public InteractObject(){}

        /// <summary>
        /// Used by the trigger callbacks, which have no Collision2D, so col stays null.
        /// </summary>
        public InteractObject(Transform col, int type)
        {
            obj = col;            
            this.type = type;
        }

        /// <summary>
        /// Used by the collision callbacks so that the contact data travels with the event.
        /// </summary>
        public InteractObject(Transform col, int type, Collision2D col2d)
        {
            obj = col;
            this.type = type;
            this.col = col2d;
        }
    }

    //충돌한 오브젝트 담을 리스트
    List<InteractObject> interactingObjects = new List<InteractObject>();

    //중력의 원
    private List<Transform> gravitySpheres = new List<Transform>();

    //교호작용 타입1 LineAction
    List<InteractObject> int_LineAction = new List<InteractObject>();

    //교호작용 타입2 CloneTrigger
    List<InteractObject> int_CloneTrigger = new List<InteractObject>();

    //교호작용 타입3 Items
    List<InteractObject> int_Items = new List<InteractObject>();

    //교호작용 타입4-1 RedStarInnerRing
    List<InteractObject> int_RedStarInnerRing = new List<InteractObject>();

    //교호작용 타입4-2 RedStarOuterRing
    List<InteractObject> int_RedStarOuterRing = new List<InteractObject>();

    //교호작용 타입4-3 RedStar
    List<InteractObject> int_RedStar = new List<InteractObject>();

    //교호작용 타입5 BlackHole
    List<InteractObject> int_BlackHole = new List<InteractObject>();

    //교호작용 타입6 WaterJet
    List<InteractObject> int_WaterJet = new List<InteractObject>();

    //교호작용 타입7 Marimo
    List<InteractObject> int_Marimo = new List<InteractObject>();

    //교호작용 타입8-1 WhiteBar
    List<InteractObject> int_WhiteBar = new List<InteractObject>();

    //교호작용 타입8-2 YellowBar
    List<InteractObject> int_YellowBar = new List<InteractObject>();

    //교호작용 타입9 Star
    List<InteractObject> int_Star = new List<InteractObject>();

    //교호작용 타입10 DeathStar
    List<InteractObject> int_DeathStar = new List<InteractObject>();

    //교호작용 타입11 Spikes
    List<InteractObject> int_Spike = new List<InteractObject>();

    //교호작용 타입12 StarKey
    List<InteractObject> int_StarKey = new List<InteractObject>();

    //교호작용 타입13 Warp
    List<InteractObject> int_Warp = new List<InteractObject>();

    //교호작용 타입14 Goal
    List<InteractObject> int_Goal = new List<InteractObject>();

    //보스 레드 스타 힘
    Vector2 redStarForce = Vector2.zero;

    //===========================================================
    //                           Functions
    //===========================================================

    //Sit Timer
    float sitTimer = 3.0f;

    /// <summary>
    /// 초기화
    /// </summary>
    private void Start()
    {
        //미리보기 시 지정된 기능 유지
        if (!Global.bPreviewMap)
        {
            // In map editor edit mode there is no GameEngine lookup and the body becomes Static,
            // so physics leaves the fox where it was placed. MaxSpeed then skips clamping for it.
            if (Global.nMode != Global.Mode.MapEditor_Edit)
            {
                gameEngine = GameObject.Find("GameEngine").GetComponent<GameEngine>();
            }
            else
            {
                this.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            }

            //스프라이트 방향 전환
            if (Global.activeLevel.nFoxDirection == 0)
            {
                // A direction of 0 means the facing is picked from the screen side. A fox right of
                // the screen centre is flipped to face left, and one on or left of the centre
                // faces right, so it always faces the middle.
                Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
                if (screenPosition.x > Screen.width * 0.5f)
                {
                    this.transform.localScale = new Vector3(-0.8f, 0.8f, 0.8f);

                    if (Global.nSelectedSkin == (int)Global.Skin.Ink)
                    {
                        this.transform.FindChild(("CloudParticle")).transform.localScale = new Vector3(-1, 1, 1);
                    }

                    if (Global.nMode != Global.Mode.MapEditor_Edit)
                    {
                        // The FoxFire object is placed one unit above and one unit behind the
                        // fox's facing, and its x scale is mirrored along with the fox.
                        GameEngine.Fox_Fire.transform.position = new Vector3(transform.position.x + 1, transform.position.y + 1, 0);
                        GameEngine.Fox_Fire.transform.localScale = new Vector3(-0.15f, 0.15f, 0.15f);
                    }
                }
                else if (screenPosition.x <= Screen.width * 0.5f)
                {
                    this.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                    if (Global.nSelectedSkin == (int)Global.Skin.Ink)
                    {
                        this.transform.FindChild(("CloudParticle")).transform.localScale = new Vector3(1, 1, 1);
                    }

                    if (Global.nMode != Global.Mode.MapEditor_Edit)
                    {
                        GameEngine.Fox_Fire.transform.position = new Vector3(transform.position.x - 1, transform.position.y + 1, 0);
                        GameEngine.Fox_Fire.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
                    }
                }
            }
            else
            {
                // A nonzero nFoxDirection is used as the sign of the x scale. With 1 the scale is
                // (0.8, 0.8, 0.8) and the fire sits at x - 1; with -1 the scale is (-0.8, 0.8,
                // 0.8) and the fire sits at x + 1.
                this.transform.localScale = new Vector3(0.8f * Global.activeLevel.nFoxDirection, 0.8f, 0.8f);

                if (Global.nSelectedSkin == (int)Global.Skin.Ink)
                {
                    this.transform.FindChild(("CloudParticle")).transform.localScale = new Vector3(Global.activeLevel.nFoxDirection, 1, 1);
                }

                if (Global.nMode != Global.Mode.MapEditor_Edit)
                {
                    GameEngine.Fox_Fire.transform.position = new Vector3(transform.position.x + (Global.activeLevel.nFoxDirection * -1), transform.position.y + 1, 0);
                    GameEngine.Fox_Fire.transform.localScale = new Vector3(0.15f * Global.activeLevel.nFoxDirection, 0.15f, 0.15f);
                }
            }

            // Only an object whose first name field is Player(Clone) looks up ringEffect. The
            // layer 10 branches of PlayerStatus read it every step, so the player object needs
            // that name and a RingEffect child.
            string[] objectType = gameObject.name.Split('_');
            if (objectType[0] == "Player(Clone)")
            {
                ringEffect = transform.FindChild("RingEffect").GetComponent<ParticleSystem>();
            }
            trail.sortingOrder = 7;
            trail.enabled = true;

            rg = GetComponent<Rigidbody2D>();

            // The three play modes take the audio source from the GameEngine object. Every other
            // mode looks for an object named GameObject.
            if (Global.nMode == Global.Mode.Normal | Global.nMode == Global.Mode.CustomMap_Play | Global.nMode == Global.Mode.MapEditor_Play)
            {
                audiosource = GameObject.Find("GameEngine").GetComponent<AudioSource>();
            }
            else
            {
                audiosource = GameObject.Find("GameObject").GetComponent<AudioSource>();
            }

            fBoundOffset = Global.activeLevel.width - 3.5f;

            // Terrain codes 3, 4, 8 and 9 switch on the bubble particle here. The same codes
            // select the swim animations in the Spine code further down.
            if (Global.activeLevel.nTerrain == 3 | Global.activeLevel.nTerrain == 4 | Global.activeLevel.nTerrain == 8 | Global.activeLevel.nTerrain == 9)
            {
                bubbleParticle.SetActive(true);
            }

            //Fox Animation
            spineAnim = gameObject.transform.FindChild("Player").GetComponent<SkeletonAnimation>();
            // Only the player on layer 10 gets a starting looping animation here; clones are not
            // given one in Start.
            if (this.gameObject.layer == 10)
            {
                //Fox State
                if (Global.activeLevel.nTerrain == 3 | Global.activeLevel.nTerrain == 4 | Global.activeLevel.nTerrain == 8 | Global.activeLevel.nTerrain == 9)
                {
                    spineAnim.AnimationState.SetAnimation(0, "Swim", true);
                }
                else
                {
                    spineAnim.AnimationState.SetAnimation(0, "Flying", true);
                }
            }
        }
        else
        {
            // In map preview the body is taken out of the simulation, so no forces or collisions
            // move it. FixedUpdate also does nothing in preview.
            rg = GetComponent<Rigidbody2D>();
            rg.simulated = false;
        }
    }

    //FixedUpdate
    private void FixedUpdate()
    {
        //미리보기 코드가 아닐 시 코드 작동
        if (!Global.bPreviewMap)
        {
            //move speed 제한
            MaxSpeed();

            //충돌한 오브젝트 큐에 담기
            HandleInteractions();

            //중력
            ApplyGravity();

            //위치 이탈 시 플레이어 비활성
            CheckAlive();

            //Skill
            PlayerStatus();

            //Skin
            SitTimer();
        }
    }

    //트리거
    private void OnTriggerEnter2D(Collider2D col)
    {
        // The physics callbacks only queue events while GameEngine.bGameStart is true. Unity runs
        // them after the physics step, so the queued work is handled by the next FixedUpdate.
        if (GameEngine.bGameStart)
        {
            queueObjectsByType(new InteractObject(col.transform, 1));
        }
    }
    /// <summary>
    /// Stay events arrive every step an overlap lasts and are tagged 0. queueObjectsByType skips an
    /// object already in its list, so a stay is dropped whenever an earlier event for the same
    /// object is still waiting.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col)
    {
        if (GameEngine.bGameStart)
        {
            queueObjectsByType(new InteractObject(col.transform, 0));
        }
    }
    /// <summary>
    /// Exit is tagged -1. Gravity spheres, water jets and warps use it to undo or release their
    /// effect.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col)
    {
        if (GameEngine.bGameStart)
        {
            queueObjectsByType(new InteractObject(col.transform, -1));
        }
    }

    //콜라이드
    private void OnCollisionEnter2D(Collision2D col)
    {
        // Collision events keep the Collision2D so that the bar handlers can read the contact
        // point later.
        if (GameEngine.bGameStart)
        {
            queueObjectsByType(new InteractObject(col.transform, 1, col));
        }
    }
    private void OnCollisionStay2D(Collision2D col)
    {
        if (GameEngine.bGameStart)
        {
            queueObjectsByType(new InteractObject(col.transform, 0, col));
        }
    }

    //오브젝트 타입별로 큐에 담기
    private void queueObjectsByType(InteractObject obj)
    {
        // The first underscore-separated field of the object's name picks the list, so a name such
        // as Spikes(Clone)_2 is routed by Spikes(Clone). Names that match no case are ignored and
        // never reach HandleInteractions.
        string[] objectType = obj.obj.gameObject.name.Split('_');
        {
            string layer0 = objectType[0];

            switch (layer0)
            {
                //선 운동
                case "BlueInk(Clone)":
                    // Each list keeps at most one entry per object, compared by instance ID. The
                    // first event queued for an object wins, and later enter or stay events for it
                    // are dropped until HandleInteractions empties the list.
                    if (!int_LineAction.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_LineAction.Add(obj);
                    }
                    break;
                // The ink colours share the line-action list. HandleInteractions decides the sign
                // of their torque later.
                case "RedInk(Clone)":
                    if (!int_LineAction.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_LineAction.Add(obj);
                    }
                    break;
                case "OrangeInk(Clone)":
                    if (!int_LineAction.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_LineAction.Add(obj);
                    }
                    break;
                case "GreenInk(Clone)":
                    if (!int_LineAction.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_LineAction.Add(obj);
                    }
                    break;

                //퍼즐
                case "YellowTrigger":
                    if (!int_CloneTrigger.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_CloneTrigger.Add(obj);
                    }
                    break;

                case "Star(Clone)":
                    if (!int_Star.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Star.Add(obj);
                    }
                    break;

                case "Goal(Clone)":
                    if (!int_Goal.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Goal.Add(obj);
                    }
                    break;

                // Entry and exit portals share one list and one handler. Warp tells them apart
                // only through their name fields and the event type.
                case "WarpEnter(Clone)":
                    if (!int_Warp.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Warp.Add(obj);
                    }
                    break;
                case "WarpOut(Clone)":
                    if (!int_Warp.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Warp.Add(obj);
                    }
                    break;

                // Gravity spheres are queued in the list named for black holes.
                case "GravitySphere(Clone)":
                    if (!int_BlackHole.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_BlackHole.Add(obj);
                    }
                    break;

                case "Spikes(Clone)":
                    if (!int_Spike.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Spike.Add(obj);
                    }
                    break;
                case "AirSpikes(Clone)":
                    if (!int_Spike.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Spike.Add(obj);
                    }
                    break;
                case "AngleSpikes(Clone)":
                    if (!int_Spike.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Spike.Add(obj);
                    }
                    break;

                //아이템
                case "Star2(Clone)":
                    // Star2 objects are star keys and are handled by AqcuireStarKey, not by
                    // AcquireStar.
                    if (!int_StarKey.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_StarKey.Add(obj);
                    }
                    break;
                // Magnet, shield and gravity-restore pickups share the item list. They differ only
                // in the number later passed to GameEngine.ToggleObject.
                case "Magnet(Clone)":
                    if (!int_Items.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Items.Add(obj);
                    }
                    break;
                case "Shield(Clone)":
                    if (!int_Items.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Items.Add(obj);
                    }
                    break;
                case "RestoreGravity(Clone)":
                    if (!int_Items.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Items.Add(obj);
                    }
                    break;

                case "SpringBall(Clone)":
                    if (!int_Marimo.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_Marimo.Add(obj);
                    }
                    break;

                //물줄기
                case "JetTrigger":
                    // Both jet triggers share one list. JetTrigger pushes the fox, while
                    // JetTriggerOff only restores the level gravity scale.
                    if (!int_WaterJet.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_WaterJet.Add(obj);
                    }
                    break;
                case "JetTriggerOff":
                    if (!int_WaterJet.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_WaterJet.Add(obj);
                    }
                    break;

                //보스 레드 스타
                case "RedStarRing":
                    // The inner ring, outer ring and core of the red star each have their own
                    // list. This lets their handlers run in a set order within the step.
                    if (!int_RedStarInnerRing.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_RedStarInnerRing.Add(obj);
                    }
                    break;
                case "RedStarOuterRing":
                    if (!int_RedStarOuterRing.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_RedStarOuterRing.Add(obj);
                    }
                    break;
                case "RedStar(Clone)":
                    if (!int_RedStar.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_RedStar.Add(obj);
                    }
                    break;

                //데스 스타
                case "BlackStar":
                    if (!int_DeathStar.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_DeathStar.Add(obj);
                    }
                    break;

                //막대기
                case "WhiteBar(Clone)":
                    // White and yellow bars are kept apart only so that each spawns its own
                    // coloured effect; both run BounceBar.
                    if (!int_WhiteBar.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_WhiteBar.Add(obj);
                    }
                    break;
                case "YellowBar(Clone)":
                    if (!int_YellowBar.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                    {
                        int_YellowBar.Add(obj);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 교호작용 확인
    /// </summary>

    private void queueObjects(InteractObject obj)
    {
        // Adds an entry straight to the shared queue with the same instance-ID dedupe. This
        // bypasses the per-kind lists and so also their priority order.
        if (!interactingObjects.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
        {
            interactingObjects.Add(obj);
        }
    }

    // 우선순위에 따른 오브젝트 정렬
    private void SortInteractionsByPriority()
    {
        // The lists are appended in a fixed order and then cleared. In one step the handlers run
        // for line actions first, then clone triggers, items, red star parts, gravity spheres,
        // jets, spring balls, bars, stars, black stars, spikes, star keys, warps and the goal
        // last. For example, a star and a spike touched in the same step give the star first, then
        // the spike.
        interactingObjects.AddRange(int_LineAction);
        int_LineAction.Clear();

        interactingObjects.AddRange(int_CloneTrigger);
        int_CloneTrigger.Clear();

        interactingObjects.AddRange(int_Items);
        int_Items.Clear();

        interactingObjects.AddRange(int_RedStarInnerRing);
        int_RedStarInnerRing.Clear();
        interactingObjects.AddRange(int_RedStarOuterRing);
        int_RedStarOuterRing.Clear();
        // The red star parts run in HandleInteractions before ApplyGravity in the same
        // FixedUpdate. Forces they add to redStarForce are therefore applied in that same step.
        interactingObjects.AddRange(int_RedStar);
        int_RedStar.Clear();

        interactingObjects.AddRange(int_BlackHole);
        int_BlackHole.Clear();

        interactingObjects.AddRange(int_WaterJet);
        int_WaterJet.Clear();

        interactingObjects.AddRange(int_Marimo);
        int_Marimo.Clear();

        interactingObjects.AddRange(int_WhiteBar);
        int_WhiteBar.Clear();

        interactingObjects.AddRange(int_YellowBar);
        int_YellowBar.Clear();

        interactingObjects.AddRange(int_Star);
        int_Star.Clear();
        
        interactingObjects.AddRange(int_DeathStar);
        int_DeathStar.Clear();

        interactingObjects.AddRange(int_Spike);
        int_Spike.Clear();

        interactingObjects.AddRange(int_StarKey);
        int_StarKey.Clear();

        interactingObjects.AddRange(int_Warp);
        int_Warp.Clear();

        // The goal is appended last, so every hazard and pickup touched in the same step is
        // handled before EnterGoal runs.
        interactingObjects.AddRange(int_Goal);
        int_Goal.Clear();
    }


    //교호작용 실행
    private void HandleInteractions()
    {
        //우선순위에 따른 오브젝트 정렬
        SortInteractionsByPriority();

        // Each entry was captured in an earlier callback, so its object may have been destroyed
        // since then. Unity's null comparison on a destroyed Transform makes this check skip those
        // entries.
        foreach (InteractObject obj in interactingObjects)
        {
            if (obj.obj != null)
            {
                // The name is split again here because Warp and AqcuireStarKey need the later
                // fields as well, not just the first.
                string[] objectType = obj.obj.gameObject.name.Split('_');
                {
                    string layer0 = objectType[0];

                    switch (layer0)
                    {
                        //잉크(운동량 전달)
                        case "BlueInk(Clone)":
                            // Blue and green ink spin the fox with torque -26, and red and orange
                            // with +26. AddTorque also pulls the fox toward the ink object.
                            AddTorque(obj.obj, -26);
                            break;
                        case "RedInk(Clone)":
                            AddTorque(obj.obj, 26);
                            break;
                        case "OrangeInk(Clone)":
                            AddTorque(obj.obj, 26);
                            break;
                        case "GreenInk(Clone)":
                            AddTorque(obj.obj, -26);
                            break;

                        //노란색 버튼
                        case "YellowTrigger":
                            CloneTrigger(obj.obj);
                            break;

                        //별
                        case "Star(Clone)":
                            AcquireStar(obj.obj);
                            break;

                        //골 진입
                        case "Goal(Clone)":
                            // Only the event type is passed. EnterGoal itself checks that this is
                            // an enter event on the player.
                            EnterGoal(obj.type);
                            break;
                        //워프 진입
                        case "WarpEnter(Clone)":
                            Warp(obj.obj, objectType, obj.type);
                            break;
                        case "WarpOut(Clone)":
                            Warp(obj.obj, objectType, obj.type);
                            break;

                        //그래비티 홀
                        case "GravitySphere(Clone)":
                            TriggerGravity(obj.obj, obj.type);
                            break;

                        //스파이크
                        case "Spikes(Clone)":
                            SpikeCollision(obj.obj);
                            break;
                        case "AirSpikes(Clone)":
                            SpikeCollision(obj.obj);
                            break;
                        case "AngleSpikes(Clone)":
                            SpikeCollision(obj.obj);
                            break;

                        //스타 열쇠
                        case "Star2(Clone)":
                            AqcuireStarKey(obj.obj, objectType);
                            break;

                        case "Magnet(Clone)":
                            // Each item kind passes its own number to GameEngine.ToggleObject: 0
                            // for the magnet, 1 for the shield and 2 for restore gravity. The
                            // pickup is then destroyed.
                            ToggleObject(obj.obj, 0);
                            break;

                        case "Shield(Clone)":
                            ToggleObject(obj.obj, 1);
                            break;

                        case "RestoreGravity(Clone)":
                            ToggleObject(obj.obj, 2);
                            break;

                        //스프링볼
                        case "SpringBall(Clone)":
                            // Spring balls react only to a first contact. Their stay events are
                            // queued but do nothing.
                            if (obj.type == 1)
                            {
                                obj.obj.gameObject.GetComponentInChildren<Animator>().SetTrigger("isSpring");
                            }
                            break;

                        //물줄기 Action
                        case "JetTrigger":
                            // The trigger is a child of the jet. The jet parent's name, not the
                            // trigger's, decides the push axis in JetAction_Parent.
                            Transform waterJetParent = obj.obj.parent.transform;
                            JetAction_Parent(waterJetParent, obj.type);
                            break;

                        case "JetTriggerOff":
                            // Any event on JetTriggerOff, whether enter, stay or exit, resets the
                            // gravity scale to the level value.
                            this.GetComponent<Rigidbody2D>().gravityScale = Global.activeLevel.fGravity;
                            break;


                            //보스 레드 스타
                        case "RedStarRing":
                            // The ring triggers are children of the red star, so the pull is aimed
                            // at the parent's centre.
                            Transform redstarInnerRing = obj.obj.parent.transform;
                            RedStarAcceleration(redstarInnerRing, obj.type);
                            break;

                        case "RedStarOuterRing":
                            Transform redstarOuterRing = obj.obj.parent.transform;
                            RedStarPull(redstarOuterRing, obj.type);
                            break;

                        case "RedStar(Clone)":
                            RedStarCollision(obj.obj);
                            break;


                        //데스 스타
                        case "BlackStar":
                            BlackStarCollision(obj.obj);
                            break;


                        //흰색 막대
                        case "WhiteBar(Clone)":
                            // The bounce effect appears at the first contact point. That point
                            // exists only for collision events, so bars must be hit as colliders
                            // rather than entered as triggers.
                            GameObject whiteClone = (GameObject)Instantiate(bounceBarEffect, obj.col.contacts[0].point, Quaternion.identity);
                            whiteClone.GetComponent<Animator>().SetTrigger("White");
                            BounceBar();
                            break;

                        //노란색 막대
                        case "YellowBar(Clone)":
                            GameObject yellowclone = (GameObject)Instantiate(bounceBarEffect, obj.col.contacts[0].point, Quaternion.identity);
                            yellowclone.GetComponent<Animator>().SetTrigger("Yellow");
                            BounceBar();
                            break;
                    }
                }
            }
        }

        // The queue is emptied after every step, so each queued event is handled once.
        interactingObjects.Clear();
    }

    /// <summary>
    /// 오브젝트 동작 기능
    /// </summary>

    private void BounceBar()
    {
        // Velocity is multiplied by ten and then clamped to 70. A velocity of (3, 4) becomes (30,
        // 40), magnitude 50, and is kept; (6, 8) becomes (60, 80), magnitude 100, and is scaled to
        // (42, 56).
        this.GetComponent<Rigidbody2D>().velocity = this.GetComponent<Rigidbody2D>().velocity * 10;
        MaxSpeed();
    }

    /// <summary>
    /// The black star is destroyed on every touch, and the outcome then depends on who touched it.
    /// A clone dies outright, a shielded player loses the shield through ShieldTimer, and an
    /// unshielded player dies through KillFox.
    /// </summary>
    private void BlackStarCollision(Transform col)
    {
        Instantiate(BlackStarGetEffect, col.gameObject.transform.position, Quaternion.identity);
        Destroy(col.gameObject);

        //죽은 플레이어 클론일 경우
        if (transform.gameObject.layer == 8)
        {
            Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
            if (Global.isSFX)
            {
                Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
            }

            // The clone is taken out of GameEngine.gMapObjects before Destroy, so that list no
            // longer refers to it.
            GameEngine.gMapObjects.Remove(transform.gameObject);
            Destroy(transform.gameObject);
        }
        else
        {
            // Both the engine's shield flag and the shared bShieldAlive must be true for the hit
            // to be absorbed.
            if (GameEngine.bShield && bShieldAlive)        //폭탄 : 방어구가 활성화된 상태
            {
                shieldEffect.GetComponent<Animator>().SetTrigger("Damage");
                // Only a hit while bCrush is false starts ShieldTimer. Further hits while it is
                // true only replay the Damage animation.
                if (!bCrush)
                {
                    bCrush = true;
                    StartCoroutine(ShieldTimer());
                }
            }
            else
            {
                KillFox();
            }
        }
    }

    /// <summary>
    /// Touching the red star core only destroys it with an effect; it does not harm the fox.
    /// </summary>
    private void RedStarCollision(Transform col)
    {
        Instantiate(RedStarGetEffect, col.gameObject.transform.position, Quaternion.identity);
        Destroy(col.gameObject);
    }

    /// <summary>
    /// Adds a pull of fixed size 500 toward the ring's parent, whatever the distance. With the fox
    /// at (0, 0) and the star at (3, 4), the added force is (300, 400). If both positions are
    /// equal, the normalized vector is zero and nothing is added. The event type is ignored, so
    /// enter and stay events both pull.
    /// </summary>
    private void RedStarAcceleration(Transform col, int type)
    {
        Vector2 myPos = (Vector2)transform.position;
        Vector2 triggerPos = (Vector2)col.transform.position;

        Vector2 forceDir = triggerPos - myPos;
        redStarForce += forceDir.normalized * 500;
    }

    /// <summary>
    /// Uses the same direction rule as RedStarAcceleration but with size 10, so the outer ring adds
    /// only a weak pull toward the star each step.
    /// </summary>
    private void RedStarPull(Transform col, int type)
    {
        Vector2 myPos = (Vector2)transform.position;
        Vector2 triggerPos = (Vector2)col.transform.position;

        Vector2 forceDir = triggerPos - myPos;
        redStarForce += forceDir.normalized * 10;
    }

    /// <summary>
    /// The jet parent's name chooses the axis: 0 for horizontal jets, 1 for vertical jets and 2 for
    /// the diagonal jet. A parent name outside these cases applies no force.
    /// </summary>
    private void JetAction_Parent(Transform col, int type)
    {
        string[] objectType = col.gameObject.name.Split('_');
        {
            string layer0 = objectType[0];

            switch (layer0)
            {
                case "WaterJetHorizontalRight(Clone)":
                    JetAction(col, 0, type);
                    break;
                case "WaterJetHorizontalLeft(Clone)":
                    JetAction(col, 0, type);
                    break;
                case "WaterJetVerticalUp(Clone)":
                    JetAction(col, 1, type);
                    break;
                case "WaterJetVerticalDown(Clone)":
                    JetAction(col, 1, type);
                    break;
                case "WaterJetDiagonal":
                    JetAction(col, 2, type);
                    break;
            }
        }
    }

    /// <summary>
    /// Pushes the fox away from the jet along the chosen axis, weaker with distance. Horizontal
    /// ignores y, vertical ignores x and halves the force, and diagonal uses both coordinates.
    /// </summary>
    private void JetAction(Transform col, int direction, int type)
    {
        // 0 : Horizontal, 1 = Vertical, 2 = diagonal
        Vector2 myPos = (Vector2)transform.position;
        Vector2 triggerPos = (Vector2)col.transform.position;

        float multi = 1f;

        if (direction == 0)
        {
            myPos.y = 0;
            triggerPos.y = 0;
        }
        else if (direction == 1)
        {
            multi = 0.5f;
            myPos.x = 0;
            triggerPos.x = 0;
        }

        // forceDir points from the jet to the fox, so the push is away from the jet. If the fox
        // sits exactly on the jet's position along the used axes, the normalized vector is zero
        // and no force results.
        Vector2 forceDir = myPos - triggerPos;
        
        // The falloff is 1 / (1 + d). With the fox 2 units right of a horizontal jet, d = 2, the
        // factor is 1/3 and the force is (100, 0); a vertical jet at the same distance gives 50
        // because of the 0.5 multiplier.
        float distance = 1 / (1 + forceDir.magnitude);

        // On exit the level gravity scale comes back, but the push below is still applied once
        // more. On enter and stay, gravity is switched off so that only the jet moves the fox.
        if (type == -1)
        {
            this.GetComponent<Rigidbody2D>().gravityScale = Global.activeLevel.fGravity;
        }
        else
        {
            this.GetComponent<Rigidbody2D>().gravityScale = 0;
        }
        this.GetComponent<Rigidbody2D>().AddForce(distance * 300 * forceDir.normalized * multi);
    }

    /// <summary>
    /// Spins the fox by the given torque and pulls it toward the ink with a force of 10. Once spin
    /// exceeds 15000 degrees per second in either direction, BurnOut zeroes it and ink stops acting
    /// for two seconds.
    /// </summary>
    private void AddTorque(Transform col, int torque)
    {
        if (!burnOut)
        {
            this.GetComponent<Rigidbody2D>().AddTorque(torque);
            Vector2 myPos = (Vector2)transform.position;
            Vector2 triggerPos = (Vector2)col.transform.position;
            Vector2 distDir = triggerPos - myPos;
            this.GetComponent<Rigidbody2D>().AddForce(10 * distDir.normalized);

            if (this.GetComponent<Rigidbody2D>().angularVelocity < -15000 || this.GetComponent<Rigidbody2D>().angularVelocity > 15000)
            {
                BurnOut();
            }
        }
    }

    private void BurnOut()
    {
        // The flag is set before the spin is zeroed, so any further ink entries handled in the
        // same loop are already ignored.
        burnOut = true;
        this.GetComponent<Rigidbody2D>().angularVelocity = 0;
        StartCoroutine(BurnOutTimer());
    }

    IEnumerator BurnOutTimer()
    {
        yield return new WaitForSeconds(2);

        burnOut = false;
    }

    /// <summary>
    /// The button's parent name decides which flag array is used. A YellowBar parent reads its
    /// index from the third underscore field into GameEngine.bCloneBars; any other parent reads it
    /// from the second field into bCloneCount. The CreateClone result is written back, so once it
    /// is true that button spawns no more clones.
    /// </summary>
    private void CloneTrigger(Transform col)
    {
        string[] name = col.gameObject.transform.parent.name.Split('_');
        if (name[0].Equals("YellowBar(Clone)"))
        {
            // int.Parse throws if this field is missing or not an integer, so these parent names
            // must carry a numeric index at this position.
            int num = int.Parse(name[2]);
            GameEngine.bCloneBars[num] = CreateClone(GameEngine.bCloneBars[num]);
        }
        else
        {
            int num = int.Parse(name[1]);
            GameEngine.bCloneCount[num] = CreateClone(GameEngine.bCloneCount[num]);
        }
    }

    /// <summary>
    /// Returns true unchanged when the button was already used. Otherwise a clone is spawned only
    /// if clones remain and the game has started, and nCloneMax drops by one. With nCloneMax at 1,
    /// the first fresh button spawns a clone and leaves 0. The next fresh button returns false, so
    /// its flag stays false and it can fire again on a later contact.
    /// </summary>
    private bool CreateClone(bool bValid)
    {
        if (bValid == true)
        {
            return true;
        }
        //게임 시작, 트리거가 비활성화된 상황에서만
        if ((bValid == false) && GameEngine.nCloneMax > 0 && GameEngine.bGameStart) 
        {
            GameObject clone;
            clone = (GameObject)Instantiate(Clone, new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, 0), Quaternion.identity);

            if (Global.isSFX)
            {
                Global.SFX.PlayOneShot(SoundManager.audioResource[23]);
            }

            // Layer 8 is what every other method checks to treat an instance as a clone.
            clone.layer = 8;
            // The spin, velocity, gravity scale and drag are copied so that the clone carries on
            // with the fox's current motion from the same spot.
            clone.GetComponent<Rigidbody2D>().angularVelocity = this.GetComponent<Rigidbody2D>().angularVelocity;
            clone.GetComponent<Rigidbody2D>().velocity = this.GetComponent<Rigidbody2D>().velocity;
            clone.GetComponent<Rigidbody2D>().gravityScale = this.GetComponent<Rigidbody2D>().gravityScale;
            clone.GetComponent<Rigidbody2D>().drag = this.GetComponent<Rigidbody2D>().drag;
            // The name PlayerClone does not have Player(Clone) as its first field, so clones never
            // look up ringEffect in Start.
            clone.name = "PlayerClone";
            GameEngine.gMapObjects.Add(clone);

            GameEngine.nCloneMax--;

            Data.SaveData("ClonesCreated");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records the star's instance ID once in GameEngine.nStars and picks a sound by the resulting
    /// count. The first, second and third stars each get their own clip, and any further stars get
    /// none.
    /// </summary>
    private void AcquireStar(Transform col)
    {
        Instantiate(StarGetEffect, col.gameObject.transform.position, Quaternion.identity);

        //Data
        Data.SaveData("StarsCollected");
        if (col.gameObject != null)
        {
            // The Contains check keeps a star from counting twice if it is handled again before
            // Destroy, which waits until the end of the frame, takes effect.
            if (!GameEngine.nStars.Contains(col.gameObject.GetInstanceID()))
            {
                GameEngine.nStars.Add(col.gameObject.GetInstanceID());
            }

            switch (GameEngine.nStars.Count)
            {
                case 1:
                    if (Global.isSFX)
                    {
                        Global.SFX.PlayOneShot(SoundManager.audioResource[38]);
                    }
                    break;
                case 2:
                    if (Global.isSFX)
                    {
                        Global.SFX.PlayOneShot(SoundManager.audioResource[39]);
                    }
                    break;
                case 3:
                    if (Global.isSFX)
                    {
                        Global.SFX.PlayOneShot(SoundManager.audioResource[40]);
                    }
                    break;
            }
            Destroy(col.gameObject);
        }
    }


    /// <summary>
    /// Only the player, on an enter event and in one of the three play modes, finishes the stage.
    /// Clones and stay events touching the goal do nothing.
    /// </summary>
    private void EnterGoal(int type)
    {
        //골 닿을 시 골인 (플레이어)
        if (this.transform.gameObject.layer == 10 && type == 1 && (Global.nMode.Equals(Global.Mode.Normal)
            | Global.nMode.Equals(Global.Mode.MapEditor_Play) | Global.nMode.Equals(Global.Mode.CustomMap_Play)))
        {
            //우측 하단 재도전 버튼 삭제
            gameEngine.playPhaseRetry.enabled = false;

            //Background Audio Setting
            GameEngine.audiosource.loop = false;

            Instantiate(GoalEffect, this.transform.gameObject.transform.position, Quaternion.identity);
            if (Global.isSFX)
            {
                Global.SFX.PlayOneShot(SoundManager.audioResource[34]);
            }
            // The fox and its fire are hidden before GameEngine is told the stage is clear.
            // stageClear also makes each remaining clone remove itself in CheckAlive on its next
            // physics step.
            this.gameObject.SetActive(false);
            GameEngine.Fox_Fire.SetActive(false);

            //게임 클리어 결과 출력
            GameEngine.stageClear = true;
            gameEngine.ClearResult();
            gameEngine.StageClear();
        }
    }

    /// <summary>
    /// On an enter event, a portal whose name has more than two fields moves the fox to the
    /// position in its third and fourth underscore fields, parsed as floats. It then sets bWarped
    /// so that arriving inside another portal does not send the fox straight back. TriggerName
    /// remembers the sending portal: an exit from any other portal clears bWarped, while leaving
    /// the sending portal keeps the latch.
    /// </summary>
    private void Warp(Transform col, string[] name, int type)
    {
        //워프
        if (type == 1 && name.Length > 2 && !bWarped)
        {
            // A portal effect is left at both the starting position and the destination.
            Instantiate(PortalEffect, this.transform.gameObject.transform.position, Quaternion.identity);
            this.transform.position = new Vector3(
                float.Parse(name[2]),
                float.Parse(name[3]),
                0);
            timesincewarp = Time.frameCount;
            TriggerName = col.gameObject.name;
            Instantiate(PortalEffect, this.transform.gameObject.transform.position, Quaternion.identity);
            bWarped = true;
        }
        else if (type == -1 && TriggerName != col.gameObject.name)
        {
            bWarped = false;
        }
    }

    /// <summary>
    /// GameEngine.ToggleObject receives the pickup before Destroy is called. Destroy only takes
    /// effect at the end of the frame, so the object is still intact during that call.
    /// </summary>
    private void ToggleObject(Transform col, int num)
    {
        GameEngine.ToggleObject(num, col);
        Destroy(col.gameObject);
    }

    /// <summary>
    /// Enter adds the sphere once, and exit removes it and restores the level gravity scale even if
    /// other spheres are still held. ApplyGravity sets the scale back to zero on its next run for
    /// any spheres that remain. Stay events change nothing.
    /// </summary>
    private void TriggerGravity(Transform col, int type)
    {
        if (type == -1)
        {
            this.GetComponent<Rigidbody2D>().gravityScale = Global.activeLevel.fGravity;
            gravitySpheres.Remove(col.transform);
        }
        else if (type == 1 && !gravitySpheres.Exists(o => o.GetInstanceID() == col.transform.GetInstanceID()))
        {
            gravitySpheres.Add(col.transform);
        }
    }

    /// <summary>
    /// Each held sphere pulls with 100 / (1 + d) toward its centre, so at distance 3 the pull is
    /// 25. The gravity scale is zeroed inside the loop, so with no spheres it keeps whatever value
    /// it had.
    /// </summary>
    private void ApplyGravity()
    {
        foreach (Transform sphere in gravitySpheres)
        {
            this.GetComponent<Rigidbody2D>().gravityScale = 0;

            //블랙홀 인력 주기
            Vector2 myPos = (Vector2)transform.position;
            Vector2 triggerPos = (Vector2)sphere.transform.position;
            Vector2 dir = triggerPos - myPos;
            float distance = 1 / (1 + dir.magnitude);
            this.GetComponent<Rigidbody2D>().AddForce(distance * 100 * dir.normalized);
        }

        //보스 레드스타 활성 시 힘 가하기
        this.GetComponent<Rigidbody2D>().AddForce(redStarForce);
        // Reset after use, so ring pulls act only in the step in which their events were handled.
        redStarForce = Vector2.zero;
    }

    /// <summary>
    /// Spikes break on any touch, even by a clone or a shielded player. They are removed from
    /// gMapObjects, and the rest follows the same outcome rules as BlackStarCollision.
    /// </summary>
    private void SpikeCollision(Transform col)
    {
        Instantiate(SpikeBreak, col.gameObject.transform.position, Quaternion.identity);

        //스파이크 등록에서 삭제
        GameEngine.gMapObjects.Remove(col.gameObject);

        //스파이크 오브젝트 파괴
        Destroy(col.gameObject);

        //죽은 플레이어 클론일 경우
        if (transform.gameObject.layer == 8)
        {
            Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
            if (Global.isSFX)
            {
                Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
            }

            //클론 리스트에서 삭제
            GameEngine.gMapObjects.Remove(transform.gameObject);

            //클론 오브젝트 파괴
            Destroy(transform.gameObject);
        }
        else
        {
            if (GameEngine.bShield && bShieldAlive)        //폭탄 : 방어구가 활성화된 상태
            {
                shieldEffect.GetComponent<Animator>().SetTrigger("Damage");
                if (!bCrush)
                {
                    bCrush = true;
                    StartCoroutine(ShieldTimer());
                }
            }
            else
            {
                KillFox();
            }
        }
    }

    /// <summary>
    /// The bDead guard makes this run once even if several hazards or the bounds check hit in one
    /// step. It records the death and sets GameEngine.playerDeath, which makes clones remove
    /// themselves in CheckAlive. It then hides the fox and its fire and hands over to
    /// GameEngine.FailStage.
    /// </summary>
    private void KillFox()
    {
        if (bDead)
            return;
        // Background music looping is switched off, so the current track ends instead of
        // repeating.
        GameEngine.audiosource.loop = false;

        Data.SaveData("TotalDeaths");
        GameEngine.playerDeath = true;
        bDead = true;
        GameEngine.Fox_Fire.SetActive(false);
        Instantiate(DeathEffect, this.transform.gameObject.transform.position, Quaternion.identity);
        if (Global.isSFX)
        {
            Global.SFX.PlayOneShot(SoundManager.audioResource[24]);
        }
        this.gameObject.SetActive(false);

        gameEngine.FailStage();
    }

    /// <summary>
    /// After one second, the shield is cleared from both flags and its Shield child is hidden. A
    /// break effect is spawned at the fox's local position.
    /// </summary>
    IEnumerator ShieldTimer()
    {
        yield return new WaitForSeconds(1);

        if (bCrush == true)
        {
            bShieldAlive = false;
            GameEngine.bShield = false;
            this.transform.FindChild("Shield").gameObject.SetActive(GameEngine.bShield);
            Instantiate(shieldBreak, this.transform.localPosition, Quaternion.identity);
        }
    }

    /// <summary>
    /// The key's third name field indexes GameEngine.bBlueStar. The goal opens only when every
    /// entry is true after this one is set: with three keys, the third pickup plays the sound,
    /// starts the Transform animation and enables the goal's collider. An empty array counts as all
    /// true.
    /// </summary>
    private void AqcuireStarKey(Transform col, string[] name)
    {
        Instantiate(KeyGetEffect, col.gameObject.transform.position, Quaternion.identity);

        //스타키 활성
        GameEngine.bBlueStar[int.Parse(name[2])] = true;

        //골 해금
        bool goalOpen = true;
        foreach (bool star in GameEngine.bBlueStar)
        {
            goalOpen &= star;
        }

        if (goalOpen)
        {
            if (Global.isSFX)
            {
                Global.SFX.PlayOneShot(SoundManager.audioResource[35]);
            }
            GameEngine.GoalTrigger.GetComponent<Animator>().SetTrigger("Transform");
            GameEngine.GoalTrigger.GetComponent<CircleCollider2D>().enabled = true;
        }
        Destroy(col.gameObject);
    }

    /// <summary>
    /// Caps speed at 70 without changing direction, so (60, 60), about 84.9, becomes about (49.5,
    /// 49.5). Static bodies, used in map editor edit mode, are skipped.
    /// </summary>
    private void MaxSpeed()
    {
        if (rg.bodyType != RigidbodyType2D.Static)
        {
            rg.velocity = Vector3.ClampMagnitude(rg.velocity, 70f);
        }
    }

    /// <summary>
    /// The alive box runs from -5.5 to fBoundOffset in x and from -21.5 to 20 in y, edges included.
    /// The player dies through KillFox when it leaves the box. A clone is deactivated with an
    /// effect when it leaves, or while still inside once the stage is cleared or the player has
    /// died.
    /// </summary>
    private void CheckAlive()
    {
        //플레이어
        if (this.gameObject.layer == 10)
        {
            if (gameObject.transform.position.x < -5.5f
            || gameObject.transform.position.x > fBoundOffset
            || gameObject.transform.position.y < -21.5f
            || gameObject.transform.position.y > 20f)
            {
                KillFox();
            }
        }

        //클론
        else
        {
            //범위 내
            if (gameObject.transform.position.x >= -5.5f
            && gameObject.transform.position.x <= fBoundOffset
            && gameObject.transform.position.y >= -21.5f
            && gameObject.transform.position.y <= 20f)
            {
                //골인했다면
                if (GameEngine.stageClear)
                {
                    Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
                    if (Global.isSFX)
                    {
                        Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
                    }
                    this.gameObject.SetActive(false);
                }

                //플레이어 사망 시
                else if (GameEngine.playerDeath == true)
                {
                    Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
                    if (Global.isSFX)
                    {
                        Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
                    }
                    this.gameObject.SetActive(false);
                }
            }
            //범위 밖
            else
            {
                Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
                if (Global.isSFX)
                {
                    Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
                }
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then makes the body kinematic and turns ring emission on.
    /// ringEffect must already have been found in Start.
    /// </summary>
    IEnumerator StartMoving()
    {
        Debug.Log("Start Moving");
        yield return new WaitForEndOfFrame();

        rg.isKinematic = true;
        ringEffect.enableEmission = true;
    }

    /// <summary>
    /// Before the game starts, the player body is put to sleep and the ring is shown. In play modes
    /// the collider also stays off until the start, so nothing can be touched while waiting. The
    /// map editor modes leave the collider as it is.
    /// </summary>
    private void PlayerStatus()
    {
        if (this.gameObject.layer == 10)
        {
            if (Global.nMode.Equals(Global.Mode.Normal) | Global.nMode.Equals(Global.Mode.MapEditor_Play) | Global.nMode.Equals(Global.Mode.CustomMap_Play))
            {
                if (!GameEngine.bGameStart)
                {
                    rg.Sleep();
                    this.transform.GetComponent<CircleCollider2D>().enabled = false;
                    ringEffect.enableEmission = true;
                }
                else
                {
                    this.transform.GetComponent<CircleCollider2D>().enabled = true;
                    ringEffect.enableEmission = false;
                }
            }
            else if (Global.nMode.Equals(Global.Mode.MapEditor_New) | Global.nMode.Equals(Global.Mode.MapEditor_Edit) | Global.nMode.Equals(Global.Mode.MapEditor_Edit_Camera))
            {
                if (!GameEngine.bGameStart)
                {
                    rg.Sleep();
                    ringEffect.enableEmission = true;
                }
                else
                {
                    ringEffect.enableEmission = false;
                }
            }
        }

        //Ink Skin : 화살 UI 방향 지정
        if (Global.nSelectedSkin == (int)Global.Skin.Ink)
        {
            // The CloudParticle angle follows the body rotation plus 45, mirrored for a flipped
            // fox. At z = 30, a flipped fox gets 75 and an unflipped one gets 15.
            if (this.transform.localScale.x < 0)
            {
                this.transform.FindChild("CloudParticle").transform.localEulerAngles =
                    new Vector3(0, 0, this.gameObject.transform.eulerAngles.z + 45);
            }
            else if (this.transform.localScale.x >= 0)
            {
                this.transform.FindChild("CloudParticle").transform.localEulerAngles =
                    new Vector3(0, 0, this.gameObject.transform.eulerAngles.z * -1 + 45);
            }
        }

        //Prevent vibrate when star status
        if (this.gameObject.GetComponent<Rigidbody2D>().angularVelocity >= -1 && this.gameObject.GetComponent<Rigidbody2D>().angularVelocity <= 1 && this.gameObject.GetComponent<Rigidbody2D>().velocity == Vector2.zero & GameEngine.bGameStart)
        {
            // The fox counts as stopped only when its spin is within ±1 and its velocity is
            // exactly zero after the start. Any motion clears bStop, bSit and bTransform and
            // restarts the three-second sit countdown.
            bStop = true;
        }
        else
        {
            // If the fox was sitting and starts moving, FoxTransformPose plays a roll whose
            // TransformSkin event swaps the skin.
            if (bSit && bStop)
            {
                FoxTransformPose();
            }
            bTransform = false;
            bStop = false;
            bSit = false;
            sitTimer = 3;
        }
    }

    /// <summary>
    /// The first call for the player plays Rolling, or SwimRolling on terrain codes 3, 4, 8 and 9,
    /// and sets bStartPose. Later calls only roll out of the sit or swim animations. Each call
    /// subscribes FoxTransformSkin to the Spine event stream, where the TransformSkin event does
    /// the actual skin change.
    /// </summary>
    public void FoxTransformPose()
    {
        //Start Pose
        if (!bStartPose && this.gameObject.layer == 10)
        {
            if (Global.activeLevel.nTerrain == 3 | Global.activeLevel.nTerrain == 4 | Global.activeLevel.nTerrain == 8 | Global.activeLevel.nTerrain == 9)
            {
                spineAnim.state.SetAnimation(0, "SwimRolling", false);
            }
            else
            {
                spineAnim.state.SetAnimation(0, "Rolling", false);
            }

            spineAnim.AnimationState.Event += FoxTransformSkin;
            bStartPose = true;
        }
        else if (bStartPose)
        {
            if (spineAnim.AnimationName == "SitIdle" | spineAnim.AnimationName == "Sit")
            {
                spineAnim.state.SetAnimation(0, "SitRolling", false);
                spineAnim.AnimationState.Event += FoxTransformSkin;
            }
            else if (spineAnim.AnimationName == "Swim" | spineAnim.AnimationName == "RollingSwim")
            {
                spineAnim.state.SetAnimation(0, "SwimRolling", false);
                spineAnim.AnimationState.Event += FoxTransformSkin;
            }
        }
    }

    /// <summary>
    /// Runs on every Spine event while subscribed, but acts only on TransformSkin and only until
    /// bTransform is set. Movement in PlayerStatus clears bTransform again. It reloads the
    /// skeleton, then swaps the player between FoxParts and RollingFox, or a clone between Clone
    /// and RollingClone. For the Ink skin, the Particle and CloudParticle emissions swap along with
    /// it.
    /// </summary>
    void FoxTransformSkin(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "TransformSkin" && !bTransform)
        {
            spineAnim.skeletonDataAsset.Clear();
            spineAnim.Initialize(true);

            if (this.gameObject.layer == 10)
            {
                if (spineAnim.skeleton.Skin.Name == "FoxParts")
                {
                    if (Global.nSelectedSkin == (int)Global.Skin.Ink)
                    {
                        this.transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = true;
                        this.transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = false;
                    }
                    spineAnim.skeleton.SetSkin("RollingFox");
                    // SetSlotsToSetupPose makes the slots show the newly set skin's attachments at
                    // once.
                    spineAnim.skeleton.SetSlotsToSetupPose();
                    bTransform = true;
                }
                else if (spineAnim.skeleton.Skin.Name == "RollingFox")
                {
                    if (Global.nSelectedSkin == (int)Global.Skin.Ink)
                    {
                        this.transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = false;
                        this.transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = true;
                    }
                    spineAnim.skeleton.SetSkin("FoxParts");
                    spineAnim.skeleton.SetSlotsToSetupPose();
                    bTransform = true;
                }
            }
            else
            {
                if (spineAnim.skeleton.Skin.Name == "Clone")
                {
                    if (Global.nSelectedSkin == (int)Global.Skin.Ink)
                    {
                        this.transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = true;
                        this.transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = false;
                    }
                    spineAnim.skeleton.SetSkin("RollingClone");
                    spineAnim.skeleton.SetSlotsToSetupPose();
                    bTransform = true;
                }
                else if (spineAnim.skeleton.Skin.Name == "RollingClone")
                {
                    if (Global.nSelectedSkin == (int)Global.Skin.Ink)
                    {
                        this.transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = false;
                        this.transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = true;
                    }
                    spineAnim.skeleton.SetSkin("Clone");
                    spineAnim.skeleton.SetSlotsToSetupPose();
                    bTransform = true;
                }
            }
        }
    }

    /// <summary>
    /// Counts how long the fox has been stopped. After 3 seconds of continuous stop, Sit runs once
    /// and bSit blocks a repeat until movement resets it. This runs from FixedUpdate, so
    /// Time.deltaTime is the fixed step; at a step of 0.02 the countdown takes 150 steps.
    /// </summary>
    private void SitTimer()
    {
        if (bStop && !bSit)
        {
            sitTimer -= Time.deltaTime;

            if (sitTimer <= 0)
            {
                Sit();
                bSit = true;
                sitTimer = 3;
            }
        }
    }

    /// <summary>
    /// The player reloads its skeleton and takes the FoxParts skin, while a clone takes the Clone
    /// skin without a reload. Both play Sit and then loop SitIdle, or on terrain codes 3, 4, 8 and
    /// 9 play RollingSwim and then loop Swim. For the Ink skin, Particle emission is turned off and
    /// CloudParticle emission on.
    /// </summary>
    private void Sit()
    {
        if (this.gameObject.layer == 10)
        {
            if (Global.nSelectedSkin == (int)Global.Skin.Ink)
            {
                this.transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = false;
                this.transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = true;
            }
            spineAnim.skeletonDataAsset.Clear();
            spineAnim.Initialize(true);
            spineAnim.skeleton.SetSkin("FoxParts");
            spineAnim.skeleton.SetSlotsToSetupPose();

            if (Global.activeLevel.nTerrain == 3 | Global.activeLevel.nTerrain == 4 | Global.activeLevel.nTerrain == 8 | Global.activeLevel.nTerrain == 9)
            {
                spineAnim.state.SetAnimation(0, "RollingSwim", false);
                spineAnim.state.AddAnimation(0, "Swim", true, 0);
            }
            else
            {
                spineAnim.state.SetAnimation(0, "Sit", false);
                spineAnim.state.AddAnimation(0, "SitIdle", true, 0);
            }
        }
        else
        {
            if (Global.nSelectedSkin == (int)Global.Skin.Ink)
            {
                this.transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = false;
                this.transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = true;
            }
            spineAnim.skeleton.SetSkin("Clone");
            spineAnim.skeleton.SetSlotsToSetupPose();

            if (Global.activeLevel.nTerrain == 3 | Global.activeLevel.nTerrain == 4 | Global.activeLevel.nTerrain == 8 | Global.activeLevel.nTerrain == 9)
            {
                spineAnim.state.SetAnimation(0, "RollingSwim", false);
                spineAnim.state.AddAnimation(0, "Swim", true, 0);
            }
            else
            {
                spineAnim.state.SetAnimation(0, "Sit", false);
                spineAnim.state.AddAnimation(0, "SitIdle", true, 0);
            }
        }

        //Ink Skin : 화살 UI 방향 지정
        if (this.transform.localScale.x < 0)
        {
            // The Spine child's local angle is set to cancel the body's rotation so that the
            // sitting pose is drawn upright. For a flipped fox the body angle is kept, because the
            // mirrored scale already inverts it; otherwise it is negated.
            spineAnim.transform.localEulerAngles =
                new Vector3(0, 0, this.gameObject.transform.eulerAngles.z);
        }
        else if (this.transform.localScale.x >= 0)
        {
            spineAnim.transform.localEulerAngles =
                new Vector3(0, 0, this.gameObject.transform.eulerAngles.z * -1);
        }
    }
}

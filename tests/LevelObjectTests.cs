/*
 * Plays hand-built levels in the running game and checks how each placed object acts on the fox.
 * It also checks the link map and the rules for bricks, revive stars and warps. Each played test
 * builds a Level_EX with NewLevel, opens it with OpenLevel and starts play with Play; objects met
 * before Play do not react, and the brick test relies on this. No physics contacts are simulated:
 * FoxEnters and FoxHits deliver the trigger or collision message by hand and then run one frame.
 * Placed objects are found by prefab-name prefix in GameEngine.gMapObjects, and every test that
 * boots ends by asserting that no exception was recorded.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace StellarFox.Tests
{
    /// <summary>Job 8: the level objects that GameEngine.PlaceObject builds, met by the fox as the engine reports it.</summary>
    public class LevelObjectTests : World
    {
        // a chapter-2 stage as the level select starts it: GameScene on the level, the title card tapped away
        static GameEngine OpenLevel(Level_EX level)
        {
            // The level reaches the game through Choose before GameScene opens. Five frames then
            // let the engine exist and the title card come up before the card is tapped away.
            Choose(2, 2, level);
            Open("GameScene");
            Engine.Run(5);
            GameObject.Find("LoadingFrame").GetComponent<UIButton>().OnClick();
            Engine.RunSeconds(1.1f);                         // the card fades away
            return GameEngine.engine;
        }

        /// <summary>
        /// TogglePlay starts the stage, and the frame after it lets the change take effect. Objects
        /// touched before this call stay inert; the brick test hits a brick first to show this.
        /// </summary>
        static void Play(GameEngine engine)
        {
            engine.TogglePlay();
            Engine.Frame();
        }

        /// <summary>
        /// Every test level starts from Init's default grid with two objects: a type-0 object,
        /// found later as Player(Clone)_0, at (4, 10), and a type-2 object at (40, 10). The brick
        /// test finds a Goal(Clone) in a level that holds only these and its bricks.
        /// </summary>
        static Level_EX NewLevel()
        {
            var level = new Level_EX();
            level.Init();
            level.addObject(4, 10, 0);
            level.addObject(40, 10, 2);
            return level;
        }

        /// <summary>
        /// A placed object is named after its prefab clone plus an underscore and its type, as the
        /// _69, _79 and _80 names below show. So the type-0 object is the fox, Player(Clone)_0.
        /// </summary>
        static GameObject Fox => GameObject.Find("Player(Clone)_0");
        /// <summary>
        /// Returns the first live object whose name starts with the prefix, and First throws if
        /// none matches. The null check skips entries destroyed earlier in the test, which Unity's
        /// overloaded == reports as null.
        /// </summary>
        static GameObject Placed(string prefix) => GameEngine.gMapObjects.First(g => g != null && g.name.StartsWith(prefix));

        // the engine reports the fox entering an object's trigger / hitting its collider to both of them; then a frame runs
        static void FoxEnters(GameObject obj, string message = "OnTriggerEnter2D")
        {
            // Each side gets the other side's collider as the argument, as a physics contact would
            // give it. DontRequireReceiver stops an object with no handler for the message from
            // raising an error. Passing OnTriggerExit2D replays the fox leaving instead of
            // entering.
            Fox.SendMessage(message, obj.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
            obj.SendMessage(message, Fox.GetComponent<CircleCollider2D>(), SendMessageOptions.DontRequireReceiver);
            Engine.Frame();
        }
        static void FoxHits(GameObject obj)
        {
            // The OnCollisionEnter2D handlers take a collision rather than a bare collider, so a
            // Collision2D is built around the other side's collider.
            Fox.SendMessage("OnCollisionEnter2D", new Collision2D(obj.GetComponent<Collider2D>()), SendMessageOptions.DontRequireReceiver);
            obj.SendMessage("OnCollisionEnter2D", new Collision2D(Fox.GetComponent<CircleCollider2D>()), SendMessageOptions.DontRequireReceiver);
            Engine.Frame();
        }
        /// <summary>
        /// Turns a world point into the screen point that the faked Input expects, so a stroke can
        /// be drawn at known world coordinates.
        /// </summary>
        static Vector3 ScreenAt(Vector3 p) => Camera.main.WorldToScreenPoint(p);

        [Fact]
        public void LevelObjectsActOnTheFoxInAPlayedLevel()
        {
            Boot();
            var level = NewLevel();
            int orb = level.addObject(10, 9, 62);
            int jet = level.addObject(12, 10, 58);
            // Each object is named by its {x, y, id} triple, and linking the two makes this orb
            // act on this jet. The six objects added after them are each found again by prefab
            // name further down.
            level.LinkObjects(new[] { 10, 9, orb }, new[] { 12, 10, jet });
            level.addObject(20, 9, 55);
            level.addObject(21, 9, 56);
            level.addObject(22, 9, 57);
            level.addObject(23, 9, 74);
            level.addObject(25, 9, 22);
            level.addObject(26, 9, 3);
            var engine = OpenLevel(level);

            // The foxfire particle emission shows whether drawing is going on: off at rest, on
            // once drag frames arrive, and off again after release.
            var fire = GameEngine.FoxFire.GetComponent<ParticleSystem>();
            Assert.False(fire.enableEmission);
            // A press and two moves, one frame each, drag from world (2, -5) to (6, -5).
            Input.PressMouse(ScreenAt(new Vector3(2, -5))); Engine.Frame();
            Input.MoveMouse(ScreenAt(new Vector3(4, -5))); Engine.Frame();
            Input.MoveMouse(ScreenAt(new Vector3(6, -5))); Engine.Frame();
            Assert.True(fire.enableEmission);                                   // the foxfire sparks while a stroke is drawn
            Input.ReleaseMouse(ScreenAt(new Vector3(6, -5))); Engine.Frame();
            Assert.False(fire.enableEmission);
            var strokeCanvas = Scene<StrokeCanvas>();                           // the stroke-to-sprite experiment
            var trail = Scene<InkTest>().GetComponent<TrailRenderer>();
            // StrokeCanvas draws through a child camera whose target texture is the canvas's own
            // render texture rt.
            Assert.Same(strokeCanvas.rt, strokeCanvas.GetComponentInChildren<Camera>().targetTexture);
            // The dot lands at the end of the first stroke list, gStrokes[0]. It takes the _0
            // suffix and layer 8, the same layer the split-off clone gets at the end of this test.
            strokeCanvas.DrawStroke(new Vector3(7, -5), 3);                     // a yellow dot joins the stroke just drawn
            var dot = GameEngine.gStrokes[0].Last();
            Assert.Equal(("YellowInk(Clone)_0", 8), (dot.name, dot.layer));
            Assert.Equal(16, trail.sortingOrder);

            Play(engine);
            var rb = Fox.GetComponent<Rigidbody2D>();
            var waterJet = Placed("WaterJetHorizontalRight(Clone)");
            FoxEnters(waterJet.transform.Find("JetTrigger").gameObject);       // the jet pushes the fox away from it
            // Entering the jet's JetTrigger child sets a negative x velocity on the fox and a
            // gravity scale of 0.
            Assert.True(rb.velocity.x < 0);
            Assert.Equal(0, rb.gravityScale);
            FoxHits(Placed("WaterOrb(Clone)"));                                // its orb switches it off
            // When switched off, the jet's own BoxCollider2D is disabled and the collider of its
            // JetTriggerOff child is enabled in its place.
            Assert.False(waterJet.GetComponent<BoxCollider2D>().enabled);
            Assert.True(waterJet.transform.Find("JetTriggerOff").GetComponent<BoxCollider2D>().enabled);

            FoxEnters(Placed("Magnet(Clone)"));
            FoxEnters(Placed("Shield(Clone)"));
            FoxEnters(Placed("RestoreGravity(Clone)"));
            // All three pickups take effect together: the magnet and shield flags are set and the
            // shield is alive. Physics2D.gravity.y is then checked to three decimals against
            // +9.81.
            Assert.True(GameEngine.bMagnet && GameEngine.bShield && Player.bShieldAlive);
            Assert.Equal(9.81f, Physics2D.gravity.y, 3);                        // gravity turned upside down
            var star = Placed("Star(Clone)");
            var magnet = Fox.GetComponent<Player>().magnetEffect;
            // far is the distance from the star to the magnet before the field acts. Once the
            // magnet's trigger is told of the star and 30 frames run, the star must be more than
            // 0.5 units closer.
            float far = Vector3.Distance(star.transform.position, magnet.transform.position);
            magnet.SendMessage("OnTriggerEnter2D", star.GetComponent<Collider2D>());
            Engine.Run(30);                                                     // the magnet field draws the star in
            Assert.True(Vector3.Distance(star.transform.position, magnet.transform.position) < far - 0.5f);

            // Zeroing the velocity first means any positive x afterwards comes from the sphere and
            // not from the jet's earlier push.
            rb.velocity = Vector2.zero;
            FoxEnters(Placed("GravitySphere(Clone)"));                         // the gravity ball pulls the fox to it
            // One more frame runs, on top of the one FoxEnters runs, before the velocity is read.
            Engine.Frame();
            Assert.True(rb.velocity.x > 0);

            FoxEnters(Placed("YellowBar(Clone)").transform.Find("YellowTrigger").gameObject);   // a clone splits off
            // After the split, nCloneMax reads 2 and the clone is the object named PlayerClone, on
            // layer 8.
            Assert.Equal(2, GameEngine.nCloneMax);
            Assert.Equal(8, GameObject.Find("PlayerClone").layer);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TriggerMapGroupsLinkedObjectsUnderTheirTriggerByIdAndByType()
        {
            var map = new TriggerMap();
            GameObject orbA = new GameObject("orbA"), orbB = new GameObject("orbB"), jet1 = new GameObject("jet1"),
                jet2 = new GameObject("jet2"), jet3 = new GameObject("jet3"), black1 = new GameObject("black1"), black2 = new GameObject("black2");
            // add(obj, id, isTrigger) files objects under a link id. The entry added with true is
            // the trigger itself and stays out of getList, which keeps the false entries in the
            // order they were added. jet1 is listed even though it was added before its trigger.
            map.add(jet1, 5, false);                    // a jet placed before its orb
            map.add(orbA, 5, true);
            map.add(jet2, 5, false);
            map.add(orbB, 6, true);
            map.add(jet3, 6, false);
            // The overload add(obj, -1, type, false) files objects by type instead, and
            // getTriggerbyType reads them back.
            map.add(black1, -1, 81, false);
            map.add(black2, -1, 81, false);

            Assert.Equal(new[] { jet1, jet2 }, map.getTrigger(5).getList());
            Assert.Equal(new[] { jet3 }, map.getTrigger(6).getList());
            // An id or type that was never added gives null, not an empty group.
            Assert.Null(map.getTrigger(7));
            Assert.Equal(new[] { black1, black2 }, map.getTriggerbyType(81).getList());
            Assert.Null(map.getTriggerbyType(82));
            // Clear empties both the id lookup and the type lookup.
            map.Clear();
            Assert.Null(map.getTrigger(5));
            Assert.Null(map.getTriggerbyType(81));
        }

        [Fact]
        public void ReviveStarRevivesEveryBlackStarAndARevivedOneIsCollected()
        {
            Boot();
            var level = NewLevel();
            // The two type-69 objects become DeathStar(Clone) objects. Each holds a Star(Clone)_69
            // child that starts inactive.
            level.addObject(10, 9, 69);
            level.addObject(12, 9, 69);
            level.addObject(14, 9, 81);
            Play(OpenLevel(level));
            var blackStars = GameEngine.gMapObjects.Where(g => g.name.StartsWith("DeathStar(Clone)")).ToList();
            Assert.All(blackStars, b => Assert.False(b.transform.Find("Star(Clone)_69").gameObject.activeSelf));

            var reviveStar = Placed("ReviveStar(Clone)");
            // Entering the revive star sets every black star to type 1: its BlackStar_69 child
            // hides and its Star(Clone)_69 child shows.
            FoxEnters(reviveStar);
            Assert.All(blackStars, b =>
            {
                Assert.Equal(1, b.GetComponent<BlackStar>().type);
                Assert.False(b.transform.Find("BlackStar_69").gameObject.activeSelf);
                Assert.True(b.transform.Find("Star(Clone)_69").gameObject.activeSelf);
            });
            Assert.True(reviveStar == null);                                    // used up

            var revived = blackStars[0].transform.Find("Star(Clone)_69").gameObject;
            FoxEnters(revived);
            // The extra frame lets the destroy of the collected star finish before the == null
            // check, because Unity removes destroyed objects only after the current update. nStars
            // then holds exactly one entry.
            Engine.Frame();
            Assert.Single(GameEngine.nStars);
            Assert.True(revived == null);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CrackedBricksBreakOnTheSecondHitAndBurningOnesOnTheFirst()
        {
            Boot();
            var level = NewLevel();
            // Types 79 and 80 both build BrickCracked(Clone), and only the name suffix tells them
            // apart. Type 79 starts showing Crack1 and type 80 starts showing Crack2.
            level.addObject(10, 11, 79);
            level.addObject(11, 11, 80);
            var engine = OpenLevel(level);
            var bricks = GameEngine.gMapObjects.Where(g => g.name.StartsWith("BrickCracked(Clone)")).ToList();
            GameObject cracked = bricks.Single(b => b.name.EndsWith("_79")), burning = bricks.Single(b => b.name.EndsWith("_80"));
            Assert.True(cracked.transform.Find("Crack1").GetComponent<SpriteRenderer>().enabled);
            Assert.True(burning.transform.Find("Crack2").GetComponent<SpriteRenderer>().enabled);

            FoxHits(cracked);                                                   // before Play nothing breaks
            // type stays 0 because the hit before Play was not counted, so the cracked brick still
            // needs two fox hits once play has started.
            Assert.Equal(0, cracked.GetComponent<BrickCrack>().type);
            Play(engine);
            // A collision that reports the Goal's collider leaves the brick untouched.
            cracked.SendMessage("OnCollisionEnter2D", new Collision2D(Placed("Goal(Clone)").GetComponent<Collider2D>()));
            Engine.Frame();                                                     // only the fox or a clone cracks it
            Assert.Equal(0, cracked.GetComponent<BrickCrack>().type);

            // The first counted hit sets type 1 and swaps Crack1 for Crack2. The burning brick is
            // destroyed by its one hit, and a second counted hit destroys the cracked brick.
            FoxHits(cracked);
            Assert.Equal(1, cracked.GetComponent<BrickCrack>().type);
            Assert.False(cracked.transform.Find("Crack1").GetComponent<SpriteRenderer>().enabled);
            Assert.True(cracked.transform.Find("Crack2").GetComponent<SpriteRenderer>().enabled);
            FoxHits(burning);
            Assert.True(burning == null);
            FoxHits(cracked);
            Assert.True(cracked == null);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void WarpsSendTheFoxToTheExitLinkedToThatEntranceOnceUntilItLeavesTheExit()
        {
            Boot();
            var level = NewLevel();
            // Entrances are type 14 and exits are type 15. The pairs a–b and c–d are linked by id
            // and grid cell, and the third entrance gets no link.
            int a = level.addObject(10, 9, 14), b = level.addObject(20, 5, 15);
            int c = level.addObject(12, 9, 14), d = level.addObject(30, 3, 15);
            level.addObject(14, 9, 14);                                         // an entrance with no exit
            level.AddWarpLink(a, 10, 9, b, 20, 5);
            level.AddWarpLink(c, 12, 9, d, 30, 3);
            Play(OpenLevel(level));
            var entrances = GameEngine.gMapObjects.Where(g => g.name.StartsWith("WarpEnter(Clone)")).ToList();
            // A linked entrance's name gains its exit's world position: grid (20, 5) shows as
            // 16_-3 and grid (30, 3) as 26_-1, which fits x − 4 and 2 − y. The unlinked entrance
            // keeps the bare _14, and the order follows placement.
            Assert.Equal(new[] { "WarpEnter(Clone)_14_16_-3", "WarpEnter(Clone)_14_26_-1", "WarpEnter(Clone)_14" }, entrances.Select(e => e.name));

            // Entering a linked entrance puts the fox exactly on its exit's world position.
            FoxEnters(entrances[0]);
            Assert.Equal(new Vector3(16, -3, 0), Fox.transform.position);
            FoxEnters(entrances[0], "OnTriggerExit2D");                         // leaving the entrance just used does not re-arm it
            // While the warp is not re-armed, entering the second linked entrance leaves the fox
            // where it is.
            FoxEnters(entrances[1]);
            Assert.Equal(new Vector3(16, -3, 0), Fox.transform.position);
            // Placed returns the first WarpOut in gMapObjects, so this exit event and the one
            // below go to the same object.
            FoxEnters(Placed("WarpOut(Clone)"), "OnTriggerExit2D");             // leaving the exit does
            FoxEnters(entrances[1]);
            Assert.Equal(new Vector3(26, -1, 0), Fox.transform.position);

            FoxEnters(Placed("WarpOut(Clone)"), "OnTriggerExit2D");
            // With the warp re-armed, the entrance that has no exit still leaves the fox in place.
            FoxEnters(entrances[2]);
            Assert.Equal(new Vector3(26, -1, 0), Fox.transform.position);
            Assert.Empty(Engine.Exceptions);
        }
    }
}

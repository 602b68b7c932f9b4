/*
 * Checks Level_EX, the level model, with no scene booted. It covers saving and reloading through
 * Level_IO and loading a shipped stage. It covers the grid rules for adding, moving, replacing and
 * removing objects, and how warp links and object links follow those changes. It also covers
 * NMath_CR's curve fitting of a drawn stroke. Objects are addressed by grid cell plus type or id,
 * and each link stores its partner's id, cell and type, which every move, replace and removal has
 * to keep in step.
 */
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace StellarFox.Tests
{
    public class LevelTests : World
    {
        [Fact]
        public void SavedLevelReadsBackWithObjectsAndWarpLinks()
        {
            var level = new Level_EX();
            level.Init();
            int fox = level.addObject(4, 10, 0);
            int warpIn = level.addObject(10, 10, 14);
            int warpOut = level.addObject(25, 5, 15);
            level.AddWarpLink(warpIn, 10, 10, warpOut, 25, 5);
            int orb = level.addObject(16, 9, 62);
            int jet = level.addObject(18, 10, 58);
            level.LinkObjects(new[] { 16, 9, orb }, new[] { 18, 10, jet });

            // The test reads this save back from WIP.xml.
            Level_IO.SaveLevel(level, true);
            var back = (Level_EX)Level_IO.LoadLevel("WIP.xml");

            // A level built by Init and never resized reads back 45 wide and 23 high.
            Assert.Equal(45, back.width);
            Assert.Equal(23, back.height);
            Assert.Equal(0, back.FindObject_id(4, 10, fox).type);
            // GetWarpLink gives six ints: the entrance id, x and y, then the exit id, x and y.
            Assert.Equal(new[] { warpIn, 10, 10, warpOut, 25, 5 }, back.GetWarpLink(warpIn));
            var link = Assert.Single(back.FindObject_id(16, 9, orb).linkedObjects);
            // Each link entry keeps the partner's id, cell and type, so the orb's single entry
            // describes the jet.
            Assert.Equal((jet, 18, 10, 58), (link.id, link.x, link.y, link.type));
            // A cell that was never given an object reads back as null rather than as an empty
            // cell.
            Assert.Null(back.GetCell(0, 0));
        }

        [Fact]
        public void ShippedTutorialStageLoads()
        {
            // Both globals are set first because LoadLevel_Game is given only the stage name.
            Global.LevelType = 0;
            Global.selectedChapter = 1;
            var level = (Level_EX)Level_IO.LoadLevel_Game("1_1");
            Assert.True(level.PlayerExists());
            // The shipped stage holds a fox and a type-2 object at (27, 10).
            Assert.NotNull(level.FindObject_type(27, 10, 2));
        }

        [Fact]
        public void ObjectRulesKeepOnePerTypeAndFollowMovesAndRemovals()
        {
            var level = new Level_EX();
            level.Init();
            int a = level.addObject(1, 1, 14);
            Assert.Equal(-1, level.addObject(1, 1, 14));          // one of a type per cell
            // addObject returns the new id, or -1 when the object is refused. In a 45-wide grid x
            // runs from 0 to 44, so x = 45 is refused.
            Assert.Equal(-1, level.addObject(45, 1, 3));          // outside the grid
            int b = level.addObject(5, 5, 15);
            level.AddWarpLink(a, 1, 1, b, 5, 5);
            int orb = level.addObject(2, 2, 62);
            level.LinkObjects(new[] { 1, 1, a }, new[] { 2, 2, orb });

            // moveObject returns -2 when the target cell already holds that type, and 1 when the
            // move succeeds.
            Assert.Equal(-2, level.moveObject(1, 1, 2, 2, 62));   // target holds that type
            Assert.Equal(1, level.moveObject(5, 5, 7, 7, 15));
            // Moving the exit rewrites its end of the warp link from (5, 5) to (7, 7). Moving the
            // entrance next rewrites the orb's link entry to (3, 3).
            Assert.Equal(new[] { a, 1, 1, b, 7, 7 }, level.GetWarpLink(a));
            Assert.Equal(1, level.moveObject(1, 1, 3, 3, 14));
            Assert.Equal((3, 3), (level.FindObject_id(2, 2, orb).linkedObjects[0].x, level.FindObject_id(2, 2, orb).linkedObjects[0].y));

            // replaceObject changes the entrance's type from 14 to 15, and the linked orb's entry
            // follows the change.
            level.replaceObject(3, 3, 14, 15);
            Assert.Equal(15, level.FindObject_id(2, 2, orb).linkedObjects[0].type);

            // Removing the object drops the orb's link entry and leaves cell (3, 3) present but
            // empty.
            level.removeObject(3, 3, 15);
            Assert.Empty(level.FindObject_id(2, 2, orb).linkedObjects);
            Assert.Empty(level.GetCell(3, 3).Objects);

            // Widening to 46 makes column 45 valid. Shrinking back to 45 drops that column
            // together with its object.
            level.setWidth(46);
            level.addObject(45, 0, 3);
            level.setWidth(45);
            Assert.Null(level.GetCell(45, 0));
        }

        [Fact]
        public void DrawnStrokeStartsWhereTheFingerTouchedAndEndsWhereItLifted()
        {
            // Stack_DrawDots takes a point and a phase: 0 on touch, 2 for each drag point and 1 on
            // lift. It returns true when it has built a new Curve, whose rows are points and whose
            // column 0 is x.
            var cr = new NMath_CR();
            float lastX = 0;
            cr.Stack_DrawDots(new Vector3(0, 0), 0);
            // lastX keeps the last x of the most recent curve built during the drag.
            foreach (var x in new[] { 1.5f, 3f, 4.5f })
                if (cr.Stack_DrawDots(new Vector3(x, 0), 2)) lastX = (float)cr.Curve[cr.Curve.GetLength(0) - 1, 0];
            Assert.True(cr.Stack_DrawDots(new Vector3(6, 0), 1));
            int n = cr.Curve.GetLength(0);
            Assert.InRange(cr.Curve[0, 0], lastX - 0.2, lastX + 0.2);   // carries on where the drag's curve stopped
            Assert.InRange(cr.Curve[n - 1, 0], 5.5, 6.01);              // and reaches the release point

            // The second stroke starts with a new touch, so its curve starts at the new touch
            // point, 14, and does not carry on from the first stroke.
            cr.Stack_DrawDots(new Vector3(14, 0), 0);                   // a short one: touch, one drag, lift
            cr.Stack_DrawDots(new Vector3(15.5f, 0), 2);
            Assert.True(cr.Stack_DrawDots(new Vector3(16, 0), 1));
            n = cr.Curve.GetLength(0);
            Assert.InRange(cr.Curve[0, 0], 14, 14.2);
            Assert.InRange(cr.Curve[n - 1, 0], 15.5, 16.01);
        }
    }
}

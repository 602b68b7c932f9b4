/*
 * Holds an editable level grid plus level-wide settings such as ink amounts, clone count, gravity
 * and drag. The grid is addressed as layout[x].column[y]; each slot starts as null and gets a Cell
 * the first time something is placed there. Placed objects are MapObjects whose ids come from the
 * running objectcount counter. Add, move, replace and remove keep the two-way links between
 * objects consistent by visiting each partner's cell through the position stored in the link. Warp
 * objects (types 14 and 15) also have rows in nWarpTable, which are rewritten when a warp moves
 * and dropped when it is removed. Init must run first, because width and height start at 0 and
 * every bounds check fails until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Assets.Scripts
{
    public class Level_EX
    {
        #region attributes
        public int width { get; set; }
        public int height { get; set; }

        public int nCloneCount;  //clone counter
        public int nWeather;     //weather type
        public int nTerrain;     //terrain type
        public int objectcount = 0; //number of objects

        /// <summary>
        /// There are width Column entries, each holding height slots; a null slot means no Cell has
        /// been created there yet.
        /// </summary>
        public List<Column> layout = new List<Column>();  //level grid
        public int[] nInkAmount = new int[12]; //initial ink number
        public bool[] bActiveInk = new bool[12]; //available ink types
        public float fGravity = 1f;
        public float fDrag;
        public int nFoxDirection;
        public List<int[]> nWarpTable = new List<int[]>(); //elements 0-2 = entrance: id, x, y; elements 3-5 = exit: id, x, y;
        #endregion


        #region methods
        /// <summary>
        /// Gives all 12 ink types 3 uses and enables them, sets 3 clones, and appends 45 columns of
        /// 23 empty slots each.
        /// </summary>
        public void Init()
        {
            for (var c = 0; c < 12; ++c)
            {
                nInkAmount[c] = 3;
                bActiveInk[c] = true;
            }

            nCloneCount = 3;
            //makes the worksheet 45x23
            width = 45;
            height = 23;
            for (var x = 0; x < width; ++x)
            {
                layout.Add(new Column(height)); //add columns
            }
        }

        /// <summary>
        /// Widths below 45 are ignored. Growing appends columns of 23 slots. Shrinking works from
        /// the last column down to the new width; with 50 columns, setWidth(47) clears and removes
        /// columns 49 and 48.
        /// </summary>
        public void setWidth(int width)
        {
            if (width >= 45)
            {
                //if more columns
                if (width > layout.Count())
                {
                    for (var i = layout.Count(); i < width; i++)
                    {
                        layout.Add(new Column(23));
                    }
                }

                //if less columns
                else if (width < layout.Count())
                {
                    // this.width is only updated after this loop, so removeObject's bounds checks
                    // still accept the columns being cleared. Each object goes through
                    // removeObject so that links and warp rows held by objects in the surviving
                    // columns are cleaned up too.
                    for (var i = layout.Count() - 1; i >= width; i--)
                    {
                        for (var j = 0; j < height; j++)
                        {
                            Cell c = layout[i].column[j];
                            //clear objects first
                            if (c != null)
                            {
                                while (c.nObjectCount > 0)
                                {
                                    // Each removeObject call takes out the first object, so the
                                    // cell shrinks until nObjectCount reaches 0.
                                    var o = c.Objects[0];
                                    removeObject(i, j, o.type);
                                }
                            }
                        }
                        //then remove the row
                        layout.RemoveAt(i);
                    }
                }
                this.width = width;
            }
        }

        //add and remove object on map, return object id
        public int addObject(int x, int y, int type)
        {
            // Returns -1 when the target is out of range or the cell already has an object of this
            // type, so a cell holds at most one object per type.
            if(x >= width || y >= height)
            {
                return -1;
            }
            else
            {
                //if cell doesn't exist
                if (GetCell(x, y) == null)
                {
                    AddCell(x, y);
                }
                else
                {
                    if (layout[x].column[y].Objects.Exists(o => o.type == type))
                    {
                        return -1;
                    }
                }
            }
            // The id is taken before the counter increments, so ids keep rising (0, 1, 2, …)
            // unless SetObjectCount overwrites the counter.
            var o2 = new MapObject(objectcount, type);  //create an object with an id
            objectcount++;
            GetCell(x, y).Add(o2);
            return o2.id;
        }

        /// <summary>
        /// Changes the type while keeping the id. The link built here carries the old type, which
        /// lets each partner locate its link to this object and switch that link to new_type.
        /// </summary>
        public void replaceObject(int x, int y, int type, int new_type)
        {
           var o = FindObject_type(x, y, type);
            if (o != null)
            {
                var l = new Link(o.id, x, y, o.type);
                foreach (var lo in o.linkedObjects)
                {
                    FindObject_id(lo.x, lo.y, lo.id).ReplaceLink_type(l, new_type);
                }
                o.type = new_type;
            }
        }

        // 1 : success / 0 : not found / -1 : tar out of range / -2 : exist at target
        public int moveObject(int orig_x, int orig_y, int tar_x, int tar_y, int type)
        {
            if (tar_x >= width || tar_y >= height)
            {
                return -1;
            }
            else
            {
                //if cell doesn't exist
                if (GetCell(tar_x, tar_y) == null)
                {
                    AddCell(tar_x, tar_y);
                }
                else
                {
                    if (layout[tar_x].column[tar_y].Objects.Exists(o => o.type == type))
                    {
                        return -2;
                    }
                }
            }
            var o2 = FindObject_type(orig_x, orig_y, type); // selected object
            if (o2 != null)
            {
                // The object is attached to the target before it is detached from the source. Each
                // partner's link is then pointed at the new position so later FindObject_id
                // lookups search the right cell.
                GetCell(tar_x, tar_y).Add(o2);
                GetCell(orig_x, orig_y).Remove(o2);
                foreach (var lo in o2.linkedObjects)
                {
                    FindObject_id(lo.x, lo.y, lo.id).ReplaceLink_position(o2.id, tar_x, tar_y);
                }
                if (type == 14 || type == 15)
                {
                    ReplaceAllWarpLinks_position(o2.id, tar_x, tar_y);
                }
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// Does nothing when no object of the type is in the cell.
        /// </summary>
        public void removeObject(int x, int y, int type)
        {
            var d = FindObject_type(x, y, type);
            if (d != null)
            {
                //broadcast removal
                if(d.type == 14 | d.type == 15)
                {
                    // For a warp, this drops the first row that uses it as an entrance, then every
                    // row that uses it as an exit.
                    RemoveWarpLink(d.id);
                    nWarpTable.RemoveAll(r => r[3] == d.id);
                }

                var l = new Link(d.id, x, y, d.type);
                foreach (var lo in d.linkedObjects)
                {
                    // Each partner drops its link to this object before the object leaves its
                    // cell.
                    FindObject_id(lo.x, lo.y, lo.id).RemoveLink(l);
                }

                GetCell(x, y).Remove(d);
            }
        }

        //input: xy and id of two objects
        public void LinkObjects(int[] in_1, int[] in_2)
        {
            var o1 = FindObject_id(in_1[0], in_1[1], in_1[2]);
            var o2 = FindObject_id(in_2[0], in_2[1], in_2[2]);
            var l_1 = new Link(in_1[2], in_1[0], in_1[1], o1.type);
            var l_2 = new Link(in_2[2], in_2[0], in_2[1], o2.type);
            o1.AddLink(l_2);
            o2.AddLink(l_1);
        }

        public void UnLinkObjects(int[] in_1, int[] in_2)
        {
            var o1 = FindObject_id(in_1[0], in_1[1], in_1[2]);
            var o2 = FindObject_id(in_2[0], in_2[1], in_2[2]);
            var l_1 = new Link(in_1[2], in_1[0], in_1[1], o1.type);
            var l_2 = new Link(in_2[2], in_2[0], in_2[1], o2.type);
            o1.RemoveLink(l_2);
            o2.RemoveLink(l_1);
        }

        //returns the cell at a specified location
        public Cell GetCell(int x, int y)
        {
            // Returns null both outside the grid and for a slot that has no Cell yet. Negative
            // coordinates are not checked here, and List indexing throws on them.
            if (x < width && y < height)
            {
                var c = layout[x].column[y];
                return c;
            }
            return null;
        }

        //adds a cell at a specified location
        public void AddCell(int x, int y)
        {
            // Replaces any Cell already in the slot with a new empty one.
            if (x < width && y < height)
                layout[x].column[y] = new Cell();
        }

        //return object of unique id
        public MapObject FindObject_id(int x, int y, int id)
        {
            if (x < width && y < height)
            {
                // Single throws unless exactly one object in the cell has this id. An empty (null)
                // slot throws when Objects is read.
                var o = layout[x].column[y].Objects.Single(r => r.id == id);
                return o;
            }
            return null;
        }

        //return object of type in cell
        public MapObject FindObject_type(int x, int y, int type)
        {
            if (x < width && y < height)
            {
                // Returns the first object of the type, or null if there is none. Like
                // FindObject_id, it throws on a null slot.
                var o = layout[x].column[y].Objects.Find(r => r.type == type);
                return o;
            }
            return null;
        }

        //check if player exists
        public bool PlayerExists()
        {
            var exists = false;
            for (var i = 0; i < width; i++)
            {
                var col = layout[i];
                for (var j = 0; j < height; j++)
                {
                    var c = col.column[j];
                    if (c != null)
                    {
                        exists |= c.Objects.Exists(r => r.type == 0);
                    }
                }
            }
            return exists;
        }

        public void SetObjectCount(int c)
        {
            objectcount = c;
        }

        public void AddWarpLink(int entrance_id, int entrance_x, int entrance_y, int exit_id, int exit_x, int exit_y)
        {
            nWarpTable.Add(new int[] { entrance_id, entrance_x, entrance_y, exit_id, exit_x, exit_y });
        }
        
        //returns the position of warp link
        public int[] GetWarpLink(int entrance_id)
        {
            var r = nWarpTable.Find(o => o[0] == entrance_id);
            return r;
        }

        /// <summary>
        /// Removes only the first row with this entrance and returns that row's exit id, or -1 if
        /// none matched.
        /// </summary>
        public int RemoveWarpLink(int entrance_id)
        {
            var r = nWarpTable.Find(o => o[0] == entrance_id);
            if (r != null)
            {
                nWarpTable.Remove(r);
                return r[3];
            }
            return -1;
        }
        
        /// <summary>
        /// The returned arrays are the table's own rows, so editing them changes nWarpTable.
        /// </summary>
        public List<int[]> GetAllWarpLinks(int warp_id)
        {
            var r = new List<int[]>();
            foreach (var c in nWarpTable)
            {
                if ((c[0] == warp_id) | (c[3] == warp_id))
                {
                    r.Add(c);
                }
            }
            return r;
        }

        /// <summary>
        /// Rewrites rows in place. Because of the else-if, a row whose entrance and exit are both
        /// this id only has its entrance position updated.
        /// </summary>
        public void ReplaceAllWarpLinks_position(int warp_id, int x, int y)
        {
            foreach (var c in nWarpTable)
            {
                if(c[0] == warp_id)
                {
                    c[1] = x;
                    c[2] = y;
                }
                else if(c[3] == warp_id)
                {
                    c[4] = x;
                    c[5] = y;
                }
            }
        }

        #endregion
    }
    public class Column
    {
        #region attributes
        public List<Cell> column = new List<Cell>();
        #endregion

        #region methods
        public Column()
        {

        }

        /// <summary>
        /// Fills the column with height null slots; the parameterless constructor leaves it empty.
        /// </summary>
        public Column(int height)
        {
            for (var x = 0; x < height; x++) column.Add(null);
        }
        #endregion
    }
}

/*
 * Keeps the map objects standing on one grid cell in a list; Add appends without any type check,
 * so callers keep the one-of-each-type rule.
 */
using System.Collections.Generic;

namespace Assets.Scripts
{
    public class Cell
    {
        #region attributes
        public List<MapObject> Objects = new List<MapObject>();  //objects in this cell, one of each type
        public int nObjectCount { get { return Objects.Count; } }
        #endregion

        #region methods
        public void Add(MapObject o)
        {
            Objects.Add(o);
        }

        public void Remove(MapObject o)
        {
            Objects.Remove(o);
        }
        #endregion
    }
}

/*
 * Keeps a level object's id, type and its links to other objects, matched by the linked object's
 * id. Adding skips an id already in the list, and removal, type change and move act only on
 * entries with that id.
 */
using System.Collections.Generic;

namespace Assets.Scripts
{
    public class MapObject
    {
        #region attributes
        public int id;    //unique id in the level
        public int type;  //object type (GameEngine.PlaceObject item)
        public List<Link> linkedObjects = new List<Link>();  //links to other objects, kept on both sides
        #endregion

        #region methods
        public MapObject()
        {

        }

        public MapObject(int id, int type)
        {
            this.id = id;
            this.type = type;
        }

        public void AddLink(Link l)
        {
            // A second link to the same id is dropped, so the first entry's cell and type stay.
            if (!linkedObjects.Exists(o => o.id == l.id))
            {
                linkedObjects.Add(l);
            }
        }

        public void RemoveLink(Link l)
        {
            linkedObjects.RemoveAll(o => o.id == l.id);
        }

        public void ReplaceLink_type(Link l, int new_type)
        {
            var o = linkedObjects.Find(r => r.id == l.id);
            if (o != null) o.type = new_type;
        }

        public void ReplaceLink_position(int id, int x, int y)
        {
            // Find gives null for an id that isn't linked, and then nothing changes.
            var o = linkedObjects.Find(r => r.id == id);
            if (o != null)
            {
                o.x = x;
                o.y = y;
            }
        }
        #endregion
    }
}

/*
 * Holds one reference from a map object to another object: that object's id, the cell it sits in
 * (x, y) and its type.
 */
namespace Assets.Scripts
{
    public class Link
    {
        #region attributes
        public int id;    //id of the linked object
        public int x;     //its cell
        public int y;
        public int type;  //its type
        #endregion

        #region methods
        public Link()
        {

        }

        public Link(int id, int x, int y, int type)
        {
            this.id = id;
            this.x = x;
            this.y = y;
            this.type = type;
        }
        #endregion
    }
}

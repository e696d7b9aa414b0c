// Stand-in for UIStyle: the cursors of the editor's UI style, written from this repository's callers.
using System.Windows.Input;

namespace UIStyle
{
    public static class Cursors
    {
        /// <summary>
        /// Shown while the user places a new item (reference point, lane, connection, approach) on
        /// the map. The stand-in uses the stock cross cursor.
        /// </summary>
        public static Cursor AddItemCursor
        {
            get { return System.Windows.Input.Cursors.Cross; }
        }
    }
}

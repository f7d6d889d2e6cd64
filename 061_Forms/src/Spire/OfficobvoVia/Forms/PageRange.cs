/*
 * Two plain data structs: a search string with a case flag, holding a list of page-number and
 * rectangle positions.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Spire.OfficobvoVia.Forms 
{
    public struct SearchStringStruct
    {
        public string FindChar;
        public bool IgnoreCase;
        public List<StringPosition> StringPosition;
    }

    public struct StringPosition
    {
        public int PageNum;
        /// <summary>
        /// Uses System.Drawing's RectangleF, so bounds have float coordinates.
        /// </summary>
        public RectangleF Bounds;
    }
}

/*
 * Wraps a list of cell content entries that the constructor creates, so the List getter never
 * returns null.
 */
using System.Collections.Generic;
using LanvoDex.Graphics;

namespace LanvoDex.Grid
{
    public class PdfGridCellContentList
    {
        #region Field
        IList<PdfGridCellContent> _list;
        #endregion

        #region Constructor
        public PdfGridCellContentList()
        {
            _list = new List<PdfGridCellContent>();
        }
        #endregion
        #region property
        /// <summary>
        /// Returns the live list rather than a copy, so callers add and remove entries through it.
        /// </summary>
        public IList<PdfGridCellContent> List
        {

            get
            {
                return _list;
            }
        }

        #endregion
    }
}

/*
 * Exposes XlsHPageBreak in the public namespace, passing each constructor straight to the base and
 * retyping Location as CellRange.
 */
using MellaRio.Core.Spreadsheet;

namespace MellaRio
{
    public class HPageBreak : MellaRio.Core.Spreadsheet.XlsHPageBreak
    {
        #region Constructors
        /// <summary>
        /// The factory is passed to the base as its application context, and the base then finds
        /// the owning worksheet from the parent.
        /// </summary>
        internal HPageBreak(ExcelObjectFactory worksheetBase, object parent)
            : base(worksheetBase, parent)
        {
            
        }
        internal HPageBreak(ExcelObjectFactory worksheetBase, object parent, MellaRio.Core.IXLSRange range)
            : base(worksheetBase, parent, range)
        {
        }
        internal HPageBreak(ExcelObjectFactory worksheetBase, object parent, HorizontalPageBreaksRecord.PageBreak hPageBreak)
            : base(worksheetBase, parent, hPageBreak)
        {
        
        }
        #endregion

        #region Properties

        /// <summary>
        /// Get or seta Location.
        /// </summary>
        public new CellRange Location
        {
            get
            {
                // The cast expects the range from the worksheet's AllocatedRange to be a
                // CellRange, and throws InvalidCastException otherwise.
                return (CellRange)base.Location;
            }
            set
            {
                base.Location = value;
            }
        }
        #endregion
    }
}

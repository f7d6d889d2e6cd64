// Written from its callers (XlsLineShape.Clone adds the copy of a line to its sheet's TypedLines, as the
// out SheetShapeCollection adds each line read): the sheet's line shapes, made when first asked for, as
// TypedOptionButtons are. ILines: the public interface the line list (LineCollection) declares; no built file calls
// anything through it, so it names no members (as the interfaces IHPageBreak, ILineShape, IPivotTables among the written files).
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    public interface ILines
    {
    }
}

namespace MellaRio.Core.Spreadsheet
{
    public abstract partial class XlsWorksheetBase
    {
        private LineCollection m_lines;

        internal LineCollection TypedLines
        {
            get
            {
                if (m_lines == null)
                    m_lines = new LineCollection(AppImplementation, this);
                return m_lines;
            }
        }
    }
}

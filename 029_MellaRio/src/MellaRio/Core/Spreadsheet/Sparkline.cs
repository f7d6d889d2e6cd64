// Written from their callers (SparklineCollection makes one per row or column of a data range;
// WorksheetXmlReader.ReadSparklines reads one from an x14:sparkline element and SparklineGroupsWriter writes it back; the reader
// hands a group's sparklines over as ISparklines): a sparkline, the data it draws and the cell it is drawn in.
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet
{
    // A sparkline as a group's collection holds it.
    public interface ISparkline
    {
    }

    // The sparklines of a group (SparklineCollection).
    public interface ISparklines
    {
    }
}

namespace MellaRio
{
    public class Sparkline : ISparkline
    {
        // The cells whose values the sparkline draws (ECMA-376 x14 xm:f).
        public CellRange DataRange { get; set; }

        // The cell the sparkline is drawn in (xm:sqref).
        public CellRange RefRange { get; set; }
    }
}

// Written from its caller: OColor.ToDrawingColor (MellaRio/OColor.cs) looks a theme colour up in
// the row of base colours of the workbook's default colour table, whose tinted variants are DefaultColorSets (one row per
// base colour, one column per DefaultTints value). Like those two tables (XlsWorkbook.cs), it is held by no copy and stays
// unset.
using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook
    {
        internal static readonly Color[] ThemePalette;
    }
}

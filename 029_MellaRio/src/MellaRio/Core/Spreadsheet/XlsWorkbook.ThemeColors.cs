// Written from its callers: the theme colours of a workbook read from an xlsx package
// (XlsWorkbook.DisposeAll LoadOpenXml fills them through WorkbookDataHolder.aiwn; XlsWorkbook.ResetPivotCaches GetPaletteColor2 gives a theme
// colour by its index for OColor). This half only adds the field.
using System.Collections.Generic;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook
    {
        // The colour scheme of the theme part (ECMA-376 Part 1, 20.1.6.2: dk1, lt1, dk2, lt2, accent1-6, hlink, folHlink).
        internal List<Color> themeColors;
    }
}

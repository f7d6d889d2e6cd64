// Interface held by no folder: a font object (XlsFont, the chart text areas and labels) as the readers and
// writers see it: the IFont members, the workbook font behind it (Font) and its place in the font list (Index).
// Written from its callers (ChartEffectParser, ShapeXmlReader, BorderReader, WorksheetXmlWriter5).
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Interfaces
{
    internal interface IInternalFont : IFont
    {
        XlsFont Font { get; }
        int Index { get; }
    }
}

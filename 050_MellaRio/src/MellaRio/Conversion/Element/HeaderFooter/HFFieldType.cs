/*
 * Lists the field kinds a header or footer segment can hold; Text is the zero value, so it is the
 * default.
 */
using MellaRio.Core.Spreadsheet.HeaderFooter;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using LanvoDex.Texts;

namespace MellaRio.Conversion.Element.HeaderFooter
{
    internal enum HFFieldType
    {
        Text,
        PageNumber,
        NumberOfPages,
        Date,
        Time,
        FilePath,
        FileName,
        SheetName
    }
}

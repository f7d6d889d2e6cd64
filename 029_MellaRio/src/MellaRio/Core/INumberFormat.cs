// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System;

namespace MellaRio.Core
{
    public interface INumberFormat
    {
        int DecimalPlaces { get; }
        string FormatString { get; }
        CellFormatType FormatType { get; }
        int Index { get; }
        bool IsFraction { get; }
        bool IsScientific { get; }
        bool IsThousandSeparator { get; }
    }
}

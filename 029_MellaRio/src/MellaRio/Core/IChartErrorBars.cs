// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using MellaRio.Core.Interfaces;
using System.Collections.Generic;
using System.Collections;
using System;

namespace MellaRio.Core
{
    public interface IChartErrorBars
    {
        IChartBorder Border { get; }
        IFormat3D Chart3DOptions { get; }
        bool HasCap { get; set; }
        ErrorBarIncludeType Include { get; set; }
        IXLSRange MinusRange { get; set; }
        double NumberValue { get; set; }
        IXLSRange PlusRange { get; set; }
        IShadow Shadow { get; }
        ErrorBarType Type { get; set; }
    }
}

// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System;

namespace MellaRio.Core
{
    public interface IRangeAccessor
    {
        int Column { get; set; }
        int LastRow { set; }
        int Row { get; }
        TBIFFRecord TypeCode { get; }
    }
}

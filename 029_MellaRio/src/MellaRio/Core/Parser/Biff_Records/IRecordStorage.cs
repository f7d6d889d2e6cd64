// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System;

namespace MellaRio.Core.Parser.Biff_Records
{
    public interface IRecordStorage
    {
        bool NeedDataArray { get; }
        int RecordCode { get; }
        long StreamPos { get; set; }
        TBIFFRecord TypeCode { get; }
    }
}

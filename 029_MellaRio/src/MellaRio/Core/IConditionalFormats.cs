// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Reflection;
using System;

namespace MellaRio.Core
{
    public interface IConditionalFormats
    {
        IConditionalFormat this[int index] { get; }
        int Count { get; }
        IConditionalFormat AddCondition();
    }
}

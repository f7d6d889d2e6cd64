// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System;

namespace MellaRio.Core
{
    public interface INameRanges
    {
        INamedRange this[string name] { get; }
        INamedRange this[int index] { get; }
        INamedRange Add(INamedRange namedRange);
        INamedRange Add(string name);
        bool Contains(string name);
        INamedRange GetByName(string name);
        int Count { get; }
        IWorksheet ParentWorksheet { get; }
    }
}

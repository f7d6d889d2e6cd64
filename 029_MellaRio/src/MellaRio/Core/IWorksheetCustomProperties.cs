// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System;

namespace MellaRio.Core
{
    public interface IWorksheetCustomProperties
    {
        // The number of properties (the xlsx sheet writer walks them by index).
        int Count { get; }
        ICustomProperty this[int index] { get; }
        // A new property of the name (the xlsx sheet reader adds each customPr it reads).
        ICustomProperty Add(string name);
    }
}

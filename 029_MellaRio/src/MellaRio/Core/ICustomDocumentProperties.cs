// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System;

namespace MellaRio.Core
{
    public interface ICustomDocumentProperties
    {
        MellaRio.Core.Interface.IDocumentProperty this[int index] { get; }
        MellaRio.Core.Interface.IDocumentProperty this[string name] { get; }
        void Add(string name, bool value);
        void Add(string name, DateTime value);
        void Add(string name, int value);
        void Add(string name, double value);
    }
}

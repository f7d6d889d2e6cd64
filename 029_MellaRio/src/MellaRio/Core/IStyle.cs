// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare. Its implementers implement IExtendedFormat through it.
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.CodeDom.Compiler;
using System.Data.Common;
using System.Drawing;
using System.Xml.Serialization;
using System;

namespace MellaRio.Core
{
    public interface IStyle : IExtendedFormat, MellaRio.Core.Interfaces.IOptimizedUpdate
    {
        bool BuiltIn { get; }
        IInterior Interior { get; }
        bool IsInitialized { get; }
        string Name { get; }
    }
}

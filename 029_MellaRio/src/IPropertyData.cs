// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet.Collections;
using Spire.CompoundFile.XLS.Native;
using Spire.CompoundFile.XLS.Net;
using Spire.CompoundFile.XLS;
using Spire.CompoundFile;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using System.Text;
using System;

internal interface IPropertyData
{
    int Id { get; set; }
    string Name { get; }
    VarEnum Type { get; }
    object Value { get; }
}

// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;
using System.IO;
using System.Linq;
using System;

internal interface ICloneableCell
{
    ushort GetIndex();
    void SetIndex(ushort value);
}

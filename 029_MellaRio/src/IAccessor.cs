// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;
using System.Text;
using System;

internal interface IAccessor
{
    string GetValue();
}

/*
 * Describes a value that has a name, an integer id and a VarEnum type.
 */
using System.Runtime.InteropServices;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;
using Spire.CompoundFile.Doc.Native;

internal partial interface IVariantValue
{
    object Value();

    VarEnum VarType();

    string Name();

    int Id();
}

/*
 * Exposes a value together with its COM variant type, text form and size.
 */
using System.Runtime.InteropServices;

internal interface IVariantValue
{
    object Value();
    VarEnum VarType();
    string Text();
    int Size();
}

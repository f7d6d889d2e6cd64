/*
 * Reads a boolean flag and sets it from an object value.
 */
using System.Resources;

internal interface IFlagHolder
{
    [System.Runtime.CompilerServices.SpecialName]
    bool GetFlag();

    void SetFlag(object value);
}

/*
 * Holds an unsigned width and height; the uint fields make it non-CLS-compliant.
 */
using System;



[System.CLSCompliant(false)]
internal struct Dimensions
{
    public uint Width;

    public uint Height;
}

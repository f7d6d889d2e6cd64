/*
 * Two unsigned integers; not CLS-compliant because of the uint fields.
 */
using System;

[CLSCompliant(false)]
internal struct UIntPair
{
    public uint First;
    public uint Second;
}

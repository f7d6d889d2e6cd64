/*
 * Four consecutive 16-bit fields, eight bytes in default sequential layout.
 */
using System;

struct FourWordBlock
{
    public UInt16 Word1;
    public UInt16 Word2;
    public UInt16 Word3;
    public UInt16 Word4;
}

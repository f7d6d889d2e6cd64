/*
 * Five consecutive 16-bit fields, ten bytes in default sequential layout.
 */
using System;

struct FiveWordBlock1
{
    public UInt16 Word1;
    public UInt16 Word2;
    public UInt16 Word3;
    public UInt16 Word4;
    public UInt16 Word5;
}

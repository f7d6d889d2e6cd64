/*
 * Two consecutive 16-bit fields, four bytes in default sequential layout.
 */
using System;

struct TwoWordBlock4
{
    public UInt16 Word1;
    public UInt16 Word2;
}

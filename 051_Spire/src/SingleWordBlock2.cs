/*
 * Wraps a single 16-bit value in its own two-byte struct type.
 */
using System;

struct SingleWordBlock2
{
    public UInt16 Value;
}

/*
 * Three consecutive 16-bit fields, six bytes in default sequential layout.
 */
using System;

struct ThreeWordBlock3
{
    public UInt16 Word1;
    public UInt16 Word2;
    public UInt16 Word3;
}

/*
 * Holds an unsigned id, a PointConverter and a count.
 */
using System;
using System.Drawing;

internal struct Record
{
    public UInt32 Id;
    public PointConverter Converter;
    public int Count;
} 

/*
 * Holds two unsigned 32-bit values, First and Second, with no behavior.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[CLSCompliant(false)]
struct UintPair
{
	public uint First, Second;
}

/*
 * Wraps a single unsigned 32-bit code value in a mutable struct.
 */
using System.Diagnostics.CodeAnalysis;

struct CodeRecord
{
	public uint Code;
}

/*
 * Holds three bytes as three separate public fields, with no behavior.
 */
using System.Diagnostics.CodeAnalysis;

struct ByteTriplet
{
	public byte Part1, Part2, Part3;
}

/*
 * Holds three integer indices as public fields, with no behavior.
 */
using System.Diagnostics.CodeAnalysis;

struct IndexTriple
{
	public int First, Second, Third;
}

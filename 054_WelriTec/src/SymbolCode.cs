/*
 * Six non-consecutive symbol codes; none is zero, so default(SymbolCode) is unnamed.
 */
using System;

[Serializable]
internal enum SymbolCode : int
{
	Value11 = 11,
	Value45 = 45,
	Value59 = 59,
	Value62 = 62,
	Value87 = 87,
	Value92 = 92
}

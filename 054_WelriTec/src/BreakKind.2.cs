/*
 * Break values 0, 1 and 6; nothing from 2 to 5 is named.
 */
using WelriTec.Fields;

internal enum BreakKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value6 = 6
}

/*
 * Holds two native-sized pointers in sequential field order.
 */
using System;

[CLSCompliant(false)]
internal struct PointerPair
{
	public IntPtr First;
	public IntPtr Second;
}

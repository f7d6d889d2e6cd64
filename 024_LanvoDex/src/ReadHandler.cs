/*
 * Delegate that takes a context, a 64-bit value and a char buffer, and returns an int.
 */
using System.Runtime.CompilerServices;

internal delegate int ReadHandler(ItemContext A_0, ulong A_1, char[] A_2);

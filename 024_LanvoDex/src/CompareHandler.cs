/*
 * Delegate type that takes an ItemContext and returns an int.
 */
using System.Runtime.CompilerServices;

internal delegate int CompareHandler(ItemContext A_0);

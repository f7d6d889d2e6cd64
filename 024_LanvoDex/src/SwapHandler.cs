/*
 * Delegate that receives two shorts by reference, so it can change both.
 */
using System.Runtime.CompilerServices;

internal delegate void SwapHandler(ref short A_0, ref short A_1);

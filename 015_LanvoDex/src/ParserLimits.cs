/*
 * Constant limits whose values are copied into each use when that code is compiled.
 */
using System.Runtime.CompilerServices;

internal class ParserLimits {
    public const int MaxDepth = 6;

    public const int BlockSize = 2;
    public const int MaxCount = 1000;
}

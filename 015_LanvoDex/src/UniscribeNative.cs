/*
 * Declares marshaled structs and P/Invoke entry points into Usp10.dll for itemizing text into
 * script runs, shaping runs into glyphs, ordering runs visually and computing glyph placement,
 * plus a bit-masking helper. The functions take most structs by reference, so native code reads
 * and fills the caller's values, and each returns a uint result code.
 */
using System;
using System.Runtime.InteropServices;

internal class UniscribeNative
{
    public const int NoFlags = 0;

    public const uint OutOfMemoryResult = 2147942414u;
    public const int ItemizeSixteen = 16;
    public const uint ScriptNotInFontResult = 2147746304u;
    public const uint ZeroValue = 0u;
    public const ushort GlyphMask = 64512;
    public const ushort One = 1;

    #region Structs

    /// <summary>
    /// These structs use the default sequential layout, so field order and types define what native
    /// code reads and writes; reordering or retyping a field changes the marshaled layout.
    /// </summary>
    internal struct ScriptState
    {
        public ushort Flags;
    }

    internal struct ScriptControl
    {
        public int Flags;
    }

    internal struct ScriptItem
    {
        public int AnalysisIndex;
        public ScriptAnalysis Analysis;
    }

    internal struct ScriptAnalysis
    {
        public ushort Flags;
        public ScriptState State;
    }

    internal struct ScriptVisualAttributes
    {
        public ushort Attribute;
    }

    internal struct GlyphOffset
    {
        public int DeltaX;
        public int DeltaY;
    }

    #endregion

    /// <summary>
    /// The private constructor prevents instances; only static members are used.
    /// </summary>
    private UniscribeNative()
    {
    }

    #region DLL Imports

    // converts each character in Unicode to Script Code
    [DllImport("Usp10.dll", EntryPoint = "ScriptItemize", ExactSpelling = true, CharSet = CharSet.Unicode)]
    internal static extern uint ScriptItemize(
        string pwcInChars,
        int cInChars,
        int cMaxItems,
        ref ScriptControl psControl,
        ref ScriptState psState,
        ref ScriptItem pItems,
        ref int pcItems
        );

    /// <summary>
    /// Binds the same native ScriptItemize as the overload above, differing only in passing pItems
    /// by value instead of by reference.
    /// </summary>
    [DllImport("Usp10.dll", EntryPoint = "ScriptItemize", ExactSpelling = true, CharSet = CharSet.Unicode)]
    internal static extern uint ScriptItemize(
        string pwcInChars,
        int cInChars,
        int cMaxItems,
        ref ScriptControl psControl,
        ref ScriptState psState,
        ScriptItem pItems,
        ref int pcItems
        );

    // converts Script code to Glyphs
    [DllImport("Usp10.dll", EntryPoint = "ScriptShape", ExactSpelling = true, CharSet = CharSet.Unicode)]
    internal static extern uint ScriptShape(
        IntPtr hdc,
        ref IntPtr psc,
        string pwcChars,
        int cChars,
        int cMaxGlyphs,
        ref ScriptAnalysis psa,
        ref ushort pwOutGlyphs,
        ref ushort pwLogClust,
        ref ScriptVisualAttributes pVisAttr,
        ref int pcGlyphs);

    // Converts glyphs to visual ordering
    [DllImport("Usp10.dll", EntryPoint = "ScriptLayout")]
    internal static extern uint ScriptLayout(
        int cItems,
        ref byte pbLevel,
        ref int piVisualToLogical,
        ref int piLogicalToVisual
        );

    // Calculates how glyphs should be rendered on a DC (but doesnt actually render them)
    [DllImport("Usp10.dll", EntryPoint = "ScriptPlace")]
    internal static extern uint ScriptPlace(
        IntPtr hdc,
        ref IntPtr psc,
        ref ushort pwGlyph,
        int cGlyphs,
        ref ScriptVisualAttributes pVisAttr,
        ref ScriptAnalysis psa,
        ref int piAdvance,
        ref GlyphOffset pGoffset,
        ref IndexTriple pABC);

    #endregion

    /// <summary>
    /// Keeps the bitCount bits of value starting at startBit, left in place rather than shifted
    /// down to bit 0, by ORing in one power-of-two mask per bit: value 13 (binary 1101) with
    /// startBit 2 and bitCount 2 ORs in masks 4 and 8 and returns 12.
    /// </summary>
    public static int ExtractBits(int value, int startBit, int bitCount)
    {
        int output = 0;
        int bit = startBit;
        int end = startBit + bitCount;

        while (bit < end)
        {
            int mask = (int)Math.Pow(2, bit);
            output |= value & mask;
            bit++;
        }

        return output;
    }
}

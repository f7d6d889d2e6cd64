/*
 * Declares Uniscribe entry points for splitting text into script items, shaping items into glyphs,
 * ordering runs visually and placing glyphs, plus the structures and constants passed to them. A
 * helper masks bit fields out of an int.
 */
using System;
using System.Runtime.InteropServices;

internal class UniscribeNativeMethods
{
    public const int NoFlags = 0;
    public const uint OutOfMemoryError = 2147942414u;
    public const int ItemizeLimit = 16;
    public const uint Win32ErrorBase = 2147746304u;
    public const uint NoErrorCode = 0u;
    public const ushort GlyphMask = 64512;
    public const ushort LowestBit = 1;

    /// <summary>
    /// Passing the first ScriptItem by ref gives the native call the address of a caller array,
    /// which needs room for maxItems entries.
    /// </summary>
    [DllImport("Usp10.dll", EntryPoint = "ScriptItemize", ExactSpelling = true, CharSet = CharSet.Unicode)]
    internal static extern uint ScriptItemize(string chars, int charCount, int maxItems, ref ScriptControl control, ref ScriptState state, ref ScriptItem items, ref int itemCount);

    [DllImport("Usp10.dll", EntryPoint = "ScriptItemize", ExactSpelling = true, CharSet = CharSet.Unicode)]
    internal static extern uint ScriptItemize(string chars, int charCount, int maxItems, ref ScriptControl control, ref ScriptState state, ScriptItem items, ref int itemCount);

    [DllImport("Usp10.dll", EntryPoint = "ScriptShape", ExactSpelling = true, CharSet = CharSet.Unicode)]
    internal static extern uint ScriptShape(IntPtr hdc, ref IntPtr cache, string chars, int charCount, int maxGlyphs, ref GlyphRecord analysis, ref ushort glyphs, ref ushort clusters, ref ScriptVisAttr visAttrs, ref int glyphCount);

    [DllImport("Usp10.dll", EntryPoint = "ScriptLayout")]
    internal static extern uint ScriptLayout(int runCount, ref byte levels, ref int visualToLogical, ref int logicalToVisual);

    [DllImport("Usp10.dll", EntryPoint = "ScriptPlace")]
    internal static extern uint ScriptPlace(IntPtr hdc, ref IntPtr cache, ref ushort glyphs, int glyphCount, ref ScriptVisAttr visAttrs, ref GlyphRecord analysis, ref int advances, ref GlyphOffset offsets, ref ScriptPlaceInfo placeInfo);

    /// <summary>
    /// The private constructor keeps the class static-only.
    /// </summary>
    private UniscribeNativeMethods()
    {
    }

    /// <summary>
    /// Keeps the selected bits in place rather than shifting them down. For example, value 182,
    /// startBit 2 and bitCount 3 test masks 4, 8 and 16 and return 4 | 16 = 20. A bitCount of 0
    /// returns 0.
    /// </summary>
    public static int ExtractBitField(int value, int startBit, int bitCount)
    {
        int result = 0;
        int end = startBit + bitCount;
        for (int bit = startBit; bit < end; bit++)
        {
            int mask = (int)Math.Pow(2d, bit);
            result |= value & mask;
        }
        return result;
    }

    internal struct ScriptControl
    {
        public int Flags;
    }

    internal struct ScriptVisAttr
    {
        public ushort Flags;
    }

    internal struct GlyphRecord
    {
        public ushort Flags;
        public ScriptState State;
    }

    internal struct GlyphOffset
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// Struct fields are laid out sequentially in declaration order, so reordering them changes
    /// what the native calls read and write.
    /// </summary>
    internal struct ScriptItem
    {
        public int CharPosition;
        public GlyphRecord Analysis;
    }

    internal struct ScriptState
    {
        public ushort Flags;
    }
}

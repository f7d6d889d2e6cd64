/*
 * Declares Platform Invoke bindings to the Uniscribe functions in Usp10.dll, which split text into
 * script items, shape items into glyphs, order runs visually and place glyphs. It also declares
 * the structs they marshal and the result and flag constants. The class holds no state and cannot
 * be created from outside. ExtractBitRange is a managed helper for bit fields.
 */
using System;

using System.Runtime.InteropServices;
using System.Security;

internal class UniscribeInterop
{
    public const int NoError = 0;

    public const UInt32 OutOfMemoryCode = 2147942414;

    public const int DefaultBlockCount = 0x10;

    public const UInt32 ScriptNotInFontCode = 2147746304;

    public const UInt32 NoFlags = 0;

    public const UInt16 MaskHighBits = 64512;

    public const UInt16 LowestBit = 1;

    internal struct ScriptVisAttr
    {
        public UInt16 Attributes;
    }

    internal struct ScriptControl
    {
        public Int32 Flags;
    }

    internal struct ScriptAnalysis
    {
        public UInt16 ScriptBits;
        public ScriptState State;
    }

    internal struct GlyphOffset
    {
        public Int32 OffsetX;
        public Int32 OffsetY;
    }

    internal struct ScriptItem
    {
        public Int32 ItemCharPosition; //* character offset of item in run 
        public ScriptAnalysis Analysis; //* analysis of the item
    }

    internal struct ScriptState
    {
        public UInt16 StateValue;
    }

    /// <summary>
    /// The items parameter is passed by ref, so a caller can pass the first element of a ScriptItem
    /// array for the native call to fill; itemCount receives how many items were produced.
    /// </summary>
    [DllImport("Usp10.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
    internal static extern UInt32 ScriptItemize(
        String text,
        Int32 length,
        Int32 maxItems,
        ref ScriptControl control,
        ref ScriptState state,
        ref ScriptItem items,
        ref Int32 itemCount);

    /// <summary>
    /// This overload passes a single ScriptItem by value instead.
    /// </summary>
    [DllImport("Usp10.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
    internal static extern UInt32 ScriptItemize(
        String text,
        Int32 length,
        Int32 maxItems,
        ref ScriptControl control,
        ref ScriptState state,
        ScriptItem items,
        ref Int32 itemCount);

    /// <summary>
    /// glyphs, logClusters and visualAttributes are refs to the first elements of caller arrays,
    /// and maxGlyphs gives their capacity.
    /// </summary>
    [DllImport("Usp10.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
    internal static extern UInt32 ScriptShape(
        IntPtr hdc,
        ref IntPtr cache,
        String chars,
        int charCount,
        Int32 maxGlyphs,
        ref ScriptAnalysis analysis,
        ref UInt16 glyphs,
        ref UInt16 logClusters,
        ref ScriptVisAttr visualAttributes,
        ref Int32 glyphCount);

    [DllImport("Usp10.dll")]
    internal static extern UInt32 ScriptLayout(
        Int32 runCount,
        ref byte levels,
        ref Int32 visualToLogical,
        ref Int32 logicalToVisual);

    [DllImport("Usp10.dll")]
    internal static extern UInt32 ScriptPlace(
        IntPtr hdc,
        ref IntPtr psc,
        ref UInt16 pwGlyphs,
        int cGlyphs,
        ref ScriptVisAttr psva,
        ref ScriptAnalysis psa,
        ref int piAdvance,
        ref GlyphOffset pGoffset,
        ref IntTriple pABC);

    private UniscribeInterop()
    {
    }

    /// <summary>
    /// Keeps bits start through start + count - 1 in their original positions without shifting them
    /// down; for example, value 13 with start 1 and count 2 yields 4.
    /// </summary>
    public static int ExtractBitRange(int value, int start, int count)
    {
        int result;
        int bit, end;
        int mask, part;

        result = 0;
        bit = start;
        end = start + count;

        while (bit < end)
        {
            // Math.Pow gives the weight of each bit as a double, which is cast back to int.
            mask = (int)Math.Pow(2, bit);
            part = value & mask;
            result = (result | part);

            bit++;
        }

        return result;
    }
}

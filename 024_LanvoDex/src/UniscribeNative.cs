/*
 * Declares the Windows Uniscribe entry points in Usp10.dll, the struct shapes passed to them, and
 * related constants. A text run is itemized, then shaped into glyphs, then laid out and placed. A
 * bit-mask helper reads fields out of packed flag words. The class holds only static members.
 */
using System;
using System.Runtime.InteropServices;

internal class UniscribeNative
{
	internal struct ScriptItemInfo
	{
		public int Start;

		public UniscribeNative.ScriptProperties Analysis;
	}

	internal struct ScriptOrder
	{
		public ushort Value;
	}

	internal struct ScriptOffset
	{
		public int OffsetX;

		public int OffsetY;
	}

	internal struct ScriptProperties
	{
		public ushort Flags;

		public UniscribeNative.ScriptOrder Level;
	}

	internal struct ScriptAdvance
	{
		public ushort Advance;
	}

	internal struct ScriptRange
	{
		public int Length;
	}

	public const int ScriptNone = 0;

	public const uint ErrorInvalidArg = 2147942414u;

	public const int MaxScriptItems = 16;

	public const uint ScriptNoGlyphs = 2147746304u;

	public const uint ScriptDefault = 0u;

	public const ushort GlyphMask = 64512;

	public const ushort SingleItem = 1;

	/// <summary>
	/// The first overload passes items by ref, so the native side receives the address of the
	/// caller's buffer; the second passes the struct by value.
	/// </summary>
	[DllImport("Usp10.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
	internal static extern uint ScriptItemize(string text, int length, int maxItems, ref UniscribeNative.ScriptRange control, ref UniscribeNative.ScriptOrder state, ref UniscribeNative.ScriptItemInfo items, ref int itemCount);

	[DllImport("Usp10.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
	internal static extern uint ScriptItemize(string text, int length, int maxItems, ref UniscribeNative.ScriptRange control, ref UniscribeNative.ScriptOrder state, UniscribeNative.ScriptItemInfo items, ref int itemCount);

	/// <summary>
	/// The cache handle is passed by ref so Uniscribe can fill it and the caller can reuse it on
	/// later calls with the same font.
	/// </summary>
	[DllImport("Usp10.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
	internal static extern uint ScriptShape(IntPtr deviceContext, ref IntPtr cache, string text, int length, int maxGlyphs, ref UniscribeNative.ScriptProperties analysis, ref ushort glyphs, ref ushort clusters, ref UniscribeNative.ScriptAdvance visualAttributes, ref int glyphCount);

	[DllImport("Usp10.dll")]
	internal static extern uint ScriptLayout(int runCount, ref byte levels, ref int visualToLogical, ref int logicalToVisual);

	[DllImport("Usp10.dll")]
	internal static extern uint ScriptPlace(IntPtr deviceContext, ref IntPtr cache, ref ushort glyphs, int glyphCount, ref UniscribeNative.ScriptAdvance visualAttributes, ref UniscribeNative.ScriptProperties analysis, ref int advances, ref UniscribeNative.ScriptOffset offsets, ref ScriptVisAttr extent);

	/// <summary>
	/// A private constructor stops the class from being instantiated.
	/// </summary>
	private UniscribeNative()
	{
	}

	/// <summary>
	/// Keeps bits start through start+count-1 in their original positions without shifting them;
	/// for example, value 13, start 2, count 2 masks 4 and 8 and gives 12. A count of zero or less
	/// returns 0.
	/// </summary>
	public static int ExtractBits(int value, int start, int count)
	{
		int result = 0;
		int i = start;
		int end = start + count;
		while (i < end)
		{
			int mask = (int)Math.Pow(2.0, (double)i);
			int bit = value & mask;
			result |= bit;
			i++;
		}
		return result;
	}
}

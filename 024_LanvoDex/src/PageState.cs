/*
 * Holds a flat block of paragraph and page layout values: flags, alignment, margins, position and
 * size, spacing, bounds, indents as PackedPoint values, text flags and mode, and native-sized
 * reference fields.
 */
using System;
using System.Drawing;

internal struct PageState
{
	public uint Flags;
	public spr9427 Alignment;
	public byte TextExpandMode;
	public spr7568 Options;
	public uint MarginTopAbove;
	public uint MarginBottomBelow;
	public int xVal;
	public int yVal;
	public int Width;
	public uint Bottom;
	public int Height;
	public int Kern;
	public uint ParaGap;
	public uint LineGap;
	public uint Multiplier;
	public IntRect2 Bounds;
	public int MarginLeft;
	public int MarginRight;
	public uint TextFlags;
	public uint Brush;
	public PackedPoint FirstIndent;
	public PackedPoint SubsequentIndents;
	public PackedPoint Reserved1;
	public PackedPoint Reserved2;
	public uint TextMode;
	public int Optima1;
	public int Optima2;
	public int Hyphenate;
	/// <summary>
	/// These four fields are nint, so their size follows the process pointer width: 4 bytes in a
	/// 32-bit process and 8 bytes in a 64-bit one.
	/// </summary>
	public nint ToTextFlow;
	public nint RefToChars;
	public nint RefToDropChar;
	public nint Reserved3;
}

/*
 * Holds scan fields, including a four-element int array, as public fields with no logic.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Fonts;
using LanvoDex.General.Paper.Uof;
using LanvoDex.Fonts.Font.Opentype.Table.Cff;
using LanvoDex.Fonts.Font.Opentype;

internal class ScanState
{
	public int Position;
	public int[] Slots = new int[4];
	public int Length;
	public int Depth;
	public int Mode;
	public int Flags;
}

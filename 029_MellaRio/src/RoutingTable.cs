/*
 * Groups the state of one RoutingTable as public fields that callers read and write directly; the
 * only ones set here are Mask, Queue and Scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class RoutingTable
{
	public Workbook3 Owner;

	public Workbook2 Source;

	public Triplet Current;

	public int Generation;

	public bool IsReady;

	public bool IsClosed;

	public ColorPalette Config;

	public CalcState Handler;

	public bool IsDirty;

	public double Weight;

	public DateTime Stamp;

	public Hashtable Names;

	public Hashtable Lookup;

	public Hashtable Cache;

	public int[] Slots;

	public int[] Marks;

	public Hashtable Groups;

	public Hashtable Ranges;

	public Hashtable Tables;

	public Hashtable Links;

	public Hashtable Entries;

	/// <summary>
	/// Starts with all eight low bits of TokenKind4 set.
	/// </summary>
	public TokenKind4 Mask = (TokenKind4)255;

	public ArrayList Queue = new ArrayList();

	/// <summary>
	/// Each instance gets its own Workspace, created with 200.
	/// </summary>
	public Workspace Scratch = new Workspace(200);

	public int Pivot;

	public int Span;
}

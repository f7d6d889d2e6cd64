/*
 * Plain mutable record of parse counters, two characters and an object; the constructor sets each
 * field to zero, '\0' or null, which are also the default values.
 */
using System;

internal class ParseState
{
	public int Position;
	public int Length;
	public int Depth;
	public int Flags;
	public int Level;
	public short Mode;
	public char Marker;
	public char Separator;
	public object Payload;

	public ParseState()
	{
		this.Depth = 0;
		this.Flags = 0;
		this.Level = 0;
		this.Mode = 0;
		this.Marker = '\0';
		this.Separator = '\0';
		this.Payload = null;
		this.Position = 0;
		this.Length = 0;
	}
}

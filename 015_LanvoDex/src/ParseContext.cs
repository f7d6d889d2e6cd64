/*
 * Groups six public fields with no logic; callers set and read them directly.
 */
using System;

internal class ParseContext
{
	public ClipSource Owner;

	public ParseState Document;

	public object Payload;

	public int Index;

	public object Tag;

	public BoundingBox2 Cursor;
}

/*
 * Plain node of public fields linked through Sibling; at construction only Bounds gets a value, a
 * new GlyphOutline.
 */
using System;

internal class StateNode
{
    public StateNode Sibling;

    public GlyphTag Kind;

    public ParseState Owner;

    public int Start;

    public int End;

    public GlyphOutline Bounds;

    public uint Flags;


    public StateNode()
    {

        Bounds = new GlyphOutline();

    }
}

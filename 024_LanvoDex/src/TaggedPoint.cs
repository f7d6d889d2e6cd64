/*
 * Float point with an integer tag, a RectangleConverter header and a DrawState.
 */
using System.Drawing;

internal struct TaggedPoint
{
	public RectangleConverter Header;
	public int Tag;
	public float X;
	public float Y;
	public DrawState State;
}

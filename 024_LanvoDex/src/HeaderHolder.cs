/*
 * Wraps a single RectangleConverter field, named Header, in a value type.
 */
using System.Drawing;

internal struct HeaderHolder
{
	public RectangleConverter Header;
}

/*
 * Value type with one RectangleConverter field, Header, the same shape as HeaderHolder.
 */
using System.Drawing;

internal struct HeaderWrapper
{
	public RectangleConverter Header;
}

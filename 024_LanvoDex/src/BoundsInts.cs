/*
 * Stores a rectangle as four integer edges: left, top, right and bottom.
 */
using System.Security.Permissions;

internal struct BoundsInts
{
	public int Left;
	public int Top;
	public int Right;
	public int Bottom;
}

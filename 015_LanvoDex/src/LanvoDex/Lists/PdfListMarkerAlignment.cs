/*
 * Chooses whether list markers align to the left or the right.
 */
namespace LanvoDex.Lists
{
	public enum PdfListMarkerAlignment
	{
		Left,
		Right
	}
}

/*
 * Groups an array of Run objects with a start index and a length, all set at construction.
 */
using System.Drawing.Drawing2D;

class TextBlock
{
	private int startIndex;

	private Run[] runs;

	private int length;

	internal TextBlock(int startIndex, Run[] runs, int length)
	{
		this.startIndex = startIndex;
		this.runs = runs;
		this.length = length;
	}
}

/*
 * Records a start, a length and a flag, all fixed at construction.
 */
using System.Drawing.Drawing2D;

class SegmentInfo
{
	private int start;

	private int length;

	private bool flag;

	public SegmentInfo(int start, int length, bool flag)
	{
		this.start = start;
		this.length = length;
		this.flag = flag;
	}
}

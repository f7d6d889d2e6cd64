/*
 * Holds an offset and a trailing-edge flag, both set by the constructor.
 */
using System.Drawing.Drawing2D;

class CaretPosition
{
	private int offset;

	private bool isTrailing;

	public CaretPosition(int offset, bool isTrailing)
	{
		this.offset = offset;
		this.isTrailing = isTrailing;
	}
}

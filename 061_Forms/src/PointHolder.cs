/*
 * Mutable holder for one floating-point coordinate, settable after construction.
 */
using System.Drawing;
using System.Windows.Forms;

internal class PointHolder
{
	public PointHolder()
	{
	}

	public PointF Point { get; set; }
}

/*
 * Marks the given path as closed and ignores the point argument.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

internal class VisibleShapeRule : ActionNode
{
	public void Execute(IPathPoint point, PdfPath2 path)
	{
		path.SetClosed(true);
	}
}

/*
 * Builds a closed outline whose one end is a half-ellipse arc a third of the bounds wide and whose
 * other end is a pointed tip at mid-height, joined by straight top and bottom edges. Shape.aoop
 * picks the side: 3 or 4 put the arc on the left, 1 or 2 on the right, and any other value leaves
 * the path with no figure before CloseFigure.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketShape: ShapeRenderer3 {
	internal BracketShape(Canvas context, float startX, float startY, LayoutItem item): base(context, startX, startY, item) { }
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath path = new GraphicsPath();
		int kind = Shape.aoop;
		switch (kind) {
		  case 3:
		  case 4: {
			  // The arc's box spans x to x+width/3, and the 180-degree sweep from 90 runs from the
			  // bottom through the left edge to the top. It ends at (x+width/6, y), where the top
			  // line begins.
			  path.AddArc(x, y, width/3, height, 90, 180);
			  path.AddLine(x + width/6, y, x + 5*width/6, y);
			  path.AddLine(x + 5*width/6, y, x + width, y + height/2);
			  path.AddLine(x + width, y + height/2, x + 5*width/6, y + height);
			  path.AddLine(x + 5*width/6, y + height, x + width/6, y + height);
			  break;
		  }
		  case 1:
		  case 2: {
			  path.AddArc(x + 2*width/3, y, width/3, height, 270, 180);
			  path.AddLine(x + 5*width/6, y + height, x + width/6, y + height);
			  path.AddLine(x + width/6, y + height, x, y + height/2);
			  path.AddLine(x, y + height/2, x + width/6, y);
			  path.AddLine(x + width/6, y, x + 5*width/6, y);
			  break;
		  }
			default: {
				break;
			}
		}
		path.CloseFigure();
		return path;
	}
}

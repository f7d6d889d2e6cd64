/*
 * Builds a closed rectangle outline whose left or right side is a half-ellipse spanning the full
 * bounds.
 */
using System.Drawing;

internal class ArcRectangleShape : ElementRenderer
{
	internal ArcRectangleShape(Canvas context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
	{
		float posX = bounds.X;
		float posY = bounds.Y;
		
		float right = bounds.Width;
		float height = bounds.Height;
        
		System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
		// Values 3 and 4 round the left side, and 1 and 2 round the right side; any other value
		// adds no segments, so the returned path stays empty.
		switch (element.SubShapeIndex)
		{
			case 3:
			case 4:
				// Angles run clockwise from the x axis, so the arc goes from bottom centre through
				// the left edge to top centre.
				gp.AddArc(posX, posY, right, height, 90, 180);
				gp.AddLine(posX + right / 2, posY, posX + right, posY);
				gp.AddLine(posX + right, posY, posX + right, posY + height);
				gp.AddLine(posX + right, posY + height, posX + right / 2, posY + height);
				break;
			case 1:
			case 2:
				gp.AddLine(posX, posY, posX + 0.5f * right, posY);
				gp.AddArc(posX, posY, right, height, 270, 180);
				gp.AddLine(posX + right / 2, posY + height, posX, posY + height);
				gp.AddLine(posX, posY + height, posX, posY);
				break;
		}

		gp.CloseFigure();
		return gp;
	}       
}

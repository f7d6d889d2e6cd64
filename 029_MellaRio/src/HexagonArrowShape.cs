/*
 * Turns a bounding rectangle into a six-point arrow outline and lays out the shape's label.
 * CreatePath takes its notch depth from the canvas's first adjustment and its pointing side from
 * the shape's level. RenderContent trims or shifts the label box by the start cap before
 * GraphicsHelper draws the text.
 */
using System;

using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;


/// <summary>
/// Summary description for HexagonArrowShape.
/// </summary>
internal class HexagonArrowShape:ShapeRenderer4
{


		internal HexagonArrowShape(Canvas canvas,float offsetX,float offsetY,Shape shape):base(canvas,offsetX,offsetY,shape){}
		internal override GraphicsPath CreatePath(RectangleF bounds)
		{
				GraphicsPath path;
				path=new GraphicsPath();				PointF[] points;
				points=new PointF[6];
					float x;
				x=bounds.X;
				float y;
				y=bounds.Y;
				float width;
				width=bounds.Width;
				float height;
				height=bounds.Height;
				float inset;
				inset=0;
				if (Shape.canvas.Adjustments.Count>0)
				{
					// inset is width*(1-value/21600), so width 100 with value 16200 gives 25;
					// values above 21600 make it negative.
					inset=((float) width-(float) width*(Convert.ToSingle(((PathToken) Shape.canvas.Adjustments[0]).Value)/21600));
				}
				else
				{
					// Without adjustments, this fixed factor gives width 100 an inset of about
					// 26.56.
					inset=((float) width-(float) width*0.7343981f);
				}
				int direction;
				direction=Shape.level;
				// Levels 1 and 2 point right with the notch on the left, and 3 and 4 mirror that;
				// any other level returns an empty path.
				switch (direction)
				{

				case 1:
				case 2:
					points[0] = new PointF(x, y);
					points[1] = new PointF(x + width - inset, y);
					points[2] = new PointF(x + width, y + height / 2);
					points[3] = new PointF(x + width - inset, y + height);
					points[4] = new PointF(x, y + height);
					points[5] = new PointF(x + inset, y + height / 2);
					path.AddPolygon(points);
					break;

				case 3:
				case 4:
					points[0] = new PointF(x + width, y);
					points[1] = new PointF(x + inset, y);
					points[2] = new PointF(x, y + height / 2);
					points[3] = new PointF(x + inset, y + height);
					points[4] = new PointF(x + width, y + height);
					points[5] = new PointF(x + width - inset, y + height / 2);
					// The six lines join into one figure, and the last one returns to the first
					// point.
					path.AddLine(points[0], points[1]);
					path.AddLine(points[1], points[2]);
					path.AddLine(points[2], points[3]);
					path.AddLine(points[3], points[4]);
					path.AddLine(points[4], points[5]);
					path.AddLine(points[5], points[0]);
					break;

				}
				return path;
		}

		internal override void RenderContent()
		{
				RectangleF textBounds;
				textBounds=Shape.getBoundsRect();
				if (!Shape.getHandleStyle().IsActive())
				{
					// Negative inflation moves each edge inward by half the border width, so the
					// box narrows by one full border width.
					textBounds.Inflate(-(Shape.getHandleStyle().BorderWidth()/2), -(Shape.getHandleStyle().BorderWidth()/2));
				}
				RectangleF shapeBounds;
				shapeBounds=Shape.getBoundsRect();
				float indent;
				indent=shapeBounds.Width/3;
				float fontScale;
				fontScale=GraphicsHelper.GetFontScale(Shape.getFont());
				// A third of the untrimmed width plus the font scale is taken off the right edge
				// for Left caps, or added to X for Right caps. Adding to X leaves the width
				// unchanged, so the right edge moves too; width 90 and scale 2 give 32.
				if (Shape.getStartCap()==ShapeStyleKind.Left || Shape.getStartCap()==ShapeStyleKind.JustifyLeft)
				{
					textBounds.Width -= fontScale+indent;

				}
				else
				if (Shape.getStartCap()==ShapeStyleKind.Right || Shape.getStartCap()==ShapeStyleKind.JustifyRight)
				{
					textBounds.X += fontScale+indent;

				}
				GraphicsHelper.DrawTextInBounds(Canvas, Shape, textBounds, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
		}

	
}

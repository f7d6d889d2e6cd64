/*
 * Renders a boxed text item: DrawFrame paints the background and border, then Render shrinks the
 * item's bounds to the space inside that border, adjusts them for font height, alignment indent
 * and marker offsets, and passes the result to GeometryHelper3.mxo to draw the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

	internal class ShapeRenderer2 : ShapeRenderer3
	{
		internal ShapeRenderer2(Canvas context, float offsetX, float offsetY, LayoutItem item) : base(context, offsetX, offsetY, item)
		{
		}

		private void DrawFrame(Canvas context, LayoutItem item)
		{
			if (!item.LayoutHandler().abqf())
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddRectangle(item.OffsetBounds());
				Brush brush = GeometryHelper3.mxo(item.LayoutHandler(), graphicsPath);
				context.__n6b86b273ff34fce19d6b804e(brush, item.OffsetBounds());
			}
			if (item.PaddingCalc().aiey())
			{
				return;
			}
			// Both EdgeKind2 values are set to default while the pen is built and used, then
			// restored, so the item keeps its own settings after the frame is drawn.
			EdgeKind2 savedStart = item.PaddingCalc().aifg();
			EdgeKind2 savedEnd = item.PaddingCalc().aifj();
			item.PaddingCalc().aiez(default(EdgeKind2));
			item.PaddingCalc().aifc(default(EdgeKind2));
			Pen pen = GeometryHelper3.mxo(item.PaddingCalc());
			// A value of 1 or less draws from the ResolveDrawBounds corner; anything larger uses
			// OffsetX/OffsetY.
			if (item.PaddingCalc().aiff() <= 1f)
			{
				RectangleF rectangleF = item.ResolveDrawBounds();
				float x = rectangleF.X;
				rectangleF = item.ResolveDrawBounds();
				context.__nd4735e3a265e16eee03f5971(pen, x, rectangleF.Y, item.ContentWidth(), item.ContentHeight());
			}
			else
			{
				context.__nd4735e3a265e16eee03f5971(pen, item.OffsetX(), item.OffsetY(), item.ContentWidth(), item.ContentHeight());
			}
			item.PaddingCalc().aiez(savedStart);
			item.PaddingCalc().aifc(savedEnd);
		}

		internal override void Render()
		{
			DrawFrame(Target, Shape);
			RectangleF rectangleF = Shape.OffsetBounds();
			if (!Shape.PaddingCalc().aiey())
			{
				// Insetting by half the aiff() value on each side keeps the text inside the border
				// line.
				rectangleF.Inflate(-(Shape.PaddingCalc().aiff() / 2f), -(Shape.PaddingCalc().aiff() / 2f));
			}
			// A box shorter than the font grows to the font height about its own centre: height 10
			// with a 16 font shifts up 3 and becomes 16 tall.
			if (rectangleF.Height < Shape.Font().Height)
			{
				float shift = (Shape.Font().Height - rectangleF.Height) / 2f;
				rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - shift, rectangleF.Width, Shape.Font().Height);
			}
			float indent = GeometryHelper3.mxo(Shape.Font());
			if (Shape.Alignment() == ShapeKind2.SHAPE_LEFT || Shape.Alignment() == ShapeKind2.SHAPE_BACKGROUND)
			{
				rectangleF.X += indent;
			}
			else if (Shape.Alignment() == ShapeKind2.SHAPE_GENERAL || Shape.Alignment() == ShapeKind2.SHAPE_RIGHT)
			{
				rectangleF.Width -= indent;
			}
			rectangleF.X += (float)Shape.Marker().abpu();
			rectangleF.Y += (float)Shape.Marker().abpw();
			GeometryHelper3.mxo(Target, Shape, rectangleF, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
		}
	}

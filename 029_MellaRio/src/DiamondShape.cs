/*
 * Draws a layout item's box at a fixed position with anti-aliasing. It adds an optional background
 * fill, then a rectangle outline crossed by lines that join opposite edge midpoints, then the base
 * content. The previous smoothing mode is restored at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape : ShapeRenderer3
{
		internal DiamondShape(Canvas context, float x, float y, LayoutItem shape) : base(context, x, y, shape)
	    {
		}

		internal override void __n5feceb66ffc86f38d952786c()
		{
			SmoothingMode smoothingMode = Target.__nb17ef6d19c7a5b1ee83b907c();
			Target.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
			Pen pen = GeometryHelper3.mxo(Shape.PaddingCalc());
			RectangleF rectangleF = new RectangleF(PosX, PosY, Shape.ContentWidth(), Shape.ContentHeight());
			if (!Shape.LayoutHandler().IsVisible())
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddRectangle(rectangleF);
				Brush value = GeometryHelper3.mxo(Shape.LayoutHandler(), graphicsPath);
				Target.__n5feceb66ffc86f38d952786c(value, rectangleF);
				// Texture and hatch brushes are left undisposed here; any other brush is treated
				// as owned by this call.
				if (!(value is TextureBrush) && !(value is HatchBrush))
				{
					value.Dispose();
				}
				graphicsPath.Dispose();
			}
			if (!Shape.PaddingCalc().aiey())
			{
				// The points are the left, top, right and bottom edge midpoints. For rect (10, 20,
				// 40, 30) they are (10, 35), (30, 20), (50, 35) and (30, 50), and only points 0
				// and 2, and 1 and 3, are joined.
				PointF[] array = new PointF[]
				{
					new PointF(rectangleF.X, rectangleF.Y + rectangleF.Height / 2f),
					new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y),
					new PointF(rectangleF.Right, rectangleF.Y + rectangleF.Height / 2f),
					new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Bottom)
				};
				Target.__n5feceb66ffc86f38d952786c(pen, rectangleF);
				Target.__n5feceb66ffc86f38d952786c(pen, array[0], array[2]);
				Target.__n5feceb66ffc86f38d952786c(pen, array[1], array[3]);
			}
			pen.Dispose();
			base.RenderContent();
			Target.__n5feceb66ffc86f38d952786c(smoothingMode);
		}
}

/*
 * Draws a cylinder inside the item's box: a top ellipse one third of the height tall, and a body
 * joining the lower halves of that ellipse and of a matching bottom ellipse. Fill and outline are
 * separate guarded steps, so either can run alone, and the earlier smoothing mode is restored
 * after the base class has rendered.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape : ShapeRenderer2 {
	internal CylinderShape(Canvas context, float x, float y, ShapeNode node)
		: base(context, x, y, node) {
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		float left, top, width, height;
		RectangleF bounds;
		SmoothingMode smoothingMode;
		GraphicsPath boundsPath;
		Brush brush;
		Pen pen;
		GraphicsPath body;

		left = CurrentX;
		top = CurrentY;
		width = Item.apvl().Width;
		height = Item.apvl().Height;
		bounds = new RectangleF(left, top, width, height);
		smoothingMode = Canvas.__nb17ef6d19c7a5b1ee83b907c();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

		boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(bounds);
		brush = PaintFactory.auev(Item.apvm(), boundsPath);
		pen = PaintFactory.auev(Item.apvf());

		if (!Item.apvm().qtd()) {
			Canvas.__n5feceb66ffc86f38d952786c(brush, left, top, width, height / 3.0f);

			// With a height of 90 the ellipses are 30 tall, the side lines run from top+15 to
			// top+75, and the bottom ellipse box spans top+60 to top+90. The sweeps of 0 to 180
			// and of 180 back to 0 both trace lower halves, so the figure closes.
			body = new GraphicsPath();
			body.AddArc(left, top, width, height / 3.0f, 0.0f, 180.0f);
			body.AddLine(left, top + height / 6.0f, left, top + 5.0f * height / 6.0f);
			body.AddArc(left, top + 2.0f * height / 3.0f, width, height / 3.0f, 180.0f, -180.0f);
			body.AddLine(left + width, top + 5.0f * height / 6.0f, left + width, top + height / 6.0f);
			body.CloseFigure();
			Canvas.__n5feceb66ffc86f38d952786c(brush, body);
			body.Dispose();
		}

		if (!Item.apvf().afuo()) {
			Canvas.__n5feceb66ffc86f38d952786c(pen, left, top, width, height / 3.0f);
			Canvas.__n5feceb66ffc86f38d952786c(pen, left, top, width, height / 3.0f, 0.0f, 180.0f);
			Canvas.__n6b86b273ff34fce19d6b804e(pen,
											   left, top + height / 6.0f,
											   left, top + 5.0f * height / 6.0f);
			Canvas.__n5feceb66ffc86f38d952786c(pen, left, top + 2.0f * height / 3.0f,
											  width, height / 3.0f,
											  180.0f, -180.0f);
			Canvas.__n6b86b273ff34fce19d6b804e(pen,
											   left + width, top + 5.0f * height / 6.0f,
											   left + width, top + height / 6.0f);
		}

		pen.Dispose();
		// Texture and hatch brushes are left undisposed here; any other brush, the pen and the
		// bounds path are disposed after drawing.
		if (!(brush is TextureBrush) && !(brush is HatchBrush)) {
			brush.Dispose();
		}
		boundsPath.Dispose();

		base.RenderItem();
		Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}

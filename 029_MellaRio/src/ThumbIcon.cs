/*
 * Draws a stack of three pages. The front page has a curved bottom with the same proportions as
 * level 1 of the banner outline, and two L-shaped strips peek out above it and to its right, each
 * shifted one offset up and right. Draw sizes the offsets from the item's bounds, fills the shapes
 * with one brush, strokes them with one pen, and then calls RenderItem. RenderItem places the text
 * using the offsets Draw stored, so it relies on Draw having run first; before that, both offsets
 * are zero.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ThumbIcon : ShapeRenderer2
{
	private float offsetX;

	private float offsetY;

	internal ThumbIcon(Canvas context, float x, float y, ShapeNode node) : base(context, x, y, node)
	{
	}

	internal override void Draw()
	{
		// For a 100 by 100 item the offsets are 7.4 and 9.2. The front page then starts at
		// CurrentX, CurrentY + 18.4 with a size of 85.2 by 81.6, ending flush with the item's
		// bottom.
		this.offsetX = 0.074f * Item.GetBounds().Width;
		this.offsetY = 0.092f * Item.GetBounds().Height;
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		float pageX = this.CurrentX;
		float pageY = this.CurrentY + 2f * this.offsetY;
		float pageWidth = Item.GetBounds().Width - 2f * this.offsetX;
		RectangleF page = new RectangleF(pageX, pageY, pageWidth, Item.GetBounds().Height - 2f * this.offsetY);
		// One brush built over the full item bounds is shared by all three fills.
		Pen pen = PaintFactory.CreatePen(Item.GetLine());
		GraphicsPath fillArea = new GraphicsPath();
		fillArea.AddRectangle(Item.GetBounds());
		Brush brush = PaintFactory.CreateBrush(Item.Fill, fillArea);
		// Every fill happens before any outline, so the strokes sit on top of the filled edges.
		if (!Item.Fill.IsNone())
		{
			GraphicsPath frontPath = new GraphicsPath();
			PointF[] frontPoints = new PointF[4];
			frontPoints[0] = new PointF(page.X, page.Y);
			frontPoints[1] = new PointF(page.X + page.Width, page.Y);
			frontPoints[2] = new PointF(page.X + page.Width, page.Y + 0.8f * page.Height);
			frontPoints[3] = new PointF(page.X, page.Y + 0.93f * page.Height);
			PointF outerControl = new PointF(page.X + page.Width / 2f, page.Y + page.Height * 1.13f);
			PointF innerControl = new PointF(page.X + page.Width / 2f, page.Y + 0.8f * page.Height);
			frontPath.AddLine(frontPoints[0], frontPoints[1]);
			frontPath.AddLine(frontPoints[1], frontPoints[2]);
			frontPath.AddBezier(frontPoints[2], innerControl, outerControl, frontPoints[3]);
			frontPath.AddLine(frontPoints[3], frontPoints[0]);
			frontPath.CloseFigure();
			Canvas.FillPath(brush, frontPath);
			frontPath.Dispose();
			// This strip spans one to two offsets below CurrentY along the top, then runs down
			// between two and one offsets in from the right edge, bordering the front page without
			// covering it.
			GraphicsPath middlePath = new GraphicsPath();
			PointF[] middlePoints = new PointF[6];
			middlePoints[0] = new PointF(this.CurrentX + this.offsetX, this.CurrentY + 2f * this.offsetY);
			middlePoints[1] = new PointF(this.CurrentX + this.offsetX, this.CurrentY + this.offsetY);
			middlePoints[2] = new PointF(this.CurrentX + Item.GetWidth() - this.offsetX, this.CurrentY + this.offsetY);
			middlePoints[3] = new PointF(this.CurrentX + Item.GetWidth() - this.offsetX, this.CurrentY + this.offsetY + 0.66f * Item.GetHeight());
			middlePoints[4] = new PointF(this.CurrentX + Item.GetWidth() - 2f * this.offsetX, this.CurrentY + this.offsetY + 0.66f * Item.GetHeight());
			middlePoints[5] = new PointF(this.CurrentX + Item.GetWidth() - 2f * this.offsetX, this.CurrentY + 2f * this.offsetY);
			middlePath.AddPolygon(middlePoints);
			Canvas.FillPath(brush, middlePath);
			middlePath.Dispose();
			// The same shape moved one more offset up and right, reaching the item's top and right
			// edges.
			GraphicsPath backPath = new GraphicsPath();
			PointF[] backPoints = new PointF[6];
			backPoints[0] = new PointF(this.CurrentX + 2f * this.offsetX, this.CurrentY + this.offsetY);
			backPoints[1] = new PointF(this.CurrentX + 2f * this.offsetX, this.CurrentY);
			backPoints[2] = new PointF(this.CurrentX + Item.GetWidth(), this.CurrentY);
			backPoints[3] = new PointF(this.CurrentX + Item.GetWidth(), this.CurrentY + 0.66f * Item.GetHeight());
			backPoints[4] = new PointF(this.CurrentX + Item.GetWidth() - this.offsetX, this.CurrentY + 0.66f * Item.GetHeight());
			backPoints[5] = new PointF(this.CurrentX + Item.GetWidth() - this.offsetX, this.CurrentY + this.offsetY);
			backPath.AddPolygon(backPoints);
			Canvas.FillPath(brush, backPath);
			backPath.Dispose();
		}
		if (!Item.GetLine().IsNone())
		{
			// The outline pass rebuilds the same three shapes, so any change to the geometry must
			// be made in both blocks.
			GraphicsPath frontPath = new GraphicsPath();
			PointF[] frontPoints = new PointF[4];
			frontPoints[0] = new PointF(page.X, page.Y);
			frontPoints[1] = new PointF(page.X + page.Width, page.Y);
			frontPoints[2] = new PointF(page.X + page.Width, page.Y + 0.8f * page.Height);
			frontPoints[3] = new PointF(page.X, page.Y + 0.93f * page.Height);
			PointF outerControl = new PointF(page.X + page.Width / 2f, page.Y + page.Height * 1.13f);
			PointF innerControl = new PointF(page.X + page.Width / 2f, page.Y + 0.8f * page.Height);
			frontPath.AddLine(frontPoints[0], frontPoints[1]);
			frontPath.AddLine(frontPoints[1], frontPoints[2]);
			frontPath.AddBezier(frontPoints[2], innerControl, outerControl, frontPoints[3]);
			frontPath.AddLine(frontPoints[3], frontPoints[0]);
			frontPath.CloseFigure();
			Canvas.DrawPath(pen, frontPath);
			frontPath.Dispose();
			GraphicsPath middlePath = new GraphicsPath();
			PointF[] middlePoints = new PointF[6];
			middlePoints[0] = new PointF(this.CurrentX + this.offsetX, this.CurrentY + 2f * this.offsetY);
			middlePoints[1] = new PointF(this.CurrentX + this.offsetX, this.CurrentY + this.offsetY);
			middlePoints[2] = new PointF(this.CurrentX + Item.GetWidth() - this.offsetX, this.CurrentY + this.offsetY);
			middlePoints[3] = new PointF(this.CurrentX + Item.GetWidth() - this.offsetX, this.CurrentY + this.offsetY + 0.66f * Item.GetHeight());
			middlePoints[4] = new PointF(this.CurrentX + Item.GetWidth() - 2f * this.offsetX, this.CurrentY + this.offsetY + 0.66f * Item.GetHeight());
			middlePoints[5] = new PointF(this.CurrentX + Item.GetWidth() - 2f * this.offsetX, this.CurrentY + 2f * this.offsetY);
			middlePath.AddPolygon(middlePoints);
			Canvas.DrawPath(pen, middlePath);
			middlePath.Dispose();
			GraphicsPath backPath = new GraphicsPath();
			PointF[] backPoints = new PointF[6];
			backPoints[0] = new PointF(this.CurrentX + 2f * this.offsetX, this.CurrentY + this.offsetY);
			backPoints[1] = new PointF(this.CurrentX + 2f * this.offsetX, this.CurrentY);
			backPoints[2] = new PointF(this.CurrentX + Item.GetWidth(), this.CurrentY);
			backPoints[3] = new PointF(this.CurrentX + Item.GetWidth(), this.CurrentY + 0.66f * Item.GetHeight());
			backPoints[4] = new PointF(this.CurrentX + Item.GetWidth() - this.offsetX, this.CurrentY + 0.66f * Item.GetHeight());
			backPoints[5] = new PointF(this.CurrentX + Item.GetWidth() - this.offsetX, this.CurrentY + this.offsetY);
			backPath.AddPolygon(backPoints);
			Canvas.DrawPath(pen, backPath);
			backPath.Dispose();
		}
		pen.Dispose();
		if (!(brush is HatchBrush) && !(brush is TextureBrush))
		{
			brush.Dispose();
		}
		fillArea.Dispose();
		this.RenderItem();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	internal override void RenderItem()
	{
		// The transform is reset first, so nothing left on the canvas by the drawing applies to
		// the text box.
		Canvas.ResetTransform();
		RectangleF textBounds = Item.GetBounds();
		if (!Item.GetLine().IsNone())
		{
			// The box shrinks by half the line width on each side, which keeps the text off a
			// stroke that straddles its path.
			textBounds.Inflate(-(Item.GetLine().GetWidth() / 2f), -(Item.GetLine().GetWidth() / 2f));
		}
		float indent = PaintFactory.GetIndent(Item.Font);
		// Left and Distributed text shifts the box right by the indent, while Start and Right text
		// loses the indent from its width; any other alignment gets no indent.
		if (Item.StartKind == ShapeKind2.Left || Item.StartKind == ShapeKind2.Distributed)
		{
			textBounds.X += indent;
		}
		else if (Item.StartKind == ShapeKind2.Start || Item.StartKind == ShapeKind2.Right)
		{
			textBounds.Width -= indent;
		}
		textBounds.X += (float)Item.Marker.GetLeft();
		// The text box is pushed down two offsets to start at the top of the front page, made two
		// offsets shorter to end with it, and three offsets narrower. For a 100-wide item that removes 22.2.
		textBounds.Y += (float)Item.Marker.GetTop() + this.offsetY * 2f;
		textBounds.Height -= this.offsetY * 2f;
		textBounds.Width -= this.offsetX * 3f;
		// A box shorter than one line is grown to the font height and moved up by half the
		// difference, keeping its centre. For example, a 10-high box with a 16-high font becomes
		// 16 high and starts 3 units higher.
		if (textBounds.Height < (float)Item.Font.Height)
		{
			float shift = ((float)Item.Font.Height - textBounds.Height) / 2f;
			textBounds = new RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, (float)Item.Font.Height);
		}
		PaintFactory.DrawText(Canvas, Item, textBounds, Item.Text, Item.GetFont(), Item.Font, Item.ForeColor, Item.StartKind, Item.GetTextFormat());
	}
}

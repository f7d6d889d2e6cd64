/// <summary>
/// Draws a chevron, a six-point arrow outline inside a bounding rectangle. It points right for
/// Level 1 or 2 and left for Level 3 or 4, with the notch depth taken from the item's first cursor
/// value. RenderItem narrows or shifts the item's bounds according to StartKind and then hands them
/// to PaintFactory.auev.
/// </summary>
internal class ChevronShape2 : ShapeRenderer2 {
	internal ChevronShape2(Canvas context, float x, float y, ShapeNode node) 
		: base(context, x, y, node) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float indent;
		// The first cursor value is read as a fraction of 21600, and indent is the rest of the
		// width. For example, a value of 16200 on a width of 100 gives 100 - 100 * 0.75 = 25.
		if (base.Item.Cursor.Items.Count > 0) {
			indent = width - width * (System.Convert.ToSingle(((PathToken)base.Item.Cursor.Items[0]).Value) / 21600f);
		} else {
			// With no cursor value, the fraction 0.7343981 is used, so indent is about 26.6% of
			// the width.
			indent = width - width * 0.7343981f;
		}
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[6];
		int direction = (int)base.Item.Level;
		// A Level outside 1 to 4 matches no case and an empty path is returned.
		switch (direction) {
		case 1:
		case 2:
			// The points go top-left, top shoulder, tip at the right middle, bottom shoulder and
			// bottom-left, then the notch set indent units in from the left edge.
			points[0] = new System.Drawing.PointF(x, y);
			points[1] = new System.Drawing.PointF(x + width - indent, y);
			points[2] = new System.Drawing.PointF(x + width, y + height / 2f);
			points[3] = new System.Drawing.PointF(x + width - indent, y + height);
			points[4] = new System.Drawing.PointF(x, y + height);
			points[5] = new System.Drawing.PointF(x + indent, y + height / 2f);
			graphicsPath.AddPolygon(points);
			break;
		case 3:
		case 4:
			// This is the mirror image: the tip is at the left middle and the notch is indent
			// units in from the right edge. The six segments end back at points[0].
			points[0] = new System.Drawing.PointF(x + width, y);
			points[1] = new System.Drawing.PointF(x + indent, y);
			points[2] = new System.Drawing.PointF(x, y + height / 2f);
			points[3] = new System.Drawing.PointF(x + indent, y + height);
			points[4] = new System.Drawing.PointF(x + width, y + height);
			points[5] = new System.Drawing.PointF(x + width - indent, y + height / 2f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			graphicsPath.AddLine(points[2], points[3]);
			graphicsPath.AddLine(points[3], points[4]);
			graphicsPath.AddLine(points[4], points[5]);
			graphicsPath.AddLine(points[5], points[0]);
			break;
		}
		return graphicsPath;
	}
	internal override void RenderItem() {
		System.Drawing.RectangleF rect = this.Item.Bounds;
		// Unless apvf().afuo() holds, every side moves inward by half of apvf().afuv().
		if (!this.Item.apvf().afuo()) {
			rect.Inflate(-(this.Item.apvf().afuv() / 2f), -(this.Item.apvf().afuv() / 2f));
		}
		float size = this.Item.Bounds.Width / 3f;
		float num = PaintFactory.auev(this.Item.apvn());
		ShapeKind2 kind = this.Item.StartKind;
		// Kinds 7 and 9 move the rectangle right by num + size and keep its width, while kinds 0
		// and 8 narrow it by that amount on the right. Here size is a third of the undeflated
		// bounds width.
		if (kind == (ShapeKind2)7 || kind == (ShapeKind2)9) {
			rect.X += num + size;
		} else if (kind == (ShapeKind2)0 || kind == (ShapeKind2)8) {
			rect.Width -= num + size;
		}
		PaintFactory.auev(this.Canvas, this.Item, rect, this.Item.apvy(), this.Item.ResizeMode, this.Item.apvn(), this.Item.apvo(), this.Item.StartKind, this.Item.EndKind);
	}
}

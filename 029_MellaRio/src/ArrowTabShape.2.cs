/*
 * Builds the outline of a block arrow as a GraphicsPath. CreatePath turns up to two adjustment
 * tokens from the item's cursor into a shaft width and a shaft length scaled to the bounds, then
 * lays out seven points for a shaft and a triangular head. Adjustment values are divided by 21600
 * to become fractions of the bounds. A shaft with no width falls back to a bare triangle or an
 * open T of lines. Otherwise the item's Direction decides whether the head's tip is at the bottom
 * or the top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowTabShape : ShapeRenderer2
{
	internal ArrowTabShape(Canvas context, float offsetX, float offsetY, ShapeNode node)
		: base(context, offsetX, offsetY, node)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		// Both start at 1 only as placeholders; every branch of the switch below overwrites them.
		float shaftWidth = 1f;
		float shaftLength = 1f;
		// Seven slots hold the full arrow outline; the fallback outlines use only the first three
		// or four.
		PointF[] points = new PointF[7];
		GraphicsPath graphicsPath = new GraphicsPath();
		// The number of adjustment tokens decides which dimensions come from the item and which
		// use a fixed fraction of the bounds.
		switch (this.Item.Cursor.Items.Count)
		{
		case 1:
			// A lone token with code 327 sets the shaft length from the bottom up: value 16200 on
			// height 100 gives 100 - 16200/21600*100 = 25, while the width keeps its fixed
			// fraction.
			if (((PathToken)this.Item.Cursor.Items[0]).Code == 327)
			{
				shaftLength = bounds.Height - Convert.ToSingle(((PathToken)this.Item.Cursor.Items[0]).Value) / 21600f * bounds.Height;
				shaftWidth = bounds.Width - 2f * (bounds.Width * 0.24842593f);
				break;
			}
			// Any other single token is the shaft's inset from each side: value 5400 on width 200
			// gives 200 - 2*0.25*200 = 100.
			shaftWidth = bounds.Width - 2f * (Convert.ToSingle(((PathToken)this.Item.Cursor.Items[0]).Value) / 21600f) * bounds.Width;
			shaftLength = bounds.Height * 0.74819446f;
			break;
		case 2:
			// With two tokens the second gives the side inset and the first the shaft length,
			// which here is taken directly rather than subtracted from the height.
			shaftWidth = bounds.Width - 2f * (Convert.ToSingle(((PathToken)this.Item.Cursor.Items[1]).Value) / 21600f) * bounds.Width;
			shaftLength = Convert.ToSingle(((PathToken)this.Item.Cursor.Items[0]).Value) / 21600f * bounds.Height;
			break;
		default:
			shaftLength = bounds.Height * 0.74819446f;
			shaftWidth = bounds.Width - 2f * (bounds.Width * 0.24842593f);
			break;
		}
		// A shaft of zero or negative width gets one of two special outlines; any other length
		// falls through to the normal layout.
		if (shaftWidth <= 0f)
		{
			// Full-height shaft with no width: an open T made of the top edge and a centre line
			// down, with no CloseFigure.
			if (shaftLength == bounds.Height)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[3] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[1], points[3]);
				return graphicsPath;
			}
			// No shaft length: a closed triangle with its apex at top centre, whatever the
			// Direction.
			if (shaftLength <= 0f)
			{
				points[0] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				graphicsPath.AddLine(points[2], points[0]);
				return graphicsPath;
			}
		}
		switch (this.Item.Direction)
		{
		// The shaft sits at the top and the tip at bottom centre; the shaft spans x from (W -
		// shaftWidth)/2, e.g. 50 to 150 for width 200 and shaftWidth 100.
		case 1:
			points[0] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Y);
			points[1] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Y);
			points[2] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, shaftLength + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, shaftLength + bounds.Y);
			points[4] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF(bounds.X, shaftLength + bounds.Y);
			points[6] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, shaftLength + bounds.Y);
			break;
		// This mirrors the layout above: the tip is at top centre and the head's base sits
		// shaftLength above the bottom edge.
		case 2:
			points[0] = new PointF(bounds.X, bounds.Height - shaftLength + bounds.Y);
			points[1] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width + bounds.X, bounds.Height - shaftLength + bounds.Y);
			points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height - shaftLength + bounds.Y);
			points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
			points[6] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height - shaftLength + bounds.Y);
			break;
		case 3:
			points[0] = new PointF(bounds.X, bounds.Height - shaftLength + bounds.Y);
			points[1] = new PointF(bounds.Width / 2f + bounds.X, bounds.Y);
			points[2] = new PointF(bounds.Width + bounds.X, bounds.Height - shaftLength + bounds.Y);
			points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height - shaftLength + bounds.Y);
			points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
			points[6] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height - shaftLength + bounds.Y);
			break;
		case 4:
			points[0] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Y);
			points[1] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Y);
			points[2] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, shaftLength + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, shaftLength + bounds.Y);
			points[4] = new PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
			points[5] = new PointF(bounds.X, shaftLength + bounds.Y);
			points[6] = new PointF((bounds.Width - shaftWidth) / 2f + bounds.X, shaftLength + bounds.Y);
			break;
		}
		// The seven points are joined in order and closed into one figure.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}

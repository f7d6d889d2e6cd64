/*
 * Builds an item's outline as one closed 18-point polygon: a pointed head at top centre and at
 * bottom centre, each joined by a narrower stem to a band that spans the full width across the
 * middle. Four insets set the proportions. Each inset comes either from a stored adjustment token,
 * whose value is scaled by bounds/21600, or from a default. The path method chooses where to read
 * tokens by their count and id order, passes unlisted orders to ReadAdjustmentsByCode, and then
 * derives every corner from the four insets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonShape2 : ShapeRenderer2 {
	internal PolygonShape2(Canvas context, float x, float y, ShapeNode node)
		: base(context, x, y, node) {
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds) {
		GraphicsPath path;
		float centerWidth, halfGap, notchDepth, centerHeight, headInset, sideInset, headDepth, stemInset;
		PointF[] points;
		int count;

		path = new GraphicsPath();
		centerWidth = 0.0f;
		halfGap = 0.0f;
		notchDepth = 0.0f;
		centerHeight = 0.0f;
		headInset = 0.0f;
		sideInset = 0.0f;
		headDepth = 0.0f;
		stemInset = 0.0f;
		points = new PointF[18];
		// Which case applies depends only on how many adjustments are stored and, for one to
		// three, on the ids in stored order; an order or mix not listed is read by id, and insets
		// not found keep their defaults.
		count = Item.Cursor.Items.Count;
		// Where an id is checked, 327 sets sideInset from the height, 328 sets headInset and 330
		// sets stemInset from the width, and 329 sets headDepth from the height; a value
		// Convert.ToSingle cannot convert throws. Defaults for 216x216 bounds are headInset 52,
		// sideInset 55 (0.25462964 equals 5500/21600), headDepth 26.3 and stemInset 81.93.
		switch (count) {
			case 1:
				if (((PathToken)Item.Cursor.Items[0]).Code == 327) {
					headInset = bounds.Width * 5200.0f / 21600.0f;
					sideInset = bounds.Height * (Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f);
					headDepth = bounds.Height * 2630.0f / 21600.0f;
					stemInset = bounds.Width * 8193.0f / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328) {
					headInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f;
					sideInset = bounds.Height * 0.25462964f;
					headDepth = bounds.Height * 2630.0f / 21600.0f;
					stemInset = bounds.Width * 8193.0f / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 329) {
					headInset = bounds.Width * 5200.0f / 21600.0f;
					sideInset = bounds.Height * 0.25462964f;
					headDepth = bounds.Height * Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f;
					stemInset = bounds.Width * 8193.0f / 21600.0f;
				}
				else {
					headInset = bounds.Width * 5200.0f / 21600.0f;
					sideInset = bounds.Height * 0.25462964f;
					headDepth = bounds.Height * 2630.0f / 21600.0f;
					// Any id other than 327, 328 or 329 ends up here, so the single token's value
					// becomes stemInset whatever its id.
					stemInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f;
				}
				break;

			// The six listed pairs are every ascending pair of ids 327–330, and each gives the
			// same insets ReadAdjustmentsByCode would; only other orders or ids reach the
			// fallback.
			case 2:
				if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 328) {
					headInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
					sideInset = bounds.Height * (Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f);
					headDepth = bounds.Height * 2630.0f / 21600.0f;
					stemInset = bounds.Width * 8193.0f / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 329) {
					headInset = bounds.Width * 5200.0f / 21600.0f;
					sideInset = bounds.Height * (Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f);
					headDepth = bounds.Height * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
					stemInset = bounds.Width * 8193.0f / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 330) {
					headInset = bounds.Width * 5200.0f / 21600.0f;
					sideInset = bounds.Height * (Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f);
					headDepth = bounds.Height * 2630.0f / 21600.0f;
					stemInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328 && ((PathToken)Item.Cursor.Items[1]).Code == 329) {
					headInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f;
					sideInset = bounds.Height * 0.25462964f;
					headDepth = bounds.Height * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
					stemInset = bounds.Width * 8193.0f / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328 && ((PathToken)Item.Cursor.Items[1]).Code == 330) {
					headInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f;
					sideInset = bounds.Height * 0.25462964f;
					headDepth = bounds.Height * 2630.0f / 21600.0f;
					stemInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 329 && ((PathToken)Item.Cursor.Items[1]).Code == 330) {
					headInset = bounds.Width * 5200.0f / 21600.0f;
					sideInset = bounds.Height * 0.25462964f;
					headDepth = bounds.Height * Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f;
					stemInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
				}
				else {
					ReadAdjustmentsByCode(bounds, ref sideInset, ref headInset, ref headDepth, ref stemInset);
				}
				break;

			// The four listed triples are the ascending ones, again giving the same result as
			// ReadAdjustmentsByCode.
			case 3:
				if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 328 && ((PathToken)Item.Cursor.Items[2]).Code == 329) {
					headInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
					sideInset = bounds.Height * (Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f);
					headDepth = bounds.Height * Convert.ToSingle(((PathToken)Item.Cursor.Items[2]).Value) / 21600.0f;
					stemInset = bounds.Width * 8193.0f / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 329 && ((PathToken)Item.Cursor.Items[2]).Code == 330) {
					headInset = bounds.Width * 5200.0f / 21600.0f;
					sideInset = bounds.Height * (Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f);
					headDepth = bounds.Height * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
					stemInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[2]).Value) / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 328 && ((PathToken)Item.Cursor.Items[1]).Code == 329 && ((PathToken)Item.Cursor.Items[2]).Code == 330) {
					headInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f;
					sideInset = bounds.Height * 0.25462964f;
					headDepth = bounds.Height * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
					stemInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[2]).Value) / 21600.0f;
				}
				else if (((PathToken)Item.Cursor.Items[0]).Code == 327 && ((PathToken)Item.Cursor.Items[1]).Code == 328 && ((PathToken)Item.Cursor.Items[2]).Code == 330) {
					headInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
					sideInset = bounds.Height * (Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f);
					headDepth = bounds.Height * 2630.0f / 21600.0f;
					stemInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[2]).Value) / 21600.0f;
				}
				else {
					ReadAdjustmentsByCode(bounds, ref sideInset, ref headInset, ref headDepth, ref stemInset);
				}
				break;

			// Four tokens are read by position only: index 0 as sideInset, 1 as headInset, 2 as
			// headDepth and 3 as stemInset, without checking their ids.
			case 4:
				headInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[1]).Value) / 21600.0f;
				sideInset = bounds.Height * (Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value) / 21600.0f);
				headDepth = bounds.Height * Convert.ToSingle(((PathToken)Item.Cursor.Items[2]).Value) / 21600.0f;
				stemInset = bounds.Width * Convert.ToSingle(((PathToken)Item.Cursor.Items[3]).Value) / 21600.0f;
				break;

			// No tokens, or more than four, give the defaults, and stored values are then not read
			// at all.
			default:
				headInset = bounds.Width * 5200.0f / 21600.0f;
				sideInset = bounds.Height * 0.25462964f;
				headDepth = bounds.Height * 2630.0f / 21600.0f;
				stemInset = bounds.Width * 8193.0f / 21600.0f;
				break;
		}
		// With the 216x216 defaults, centerWidth is 216 − 2×81.93 = 52.14, halfGap is 108 − 52 =
		// 56 and centerHeight is 216 − 2×55 = 106. If stemInset passes half the width, centerWidth
		// turns negative and the two stem edges cross.
		centerWidth = bounds.Width - stemInset * 2.0f;
		halfGap = bounds.Width / 2.0f - headInset;
		notchDepth = headDepth;
		centerHeight = bounds.Height - sideInset * 2.0f;
		// Points run clockwise from the top tip: the right head corner, down the right stem, out
		// along the band's right edge, back in, and down to the bottom tip, then mirrored up the
		// left. Because sideInset + centerHeight + sideInset equals the height, the bottom head
		// corners sit headDepth above the bottom edge, mirroring the top ones.
		points[0] = new PointF(bounds.X + bounds.Width / 2.0f, bounds.Y);
		points[1] = new PointF(bounds.X + bounds.Width - headInset, bounds.Y + notchDepth);
		points[2] = new PointF(bounds.X + bounds.Width / 2.0f + centerWidth / 2.0f, bounds.Y + notchDepth);
		points[3] = new PointF(bounds.X + bounds.Width / 2.0f + centerWidth / 2.0f, bounds.Y + sideInset);
		points[4] = new PointF(bounds.X + bounds.Width, bounds.Y + sideInset);
		points[5] = new PointF(bounds.X + bounds.Width, bounds.Y + sideInset + centerHeight);
		points[6] = new PointF(bounds.X + bounds.Width / 2.0f + centerWidth / 2.0f, bounds.Y + sideInset + centerHeight);
		points[7] = new PointF(bounds.X + bounds.Width / 2.0f + centerWidth / 2.0f, bounds.Y + sideInset + centerHeight + sideInset - notchDepth);
		points[8] = new PointF(bounds.X + bounds.Width - headInset, bounds.Y + sideInset + centerHeight + sideInset - notchDepth);
		points[9] = new PointF(bounds.X + bounds.Width / 2.0f, bounds.Y + bounds.Height);
		points[10] = new PointF(bounds.X + headInset, bounds.Y + sideInset + centerHeight + sideInset - notchDepth);
		// headInset + halfGap is the horizontal centre, so this x reduces to bounds.X + stemInset,
		// the same x as points 15 and 16.
		points[11] = new PointF(bounds.X + headInset + halfGap - centerWidth / 2.0f, bounds.Y + sideInset + centerHeight + sideInset - notchDepth);
		points[12] = new PointF(bounds.X + headInset + halfGap - centerWidth / 2.0f, bounds.Y + sideInset + centerHeight);
		points[13] = new PointF(bounds.X, bounds.Y + sideInset + centerHeight);
		points[14] = new PointF(bounds.X, bounds.Y + sideInset);
		points[15] = new PointF(bounds.X + stemInset, bounds.Y + sideInset);
		points[16] = new PointF(bounds.X + stemInset, bounds.Y + notchDepth);
		points[17] = new PointF(bounds.X + headInset, bounds.Y + notchDepth);
		path.AddPolygon(points);
		return path;
	}

	// Starts every inset at its default and then reads each adjustment by its id, so adjustments
	// in any order, or mixed with other ids, still give a shape.
	private void ReadAdjustmentsByCode(RectangleF bounds, ref float sideInset, ref float headInset, ref float headDepth, ref float stemInset) {
		headInset = bounds.Width * 5200.0f / 21600.0f;
		sideInset = bounds.Height * 0.25462964f;
		headDepth = bounds.Height * 2630.0f / 21600.0f;
		stemInset = bounds.Width * 8193.0f / 21600.0f;
		// A repeated id keeps its last value, and ids outside 327–330 are skipped.
		foreach (PathToken token in Item.Cursor.Items) {
			if (token.Code == 327)
				sideInset = bounds.Height * (Convert.ToSingle(token.Value) / 21600.0f);
			else if (token.Code == 328)
				headInset = bounds.Width * Convert.ToSingle(token.Value) / 21600.0f;
			else if (token.Code == 329)
				headDepth = bounds.Height * Convert.ToSingle(token.Value) / 21600.0f;
			else if (token.Code == 330)
				stemInset = bounds.Width * Convert.ToSingle(token.Value) / 21600.0f;
		}
	}
}

/*
 * Computes the axis-aligned rectangle that encloses a rectangle rotated about its own center, and
 * adds a nested row format that copies only the inside borders of another row format.
 * GetRotatedBounds sends each of the four corners through RotatePoint and then takes the minimum
 * and maximum of the rotated X and Y values. Rotation works in degrees and needs no state between
 * calls.
 */
using System;
using System.Drawing;

internal class RotatedBoundsLayout : ck, IDisposable
{
	/// <summary>
	/// A row format whose only copied content is the inside horizontal and vertical borders of a
	/// source format, exposed under their own property names.
	/// </summary>
	internal class InsideBordersRowFormat : WelriTec.Formatting.RowFormat
	{
		public WelriTec.Formatting.Border VerticalBorder
		{
			get
			{
				return Borders.Vertical;
			}
		}

		public WelriTec.Formatting.Border HorizontalBorder
		{
			get
			{
				return Borders.Horizontal;
			}
		}

		/// <summary>
		/// Only the horizontal and vertical inside borders are taken from source, each through
		/// CopyBorder's six properties.
		/// </summary>
		public InsideBordersRowFormat(WelriTec.Formatting.RowFormat source)
		{
			CopyBorder(Borders.Horizontal, source.Borders.Horizontal);
			CopyBorder(Borders.Vertical, source.Borders.Vertical);
		}

		private void CopyBorder(WelriTec.Formatting.Border target, WelriTec.Formatting.Border source)
		{
			target.BorderType = source.BorderType;
			target.Color = source.Color;
			target.LineWidth = source.LineWidth;
			target.Shadow = source.Shadow;
			target.Space = source.Space;
			target.HasNoneStyle = source.HasNoneStyle;
		}
	}

	/// <summary>
	/// An empty rectangle gives an empty result. For example, a 10 by 20 rectangle at (0,0) turned
	/// by 90 degrees keeps its center at (5,10) and yields (-5, 5, 20, 10).
	/// </summary>
	internal RectangleF GetRotatedBounds(RectangleF bounds, float angle)
	{
		if (bounds.IsEmpty)
		{
			return default(RectangleF);
		}

		// Other full turns, such as 720, go through the trigonometry and give the input only
		// approximately, because of float rounding.
		if (angle == 0f || angle == 360f || angle == -360f)
		{
			return bounds;
		}

		PointF center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
		PointF topLeft = RotatePoint(new PointF(bounds.X, bounds.Y), center, angle);
		PointF topRight = RotatePoint(new PointF(bounds.X + bounds.Width, bounds.Y), center, angle);
		PointF bottomRight = RotatePoint(new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), center, angle);
		PointF bottomLeft = RotatePoint(new PointF(bounds.X, bounds.Y + bounds.Height), center, angle);

		float left = Math.Min(topLeft.X, Math.Min(topRight.X, Math.Min(bottomRight.X, bottomLeft.X)));
		float top = Math.Min(topLeft.Y, Math.Min(topRight.Y, Math.Min(bottomRight.Y, bottomLeft.Y)));
		float right = Math.Max(topLeft.X, Math.Max(topRight.X, Math.Max(bottomRight.X, bottomLeft.X)));
		float bottom = Math.Max(topLeft.Y, Math.Max(topRight.Y, Math.Max(bottomRight.Y, bottomLeft.Y)));

		return new RectangleF(left, top, Math.Abs(right - left), Math.Abs(bottom - top));
	}

	/// <summary>
	/// Converts degrees to radians and applies the standard rotation matrix with the angle negated,
	/// measured relative to center.
	/// </summary>
	private PointF RotatePoint(PointF point, PointF center, float angle)
	{
		angle = (float)(angle * Math.PI / 180);
		float x = (float)((point.X - center.X) * Math.Cos(-angle) - (point.Y - center.Y) * Math.Sin(-angle)) + center.X;
		float y = (float)((point.X - center.X) * Math.Sin(-angle) + (point.Y - center.Y) * Math.Cos(-angle)) + center.Y;

		return new PointF(x, y);
	}
}

/*
 * Geometry and border helpers for FontResolver. The first finds the axis-aligned box around a
 * rectangle rotated about its centre. The second is a nested RowFormat subclass that takes over
 * another format's horizontal and vertical border settings.
 */
using System;
using System.Drawing;
using WelriTec.Formatting;

internal partial class FontResolver : PageLayouter, IDisposable
{
	/// <summary>
	/// An empty input gives an empty rectangle, and an angle of 0, 360 or -360 returns the input
	/// unchanged. Otherwise the four corners are rotated about the centre, and the minimum and
	/// maximum of their coordinates form the result.
	/// </summary>
	internal RectangleF RotateBounds(RectangleF A_0, float A_1)
	{
		if (A_0.IsEmpty)
		{
			return default(RectangleF);
		}
		if (A_1 == 0f)
		{
			return A_0;
		}
		if (A_1 == 360f)
		{
			return A_0;
		}
		if (A_1 == -360f)
		{
			return A_0;
		}
		PointF pointF7 = new PointF(A_0.X + A_0.Width / 2f, A_0.Y + A_0.Height / 2f);
		PointF p = new PointF(A_0.X, A_0.Y);
		PointF pointF8 = new PointF(A_0.X + A_0.Width, A_0.Y);
		PointF pointF9 = new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height);
		PointF pointF10 = new PointF(A_0.X, A_0.Y + A_0.Height);
		PointF a = RotatePoint(p, pointF7, (double)A_1);
		PointF b = RotatePoint(pointF8, pointF7, (double)A_1);
		PointF c = RotatePoint(pointF9, pointF7, (double)A_1);
		PointF d = RotatePoint(pointF10, pointF7, (double)A_1);
		float num7 = Math.Min(a.X, Math.Min(b.X, Math.Min(c.X, d.X)));
		float num8 = Math.Min(a.Y, Math.Min(b.Y, Math.Min(c.Y, d.Y)));
		float a2 = Math.Max(a.X, Math.Max(b.X, Math.Max(c.X, d.X)));
		float b2 = Math.Max(a.Y, Math.Max(b.Y, Math.Max(c.Y, d.Y)));
		return new RectangleF(num7, num8, Math.Abs(a2 - num7), Math.Abs(b2 - num8));
	}

	/// <summary>
	/// Rotates the point's offset from the pivot by the negated angle, then adds the pivot back.
	/// For example, (1,0) about (0,0) with angle π/2 gives about (0,-1).
	/// </summary>
	private PointF RotatePoint(PointF A_0, PointF A_1, double A_2)
	{
		float x = (float)((A_0.X - A_1.X) * Math.Cos(-A_2) - (A_0.Y - A_1.Y) * Math.Sin(-A_2)) + A_1.X;
		float y = (float)((A_0.X - A_1.X) * Math.Sin(-A_2) + (A_0.Y - A_1.Y) * Math.Cos(-A_2)) + A_1.Y;
		return new PointF(x, y);
	}

	/// <summary>
	/// Exposes the horizontal and vertical borders that the constructor copied from a source
	/// format.
	/// </summary>
	internal class BorderStyleInfo : WelriTec.Formatting.RowFormat
	{
		public Border VerticalBorder()
		{
			return base.Borders.Vertical;
		}

		public Border HorizontalBorder()
		{
			return base.Borders.Horizontal;
		}

		public BorderStyleInfo(WelriTec.Formatting.RowFormat A_0)
		{
			CopyBorder(base.Borders.Horizontal, A_0.Borders.Horizontal);
			CopyBorder(base.Borders.Vertical, A_0.Borders.Vertical);
		}

		/// <summary>
		/// Copies values field by field into the target border, leaving the source object
		/// untouched.
		/// </summary>
		private void CopyBorder(Border A_0, Border A_1)
		{
			A_0.BorderType = A_1.BorderType;
			A_0.Color = A_1.Color;
			A_0.LineWidth = A_1.LineWidth;
			A_0.Shadow = A_1.Shadow;
			A_0.Space = A_1.Space;
			A_0.HasNoneStyle = A_1.HasNoneStyle;
		}
	}
}

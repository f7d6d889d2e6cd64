/*
 * Replays individual metafile records on two targets at once: each handler reads its fixed-layout
 * record from the native pointer with ReadStructure, converts logical coordinates to device units,
 * and draws with GDI+ through GetGraphics. Each handler also applies the record to the native
 * device context, or updates the state tracked in GetDeviceContext. Shapes go to the device
 * context's current path while a path bracket is open, and are painted otherwise, brush first and
 * then pen. Pens are stored in the device context's object table by index, and the path-painting
 * handlers clear the tracked path once they finish.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafileRenderer : GdiDeviceBase
{
	/// <summary>
	/// Builds a region from the rectangle list that follows the fixed record header in data, then
	/// applies it to the graphics target. Nothing happens when the record carries no region data.
	/// </summary>
	private void ApplyClipRegion(byte[] data, nint record)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ᦝ᥄ᥳᩌ᤼", 18));
		}
		Type type = typeof(ClipRegionRecord);
		ClipRegionRecord val = (ClipRegionRecord)ReadStructure(record, type);
		int num = Marshal.SizeOf(type);
		if (val.RegionDataSize <= 0)
		{
			return;
		}
		int count = val.RegionData.Header.Count;
		// Rectangle data starts right after the fixed structure; ReadBounds advances offset
		// through data.
		int offset = num;
		// Byte budget for the rectangles, capped at what data actually holds past the header. For
		// example, 3 rectangles with RectComponentCount 4 gives 48 bytes.
		int num4 = Math.Min(count * GdiDeviceBase.RectComponentCount * 4, data.Length - offset);
		int num5 = Marshal.SizeOf(typeof(GeometryConverter));
		Region val2 = new Region(Rectangle.Empty);
		for (int i = 0; i < num4; i += num5)
		{
			RectangleF rectangleF = GeometryConverter.ToRectangleF(ReadBounds(data, ref offset));
			COMBINE_RGN val3 = (COMBINE_RGN)val.Mode;
			switch (val3)
			{
			case COMBINE_RGN.RGN_AND:
				val2.Intersect(rectangleF);
				break;
			case COMBINE_RGN.RGN_OR:
				val2.Union(rectangleF);
				break;
			case COMBINE_RGN.RGN_XOR:
				val2.Xor(rectangleF);
				break;
			case COMBINE_RGN.RGN_DIFF:
				val2.Exclude(rectangleF);
				break;
			// COPY discards what has been combined so far and restarts from an empty region.
			case COMBINE_RGN.RGN_COPY:
				val2 = new Region(Rectangle.Empty);
				break;
			}
		}
		COMBINE_RGN val4 = (COMBINE_RGN)val.Mode;
		// The GDI values for AND, OR, XOR and DIFF equal GDI+ Intersect, Union, Xor and Exclude,
		// so the cast maps them directly. COPY has no counterpart and becomes Replace.
		CombineMode combineMode = (val4 == COMBINE_RGN.RGN_COPY) ? CombineMode.Replace : (CombineMode)(int)val4;
		GetGraphics().Draw(val2, combineMode);
		val2.Dispose();
	}

	private void SetBackgroundMode(nint A_0)
	{
		// Background mode is sent straight to the native device context, not to tracked state.
		BackgroundModeRecord val = (BackgroundModeRecord)ReadStructure(A_0, typeof(BackgroundModeRecord));
		GdiNative.SetBkMode(GetDeviceContext().GetHandle(), val.Value);
	}

	private void SetTextAlign(nint A_0)
	{
		// Reads the BackgroundModeRecord layout and takes its Value as the text alignment flags.
		BackgroundModeRecord obj = (BackgroundModeRecord)ReadStructure(A_0, typeof(BackgroundModeRecord));
		TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)obj.Value;
		GetDeviceContext().Set(align);
	}

	private void SetTextColor(nint A_0)
	{
		ColorRecord obj = (ColorRecord)ReadStructure(A_0, typeof(ColorRecord));
		Color val = ColorTranslator.FromWin32(obj.ColorRef);
		GetDeviceContext().SetTextColor(val);
	}

	private void SetBackgroundColor(nint A_0)
	{
		ColorRecord obj = (ColorRecord)ReadStructure(A_0, typeof(ColorRecord));
		Color fromWin = ColorTranslator.FromWin32(obj.ColorRef);
		GetDeviceContext().Set(fromWin);
	}

	private void SetWorldTransform(nint A_0)
	{
		WorldTransformRecord obj = (WorldTransformRecord)ReadStructure(A_0, typeof(WorldTransformRecord));
		// GDI refuses SetWorldTransform unless the device context is in advanced graphics mode, so
		// that mode is switched on first.
		EnsureAdvancedGraphicsMode();
		bool result = GdiNative.SetWorldTransform(GetDeviceContext().GetHandle(), ref obj.Transform);
		GdiDeviceBase.CheckResult(result);
	}

	private void ApplyPen(nint A_0)
	{
		PenRecord3 val = (PenRecord3)ReadStructure(A_0, typeof(PenRecord3));
		int colorRef = val.LogPen.ColorRef;
		Color val2 = ColorTranslator.FromWin32(colorRef);
		Pen val3 = new Pen(val2);
		// Only the X component of the logical pen width is used. A zero width becomes a one-unit
		// pen.
		Point val4 = PointConverter.ToPoint(val.LogPen.Width);
		if (val4.IsEmpty)
		{
			val3.Width = 1f;
		}
		else
		{
			val3.Width = LogicalToDeviceWidth(val4.X);
		}
		// A null pen stays in the table as a transparent pen. Inside-frame keeps the default solid
		// style, and styles 0 to 4 share values with DashStyle Solid through DashDotDot.
		PS_PEN_STYLE style = (PS_PEN_STYLE)(int)val.LogPen.Style;
		if (style == PS_PEN_STYLE.PS_NULL)
		{
			val3.Color = Color.Transparent;
		}
		else if (style != PS_PEN_STYLE.PS_INSIDEFRAME)
		{
			val3.DashStyle = (DashStyle)(int)val.LogPen.Style;
		}
		// Stored under the record's object index so later select-object records can find it.
		GetDeviceContext().GetObjectTable().Put(val3, val.Index);
	}

	private void DrawArc(nint A_0)
	{
		ArcRecord obj = (ArcRecord)ReadStructure(A_0, typeof(ArcRecord));
		int radius = obj.Radius;
		RectangleF rectangleF = RectangleF.Empty;
		rectangleF.X = obj.Center.X - radius;
		rectangleF.Y = obj.Center.Y - radius;
		rectangleF.Width = 2 * radius;
		rectangleF.Height = 2 * radius;
		// A zero-sweep AngleArc moves the native current position to the arc's start point. The
		// positions before and after it give the connecting line that AngleArc draws.
		PointF start = GetDeviceContext().GetCurrentPosition();
		bool result = GdiNative.AngleArc(GetDeviceContext().GetHandle(), obj.Center.X, obj.Center.Y, obj.Radius, obj.StartAngle, 0f);
		GdiDeviceBase.CheckResult(result);
		PointF end = GetDeviceContext().GetCurrentPosition();
		// GDI measures these angles counter-clockwise, while GDI+ measures them clockwise with y
		// pointing down, so both are negated.
		float startAngle = -obj.StartAngle;
		float sweepAngle = -obj.SweepAngle;
		rectangleF = LogicalToDeviceRectangle(rectangleF);
		start = LogicalToDevicePoint(start);
		end = LogicalToDevicePoint(end);
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().AddLine(start, end);
			GetDeviceContext().GetPath().AddArc(rectangleF, startAngle, sweepAngle);
		}
		else if (GetDeviceContext().GetPen() != null)
		{
			PointF[] points = new PointF[2] { start, end };
			GetGraphics().Draw(GetDeviceContext().GetPen(), points);
			GetGraphics().DrawArc(GetDeviceContext().GetPen(), rectangleF, startAngle, sweepAngle);
		}
		// Replays the full arc natively so the device context's current position ends at the arc's
		// end point.
		GdiNative.AngleArc(GetDeviceContext().GetHandle(), obj.Center.X, obj.Center.Y, radius, obj.StartAngle, obj.SweepAngle);
	}

	private void DrawEllipse(nint A_0)
	{
		RectRecord obj = (RectRecord)ReadStructure(A_0, typeof(RectRecord));
		RectangleF rectangleF = LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(obj.Bounds));
		// Inside a path bracket the ellipse only extends the path and is not painted.
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().AddEllipse(rectangleF);
			return;
		}
		// Fill before outline so the pen stroke is not covered by the brush.
		if (GetDeviceContext().GetBrush() != null)
		{
			GetGraphics().Draw(GetDeviceContext().GetBrush(), rectangleF);
		}
		if (GetDeviceContext().GetPen() != null)
		{
			GetGraphics().Draw(GetDeviceContext().GetPen(), rectangleF);
		}
	}

	private void DrawRectangle(nint A_0)
	{
		RectRecord obj = (RectRecord)ReadStructure(A_0, typeof(RectRecord));
		RectangleF rectangleF = LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(obj.Bounds));
		RectangleF[] rects = new RectangleF[1] { rectangleF };
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().AddRectangle(rectangleF);
			return;
		}
		if (GetDeviceContext().GetBrush() != null)
		{
			GetGraphics().Draw(GetDeviceContext().GetBrush(), rects);
		}
		if (GetDeviceContext().GetPen() != null)
		{
			GetGraphics().Draw(GetDeviceContext().GetPen(), rects);
		}
	}

	private void DrawRoundRect(nint A_0)
	{
		RoundRectRecord obj = (RoundRectRecord)ReadStructure(A_0, typeof(RoundRectRecord));
		// Half the corner ellipse size gives the inset of each straight edge. For a 20 by 10
		// corner, the edges stop 10 units from the left and right sides and 5 units from the top
		// and bottom.
		float cornerWidth = obj.Corner.Width / 2f;
		float num = obj.Corner.Height / 2f;
		RectangleF rectangleF = GeometryConverter.ToRectangleF(obj.Bounds);
		GraphicsPath val = new GraphicsPath();
		cornerWidth = LogicalToDeviceWidth(cornerWidth);
		num = LogicalToDeviceHeight(num);
		rectangleF = LogicalToDeviceRectangle(rectangleF);
		// The outline runs clockwise on screen: left edge, top-left arc, top edge, top-right,
		// right edge, bottom-right, bottom edge, bottom-left. The arc boxes use the full corner
		// size as the ellipse diameter.
		val.AddLine(rectangleF.X, rectangleF.Bottom - num, rectangleF.X, rectangleF.Y + num);
		float num2 = 180f;
		float num3 = 90f;
		RectangleF rect = RectangleF.Empty;
		rect.Location = rectangleF.Location;
		rect.Width = LogicalToDeviceWidth(obj.Corner.Width);
		rect.Height = LogicalToDeviceHeight(obj.Corner.Height);
		val.AddArc(rect, num2, num3);
		val.AddLine(rectangleF.X + cornerWidth, rectangleF.Y, rectangleF.Right - cornerWidth, rectangleF.Y);
		num2 = -90f;
		num3 = 90f;
		rect.X = rectangleF.Right - rect.Width;
		rect.Y = rectangleF.Y;
		val.AddArc(rect, num2, num3);
		val.AddLine(rectangleF.Right, rectangleF.Y + num, rectangleF.Right, rectangleF.Bottom - num);
		num2 = 0f;
		num3 = 90f;
		rect.X = rectangleF.Right - rect.Width;
		rect.Y = rectangleF.Bottom - rect.Height;
		val.AddArc(rect, num2, num3);
		val.AddLine(rectangleF.Right - cornerWidth, rectangleF.Bottom, rectangleF.X + cornerWidth, rectangleF.Bottom);
		num2 = 90f;
		num3 = 90f;
		rect.X = rectangleF.X;
		rect.Y = rectangleF.Bottom - rect.Height;
		val.AddArc(rect, num2, num3);
		if (GetDeviceContext().IsInPath())
		{
			// False keeps this outline as its own figure instead of joining it to the previous
			// one.
			GetDeviceContext().GetPath().AddPath(val, false);
		}
		else
		{
			if (GetDeviceContext().GetBrush() != null)
			{
				GetGraphics().Draw(GetDeviceContext().GetBrush(), val);
			}
			if (GetDeviceContext().GetPen() != null)
			{
				GetGraphics().Draw(GetDeviceContext().GetPen(), val);
			}
		}
		val.Dispose();
	}

	private void DrawArcPath(nint A_0)
	{
		ArcPieRecord obj = (ArcPieRecord)ReadStructure(A_0, typeof(ArcPieRecord));
		RectangleF rect = LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(obj.Box));
		float num = (float)(rect.Left + rect.Right) / 2f;
		float num2 = (float)(rect.Top + rect.Bottom) / 2f;
		PointF val = LogicalToDevicePoint(PointConverter.ToPointF(obj.Start));
		PointF val2 = LogicalToDevicePoint(PointConverter.ToPointF(obj.End));
		float num3 = ComputeAngle(num, num2, val.X, val.Y);
		float num4 = ComputeAngle(num, num2, val2.X, val2.Y);
		// Sweep is forced negative. For start 30 and end 90, the difference 60 becomes -300; for
		// 90 and 30 it stays -60; equal angles give -360, a full ellipse.
		num4 -= num3;
		num4 = ((num4 < 0f) ? num4 : (num4 - 360f));
		GraphicsPath val4 = new GraphicsPath();
		val4.AddArc(rect, num3, num4);
		// Closing the figure joins the arc ends with a chord.
		val4.CloseFigure();
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().AddPath(val4, false);
		}
		else
		{
			if (GetDeviceContext().GetBrush() != null)
			{
				GetGraphics().Draw(GetDeviceContext().GetBrush(), val4);
			}
			if (GetDeviceContext().GetPen() != null)
			{
				GetGraphics().Draw(GetDeviceContext().GetPen(), val4);
			}
		}
		val4.Dispose();
	}

	private void DrawPieSlice(nint A_0)
	{
		ArcPieRecord obj = (ArcPieRecord)ReadStructure(A_0, typeof(ArcPieRecord));
		// The box is truncated to whole device units, and the centre and pie are computed from
		// that integer box.
		Rectangle val = Rectangle.Truncate(LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(obj.Box)));
		float num = (float)(val.Left + val.Right) / 2f;
		float num2 = (float)(val.Top + val.Bottom) / 2f;
		PointF val2 = LogicalToDevicePoint(PointConverter.ToPointF(obj.Start));
		PointF val3 = LogicalToDevicePoint(PointConverter.ToPointF(obj.End));
		float num3 = ComputeAngle(num, num2, val2.X, val2.Y);
		float num4 = ComputeAngle(num, num2, val3.X, val3.Y);
		num4 -= num3;
		num4 = ((num4 < 0f) ? num4 : (num4 - 360f));
		if (GetDeviceContext().IsInPath())
		{
			// AddPie closes through the centre, giving the wedge shape.
			GetDeviceContext().GetPath().AddPie(val, num3, num4);
			return;
		}
		if (GetDeviceContext().GetBrush() != null)
		{
			GetGraphics().Draw(GetDeviceContext().GetBrush(), (float)val.X, (float)val.Y, (float)val.Width, (float)val.Height, num3, num4);
		}
		if (GetDeviceContext().GetPen() != null)
		{
			GetGraphics().Draw(GetDeviceContext().GetPen(), (RectangleF)val, num3, num4);
		}
	}

	/// <summary>
	/// A_1 selects ArcTo, which first draws a line from the current position to the arc start;
	/// otherwise a plain arc is drawn.
	/// </summary>
	private void DrawArcRecord(nint A_0, bool A_1)
	{
		ArcPieRecord obj = (ArcPieRecord)ReadStructure(A_0, typeof(ArcPieRecord));
		RectangleF rect = LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(obj.Box));
		float num = (float)(rect.Left + rect.Right) / 2f;
		float num2 = (float)(rect.Top + rect.Bottom) / 2f;
		PointF start2 = LogicalToDevicePoint(PointConverter.ToPointF(obj.Start));
		PointF end2 = LogicalToDevicePoint(PointConverter.ToPointF(obj.End));
		float num3 = ComputeAngle(num, num2, start2.X, start2.Y);
		float num4 = ComputeAngle(num, num2, end2.X, end2.Y);
		num4 -= num3;
		// Same negative sweep rule as the chord and pie handlers.
		float sweepAngle = ((num4 < 0f) ? num4 : (num4 - 360f));
		num4 = sweepAngle;
		PointF start = PointF.Empty;
		PointF end = PointF.Empty;
		if (A_1)
		{
			// The current position is read in logical units and then converted, matching the
			// converted arc start point.
			start = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
			end = ArcToPoint(GeometryConverter.ToRectangle(obj.Box), PointConverter.ToPoint(obj.Start));
			end = LogicalToDevicePoint(end);
		}
		if (GetDeviceContext().IsInPath())
		{
			if (A_1)
			{
				GetDeviceContext().GetPath().AddLine(start, end);
			}
			GetDeviceContext().GetPath().AddArc(rect, num3, num4);
		}
		else if (GetDeviceContext().GetPen() != null)
		{
			if (A_1)
			{
				PointF[] points = new PointF[2] { start, end };
				GetGraphics().Draw(GetDeviceContext().GetPen(), points);
			}
			GetGraphics().DrawArc(GetDeviceContext().GetPen(), rect, num3, num4);
		}
		Point point2 = PointConverter.ToPoint(obj.Start);
		Point point3 = PointConverter.ToPoint(obj.End);
		// Native replay keeps the device context in step; ArcTo also moves the native current
		// position to the arc's end, which Arc does not.
		if (A_1)
		{
			GdiNative.ArcTo(GetDeviceContext().GetHandle(), obj.Box.Left, obj.Box.Top, obj.Box.Right, obj.Box.Bottom, point2.X, point2.Y, point3.X, point3.Y);
			return;
		}
		GdiNative.Arc(GetDeviceContext().GetHandle(), obj.Box.Left, obj.Box.Top, obj.Box.Right, obj.Box.Bottom, point2.X, point2.Y, point3.X, point3.Y);
	}

	private void CloseFigure2(nint A_0)
	{
		// Outside a path bracket there is no figure to close, so the record is ignored.
		if (GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().CloseFigure();
			GdiNative.CloseFigure(GetDeviceContext().GetHandle());
		}
	}

	private void FillPath(nint A_0)
	{
		_ = (PathRecord)ReadStructure(A_0, typeof(PathRecord));
		// The managed path is painted only once its bracket has been ended; open figures are
		// closed first, as GDI does when filling.
		if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().CloseAllFigures();
			if (GetDeviceContext().GetBrush() != null)
			{
				// The fill rule tracked on the device context decides which overlapping areas
				// count as inside.
				GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
				GetGraphics().Draw(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
			}
		}
		GdiNative.FillPath(GetDeviceContext().GetHandle());
		// GDI discards the path after FillPath, so the tracked path is cleared to match.
		GetDeviceContext().Set((GraphicsPath)null);
	}

	private void StrokeAndFillPath(nint A_0)
	{
		_ = (PathRecord)ReadStructure(A_0, typeof(PathRecord));
		if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsInPath())
		{
			GetDeviceContext().GetPath().CloseAllFigures();
			// The fill mode is set even without a brush, because it also governs the path before
			// the pen strokes it.
			GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
			if (GetDeviceContext().GetBrush() != null)
			{
				GetGraphics().Draw(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
			}
			if (GetDeviceContext().GetPen() != null)
			{
				GetGraphics().Draw(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
			}
		}
		GdiNative.StrokeAndFillPath(GetDeviceContext().GetHandle());
		// StrokeAndFillPath consumes the native path as well, so the tracked path is dropped.
		GetDeviceContext().Set((GraphicsPath)null);
	}
}

/*
 * Replays individual EMF records, each read from a native record pointer with ReadStructure,
 * against a shared device context returned by GetDeviceContext() and a drawing target returned by
 * pkj(). State records (modes, colors, transform, pen) update that context, and each native GDI
 * call is made on the HDC returned by adtn(). Shape records build GDI+ geometry first. When adtx()
 * is true the geometry is appended to the context's path adtt(); otherwise it is drawn at once
 * through adtr() and/or adts(). Some records also repeat the native GDI call so the HDC's current
 * position stays in step, and FillPath and StrokeAndFillPath end by clearing the stored path.
 */
using System;
using System.Runtime.InteropServices;

internal partial class EmfRecordPlayer : EmfPlayerBase
{
	private void ApplyRegionRecord(byte[] A_0, IntPtr A_1)
	{
		// The byte array is checked before any rectangle data is read from it; the header itself
		// is read from the pointer A_1.
		if (A_0 == null)
		{
			throw new ArgumentNullException("");
		}
		Type type = typeof(RegionRecord);
		RegionRecord regionRecord = (RegionRecord)ReadStructure(A_1, type);
		int num = Marshal.SizeOf(type);
		// A non-positive aqzg means there is nothing to combine, so the current clip is left
		// untouched.
		if (regionRecord.aqzg <= 0)
		{
			return;
		}
		int rectCount = regionRecord.aqzi.aqyx.aqza;
		int num2 = num;
		// The byte count asked for by the rectangle count is capped at what the buffer holds after
		// the header, so a count that overstates the data cannot read past the end of A_0.
		int val = rectCount * EmfPlayerBase.pjy * 4;
		int len = A_0.Length - num2;
		int cb = Math.Min(val, len);
		int num3 = Marshal.SizeOf(typeof(RectangleConverter));
		System.Drawing.Region region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
		// The loop steps by the rectangle struct size, while the helper reads from A_0 at num2 and
		// advances num2 through the ref argument; the two offsets move together from the end of
		// the header.
		for (int i = 0; i < cb; i += num3)
		{
			System.Drawing.RectangleF rect = RectangleConverter.aqwf(__n4a44dc15364204a80fe80e90(A_0, ref num2));
			// The same combine mode from the header is applied to every rectangle in turn,
			// building one managed region from them.
			LanvoDex.Native.COMBINE_RGN dwMode = (LanvoDex.Native.COMBINE_RGN)regionRecord.aqzh;
			switch (dwMode)
			{
			case LanvoDex.Native.COMBINE_RGN.RGN_COPY:
				region = new System.Drawing.Region(System.Drawing.Rectangle.Empty);
				break;
			case LanvoDex.Native.COMBINE_RGN.RGN_DIFF:
				region.Exclude(rect);
				break;
			case LanvoDex.Native.COMBINE_RGN.RGN_AND:
				region.Intersect(rect);
				break;
			case LanvoDex.Native.COMBINE_RGN.RGN_OR:
				region.Union(rect);
				break;
			case LanvoDex.Native.COMBINE_RGN.RGN_XOR:
				region.Xor(rect);
				break;
			}
		}
		LanvoDex.Native.COMBINE_RGN dwMode2 = (LanvoDex.Native.COMBINE_RGN)regionRecord.aqzh;
		// RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF (1 to 4) share numeric values with Intersect,
		// Union, Xor and Exclude, so a plain cast works for them. RGN_COPY is 5, which would cast
		// to Complement, so it is mapped to Replace instead.
		System.Drawing.Drawing2D.CombineMode combineMode = ((dwMode2 == LanvoDex.Native.COMBINE_RGN.RGN_COPY) ? System.Drawing.Drawing2D.CombineMode.Replace : (System.Drawing.Drawing2D.CombineMode)dwMode2);
		this.pkj().xbl(region, combineMode);
		// The region is disposed right after xbl, so xbl must not keep a reference to it.
		region.Dispose();
	}

	private void SetBackgroundMode(nint A_0)
	{
		ModeRecord srrecord = (ModeRecord)ReadStructure(A_0, typeof(ModeRecord));
		GdiNative.SetBkMode(this.GetDeviceContext().adtn(), srrecord.aqvz);
	}

	private void SetTextAlignment(nint A_0)
	{
		ModeRecord obj = (ModeRecord)ReadStructure(A_0, typeof(ModeRecord));
		// The record's mode value is reused as a text-alignment flag set and passed to the
		// alignment overload of adtp.
		LanvoDex.Native.TA_TEXT_ALIGN align = (LanvoDex.Native.TA_TEXT_ALIGN)obj.aqvz;
		this.GetDeviceContext().adtp(align);
	}

	private void SetBackgroundColor(nint A_0)
	{
		ColorRecord srrecord = (ColorRecord)ReadStructure(A_0, typeof(ColorRecord));
		// FromWin32 reads the integer as a COLORREF (red in the low byte, then green and blue).
		System.Drawing.Color backColor = System.Drawing.ColorTranslator.FromWin32(srrecord.aqzj);
		this.GetDeviceContext().adub(backColor);
	}

	private void SetTextColor(nint A_0)
	{
		ColorRecord srrecord = (ColorRecord)ReadStructure(A_0, typeof(ColorRecord));
		System.Drawing.Color backColor = System.Drawing.ColorTranslator.FromWin32(srrecord.aqzj);
		this.GetDeviceContext().adtp(backColor);
	}

	private void SetWorldTransform(nint A_0)
	{
		Type typeFromHandle = typeof(TransformRecord);
		TransformRecord obj = (TransformRecord)ReadStructure(A_0, typeFromHandle);
		// pla() is called before the native transform is set on the HDC, and the native result is
		// passed to the bool overload of __n4a44dc15364204a80fe80e90.
		this.pla();
		bool value = GdiNative.SetWorldTransform(this.GetDeviceContext().adtn(), ref obj.aqzk);
		EmfPlayerBase.__n4a44dc15364204a80fe80e90(value);
	}

	private void SetPen(nint A_0)
	{
		PenRecord3 srrecord = (PenRecord3)ReadStructure(A_0, typeof(PenRecord3));
		int colorref = srrecord.aqzm.aqzp;
		System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(colorref);
		System.Drawing.Pen pen = new System.Drawing.Pen(color);
		System.Drawing.Point point = PointConverter.aqvo(srrecord.aqzm.aqzo);
		// An empty width point gives a width of 1; otherwise the X component is passed through pla
		// to get the pen width.
		if (!point.IsEmpty)
		{
			pen.Width = this.pla((float)point.X);
		}
		else
		{
			pen.Width = 1f;
		}
		LanvoDex.Native.PS_PEN_STYLE pS_PEN_STYLE = (LanvoDex.Native.PS_PEN_STYLE)srrecord.aqzm.aqzn;
		// A null pen still gets stored, but with a transparent color so strokes made with it draw
		// nothing.
		if (pS_PEN_STYLE == LanvoDex.Native.PS_PEN_STYLE.PS_NULL)
		{
			pen.Color = System.Drawing.Color.Transparent;
		}
		else if (pS_PEN_STYLE != LanvoDex.Native.PS_PEN_STYLE.PS_INSIDEFRAME)
		{
			// The numbering for PS_SOLID through PS_DASHDOTDOT (0 to 4) matches DashStyle Solid
			// through DashDotDot, so PS_DASH (1) becomes DashStyle.Dash (1). PS_INSIDEFRAME keeps
			// the pen's default solid style.
			System.Drawing.Drawing2D.DashStyle dashStyle = (System.Drawing.Drawing2D.DashStyle)srrecord.aqzm.aqzn;
			pen.DashStyle = dashStyle;
		}
		int penHandle = srrecord.aqzl;
		// The pen is registered under the record's handle number so later records can select it by
		// that number.
		this.GetDeviceContext().adtm().alrj(pen, penHandle);
	}

	private void DrawArc(nint A_0)
	{
		Type typeFromHandle = typeof(ArcRecord);
		ArcRecord obj = (ArcRecord)ReadStructure(A_0, typeFromHandle);
		int radius = obj.aqzr;
		// The bounding square of the arc's circle comes from the center and radius. For example,
		// center (50,40) and radius 10 give X 40, Y 30 and size 20 by 20.
		System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Empty;
		rectangleF.X = obj.aqzq.aqvm - radius;
		rectangleF.Y = obj.aqzq.aqvn - radius;
		rectangleF.Width = 2 * radius;
		rectangleF.Height = 2 * radius;
		// The first AngleArc uses a sweep of 0, which only moves the HDC's current position to the
		// arc's start point. Reading the position before and after gives the ends of the
		// connecting line that AngleArc draws.
		System.Drawing.PointF pointF = this.GetDeviceContext().adtw();
		bool value = GdiNative.AngleArc(this.GetDeviceContext().adtn(), obj.aqzq.aqvm, obj.aqzq.aqvn, obj.aqzr, obj.aqzs, 0f);
		EmfPlayerBase.__n4a44dc15364204a80fe80e90(value);
		System.Drawing.PointF pointF2 = this.GetDeviceContext().adtw();
		// The angles are negated because AngleArc measures them counterclockwise, while GDI+ arcs
		// run clockwise for positive angles.
		float startAngle = 0f - obj.aqzs;
		float sweepAngle = 0f - obj.aqzt;
		rectangleF = __n4fc82b26aecb47d2868c4efb(rectangleF);
		pointF = __n4fc82b26aecb47d2868c4efb(pointF);
		pointF2 = __n4fc82b26aecb47d2868c4efb(pointF2);
		if (this.GetDeviceContext().adtx())
		{
			this.GetDeviceContext().adtt().AddLine(pointF, pointF2);
			this.GetDeviceContext().adtt().AddArc(rectangleF, startAngle, sweepAngle);
		}
		else if (this.GetDeviceContext().adts() != null)
		{
			System.Drawing.PointF[] points = new System.Drawing.PointF[2] { pointF, pointF2 };
			this.pkj().xbl(this.GetDeviceContext().adts(), points);
			this.pkj().xbp(this.GetDeviceContext().adts(), rectangleF, startAngle, sweepAngle);
		}
		// The full AngleArc is replayed on the HDC so its current position ends at the arc's end
		// point, as the record requires.
		GdiNative.AngleArc(this.GetDeviceContext().adtn(), obj.aqzq.aqvm, obj.aqzq.aqvn, radius, obj.aqzs, obj.aqzt);
	}

	private void DrawEllipse(nint A_0)
	{
		RectRecord obj = (RectRecord)ReadStructure(A_0, typeof(RectRecord));
		System.Drawing.RectangleF rc = __n4fc82b26aecb47d2868c4efb(RectangleConverter.aqwf(obj.aqzu));
		// While adtx() is true, shapes are only appended to the context's path adtt() and not
		// drawn; drawing happens later through the path records.
		if (this.GetDeviceContext().adtx())
		{
			this.GetDeviceContext().adtt().AddEllipse(rc);
			return;
		}
		if (this.GetDeviceContext().adtr() != null)
		{
			this.pkj().xbl(this.GetDeviceContext().adtr(), rc);
		}
		if (this.GetDeviceContext().adts() != null)
		{
			this.pkj().xbl(this.GetDeviceContext().adts(), rc);
		}
	}

	private void DrawRectangle(nint A_0)
	{
		RectRecord obj = (RectRecord)ReadStructure(A_0, typeof(RectRecord));
		System.Drawing.RectangleF rect = __n4fc82b26aecb47d2868c4efb(RectangleConverter.aqwf(obj.aqzu));
		System.Drawing.RectangleF[] points = new System.Drawing.RectangleF[1] { rect };
		if (this.GetDeviceContext().adtx())
		{
			this.GetDeviceContext().adtt().AddRectangle(rect);
			return;
		}
		if (this.GetDeviceContext().adtr() != null)
		{
			this.pkj().xbl(this.GetDeviceContext().adtr(), points);
		}
		if (this.GetDeviceContext().adts() != null)
		{
			this.pkj().xbl(this.GetDeviceContext().adts(), points);
		}
	}

	private void DrawRoundRect(nint A_0)
	{
		RoundRectRecord obj = (RoundRectRecord)ReadStructure(A_0, typeof(RoundRectRecord));
		// Half of the corner ellipse's width and height give the inset of each straight edge from
		// the corners. For example, a 100 by 50 rectangle at the origin with a 20 by 10 corner
		// gives insets 10 and 5, so the left edge runs from (0,45) to (0,5).
		float num = (float)obj.aqzw.aqwi / 2f;
		float num2 = (float)obj.aqzw.aqwj / 2f;
		System.Drawing.RectangleF rectangleF = RectangleConverter.aqwf(obj.aqzv);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// The horizontal inset goes through pla and the vertical one through plc, matching how the
		// corner ellipse width and height are scaled below.
		num = this.pla(num);
		num2 = this.plc(num2);
		rectangleF = __n4fc82b26aecb47d2868c4efb(rectangleF);
		float x = rectangleF.X;
		float y = rectangleF.Bottom - num2;
		float x2 = x;
		float y2 = rectangleF.Y + num2;
		// The outline is traced as a left edge, a top-left arc from 180 to 270 degrees, a top
		// edge, a top-right arc from -90, a right edge, a bottom-right arc from 0, a bottom edge
		// and a bottom-left arc from 90. Each arc reuses one corner-ellipse rectangle moved to
		// that corner.
		graphicsPath.AddLine(x, y, x2, y2);
		float startAngle = 180f;
		float sweepAngle = 90f;
		System.Drawing.RectangleF rect = System.Drawing.RectangleF.Empty;
		rect.Location = rectangleF.Location;
		rect.Width = this.pla((float)obj.aqzw.aqwi);
		rect.Height = this.plc((float)obj.aqzw.aqwj);
		graphicsPath.AddArc(rect, startAngle, sweepAngle);
		x = rectangleF.X + num;
		y = rectangleF.Y;
		x2 = rectangleF.Right - num;
		y2 = y;
		graphicsPath.AddLine(x, y, x2, y2);
		startAngle = -90f;
		sweepAngle = 90f;
		rect.X = rectangleF.Right - rect.Width;
		rect.Y = rectangleF.Y;
		graphicsPath.AddArc(rect, startAngle, sweepAngle);
		x = rectangleF.Right;
		y = rectangleF.Y + num2;
		x2 = x;
		y2 = rectangleF.Bottom - num2;
		graphicsPath.AddLine(x, y, x2, y2);
		startAngle = 0f;
		sweepAngle = 90f;
		rect.X = rectangleF.Right - rect.Width;
		rect.Y = rectangleF.Bottom - rect.Height;
		graphicsPath.AddArc(rect, startAngle, sweepAngle);
		x = rectangleF.Right - num;
		y = rectangleF.Bottom;
		x2 = rectangleF.X + num;
		y2 = y;
		graphicsPath.AddLine(x, y, x2, y2);
		startAngle = 90f;
		sweepAngle = 90f;
		rect.X = rectangleF.X;
		rect.Y = rectangleF.Bottom - rect.Height;
		graphicsPath.AddArc(rect, startAngle, sweepAngle);
		if (this.GetDeviceContext().adtx())
		{
			this.GetDeviceContext().adtt().AddPath(graphicsPath, connect: false);
		}
		else
		{
			if (this.GetDeviceContext().adtr() != null)
			{
				this.pkj().xbl(this.GetDeviceContext().adtr(), graphicsPath);
			}
			if (this.GetDeviceContext().adts() != null)
			{
				this.pkj().xbl(this.GetDeviceContext().adts(), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	private void DrawChord(nint A_0)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = null;
		PieRecord pcsSpec = (PieRecord)ReadStructure(A_0, typeof(PieRecord));
		System.Drawing.RectangleF rectangleF = __n4fc82b26aecb47d2868c4efb(RectangleConverter.aqwf(pcsSpec.aqzx));
		// The center of the bounding rectangle is the point from which the start and end radial
		// points are measured.
		float x = (float)(rectangleF.Left + rectangleF.Right) / 2f;
		float y = (float)(rectangleF.Top + rectangleF.Bottom) / 2f;
		System.Drawing.PointF pointF = __n4fc82b26aecb47d2868c4efb(PointConverter.aqvp(pcsSpec.aqzy));
		System.Drawing.PointF pointF2 = __n4fc82b26aecb47d2868c4efb(PointConverter.aqvp(pcsSpec.aqzz));
		float num = __n4a44dc15364204a80fe80e90(x, y, pointF.X, pointF.Y);
		float num2 = __n4a44dc15364204a80fe80e90(x, y, pointF2.X, pointF2.Y);
		// The sweep is the end value minus the start value, forced to be negative or -360. For
		// example, start 30 and end 120 give 90 and then -270, start 120 and end 30 give -90, and
		// equal values give -360, a full ellipse.
		num2 -= num;
		float num3 = num2;
		graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddArc(rectangleF, num, (num3 < 0f) ? num3 : (num3 - 360f));
		// Closing the figure adds the straight line between the arc's ends, which turns the arc
		// into a chord.
		graphicsPath.CloseFigure();
		if (this.GetDeviceContext().adtx())
		{
			this.GetDeviceContext().adtt().AddPath(graphicsPath, connect: false);
		}
		else
		{
			if (this.GetDeviceContext().adtr() != null)
			{
				this.pkj().xbl(this.GetDeviceContext().adtr(), graphicsPath);
			}
			if (this.GetDeviceContext().adts() != null)
			{
				this.pkj().xbl(this.GetDeviceContext().adts(), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	private void DrawPie(nint A_0)
	{
		PieRecord pcsSpec = (PieRecord)ReadStructure(A_0, typeof(PieRecord));
		// The rectangle is truncated to integers because the path's AddPie and the filler overload
		// used here take integer or whole-number bounds.
		System.Drawing.Rectangle rect = System.Drawing.Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(RectangleConverter.aqwf(pcsSpec.aqzx)));
		float x = (float)(rect.Left + rect.Right) / 2f;
		float y = (float)(rect.Top + rect.Bottom) / 2f;
		System.Drawing.PointF pointF = __n4fc82b26aecb47d2868c4efb(PointConverter.aqvp(pcsSpec.aqzy));
		System.Drawing.PointF pointF2 = __n4fc82b26aecb47d2868c4efb(PointConverter.aqvp(pcsSpec.aqzz));
		float num = __n4a44dc15364204a80fe80e90(x, y, pointF.X, pointF.Y);
		float num2 = __n4a44dc15364204a80fe80e90(x, y, pointF2.X, pointF2.Y);
		num2 -= num;
		float num3 = num2;
		// The same negative-sweep rule as in DrawChord is applied, so the pie runs from the start
		// point to the end point in the same direction.
		num2 = ((num3 < 0f) ? num3 : (num3 - 360f));
		if (this.GetDeviceContext().adtx())
		{
			this.GetDeviceContext().adtt().AddPie(rect, num, num2);
			return;
		}
		if (this.GetDeviceContext().adtr() != null)
		{
			this.pkj().xbl(this.GetDeviceContext().adtr(), (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, num, num2);
		}
		if (this.GetDeviceContext().adts() != null)
		{
			this.pkj().xbl(this.GetDeviceContext().adts(), (System.Drawing.RectangleF)rect, num, num2);
		}
	}

	private void DrawArcPath(nint A_0, bool A_1)
	{
		System.Drawing.PointF pointF = System.Drawing.PointF.Empty;
		System.Drawing.PointF pointF2 = System.Drawing.PointF.Empty;
		PieRecord pcsSpec = (PieRecord)ReadStructure(A_0, typeof(PieRecord));
		System.Drawing.RectangleF rectangleF = __n4fc82b26aecb47d2868c4efb(RectangleConverter.aqwf(pcsSpec.aqzx));
		float x = (float)(rectangleF.Left + rectangleF.Right) / 2f;
		float y = (float)(rectangleF.Top + rectangleF.Bottom) / 2f;
		System.Drawing.PointF pointF3 = __n4fc82b26aecb47d2868c4efb(PointConverter.aqvp(pcsSpec.aqzy));
		System.Drawing.PointF pointF4 = __n4fc82b26aecb47d2868c4efb(PointConverter.aqvp(pcsSpec.aqzz));
		float num = __n4a44dc15364204a80fe80e90(x, y, pointF3.X, pointF3.Y);
		float num2 = __n4a44dc15364204a80fe80e90(x, y, pointF4.X, pointF4.Y);
		num2 -= num;
		float num3 = num2;
		num2 = ((num3 < 0f) ? num3 : (num3 - 360f));
		// A_1 selects the ArcTo form: a line is first drawn from the current position to the arc's
		// start point, computed from the bounding rectangle and the start radial point.
		if (A_1)
		{
			pointF = __n4fc82b26aecb47d2868c4efb(this.GetDeviceContext().adtw());
			pointF2 = __n4a44dc15364204a80fe80e90(RectangleConverter.__n4a44dc15364204a80fe80e90(pcsSpec.aqzx), PointConverter.aqvo(pcsSpec.aqzy));
			pointF2 = __n4fc82b26aecb47d2868c4efb(pointF2);
		}
		if (this.GetDeviceContext().adtx())
		{
			if (A_1)
			{
				this.GetDeviceContext().adtt().AddLine(pointF, pointF2);
			}
			this.GetDeviceContext().adtt().AddArc(rectangleF, num, num2);
		}
		else if (this.GetDeviceContext().adts() != null)
		{
			if (A_1)
			{
				System.Drawing.PointF[] points = new System.Drawing.PointF[2] { pointF, pointF2 };
				this.pkj().xbl(this.GetDeviceContext().adts(), points);
			}
			this.pkj().xbp(this.GetDeviceContext().adts(), rectangleF, num, num2);
		}
		System.Drawing.Point point = PointConverter.aqvo(pcsSpec.aqzy);
		System.Drawing.Point point2 = PointConverter.aqvo(pcsSpec.aqzz);
		// The native Arc or ArcTo is replayed with the record's raw coordinates; for ArcTo this
		// moves the HDC's current position to the arc's end.
		if (A_1)
		{
			GdiNative.ArcTo(this.GetDeviceContext().adtn(), pcsSpec.aqzx.aqwa, pcsSpec.aqzx.aqwb, pcsSpec.aqzx.aqwc, pcsSpec.aqzx.aqwd, point.X, point.Y, point2.X, point2.Y);
		}
		else
		{
			GdiNative.Arc(this.GetDeviceContext().adtn(), pcsSpec.aqzx.aqwa, pcsSpec.aqzx.aqwb, pcsSpec.aqzx.aqwc, pcsSpec.aqzx.aqwd, point.X, point.Y, point2.X, point2.Y);
		}
	}

	private void CloseFigure2(nint A_0)
	{
		// Closing a figure only means something inside a path, so outside path mode this record
		// does nothing to either the managed or the native path.
		if (this.GetDeviceContext().adtx())
		{
			this.GetDeviceContext().adtt().CloseFigure();
			GdiNative.CloseFigure(this.GetDeviceContext().adtn());
		}
	}

	private void FillPath(nint A_0)
	{
		FillModeRecord objSpec = (FillModeRecord)ReadStructure(A_0, typeof(FillModeRecord));
		// The path is filled only once it exists and adtx() is false, meaning path construction
		// has ended. All open figures are closed first so each subpath is filled as a closed
		// shape.
		if (this.GetDeviceContext().adtt() != null && !this.GetDeviceContext().adtx())
		{
			this.GetDeviceContext().adtt().CloseAllFigures();
			if (this.GetDeviceContext().adtr() != null)
			{
				// The fill mode from adud() is set on the path before filling, so overlapping
				// subpaths are resolved by the context's polygon fill mode.
				this.GetDeviceContext().adtt().FillMode = this.GetDeviceContext().adud();
				this.pkj().xbl(this.GetDeviceContext().adtr(), this.GetDeviceContext().adtt());
			}
		}
		GdiNative.FillPath(this.GetDeviceContext().adtn());
		// The native FillPath uses up the HDC's path, so the stored managed path is cleared to
		// match.
		this.GetDeviceContext().adtp((System.Drawing.Drawing2D.GraphicsPath)null);
	}

	private void StrokeAndFillPath(nint A_0)
	{
		FillModeRecord objSpec = (FillModeRecord)ReadStructure(A_0, typeof(FillModeRecord));
		if (this.GetDeviceContext().adtt() != null && !this.GetDeviceContext().adtx())
		{
			this.GetDeviceContext().adtt().CloseAllFigures();
			// The same path is filled with adtr() and then outlined with adts(); either step is
			// skipped when its object is null.
			this.GetDeviceContext().adtt().FillMode = this.GetDeviceContext().adud();
			if (this.GetDeviceContext().adtr() != null)
			{
				this.pkj().xbl(this.GetDeviceContext().adtr(), this.GetDeviceContext().adtt());
			}
			if (this.GetDeviceContext().adts() != null)
			{
				this.pkj().xbl(this.GetDeviceContext().adts(), this.GetDeviceContext().adtt());
			}
		}
		GdiNative.StrokeAndFillPath(this.GetDeviceContext().adtn());
		this.GetDeviceContext().adtp((System.Drawing.Drawing2D.GraphicsPath)null);
	}
}

/*
 * Replays individual metafile records. Each handler reads a fixed-layout structure from an
 * unmanaged record pointer through ReadStructure and converts logical coordinates to device space.
 * While Canvas().aegj() is true, the shape is added to the path in aegf; otherwise it is drawn
 * through Context(), using aegd when filling and aege when outlining. Several handlers also replay
 * the record on the native handle from aefz, so GDI state such as current position, background
 * mode and world transform stays in step. The fill and stroke path records draw the accumulated
 * path and then clear it with aegb(null).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfRecordPlayer2 : MetafileRenderer2 {
	/// <summary>
	/// Builds a clip region from the rectangle list that follows the PlacedValue header and applies
	/// it with the header's combine mode. Rectangles start in A_0 at the header's marshalled size.
	/// Each one is combined into a region that starts empty, and the finished region goes to
	/// Context().xol.
	/// </summary>
	private void DeserializeRecord(byte[] A_0, IntPtr A_1) {
		PlacedValue info;
		int num;
		int num2;
		int num3;
		int count;
		Region region;
		int num4;
		RectangleF rectangleF;
		COMBINE_RGN cOMBINE_RGN;
		COMBINE_RGN cOMBINE_RGN2;
		// A null buffer is rejected before anything is read.
		if (A_0 == null) {
			throw new ArgumentNullException(PdfNamedAction.b("母毴毱毪毣殢毠毞毫毞毲毰毢毨毺毱氤毦毽殤毲毦毫", 1189));
		}
		Type typeFromHandle = typeof(PlacedValue);
		info = (PlacedValue)this.ReadStructure(A_1, typeFromHandle);
		num = Marshal.SizeOf(typeFromHandle);
		// A non-positive arlw means there is nothing to apply, so the current clip is left
		// untouched.
		if (info.arlw <= 0) {
			return;
		}
		num2 = num;
		// The byte budget is the rectangle count times four integers, clamped to the bytes left
		// after the header. For example, 3 rectangles with IntSize 4 give 48 bytes. If only 40
		// bytes follow the header, the budget is 40.
		num3 = Math.Min(info.arly.arln.arlq * IntSize * 4, A_0.Length - num2);
		count = Marshal.SizeOf(typeof(IntRect2));
		region = new Region(Rectangle.Empty);
		num4 = 0;
		// num4 counts bytes by the size of one IntRect2, while ReadRect advances num2 through the
		// buffer itself.
		while (num4 < num3) {
			rectangleF = IntRect2.ToRectangleF(this.ReadRect(A_0, ref num2));
			cOMBINE_RGN2 = (COMBINE_RGN)info.Y;
			switch (cOMBINE_RGN2) {
			case COMBINE_RGN.RGN_AND:
				region.Intersect(rectangleF);
				break;
			case COMBINE_RGN.RGN_COPY:
				// RGN_COPY discards what has been built so far instead of combining the rectangle.
				region = new Region(Rectangle.Empty);
				break;
			case COMBINE_RGN.RGN_DIFF:
				region.Exclude(rectangleF);
				break;
			case COMBINE_RGN.RGN_OR:
				region.Union(rectangleF);
				break;
			case COMBINE_RGN.RGN_XOR:
				region.Xor(rectangleF);
				break;
			}
			num4 += count;
		}
		cOMBINE_RGN = (COMBINE_RGN)info.Y;
		// RGN_COPY maps to Replace. Every other mode is cast numerically, which relies on the
		// COMBINE_RGN and CombineMode values lining up.
		CombineMode combineMode = (cOMBINE_RGN == COMBINE_RGN.RGN_COPY) ? CombineMode.Replace : (CombineMode)cOMBINE_RGN;
		Context().xol(region, combineMode);
		region.Dispose();
	}

	/// <summary>
	/// Passes the record's integer straight to the native SetBkMode on the device context, with no
	/// managed copy kept.
	/// </summary>
	private void ApplyBackgroundMode(IntPtr A_0) {
		Type typeFromHandle = typeof(Counter);
		Counter info = (Counter)this.ReadStructure(A_0, typeFromHandle);
		GdiNative.SetBkMode(Canvas().aefz(), info.arip);
	}

	/// <summary>
	/// Stores the alignment flags on the canvas through the TA_TEXT_ALIGN overload of aegb.
	/// </summary>
	private void ApplyTextAlign(IntPtr A_0) {
		Type typeFromHandle = typeof(Counter);
		Counter info = (Counter)this.ReadStructure(A_0, typeFromHandle);
		TA_TEXT_ALIGN info2 = (TA_TEXT_ALIGN)info.arip;
		Canvas().aegb(info2);
	}

	/// <summary>
	/// The record holds a Win32 COLORREF, which FromWin32 turns into a Color before it is stored
	/// for text output.
	/// </summary>
	private void ApplyTextColor(IntPtr A_0) {
		Type typeFromHandle = typeof(ColorRecord2);
		ColorRecord2 spr = (ColorRecord2)this.ReadStructure(A_0, typeFromHandle);
		Color info = ColorTranslator.FromWin32(spr.arlz);
		Canvas().aegb(info);
	}

	/// <summary>
	/// Same conversion as ApplyTextColor, but the color is stored through aego.
	/// </summary>
	private void ApplyFillColor(IntPtr A_0) {
		Type typeFromHandle = typeof(ColorRecord2);
		ColorRecord2 spr = (ColorRecord2)this.ReadStructure(A_0, typeFromHandle);
		Color info = ColorTranslator.FromWin32(spr.arlz);
		Canvas().aego(info);
	}

	private void ApplyWorldTransform(IntPtr A_0) {
		Type typeFromHandle = typeof(WorldTransformRecord);
		WorldTransformRecord info = (WorldTransformRecord)this.ReadStructure(A_0, typeFromHandle);
		// Win32 SetWorldTransform only works in advanced graphics mode, so the mode is switched on
		// before the transform is set.
		EnableAdvancedGraphicsMode();
		bool result = GdiNative.SetWorldTransform(Canvas().aefz(), ref info.arma);
		CheckResult(result);
	}

	/// <summary>
	/// Builds a managed Pen from the record and registers it on the canvas object table under index
	/// armb. The pen width comes from the X part of the packed width point and is scaled to device
	/// units; an empty point gives a 1-unit pen.
	/// </summary>
	private void ApplyPen(IntPtr A_0) {
		PS_PEN_STYLE pS_PEN_STYLE = PS_PEN_STYLE.PS_SOLID;
		Type typeFromHandle = typeof(IndexedEntry);
		IndexedEntry spr = (IndexedEntry)this.ReadStructure(A_0, typeFromHandle);
		int armf = spr.armc.armf;
		Color color = ColorTranslator.FromWin32(armf);
		Pen pen = new Pen(color);
		Point point = PackedPoint.ToPoint(spr.armc.arme);
		if (!point.IsEmpty) {
			pen.Width = LogicalWidthToDevice((float)point.X);
		}
		else {
			pen.Width = 1f;
		}
		pS_PEN_STYLE = (PS_PEN_STYLE)spr.armc.armd;
		// A null pen becomes a transparent pen rather than being skipped. PS_INSIDEFRAME keeps the
		// default solid dash. Other styles cast directly, since PS_DASH through PS_DASHDOTDOT
		// share their values 1 to 4 with DashStyle.
		if (pS_PEN_STYLE == PS_PEN_STYLE.PS_NULL) {
			pen.Color = Color.Transparent;
		}
		else if (pS_PEN_STYLE != PS_PEN_STYLE.PS_INSIDEFRAME) {
			pen.DashStyle = (DashStyle)spr.armc.armd;
		}
		int armb = spr.armb;
		Canvas().aefy().amdv(pen, armb);
	}

	/// <summary>
	/// Replays an AngleArc record. The bounding square is the center plus or minus the radius:
	/// center (10,20) with radius 5 gives rectangle (5,15,10,10).
	/// </summary>
	private void DrawArc(IntPtr A_0) {
		Type typeFromHandle = typeof(ArcRecord);
		ArcRecord spr = (ArcRecord)this.ReadStructure(A_0, typeFromHandle);
		int armh = spr.armh;
		RectangleF empty = RectangleF.Empty;
		empty.X = (float)(spr.armg.aric - armh);
		empty.Y = (float)(spr.armg.arid - armh);
		empty.Width = (float)(2 * armh);
		empty.Height = (float)(2 * armh);
		PointF point = Canvas().aegi();
		// A zero-sweep AngleArc moves the native current position to the arc's start. Reading aegi
		// before and after this call yields the connecting line GDI draws from the old position.
		if (GdiNative.AngleArc(Canvas().aefz(), spr.armg.aric, spr.armg.arid, spr.armh, spr.armi, 0f)) {
			CheckResult(true);
		}
		else {
			CheckResult(false);
		}
		PointF pointF = Canvas().aegi();
		// GDI measures these angles counterclockwise, while GDI+ arcs run clockwise in y-down
		// space, so both are negated.
		float num = -spr.armi;
		float num2 = -spr.armj;
		empty = LogicalToDeviceRectangle(empty);
		point = LogicalToDevicePoint(point);
		pointF = LogicalToDevicePoint(pointF);
		if (Canvas().aegj()) {
			Canvas().aegf().AddLine(point, pointF);
			Canvas().aegf().AddArc(empty, num, num2);
		}
		else if (Canvas().aege() != null) {
			PointF[] value = new PointF[] {
				point,
				pointF
			};
			Context().xoh(Canvas().aege(), value);
			Context().xoh(Canvas().aege(), empty, num, num2);
		}
		// The second call, with the real sweep, leaves the native current position at the arc's
		// end for later records.
		GdiNative.AngleArc(Canvas().aefz(), spr.armg.aric, spr.armg.arid, armh, spr.armi, spr.armj);
	}

	private void DrawEllipse(IntPtr A_0) {
		Type typeFromHandle = typeof(RectRecord);
		RectRecord spr = (RectRecord)this.ReadStructure(A_0, typeFromHandle);
		RectangleF rectangleF = LogicalToDeviceRectangle(IntRect2.ToRectangleF(spr.armk));
		// In path mode the ellipse is only added to the path. Otherwise it is filled first and
		// then outlined, so the outline sits on top.
		if (Canvas().aegj()) {
			Canvas().aegf().AddEllipse(rectangleF);
			return;
		}
		if (Canvas().aegd() != null) {
			Context().xol(Canvas().aegd(), rectangleF);
		}
		if (Canvas().aege() != null) {
			Context().xol(Canvas().aege(), rectangleF);
		}
	}

	private void DrawRectangle(IntPtr A_0) {
		Type typeFromHandle = typeof(RectRecord);
		RectRecord spr = (RectRecord)this.ReadStructure(A_0, typeFromHandle);
		RectangleF rectangleF = LogicalToDeviceRectangle(IntRect2.ToRectangleF(spr.armk));
		RectangleF[] array = new RectangleF[] {
			rectangleF
		};
		if (Canvas().aegj()) {
			Canvas().aegf().AddRectangle(rectangleF);
			return;
		}
		if (Canvas().aegd() != null) {
			Context().xol(Canvas().aegd(), array);
		}
		if (Canvas().aege() != null) {
			Context().xol(Canvas().aege(), array);
		}
	}

	/// <summary>
	/// Builds a rounded rectangle clockwise from the left edge, joining four corner arcs with
	/// straight edges. armm holds the corner ellipse size, and num and num2 are its halves. For a
	/// 100×50 rectangle with a 20×10 corner, the radii are 10 and 5, so the left edge runs from y
	/// 45 to y 5.
	/// </summary>
	private void DrawRoundRectangle(IntPtr A_0) {
		Type typeFromHandle = typeof(CssRule);
		CssRule spr = (CssRule)this.ReadStructure(A_0, typeFromHandle);
		float num = spr.armm.ariy / 2f;
		float num2 = spr.armm.ariz / 2f;
		RectangleF rectangleF = IntRect2.ToRectangleF(spr.arml);
		GraphicsPath graphicsPath = new GraphicsPath();
		num = LogicalWidthToDevice(num);
		num2 = LogicalHeightToDevice(num2);
		rectangleF = LogicalToDeviceRectangle(rectangleF);
		graphicsPath.AddLine(rectangleF.X, rectangleF.Bottom - num2, rectangleF.X, rectangleF.Y + num2);
		float startAngle = 180f;
		float sweepAngle = 90f;
		RectangleF rect = RectangleF.Empty;
		rect.Location = rectangleF.Location;
		// Each arc's box is the full corner ellipse. Only its position changes for the four
		// corners, with start angles 180, -90, 0 and 90.
		rect.Width = this.LogicalWidthToDevice((float)spr.armm.ariy);
		rect.Height = this.LogicalHeightToDevice((float)spr.armm.ariz);
		graphicsPath.AddArc(rect, startAngle, sweepAngle);
		graphicsPath.AddLine(rectangleF.X + num, rectangleF.Y, rectangleF.Right - num, rectangleF.Y);
		startAngle = -90f;
		sweepAngle = 90f;
		rect.X = rectangleF.Right - rect.Width;
		rect.Y = rectangleF.Y;
		graphicsPath.AddArc(rect, startAngle, sweepAngle);
		graphicsPath.AddLine(rectangleF.Right, rectangleF.Y + num2, rectangleF.Right, rectangleF.Bottom - num2);
		startAngle = 0f;
		sweepAngle = 90f;
		rect.X = rectangleF.Right - rect.Width;
		rect.Y = rectangleF.Bottom - rect.Height;
		graphicsPath.AddArc(rect, startAngle, sweepAngle);
		graphicsPath.AddLine(rectangleF.Right - num, rectangleF.Bottom, rectangleF.X + num, rectangleF.Bottom);
		startAngle = 90f;
		sweepAngle = 90f;
		rect.X = rectangleF.X;
		rect.Y = rectangleF.Bottom - rect.Height;
		graphicsPath.AddArc(rect, startAngle, sweepAngle);
		if (Canvas().aegj()) {
			Canvas().aegf().AddPath(graphicsPath, connect: false);
		}
		else {
			if (Canvas().aegd() != null) {
				Context().xol(Canvas().aegd(), graphicsPath);
			}
			if (Canvas().aege() != null) {
				Context().xol(Canvas().aege(), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	/// <summary>
	/// Closes the arc with a straight chord via CloseFigure. Both angles are measured from the box
	/// center to the record's two points.
	/// </summary>
	private void DrawArcSector(IntPtr A_0) {
		Type typeFromHandle = typeof(SegmentLink);
		SegmentLink spr = (SegmentLink)this.ReadStructure(A_0, typeFromHandle);
		RectangleF rectangleF = LogicalToDeviceRectangle(IntRect2.ToRectangleF(spr.armn));
		float num = (float)(rectangleF.Left + rectangleF.Right) / 2f;
		float num2 = (float)(rectangleF.Top + rectangleF.Bottom) / 2f;
		PointF pointF = LogicalToDevicePoint(PackedPoint.ToPointF(spr.armo));
		PointF pointF2 = LogicalToDevicePoint(PackedPoint.ToPointF(spr.armp));
		float num3 = this.AngleBetweenPoints(num, num2, pointF.X, pointF.Y);
		float num4 = this.AngleBetweenPoints(num, num2, pointF2.X, pointF2.Y);
		num4 -= num3;
		// The sweep is forced negative to keep GDI's counterclockwise direction. For example,
		// start 30 and end 90 give 60, which becomes -300; equal points give 0, which becomes
		// -360, a full ellipse.
		if (num4 >= 0f) {
			num4 -= 360f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddArc(rectangleF, num3, num4);
		graphicsPath.CloseFigure();
		if (Canvas().aegj()) {
			Canvas().aegf().AddPath(graphicsPath, connect: false);
		}
		else {
			if (Canvas().aegd() != null) {
				Context().xol(Canvas().aegd(), graphicsPath);
			}
			if (Canvas().aege() != null) {
				Context().xol(Canvas().aege(), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	private void DrawPieShape(IntPtr A_0) {
		Type typeFromHandle = typeof(SegmentLink);
		SegmentLink spr = (SegmentLink)this.ReadStructure(A_0, typeFromHandle);
		// Unlike the chord, the box is truncated to whole pixels before the center and angles are
		// taken.
		Rectangle rectangle = Rectangle.Truncate(LogicalToDeviceRectangle(IntRect2.ToRectangleF(spr.armn)));
		float num = (float)(rectangle.Left + rectangle.Right) / 2f;
		float num2 = (float)(rectangle.Top + rectangle.Bottom) / 2f;
		PointF pointF = LogicalToDevicePoint(PackedPoint.ToPointF(spr.armo));
		PointF pointF2 = LogicalToDevicePoint(PackedPoint.ToPointF(spr.armp));
		float num3 = this.AngleBetweenPoints(num, num2, pointF.X, pointF.Y);
		float num4 = this.AngleBetweenPoints(num, num2, pointF2.X, pointF2.Y);
		num4 -= num3;
		if (num4 >= 0f) {
			num4 -= 360f;
		}
		if (Canvas().aegj()) {
			Canvas().aegf().AddPie(rectangle, num3, num4);
			return;
		}
		if (Canvas().aegd() != null) {
			Context().xol(Canvas().aegd(), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, num3, num4);
		}
		if (Canvas().aege() != null) {
			Context().xol(Canvas().aege(), (RectangleF)rectangle, num3, num4);
		}
	}

	/// <summary>
	/// A_1 selects ArcTo behaviour, which adds a line from the current position to the arc's start;
	/// otherwise the arc stands alone.
	/// </summary>
	private void DrawArcSegment(IntPtr A_0, bool A_1) {
		Type typeFromHandle = typeof(SegmentLink);
		SegmentLink spr = (SegmentLink)this.ReadStructure(A_0, typeFromHandle);
		RectangleF rectangleF = LogicalToDeviceRectangle(IntRect2.ToRectangleF(spr.armn));
		float num = (float)(rectangleF.Left + rectangleF.Right) / 2f;
		float num2 = (float)(rectangleF.Top + rectangleF.Bottom) / 2f;
		PointF pointF = LogicalToDevicePoint(PackedPoint.ToPointF(spr.armo));
		PointF pointF2 = LogicalToDevicePoint(PackedPoint.ToPointF(spr.armp));
		float num3 = this.AngleBetweenPoints(num, num2, pointF.X, pointF.Y);
		float num4 = this.AngleBetweenPoints(num, num2, pointF2.X, pointF2.Y);
		num4 -= num3;
		if (num4 >= 0f) {
			num4 -= 360f;
		}
		PointF point = PointF.Empty;
		PointF point2 = PointF.Empty;
		if (A_1) {
			point = LogicalToDevicePoint(Canvas().aegi());
			// The start point is derived with ArcEndPoint from the logical box and start radial,
			// then converted to device space like the current position.
			point2 = this.ArcEndPoint(IntRect2.ToRectangle(spr.armn), PackedPoint.ToPoint(spr.armo));
			point2 = LogicalToDevicePoint(point2);
		}
		if (Canvas().aegj()) {
			if (A_1) {
				Canvas().aegf().AddLine(point, point2);
			}
			Canvas().aegf().AddArc(rectangleF, num3, num4);
		}
		else if (Canvas().aege() != null) {
			if (A_1) {
				PointF[] value = new PointF[] {
					point,
					point2
				};
				Context().xoh(Canvas().aege(), value);
			}
			Context().xoh(Canvas().aege(), rectangleF, num3, num4);
		}
		Point point3 = PackedPoint.ToPoint(spr.armo);
		Point point4 = PackedPoint.ToPoint(spr.armp);
		// The native call uses the untransformed logical coordinates. ArcTo moves the GDI current
		// position to the arc's end, while Arc leaves it unchanged.
		if (A_1) {
			GdiNative.ArcTo(Canvas().aefz(), spr.armn.ariq, spr.armn.arir, spr.armn.aris, spr.armn.arit, point3.X, point3.Y, point4.X, point4.Y);
		}
		else {
			GdiNative.Arc(Canvas().aefz(), spr.armn.ariq, spr.armn.arir, spr.armn.aris, spr.armn.arit, point3.X, point3.Y, point4.X, point4.Y);
		}
	}

	/// <summary>
	/// Acts only while a path is being recorded, closing the managed and native figures together.
	/// </summary>
	private void CloseFigureRecord(IntPtr A_0) {
		if (Canvas().aegj()) {
			Canvas().aegf().CloseFigure();
			GdiNative.CloseFigure(Canvas().aefz());
		}
	}

	private void FillPathRecord(IntPtr A_0) {
		Type typeFromHandle = typeof(PathRecord);
		PathRecord spr = (PathRecord)this.ReadStructure(A_0, typeFromHandle);
		// Drawing happens only once recording has ended (aegj false). Fills close all open
		// figures, and the fill mode comes from aegp.
		if ((Canvas().aegf() != null) && !Canvas().aegj()) {
			Canvas().aegf().CloseAllFigures();
			if (Canvas().aegd() != null) {
				Canvas().aegf().FillMode = Canvas().aegp();
				Context().xol(Canvas().aegd(), Canvas().aegf());
			}
		}
		GdiNative.FillPath(Canvas().aefz());
		Canvas().aegb((GraphicsPath)null);
	}

	/// <summary>
	/// Fills with aegd first and then outlines with aege, each only when present.
	/// </summary>
	private void StrokeAndFillPathRecord(IntPtr A_0) {
		Type typeFromHandle = typeof(PathRecord);
		PathRecord spr = (PathRecord)this.ReadStructure(A_0, typeFromHandle);
		if ((Canvas().aegf() != null) && !Canvas().aegj()) {
			Canvas().aegf().CloseAllFigures();
			Canvas().aegf().FillMode = Canvas().aegp();
			if (Canvas().aegd() != null) {
				Context().xol(Canvas().aegd(), Canvas().aegf());
			}
			if (Canvas().aege() != null) {
				Context().xol(Canvas().aege(), Canvas().aegf());
			}
		}
		GdiNative.StrokeAndFillPath(Canvas().aefz());
		Canvas().aegb((GraphicsPath)null);
	}

	private void StrokePathRecord(IntPtr A_0) {
		Type typeFromHandle = typeof(PathRecord);
		PathRecord spr = (PathRecord)this.ReadStructure(A_0, typeFromHandle);
		// The stroke is skipped when armq.arit is negative. Open figures stay open, since no
		// figures are closed here.
		if ((Canvas().aegf() != null) && !Canvas().aegj() && (Canvas().aege() != null) && (spr.armq.arit >= 0)) {
			Canvas().aegf().FillMode = Canvas().aegp();
			Context().xol(Canvas().aege(), Canvas().aegf());
		}
		GdiNative.StrokePath(Canvas().aefz());
		Canvas().aegb((GraphicsPath)null);
	}
}

/*
 * Replays individual metafile records against two targets at once: GDI state, through GdiNative
 * calls on the handle from GetDrawingSurface().abju(), and managed System.Drawing output, through
 * oox().vkg and oox().vkm. Records are read either from a pointer with ReadStructure or
 * UnmarshalFields, or from a byte array with BitConverter. Pens and brushes built here are handed
 * to abjt().aifd with the record's handle ID, and SelectObject and DeleteObject later pass that
 * same ID to aifc and aife. BeginPath hands abjw a new GraphicsPath and then true; while abke() is
 * true, drawing methods append geometry to the path from abka() instead of drawing. EndPath and
 * AbortPath pass false, and SelectClipPath uses whatever path abka() still holds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Native;

internal partial class MetafilePlayer : ByteSizes
{

	private void CreatePen(IntPtr recordPtr)
	{
		LogPen modPEN = default(LogPen);
		modPEN = (LogPen)UnmarshalFields(recordPtr, modPEN);
		// Each attribute of the pen is packed into amsc and pulled out with its own mask: type
		// here, then style, end cap and join below.
		PS_PEN_TYPE style = (PS_PEN_TYPE)(modPEN.amsc & ((uint)PS_PEN_TYPE.PS_TYPE_MASK));
		float width = modPEN.amsd;
		// Only geometric pens have their width converted to device units; any other pen type keeps
		// the record's width unchanged.
		if (style == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			width = LogicalToDeviceWidth(width);
		}
		Color clr = ColorTranslator.FromWin32((int)modPEN.amsf);
		System.Drawing.Pen pen = new Pen(clr, width);
		float miterLimit;
		// The miter limit comes from the current GDI state rather than the record, and it is
		// applied further down only when this call reports success.
		bool flag = GdiNative.GetMiterLimit(GetDrawingSurface().abju(), out miterLimit);
		PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(modPEN.amsc & ((uint)PS_PEN_STYLE.PS_STYLE_MASK));
		PS_PEN_CAP_STYLE endCap = (PS_PEN_CAP_STYLE)(modPEN.amsc & ((uint)PS_PEN_CAP_STYLE.PS_ENDCAP_MASK));

		// An end-cap value matching none of the three branches leaves the Pen's default cap in
		// place; the join styles below follow the same rule.
		if (endCap == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
		{
			pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
		}
		else if (endCap == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
		{
			pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
		}
		else if (endCap == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
		{
			pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
		}
		PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(modPEN.amsc & ((uint)PS_PEN_JOIN_STYLE.PS_JOIN_MASK));
		if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
		{
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
		}
		else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
		{
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
		}
		else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
		{
			pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
		}
		if (flag)
		{
			pen.MiterLimit = miterLimit;
		}
		// Styles below PS_NULL are cast straight to DashStyle, so this relies on their numeric
		// values matching DashStyle's members. A null pen is still created and registered, but
		// with a transparent color; styles above PS_NULL keep the default solid dash.
		if (penStyle < PS_PEN_STYLE.PS_NULL)
		{
			pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)penStyle;
		}
		else if (penStyle == PS_PEN_STYLE.PS_NULL)
		{
			pen.Color = Color.Transparent;
		}
		int handleID = modPEN.amrx;
		GetDrawingSurface().abjt().aifd(pen, handleID);
	}

	private void SelectObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("PARM");
		}
		// The handle ID is the first four bytes of data; fewer than four bytes makes BitConverter
		// throw.
		int handleID = BitConverter.ToInt32(data, 0);
		object obj = GetDrawingSurface().abjt().aifc(handleID);
		GetDrawingSurface().abjw(obj);
		// Selecting a FontEntry also refreshes opk from abkq(), so later text records see the
		// newly selected font.
		if (obj is FontEntry)
		{
			opk = ((FontEntry)obj).abkq();
		}
	}

	private void DeleteObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("PARM");
		}
		// The object is looked up by ID through aife and then passed to abki.
		int handleID = BitConverter.ToInt32(data, 0);
		object obj = GetDrawingSurface().abjt().aife(handleID);
		GetDrawingSurface().abki(obj);
	}

	private void CreateBrushIndirect(IntPtr recordPtr)
	{
		Type t = typeof(LogBrushRecord);
		LogBrushRecord modBRUSH;
		modBRUSH = (LogBrushRecord)ReadStructure(recordPtr, t);
		Brush obj = null;
		// The foreground color is always taken from the record, even though only the solid and
		// hatched branches use it.
		Color foreColor = ColorTranslator.FromWin32(modBRUSH.amtc.amsz);
		BS_BRUSH_STYLE style = modBRUSH.amtc.amsy;
		if (style == BS_BRUSH_STYLE.BS_SOLID)
		{
			obj = new System.Drawing.SolidBrush(foreColor);
		}
		else if (style == BS_BRUSH_STYLE.BS_NULL)
		{
			// A null brush becomes a solid brush of Color.Empty, whose alpha is zero, so anything
			// filled with it stays invisible.
			obj = new System.Drawing.SolidBrush(Color.Empty);
		}
		else if (style == BS_BRUSH_STYLE.BS_HATCHED)
		{
			// The hatch index is cast directly to HatchStyle, which relies on the numbers lining
			// up. The background color is read from GDI once, at creation time, so a later change
			// of background color does not affect this brush.
			System.Drawing.Drawing2D.HatchStyle hatchStyle = (System.Drawing.Drawing2D.HatchStyle)modBRUSH.amtc.amta;
			int nBkColor = GdiNative.GetBkColor(GetDrawingSurface().abju());
			Color backColor = ColorTranslator.FromWin32(nBkColor);
			obj = new System.Drawing.Drawing2D.HatchBrush(hatchStyle, foreColor, backColor);
		}
		// Any other brush style leaves obj null, and nothing is registered under its handle ID.
		if ((object)obj != null)
		{
			int handleID = modBRUSH.amtb;
			GetDrawingSurface().abjt().aifd(obj, handleID);
		}
	}

	private void SetPolyFillMode(IntPtr recordPtr)
	{
		Type t = typeof(ModeRecord);
		ModeRecord modControl = (ModeRecord)ReadStructure(recordPtr, t);
		
		// GDI numbers the modes ALTERNATE = 1 and WINDING = 2, while FillMode uses Alternate = 0
		// and Winding = 1, hence the minus one. For example, 2 becomes 1, which is Winding.
		System.Drawing.Drawing2D.FillMode fillMode = (System.Drawing.Drawing2D.FillMode)(modControl.amtd - 1);
		GetDrawingSurface().abjw(fillMode);
	}

	private void PolyPolygon(byte[] data, bool shortPoints)
	{
		if (data == null)
		{
			throw new ArgumentNullException("PARM");
		}
		int num = 0;
		int num2 = ByteSizes.oom;
		// The layout is: a bounding rectangle (read only to move past it), the polygon count, the
		// total point count, one Int32 point count per polygon, and then all the points. The
		// offset advances by ByteSizes.oom after each of the two counts.
		ReadIntRect(data, ref num);
		int num3 = BitConverter.ToInt32(data, num);
		num += num2;
		int num4 = BitConverter.ToInt32(data, num);
		num += num2;
		int[] array = ReadInt32Array(data, num3, ref num);
		// shortPoints is passed on to ReadPointArray unchanged.
		System.Drawing.Point[] array2 = ReadPointArray(data, num4, ref num, shortPoints);
		// num5 is the index of the current polygon's first point in the flat array. For example,
		// counts [4, 3] take points 0–3 for the first polygon and points 4–6 for the second.
		int num5 = 0;
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(GetDrawingSurface().abkk());
		int num6 = 0;
		while (num6 < num3)
		{
			int num7 = array[num6];
			System.Drawing.PointF[] array3 = new System.Drawing.PointF[num7];
			int num8 = 0;
			// flag becomes true only when some point differs from the one before it, so a polygon
			// with one point, or whose points are all the same, is skipped. Its points are still
			// consumed, which keeps num5 in step.
			bool flag = false;
			int num9 = num5;
			int num10 = num5 + num7;
			while (num9 < num10)
			{
				System.Drawing.PointF pointF = (System.Drawing.PointF)array2[num9];
				array3[num8] = pointF;
				if (num8 > 0)
				{
					System.Drawing.PointF pointF2 = array3[num8 - 1];
					if (pointF2 != pointF)
					{
						flag = true;
					}
				}
				num8++;
				num9++;
			}
			num5 += num7;
			if (flag)
			{
				graphicsPath.AddPolygon(array3);
				graphicsPath.CloseFigure();
			}
			num6++;
		}
		// In path mode the polygons are appended to the open path unconnected, and nothing is
		// drawn.
		if (GetDrawingSurface().abke())
		{
			GetDrawingSurface().abka().AddPath(graphicsPath, false);
		}
		else
		{
			// Winding fills the path directly, while Alternate fills a Region built from it. No
			// fill happens when there is no brush.
			if ((object)GetDrawingSurface().abjy() != null && GetDrawingSurface().abkk() == System.Drawing.Drawing2D.FillMode.Winding)
			{
				oox().vkg(GetDrawingSurface().abjy(), graphicsPath);
			}
			else if ((object)GetDrawingSurface().abjy() != null && GetDrawingSurface().abkk() == System.Drawing.Drawing2D.FillMode.Alternate)
			{
				oox().vkg(GetDrawingSurface().abjy(), new System.Drawing.Region(graphicsPath));
			}
			if ((object)GetDrawingSurface().abjz() != null)
			{
				oox().vkg(new Pen(GetDrawingSurface().abjy()), graphicsPath);
			}
		}
		graphicsPath.Dispose();
	}

	private void SetMapMode(IntPtr recordPtr)
	{
		Type t = typeof(ModeRecord);
		ModeRecord modControl = (ModeRecord)ReadStructure(recordPtr, t);
		
		// The mode value goes straight to GDI; no managed state changes here.
		GdiNative.SetMapMode(GetDrawingSurface().abju(), modControl.amtd);
	}

	private void SetWindowOrigin(IntPtr recordPtr)
	{
		Type t = typeof(SizeRecord);
		SizeRecord modOrg = (SizeRecord)ReadStructure(recordPtr, t);
		
		// The record's IntSize fields amtm and amtn serve as the x and y of the new origin, and
		// the previous origin is discarded.
		IntSize size = modOrg.amum;
		IntPoint oldPoint = default(IntPoint);
		GdiNative.SetWindowOrgEx(GetDrawingSurface().abju(), size.amtm, size.amtn, ref oldPoint);
	}

	private void SetWindowExtent(IntPtr recordPtr)
	{
		Type t = typeof(SizeRecord);
		SizeRecord modOrg = (SizeRecord)ReadStructure(recordPtr, t);
		
		IntSize size = modOrg.amum;
		IntSize oldSize = default(IntSize);
		GdiNative.SetWindowExtEx(GetDrawingSurface().abju(), size.amtm, size.amtn, ref oldSize);
	}

	private void SetViewportOrigin(IntPtr recordPtr)
	{
		Type t = typeof(PointRecord);
		PointRecord viewOrg = (PointRecord)ReadStructure(recordPtr, t);
		
		IntPoint size = viewOrg.amun;
		IntPoint oldPoint = default(IntPoint);
		// Unlike the window origin, the viewport origin comes from a PointRecord, whose fields are
		// amsq and amsr.
		GdiNative.SetViewportOrgEx(GetDrawingSurface().abju(), size.amsq, size.amsr, ref oldPoint);
	}

	private void SetViewportExtent(IntPtr recordPtr)
	{
		Type t = typeof(SizeRecord);
		SizeRecord modOrg = (SizeRecord)ReadStructure(recordPtr, t);
		
		IntSize size = modOrg.amum;
		IntSize oldSize = default(IntSize);
		GdiNative.SetViewportExtEx(GetDrawingSurface().abju(), size.amtm, size.amtn, ref oldSize);
	}

	private bool IsUnitExtent(IntSize extent)
	{
		// Zero and negative components also count. For example, (1, 1) and (-5, 0) give true, and
		// (1, 2) gives false.
		return extent.amtm <= 1 && extent.amtn <= 1;
	}

	private void ScaleViewportExtent(IntPtr recordPtr)
	{
		Type t = typeof(ScaleRecord);
		ScaleRecord scaleViewportExtEx = (ScaleRecord)ReadStructure(recordPtr, t);
		
		IntSize oldVE = default(IntSize);
		// The four record fields go to GDI in its numerator, denominator, numerator, denominator
		// order, and GDI scales the current extent by those ratios. The previous extent is
		// discarded, and the success flag goes to __n4a44dc15364204a80fe80e90.
		bool a = GdiNative.ScaleViewportExtEx(GetDrawingSurface().abju(), scaleViewportExtEx.amuo, scaleViewportExtEx.amup, scaleViewportExtEx.amuq, scaleViewportExtEx.amur, ref oldVE);
		__n4a44dc15364204a80fe80e90(a);
	}

	private void ScaleWindowExtent(IntPtr recordPtr)
	{
		Type t = typeof(ScaleRecord);
		ScaleRecord scaleWindowExtEx = (ScaleRecord)ReadStructure(recordPtr, t);
		
		IntSize oldWE = default(IntSize);
		bool a = GdiNative.ScaleWindowExtEx(GetDrawingSurface().abju(), scaleWindowExtEx.amuo, scaleWindowExtEx.amup, scaleWindowExtEx.amuq, scaleWindowExtEx.amur, ref oldWE);
		__n4a44dc15364204a80fe80e90(a);
	}

	private void BeginPath(IntPtr recordPtr)
	{
		bool a = GdiNative.BeginPath(GetDrawingSurface().abju());
		__n4a44dc15364204a80fe80e90(a);
		// The new managed path takes the current fill mode, and it is handed over before path mode
		// is switched on with true.
		System.Drawing.Drawing2D.FillMode fillType = GetDrawingSurface().abkk();
		GetDrawingSurface().abjw(new System.Drawing.Drawing2D.GraphicsPath(fillType));
		GetDrawingSurface().abjw(true);
	}

	private void MoveTo(IntPtr recordPtr)
	{
		Type t = typeof(PointsRecord);
		PointsRecord modPoint = (PointsRecord)ReadStructure(recordPtr, t);

		IntPoint newPoint = modPoint.amus;
		// Only the managed current position is updated; no GDI call is made.
		GetDrawingSurface().abjw(IntPoint.amst(newPoint));
	}

	private void LineTo(IntPtr recordPtr)
	{
		Type t = typeof(PointsRecord);
		PointsRecord modPoint = (PointsRecord)ReadStructure(recordPtr, t);
		
		IntPoint point = modPoint.amus;
		// The start point comes from abkd(). Both ends are converted to device space and then
		// shifted by half the pen width on both axes. For example, a pen of width 4 moves each end
		// by 2 in X and Y.
		System.Drawing.PointF pointF = GetDrawingSurface().abkd();
		System.Drawing.PointF point2 = new PointF(point.amsq, point.amsr);
		pointF = LogicalToDevicePoint(pointF);
		pointF.X += GetDrawingSurface().abjz().Width / 2f;
		pointF.Y += GetDrawingSurface().abjz().Width / 2f;
		point2 = LogicalToDevicePoint(point2);
		point2.X += GetDrawingSurface().abjz().Width / 2f;
		point2.Y += GetDrawingSurface().abjz().Width / 2f;
		// GDI is given the unconverted logical end point, while the managed drawing uses the
		// converted, shifted points.
		bool b = GdiNative.LineTo(GetDrawingSurface().abju(), point.amsq, point.amsr);
		__n4a44dc15364204a80fe80e90(b);
		if (GetDrawingSurface().abke())
		{
			GetDrawingSurface().abka().AddLine(pointF, point2);
			return;
		}
		if ((object)GetDrawingSurface().abjz() != null)
		{
			System.Drawing.PointF[] gdiPoints = new System.Drawing.PointF[]
			{
				pointF,
				point2
			};
			oox().vkg(GetDrawingSurface().abjz(), gdiPoints);
		}
	}

	private void EndPath(IntPtr recordPtr)
	{
		bool a = GdiNative.EndPath(GetDrawingSurface().abju());
		__n4a44dc15364204a80fe80e90(a);
		// Only path mode is switched off; the path itself stays available for SelectClipPath.
		GetDrawingSurface().abjw(false);
	}

	private void AbortPath(IntPtr recordPtr)
	{
		bool a = GdiNative.AbortPath(GetDrawingSurface().abju());
		__n4a44dc15364204a80fe80e90(a);
		System.Drawing.Drawing2D.GraphicsPath pathInfo = GetDrawingSurface().abka();
		if (pathInfo != null)
		{
			// The collected path is dropped before path mode ends, so a later SelectClipPath finds
			// no path.
			GetDrawingSurface().abjw((System.Drawing.Drawing2D.GraphicsPath)null);
		}
		GetDrawingSurface().abjw(false);
	}

	private void SelectClipPath(IntPtr recordPtr)
	{
		Type t = typeof(ModeRecord);
		ModeRecord modControl = (ModeRecord)ReadStructure(recordPtr, t);
		
		bool a = GdiNative.SelectClipPath(GetDrawingSurface().abju(), modControl.amtd);
		__n4a44dc15364204a80fe80e90(a);
		System.Drawing.Drawing2D.GraphicsPath pathControl = GetDrawingSurface().abka();
		if (pathControl != null)
		{
			// For modes other than RGN_COPY, the GDI number is cast directly to CombineMode; for
			// example RGN_AND (1) becomes Intersect (1). RGN_COPY maps to 0, which is Replace.
			COMBINE_RGN flags = (COMBINE_RGN)modControl.amtd;
			int num;
			if (flags == COMBINE_RGN.RGN_COPY)
			{
				num = 0;
			}
			else
			{
				num = (int)flags;
			}
			System.Drawing.Drawing2D.CombineMode combine = (System.Drawing.Drawing2D.CombineMode)num;
			oox().vkg(pathControl, combine);
		}
	}

	private void Polygon(IntPtr recordPtr)
	{
		PolygonRecord modPoly = default(PolygonRecord);
		modPoly = (PolygonRecord)UnmarshalFields(recordPtr, modPoly);
		System.Drawing.PointF[] gdiPoints = ConvertPathPoints(modPoly.amuv);
		try
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = null;
			if (GetDrawingSurface().abke())
			{
				GetDrawingSurface().abka().AddPolygon(gdiPoints);
			}
			else
			{
				graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(GetDrawingSurface().abkk());
				graphicsPath.AddPolygon(gdiPoints);
				// Only filled polygons record their vertical extent.
				if ((object)GetDrawingSurface().abjy() != null)
				{
					oox().vkg(GetDrawingSurface().abjy(), graphicsPath);
					AddVerticalRange(gdiPoints);
				}
				if ((object)GetDrawingSurface().abjz() != null)
				{
					Color color = GetDrawingSurface().abjz().Color;
					// Pens with zero alpha, such as the null pens made by CreatePen, are skipped
					// so that they draw nothing.
					if (color.A != 0)
					{
						oox().vkg(GetDrawingSurface().abjz(), graphicsPath);
					}
				}
				graphicsPath.Dispose();
			}
		}
		catch
		{
		}
	}

	private void AddVerticalRange(System.Drawing.PointF[] points)
	{
		if (points == null || points.Length < 2)
		{
			return;
		}
		float num = points[0].Y;
		float num2 = points[0].Y;
		int num3 = 1;
		while (num3 < points.Length)
		{
			if (points[num3].Y < num)
			{
				num = points[num3].Y;
			}
			if (points[num3].Y > num2)
			{
				num2 = points[num3].Y;
			}
			num3++;
		}
		// The span starts at the smallest Y and covers max − min + 1. For example, Y values 10, 30
		// and 20 give FloatSpan(10, 21). Fewer than two points record nothing.
		FloatSpan modRange = new FloatSpan(num, num2 - num + 1f);
		GetSecondaryState().rwe(modRange);
	}

	private void SetIcmMode(IntPtr recordPtr)
	{
		Type t = typeof(ModeRecord);
		ModeRecord modControl = (ModeRecord)ReadStructure(recordPtr, t);
		
		GdiNative.SetICMMode(GetDrawingSurface().abju(), modControl.amtd);
	}

	private void StretchDib(IntPtr recordPtr)
	{
		Type t = typeof(BitBltRecord);
		BitBltRecord modStretchBlit = (BitBltRecord)ReadStructure(recordPtr, t);
		
		System.Drawing.RectangleF destRect;
		// When abkb() returns an image, that image is drawn using the record's source and
		// destination rectangles converted to device space, and the bitmap data inside the record
		// is not read.
		if (GetDrawingSurface().abkb() != null)
		{
			destRect = RectangleF.Empty;
			destRect.X = LogicalToDeviceX(modStretchBlit.amvf);
			destRect.Y = LogicalToDeviceY(modStretchBlit.amvg);
			destRect.Width = LogicalToDeviceWidth(modStretchBlit.amvo);
			destRect.Height = LogicalToDeviceHeight(modStretchBlit.amvp);
			RectangleF srcRect2 = RectangleF.Empty;
			srcRect2.X = LogicalToDeviceX(modStretchBlit.amva);
			srcRect2.Y = LogicalToDeviceY(modStretchBlit.amvb);
			srcRect2.Width = LogicalToDeviceWidth(modStretchBlit.amvc);
			srcRect2.Height = LogicalToDeviceHeight(modStretchBlit.amvd);
			oox().vkg((Image)GetDrawingSurface().abkb(), srcRect2, destRect, GetDrawingSurface().abkc().PageUnit);
			return;
		}
		// The bitmap header is found at amvk minus two ByteSizes.oom units, measured from
		// recordPtr.
		int num = (int)modStretchBlit.amvk;
		num -= 2 * ByteSizes.oom;
		IntPtr ptr = new IntPtr(recordPtr.ToInt64() + (long)num);
		t = typeof(BitmapInfo);
		BitmapInfo modBmpInfo = (BitmapInfo)ReadStructure(ptr, t);
		
		int length = (int)modStretchBlit.amvm;
		uint offset = modStretchBlit.amvn;
		System.Drawing.Rectangle dstRect = new System.Drawing.Rectangle(modStretchBlit.amvf, modStretchBlit.amvg, modStretchBlit.amvo, modStretchBlit.amvp);
		System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle(modStretchBlit.amva, modStretchBlit.amvb, modStretchBlit.amvc, modStretchBlit.amvd);
		// Truncate drops the fractional part after conversion, so for example 10.7 becomes 10.
		srcRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(srcRect));
		dstRect = System.Drawing.Rectangle.Truncate(LogicalToDeviceRect(dstRect));
		Image image = CreateImageFromDib(length, offset, recordPtr, ptr, modBmpInfo, modStretchBlit.amvj);
		// This Graphics is used only to supply the image's PageUnit for the draw call below, and
		// it is disposed afterwards.
		System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
		// The vertical range is recorded only when the source height is positive and its top is
		// not at Y = 0.
		if (srcRect.Height > 0)
		{
			System.Drawing.Point location = srcRect.Location;
			if (location.Y != 0)
			{
				FloatSpan modRange = new FloatSpan(location.Y, srcRect.Height);
				GetSecondaryState().rwe(modRange);
			}
		}
		oox().vkg(image, (RectangleF)srcRect, (RectangleF)dstRect, graphics.PageUnit);
		graphics.Dispose();
	}

	private void PolyBezier(IntPtr recordPtr)
	{
		PolyBezierRecord modBeziers = default(PolyBezierRecord);
		modBeziers = (PolyBezierRecord)UnmarshalFields(recordPtr, modBeziers);
		
		System.Drawing.PointF[] gdiPoints = ToPointFArray(modBeziers.amuy);
		// In path mode the curves are appended to the open path; otherwise they are drawn with the
		// current pen, if there is one. Béziers are never filled.
		if (GetDrawingSurface().abke())
		{
			GetDrawingSurface().abka().AddBeziers(gdiPoints);
			return;
		}
		if ((object)GetDrawingSurface().abjz() != null)
		{
			oox().vkm(GetDrawingSurface().abjz(), gdiPoints);
		}
	}
}

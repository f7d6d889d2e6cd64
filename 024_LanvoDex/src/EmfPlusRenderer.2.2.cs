/*
 * Replays GDI metafile records onto a managed drawing target, and mirrors several of them on the
 * native device context from pja().acct(). Each method reads its record struct from a native
 * pointer with __n4a44dc15364204a80fe80e90 and maps coordinates through
 * __n4fc82b26aecb47d2868c4efb. While pja().acdd() is true, a shape is appended to the path from
 * pja().accz(); otherwise it is drawn through pil() with whichever of pja().accx() and
 * pja().accy() is set, accx() first. The fill, stroke and stroke-and-fill path records draw that
 * gathered path and then set it to null, so shape records must come before them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfPlusRenderer : RenderContextBase
{
	private void PlayRegionRecord(byte[] A_0, nint A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		Type recordType = typeof(RegionRecord);
		RegionRecord record = (RegionRecord)__n4a44dc15364204a80fe80e90(A_1, recordType);
		// The rectangle data begins right after the header struct, so its size is both the start
		// offset and the amount taken off A_0's length.
		int headerSize = Marshal.SizeOf(recordType);
		// A non-positive anot means the record carries no region data, and nothing is combined.
		if (record.anot <= 0)
		{
			return;
		}
		int count = record.anov.anok.anon;
		int offset = headerSize;
		// The byte count is capped by the bytes left after the header, so a count larger than the
		// buffer cannot push the loop past the end of A_0.
		int dataLength = Math.Min(count * RenderContextBase.phz * 4, A_0.Length - offset);
		int rectSize = Marshal.SizeOf(typeof(RectConverter));
		Region region = new Region(Rectangle.Empty);
		// position only counts bytes against dataLength, while offset, passed by reference, moves
		// the read point through A_0.
		for (int position = 0; position < dataLength; position += rectSize)
		{
			RectangleF rect = RectConverter.anlt(__n4a44dc15364204a80fe80e90(A_0, ref offset));
			COMBINE_RGN mode = (COMBINE_RGN)record.anou;
			switch (mode)
			{
			case COMBINE_RGN.RGN_AND:
				region.Intersect(rect);
				break;
			case COMBINE_RGN.RGN_OR:
				region.Union(rect);
				break;
			case COMBINE_RGN.RGN_XOR:
				region.Xor(rect);
				break;
			case COMBINE_RGN.RGN_DIFF:
				region.Exclude(rect);
				break;
			// RGN_COPY starts a fresh empty region in place of combining with the rectangle.
			case COMBINE_RGN.RGN_COPY:
				region = new Region(Rectangle.Empty);
				break;
			}
		}
		COMBINE_RGN combine = (COMBINE_RGN)record.anou;
		// GDI's RGN_AND through RGN_DIFF (1 to 4) share their numbers with CombineMode Intersect,
		// Union, Xor and Exclude, so a cast is enough. RGN_COPY is 5, which would cast to
		// Complement, so it is mapped to Replace explicitly.
		CombineMode combineMode = combine == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)combine;
		pil().wdv(region, combineMode);
		// The region is disposed after wdv returns.
		region.Dispose();
	}

	private void PlaySetBkMode(nint A_0)
	{
		LayoutRecord record = (LayoutRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(LayoutRecord));
		// The mode value goes unchanged to the native context.
		GdiNative.SetBkMode(pja().acct(), record.anlm);
	}

	private void PlaySetTextAlign(nint A_0)
	{
		LayoutRecord record = (LayoutRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(LayoutRecord));
		TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)record.anlm;
		pja().accv(align);
	}

	private void PlaySetTextColor(nint A_0)
	{
		ColorRecord record = (ColorRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(ColorRecord));
		// FromWin32 reads a COLORREF laid out as 0x00BBGGRR, so 0x000000FF gives pure red.
		Color color = ColorTranslator.FromWin32(record.anow);
		pja().accv(color);
	}

	private void PlaySetBkColor(nint A_0)
	{
		ColorRecord record = (ColorRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(ColorRecord));
		Color color = ColorTranslator.FromWin32(record.anow);
		pja().acdi(color);
	}

	private void PlaySetWorldTransform(nint A_0)
	{
		TransformRecord record = (TransformRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(TransformRecord));
		pjd();
		// The transform struct is passed by reference straight to the native call, and its success
		// flag goes to pim.
		bool succeeded = GdiNative.SetWorldTransform(pja().acct(), ref record.anox);
		RenderContextBase.pim(succeeded);
	}

	private void PlayCreatePen(nint A_0)
	{
		PenRecord2 record = (PenRecord2)__n4a44dc15364204a80fe80e90(A_0, typeof(PenRecord2));
		Color color = ColorTranslator.FromWin32(record.anoz.anpc);
		Pen pen = new Pen(color);
		// Point.IsEmpty is true only when X and Y are both zero, so a zero width falls back to 1.
		// Otherwise X is scaled through pjd, and Y is ignored.
		Point width = PointConverter.anlb(record.anoz.anpb);
		if (!width.IsEmpty)
		{
			pen.Width = pjd((float)width.X);
		}
		else
		{
			pen.Width = 1f;
		}
		// PS_NULL makes the pen transparent. PS_INSIDEFRAME keeps the default solid style. Any
		// other value is cast directly: PS_SOLID through PS_DASHDOTDOT (0 to 4) share their
		// numbers with DashStyle Solid through DashDotDot.
		PS_PEN_STYLE style = (PS_PEN_STYLE)(int)record.anoz.anpa;
		if (style == PS_PEN_STYLE.PS_NULL)
		{
			pen.Color = Color.Transparent;
		}
		else if (style != PS_PEN_STYLE.PS_INSIDEFRAME)
		{
			pen.DashStyle = (DashStyle)(int)record.anoz.anpa;
		}
		int handle = record.anoy;
		// The pen is stored in the accs() table under the record's handle number.
		pja().accs().aixl(pen, handle);
	}

	private void PlayAngleArc(nint A_0)
	{
		AngleArcRecord record = (AngleArcRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(AngleArcRecord));
		int radius = record.anpe;
		RectangleF bounds = RectangleF.Empty;
		// The bounds are the circle's square around the centre: centre (50, 40) with radius 10
		// gives X 40, Y 30 and a 20 by 20 box.
		bounds.X = record.anpd.ankz - radius;
		bounds.Y = record.anpd.anla - radius;
		bounds.Width = 2 * radius;
		bounds.Height = 2 * radius;
		PointF startPoint = pja().acdc();
		// A zero-sweep AngleArc draws only the line from the current position to the arc's start
		// and moves there, so the positions read before and after give the two ends of that
		// leading line.
		bool succeeded = GdiNative.AngleArc(pja().acct(), record.anpd.ankz, record.anpd.anla, record.anpe, record.anpf, 0f);
		RenderContextBase.pim(succeeded);
		PointF endPoint = pja().acdc();
		// The angles are negated because GDI measures them counterclockwise, while GDI+ arcs in
		// y-down space run clockwise.
		float startAngle = -record.anpf;
		float sweepAngle = -record.anpg;
		bounds = __n4fc82b26aecb47d2868c4efb(bounds);
		startPoint = __n4fc82b26aecb47d2868c4efb(startPoint);
		endPoint = __n4fc82b26aecb47d2868c4efb(endPoint);
		if (pja().acdd())
		{
			pja().accz().AddLine(startPoint, endPoint);
			pja().accz().AddArc(bounds, startAngle, sweepAngle);
		}
		else if (pja().accy() != null)
		{
			PointF[] points = new PointF[] { startPoint, endPoint };
			pil().wdr(pja().accy(), points);
			pil().wdr(pja().accy(), bounds, startAngle, sweepAngle);
		}
		// The full arc is replayed natively with the real sweep, so the native current position
		// ends at the arc's end for later records.
		GdiNative.AngleArc(pja().acct(), record.anpd.ankz, record.anpd.anla, radius, record.anpf, record.anpg);
	}

	private void PlayEllipse(nint A_0)
	{
		BoundsRecord record = (BoundsRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(BoundsRecord));
		RectangleF bounds = __n4fc82b26aecb47d2868c4efb(RectConverter.anlt(record.anph));
		if (pja().acdd())
		{
			pja().accz().AddEllipse(bounds);
			return;
		}
		if (pja().accx() != null)
		{
			pil().wdv(pja().accx(), bounds);
		}
		if (pja().accy() != null)
		{
			pil().wdv(pja().accy(), bounds);
		}
	}

	private void PlayRectangle(nint A_0)
	{
		BoundsRecord record = (BoundsRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(BoundsRecord));
		RectangleF bounds = __n4fc82b26aecb47d2868c4efb(RectConverter.anlt(record.anph));
		// The one-element array fits the rectangle-array overload of wdv.
		RectangleF[] rects = new RectangleF[] { bounds };
		if (pja().acdd())
		{
			pja().accz().AddRectangle(bounds);
			return;
		}
		if (pja().accx() != null)
		{
			pil().wdv(pja().accx(), rects);
		}
		if (pja().accy() != null)
		{
			pil().wdv(pja().accy(), rects);
		}
	}

	private void PlayRoundRect(nint A_0)
	{
		ResourcePair record = (ResourcePair)__n4a44dc15364204a80fe80e90(A_0, typeof(ResourcePair));
		// The record holds the corner ellipse's full width and height, so the radii are half: a
		// corner width of 20 gives radiusX 10 before scaling.
		float radiusX = record.Data.anlv / 2f;
		float radiusY = record.Data.anlw / 2f;
		RectangleF bounds = RectConverter.anlt(record.anpi);
		GraphicsPath path = new GraphicsPath();
		// pjd scales the horizontal values and pjf the vertical ones, and both are applied before
		// the bounds themselves are mapped.
		radiusX = pjd(radiusX);
		radiusY = pjf(radiusY);
		bounds = __n4fc82b26aecb47d2868c4efb(bounds);
		// The outline runs clockwise on screen, starting at the lower end of the left edge, with
		// each corner arc drawn in a full-size corner box.
		path.AddLine(bounds.X, bounds.Bottom - radiusY, bounds.X, bounds.Y + radiusY);
		RectangleF corner = RectangleF.Empty;
		corner.Location = bounds.Location;
		corner.Width = pjd((float)record.Data.anlv);
		corner.Height = pjf((float)record.Data.anlw);
		path.AddArc(corner, 180f, 90f);
		path.AddLine(bounds.X + radiusX, bounds.Y, bounds.Right - radiusX, bounds.Y);
		corner.X = bounds.Right - corner.Width;
		corner.Y = bounds.Y;
		path.AddArc(corner, -90f, 90f);
		path.AddLine(bounds.Right, bounds.Y + radiusY, bounds.Right, bounds.Bottom - radiusY);
		corner.X = bounds.Right - corner.Width;
		corner.Y = bounds.Bottom - corner.Height;
		path.AddArc(corner, 0f, 90f);
		path.AddLine(bounds.Right - radiusX, bounds.Bottom, bounds.X + radiusX, bounds.Bottom);
		corner.X = bounds.X;
		corner.Y = bounds.Bottom - corner.Height;
		path.AddArc(corner, 90f, 90f);
		if (pja().acdd())
		{
			// Passing false keeps the outline as its own figure rather than joining it to the
			// figure already in the path.
			pja().accz().AddPath(path, false);
		}
		else
		{
			if (pja().accx() != null)
			{
				pil().wdv(pja().accx(), path);
			}
			if (pja().accy() != null)
			{
				pil().wdv(pja().accy(), path);
			}
		}
		path.Dispose();
	}

	private void PlayArcPath(nint A_0)
	{
		ArcRecord record = (ArcRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(ArcRecord));
		RectangleF bounds = __n4fc82b26aecb47d2868c4efb(RectConverter.anlt(record.anpk));
		float centerX = (bounds.Left + bounds.Right) / 2f;
		float centerY = (bounds.Top + bounds.Bottom) / 2f;
		PointF start = __n4fc82b26aecb47d2868c4efb(PointConverter.anlc(record.anpl));
		PointF end = __n4fc82b26aecb47d2868c4efb(PointConverter.anlc(record.anpm));
		// The helper turns each radial point into an angle around the box centre, and the sweep is
		// the difference between the two angles.
		float startAngle = __n4a44dc15364204a80fe80e90(centerX, centerY, start.X, start.Y);
		float sweepAngle = __n4a44dc15364204a80fe80e90(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;
		// A non-negative difference is shifted down by 360 so the sweep is always negative: start
		// 30 and end 120 give 90, then -270; equal angles give a full -360 ellipse.
		if (sweepAngle >= 0f)
		{
			sweepAngle -= 360f;
		}
		GraphicsPath path = new GraphicsPath();
		path.AddArc(bounds, startAngle, sweepAngle);
		// Closing the figure joins the arc's two ends with a straight chord.
		path.CloseFigure();
		if (pja().acdd())
		{
			pja().accz().AddPath(path, false);
		}
		else
		{
			if (pja().accx() != null)
			{
				pil().wdv(pja().accx(), path);
			}
			if (pja().accy() != null)
			{
				pil().wdv(pja().accy(), path);
			}
		}
		path.Dispose();
	}

	private void PlayPie(nint A_0)
	{
		ArcRecord record = (ArcRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(ArcRecord));
		// The bounds are truncated to whole numbers first, so the centre comes from the truncated
		// box: (10.7, 5.2, 20.9, 9.9) becomes (10, 5, 20, 9), giving centre X (10 + 30) / 2 = 20.
		Rectangle bounds = Rectangle.Truncate(__n4fc82b26aecb47d2868c4efb(RectConverter.anlt(record.anpk)));
		float centerX = (bounds.Left + bounds.Right) / 2f;
		float centerY = (bounds.Top + bounds.Bottom) / 2f;
		PointF start = __n4fc82b26aecb47d2868c4efb(PointConverter.anlc(record.anpl));
		PointF end = __n4fc82b26aecb47d2868c4efb(PointConverter.anlc(record.anpm));
		float startAngle = __n4a44dc15364204a80fe80e90(centerX, centerY, start.X, start.Y);
		float sweepAngle = __n4a44dc15364204a80fe80e90(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;
		if (sweepAngle >= 0f)
		{
			sweepAngle -= 360f;
		}
		if (pja().acdd())
		{
			pja().accz().AddPie(bounds, startAngle, sweepAngle);
			return;
		}
		if (pja().accx() != null)
		{
			pil().wdv(pja().accx(), (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height, startAngle, sweepAngle);
		}
		if (pja().accy() != null)
		{
			pil().wdv(pja().accy(), (RectangleF)bounds, startAngle, sweepAngle);
		}
	}

	private void PlayArcRecord(nint A_0, bool A_1)
	{
		ArcRecord record = (ArcRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(ArcRecord));
		RectangleF bounds = __n4fc82b26aecb47d2868c4efb(RectConverter.anlt(record.anpk));
		float centerX = (bounds.Left + bounds.Right) / 2f;
		float centerY = (bounds.Top + bounds.Bottom) / 2f;
		PointF start = __n4fc82b26aecb47d2868c4efb(PointConverter.anlc(record.anpl));
		PointF end = __n4fc82b26aecb47d2868c4efb(PointConverter.anlc(record.anpm));
		float startAngle = __n4a44dc15364204a80fe80e90(centerX, centerY, start.X, start.Y);
		float sweepAngle = __n4a44dc15364204a80fe80e90(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;
		if (sweepAngle >= 0f)
		{
			sweepAngle -= 360f;
		}
		PointF lineStart = PointF.Empty;
		PointF lineEnd = PointF.Empty;
		// When A_1 is true, a line from the current position to the point computed from the
		// record's box and start radial comes before the arc, and the native call below is ArcTo
		// instead of Arc.
		if (A_1)
		{
			lineStart = __n4fc82b26aecb47d2868c4efb(pja().acdc());
			lineEnd = __n4a44dc15364204a80fe80e90(RectConverter.anlr(record.anpk), PointConverter.anlb(record.anpl));
			lineEnd = __n4fc82b26aecb47d2868c4efb(lineEnd);
		}
		if (pja().acdd())
		{
			if (A_1)
			{
				pja().accz().AddLine(lineStart, lineEnd);
			}
			pja().accz().AddArc(bounds, startAngle, sweepAngle);
		}
		else if (pja().accy() != null)
		{
			if (A_1)
			{
				PointF[] points = new PointF[] { lineStart, lineEnd };
				pil().wdr(pja().accy(), points);
			}
			pil().wdr(pja().accy(), bounds, startAngle, sweepAngle);
		}
		// The native call gets the record's unmapped integer coordinates, so the native context
		// follows the record's own geometry.
		Point startRadial = PointConverter.anlb(record.anpl);
		Point endRadial = PointConverter.anlb(record.anpm);
		if (A_1)
		{
			GdiNative.ArcTo(pja().acct(), record.anpk.anln, record.anpk.anlo, record.anpk.anlp, record.anpk.anlq, startRadial.X, startRadial.Y, endRadial.X, endRadial.Y);
			return;
		}
		GdiNative.Arc(pja().acct(), record.anpk.anln, record.anpk.anlo, record.anpk.anlp, record.anpk.anlq, startRadial.X, startRadial.Y, endRadial.X, endRadial.Y);
	}

	private void PlayCloseFigure(nint A_0)
	{
		// Outside an open path the record is ignored; inside one, the managed and native paths are
		// closed together.
		if (pja().acdd())
		{
			pja().accz().CloseFigure();
			GdiNative.CloseFigure(pja().acct());
		}
	}

	private void PlayFillPath(nint A_0)
	{
		_ = (PathRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(PathRecord));
		// The gathered path is drawn only once acdd() has turned false. Its figures are closed,
		// and it takes the fill mode from acdj().
		if (pja().accz() != null && !pja().acdd())
		{
			pja().accz().CloseAllFigures();
			if (pja().accx() != null)
			{
				pja().accz().FillMode = pja().acdj();
				pil().wdv(pja().accx(), pja().accz());
			}
		}
		// The native fill and the reset of the managed path to null happen whether or not anything
		// was drawn.
		GdiNative.FillPath(pja().acct());
		pja().accv((GraphicsPath)null);
	}

	private void PlayStrokeAndFillPath(nint A_0)
	{
		_ = (PathRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(PathRecord));
		// The fill mode is set even when only accy() is present, and the fill with accx() is drawn
		// before the stroke with accy().
		if (pja().accz() != null && !pja().acdd())
		{
			pja().accz().CloseAllFigures();
			pja().accz().FillMode = pja().acdj();
			if (pja().accx() != null)
			{
				pil().wdv(pja().accx(), pja().accz());
			}
			if (pja().accy() != null)
			{
				pil().wdv(pja().accy(), pja().accz());
			}
		}
		GdiNative.StrokeAndFillPath(pja().acct());
		pja().accv((GraphicsPath)null);
	}

	private void PlayStrokePath(nint A_0)
	{
		PathRecord record = (PathRecord)__n4a44dc15364204a80fe80e90(A_0, typeof(PathRecord));
		// Figures are not closed here, so open figures stay open when stroked, and nothing is
		// drawn when the record's anpn.anlq is negative.
		if (pja().accz() != null && !pja().acdd() && pja().accy() != null && record.anpn.anlq >= 0)
		{
			pja().accz().FillMode = pja().acdj();
			pil().wdv(pja().accy(), pja().accz());
		}
		GdiNative.StrokePath(pja().acct());
		pja().accv((GraphicsPath)null);
	}
}

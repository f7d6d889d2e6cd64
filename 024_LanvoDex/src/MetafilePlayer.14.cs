/*
 * Replays EMF records as drawing calls. PlayRecord is the per-record callback, and it sends each
 * record type to a handler that reads the payload from the unmanaged pointer. Handlers mirror
 * state changes onto the GDI handle from State().uqw() through GdiNative, map coordinates to
 * device space with LPtoDP, and pass shapes, images and text to kyd(). Pens, brushes and fonts are
 * stored by record index in State().uqv(), and SelectObject brings them back as ura(), urb() or
 * currentFont. While urg() is true, shape handlers add to the path from urc() instead of drawing,
 * and the fill and stroke records later consume that path.
 */
using LanvoDex.Actions;
using LanvoDex.Native;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

internal partial class MetafilePlayer : ByteSizes
{
	/// <summary>
	/// Mapping mode that ReadHeader selects, so the window and viewport extents set by later
	/// records scale each axis independently.
	/// </summary>
	private const int MapModeAnisotropic = 8;

	/// <summary>
	/// Graphics mode that EnsureAdvancedGraphicsMode switches to; GDI refuses world transforms
	/// without it.
	/// </summary>
	private const int GraphicsModeAdvanced = 2;

	public override MetafileType MetafileKind()
	{
		return this.metafileType;
	}

	private DeviceState State()
	{
		return this.deviceState;
	}

	/// <summary>
	/// Uses an as-cast, so this returns null when the base holds something other than a
	/// CanvasProxy; the RenderTarget constructor installs none here.
	/// </summary>
	private CanvasProxy Canvas()
	{
		return this.kye() as CanvasProxy;
	}

	/// <summary>
	/// Like Canvas(), this yields null unless a ClipTracker was installed through kyg.
	/// </summary>
	private ClipTracker Clipping()
	{
		return this.kyf() as ClipTracker;
	}

	/// <summary>
	/// Installs a fresh CanvasProxy and ClipTracker through the base and creates the DeviceState
	/// for the given size. State(), and with it every record handler, depends on deviceState being
	/// set here.
	/// </summary>
	public MetafilePlayer(MetafileType metafileType, SizeF size)
	{
		this.metafileType = metafileType;
		base.__n5feceb66ffc86f38d952786c(new CanvasProxy());
		this.kyg(new ClipTracker());
		this.deviceState = new DeviceState(size);
	}

	/// <summary>
	/// Same setup as the public constructor, but metafileType keeps its default value.
	/// </summary>
	internal MetafilePlayer(SizeF size)
	{
		base.__n5feceb66ffc86f38d952786c(new CanvasProxy());
		this.kyg(new ClipTracker());
		this.deviceState = new DeviceState(size);
	}

	/// <summary>
	/// Leaves deviceState null and installs no CanvasProxy or ClipTracker of its own, so the
	/// disposal path below must check for null.
	/// </summary>
	internal MetafilePlayer(RenderTarget target) : base(target)
	{
	}

	/// <summary>
	/// Releases the base first, then disposes deviceState and currentFont and nulls both, so a
	/// repeated call skips them.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		if (this.deviceState != null)
		{
			this.deviceState.Dispose();
			this.deviceState = null;
		}
		if (this.currentFont != null)
		{
			this.currentFont.Dispose();
			this.currentFont = null;
		}
	}

	/// <summary>
	/// Binds PlayRecord as the callback that metafile enumeration invokes once per record.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(this.PlayRecord);
	}

	/// <summary>
	/// dataSize is stored before dispatch so that CheckRecordRange bounds offsets against this
	/// record's payload. Record types that are not listed fall through and are ignored. Any
	/// exception from a handler, including the range checks, is swallowed. The method returns true
	/// either way, so one bad record drops only itself and enumeration goes on.
	/// </summary>
	internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		this.recordSize = dataSize;
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				// Handlers that parse by byte offset get a copy from ReadBytes; the others marshal
				// fixed structures straight from the pointer.
				this.ReadHeader(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfPolyBezier:
				this.PolyBezier(data);
				break;
			case EmfPlusRecordType.EmfPolygon:
				this.Polygon(data);
				break;
			case EmfPlusRecordType.EmfPolyline:
				this.Polyline(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo:
				this.PolyBezierTo(data);
				break;
			case EmfPlusRecordType.EmfPolyLineTo:
				this.PolylineTo(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline:
				// true selects 32-bit coordinates; the 16-bit variants further down pass false to
				// the same handlers.
				this.PolyPolyline(this.ReadBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfPolyPolygon:
				this.PolyPolygon(this.ReadBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetWindowExtEx:
				this.SetWindowExtent(data);
				break;
			case EmfPlusRecordType.EmfSetWindowOrgEx:
				this.SetWindowOrigin(data);
				break;
			case EmfPlusRecordType.EmfSetViewportExtEx:
				this.SetViewportExtent(data);
				break;
			case EmfPlusRecordType.EmfSetViewportOrgEx:
				this.SetViewportOrigin(data);
				break;
			case EmfPlusRecordType.EmfEof:
				this.EndOfFile();
				break;
			case EmfPlusRecordType.EmfSetPixelV:
				this.SetPixel(data);
				break;
			case EmfPlusRecordType.EmfSetMapMode:
				this.SetMapMode(data);
				break;
			case EmfPlusRecordType.EmfSetBkMode:
				this.SetBackgroundMode(data);
				break;
			case EmfPlusRecordType.EmfSetPolyFillMode:
				this.SetPolyFillMode(data);
				break;
			case EmfPlusRecordType.EmfSetStretchBltMode:
				this.SetStretchBltMode(data);
				break;
			case EmfPlusRecordType.EmfSetTextAlign:
				this.SetTextAlign(data);
				break;
			case EmfPlusRecordType.EmfSetTextColor:
				this.SetTextColor(data);
				break;
			case EmfPlusRecordType.EmfSetBkColor:
				this.SetBackgroundColor(data);
				break;
			case EmfPlusRecordType.EmfOffsetClipRgn:
				this.OffsetClipRegion(data);
				break;
			case EmfPlusRecordType.EmfMoveToEx:
				this.MoveTo(data);
				break;
			case EmfPlusRecordType.EmfSetMetaRgn:
				this.SetMetaRegion(data);
				break;
			case EmfPlusRecordType.EmfExcludeClipRect:
				this.ExcludeClipRect(data);
				break;
			case EmfPlusRecordType.EmfIntersectClipRect:
				this.IntersectClipRect(data);
				break;
			case EmfPlusRecordType.EmfScaleViewportExtEx:
				this.ScaleViewportExtent(data);
				break;
			case EmfPlusRecordType.EmfScaleWindowExtEx:
				this.ScaleWindowExtent(data);
				break;
			case EmfPlusRecordType.EmfSaveDC:
				this.SaveDC(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfRestoreDC:
				this.RestoreDC(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfSetWorldTransform:
				this.SetWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfModifyWorldTransform:
				this.ModifyWorldTransform(data);
				break;
			case EmfPlusRecordType.EmfSelectObject:
				this.SelectObject(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfCreatePen:
				this.CreatePen(data);
				break;
			case EmfPlusRecordType.EmfCreateBrushIndirect:
				this.CreateBrushIndirect(data);
				break;
			case EmfPlusRecordType.EmfDeleteObject:
				this.DeleteObject(this.ReadBytes(data, dataSize));
				break;
			case EmfPlusRecordType.EmfAngleArc:
				this.AngleArc(data);
				break;
			case EmfPlusRecordType.EmfEllipse:
				this.Ellipse(data);
				break;
			case EmfPlusRecordType.EmfRectangle:
				this.DrawRectangle(data);
				break;
			case EmfPlusRecordType.EmfRoundRect:
				this.RoundRect(data);
				break;
			case EmfPlusRecordType.EmfRoundArc:
				this.DrawArc(data, false);
				break;
			case EmfPlusRecordType.EmfChord:
				this.Chord(data);
				break;
			case EmfPlusRecordType.EmfPie:
				this.Pie(data);
				break;
			case EmfPlusRecordType.EmfLineTo:
				this.LineTo(data);
				break;
			case EmfPlusRecordType.EmfArcTo:
				this.DrawArc(data, true);
				break;
			case EmfPlusRecordType.EmfPolyDraw:
				this.PolyDraw(this.ReadBytes(data, dataSize), true);
				break;
			case EmfPlusRecordType.EmfSetArcDirection:
				this.SetArcDirection(data);
				break;
			case EmfPlusRecordType.EmfSetMiterLimit:
				this.SetMiterLimit(data);
				break;
			case EmfPlusRecordType.EmfBeginPath:
				this.BeginPath(data);
				break;
			case EmfPlusRecordType.EmfEndPath:
				this.EndPath(data);
				break;
			case EmfPlusRecordType.EmfCloseFigure:
				this.CloseFigure(data);
				break;
			case EmfPlusRecordType.EmfFillPath:
				this.FillPath(data);
				break;
			case EmfPlusRecordType.EmfStrokeAndFillPath:
				this.StrokeAndFillPath(data);
				break;
			case EmfPlusRecordType.EmfStrokePath:
				this.StrokePath(data);
				break;
			case EmfPlusRecordType.EmfFlattenPath:
				this.FlattenPath(data);
				break;
			case EmfPlusRecordType.EmfWidenPath:
				this.WidenPath(data);
				break;
			case EmfPlusRecordType.EmfSelectClipPath:
				this.SelectClipPath(data);
				break;
			case EmfPlusRecordType.EmfAbortPath:
				this.AbortPath(data);
				break;
			case EmfPlusRecordType.EmfFillRgn:
				// Region records get both the byte copy and the raw pointer, because their fixed
				// header is marshalled from the pointer while the rectangles are read from the
				// copy.
				this.FillRegion(this.ReadBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfPaintRgn:
				this.PaintRegion(this.ReadBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfExtSelectClipRgn:
				this.ExtSelectClipRegion(this.ReadBytes(data, dataSize), data);
				break;
			case EmfPlusRecordType.EmfBitBlt:
				this.BitBlt(data);
				break;
			case EmfPlusRecordType.EmfStretchBlt:
				this.StretchBlt(data);
				break;
			case EmfPlusRecordType.EmfMaskBlt:
				this.MaskBlt(data);
				break;
			case EmfPlusRecordType.EmfStretchDIBits:
				this.StretchDIBits(data);
				break;
			case EmfPlusRecordType.EmfExtCreateFontIndirect:
				this.ExtCreateFontIndirect(data);
				break;
			case EmfPlusRecordType.EmfExtTextOutA:
				this.ExtTextOut(data, false);
				break;
			case EmfPlusRecordType.EmfExtTextOutW:
				this.ExtTextOut(data, true);
				break;
			case EmfPlusRecordType.EmfPolyBezier16:
				this.PolyBezier16(data);
				break;
			case EmfPlusRecordType.EmfPolygon16:
				this.Polygon16(data);
				break;
			case EmfPlusRecordType.EmfPolyline16:
				this.Polyline16(data);
				break;
			case EmfPlusRecordType.EmfPolyBezierTo16:
				this.PolyBezierTo16(data);
				break;
			case EmfPlusRecordType.EmfPolylineTo16:
				this.PolylineTo16(data);
				break;
			case EmfPlusRecordType.EmfPolyPolyline16:
				this.PolyPolyline(this.ReadBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyPolygon16:
				this.PolyPolygon(this.ReadBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfPolyDraw16:
				this.PolyDraw(this.ReadBytes(data, dataSize), false);
				break;
			case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				this.CreateDibPatternBrush(data);
				break;
			case EmfPlusRecordType.EmfExtCreatePen:
				this.ExtCreatePen(data);
				break;
			case EmfPlusRecordType.EmfSetIcmMode:
				this.SetIcmMode(data);
				break;
			case EmfPlusRecordType.EmfAlphaBlend:
				this.AlphaBlend(data);
				break;
			case EmfPlusRecordType.EmfSetLayout:
				this.SetLayout(data);
				break;
			}
		}
		catch (Exception)
		{
		}
		return true;
	}

	private void ReadHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		// The bounds are the first four Int32 values of the payload (left, top, right, bottom),
		// converted by EmfRectangle2.aemp.
		RectangleF bounds = EmfRectangle2.aemp(this.ReadRectangle(data, ref offset));
		GdiNative.SetMapMode(this.State().uqw(), MapModeAnisotropic);
		EmfPoint previousOrigin = default(EmfPoint);
		// Putting the window origin at the bounds' top-left makes that corner map to the viewport
		// origin for every later coordinate conversion.
		GdiNative.SetWindowOrgEx(this.State().uqw(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
		this.kyd().puu();
		PointF location = bounds.Location;
		float offsetX = Math.Abs(location.X);
		float offsetY = Math.Abs(location.Y);
		// The extra offset is applied only for a non-zero location, as the absolute values plus
		// one appended to kyd(): bounds at (-20, 5) give (21, 6).
		if (location != PointF.Empty)
		{
			this.kyd().ptq(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
		}
	}

	private void EndOfFile()
	{
		this.kyd().puv();
	}

	private void SaveDC(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		// The GDI handle state is saved first. Then kyd().pus() is stored in the device state
		// before urr() runs. RestoreDC later hands uqx() back to kyd().ptq, so SaveDC and
		// RestoreDC records must stay paired. The payload is only null-checked.
		GdiNative.SaveDC(this.State().uqw());
		this.State().uqy(this.kyd().pus());
		this.State().urr();
	}

	private void RestoreDC(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		// The saved-state index comes from the record. GDI reads a negative value as relative to
		// the latest save, so -1 restores the most recent one.
		int savedIndex = BitConverter.ToInt32(data, 0);
		GdiNative.RestoreDC(this.State().uqw(), savedIndex);
		this.kyd().ptq(this.State().uqx());
		this.State().uqy(savedIndex);
	}

	private void SetMiterLimit(IntPtr data)
	{
		spr532 record = (spr532)this.ReadStructure(data, typeof(spr532));
		float oldLimit;
		// The limit goes to the GDI handle. When a pen is current, it also goes to urb() after
		// ToDeviceX, so the pen's value follows the current window-to-viewport mapping.
		bool result = GdiNative.SetMiterLimit(this.State().uqw(), record.aeku, out oldLimit);
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
		if (this.State().urb() != null)
		{
			this.State().urb().MiterLimit = this.ToDeviceX((float)record.aeku);
		}
	}

	private void ModifyWorldTransform(IntPtr data)
	{
		EmfTransform transform = (EmfTransform)this.ReadStructure(data, typeof(EmfTransform));
		// rotationAngle is taken from the incoming matrix before the handle changes. The advanced
		// mode must be set before the GDI call, which applies the matrix with the record's own
		// mode value aekw.
		this.rotationAngle = this.GetRotationAngle(transform);
		this.EnsureAdvancedGraphicsMode();
		bool result = GdiNative.ModifyWorldTransform(this.State().uqw(), ref transform.aekv, (int)transform.aekw);
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
	}

	private void ExtCreatePen(IntPtr data)
	{
		spr237 record = (spr237)this.ReadStructureWithArrays(data, default(spr237));
		// 983040 is 0xF0000, the bit field that holds the pen type. Only geometric pens have their
		// width mapped to device units; cosmetic widths are kept as recorded.
		PS_PEN_TYPE penType = (PS_PEN_TYPE)(record.aeli & 983040);
		float width = record.aelj;
		if (penType == PS_PEN_TYPE.PS_GEOMETRIC)
		{
			width = this.ToDeviceWidth(width);
		}
		// FromWin32 reads a COLORREF laid out as 0x00BBGGRR, so 0x0000FF gives red.
		Color color = ColorTranslator.FromWin32(record.aell);
		Pen pen = new Pen(color, width);
		float miterLimit;
		// The miter limit comes from the handle's current setting, not from the record, so a
		// SetMiterLimit record played earlier affects pens created after it.
		bool hasMiterLimit = GdiNative.GetMiterLimit(this.State().uqw(), out miterLimit);
		if (hasMiterLimit)
		{
			pen.MiterLimit = miterLimit;
		}
		// Mask 15 keeps the style field. GDI styles 0 to 4 (solid through dash-dot-dot) line up
		// with DashStyle 0 to 4, so they are cast directly; higher styles leave the pen solid.
		PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(record.aeli & 15);
		if ((int)penStyle < 5)
		{
			pen.DashStyle = (DashStyle)penStyle;
		}
		// 3840 is 0xF00, the end-cap field. A zero field equals PS_ENDCAP_ROUND, so pens with no
		// explicit cap get round caps.
		PS_PEN_CAP_STYLE capStyle = (PS_PEN_CAP_STYLE)(record.aeli & 3840);
		if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
		{
			pen.EndCap = LineCap.Round;
		}
		else if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
		{
			pen.EndCap = LineCap.Square;
		}
		else if (capStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
		{
			pen.EndCap = LineCap.Flat;
		}
		// 61440 is 0xF000, the join field. As with caps, a zero field is PS_JOIN_ROUND.
		PS_PEN_JOIN_STYLE joinStyle = (PS_PEN_JOIN_STYLE)(record.aeli & 61440);
		if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
		{
			pen.LineJoin = LineJoin.Round;
		}
		else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
		{
			pen.LineJoin = LineJoin.Bevel;
		}
		else if (joinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
		{
			pen.LineJoin = LineJoin.Miter;
		}
		// The pen is stored under the record's object index, where SelectObject and the region
		// records later look it up by the same number.
		int index = record.aeld;
		this.State().uqv().aasm(pen, index);
	}

	private void SelectObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		// The object index is the payload's first Int32. The entry goes to the state's object
		// overload of uqy. When it is a font entry, currentFont also switches to the Font from
		// uru(), which ExtTextOut and CreateStringFormat use.
		int index = BitConverter.ToInt32(data, 0);
		object obj = this.State().uqv().aasl(index);
		this.State().uqy(obj);
		spr1075 fontObject = obj as spr1075;
		if (fontObject != null)
		{
			this.currentFont = fontObject.uru();
		}
	}

	private void DeleteObject(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		// Removes the table entry through aasn by index and passes the returned value on to urm.
		int index = BitConverter.ToInt32(data, 0);
		object value = this.State().uqv().aasn(index);
		this.State().urm(value);
	}

	private void CreateBrushIndirect(IntPtr data)
	{
		belsarel16 record = (belsarel16)this.ReadStructure(data, typeof(belsarel16));
		Brush brush = null;
		Color color = ColorTranslator.FromWin32(record.aemi.aemf);
		// Only solid, null and hatched styles yield a brush. For any other style the method
		// returns without storing anything at the index.
		switch (record.aemi.aeme)
		{
		case BS_BRUSH_STYLE.BS_SOLID:
			brush = new SolidBrush(color);
			break;
		case BS_BRUSH_STYLE.BS_NULL:
			// A null brush becomes a solid brush of Color.Empty, whose alpha is 0. DrawBitmap
			// treats such a brush as fully transparent.
			brush = new SolidBrush(Color.Empty);
			break;
		case BS_BRUSH_STYLE.BS_HATCHED:
		{
			// GDI hatch indices 0 to 5 line up with HatchStyle Horizontal through DiagonalCross,
			// so the value is cast directly.
			HatchStyle hatchStyle = (HatchStyle)record.aemi.aemg;
			// The hatch background is the handle's background colour at the moment the brush is
			// created, not when it is used.
			int bkColor = GdiNative.GetBkColor(this.State().uqw());
			Color backColor = ColorTranslator.FromWin32(bkColor);
			brush = new HatchBrush(hatchStyle, color, backColor);
			break;
		}
		}
		if (brush == null)
		{
			return;
		}
		int index = record.aemh;
		this.State().uqv().aasm(brush, index);
	}

	private void SetPolyFillMode(IntPtr data)
	{
		spr632 record = (spr632)this.ReadStructure(data, typeof(spr632));
		// GDI numbers the modes ALTERNATE=1 and WINDING=2, while FillMode has Alternate=0 and
		// Winding=1, hence the minus one.
		FillMode mode = (FillMode)(record.aemj - 1);
		this.State().uqy(mode);
	}

	private void PolyPolygon(byte[] data, bool isInt32)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		// The payload holds, in order: a bounds rectangle (read and discarded), the polygon count,
		// the total point count, one Int32 point count per polygon, and then every point back to
		// back.
		int offset = 0;
		int size = ByteSizes.kxs;
		this.ReadRectangle(data, ref offset);
		int polygonCount = BitConverter.ToInt32(data, offset);
		offset += size;
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += size;
		int[] counts = this.ReadInt32Array(data, polygonCount, ref offset);
		// ReadPoints applies its own rule for whether these points are mapped to device space.
		Point[] points = this.ReadPoints(data, pointCount, ref offset, isInt32);
		int start = 0;
		GraphicsPath path = new GraphicsPath(this.State().uro());
		for (int i = 0; i < polygonCount; i++)
		{
			int count = counts[i];
			PointF[] polygon = new PointF[count];
			int filled = 0;
			bool hasDistinctPoints = false;
			// Points are sliced off in order: with counts [3, 2], the first polygon takes points
			// 0-2 and the second 3-4. A polygon is added only if some point differs from the one
			// before it. All-equal or single-point polygons are skipped, but start still moves
			// past their points.
			for (int j = start; j < start + count; j++)
			{
				PointF point = points[j];
				polygon[filled] = point;
				if (filled > 0 && polygon[filled - 1] != point)
				{
					hasDistinctPoints = true;
				}
				filled++;
			}
			start += filled;
			if (hasDistinctPoints)
			{
				path.AddPolygon(polygon);
				path.CloseFigure();
			}
		}
		// Inside a path bracket the figures join the current path. Otherwise winding mode fills
		// the path directly, and alternate mode fills a Region built from it.
		if (this.State().urg())
		{
			this.State().urc().AddPath(path, false);
		}
		else
		{
			if (this.State().ura() != null)
			{
				if (this.State().uro() == FillMode.Winding)
				{
					this.kyd().ptq(this.State().ura(), path);
				}
				else
				{
					this.kyd().ptq(this.State().ura(), new Region(path));
				}
			}
			if (this.State().urb() != null)
			{
				this.kyd().ptq(new Pen(this.State().ura()), path);
			}
		}
		// AddPath copies the figures into the current path, so the local path can be disposed in
		// both branches.
		path.Dispose();
	}

	private void SetMapMode(IntPtr data)
	{
		spr632 record = (spr632)this.ReadStructure(data, typeof(spr632));
		// The mapping records (map mode, window/viewport origin, extent and scale) only update the
		// GDI handle. Every later LPtoDP in ToDevicePoint picks up the change, so their order
		// relative to drawing records decides every coordinate.
		GdiNative.SetMapMode(this.State().uqw(), record.aemj);
	}

	private void SetWindowOrigin(IntPtr data)
	{
		// spr22 carries a pair as an EmfSize; the same layout serves the window origin and both
		// extent records.
		spr22 record = (spr22)this.ReadStructure(data, typeof(spr22));
		EmfSize origin = record.aens;
		EmfPoint previous = default(EmfPoint);
		GdiNative.SetWindowOrgEx(this.State().uqw(), origin.aems, origin.aemt, ref previous);
	}

	private void SetWindowExtent(IntPtr data)
	{
		spr22 record = (spr22)this.ReadStructure(data, typeof(spr22));
		EmfSize extent = record.aens;
		EmfSize previous = default(EmfSize);
		GdiNative.SetWindowExtEx(this.State().uqw(), extent.aems, extent.aemt, ref previous);
	}

	private void SetViewportOrigin(IntPtr data)
	{
		// The viewport origin arrives as an EmfPoint in spr1587, not as the size pair the other
		// three records use.
		spr1587 record = (spr1587)this.ReadStructure(data, typeof(spr1587));
		EmfPoint origin = record.aent;
		EmfPoint previous = default(EmfPoint);
		GdiNative.SetViewportOrgEx(this.State().uqw(), origin.aelw, origin.aelx, ref previous);
	}

	private void SetViewportExtent(IntPtr data)
	{
		spr22 record = (spr22)this.ReadStructure(data, typeof(spr22));
		EmfSize extent = record.aens;
		EmfSize previous = default(EmfSize);
		GdiNative.SetViewportExtEx(this.State().uqw(), extent.aems, extent.aemt, ref previous);
	}

	private bool IsUnitSize(EmfSize size)
	{
		// True when both components are at most 1, which includes zero and negative sizes.
		return size.aems <= 1 && size.aemt <= 1;
	}

	private void ScaleViewportExtent(IntPtr data)
	{
		spr496 record = (spr496)this.ReadStructure(data, typeof(spr496));
		EmfSize previous = default(EmfSize);
		// The record's four scale factors go straight to GDI, which multiplies the viewport extent
		// by numerator over denominator on each axis.
		bool result = GdiNative.ScaleViewportExtEx(this.State().uqw(), record.aenu, record.aenv, record.aenw, record.aenx, ref previous);
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
	}

	private void ScaleWindowExtent(IntPtr data)
	{
		spr496 record = (spr496)this.ReadStructure(data, typeof(spr496));
		EmfSize previous = default(EmfSize);
		// Same as ScaleViewportExtent, but scales the window extent, which shrinks or grows device
		// output the opposite way.
		bool result = GdiNative.ScaleWindowExtEx(this.State().uqw(), record.aenu, record.aenv, record.aenw, record.aenx, ref previous);
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
	}

	private void BeginPath(IntPtr data)
	{
		// Starts a fresh path with the current fill mode and raises the recording flag. Shape
		// handlers then add to urc() until EndPath lowers it, and the path stays for the fill and
		// stroke records.
		bool result = GdiNative.BeginPath(this.State().uqw());
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
		FillMode fillMode = this.State().uro();
		this.State().uqy(new GraphicsPath(fillMode));
		this.State().uqy(true);
	}

	private void MoveTo(IntPtr data)
	{
		spr1313 record = (spr1313)this.ReadStructure(data, typeof(spr1313));
		EmfPoint point = record.aeny;
		// The point is stored in logical units through the PointF overload of uqy. LineTo and the
		// other "To" records read a logical point back from urf() and map it themselves.
		this.State().uqy(EmfPoint.aelz(point));
	}

	private void LineTo(IntPtr data)
	{
		spr1313 record = (spr1313)this.ReadStructure(data, typeof(spr1313));
		EmfPoint target = record.aeny;
		PointF start = this.State().urf();
		PointF end = new PointF((float)target.aelw, (float)target.aelx);
		// Both ends are mapped to device space and then shifted by half the pen width on each
		// axis. With a 4-unit pen, a line ending at device (10, 10) lands at (12, 12).
		start = this.ToDevicePoint(start);
		start.X += this.State().urb().Width / 2f;
		start.Y += this.State().urb().Width / 2f;
		end = this.ToDevicePoint(end);
		end.X += this.State().urb().Width / 2f;
		end.Y += this.State().urb().Width / 2f;
		// The GDI LineTo also runs, so the handle's current position moves with the drawing.
		bool result = GdiNative.LineTo(this.State().uqw(), target.aelw, target.aelx);
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
		// Inside a path bracket only the segment is recorded; nothing is stroked.
		if (this.State().urg())
		{
			this.State().urc().AddLine(start, end);
			return;
		}
		if (this.State().urb() != null)
		{
			PointF[] points = new PointF[]
			{
				start,
				end
			};
			this.kyd().ptq(this.State().urb(), points);
		}
	}

	private void EndPath(IntPtr data)
	{
		bool result = GdiNative.EndPath(this.State().uqw());
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
		// Lowers the recording flag but keeps the path, so the following fill or stroke record can
		// still draw it.
		this.State().uqy(false);
	}

	private void AbortPath(IntPtr data)
	{
		bool result = GdiNative.AbortPath(this.State().uqw());
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
		// Drops the current path and lowers the flag; nothing recorded since BeginPath gets drawn.
		GraphicsPath graphicsPath = this.State().urc();
		if (graphicsPath != null)
		{
			this.State().uqy((GraphicsPath)null);
		}
		this.State().uqy(false);
	}

	private void SelectClipPath(IntPtr data)
	{
		spr632 record = (spr632)this.ReadStructure(data, typeof(spr632));
		bool result = GdiNative.SelectClipPath(this.State().uqw(), record.aemj);
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
		GraphicsPath graphicsPath = this.State().urc();
		if (graphicsPath != null)
		{
			// GDI modes RGN_AND to RGN_DIFF are 1 to 4, the same numbers as CombineMode Intersect,
			// Union, Xor and Exclude, so they pass through unchanged. RGN_COPY (5) becomes 0,
			// which is CombineMode.Replace.
			COMBINE_RGN mode = (COMBINE_RGN)record.aemj;
			int value;
			if (mode != COMBINE_RGN.RGN_COPY)
			{
				value = (int)mode;
			}
			else
			{
				value = 0;
			}
			CombineMode combineMode = (CombineMode)value;
			this.kyd().ptq(graphicsPath, combineMode);
		}
	}

	private void Polygon16(IntPtr data)
	{
		spr2256 record = (spr2256)this.ReadStructureWithArrays(data, default(spr2256));
		// Unlike Polygon, the 16-bit points are always mapped to device space. The outline is
		// skipped for a pen whose colour has zero alpha. After a fill, the polygon's vertical
		// extent is reported through TrackVerticalRange. Exceptions are swallowed, so only this
		// record is dropped.
		PointF[] points = this.ToDevicePoints(record.aeob);
		try
		{
			if (this.State().urg())
			{
				this.State().urc().AddPolygon(points);
				return;
			}
			GraphicsPath graphicsPath = new GraphicsPath(this.State().uro());
			graphicsPath.AddPolygon(points);
			if (this.State().ura() != null)
			{
				this.kyd().ptq(this.State().ura(), graphicsPath);
				this.TrackVerticalRange(points);
			}
			if (this.State().urb() != null)
			{
				Color color = this.State().urb().Color;
				if (color.A != 0)
				{
					this.kyd().ptq(this.State().urb(), graphicsPath);
				}
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	private void TrackVerticalRange(PointF[] points)
	{
		// Reports the span between the smallest and largest Y to Clipping(), as a start plus a
		// height of bottom - top + 1. For Y values 10, 40 and 25 that is start 10, height 31.
		// Fewer than two points report nothing.
		if (points == null || points.Length < 2)
		{
			return;
		}
		float top = points[0].Y;
		float bottom = points[0].Y;
		for (int i = 1; i < points.Length; i++)
		{
			if (points[i].Y > bottom)
			{
				bottom = points[i].Y;
			}
			else if (points[i].Y < top)
			{
				top = points[i].Y;
			}
		}
		FloatRange range = new FloatRange(top, bottom - top + 1f);
		this.Clipping().mtb(range);
	}

	private void SetIcmMode(IntPtr data)
	{
		spr632 record = (spr632)this.ReadStructure(data, typeof(spr632));
		// Affects only the GDI handle; no state on the managed side changes.
		GdiNative.SetICMMode(this.State().uqw(), record.aemj);
	}

	private void AlphaBlend(IntPtr data)
	{
		spr2110 record = (spr2110)this.ReadStructure(data, typeof(spr2110));
		// When urd() holds an image, it is drawn from the mapped source rectangle to the mapped
		// destination rectangle, using the page unit from ure(). Otherwise the bitmap embedded in
		// the record is decoded and drawn.
		if (this.State().urd() != null)
		{
			RectangleF sourceRect = RectangleF.Empty;
			sourceRect.X = this.ToDeviceX((float)record.aeol);
			sourceRect.Y = this.ToDeviceY((float)record.aeom);
			sourceRect.Width = this.ToDeviceWidth((float)record.aeou);
			sourceRect.Height = this.ToDeviceHeight((float)record.aeov);
			RectangleF destinationRect = RectangleF.Empty;
			destinationRect.X = this.ToDeviceX((float)record.aeog);
			destinationRect.Y = this.ToDeviceY((float)record.aeoh);
			destinationRect.Width = this.ToDeviceWidth((float)record.aeoi);
			destinationRect.Height = this.ToDeviceHeight((float)record.aeoj);
			this.kyd().ptq((Image)this.State().urd(), destinationRect, sourceRect, this.State().ure().PageUnit);
			return;
		}
		// Record offsets count from the start of the record, which includes the type and size
		// fields that come before data, so two Int32 sizes are subtracted. An offset of 76 becomes
		// 68 when kxs is 4.
		int offset = record.aeoq - 2 * ByteSizes.kxs;
		IntPtr bitmapInfoPtr = new IntPtr(data.ToInt64() + offset);
		BitmapInfo bitmapInfo = (BitmapInfo)this.ReadStructure(bitmapInfoPtr, typeof(BitmapInfo));
		int bitsOffset = record.aeos;
		uint bitsSize = record.aeot;
		Rectangle source = new Rectangle(record.aeol, record.aeom, record.aeou, record.aeov);
		Rectangle destination = new Rectangle(record.aeog, record.aeoh, record.aeoi, record.aeoj);
		destination = Rectangle.Truncate(this.ToDeviceRect(destination));
		source = Rectangle.Truncate(this.ToDeviceRect(source));
		Image image = this.CreateImage(bitsOffset, bitsSize, data, bitmapInfoPtr, bitmapInfo, record.aeop);
		// The temporary Graphics only supplies the PageUnit passed with the image, and it is
		// disposed afterwards.
		Graphics graphics = Graphics.FromImage(image);
		// A destination at Y 0 or with no height reports no vertical range.
		if (destination.Height > 0 && destination.Location.Y != 0)
		{
			Point location = destination.Location;
			FloatRange range = new FloatRange((float)location.Y, (float)destination.Height);
			this.Clipping().mtb(range);
		}
		this.kyd().ptq(image, (RectangleF)destination, (RectangleF)source, graphics.PageUnit);
		graphics.Dispose();
	}

	private void PolyBezier(IntPtr data)
	{
		spr977 record = (spr977)this.ReadStructureWithArrays(data, default(spr977));
		// ToPoints maps 32-bit points to device space only under its wide-pen rule. AddBeziers and
		// the bezier draw both expect 3n+1 points, such as 4 or 7.
		PointF[] points = this.ToPoints(record.aeoe);
		if (this.State().urg())
		{
			this.State().urc().AddBeziers(points);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptw(this.State().urb(), points);
		}
	}

	private void PolyBezier16(IntPtr data)
	{
		spr2256 record = (spr2256)this.ReadStructureWithArrays(data, default(spr2256));
		// Same as PolyBezier, except that the 16-bit points are always mapped to device space.
		PointF[] points = this.ToDevicePoints(record.aeob);
		if (this.State().urg())
		{
			this.State().urc().AddBeziers(points);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptw(this.State().urb(), points);
		}
	}

	private void Polygon(IntPtr data)
	{
		spr977 record = (spr977)this.ReadStructureWithArrays(data, default(spr977));
		// Fills with the current brush, then outlines with the current pen; either step is skipped
		// when nothing is set. Exceptions are swallowed, dropping only this record.
		PointF[] points = this.ToPoints(record.aeoe);
		try
		{
			if (this.State().urg())
			{
				this.State().urc().AddPolygon(points);
				return;
			}
			GraphicsPath graphicsPath = new GraphicsPath(this.State().uro());
			graphicsPath.AddPolygon(points);
			if (this.State().ura() != null)
			{
				this.kyd().ptq(this.State().ura(), graphicsPath);
			}
			if (this.State().urb() != null)
			{
				this.kyd().ptq(this.State().urb(), graphicsPath);
			}
			graphicsPath.Dispose();
		}
		catch
		{
		}
	}

	private void Polyline(IntPtr data)
	{
		spr977 record = (spr977)this.ReadStructureWithArrays(data, default(spr977));
		// An open line through the points, drawn with the pen only; no brush is involved.
		PointF[] points = this.ToPoints(record.aeoe);
		if (this.State().urg())
		{
			this.State().urc().AddLines(points);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptq(this.State().urb(), points);
		}
	}

	private void Polyline16(IntPtr data)
	{
		spr2256 record = (spr2256)this.ReadStructureWithArrays(data, default(spr2256));
		// The 16-bit form always maps its points to device space.
		PointF[] points = this.ToDevicePoints(record.aeob);
		if (this.State().urg())
		{
			this.State().urc().AddLines(points);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptq(this.State().urb(), points);
		}
	}

	private void PolyBezierTo(IntPtr data)
	{
		spr977 record = (spr977)this.ReadStructureWithArrays(data, default(spr977));
		PointF[] points = this.ToPoints(record.aeoe);
		// The current point is prepended so the curve starts where the previous drawing ended:
		// three control points plus the start give the four that one bezier segment needs.
		PointF[] allPoints = this.PrependCurrentPoint(points);
		// GDI receives the raw record points, so the handle's own current position advances in
		// step with the drawing.
		GdiNative.PolyBezierTo(this.State().uqw(), record.aeoe, record.aeod);
		if (this.State().urg())
		{
			this.State().urc().AddBeziers(allPoints);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptw(this.State().urb(), allPoints);
		}
	}

	private void PolyBezierTo16(IntPtr data)
	{
		spr2256 record = (spr2256)this.ReadStructureWithArrays(data, default(spr2256));
		PointF[] points = this.ToDevicePoints(record.aeob);
		// As in PolyBezierTo; the 16-bit points are widened to EmfPoint only for the GDI call.
		PointF[] allPoints = this.PrependCurrentPoint(points);
		EmfPoint[] emfPoints = this.ToEmfPoints(record.aeob);
		GdiNative.PolyBezierTo(this.State().uqw(), emfPoints, record.aeoa);
		if (this.State().urg())
		{
			this.State().urc().AddBeziers(allPoints);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptw(this.State().urb(), allPoints);
		}
	}

	private void PolylineTo(IntPtr data)
	{
		spr977 record = (spr977)this.ReadStructureWithArrays(data, default(spr977));
		PointF[] points = this.ToPoints(record.aeoe);
		// With the current point in front, the first segment runs from the previous position to
		// the first record point, so n record points yield n segments.
		PointF[] allPoints = this.PrependCurrentPoint(points);
		GdiNative.PolylineTo(this.State().uqw(), record.aeoe, record.aeod);
		if (this.State().urg())
		{
			this.State().urc().AddLines(allPoints);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptq(this.State().urb(), allPoints);
		}
	}

	private void PolylineTo16(IntPtr data)
	{
		spr2256 record = (spr2256)this.ReadStructureWithArrays(data, default(spr2256));
		PointF[] points = this.ToDevicePoints(record.aeob);
		PointF[] allPoints = this.PrependCurrentPoint(points);
		EmfPoint[] emfPoints = this.ToEmfPoints(record.aeob);
		GdiNative.PolylineTo(this.State().uqw(), emfPoints, record.aeoa);
		if (this.State().urg())
		{
			this.State().urc().AddLines(allPoints);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptq(this.State().urb(), allPoints);
		}
	}

	private void PolyPolyline(byte[] data, bool isInt32)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		// Same payload layout as PolyPolygon: the discarded bounds, two counts, the per-polyline
		// counts, then all the points.
		int offset = 0;
		int size = ByteSizes.kxs;
		this.ReadRectangle(data, ref offset);
		int polylineCount = BitConverter.ToInt32(data, offset);
		offset += size;
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += size;
		int[] counts = this.ReadInt32Array(data, polylineCount, ref offset);
		Point[] points = this.ReadPoints(data, pointCount, ref offset, isInt32);
		int start = 0;
		GraphicsPath path = new GraphicsPath(this.State().uro());
		for (int i = 0; i < polylineCount; i++)
		{
			int count = counts[i];
			PointF[] line = new PointF[count];
			int filled = 0;
			// Each polyline takes its count of points from the shared array in order; start
			// accumulates so the next polyline begins where this one ended.
			for (int j = start; j < start + count; j++)
			{
				line[filled] = points[j];
				filled++;
			}
			start += filled;
			// Figures are added only when a pen is current.
			if (this.State().urb() != null)
			{
				path.AddLines(line);
				path.CloseFigure();
			}
		}
		if (this.State().urg())
		{
			this.State().urc().AddPath(path, false);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptq(this.State().urb(), path);
			path.Dispose();
		}
	}

	private void OffsetClipRegion(IntPtr data)
	{
		spr47 record = (spr47)this.ReadStructure(data, typeof(spr47));
		// Both components are mapped as positions through ToDeviceX and ToDeviceY, not as lengths,
		// so the window and viewport origins affect the offset handed to kyd().ptq.
		float dx = this.ToDeviceX((float)record.aepa.aelw);
		float dy = this.ToDeviceY((float)record.aepa.aelx);
		this.kyd().ptq(dx, dy);
	}

	private void ExcludeClipRect(IntPtr data)
	{
		spr2092 record = (spr2092)this.ReadStructure(data, typeof(spr2092));
		// The rectangle is mapped to device space and truncated to whole units before it reaches
		// kyd().ptq.
		RectangleF rect = this.ToDeviceRect(EmfRectangle2.aemp(record.aepb));
		this.kyd().ptq(Rectangle.Truncate(rect));
	}

	private void IntersectClipRect(IntPtr data)
	{
		spr2092 record = (spr2092)this.ReadStructure(data, typeof(spr2092));
		RectangleF rect = this.ToDeviceRect(EmfRectangle2.aemp(record.aepb));
		// The float rectangle goes to kyd().put first. Then an integer copy, built with casts that
		// truncate toward zero, goes to kyd().ptq.
		this.kyd().put(rect);
		this.kyd().ptq(new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height));
	}

	private void PolyDraw(byte[] data, bool isInt32)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		// The payload holds the discarded bounds, the point count, the points, and then the
		// point-type bytes.
		int offset = 0;
		int size = ByteSizes.kxs;
		this.ReadRectangle(data, ref offset);
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += size;
		Point[] points = this.ReadPoints(data, pointCount, ref offset, isInt32);
		int typeCount = Math.Min(points.Length, data.Length - offset);
		byte[] types = new byte[typeCount];
		for (int i = offset; i < typeCount; i += size)
		{
			PT_POINT_TYPE pointType = (PT_POINT_TYPE)data[i];
			PathPointType pathType = PathPointType.Start;
			if (((byte)pointType & 1) > 0)
			{
				pathType |= PathPointType.CloseSubpath;
			}
			if (((byte)pointType & 2) > 0)
			{
				pathType |= PathPointType.Line;
			}
			if (((byte)pointType & 4) > 0)
			{
				pathType |= PathPointType.Bezier;
			}
			types[i] = (byte)pathType;
		}
		GraphicsPath path = new GraphicsPath(points, types);
		// The path takes the current fill mode. Inside a path bracket it joins the current path;
		// otherwise it is stroked when a pen is current.
		path.FillMode = this.State().uro();
		if (this.State().urg())
		{
			this.State().urc().AddPath(path, false);
			return;
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptq(this.State().urb(), path);
			path.Dispose();
		}
	}

	private void SetArcDirection(IntPtr data)
	{
		spr1749 record = (spr1749)this.ReadStructure(data, typeof(spr1749));
		// Only the managed state keeps the direction; the GDI handle is not told.
		AD_ANGLEDIRECTION direction = (AD_ANGLEDIRECTION)record.aepc;
		this.State().uqy(direction);
	}

	private void FlattenPath(IntPtr data)
	{
		// Replaces the curves in the current path with line segments, in place. Without a path the
		// record does nothing.
		if (this.State().urc() != null)
		{
			this.State().urc().Flatten();
		}
	}

	private void WidenPath(IntPtr data)
	{
		// Replaces the current path with the outline that a stroke by the current pen would cover;
		// this needs both a path and a pen.
		if (this.State().urc() != null && this.State().urb() != null)
		{
			this.State().urc().Widen(this.State().urb());
		}
	}

	private void FillRegion(byte[] data, IntPtr record)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		Type recordType = typeof(spr2050);
		// The fixed header is marshalled from the raw pointer, while the rectangles are read from
		// the byte copy starting right after the header's marshalled size.
		spr2050 header = (spr2050)this.ReadStructure(record, recordType);
		int headerSize = Marshal.SizeOf(recordType);
		int rectCount = header.aepg.aeph.aepk;
		int offset = headerSize;
		// The loop covers at most count × 4 Int32 sizes, limited to what remains after the header.
		// With three rectangles and 4-byte Int32 values that is 48 bytes, stepped in three 16-byte
		// rectangles. Each rectangle is mapped to device space and unioned into a region that
		// starts empty.
		int dataLength = Math.Min(rectCount * ByteSizes.kxs * 4, data.Length - offset);
		int rectSize = Marshal.SizeOf(typeof(EmfRectangle2));
		Region region = new Region(Rectangle.Empty);
		for (int i = 0; i < dataLength; i += rectSize)
		{
			RectangleF rect = EmfRectangle2.aemp(this.ReadRectangle(data, ref offset));
			rect = this.ToDeviceRect(rect);
			region.Union(rect);
		}
		int brushIndex = header.aepf;
		// The brush is picked from the object table by the record's brush index; an entry that is
		// not a Brush leaves the region unfilled.
		object brushObject = this.State().uqv().aasl()[brushIndex];
		Brush brush = brushObject as Brush;
		if (brush != null)
		{
			this.kyd().ptq(brush, region);
		}
		region.Dispose();
	}

	private void PaintRegion(byte[] data, IntPtr record)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		Type recordType = typeof(spr1186);
		// Builds the region the same way as FillRegion, but paints it with the currently selected
		// brush instead of one named in the record.
		spr1186 header = (spr1186)this.ReadStructure(record, recordType);
		int headerSize = Marshal.SizeOf(recordType);
		int rectCount = header.aepp.aeph.aepk;
		int offset = headerSize;
		int dataLength = Math.Min(rectCount * ByteSizes.kxs * 4, data.Length - offset);
		int rectSize = Marshal.SizeOf(typeof(EmfRectangle2));
		Region region = new Region(Rectangle.Empty);
		for (int i = 0; i < dataLength; i += rectSize)
		{
			RectangleF rect = EmfRectangle2.aemp(this.ReadRectangle(data, ref offset));
			rect = this.ToDeviceRect(rect);
			region.Union(rect);
		}
		if (this.State().ura() != null)
		{
			this.kyd().ptq(this.State().ura(), region);
		}
		region.Dispose();
	}

	private void ExtSelectClipRegion(byte[] data, IntPtr record)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		Type recordType = typeof(spr1634);
		spr1634 header = (spr1634)this.ReadStructure(record, recordType);
		int headerSize = Marshal.SizeOf(recordType);
		// A record whose aepq is zero or negative returns without touching the clip. Otherwise
		// each rectangle is combined into a locally built region under the record's mode. The
		// result then goes to kyd().ptq with that mode mapped to a CombineMode, as in
		// SelectClipPath.
		if (header.aepq <= 0)
		{
			return;
		}
		int rectCount = header.aeps.aeph.aepk;
		int offset = headerSize;
		int dataLength = Math.Min(rectCount * ByteSizes.kxs * 4, data.Length - offset);
		int rectSize = Marshal.SizeOf(typeof(EmfRectangle2));
		Region region = new Region(Rectangle.Empty);
		for (int i = 0; i < dataLength; i += rectSize)
		{
			RectangleF rect = EmfRectangle2.aemp(this.ReadRectangle(data, ref offset));
			switch ((COMBINE_RGN)header.aepr)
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
			case COMBINE_RGN.RGN_COPY:
				region = new Region(Rectangle.Empty);
				break;
			}
		}
		COMBINE_RGN mode = (COMBINE_RGN)header.aepr;
		int value = mode == COMBINE_RGN.RGN_COPY ? 0 : (int)mode;
		CombineMode combineMode = (CombineMode)value;
		this.kyd().ptq(region, combineMode);
		region.Dispose();
	}

	private void SetBackgroundMode(IntPtr data)
	{
		spr632 record = (spr632)this.ReadStructure(data, typeof(spr632));
		// Only the GDI handle records the background mode.
		GdiNative.SetBkMode(this.State().uqw(), record.aemj);
	}

	private void SetTextAlign(IntPtr data)
	{
		spr632 record = (spr632)this.ReadStructure(data, typeof(spr632));
		// The flags are kept in the state. CreateStringFormat reads them for horizontal and
		// vertical alignment, and ExtTextOut reads them for the current-position bit.
		TA_TEXT_ALIGN align = (TA_TEXT_ALIGN)record.aemj;
		this.State().uqy(align);
	}

	private void SetTextColor(IntPtr data)
	{
		spr2186 record = (spr2186)this.ReadStructure(data, typeof(spr2186));
		// The text colour is stored through urm, separately from the background colour that
		// SetBackgroundColor stores through uqy.
		Color color = ColorTranslator.FromWin32(record.aept);
		this.State().urm(color);
	}

	private void SetBackgroundColor(IntPtr data)
	{
		spr2186 record = (spr2186)this.ReadStructure(data, typeof(spr2186));
		Color color = ColorTranslator.FromWin32(record.aept);
		this.State().uqy(color);
	}

	private void SetWorldTransform(IntPtr data)
	{
		spr1709 record = (spr1709)this.ReadStructure(data, typeof(spr1709));
		// Like ModifyWorldTransform, this needs the advanced graphics mode first; unlike it,
		// rotationAngle is left as it was.
		this.EnsureAdvancedGraphicsMode();
		bool result = GdiNative.SetWorldTransform(this.State().uqw(), ref record.aepu);
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
	}

	private void CreatePen(IntPtr data)
	{
		spr1183 record = (spr1183)this.ReadStructure(data, typeof(spr1183));
		int colorRef = record.aepw.aepz;
		Color color = ColorTranslator.FromWin32(colorRef);
		Pen pen = new Pen(color);
		// The width is the X of the record's width point, mapped to device units. An empty (0, 0)
		// point gives width 1.
		Point width = EmfPoint.aely(record.aepw.aepy);
		if (!width.IsEmpty)
		{
			pen.Width = this.ToDeviceWidth((float)width.X);
		}
		else
		{
			pen.Width = 1f;
		}
		// PS_NULL keeps the pen but makes it transparent. PS_INSIDEFRAME keeps the default solid
		// style. Every other style is cast straight to DashStyle.
		PS_PEN_STYLE penStyle = (PS_PEN_STYLE)record.aepw.aepx;
		if (penStyle == PS_PEN_STYLE.PS_NULL)
		{
			pen.Color = Color.Transparent;
		}
		else if (penStyle != PS_PEN_STYLE.PS_INSIDEFRAME)
		{
			DashStyle dashStyle = (DashStyle)record.aepw.aepx;
			pen.DashStyle = dashStyle;
		}
		int index = record.aepv;
		this.State().uqv().aasm(pen, index);
	}

	private void AngleArc(IntPtr data)
	{
		spr2451 record = (spr2451)this.ReadStructure(data, typeof(spr2451));
		int radius = record.aeqb;
		// The bounds form the square around the centre with side 2r: centre (50, 50) and radius 10
		// give (40, 40, 20, 20).
		RectangleF bounds = RectangleF.Empty;
		bounds.X = (float)(record.aeqa.aelw - radius);
		bounds.Y = (float)(record.aeqa.aelx - radius);
		bounds.Width = (float)(2 * radius);
		bounds.Height = (float)(2 * radius);
		// start and end are read from urf() on either side of a first GDI AngleArc with zero
		// sweep, which moves the handle from its position to the arc's start. The angles are
		// negated because GDI measures counter-clockwise while these arcs are drawn in a Y-down
		// space. The full GDI call at the end advances the handle to the arc's end.
		PointF start = this.State().urf();
		bool result = GdiNative.AngleArc(this.State().uqw(), record.aeqa.aelw, record.aeqa.aelx, record.aeqb, record.aeqc, 0f);
		ByteSizes.__n5feceb66ffc86f38d952786c(result);
		PointF end = this.State().urf();
		float startAngle = -record.aeqc;
		float sweepAngle = -record.aeqd;
		bounds = this.ToDeviceRect(bounds);
		start = this.ToDevicePoint(start);
		end = this.ToDevicePoint(end);
		if (this.State().urg())
		{
			this.State().urc().AddLine(start, end);
			this.State().urc().AddArc(bounds, startAngle, sweepAngle);
		}
		else if (this.State().urb() != null)
		{
			PointF[] line = new PointF[]
			{
				start,
				end
			};
			this.kyd().ptq(this.State().urb(), line);
			this.kyd().ptu(this.State().urb(), bounds, startAngle, sweepAngle);
		}
		GdiNative.AngleArc(this.State().uqw(), record.aeqa.aelw, record.aeqa.aelx, radius, record.aeqc, record.aeqd);
	}

	private void Ellipse(IntPtr data)
	{
		spr2589 record = (spr2589)this.ReadStructure(data, typeof(spr2589));
		// The bounding box is mapped to device space. The ellipse is filled, then outlined, each
		// step only when a brush or pen is current.
		RectangleF rect = this.ToDeviceRect(EmfRectangle2.aemp(record.aeqe));
		if (this.State().urg())
		{
			this.State().urc().AddEllipse(rect);
			return;
		}
		if (this.State().ura() != null)
		{
			this.kyd().ptq(this.State().ura(), rect);
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptq(this.State().urb(), rect);
		}
	}

	private void DrawRectangle(IntPtr data)
	{
		spr2589 record = (spr2589)this.ReadStructure(data, typeof(spr2589));
		// Same fill-then-outline order as Ellipse, with the single rectangle passed as a
		// one-element array.
		RectangleF rect = this.ToDeviceRect(EmfRectangle2.aemp(record.aeqe));
		RectangleF[] rects = new RectangleF[]
		{
			rect
		};
		if (this.State().urg())
		{
			this.State().urc().AddRectangle(rect);
			return;
		}
		if (this.State().ura() != null)
		{
			this.kyd().ptq(this.State().ura(), rects);
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptq(this.State().urb(), rects);
		}
	}

	private void RoundRect(IntPtr data)
	{
		spr2143 record = (spr2143)this.ReadStructure(data, typeof(spr2143));
		// The record's corner size is the full corner-ellipse width and height, so the radii are
		// half of it: a 20×10 corner gives radii 10 and 5 before mapping. The corner boxes use the
		// full size mapped to device units.
		float radiusX = record.aeqg.aems / 2f;
		float radiusY = record.aeqg.aemt / 2f;
		RectangleF rect = EmfRectangle2.aemp(record.aeqf);
		GraphicsPath path = new GraphicsPath();
		radiusX = this.ToDeviceWidth(radiusX);
		radiusY = this.ToDeviceHeight(radiusY);
		rect = this.ToDeviceRect(rect);
		RectangleF corner = RectangleF.Empty;
		corner.Location = rect.Location;
		corner.Width = this.ToDeviceWidth((float)record.aeqg.aems);
		corner.Height = this.ToDeviceHeight((float)record.aeqg.aemt);
		// The outline goes up the left edge and then clockwise. Each arc sweeps 90°: top-left from
		// 180°, top-right from -90°, bottom-right from 0°, bottom-left from 90°, with a straight
		// edge between each pair.
		path.AddLine(rect.X, rect.Bottom - radiusY, rect.X, rect.Y + radiusY);
		path.AddArc(corner, 180f, 90f);
		path.AddLine(rect.X + radiusX, rect.Y, rect.Right - radiusX, rect.Y);
		corner.X = rect.Right - corner.Width;
		corner.Y = rect.Y;
		path.AddArc(corner, -90f, 90f);
		path.AddLine(rect.Right, rect.Y + radiusY, rect.Right, rect.Bottom - radiusY);
		corner.X = rect.Right - corner.Width;
		corner.Y = rect.Bottom - corner.Height;
		path.AddArc(corner, 0f, 90f);
		path.AddLine(rect.Right - radiusX, rect.Bottom, rect.X + radiusX, rect.Bottom);
		corner.X = rect.X;
		corner.Y = rect.Bottom - corner.Height;
		path.AddArc(corner, 90f, 90f);
		if (this.State().urg())
		{
			this.State().urc().AddPath(path, false);
		}
		else
		{
			if (this.State().ura() != null)
			{
				this.kyd().ptq(this.State().ura(), path);
			}
			if (this.State().urb() != null)
			{
				this.kyd().ptq(this.State().urb(), path);
			}
		}
		path.Dispose();
	}

	private void Chord(IntPtr data)
	{
		spr2016 record = (spr2016)this.ReadStructure(data, typeof(spr2016));
		RectangleF rect = this.ToDeviceRect(EmfRectangle2.aemp(record.aeqh));
		float centerX = (rect.Left + rect.Right) / 2f;
		float centerY = (rect.Top + rect.Bottom) / 2f;
		PointF start = this.ToDevicePoint(EmfPoint.aelz(record.aeqi));
		PointF end = this.ToDevicePoint(EmfPoint.aelz(record.aeqj));
		// Both angles are measured from the centre of the mapped box to the two radial points. The
		// sweep is end minus start, and a non-negative result has 360 subtracted, so the arc
		// always runs in the negative direction. Start 30° and end 90° give -300°; equal angles
		// give -360°, a full ellipse.
		float startAngle = this.GetAngle(centerX, centerY, start.X, start.Y);
		float sweepAngle = this.GetAngle(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;
		sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;
		GraphicsPath path = new GraphicsPath();
		path.AddArc(rect, startAngle, sweepAngle);
		// CloseFigure adds the straight chord between the arc's two ends.
		path.CloseFigure();
		if (this.State().urg())
		{
			this.State().urc().AddPath(path, false);
		}
		else
		{
			if (this.State().ura() != null)
			{
				this.kyd().ptq(this.State().ura(), path);
			}
			if (this.State().urb() != null)
			{
				this.kyd().ptq(this.State().urb(), path);
			}
		}
		path.Dispose();
	}

	private void Pie(IntPtr data)
	{
		spr2016 record = (spr2016)this.ReadStructure(data, typeof(spr2016));
		// Same angle rule as Chord, but the box is truncated to integers first, so the centre can
		// fall on a half unit: a box from 0 to 11 has its centre at 5.5.
		Rectangle rect = Rectangle.Truncate(this.ToDeviceRect(EmfRectangle2.aemp(record.aeqh)));
		float centerX = (rect.Left + rect.Right) / 2f;
		float centerY = (rect.Top + rect.Bottom) / 2f;
		PointF start = this.ToDevicePoint(EmfPoint.aelz(record.aeqi));
		PointF end = this.ToDevicePoint(EmfPoint.aelz(record.aeqj));
		float startAngle = this.GetAngle(centerX, centerY, start.X, start.Y);
		float sweepAngle = this.GetAngle(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;
		sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;
		if (this.State().urg())
		{
			this.State().urc().AddPie(rect, startAngle, sweepAngle);
			return;
		}
		if (this.State().ura() != null)
		{
			this.kyd().ptq(this.State().ura(), (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, startAngle, sweepAngle);
		}
		if (this.State().urb() != null)
		{
			this.kyd().ptq(this.State().urb(), (RectangleF)rect, startAngle, sweepAngle);
		}
	}

	private void DrawArc(IntPtr data, bool arcTo)
	{
		// Shared by Arc and ArcTo; for ArcTo, a line is first drawn from the current point to the
		// arc's start. Afterwards the matching GDI call runs on the raw logical coordinates, so
		// the handle's position stays in step for later records.
		spr2016 record = (spr2016)this.ReadStructure(data, typeof(spr2016));
		RectangleF rect = this.ToDeviceRect(EmfRectangle2.aemp(record.aeqh));
		float centerX = (rect.Left + rect.Right) / 2f;
		float centerY = (rect.Top + rect.Bottom) / 2f;
		PointF start = this.ToDevicePoint(EmfPoint.aelz(record.aeqi));
		PointF end = this.ToDevicePoint(EmfPoint.aelz(record.aeqj));
		float startAngle = this.GetAngle(centerX, centerY, start.X, start.Y);
		float sweepAngle = this.GetAngle(centerX, centerY, end.X, end.Y);
		sweepAngle -= startAngle;
		sweepAngle = sweepAngle < 0f ? sweepAngle : sweepAngle - 360f;
		PointF lineStart = PointF.Empty;
		PointF lineEnd = PointF.Empty;
		if (arcTo)
		{
			lineStart = this.ToDevicePoint(this.State().urf());
			// ComputeArcEndPoint runs a zero-length GDI ArcTo toward the start radial and returns
			// the urf() value after it, then puts the earlier value back.
			lineEnd = this.ComputeArcEndPoint(EmfRectangle2.__nd4735e3a265e16eee03f5971(record.aeqh), EmfPoint.aely(record.aeqi));
			lineEnd = this.ToDevicePoint(lineEnd);
		}
		if (this.State().urg())
		{
			if (arcTo)
			{
				this.State().urc().AddLine(lineStart, lineEnd);
			}
			this.State().urc().AddArc(rect, startAngle, sweepAngle);
		}
		else if (this.State().urb() != null)
		{
			if (arcTo)
			{
				PointF[] line = new PointF[]
				{
					lineStart,
					lineEnd
				};
				this.kyd().ptq(this.State().urb(), line);
			}
			this.kyd().ptu(this.State().urb(), rect, startAngle, sweepAngle);
		}
		Point radialStart = EmfPoint.aely(record.aeqi);
		Point radialEnd = EmfPoint.aely(record.aeqj);
		if (arcTo)
		{
			GdiNative.ArcTo(this.State().uqw(), record.aeqh.aemk, record.aeqh.aeml, record.aeqh.aemm, record.aeqh.aemn, radialStart.X, radialStart.Y, radialEnd.X, radialEnd.Y);
			return;
		}
		GdiNative.Arc(this.State().uqw(), record.aeqh.aemk, record.aeqh.aeml, record.aeqh.aemm, record.aeqh.aemn, radialStart.X, radialStart.Y, radialEnd.X, radialEnd.Y);
	}

	private void CloseFigure(IntPtr data)
	{
		// Acts only inside a path bracket; outside one, neither the path nor the GDI handle sees
		// the record.
		if (this.State().urg())
		{
			this.State().urc().CloseFigure();
			GdiNative.CloseFigure(this.State().uqw());
		}
	}

	private void FillPath(IntPtr data)
	{
		// Draws only when a path exists and recording has ended, after closing any open figures.
		// The GDI fill and the reset of the current path run either way, so each path is consumed
		// once.
		if (this.State().urc() != null && !this.State().urg())
		{
			this.State().urc().CloseAllFigures();
			if (this.State().ura() != null)
			{
				this.State().urc().FillMode = this.State().uro();
				this.kyd().ptq(this.State().ura(), this.State().urc());
			}
		}
		GdiNative.FillPath(this.State().uqw());
		this.State().uqy((GraphicsPath)null);
	}

	private void StrokeAndFillPath(IntPtr data)
	{
		// Same conditions as FillPath. Here the fill mode is applied before either step, and the
		// path is filled and then outlined.
		if (this.State().urc() != null && !this.State().urg())
		{
			this.State().urc().CloseAllFigures();
			this.State().urc().FillMode = this.State().uro();
			if (this.State().ura() != null)
			{
				this.kyd().ptq(this.State().ura(), this.State().urc());
			}
			if (this.State().urb() != null)
			{
				this.kyd().ptq(this.State().urb(), this.State().urc());
			}
		}
		GdiNative.StrokeAndFillPath(this.State().uqw());
		this.State().uqy((GraphicsPath)null);
	}

	private void StrokePath(IntPtr data)
	{
		spr2618 record = (spr2618)this.ReadStructure(data, typeof(spr2618));
		// Strokes without closing figures, and only when a path, a pen and a non-negative
		// aeqk.aemn are all present.
		if (this.State().urc() != null && !this.State().urg() && this.State().urb() != null && record.aeqk.aemn >= 0)
		{
			this.State().urc().FillMode = this.State().uro();
			this.kyd().ptq(this.State().urb(), this.State().urc());
		}
		GdiNative.StrokePath(this.State().uqw());
		this.State().uqy((GraphicsPath)null);
	}

	private void StretchDIBits(IntPtr data)
	{
		spr1678 record = (spr1678)this.ReadStructure(data, typeof(spr1678));
		// As in AlphaBlend, the bitmap-info and bits offsets count from the record start. Both
		// rectangles are mapped to device space and truncated before DrawBitmap.
		int offset = record.aerq - 2 * ByteSizes.kxs;
		IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
		int bitsOffset = record.aers;
		uint bitsSize = record.aert;
		Rectangle source = new Rectangle(record.aerm, record.aern, record.aero, record.aerp);
		Rectangle destination = new Rectangle(record.aerk, record.aerl, record.aerw, record.aerx);
		destination = Rectangle.Truncate(this.ToDeviceRect(destination));
		source = Rectangle.Truncate(this.ToDeviceRect(source));
		this.DrawBitmap(bitsOffset, bitsSize, data, bitmapInfo, destination, source, (RASTER_CODE)record.aerv, record.aeru);
	}

	private void BitBlt(IntPtr data)
	{
		spr3065 record = (spr3065)this.ReadStructure(data, typeof(spr3065));
		int offset = record.aesj - 2 * ByteSizes.kxs;
		IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
		int bitsOffset = record.aesl;
		uint bitsSize = record.aesm;
		// BitBlt carries no separate source size, so the source rectangle reuses the destination's
		// width and height.
		Rectangle source = new Rectangle(record.aese, record.aesf, record.aesb, record.aesc);
		Rectangle destination = new Rectangle(record.aerz, record.aesa, record.aesb, record.aesc);
		destination = Rectangle.Truncate(this.ToDeviceRect(destination));
		source = Rectangle.Truncate(this.ToDeviceRect(source));
		this.DrawBitmap(bitsOffset, bitsSize, data, bitmapInfo, destination, source, record.aesd, record.aesi);
	}

	private void StretchBlt(IntPtr data)
	{
		spr917 record = (spr917)this.ReadStructure(data, typeof(spr917));
		int offset = record.aesy - 2 * ByteSizes.kxs;
		IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
		int bitsOffset = record.aeta;
		uint bitsSize = record.aetb;
		// Unlike BitBlt, the source has its own width and height, so the image is scaled into the
		// destination.
		Rectangle source = new Rectangle(record.aest, record.aesu, record.aetc, record.aetd);
		Rectangle destination = new Rectangle(record.aeso, record.aesp, record.aesq, record.aesr);
		destination = Rectangle.Truncate(this.ToDeviceRect(destination));
		source = Rectangle.Truncate(this.ToDeviceRect(source));
		this.DrawBitmap(bitsOffset, bitsSize, data, bitmapInfo, destination, source, record.aess, record.aesx);
	}

	private void MaskBlt(IntPtr data)
	{
		spr2335 record = (spr2335)this.ReadStructure(data, typeof(spr2335));
		int offset = record.aetp - 2 * ByteSizes.kxs;
		IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
		int bitsOffset = record.aetr;
		uint bitsSize = record.aets;
		Bitmap image = null;
		// The image and the mask each come from their own info and bits offsets. Either one is
		// skipped when its offset or size is zero, and the mask is built with usage value 1.
		if (bitsOffset > 0 && bitsSize > 0u)
		{
			image = this.CreateBitmap(bitsOffset, bitsSize, data, bitmapInfo, record.aeto);
		}
		offset = record.aetw - 2 * ByteSizes.kxs;
		IntPtr maskInfo = new IntPtr(data.ToInt64() + offset);
		bitsOffset = record.aety;
		bitsSize = record.aetz;
		Bitmap mask = null;
		if (bitsOffset > 0 && bitsSize > 0u)
		{
			mask = this.CreateBitmap(bitsOffset, bitsSize, data, maskInfo, 1);
		}
		Rectangle destination = new Rectangle(record.aetf, record.aetg, record.aeth, record.aeti);
		Rectangle source = new Rectangle(record.aetk, record.aetl, record.aeth, record.aeti);
		destination = Rectangle.Truncate(this.ToDeviceRect(destination));
		source = Rectangle.Truncate(this.ToDeviceRect(source));
		if (destination.Height > 0)
		{
			Point location = destination.Location;
			FloatRange range = new FloatRange((float)location.Y, (float)destination.Height);
			this.Clipping().mtb(range);
		}
		if (image != null)
		{
			this.kyd().ptq((Image)image, this.State().ura(), (RectangleF)destination, (RectangleF)source, (uint)record.aetj);
			image.Dispose();
		}
		if (mask != null)
		{
			mask.Dispose();
		}
	}

	private void ExtCreateFontIndirect(IntPtr data)
	{
		spr2634 record = (spr2634)this.ReadStructure(data, typeof(spr2634));
		// The face name loses any parenthesised suffix. The height is mapped to a positive device
		// size, and a size of zero returns without storing a font.
		string faceName = this.CleanFaceName(record.aeup.aeun);
		float size = record.aeup.aeua;
		size = this.FontHeightToSize(size);
		if (size <= 0f)
		{
			return;
		}
		FontStyle style = FontStyle.Regular;
		if (record.aeup.aeuf)
		{
			style |= FontStyle.Italic;
		}
		if (record.aeup.aeug)
		{
			style |= FontStyle.Underline;
		}
		if (record.aeup.aeuh)
		{
			style |= FontStyle.Strikeout;
		}
		// Weights above 600 count as bold, so 700 is bold and 600 is not.
		if ((int)record.aeup.aeue > 600)
		{
			style |= FontStyle.Bold;
		}
		Font font = null;
		// When the constructor throws an ArgumentException with the message compared below, the
		// font is retried as italic only. Other ArgumentExceptions leave font null.
		try
		{
			font = new Font(faceName, size, style);
		}
		catch (ArgumentException ex)
		{
			if (ex.Message == PdfNamedAction.b("", 19))
			{
				font = new Font(faceName, size, FontStyle.Italic);
			}
		}
		// currentFont switches as soon as a font is created, before any SelectObject. The spr1075
		// entry keeps the record's log-font data next to the Font.
		this.currentFont = font;
		spr1075 fontObject = new spr1075(font, record.aeup);
		int index = record.aeuo;
		this.State().uqv().aasm(fontObject, index);
	}

	private void ExtTextOut(IntPtr data, bool unicode)
	{
		spr99 record = (spr99)this.ReadStructure(data, typeof(spr99));
		RectangleF bounds = EmfRectangle2.aemp(record.aeuq);
		PointF reference = EmfPoint.aelz(record.aeuu.aeuv);
		// A negative Y with a non-negative X sends the negated urq() value to uqy before the
		// reference point is mapped.
		if (reference.Y < 0f && reference.X >= 0f)
		{
			this.State().uqy(-this.State().urq());
		}
		PointF origin = this.ToDevicePoint(reference);
		int charCount = record.aeuu.aeuw;
		// The string offset counts from the record start, so two Int32 sizes come off. Wide text
		// takes two bytes per character, so 5 characters read 10 bytes. Both the offset and the
		// length are checked against recordSize.
		int offset = record.aeuu.aeux - 2 * ByteSizes.kxs;
		IntPtr textPtr = new IntPtr(data.ToInt64() + offset);
		int byteCount = unicode ? charCount * 2 : charCount;
		this.CheckRecordRange((long)offset, (long)byteCount);
		byte[] textBytes = new byte[byteCount];
		Marshal.Copy(textPtr, textBytes, 0, byteCount);
		float[] widths = null;
		// When the spacing offset is positive, each advance is read as an Int32 and mapped to a
		// device width.
		if (record.aeuu.aeva > 0)
		{
			offset = record.aeuu.aeva - 2 * ByteSizes.kxs;
			this.CheckRecordRange((long)offset, (long)charCount * 4L);
			IntPtr spacingPtr = new IntPtr(data.ToInt64() + offset);
			int[] spacing = new int[charCount];
			Marshal.Copy(spacingPtr, spacing, 0, charCount);
			widths = new float[spacing.Length];
			for (int i = 0; i < spacing.Length; i++)
			{
				widths[i] = this.ToDeviceWidth((float)spacing[i]);
			}
		}
		// Narrow text is decoded as UTF-8 and wide text as UTF-16 little-endian.
		string text = unicode ? Encoding.Unicode.GetString(textBytes) : Encoding.UTF8.GetString(textBytes);
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		Font font;
		// When no font has been created, the state's font from uqz() is used.
		if (this.currentFont == null)
		{
			font = this.State().uqz();
		}
		else
		{
			font = this.currentFont;
		}
		FontHandle metrics = this.GetFontMetrics(font);
		PointF location = origin;
		// CreateStringFormat can move the location for alignment, and the bounds are re-anchored
		// at the result.
		StringFormat format = this.CreateStringFormat(text, metrics, ref location);
		bounds.Location = location;
		ETO options = (ETO)record.aeuu.aeuy;
		// Without OPAQUE or CLIPPED the text may run past the bounds on a single line. With
		// OPAQUE, the bounds are first filled with the colour from urn().
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			format.FormatFlags |= StringFormatFlags.NoClip;
			format.FormatFlags |= StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.None;
		}
		else
		{
			format.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((options & ETO.OPAQUE) != 0)
			{
				Brush background = new SolidBrush(this.State().urn());
				try
				{
					this.kyd().ptq(background, new RectangleF[]
					{
						bounds
					});
				}
				finally
				{
					if (background != null)
					{
						background.Dispose();
					}
				}
			}
		}
		// With GLYPH_INDEX the characters are glyph numbers, and they are translated back through
		// the font's glyph table.
		if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			text = this.MapGlyphIndices(text, font);
		}
		if ((options & ETO.RTLREADING) != 0)
		{
			format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Whitespace-only text draws nothing; otherwise the untrimmed string is what gets drawn.
		string trimmed = text.Trim();
		if (!string.IsNullOrEmpty(trimmed))
		{
			this.DrawTextRun(text, format, bounds, metrics, widths);
			if (bounds.Height > 0f)
			{
				PointF boundsLocation = bounds.Location;
				this.Canvas().spc(new spr767(boundsLocation.Y, bounds.Height));
			}
			// When the alignment has the update-current-position bit, the text is also output
			// through GDI so that the handle's current position moves past it.
			if (((int)this.State().urj() & 1) > 0)
			{
				offset = record.aeuu.aeva - 2 * ByteSizes.kxs;
				IntPtr spacingPtr = new IntPtr(data.ToInt64() + offset);
				EmfPoint referencePoint = record.aeuu.aeuv;
				bool result = GdiNative.ExtTextOut(this.State().uqw(), referencePoint.aelw, referencePoint.aelx, record.aeuu.aeuy, ref record.aeuu.aeuz, text, charCount, spacingPtr);
				ByteSizes.__n5feceb66ffc86f38d952786c(result);
			}
		}
		format.Dispose();
	}

	private void CreateDibPatternBrush(IntPtr data)
	{
		spr1317 record = (spr1317)this.ReadStructure(data, typeof(spr1317));
		int offset = record.aevd - 2 * ByteSizes.kxs;
		IntPtr bitmapInfo = new IntPtr(data.ToInt64() + offset);
		int bitsOffset = record.aevf;
		uint bitsSize = record.aevg;
		// A TextureBrush tiling the decoded bitmap is stored under the record's index; if no
		// bitmap is produced, nothing is stored.
		Bitmap bitmap = this.CreateBitmap(bitsOffset, bitsSize, data, bitmapInfo, record.aevc);
		if (bitmap != null)
		{
			TextureBrush brush = new TextureBrush(bitmap);
			int index = record.aevb;
			this.State().uqv().aasm(brush, index);
		}
	}

	private void SetStretchBltMode(IntPtr data)
	{
		spr632 record = (spr632)this.ReadStructure(data, typeof(spr632));
		// Affects the GDI handle only.
		GdiNative.SetStretchBltMode(this.State().uqw(), record.aemj);
	}

	private void SetLayout(IntPtr data)
	{
		spr632 record = (spr632)this.ReadStructure(data, typeof(spr632));
		GdiNative.SetLayout(this.State().uqw(), record.aemj);
	}

	private void SetPixel(IntPtr data)
	{
		spr2545 record = (spr2545)this.ReadStructure(data, typeof(spr2545));
		Color color = ColorTranslator.FromWin32(record.aevi);
		// A pixel is drawn as a zero-length line from the point to itself, with a 1-wide pen in
		// the record's colour.
		PointF point = this.ToDevicePoint(EmfPoint.aelz(record.aevh));
		PointF[] points = new PointF[]
		{
			point,
			point
		};
		Pen pen = new Pen(color);
		try
		{
			this.kyd().ptq(pen, points);
		}
		finally
		{
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}

	private void SetMetaRegion(IntPtr data)
	{
		GdiNative.SetMetaRgn(this.State().uqw());
	}

	private string MapGlyphIndices(string glyphs, Font font)
	{
		// Each input character is taken as a glyph index and looked up in the table from muf() of
		// a Type0 FontWrapper around the font. It is replaced by the vvp value of the entry found,
		// so the output has the same length as the input.
		FontWrapper fontWrapper = new FontWrapper(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
		((spr733)fontWrapper).__nef2d127de37b942baad06145();
		spr837 glyphTable = fontWrapper.muf();
		string text = string.Empty;
		for (int i = 0; i < glyphs.Length; i++)
		{
			belsarel02 glyph = glyphTable.sqn((int)glyphs[i]);
			text = text + (char)glyph.vvp;
		}
		return text;
	}

	private string CleanFaceName(string faceName)
	{
		// Cuts at the first '(' and trims, so "Arial (TrueType)" becomes "Arial". A '(' at index
		// 0, or none at all, leaves the name unchanged.
		int num = faceName.IndexOf('(');
		if (num > 0)
		{
			faceName = faceName.Substring(0, num);
			faceName = faceName.Trim();
		}
		return faceName;
	}

	private ValueType ReadStructure(IntPtr ptr, Type structureType)
	{
		if (structureType == null)
		{
			throw new ArgumentNullException("T");
		}
		// Copies a fixed-layout struct out of unmanaged memory at ptr; callers cast the boxed
		// result.
		return (ValueType)Marshal.PtrToStructure(ptr, structureType);
	}

	private ValueType ReadStructureWithArrays(IntPtr ptr, ValueType structure)
	{
		// Fills a struct whose arrays have a runtime length. The struct is boxed once so that
		// SetValue writes into the same copy that is returned; setting fields on an unboxed struct
		// would only change a copy.
		object obj = structure;
		Type type = structure.GetType();
		IntPtr current = new IntPtr(ptr.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint count = 0u;
		// Public fields are read in order from consecutive memory. Each uint field becomes the
		// element count for the array fields after it: fields bounds, count=3 and a point array
		// read three points right after the count. Each element is checked against recordSize
		// before it is read.
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo fieldInfo = fields[i];
			Type fieldType = fieldInfo.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int elementSize = Marshal.SizeOf(elementType);
				ArrayList items = new ArrayList();
				for (int j = 0; j < (long)((ulong)count); j++)
				{
					this.CheckRecordRange(current.ToInt64() - ptr.ToInt64(), (long)elementSize);
					object item = Marshal.PtrToStructure(current, elementType);
					items.Add(item);
					current = new IntPtr(current.ToInt64() + (long)elementSize);
				}
				Array array = items.ToArray(elementType);
				fieldInfo.SetValue(obj, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object value = Marshal.PtrToStructure(current, fieldType);
				fieldInfo.SetValue(obj, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					count = (uint)value;
				}
				int fieldSize = Marshal.SizeOf(fieldType);
				current = new IntPtr(current.ToInt64() + (long)fieldSize);
			}
		}
		structure = (ValueType)obj;
		return structure;
	}

	private PointF ToDevicePoint(PointF point)
	{
		// Truncates to whole logical units and runs the point through the handle's LPtoDP. The
		// result reflects the map mode, the origins, the extents and the world transform set by
		// earlier records. With window extent 100, viewport extent 200 and zero origins, (10.7, 3)
		// becomes (20, 6).
		Point truncated = Point.Truncate(point);
		EmfPoint[] points = new EmfPoint[]
		{
			EmfPoint.aelz(truncated)
		};
		GdiNative.LPtoDP(this.State().uqw(), points, 1);
		truncated = EmfPoint.aely(points[0]);
		return truncated;
	}

	public RectangleF ToDeviceRect(RectangleF rect)
	{
		RectangleF result = RectangleF.Empty;
		// The corner is mapped as a position and the size as lengths, so origin offsets move only
		// the location.
		result.Location = this.ToDevicePoint(rect.Location);
		result.Width = this.ToDeviceWidth(rect.Width);
		result.Height = this.ToDeviceHeight(rect.Height);
		return result;
	}

	private float ToDeviceX(float value)
	{
		// The value is mapped as both coordinates of a point and X is kept, so origins are
		// included; use ToDeviceWidth for lengths.
		Point point = new Point((int)value, (int)value);
		EmfPoint[] points = new EmfPoint[]
		{
			EmfPoint.aelz(point)
		};
		GdiNative.LPtoDP(this.State().uqw(), points, 1);
		point = EmfPoint.aely(points[0]);
		return (float)point.X;
	}

	private float ToDeviceY(float value)
	{
		// Like ToDeviceX, but keeps the mapped Y.
		Point point = new Point((int)value, (int)value);
		EmfPoint[] points = new EmfPoint[]
		{
			EmfPoint.aelz(point)
		};
		GdiNative.LPtoDP(this.State().uqw(), points, 1);
		point = EmfPoint.aely(points[0]);
		return (float)point.Y;
	}

	private float ToDeviceWidth(float value)
	{
		// A length is the mapped (v, v) minus the mapped origin, which cancels any translation.
		// With scale 2 and window origin 50, v = 10 maps to -80 and 0 maps to -100, giving 20.
		// Negative scales give negative widths.
		PointF point = new PointF(value, value);
		PointF pointF = this.ToDevicePoint(point);
		PointF pointF2 = this.ToDevicePoint(PointF.Empty);
		return pointF.X - pointF2.X;
	}

	private float ToDeviceHeight(float value)
	{
		PointF point = new PointF(value, value);
		PointF pointF = this.ToDevicePoint(point);
		PointF pointF2 = this.ToDevicePoint(PointF.Empty);
		return pointF.Y - pointF2.Y;
	}

	private PointF ToLogicalPoint(PointF point)
	{
		// Inverse of ToDevicePoint through DPtoLP, truncating both before and after the call.
		Point truncated = Point.Truncate(point);
		EmfPoint[] points = new EmfPoint[]
		{
			EmfPoint.aelz(truncated)
		};
		GdiNative.DPtoLP(this.State().uqw(), points, 1);
		truncated = EmfPoint.aely(points[0]);
		return truncated;
	}

	private float ToLogicalWidth(float value)
	{
		// Like ToDeviceWidth, the origin's image is subtracted so that only the scale remains.
		PointF point = new PointF(value, value);
		PointF pointF = this.ToLogicalPoint(point);
		PointF pointF2 = this.ToLogicalPoint(PointF.Empty);
		return pointF.X - pointF2.X;
	}

	private float ToLogicalHeight(float value)
	{
		PointF point = new PointF(value, value);
		PointF pointF = this.ToLogicalPoint(point);
		PointF pointF2 = this.ToLogicalPoint(PointF.Empty);
		return pointF.Y - pointF2.Y;
	}

	private RectangleF ToLogicalRect(RectangleF rect)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = this.ToLogicalPoint(rect.Location);
		result.Width = this.ToLogicalWidth(rect.Width);
		result.Height = this.ToLogicalHeight(rect.Height);
		return result;
	}

	private EmfRectangle2 ReadRectangle(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		// Reads left, top, right and bottom as four Int32 values and advances offset past them;
		// BitConverter throws if fewer bytes remain.
		int num = ByteSizes.kxs;
		int left = BitConverter.ToInt32(data, offset);
		offset += num;
		int top = BitConverter.ToInt32(data, offset);
		offset += num;
		int right = BitConverter.ToInt32(data, offset);
		offset += num;
		int bottom = BitConverter.ToInt32(data, offset);
		offset += num;
		return new EmfRectangle2(left, top, right, bottom);
	}

	private int[] ReadInt32Array(byte[] data, int count, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		// Reads count Int32 values in sequence; a negative count fails at the array allocation.
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			int value = BitConverter.ToInt32(data, offset);
			offset += ByteSizes.kxs;
			array[i] = value;
		}
		return array;
	}

	private Point[] ReadPoints(byte[] data, int count, ref int offset, bool isInt32)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		Point[] array = new Point[count];
		for (int i = 0; i < count; i++)
		{
			int x = this.ReadCoordinate(data, ref offset, isInt32);
			int y = this.ReadCoordinate(data, ref offset, isInt32);
			Point pt = new Point(x, y);
			// 16-bit points are always mapped to device space. 32-bit points are mapped only when
			// the current pen is wider than 1 and there are more than 1360 points; otherwise they
			// stay logical. ToPoints uses the same rule. The 32-bit branch reads urb().Width, so
			// it expects a selected pen.
			if (!isInt32)
			{
				array[i] = Point.Truncate(this.ToDevicePoint(pt));
			}
			else if (this.State().urb().Width > 1f && count > 1360)
			{
				array[i] = Point.Truncate(this.ToDevicePoint(pt));
			}
			else
			{
				array[i] = Point.Truncate(pt);
			}
		}
		return array;
	}

	private int ReadCoordinate(byte[] data, ref int offset, bool isInt32)
	{
		int result;
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		// 16-bit values are sign-extended, so 0xFFFF reads as -1. The offset advances by kxt or
		// kxs to match the width read.
		if (isInt32)
		{
			result = BitConverter.ToInt32(data, offset);
		}
		else
		{
			result = BitConverter.ToInt16(data, offset);
		}
		offset += (isInt32 ? ByteSizes.kxs : ByteSizes.kxt);
		return result;
	}

	private void EnsureAdvancedGraphicsMode()
	{
		// Switches only when the query succeeds (a non-zero result) and reports another mode; a
		// failed query leaves the handle as it is.
		int graphicsMode = GdiNative.GetGraphicsMode(this.State().uqw());
		if (graphicsMode > 0 && (GM_GraphicsMode)graphicsMode != GM_GraphicsMode.GM_ADVANCED)
		{
			GdiNative.SetGraphicsMode(this.State().uqw(), GraphicsModeAdvanced);
		}
	}

	private PointF[] ToDevicePoints(EmfPointShort[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		// Each 16-bit point is widened and mapped to device space.
		PointF[] array = new PointF[points.Length];
		int i = 0;
		int num = points.Length;
		while (i < num)
		{
			array[i] = this.ToDevicePoint(EmfPointShort.aemd(points[i]));
			i++;
		}
		return array;
	}

	private PointF[] ToPoints(EmfPoint[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		// Mapping here follows the same wide-pen, more-than-1360-points rule as ReadPoints.
		PointF[] array = new PointF[points.Length];
		int i = 0;
		int num = points.Length;
		while (i < num)
		{
			if (this.State().urb().Width > 1f && points.Length > 1360)
			{
				array[i] = this.ToDevicePoint(EmfPoint.aelz(points[i]));
			}
			else
			{
				array[i] = EmfPoint.aelz(points[i]);
			}
			i++;
		}
		return array;
	}

	private EmfPoint[] ToEmfPoints(EmfPointShort[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		// Widens to 32-bit without any mapping, for GDI calls that take logical coordinates.
		EmfPoint[] array = new EmfPoint[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			EmfPointShort point = points[i];
			array[i] = new EmfPoint((int)point.aema, (int)point.aemb);
		}
		return array;
	}

	private PointF[] PrependCurrentPoint(PointF[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		// The result is one element longer, with the mapped current point first: [p1, p2, p3]
		// becomes [current, p1, p2, p3].
		PointF[] array = new PointF[points.Length + 1];
		array[0] = this.ToDevicePoint(this.State().urf());
		Array.Copy(points, 0, array, 1, points.Length);
		return array;
	}

	private System.Drawing.Drawing2D.Matrix ToMatrix(EmfMatrix matrix)
	{
		// Copies the six affine elements, in order, into a GDI+ Matrix.
		return new System.Drawing.Drawing2D.Matrix(matrix.aekx, matrix.aeky, matrix.aekz, matrix.aela, matrix.aelb, matrix.aelc);
	}

	private float GetAngle(float centerX, float centerY, float x, float y)
	{
		// Returns the angle of (x, y) around the centre in degrees, within [0, 360), with Y
		// growing downward. The centre plus (0, 10) gives 90, and the centre plus (0, -10) gives
		// 270. A point on the centre gives 0.
		double distance = Math.Sqrt(Math.Pow((double)(x - centerX), 2.0) + Math.Pow((double)(y - centerY), 2.0));
		float angle = 0f;
		if (distance != 0.0)
		{
			double cosine = (double)(x - centerX) / distance;
			float radians = (float)Math.Acos(cosine);
			angle = (float)((double)radians / 3.141592653589793 * 180.0);
			if (y < centerY)
			{
				angle = -angle;
			}
			if (angle < 0f)
			{
				angle = 360f + angle;
			}
		}
		return angle;
	}

	private PointF ComputeArcEndPoint(Rectangle rect, Point radial)
	{
		// The stored point is read, a zero-length GDI ArcTo toward the radial runs, and the new
		// value is read. The earlier value is then put back, so callers see no change except the
		// returned point.
		PointF previous = this.State().urf();
		GdiNative.ArcTo(this.State().uqw(), rect.Left, rect.Top, rect.Right, rect.Bottom, radial.X, radial.Y, radial.X, radial.Y);
		PointF end = this.State().urf();
		this.State().uqy(previous);
		return end;
	}

	private Image CreateImage(int bitsOffset, uint bitsSize, IntPtr record, IntPtr bitmapInfo, BitmapInfo info, int usage)
	{
		// bitsOffset counts from the record start, so two Int32 sizes come off before it is used
		// against the data pointer.
		bitsOffset -= 2 * ByteSizes.kxs;
		this.CheckRecordRange((long)bitsOffset, (long)bitsSize);
		IntPtr source = new IntPtr(record.ToInt64() + (long)bitsOffset);
		byte[] array = new byte[bitsSize];
		Marshal.Copy(source, array, 0, array.Length);
		// The bits are copied unchanged into a 32-bit premultiplied-ARGB bitmap of the header's
		// size, up to the smaller of the bits length and the locked buffer.
		Bitmap bitmap = new Bitmap(info.aeqq, info.aeqr, PixelFormat.Format32bppPArgb);
		BitmapData bitmapData = new BitmapData();
		Rectangle rect = new Rectangle(0, 0, info.aeqq, info.aeqr);
		bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);
		long bufferSize = (long)Math.Abs(bitmapData.Stride) * (long)bitmapData.Height;
		Marshal.Copy(array, 0, bitmapData.Scan0, (int)Math.Min((long)array.Length, bufferSize));
		bitmap.UnlockBits(bitmapData);
		// Rotate180FlipX equals a vertical flip, which turns bottom-up DIB rows the right way up.
		bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
		// The stream stays open because Image.FromStream needs its stream for the whole lifetime
		// of the image.
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Png);
		bitmap.Dispose();
		return Image.FromStream(memoryStream);
	}

	private Bitmap CreateBitmap(int bitsOffset, uint bitsSize, IntPtr record, IntPtr bitmapInfo, int usage)
	{
		bitsOffset -= 2 * ByteSizes.kxs;
		this.CheckRecordRange((long)bitsOffset, (long)bitsSize);
		IntPtr source = new IntPtr(record.ToInt64() + (long)bitsOffset);
		byte[] array = new byte[bitsSize];
		Marshal.Copy(source, array, 0, array.Length);
		// GDI builds a bitmap from the header and bits. It is cloned into a managed Bitmap before
		// the GDI handle is deleted, and a zero handle yields null.
		IntPtr intPtr = GdiNative.CreateDIBitmap(this.State().uqw(), bitmapInfo, 4u, array, bitmapInfo, (uint)usage);
		Bitmap result = null;
		if (intPtr != IntPtr.Zero)
		{
			Image image = Image.FromHbitmap(intPtr);
			result = (image.Clone() as Bitmap);
		}
		GdiNative.DeleteObject(intPtr);
		return result;
	}

	private IntPtr CreateBitmapHandle(int bitsOffset, uint bitsSize, IntPtr record, IntPtr bitmapInfo, int usage)
	{
		// Same as CreateBitmap, but returns the raw GDI handle, which the caller then owns.
		bitsOffset -= 2 * ByteSizes.kxs;
		this.CheckRecordRange((long)bitsOffset, (long)bitsSize);
		IntPtr source = new IntPtr(record.ToInt64() + (long)bitsOffset);
		byte[] array = new byte[bitsSize];
		Marshal.Copy(source, array, 0, array.Length);
		return GdiNative.CreateDIBitmap(this.State().uqw(), bitmapInfo, 4u, array, bitmapInfo, (uint)usage);
	}

	private float FontHeightToSize(float height)
	{
		// A LOGFONT height can be negative (character height) or positive (cell height). Both are
		// taken by magnitude, mapped as a length, and made positive again.
		height = Math.Abs(height);
		float num = this.ToDeviceHeight(height);
		return Math.Abs(num);
	}

	private FontHandle GetFontMetrics(Font font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		FontHandle result = default(FontHandle);
		// Selects the font into a 1×1 bitmap's context and calls ehj twice: first with zero size
		// to get the byte count, then into a buffer of that size. The start of the buffer is
		// marshalled as FontHandle, and any failure returns the default FontHandle.
		IntPtr hfont = font.ToHfont();
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				IntPtr previous = GdiNative.SelectObject(hdc, hfont);
				int size = GdiNative.ehj(hdc, 0, IntPtr.Zero);
				if (size != 0)
				{
					IntPtr buffer = Marshal.AllocHGlobal(size);
					size = GdiNative.ehj(hdc, size, buffer);
					if (size != 0)
					{
						result = (FontHandle)this.ReadStructure(buffer, typeof(FontHandle));
					}
					Marshal.FreeHGlobal(buffer);
				}
				// The previous object is selected back before the HFONT is deleted, and both
				// happen before the context is released.
				GdiNative.SelectObject(hdc, previous);
				GdiNative.DeleteObject(hfont);
				graphics.ReleaseHdc(hdc);
			}
		}
		return result;
	}

	private StringFormat CreateStringFormat(string text, FontHandle metrics, ref PointF location)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		EmfSize extent = default(EmfSize);
		// The width comes from the handle's text extent mapped to device units. With the
		// update-current-position bit (1), the location moves to the current point.
		GdiNative.GetTextExtentPoint32(this.State().uqw(), text, text.Length, out extent);
		float width = this.ToDeviceWidth((float)extent.aems);
		TA_TEXT_ALIGN align = this.State().urj();
		StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
		if (((int)align & 1) > 0)
		{
			location = this.ToDevicePoint(this.State().urf());
		}
		// TA_CENTER (6) doubles as the horizontal mask. Centre shifts X left by half the width, so
		// 100 wide moves 50. TA_RIGHT (2) shifts by the full width, and 0 means left.
		TA_TEXT_ALIGN horizontal = align & TA_TEXT_ALIGN.TA_CENTER;
		if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
		{
			stringFormat.Alignment = StringAlignment.Center;
			location.X -= width / 2f;
		}
		else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
		{
			stringFormat.Alignment = StringAlignment.Far;
			location.X -= width;
		}
		else if ((int)horizontal == 0)
		{
			stringFormat.Alignment = StringAlignment.Near;
		}
		// TA_BASELINE (24) doubles as the vertical mask. Baseline lifts Y by the ascent of
		// currentFont plus 0.5, and bottom lifts it by the difference of the two metrics fields.
		TA_TEXT_ALIGN vertical = align & TA_TEXT_ALIGN.TA_BASELINE;
		if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
		{
			Font font = this.currentFont;
			// Ascent in points is SizeInPoints / em height × cell ascent: 12 points with em 2048
			// and cell ascent 1854 gives about 10.9.
			float ascent = font.SizeInPoints / (float)font.FontFamily.GetEmHeight(font.Style) * (float)font.FontFamily.GetCellAscent(font.Style);
			location.Y -= ascent + 0.5f;
			stringFormat.LineAlignment = StringAlignment.Center;
		}
		else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			float descent = metrics.aevz.aeml - metrics.aevz.aemn;
			location.Y -= descent;
			stringFormat.LineAlignment = StringAlignment.Far;
		}
		else if ((int)vertical == 0)
		{
			stringFormat.LineAlignment = StringAlignment.Near;
		}
		// Bit 256 is the right-to-left reading flag.
		if (((int)align & 256) > 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return stringFormat;
	}

	private MAPPING_MODE GetMapMode()
	{
		int mapMode = GdiNative.GetMapMode(this.State().uqw());
		return (MAPPING_MODE)mapMode;
	}

	private byte[] ReadBytes(IntPtr ptr, int size)
	{
		// A zero pointer yields an all-zero array of the requested size instead of failing.
		byte[] array = new byte[size];
		if (ptr != IntPtr.Zero)
		{
			Marshal.Copy(ptr, array, 0, size);
		}
		return array;
	}

	private void DrawBitmap(int bitsOffset, uint bitsSize, IntPtr record, IntPtr bitmapInfo, RectangleF destination, RectangleF source, RASTER_CODE rasterCode, int usage)
	{
		Bitmap bitmap = null;
		// A bitmap is built only for a positive bits offset and size and a non-empty destination.
		// A destination away from Y 0 reports its vertical range.
		if (bitsOffset > 0 && bitsSize > 0u && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = this.CreateBitmap(bitsOffset, bitsSize, record, bitmapInfo, usage);
		}
		if (destination.Height > 0f && destination.Location.Y != 0f)
		{
			PointF location = destination.Location;
			FloatRange range = new FloatRange(location.Y, destination.Height);
			this.Clipping().mtb(range);
		}
		// A fully transparent solid brush selects the plain image overload in pixels. Any other
		// brush, or none, goes with the raster code to the overload that takes the brush.
		SolidBrush solidBrush = this.State().ura() as SolidBrush;
		if (solidBrush != null && solidBrush.Color.A == 0)
		{
			this.kyd().ptq((Image)bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			this.kyd().ptq((Image)bitmap, this.State().ura(), destination, source, (uint)rasterCode);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private void CheckRecordRange(long offset, long length)
	{
		// Throws when the span leaves [0, recordSize]: with recordSize 100, offset 90 and length
		// 10 pass, but length 11 fails. PlayRecord swallows the exception, dropping the record.
		if (offset < 0L || length < 0L || offset + length > (long)this.recordSize)
		{
			throw new ArgumentOutOfRangeException("offset");
		}
	}

	private float GetRotationAngle(EmfTransform transform)
	{
		// Takes the arcsine of the matrix's second element and converts it to degrees, so 0.5
		// gives 30. Results lie between -90 and 90, and scaling in the matrix is not removed.
		float sine = transform.aekv.aeky;
		double value = (double)sine;
		double radians = Math.Asin(value);
		return (float)(radians * 180.0 / 3.141592653589793);
	}

	/// <summary>
	/// Set only by the public constructor and returned by MetafileKind.
	/// </summary>
	private readonly MetafileType metafileType;

	/// <summary>
	/// Created by the size-taking constructors and disposed on release. Handlers reach the GDI
	/// handle, the object table and the current drawing objects through it.
	/// </summary>
	private DeviceState deviceState;

	/// <summary>
	/// Recomputed from the matrix each time ModifyWorldTransform runs.
	/// </summary>
	private float rotationAngle;

	/// <summary>
	/// Payload size of the record being played, stored by PlayRecord before dispatch and used as
	/// the upper bound in CheckRecordRange.
	/// </summary>
	private int recordSize;

	/// <summary>
	/// Font from the latest ExtCreateFontIndirect, or from SelectObject of a font entry; disposed
	/// together with the player.
	/// </summary>
	private Font currentFont;
}

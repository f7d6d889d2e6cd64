/*
 * Replays a metafile record by record and hands each decoded drawing, clipping, transform or state
 * operation to the MetafileSource returned by oir(). GetEnumerateProc gives EnumerateRecord to
 * GDI+ enumeration; each record's native bytes are copied into a managed array and dispatched on
 * the record type. Object records decode brushes, pens, paths, regions, images, fonts and string
 * formats from those bytes into an object table keyed by the low flag byte, and later drawing
 * records look them up by that id, so an Object record must come before any record that uses it.
 * Save and BeginContainer records store their results in the same table for Restore and
 * EndContainer to fetch. Other state shared across records is the end-cap path left by the last
 * pen read, which DrawCurve uses, the GDI-forwarding mode that GetDC switches on, and the one-shot
 * background check in FillRects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;
using PdfFillMode = LanvoDex.Graphics.PdfFillMode;
using PdfFontBase = LanvoDex.Graphics.PdfFontBase;
using PdfTrueTypeFont = LanvoDex.Graphics.PdfTrueTypeFont;
using PdfUnitConvertor = LanvoDex.Graphics.PdfUnitConvertor;
using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;

/// <summary>
/// Extends GdiTextPainter; the base constructor receives either the page size or an existing
/// MetafileSource, depending on the overload used.
/// </summary>
internal class PdfMetafileRenderer : GdiTextPainter
{
	/// <summary>
	/// Holds objects decoded from Object records, plus saved states and containers, keyed by record
	/// ids. Created lazily by GetObjectTable and disposed in Dispose2.
	/// </summary>
	private ObjectTable objectTable;

	private PdfUnitConvertor widthConvertor;

	private PdfUnitConvertor heightConvertor;

	/// <summary>
	/// Set only by the constructor that takes a MetafileType; the other constructor leaves it at
	/// its default value. PlayEmfRecord compares it with EmfPlusDual.
	/// </summary>
	private MetafileType metafileType;

	/// <summary>
	/// True between a GetDC record and the first record outside the classic EMF range; while true,
	/// PlayEmfRecord forwards each EMF record to the base overload.
	/// </summary>
	private bool playingGdiRecords;

	/// <summary>
	/// Set by ReadPen when the pen carries a custom end cap, and reset to null at the start of
	/// every pen read, so it always reflects the most recently decoded pen. DrawCurve passes its
	/// points along with the curve.
	/// </summary>
	private GraphicsPath customEndCapPath;

	/// <summary>
	/// Starts true in both constructors and turns false the first time FillRects skips a record.
	/// </summary>
	private bool checkBackgroundFill;

	[SpecialName]
	public override MetafileType __n6b51d431df5d7f141cbececc()
	{
		return metafileType;
	}

	/// <summary>
	/// Creates the table on first use, so handlers can call it without checking for null; Dispose2
	/// sets the field back to null after disposing it.
	/// </summary>
	[SpecialName]
	private ObjectTable GetObjectTable()
	{
		if (objectTable == null)
		{
			objectTable = new ObjectTable();
		}
		return objectTable;
	}

	/// <summary>
	/// Builds the unit convertors from the page width and height and records the metafile type that
	/// later controls GDI record forwarding.
	/// </summary>
	public PdfMetafileRenderer(MetafileType A_0, SizeF A_1)
		: base(A_1)
	{
		checkBackgroundFill = true;
		metafileType = A_0;
		widthConvertor = new PdfUnitConvertor(A_1.Width);
		heightConvertor = new PdfUnitConvertor(A_1.Height);
	}

	/// <summary>
	/// Same as the other constructor, but the base is built from an existing MetafileSource and
	/// metafileType is not assigned.
	/// </summary>
	public PdfMetafileRenderer(MetafileSource A_0, SizeF A_1)
		: base(A_0)
	{
		checkBackgroundFill = true;
		widthConvertor = new PdfUnitConvertor(A_1.Width);
		heightConvertor = new PdfUnitConvertor(A_1.Height);
	}

	/// <summary>
	/// Runs the base disposal first, then releases the object table and the cap path, nulling each
	/// field so a second call does nothing for them.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (objectTable != null)
		{
			objectTable.Dispose();
			objectTable = null;
		}
		if (customEndCapPath != null)
		{
			customEndCapPath.Dispose();
			customEndCapPath = null;
		}
	}

	/// <summary>
	/// The delegate returned here is what GDI+ calls once per record, so EnumerateRecord receives
	/// every record of the metafile in order.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(EnumerateRecord);
	}

	/// <summary>
	/// Copies the record payload, gives PlayEmfRecord a chance to forward it as a GDI record, then
	/// dispatches on type. Returns true in every path, so enumeration never stops early.
	/// </summary>
	private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// The buffer is allocated even when data is IntPtr.Zero, in which case it stays
		// zero-filled with dataSize bytes; handlers therefore always receive a non-null array from
		// here.
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, buffer, 0, dataSize);
		}
		// Called before the try block and for every record type, so GDI-forwarding mode is updated
		// even for records whose handlers throw.
		PlayEmfRecord(recordType, flags, dataSize, data, callbackData);
		try
		{
			// The classic EMF header and end-of-file records are handled before the switch; EmfEof
			// and the EMF+ EndOfFile record both end rendering through FinishRendering.
			if (recordType == EmfPlusRecordType.EmfHeader)
			{
				ProcessEmfHeader(buffer);
				return true;
			}
			if (recordType == EmfPlusRecordType.EmfEof)
			{
				FinishRendering();
				return true;
			}
			switch (recordType)
			{
			case EmfPlusRecordType.Header:
				ProcessHeader(buffer, flags);
				break;
			case EmfPlusRecordType.EndOfFile:
				FinishRendering();
				break;
			case EmfPlusRecordType.Object:
				ReadObject(buffer, flags);
				break;
			case EmfPlusRecordType.Clear:
				Clear(buffer);
				break;
			case EmfPlusRecordType.FillRects:
				FillRects(buffer, flags);
				break;
			case EmfPlusRecordType.DrawRects:
				DrawRects(buffer, flags);
				break;
			case EmfPlusRecordType.FillPolygon:
				FillPolygon(buffer, flags);
				break;
			case EmfPlusRecordType.DrawLines:
				DrawLines(buffer, flags);
				break;
			case EmfPlusRecordType.FillEllipse:
				FillEllipse(buffer, flags);
				break;
			case EmfPlusRecordType.DrawEllipse:
				DrawEllipse(buffer, flags);
				break;
			case EmfPlusRecordType.FillPie:
				FillPie(buffer, flags);
				break;
			case EmfPlusRecordType.DrawPie:
				DrawPie(buffer, flags);
				break;
			case EmfPlusRecordType.DrawArc:
				DrawArc(buffer, flags);
				break;
			case EmfPlusRecordType.FillRegion:
				FillRegion(buffer, flags);
				break;
			case EmfPlusRecordType.FillPath:
				FillPath(buffer, flags);
				break;
			case EmfPlusRecordType.DrawPath:
				DrawPath(buffer, flags);
				break;
			case EmfPlusRecordType.FillClosedCurve:
				FillClosedCurve(buffer, flags);
				break;
			case EmfPlusRecordType.DrawClosedCurve:
				DrawClosedCurve(buffer, flags);
				break;
			case EmfPlusRecordType.DrawCurve:
				DrawCurve(buffer, flags);
				break;
			case EmfPlusRecordType.DrawBeziers:
				DrawBeziers(buffer, flags);
				break;
			case EmfPlusRecordType.DrawImage:
				DrawImage(buffer, flags);
				break;
			case EmfPlusRecordType.DrawImagePoints:
				DrawImagePoints(buffer, flags);
				break;
			case EmfPlusRecordType.DrawString:
				DrawString(buffer, flags);
				break;
			case EmfPlusRecordType.SetRenderingOrigin:
				SetRenderingOrigin(buffer);
				break;
			case EmfPlusRecordType.SetAntiAliasMode:
				SetAntiAliasMode(buffer, flags);
				break;
			case EmfPlusRecordType.SetTextRenderingHint:
				SetTextRenderingHint(flags);
				break;
			case EmfPlusRecordType.SetTextContrast:
				SetTextContrast(flags);
				break;
			case EmfPlusRecordType.SetInterpolationMode:
				SetInterpolationMode(buffer, flags);
				break;
			case EmfPlusRecordType.SetPixelOffsetMode:
				SetPixelOffsetMode(buffer, flags);
				break;
			case EmfPlusRecordType.SetCompositingMode:
				SetCompositingMode(buffer, flags);
				break;
			case EmfPlusRecordType.SetCompositingQuality:
				SetCompositingQuality(buffer, flags);
				break;
			case EmfPlusRecordType.Save:
				Save(buffer);
				break;
			case EmfPlusRecordType.Restore:
				Restore(buffer);
				break;
			case EmfPlusRecordType.BeginContainer:
				BeginContainer(buffer, flags);
				break;
			case EmfPlusRecordType.BeginContainerNoParams:
				BeginContainerNoParams(buffer);
				break;
			case EmfPlusRecordType.EndContainer:
				EndContainer(buffer);
				break;
			case EmfPlusRecordType.SetWorldTransform:
				SetWorldTransform(buffer);
				break;
			case EmfPlusRecordType.ResetWorldTransform:
				ResetWorldTransform(buffer);
				break;
			case EmfPlusRecordType.MultiplyWorldTransform:
				MultiplyWorldTransform(buffer, flags);
				break;
			case EmfPlusRecordType.TranslateWorldTransform:
				TranslateWorldTransform(buffer, flags);
				break;
			case EmfPlusRecordType.ScaleWorldTransform:
				ScaleWorldTransform(buffer, flags);
				break;
			case EmfPlusRecordType.RotateWorldTransform:
				RotateWorldTransform(buffer, flags);
				break;
			// Only the first SetPageTransform record is applied: oir().uzg(true) is called before
			// handling it, and once oir().uzs() returns true every later one is skipped.
			case EmfPlusRecordType.SetPageTransform:
				if (!oir().uzs())
				{
					oir().uzg(true);
					SetPageTransform(buffer, flags);
				}
				break;
			case EmfPlusRecordType.ResetClip:
				ResetClip(buffer);
				break;
			case EmfPlusRecordType.SetClipRect:
				SetClipRect(buffer, flags);
				break;
			case EmfPlusRecordType.SetClipPath:
				SetClipPath(buffer, flags);
				break;
			case EmfPlusRecordType.SetClipRegion:
				SetClipRegion(buffer, flags);
				break;
			case EmfPlusRecordType.OffsetClip:
				OffsetClip(buffer);
				break;
			case EmfPlusRecordType.DrawDriverString:
				DrawDriverString(buffer, flags);
				break;
			// Record types without a case go to the base overload with the raw pointer; a false
			// result throws, and that exception is absorbed by the catch below like any handler
			// failure.
			default:
				if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
				{
					throw new Exception(PdfNamedAction.b("", 18));
				}
				break;
			}
		}
		catch
		{
		}
		// Any exception thrown by a handler is swallowed above, so one bad record does not end
		// playback; returning true asks GDI+ for the next record.
		return true;
	}

	/// <summary>
	/// The data bytes are not read; the values come from oiy() and oiw(), and each is passed on
	/// only when it differs from Display or 1 respectively.
	/// </summary>
	private void ProcessHeader(byte[] data, int flags)
	{
		if (oiy() != GraphicsUnit.Display)
		{
			oir().uzg(oiy());
		}
		if (oiw() != 1f)
		{
			oir().uzc(oiw());
		}
	}

	/// <summary>
	/// Reads the first integer rectangle as bounds, skips a second rectangle and ten further Int32
	/// values, then computes per-axis scale factors that map bounds onto the page size before
	/// starting rendering.
	/// </summary>
	private void ProcessEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		int intSize = GraphicsRenderBase.oig;
		int offset = 0;
		Rectangle bounds = ReadRectangle(data, ref offset);
		ReadRectangle(data, ref offset);
		// The ten values are read only to advance the offset by ten times oig; their contents are
		// not used.
		for (int i = 0; i < 10; i++)
		{
			BitConverter.ToInt32(data, offset);
			offset += intSize;
		}
		// When the bounds do not start at the origin, they are grown by one unit on each axis and
		// moved to (0,0), so later comparisons use the grown width and height.
		PointF origin = bounds.Location;
		if (origin != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}
		// When oir().uzt() is true the page size is the bounds size itself, which makes both scale
		// factors 1 below.
		SizeF pageSize = oir().uzt() ? (SizeF)bounds.Size : oir().uzk().Size;
		// Example with origin (0,0): bounds 200 x 100 and page 400 x 200 give scaleX 400/200 = 2;
		// equal widths give exactly 1. The Y test adds origin.Y before comparing.
		float scaleX = (pageSize.Width == bounds.Width) ? 1f : (pageSize.Width / bounds.Width);
		float scaleY = (pageSize.Height + origin.Y == bounds.Height) ? 1f : (pageSize.Height / bounds.Height);
		PointF translation = PointF.Empty;
		// For a negative origin coordinate, the page extent is reduced by that coordinate first:
		// origin X -10, page width 111 and grown bounds width 101 give 111 - 10 = 101, so scaleX
		// is 1.
		if (origin != PointF.Empty)
		{
			if (origin.X < 0f)
			{
				scaleX = (pageSize.Width + origin.X == bounds.Width) ? 1f : ((pageSize.Width + origin.X) / bounds.Width);
			}
			if (origin.Y < 0f)
			{
				scaleY = (pageSize.Height + origin.Y == bounds.Height) ? 1f : ((pageSize.Height + origin.Y) / bounds.Height);
			}
			// Example: origin (5, 3) gives translation (-3, -1), that is the negated origin
			// shifted by 2 on each axis.
			translation = new PointF(0f - origin.X + 2f, 0f - origin.Y + 2f);
		}
		// The translation and scale are passed to oir().uzc only when both origin coordinates are
		// non-negative; with a negative coordinate the computed values are not applied.
		if (origin.X >= 0f && origin.Y >= 0f)
		{
			oir().uzc(translation, new SizeF(scaleX, scaleY));
		}
		// Rendering is started only after the header's transform has been handed over, so every
		// drawing record that follows sees it.
		StartRendering();
	}

	private void StartRendering()
	{
		oir().vag();
	}

	private void FinishRendering()
	{
		oir().vah();
	}

	/// <summary>
	/// Reads the destination and source rectangles with oii-sized values, takes the unit from the
	/// flags, and stores the container returned by oir().uzc under the id that follows the
	/// rectangles.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		// While oir().uzt() is true, both BeginContainer and EndContainer return at once, so
		// containers are neither opened nor closed; BeginContainerNoParams has no such check.
		if (oir().uzt())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		RectangleF destRect = ReadRectangleF(data, ref offset, size);
		RectangleF srcRect = ReadRectangleF(data, ref offset, size);
		// The whole flags value is cast to GraphicsUnit, so any bits above the unit value would
		// change the result.
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = oir().uzc(destRect, srcRect, unit);
		// PeekInt32 reads at the offset left after the two rectangles without moving it; the
		// container id is the last field read.
		GetObjectTable().__nd4735e3a265e16eee03f5971(PeekInt32(data, ref offset), container);
	}

	/// <summary>
	/// The container id is the first Int32 of the payload; it is stored so that a later
	/// EndContainer with the same id can find it.
	/// </summary>
	private void BeginContainerNoParams(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		GraphicsContainer container = oir().vab();
		int offset = 0;
		int containerId = PeekInt32(data, ref offset);
		GetObjectTable().__nd4735e3a265e16eee03f5971(containerId, container);
	}

	/// <summary>
	/// The payload is a single colour in the byte order ReadColor expects.
	/// </summary>
	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		int offset = 0;
		Color color = ReadColor(data, ref offset);
		oir().uzc(color);
	}

	/// <summary>
	/// The pen comes from the table by the low flag byte, and the record is ignored when that id
	/// does not resolve to a Pen. Angles are always oii-sized, while the rectangle size depends on
	/// the flags.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䀲儴儶儸儶䂼嚾㔀㔂㐄㐆䄈䄊䄌:䠎䠐䂒匔Œ匘Ʌ圜", 17));
		}
		Pen pen = GetObjectTable().tdf(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int size = GraphicsRenderBase.oii;
		int offset = 0;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		// The coordinate size is chosen only after the angles, because only the rectangle follows
		// the compressed-coordinate flag.
		size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		oir().uzg(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// Layout is an Int32 point count followed by the points; count and buffer length are checked
	/// in ReadPoints before any point is read.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䂲䂴伶伸人亼䀾嘀恂恄怆怈䂊䀌䄎圐匒䈔⬖䨘⬚⼜", 16));
		}
		Pen pen = GetObjectTable().tdf(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsRenderBase.oig;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		oir().uzi(pen, points);
	}

	/// <summary>
	/// Reads the tension with oig width, then the count and points, and always fills with Winding
	/// mode. The pen is passed on even when the id does not resolve to a Pen, because this handler
	/// has no null check.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = GetObjectTable().tdf(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n4a44dc15364204a80fe80e90(data, offset, GraphicsRenderBase.oig);
		offset += GraphicsRenderBase.oig;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		oir().uzc(pen, points, tension, fillMode);
	}

	/// <summary>
	/// Reads tension, a segment offset and a third value that only advances the offset, then the
	/// count and points. The segment offset is truncated to int, so 2.9 becomes 2.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䀲伴伶伸人䂼亾倀倂怄䄆嘈恊怌怎怐䂒圔䀖團톚떜鄞", 4));
		}
		Pen pen = GetObjectTable().tdf(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n4a44dc15364204a80fe80e90(data, offset, GraphicsRenderBase.oig);
		offset += GraphicsRenderBase.oig;
		float segmentOffset = __n4a44dc15364204a80fe80e90(data, offset, GraphicsRenderBase.oig);
		offset += GraphicsRenderBase.oig;
		__n4a44dc15364204a80fe80e90(data, offset, GraphicsRenderBase.oig);
		offset += GraphicsRenderBase.oig;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
		// Cap points come from whichever pen was decoded last by ReadPen, not necessarily the pen
		// used here.
		PointF[] capPoints = null;
		if (customEndCapPath != null)
		{
			capPoints = customEndCapPath.PathPoints;
		}
		oir().uzc(pen, points, capPoints, (int)segmentOffset, 1, tension);
	}

	/// <summary>
	/// Skips the record when the id is not a Pen; otherwise reads a single rectangle whose value
	/// size follows the flags.
	/// </summary>
	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		Pen pen = GetObjectTable().tdf(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		oir().uzc(pen, rect);
	}

	/// <summary>
	/// Payload: image-attributes id, unit, source rectangle in oii-sized values, then the
	/// destination rectangle sized by the flags. Non-PNG bitmaps are first re-encoded by
	/// EncodeImage.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		Image image = GetObjectTable().tdf(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsRenderBase.oig;
		int attributesId = BitConverter.ToInt32(data, offset);
		// A negative attributes id means none; a non-negative one is looked up, but the result is
		// not passed to the drawing call.
		if (attributesId >= 0)
		{
			GetObjectTable().tdf(attributesId);
		}
		offset += size;
		// The unit is read as a raw Int32 and cast, so any value is accepted.
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = GraphicsRenderBase.oii;
		RectangleF srcRect = ReadRectangleF(data, ref offset, size);
		size = GetCoordinateSize(flags);
		RectangleF destRect = ReadRectangleF(data, ref offset, size);
		// When EncodeImage returns null (not a bitmap, already PNG, no codec, or save failure),
		// the original image is drawn unchanged.
		MemoryStream stream = EncodeImage(image);
		if (stream == null)
		{
			oir().uzc(image, destRect, srcRect, unit);
			return;
		}
		// The decoded image and its stream are released right after the draw call; the stream
		// stays open until then because Image.FromStream needs it for the image's lifetime.
		Image encoded = Image.FromStream(stream);
		oir().uzc(encoded, destRect, srcRect, unit);
		encoded.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// Like DrawImage, but draws to a list of points instead of a rectangle and passes the
	/// looked-up ImageAttributes on. A negative id, or one that is not ImageAttributes, gives null.
	/// </summary>
	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䀲䂴䄶䂸儺儼嚾儀䀂䄄䂆剈削双収儐凒䄔䄖怘ye䀜剠敢娤妦㈨卪", 10));
		}
		Image image = GetObjectTable().tdf(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsRenderBase.oig;
		int attributesId = BitConverter.ToInt32(data, offset);
		offset += size;
		ImageAttributes attributes = (attributesId >= 0) ? (GetObjectTable().tdf(attributesId) as ImageAttributes) : null;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = GraphicsRenderBase.oii;
		RectangleF srcRect = ReadRectangleF(data, ref offset, size);
		// After the point count the offset advances by oii, the size chosen for the source
		// rectangle, rather than oig.
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		MemoryStream stream = EncodeImage(image);
		if (stream == null)
		{
			oir().uzc(image, points, srcRect, unit, attributes);
			return;
		}
		Image encoded = Image.FromStream(stream);
		oir().uzc(encoded, points, srcRect, unit, attributes);
		encoded.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// Layout matches DrawBeziers: an Int32 count followed by points sized by the flags; the record
	/// is skipped when the pen id does not resolve.
	/// </summary>
	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		Pen pen = GetObjectTable().tdf(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsRenderBase.oig;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		oir().uzc(pen, points);
	}

	/// <summary>
	/// Unlike the other draw records, the path comes from the flags id and the pen id is the first
	/// Int32 of the payload; nothing is drawn unless both ids resolve to the right types.
	/// </summary>
	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䀲䀴䂶倸䂺䀼Ҿѿ׾׿֟֔։֧֟֎փՇԍԙՕӑբՍ", 11));
		}
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = GetObjectTable().tdf(penId) as Pen;
		GraphicsPath path = GetObjectTable().tdf(GetObjectId(flags)) as GraphicsPath;
		if (pen != null && path != null)
		{
			oir().uzc(pen, path);
		}
	}

	/// <summary>
	/// Reads the same layout as DrawArc but sends it to oir().uzc instead of oir().uzg.
	/// </summary>
	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		Pen pen = GetObjectTable().tdf(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		oir().uzc(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// After the count, CheckCount checks that count times four coordinates fit in the remaining
	/// bytes; with oii-sized values and count 3, that is 12 values.
	/// </summary>
	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		Pen pen = GetObjectTable().tdf(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsRenderBase.oig;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		CheckCount(data, offset, count, size * 4);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rects[i] = ReadRectangleF(data, ref offset, size);
		}
		oir().uzc(pen, rects);
	}

	/// <summary>
	/// Decodes font, brush, format, character count, layout rectangle and UTF-16 text, then may
	/// swap the font: for text that fails the PdfString test, for text that GetLineInFont rejects,
	/// or for the family named by PdfNamedAction.b("", 5). It then draws as a path for Devanagari
	/// text, otherwise as text with or without the format.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		bool complexScript = false;
		// The font is taken from the table with tdd and is not checked for null here; later
		// font.Name accesses assume one was found.
		Font font = GetObjectTable().tdd(GetObjectId(flags));
		bool ownsBrush;
		// ownsBrush is true only for an inline colour, so only that brush is disposed at the end;
		// table brushes stay owned by the table.
		Brush brush = ReadFillBrush(data, ref offset, flags, out ownsBrush);
		// Reset to false for every string; the private-font branches below set it to true when
		// they substitute a font from oir().uzw().
		oir().uzi(false);
		int formatId = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		// A negative format id means no format; a non-negative id that is not a StringFormat also
		// yields null.
		StringFormat format = (formatId >= 0) ? (GetObjectTable().tdf(formatId) as StringFormat) : null;
		int length = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		RectangleF layout = ReadRectangleF(data, ref offset, size);
		// The length counts UTF-16 code units, so 5 characters take 10 bytes starting right after
		// the layout rectangle.
		char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
		string text = new string(chars);
		// This block runs only when PdfString's check accepts the text; the Devanagari test sits
		// inside it, so complexScript stays false otherwise.
		if (PdfString.__ne7f6c011776e8db7cd330b54(text))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(font);
			// The font is replaced only when GetLineInFont returns false for this text.
			if (!pdfFont.GetLineInFont(text))
			{
				// Right-to-left text always gets the fallback family, with AdjustBaseline moving
				// the layout so the text keeps its vertical position.
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font original = font.Clone() as Font;
					font = new Font(PdfNamedAction.b("", 5), font.Size, font.Style);
					// The clone keeps the original metrics alive for AdjustBaseline and is
					// disposed right after, since the font variable now points at the replacement.
					AdjustBaseline(original, font, ref layout);
					original.Dispose();
				}
				else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 5)))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					// A lookup key with the style appended is tried first and the bare lowercased
					// name second, so a styled entry wins over the plain one when both exist.
					string styledName = fontName + oir().uzg(font.Style);
					if (oir().uzw().Count > 0 && oir().uzw().ContainsKey(styledName))
					{
						FontEntry entry = oir().uzw()[styledName];
						PrivateFontCollection collection = entry.afws();
						// The first family of the private collection is used at the original size
						// and style.
						font = new Font(collection.Families[0], font.Size, font.Style);
						oir().uzi(true);
					}
					else if (oir().uzw().Count > 0 && oir().uzw().ContainsKey(fontName))
					{
						FontEntry entry = oir().uzw()[fontName];
						PrivateFontCollection collection = entry.afws();
						font = new Font(collection.Families[0], font.Size, font.Style);
						oir().uzi(true);
					}
					else
					{
						Font original = font.Clone() as Font;
						font = new Font(PdfNamedAction.b("", 5), font.Size, font.Style);
						AdjustBaseline(original, font, ref layout);
						original.Dispose();
					}
				}
			}
			complexScript = ContainsDevanagari(text);
		}
		// This check runs again after the block above, whether or not a substitution already
		// happened, so a font that is still the named family goes through the private-font lookup
		// a second time.
		if (font.Name.ToLower().Equals(PdfNamedAction.b("", 5)))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string styledName = fontName + oir().uzg(font.Style);
			if (oir().uzw().Count > 0 && oir().uzw().ContainsKey(styledName))
			{
				FontEntry entry = oir().uzw()[styledName];
				PrivateFontCollection collection = entry.afws();
				font = new Font(collection.Families[0], font.Size, font.Style);
				oir().uzi(true);
			}
			else if (oir().uzw().Count > 0 && oir().uzw().ContainsKey(fontName))
			{
				FontEntry entry = oir().uzw()[fontName];
				PrivateFontCollection collection = entry.afws();
				font = new Font(collection.Families[0], font.Size, font.Style);
				oir().uzi(true);
			}
			else
			{
				// The using block disposes only the clone; the replacement font assigned to font
				// lives on for drawing.
				using (Font original = font.Clone() as Font)
				{
					font = new Font(PdfNamedAction.b("", 5), font.Size, font.Style);
					AdjustBaseline(original, font, ref layout);
					SizeF originalSize = MeasureString2(text, original, null);
					SizeF replacementSize = MeasureString2(text, font, null);
					// For bold text, a replacement more than 0.75 wider than the original is
					// shrunk: each step lowers the size by 0.01 and remeasures until the
					// difference drops below 0.75. For example, widths 40 and 41 keep stepping
					// until the replacement measures under 40.75.
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold && replacementSize.Width - originalSize.Width > 0.75)
					{
						float fontSize = font.Size;
						while (replacementSize.Width - originalSize.Width >= 0.75)
						{
							fontSize -= 0.01f;
							font = new Font(font.Name, fontSize, font.Style);
							replacementSize = MeasureString2(text, font, null);
						}
					}
				}
			}
		}
		if (complexScript)
		{
			// Devanagari text is turned into glyph outlines and filled with the brush instead of
			// being drawn as text.
			GraphicsPath path = new GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
			oir().uzc(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && IsValidRect(layout))
		{
			oir().uzc(text, font, brush, layout, format);
		}
		else if (font != null && IsValidRect(layout))
		{
			// Only a zero-size layout with the named family takes this path, which enlarges the
			// font until the PDF measurement is at least as tall as GDI+'s.
			if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b("", 5)))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						SizeF gdiSize = graphics.MeasureString(text, font);
						SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						// leading is the GDI+ height minus font.Height, so the loop condition
						// compares the starting font.Height with the PDF height. For example,
						// Height 15 against PDF height 14 grows the font 0.5 at a time until
						// PdfTrueTypeFont reports at least 15.
						float leading = gdiSize.Height - font.Height;
						while (gdiSize.Height - leading > pdfSize.Height)
						{
							float fontSize = font.Size + 0.5f;
							font = new Font(font.Name, fontSize, font.Style);
							pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			oir().uzc(text, font, brush, layout);
		}
		if (ownsBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Measures text in points at 96 DPI through MeasureCharacterRanges over the whole string. The
	/// width includes the left offset twice, for example X 1.5 and width 40 give 43. Empty or null
	/// text returns SizeF.Empty without creating a bitmap.
	/// </summary>
	internal SizeF MeasureString2(string text, Font font, StringFormat format)
	{
		if (text == null || text.Length == 0)
		{
			return SizeF.Empty;
		}
		bool ownsFormat = false;
		CharacterRange[] ranges = new CharacterRange[1]
		{
			new CharacterRange(0, text.Length)
		};
		RectangleF bounds = default(RectangleF);
		if (format == null)
		{
			ownsFormat = true;
			format = CreateMeasureFormat();
		}
		// A format supplied by the caller has its measurable ranges overwritten here; only a
		// format created by CreateMeasureFormat is disposed afterwards.
		format.SetMeasurableCharacterRanges(ranges);
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				// A layout rectangle of int.MaxValue on both axes lets the text lay out without
				// wrapping inside the measured area.
				Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				bounds = regions[0].GetBounds(graphics);
				bounds.Width += 2f * bounds.X;
				regions[0].Dispose();
			}
		}
		if (ownsFormat)
		{
			format.Dispose();
		}
		return bounds.Size;
	}

	/// <summary>
	/// GenericTypographic with trailing spaces measured and no clipping keeps spaces and overhang
	/// in the measured width.
	/// </summary>
	private StringFormat CreateMeasureFormat()
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		format.FormatFlags |= StringFormatFlags.NoClip;
		format.Trimming = StringTrimming.Word;
		return format;
	}

	/// <summary>
	/// Moves the layout down by the original font's Height times the vao/vay ratio of its Metrics,
	/// minus the same product for the replacement. For example, 12 times 0.8 against 12 times 0.75
	/// gives +0.6, so both fonts share the same vertical reference.
	/// </summary>
	private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
	{
		PdfFontBase originalFont = new PdfTrueTypeFont(original);
		PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
		layout.Y += originalFont.Height * (originalFont.Metrics.vao / originalFont.Metrics.vay) - replacementFont.Height * (replacementFont.Metrics.vao / replacementFont.Metrics.vay);
	}

	/// <summary>
	/// Reads the brush, skips two Int32 fields, reads a glyph count and UTF-16 characters, then one
	/// position per character stored after all the characters. Each character is drawn on its own.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = GetObjectTable().tdd(GetObjectId(flags));
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		bool ownsBrush;
		Brush brush = ReadFillBrush(data, ref offset, flags, out ownsBrush);
		BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		int length = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		char[] glyphs = Encoding.Unicode.GetChars(data, offset, length * 2);
		// Positions start right after the character data, so for 4 characters the first point is
		// read 8 bytes past the text start.
		offset += length * 2;
		foreach (char glyph in glyphs)
		{
			PointF position = ReadPoint(data, ref offset, size);
			// The zero-size layout is placed one em above the recorded point, since the point
			// gives a baseline position while the layout rectangle is anchored at its top.
			RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			oir().uzc(glyph.ToString(), font, brush, layout);
		}
		if (ownsBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Fetches the container stored by BeginContainer or BeginContainerNoParams under the payload's
	/// first Int32 and passes it to oir().uzc; an id that does not resolve passes null.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (oir().uzt())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		int containerId = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = GetObjectTable().tdg(containerId) as GraphicsContainer;
		oir().uzc(container);
	}

	/// <summary>
	/// Reads fill mode from the flags, then brush, an oii-sized tension, count and points.
	/// Inline-colour brushes from this overload are not disposed here.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int offset = 0;
		Brush brush = ReadFillBrush(data, ref offset, flags);
		float tension = __n4a44dc15364204a80fe80e90(data, offset, GraphicsRenderBase.oii);
		offset += GraphicsRenderBase.oii;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		int size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		oir().uzc(brush, points, fillMode, tension);
	}

	/// <summary>
	/// Brush first, then a rectangle whose value size follows the flags.
	/// </summary>
	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		int offset = 0;
		Brush brush = ReadFillBrush(data, ref offset, flags);
		int size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		oir().uzc(brush, rect);
	}

	/// <summary>
	/// The path comes from the flags id and the brush from the payload; nothing is drawn when the
	/// id does not resolve to a GraphicsPath.
	/// </summary>
	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		GraphicsPath path = GetObjectTable().tdf(GetObjectId(flags)) as GraphicsPath;
		int offset = 0;
		Brush brush = ReadFillBrush(data, ref offset, flags);
		if (path != null)
		{
			oir().uzc(brush, path);
		}
	}

	/// <summary>
	/// Brush, two oii-sized angles and a flag-sized rectangle, in that order; the rectangle is
	/// handed over as four separate values.
	/// </summary>
	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		int offset = 0;
		Brush brush = ReadFillBrush(data, ref offset, flags);
		int size = GraphicsRenderBase.oii;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		oir().uzc(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// Brush, then an Int32 point count, then the points, with bounds checked in ReadPoints.
	/// </summary>
	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		Brush brush = ReadFillBrush(data, ref offset, flags);
		int size = GraphicsRenderBase.oig;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		oir().uzc(brush, points);
	}

	/// <summary>
	/// Reads the brush and rectangles, then may skip the whole record: while checkBackgroundFill is
	/// set, a non-solid brush or a solid colour with any channel at 255 causes the skip and clears
	/// the flag. A solid colour such as (10, 20, 30) is drawn and leaves the check active for the
	/// next FillRects.
	/// </summary>
	private void FillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		int offset = 0;
		Brush brush = ReadFillBrush(data, ref offset, flags);
		int size = GraphicsRenderBase.oig;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		CheckCount(data, offset, count, size * 4);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rects[i] = ReadRectangleF(data, ref offset, size);
		}
		if (checkBackgroundFill)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				checkBackgroundFill = false;
				return;
			}
		}
		oir().uzc(brush, rects);
	}

	/// <summary>
	/// Brush comes from the payload and the region from the flags id; nothing is drawn unless the
	/// id resolves to a Region.
	/// </summary>
	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		Brush brush = ReadFillBrush(data, ref offset, flags);
		Region region = GetObjectTable().tdf(GetObjectId(flags)) as Region;
		if (region != null)
		{
			oir().uzc(brush, region);
		}
	}

	/// <summary>
	/// Reads six oii-sized matrix elements; the order bit in the flags chooses Append or Prepend.
	/// </summary>
	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䀲伴䂶佸䄺卼૾଀ଂଂଂാ඄ピ消ਊਈ儌䀎剐我䜒兔", 8));
		}
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		oir().uzc(matrix, order);
	}

	/// <summary>
	/// The object type sits in bits 8 to 15 of the flags and the table id in bits 0 to 7: flags
	/// 0x0203 give type bits 0x0200 and id 3. Types without a case, and readers that return null,
	/// leave the table unchanged.
	/// </summary>
	private void ReadObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		ObjectType objectType = (ObjectType)(flags & 65280);
		int objectId = GetObjectId(flags);
		int offset = 0;
		object value = null;
		switch (objectType)
		{
		case ObjectType.Brush:
			value = ReadBrush(data, ref offset);
			break;
		case ObjectType.Pen:
			value = ReadPen(data, ref offset);
			break;
		case ObjectType.Path:
			value = ReadPath(data, ref offset);
			break;
		case ObjectType.Region:
			value = ReadRegion(data, ref offset);
			break;
		case ObjectType.Image:
			value = ReadImage(data, ref offset);
			break;
		case ObjectType.Font:
			value = ReadFont(data, ref offset);
			break;
		case ObjectType.StringFormat:
			value = ReadStringFormat(data, ref offset);
			break;
		}
		if (value != null)
		{
			GetObjectTable().tde(objectId, value);
		}
	}

	/// <summary>
	/// Two oii-sized offsets, dx then dy, are passed to oir().uzc.
	/// </summary>
	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
		oir().uzc(dx, dy);
	}

	/// <summary>
	/// The payload is only checked for null; clearing the clip needs no data.
	/// </summary>
	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䈲䂴䀶儸䜺剼倾嘀倂⨄倆☈圊掌䂎嘐剒嬔䜖剘䜚㰜䜞", 12));
		}
		oir().vac();
	}

	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䈲䂴䀶儸䜺剼倾嘀倂⨄倆☈圊掌䂎嘐剒䂌䂎㰐慒䈔Ɀ劘㔚儜䂞嘠剢Ʊ儦ܨἪἬἮ☰Ⅎℴஸ㔺ो拾䞿嶟啁趃", 2));
		}
		oir().vad();
	}

	/// <summary>
	/// Fetches, by the payload's first Int32, the state that Save stored; an unknown id passes null
	/// to oir().uzc.
	/// </summary>
	private void Restore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		int stateId = BitConverter.ToInt32(data, 0);
		GraphicsState state = GetObjectTable().tdg(stateId) as GraphicsState;
		oir().uzc(state);
	}

	/// <summary>
	/// A single oii-sized angle; the flags choose whether the rotation is appended or prepended.
	/// </summary>
	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		float angle = __n4a44dc15364204a80fe80e90(data, offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		oir().uzc(angle, order);
	}

	/// <summary>
	/// Stores the state returned by oir().vae() under the payload's id, so a Restore with the same
	/// id can get it back.
	/// </summary>
	private void Save(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		int stateId = BitConverter.ToInt32(data, 0);
		GetObjectTable().__nd4735e3a265e16eee03f5971(stateId, oir().vae());
	}

	/// <summary>
	/// Two oii-sized factors, sx then sy, with the order taken from the flags.
	/// </summary>
	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		float sx = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sy = __n4a44dc15364204a80fe80e90(data, offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		oir().uzg(sx, sy, order);
	}

	/// <summary>
	/// Only validates the payload; the anti-alias setting has no effect on output.
	/// </summary>
	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
	}

	/// <summary>
	/// The path from the table is disposed when the using block ends, right after oir().uzc
	/// returns, even though the table entry still refers to it.
	/// </summary>
	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("Ā倂匄䄆儈儊嘌◎Ꜥᜠݢݤݢ߼ࠦࢨઊવ䈬最䈰䈲嬴䤶", 16));
		}
		CombineMode combineMode = GetCombineMode(flags);
		using (GraphicsPath path = GetObjectTable().tdf(GetObjectId(flags)) as GraphicsPath)
		{
			if (path != null)
			{
				oir().uzc(path, combineMode);
			}
		}
	}

	/// <summary>
	/// The rectangle always uses oii-sized values, regardless of the compressed-coordinate flag.
	/// </summary>
	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		CombineMode combineMode = GetCombineMode(flags);
		oir().uzc(rect, combineMode);
	}

	/// <summary>
	/// An empty region, tested against the Graphics from GetObjectTable().tdd(), is skipped, as is
	/// an id that does not resolve to a Region.
	/// </summary>
	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		CombineMode combineMode = GetCombineMode(flags);
		Region region = GetObjectTable().tdf(GetObjectId(flags)) as Region;
		if (region != null && !region.IsEmpty(GetObjectTable().tdd()))
		{
			oir().uzc(region, combineMode);
		}
	}

	/// <summary>
	/// Accepted and ignored; its case in the dispatch keeps it out of the default branch, which
	/// would otherwise call the base overload.
	/// </summary>
	private void SetCompositingMode(byte[] data, int flags)
	{
	}

	private void SetCompositingQuality(byte[] data, int flags)
	{
	}

	private void SetInterpolationMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// Takes the unit from the flags and the scale from the first float. World returns without
	/// change, Point is kept, and every other unit becomes Pixel; oir().uzo() is then multiplied by
	/// the scale.
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (unit == GraphicsUnit.World)
		{
			return;
		}
		MetafileSource source = oir();
		source.uzg((unit == GraphicsUnit.Point) ? unit : GraphicsUnit.Pixel);
		oir().uzc(oir().uzo() * scale);
	}

	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// Two Int32 values form the origin point, which is passed on to oir().uzc.
	/// </summary>
	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		int offset = 0;
		int size = GraphicsRenderBase.oig;
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		Point origin = new Point(x, y);
		oir().uzc(origin);
	}

	private void SetTextContrast(int flags)
	{
	}

	/// <summary>
	/// The whole flags value is cast to TextRenderingHint and set on oir().uzl().
	/// </summary>
	private void SetTextRenderingHint(int flags)
	{
		TextRenderingHint hint = (TextRenderingHint)flags;
		oir().uzl().TextRenderingHint = hint;
	}

	/// <summary>
	/// No null check here; ReadMatrix throws ArgumentNullException on null data.
	/// </summary>
	private void SetWorldTransform(byte[] data)
	{
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		oir().uzg(matrix);
	}

	/// <summary>
	/// Two oii-sized offsets with the order taken from the flags.
	/// </summary>
	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		int offset = 0;
		int size = GraphicsRenderBase.oii;
		float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		oir().uzc(dx, dy, order);
	}

	/// <summary>
	/// Reads the version, skips one Int32, reads the pen flags, skips another Int32 and reads the
	/// width. Optional fields then follow in the fixed order of the flag checks below, and the
	/// brush comes last. Each optional read moves the offset, so the order of these blocks must
	/// match the data.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		customEndCapPath = null;
		Pen pen = null;
		int version = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		offset += GraphicsRenderBase.oig;
		int floatSize = GraphicsRenderBase.oii;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		offset += GraphicsRenderBase.oig;
		float width = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
		offset += floatSize;
		// The pen starts with Color.Empty; its real colour comes from the brush assigned at the
		// end.
		pen = new Pen(Color.Empty, width);
		if ((penFlags & PenFlags.Transform) != 0)
		{
			pen.Transform = ReadMatrix(data, ref offset, GraphicsRenderBase.oii);
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			int startCap = BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			pen.StartCap = (LineCap)startCap;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			int endCap = BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			pen.EndCap = (LineCap)endCap;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			int lineJoin = BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			pen.LineJoin = (LineJoin)lineJoin;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, offset);
			offset += GraphicsRenderBase.oii;
			pen.MiterLimit = miterLimit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			int dashStyle = BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			pen.DashStyle = (DashStyle)dashStyle;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			pen.DashCap = dashCap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, offset);
			offset += GraphicsRenderBase.oii;
			pen.DashOffset = dashOffset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			// Dash pattern and compound array use the same layout: an Int32 count followed by that
			// many oii-sized values.
			pen.DashPattern = ReadFloatArray(data, ref offset, GraphicsRenderBase.oii);
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			pen.Alignment = alignment;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = ReadFloatArray(data, ref offset, GraphicsRenderBase.oii);
		}
		// Custom start caps are not decoded; the stored size only moves the offset past them.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			offset += capSize;
		}
		// Skips four Int32 fields, takes the end-cap style from the fifth, then moves forward one
		// oig step at a time until it finds an Int32 equal to the version read at the start, and
		// parses the cap path from there.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			offset += GraphicsRenderBase.oig;
			offset += GraphicsRenderBase.oig;
			offset += GraphicsRenderBase.oig;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker;
			do
			{
				offset += GraphicsRenderBase.oig;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);
			GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
			// The cap path's points and types are copied into a new GraphicsPath kept in
			// customEndCapPath.
			customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}
		Brush brush = ReadBrush(data, ref offset);
		pen.Brush = brush;
		return pen;
	}

	/// <summary>
	/// Skips one Int32, reads the point count, skips another Int32, then reads the points followed
	/// by one type byte per point. The pen flags passed in decide the coordinate size.
	/// </summary>
	private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
	{
		offset += GraphicsRenderBase.oig;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		GraphicsPath path = new GraphicsPath(points, types);
		offset += count;
		return path;
	}

	/// <summary>
	/// Skips the version, then reads the format. Format 0 returns null. Raw bitmaps with non-zero
	/// width, height and stride are copied row by row into a new Bitmap; other bitmaps use the rest
	/// of the buffer, and metafiles use their stored length. In both of those cases the bytes are
	/// decoded with Image.FromStream.
	/// </summary>
	private Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		offset += GraphicsRenderBase.oig;
		int intSize = GraphicsRenderBase.oig;
		Image image = null;
		ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
		offset += intSize;
		if ((int)format == 0)
		{
			return image;
		}
		bool isRawBitmap = false;
		int length = 0;
		if (format == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, offset);
			offset += intSize;
			int height = BitConverter.ToInt32(data, offset);
			offset += intSize;
			int stride = BitConverter.ToInt32(data, offset);
			offset += intSize;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
			offset += intSize;
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			offset += GraphicsRenderBase.oig;
			if (isRawBitmap)
			{
				// Checks run in long arithmetic so they cannot overflow. The pixel width must fit
				// in the stride: 3 pixels at 24 bits need 72 bits, so a stride of at least 9
				// bytes.
				if (width < 0 || height < 0 || stride < 0 || offset < 0 || offset > data.Length || (long)stride * height > data.Length - offset || (long)width * Image.GetPixelFormatSize(pixelFormat) > (long)stride * 8)
				{
					throw new ArgumentOutOfRangeException();
				}
				length = stride * height;
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				// Each row copies the smaller of the source stride and the bitmap's own stride, so
				// a padded bitmap row of 12 bytes gets 9 bytes from a stride-9 source.
				int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
				for (int row = 0; row < height; row++)
				{
					IntPtr target = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
					Marshal.Copy(data, offset + row * stride, target, rowLength);
				}
				bitmap.UnlockBits(bitmapData);
				image = bitmap;
			}
			else
			{
				length = data.Length - offset;
			}
		}
		else if (format == ObjectImageFormat.Metafile)
		{
			offset += GraphicsRenderBase.oig;
			length = BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
		}
		if (isRawBitmap)
		{
			return image;
		}
		// The stream wraps the existing array without copying and is not disposed, because
		// Image.FromStream needs it open for the image's lifetime.
		MemoryStream stream = new MemoryStream(data, offset, length);
		image = Image.FromStream(stream);
		return image;
	}

	/// <summary>
	/// Skips the version, reads the point count and path flags, then the points and one type byte
	/// per point. The offset is padded to a 4-byte boundary: 5 points use 5 type bytes plus 3
	/// padding bytes. A count of zero or less gives an empty path.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		offset += GraphicsRenderBase.oig;
		GraphicsPath path = null;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		FillMode fillMode = GetFillMode(pathFlags);
		if (count <= 0)
		{
			path = new GraphicsPath();
		}
		else
		{
			int size = GetCoordinateSize(pathFlags);
			PointF[] points = ReadPoints(data, ref offset, count, size);
			byte[] types = new byte[count];
			Array.Copy(data, offset, types, 0, count);
			path = new GraphicsPath(points, types);
			offset += count;
			int padding = count % 4;
			if (padding > 0)
			{
				offset += 4 - padding;
			}
		}
		path.FillMode = fillMode;
		return path;
	}

	/// <summary>
	/// The stored count is halved to get the number of combine modes, and the modes are written
	/// into the array back to front. The first node read becomes the base region, and each later
	/// node is combined into it in array order; the loop stops early once the data runs out.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		Region region = null;
		offset += GraphicsRenderBase.oig;
		int intSize = GraphicsRenderBase.oig;
		int count = BitConverter.ToInt32(data, offset);
		offset += intSize;
		count /= 2;
		CheckCount(data, offset, count, intSize);
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			int mode = BitConverter.ToInt32(data, offset);
			offset += intSize;
			// With two modes read as m0 then m1, the array becomes [m1, m0], so m1 combines the
			// second node into the base.
			modes[modes.Length - 1 - i] = (CombineMode)mode;
		}
		region = ReadRegionNode(data, ref offset, intSize);
		for (int j = 0; j < modes.Length && offset < data.Length; j++)
		{
			Region node = ReadRegionNode(data, ref offset, intSize);
			region = CombineRegions(region, node, modes[j]);
		}
		return region;
	}

	/// <summary>
	/// Skips the version, then reads the em size, unit, style, one skipped Int32, the name length
	/// and the UTF-16 family name. The size is divided by oir().uzo() before the Font is built.
	/// </summary>
	private Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		offset += GraphicsRenderBase.oig;
		int floatSize = GraphicsRenderBase.oii;
		float emSize = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
		offset += floatSize;
		emSize /= oir().uzo();
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		offset += GraphicsRenderBase.oig;
		int length = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		// Shifting left by one doubles the length into a byte count: 6 characters become 12 bytes.
		int byteCount = length << 1;
		char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, emSize, style, unit);
	}

	/// <summary>
	/// The fields are read in a fixed sequence: flags, a skipped Int32, alignment, line alignment,
	/// digit substitution, language, first tab offset, hotkey prefix, 12 skipped bytes, trimming,
	/// the tab and range counts, then the tab stops and ranges.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		offset += GraphicsRenderBase.oig;
		int intSize = GraphicsRenderBase.oig;
		int value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		StringFormat format = new StringFormat((StringFormatFlags)value);
		offset += intSize;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		format.Alignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		format.LineAlignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		StringDigitSubstitute substitute = (StringDigitSubstitute)value;
		// Only the low 16 bits of the language field are kept: 0x00010409 becomes 0x0409.
		int language = BitConverter.ToInt32(data, offset) & 65535;
		offset += intSize;
		format.SetDigitSubstitution(language, substitute);
		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += GraphicsRenderBase.oii;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		format.HotkeyPrefix = (HotkeyPrefix)value;
		offset += 12;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		format.Trimming = (StringTrimming)value;
		int tabStopCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int rangeCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		if (tabStopCount > 0)
		{
			CheckCount(data, offset, tabStopCount, GraphicsRenderBase.oii);
			float[] tabStops = new float[tabStopCount];
			for (int i = 0; i < tabStopCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, offset);
				offset += GraphicsRenderBase.oii;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CheckCount(data, offset, rangeCount, GraphicsRenderBase.oig * 2);
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int j = 0; j < rangeCount; j++)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += GraphicsRenderBase.oig;
				int last = BitConverter.ToInt32(data, offset);
				offset += GraphicsRenderBase.oig;
				// Ranges are stored as first and last positions; first 2 and last 7 become
				// CharacterRange(2, 5).
				ranges[j] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	/// <summary>
	/// Skips the version and reads the type; types without a case return null, which a pen or a
	/// table entry then receives.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset)
	{
		offset += GraphicsRenderBase.oig;
		BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		Brush brush = null;
		switch (brushType)
		{
		case BrushType.SolidBrush:
		{
			Color color = ReadColor(data, ref offset);
			brush = new SolidBrush(color);
			break;
		}
		case BrushType.HatchBrush:
			brush = ReadHatchBrush(data, ref offset);
			break;
		case BrushType.TextureBrush:
			brush = ReadTextureBrush(data, ref offset);
			break;
		case BrushType.PathGradientBrush:
			brush = ReadPathGradientBrush(data, ref offset);
			break;
		case BrushType.LienarGradientBrush:
			brush = ReadLinearGradientBrush(data, ref offset);
			break;
		}
		return brush;
	}

	/// <summary>
	/// Layout is an Int32 hatch style followed by the foreground and background colours.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		int intSize = GraphicsRenderBase.oig;
		int style = BitConverter.ToInt32(data, offset);
		offset += intSize;
		HatchStyle hatchStyle = (HatchStyle)style;
		Color foreColor = ReadColor(data, ref offset);
		Color backColor = ReadColor(data, ref offset);
		return new HatchBrush(hatchStyle, foreColor, backColor);
	}

	/// <summary>
	/// After the flags, wrap mode and rectangle, four colours are read to move the offset, but only
	/// the first two go to the constructor, at angle 0. A fresh Blend is set first, then the
	/// optional parts follow in data order: matrix (bit 2), blend (bit 8), colour blend (bit 4,
	/// read only while bytes remain) and gamma correction (bit 128).
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		int colorCount = 4;
		GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		int size = GraphicsRenderBase.oii;
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			colors[i] = ReadColor(data, ref offset);
		}
		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		brush.Blend = new Blend();
		brush.WrapMode = wrapMode;
		if (((int)gradientFlags & 2) > 0)
		{
			brush.Transform = ReadMatrix(data, ref offset, size);
		}
		if (((int)gradientFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, GraphicsRenderBase.oii, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if (((int)gradientFlags & 4) > 0 && offset < data.Length)
		{
			brush.InterpolationColors = ReadColorBlend(data, ref offset, GraphicsRenderBase.oii);
		}
		brush.GammaCorrection = ((int)gradientFlags & 128) > 0;
		return brush;
	}

	/// <summary>
	/// Reads flags, wrap mode, centre colour, centre point and the surround colours, skips one
	/// Int32, then reads the boundary path whose points build the brush. Matrix, blend, colour
	/// blend and focus scales follow only when their flags are set, in that order.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Color centerColor = ReadColor(data, ref offset);
		PointF centerPoint = ReadPoint(data, ref offset, GraphicsRenderBase.oii);
		int colorCount = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		CheckCount(data, offset, colorCount, 4);
		Color[] surroundColors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			surroundColors[i] = ReadColor(data, ref offset);
		}
		BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		GraphicsPath path = ReadPath(data, ref offset);
		PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		brush.Blend = new Blend();
		if ((gradientFlags & GradientBrushFlags.Matrix) != 0)
		{
			brush.Transform = ReadMatrix(data, ref offset, GraphicsRenderBase.oii);
		}
		if ((gradientFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, GraphicsRenderBase.oii, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((gradientFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			brush.InterpolationColors = ReadColorBlend(data, ref offset, GraphicsRenderBase.oii);
		}
		if ((gradientFlags & GradientBrushFlags.FocusScales) != 0)
		{
			offset += GraphicsRenderBase.oig;
			brush.FocusScales = ReadPoint(data, ref offset, GraphicsRenderBase.oii);
		}
		return brush;
	}

	/// <summary>
	/// Bit 2 of the texture flags means a transform matrix comes before the image data; it is
	/// applied only after the brush is built from the image.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		int textureFlags = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		bool hasTransform = (textureFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Matrix transform = null;
		if (hasTransform)
		{
			transform = ReadMatrix(data, ref offset, GraphicsRenderBase.oii);
		}
		Image image = ReadImage(data, ref offset);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = transform;
		}
		return brush;
	}

	/// <summary>
	/// Bit 0x4000 of the flags selects oih-sized coordinates; without it, coordinates use oii.
	/// </summary>
	private int GetCoordinateSize(int flags)
	{
		if ((flags & 16384) != 0)
		{
			return GraphicsRenderBase.oih;
		}
		return GraphicsRenderBase.oii;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Reads all positions, then all factors, then sorts both arrays by position: positions [1, 0,
	/// 0.5] with factors [a, b, c] become [0, 0.5, 1] and [b, c, a]. It returns the offset after
	/// the data instead of taking it by ref.
	/// </summary>
	private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
	{
		int position = offset;
		int count = BitConverter.ToInt32(data, position);
		position += GraphicsRenderBase.oig;
		CheckCount(data, position, count, GraphicsRenderBase.oii * 2);
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n4a44dc15364204a80fe80e90(data, position, GraphicsRenderBase.oii);
			position += GraphicsRenderBase.oii;
		}
		for (int j = 0; j < count; j++)
		{
			factors[j] = __n4a44dc15364204a80fe80e90(data, position, GraphicsRenderBase.oii);
			position += GraphicsRenderBase.oii;
		}
		Array.Sort(positions, factors);
		return position;
	}

	/// <summary>
	/// Each entry needs size bytes for its position plus 4 bytes for its colour, which is what the
	/// bounds check multiplies by. Positions and colours are sorted together by position, as in
	/// ReadBlend.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		CheckCount(data, offset, count, size + 4);
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			float position = __n4a44dc15364204a80fe80e90(data, offset, size);
			offset += size;
			positions[i] = position;
		}
		Color[] colors = new Color[count];
		for (int j = 0; j < count; j++)
		{
			colors[j] = ReadColor(data, ref offset);
		}
		ColorBlend blend = new ColorBlend(count);
		Array.Sort(positions, colors);
		blend.Positions = positions;
		blend.Colors = colors;
		return blend;
	}

	/// <summary>
	/// Checks that count points of two size-byte values fit before allocating, so a huge or
	/// negative count throws before any memory is used.
	/// </summary>
	private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
	{
		CheckCount(data, offset, count, size * 2);
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = ReadPoint(data, ref offset, size);
		}
		return points;
	}

	/// <summary>
	/// X then Y, each size bytes wide, with the offset advanced past both.
	/// </summary>
	private PointF ReadPoint(byte[] data, ref int offset, int size)
	{
		float x = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float y = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		return new PointF(x, y);
	}

	/// <summary>
	/// Reads X, Y, width and height in that order, each size bytes wide.
	/// </summary>
	private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		float x = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float y = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float width = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float height = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Unlike the other readers, this one does not advance the offset.
	/// </summary>
	private int PeekInt32(byte[] data, ref int offset)
	{
		return BitConverter.ToInt32(data, offset);
	}

	/// <summary>
	/// The product is taken in long so a large count cannot wrap around: 0x40000000 elements of 8
	/// bytes would overflow int but here simply fail the length test and throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	private static void CheckCount(byte[] data, int offset, int count, int elementSize)
	{
		if (count < 0 || offset < 0 || offset > data.Length || (long)count * elementSize > data.Length - offset)
		{
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Bytes are stored as blue, green, red, alpha: 0x10, 0x20, 0x30, 0xFF give ARGB (255, 0x30,
	/// 0x20, 0x10).
	/// </summary>
	private Color ReadColor(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		byte blue = data[offset];
		offset++;
		byte green = data[offset];
		offset++;
		byte red = data[offset];
		offset++;
		byte alpha = data[offset];
		offset++;
		return Color.FromArgb(alpha, red, green, blue);
	}

	/// <summary>
	/// The six values map to the Matrix constructor's m11, m12, m21, m22, dx and dy in that order.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
			offset += size;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	/// <summary>
	/// Bits 8 to 15 hold the mode: flags 0x0103 give 1, which is CombineMode.Intersect.
	/// </summary>
	private CombineMode GetCombineMode(int flags)
	{
		return (CombineMode)((flags >> 8) & 255);
	}

	/// <summary>
	/// Bit 0x2000 means Append; without it, the transform is prepended.
	/// </summary>
	private MatrixOrder GetMatrixOrder(int flags)
	{
		if ((flags & 8192) != 0)
		{
			return MatrixOrder.Append;
		}
		return MatrixOrder.Prepend;
	}

	/// <summary>
	/// Reads an Int32 count, checks the bounds, then reads count values of the given size.
	/// </summary>
	private float[] ReadFloatArray(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		CheckCount(data, offset, count, size);
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
			offset += size;
		}
		return values;
	}

	/// <summary>
	/// Skips the Int32 that comes before the path data and reads the path with ReadPath's own
	/// layout; the size argument is not used.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		return ReadPath(data, ref offset);
	}

	/// <summary>
	/// The leading Int32 picks a rectangle, a path, an empty region or an infinite one. Any other
	/// state leaves the result null, which CombineRegions then rejects with ArgumentNullException.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		Region region = null;
		ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
		offset += GraphicsRenderBase.oig;
		switch (state)
		{
		case ObjectRegionInitState.Rectangle:
		{
			RectangleF rect = ReadRectangleF(data, ref offset, size);
			region = new Region(rect);
			break;
		}
		case ObjectRegionInitState.GraphpicsPath:
		{
			GraphicsPath path = ReadRegionPath(data, ref offset, size);
			if (path != null)
			{
				region = new Region(path);
			}
			break;
		}
		case ObjectRegionInitState.Empty:
			region = new Region(RectangleF.Empty);
			region.MakeEmpty();
			break;
		case ObjectRegionInitState.Infinity:
			region = new Region();
			region.MakeInfinite();
			break;
		}
		return region;
	}

	/// <summary>
	/// Replace returns a clone of source in place of target; every other mode modifies target in
	/// place and returns it. A mode without a case leaves target unchanged.
	/// </summary>
	private Region CombineRegions(Region target, Region source, CombineMode combineMode)
	{
		if (target == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		switch (combineMode)
		{
		case CombineMode.Replace:
			target = source.Clone();
			break;
		case CombineMode.Intersect:
			target.Intersect(source);
			break;
		case CombineMode.Union:
			target.Union(source);
			break;
		case CombineMode.Xor:
			target.Xor(source);
			break;
		case CombineMode.Exclude:
			target.Exclude(source);
			break;
		case CombineMode.Complement:
			target.Complement(source);
			break;
		}
		return target;
	}

	/// <summary>
	/// The low byte of the flags is the object id, so ids range from 0 to 255.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 255;
	}

	/// <summary>
	/// Bit 0x8000 means the brush is an inline colour rather than a table id.
	/// </summary>
	private bool IsColorFlag(int flags)
	{
		return (flags & 32768) > 0;
	}

	/// <summary>
	/// Bit 0x2000 means Winding, otherwise Alternate; GetMatrixOrder reads the same bit as a matrix
	/// order.
	/// </summary>
	private FillMode GetFillMode(int flags)
	{
		if ((flags & 8192) != 0)
		{
			return FillMode.Winding;
		}
		return FillMode.Alternate;
	}

	/// <summary>
	/// With the colour bit set, a new SolidBrush is built from four colour bytes; otherwise an
	/// Int32 brush id is read and the brush comes from the table.
	/// </summary>
	private Brush ReadFillBrush(byte[] data, ref int offset, int flags)
	{
		Brush brush;
		if (IsColorFlag(flags))
		{
			Color color = ReadColor(data, ref offset);
			brush = new SolidBrush(color);
		}
		else
		{
			int brushId = BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			brush = GetObjectTable().tde(brushId);
		}
		return brush;
	}

	/// <summary>
	/// Same reading as the overload above, and also reports whether the caller created the brush
	/// and must dispose it.
	/// </summary>
	private Brush ReadFillBrush(byte[] data, ref int offset, int flags, out bool ownsBrush)
	{
		Brush brush;
		if (IsColorFlag(flags))
		{
			Color color = ReadColor(data, ref offset);
			brush = new SolidBrush(color);
			ownsBrush = true;
		}
		else
		{
			int brushId = BitConverter.ToInt32(data, offset);
			offset += GraphicsRenderBase.oig;
			brush = GetObjectTable().tde(brushId);
			ownsBrush = false;
		}
		return brush;
	}

	/// <summary>
	/// Reads four Int32 values as X, Y, width and height; used for the EMF header bounds.
	/// </summary>
	private Rectangle ReadRectangle(byte[] data, ref int offset)
	{
		int intSize = GraphicsRenderBase.oig;
		int x = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int y = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int width = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int height = BitConverter.ToInt32(data, offset);
		offset += intSize;
		return new Rectangle(x, y, width, height);
	}

	/// <summary>
	/// A GetDC record starts forwarding mode unless the metafile is EmfPlusDual. While the mode is
	/// on, each record in the classic EMF range, EmfMin 1 to EmfMax 122, goes to the base overload,
	/// and the first record outside that range ends the mode. EnumerateRecord still dispatches the
	/// record after this returns.
	/// </summary>
	private void PlayEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && __n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
		{
			playingGdiRecords = true;
			return;
		}
		if (!playingGdiRecords)
		{
			return;
		}
		bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
		if (isGdiRecord)
		{
			__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			playingGdiRecords = false;
		}
	}

	/// <summary>
	/// Only NaN makes a rectangle invalid; zero, negative and infinite values pass.
	/// </summary>
	private bool IsValidRect(RectangleF rect)
	{
		if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
		{
			return false;
		}
		return !float.IsNaN(rect.Height);
	}

	/// <summary>
	/// Re-encodes a non-PNG Bitmap with the codec whose MIME type matches PdfNamedAction.b("", 9),
	/// at quality 100. It returns null for non-bitmaps, PNG sources, a missing codec or a failed
	/// save, and the caller disposes the returned stream.
	/// </summary>
	private MemoryStream EncodeImage(Image image)
	{
		if (image == null || !(image is Bitmap))
		{
			return null;
		}
		if (image.RawFormat.Equals(ImageFormat.Png))
		{
			return null;
		}
		MemoryStream stream = new MemoryStream();
		EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = quality;
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo codec = null;
		foreach (ImageCodecInfo info in encoders)
		{
			if (info.MimeType == PdfNamedAction.b("", 9))
			{
				codec = info;
				break;
			}
		}
		if (codec == null)
		{
			stream.Dispose();
			return null;
		}
		try
		{
			try
			{
				image.Save(stream, codec, parameters);
			}
			catch
			{
				stream.Dispose();
				stream = null;
			}
		}
		finally
		{
			// The encoder parameter is disposed whether or not saving succeeded.
			quality.Dispose();
		}
		return stream;
	}

	/// <summary>
	/// Checks for any character in the Unicode Devanagari block, U+0900 to U+097F; one match is
	/// enough to make DrawString fill the text as a path.
	/// </summary>
	private bool ContainsDevanagari(string text)
	{
		foreach (char c in text)
		{
			if (c >= '\u0900' && c <= '\u097F')
			{
				return true;
			}
		}
		return false;
	}
}

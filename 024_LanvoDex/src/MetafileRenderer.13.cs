/*
 * Replays EMF and EMF+ metafile records onto a RenderContext2: GDI+ enumeration calls PlayRecord
 * for each record, which copies the native bytes into a managed buffer and dispatches on the
 * record type. Object records decode pens, brushes, paths, regions, images, fonts and string
 * formats into a lazily created ObjectStore, keyed by the low byte of the record flags. Later
 * drawing records look those objects up by the same id, so an object record must come before the
 * records that use it. Save and BeginContainer records park a state or container under a stack
 * index that Restore and EndContainer read back. The private readers share one offset that walks
 * forward through the buffer, and three fields carry across records: the GDI playback mode, the
 * skip-white-fill flag and the last pen's custom end cap path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using MetafileObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using MetafileBrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;

internal class MetafileRenderer : EmfPlusRenderer
{
	/// <summary>
	/// Only the first constructor assigns metafileType, so a renderer built from a RenderContext2
	/// reports the field's default value; PlayGdiRecordIfActive compares this value with
	/// EmfPlusDual.
	/// </summary>
	public override MetafileType MetafileType
	{
		get { return metafileType; }
	}

	/// <summary>
	/// The store is created on first use. Because ReleaseResources disposes it and sets it to null,
	/// a record played after a release starts again with an empty store.
	/// </summary>
	private ObjectStore Objects
	{
		get
		{
			if (objectStore == null)
			{
				objectStore = new ObjectStore();
			}
			return objectStore;
		}
	}

	/// <summary>
	/// skipWhiteFill starts true so that FillRects may drop a leading fill (see FillRects). The
	/// width and height converters are built from the target size.
	/// </summary>
	public MetafileRenderer(MetafileType type, SizeF size)
		: base(size)
	{
		skipWhiteFill = true;
		metafileType = type;
		widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
		heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// Unlike the other constructor, this one leaves metafileType unassigned and takes its drawing
	/// surface from the given context.
	/// </summary>
	public MetafileRenderer(RenderContext2 context, SizeF size)
		: base(context)
	{
		skipWhiteFill = true;
		widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
		heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// The base resources are released first, then the object store and the custom end cap path.
	/// Setting each to null after disposing makes a second call skip them.
	/// </summary>
	public override void ReleaseResources()
	{
		base.ReleaseResources();
		if (objectStore != null)
		{
			objectStore.Dispose();
			objectStore = null;
		}
		if (customEndCapPath != null)
		{
			customEndCapPath.Dispose();
			customEndCapPath = null;
		}
	}

	/// <summary>
	/// GDI+ metafile enumeration calls the returned delegate once per record, so every record
	/// passes through PlayRecord.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	/// <summary>
	/// Each handler receives a managed copy of the record payload plus the raw flags, whose low
	/// byte usually selects a stored object and whose upper bits select point size, fill mode,
	/// matrix order or combine mode.
	/// </summary>
	private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// When data is IntPtr.Zero the buffer stays zero-filled with length dataSize, so handlers
		// read zeros instead of getting a null array.
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, buffer, 0, dataSize);
		}
		// GDI forwarding is decided before the dispatch below and runs for every record, headers
		// included, so GDI mode can start or stop on any record.
		PlayGdiRecordIfActive(recordType, flags, dataSize, data, callbackData);
		try
		{
			// The EMF header and EMF end-of-file records return before the EMF+ switch. The header
			// sets the viewport and begins the page, and end-of-file ends it.
			if (recordType == EmfPlusRecordType.EmfHeader)
			{
				ReadEmfHeader(buffer);
				return true;
			}
			if (recordType == EmfPlusRecordType.EmfEof)
			{
				FinishPage();
				return true;
			}
			switch (recordType)
			{
				case EmfPlusRecordType.Header:
					ReadEmfPlusHeader(buffer, flags);
					break;
				case EmfPlusRecordType.EndOfFile:
					FinishPage();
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
				case EmfPlusRecordType.SetTextRenderingHint:
					SetTextRenderingHint(flags);
					break;
				// These quality and hint records are consumed with no effect on the context. Only
				// SetTextRenderingHint is applied.
				case EmfPlusRecordType.SetAntiAliasMode:
				case EmfPlusRecordType.SetTextContrast:
				case EmfPlusRecordType.SetInterpolationMode:
				case EmfPlusRecordType.SetPixelOffsetMode:
				case EmfPlusRecordType.SetCompositingMode:
				case EmfPlusRecordType.SetCompositingQuality:
					break;
				case EmfPlusRecordType.Save:
					SaveState(buffer);
					break;
				case EmfPlusRecordType.Restore:
					RestoreState(buffer);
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
				case EmfPlusRecordType.SetPageTransform:
					// The page transform is applied at most once per context. After the first
					// SetPageTransform sets the flag, later page transform records are ignored.
					if (!GetContext().IsPageTransformApplied())
					{
						GetContext().SetPageTransformApplied(true);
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
				default:
					// Record types with no EMF+ handler, including plain GDI records, go to GDI
					// playback.
					PlayGdiRecord(recordType, flags, dataSize, data, callbackData);
					break;
			}
		}
		catch
		{
		}
		// Any exception thrown by a handler is swallowed in the catch above, so a record that is
		// malformed or refers to a missing object draws nothing (or only part of itself) and
		// enumeration still continues. Every path returns true.
		return true;
	}

	/// <summary>
	/// The payload and flags are not read. The renderer's page unit and scale are copied to the
	/// context only when they differ from the defaults of GraphicsUnit.Display and 1.
	/// </summary>
	private void ReadEmfPlusHeader(byte[] data, int flags)
	{
		if (GetPageUnit() != GraphicsUnit.Display)
		{
			GetContext().SetPageUnit(GetPageUnit());
		}
		if (GetPageScale() != 1f)
		{
			GetContext().SetPageScale(GetPageScale());
		}
	}

	/// <summary>
	/// The first four Int32 values of the header become the bounds. These give a scale against the
	/// target size and, for a positive origin, an offset. For example, bounds 400 by 200 at (0,0)
	/// with a target of 200 by 100 give a viewport at (0,0) with scale (0.5, 0.5).
	/// </summary>
	private void ReadEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		Rectangle bounds = ReadRectangle(data, ref offset);
		PointF origin = bounds.Location;
		// A non-zero origin grows the bounds by one unit in each dimension and moves them to
		// (0,0). The local origin keeps the original location for the offset and the scale
		// corrections below.
		if (origin != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}
		// A nested context scales to the header's own size, which gives a scale of 1. A top-level
		// context scales to its own bounds.
		SizeF size = GetContext().IsNested() ? (SizeF)bounds.Size : GetContext().GetBounds().Size;
		float scaleX = (size.Width == bounds.Width) ? 1f : size.Width / bounds.Width;
		// The Y test adds origin.Y while the X test does not. When the sizes match exactly, the
		// scale is set to 1 rather than divided. With origin (10,5), bounds grown to 100 by 50 and
		// a target of 200 by 100, scaleX is 200/100 = 2 and scaleY is 100/50 = 2 because 105 does
		// not equal 50.
		float scaleY = (size.Height + origin.Y == bounds.Height) ? 1f : size.Height / bounds.Height;
		PointF location = PointF.Empty;
		if (origin != PointF.Empty)
		{
			// A negative origin component shrinks the usable target size by that amount before
			// dividing. For example, origin.X of -10 with a target width of 200 and a bounds width
			// of 95 gives 190/95 = 2.
			if (origin.X < 0f)
			{
				scaleX = (size.Width + origin.X == bounds.Width) ? 1f : (size.Width + origin.X) / bounds.Width;
			}
			if (origin.Y < 0f)
			{
				scaleY = (size.Height + origin.Y == bounds.Height) ? 1f : (size.Height + origin.Y) / bounds.Height;
			}
			// The drawing is shifted by the negated origin plus 2 units on each axis. Origin
			// (10,5) gives a location of (-8,-3).
			location = new PointF(-origin.X + 2f, -origin.Y + 2f);
		}
		// The viewport is set only when both origin components are non-negative. With a negative
		// component the scales above are computed but not applied. StartPage runs in every case.
		if (origin.X >= 0f && origin.Y >= 0f)
		{
			GetContext().SetViewport(location, new SizeF(scaleX, scaleY));
		}
		StartPage();
	}

	private void StartPage()
	{
		GetContext().BeginPage();
	}

	private void FinishPage()
	{
		GetContext().EndPage();
	}

	/// <summary>
	/// Nested contexts ignore container records, and EndContainer makes the same test, so the two
	/// stay paired. The destination and source rectangles are always read as floats, and the whole
	/// flags value is cast to the unit.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (GetContext().IsNested())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		int floatSize = EmfRecordBase.SingleSize;
		RectangleF destRect = ReadRectangleF(data, ref offset, floatSize);
		RectangleF srcRect = ReadRectangleF(data, ref offset, floatSize);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = GetContext().BeginContainer(destRect, srcRect, unit);
		// After the two rectangles, offset is 8 * SingleSize, where the stack index sits.
		// PeekInt32 reads it without advancing, and the container is kept under that index for
		// EndContainer.
		int stackIndex = PeekInt32(data, ref offset);
		Objects.SetState(stackIndex, container);
	}

	/// <summary>
	/// Without parameters, the stack index is the first Int32 of the payload. The container is
	/// opened before the index is read.
	/// </summary>
	private void BeginContainerNoParams(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		GraphicsContainer container = GetContext().BeginContainer();
		int offset = 0;
		int stackIndex = PeekInt32(data, ref offset);
		Objects.SetState(stackIndex, container);
	}

	/// <summary>
	/// The clear color is stored in blue, green, red, alpha byte order; see ReadColor.
	/// </summary>
	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		Color color = ReadColor(data, ref offset);
		GetContext().Clear(color);
	}

	/// <summary>
	/// The pen id comes from the low byte of the flags. A missing or non-Pen object ends the method
	/// with nothing drawn. The two angles are always floats, but the rectangle uses the width
	/// chosen by the point-size flag.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int size = EmfRecordBase.SingleSize;
		int offset = 0;
		float startAngle = ReadSingle(data, offset, size);
		offset += size;
		float sweepAngle = ReadSingle(data, offset, size);
		offset += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		GetContext().DrawArc(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// The payload is an Int32 point count followed by the points. ReadPoints checks that the count
	/// fits the remaining bytes before allocating the array.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = EmfRecordBase.Int32Size;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		GetContext().DrawBeziers(pen, points);
	}

	/// <summary>
	/// Here the pen is passed on even when the lookup yields null, and the fill mode is fixed at
	/// Winding whatever the flags hold. The tension value is read with Int32Size as its width.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = ReadSingle(data, offset, EmfRecordBase.Int32Size);
		offset += EmfRecordBase.Int32Size;
		int count = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
		GetContext().DrawClosedCurve(pen, points, tension, fillMode);
	}

	/// <summary>
	/// The payload is read as tension, a start offset, one skipped Int32, the point count, then the
	/// points. The start offset is truncated to an int, and one segment is always requested. If the
	/// most recently read pen had a custom end cap, that cap's outline points are passed along.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = ReadSingle(data, offset, EmfRecordBase.Int32Size);
		offset += EmfRecordBase.Int32Size;
		float startOffset = ReadSingle(data, offset, EmfRecordBase.Int32Size);
		offset += EmfRecordBase.Int32Size;
		offset += EmfRecordBase.Int32Size;
		int count = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		PointF[] capPoints = null;
		if (customEndCapPath != null)
		{
			capPoints = customEndCapPath.PathPoints;
		}
		GetContext().DrawCurve(pen, points, capPoints, (int)startOffset, 1, tension);
	}

	/// <summary>
	/// Only the bounding rectangle is read. Its coordinate width follows the point-size flag.
	/// </summary>
	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		GetContext().DrawEllipse(pen, rect);
	}

	/// <summary>
	/// The first Int32 is skipped, then the source unit and a float source rectangle are read. The
	/// destination rectangle's width follows the point-size flag.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Image image = Objects.GetObject(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = EmfRecordBase.Int32Size;
		offset += size;
		int unitValue = BitConverter.ToInt32(data, offset);
		GraphicsUnit srcUnit = (GraphicsUnit)unitValue;
		offset += size;
		size = EmfRecordBase.SingleSize;
		RectangleF srcRect = ReadRectangleF(data, ref offset, size);
		size = GetPointSize(flags);
		RectangleF destRect = ReadRectangleF(data, ref offset, size);
		// A Bitmap is re-encoded by ToPngStream and the decoded copy is drawn, then disposed
		// together with its stream. When ToPngStream returns null, the stored image is drawn as it
		// is.
		MemoryStream stream = ToPngStream(image);
		if (stream == null)
		{
			GetContext().DrawImage(image, destRect, srcRect, srcUnit);
			return;
		}
		Image converted = Image.FromStream(stream);
		GetContext().DrawImage(converted, destRect, srcRect, srcUnit);
		converted.Dispose();
		stream.Dispose();
		converted = null;
		stream = null;
	}

	/// <summary>
	/// The first Int32 names an ImageAttributes object; a negative id means none. The destination
	/// is a list of points rather than a rectangle.
	/// </summary>
	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Image image = Objects.GetObject(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = EmfRecordBase.Int32Size;
		int attributesId = BitConverter.ToInt32(data, offset);
		offset += size;
		ImageAttributes attributes = (attributesId >= 0) ? Objects.GetObject(attributesId) as ImageAttributes : null;
		int unitValue = BitConverter.ToInt32(data, offset);
		offset += size;
		GraphicsUnit srcUnit = (GraphicsUnit)unitValue;
		size = EmfRecordBase.SingleSize;
		RectangleF srcRect = ReadRectangleF(data, ref offset, size);
		// The point count follows the source rectangle. The offset is advanced by SingleSize after
		// it, then the points use the point-size width.
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] destPoints = ReadPoints(data, ref offset, count, size);
		MemoryStream stream = ToPngStream(image);
		if (stream == null)
		{
			GetContext().DrawImage(image, destPoints, srcRect, srcUnit, attributes);
			return;
		}
		Image converted = Image.FromStream(stream);
		GetContext().DrawImage(converted, destPoints, srcRect, srcUnit, attributes);
		converted.Dispose();
		stream.Dispose();
		converted = null;
		stream = null;
	}

	/// <summary>
	/// The payload is a point count followed by the points. The pen comes from the flags, and the
	/// method returns with nothing drawn when no pen is stored under that id.
	/// </summary>
	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = EmfRecordBase.Int32Size;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		GetContext().DrawLines(pen, points);
	}

	/// <summary>
	/// The pen id is the first Int32 of the payload and the path id is the low byte of the flags.
	/// Both must resolve to objects of the right type, or nothing is drawn.
	/// </summary>
	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = Objects.GetObject(penId) as Pen;
		GraphicsPath path = Objects.GetObject(GetObjectId(flags)) as GraphicsPath;
		if (pen == null || path == null)
		{
			return;
		}
		GetContext().DrawPath(pen, path);
	}

	/// <summary>
	/// Same layout as DrawArc: two float angles, then a rectangle whose coordinate width follows
	/// the point-size flag.
	/// </summary>
	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = EmfRecordBase.SingleSize;
		float startAngle = ReadSingle(data, offset, size);
		offset += size;
		float sweepAngle = ReadSingle(data, offset, size);
		offset += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		GetContext().DrawPie(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// EnsureAvailable checks count times four coordinates before the array is allocated, so a
	/// negative or oversized count throws. For example, 3 rectangles of 4-byte values need 48 bytes
	/// after the count.
	/// </summary>
	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = Objects.GetObject(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = EmfRecordBase.Int32Size;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		EnsureAvailable(data, offset, count, 4 * size);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rects[i] = ReadRectangleF(data, ref offset, size);
		}
		GetContext().DrawRectangles(pen, rects);
	}

	/// <summary>
	/// The payload is read as the brush (an inline color or a brush id), a format id, a length in
	/// characters, a float layout rectangle and the UTF-16 text. Font substitution follows, and
	/// then one of three drawing paths.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		int pointSize = EmfRecordBase.SingleSize;
		bool useGlyphPath = false;
		bool ownsBrush;
		Font font = Objects.GetFont(GetObjectId(flags));
		Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);
		// The flag is cleared for every string. ApplyEmbeddedFont sets it back to true only when
		// it substitutes an embedded font.
		GetContext().SetEmbeddedFontUsed(false);
		int formatId = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		// A negative format id means no StringFormat, which sends drawing to the plain DrawString
		// branch below.
		StringFormat format = (formatId >= 0) ? Objects.GetObject(formatId) as StringFormat : null;
		int length = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		RectangleF layout = ReadRectangleF(data, ref offset, pointSize);
		// The length counts UTF-16 code units, so twice that many bytes are decoded. A length of 5
		// reads 10 bytes starting after the layout rectangle.
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, length * 2);
		string text = new string(chars);

		if (IndicText.ContainsIndicText(text))
		{
			LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
			// Substitution for Indic text happens only when the PDF font reports that it cannot
			// lay out the text.
			if (!pdfFont.GetLineInFont(text))
			{
				// Right-to-left text switches to the fixed fallback family at the same size and
				// style. The layout is moved by the ascent difference so the baseline stays put,
				// and the cloned original is then disposed.
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font original = font.Clone() as Font;
					font = new Font("Arial Unicode MS", font.Size, font.Style);
					AdjustBaseline(original, font, ref layout);
					original.Dispose();
					original = null;
				}
				else if (font.Name.ToLower().Equals("") && !ApplyEmbeddedFont(ref font))
				{
					Font original = font.Clone() as Font;
					font = new Font("Arial Unicode MS", font.Size, font.Style);
					AdjustBaseline(original, font, ref layout);
					original.Dispose();
					original = null;
				}
			}
			// Text with a code unit in the range checked by ContainsDevanagari is later drawn as
			// filled glyph outlines instead of through DrawString.
			useGlyphPath = ContainsDevanagari(text);
		}

		// This substitution runs for all text, not just Indic text: the font name is compared, and
		// the fixed fallback is used when no embedded font matches.
		if (font.Name.ToLower().Equals("") && !ApplyEmbeddedFont(ref font))
		{
			Font original = font.Clone() as Font;
			try
			{
				font = new Font("Arial Unicode MS", font.Size, font.Style);
				AdjustBaseline(original, font, ref layout);
				SizeF originalSize = MeasureString(text, original, null);
				SizeF fallbackSize = MeasureString(text, font, null);
				// For a bold fallback that measures more than 0.75 points wider than the original,
				// the size shrinks in 0.01 steps until the width gap falls below 0.75. A gap of
				// 1.0 needs enough steps to remove 0.25 points of width.
				if ((font.Style & FontStyle.Bold) == FontStyle.Bold && fallbackSize.Width - originalSize.Width > 0.75)
				{
					float fontSize = font.Size;
					while (fallbackSize.Width - originalSize.Width >= 0.75)
					{
						fontSize -= 0.01f;
						font = new Font(font.Name, fontSize, font.Style);
						fallbackSize = MeasureString(text, font, null);
					}
				}
			}
			finally
			{
				// The clone of the original font is disposed in the finally block, even if
				// measuring throws.
				if (original != null)
				{
					((IDisposable)original).Dispose();
				}
			}
		}

		if (useGlyphPath)
		{
			// The text becomes glyph outlines laid out in the layout rectangle with the given
			// format, and the outlines are filled with the brush, bypassing text drawing.
			GraphicsPath path = new GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
			GetContext().FillPath(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && IsValidRectangle(layout))
		{
			// This branch is used when a StringFormat exists and no coordinate of the layout is
			// NaN.
			GetContext().DrawString(text, font, brush, layout, format);
		}
		else if (font != null && IsValidRectangle(layout))
		{
			// With a zero-sized layout and a matching font name, the font grows in 0.5 steps.
			// Because leading is the GDI height minus font.Height, the target is the original
			// font's Height. For example, a Height of 18 and a PDF height of 16 raises the size
			// until the PDF measurement reaches 18.
			if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(""))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						SizeF gdiSize = graphics.MeasureString(text, font);
						SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						float leading = gdiSize.Height - font.Height;
						while (gdiSize.Height - leading > pdfSize.Height)
						{
							float fontSize = font.Size + 0.5f;
							font = new Font(font.Name, fontSize, font.Style);
							pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			// Without a format, the string is drawn at the layout rectangle as it stands.
			GetContext().DrawString(text, font, brush, layout);
		}

		// Only a brush made from an inline color belongs to this method. Brushes taken from the
		// object store are left alive for later records.
		if (ownsBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// The lookup keys are lowercased with the invariant culture. The name with the style suffix is
	/// tried first, then the bare name. On a match, the font is replaced through ref with the first
	/// family of the cached collection at the same size and style, and the context is marked as
	/// using an embedded font.
	/// </summary>
	private bool ApplyEmbeddedFont(ref Font font)
	{
		RenderContext2 context = GetContext();
		string fontName = font.OriginalFontName.ToLowerInvariant();
		string styledName = string.Concat(fontName, context.GetStyleSuffix(font.Style));
		CachedFont cachedFont = null;
		if (context.GetEmbeddedFonts().Count > 0 && context.GetEmbeddedFonts().ContainsKey(styledName))
		{
			cachedFont = context.GetEmbeddedFonts()[styledName];
		}
		else if (context.GetEmbeddedFonts().Count > 0 && context.GetEmbeddedFonts().ContainsKey(fontName))
		{
			cachedFont = context.GetEmbeddedFonts()[fontName];
		}
		if (cachedFont == null)
		{
			return false;
		}
		PrivateFontCollection collection = cachedFont.GetFontCollection();
		font = new Font(collection.Families[0], font.Size, font.Style);
		context.SetEmbeddedFontUsed(true);
		return true;
	}

	/// <summary>
	/// Empty or null text returns SizeF.Empty. Otherwise one character range spanning the whole
	/// text is measured, so regions[0] bounds all of it.
	/// </summary>
	internal SizeF MeasureString(string text, Font font, StringFormat format)
	{
		if (text == null || text.Length == 0)
		{
			return SizeF.Empty;
		}
		bool ownsFormat = false;
		CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
		RectangleF bounds = default(RectangleF);
		if (format == null)
		{
			ownsFormat = true;
			format = CreateMeasureFormat();
		}
		format.SetMeasurableCharacterRanges(ranges);
		// A 1-by-1 bitmap at 96 dpi with PageUnit set to Point gives results in points,
		// independent of the screen. The very large layout rectangle keeps the text from wrapping.
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				Region[] regions = graphics.MeasureCharacterRanges(text, font, (RectangleF)new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				bounds = regions[0].GetBounds(graphics);
				// The width grows by twice the left offset of the measured bounds. For example, X
				// = 1.5 and Width = 40 give 43.
				bounds.Width += 2f * bounds.X;
				if (regions != null)
				{
					regions[0].Dispose();
					regions = null;
				}
			}
		}
		// Only a format created here is disposed. A caller's format is left as passed.
		if (ownsFormat)
		{
			format.Dispose();
			format = null;
		}
		return bounds.Size;
	}

	/// <summary>
	/// The typographic base drops GDI+ padding. MeasureTrailingSpaces makes trailing spaces count
	/// toward the width, and NoClip keeps overhangs from being cut off.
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
	/// Moves the layout by the difference between the two fonts' ascent positions, each taken as
	/// Height times RawAscent over RawLineHeight. For example, an original height of 12 with a
	/// ratio of 0.8 (9.6) and a replacement height of 12 with a ratio of 0.9 (10.8) move Y by -1.2.
	/// </summary>
	private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
	{
		LanvoDex.Graphics.PdfFontBase originalFont = new LanvoDex.Graphics.PdfTrueTypeFont(original);
		LanvoDex.Graphics.PdfFontBase replacementFont = new LanvoDex.Graphics.PdfTrueTypeFont(replacement);
		layout.Y += originalFont.Height * (originalFont.Metrics.RawAscent / originalFont.Metrics.RawLineHeight) - replacementFont.Height * (replacementFont.Metrics.RawAscent / replacementFont.Metrics.RawLineHeight);
		originalFont = null;
		replacementFont = null;
	}

	/// <summary>
	/// After the brush, two Int32 values are skipped, and the glyph count and UTF-16 glyphs are
	/// read. Each glyph is then drawn on its own at its own position.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = Objects.GetFont(GetObjectId(flags));
		int offset = 0;
		int pointSize = EmfRecordBase.SingleSize;
		bool ownsBrush;
		Brush brush = ReadBrush(data, ref offset, flags, out ownsBrush);
		offset += EmfRecordBase.Int32Size;
		offset += EmfRecordBase.Int32Size;
		int glyphCount = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		char[] glyphs = System.Text.Encoding.Unicode.GetChars(data, offset, glyphCount * 2);
		offset += glyphCount * 2;
		foreach (char glyph in glyphs)
		{
			PointF position = ReadPoint(data, ref offset, pointSize);
			// The zero-sized layout is moved up by the font's size in points from the recorded
			// position. The data and the font are used without null checks, so a missing font
			// throws and PlayRecord discards the record.
			RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			GetContext().DrawString(glyph.ToString(), font, brush, layout);
		}
		if (ownsBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Looks up the container stored by BeginContainer or BeginContainerNoParams under the stack
	/// index in the first Int32. Nested contexts skip it, as they skip BeginContainer.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (GetContext().IsNested())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = Objects.GetState(stackIndex) as GraphicsContainer;
		GetContext().EndContainer(container);
	}

	/// <summary>
	/// The fill mode comes from the flags. The brush is either an inline color or a stored brush,
	/// followed by a float tension, the point count and the points.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		float tension = ReadSingle(data, offset, EmfRecordBase.SingleSize);
		offset += EmfRecordBase.SingleSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		int size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		GetContext().FillClosedCurve(brush, points, fillMode, tension);
	}

	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		// The brush comes first, then the rectangle, whose coordinate width follows the point-size
		// flag.
		Brush brush = ReadBrush(data, ref offset, flags);
		int size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		GetContext().FillEllipse(brush, rect);
	}

	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// The brush is read before the path is checked. A missing path returns with nothing drawn.
		GraphicsPath path = Objects.GetObject(GetObjectId(flags)) as GraphicsPath;
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		if (path == null)
		{
			return;
		}
		GetContext().FillPath(brush, path);
	}

	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		int size = EmfRecordBase.SingleSize;
		float startAngle = ReadSingle(data, offset, size);
		offset += size;
		float sweepAngle = ReadSingle(data, offset, size);
		offset += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		// The rectangle is passed as separate coordinates, with the float start and sweep angles
		// read before it.
		GetContext().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		// The payload is the brush, then a point count, then the points at the flagged width.
		Brush brush = ReadBrush(data, ref offset, flags);
		int size = EmfRecordBase.Int32Size;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		GetContext().FillPolygon(brush, points);
	}

	private void FillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		// The brush and the rectangles are read in full before the white-fill test, so a skipped
		// record is still parsed completely.
		Brush brush = ReadBrush(data, ref offset, flags);
		int size = EmfRecordBase.Int32Size;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		EnsureAvailable(data, offset, count, 4 * size);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rects[i] = ReadRectangleF(data, ref offset, size);
		}
		// While skipWhiteFill is set, a fill with a non-solid brush or a solid color having any
		// channel at 255 is dropped and the flag is cleared. Other solid fills are drawn and leave
		// the flag set, so the test repeats on the next FillRects.
		if (skipWhiteFill)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				skipWhiteFill = false;
				return;
			}
		}
		GetContext().FillRectangles(brush, rects);
	}

	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		// The region id comes from the flags and the brush from the payload. A missing region
		// returns with nothing drawn.
		Region region = Objects.GetObject(GetObjectId(flags)) as Region;
		if (region == null)
		{
			return;
		}
		GetContext().FillRegion(brush, region);
	}

	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		int size = EmfRecordBase.SingleSize;
		// Six floats form the matrix, and the flags decide whether it is prepended or appended to
		// the current transform.
		Matrix matrix = ReadMatrix(data, ref offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		GetContext().MultiplyTransform(matrix, order);
	}

	private void ReadObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// Masking with 65280 keeps bits 8 to 15 in place, and the enum values are compared in that
		// unshifted form. The low byte is the id the object is stored under.
		MetafileObjectType type = (MetafileObjectType)(flags & 65280);
		int id = GetObjectId(flags);
		int offset = 0;
		object value = null;
		switch (type)
		{
			case MetafileObjectType.Brush:
				value = ReadBrushObject(data, ref offset);
				break;
			case MetafileObjectType.Pen:
				value = ReadPen(data, ref offset);
				break;
			case MetafileObjectType.Path:
				value = ReadPath(data, ref offset);
				break;
			case MetafileObjectType.Region:
				value = ReadRegion(data, ref offset);
				break;
			case MetafileObjectType.Image:
				value = ReadImage(data, ref offset);
				break;
			case MetafileObjectType.Font:
				value = ReadFont(data, ref offset);
				break;
			case MetafileObjectType.StringFormat:
				value = ReadStringFormat(data, ref offset);
				break;
		}
		// Unknown object types, and readers that return null (such as an image of format 0), leave
		// the store unchanged.
		if (value != null)
		{
			Objects.SetObject(id, value);
		}
	}

	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// Two floats give the horizontal and vertical offsets by which the current clip is
		// translated.
		int offset = 0;
		int size = EmfRecordBase.SingleSize;
		float dx = ReadSingle(data, offset, size);
		offset += size;
		float dy = ReadSingle(data, offset, size);
		offset += size;
		GetContext().TranslateClip(dx, dy);
	}

	/// <summary>
	/// The payload is not read. Only the null check applies before the clip is reset.
	/// </summary>
	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		GetContext().ResetClip();
	}

	/// <summary>
	/// The payload is not read. The world transform returns to identity.
	/// </summary>
	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		GetContext().ResetTransform();
	}

	/// <summary>
	/// The stack index in the first Int32 must match the one a previous Save stored. An index
	/// holding some other kind of object gives a null state.
	/// </summary>
	private void RestoreState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsState state = Objects.GetState(stackIndex) as GraphicsState;
		GetContext().Restore(state);
	}

	/// <summary>
	/// One float angle is read, and the flags decide whether the rotation is prepended or appended.
	/// </summary>
	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		int size = EmfRecordBase.SingleSize;
		float angle = ReadSingle(data, offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		GetContext().RotateTransform(angle, order);
	}

	/// <summary>
	/// The state returned by Save is kept under the stack index taken from the first Int32, for
	/// RestoreState to read back.
	/// </summary>
	private void SaveState(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		Objects.SetState(stackIndex, GetContext().Save());
	}

	/// <summary>
	/// Two floats give the horizontal and vertical scale factors, combined in the order taken from
	/// the flags.
	/// </summary>
	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		int size = EmfRecordBase.SingleSize;
		float sx = ReadSingle(data, offset, size);
		offset += size;
		float sy = ReadSingle(data, offset, size);
		offset += size;
		MatrixOrder order = GetMatrixOrder(flags);
		GetContext().ScaleTransform(sx, sy, order);
	}

	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// The combine mode comes from bits 8 to 15 of the flags and the path id from the low byte.
		// The path is disposed in the finally block, even if SetClip throws.
		CombineMode mode = GetCombineMode(flags);
		GraphicsPath path = Objects.GetObject(GetObjectId(flags)) as GraphicsPath;
		try
		{
			if (path != null)
			{
				GetContext().SetClip(path, mode);
			}
		}
		finally
		{
			if (path != null)
			{
				((IDisposable)path).Dispose();
			}
		}
	}

	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		int size = EmfRecordBase.SingleSize;
		// The clip rectangle is always read as floats, whatever the point-size flag holds.
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		CombineMode mode = GetCombineMode(flags);
		GetContext().SetClip(rect, mode);
	}

	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		CombineMode mode = GetCombineMode(flags);
		Region region = Objects.GetObject(GetObjectId(flags)) as Region;
		// A missing region, or one that is empty when tested against the store's Graphics, leaves
		// the clip unchanged.
		if (region == null || region.IsEmpty(Objects.GetGraphics()))
		{
			return;
		}
		GetContext().SetClip(region, mode);
	}

	/// <summary>
	/// The whole flags value is the unit and the first float is the scale. World units are ignored.
	/// Point stays Point, any other unit becomes Pixel, and the scale is multiplied by the
	/// context's unit scale. For example, Millimeter with scale 2 becomes Pixel with scale
	/// GetUnitScale() times 2.
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (unit == GraphicsUnit.World)
		{
			return;
		}
		RenderContext2 context = GetContext();
		context.SetPageUnit((unit == GraphicsUnit.Point) ? unit : GraphicsUnit.Pixel);
		GetContext().SetPageScale(GetContext().GetUnitScale() * scale);
	}

	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		int size = EmfRecordBase.Int32Size;
		// The rendering origin is two Int32 values, x then y.
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		Point origin = new Point(x, y);
		GetContext().SetRenderingOrigin(origin);
	}

	private void SetTextRenderingHint(int flags)
	{
		// The flags value is cast straight to the hint and set on the context's underlying
		// Graphics.
		TextRenderingHint hint = (TextRenderingHint)flags;
		GetContext().GetGraphics().TextRenderingHint = hint;
	}

	private void SetWorldTransform(byte[] data)
	{
		int offset = 0;
		int size = EmfRecordBase.SingleSize;
		// Six floats replace the whole world transform rather than combining with it.
		Matrix matrix = ReadMatrix(data, ref offset, size);
		GetContext().SetTransform(matrix);
	}

	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int offset = 0;
		int size = EmfRecordBase.SingleSize;
		// Two floats give the translation, combined in the order taken from the flags.
		float dx = ReadSingle(data, offset, size);
		offset += size;
		float dy = ReadSingle(data, offset, size);
		offset += size;
		MatrixOrder order = GetMatrixOrder(flags);
		GetContext().TranslateTransform(dx, dy, order);
	}

	/// <summary>
	/// The fields are read in this order: version, one skipped Int32, the pen flags, one skipped
	/// Int32, the width, then each optional field whose flag is set, in the order of the if blocks
	/// below, and the brush object last. Reordering these blocks would misalign every later field.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// The end cap path is cleared on each pen read, so DrawCurve only ever sees the cap of the
		// most recently read pen.
		customEndCapPath = null;
		// The version is kept because it marks where the custom end cap data resumes.
		int version = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		offset += EmfRecordBase.Int32Size;
		int floatSize = EmfRecordBase.SingleSize;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		offset += EmfRecordBase.Int32Size;
		float width = ReadSingle(data, offset, floatSize);
		offset += floatSize;
		// The pen starts with Color.Empty. The brush read at the end sets its real paint.
		Pen pen = new Pen(Color.Empty, width);
		if ((penFlags & PenFlags.Transform) != 0)
		{
			pen.Transform = ReadMatrix(data, ref offset, EmfRecordBase.SingleSize);
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			int startCap = BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
			pen.StartCap = (LineCap)startCap;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			int endCap = BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
			pen.EndCap = (LineCap)endCap;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			int lineJoin = BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
			pen.LineJoin = (LineJoin)lineJoin;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, offset);
			offset += EmfRecordBase.SingleSize;
			pen.MiterLimit = miterLimit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			int dashStyle = BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
			pen.DashStyle = (DashStyle)dashStyle;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
			pen.DashCap = dashCap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, offset);
			offset += EmfRecordBase.SingleSize;
			pen.DashOffset = dashOffset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			pen.DashPattern = ReadSingleArray(data, ref offset, EmfRecordBase.SingleSize);
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
			pen.Alignment = alignment;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = ReadSingleArray(data, ref offset, EmfRecordBase.SingleSize);
		}
		// A custom start cap is skipped entirely using its Int32 byte length.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
			offset += capSize;
		}
		// For a custom end cap, four Int32 values are skipped and the base cap is read. The offset
		// then moves forward four bytes at a time until an Int32 equals the pen's version. If none
		// does, reading past the end throws and PlayRecord drops the record.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			offset += EmfRecordBase.Int32Size;
			offset += EmfRecordBase.Int32Size;
			offset += EmfRecordBase.Int32Size;
			offset += EmfRecordBase.Int32Size;
			LineCap baseCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker;
			do
			{
				offset += EmfRecordBase.Int32Size;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);
			GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
			// The cap outline is copied into a new path kept for later DrawCurve calls.
			customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			// The width is assigned again and the end cap is set to the base cap read above.
			pen.Width = width;
			pen.EndCap = baseCap;
		}
		pen.Brush = ReadBrushObject(data, ref offset);
		return pen;
	}

	/// <summary>
	/// One Int32 is skipped, the point count is read and another Int32 is skipped. The point width
	/// comes from the pen flags passed in, and the path types follow as one byte per point.
	/// </summary>
	private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
	{
		offset += EmfRecordBase.Int32Size;
		int count = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		offset += EmfRecordBase.Int32Size;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		GraphicsPath path = new GraphicsPath(points, types);
		offset += count;
		return path;
	}

	/// <summary>
	/// After the version Int32 and the format, bitmaps carry width, height, stride, pixel format
	/// and one skipped Int32. Either raw pixels or encoded data follow. Metafiles carry one skipped
	/// Int32 and then a byte length.
	/// </summary>
	private Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		offset += EmfRecordBase.Int32Size;
		int intSize = EmfRecordBase.Int32Size;
		Image image = null;
		ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
		offset += intSize;
		// Format 0 returns null, and ReadObject then stores nothing.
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
			// The data counts as raw pixels only when width, height and stride are all non-zero.
			// Otherwise the rest of the buffer is treated as encoded image data.
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			offset += EmfRecordBase.Int32Size;
			if (isRawBitmap)
			{
				// Negative sizes are rejected before allocating. EnsureAvailable receives the
				// product as a long, so a huge stride times height cannot wrap around to a small
				// value.
				if (stride < 0 || height < 0)
				{
					throw new ArgumentOutOfRangeException("stride");
				}
				EnsureAvailable(data, offset, (long)stride * height, 1);
				length = stride * height;
				byte[] pixels = new byte[length];
				Array.Copy(data, offset, pixels, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				try
				{
					IntPtr scan = bitmapData.Scan0;
					// When the locked stride equals the recorded stride, the pixels are copied in
					// one block. Otherwise each row is copied separately, using as many bytes as
					// both strides allow.
					if (bitmapData.Stride == stride)
					{
						Marshal.Copy(pixels, 0, scan, length);
					}
					else
					{
						int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
						for (int row = 0; row < height; row++)
						{
							Marshal.Copy(pixels, row * stride, new IntPtr(scan.ToInt64() + (long)row * bitmapData.Stride), rowLength);
						}
					}
				}
				finally
				{
					bitmap.UnlockBits(bitmapData);
				}
				image = bitmap;
				pixels = null;
			}
			else
			{
				// Encoded bitmap data runs to the end of the record, so its length is whatever
				// bytes remain.
				length = data.Length - offset;
			}
		}
		else if (format == ObjectImageFormat.Metafile)
		{
			offset += EmfRecordBase.Int32Size;
			length = BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
		}
		if (isRawBitmap)
		{
			return image;
		}
		// The stream wraps the payload segment and is not disposed, because an Image from
		// Image.FromStream needs its stream for as long as the image lives.
		MemoryStream stream = new MemoryStream(data, offset, length);
		image = Image.FromStream(stream);
		return image;
	}

	/// <summary>
	/// One version Int32 is skipped, then the count and the path flags are read. The fill mode and
	/// the point width both come from those path flags. A count of zero or less gives an empty
	/// path.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		offset += EmfRecordBase.Int32Size;
		GraphicsPath path;
		int count = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		FillMode fillMode = GetFillMode(pathFlags);
		if (count <= 0)
		{
			path = new GraphicsPath();
		}
		else
		{
			int size = GetPointSize(pathFlags);
			PointF[] points = ReadPoints(data, ref offset, count, size);
			byte[] types = new byte[count];
			Array.Copy(data, offset, types, 0, count);
			path = new GraphicsPath(points, types);
			offset += count;
			// The type bytes are padded to a multiple of four. A count of 5 leaves a remainder of
			// 1, so 3 more bytes are skipped.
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
	/// After one skipped Int32, the child count is halved to get the number of combine modes. The
	/// modes are stored in reverse order, the first node becomes the starting region, and each
	/// following node is combined using modes[i].
	/// </summary>
	private Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Region region = null;
		offset += EmfRecordBase.Int32Size;
		int intSize = EmfRecordBase.Int32Size;
		int count = BitConverter.ToInt32(data, offset);
		offset += intSize;
		// For example, a count of 4 gives 2 modes, read as m0 and m1 and stored as modes = [m1,
		// m0].
		count /= 2;
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			CombineMode mode = (CombineMode)BitConverter.ToInt32(data, offset);
			offset += intSize;
			modes[modes.Length - 1 - i] = mode;
		}
		region = ReadRegionNode(data, ref offset, intSize);
		// With no modes, or with the buffer used up, the first node is returned alone. The loop
		// also stops early if the data runs out between nodes.
		if (offset >= data.Length || modes.Length <= 0)
		{
			return region;
		}
		for (int i = 0; i < modes.Length; i++)
		{
			if (offset >= data.Length)
			{
				return region;
			}
			Region node = ReadRegionNode(data, ref offset, intSize);
			region = CombineRegions(region, node, modes[i]);
		}
		return region;
	}

	private Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// One Int32 is skipped and the em size is read and divided by the context's unit scale.
		// The unit and style follow, then one skipped Int32 and the family name length.
		offset += EmfRecordBase.Int32Size;
		int size = EmfRecordBase.SingleSize;
		float emSize = ReadSingle(data, offset, size);
		offset += size;
		emSize /= GetContext().GetUnitScale();
		int unitValue = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		GraphicsUnit unit = (GraphicsUnit)unitValue;
		int styleValue = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		FontStyle style = (FontStyle)styleValue;
		offset += EmfRecordBase.Int32Size;
		int nameLength = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		// The length counts UTF-16 characters, so it is doubled into bytes. A length of 5 reads 10
		// bytes.
		int byteCount = nameLength << 1;
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, emSize, style, unit);
	}

	private StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// After one skipped Int32, the Int32 fields are read in order: flags, one skipped value,
		// alignment, line alignment, digit substitution and language. Then come the first tab
		// offset (a float), the hotkey prefix, a 12-byte skip, trimming, and the tab stop and
		// range counts, followed by the arrays themselves.
		offset += EmfRecordBase.Int32Size;
		int size = EmfRecordBase.Int32Size;
		int value = BitConverter.ToInt32(data, offset);
		offset += size;
		StringFormat format = new StringFormat((StringFormatFlags)value);
		offset += size;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		format.Alignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		format.LineAlignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)value;
		// Only the low 16 bits of the language value are passed to SetDigitSubstitution.
		int language = BitConverter.ToInt32(data, offset) & 65535;
		offset += size;
		format.SetDigitSubstitution(language, digitSubstitute);
		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += EmfRecordBase.SingleSize;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		format.HotkeyPrefix = (HotkeyPrefix)value;
		offset += 12;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		format.Trimming = (StringTrimming)value;
		int tabStopCount = BitConverter.ToInt32(data, offset);
		offset += size;
		int rangeCount = BitConverter.ToInt32(data, offset);
		offset += size;
		if (tabStopCount > 0)
		{
			float[] tabStops = new float[tabStopCount];
			for (int i = 0; i < tabStopCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, offset);
				offset += EmfRecordBase.SingleSize;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += EmfRecordBase.Int32Size;
				int last = BitConverter.ToInt32(data, offset);
				offset += EmfRecordBase.Int32Size;
				// Each range is stored as a first and last position. For example, 2 and 7 give
				// CharacterRange(2, 5).
				ranges[i] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	private Brush ReadBrushObject(byte[] data, ref int offset)
	{
		// One Int32 is skipped before the brush type. An unknown type returns null, which leaves a
		// pen without a brush or keeps the store unchanged.
		offset += EmfRecordBase.Int32Size;
		MetafileBrushType type = (MetafileBrushType)BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		Brush brush = null;
		switch (type)
		{
			case MetafileBrushType.SolidBrush:
				{
					Color color = ReadColor(data, ref offset);
					brush = new SolidBrush(color);
					break;
				}
			case MetafileBrushType.HatchBrush:
				brush = ReadHatchBrush(data, ref offset);
				break;
			case MetafileBrushType.TextureBrush:
				brush = ReadTextureBrush(data, ref offset);
				break;
			case MetafileBrushType.PathGradientBrush:
				brush = ReadPathGradientBrush(data, ref offset);
				break;
			case MetafileBrushType.LienarGradientBrush:
				brush = ReadLinearGradientBrush(data, ref offset);
				break;
		}
		return brush;
	}

	private Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// The payload is the hatch style as an Int32, then the foreground and background colors in
		// blue, green, red, alpha byte order.
		int size = EmfRecordBase.Int32Size;
		int value = BitConverter.ToInt32(data, offset);
		offset += size;
		HatchStyle style = (HatchStyle)value;
		Color foreColor = ReadColor(data, ref offset);
		Color backColor = ReadColor(data, ref offset);
		HatchBrush brush = new HatchBrush(style, foreColor, backColor);
		return brush;
	}

	private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// All four colors are read to keep the offset aligned, but only the first two go to the
		// brush, at angle 0. The rectangle and colors are followed by optional blocks chosen by
		// the flag bits.
		int colorCount = 4;
		int size = EmfRecordBase.Int32Size;
		GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		size = EmfRecordBase.SingleSize;
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			Color color = ReadColor(data, ref offset);
			colors[i] = color;
		}
		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		Blend defaultBlend = new Blend();
		brush.Blend = defaultBlend;
		brush.WrapMode = wrapMode;
		// Bit value 2 precedes a matrix and bit value 8 a blend. Bit value 4 precedes a color
		// blend, which is read only if bytes remain. Bit value 128 turns on gamma correction.
		if (((int)brushFlags & 2) > 0)
		{
			Matrix matrix = ReadMatrix(data, ref offset, size);
			brush.Transform = matrix;
		}
		if (((int)brushFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, EmfRecordBase.SingleSize, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if (((int)brushFlags & 4) > 0 && offset < data.Length)
		{
			ColorBlend colorBlend = ReadColorBlend(data, ref offset, EmfRecordBase.SingleSize);
			brush.InterpolationColors = colorBlend;
		}
		brush.GammaCorrection = ((int)brushFlags & 128) > 0;
		return brush;
	}

	private Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// The payload holds flags, wrap mode, center color, center point, the surround colors and
		// a boundary path, then the optional matrix, blend, color blend and focus scale blocks, in
		// the order of the flags tested below.
		GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Color centerColor = ReadColor(data, ref offset);
		PointF centerPoint = ReadPoint(data, ref offset, EmfRecordBase.SingleSize);
		int colorCount = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		Color[] surroundColors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			Color color = ReadColor(data, ref offset);
			surroundColors[i] = color;
		}
		// One Int32 is skipped before the boundary. ReadPath then skips its own leading Int32.
		offset += EmfRecordBase.Int32Size;
		GraphicsPath boundary = ReadPath(data, ref offset);
		PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		Blend defaultBlend = new Blend();
		brush.Blend = defaultBlend;
		if ((brushFlags & GradientBrushFlags.Matrix) != 0)
		{
			Matrix matrix = ReadMatrix(data, ref offset, EmfRecordBase.SingleSize);
			brush.Transform = matrix;
		}
		if ((brushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, EmfRecordBase.SingleSize, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			ColorBlend colorBlend = ReadColorBlend(data, ref offset, EmfRecordBase.SingleSize);
			brush.InterpolationColors = colorBlend;
		}
		if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			// One Int32 is skipped before the two focus scale floats.
			offset += EmfRecordBase.Int32Size;
			PointF focusScales = ReadPoint(data, ref offset, EmfRecordBase.SingleSize);
			brush.FocusScales = focusScales;
		}
		return brush;
	}

	private Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		// The flags are read first. Bit value 2 means a matrix comes before the image data and is
		// applied to the brush afterwards.
		int brushFlags = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Matrix matrix = null;
		if (hasTransform)
		{
			matrix = ReadMatrix(data, ref offset, EmfRecordBase.SingleSize);
		}
		Image image = ReadImage(data, ref offset);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = matrix;
		}
		return brush;
	}

	/// <summary>
	/// When bit value 16384 of the flags is set, coordinates use Int16Size as the element width
	/// passed to ReadSingle; otherwise SingleSize.
	/// </summary>
	private int GetPointSize(int flags)
	{
		if ((flags & 16384) != 0)
		{
			return EmfRecordBase.Int16Size;
		}
		return EmfRecordBase.SingleSize;
	}

	/// <summary>
	/// Reads one Int32 as the WrapMode value and advances past it.
	/// </summary>
	private WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		return (WrapMode)value;
	}

	/// <summary>
	/// Reads one Int32 as the gradient flags and advances past it.
	/// </summary>
	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Returns the new offset instead of using ref. All positions are read, then all factors, and
	/// Array.Sort keeps the pairs together. For example, positions [1, 0] with factors [a, b]
	/// become [0, 1] and [b, a].
	/// </summary>
	private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
	{
		int position = offset;
		int count = BitConverter.ToInt32(data, position);
		position += EmfRecordBase.Int32Size;
		EnsureAvailable(data, position, count, 2 * EmfRecordBase.SingleSize);
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = ReadSingle(data, position, EmfRecordBase.SingleSize);
			position += EmfRecordBase.SingleSize;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = ReadSingle(data, position, EmfRecordBase.SingleSize);
			position += EmfRecordBase.SingleSize;
		}
		Array.Sort<float, float>(positions, factors);
		return position;
	}

	private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		// The check assumes each entry takes size plus 4 bytes: one position plus one 4-byte
		// color. After reading, the colors are sorted by position in parallel.
		EnsureAvailable(data, offset, count, size + 4);
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			float position = ReadSingle(data, offset, size);
			offset += size;
			positions[i] = position;
		}
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			Color color = ReadColor(data, ref offset);
			colors[i] = color;
		}
		ColorBlend blend = new ColorBlend(count);
		Array.Sort<float, Color>(positions, colors);
		blend.Positions = positions;
		blend.Colors = colors;
		return blend;
	}

	private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
	{
		// The check covers both coordinates of every point before allocation, so a negative count
		// or a count past the end throws first.
		EnsureAvailable(data, offset, count, 2 * size);
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = ReadPoint(data, ref offset, size);
		}
		return points;
	}

	/// <summary>
	/// Reads x then y, each at the given element width, and moves the offset past both.
	/// </summary>
	private PointF ReadPoint(byte[] data, ref int offset, int size)
	{
		float x = ReadSingle(data, offset, size);
		offset += size;
		float y = ReadSingle(data, offset, size);
		offset += size;
		return new PointF(x, y);
	}

	/// <summary>
	/// Reads x, y, width and height in that order, each at the given element width.
	/// </summary>
	private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		float x = ReadSingle(data, offset, size);
		offset += size;
		float y = ReadSingle(data, offset, size);
		offset += size;
		float width = ReadSingle(data, offset, size);
		offset += size;
		float height = ReadSingle(data, offset, size);
		offset += size;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Despite the ref parameter, the offset is not advanced.
	/// </summary>
	private int PeekInt32(byte[] data, ref int offset)
	{
		return BitConverter.ToInt32(data, offset);
	}

	private static void EnsureAvailable(byte[] data, int offset, long count, int itemSize)
	{
		// The count is a long, so count times itemSize is computed in 64 bits. With 40 bytes of
		// data, offset 8, a count of 4 and an item size of 8, the 32 bytes needed fit exactly.
		if (count < 0 || offset < 0 || offset > data.Length || count * itemSize > data.Length - offset)
		{
			throw new ArgumentOutOfRangeException("count");
		}
	}

	private Color ReadColor(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// The bytes are stored as blue, green, red, alpha. The bytes 10, 20, 30, 255 give A = 255,
		// R = 30, G = 20, B = 10.
		byte blue = data[offset];
		offset += 1;
		byte green = data[offset];
		offset += 1;
		byte red = data[offset];
		offset += 1;
		byte alpha = data[offset];
		offset += 1;
		return Color.FromArgb(alpha, red, green, blue);
	}

	private Matrix ReadMatrix(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// Six values are read in order as the elements passed to the Matrix constructor.
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			float element = ReadSingle(data, offset, size);
			offset += size;
			elements[i] = element;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	private CombineMode GetCombineMode(int flags)
	{
		// The combine mode is bits 8 to 15 of the flags. For example, flags 0x0103 give mode 1
		// with object id 3.
		int value = (flags >> 8) & 255;
		return (CombineMode)value;
	}

	private MatrixOrder GetMatrixOrder(int flags)
	{
		// Bit value 8192 selects Append; otherwise the operation is prepended.
		if ((flags & 8192) != 0)
		{
			return MatrixOrder.Append;
		}
		return MatrixOrder.Prepend;
	}

	private float[] ReadSingleArray(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// An Int32 count comes first. EnsureAvailable rejects it before allocation if the values
		// would not fit.
		int count = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		EnsureAvailable(data, offset, count, size);
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			float value = ReadSingle(data, offset, size);
			offset += size;
			values[i] = value;
		}
		return values;
	}

	private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		// One Int32 is skipped here, and ReadPath skips another before its count.
		offset += EmfRecordBase.Int32Size;
		return ReadPath(data, ref offset);
	}

	private Region ReadRegionNode(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Region region = null;
		// The leading Int32 selects a rectangle, a path, an empty region or an infinite region.
		// Any other value returns null, which CombineRegions then rejects.
		int value = BitConverter.ToInt32(data, offset);
		offset += EmfRecordBase.Int32Size;
		ObjectRegionInitState state = (ObjectRegionInitState)value;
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

	private Region CombineRegions(Region region, Region other, CombineMode mode)
	{
		if (region == null)
		{
			throw new ArgumentNullException("");
		}
		if (other == null)
		{
			throw new ArgumentNullException("");
		}
		switch (mode)
		{
			// Replace returns a clone of the other region. The other modes change the first region
			// in place and return it. A mode not listed returns the first region unchanged.
			case CombineMode.Replace:
				region = other.Clone();
				break;
			case CombineMode.Intersect:
				region.Intersect(other);
				break;
			case CombineMode.Union:
				region.Union(other);
				break;
			case CombineMode.Xor:
				region.Xor(other);
				break;
			case CombineMode.Exclude:
				region.Exclude(other);
				break;
			case CombineMode.Complement:
				region.Complement(other);
				break;
		}
		return region;
	}

	private int GetObjectId(int flags)
	{
		// The low byte of the flags, so ids range from 0 to 255.
		return flags & 255;
	}

	private bool IsColorValue(int flags)
	{
		// When bit value 32768 is set, the brush field holds an inline color instead of a stored
		// brush id.
		return (flags & 32768) > 0;
	}

	private FillMode GetFillMode(int flags)
	{
		// Bit value 8192 selects Winding; otherwise Alternate.
		if ((flags & 8192) != 0)
		{
			return FillMode.Winding;
		}
		return FillMode.Alternate;
	}

	/// <summary>
	/// Reads either an inline color, creating a new SolidBrush, or an Int32 brush id resolved
	/// through the store. Callers of this overload are not told which kind they received.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset, int flags)
	{
		Brush brush;
		if (IsColorValue(flags))
		{
			Color color = ReadColor(data, ref offset);
			brush = new SolidBrush(color);
		}
		else
		{
			int brushId = BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
			brush = Objects.GetBrush(brushId);
		}
		return brush;
	}

	/// <summary>
	/// Same as the overload above, but isOwned tells the caller that an inline-color brush is its
	/// own to dispose, while a stored brush is not.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool isOwned)
	{
		Brush brush;
		if (IsColorValue(flags))
		{
			Color color = ReadColor(data, ref offset);
			brush = new SolidBrush(color);
			isOwned = true;
		}
		else
		{
			int brushId = BitConverter.ToInt32(data, offset);
			offset += EmfRecordBase.Int32Size;
			brush = Objects.GetBrush(brushId);
			isOwned = false;
		}
		return brush;
	}

	/// <summary>
	/// The four Int32 values are read as left, top, right and bottom, and passed as the Rectangle's
	/// x, y, width and height.
	/// </summary>
	private Rectangle ReadRectangle(byte[] data, ref int offset)
	{
		int size = EmfRecordBase.Int32Size;
		int left = BitConverter.ToInt32(data, offset);
		offset += size;
		int top = BitConverter.ToInt32(data, offset);
		offset += size;
		int right = BitConverter.ToInt32(data, offset);
		offset += size;
		int bottom = BitConverter.ToInt32(data, offset);
		offset += size;
		return new Rectangle(left, top, right, bottom);
	}

	private void PlayGdiRecordIfActive(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// A GetDC record in a metafile whose type is not EmfPlusDual switches GDI mode on. That
		// record itself is not forwarded.
		if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
		{
			isPlayingGdiRecords = true;
			return;
		}
		if (!isPlayingGdiRecords)
		{
			return;
		}
		// While GDI mode is on, record types 1 to 122 are forwarded to GDI playback. The first
		// record outside that range switches the mode off.
		if ((int)recordType >= 1 && (int)recordType <= 122)
		{
			PlayGdiRecord(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			isPlayingGdiRecords = false;
		}
	}

	private bool IsValidRectangle(RectangleF rect)
	{
		// Returns false if any of the four values is NaN. Infinite or zero sizes still count as
		// valid.
		if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
		{
			return false;
		}
		return !float.IsNaN(rect.Height);
	}

	private MemoryStream ToPngStream(Image image)
	{
		// Returns null for anything that is not a Bitmap, or is already PNG. In those cases
		// callers draw the original image.
		if (image == null || !(image is Bitmap))
		{
			return null;
		}
		if (image.RawFormat.Equals(ImageFormat.Png))
		{
			return null;
		}
		// The encoder is picked by its MimeType and saved at quality 100. When no encoder matches,
		// or saving throws, null is returned and the partly written stream is disposed.
		MemoryStream stream = new MemoryStream();
		EncoderParameter quality = new EncoderParameter(Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = quality;
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo encoder = null;
		for (int i = 0; i < encoders.Length; i++)
		{
			if (encoders[i].MimeType == "")
			{
				encoder = encoders[i];
				break;
			}
		}
		if (encoder == null)
		{
			stream.Dispose();
			stream = null;
			return stream;
		}
		try
		{
			try
			{
				image.Save(stream, encoder, parameters);
			}
			catch
			{
				stream.Dispose();
				stream = null;
			}
		}
		finally
		{
			// The quality parameter is disposed whether or not the save succeeds. The caller owns
			// any stream that is returned.
			quality.Dispose();
			quality = null;
			encoder = null;
		}
		return stream;
	}

	private bool ContainsDevanagari(string text)
	{
		// Returns true at the first UTF-16 code unit between 2304 and 2431 inclusive, and false
		// for empty text.
		foreach (char c in text)
		{
			if (c >= 2304 && c <= 2431)
			{
				return true;
			}
		}
		return false;
	}
}

/*
 * Plays back an EMF+ metafile record by record and forwards each decoded operation to the drawing
 * target returned by ldx(). OnRecord is the enumeration callback installed by EnumerateProc. It
 * copies each record's unmanaged payload into a byte array, lets PreviewRecord decide whether the
 * record is also replayed through PlayRecord, and then dispatches on the record type to a handler
 * that parses the payload with BitConverter and the Read* helpers. Object records build pens,
 * brushes, paths, regions, images, fonts and string formats and store them in a lazily created
 * ObjectTable2 under the id in the low byte of the flags, and drawing records later look them up
 * by that id. Save and BeginContainer records keep graphics states and containers in the same
 * table by stack index, and Restore and EndContainer fetch them back by that index. Header records
 * set the unit, scale and translation that later drawing relies on, so they are handled as they
 * arrive, before the drawing records.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PdfFillMode = LanvoDex.Graphics.PdfFillMode;
using PdfFontBase = LanvoDex.Graphics.PdfFontBase;
using PdfTrueTypeFont = LanvoDex.Graphics.PdfTrueTypeFont;
using PdfUnitConvertor = LanvoDex.Graphics.PdfUnitConvertor;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;

/// <summary>
/// Shared state: rmu holds the metafile type, rmr the object table, and rmw the path of the last
/// pen read with a custom end cap, which DrawCurve uses. rmx gates the first FillRects records, rmv
/// marks a GetDC passthrough run in PreviewRecord, and rms and rmt are convertors built from the
/// page width and height.
/// </summary>
internal class MetafileRenderer : EmfRecordPlayer
{
	/// <summary>
	/// Returns rmu, which in this code is assigned only by the constructor that takes a
	/// MetafileType.
	/// </summary>
	public override System.Drawing.Imaging.MetafileType MetafileType()
	{
		return rmu;
	}

	/// <summary>
	/// The table is created on first access. The cleanup method disposes it and sets rmr to null,
	/// so the next access starts with a fresh, empty table.
	/// </summary>
	private ObjectTable2 Objects
	{
		get
		{
			return rmr ?? (rmr = new ObjectTable2());
		}
	}

	/// <summary>
	/// rmx starts true so that FillRects applies its first-record brush test. rms and rmt are built
	/// from the page width and height respectively.
	/// </summary>
	public MetafileRenderer(System.Drawing.Imaging.MetafileType metafileType, SizeF pageSize)
		: base(pageSize)
	{
		rmx = true;
		rmu = metafileType;
		rms = new PdfUnitConvertor(pageSize.Width);
		rmt = new PdfUnitConvertor(pageSize.Height);
	}

	/// <summary>
	/// Same set-up as the other constructor, except that it takes a MetafileSource for the base and
	/// leaves rmu unassigned.
	/// </summary>
	public MetafileRenderer(MetafileSource source, SizeF pageSize)
		: base(source)
	{
		rmx = true;
		rms = new PdfUnitConvertor(pageSize.Width);
		rmt = new PdfUnitConvertor(pageSize.Height);
	}

	/// <summary>
	/// Runs the base cleanup first, then disposes the object table and the cached custom-cap path.
	/// Both are null-checked and then cleared, so a second call only repeats the base cleanup.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		if (rmr != null)
		{
			rmr.Dispose();
			rmr = null;
		}
		if (rmw != null)
		{
			rmw.Dispose();
			rmw = null;
		}
	}

	/// <summary>
	/// Wraps OnRecord so that every enumerated record, header and end-of-file included, passes
	/// through it.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc EnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(OnRecord);
	}

	/// <summary>
	/// Always returns true, so the enumeration never stops early, not even when a handler throws.
	/// </summary>
	private bool OnRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// The buffer is always dataSize bytes long. When the native pointer is IntPtr.Zero, the
		// buffer stays all zeros and the handlers parse zeros.
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, buffer, 0, dataSize);
		}
		// PreviewRecord runs for every record, before the switch. A record that falls inside a
		// GetDC passthrough run can therefore go to PlayRecord and then also to its own handler
		// below.
		PreviewRecord(recordType, flags, dataSize, data, callbackData);
		try
		{
			// Both end markers lead to EndOfFile: EmfEof here, and the EMF+ EndOfFile record
			// inside the switch.
			if (recordType == EmfPlusRecordType.EmfHeader)
			{
				PlayEmfHeader(buffer);
			}
			else if (recordType == EmfPlusRecordType.EmfEof)
			{
				EndOfFile();
			}
			else
			{
				switch (recordType)
				{
				case EmfPlusRecordType.Header:
					PlayHeader(buffer, flags);
					break;
				case EmfPlusRecordType.EndOfFile:
					EndOfFile();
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
				case EmfPlusRecordType.SetPageTransform:
					// The page transform is guarded by ldx().qam(). qaa(true) is called before
					// SetPageTransform, so the guard is set even when the handler throws or
					// returns early for a World unit.
					if (!ldx().qam())
					{
						ldx().qaa(true);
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
				// Record types without a case of their own fall through to the base PlayRecord.
				default:
					PlayRecord(recordType, flags, dataSize, data, callbackData);
					break;
				}
			}
		}
		catch
		{
		}
		// Also reached after any handler exception, because the empty catch discards it. Playback
		// then moves on to the next record with whatever partial state the handler left.
		return true;
	}

	/// <summary>
	/// Reads nothing from the payload. It forwards lee() to ldx().qaa only when that unit is not
	/// GraphicsUnit.Display, and lec() to ldx().pzw only when that value is not 1.
	/// </summary>
	private void PlayHeader(byte[] data, int flags)
	{
		if (lee() != GraphicsUnit.Display)
		{
			ldx().qaa(lee());
		}
		if (lec() != 1f)
		{
			ldx().pzw(lec());
		}
	}

	/// <summary>
	/// Parses the EMF header prefix and derives the translation and scale from the first rectangle.
	/// With bounds (10,20,100,50) and a 200x100 page, the nonzero origin grows the bounds to 101x51
	/// at (0,0), giving scaleX 200/101 ≈ 1.98, scaleY 100/51 ≈ 1.96 and translation (-8,-18). With
	/// bounds (0,0,200,100) on the same page, both scales are 1 and the translation is empty.
	/// </summary>
	private void PlayEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		// DrawingBase.ldm is the step used for every integer field in this header.
		int intSize = DrawingBase.ldm;
		int offset = 0;
		// Only the first rectangle is kept. The second is read just to advance the offset past it.
		Rectangle bounds = ReadRect(data, ref offset);
		ReadRect(data, ref offset);
		// These ten integers are read and discarded. BitConverter still throws if the buffer is
		// too short, and then CompleteHeader is never reached because OnRecord swallows the
		// exception.
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		BitConverter.ToInt32(data, offset);
		offset += intSize;
		PointF origin = bounds.Location;
		// A nonzero origin widens the bounds by one unit in each direction and moves them to
		// (0,0), so the ratios below use the enlarged size and the origin survives only in the
		// translation.
		if (origin != PointF.Empty)
		{
			bounds.Width++;
			bounds.Height++;
			bounds.Location = Point.Empty;
		}
		// When qan() is true the page size is the bounds' own size, so the X ratio becomes 1.
		// Otherwise the size comes from ldx().qae().
		SizeF pageSize = ldx().qan() ? (SizeF)bounds.Size : ldx().qae().Size;
		float scaleX = (pageSize.Width == bounds.Width) ? 1f : (pageSize.Width / bounds.Width);
		// The Y test adds origin.Y to the page height, whereas the X test compares the page width
		// directly.
		float scaleY = (pageSize.Height + origin.Y == bounds.Height) ? 1f : (pageSize.Height / bounds.Height);
		PointF translation = PointF.Empty;
		if (origin != PointF.Empty)
		{
			// For a negative origin coordinate, the ratio is taken from the page extent shortened
			// by that coordinate. For example, a page width of 200 and origin.X of -10 with a
			// bounds width of 101 gives 190/101.
			if (origin.X < 0f)
			{
				scaleX = (pageSize.Width + origin.X == bounds.Width) ? 1f : ((pageSize.Width + origin.X) / bounds.Width);
			}
			if (origin.Y < 0f)
			{
				scaleY = (pageSize.Height + origin.Y == bounds.Height) ? 1f : ((pageSize.Height + origin.Y) / bounds.Height);
			}
			// The translation negates the origin and adds 2 on each axis, so an origin of (10,20)
			// gives (-8,-18).
			translation = new PointF(0f - origin.X + 2f, 0f - origin.Y + 2f);
		}
		// The translation and scale are handed to ldx().pzw only when neither origin coordinate is
		// negative.
		if (origin.X >= 0f && origin.Y >= 0f)
		{
			ldx().pzw(translation, new SizeF(scaleX, scaleY));
		}
		CompleteHeader();
	}

	private void CompleteHeader()
	{
		ldx().qba();
	}

	private void EndOfFile()
	{
		ldx().qbb();
	}

	/// <summary>
	/// Skipped entirely when ldx().qan() is true, and EndContainer returns under the same test. The
	/// payload holds a destination rectangle, a source rectangle and a stack index, and the whole
	/// flags value is cast to the GraphicsUnit.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (ldx().qan())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		int floatSize = DrawingBase.ldo;
		RectangleF destRect = ReadRectangle(data, ref offset, floatSize);
		RectangleF sourceRect = ReadRectangle(data, ref offset, floatSize);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = ldx().pzw(destRect, sourceRect, unit);
		// PeekInt32 does not advance the offset. That is harmless here because the stack index is
		// the last field read.
		int stackIndex = PeekInt32(data, ref offset);
		// The container is stored under the stack index so that EndContainer can fetch it back
		// with ojn.
		Objects.__n6b86b273ff34fce19d6b804e(stackIndex, container);
	}

	/// <summary>
	/// Unlike BeginContainer, it has no qan() check. The payload is only the stack index under
	/// which the container from ldx().qav() is stored.
	/// </summary>
	private void BeginContainerNoParams(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		GraphicsContainer container = ldx().qav();
		int offset = 0;
		int stackIndex = PeekInt32(data, ref offset);
		Objects.__n6b86b273ff34fce19d6b804e(stackIndex, container);
	}

	/// <summary>
	/// The payload is a single colour, read in the blue, green, red, alpha byte order that
	/// ReadColor uses.
	/// </summary>
	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		Color color = ReadColor(data, ref offset);
		ldx().pzw(color);
	}

	/// <summary>
	/// Nothing is drawn when the object id in the flags does not resolve to a Pen. The two angles
	/// always use the ldo width, while the rectangle width depends on the coordinate-size bit in
	/// the flags.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Pen pen = Objects.ojm(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int size = DrawingBase.ldo;
			int offset = 0;
			float startAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
			float sweepAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
			size = GetCoordinateSize(flags);
			RectangleF rect = ReadRectangle(data, ref offset, size);
			ldx().qaa(pen, rect, startAngle, sweepAngle);
		}
	}

	/// <summary>
	/// The payload holds a point count followed by that many points. A count of zero hands an empty
	/// array to ldx().qac.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Pen pen = Objects.ojm(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int offset = 0;
			int size = DrawingBase.ldm;
			int count = BitConverter.ToInt32(data, offset);
			offset += size;
			size = GetCoordinateSize(flags);
			PointF[] points = ReadPoints(data, ref offset, count, size);
			ldx().qac(pen, points);
		}
	}

	/// <summary>
	/// Reads the tension with the ldm width, then the count and the points. The fill mode passed on
	/// is always Winding, whatever the flags hold.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = Objects.ojm(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n5feceb66ffc86f38d952786c(data, offset, DrawingBase.ldm);
		offset += DrawingBase.ldm;
		int count = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		ldx().pzw(pen, points, tension, fillMode);
	}

	/// <summary>
	/// Payload order is tension, offset, one further value that is read and skipped, the count, and
	/// then the points. The cap points come from rmw, the path kept by the most recent ReadPen that
	/// had a custom end cap. The offset is truncated to an int, and the segment count passed on is
	/// always 1.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Pen pen = Objects.ojm(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n5feceb66ffc86f38d952786c(data, offset, DrawingBase.ldm);
		offset += DrawingBase.ldm;
		float curveOffset = __n5feceb66ffc86f38d952786c(data, offset, DrawingBase.ldm);
		offset += DrawingBase.ldm;
		__n5feceb66ffc86f38d952786c(data, offset, DrawingBase.ldm);
		offset += DrawingBase.ldm;
		int count = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
		PointF[] capPoints = null;
		if (rmw != null)
		{
			capPoints = rmw.PathPoints;
		}
		ldx().pzw(pen, points, capPoints, (int)curveOffset, 1, tension);
	}

	/// <summary>
	/// The ellipse's bounding rectangle uses the coordinate width chosen by the flags. No drawing
	/// happens when the id is not a Pen.
	/// </summary>
	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Pen pen = Objects.ojm(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int offset = 0;
			int size = GetCoordinateSize(flags);
			RectangleF rect = ReadRectangle(data, ref offset, size);
			ldx().pzw(pen, rect);
		}
	}

	/// <summary>
	/// The image id is in the flags. The payload then holds an attributes id, a unit, a source
	/// rectangle with the ldo width, and a destination rectangle with the coordinate width from the
	/// flags.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Image image = Objects.ojm(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = DrawingBase.ldm;
		int attributesId = BitConverter.ToInt32(data, offset);
		// The attributes object is looked up only when its id is not negative.
		if (attributesId >= 0)
		{
			Objects.ojm(attributesId);
		}
		offset += size;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = DrawingBase.ldo;
		RectangleF sourceRect = ReadRectangle(data, ref offset, size);
		size = GetCoordinateSize(flags);
		RectangleF destRect = ReadRectangle(data, ref offset, size);
		// A non-PNG Bitmap is re-encoded into a stream by ToMemoryStream and reloaded as a
		// separate Image before it is drawn. Any other image, or a failed encoding, draws the
		// stored object directly.
		MemoryStream stream = ToMemoryStream(image);
		if (stream != null)
		{
			Image copy = Image.FromStream(stream);
			ldx().pzw(copy, destRect, sourceRect, unit);
			// The copy is disposed before its stream, because an Image created by Image.FromStream
			// needs its stream for as long as the Image lives.
			copy.Dispose();
			stream.Dispose();
		}
		else
		{
			ldx().pzw(image, destRect, sourceRect, unit);
		}
	}

	/// <summary>
	/// The payload holds an attributes id, a unit, a source rectangle, a point count and the
	/// destination points. A negative attributes id, or an entry that is not ImageAttributes,
	/// passes null attributes on.
	/// </summary>
	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Image image = Objects.ojm(GetObjectId(flags)) as Image;
		if (image != null)
		{
			int offset = 0;
			int size = DrawingBase.ldm;
			int value = BitConverter.ToInt32(data, offset);
			offset += size;
			ImageAttributes imageAttributes;
			if (value >= 0)
			{
				imageAttributes = Objects.ojm(value) as ImageAttributes;
			}
			else
			{
				imageAttributes = null;
			}
			value = BitConverter.ToInt32(data, offset);
			offset += size;
			GraphicsUnit unit = (GraphicsUnit)value;
			size = DrawingBase.ldo;
			RectangleF sourceRect = ReadRectangle(data, ref offset, size);
			value = BitConverter.ToInt32(data, offset);
			offset += size;
			size = GetCoordinateSize(flags);
			// The count read just before this line decides how many destination points are read,
			// at the coordinate width selected by the flags.
			PointF[] points = ReadPoints(data, ref offset, value, size);
			MemoryStream memoryStream = ToMemoryStream(image);
			if (memoryStream != null)
			{
				Image copy = Image.FromStream(memoryStream);
				ldx().pzw(copy, points, sourceRect, unit, imageAttributes);
				copy.Dispose();
				memoryStream.Dispose();
			}
			else
			{
				ldx().pzw(image, points, sourceRect, unit, imageAttributes);
			}
		}
	}

	/// <summary>
	/// The payload holds a point count and then the points, which are handed to ldx().pzw as one
	/// polyline.
	/// </summary>
	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Pen pen = Objects.ojm(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int offset = 0;
			int size = DrawingBase.ldm;
			int count = BitConverter.ToInt32(data, offset);
			offset += size;
			size = GetCoordinateSize(flags);
			PointF[] points = ReadPoints(data, ref offset, count, size);
			ldx().pzw(pen, points);
		}
	}

	/// <summary>
	/// The pen id is the first integer of the payload, while the path id comes from the flags. The
	/// path is drawn only when both ids resolve to objects of the right type.
	/// </summary>
	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = Objects.ojm(penId) as Pen;
		GraphicsPath path = Objects.ojm(GetObjectId(flags)) as GraphicsPath;
		if (pen != null && path != null)
		{
			ldx().pzw(pen, path);
		}
	}

	/// <summary>
	/// Same layout as DrawArc: the two angles use the ldo width and are followed by the bounding
	/// rectangle. The result is handed to ldx().pzw rather than qaa.
	/// </summary>
	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Pen pen = Objects.ojm(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int offset = 0;
			int size = DrawingBase.ldo;
			float startAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
			float sweepAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
			size = GetCoordinateSize(flags);
			RectangleF rect = ReadRectangle(data, ref offset, size);
			ldx().pzw(pen, rect, startAngle, sweepAngle);
		}
	}

	/// <summary>
	/// The payload holds a rectangle count and then that many rectangles. A negative count makes
	/// the array allocation throw, which OnRecord swallows.
	/// </summary>
	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Pen pen = Objects.ojm(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int offset = 0;
			int size = DrawingBase.ldm;
			int count = BitConverter.ToInt32(data, offset);
			offset += size;
			size = GetCoordinateSize(flags);
			RectangleF[] rects = new RectangleF[count];
			for (int i = 0; i < count; i++)
			{
				rects[i] = ReadRectangle(data, ref offset, size);
			}
			ldx().pzw(pen, rects);
		}
	}

	/// <summary>
	/// The font id is in the flags. The brush is either an inline colour or a table id, followed by
	/// a format id, a character count, a layout rectangle and the UTF-16 text.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		int floatSize = DrawingBase.ldo;
		// Set only inside the PdfString test below. When it is true, the text is drawn as a filled
		// path instead of as a string.
		bool isDevanagari = false;
		bool ownsBrush;
		Font font = Objects.ojk(GetObjectId(flags));
		Brush brush = GetBrush(data, ref offset, flags, out ownsBrush);
		// ldx().qac(false) is reset for each string. It is set to true only when a font from the
		// ldx().qaq() dictionary replaces the requested one.
		ldx().qac(false);
		int formatId = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		// A negative format id, or an entry that is not a StringFormat, leaves the format null,
		// which changes the drawing branch chosen at the end.
		StringFormat format = (formatId >= 0) ? (Objects.ojm(formatId) as StringFormat) : null;
		int length = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		RectangleF layoutRect = ReadRectangle(data, ref offset, floatSize);
		// The count is in UTF-16 code units, so it covers length*2 bytes. For example, a count of
		// 5 reads 10 bytes.
		char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
		string text = new string(chars);
		if (PdfString.__n4b227777d4dd1fc61c6f884f(text))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(font);
			// This substitution runs only when the PdfTrueTypeFont built from the font rejects the
			// text through GetLineInFont.
			if (!pdfFont.GetLineInFont(text))
			{
				// Right-to-left text always gets a font built from a fixed family name, at the
				// same size and style. AdjustBaseline then shifts the layout rectangle so the
				// baseline stays in place.
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font originalFont = font.Clone() as Font;
					font = new Font("", font.Size, font.Style);
					AdjustBaseline(originalFont, font, ref layoutRect);
					originalFont.Dispose();
				}
				else if (font.Name.ToLower().Equals(""))
				{
					// The dictionary is tried with two keys: first the lower-cased original name
					// with the ldx().qaa(style) suffix, then the bare lower-cased name. A hit uses
					// the first family of that entry's private collection.
					string fontKey = font.OriginalFontName.ToLowerInvariant();
					string styledKey = fontKey + ldx().qaa(font.Style);
					if (ldx().qaq().Count > 0 && ldx().qaq().ContainsKey(styledKey))
					{
						FontEntry entry = ldx().qaq()[styledKey];
						PrivateFontCollection fonts = entry.zjx();
						font = new Font(fonts.Families[0], font.Size, font.Style);
						ldx().qac(true);
					}
					else if (ldx().qaq().Count > 0 && ldx().qaq().ContainsKey(fontKey))
					{
						FontEntry entry = ldx().qaq()[fontKey];
						PrivateFontCollection fonts = entry.zjx();
						font = new Font(fonts.Families[0], font.Size, font.Style);
						ldx().qac(true);
					}
					else
					{
						Font originalFont = font.Clone() as Font;
						font = new Font("", font.Size, font.Style);
						AdjustBaseline(originalFont, font, ref layoutRect);
						originalFont.Dispose();
					}
				}
			}
			isDevanagari = ContainsDevanagari(text);
		}
		// This second pass repeats the dictionary lookup for any font whose name still matches the
		// fixed name, whether or not the substitution above ran.
		if (font.Name.ToLower().Equals(""))
		{
			string fontKey = font.OriginalFontName.ToLowerInvariant();
			string styledKey = fontKey + ldx().qaa(font.Style);
			if (ldx().qaq().Count > 0 && ldx().qaq().ContainsKey(styledKey))
			{
				FontEntry entry = ldx().qaq()[styledKey];
				PrivateFontCollection fonts = entry.zjx();
				font = new Font(fonts.Families[0], font.Size, font.Style);
				ldx().qac(true);
			}
			else if (ldx().qaq().Count > 0 && ldx().qaq().ContainsKey(fontKey))
			{
				FontEntry entry = ldx().qaq()[fontKey];
				PrivateFontCollection fonts = entry.zjx();
				font = new Font(fonts.Families[0], font.Size, font.Style);
				ldx().qac(true);
			}
			else
			{
				// The fallback font replaces the clone, and the clone is disposed by the using
				// block after both measurements.
				using (Font originalFont = font.Clone() as Font)
				{
					font = new Font("", font.Size, font.Style);
					AdjustBaseline(originalFont, font, ref layoutRect);
					SizeF originalSize = new PdfTrueTypeFont(originalFont).MeasureString(text);
					SizeF newSize = new PdfTrueTypeFont(font).MeasureString(text);
					// Bold fallbacks that measure more than 0.75 wider than the original are
					// shrunk once by 0.4. For example, widths of 50 and 51 differ by 1, so a 12 pt
					// font becomes 11.6 pt.
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
					{
						font = new Font(font.Name, font.Size - 0.4f, font.Style);
					}
				}
			}
		}
		// Drawing the text as a GraphicsPath filled with the brush means the glyph shapes come
		// from GDI+ rather than from the drawing target's text output.
		if (isDevanagari)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRect, format);
			ldx().pzw(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && IsValidRect(layoutRect))
		{
			ldx().pzw(text, font, brush, layoutRect, format);
		}
		else if (font != null && IsValidRect(layoutRect))
		{
			// For a zero-size layout rectangle and a font with the fixed name, extraHeight is
			// computed once. The loop therefore grows the font by 0.5 pt until the measured PDF
			// height reaches the original font.Height. For example, a Height of 15 against a
			// measured 13 triggers steps until the measurement reaches 15.
			if (layoutRect.Width == 0f && layoutRect.Height == 0f && font.Name.ToLower().Equals(""))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						SizeF gdiSize = graphics.MeasureString(text, font);
						SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						float extraHeight = gdiSize.Height - font.Height;
						while (gdiSize.Height - extraHeight > pdfSize.Height)
						{
							font = new Font(font.Name, font.Size + 0.5f, font.Style);
							pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			ldx().pzw(text, font, brush, layoutRect);
		}
		// Only a brush built from an inline colour is disposed here. Brushes taken from the object
		// table stay owned by the table.
		if (ownsBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Moves the layout rectangle down by the difference of each font's Height times its qbh/qbq
	/// metric ratio. For example, 20×0.8 minus 18×0.75 gives 16 − 13.5 = 2.5.
	/// </summary>
	private void AdjustBaseline(Font originalFont, Font newFont, ref RectangleF layoutRect)
	{
		PdfFontBase original = new PdfTrueTypeFont(originalFont);
		PdfFontBase replacement = new PdfTrueTypeFont(newFont);
		layoutRect.Y += original.Height * (original.Metrics.qbh / original.Metrics.qbq) - replacement.Height * (replacement.Metrics.qbh / replacement.Metrics.qbq);
	}

	/// <summary>
	/// Draws each character on its own at its own point. Two integers after the brush are skipped,
	/// then the glyph count, the UTF-16 glyphs and one point per glyph are read, so the points must
	/// follow all of the characters.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = Objects.ojk(GetObjectId(flags));
		int offset = 0;
		int floatSize = DrawingBase.ldo;
		bool ownsBrush;
		Brush brush = GetBrush(data, ref offset, flags, out ownsBrush);
		BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		int glyphCount = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		char[] chars = Encoding.Unicode.GetChars(data, offset, glyphCount * 2);
		offset += glyphCount * 2;
		PointF position = default(PointF);
		for (int i = 0; i < chars.Length; i++)
		{
			char value = chars[i];
			position = ReadPoint(data, ref offset, floatSize);
			// The zero-size rectangle's top is the point's Y minus the font size in points. For
			// example, a point (100,50) with a 12 pt font gives a top-left corner of (100,38).
			RectangleF layoutRectangle = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			ldx().pzw(value.ToString(), font, brush, layoutRectangle);
		}
		if (ownsBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Skipped when qan() is true, matching BeginContainer. A missing entry, or one that is not a
	/// GraphicsContainer, is passed to ldx().pzw as null.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (ldx().qan())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = Objects.ojn(stackIndex) as GraphicsContainer;
		ldx().pzw(container);
	}

	/// <summary>
	/// Bit 0x2000 of the flags chooses Winding over Alternate. The payload holds the brush, the
	/// tension with the ldo width, the count and the points.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int offset = 0;
		Brush brush = GetBrush(data, ref offset, flags);
		float tension = __n5feceb66ffc86f38d952786c(data, offset, DrawingBase.ldo);
		offset += DrawingBase.ldo;
		int count = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		int size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		ldx().pzw(brush, points, fillMode, tension);
	}

	/// <summary>
	/// The payload holds the brush followed by the bounding rectangle, at the coordinate width set
	/// by the flags.
	/// </summary>
	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		Brush brush = GetBrush(data, ref offset, flags);
		int size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref offset, size);
		ldx().pzw(brush, rect);
	}

	/// <summary>
	/// The brush is read from the payload even when the path id does not resolve, and in that case
	/// nothing is drawn.
	/// </summary>
	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		GraphicsPath path = Objects.ojm(GetObjectId(flags)) as GraphicsPath;
		int offset = 0;
		Brush brush = GetBrush(data, ref offset, flags);
		if (path != null)
		{
			ldx().pzw(brush, path);
		}
	}

	/// <summary>
	/// Same layout as DrawPie, except that a brush comes first. The rectangle is passed on as four
	/// separate values.
	/// </summary>
	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		Brush brush = GetBrush(data, ref offset, flags);
		int size = DrawingBase.ldo;
		float startAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float sweepAngle = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref offset, size);
		ldx().pzw(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// The payload holds the brush, a point count and the polygon's points.
	/// </summary>
	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		Brush brush = GetBrush(data, ref offset, flags);
		int size = DrawingBase.ldm;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		ldx().pzw(brush, points);
	}

	/// <summary>
	/// The payload holds the brush, a rectangle count and the rectangles.
	/// </summary>
	private void FillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		Brush brush = GetBrush(data, ref offset, flags);
		int size = DrawingBase.ldm;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rects[i] = ReadRectangle(data, ref offset, size);
		}
		// While rmx is true, each record is tested. A brush that is not a SolidBrush, or that has
		// any RGB channel of 255, clears rmx and skips that record. For example, a first record in
		// white is skipped and every later FillRects is drawn, while a first record in black is
		// drawn and the next record is tested again.
		if (rmx)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				rmx = false;
				return;
			}
		}
		ldx().pzw(brush, rects);
	}

	/// <summary>
	/// The brush comes first in the payload, and the region id comes from the flags. Nothing is
	/// drawn when the id is not a Region.
	/// </summary>
	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		Brush brush = GetBrush(data, ref offset, flags);
		Region region = Objects.ojm(GetObjectId(flags)) as Region;
		if (region != null)
		{
			ldx().pzw(brush, region);
		}
	}

	/// <summary>
	/// Six floats form the matrix. Bit 0x2000 of the flags selects Append, and otherwise Prepend is
	/// used.
	/// </summary>
	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		int size = DrawingBase.ldo;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		ldx().pzw(matrix, order);
	}

	private void ReadObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		// The type keeps bits 8–15 of the flags without shifting them down, and the low byte is
		// the object id. For example, for flags 0x0305 the type is 0x0300 and the id is 5.
		ObjectType objectType = (ObjectType)(flags & 0xFF00);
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
		// Object types without a case here, and readers that return null, leave the table
		// untouched for that id.
		if (value != null)
		{
			Objects.ojl(objectId, value);
		}
	}

	/// <summary>
	/// Reads two floats as the clip offset.
	/// </summary>
	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		int size = DrawingBase.ldo;
		float dx = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float dy = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		ldx().pzw(dx, dy);
	}

	/// <summary>
	/// The payload is only null-checked; the clip is reset through ldx().qaw().
	/// </summary>
	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		ldx().qaw();
	}

	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		ldx().qax();
	}

	/// <summary>
	/// Looks the state up by the stack index that Save used. A missing entry, or one that is not a
	/// GraphicsState, reaches ldx().pzw as null.
	/// </summary>
	private void Restore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsState state = Objects.ojn(stackIndex) as GraphicsState;
		ldx().pzw(state);
	}

	/// <summary>
	/// The rotation angle is a single float, and the matrix order comes from bit 0x2000.
	/// </summary>
	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		int size = DrawingBase.ldo;
		float angle = __n5feceb66ffc86f38d952786c(data, offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		ldx().pzw(angle, order);
	}

	/// <summary>
	/// Stores the result of ldx().qay() under the stack index from the payload, so that a later
	/// Restore with the same index finds it.
	/// </summary>
	private void Save(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		Objects.__n6b86b273ff34fce19d6b804e(stackIndex, ldx().qay());
	}

	/// <summary>
	/// Reads the horizontal and vertical factors and then takes the order from the flags.
	/// </summary>
	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		int size = DrawingBase.ldo;
		float scaleX = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float scaleY = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		MatrixOrder order = GetMatrixOrder(flags);
		ldx().qaa(scaleX, scaleY, order);
	}

	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
	}

	/// <summary>
	/// The combine mode comes from bits 8–15 and the path id from the low byte. The path is
	/// disposed in the finally block whether or not ldx().pzw throws.
	/// </summary>
	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		CombineMode combineMode = GetCombineMode(flags);
		GraphicsPath graphicsPath = Objects.ojm(GetObjectId(flags)) as GraphicsPath;
		try
		{
			if (graphicsPath != null)
			{
				ldx().pzw(graphicsPath, combineMode);
			}
		}
		finally
		{
			if (graphicsPath != null)
			{
				graphicsPath.Dispose();
			}
		}
	}

	/// <summary>
	/// The clip rectangle always uses the ldo width, whatever the coordinate bit of the flags.
	/// </summary>
	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		int size = DrawingBase.ldo;
		RectangleF rect = ReadRectangle(data, ref offset, size);
		CombineMode combineMode = GetCombineMode(flags);
		ldx().pzw(rect, combineMode);
	}

	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		CombineMode combineMode = GetCombineMode(flags);
		Region region = Objects.ojm(GetObjectId(flags)) as Region;
		// ojk() supplies the Graphics that Region.IsEmpty needs. An empty region is never passed
		// on.
		if (region != null && !region.IsEmpty(Objects.ojk()))
		{
			ldx().pzw(region, combineMode);
		}
	}

	/// <summary>
	/// These record types have cases of their own, so they are consumed here with no effect instead
	/// of reaching PlayRecord through the default branch.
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

	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		// The whole flags value is the unit, and the first float is the scale.
		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (unit == GraphicsUnit.World)
		{
			return;
		}
		// Point is kept, and every other unit apart from World becomes Pixel. The new scale is
		// ldx().qai() times the record's scale, so 2 × 0.5 gives 1.
		ldx().qaa((unit == GraphicsUnit.Point) ? GraphicsUnit.Point : GraphicsUnit.Pixel);
		ldx().pzw(ldx().qai() * scale);
	}

	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// The origin is two integers, read at the ldm width.
	/// </summary>
	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		int size = DrawingBase.ldm;
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		Point origin = new Point(x, y);
		ldx().pzw(origin);
	}

	private void SetTextContrast(int flags)
	{
	}

	private void SetTextRenderingHint(int flags)
	{
		// The whole flags value is cast to the hint, and it is applied to the object returned by
		// ldx().qaf().
		TextRenderingHint textRenderingHint = (TextRenderingHint)flags;
		ldx().qaf().TextRenderingHint = textRenderingHint;
	}

	/// <summary>
	/// There is no explicit null check here. ReadMatrix throws ArgumentNullException itself for a
	/// null buffer.
	/// </summary>
	private void SetWorldTransform(byte[] data)
	{
		int offset = 0;
		int size = DrawingBase.ldo;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		ldx().qaa(matrix);
	}

	/// <summary>
	/// Reads the two offsets first and then the order taken from the flags.
	/// </summary>
	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int offset = 0;
		int size = DrawingBase.ldo;
		float dx = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float dy = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		MatrixOrder order = GetMatrixOrder(flags);
		ldx().pzw(dx, dy, order);
	}

	/// <summary>
	/// Clearing rmw first means that only a pen with a custom end cap leaves a cap path for
	/// DrawCurve. The optional fields must appear in the payload in the same order as the flag
	/// tests below, and the brush data always comes last.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		rmw = null;
		// The first integer is kept and reused by the custom end-cap scan. The integer after it,
		// and the one after the flags, are skipped.
		int version = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		offset += DrawingBase.ldm;
		int floatSize = DrawingBase.ldo;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		offset += DrawingBase.ldm;
		float width = __n5feceb66ffc86f38d952786c(data, offset, floatSize);
		offset += floatSize;
		// The pen starts with Color.Empty, because its real fill is replaced by ReadBrush at the
		// end.
		Pen pen = new Pen(Color.Empty, width);
		if ((penFlags & PenFlags.Transform) != 0)
		{
			pen.Transform = ReadMatrix(data, ref offset, DrawingBase.ldo);
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			int startCap = BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			pen.StartCap = (LineCap)startCap;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			int endCap = BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			pen.EndCap = (LineCap)endCap;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			int lineJoin = BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			pen.LineJoin = (LineJoin)lineJoin;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, offset);
			offset += DrawingBase.ldo;
			pen.MiterLimit = miterLimit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			int dashStyle = BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			pen.DashStyle = (DashStyle)dashStyle;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			pen.DashCap = dashCap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, offset);
			offset += DrawingBase.ldo;
			pen.DashOffset = dashOffset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			pen.DashPattern = ReadFloatArray(data, ref offset, DrawingBase.ldo);
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			int alignment = BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			pen.Alignment = (PenAlignment)alignment;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = ReadFloatArray(data, ref offset, DrawingBase.ldo);
		}
		// A custom start cap is skipped as a whole by its size prefix.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			offset += capSize;
		}
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			// Skips five integers and then reads the end-cap value without advancing. The loop
			// then steps one integer at a time until it finds one equal to the first integer of
			// the pen. If no such integer exists, BitConverter throws at the end of the buffer.
			BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			offset += DrawingBase.ldm;
			offset += DrawingBase.ldm;
			offset += DrawingBase.ldm;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker = 0;
			do
			{
				offset += DrawingBase.ldm;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);
			// The pen flags are passed as the flags, so the pen's own 0x4000 bit chooses the point
			// width of the cap path.
			GraphicsPath capPath = ReadCustomLineCapPath(data, ref offset, (int)penFlags);
			// A copy of the cap path's points and types is kept in rmw for DrawCurve.
			rmw = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}
		pen.Brush = ReadBrush(data, ref offset);
		return pen;
	}

	/// <summary>
	/// Skips one integer, reads the count, skips another integer, then reads the points and one
	/// type byte per point. Unlike ReadPath, it adds no padding after the type bytes.
	/// </summary>
	private GraphicsPath ReadCustomLineCapPath(byte[] data, ref int offset, int flags)
	{
		offset += DrawingBase.ldm;
		int count = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		GraphicsPath result = new GraphicsPath(points, types);
		offset += count;
		return result;
	}

	/// <summary>
	/// Format 0 returns null. Bitmap and Metafile formats are decoded, and any other format leaves
	/// dataSize at 0, so Image.FromStream receives an empty stream and throws.
	/// </summary>
	private Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		offset += DrawingBase.ldm;
		int intSize = DrawingBase.ldm;
		Image result = null;
		ObjectImageFormat imageFormat = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
		offset += intSize;
		if ((int)imageFormat == 0)
		{
			return result;
		}
		bool isRawBitmap = false;
		int dataSize = 0;
		if (imageFormat == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, offset);
			offset += intSize;
			int height = BitConverter.ToInt32(data, offset);
			offset += intSize;
			int stride = BitConverter.ToInt32(data, offset);
			offset += intSize;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
			offset += intSize;
			// The pixels are copied raw only when width, height and stride are all nonzero.
			// Otherwise the rest of the buffer is handed to Image.FromStream as encoded image
			// data.
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			offset += DrawingBase.ldm;
			if (isRawBitmap)
			{
				// The product is taken as a long so that large dimensions cannot overflow int
				// before the bound check. For example, 70000 × 70000 exceeds int.MaxValue.
				long totalSize = (long)stride * height;
				if (width < 0 || height < 0 || stride < 0 || offset < 0 || offset > data.Length || totalSize > data.Length - offset)
				{
					throw new ArgumentOutOfRangeException("byteData");
				}
				dataSize = (int)totalSize;
				byte[] pixels = new byte[dataSize];
				Array.Copy(data, offset, pixels, 0, dataSize);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				try
				{
					int targetStride = Math.Abs(bitmapData.Stride);
					// Each row copies the smaller of the source and target strides. For example, a
					// source stride of 10 against a locked stride of 12 copies 10 bytes per row.
					int rowBytes = Math.Min(stride, targetStride);
					for (int row = 0; row < height; row++)
					{
						// Each row start is computed from Scan0 with the signed stride, which also
						// covers bottom-up bitmaps whose stride is negative.
						IntPtr target = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
						Marshal.Copy(pixels, row * stride, target, rowBytes);
					}
				}
				finally
				{
					bitmap.UnlockBits(bitmapData);
				}
				result = bitmap;
			}
			else
			{
				dataSize = data.Length - offset;
			}
		}
		else if (imageFormat == ObjectImageFormat.Metafile)
		{
			offset += DrawingBase.ldm;
			dataSize = BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
		}
		if (!isRawBitmap)
		{
			// The stream is not disposed, because an Image created by Image.FromStream needs it
			// for as long as the Image lives.
			MemoryStream stream = new MemoryStream(data, offset, dataSize);
			result = Image.FromStream(stream);
		}
		return result;
	}

	/// <summary>
	/// Skips one integer, then reads the count and the path flags. Those flags choose both the fill
	/// mode (0x2000) and the point width (0x4000).
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		offset += DrawingBase.ldm;
		GraphicsPath graphicsPath = null;
		int count = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		FillMode fillMode = GetFillMode(pathFlags);
		// A count of zero or less gives an empty path, and no points or types are read.
		if (count > 0)
		{
			PointF[] pathPoints = ReadPoints(data, ref offset, count, GetCoordinateSize(pathFlags));
			byte[] types = new byte[count];
			Array.Copy(data, offset, types, 0, count);
			graphicsPath = new GraphicsPath(pathPoints, types);
			offset += count;
			// The type bytes are padded to a multiple of four. For example, 5 types consume 8
			// bytes and 8 types consume exactly 8.
			int padding = count % 4;
			if (padding > 0)
			{
				offset += 4 - padding;
			}
		}
		else
		{
			graphicsPath = new GraphicsPath();
		}
		graphicsPath.FillMode = fillMode;
		return graphicsPath;
	}

	/// <summary>
	/// Skips one integer and halves the next one to get the number of combine modes, so 4 and 5
	/// both give 2. The modes are stored in reverse. The first node is then read, and each
	/// following node is combined in turn, stopping early at the end of the buffer.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Region result = null;
		offset += DrawingBase.ldm;
		int intSize = DrawingBase.ldm;
		int count = BitConverter.ToInt32(data, offset);
		offset += intSize;
		count /= 2;
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			CombineMode combineMode = (CombineMode)BitConverter.ToInt32(data, offset);
			offset += intSize;
			// With modes read as m0 then m1, the array becomes [m1, m0]. The second node is then
			// combined with m1 and the third with m0.
			modes[modes.Length - 1 - i] = combineMode;
		}
		result = ReadRegionNode(data, ref offset, intSize);
		if (offset >= data.Length || modes.Length <= 0)
		{
			return result;
		}
		for (int i = 0; i < modes.Length; i++)
		{
			if (offset >= data.Length)
			{
				break;
			}
			Region region = ReadRegionNode(data, ref offset, intSize);
			result = CombineRegions(result, region, modes[i]);
		}
		return result;
	}

	/// <summary>
	/// Skips one integer, then reads the size, unit, style, one skipped integer, the name length in
	/// characters and the UTF-16 name.
	/// </summary>
	private Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		offset += DrawingBase.ldm;
		int size = DrawingBase.ldo;
		float emSize = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		// The size read from the record is divided by ldx().qai(). For example, 24 with a divisor
		// of 2 gives a 12-unit font.
		emSize /= ldx().qai();
		int value = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		GraphicsUnit graphicsUnit = (GraphicsUnit)value;
		int value2 = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		FontStyle fontStyle = (FontStyle)value2;
		offset += DrawingBase.ldm;
		int nameLength = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		int byteCount = nameLength << 1;
		char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, emSize, fontStyle, graphicsUnit);
	}

	/// <summary>
	/// Field order: a skipped integer, the format flags, another skipped integer, alignment, line
	/// alignment, digit substitution, language, first tab offset and hotkey prefix. Twelve bytes
	/// are skipped before trimming, which is followed by the tab-stop count, the range count and
	/// their data.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		offset += DrawingBase.ldm;
		int intSize = DrawingBase.ldm;
		int value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		StringFormatFlags formatFlags = (StringFormatFlags)value;
		StringFormat format = new StringFormat(formatFlags);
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
		// Only the low 16 bits of this integer are used as the language for digit substitution.
		int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
		offset += intSize;
		format.SetDigitSubstitution(language, substitute);
		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += DrawingBase.ldo;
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
			float[] tabStops = new float[tabStopCount];
			for (int i = 0; i < tabStopCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, offset);
				offset += DrawingBase.ldo;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += DrawingBase.ldm;
				int last = BitConverter.ToInt32(data, offset);
				offset += DrawingBase.ldm;
				// Each range is stored as a first and a last position, and it is converted to a
				// start and length. For example, 3 and 7 give CharacterRange(3, 4).
				ranges[i] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	/// <summary>
	/// Skips one integer and then switches on the brush type. Any other type returns null without
	/// consuming more data.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset)
	{
		offset += DrawingBase.ldm;
		BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		Brush result = null;
		switch (brushType)
		{
		case BrushType.SolidBrush:
		{
			Color color = ReadColor(data, ref offset);
			result = new SolidBrush(color);
			break;
		}
		case BrushType.HatchBrush:
			result = ReadHatchBrush(data, ref offset);
			break;
		case BrushType.TextureBrush:
			result = ReadTextureBrush(data, ref offset);
			break;
		case BrushType.PathGradientBrush:
			result = ReadPathGradientBrush(data, ref offset);
			break;
		case BrushType.LienarGradientBrush:
			result = ReadLinearGradientBrush(data, ref offset);
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads a hatch style followed by the foreground and background colours.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int size = DrawingBase.ldm;
		int style = BitConverter.ToInt32(data, offset);
		offset += size;
		HatchStyle hatchStyle = (HatchStyle)style;
		Color foreColor = ReadColor(data, ref offset);
		Color backColor = ReadColor(data, ref offset);
		return new HatchBrush(hatchStyle, foreColor, backColor);
	}

	/// <summary>
	/// Reads the flags, wrap mode and rectangle, then four colours, of which only the first two
	/// seed the brush, at angle 0. Optional parts follow in this order: bit 2 the transform, bit 8
	/// a blend, and bit 4 interpolation colours, which are read only while data remains. Bit 128
	/// sets gamma correction.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int colorCount = 4;
		GradientBrushFlags gradientBrushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		int size = DrawingBase.ldo;
		RectangleF rectangle = ReadRectangle(data, ref offset, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			colors[i] = ReadColor(data, ref offset);
		}
		LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rectangle, colors[0], colors[1], 0f);
		// A default Blend is assigned first, so a brush without blend data still has a predictable
		// Blend.
		linearGradientBrush.Blend = new Blend();
		linearGradientBrush.WrapMode = wrapMode;
		if (((int)gradientBrushFlags & 2) != 0)
		{
			linearGradientBrush.Transform = ReadMatrix(data, ref offset, size);
		}
		if (((int)gradientBrushFlags & 8) != 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, DrawingBase.ldo, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			linearGradientBrush.Blend = blend;
		}
		if (((int)gradientBrushFlags & 4) != 0 && offset < data.Length)
		{
			linearGradientBrush.InterpolationColors = ReadColorBlend(data, ref offset, DrawingBase.ldo);
		}
		linearGradientBrush.GammaCorrection = ((int)gradientBrushFlags & 128) != 0;
		return linearGradientBrush;
	}

	/// <summary>
	/// Reads the flags, wrap mode, centre colour, centre point and surround colours, skips one
	/// integer, and then reads the boundary path. The brush is built from that path's points. The
	/// optional parts follow in the order of the flag tests below.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		GradientBrushFlags gradientBrushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Color centerColor = ReadColor(data, ref offset);
		PointF centerPoint = ReadPoint(data, ref offset, DrawingBase.ldo);
		int count = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		Color[] surroundColors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			surroundColors[i] = ReadColor(data, ref offset);
		}
		BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		GraphicsPath graphicsPath = ReadPath(data, ref offset);
		PathGradientBrush brush = new PathGradientBrush(graphicsPath.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		brush.Blend = new Blend();
		if ((gradientBrushFlags & GradientBrushFlags.Matrix) != 0)
		{
			brush.Transform = ReadMatrix(data, ref offset, DrawingBase.ldo);
		}
		if ((gradientBrushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, DrawingBase.ldo, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((gradientBrushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			brush.InterpolationColors = ReadColorBlend(data, ref offset, DrawingBase.ldo);
		}
		if ((gradientBrushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			// An integer precedes the focus-scale point and is skipped.
			offset += DrawingBase.ldm;
			brush.FocusScales = ReadPoint(data, ref offset, DrawingBase.ldo);
		}
		return brush;
	}

	/// <summary>
	/// Bit 2 of the first integer marks a transform. The transform is read before the image because
	/// it precedes the image data in the payload.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		int brushFlags = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Matrix transform = null;
		if (hasTransform)
		{
			transform = ReadMatrix(data, ref offset, DrawingBase.ldo);
		}
		Image image = ReadImage(data, ref offset);
		TextureBrush textureBrush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			textureBrush.Transform = transform;
		}
		return textureBrush;
	}

	/// <summary>
	/// Bit 0x4000 of the flags selects the DrawingBase.ldn width for coordinates, and otherwise ldo
	/// is used.
	/// </summary>
	private int GetCoordinateSize(int flags)
	{
		if ((flags & 0x4000) != 0)
		{
			return DrawingBase.ldn;
		}
		return DrawingBase.ldo;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Returns the new offset rather than advancing a ref parameter. All positions come first and
	/// then all factors, each at the ldo width.
	/// </summary>
	private int ReadBlend(byte[] data, int start, int size, out float[] positions, out float[] factors)
	{
		int offset = start;
		int count = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n5feceb66ffc86f38d952786c(data, offset, DrawingBase.ldo);
			offset += DrawingBase.ldo;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = __n5feceb66ffc86f38d952786c(data, offset, DrawingBase.ldo);
			offset += DrawingBase.ldo;
		}
		// Sorts both arrays by position. For example, positions [1,0] with factors [0.2,0.8]
		// become [0,1] and [0.8,0.2].
		Array.Sort(positions, factors);
		return offset;
	}

	/// <summary>
	/// The count prefix is followed by all positions at the given width, then by one colour per
	/// position. Both arrays are then sorted by position, as in ReadBlend.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
		}
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = ReadColor(data, ref offset);
		}
		ColorBlend colorBlend = new ColorBlend(count);
		Array.Sort(positions, colors);
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;
		return colorBlend;
	}

	private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
	{
		// A count of zero yields an empty array, and a negative count makes the allocation throw
		// OverflowException.
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = ReadPoint(data, ref offset, size);
		}
		return array;
	}

	/// <summary>
	/// X then Y, each read at the given width and advancing the offset by that width.
	/// </summary>
	private PointF ReadPoint(byte[] data, ref int offset, int size)
	{
		float x = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float y = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		return new PointF(x, y);
	}

	/// <summary>
	/// Fields are read in the order x, y, width, height, all at the same width.
	/// </summary>
	private RectangleF ReadRectangle(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		float x = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float y = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float width = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float height = __n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Reads at the offset without changing it, even though the parameter is passed by ref.
	/// </summary>
	private int PeekInt32(byte[] data, ref int offset)
	{
		return BitConverter.ToInt32(data, offset);
	}

	private Color ReadColor(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		// The stored order is blue, green, red, alpha. For example, bytes 10, 20, 30, 255 give an
		// opaque colour with red 30, green 20 and blue 10.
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

	private Matrix ReadMatrix(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		// The six floats become M11, M12, M21, M22, dx and dy, in the order the Matrix constructor
		// takes them.
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = __n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	private CombineMode GetCombineMode(int flags)
	{
		// Takes bits 8–15. For example, flags 0x0103 give CombineMode.Intersect, and their low
		// byte gives object id 3.
		return (CombineMode)((flags >> 8) & 0xFF);
	}

	private MatrixOrder GetMatrixOrder(int flags)
	{
		if ((flags & 0x2000) != 0)
		{
			return MatrixOrder.Append;
		}
		return MatrixOrder.Prepend;
	}

	/// <summary>
	/// A count prefix is followed by that many floats at the given width.
	/// </summary>
	private float[] ReadFloatArray(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		int count = BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		float[] array = new float[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = __n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
		}
		return array;
	}

	/// <summary>
	/// Skips one integer before the path, and ReadPath then skips its own leading integer.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		return ReadPath(data, ref offset);
	}

	/// <summary>
	/// Unknown node kinds return null, which CombineRegions rejects with ArgumentNullException. The
	/// Empty and Infinity nodes consume only their tag.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("byteData");
		}
		Region result = null;
		ObjectRegionInitState initState = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
		offset += DrawingBase.ldm;
		switch (initState)
		{
		case ObjectRegionInitState.Rectangle:
		{
			RectangleF rect = ReadRectangle(data, ref offset, size);
			result = new Region(rect);
			break;
		}
		case ObjectRegionInitState.GraphpicsPath:
		{
			GraphicsPath graphicsPath = ReadRegionPath(data, ref offset, size);
			if (graphicsPath != null)
			{
				result = new Region(graphicsPath);
			}
			break;
		}
		case ObjectRegionInitState.Empty:
			result = new Region(RectangleF.Empty);
			result.MakeEmpty();
			break;
		case ObjectRegionInitState.Infinity:
			result = new Region();
			result.MakeInfinite();
			break;
		}
		return result;
	}

	/// <summary>
	/// Replace returns a clone of the second region and leaves baseRegion as it was. The other
	/// modes change baseRegion in place, and an unlisted mode returns it unchanged.
	/// </summary>
	private Region CombineRegions(Region baseRegion, Region region, CombineMode combineMode)
	{
		if (baseRegion == null)
		{
			throw new ArgumentNullException("baseRegion");
		}
		if (region == null)
		{
			throw new ArgumentNullException("region2");
		}
		switch (combineMode)
		{
		case CombineMode.Replace:
			baseRegion = region.Clone();
			break;
		case CombineMode.Intersect:
			baseRegion.Intersect(region);
			break;
		case CombineMode.Union:
			baseRegion.Union(region);
			break;
		case CombineMode.Xor:
			baseRegion.Xor(region);
			break;
		case CombineMode.Exclude:
			baseRegion.Exclude(region);
			break;
		case CombineMode.Complement:
			baseRegion.Complement(region);
			break;
		}
		return baseRegion;
	}

	/// <summary>
	/// The low byte of the flags, so ids range from 0 to 255.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 0xFF;
	}

	/// <summary>
	/// Bit 0x8000 means the brush field is an inline colour rather than a table id.
	/// </summary>
	private bool IsColorBrush(int flags)
	{
		return (flags & 0x8000) > 0;
	}

	/// <summary>
	/// Bit 0x2000 selects Winding, and otherwise Alternate is used.
	/// </summary>
	private FillMode GetFillMode(int flags)
	{
		if ((flags & 0x2000) != 0)
		{
			return FillMode.Winding;
		}
		return FillMode.Alternate;
	}

	/// <summary>
	/// An inline colour always produces a new SolidBrush. Otherwise one integer is read and the
	/// brush comes from the table. This overload does not tell the caller which case happened.
	/// </summary>
	private Brush GetBrush(byte[] data, ref int offset, int flags)
	{
		Brush result = null;
		if (IsColorBrush(flags))
		{
			Color color = ReadColor(data, ref offset);
			result = new SolidBrush(color);
		}
		else
		{
			int brushId = BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			result = Objects.ojl(brushId);
		}
		return result;
	}

	/// <summary>
	/// Same decoding as the other overload, but ownsBrush reports true only for the inline-colour
	/// brush, which the caller then disposes.
	/// </summary>
	private Brush GetBrush(byte[] data, ref int offset, int flags, out bool ownsBrush)
	{
		Brush result = null;
		if (IsColorBrush(flags))
		{
			Color color = ReadColor(data, ref offset);
			result = new SolidBrush(color);
			ownsBrush = true;
		}
		else
		{
			int brushId = BitConverter.ToInt32(data, offset);
			offset += DrawingBase.ldm;
			result = Objects.ojl(brushId);
			ownsBrush = false;
		}
		return result;
	}

	/// <summary>
	/// The fields are four integers in the order x, y, width, height.
	/// </summary>
	private Rectangle ReadRect(byte[] data, ref int offset)
	{
		int size = DrawingBase.ldm;
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		offset += size;
		int width = BitConverter.ToInt32(data, offset);
		offset += size;
		int height = BitConverter.ToInt32(data, offset);
		offset += size;
		return new Rectangle(x, y, width, height);
	}

	/// <summary>
	/// A GetDC record in a file whose type is not EmfPlusDual starts a passthrough run and is not
	/// replayed itself. During the run, every record typed 1 to 122 goes to PlayRecord, and the
	/// first record outside that range ends the run.
	/// </summary>
	private void PreviewRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && MetafileType() != System.Drawing.Imaging.MetafileType.EmfPlusDual)
		{
			rmv = true;
			return;
		}
		if (!rmv)
		{
			return;
		}
		if ((int)recordType >= 1 && (int)recordType <= 122)
		{
			PlayRecord(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			rmv = false;
		}
	}

	/// <summary>
	/// Only NaN fields make a rectangle invalid, so infinite, negative or zero sizes pass.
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
	/// Returns null for a non-Bitmap, for a PNG raw format, when no encoder matches the MIME type
	/// in the loop, or when saving fails. In each of these cases the caller draws the original
	/// image instead.
	/// </summary>
	private MemoryStream ToMemoryStream(Image image)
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
		// Requests quality 100 through the single encoder parameter. The parameter is disposed in
		// the finally block whether or not the save succeeds.
		EncoderParameter qualityParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		EncoderParameters encoderParameters = new EncoderParameters(1);
		encoderParameters.Param[0] = qualityParameter;
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo codecInfo = null;
		foreach (ImageCodecInfo encoder in encoders)
		{
			if (encoder.MimeType == "")
			{
				codecInfo = encoder;
				break;
			}
		}
		if (codecInfo == null)
		{
			stream.Dispose();
			return null;
		}
		try
		{
			try
			{
				image.Save(stream, codecInfo, encoderParameters);
			}
			catch
			{
				stream.Dispose();
				stream = null;
			}
		}
		finally
		{
			qualityParameter.Dispose();
		}
		return stream;
	}

	/// <summary>
	/// Returns true at the first character whose code lies between 2304 and 2431 inclusive, and
	/// false for an empty string.
	/// </summary>
	private bool ContainsDevanagari(string text)
	{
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

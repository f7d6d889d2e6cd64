/*
 * Replays an EMF or EMF+ metafile onto the drawing target returned by Owner(), one record at a
 * time. GetEnumerateProc gives EnumerateRecord to GDI+ enumeration. Each record's payload is
 * copied into a managed buffer, offered to the GDI passthrough, then dispatched by record type to
 * a handler that parses little-endian fields at a running offset. Object records build pens,
 * brushes, paths, fonts, images, regions and string formats and store them in a lazily created
 * cache keyed by the low byte of flags, where later drawing records find them. Save and container
 * records store states under a stack index that Restore and EndContainer read back, so those
 * records work in pairs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;
using EmfPlusRecordType = System.Drawing.Imaging.EmfPlusRecordType;
using MetafileType = System.Drawing.Imaging.MetafileType;

internal class MetafileRenderer4 : MetafileRenderer3
{
	/// <summary>
	/// Metafile kind passed to the first constructor. HandleGdiRecord compares it with EmfPlusDual
	/// to decide whether a GetDC record starts GDI passthrough.
	/// </summary>
	private MetafileType metafileType;

	/// <summary>
	/// Backing field for Cache. It is created on first use and disposed and cleared by Release, so
	/// any access after Release starts a new, empty cache.
	/// </summary>
	private GraphicsCache cache;

	private PdfUnitConvertor widthConvertor;

	private PdfUnitConvertor heightConvertor;

	/// <summary>
	/// Set by a GetDC record in a metafile that is not EmfPlusDual. While it is set,
	/// HandleGdiRecord forwards GDI records to PlayRecord, and the first non-GDI record clears it.
	/// </summary>
	private bool playGdiRecords;

	/// <summary>
	/// Points of the custom end cap from the most recently parsed pen object. ReadPen clears it at
	/// the start of every pen, and DrawCurve passes its points on, so its value always belongs to
	/// the last pen read, whatever pen a curve record names.
	/// </summary>
	private GraphicsPath customEndCapPath;

	/// <summary>
	/// Starts true and stays true until FillRects meets its first fill that is not a solid brush
	/// with every colour channel below 255.
	/// </summary>
	private bool isFirstFill;

	public override MetafileType MetafileType
	{
		get { return this.metafileType; }
	}

	/// <summary>
	/// Creates the cache on first access, so object records and the drawing records that look them
	/// up share one instance until Release.
	/// </summary>
	private GraphicsCache Cache
	{
		get
		{
			if (this.cache == null)
			{
				this.cache = new GraphicsCache();
			}
			return this.cache;
		}
	}

	/// <summary>
	/// isFirstFill must start true so the first-fill filter in FillRects applies to this metafile.
	/// </summary>
	public MetafileRenderer4(MetafileType type, System.Drawing.SizeF size) : base(size)
	{
		this.isFirstFill = true;
		this.metafileType = type;
		this.widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
		this.heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// metafileType is not assigned here. It keeps its default, which is not EmfPlusDual, so with
	/// this constructor a GetDC record always switches on GDI passthrough.
	/// </summary>
	public MetafileRenderer4(GdiToZalviTraer converter, System.Drawing.SizeF size) : base(converter)
	{
		this.isFirstFill = true;
		this.widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
		this.heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// The base is released first, then the cache and the cap path. Both fields are set to null, so
	/// a second call finds nothing to dispose.
	/// </summary>
	public override void Release()
	{
		base.Release();
		if (this.cache != null)
		{
			this.cache.Dispose();
			this.cache = null;
		}
		if (this.customEndCapPath != null)
		{
			this.customEndCapPath.Dispose();
			this.customEndCapPath = null;
		}
	}

	/// <summary>
	/// GDI+ calls the returned delegate once per record during metafile enumeration.
	/// </summary>
	protected override System.Drawing.Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		return new System.Drawing.Graphics.EnumerateMetafileProc(this.EnumerateRecord);
	}

	/// <summary>
	/// Handlers read from a managed copy of the payload. When data is IntPtr.Zero the buffer keeps
	/// its dataSize length but stays all zero. HandleGdiRecord runs before the switch, so
	/// passthrough sees every record, including ones a handler also processes. Any exception stops
	/// work on this record only. That includes the unknown-record exception thrown in the default
	/// branch. The method always returns true, so enumeration continues with the next record.
	/// </summary>
	private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, buffer, 0, dataSize);
		}
		this.HandleGdiRecord(recordType, flags, dataSize, data, callbackData);
		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					this.ProcessEmfHeader(buffer);
					break;
				case EmfPlusRecordType.EmfEof:
					this.FinishCapture();
					break;
				case EmfPlusRecordType.Header:
					this.ProcessHeader(buffer, flags);
					break;
				case EmfPlusRecordType.EndOfFile:
					this.FinishCapture();
					break;
				case EmfPlusRecordType.Object:
					this.ProcessObject(buffer, flags);
					break;
				case EmfPlusRecordType.Clear:
					this.Clear(buffer);
					break;
				case EmfPlusRecordType.FillRects:
					this.FillRects(buffer, flags);
					break;
				case EmfPlusRecordType.DrawRects:
					this.DrawRects(buffer, flags);
					break;
				case EmfPlusRecordType.FillPolygon:
					this.FillPolygon(buffer, flags);
					break;
				case EmfPlusRecordType.DrawLines:
					this.DrawLines(buffer, flags);
					break;
				case EmfPlusRecordType.FillEllipse:
					this.FillEllipse(buffer, flags);
					break;
				case EmfPlusRecordType.DrawEllipse:
					this.DrawEllipse(buffer, flags);
					break;
				case EmfPlusRecordType.FillPie:
					this.FillPie(buffer, flags);
					break;
				case EmfPlusRecordType.DrawPie:
					this.DrawPie(buffer, flags);
					break;
				case EmfPlusRecordType.DrawArc:
					this.DrawArc(buffer, flags);
					break;
				case EmfPlusRecordType.FillRegion:
					this.FillRegion(buffer, flags);
					break;
				case EmfPlusRecordType.FillPath:
					this.FillPath(buffer, flags);
					break;
				case EmfPlusRecordType.DrawPath:
					this.DrawPath(buffer, flags);
					break;
				case EmfPlusRecordType.FillClosedCurve:
					this.FillClosedCurve(buffer, flags);
					break;
				case EmfPlusRecordType.DrawClosedCurve:
					this.DrawClosedCurve(buffer, flags);
					break;
				case EmfPlusRecordType.DrawCurve:
					this.DrawCurve(buffer, flags);
					break;
				case EmfPlusRecordType.DrawBeziers:
					this.DrawBeziers(buffer, flags);
					break;
				case EmfPlusRecordType.DrawImage:
					this.DrawImage(buffer, flags);
					break;
				case EmfPlusRecordType.DrawImagePoints:
					this.DrawImagePoints(buffer, flags);
					break;
				case EmfPlusRecordType.DrawString:
					this.DrawString(buffer, flags);
					break;
				case EmfPlusRecordType.SetRenderingOrigin:
					this.SetRenderingOrigin(buffer);
					break;
				case EmfPlusRecordType.SetAntiAliasMode:
					this.SetAntiAliasMode(buffer, flags);
					break;
				case EmfPlusRecordType.SetTextRenderingHint:
					this.SetTextRenderingHint(flags);
					break;
				case EmfPlusRecordType.SetTextContrast:
					this.SetTextContrast(flags);
					break;
				case EmfPlusRecordType.SetInterpolationMode:
					this.SetInterpolationMode(buffer, flags);
					break;
				case EmfPlusRecordType.SetPixelOffsetMode:
					this.SetPixelOffsetMode(buffer, flags);
					break;
				case EmfPlusRecordType.SetCompositingMode:
					this.SetCompositingMode(buffer, flags);
					break;
				case EmfPlusRecordType.SetCompositingQuality:
					this.SetCompositingQuality(buffer, flags);
					break;
				case EmfPlusRecordType.Save:
					this.Save(buffer);
					break;
				case EmfPlusRecordType.Restore:
					this.Restore(buffer);
					break;
				case EmfPlusRecordType.BeginContainer:
					this.BeginContainer(buffer, flags);
					break;
				case EmfPlusRecordType.BeginContainerNoParams:
					this.BeginContainerNoParams(buffer);
					break;
				case EmfPlusRecordType.EndContainer:
					this.EndContainer(buffer);
					break;
				case EmfPlusRecordType.SetWorldTransform:
					this.SetWorldTransform(buffer);
					break;
				case EmfPlusRecordType.ResetWorldTransform:
					this.ResetWorldTransform(buffer);
					break;
				case EmfPlusRecordType.MultiplyWorldTransform:
					this.MultiplyWorldTransform(buffer, flags);
					break;
				case EmfPlusRecordType.TranslateWorldTransform:
					this.TranslateWorldTransform(buffer, flags);
					break;
				case EmfPlusRecordType.ScaleWorldTransform:
					this.ScaleWorldTransform(buffer, flags);
					break;
				case EmfPlusRecordType.RotateWorldTransform:
					this.RotateWorldTransform(buffer, flags);
					break;
				case EmfPlusRecordType.SetPageTransform:
					// A page transform is applied only while the owner's enabled flag is false.
					// The flag is set first, so later page-transform records are ignored until
					// something clears it again.
					if (!this.Owner().GetEnabled())
					{
						this.Owner().SetEnabled(true);
						this.SetPageTransform(buffer, flags);
					}
					break;
				case EmfPlusRecordType.ResetClip:
					this.ResetClip(buffer);
					break;
				case EmfPlusRecordType.SetClipRect:
					this.SetClipRect(buffer, flags);
					break;
				case EmfPlusRecordType.SetClipPath:
					this.SetClipPath(buffer, flags);
					break;
				case EmfPlusRecordType.SetClipRegion:
					this.SetClipRegion(buffer, flags);
					break;
				case EmfPlusRecordType.OffsetClip:
					this.OffsetClip(buffer);
					break;
				case EmfPlusRecordType.DrawDriverString:
					this.DrawDriverString(buffer, flags);
					break;
				default:
					// Record types without their own case go to the base PlayRecord. A false
					// result raises an exception, which the catch below absorbs.
					if (!this.PlayRecord(recordType, flags, dataSize, data, callbackData))
					{
						throw new Exception("This metafile contains an unknown record type (Decimal value: " + ((int)recordType).ToString(CultureInfo.InvariantCulture) + ") that cannot be processed.");
					}
					break;
			}
		}
		catch
		{
		}

		return true;
	}

	/// <summary>
	/// Copies the renderer's unit and scale to the owner's page settings. A Display unit and a
	/// scale of 1 are not passed on, so the owner keeps its own values in those cases.
	/// </summary>
	private void ProcessHeader(byte[] data, int flags)
	{
		if (this.Unit() != GraphicsUnit.Display)
		{
			this.Owner().SetPageUnit(this.Unit());
		}
		if (this.Scale() != 1f)
		{
			this.Owner().SetPageScale(this.Scale());
		}
	}

	/// <summary>
	/// Uses only the first rectangle of the EMF header (the bounds) to set up the owner's offset
	/// and scale, then starts capture. If the bounds do not start at the origin, they grow by one
	/// unit each way and are moved to the origin. For example, bounds at (10,20) sized 100x50
	/// become 101x51. A 202x102 canvas then gives scale (2,2), and the offset is (-10+2, -20+2) =
	/// (-8,-18). SetOffset is called only when both origin coordinates are at least zero.
	/// </summary>
	private void ProcessEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int intSize = MetafileRenderContext.IntSize;
		int offset = 0;
		Rectangle bounds = this.ReadRectangleInt(data, ref offset);
		// The second rectangle and the ten integers after it are read only to move past them.
		// Nothing from them is used.
		this.ReadRectangleInt(data, ref offset);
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
		// The original location is kept before the bounds are moved to the origin, because the
		// scale and offset steps below still need it.
		PointF location = bounds.Location;
		if (location != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}
		SizeF size;
		// With the owner's cache on, the target size equals the bounds, so both scales come out as
		// 1. Otherwise the canvas size drives the scale.
		if (this.Owner().GetUseCache())
		{
			size = bounds.Size;
		}
		else
		{
			size = this.Owner().GetCanvas().Size;
		}
		float scaleX;
		float scaleY;
		if (size.Width == bounds.Width)
		{
			scaleX = 1f;
		}
		else
		{
			scaleX = size.Width / bounds.Width;
		}
		if (size.Height == bounds.Height)
		{
			scaleY = 1f;
		}
		else
		{
			scaleY = size.Height / bounds.Height;
		}
		PointF offsetPoint = PointF.Empty;
		if (location != PointF.Empty)
		{
			// For a negative X origin, the visible width is reduced by the overhang. For example,
			// X = -5, canvas width 200 and bounds width 101 give scaleX = 195/101.
			if (location.X < 0f)
			{
				if (size.Width + location.X == bounds.Width)
				{
					scaleX = 1f;
				}
				else
				{
					scaleX = (size.Width + location.X) / bounds.Width;
				}
			}
			if (location.Y < 0f)
			{
				if (size.Width + location.Y == bounds.Height)
				{
					scaleY = 1f;
				}
				else
				{
					// For a negative Y origin, the canvas height is reduced by the overhang before
					// dividing by the bounds height.
					scaleY = (size.Height + location.Y) / bounds.Height;
				}
			}
			offsetPoint = new PointF(-location.X + 2f, -location.Y + 2f);
		}
		// The offset and scale are sent only for non-negative origins. For a negative X or Y, the
		// scales computed above are not passed to the owner.
		if (location.X >= 0f && location.Y >= 0f)
		{
			this.Owner().SetOffset(offsetPoint, new System.Drawing.SizeF(scaleX, scaleY));
		}
		this.StartCapture();
	}

	private void StartCapture()
	{
		this.Owner().BeginCapture();
	}

	/// <summary>
	/// Reached from both the EmfEof and the EndOfFile record types.
	/// </summary>
	private void FinishCapture()
	{
		this.Owner().EndCapture();
	}

	/// <summary>
	/// Skipped entirely while the owner uses its cache. EndContainer returns early under the same
	/// condition, so both ends of a container are ignored together. The payload holds a float
	/// destination rectangle, a float source rectangle and then the stack index. The unit is the
	/// whole flags value.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (this.Owner().GetUseCache())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		RectangleF destination = this.ReadRectangle(data, ref offset, size);
		RectangleF source = this.ReadRectangle(data, ref offset, size);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = this.Owner().BeginClippedContainer(destination, source, unit);
		// ReadInt does not move the offset, which is fine here because the stack index is the last
		// field used.
		int stackIndex = this.ReadInt(data, ref offset);
		this.Cache.SetSecondarySlot(stackIndex, (object)container);
	}

	/// <summary>
	/// The payload holds only the stack index. The container opened on the owner is stored under it
	/// for EndContainer.
	/// </summary>
	private void BeginContainerNoParams(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		GraphicsContainer container = this.Owner().BeginContainer2();
		int offset = 0;
		int stackIndex = this.ReadInt(data, ref offset);
		this.Cache.SetSecondarySlot(stackIndex, (object)container);
	}

	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		// The payload is a single colour in blue, green, red, alpha byte order.
		Color color = this.ReadColor(data, ref offset);
		this.Owner().ClearWith(color);
	}

	/// <summary>
	/// The pen comes from the object id in flags. If no pen is cached under that id, the record
	/// draws nothing. The start and sweep angles are always floats. The rectangle's component size
	/// follows the compression bit in flags.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		System.Drawing.Pen pen = this.Cache.GetSlot(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int size = MetafileRenderContext.FloatSize;
		int offset = 0;
		float startAngle = this.ReadNumber(data, offset, size);
		offset += size;
		float sweepAngle = this.ReadNumber(data, offset, size);
		offset += size;
		size = this.GetCoordinateSize(flags);
		RectangleF rect = this.ReadRectangle(data, ref offset, size);
		this.Owner().DrawArc2(pen, rect, startAngle, sweepAngle);
	}

	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		System.Drawing.Pen pen = this.Cache.GetSlot(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = MetafileRenderContext.IntSize;
		// A point count comes before the points. The points use the coordinate size chosen by the
		// compression bit.
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		PointF[] points = this.ReadPoints(data, ref offset, count, size);
		this.Owner().DrawBezierCurve(pen, points);
	}

	/// <summary>
	/// Payload: tension, point count, then points. The curve is drawn through DrawPolygon3 with the
	/// tension and a fixed winding fill mode.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		System.Drawing.Pen pen = this.Cache.GetSlot(this.GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = this.ReadNumber(data, offset, MetafileRenderContext.IntSize);
		offset += MetafileRenderContext.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
		LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
		this.Owner().DrawPolygon3(pen, points, tension, fillMode);
	}

	/// <summary>
	/// Payload: tension, segment offset, a third number that is read but not kept, point count,
	/// then points. If the last parsed pen had a custom end cap, its points go along. The segment
	/// offset is truncated to an integer before it is passed on.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		System.Drawing.Pen pen = this.Cache.GetSlot(this.GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = this.ReadNumber(data, offset, MetafileRenderContext.IntSize);
		offset += MetafileRenderContext.IntSize;
		float curveOffset = this.ReadNumber(data, offset, MetafileRenderContext.IntSize);
		offset += MetafileRenderContext.IntSize;
		this.ReadNumber(data, offset, MetafileRenderContext.IntSize);
		offset += MetafileRenderContext.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
		PointF[] capPoints = null;
		if (this.customEndCapPath != null)
		{
			capPoints = this.customEndCapPath.PathPoints;
		}
		this.Owner().DrawPath3(pen, points, capPoints, (int)curveOffset, 1, tension);
	}

	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		System.Drawing.Pen pen = this.Cache.GetSlot(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = this.GetCoordinateSize(flags);
		System.Drawing.RectangleF rect = this.ReadRectangle(data, ref offset, size);
		this.Owner().DrawEllipse2(pen, rect);
	}

	/// <summary>
	/// The image comes from the object id in flags. The payload holds an image-attributes id
	/// (skipped), the source unit, a float source rectangle, and a destination rectangle sized by
	/// the compression bit. A bitmap that is not already PNG is re-encoded by EncodeImage, decoded
	/// again, and that temporary copy is drawn. Both the copy and its stream are disposed
	/// afterwards. If encoding gives no stream, the cached image is drawn as it is.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		Image image = this.Cache.GetSlot(this.GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = MetafileRenderContext.IntSize;
		// The image attributes id is not used for this record.
		offset += size;
		int unitValue = BitConverter.ToInt32(data, offset);
		GraphicsUnit unit = (GraphicsUnit)unitValue;
		offset += size;
		size = MetafileRenderContext.FloatSize;
		RectangleF source = this.ReadRectangle(data, ref offset, size);
		size = this.GetCoordinateSize(flags);
		RectangleF destination = this.ReadRectangle(data, ref offset, size);
		MemoryStream stream = this.EncodeImage(image);
		if (stream == null)
		{
			this.Owner().DrawImage2(image, destination, source, unit);
			return;
		}
		Image encoded = Image.FromStream(stream);
		this.Owner().DrawImage2(encoded, destination, source, unit);
		encoded.Dispose();
		stream.Dispose();
	}

	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		Image image = this.Cache.GetSlot(this.GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = MetafileRenderContext.IntSize;
		int attributesId = BitConverter.ToInt32(data, offset);
		offset += size;
		System.Drawing.Imaging.ImageAttributes attributes;
		// A negative attributes id means no image attributes. Otherwise the attributes are looked
		// up in the cache, and a slot holding another type gives null.
		if (attributesId >= 0)
		{
			attributes = this.Cache.GetSlot(attributesId) as System.Drawing.Imaging.ImageAttributes;
		}
		else
		{
			attributes = null;
		}
		int unitValue = BitConverter.ToInt32(data, offset);
		offset += size;
		GraphicsUnit unit = (GraphicsUnit)unitValue;
		size = MetafileRenderContext.FloatSize;
		System.Drawing.RectangleF source = this.ReadRectangle(data, ref offset, size);
		// The source rectangle is followed by a point count and the destination points, which
		// DrawImageParallelogram receives as one array.
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		PointF[] points = this.ReadPoints(data, ref offset, count, size);
		MemoryStream stream = this.EncodeImage(image);
		if (stream == null)
		{
			this.Owner().DrawImageParallelogram(image, points, source, unit, attributes);
			return;
		}
		Image encoded = Image.FromStream(stream);
		this.Owner().DrawImageParallelogram(encoded, points, source, unit, attributes);
		encoded.Dispose();
		stream.Dispose();
	}

	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		System.Drawing.Pen pen = this.Cache.GetSlot(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = MetafileRenderContext.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		PointF[] points = this.ReadPoints(data, ref offset, count, size);
		this.Owner().DrawPolyline(pen, points);
	}

	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// The pen id is the first integer of the payload, and the path id is in flags. The record
		// is drawn only if both are found in the cache.
		int penId = BitConverter.ToInt32(data, 0);
		System.Drawing.Pen pen = this.Cache.GetSlot(penId) as Pen;
		System.Drawing.Drawing2D.GraphicsPath path = this.Cache.GetSlot(this.GetObjectId(flags)) as GraphicsPath;
		if (pen == null || path == null)
		{
			return;
		}
		this.Owner().DrawPathWithPen(pen, path);
	}

	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		System.Drawing.Pen pen = this.Cache.GetSlot(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		float startAngle = this.ReadNumber(data, offset, size);
		offset += size;
		float sweepAngle = this.ReadNumber(data, offset, size);
		offset += size;
		size = this.GetCoordinateSize(flags);
		RectangleF rect = this.ReadRectangle(data, ref offset, size);
		// Uses the same layout as DrawArc: two float angles, then a rectangle sized by the
		// compression bit.
		this.Owner().DrawPieShape(pen, rect, startAngle, sweepAngle);
	}

	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		System.Drawing.Pen pen = this.Cache.GetSlot(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = MetafileRenderContext.IntSize;
		// A rectangle count comes first, then that many rectangles, all sized by the compression
		// bit.
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		System.Drawing.RectangleF[] rects = new System.Drawing.RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			System.Drawing.RectangleF rect = this.ReadRectangle(data, ref offset, size);
			rects[i] = rect;
		}
		this.Owner().DrawRectangles(pen, rects);
	}

	/// <summary>
	/// The font comes from the object id in flags. The brush is either an inline colour or a cached
	/// brush id, as the flags say. The rest of the payload holds a format id, a character count, a
	/// float layout rectangle and the UTF-16 text. The font may then be replaced, the layout
	/// shifted to keep the baseline, and the text drawn as outlines, formatted text or plain text.
	/// A brush created here from an inline colour is disposed at the end.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		bool isDevanagari = false;
		System.Drawing.Font font = this.Cache.GetFont(this.GetObjectId(flags));
		bool ownsBrush;
		System.Drawing.Brush brush = this.ReadBrush(data, ref offset, flags, out ownsBrush);
		// The suspended flag is cleared for every string. It is set again below only when an
		// embedded font from the owner's resource cache replaces the record's font.
		this.Owner().SetSuspended(false);
		int formatId = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		System.Drawing.StringFormat format;
		if (formatId >= 0)
		{
			format = this.Cache.GetSlot(formatId) as System.Drawing.StringFormat;
		}
		else
		{
			format = null;
		}
		// The length counts UTF-16 characters, so length*2 bytes of text follow the layout
		// rectangle.
		int length = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		System.Drawing.RectangleF layout = this.ReadRectangle(data, ref offset, size);
		char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
		string text = new string(chars);
		// Font replacement is tried only for non-ASCII text that the PDF font reports it cannot
		// show. With a right-to-left format, a fixed fallback family is used and the baseline
		// adjusted. For the family name tested here, the owner's resource cache is searched first
		// by the lower-case original name plus a style suffix, then by the plain name. If neither
		// matches, the fixed fallback applies.
		if (PdfString.HasNonAsciiChars(text))
		{
			LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
			if (!pdfFont.GetLineInFont(text))
			{
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					System.Drawing.Font original = font.Clone() as Font;
					font = new System.Drawing.Font("Shruti", font.Size, font.Style);
					this.AdjustBaseline(original, font, ref layout);
					original.Dispose();
					original = null;
				}
				else if (font.Name.ToLower().Equals("gautami"))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string styledName = string.Concat(fontName, this.Owner().ToFontStyleAction(font.Style));
					if (this.Owner().GetResourceCache().Count > 0 && this.Owner().GetResourceCache().ContainsKey(styledName))
					{
						EmbeddedFont embeddedFont = this.Owner().GetResourceCache()[styledName];
						PrivateFontCollection collection = embeddedFont.GetFontCollection();
						font = new System.Drawing.Font(collection.Families[0], font.Size, font.Style);
						this.Owner().SetSuspended(true);
					}
					else if (this.Owner().GetResourceCache().Count > 0 && this.Owner().GetResourceCache().ContainsKey(fontName))
					{
						EmbeddedFont embeddedFont = this.Owner().GetResourceCache()[fontName];
						PrivateFontCollection collection = embeddedFont.GetFontCollection();
						font = new System.Drawing.Font(collection.Families[0], font.Size, font.Style);
						this.Owner().SetSuspended(true);
					}
					else
					{
						System.Drawing.Font original = font.Clone() as Font;
						font = new System.Drawing.Font("Shruti", font.Size, font.Style);
						this.AdjustBaseline(original, font, ref layout);
						original.Dispose();
						original = null;
					}
				}
			}
			// The Devanagari check runs only for non-ASCII text and decides below whether the text
			// is drawn as outlines.
			isDevanagari = this.ContainsDevanagari(text);
		}
		// This runs for any text whose current font still has the tested family name, ASCII or
		// not. It does the same embedded-font lookup as above. In the fallback branch of this
		// pass, bold text may also be narrowed.
		if (font.Name.ToLower().Equals("gautami"))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string styledName = string.Concat(fontName, this.Owner().ToFontStyleAction(font.Style));
			if (this.Owner().GetResourceCache().Count > 0 && this.Owner().GetResourceCache().ContainsKey(styledName))
			{
				EmbeddedFont embeddedFont = this.Owner().GetResourceCache()[styledName];
				PrivateFontCollection collection = embeddedFont.GetFontCollection();
				font = new System.Drawing.Font(collection.Families[0], font.Size, font.Style);
				this.Owner().SetSuspended(true);
			}
			else if (this.Owner().GetResourceCache().Count > 0 && this.Owner().GetResourceCache().ContainsKey(fontName))
			{
				EmbeddedFont embeddedFont = this.Owner().GetResourceCache()[fontName];
				PrivateFontCollection collection = embeddedFont.GetFontCollection();
				font = new System.Drawing.Font(collection.Families[0], font.Size, font.Style);
				this.Owner().SetSuspended(true);
			}
			else
			{
				using (System.Drawing.Font original = font.Clone() as Font)
				{
					font = new System.Drawing.Font("Shruti", font.Size, font.Style);
					this.AdjustBaseline(original, font, ref layout);
					System.Drawing.SizeF originalSize = this.MeasureStringSize(text, original, (System.Drawing.StringFormat)null);
					System.Drawing.SizeF newSize = this.MeasureStringSize(text, font, (System.Drawing.StringFormat)null);
					// A bold fallback font that comes out more than 0.75 wider than the original
					// is shrunk 0.01 at a time until the gap drops below 0.75. For example,
					// original width 50 and fallback width 51.2 shrink until the measured width is
					// under 50.75.
					if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
					{
						float fontSize = font.Size;
						while (newSize.Width - originalSize.Width >= 0.75)
						{
							fontSize -= 0.01f;
							font = new System.Drawing.Font(font.Name, fontSize, font.Style);
							newSize = this.MeasureStringSize(text, font, (System.Drawing.StringFormat)null);
						}
					}
				}
			}
		}
		// Devanagari text is turned into glyph outlines with GraphicsPath.AddString and filled
		// with the brush, so the target gets shapes instead of text.
		if (isDevanagari)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
			this.Owner().DrawPathWithBrush(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && this.IsValidRectangle(layout))
		{
			this.Owner().DrawFormattedText(text, font, brush, layout, format);
		}
		else if (font != null && this.IsValidRectangle(layout))
		{
			// For a zero-size layout in the named symbol family, padding is the part of the GDI
			// height beyond the font's own line height. The font then grows in 0.5 steps until the
			// PDF measurement reaches that GDI height without the padding. For example, a GDI
			// height of 20 and a font height of 18 give padding 2, so the font grows until the PDF
			// height reaches 18.
			if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals("wingdings"))
			{
				using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
				{
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
					{
						System.Drawing.SizeF gdiSize = graphics.MeasureString(text, font);
						System.Drawing.SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						float padding = gdiSize.Height - font.Height;
						while (gdiSize.Height - padding > pdfSize.Height)
						{
							float fontSize = font.Size + 0.5f;
							font = new System.Drawing.Font(font.Name, fontSize, font.Style);
							pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			this.Owner().DrawText(text, font, brush, layout);
		}
		if (ownsBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Measures text by placing one character range over the whole string on a 1x1 bitmap at 96
	/// DPI, with the page unit in points. The very large layout rectangle avoids wrapping. Null or
	/// empty text gives SizeF.Empty. If no format is given, one is made by CreateStringFormat and
	/// disposed afterwards. A format passed in has its measurable ranges replaced. The width is
	/// widened by twice the leading X offset, so bounds with X = 1.5 and width 40 give 43.
	/// </summary>
	internal System.Drawing.SizeF MeasureStringSize(string text, System.Drawing.Font font, System.Drawing.StringFormat format)
	{
		if (string.IsNullOrEmpty(text))
		{
			return System.Drawing.SizeF.Empty;
		}
		bool ownsFormat = false;
		System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, text.Length) };
		System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
		if (format == null)
		{
			ownsFormat = true;
			format = this.CreateStringFormat();
		}
		format.SetMeasurableCharacterRanges(ranges);
		using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				System.Drawing.Region[] regions = graphics.MeasureCharacterRanges(text, font, new System.Drawing.RectangleF(0f, 0f, int.MaxValue, int.MaxValue), format);
				bounds = regions[0].GetBounds(graphics);
				bounds.Width = bounds.Width + (2 * bounds.X);
				regions[0].Dispose();
				regions = null;
			}
		}
		if (ownsFormat)
		{
			format.Dispose();
			format = null;
		}
		return bounds.Size;
	}

	/// <summary>
	/// Starts from the typographic defaults, then counts trailing spaces and turns off clipping, so
	/// measurements cover the whole string.
	/// </summary>
	private StringFormat CreateStringFormat()
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		format.FormatFlags |= StringFormatFlags.NoClip;
		format.Trimming = StringTrimming.Word;
		return format;
	}

	/// <summary>
	/// Moves the layout down by the difference between the two fonts' ascent positions, each taken
	/// as height times ascent over line height, so the baselines match. For example, 12*0.8 = 9.6
	/// for the original minus 12*0.7 = 8.4 for the replacement moves Y by 1.2.
	/// </summary>
	private void AdjustBaseline(System.Drawing.Font original, System.Drawing.Font replacement, ref System.Drawing.RectangleF layout)
	{
		LanvoDex.Graphics.PdfFontBase originalFont = new LanvoDex.Graphics.PdfTrueTypeFont(original);
		LanvoDex.Graphics.PdfFontBase replacementFont = new LanvoDex.Graphics.PdfTrueTypeFont(replacement);
		layout.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.LineHeight) - replacementFont.Height * (replacementFont.Metrics.Ascent / replacementFont.Metrics.LineHeight);
		originalFont = null;
		replacementFont = null;
	}

	/// <summary>
	/// The payload holds a brush reference, two integers that are skipped, a glyph count, the
	/// UTF-16 glyphs, then one float position per glyph. Each glyph is drawn separately in a
	/// zero-size rectangle raised by the font size in points, so each position acts as that glyph's
	/// baseline. Positions are always read as floats, whatever the compression bit says.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		System.Drawing.Font font = this.Cache.GetFont(this.GetObjectId(flags));
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		bool ownsBrush;
		System.Drawing.Brush brush = this.ReadBrush(data, ref offset, flags, out ownsBrush);
		BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		char[] glyphs = Encoding.Unicode.GetChars(data, offset, count * 2);
		offset += count * 2;
		System.Drawing.PointF position = new System.Drawing.PointF();
		foreach (char glyph in glyphs)
		{
			position = this.ReadPoint(data, ref offset, size);
			System.Drawing.RectangleF rect = new System.Drawing.RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			this.Owner().DrawText(glyph.ToString(), font, brush, rect);
		}
		if (ownsBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Returns early under the same condition as BeginContainer. The stack index is the whole
	/// payload and selects the container stored by a begin-container record.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (this.Owner().GetUseCache())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = this.Cache.GetSecondarySlot(stackIndex) as GraphicsContainer;
		this.Owner().RestoreContainer(container);
	}

	/// <summary>
	/// The fill mode comes from bit 0x2000 of flags. The payload holds the brush reference, a float
	/// tension, a point count and the points.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = this.GetFillMode(flags);
		int offset = 0;
		System.Drawing.Brush brush = this.ReadBrush(data, ref offset, flags);
		float tension = this.ReadNumber(data, offset, MetafileRenderContext.FloatSize);
		offset += MetafileRenderContext.FloatSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		int size = this.GetCoordinateSize(flags);
		PointF[] points = this.ReadPoints(data, ref offset, count, size);
		this.Owner().DrawPolygonWithBrush(brush, points, fillMode, tension);
	}

	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		// The brush field comes first, then a rectangle sized by the compression bit.
		System.Drawing.Brush brush = this.ReadBrush(data, ref offset, flags);
		int size = this.GetCoordinateSize(flags);
		RectangleF rect = this.ReadRectangle(data, ref offset, size);
		this.Owner().DrawEllipseWithBrush(brush, rect);
	}

	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// The brush is read before the path check, so a record naming a missing path does nothing.
		System.Drawing.Drawing2D.GraphicsPath path = this.Cache.GetSlot(this.GetObjectId(flags)) as GraphicsPath;
		int offset = 0;
		System.Drawing.Brush brush = this.ReadBrush(data, ref offset, flags);
		if (path == null)
		{
			return;
		}
		this.Owner().DrawPathWithBrush(brush, path);
	}

	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		System.Drawing.Brush brush = this.ReadBrush(data, ref offset, flags);
		int size = MetafileRenderContext.FloatSize;
		float startAngle = this.ReadNumber(data, offset, size);
		offset += size;
		float sweepAngle = this.ReadNumber(data, offset, size);
		offset += size;
		size = this.GetCoordinateSize(flags);
		RectangleF rect = this.ReadRectangle(data, ref offset, size);
		// The brush comes first, then two float angles and the rectangle, the same layout as
		// DrawPie after its brush field.
		this.Owner().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		System.Drawing.Brush brush = this.ReadBrush(data, ref offset, flags);
		int size = MetafileRenderContext.IntSize;
		// The point count follows the brush field. The points use the size chosen by the
		// compression bit.
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		this.GetFillMode(flags);
		System.Drawing.PointF[] points = this.ReadPoints(data, ref offset, count, size);
		this.Owner().FillPolygon(brush, points);
	}

	/// <summary>
	/// While isFirstFill is set, only solid brushes with no colour channel equal to 255 are drawn,
	/// and the flag stays set. The first fill that fails that test is not drawn and clears the
	/// flag. After that, every fill is drawn. For example, solid (10,20,30) is drawn and the flag
	/// stays set. A later solid (255,0,0) is skipped and clears the flag. A gradient or a white
	/// fill as the first fill is skipped the same way.
	/// </summary>
	private void FillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		System.Drawing.Brush brush = this.ReadBrush(data, ref offset, flags);
		int size = MetafileRenderContext.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		System.Drawing.RectangleF[] rects = new System.Drawing.RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			System.Drawing.RectangleF rect = this.ReadRectangle(data, ref offset, size);
			rects[i] = rect;
		}
		if (this.isFirstFill)
		{
			if (brush is System.Drawing.SolidBrush)
			{
				System.Drawing.Color color = (brush as System.Drawing.SolidBrush).Color;
				if (color.R != 255 && color.G != 255 && color.B != 255)
				{
					this.Owner().FillRectangles(brush, rects);
					return;
				}
			}
			this.isFirstFill = false;
			return;
		}
		this.Owner().FillRectangles(brush, rects);
	}

	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		System.Drawing.Brush brush = this.ReadBrush(data, ref offset, flags);
		// The brush field is read first, and the region comes from the object id in flags. A
		// missing region draws nothing.
		System.Drawing.Region region = this.Cache.GetSlot(this.GetObjectId(flags)) as System.Drawing.Region;
		if (region == null)
		{
			return;
		}
		this.Owner().FillRegion(brush, region);
	}

	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		// Six float matrix elements follow. Bit 0x2000 of flags chooses appending or prepending.
		System.Drawing.Drawing2D.Matrix matrix = this.ReadMatrix(data, ref offset, size);
		System.Drawing.Drawing2D.MatrixOrder order = this.GetMatrixOrder(flags);
		this.Owner().MultiplyTransform2(matrix, order);
	}

	/// <summary>
	/// Builds the object described by the payload and stores it in the cache under the object id in
	/// the low byte of flags. The type is flags masked to bits 8 to 15, without shifting, and
	/// compared directly with ObjectType values. Types without a case, or readers that return null,
	/// leave the slot as it was. Otherwise SetSlot receives the new value under that id.
	/// </summary>
	private void ProcessObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		ObjectType type = (ObjectType)(flags & 65280);
		int objectId = this.GetObjectId(flags);
		int offset = 0;
		object value = null;
		switch (type)
		{
			case ObjectType.Path:
				value = this.ReadPath(data, ref offset);
				break;
			case ObjectType.StringFormat:
				value = this.ReadStringFormat(data, ref offset);
				break;
			case ObjectType.Brush:
				value = this.ReadBrushObject(data, ref offset);
				break;
			case ObjectType.Pen:
				value = this.ReadPen(data, ref offset);
				break;
			case ObjectType.Font:
				value = this.ReadFont(data, ref offset);
				break;
			case ObjectType.Image:
				value = this.ReadImage(data, ref offset);
				break;
			case ObjectType.Region:
				value = this.ReadRegion(data, ref offset);
				break;
		}
		if (value != null)
		{
			this.Cache.SetSlot(objectId, value);
		}
	}

	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		float dx = this.ReadNumber(data, offset, size);
		offset += size;
		float dy = this.ReadNumber(data, offset, size);
		offset += size;
		// Two float offsets move the current clip.
		this.Owner().TranslateClip2(dx, dy);
	}

	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		this.Owner().ResetClip2();
	}

	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		this.Owner().ResetTransform2();
	}

	private void Restore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// The stack index is the whole payload. The state saved under it by a Save record is
		// restored.
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsState state = this.Cache.GetSecondarySlot(stackIndex) as GraphicsState;
		this.Owner().RestoreState(state);
	}

	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		// The payload is a single float angle. The order bit chooses append or prepend.
		float angle = this.ReadNumber(data, offset, size);
		System.Drawing.Drawing2D.MatrixOrder order = this.GetMatrixOrder(flags);
		this.Owner().RotateTransform2(angle, order);
	}

	private void Save(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// The owner's saved state is kept under the record's stack index for a later Restore.
		int stackIndex = BitConverter.ToInt32(data, 0);
		this.Cache.SetSecondarySlot(stackIndex, (object)this.Owner().SaveState());
	}

	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		// Two float factors follow. The order bit chooses append or prepend.
		float scaleX = this.ReadNumber(data, offset, size);
		offset += size;
		float scaleY = this.ReadNumber(data, offset, size);
		offset += size;
		System.Drawing.Drawing2D.MatrixOrder order = this.GetMatrixOrder(flags);
		this.Owner().ScaleTransform2(scaleX, scaleY, order);
	}

	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
	}

	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// The combine mode comes from bits 8 to 15 of flags, and the path from the object id in
		// the low byte.
		CombineMode mode = this.GetCombineMode(flags);
		System.Drawing.Drawing2D.GraphicsPath path = this.Cache.GetSlot(this.GetObjectId(flags)) as GraphicsPath;
		try
		{
			if (path != null)
			{
				this.Owner().SetClip3(path, mode);
			}
		}
		finally
		{
			if (path != null)
			{
				((System.IDisposable)path).Dispose();
			}
		}
	}

	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		// The clip rectangle is always floats, and the combine mode comes from flags.
		RectangleF rect = this.ReadRectangle(data, ref offset, size);
		CombineMode mode = this.GetCombineMode(flags);
		this.Owner().SetClipRect(rect, mode);
	}

	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		CombineMode mode = this.GetCombineMode(flags);
		System.Drawing.Region region = this.Cache.GetSlot(this.GetObjectId(flags)) as System.Drawing.Region;
		// A missing region, or one that is empty when measured against the cache's Graphics,
		// leaves the current clip unchanged.
		if (region == null || region.IsEmpty(this.Cache.Graphics()))
		{
			return;
		}
		this.Owner().SetClip2(region, mode);
	}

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
	/// The unit is the whole flags value and the scale is the first float. A World unit is ignored.
	/// Point is kept, and every other unit becomes Pixel. The scale multiplies the owner's current
	/// page scale, so a page scale of 1 with a record scale of 0.75 gives 0.75.
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (unit == GraphicsUnit.World)
		{
			return;
		}
		GdiToZalviTraer converter = this.Owner();
		if (unit == GraphicsUnit.Point)
		{
			converter.SetPageUnit(unit);
		}
		else
		{
			converter.SetPageUnit(GraphicsUnit.Pixel);
		}
		this.Owner().SetPageScale(this.Owner().GetPageScale() * scale);
	}

	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("clearData");
		}
		int offset = 0;
		int size = MetafileRenderContext.IntSize;
		// Two integers give the X and Y of the rendering origin.
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		Point origin = new Point(x, y);
		this.Owner().SetRenderingOrigin(origin);
	}

	private void SetTextContrast(int flags)
	{
	}

	private void SetTextRenderingHint(int flags)
	{
		// The hint is the whole flags value and goes straight to the owner's Graphics.
		TextRenderingHint hint = (TextRenderingHint)flags;
		this.Owner().GetGraphics().TextRenderingHint = hint;
	}

	private void SetWorldTransform(byte[] data)
	{
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		// Six float elements replace the owner's transform.
		System.Drawing.Drawing2D.Matrix matrix = this.ReadMatrix(data, ref offset, size);
		this.Owner().SetTransform(matrix);
	}

	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int offset = 0;
		int size = MetafileRenderContext.FloatSize;
		// Two float offsets follow. The order bit chooses append or prepend.
		float dx = this.ReadNumber(data, offset, size);
		offset += size;
		float dy = this.ReadNumber(data, offset, size);
		offset += size;
		System.Drawing.Drawing2D.MatrixOrder order = this.GetMatrixOrder(flags);
		this.Owner().TranslateTransform2(dx, dy, order);
	}

	/// <summary>
	/// Parses a pen object in a fixed order: version, a skipped integer, pen flags, another skipped
	/// integer, and the width. Then come the optional fields, each present only if its flag bit is
	/// set, in the order checked below. That order must match the data, because each field moves
	/// the shared offset. The pen starts with an empty colour. Its brush is read last and assigned
	/// at the end.
	/// </summary>
	private System.Drawing.Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// Cleared first so a cap path from an earlier pen is never carried over to this one.
		this.customEndCapPath = null;
		System.Drawing.Pen pen = null;
		int version = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		offset += MetafileRenderContext.IntSize;
		int floatSize = MetafileRenderContext.FloatSize;
		int flagsValue = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		PenFlags penFlags = (PenFlags)flagsValue;
		offset += MetafileRenderContext.IntSize;
		float width = this.ReadNumber(data, offset, floatSize);
		offset += floatSize;
		pen = new System.Drawing.Pen(Color.Empty, width);
		if ((penFlags & PenFlags.Transform) != 0)
		{
			System.Drawing.Drawing2D.Matrix matrix = this.ReadMatrix(data, ref offset, MetafileRenderContext.FloatSize);
			pen.Transform = matrix;
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			int startCap = BitConverter.ToInt32(data, offset);
			offset += MetafileRenderContext.IntSize;
			pen.StartCap = (LineCap)startCap;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			int endCap = BitConverter.ToInt32(data, offset);
			offset += MetafileRenderContext.IntSize;
			pen.EndCap = (LineCap)endCap;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			int lineJoin = BitConverter.ToInt32(data, offset);
			offset += MetafileRenderContext.IntSize;
			pen.LineJoin = (LineJoin)lineJoin;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, offset);
			offset += MetafileRenderContext.FloatSize;
			pen.MiterLimit = miterLimit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			int dashStyle = BitConverter.ToInt32(data, offset);
			offset += MetafileRenderContext.IntSize;
			pen.DashStyle = (DashStyle)dashStyle;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += MetafileRenderContext.IntSize;
			pen.DashCap = dashCap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, offset);
			offset += MetafileRenderContext.FloatSize;
			pen.DashOffset = dashOffset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			float[] dashPattern = this.ReadFloats(data, ref offset, MetafileRenderContext.FloatSize);
			pen.DashPattern = dashPattern;
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
			offset += MetafileRenderContext.IntSize;
			pen.Alignment = alignment;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			float[] compoundArray = this.ReadFloats(data, ref offset, MetafileRenderContext.FloatSize);
			pen.CompoundArray = compoundArray;
		}
		// A custom start cap is skipped by its size prefix and not applied.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, offset);
			offset += MetafileRenderContext.IntSize;
			offset += capSize;
		}
		// For a custom end cap, four integers are skipped and the cap type is read at the current
		// offset. The offset then moves four bytes at a time until it finds an integer equal to
		// this pen's version, and the cap path is read from there. A copy of the cap path's points
		// and types is kept in customEndCapPath.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			BitConverter.ToInt32(data, offset);
			offset += MetafileRenderContext.IntSize;
			offset += MetafileRenderContext.IntSize;
			offset += MetafileRenderContext.IntSize;
			offset += MetafileRenderContext.IntSize;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker = 0;
			do
			{
				offset += MetafileRenderContext.IntSize;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);
			System.Drawing.Drawing2D.GraphicsPath capPath = this.ReadCustomCapPath(data, ref offset, (int)penFlags);
			this.customEndCapPath = new System.Drawing.Drawing2D.GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}
		System.Drawing.Brush brush = this.ReadBrushObject(data, ref offset);
		pen.Brush = brush;
		return pen;
	}

	/// <summary>
	/// Skips one integer, reads the point count, skips another integer, then reads the points and
	/// one path-type byte per point. The flags given are the pen flags, so their compression bit
	/// sets the point size.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
	{
		GraphicsPath path = null;
		System.Drawing.PointF[] points = null;
		int count = 0;
		offset += MetafileRenderContext.IntSize;
		count = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		path = new System.Drawing.Drawing2D.GraphicsPath(points, types);
		offset += count;
		return path;
	}

	/// <summary>
	/// Skips the version, then reads the image type. Type 0 returns null. A bitmap with non-zero
	/// width, height and stride is raw pixel data: it is checked, then copied row by row into a new
	/// bitmap. Other bitmaps take the rest of the buffer as an encoded image. A metafile skips one
	/// integer and reads its byte length. Encoded data is decoded with Image.FromStream. The stream
	/// is left open because the decoded image needs its stream for its whole lifetime.
	/// </summary>
	private System.Drawing.Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		offset += MetafileRenderContext.IntSize;
		int size = MetafileRenderContext.IntSize;
		System.Drawing.Image image = null;
		int formatValue = BitConverter.ToInt32(data, offset);
		offset += size;
		ObjectImageFormat format = (ObjectImageFormat)formatValue;
		if ((int)format == 0)
		{
			return image;
		}
		bool isRawBitmap = false;
		int length = 0;
		if (format == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, offset);
			offset += size;
			int height = BitConverter.ToInt32(data, offset);
			offset += size;
			int stride = BitConverter.ToInt32(data, offset);
			offset += size;
			int pixelFormatValue = BitConverter.ToInt32(data, offset);
			System.Drawing.Imaging.PixelFormat pixelFormat = (System.Drawing.Imaging.PixelFormat)pixelFormatValue;
			offset += size;
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			offset += MetafileRenderContext.IntSize;
			if (isRawBitmap)
			{
				// Rejects negative sizes, rows too short for the pixel format, and pixel data
				// running past the buffer. For example, width 10 at 24 bits per pixel needs 240
				// bits per row, so stride must be at least 30. Stride 32 with height 5 needs 160
				// bytes after the offset.
				if (width < 0 || height < 0 || stride < 0 || (long)width * Image.GetPixelFormatSize(pixelFormat) > (long)stride * 8 || (long)stride * height > data.Length - offset)
				{
					throw new ArgumentException("data");
				}
				length = stride * height;
				byte[] pixels = new byte[length];
				Array.Copy(data, offset, pixels, 0, length);
				System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, pixelFormat);
				IntPtr scan0 = bitmapData.Scan0;
				// Each row copies the smaller of the source stride and the locked bitmap's stride,
				// so padding differences between the two never overrun a row.
				int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
				for (int y = 0; y < height; y++)
				{
					IntPtr row = new IntPtr(scan0.ToInt64() + (long)y * bitmapData.Stride);
					Marshal.Copy(pixels, y * stride, row, rowLength);
				}
				bitmap.UnlockBits(bitmapData);
				image = bitmap;
				pixels = null;
			}
			else
			{
				length = data.Length - offset;
			}
		}
		else if (format == ObjectImageFormat.Metafile)
		{
			offset += MetafileRenderContext.IntSize;
			length = BitConverter.ToInt32(data, offset);
			offset += MetafileRenderContext.IntSize;
		}
		if (!isRawBitmap)
		{
			MemoryStream stream = new System.IO.MemoryStream(data, offset, length);
			image = Image.FromStream(stream);
		}
		return image;
	}

	/// <summary>
	/// Skips the version, then reads the point count and the path flags. Bit 0x2000 of those flags
	/// selects winding fill, and bit 0x4000 selects short coordinates. The points are followed by
	/// one type byte per point, padded to a 4-byte boundary: five points use 5 type bytes plus 3
	/// padding bytes. A count of zero or less gives an empty path with the same fill mode.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		offset += MetafileRenderContext.IntSize;
		GraphicsPath path = null;
		int size = MetafileRenderContext.FloatSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		System.Drawing.Drawing2D.FillMode fillMode = this.GetFillMode(pathFlags);
		if (count > 0)
		{
			size = this.GetCoordinateSize(pathFlags);
			System.Drawing.PointF[] points = this.ReadPoints(data, ref offset, count, size);
			byte[] types = new byte[count];
			Array.Copy(data, offset, types, 0, count);
			path = new System.Drawing.Drawing2D.GraphicsPath(points, types);
			offset += count;
			int remainder = count % 4;
			if (remainder > 0)
			{
				offset += 4 - remainder;
			}
		}
		else
		{
			path = new System.Drawing.Drawing2D.GraphicsPath();
		}
		path.FillMode = fillMode;
		return path;
	}

	/// <summary>
	/// Skips the version and reads a node count. Half of it, rounded down, is the number of
	/// combine-mode integers, which are stored in reverse. The first node becomes the region, and
	/// each mode then combines it with the next node. For example, a count of 5 reads modes a and b
	/// into [b, a]. The first node is combined with the second by b, then with the third by a.
	/// Running out of data ends the loop early, and the region so far is returned.
	/// </summary>
	private System.Drawing.Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		System.Drawing.Region region = null;
		offset += MetafileRenderContext.IntSize;
		int size = MetafileRenderContext.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		count /= 2;
		System.Drawing.Drawing2D.CombineMode[] modes = new System.Drawing.Drawing2D.CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			int mode = BitConverter.ToInt32(data, offset);
			offset += size;
			modes[modes.Length - 1 - i] = (CombineMode)mode;
		}
		region = this.ReadRegionNode(data, ref offset, size);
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
			System.Drawing.Drawing2D.CombineMode mode = modes[i];
			System.Drawing.Region node = this.ReadRegionNode(data, ref offset, size);
			region = this.CombineRegions(region, node, mode);
		}
		return region;
	}

	/// <summary>
	/// Skips the version and reads a float em size, the unit, the style, one skipped integer, then
	/// the family name length in characters. The byte count is that length doubled. The em size is
	/// divided by the owner's current page scale, so 24 at page scale 2 gives a 12-unit font.
	/// </summary>
	private System.Drawing.Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		offset += MetafileRenderContext.IntSize;
		int size = MetafileRenderContext.FloatSize;
		float emSize = this.ReadNumber(data, offset, size);
		offset += size;
		emSize /= this.Owner().GetPageScale();
		int unitValue = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		GraphicsUnit unit = (GraphicsUnit)unitValue;
		int styleValue = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		FontStyle style = (FontStyle)styleValue;
		offset += MetafileRenderContext.IntSize;
		int length = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		int byteCount = length << 1;
		char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;
		string familyName = new string(chars);
		return new System.Drawing.Font(familyName, emSize, style, unit);
	}

	/// <summary>
	/// Skips the version, then reads the format flags, one skipped integer, alignment, line
	/// alignment, digit substitution with the language in the low 16 bits, the first tab offset,
	/// and the hotkey prefix. Twelve bytes are then skipped before the trimming, tab-stop count,
	/// range count and the arrays they count. Ranges are stored as first and last and converted to
	/// a start and a length, so 3 and 8 become CharacterRange(3, 5).
	/// </summary>
	private System.Drawing.StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		offset += MetafileRenderContext.IntSize;
		int size = MetafileRenderContext.IntSize;
		int value = BitConverter.ToInt32(data, offset);
		offset += size;
		StringFormatFlags formatFlags = (StringFormatFlags)value;
		System.Drawing.StringFormat format = new System.Drawing.StringFormat(formatFlags);
		offset += size;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		format.Alignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		format.LineAlignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		StringDigitSubstitute substitute = (StringDigitSubstitute)value;
		int language = BitConverter.ToInt32(data, offset) & 65535;
		offset += size;
		format.SetDigitSubstitution(language, substitute);
		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += MetafileRenderContext.FloatSize;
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
				offset += MetafileRenderContext.FloatSize;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += MetafileRenderContext.IntSize;
				int last = BitConverter.ToInt32(data, offset);
				offset += MetafileRenderContext.IntSize;
				ranges[i] = new System.Drawing.CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	/// <summary>
	/// Skips the version, reads the brush type and hands the rest of the data to that type's
	/// reader. A type without a case returns null.
	/// </summary>
	private System.Drawing.Brush ReadBrushObject(byte[] data, ref int offset)
	{
		System.Drawing.Brush brush = null;
		offset += MetafileRenderContext.IntSize;
		BrushType type = (BrushType)BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		switch (type)
		{
			case BrushType.SolidBrush:
				System.Drawing.Color color = this.ReadColor(data, ref offset);
				brush = new System.Drawing.SolidBrush(color);
				break;
			case BrushType.HatchBrush:
				brush = this.ReadHatchBrush(data, ref offset);
				break;
			case BrushType.TextureBrush:
				brush = this.ReadTextureBrush(data, ref offset);
				break;
			case BrushType.PathGradientBrush:
				brush = this.ReadPathGradientBrush(data, ref offset);
				break;
			case BrushType.LienarGradientBrush:
				brush = this.ReadLinearGradientBrush(data, ref offset);
				break;
		}
		return brush;
	}

	private System.Drawing.Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// The hatch style is followed by the foreground colour, then the background colour.
		int size = MetafileRenderContext.IntSize;
		int value = BitConverter.ToInt32(data, offset);
		offset += size;
		HatchStyle style = (HatchStyle)value;
		Color foreColor = this.ReadColor(data, ref offset);
		Color backColor = this.ReadColor(data, ref offset);
		HatchBrush brush = new HatchBrush(style, foreColor, backColor);
		return brush;
	}

	/// <summary>
	/// Reads the flags, wrap mode, float rectangle and four colours. Only the first two colours
	/// build the brush, at angle 0. A default Blend is set first. The optional parts follow in a
	/// fixed order: bit 2 is a transform, bit 8 is blend factors, and bit 4 is a colour blend, read
	/// only if data remains. Bit 128 turns on gamma correction.
	/// </summary>
	private System.Drawing.Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int colorCount = 4;
		GradientBrushFlags brushFlags = this.ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
		int size = MetafileRenderContext.FloatSize;
		RectangleF rect = this.ReadRectangle(data, ref offset, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			Color color = this.ReadColor(data, ref offset);
			colors[i] = color;
		}
		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		Blend defaultBlend = new System.Drawing.Drawing2D.Blend();
		brush.Blend = defaultBlend;
		brush.WrapMode = wrapMode;
		if (((int)brushFlags & 2) > 0)
		{
			System.Drawing.Drawing2D.Matrix matrix = this.ReadMatrix(data, ref offset, size);
			brush.Transform = matrix;
		}
		if (((int)brushFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			offset = this.ReadBlend(data, offset, MetafileRenderContext.FloatSize, out positions, out factors);
			Blend blend = new System.Drawing.Drawing2D.Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if (((int)brushFlags & 4) > 0 && offset < data.Length)
		{
			ColorBlend colorBlend = this.ReadColorBlend(data, ref offset, MetafileRenderContext.FloatSize);
			brush.InterpolationColors = colorBlend;
		}
		brush.GammaCorrection = ((int)brushFlags & 128) > 0;
		return brush;
	}

	/// <summary>
	/// Reads the flags, wrap mode, centre colour, float centre point, surround colours, a skipped
	/// integer and the boundary path. The brush is built from the path's points. Optional parts
	/// follow in order when their flags are set: transform, blend, colour blend, and focus scales,
	/// which come after one skipped integer.
	/// </summary>
	private System.Drawing.Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		GradientBrushFlags brushFlags = this.ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
		Color centerColor = this.ReadColor(data, ref offset);
		System.Drawing.PointF centerPoint = this.ReadPoint(data, ref offset, MetafileRenderContext.FloatSize);
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		Color[] surroundColors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			Color color = this.ReadColor(data, ref offset);
			surroundColors[i] = color;
		}
		BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		GraphicsPath path = this.ReadPath(data, ref offset);
		PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		Blend defaultBlend = new System.Drawing.Drawing2D.Blend();
		brush.Blend = defaultBlend;
		if ((brushFlags & GradientBrushFlags.Matrix) != 0)
		{
			System.Drawing.Drawing2D.Matrix matrix = this.ReadMatrix(data, ref offset, MetafileRenderContext.FloatSize);
			brush.Transform = matrix;
		}
		if ((brushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = this.ReadBlend(data, offset, MetafileRenderContext.FloatSize, out positions, out factors);
			Blend blend = new System.Drawing.Drawing2D.Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			ColorBlend colorBlend = this.ReadColorBlend(data, ref offset, MetafileRenderContext.FloatSize);
			brush.InterpolationColors = colorBlend;
		}
		if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			offset += MetafileRenderContext.IntSize;
			System.Drawing.PointF focusScales = this.ReadPoint(data, ref offset, MetafileRenderContext.FloatSize);
			brush.FocusScales = focusScales;
		}
		return brush;
	}

	/// <summary>
	/// Bit 2 of the brush flags means a matrix follows the wrap mode. The image comes after that
	/// optional matrix and becomes the brush texture.
	/// </summary>
	private System.Drawing.Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		System.Drawing.TextureBrush brush = null;
		int brushFlags = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
		System.Drawing.Drawing2D.Matrix matrix = null;
		if (hasTransform)
		{
			matrix = this.ReadMatrix(data, ref offset, MetafileRenderContext.FloatSize);
		}
		System.Drawing.Image image = this.ReadImage(data, ref offset);
		brush = new System.Drawing.TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = matrix;
		}
		return brush;
	}

	/// <summary>
	/// Bit 0x4000 of flags marks compressed coordinates and selects the short size. Otherwise each
	/// coordinate is a float.
	/// </summary>
	private int GetCoordinateSize(int flags)
	{
		int size = 0;
		if ((flags & 16384) != 0)
		{
			size = MetafileRenderContext.ShortSize;
		}
		else
		{
			size = MetafileRenderContext.FloatSize;
		}
		return size;
	}

	private System.Drawing.Drawing2D.WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		System.Drawing.Drawing2D.WrapMode mode = (WrapMode)value;
		return mode;
	}

	private LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags brushFlags = (GradientBrushFlags)value;
		return brushFlags;
	}

	/// <summary>
	/// Unlike the other readers, this one returns the new offset instead of taking it by reference.
	/// All positions come first, then all factors. Both arrays are sorted together by position. For
	/// example, positions [1, 0, 0.5] with factors [a, b, c] become [0, 0.5, 1] and [b, c, a].
	/// </summary>
	private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
	{
		int position = offset;
		int count = BitConverter.ToInt32(data, position);
		position += MetafileRenderContext.IntSize;
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = this.ReadNumber(data, position, MetafileRenderContext.FloatSize);
			position += MetafileRenderContext.FloatSize;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = this.ReadNumber(data, position, MetafileRenderContext.FloatSize);
			position += MetafileRenderContext.FloatSize;
		}
		Array.Sort<float, float>(positions, factors);
		return position;
	}

	/// <summary>
	/// Positions come first, then one colour per position. Both arrays are sorted together by
	/// position before they go into the ColorBlend.
	/// </summary>
	private System.Drawing.Drawing2D.ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			float position = this.ReadNumber(data, offset, size);
			offset += size;
			positions[i] = position;
		}
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			Color color = this.ReadColor(data, ref offset);
			colors[i] = color;
		}
		ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend(count);
		Array.Sort<float, Color>(positions, colors);
		blend.Positions = positions;
		blend.Colors = colors;
		return blend;
	}

	private System.Drawing.PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
	{
		System.Drawing.PointF[] points = new System.Drawing.PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = this.ReadPoint(data, ref offset, size);
		}
		return points;
	}

	private System.Drawing.PointF ReadPoint(byte[] data, ref int offset, int size)
	{
		float x = this.ReadNumber(data, offset, size);
		offset += size;
		float y = this.ReadNumber(data, offset, size);
		offset += size;
		System.Drawing.PointF point = new System.Drawing.PointF(x, y);
		return point;
	}

	private System.Drawing.RectangleF ReadRectangle(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		float x = this.ReadNumber(data, offset, size);
		offset += size;
		float y = this.ReadNumber(data, offset, size);
		offset += size;
		float width = this.ReadNumber(data, offset, size);
		offset += size;
		float height = this.ReadNumber(data, offset, size);
		offset += size;
		return new System.Drawing.RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Does not move the offset. Callers use it only for the last field they need.
	/// </summary>
	private int ReadInt(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		return value;
	}

	/// <summary>
	/// Colours are stored in blue, green, red, alpha byte order. For example, bytes 10 20 30 FF in
	/// hex give alpha FF, red 30, green 20, blue 10.
	/// </summary>
	private System.Drawing.Color ReadColor(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		byte blue = data[offset];
		offset += 1;
		byte green = data[offset];
		offset += 1;
		byte red = data[offset];
		offset += 1;
		byte alpha = data[offset];
		offset += 1;
		Color color = Color.FromArgb(alpha, red, green, blue);
		return color;
	}

	/// <summary>
	/// The six elements are read in Matrix constructor order: m11, m12, m21, m22, dx, dy.
	/// </summary>
	private System.Drawing.Drawing2D.Matrix ReadMatrix(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			float element = this.ReadNumber(data, offset, size);
			offset += size;
			elements[i] = element;
		}
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
		return matrix;
	}

	/// <summary>
	/// Bits 8 to 15 hold the mode. For example, flags 0x0100 give 1, which is
	/// CombineMode.Intersect.
	/// </summary>
	private System.Drawing.Drawing2D.CombineMode GetCombineMode(int flags)
	{
		int value = (flags >> 8) & 255;
		System.Drawing.Drawing2D.CombineMode mode = (CombineMode)value;
		return mode;
	}

	/// <summary>
	/// Bit 0x2000 means append, otherwise prepend. GetFillMode reads the same bit for fill records.
	/// </summary>
	private System.Drawing.Drawing2D.MatrixOrder GetMatrixOrder(int flags)
	{
		if ((flags & 8192) != 0)
		{
			return System.Drawing.Drawing2D.MatrixOrder.Append;
		}
		return System.Drawing.Drawing2D.MatrixOrder.Prepend;
	}

	/// <summary>
	/// A count prefix is followed by that many numbers of the given size.
	/// </summary>
	private float[] ReadFloats(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			float value = this.ReadNumber(data, offset, size);
			offset += size;
			values[i] = value;
		}
		return values;
	}

	/// <summary>
	/// Skips one integer before the path, which ReadPath then reads from its own version field.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		System.Drawing.Drawing2D.GraphicsPath path = this.ReadPath(data, ref offset);
		return path;
	}

	/// <summary>
	/// Reads the node type and builds a rectangle, path, infinite or empty region from it. A type
	/// without a case returns null, and CombineRegions rejects null by throwing.
	/// </summary>
	private System.Drawing.Region ReadRegionNode(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		System.Drawing.Region region = null;
		int value = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		ObjectRegionInitState state = (ObjectRegionInitState)value;
		switch (state)
		{
			case ObjectRegionInitState.Rectangle:
				System.Drawing.RectangleF rect = this.ReadRectangle(data, ref offset, size);
				region = new System.Drawing.Region(rect);
				break;
			case ObjectRegionInitState.GraphpicsPath:
				System.Drawing.Drawing2D.GraphicsPath path = this.ReadRegionPath(data, ref offset, size);
				if (path != null)
				{
					region = new System.Drawing.Region(path);
				}
				break;
			case ObjectRegionInitState.Infinity:
				region = new System.Drawing.Region();
				region.MakeInfinite();
				break;
			case ObjectRegionInitState.Empty:
				region = new System.Drawing.Region(System.Drawing.RectangleF.Empty);
				region.MakeEmpty();
				break;
		}
		return region;
	}

	/// <summary>
	/// Replace returns a clone of the source. Every other mode changes the target in place and
	/// returns it. A mode without a case returns the target unchanged.
	/// </summary>
	private System.Drawing.Region CombineRegions(System.Drawing.Region target, System.Drawing.Region source, System.Drawing.Drawing2D.CombineMode mode)
	{
		if (target == null)
		{
			throw new ArgumentNullException("data");
		}
		if (source == null)
		{
			throw new ArgumentNullException("data");
		}
		switch (mode)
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

	private int GetObjectId(int flags)
	{
		// The object id is the low byte of flags, so ids run from 0 to 255.
		int objectId = flags & 255;
		return objectId;
	}

	private bool HasInlineColor(int flags)
	{
		// Bit 0x8000 means the brush field is an inline colour instead of a cached brush id.
		bool inline = (flags & 32768) > 0;
		return inline;
	}

	private System.Drawing.Drawing2D.FillMode GetFillMode(int flags)
	{
		System.Drawing.Drawing2D.FillMode mode = FillMode.Alternate;
		if ((flags & 8192) != 0)
		{
			mode = FillMode.Winding;
		}
		return mode;
	}

	/// <summary>
	/// An inline colour becomes a new SolidBrush. Otherwise the integer at the offset is a brush id
	/// looked up in the cache.
	/// </summary>
	private System.Drawing.Brush ReadBrush(byte[] data, ref int offset, int flags)
	{
		System.Drawing.Brush brush = null;
		if (this.HasInlineColor(flags))
		{
			System.Drawing.Color color = this.ReadColor(data, ref offset);
			brush = new System.Drawing.SolidBrush(color);
			return brush;
		}
		int brushId = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		brush = this.Cache.GetBrush(brushId);
		return brush;
	}

	/// <summary>
	/// Works like the overload above but reports ownership. ownsBrush is true only for a newly
	/// created inline-colour brush, so callers dispose only brushes they created.
	/// </summary>
	private System.Drawing.Brush ReadBrush(byte[] data, ref int offset, int flags, out bool ownsBrush)
	{
		System.Drawing.Brush brush = null;
		if (this.HasInlineColor(flags))
		{
			System.Drawing.Color color = this.ReadColor(data, ref offset);
			brush = new System.Drawing.SolidBrush(color);
			ownsBrush = true;
			return brush;
		}
		int brushId = BitConverter.ToInt32(data, offset);
		offset += MetafileRenderContext.IntSize;
		brush = this.Cache.GetBrush(brushId);
		ownsBrush = false;
		return brush;
	}

	/// <summary>
	/// Four integers are read in x, y, width, height order.
	/// </summary>
	private System.Drawing.Rectangle ReadRectangleInt(byte[] data, ref int offset)
	{
		int size = MetafileRenderContext.IntSize;
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		offset += size;
		int width = BitConverter.ToInt32(data, offset);
		offset += size;
		int height = BitConverter.ToInt32(data, offset);
		offset += size;
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(x, y, width, height);
		return rect;
	}

	/// <summary>
	/// A GetDC record in a metafile that is not EmfPlusDual starts passthrough and is not played
	/// itself. Every later record in the EmfMin to EmfMax range is played through PlayRecord, and
	/// the first record outside that range ends passthrough.
	/// </summary>
	private void HandleGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && this.MetafileType != System.Drawing.Imaging.MetafileType.EmfPlusDual)
		{
			this.playGdiRecords = true;
			return;
		}
		if (!this.playGdiRecords)
		{
			return;
		}
		bool isGdiRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
		if (isGdiRecord)
		{
			this.PlayRecord(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			this.playGdiRecords = false;
		}
	}

	/// <summary>
	/// Only NaN components make a rectangle invalid. Zero, negative and infinite values pass.
	/// </summary>
	private bool IsValidRectangle(System.Drawing.RectangleF rect)
	{
		if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width) || float.IsNaN(rect.Height))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns null for a null image, a non-bitmap, or an image already in PNG format. Otherwise it
	/// saves the image at quality 100 with the installed encoder whose MIME type matches the fixed
	/// string. If no such encoder exists or saving fails, it returns null. The caller owns and
	/// disposes the returned stream.
	/// </summary>
	private MemoryStream EncodeImage(System.Drawing.Image image)
	{
		if (image == null || !(image is System.Drawing.Bitmap) || image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
		{
			return null;
		}
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		System.Drawing.Imaging.EncoderParameter quality = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		System.Drawing.Imaging.EncoderParameters parameters = new System.Drawing.Imaging.EncoderParameters(1);
		parameters.Param[0] = quality;
		System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
		System.Drawing.Imaging.ImageCodecInfo codec = null;
		foreach (System.Drawing.Imaging.ImageCodecInfo encoder in encoders)
		{
			if (encoder.MimeType == LanvoDex.Actions.PdfNamedAction.b("", 17))
			{
				codec = encoder;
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
			quality.Dispose();
			quality = null;
			codec = null;
		}
		return stream;
	}

	private bool ContainsDevanagari(string text)
	{
		foreach (char c in text)
		{
			// Any character in the Devanagari Unicode block, U+0900 to U+097F, is enough.
			if (c >= '\u0900' && c <= '\u097F')
			{
				return true;
			}
		}
		return false;
	}
}

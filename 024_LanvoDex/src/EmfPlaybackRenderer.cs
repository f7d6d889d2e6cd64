/*
 * Replays an enhanced metafile onto the context that oox() returns, one record at a time.
 * GetEnumerateMetafileProc hands EnumerateRecord to the base player. EnumerateRecord copies each
 * record's unmanaged bytes into an array and picks a handler by record type. Each handler decodes
 * its fields by moving a running offset through the array and passes the values to oox() methods.
 * Object records build pens, brushes, paths, regions, images, fonts and string formats and store
 * them in a ResourceTable created on first use, keyed by the low flag byte, where later drawing
 * records fetch them. Save and container records also store their handles in that table so the
 * matching Restore or EndContainer can find them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

using LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Extends MetafilePlayer with a record callback that decodes EMF+ records itself and passes the
/// record types it does not handle to the base overload of __n6b51d431df5d7f141cbececc.
/// </summary>
internal class EmfPlaybackRenderer : MetafilePlayer
{
	/// <summary>
	/// Holds decoded objects, saved states and containers by id. It is created by the Resources
	/// getter and released in Dispose2.
	/// </summary>
	private ResourceTable resources;
	private LanvoDex.Graphics.PdfUnitConvertor widthConvertor;
	private LanvoDex.Graphics.PdfUnitConvertor heightConvertor;
	/// <summary>
	/// Set only by the first constructor. FilterRecord compares it with EmfPlusDual before it turns
	/// on pass-through of plain EMF records.
	/// </summary>
	private System.Drawing.Imaging.MetafileType metafileType;
	/// <summary>
	/// Turned on by a GetDC record in a metafile that is not EmfPlusDual, and turned off again by
	/// the first record outside the plain EMF range.
	/// </summary>
	private bool playEmfRecords;
	/// <summary>
	/// Holds the custom end-cap path from the most recently read pen. ReadPen resets it, DrawCurve
	/// reads its points, and Dispose2 frees it.
	/// </summary>
	private GraphicsPath currentPath;
	/// <summary>
	/// Starts true. The first FillRects record whose brush fails the colour test in FillRects sets
	/// it to false.
	/// </summary>
	private bool isSupported;

	/// <summary>
	/// Returns the type given to the first constructor. When the second constructor was used, it
	/// returns the enum default.
	/// </summary>
	public override System.Drawing.Imaging.MetafileType __n6b51d431df5d7f141cbececc()
	{
		return this.metafileType;
	}

	/// <summary>
	/// Creates the table on first access, so handlers can store objects without a null check.
	/// Dispose2 reads the field directly so it does not create a table only to dispose it.
	/// </summary>
	private ResourceTable Resources
	{
		get
		{
			if (this.resources == null)
				this.resources = new ResourceTable();
			return this.resources;
		}
	}

	/// <summary>
	/// Stores the metafile type that FilterRecord checks and builds one unit convertor for each
	/// destination dimension.
	/// </summary>
	public EmfPlaybackRenderer(System.Drawing.Imaging.MetafileType metafileType,
		System.Drawing.SizeF destSize):base(destSize)
	{
		this.isSupported = true;
		this.metafileType = metafileType;
		this.widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(destSize.Width);
		this.heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(destSize.Height);
	}

	/// <summary>
	/// Wraps an existing context. metafileType keeps its default value in this case.
	/// </summary>
	public EmfPlaybackRenderer(GraphicsContext baseGraphic, SizeF destSize)
		: base(baseGraphic)
	{
		this.isSupported = true;
		this.widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(destSize.Width);
		this.heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(destSize.Height);
	}

	/// <summary>
	/// Runs the base cleanup first, then disposes the resource table and the kept cap path. Both
	/// fields are set to null, so a second call has nothing left to release.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if(this.resources!=null)
		{
			this.resources.Dispose();
			this.resources = null;
		}
		if(this.currentPath!=null)
		{
			this.currentPath.Dispose();
			this.currentPath = null;
		}
	}

	/// <summary>
	/// Gives the base player a delegate to this instance's EnumerateRecord, so every record passes
	/// through the switch below.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
	{
		return new Graphics.EnumerateMetafileProc(this.EnumerateRecord);
	}

	/// <summary>
	/// Called once per record. The bytes are copied out of unmanaged memory before any handler
	/// runs, so handlers index a managed array. When recordData is IntPtr.Zero, the array stays
	/// zero-filled at dataSize length. Every path returns true, even after a handler throws, so
	/// enumeration continues and a malformed record loses only its own output.
	/// </summary>
	private bool EnumerateRecord(EmfPlusRecordType recordType,
		int flags,
		int dataSize,
		IntPtr recordData,
		PlayRecordCallback callbackData)
	{
		byte[] data = new byte[dataSize];
		if (recordData != IntPtr.Zero)
		{
			Marshal.Copy(recordData, data, 0, dataSize);
		}
		// Runs before the switch so that a GetDC record can turn on pass-through for the plain EMF
		// records that follow it.
		this.FilterRecord(recordType, flags, dataSize, recordData, callbackData);

		// The empty catch below swallows any exception from a handler, for example
		// ArgumentOutOfRangeException from CheckCount or an indexing error from BitConverter on a
		// short record.
		try
		{
			switch(recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					this.PlayEmfHeader(data);
					break;
				case EmfPlusRecordType.EmfEof:
				case EmfPlusRecordType.EndOfFile:
					this.EndPlayback();
					break;
				case EmfPlusRecordType.Header:
					this.PlayHeader(data, flags);
					break;
				case EmfPlusRecordType.Object:
					this.ReadObject(data, flags);
					break;
				case EmfPlusRecordType.Clear:
					this.Clear(data);
					break;
				case EmfPlusRecordType.FillRects:
					this.FillRects(data, flags);
					break;
				case EmfPlusRecordType.DrawRects:
					this.DrawRects(data, flags);
					break;
				case EmfPlusRecordType.FillPolygon:
					this.FillPolygon(data, flags);
					break;
				case EmfPlusRecordType.DrawLines:
					this.DrawLines(data, flags);
					break;
				case EmfPlusRecordType.FillEllipse:
					this.FillEllipse(data, flags);
					break;
				case EmfPlusRecordType.DrawEllipse:
					this.DrawEllipse(data, flags);
					break;
				case EmfPlusRecordType.FillPie:
					this.FillPie(data, flags);
					break;
				case EmfPlusRecordType.DrawPie:
					this.DrawPie(data, flags);
					break;
				case EmfPlusRecordType.DrawArc:
					this.DrawArc(data, flags);
					break;
				case EmfPlusRecordType.FillRegion:
					this.FillRegion(data, flags);
					break;
				case EmfPlusRecordType.FillPath:
					this.FillPath(data, flags);
					break;
				case EmfPlusRecordType.DrawPath:
					this.DrawPath(data, flags);
					break;
				case EmfPlusRecordType.FillClosedCurve:
					this.FillClosedCurve(data, flags);
					break;
				case EmfPlusRecordType.DrawClosedCurve:
					this.DrawClosedCurve(data, flags);
					break;
				case EmfPlusRecordType.DrawCurve:
					this.DrawCurve(data, flags);
					break;
				case EmfPlusRecordType.DrawBeziers:
					this.DrawBeziers(data, flags);
					break;
				case EmfPlusRecordType.DrawImage:
					this.DrawImage(data, flags);
					break;
				case EmfPlusRecordType.DrawImagePoints:
					this.DrawImagePoints(data, flags);
					break;
				case EmfPlusRecordType.DrawString:
					this.DrawString(data, flags);
					break;
				case EmfPlusRecordType.SetRenderingOrigin:
					this.SetRenderingOrigin(data);
					break;
				case EmfPlusRecordType.SetAntiAliasMode:
					this.SetAntiAliasMode(data, flags);
					break;
				case EmfPlusRecordType.SetTextRenderingHint:
					this.SetTextRenderingHint(flags);
					break;
				case EmfPlusRecordType.SetTextContrast:
					this.SetTextContrast(flags);
					break;
				case EmfPlusRecordType.SetInterpolationMode:
					this.SetInterpolationMode(data, flags);
					break;
				case EmfPlusRecordType.SetPixelOffsetMode:
					this.SetPixelOffsetMode(data, flags);
					break;
				case EmfPlusRecordType.SetCompositingMode:
					this.SetCompositingMode(data, flags);
					break;
				case EmfPlusRecordType.SetCompositingQuality:
					this.SetCompositingQuality(data, flags);
					break;
				case EmfPlusRecordType.Save:
					this.Save(data);
					break;
				case EmfPlusRecordType.Restore:
					this.Restore(data);
					break;
				case EmfPlusRecordType.BeginContainer:
					this.BeginContainer(data, flags);
					break;
				case EmfPlusRecordType.BeginContainerNoParams:
					this.BeginContainerNoParams(data);
					break;
				case EmfPlusRecordType.EndContainer:
					this.EndContainer(data);
					break;
				case EmfPlusRecordType.SetWorldTransform:
					this.SetWorldTransform(data);
					break;
				case EmfPlusRecordType.ResetWorldTransform:
					this.ResetWorldTransform(data);
					break;
				case EmfPlusRecordType.MultiplyWorldTransform:
					this.MultiplyWorldTransform(data, flags);
					break;
				case EmfPlusRecordType.TranslateWorldTransform:
					this.TranslateWorldTransform(data, flags);
					break;
				case EmfPlusRecordType.ScaleWorldTransform:
					this.ScaleWorldTransform(data, flags);
					break;
				case EmfPlusRecordType.RotateWorldTransform:
					this.RotateWorldTransform(data, flags);
					break;
				case EmfPlusRecordType.SetPageTransform:
					// Applies only the first page-transform record. vkk(true) is called before
					// SetPageTransform, and later records of this type are skipped while vkw()
					// reports true.
					if (!oox().vkw())
					{
						oox().vkk(true);
						this.SetPageTransform(data, flags);
					}
					break;
				case EmfPlusRecordType.ResetClip:
					this.ResetClip(data);
					break;
				case EmfPlusRecordType.SetClipRect:
					this.SetClipRect(data, flags);
					break;
				case EmfPlusRecordType.SetClipPath:
					this.SetClipPath(data, flags);
					break;
				case EmfPlusRecordType.SetClipRegion:
					this.SetClipRegion(data, flags);
					break;
				case EmfPlusRecordType.OffsetClip:
					this.OffsetClip(data);
					break;
				case EmfPlusRecordType.DrawDriverString:
					this.DrawDriverString(data, flags);
					break;
				default:
					// Record types without a case here go to the base overload with the raw
					// pointer and size unchanged.
					__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, recordData, callbackData);
					break;
			}
		}
		catch(Exception)
		{
		}

		return true;
	}

	/// <summary>
	/// Does not read data or flags. It pushes ope() to the context only when that unit is not
	/// Display, and opc() only when it is not 1.
	/// </summary>
	private void PlayHeader(byte[] data, int flags)
	{
		if (ope() != GraphicsUnit.Display)
			oox().vkk(ope());
		if (opc() != 1f)
			oox().vkg(opc());
	}

	/// <summary>
	/// Reads the bounds as four ints and derives a translation and a scale that map the bounds onto
	/// the page. It then starts playback through BeginPlayback.
	/// </summary>
	private void PlayEmfHeader(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		Rectangle bounds = ReadRectangle(data, ref offset);
		PointF origin = bounds.Location;
		// A nonzero origin grows the bounds by one in each direction and moves them to zero. For
		// example, (10,20,100,50) becomes (0,0,101,51), while origin keeps (10,20).
		if (origin != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}

		SizeF pageSize;
		// When vkx() is true, the page size is the bounds' own size, so the width ratio comes out
		// as exactly 1.
		if (oox().vkx())
			pageSize = bounds.Size;
		else
			pageSize = oox().vko().Size;

		// Equal sizes give exactly 1 and avoid a division. For example, a page width of 202 over a
		// bounds width of 101 gives scaleX 2.
		float scaleX = pageSize.Width == bounds.Width ? 1f : pageSize.Width / bounds.Width;
		float scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : pageSize.Height / bounds.Height;
		PointF translation = PointF.Empty;
		// A negative origin coordinate is folded into that axis's scale. The translation moves
		// content back by the origin plus 2 on each axis, so an origin of (10,20) gives a
		// translation of (-8,-18).
		if (origin != PointF.Empty)
		{
			if (origin.X < 0f)
				scaleX = pageSize.Width + origin.X == bounds.Width ? 1f : (pageSize.Width + origin.X) / bounds.Width;
			if (origin.Y < 0f)
				scaleY = pageSize.Width + origin.Y == bounds.Height ? 1f : (pageSize.Height + origin.Y) / bounds.Height;
			translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
		}

		// Calls vkg with the translation and scale only when neither origin coordinate is
		// negative.
		if (origin.X >= 0f && origin.Y >= 0f)
			oox().vkg(translation, new SizeF(scaleX, scaleY));

		this.BeginPlayback();
	}

	private void BeginPlayback()
	{
		oox().vlk();
	}

	private void EndPlayback()
	{
		oox().vll();
	}

	/// <summary>
	/// Reads the destination and source rectangles at the ooo size and opens a container on the
	/// context, using the flags value as the unit. The container is stored under the id that
	/// follows. Like EndContainer, it returns at once when vkx() is true, so the two stay paired.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (oox().vkx())
			return;
		if (data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		int pointSize = ByteSizes.ooo;
		RectangleF destRect = ReadRectangleF(data, ref offset, pointSize);
		RectangleF srcRect = ReadRectangleF(data, ref offset, pointSize);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = oox().vkg(destRect, srcRect, unit);
		// PeekInt32 reads at the offset left after both rectangles and does not move it further.
		int id = PeekInt32(data, ref offset);
		Resources.__nd4735e3a265e16eee03f5971(id, (object)container);
	}

	/// <summary>
	/// Stores the container the same way BeginContainer does, but the container comes from vlf()
	/// and the id is the first int of the record.
	/// </summary>
	private void BeginContainerNoParams(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		GraphicsContainer container = oox().vlf();
		int offset = 0;
		int id = PeekInt32(data, ref offset);
		Resources.__nd4735e3a265e16eee03f5971(id, (object)container);
	}

	/// <summary>
	/// The whole record is one colour in B, G, R, A byte order, decoded by ReadColor.
	/// </summary>
	private void Clear(byte[] data)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		Color color = ReadColor(data, ref offset);
		oox().vkg(color);
	}

	/// <summary>
	/// The pen id is the low flag byte, and a missing or non-Pen object ends the record without
	/// drawing. Both angles are always read at the ooo size. Only the bounds rectangle follows the
	/// compressed-point bit in flags.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Pen pen = Resources.tod(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int pointSize = ByteSizes.ooo;
		int offset = 0;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		pointSize = GetPointSize(flags);
		RectangleF bounds = ReadRectangleF(data, ref offset, pointSize);
		oox().vkk(pen, bounds, startAngle, sweepAngle);
	}

	/// <summary>
	/// Layout: a point count at offset 0, then that many points at the size chosen by the flags.
	/// The count is checked by ReadPoints before the array is allocated.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Pen pen = Resources.tod(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int offset = 0;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		oox().vkm(pen, points);
	}

	/// <summary>
	/// Layout: tension, point count, then points. The fill mode passed on is always Winding,
	/// whatever the flags hold.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = Resources.tod(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.oom);
		offset += ByteSizes.oom;
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		PointF[] points = ReadPoints(data, ref offset, pointCount, GetPointSize(flags));
		LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
		oox().vkg(pen, points, tension, fillMode);
	}

	/// <summary>
	/// After the tension and the curve offset, one int is skipped before the point count. If the
	/// last pen read had a custom end cap, its path points go along as pathPoints; otherwise null
	/// is passed. The curve offset is truncated to an int, so 2.7 becomes 2.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Pen pen = Resources.tod(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.oom);
		offset += ByteSizes.oom;
		float curveOffset = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.oom);
		offset += ByteSizes.oom;
		offset += ByteSizes.oom;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		PointF[] pathPoints = null;
		if (this.currentPath != null)
			pathPoints = this.currentPath.PathPoints;
		oox().vkg(pen, points, pathPoints, (int)curveOffset, 1, tension);
	}

	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Pen pen = Resources.tod(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int offset = 0;
		int pointSize = GetPointSize(flags);
		RectangleF bounds = ReadRectangleF(data, ref offset, pointSize);
		oox().vkg(pen, bounds);
	}

	/// <summary>
	/// The image id comes from the low flag byte. The source unit is the second int, the source
	/// rectangle is read at the ooo size, and the destination rectangle at the size chosen by the
	/// flags. A bitmap is re-encoded through EncodeImage and reloaded, and that reloaded copy is
	/// disposed after the draw. When EncodeImage returns null, the stored image is drawn as it is.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		Image image = Resources.tod(GetObjectId(flags)) as Image;
		if (image == null)
			return;

		int offset = 0;
		int size = ByteSizes.oom;
		offset += size;
		GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		RectangleF srcRect = ReadRectangleF(data, ref offset, ByteSizes.ooo);
		RectangleF destRect = ReadRectangleF(data, ref offset, GetPointSize(flags));

		MemoryStream stream = EncodeImage(image);
		if (stream == null)
		{
			oox().vkg(image, destRect, srcRect, srcUnit);
			return;
		}

		Image encoded = Image.FromStream(stream);
		oox().vkg(encoded, destRect, srcRect, srcUnit);
		encoded.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// The first int is an image-attributes id. A negative id means no attributes, and an object
	/// that is not ImageAttributes also gives null. The point count follows the source rectangle,
	/// and the points are read at the size chosen by the flags.
	/// </summary>
	private void DrawImagePoints(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		Image image = Resources.tod(GetObjectId(flags)) as Image;
		if (image == null)
			return;

		int offset = 0;
		int size = ByteSizes.oom;
		int imageAttrID = BitConverter.ToInt32(data, offset);
		offset += size;
		ImageAttributes attributes = imageAttrID >= 0 ? Resources.tod(imageAttrID) as ImageAttributes : null;
		GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = ByteSizes.ooo;
		RectangleF srcRect = ReadRectangleF(data, ref offset, size);
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));

		// The re-encode path matches DrawImage: the stream and the reloaded image exist only for
		// this one draw call.
		MemoryStream stream = EncodeImage(image);
		if (stream == null)
		{
			oox().vkg(image, points, srcRect, srcUnit, attributes);
			return;
		}

		Image encoded = Image.FromStream(stream);
		oox().vkg(encoded, points, srcRect, srcUnit, attributes);
		encoded.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// Layout: point count, then points. The pen comes from the low flag byte, and the record is
	/// dropped when no Pen is stored there.
	/// </summary>
	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Pen pen = Resources.tod(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int offset = 0;
		int pointCount = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		PointF[] points = ReadPoints(data, ref offset, pointCount, GetPointSize(flags));
		oox().vkg(pen, points);
	}

	/// <summary>
	/// The pen id is the first int of the data, while the path id comes from the flags. Both
	/// objects must resolve to the right type, or nothing is drawn.
	/// </summary>
	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = Resources.tod(penId) as Pen;
		GraphicsPath path = Resources.tod(GetObjectId(flags)) as GraphicsPath;
		if (pen == null || path == null)
			return;

		oox().vkg(pen, path);
	}

	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Pen pen = Resources.tod(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int offset = 0;
		int pointSize = ByteSizes.ooo;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		pointSize = GetPointSize(flags);
		RectangleF bounds = ReadRectangleF(data, ref offset, pointSize);
		oox().vkg(pen, bounds, startAngle, sweepAngle);
	}

	/// <summary>
	/// The first int is the rectangle count. CheckCount requires count × 4 coordinates to fit
	/// before allocating, so an oversized count throws first. For example, a count of 2 with a
	/// point size of 4 needs 32 bytes after the offset.
	/// </summary>
	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Pen pen = Resources.tod(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int offset = 0;
		int dataSize = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		int pointSize = GetPointSize(flags);
		CheckCount(data, offset, dataSize, 4 * pointSize);
		RectangleF[] rects = new RectangleF[dataSize];
		int i = 0;
		while (i < dataSize)
		{
			RectangleF rect = ReadRectangleF(data, ref offset, pointSize);
			rects[i] = rect;
			i++;
		}
		oox().vkg(pen, rects);
	}

	/// <summary>
	/// The font comes from Resources.tob using the flag id. The brush is either an inline colour or
	/// a stored id. A format id follows (negative means none), then a character count, a layout
	/// rectangle at the ooo size, and UTF-16 text. The font may then be replaced by an embedded or
	/// fallback font before the text is drawn as a glyph path, a formatted string or a plain
	/// string.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		int pointSize = ByteSizes.ooo;
		bool usePath = false;
		Font font = Resources.tob(GetObjectId(flags));
		bool localBrush;
		// Must run before the format id is read. It consumes either four colour bytes or one int
		// id from the start, and every later field follows it.
		Brush brush = ReadBrush(data, ref offset, flags, out localBrush);
		// Resets the state that CreateEmbeddedFont sets with vkm(true), so each string record
		// starts from false.
		oox().vkm(false);

		int formatID = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		StringFormat format = formatID >= 0 ? Resources.tod(formatID) as StringFormat : null;

		int charCount = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		RectangleF layout = ReadRectangleF(data, ref offset, pointSize);
		// charCount counts UTF-16 code units, so twice as many bytes are decoded; 5 characters
		// read 10 bytes.
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, charCount * 2);
		string text = new string(chars);

		// Only text that FontHelper's check accepts, and that the PDF TrueType font built from the
		// current font reports it cannot render, goes through font replacement in this block.
		if (FontHelper.__ne7f6c011776e8db7cd330b54(text))
		{
			LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
			if (!pdfFont.GetLineInFont(text))
			{
				// A right-to-left format always takes the fallback font. CreateFallbackFont also
				// shifts the layout's Y so the baselines line up.
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					font = CreateFallbackFont(font, ref layout);
				}
				else if (font.Name.ToLower().Equals(""))
				{
					string fontKey = font.OriginalFontName.ToLowerInvariant();
					// Tries the name plus the style suffix from vkk first, then the bare name. The
					// fallback font is used only when vla() holds neither key.
					string styledKey = string.Concat(fontKey, oox().vkk(font.Style));
					if (oox().vla().Count > 0 && oox().vla().ContainsKey(styledKey))
						font = CreateEmbeddedFont(styledKey, font);
					else if (oox().vla().Count > 0 && oox().vla().ContainsKey(fontKey))
						font = CreateEmbeddedFont(fontKey, font);
					else
						font = CreateFallbackFont(font, ref layout);
				}
			}
			// Devanagari text is later drawn as a filled glyph path. Text that skipped this block
			// keeps usePath false.
			usePath = ContainsDevanagari(text);
		}

		if (font.Name.ToLower().Equals(""))
		{
			string fontKey = font.OriginalFontName.ToLowerInvariant();
			string styledKey = string.Concat(fontKey, oox().vkk(font.Style));
			if (oox().vla().Count > 0 && oox().vla().ContainsKey(styledKey))
			{
				font = CreateEmbeddedFont(styledKey, font);
			}
			else if (oox().vla().Count > 0 && oox().vla().ContainsKey(fontKey))
			{
				font = CreateEmbeddedFont(fontKey, font);
			}
			else
			{
				// The clone keeps the original metrics available for AdjustBaseline and measuring
				// after font is reassigned. The finally block disposes it even if measuring
				// throws.
				Font original = font.Clone() as Font;
				try
				{
					font = new Font("Arial Unicode MS", font.Size, font.Style);
					AdjustBaseline(original, font, ref layout);
					SizeF originalSize = MeasureString(text, original, (StringFormat)null);
					SizeF fallbackSize = MeasureString(text, font, (StringFormat)null);
					// When bold fallback text is more than 0.75 points wider than the original,
					// the size drops in 0.01 steps. It is re-measured after each step until the
					// gap is under 0.75.
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold && fallbackSize.Width - originalSize.Width > 0.75)
					{
						float fontSize = font.Size;
						while (fallbackSize.Width - originalSize.Width >= 0.75)
						{
							fontSize -= 0.01f;
							font = new Font(font.Name, fontSize, font.Style);
							fallbackSize = MeasureString(text, font, (StringFormat)null);
						}
					}
				}
				finally
				{
					if (original != null)
						original.Dispose();
				}
			}
		}

		// The first branch that applies wins: a glyph path for Devanagari, a formatted string when
		// a format exists, and a plain string otherwise. A layout with any NaN field draws nothing
		// in the last two branches.
		if (usePath)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
			oox().vkg(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && IsValidRect(layout))
		{
			oox().vkg(text, font, brush, layout, format);
		}
		else if (font != null && IsValidRect(layout))
		{
			if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(""))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						SizeF gdiSize = graphics.MeasureString(text, font);
						SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						// padding is the extra height GDI+ measurement adds beyond font.Height.
						// The loop grows the font in 0.5-point steps until the PDF-measured height
						// is at least the GDI+ height minus that padding.
						float padding = gdiSize.Height - font.Height;
						while (gdiSize.Height - padding > pdfSize.Height)
						{
							float fontSize = font.Size + 0.5f;
							font = new Font(font.Name, fontSize, font.Style);
							pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			oox().vkg(text, font, brush, layout);
		}

		// Only brushes made here from an inline colour are disposed. Brushes from the resource
		// table stay there for later records.
		if (localBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Builds a font from the first family of the collection that aghd() returns for the key, at
	/// the same size and style, and marks the context with vkm(true).
	/// </summary>
	private Font CreateEmbeddedFont(string key, Font font)
	{
		FontResource fontResource = oox().vla()[key];
		PrivateFontCollection collection = fontResource.aghd();
		Font embedded = new Font(collection.Families[0], font.Size, font.Style);
		oox().vkm(true);
		return embedded;
	}

	/// <summary>
	/// Swaps in a fixed fallback family at the same size and style and moves layout.Y by the
	/// baseline difference. The temporary clone is disposed before returning.
	/// </summary>
	private Font CreateFallbackFont(Font font, ref RectangleF layout)
	{
		Font original = font.Clone() as Font;
		Font fallback = new Font("Arial Unicode MS", font.Size, font.Style);
		AdjustBaseline(original, fallback, ref layout);
		original.Dispose();
		return fallback;
	}

	/// <summary>
	/// Returns SizeF.Empty for null or empty text. Measures on a 1×1 bitmap at 96 DPI with points
	/// as the page unit, in an effectively unbounded rectangle, with the whole text as one
	/// character range. A format created here is disposed; a caller's format stays open, but its
	/// measurable ranges are replaced.
	/// </summary>
	internal SizeF MeasureString(string text, Font font, StringFormat format)
	{
		if ((text == null) || (text.Length == 0))
		{
			return SizeF.Empty;
		}

		bool ownsFormat = false;
		CharacterRange[] characterRanges = new CharacterRange[] { new CharacterRange(0, text.Length) };
		RectangleF textBounds = default(RectangleF);
		if (format == null)
		{
			ownsFormat = true;
			format = CreateMeasureFormat();
		}
		format.SetMeasurableCharacterRanges(characterRanges);

		using (Bitmap fakeImage = new Bitmap(1, 1))
		{
			fakeImage.SetResolution(96.0f, 96.0f);
			using (Graphics factory = Graphics.FromImage(fakeImage))
			{
				factory.PageUnit = GraphicsUnit.Point;
				Region[] measureRegion = factory.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				textBounds = measureRegion[0].GetBounds(factory);
				// Adds the left inset twice so leading space counts on both sides. For example,
				// bounds X 1.5 and width 40 give width 43.
				textBounds.Width += 2 * textBounds.X;
				if (measureRegion != null)
				{
					measureRegion[0].Dispose();
				}
			}
		}

		if (ownsFormat)
		{
			format.Dispose();
		}
		return textBounds.Size;
	}

	/// <summary>
	/// Copies GenericTypographic so no extra padding is added, then measures trailing spaces and
	/// turns off clipping. This keeps the measured width to the text itself.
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
	/// Moves the rectangle's Y by the difference between each font's height times its vme/vmn
	/// ratio. For example, 12 × 0.8 = 9.6 against 12 × 0.9 = 10.8 moves Y up by 1.2.
	/// </summary>
	private void AdjustBaseline(Font fromFont, Font toFont, ref RectangleF fromRect)
	{
		LanvoDex.Graphics.PdfFontBase from = new LanvoDex.Graphics.PdfTrueTypeFont(fromFont);
		LanvoDex.Graphics.PdfFontBase to = new LanvoDex.Graphics.PdfTrueTypeFont(toFont);
		fromRect.Y += from.Height * (from.Metrics.vme / from.Metrics.vmn) -
					  to.Height * (to.Metrics.vme / to.Metrics.vmn);
	}

	/// <summary>
	/// After the brush, two ints are skipped, then comes the glyph count, the UTF-16 glyphs, and
	/// one point per glyph at the ooo size. Each glyph is drawn on its own in a zero-size rectangle
	/// whose top is the point's Y minus the font size in points.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = Resources.tob(GetObjectId(flags));
		int offset = 0;
		int pointSize = ByteSizes.ooo;
		bool localBrush;
		Brush brush = ReadBrush(data, ref offset, flags, out localBrush);
		offset += ByteSizes.oom;
		offset += ByteSizes.oom;
		int glyphCount = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, glyphCount * 2);
		offset += glyphCount * 2;

		foreach (char glyph in chars)
		{
			PointF position = ReadPoint(data, ref offset, pointSize);
			RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			oox().vkg(glyph.ToString(), font, brush, layout);
		}

		if (localBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Returns early under the same vkx() condition as BeginContainer. Otherwise it fetches the
	/// stored container with Resources.toe and passes it on, even when that gives null.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (oox().vkx())
			return;
		if(data == null)
			throw new ArgumentNullException("data");

		int id = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = Resources.toe(id) as GraphicsContainer;
		oox().vkg(container);
	}

	/// <summary>
	/// The fill mode comes from bit 0x2000 of the flags. The brush comes first, then the tension at
	/// the ooo size, then the point count and the points at the size chosen by the flags.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		float tension = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.ooo);
		offset += ByteSizes.ooo;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		int pointSize = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, pointSize);
		oox().vkg(brush, points, fillMode, tension);
	}

	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		int pointSize = GetPointSize(flags);
		RectangleF bounds = ReadRectangleF(data, ref offset, pointSize);
		oox().vkg(brush, bounds);
	}

	/// <summary>
	/// The brush is read even when the path id does not resolve to a GraphicsPath, in which case
	/// nothing is drawn.
	/// </summary>
	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		GraphicsPath path = Resources.tod(GetObjectId(flags)) as GraphicsPath;
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		if (path == null)
			return;

		oox().vkg(brush, path);
	}

	/// <summary>
	/// Layout matches DrawPie except that a brush comes first. The bounds go to vkg as four
	/// separate floats.
	/// </summary>
	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		int pointSize = ByteSizes.ooo;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		pointSize = GetPointSize(flags);
		RectangleF bounds = ReadRectangleF(data, ref offset, pointSize);
		oox().vkg(brush, bounds.X, bounds.Y, bounds.Width, bounds.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// Layout: brush, point count, points. The point size follows the compressed bit in the flags.
	/// </summary>
	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		int pointSize = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, pointSize);
		oox().vkg(brush, points);
	}

	/// <summary>
	/// Reads the brush, then a rectangle count checked against the remaining bytes, then the
	/// rectangles. While isSupported is still true, a brush that is not a SolidBrush, or whose R, G
	/// or B is 255, sets isSupported to false and draws nothing for this record. After that the
	/// test no longer runs.
	/// </summary>
	private void FillRects(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);

		int dataSize = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;

		int pointSize = GetPointSize(flags);
		CheckCount(data, offset, dataSize, 4 * pointSize);
		RectangleF[] rects = new RectangleF[dataSize];
		int i = 0;
		while (i < dataSize)
		{
			RectangleF rect = ReadRectangleF(data, ref offset, pointSize);
			rects[i] = rect;
			i++;
		}

		if (this.isSupported)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				this.isSupported = false;
				return;
			}
		}

		oox().vkg(brush, rects);
	}

	/// <summary>
	/// The brush is read first and the region id comes from the flags. A missing or non-Region
	/// object draws nothing.
	/// </summary>
	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		Region region = Resources.tod(GetObjectId(flags)) as Region;
		if (region == null)
			return;

		oox().vkg(brush, region);
	}

	/// <summary>
	/// Six floats form the matrix. Bit 0x2000 of the flags chooses whether it is appended or
	/// prepended to the world transform.
	/// </summary>
	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		Matrix transform = ReadMatrix(data, ref offset, ByteSizes.ooo);
		MatrixOrder order = GetMatrixOrder(flags);
		oox().vkg(transform, order);
	}

	/// <summary>
	/// The object type is kept as flags &amp; 0xFF00 without shifting, and the id as the low byte.
	/// For example, flags 0x0305 give type 0x0300 and id 5. Unknown types and null results store
	/// nothing, so an earlier object under that id stays.
	/// </summary>
	private void ReadObject(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		ObjectType type = (ObjectType)(flags & 0xFF00);
		int id = GetObjectId(flags);
		int offset = 0;
		object value = null;
		switch (type)
		{
			case ObjectType.Brush:
				value = ReadBrushObject(data, ref offset);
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
			Resources.toc(id, value);
	}

	/// <summary>
	/// Reads dx and dy at the ooo size and passes both to the context's clip offset.
	/// </summary>
	private void OffsetClip(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		int pointSize = ByteSizes.ooo;
		float dx = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		float dy = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		oox().vkg(dx, dy);
	}

	private void ResetClip(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		oox().vlg();
	}

	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		oox().vlh();
	}

	/// <summary>
	/// The first int is the id used by Save. A missing or non-GraphicsState entry becomes null,
	/// which is still passed to vkg.
	/// </summary>
	private void Restore(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int id = BitConverter.ToInt32(data, 0);
		GraphicsState state = Resources.toe(id) as GraphicsState;
		oox().vkg(state);
	}

	private void RotateWorldTransform(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		float angle = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.ooo);
		MatrixOrder order = GetMatrixOrder(flags);
		oox().vkg(angle, order);
	}

	/// <summary>
	/// Stores the handle returned by vli() under the record's first int, so Restore can pass it
	/// back later.
	/// </summary>
	private void Save(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int id = BitConverter.ToInt32(data, 0);
		Resources.__nd4735e3a265e16eee03f5971(id, (object)oox().vli());
	}

	/// <summary>
	/// Reads the x and y factors at the ooo size. Bit 0x2000 of the flags picks Append or Prepend.
	/// </summary>
	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		int offset = 0, pointSize = ByteSizes.ooo;
		float scaleX = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		float scaleY = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		MatrixOrder order = GetMatrixOrder(flags);
		oox().vkk(scaleX, scaleY, order);
	}

	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");
	}

	/// <summary>
	/// The combine mode comes from bits 8–15 of the flags and the path id from bits 0–7. The path
	/// fetched from the table is disposed in finally after it is applied.
	/// </summary>
	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		CombineMode mode = GetCombineMode(flags);
		GraphicsPath path = Resources.tod(GetObjectId(flags)) as GraphicsPath;
		try
		{
			if (path != null)
			{
				oox().vkg(path, mode);
			}
		}
		finally
		{
			if (path != null)
			{
				path.Dispose();
			}
		}
	}

	/// <summary>
	/// The rectangle is always read at the ooo size. The combine mode comes from bits 8–15 of the
	/// flags.
	/// </summary>
	private void SetClipRect(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		RectangleF rect = ReadRectangleF(data, ref offset, ByteSizes.ooo);
		CombineMode mode = GetCombineMode(flags);
		oox().vkg(rect, mode);
	}

	/// <summary>
	/// A region that is missing, or empty when tested with the object Resources.tob() returns,
	/// leaves the clip unchanged.
	/// </summary>
	private void SetClipRegion(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		CombineMode mode = GetCombineMode(flags);
		Region region = Resources.tod(GetObjectId(flags)) as Region;
		if (region == null)
			return;
		if (region.IsEmpty(Resources.tob()))
			return;

		oox().vkg(region, mode);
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
	/// The unit comes straight from the flags, and a unit of 0 returns without change. Every unit
	/// other than Point becomes Pixel. The new value is vks() × scale, so vks 1 with scale 2 gives
	/// 2.
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if ((int)unit == 0)
			return;

		GraphicsContext context = oox();
		context.vkk(unit == GraphicsUnit.Point ? GraphicsUnit.Point : GraphicsUnit.Pixel);
		oox().vkg(oox().vks() * scale);
	}

	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// Reads two ints for x and y and passes them to the context as a Point.
	/// </summary>
	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int offset = 0;
		int x = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		int y = BitConverter.ToInt32(data, offset);
		oox().vkg(new Point(x, y));
	}

	private void SetTextContrast(int flags)
	{
	}

	/// <summary>
	/// Casts the flags value directly to TextRenderingHint and sets it on the object returned by
	/// vkp().
	/// </summary>
	private void SetTextRenderingHint(int flags)
	{
		TextRenderingHint hint = (TextRenderingHint)(flags);
		oox().vkp().TextRenderingHint = hint;
	}

	/// <summary>
	/// Reads six floats and replaces the world transform through vkk. Nothing is combined with the
	/// old transform.
	/// </summary>
	private void SetWorldTransform(byte[] data)
	{
		int offset = 0;
		Matrix transform = ReadMatrix(data, ref offset, ByteSizes.ooo);
		oox().vkk(transform);
	}

	/// <summary>
	/// Reads the x and y offsets at the ooo size. Bit 0x2000 of the flags picks Append or Prepend.
	/// </summary>
	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		int offset = 0, pointSize = ByteSizes.ooo;
		float offsetX = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		float offsetY = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		MatrixOrder order = GetMatrixOrder(flags);
		oox().vkg(offsetX, offsetY, order);
	}

	/// <summary>
	/// Resets currentPath first, so a cap path from an earlier pen does not reach DrawCurve. Each
	/// optional field is present only when its penFlags bit is set, and the fields must be read in
	/// this fixed order because each one moves the offset. The pen starts with Color.Empty; its
	/// colour comes from the brush read at the end.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		this.currentPath = null;
		// version is kept because the custom end-cap branch searches forward for this same value.
		int version = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		offset += ByteSizes.oom;
		int pointSize = ByteSizes.ooo;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		offset += ByteSizes.oom;
		float width = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		Pen pen = new Pen(Color.Empty, width);

		if ((penFlags & PenFlags.Transform) != 0)
		{
			Matrix transform = ReadMatrix(data, ref offset, ByteSizes.ooo);
			pen.Transform = transform;
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			LineCap startCap = (LineCap)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
			pen.StartCap = startCap;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
			pen.EndCap = endCap;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			LineJoin lineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
			pen.LineJoin = lineJoin;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, offset);
			offset += ByteSizes.ooo;
			pen.MiterLimit = miterLimit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
			pen.DashStyle = dashStyle;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
			pen.DashCap = dashCap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, offset);
			offset += ByteSizes.ooo;
			pen.DashOffset = dashOffset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			float[] pattern = ReadFloatArray(data, ref offset, ByteSizes.ooo);
			pen.DashPattern = pattern;
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			PenAlignment penAlignment = (PenAlignment)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
			pen.Alignment = penAlignment;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			float[] compoundArray = ReadFloatArray(data, ref offset, ByteSizes.ooo);
			pen.CompoundArray = compoundArray;
		}
		// Custom start-cap data is skipped using its size prefix and is not applied to the pen.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int customStartCapSize = BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
			offset += customStartCapSize;
		}
		// Skips four ints and reads the end-cap style. It then steps forward one int at a time
		// until it finds an int equal to the pen's version. The cap path read from there is copied
		// into currentPath.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			offset += ByteSizes.oom;
			offset += ByteSizes.oom;
			offset += ByteSizes.oom;
			offset += ByteSizes.oom;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker;
			do
			{
				offset += ByteSizes.oom;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);

			GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
			this.currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}

		Brush brush = ReadBrushObject(data, ref offset);
		pen.Brush = brush;
		return pen;
	}

	/// <summary>
	/// Skips one int, reads the count, skips another int, then reads that many points and count
	/// type bytes. The point size is chosen by the flags passed in.
	/// </summary>
	private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
	{
		offset += ByteSizes.oom;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		offset += ByteSizes.oom;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		GraphicsPath path = new GraphicsPath(points, types);
		offset += count;
		return path;
	}

	/// <summary>
	/// Returns null for format 0. A bitmap with nonzero width, height and stride is rebuilt from
	/// raw pixels. Other bitmaps use all remaining bytes as an encoded image, and a metafile reads
	/// its own byte length. Encoded data goes through Image.FromStream.
	/// </summary>
	private Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		offset += ByteSizes.oom;
		int size = ByteSizes.oom;
		Image image = null;
		ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
		offset += size;
		if ((int)format == 0)
			return image;

		bool isRaw = false;
		int length = 0;
		if (format == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, offset);
			offset += size;
			int height = BitConverter.ToInt32(data, offset);
			offset += size;
			int stride = BitConverter.ToInt32(data, offset);
			offset += size;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
			offset += size;
			isRaw = width != 0 && height != 0 && stride != 0;
			offset += ByteSizes.oom;
			if (isRaw)
			{
				// Negative sizes throw. CheckCount then makes sure height × stride bytes remain
				// before any allocation.
				if (width < 0 || height < 0 || stride < 0)
					throw new ArgumentOutOfRangeException("data");
				CheckCount(data, offset, height, stride);
				length = stride * height;
				byte[] pixels = new byte[length];
				Array.Copy(data, offset, pixels, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				// Each row copies the smaller of the two strides, so neither buffer is overrun. A
				// stride of 12 against a locked stride of 16 copies 12 bytes per row.
				int rowBytes = Math.Min(stride, Math.Abs(bitmapData.Stride));
				for (int y = 0; y < height; y++)
				{
					IntPtr row = new IntPtr(bitmapData.Scan0.ToInt64() + (long)y * bitmapData.Stride);
					Marshal.Copy(pixels, y * stride, row, rowBytes);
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
			offset += ByteSizes.oom;
			length = BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
		}

		if (isRaw)
			return image;

		// The stream is left open because an Image loaded with FromStream keeps reading from it
		// for the image's lifetime.
		MemoryStream stream = new MemoryStream(data, offset, length);
		image = Image.FromStream(stream);
		return image;
	}

	/// <summary>
	/// Skips one int, then reads the point count and the path flags. The flags set both the fill
	/// mode and the point size. Type bytes follow the points and are padded to a multiple of 4. A
	/// count of zero or less yields an empty path.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		offset += ByteSizes.oom;
		GraphicsPath path = null;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		FillMode fill = GetFillMode(pathFlags);

		if (count > 0)
		{
			int pointSize = GetPointSize(pathFlags);
			PointF[] points = ReadPoints(data, ref offset, count, pointSize);
			byte[] types = new byte[count];
			Array.Copy(data, offset, types, 0, count);
			path = new GraphicsPath(points, types);
			offset += count;

			// For example, 5 type bytes give a remainder of 1, so 3 padding bytes are skipped and
			// the next field starts aligned.
			int divState = count % 4;
			if (divState > 0)
			{
				offset += 4 - divState;
			}
		}
		else
		{
			path = new GraphicsPath();
		}

		path.FillMode = fill;
		return path;
	}

	/// <summary>
	/// The child count is halved to get the number of combine operations. The operations are stored
	/// in reverse, so reading A then B gives [B, A]. The root node is read next, and then each
	/// child node is combined in that stored order. Playback stops early once the offset reaches
	/// the end of the data.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Region region = null;
		offset += ByteSizes.oom;
		int size = ByteSizes.oom;
		int childCount = BitConverter.ToInt32(data, offset);
		offset += size;
		childCount /= 2;
		CheckCount(data, offset, childCount, size);

		CombineMode[] childOperations = new CombineMode[childCount];
		for (int i = 0; i < childCount; i++)
		{
			CombineMode op = (CombineMode)BitConverter.ToInt32(data, offset);
			offset += size;
			childOperations[(childOperations.Length - 1) - i] = op;
		}

		region = ReadRegionNode(data, ref offset, size);
		if (offset >= data.Length)
			return region;
		if (childOperations.Length <= 0)
			return region;

		for (int i = 0; i < childOperations.Length; i++)
		{
			if (offset >= data.Length)
				return region;

			CombineMode op = childOperations[i];
			Region child = ReadRegionNode(data, ref offset, size);
			region = CombineRegion(region, child, op);
		}
		return region;
	}

	/// <summary>
	/// The em size is divided by vks(), so with vks 2 an em size of 24 becomes 12. One int is
	/// skipped after the style. The name length counts UTF-16 units and is doubled into a byte
	/// count by the shift.
	/// </summary>
	private Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		offset += ByteSizes.oom;
		int pointSize = ByteSizes.ooo;
		float emSize = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;
		emSize /= oox().vks();

		GraphicsUnit gu = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;

		FontStyle fs = (FontStyle)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		offset += ByteSizes.oom;

		int length = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;

		int byteCount = length << 1;
		char[] buffer = System.Text.Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;

		string typeface = new string(buffer);
		return new Font(typeface, emSize, fs, gu);
	}

	/// <summary>
	/// Flags, alignments, digit substitution, hotkey prefix and trimming are read in a fixed order.
	/// Only the low 16 bits of the digit-substitution language are used. Tab stops and character
	/// ranges follow, each checked against the remaining bytes first.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		offset += ByteSizes.oom;
		int pointSize = ByteSizes.oom;

		int flags = BitConverter.ToInt32(data, offset);
		offset += pointSize;
		StringFormat format = new StringFormat((StringFormatFlags)flags);
		offset += pointSize;

		StringAlignment alignment = (StringAlignment)BitConverter.ToInt32(data, offset);
		offset += pointSize;
		format.Alignment = alignment;

		StringAlignment lineAlignment = (StringAlignment)BitConverter.ToInt32(data, offset);
		offset += pointSize;
		format.LineAlignment = lineAlignment;

		StringDigitSubstitute digitSub = (StringDigitSubstitute)BitConverter.ToInt32(data, offset);
		offset += pointSize;
		int digitSubLanguageID = BitConverter.ToInt32(data, offset) & 0xFFFF;
		offset += pointSize;
		format.SetDigitSubstitution(digitSubLanguageID, digitSub);

		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += ByteSizes.ooo;

		HotkeyPrefix hotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, offset);
		offset += pointSize;
		format.HotkeyPrefix = hotkeyPrefix;

		offset += 12;

		StringTrimming trim = (StringTrimming)BitConverter.ToInt32(data, offset);
		offset += pointSize;
		format.Trimming = trim;

		int tabStopCount = BitConverter.ToInt32(data, offset);
		offset += pointSize;

		int rangeCount = BitConverter.ToInt32(data, offset);
		offset += pointSize;

		if (tabStopCount > 0)
		{
			CheckCount(data, offset, tabStopCount, ByteSizes.ooo);
			float[] tabStops = new float[tabStopCount];
			for (int i = 0; i < tabStopCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, offset);
				offset += ByteSizes.ooo;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CheckCount(data, offset, rangeCount, 2 * ByteSizes.oom);
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += ByteSizes.oom;
				int second = BitConverter.ToInt32(data, offset);
				offset += ByteSizes.oom;
				// Each range is stored as a start and an end and converted to a start and a
				// length, so (3,8) becomes start 3, length 5.
				ranges[i] = new CharacterRange(first, second - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	/// <summary>
	/// Skips one int, then chooses a reader by brush type. An unknown type returns null, so
	/// ReadObject stores nothing for it.
	/// </summary>
	private Brush ReadBrushObject(byte[] data, ref int offset)
	{
		offset += ByteSizes.oom;
		BrushType type = (BrushType)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;

		Brush brush = null;
		switch (type)
		{
			case BrushType.SolidBrush:
				Color color = ReadColor(data, ref offset);
				brush = new SolidBrush(color);
				break;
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
	/// Reads the hatch style, then the foreground and background colours in the same 4-byte layout
	/// as ReadColor.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		int pointSize = ByteSizes.oom;
		HatchStyle hatchStyle = (HatchStyle)BitConverter.ToInt32(data, offset);
		offset += pointSize;

		Color fore = ReadColor(data, ref offset);
		Color back = ReadColor(data, ref offset);
		HatchBrush hatch = new HatchBrush(hatchStyle, fore, back);
		return hatch;
	}

	/// <summary>
	/// Reads four colours but uses only the first two as the gradient ends. Blend is reset before
	/// the optional parts. Flag bit 2 adds a matrix and bit 8 a blend. Bit 4 adds a colour blend
	/// only if bytes remain, and bit 128 turns on gamma correction.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int colorCount = 4;
		GradientBrushFlags flags = ReadGradientBrushFlags(data, ref offset);
		WrapMode wrap = ReadWrapMode(data, ref offset);
		int pointSize = ByteSizes.ooo;
		RectangleF bounds = ReadRectangleF(data, ref offset, pointSize);

		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; ++i)
		{
			colors[i] = ReadColor(data, ref offset);
		}

		LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, colors[0], colors[1], 0f);
		linearGradientBrush.Blend = new Blend();
		linearGradientBrush.WrapMode = wrap;

		if (((int)flags & 2) > 0)
		{
			Matrix matrix = ReadMatrix(data, ref offset, pointSize);
			linearGradientBrush.Transform = matrix;
		}

		if (((int)flags & 8) > 0)
		{
			float[] relativePositions;
			float[] blendFactors;
			offset = ReadBlendArray(data, offset, ByteSizes.ooo, out relativePositions, out blendFactors);

			Blend blend = new Blend();
			blend.Factors = blendFactors;
			blend.Positions = relativePositions;
			linearGradientBrush.Blend = blend;
		}

		if (((int)flags & 4) > 0 && offset < data.Length)
		{
			ColorBlend colorBlend = ReadColorBlend(data, ref offset, ByteSizes.ooo);
			linearGradientBrush.InterpolationColors = colorBlend;
		}
		linearGradientBrush.GammaCorrection = (((int)flags & 128) > 0);

		return linearGradientBrush;
	}

	/// <summary>
	/// Reads the centre colour, the centre point and the surround colours (CheckCount allows 4
	/// bytes each), skips one int, then reads the boundary path. The optional matrix, blend, colour
	/// blend and focus scales follow only when their flags are set.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		GradientBrushFlags flags = ReadGradientBrushFlags(data, ref offset);
		WrapMode wrap = ReadWrapMode(data, ref offset);
		Color center = ReadColor(data, ref offset);
		PointF focus = ReadPoint(data, ref offset, ByteSizes.ooo);

		int colorCount = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		CheckCount(data, offset, colorCount, 4);

		Color[] surroundColors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			surroundColors[i] = ReadColor(data, ref offset);
		}

		offset += ByteSizes.oom;

		GraphicsPath path = ReadPath(data, ref offset);
		PathGradientBrush pGBrush = new PathGradientBrush(path.PathPoints, wrap);
		pGBrush.CenterColor = center;
		pGBrush.CenterPoint = focus;
		pGBrush.SurroundColors = surroundColors;
		pGBrush.Blend = new Blend();

		if ((flags & GradientBrushFlags.Matrix) != 0)
		{
			Matrix matrix = ReadMatrix(data, ref offset, ByteSizes.ooo);
			pGBrush.Transform = matrix;
		}

		if ((flags & GradientBrushFlags.Blend) != 0)
		{
			float[] relativePositions;
			float[] blendFactors;
			offset = ReadBlendArray(data, offset, ByteSizes.ooo, out relativePositions, out blendFactors);

			Blend blend = new Blend();
			blend.Factors = blendFactors;
			blend.Positions = relativePositions;
			pGBrush.Blend = blend;
		}

		if ((flags & GradientBrushFlags.ColorBlend) != 0)
		{
			ColorBlend colorBlend = ReadColorBlend(data, ref offset, ByteSizes.ooo);
			pGBrush.InterpolationColors = colorBlend;
		}

		if ((flags & GradientBrushFlags.FocusScales) != 0)
		{
			offset += ByteSizes.oom;
			PointF focusScales = ReadPoint(data, ref offset, ByteSizes.ooo);
			pGBrush.FocusScales = focusScales;
		}

		return pGBrush;
	}

	/// <summary>
	/// Bit 0x02 of the first int means a transform comes after the wrap mode. The image comes last,
	/// read by ReadImage, which skips its own leading int.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		int brushFlags = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;

		bool hasTransform = ((brushFlags & 0x02) != 0);
		WrapMode wrap = ReadWrapMode(data, ref offset);
		Matrix transform = null;

		if (hasTransform)
		{
			transform = ReadMatrix(data, ref offset, ByteSizes.ooo);
		}

		Image image = ReadImage(data, ref offset);
		TextureBrush texBrush = new TextureBrush(image, wrap);
		if (hasTransform)
		{
			texBrush.Transform = transform;
		}
		return texBrush;
	}

	/// <summary>
	/// Bit 0x4000 of the flags chooses the compressed size oon; otherwise coordinates are read at
	/// the ooo size.
	/// </summary>
	private int GetPointSize(int flags)
	{
		if ((flags & 0x4000) != 0)
			return ByteSizes.oon;
		return ByteSizes.ooo;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		WrapMode wrap = (WrapMode)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		return wrap;
	}

	private GradientBrushFlags ReadGradientBrushFlags(byte[] data, ref int offset)
	{
		GradientBrushFlags flags = (GradientBrushFlags)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		return flags;
	}

	/// <summary>
	/// Positions and factors are stored as two separate runs. Array.Sort reorders them as pairs, so
	/// each factor follows its position. For example, positions (1,0) with factors (0.2,0.8) become
	/// (0,1) and (0.8,0.2). Returns the new offset instead of using ref.
	/// </summary>
	private int ReadBlendArray(byte[] data, int offset, int pointSize,
		out float[] relativePositions, out float[] blendFactors)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		CheckCount(data, offset, count, 2 * pointSize);

		relativePositions = new float[count];
		blendFactors = new float[count];

		for (int i = 0; i < count; i++)
		{
			relativePositions[i] = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
			offset += pointSize;
		}
		for (int i = 0; i < count; i++)
		{
			blendFactors[i] = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
			offset += pointSize;
		}
		Array.Sort<float, float>(relativePositions, blendFactors);
		return offset;
	}

	/// <summary>
	/// CheckCount allows pointSize + 4 bytes per entry: one position and one colour. The positions
	/// and colours are then sorted together by position, as ReadBlendArray does.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int offset, int pointSize)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		CheckCount(data, offset, count, pointSize + 4);

		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			float position = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
			offset += pointSize;
			positions[i] = position;
		}

		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = ReadColor(data, ref offset);
		}

		ColorBlend blend = new ColorBlend(count);
		Array.Sort<float, Color>(positions, colors);
		blend.Positions = positions;
		blend.Colors = colors;
		return blend;
	}

	/// <summary>
	/// Throws when the offset is outside the array or count × elementSize exceeds the bytes left.
	/// The multiply is done as long so it cannot overflow. For example, count 3 and size 8 at
	/// offset 10 of 30 needs 24 bytes but only 20 remain, so it throws.
	/// </summary>
	private void CheckCount(byte[] data, int offset, int count, int elementSize)
	{
		if (count < 0 || offset < 0 || offset > data.Length
			|| (long)count * elementSize > data.Length - offset)
			throw new ArgumentOutOfRangeException("count");
	}

	/// <summary>
	/// Checks the whole run of 2 × pointSize bytes per point before allocating, so a bad count
	/// fails before the array is created.
	/// </summary>
	private PointF[] ReadPoints(byte[] data, ref int offset, int count, int pointSize)
	{
		CheckCount(data, offset, count, 2 * pointSize);
		PointF[] ps = new PointF[count];
		for(int i = 0; i < count; i ++)
		{
			ps[i] = ReadPoint(data, ref offset, pointSize);
		}
		return ps;
	}

	private PointF ReadPoint(byte[] data, ref int offset, int pointSize)
	{
		float x = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;

		float y = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;

		return new PointF(x, y);
	}

	private RectangleF ReadRectangleF(byte[] data, ref int offset, int pointSize)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		float x = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;

		float y = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;

		float width = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;

		float height = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
		offset += pointSize;

		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Reads at the offset without moving it, even though the offset is passed by ref.
	/// </summary>
	private int PeekInt32(byte[] data, ref int offset)
	{
		return BitConverter.ToInt32(data, offset);
	}

	/// <summary>
	/// Bytes are stored as B, G, R, A. For example, 0x10 0x20 0x30 0xFF gives A 255, R 0x30, G
	/// 0x20, B 0x10.
	/// </summary>
	private Color ReadColor(byte[] data, ref int offset)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		byte a, r, g, b;

		b = data[offset]; offset += 1;
		g = data[offset]; offset += 1;
		r = data[offset]; offset += 1;
		a = data[offset]; offset += 1;

		return Color.FromArgb(a, r, g, b);
	}

	private Matrix ReadTransformMatrix(byte[] data, ref int offset, int pointSize)
	{
		return ReadMatrix(data, ref offset, pointSize);
	}

	/// <summary>
	/// Reads six floats in the order m11, m12, m21, m22, dx, dy and passes them to the Matrix
	/// constructor in that order.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int offset, int pointSize)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		float[] matrix = new float[6];
		for(int i = 0; i < matrix.Length; i++)
		{
			float x = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
			offset += pointSize;

			matrix[i] = x;
		}

		return new Matrix(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]);
	}

	/// <summary>
	/// Takes bits 8–15 of the flags, so 0x0105 gives mode 1 while the low byte 5 stays the object
	/// id.
	/// </summary>
	private CombineMode GetCombineMode(int flags)
	{
		int index = ((flags >> 8) & 0xFF);
		return (CombineMode)index;
	}

	private MatrixOrder GetMatrixOrder(int flags)
	{
		return ((flags & 0x2000) != 0 ? MatrixOrder.Append : MatrixOrder.Prepend);
	}

	/// <summary>
	/// The count comes first and is checked against pointSize bytes per element before the floats
	/// are read.
	/// </summary>
	private float[] ReadFloatArray(byte[] data, ref int offset, int pointSize)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;
		CheckCount(data, offset, count, pointSize);

		float[] extents = new float[count];

		for(int i = 0; i < count; i++)
		{
			float extent = __n4a44dc15364204a80fe80e90(data, offset, pointSize);
			offset += pointSize;

			extents[i] = extent;
		}

		return extents;
	}

	/// <summary>
	/// Skips one int in front of the path, then hands off to ReadPath, which reads its own header.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int pointSize)
	{
		if(data == null)
			throw new ArgumentNullException("data");

		offset += ByteSizes.oom;
		return ReadPath(data, ref offset);
	}

	/// <summary>
	/// An unknown init state returns null. CombineRegion then throws on a null child, and
	/// EnumerateRecord swallows that exception.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int offset, int pointSize)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Region region = null;
		ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.oom;

		switch(state)
		{
			case ObjectRegionInitState.Rectangle:
				RectangleF r = ReadRectangleF(data, ref offset, pointSize);
				region = new Region(r);
				break;
			case ObjectRegionInitState.GraphpicsPath:
				GraphicsPath path = ReadRegionPath(data, ref offset, pointSize);
				if (path != null)
					region = new Region(path);
				break;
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
	/// Replace returns a clone of the child. The other modes change region in place and return the
	/// same instance.
	/// </summary>
	private Region CombineRegion(Region region, Region child, CombineMode op)
	{
		if (region == null)
			throw new ArgumentNullException("region");
		if (child == null)
			throw new ArgumentNullException("child");

		switch (op)
		{
			case CombineMode.Replace:
				region = child.Clone();
				break;
			case CombineMode.Intersect:
				region.Intersect(child);
				break;
			case CombineMode.Union:
				region.Union(child);
				break;
			case CombineMode.Xor:
				region.Xor(child);
				break;
			case CombineMode.Exclude:
				region.Exclude(child);
				break;
			case CombineMode.Complement:
				region.Complement(child);
				break;
		}
		return region;
	}

	/// <summary>
	/// The object id is the low byte of the flags, so 0x8005 gives 5.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 0xFF;
	}

	/// <summary>
	/// Bit 0x8000 of the flags means the brush is an inline colour instead of a table id.
	/// </summary>
	private bool IsColorBrush(int flags)
	{
		return (flags & 0x8000) > 0;
	}

	/// <summary>
	/// Bit 0x2000 selects Winding; without it the fill mode is Alternate.
	/// </summary>
	private FillMode GetFillMode(int flag)
	{
		if ((flag & 0x2000) != 0)
			return FillMode.Winding;
		return FillMode.Alternate;
	}

	/// <summary>
	/// An inline colour consumes four bytes, and an id consumes one int taken from Resources.toc.
	/// Either way the offset ends just after the brush field.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset, int flags)
	{
		Brush brush;
		if (IsColorBrush(flags))
		{
			Color color = ReadColor(data, ref offset);
			brush = new SolidBrush(color);
		}
		else
		{
			int id = BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
			brush = Resources.toc(id);
		}
		return brush;
	}

	/// <summary>
	/// localBrush tells the caller whether the brush was created here and must be disposed, or came
	/// from the shared table.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool localBrush)
	{
		Brush brush;
		if (IsColorBrush(flags))
		{
			Color color = ReadColor(data, ref offset);
			brush = new SolidBrush(color);
			localBrush = true;
		}
		else
		{
			int id = BitConverter.ToInt32(data, offset);
			offset += ByteSizes.oom;
			brush = Resources.toc(id);
			localBrush = false;
		}
		return brush;
	}

	/// <summary>
	/// Reads four ints in x, y, width, height order. PlayEmfHeader uses it for the header bounds.
	/// </summary>
	private Rectangle ReadRectangle(byte[] data, ref int offset)
	{
		int pointSize = ByteSizes.oom;

		int x = BitConverter.ToInt32(data, offset);
		offset += pointSize;

		int y = BitConverter.ToInt32(data, offset);
		offset += pointSize;

		int width = BitConverter.ToInt32(data, offset);
		offset += pointSize;

		int height = BitConverter.ToInt32(data, offset);
		offset += pointSize;

		return new Rectangle(x, y, width, height);
	}

	/// <summary>
	/// A GetDC record in a metafile that is not EmfPlusDual turns on pass-through and returns.
	/// While pass-through is on, each plain EMF record also goes to the base overload. The first
	/// record outside that range turns it off.
	/// </summary>
	private void FilterRecord(EmfPlusRecordType recordType, int flags,
		int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC
			&& __n6b51d431df5d7f141cbececc() != System.Drawing.Imaging.MetafileType.EmfPlusDual)
		{
			this.playEmfRecords = true;
			return;
		}

		if (!this.playEmfRecords)
			return;

		// The range 1 to 122 matches EmfMin to EmfMax in EmfPlusRecordType, the part of the enum
		// used for plain EMF records.
		bool isEmfRecord = (int)recordType >= 1 && (int)recordType <= 122;
		if (isEmfRecord)
		{
			__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, recordData, callbackData);
		}
		else
		{
			this.playEmfRecords = false;
		}
	}

	/// <summary>
	/// Rejects only rectangles with a NaN field. Zero or negative sizes still pass.
	/// </summary>
	private bool IsValidRect(RectangleF rect)
	{
		if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
			return false;
		return !float.IsNaN(rect.Height);
	}

	/// <summary>
	/// Returns null for null input, for images that are not Bitmap, and for bitmaps already in PNG
	/// format. It also returns null when no encoder matches the MimeType test or when saving
	/// throws. Otherwise the caller receives a stream written at quality 100 and must dispose it.
	/// </summary>
	private MemoryStream EncodeImage(Image image)
	{
		if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
			return null;

		MemoryStream stream = new MemoryStream();
		EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = quality;

		ImageCodecInfo codec = null;
		foreach (ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders())
		{
			if (encoder.MimeType == "")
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
		}
		return stream;
	}

	/// <summary>
	/// Looks for any UTF-16 unit in the Devanagari block U+0900 to U+097F and returns at the first
	/// one found. Empty text gives false.
	/// </summary>
	private bool ContainsDevanagari(string value)
	{
		foreach (char c in value)
		{
			if (c >= 0x0900 && c <= 0x097F)
				return true;
		}

		return false;
	}
}

/*
 * Replays a GDI+ metafile onto a PDF canvas. Each record arrives from metafile enumeration, its
 * payload is copied into a managed buffer, and a handler chosen by record type decodes the bytes
 * and issues the matching Canvas call. Object records (paths, brushes, pens, regions, images,
 * fonts, string formats) become System.Drawing objects stored in a lazily created ObjectCache
 * under the key in the low byte of the flags. Drawing, clipping and state records later look them
 * up by that key, and Save and container records push canvas state into the same cache under their
 * own index. The EMF header handler sets the viewport and initializes the canvas, and both
 * end-of-file records finish it; pen decoding leaves a custom end-cap path in shared state that
 * the curve handler reads.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Canvas, PageUnit, PageScale, PlayRecord and ReadFloat are not declared here and come from the
/// base chain; this class adds the record callback and the payload decoders.
/// </summary>
internal class MetafilePdfRenderer : EmfTextRenderer
{
	/// <summary>
	/// Holds decoded objects and saved states, keyed by the record's index. It stays null until
	/// ObjectStack first needs it, and Dispose2 disposes and clears it.
	/// </summary>
	private ObjectCache objectCache = null;

	/// <summary>
	/// Built from the target width in both constructors.
	/// </summary>
	private PdfUnitConvertor widthConverter;

	/// <summary>
	/// Built from the target height in both constructors.
	/// </summary>
	private PdfUnitConvertor heightConverter;

	/// <summary>
	/// Set only by the constructor that takes a MetafileType; the source-based constructor leaves
	/// the enum default, which PlayGdiRecord compares against EmfPlusDual.
	/// </summary>
	private MetafileType metafileType;

	/// <summary>
	/// True from a GetDC record (in a non-dual metafile) until the next record outside the EMF
	/// range; while it holds, plain EMF records are replayed through PlayRecord.
	/// </summary>
	private bool recordingEmfPlus;

	/// <summary>
	/// Cap outline copied from the most recent pen that carried a custom end cap. EmfToPen sets it
	/// to null for every pen it decodes, so it only reflects the last pen object read.
	/// </summary>
	private GraphicsPath currentPath;

	/// <summary>
	/// Starts true in both constructors. EMFPlusFillRects clears it the first time it declines to
	/// draw, and from then on every fill-rects record is drawn.
	/// </summary>
	private bool cacheEnabled;

	public override MetafileType MetafileType
	{
		get
		{
			return metafileType;
		}
	}

	/// <summary>
	/// Allocates the cache on first access, so a metafile with no object or state records never
	/// creates one. After Dispose2 nulls the field, a later access would build a fresh, empty
	/// cache.
	/// </summary>
	private ObjectCache ObjectStack
	{
		get
		{
			if (objectCache == null)
			{
				objectCache = new ObjectCache();
			}
			return objectCache;
		}
	}

	public MetafilePdfRenderer(MetafileType type, SizeF sizef)
		: base(sizef)
	{
		// Fill-rects checking starts enabled for every new renderer.
		cacheEnabled = true;
		metafileType = type;
		widthConverter = new PdfUnitConvertor(sizef.Width);
		// The same size object is also passed to the base constructor above.
		heightConverter = new PdfUnitConvertor(sizef.Height);
	}

	public MetafilePdfRenderer(MetafileSource source, SizeF sizef)
		: base(source)
	{
		cacheEnabled = true;
		widthConverter = new PdfUnitConvertor(sizef.Width);
		heightConverter = new PdfUnitConvertor(sizef.Height);
	}

	public override void Dispose2()
	{
		// Base resources are released first, then the cache and the cap path; each field is nulled
		// so a repeated call skips the disposal.
		base.Dispose2();

		if (objectCache != null)
		{
			objectCache.Dispose();
			objectCache = null;
		}

		if (currentPath != null)
		{
			currentPath.Dispose();
			currentPath = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc CreateRecordCallback()
	{
		// The delegate returned here is what the base hands to metafile enumeration, so every
		// record of the metafile arrives at EnumMeProc.
		return new Graphics.EnumerateMetafileProc(EnumMeProc);
	}

	/// <summary>
	/// Called once per record. dataSize bytes are copied from the native pointer; when the pointer
	/// is zero the buffer stays all zeros of that length, so handlers that read fixed offsets see
	/// zeros instead of failing on a short array.
	/// </summary>
	private bool EnumMeProc(EmfPlusRecordType recordType,
		int flags,
		int dataSize,
		IntPtr data,
		PlayRecordCallback callbackData)
	{
		//创建一个缓存区
		byte[] dataBuffer = new byte[dataSize];

		//如果数据不为空 则把数据拷贝到byte数组中
		if (data != IntPtr.Zero)
			System.Runtime.InteropServices.Marshal.Copy(data, dataBuffer, 0, dataSize);

		// Runs before the switch for every record, so the GetDC tracking in PlayGdiRecord is
		// updated even for records that a handler below also processes.
		PlayGdiRecord(recordType, flags, dataSize, data, callbackData);
		// Every handler runs inside a catch-all. A payload shorter than a handler expects, a
		// missing cached object cast, or a false result from the default PlayRecord raises an
		// exception that is discarded here, so one bad record does not stop the rest of the
		// metafile.
		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					// Sets the viewport from the EMF bounds and then initializes the canvas.
					EmfHeader(dataBuffer);
					break;

				case EmfPlusRecordType.EmfEof:
					// The plain EMF end record and the EMF+ end-of-file record below both call
					// Canvas.Finish.
					EMFPlusEOF();
					break;

				case EmfPlusRecordType.Header:
					EMFPlusHeader(dataBuffer, flags);
					break;

				case EmfPlusRecordType.EndOfFile:
					EMFPlusEOF();
					break;

				case EmfPlusRecordType.Object:
					// The object type and cache key both come from flags; the payload holds only
					// the serialized object.
					EMFPlusObject(dataBuffer, flags);
					break;

				case EmfPlusRecordType.Clear:
					EMFPlusClear(dataBuffer);
					break;

				case EmfPlusRecordType.FillRects:
					EMFPlusFillRects(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawRects:
					EMFPlusDrawRects(dataBuffer, flags);
					break;

				case EmfPlusRecordType.FillPolygon:
					EMFPlusFillPolygon(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawLines:
					EMFPlusDrawLines(dataBuffer, flags);
					break;

				case EmfPlusRecordType.FillEllipse:
					EMFPlusFillEllipse(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawEllipse:
					EMFPlusDrawEllipse(dataBuffer, flags);
					break;

				case EmfPlusRecordType.FillPie:
					EMFPlusFillPie(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawPie:
					EMFPlusDrawPie(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawArc:
					EMFPlusDrawArc(dataBuffer, flags);
					break;

				case EmfPlusRecordType.FillRegion:
					EMFPlusFillRegion(dataBuffer, flags);
					break;

				case EmfPlusRecordType.FillPath:
					EMFPlusFillPath(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawPath:
					EMFPlusDrawPath(dataBuffer, flags);
					break;

				case EmfPlusRecordType.FillClosedCurve:
					EMFPlusFillClosedCurve(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawClosedCurve:
					EMFPlusDrawClosedCurve(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawCurve:
					EMFPlusDrawCurve(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawBeziers:
					EMFPlusDrawBeziers(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawImage:
					EMFPlusDrawImage(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawImagePoints:
					EMFPlusDrawImagePoints(dataBuffer, flags);
					break;

				case EmfPlusRecordType.DrawString:
					EMFPlusDrawString(dataBuffer, flags);
					break;

				case EmfPlusRecordType.SetRenderingOrigin:
					EmfPlusSetRenderingOrigin(dataBuffer);
					break;

				case EmfPlusRecordType.SetAntiAliasMode:
					EMFPlusSetAntiAliasMode(dataBuffer, flags);
					break;

				case EmfPlusRecordType.SetTextRenderingHint:
					EmfPlusSetTextRenderingHint(flags);
					break;

				case EmfPlusRecordType.SetTextContrast:
					EmfPlusSetTextContrast(flags);
					break;

				case EmfPlusRecordType.SetInterpolationMode:
					EmfPlusSetInterpolationMode(dataBuffer, flags);
					break;

				case EmfPlusRecordType.SetPixelOffsetMode:
					EmfPlusSetPixelOffsetMode(dataBuffer, flags);
					break;

				case EmfPlusRecordType.SetCompositingMode:
					EMFPlusSetCompositingMode(dataBuffer, flags);
					break;

				case EmfPlusRecordType.SetCompositingQuality:
					EmfPlusSetCompositingQuality(dataBuffer, flags);
					break;

				case EmfPlusRecordType.Save:
					// Save pushes the current canvas state under the index in the payload; Restore
					// pops it by the same index.
					EMFPlusSave(dataBuffer);
					break;

				case EmfPlusRecordType.Restore:
					EMFPlusRestore(dataBuffer);
					break;

				case EmfPlusRecordType.BeginContainer:
					EMFPlusBeginContainer(dataBuffer, flags);
					break;

				case EmfPlusRecordType.BeginContainerNoParams:
					EMFPlusBeginContainerNoParams(dataBuffer);
					break;

				case EmfPlusRecordType.EndContainer:
					EMFPlusEndContainer(dataBuffer);
					break;

				case EmfPlusRecordType.SetWorldTransform:
					EmfPlusSetWorldTransform(dataBuffer);
					break;

				case EmfPlusRecordType.ResetWorldTransform:
					EmfPlusResetWorldTransform(dataBuffer);
					break;

				case EmfPlusRecordType.MultiplyWorldTransform:
					EmfPlusMultiplyWorldTransform(dataBuffer, flags);
					break;

				case EmfPlusRecordType.TranslateWorldTransform:
					EmfPlusTranslateWorldTransform(dataBuffer, flags);
					break;

				case EmfPlusRecordType.ScaleWorldTransform:
					EmfPlusScaleWorldTransform(dataBuffer, flags);
					break;

				case EmfPlusRecordType.RotateWorldTransform:
					EmfPlusRotateWorldTransform(dataBuffer, flags);
					break;

				case EmfPlusRecordType.SetPageTransform:
					// Only the first SetPageTransform record is applied. Canvas.PageTransformSet
					// stays true afterwards, so later page transforms in the same metafile,
					// including nested ones that share the canvas, are ignored.
					if (!Canvas.PageTransformSet)
					{
						Canvas.PageTransformSet = true;
						EMFPlusSetPageTransform(dataBuffer, flags);
					}
					break;

				case EmfPlusRecordType.ResetClip:
					EmfPlusResetClip(dataBuffer);
					break;

				case EmfPlusRecordType.SetClipRect:
					EMFPlusSetClipRect(dataBuffer, flags);
					break;

				case EmfPlusRecordType.SetClipPath:
					EmfPlusSetClipPath(dataBuffer, flags);
					break;

				case EmfPlusRecordType.SetClipRegion:
					EmfPlusSetClipRegion(dataBuffer, flags);
					break;

				case EmfPlusRecordType.OffsetClip:
					EmfPlusOffsetClip(dataBuffer);
					break;

				case EmfPlusRecordType.DrawDriverString:
					EMFPlusDrawDriverString(dataBuffer, flags);
					break;

				default:
					// Record types without a handler here are replayed by the base. A false result
					// throws, and the catch below swallows it, so the outcome is the same as
					// returning normally.
					if (!PlayRecord(recordType, flags, dataSize, data, callbackData))
						throw new Exception();
					break;
			}
		}
		catch
		{
		}

		// Always true, so enumeration continues whatever a handler did.
		return true;
	}

	/// <summary>
	/// Tracks GDI records embedded inside an EMF+ stream. A GetDC record in a metafile that is not
	/// EmfPlusDual starts the mode and returns without playing it; each later record in the EMF
	/// numeric range is replayed by PlayRecord, and the first record outside that range ends the
	/// mode.
	/// </summary>
	private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && MetafileType != MetafileType.EmfPlusDual)
		{
			recordingEmfPlus = true;
			return;
		}

		if (!recordingEmfPlus)
			return;

		// Example: with the mode on, a record whose type lies between EmfMin and EmfMax is played;
		// the next EMF+ drawing record falls outside the range and clears the flag, so nothing
		// further is replayed here until another GetDC.
		bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
		if (isEmfRecord)
			PlayRecord(recordType, flags, dataSize, data, callbackData);
		else
			recordingEmfPlus = false;
	}

	#region EnumMeProc支持方法

	#region EMFPlus record 方法

	//头记录处理函数
	private void EMFPlusHeader(byte[] dataBuffer, int flags)
	{
		// The base's page unit and scale are copied to the canvas only when they differ from
		// Display and 1, so default values leave whatever the canvas already has. The payload and
		// flags are not read.
		if (PageUnit != GraphicsUnit.Display)
			Canvas.PageUnit = PageUnit;

		if (PageScale != 1f)
			Canvas.PageScale = PageScale;
	}

	/// <summary>
	/// Reads the EMF header's bounds rectangle, maps it to the page as a scale and offset, sets the
	/// viewport and initializes the canvas.
	/// </summary>
	private void EmfHeader(byte[] dataBuffer)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		int int32Size = GraphicsStateBase.Int32_SIZE;
		int pos = 0;
		// Bounds in device units, read as four int32 values (x, y, width, height).
		Rectangle bounds = ReadRectangle(dataBuffer, ref pos);
		// The second rectangle is read only to move pos past it.
		ReadRectangle(dataBuffer, ref pos);

		//跳过其余的头字段
		for (int i = 0; i < 10; i++)
		{
			// The ten values are read and discarded; only the advance of pos matters.
			BitConverter.ToInt32(dataBuffer, pos);
			pos = pos + int32Size;
		}

		PointF location = bounds.Location;
		// location keeps the original origin even after bounds is moved to zero below, and every
		// later test uses that copy.
		if (location != PointF.Empty)
		{
			// A bounds rectangle that does not start at the origin is widened by one unit each way
			// and moved to the origin. Example: (10, 20, 100, 50) becomes (0, 0, 101, 51) while
			// location stays (10, 20).
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}

		SizeF pageSize;
		// A nested canvas takes the metafile's own bounds as its page, which makes both scales 1
		// below; otherwise the canvas bounds set the target size.
		if (Canvas.IsNested)
			pageSize = bounds.Size;
		else
			pageSize = Canvas.Bounds.Size;

		float scaleX;
		// Example: an 800 by 600 bounds drawn on a 400 by 300 page gives scaleX = 400 / 800 = 0.5.
		if (pageSize.Width == bounds.Width)
			scaleX = 1f;
		else
			scaleX = pageSize.Width / bounds.Width;

		float scaleY;
		// The height test adds location.Y. With bounds (0, 0, 800, 600) and a 400 by 300 page, 300
		// + 0 differs from 600, so scaleY = 300 / 600 = 0.5.
		if (pageSize.Height + location.Y == bounds.Height)
			scaleY = 1f;
		else
			scaleY = pageSize.Height / bounds.Height;

		PointF offset = PointF.Empty;
		if (location != PointF.Empty)
		{
			// A negative origin shrinks the usable page by that amount before scaling. Example:
			// location.X = -50, page width 400, bounds width 200 gives (400 - 50) / 200 = 1.75.
			if (location.X < 0f)
			{
				if (pageSize.Width + location.X == bounds.Width)
					scaleX = 1f;
				else
					scaleX = (pageSize.Width + location.X) / bounds.Width;
			}
			if (location.Y < 0f)
			{
				if (pageSize.Width + location.Y == bounds.Height)
					scaleY = 1f;
				else
					scaleY = (pageSize.Height + location.Y) / bounds.Height;
			}
			// The offset moves drawing back by the origin plus two units. Example: location (10,
			// 20) gives an offset of (-8, -18).
			offset = new PointF(-location.X + 2f, -location.Y + 2f);
		}

		// The viewport is set only when neither origin coordinate is negative; for a negative
		// origin the scales and offset computed above are not passed to the canvas here.
		if (location.X >= 0f && location.Y >= 0f)
			Canvas.SetViewport(offset, new SizeF(scaleX, scaleY));

		// Canvas initialization follows the viewport call so it starts from the new mapping.
		InitCanvas();
	}

	private void InitCanvas()
	{
		Canvas.Initialize();
	}

	//结束记录处理函数
	private void EMFPlusEOF()
	{
		// Reached from both the EMF end record and the EMF+ end-of-file record.
		Canvas.Finish();
	}

	private void EMFPlusObject(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		// Object type is taken from the high byte of the low word and the key from the low byte.
		// Example: flags 0x0203 gives type bits 0x0200 and key 3.
		ObjectType objectType = (ObjectType)(flags & 0xFF00);
		int key = GetKey(flags);
		// Each decoder starts at offset 0 of the payload and advances this offset as it reads.
		int offset = 0;
		object obj = null;

		//根据枚举类型
		switch (objectType)
		{
			case ObjectType.Path:
				//转换为GraphicsPath类型
				obj = EmfToGraphicsPath(dataBuffer, ref offset);
				break;

			case ObjectType.Brush:
				//转换为brush类
				obj = EmfToBrush(dataBuffer, ref offset);
				break;

			case ObjectType.Pen:
				//转换为Pen类型
				obj = EmfToPen(dataBuffer, ref offset);
				break;

			case ObjectType.Region:
				obj = EmfToRegion(dataBuffer, ref offset);
				break;

			case ObjectType.Image:
				obj = EmfToImage(dataBuffer, ref offset);
				break;

			case ObjectType.Font:
				//转换为字体类型
				obj = EmfToFont(dataBuffer, ref offset);
				break;

			case ObjectType.StringFormat:
				obj = EmfToStringFormat(dataBuffer, ref offset);
				break;
		}

		// A type that matches no case, or a decoder returning null, stores nothing under the key.
		if (obj != null)
			ObjectStack.Store(key, obj);
	}

	private void EMFPlusClear(byte[] dataBuffer)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int pos = 0;
		// The clear color is four bytes at the start of the payload.
		Color color = ReadARGB(dataBuffer, ref pos);
		Canvas.Clear(color);
	}

	private void EMFPlusFillRects(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		int pos = 0;
		// The brush is either an inline color or a cache index, depending on flags bit 0x8000; pos
		// then points at the rectangle count.
		Brush brush = ReadEMFPlusBrush(dataBuffer, ref pos, flags);
		int size = GraphicsStateBase.Int32_SIZE;
		int count = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + size;
		// From here on coordinates are read in the width chosen by flags bit 0x4000.
		size = GetPointSize(flags);

		// A count of zero yields an empty array; a negative count throws, which EnumMeProc
		// swallows.
		RectangleF[] rectangleFs = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rectangleFs[i] = ReadRectF(dataBuffer, ref pos, size);
		}

		// While the flag is set, each fill-rects record is checked. A non-solid brush, or a solid
		// color with any of red, green or blue at 255, skips this record's fill and clears the
		// flag; later records then draw without the check. Example: a solid (0, 0, 128) brush
		// draws and leaves the flag set, while a solid white brush is skipped and clears it.
		if (cacheEnabled)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null
				|| solidBrush.Color.R == 255
				|| solidBrush.Color.G == 255
				|| solidBrush.Color.B == 255)
			{
				cacheEnabled = false;
				return;
			}
		}

		Canvas.FillRectangles(brush, rectangleFs);
	}

	private void EMFPlusDrawRects(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		// The pen comes from the cache under the key in flags; a missing or non-pen entry makes
		// the record draw nothing.
		Pen pen = ObjectStack.GetById(GetKey(flags)) as Pen;
		if (pen == null)
			return;

		int pos = 0;
		int size = GraphicsStateBase.Int32_SIZE;
		// The payload starts directly with the rectangle count, because the pen is named by flags
		// rather than stored in the payload.
		int count = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + size;
		size = GetPointSize(flags);
		RectangleF[] rectangleFs = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rectangleFs[i] = ReadRectF(dataBuffer, ref pos, size);
		}

		Canvas.DrawRectangles(pen, rectangleFs);
	}

	private void EMFPlusFillPolygon(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		int pos = 0;
		Brush brush = ReadEMFPlusBrush(dataBuffer, ref pos, flags);
		int size = GraphicsStateBase.Int32_SIZE;
		int count = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + size;
		size = GetPointSize(flags);
		// count points follow the brush and count, each two coordinates of the chosen width.
		PointF[] pointfs = ReadPointF(dataBuffer, ref pos, count, size);
		Canvas.FillPolygon(brush, pointfs);
	}

	private void EMFPlusDrawLines(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		// With no pen under the key the record is skipped before any of the payload is read.
		Pen pen = ObjectStack.GetById(GetKey(flags)) as Pen;
		if (pen == null)
			return;

		int pos = 0;
		int size = GraphicsStateBase.Int32_SIZE;
		int count = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + size;
		size = GetPointSize(flags);
		PointF[] points = ReadPointF(dataBuffer, ref pos, count, size);
		Canvas.DrawLines(pen, points);
	}

	private void EMFPlusFillEllipse(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		int pos = 0;
		Brush brush = ReadEMFPlusBrush(dataBuffer, ref pos, flags);
		int size = GetPointSize(flags);
		// The single rectangle follows the brush directly, with no count field.
		RectangleF rect = ReadRectF(dataBuffer, ref pos, size);
		Canvas.FillEllipse(brush, rect);
	}

	private void EMFPlusDrawEllipse(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		Pen pen = ObjectStack.GetById(GetKey(flags)) as Pen;
		if (pen == null)
			return;

		int pos = 0;
		int size = GetPointSize(flags);
		RectangleF rect = ReadRectF(dataBuffer, ref pos, size);
		Canvas.DrawEllipse(pen, rect);
	}

	private void EMFPlusFillPie(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		int pos = 0;
		Brush brush = ReadEMFPlusBrush(dataBuffer, ref pos, flags);
		// Start and sweep angles are always full-width floats; only the rectangle uses the
		// compressed width. Example with flags bit 0x4000 and an inline color: angles sit at bytes
		// 4 to 11 and the rectangle's four values at 12 to 19, two bytes each.
		int size = GraphicsStateBase.Single_SIZE;
		float startAngle = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		float sweepAngle = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectF(dataBuffer, ref pos, size);
		Canvas.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	private void EMFPlusDrawPie(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		Pen pen = ObjectStack.GetById(GetKey(flags)) as Pen;
		if (pen == null)
			return;

		int pos = 0;
		int size = GraphicsStateBase.Single_SIZE;
		// The pen is named by flags, so the angles start at offset 0.
		float startAngle = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		float sweepAngle = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectF(dataBuffer, ref pos, size);
		Canvas.DrawPie(pen, rect, startAngle, sweepAngle);
	}

	private void EMFPlusDrawArc(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		Pen pen = ObjectStack.GetById(GetKey(flags)) as Pen;
		if (pen == null)
			return;

		int size = GraphicsStateBase.Single_SIZE;
		int pos = 0;
		// Same layout as the pie record: two float angles, then a rectangle in the width chosen by
		// flags.
		float startAngle = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		float sweepAngle = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectF(dataBuffer, ref pos, size);
		Canvas.DrawArc(pen, rect, startAngle, sweepAngle);
	}

	private void EMFPlusFillRegion(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		int pos = 0;
		// The brush is read from the payload before the region is looked up; a missing region
		// leaves the record undrawn.
		Brush brush = ReadEMFPlusBrush(dataBuffer, ref pos, flags);
		Region region = ObjectStack.GetById(GetKey(flags)) as Region;
		if (region == null)
			return;

		Canvas.FillRegion(brush, region);
	}

	private void EMFPlusFillPath(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		// The path is named by the key in flags, and the brush comes from the payload.
		GraphicsPath path = ObjectStack.GetById(GetKey(flags)) as GraphicsPath;
		int pos = 0;
		Brush brush = ReadEMFPlusBrush(dataBuffer, ref pos, flags);
		if (path == null)
			return;

		Canvas.FillPath(brush, path);
	}

	private void EMFPlusDrawPath(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		// The pen index is the first int32 of the payload, while the key in flags names the path;
		// both must be present in the cache for anything to be drawn.
		int penIndex = BitConverter.ToInt32(dataBuffer, 0);
		Pen pen = ObjectStack.GetById(penIndex) as Pen;
		GraphicsPath path = ObjectStack.GetById(GetKey(flags)) as GraphicsPath;
		if (pen == null || path == null)
			return;

		Canvas.DrawPath(pen, path);
	}

	private void EMFPlusFillClosedCurve(byte[] dataBuffer, int flags)
	{
		// Flags bit 0x2000 picks winding or alternate filling for this curve.
		FillMode fillMode = GetFillMode(flags);
		int pos = 0;
		Brush brush = ReadEMFPlusBrush(dataBuffer, ref pos, flags);
		// Layout after the brush: tension as a float, a point count, then the points in the width
		// chosen by flags.
		float tension = ReadFloat(dataBuffer, pos, GraphicsStateBase.Single_SIZE);
		pos = pos + GraphicsStateBase.Single_SIZE;
		int count = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		int pointSize = GetPointSize(flags);
		PointF[] points = ReadPointF(dataBuffer, ref pos, count, pointSize);
		Canvas.FillClosedCurve(brush, points, fillMode, tension);
	}

	private void EMFPlusDrawClosedCurve(byte[] dataBuffer, int flags)
	{
		Pen pen = ObjectStack.GetById(GetKey(flags)) as Pen;
		int pos = 0;
		// The tension is read with the Int32_SIZE width and the pen comes from the key; the
		// payload then holds the count and the points.
		float tension = ReadFloat(dataBuffer, pos, GraphicsStateBase.Int32_SIZE);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		int count = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		PointF[] points = ReadPointF(dataBuffer, ref pos, count, GetPointSize(flags));
		// The fill mode passed on is Winding whatever the flags hold.
		PdfFillMode fillMode = PdfFillMode.Winding;
		Canvas.DrawClosedCurve(pen, points, tension, fillMode);
	}

	private void EMFPlusDrawCurve(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		Pen pen = ObjectStack.GetById(GetKey(flags)) as Pen;
		int pos = 0;
		// Tension and offset are read as floats using the Int32_SIZE width; the offset is later
		// truncated to an int for the canvas.
		float tension = ReadFloat(dataBuffer, pos, GraphicsStateBase.Int32_SIZE);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		float offset = ReadFloat(dataBuffer, pos, GraphicsStateBase.Int32_SIZE);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		//跳过线段数
		pos = pos + GraphicsStateBase.Int32_SIZE;
		int count = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		PointF[] points = ReadPointF(dataBuffer, ref pos, count, GetPointSize(flags));

		PointF[] capPoints = null;
		// Points of the last decoded custom end cap, or null when the most recent pen had none.
		if (currentPath != null)
			capPoints = currentPath.PathPoints;

		Canvas.DrawCurve(pen, points, capPoints, (int)offset, 1, tension);
	}

	private void EMFPlusDrawBeziers(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		Pen pen = ObjectStack.GetById(GetKey(flags)) as Pen;
		if (pen == null)
			return;

		int pos = 0;
		int size = GraphicsStateBase.Int32_SIZE;
		int count = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + size;
		size = GetPointSize(flags);
		// The payload is a count followed by that many points; the pen is named by flags.
		PointF[] pointfs = ReadPointF(dataBuffer, ref pos, count, size);
		Canvas.DrawBeziers(pen, pointfs);
	}

	private void EMFPlusDrawImage(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		// The image comes from the cache under the key in flags; with nothing there the record is
		// skipped.
		Image image = ObjectStack.GetById(GetKey(flags)) as Image;
		if (image == null)
			return;

		int pos = 0;
		int size = GraphicsStateBase.Int32_SIZE;
		// An image-attributes index comes first; a negative value means none is given. Its cache
		// lookup result is not kept.
		int attributesIndex = BitConverter.ToInt32(dataBuffer, pos);
		if (attributesIndex >= 0)
			ObjectStack.GetById(attributesIndex);

		pos = pos + size;
		// Source unit, then the source rectangle in full-width floats, then the destination
		// rectangle in the width chosen by flags.
		GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + size;
		size = GraphicsStateBase.Single_SIZE;
		RectangleF srcRect = ReadRectF(dataBuffer, ref pos, size);
		size = GetPointSize(flags);
		RectangleF dstRect = ReadRectF(dataBuffer, ref pos, size);

		// When ReencodeImage returns null the cached image is drawn as it is; otherwise a copy
		// decoded from the re-encoded bytes is drawn and then disposed together with its stream.
		MemoryStream stream = ReencodeImage(image);
		if (stream == null)
		{
			Canvas.DrawImage(image, dstRect, srcRect, srcUnit);
			return;
		}

		Image encoded = Image.FromStream(stream);
		Canvas.DrawImage(encoded, dstRect, srcRect, srcUnit);
		encoded.Dispose();
		stream.Dispose();
	}

	private void EMFPlusDrawImagePoints(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		Image image = ObjectStack.GetById(GetKey(flags)) as Image;
		if (image == null)
			return;

		int pos = 0;
		int size = GraphicsStateBase.Int32_SIZE;
		// Layout: attributes index, source unit, source rectangle as floats, point count, then
		// destination points in the width chosen by flags.
		int attributesIndex = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + size;

		ImageAttributes imageAttributes;
		if (attributesIndex >= 0)
			imageAttributes = ObjectStack.GetById(attributesIndex) as ImageAttributes;
		else
			imageAttributes = null;

		GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + size;
		size = GraphicsStateBase.Single_SIZE;
		RectangleF srcRect = ReadRectF(dataBuffer, ref pos, size);
		// The count is read right after the source rectangle and pos moves by Single_SIZE to step
		// past it.
		int count = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + size;
		size = GetPointSize(flags);
		PointF[] points = ReadPointF(dataBuffer, ref pos, count, size);

		// Same re-encode fallback as the single-rectangle image record.
		MemoryStream stream = ReencodeImage(image);
		if (stream == null)
		{
			Canvas.DrawImage(image, points, srcRect, srcUnit, imageAttributes);
			return;
		}

		Image encoded = Image.FromStream(stream);
		Canvas.DrawImage(encoded, points, srcRect, srcUnit, imageAttributes);
		encoded.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// Draws an EMF+ string record. The font is looked up under the key in flags; when it cannot
	/// show the text, it is swapped for an embedded font or the font named Fallback Font, adjusting
	/// the baseline and size to match the original, and then the text is drawn as text or, for
	/// Devanagari, as a filled path.
	/// </summary>
	private void EMFPlusDrawString(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		int pos = 0;
		int rectSize = GraphicsStateBase.Single_SIZE;
		bool drawAsPath = false;
		bool brushCreated;

		//获取字体对象
		Font font = ObjectStack.GetFont(GetKey(flags));
		// brushCreated tells the end of the method whether this brush was built here and must be
		// disposed.
		Brush brush = ReadEMFPlusBrush(dataBuffer, ref pos, flags, out brushCreated);
		// Reset for each string; only the embedded-font branches below set it back to true.
		Canvas.UsePrivateFont = false;

		//获取字符串格式化对象
		int fmtID = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		StringFormat format;
		if (fmtID >= 0)
			format = ObjectStack.GetById(fmtID) as StringFormat;
		else
			format = null;

		//读取字符长度
		int stringLength = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		// The layout rectangle is always full-width floats, and the UTF-16 text follows it, two
		// bytes per character.
		RectangleF rect = ReadRectF(dataBuffer, ref pos, rectSize);

		// 创建字符数组
		char[] chars = Encoding.Unicode.GetChars(dataBuffer, pos, stringLength * 2);
		string s = new string(chars);

		// The font check below runs only for text that PdfString.IsUnicode accepts; other text
		// keeps the cached font up to the fallback-name check further down.
		if (PdfString.IsUnicode(s))
		{
			PdfFontBase trueTypeFont = new PdfTrueTypeFont(font);
			// GetLineInFont false means this font cannot render the text, so a replacement is
			// chosen.
			if (!trueTypeFont.GetLineInFont(s))
			{
				// Right-to-left text switches straight to Fallback Font, with the layout rectangle
				// moved so the baselines of the two fonts line up.
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font original = font.Clone() as Font;
					font = new Font("Fallback Font", font.Size, font.Style);
					AdjustBaseline(original, font, ref rect);
					original.Dispose();
					original = null;
				}
				else if (font.Name.ToLower().Equals("fallback font"))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string styledName = string.Concat(fontName, Canvas.GetStyleSuffix(font.Style));
					if (Canvas.EmbeddedFonts.Count > 0 && Canvas.EmbeddedFonts.ContainsKey(styledName))
					{
						CachedFontEntry entry = Canvas.EmbeddedFonts[styledName];
						PrivateFontCollection collection = entry.GetFontCollection();
						// The first family of the cached collection is used, keeping the original
						// size and style.
						font = new Font(collection.Families[0], font.Size, font.Style);
						Canvas.UsePrivateFont = true;
					}
					else if (Canvas.EmbeddedFonts.Count > 0 && Canvas.EmbeddedFonts.ContainsKey(fontName))
					{
						CachedFontEntry entry = Canvas.EmbeddedFonts[fontName];
						PrivateFontCollection collection = entry.GetFontCollection();
						font = new Font(collection.Families[0], font.Size, font.Style);
						Canvas.UsePrivateFont = true;
					}
					else
					{
						Font original = font.Clone() as Font;
						font = new Font("Fallback Font", font.Size, font.Style);
						AdjustBaseline(original, font, ref rect);
						original.Dispose();
						original = null;
					}
				}
			}
			// Text in the Devanagari block is drawn as a filled path instead of PDF text.
			drawAsPath = ContainsDevanagari(s);
		}

		// This second lookup also catches fonts that arrived from the cache already named Fallback
		// Font, including text that skipped the Unicode block above.
		if (font.Name.ToLower().Equals("fallback font"))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string styledName = string.Concat(fontName, Canvas.GetStyleSuffix(font.Style));
			if (Canvas.EmbeddedFonts.Count > 0 && Canvas.EmbeddedFonts.ContainsKey(styledName))
			{
				CachedFontEntry entry = Canvas.EmbeddedFonts[styledName];
				PrivateFontCollection collection = entry.GetFontCollection();
				font = new Font(collection.Families[0], font.Size, font.Style);
				Canvas.UsePrivateFont = true;
			}
			else if (Canvas.EmbeddedFonts.Count > 0 && Canvas.EmbeddedFonts.ContainsKey(fontName))
			{
				CachedFontEntry entry = Canvas.EmbeddedFonts[fontName];
				PrivateFontCollection collection = entry.GetFontCollection();
				font = new Font(collection.Families[0], font.Size, font.Style);
				Canvas.UsePrivateFont = true;
			}
			else
			{
				// The clone keeps the original font's metrics for baseline adjustment and width
				// comparison after font is replaced; using disposes only the clone.
				using (Font original = font.Clone() as Font)
				{
					font = new Font("Fallback Font", font.Size, font.Style);
					AdjustBaseline(original, font, ref rect);
					SizeF originalSize = MeasureStringSize(s, original, null);
					SizeF fallbackSize = MeasureStringSize(s, font, null);
					// A bold fallback more than 0.75 units wider than the original is shrunk 0.01
					// at a time until the gap is under 0.75. Example: a gap of 1.2 takes about 45
					// or more passes depending on how width tracks size, each building a new Font
					// and measuring again.
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold && fallbackSize.Width - originalSize.Width > 0.75)
					{
						float fontSize = font.Size;
						while (fallbackSize.Width - originalSize.Width >= 0.75)
						{
							fontSize -= 0.01f;
							font = new Font(font.Name, fontSize, font.Style);
							fallbackSize = MeasureStringSize(s, font, null);
						}
					}
				}
			}
		}

		// The path route places glyph outlines in the layout rectangle using the same format, then
		// fills them with the brush.
		if (drawAsPath)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(s, font.FontFamily, (int)font.Style, font.Size, rect, format);
			Canvas.FillPath(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && IsValidRect(rect))
		{
			Canvas.DrawString(s, font, brush, rect, format);
		}
		else if (font != null && IsValidRect(rect))
		{
			// For a zero-size rectangle with Fallback Font, the font grows by 0.5 until the PDF
			// measurement reaches the GDI+ height minus the gap between that height and
			// font.Height. Only pdfSize is remeasured in the loop; gdiSize and padding stay as
			// first measured.
			if (rect.Width == 0f && rect.Height == 0f && font.Name.ToLower().Equals("fallback font"))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics measureGraphics = Graphics.FromImage(bitmap))
					{
						SizeF gdiSize = measureGraphics.MeasureString(s, font);
						SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(s);
						float padding = gdiSize.Height - font.Height;
						while (gdiSize.Height - padding > pdfSize.Height)
						{
							float fontSize = font.Size + 0.5f;
							font = new Font(font.Name, fontSize, font.Style);
							pdfSize = new PdfTrueTypeFont(font).MeasureString(s);
						}
					}
				}
			}
			Canvas.DrawString(s, font, brush, rect);
		}

		// Only brushes built from an inline color are disposed; cached brushes stay owned by the
		// cache.
		if (brushCreated)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Measures text with GDI+ in points on a 96 dpi scratch bitmap and returns the size of the
	/// whole text's character range. Null or empty text gives SizeF.Empty.
	/// </summary>
	internal SizeF MeasureStringSize(string text, Font font, StringFormat format)
	{
		if (text == null)
			return SizeF.Empty;
		if (text.Length == 0)
			return SizeF.Empty;

		bool formatCreated = false;
		// One range covers every character, so regions[0] is the bounds of the full string.
		CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
		RectangleF bounds = default(RectangleF);
		if (format == null)
		{
			formatCreated = true;
			// Without a caller format a typographic one is built here and disposed at the end; a
			// caller's format keeps the measurable ranges set on it below.
			format = CreateMeasureFormat();
		}

		format.SetMeasurableCharacterRanges(ranges);
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics measureGraphics = Graphics.FromImage(bitmap))
			{
				measureGraphics.PageUnit = GraphicsUnit.Point;
				// The layout area is as large as int allows so nothing wraps or clips during
				// measurement.
				Region[] regions = measureGraphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				bounds = regions[0].GetBounds(measureGraphics);
				// The left offset is added on both sides. Example: bounds X 1.5 and width 40 give
				// a measured width of 43.
				bounds.Width += 2f * bounds.X;
				if (regions != null)
				{
					regions[0].Dispose();
					regions = null;
				}
			}
		}

		if (formatCreated)
		{
			format.Dispose();
			format = null;
		}

		return bounds.Size;
	}

	/// <summary>
	/// Typographic measuring base plus trailing spaces counted, no clipping and word trimming, so
	/// measured widths include every character.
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
	/// Moves the layout rectangle down by the difference in ascent between the two fonts, each
	/// ascent taken as font height times ascent over metrics size. Example: original 12 times 0.8 =
	/// 9.6, replacement 12 times 0.9 = 10.8, so rect.Y changes by -1.2.
	/// </summary>
	private void AdjustBaseline(Font original, Font replacement, ref RectangleF rect)
	{
		PdfFontBase originalFont = new PdfTrueTypeFont(original);
		PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
		rect.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.Size)
			- replacementFont.Height * (replacementFont.Metrics.Ascent / replacementFont.Metrics.Size);
		originalFont = null;
		replacementFont = null;
	}

	/// <summary>
	/// Draws a driver-string record glyph by glyph: each character has its own position and is
	/// drawn as a separate one-character string.
	/// </summary>
	private void EMFPlusDrawDriverString(byte[] dataBuffer, int flags)
	{
		Font font = ObjectStack.GetFont(GetKey(flags));
		int pos = 0;
		int pointSize = GraphicsStateBase.Single_SIZE;
		bool brushCreated;
		Brush brush = ReadEMFPlusBrush(dataBuffer, ref pos, flags, out brushCreated);

		//跳过选项和矩阵标志
		pos = pos + GraphicsStateBase.Int32_SIZE;
		pos = pos + GraphicsStateBase.Int32_SIZE;

		int stringLength = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		// Characters are UTF-16, two bytes each, and the position array starts right after them.
		char[] chars = Encoding.Unicode.GetChars(dataBuffer, pos, stringLength * 2);
		pos = pos + stringLength * 2;

		PointF ptf = default(PointF);
		foreach (char c in chars)
		{
			// Positions are read as full-width floats, one point per character in order.
			ptf = ReadPointF(dataBuffer, ref pos, pointSize);
			// The zero-size rectangle's top is raised by the font size in points above the
			// recorded point.
			RectangleF rectF = new RectangleF(ptf.X, ptf.Y - font.SizeInPoints, 0f, 0f);
			Canvas.DrawString(c.ToString(), font, brush, rectF);
		}

		if (brushCreated)
		{
			brush.Dispose();
			brush = null;
		}
	}

	private void EmfPlusSetRenderingOrigin(byte[] dataBuffer)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int pos = 0;
		int int32Size = GraphicsStateBase.Int32_SIZE;

		// The origin is two int32 values, not floats.
		Int32 x = BitConverter.ToInt32(dataBuffer, pos);
		pos = pos + int32Size;
		Int32 y = BitConverter.ToInt32(dataBuffer, pos);

		Point pt = new Point(x, y);
		Canvas.SetRenderingOrigin(pt);
	}

	/// <summary>
	/// Only checks the buffer; the record has no effect on the canvas.
	/// </summary>
	private void EMFPlusSetAntiAliasMode(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
	}

	private void EmfPlusSetTextRenderingHint(int flags)
	{
		// The text hint is taken directly from the flags value, not from the payload.
		TextRenderingHint hint = (TextRenderingHint)flags;
		Canvas.NativeGraphics.TextRenderingHint = hint;
	}

	/// <summary>
	/// These empty handlers accept their record types with no effect, which keeps them out of the
	/// default branch that replays unhandled records through PlayRecord.
	/// </summary>
	private void EmfPlusSetTextContrast(int flags)
	{
	}

	private void EmfPlusSetInterpolationMode(byte[] dataBuffer, int flags)
	{
	}

	private void EmfPlusSetPixelOffsetMode(byte[] dataBuffer, int flags)
	{
	}

	private void EMFPlusSetCompositingMode(byte[] dataBuffer, int flags)
	{
	}

	private void EmfPlusSetCompositingQuality(byte[] dataBuffer, int flags)
	{
	}

	private void EMFPlusSave(byte[] dataBuffer)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		// The payload's first int32 is the index that the matching restore record uses.
		int index = BitConverter.ToInt32(dataBuffer, 0);
		ObjectStack.Push(index, Canvas.Save());
	}

	private void EMFPlusRestore(byte[] dataBuffer)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int index = BitConverter.ToInt32(dataBuffer, 0);
		// The popped object is cast to GraphicsState; a non-state entry gives null, which is what
		// Canvas.Restore receives.
		GraphicsState state = ObjectStack.Pop(index) as GraphicsState;
		Canvas.Restore(state);
	}

	private void EMFPlusBeginContainer(byte[] dataBuffer, int flags)
	{
		// Containers are ignored on a nested canvas; the end-container handler returns the same
		// way, so begin and end stay paired.
		if (Canvas.IsNested)
			return;
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		int pos = 0;
		int size = GraphicsStateBase.Single_SIZE;
		RectangleF dstRect = ReadRectF(dataBuffer, ref pos, size);
		RectangleF srcRect = ReadRectF(dataBuffer, ref pos, size);
		// The flags value is the unit for the source rectangle.
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer cont = Canvas.BeginContainer(dstRect, srcRect, unit);
		// ReadInt32 reads at pos without moving it; after two rectangles pos is 32, where the
		// container index sits.
		int index = ReadInt32(dataBuffer, ref pos);
		ObjectStack.Push(index, cont);
	}

	private void EMFPlusBeginContainerNoParams(byte[] dataBuffer)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		GraphicsContainer cont = Canvas.BeginContainer();
		int pos = 0;
		// With no rectangles the index is the first int32 of the payload.
		int index = ReadInt32(dataBuffer, ref pos);
		ObjectStack.Push(index, cont);
	}

	private void EMFPlusEndContainer(byte[] dataBuffer)
	{
		if (Canvas.IsNested)
			return;
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int index = BitConverter.ToInt32(dataBuffer, 0);
		// Pops the container pushed under the same index by either begin-container handler.
		GraphicsContainer cobj = ObjectStack.Pop(index) as GraphicsContainer;
		Canvas.EndContainer(cobj);
	}

	private void EmfPlusSetWorldTransform(byte[] dataBuffer)
	{
		int pos = 0;
		int size = GraphicsStateBase.Single_SIZE;
		// Six floats in System.Drawing Matrix order: m11, m12, m21, m22, dx, dy.
		Matrix matrix = ReadMatrix(dataBuffer, ref pos, size);
		Canvas.SetTransform(matrix);
	}

	private void EmfPlusResetWorldTransform(byte[] dataBuffer)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		Canvas.ResetTransform();
	}

	private void EmfPlusMultiplyWorldTransform(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int pos = 0;
		int size = GraphicsStateBase.Single_SIZE;
		Matrix matrix = ReadMatrix(dataBuffer, ref pos, size);
		// Flags bit 0x2000 picks the multiplication order; the same test applies to translate,
		// scale and rotate below.
		MatrixOrder order = IsPrepend(flags);
		Canvas.MultiplyTransform(matrix, order);
	}

	private void EmfPlusTranslateWorldTransform(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int pos = 0;
		int size = GraphicsStateBase.Single_SIZE;
		Single x = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		Single y = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		MatrixOrder order = IsPrepend(flags);
		Canvas.TranslateTransform(x, y, order);
	}

	private void EmfPlusScaleWorldTransform(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int pos = 0;
		int size = GraphicsStateBase.Single_SIZE;
		Single x = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		Single y = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		MatrixOrder order = IsPrepend(flags);
		Canvas.ScaleTransform(x, y, order);
	}

	private void EmfPlusRotateWorldTransform(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int pos = 0;
		int size = GraphicsStateBase.Single_SIZE;
		// A single float angle in degrees, as RotateTransform expects.
		Single angle = ReadFloat(dataBuffer, pos, size);
		MatrixOrder order = IsPrepend(flags);
		Canvas.RotateTransform(angle, order);
	}

	private void EMFPlusSetPageTransform(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");

		// The unit comes from the flags and the scale from the first float of the payload.
		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(dataBuffer, 0);
		// A World unit leaves the page settings unchanged.
		if (unit == GraphicsUnit.World)
			return;

		// Point is kept as the page unit; every other unit is mapped to Pixel.
		if (unit == GraphicsUnit.Point)
			Canvas.PageUnit = unit;
		else
			Canvas.PageUnit = GraphicsUnit.Pixel;

		// The scale is multiplied by the canvas resolution. Example: a scale of 1 at 96 dpi gives
		// PageScale 96.
		Canvas.PageScale = Canvas.Dpi * scale;
	}

	private void EmfPlusResetClip(byte[] dataBuffer)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		Canvas.ResetClip();
	}

	private void EMFPlusSetClipRect(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int pos = 0;
		int size = GraphicsStateBase.Single_SIZE;
		RectangleF rect = ReadRectF(dataBuffer, ref pos, size);
		// Combine mode sits in the second byte of the flags.
		CombineMode mode = ReadCombineType(flags);
		Canvas.SetClip(rect, mode);
	}

	private void EmfPlusSetClipPath(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		// The path is named by the key in the low byte; a missing path leaves the clip unchanged.
		CombineMode mode = ReadCombineType(flags);
		using (GraphicsPath path = ObjectStack.GetById(GetKey(flags)) as GraphicsPath)
		{
			if (path != null)
				Canvas.SetClip(path, mode);
		}
	}

	private void EmfPlusSetClipRegion(byte[] dataBuffer, int flags)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		CombineMode mode = ReadCombineType(flags);
		Region region = ObjectStack.GetById(GetKey(flags)) as Region;
		// A missing region, or one empty when measured against the cache's graphics, leaves the
		// clip as it is.
		if (region == null)
			return;
		if (region.IsEmpty(ObjectStack.GetGraphics()))
			return;
		Canvas.SetClip(region, mode);
	}

	private void EmfPlusOffsetClip(byte[] dataBuffer)
	{
		if (dataBuffer == null)
			throw new ArgumentNullException("dataBuffer");
		int pos = 0;
		int size = GraphicsStateBase.Single_SIZE;
		// Both offsets are floats in the current page units.
		Single dx = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		Single dy = ReadFloat(dataBuffer, pos, size);
		pos = pos + size;
		Canvas.TranslateClip(dx, dy);
	}

	/// <summary>
	/// Reads the brush field of a drawing record. Flags bit 0x8000 means four inline ARGB bytes and
	/// a new SolidBrush; otherwise an int32 cache index. pos advances four bytes either way.
	/// </summary>
	private Brush ReadEMFPlusBrush(byte[] data, ref int pos, int flags)
	{
		Brush brush = null;
		if (IsSupport(flags))
		{
			Color color = ReadARGB(data, ref pos);
			brush = new SolidBrush(color);
		}
		else
		{
			int index = BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
			brush = ObjectStack.GetBrush(index);
		}
		return brush;
	}

	/// <summary>
	/// Same reading as the overload above, and also reports whether the brush was built here so the
	/// caller disposes only those.
	/// </summary>
	private Brush ReadEMFPlusBrush(byte[] data, ref int pos, int flags, out bool brushCreated)
	{
		Brush brush = null;
		if (IsSupport(flags))
		{
			Color color = ReadARGB(data, ref pos);
			brush = new SolidBrush(color);
			brushCreated = true;
		}
		else
		{
			int index = BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
			brush = ObjectStack.GetBrush(index);
			brushCreated = false;
		}
		return brush;
	}

	/// <summary>
	/// Hatch style as an int32, then foreground and background ARGB colors.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		int int32Size = GraphicsStateBase.Int32_SIZE;
		int hatch = BitConverter.ToInt32(data, pos);
		pos = pos + int32Size;
		HatchStyle hs = (HatchStyle)hatch;
		Color foreColor = ReadARGB(data, ref pos);
		Color backColor = ReadARGB(data, ref pos);
		HatchBrush hBrush = new HatchBrush(hs, foreColor, backColor);
		return hBrush;
	}

	/// <summary>
	/// Decodes a linear gradient: flags, wrap mode, rectangle, four colors, then optional parts
	/// chosen by flag bits.
	/// </summary>
	private Brush ReadLinearBrush(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		int argbCount = 4;
		int size = GraphicsStateBase.Int32_SIZE;
		GradientBrushFlags flags = ReadGradientBrushFlags(data, ref pos);
		WrapMode wrapm = ReadWrapMode(data, ref pos);
		size = GraphicsStateBase.Single_SIZE;
		RectangleF rectF = ReadRectF(data, ref pos, size);
		// Four colors are read; only the first two are passed to the brush, and reading the other
		// two moves pos past them.
		Color[] linearArgbs = new Color[argbCount];
		for (int i = 0; i < argbCount; i++)
		{
			Color color = ReadARGB(data, ref pos);
			linearArgbs[i] = color;
		}

		LinearGradientBrush nBrush = new LinearGradientBrush(rectF, linearArgbs[0], linearArgbs[1], 0f);
		// A fresh default Blend replaces the constructor's blend before any record-supplied blend.
		Blend blend = new Blend();
		nBrush.Blend = blend;
		nBrush.WrapMode = wrapm;
		// Optional parts are read in a fixed order, matrix, then blend, then color blend, because
		// each one moves pos for the next.
		if (((int)flags & 2) > 0)
		{
			Matrix mtx = ReadMatrix(data, ref pos, size);
			nBrush.Transform = mtx;
		}
		if (((int)flags & 8) > 0)
		{
			float[] sngPositionsH;
			float[] sngFactorsH;
			pos = ReadBlend(data, pos, GraphicsStateBase.Single_SIZE, out sngPositionsH, out sngFactorsH);
			Blend blend2 = new Blend();
			blend2.Factors = sngFactorsH;
			blend2.Positions = sngPositionsH;
			nBrush.Blend = blend2;
		}
		// The color blend is read only while data remains past pos.
		if (((int)flags & 4) > 0 && pos < data.Length)
		{
			ColorBlend cb = ReadInterpolationColors(data, ref pos, GraphicsStateBase.Single_SIZE);
			nBrush.InterpolationColors = cb;
		}
		// Gamma correction follows flag bit 128.
		nBrush.GammaCorrection = ((int)flags & 128) > 0;
		return nBrush;
	}

	/// <summary>
	/// Decodes a path gradient: flags, wrap mode, center color and point, surround colors, the
	/// boundary path, then optional parts by flag.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		GradientBrushFlags flags = ReadGradientBrushFlags(data, ref pos);
		WrapMode wrapm = ReadWrapMode(data, ref pos);
		Color centerColor = ReadARGB(data, ref pos);
		PointF centerPoint = ReadPointF(data, ref pos, GraphicsStateBase.Single_SIZE);
		Int32 surroundColors = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		// A count of zero gives an empty surround array.
		Color[] pathArgbs = new Color[surroundColors];
		for (int i = 0; i < surroundColors; i++)
		{
			Color color = ReadARGB(data, ref pos);
			pathArgbs[i] = color;
		}

		//跳过路径长度
		pos = pos + GraphicsStateBase.Int32_SIZE;
		// The boundary path uses the same serialized layout as a cached path object.
		GraphicsPath path = EmfToGraphicsPath(data, ref pos);

		PathGradientBrush pBrush = new PathGradientBrush(path.PathPoints, wrapm);
		pBrush.CenterColor = centerColor;
		pBrush.CenterPoint = centerPoint;
		pBrush.SurroundColors = pathArgbs;

		Blend blend = new Blend();
		pBrush.Blend = blend;

		if ((flags & GradientBrushFlags.Matrix) != 0)
		{
			Matrix mtx = ReadMatrix(data, ref pos, GraphicsStateBase.Single_SIZE);
			pBrush.Transform = mtx;
		}
		if ((flags & GradientBrushFlags.Blend) != 0)
		{
			float[] sngPositionsH;
			float[] sngFactorsH;
			pos = ReadBlend(data, pos, GraphicsStateBase.Single_SIZE, out sngPositionsH, out sngFactorsH);
			Blend blend2 = new Blend();
			blend2.Factors = sngFactorsH;
			blend2.Positions = sngPositionsH;
			pBrush.Blend = blend2;
		}
		if ((flags & GradientBrushFlags.ColorBlend) != 0)
		{
			ColorBlend cb = ReadInterpolationColors(data, ref pos, GraphicsStateBase.Single_SIZE);
			pBrush.InterpolationColors = cb;
		}
		if ((flags & GradientBrushFlags.FocusScales) != 0)
		{
			// An int32 before the two focus scale floats is skipped.
			pos = pos + GraphicsStateBase.Int32_SIZE;
			PointF ptf = ReadPointF(data, ref pos, GraphicsStateBase.Single_SIZE);
			pBrush.FocusScales = ptf;
		}
		return pBrush;
	}

	private Brush ReadTextureBrush(byte[] data, ref int pos)
	{
		TextureBrush brush = null;

		int imgAttributesFlag = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		// Bit 2 of the first int32 says a transform matrix follows the wrap mode.
		bool transformOn = !((imgAttributesFlag & 2) == 0);

		WrapMode mode = ReadWrapMode(data, ref pos);
		Matrix matrix = null;
		if (transformOn)
		{
			matrix = ReadMatrix(data, ref pos, GraphicsStateBase.Single_SIZE);
		}
		// The texture image follows the optional matrix and is decoded like an image object.
		Image image = EmfToImage(data, ref pos);
		brush = new TextureBrush(image, mode);
		if (transformOn)
		{
			brush.Transform = matrix;
		}

		return brush;
	}

	/// <summary>
	/// Flags bit 0x4000 selects Int16_SIZE coordinates, otherwise Single_SIZE; callers pass this
	/// width to ReadFloat and advance pos by it.
	/// </summary>
	private int GetPointSize(int flags)
	{
		if ((flags & 0x4000) != 0)
			return GraphicsStateBase.Int16_SIZE;
		return GraphicsStateBase.Single_SIZE;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int pos)
	{
		int wrap = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		WrapMode mode = (WrapMode)wrap;
		return mode;
	}

	private GradientBrushFlags ReadGradientBrushFlags(byte[] data, ref int pos)
	{
		int itemInt32 = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;

		GradientBrushFlags flags = (GradientBrushFlags)itemInt32;
		return flags;
	}

	/// <summary>
	/// Reads a count, then count positions and count factors, sorts the pairs by position and
	/// returns the new read offset. Example: positions [1, 0] with factors [0.2, 0.8] become [0, 1]
	/// and [0.8, 0.2].
	/// </summary>
	private int ReadBlend(byte[] data, int start, int singleSize, out float[] positions, out float[] factors)
	{
		int pos = start;
		int count = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		//获取数组长度
		positions = new Single[count];
		factors = new Single[count];

		for (int i = 0; i < count; i++)
		{
			positions[i] = ReadFloat(data, pos, GraphicsStateBase.Single_SIZE);
			pos = pos + GraphicsStateBase.Single_SIZE;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = ReadFloat(data, pos, GraphicsStateBase.Single_SIZE);
			pos = pos + GraphicsStateBase.Single_SIZE;
		}
		// Array.Sort with two arrays reorders factors along with their positions, keeping each
		// pair together.
		Array.Sort(positions, factors);

		return pos;
	}

	//读取组合颜色
	private ColorBlend ReadInterpolationColors(byte[] data, ref int pos, int singleSize)
	{
		// 用于存储数组大小
		Int32 count = BitConverter.ToInt32(data, pos);
		// Layout: count, count positions, then count ARGB colors.
		pos = pos + GraphicsStateBase.Int32_SIZE;

		//创建Positions数组
		Single[] positions = new Single[count];
		for (int i = 0; i < count; i++)
		{
			Single position = ReadFloat(data, pos, singleSize);
			pos = pos + singleSize;
			positions[i] = position;
		}

		//创建颜色数组
		Color[] args = new Color[count];

		// 读 ARGB
		for (int i = 0; i < count; i++)
		{
			Color color = ReadARGB(data, ref pos);
			//把颜色拷贝进数组
			args[i] = color;
		}

		ColorBlend colorBlend = new ColorBlend(count);
		// Colors are sorted together with their positions, as in ReadBlend.
		Array.Sort(positions, args);

		colorBlend.Positions = positions;
		colorBlend.Colors = args;

		return colorBlend;
	}

	/// <summary>
	/// Reads count consecutive points; zero gives an empty array.
	/// </summary>
	private PointF[] ReadPointF(byte[] data, ref int pos, int count, int pointSize)
	{
		PointF[] pointfs = new PointF[count];
		for (int util = 0; util < count; util++)
		{
			pointfs[util] = ReadPointF(data, ref pos, pointSize);
		}
		return pointfs;
	}

	private PointF ReadPointF(byte[] data, ref int pos, int singleSize)
	{
		// 读取数据
		Single x = ReadFloat(data, pos, singleSize);
		// Each coordinate occupies singleSize bytes, so a point takes twice that.
		pos = pos + singleSize;
		Single y = ReadFloat(data, pos, singleSize);
		pos = pos + singleSize;
		PointF pointf = new PointF(x, y);
		return pointf;
	}

	private RectangleF ReadRectF(byte[] data, ref int pos, int singleSize)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Single x = ReadFloat(data, pos, singleSize);
		pos = pos + singleSize;
		Single y = ReadFloat(data, pos, singleSize);
		pos = pos + singleSize;
		Single width = ReadFloat(data, pos, singleSize);
		pos = pos + singleSize;
		Single height = ReadFloat(data, pos, singleSize);
		pos = pos + singleSize;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Integer rectangle as four consecutive int32 values; used for the EMF header bounds.
	/// </summary>
	private Rectangle ReadRectangle(byte[] data, ref int pos)
	{
		int int32Size = GraphicsStateBase.Int32_SIZE;
		int x = BitConverter.ToInt32(data, pos);
		pos = pos + int32Size;
		int y = BitConverter.ToInt32(data, pos);
		pos = pos + int32Size;
		int width = BitConverter.ToInt32(data, pos);
		pos = pos + int32Size;
		int height = BitConverter.ToInt32(data, pos);
		pos = pos + int32Size;
		return new Rectangle(x, y, width, height);
	}

	/// <summary>
	/// Reads at pos but leaves pos unchanged despite the ref parameter; callers that need to move
	/// on add the size themselves.
	/// </summary>
	private int ReadInt32(byte[] data, ref int pos)
	{
		int i = BitConverter.ToInt32(data, pos);
		return i;
	}

	private Color ReadARGB(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Byte blue, green, red, alpha;

		// 读取
		blue = data[pos];
		pos++;
		green = data[pos];
		pos++;
		red = data[pos];
		pos++;
		alpha = data[pos];
		pos++;

		Color clr = Color.FromArgb(alpha, red, green, blue);
		return clr;
	}

	private Matrix ReadMatrix(byte[] data, ref int pos, int singleSize)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		// Six elements in the order the Matrix constructor takes them: m11, m12, m21, m22, dx, dy.
		Single[] sngElements = new Single[6];
		int i = 0;
		while (i < sngElements.Length)
		{
			Single element = ReadFloat(data, pos, singleSize);
			pos = pos + singleSize;
			sngElements[i] = element;
			i++;
		}

		Matrix mtx = new Matrix(sngElements[0], sngElements[1], sngElements[2], sngElements[3], sngElements[4], sngElements[5]);
		return mtx;
	}

	private float[] ReadFloatArray(byte[] data, ref int pos, int singleSize)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		// An int32 count precedes the values; zero gives an empty array.
		int count = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			float value = ReadFloat(data, pos, singleSize);
			pos = pos + singleSize;
			values[i] = value;
		}
		return values;
	}

	private CombineMode ReadCombineType(int flags)
	{
		// Example: flags 0x0105 gives combine value 1, which is CombineMode.Intersect, and key 5.
		int combIndex = (flags >> 8) & 0xff;
		CombineMode mode = (CombineMode)combIndex;
		return mode;
	}

	private MatrixOrder IsPrepend(int flags)
	{
		// Bit 0x2000 set gives Append; clear gives Prepend.
		if ((flags & 0x2000) != 0)
		{
			return MatrixOrder.Append;
		}
		return MatrixOrder.Prepend;
	}

	private FillMode GetFillMode(int flags)
	{
		// Bit 0x2000 set gives Winding; clear gives Alternate.
		if ((flags & 0x2000) != 0)
			return FillMode.Winding;
		return FillMode.Alternate;
	}

	private bool IsSupport(int flags)
	{
		// Bit 0x8000 marks an inline color instead of a brush index.
		return (flags & 0x8000) > 0;
	}

	private int GetKey(int flags)
	{
		// The low byte of flags is the object key, so keys range from 0 to 255.
		return flags & 0xff;
	}

	/// <summary>
	/// Only NaN is rejected; zero, negative and infinite values pass.
	/// </summary>
	private bool IsValidRect(RectangleF rect)
	{
		if (float.IsNaN(rect.X))
			return false;
		if (float.IsNaN(rect.Y))
			return false;
		if (float.IsNaN(rect.Width))
			return false;
		return !float.IsNaN(rect.Height);
	}

	private bool ContainsDevanagari(string text)
	{
		foreach (char c in text)
		{
			// Only characters from U+0900 to U+097F, the Devanagari block, count; the first one
			// found ends the scan.
			if (c < 0x0900)
				continue;
			if (c > 0x097F)
				continue;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns a stream holding the bitmap re-saved at quality 100 through the encoder with the
	/// fixed MIME type below, or null when the image is null, not a Bitmap, already PNG, no encoder
	/// matches, or the save fails. Callers draw the original image whenever null comes back.
	/// </summary>
	private MemoryStream ReencodeImage(Image image)
	{
		if (image == null)
			return null;
		if (!(image is Bitmap))
			return null;
		if (image.RawFormat.Equals(ImageFormat.Png))
			return null;

		MemoryStream stream = new MemoryStream();
		EncoderParameter qualityParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = qualityParameter;
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo encoder = null;
		foreach (ImageCodecInfo codec in encoders)
		{
			if (codec.MimeType == "image/x-placeholder")
			{
				encoder = codec;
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
				// A failed save drops the stream and returns null; the quality parameter is
				// disposed in every case.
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
			qualityParameter.Dispose();
		}
		return stream;
	}

	#endregion

	#endregion

	#region EMF支持方法

	//加载GraphicsPath
	private GraphicsPath EmfToGraphicsPath(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		pos = pos + GraphicsStateBase.Int32_SIZE;
		GraphicsPath path = null;
		int pointSize = GraphicsStateBase.Single_SIZE;
		int count = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		int pathFlags = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		// The fill mode comes from bit 0x2000 of the path's own flags, and bit 0x4000 of the same
		// flags picks the point width.
		FillMode fillMode = GetFillMode(pathFlags);

		// A zero or negative count gives an empty path and reads no points.
		if (count <= 0)
		{
			path = new GraphicsPath();
		}
		else
		{
			pointSize = GetPointSize(pathFlags);
			PointF[] points = ReadPointF(data, ref pos, count, pointSize);
			byte[] types = new byte[count];
			Array.Copy(data, pos, types, 0, count);
			path = new GraphicsPath(points, types);
			pos = pos + count;
			// Example: 5 type bytes leave 5 % 4 = 1, so 3 padding bytes are skipped and pos
			// advances 8 in all.
			int padding = count % 4;
			if (padding > 0)
				pos = pos + (4 - padding);
		}

		path.FillMode = fillMode;
		return path;
	}

	/// <summary>
	/// Reads the outline of a custom cap; unlike EmfToGraphicsPath it skips the path flags, takes
	/// the point width from the pen's flags and skips no padding.
	/// </summary>
	private GraphicsPath ReadCapPath(byte[] data, ref int pos, int flags)
	{
		pos = pos + GraphicsStateBase.Int32_SIZE;
		int count = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		//跳过路径标志
		pos = pos + GraphicsStateBase.Int32_SIZE;
		PointF[] points = ReadPointF(data, ref pos, count, GetPointSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, pos, types, 0, count);
		GraphicsPath path = new GraphicsPath(points, types);
		pos = pos + count;
		return path;
	}

	#endregion

	#region EMFPLus 加载Pen
	/// <summary>
	/// Decodes a pen: header fields, width, then each optional field in a fixed order when its
	/// PenFlags bit is set, and finally the pen's brush.
	/// </summary>
	private Pen EmfToPen(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		// Cleared for every pen, so currentPath only holds a cap when this pen supplies one.
		currentPath = null;
		Pen pen = null;

		// The version value is kept because the custom end-cap scan below searches for it.
		int version = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		pos = pos + GraphicsStateBase.Int32_SIZE;
		int singleSize = GraphicsStateBase.Single_SIZE;
		int num = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		PenFlags flags = (PenFlags)num;
		// The int32 after the flags is skipped before the width.
		pos = pos + GraphicsStateBase.Int32_SIZE;

		//读取画笔宽度
		Single width = ReadFloat(data, pos, singleSize);
		pos = pos + singleSize;

		// The color is left empty; the brush read at the end gives the pen its paint.
		pen = new Pen(Color.Empty, width);

		// Each optional field is read only when its bit is set, and the order of these blocks must
		// follow the record's layout because each one moves pos for the next.
		if ((flags & PenFlags.Transform) != 0)
		{
			Matrix mtx = ReadMatrix(data, ref pos, GraphicsStateBase.Single_SIZE);
			pen.Transform = mtx;
		}

		if ((flags & PenFlags.StartCap) != 0)
		{
			int startCapIndex = BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pen.StartCap = (LineCap)startCapIndex;
		}

		if ((flags & PenFlags.EndCap) != 0)
		{
			int endCapIndex = BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pen.EndCap = (LineCap)endCapIndex;
		}

		if ((flags & PenFlags.LineJoin) != 0)
		{
			int joinIndex = BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pen.LineJoin = (LineJoin)joinIndex;
		}

		//设置极限边
		if ((flags & PenFlags.MiterLimit) != 0)
		{
			Single miterLimit = BitConverter.ToSingle(data, pos);
			pos = pos + GraphicsStateBase.Single_SIZE;
			pen.MiterLimit = miterLimit;
		}

		//虚线参数
		if ((flags & PenFlags.DashStyle) != 0)
		{
			int styleIndex = BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pen.DashStyle = (DashStyle)styleIndex;
		}

		if ((flags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pen.DashCap = dashCap;
		}

		if ((flags & PenFlags.DashOffset) != 0)
		{
			Single dashOffset = BitConverter.ToSingle(data, pos);
			pos = pos + GraphicsStateBase.Single_SIZE;
			pen.DashOffset = dashOffset;
		}

		if ((flags & PenFlags.DashPattern) != 0)
		{
			Single[] pattern = ReadFloatArray(data, ref pos, GraphicsStateBase.Single_SIZE);
			pen.DashPattern = pattern;
		}

		if ((flags & PenFlags.Alignment) != 0)
		{
			PenAlignment pa = (PenAlignment)BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pen.Alignment = pa;
		}

		if ((flags & PenFlags.CompoundArray) != 0)
		{
			Single[] compoundArray = ReadFloatArray(data, ref pos, GraphicsStateBase.Single_SIZE);
			pen.CompoundArray = compoundArray;
		}

		if ((flags & PenFlags.CustomStartCap) != 0)
		{
			// Custom start cap data is skipped as a whole: an int32 length, then that many bytes.
			int dash = BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pos = pos + dash;
		}

		if ((flags & PenFlags.CustomEndCap) != 0)
		{
			// Four int32 fields are skipped before the end-cap value is read.
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pos = pos + GraphicsStateBase.Int32_SIZE;
			pos = pos + GraphicsStateBase.Int32_SIZE;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, pos);
			int marker = 0;
			// Steps forward four bytes at a time until the int32 at pos equals the pen's version
			// value, which positions pos for ReadCapPath.
			do
			{
				pos = pos + GraphicsStateBase.Int32_SIZE;
				marker = BitConverter.ToInt32(data, pos);
			}
			while (marker != version);

			GraphicsPath capPath = ReadCapPath(data, ref pos, (int)flags);
			// The cap path's points and types are copied into a new path kept for
			// EMFPlusDrawCurve.
			currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}

		// The brush follows all optional pen fields.
		Brush brush = EmfToBrush(data, ref pos);
		pen.Brush = brush;
		return pen;
	}
	#endregion

	#region EMFPlus 加载Region
	/// <summary>
	/// Decodes a region: an int32 is skipped, a node count is halved into the number of combine
	/// steps, the modes are read, then the first node and each later node joined to the result with
	/// its mode.
	/// </summary>
	private Region EmfToRegion(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		//定义变量
		Region region = null;
		pos = pos + GraphicsStateBase.Int32_SIZE;
		int int32Size = GraphicsStateBase.Int32_SIZE;
		int count = BitConverter.ToInt32(data, pos);
		pos = pos + int32Size;
		// Example: a count of 5 gives 5 / 2 = 2 combine steps by integer division.
		count /= 2;

		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			int modeIndex = BitConverter.ToInt32(data, pos);
			pos = pos + int32Size;
			// Modes are stored in reverse order of reading, so the first mode read is applied
			// last.
			modes[modes.Length - 1 - i] = (CombineMode)modeIndex;
		}

		region = ReadRegionNode(data, ref pos, int32Size);
		// Decoding stops early and returns what has been built when the buffer runs out.
		if (pos >= data.Length)
			return region;
		if (modes.Length <= 0)
			return region;

		for (int i = 0; i < modes.Length; i++)
		{
			if (pos >= data.Length)
				return region;
			CombineMode mode = modes[i];
			Region next = ReadRegionNode(data, ref pos, int32Size);
			region = CombineRegion(region, next, mode);
		}

		//返回Region对象
		return region;
	}

	private Region ReadRegionNode(byte[] data, ref int pos, int singleSize)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		Region region = null;
		// An int32 state selects the node kind; a state matching no case returns null.
		int stateIndex = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		ObjectRegionInitState state = (ObjectRegionInitState)stateIndex;
		switch (state)
		{
			case ObjectRegionInitState.Rectangle:
				// 创建矩形框
				RectangleF rect = ReadRectF(data, ref pos, singleSize);
				region = new Region(rect);
				break;

			case ObjectRegionInitState.GraphpicsPath:
				GraphicsPath p = ReadRegionPath(data, ref pos, singleSize);
				if (p != null)
					region = new Region(p);
				break;

			case ObjectRegionInitState.Empty:
				// An empty rectangle region made empty explicitly.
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

	private GraphicsPath ReadRegionPath(byte[] data, ref int pos, int singleSize)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		//跳过路径长度
		pos = pos + GraphicsStateBase.Int32_SIZE;
		GraphicsPath path = EmfToGraphicsPath(data, ref pos);
		return path;
	}

	/// <summary>
	/// Replace returns a clone of other; every other mode changes region in place and returns it.
	/// Null for either argument throws.
	/// </summary>
	private Region CombineRegion(Region region, Region other, CombineMode mode)
	{
		if (region == null)
			throw new ArgumentNullException("region");
		if (other == null)
			throw new ArgumentNullException("other");

		switch (mode)
		{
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

	#endregion

	#region EMFPLus 加载Font
	/// <summary>
	/// Decodes a font: an int32 is skipped, then the size divided by the canvas resolution, the
	/// unit, the style, a reserved field, and the UTF-16 family name.
	/// </summary>
	private Font EmfToFont(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		pos = pos + GraphicsStateBase.Int32_SIZE;
		int singleSize = GraphicsStateBase.Single_SIZE;

		// 浮点数的实际大小
		float size = ReadFloat(data, pos, singleSize);
		pos = pos + singleSize;
		// Example: a stored size of 960 at a Dpi of 96 gives 10.
		size = size / Canvas.Dpi;

		// 获取信息(单位)
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;

		// 获取样式信息
		FontStyle style = (FontStyle)BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;

		//跳过保留区域 4位
		pos = pos + GraphicsStateBase.Int32_SIZE;

		// 长度
		Int32 length = BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;

		// 获取字符
		int charIndex = length << 1;
		char[] chars = Encoding.Unicode.GetChars(data, pos, charIndex);
		pos = pos + charIndex;

		// 获取字体名称
		string strFamilyName = new String(chars);

		// 生成字体
		return new Font(strFamilyName, size, style, unit);
	}

	#endregion

	#region EMFPLus 加载StringFormat
	/// <summary>
	/// Decodes a string format field by field in the fixed record order; each field moves pos by
	/// its own width.
	/// </summary>
	private StringFormat EmfToStringFormat(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		pos = pos + GraphicsStateBase.Int32_SIZE;
		int int1 = GraphicsStateBase.Int32_SIZE;

		// Get Flags
		int value = BitConverter.ToInt32(data, pos);
		pos = pos + int1;

		//创建StringFormat类对象
		StringFormat strfmt = new StringFormat((StringFormatFlags)value);

		// skip Language
		pos = pos + int1;

		// GetAlignment
		value = BitConverter.ToInt32(data, pos);
		pos = pos + int1;
		strfmt.Alignment = (StringAlignment)value;

		// Get LineAlignment
		value = BitConverter.ToInt32(data, pos);
		pos = pos + int1;
		strfmt.LineAlignment = (StringAlignment)value;

		// Get DigitSubstitute and DigitLanguage
		value = BitConverter.ToInt32(data, pos);
		pos = pos + int1;
		StringDigitSubstitute digitSub = (StringDigitSubstitute)value;

		// Only the low 16 bits of this field are used as the digit language.
		int digitLanguage = BitConverter.ToInt32(data, pos) & 0xffff;
		pos = pos + int1;

		strfmt.SetDigitSubstitution(digitLanguage, digitSub);

		//Get First Tab Offset
		float sngFirstTabOffset = BitConverter.ToSingle(data, pos);
		pos = pos + GraphicsStateBase.Single_SIZE;

		// Get HotkeyPrefix
		value = BitConverter.ToInt32(data, pos);
		pos = pos + int1;
		strfmt.HotkeyPrefix = (HotkeyPrefix)value;

		// skip 12
		pos = pos + 12;

		// Get Trimming
		value = BitConverter.ToInt32(data, pos);
		pos = pos + int1;
		strfmt.Trimming = (StringTrimming)value;

		// Get TabStopCount
		int count = BitConverter.ToInt32(data, pos);
		// Both counts are read before either array, since tab stops and then ranges follow them.
		pos = pos + int1;

		// Get RangeCount
		int charRangeCount = BitConverter.ToInt32(data, pos);
		pos = pos + int1;

		// Get TabStops
		if (count > 0)
		{
			float[] sngTabStops = new float[count];
			for (int index = 0; index < count; index++)
			{
				sngTabStops[index] = BitConverter.ToSingle(data, pos);
				pos = pos + GraphicsStateBase.Single_SIZE;
			}
			strfmt.SetTabStops(sngFirstTabOffset, sngTabStops);
		}

		// Get CharacterRange
		if (charRangeCount > 0)
		{
			CharacterRange[] charRanges = new CharacterRange[charRangeCount];

			//循环读取字符集
			for (int index = 0; index < charRangeCount; index++)
			{
				int first = BitConverter.ToInt32(data, pos);
				pos = pos + GraphicsStateBase.Int32_SIZE;

				int length = BitConverter.ToInt32(data, pos);
				pos = pos + GraphicsStateBase.Int32_SIZE;

				// The second value is treated as an end: first 2 and value 7 give a range starting
				// at 2 of length 5.
				charRanges[index] = new CharacterRange(first, length - first);
			}
			strfmt.SetMeasurableCharacterRanges(charRanges);
		}

		return strfmt;
	}
	#endregion

	#region EMFPLus 加载Brush
	/// <summary>
	/// An int32 is skipped, then the brush type selects a decoder; an unknown type returns null.
	/// </summary>
	private Brush EmfToBrush(byte[] data, ref int pos)
	{
		pos = pos + GraphicsStateBase.Int32_SIZE;
		//读取笔刷的类型
		BrushType brushType = (BrushType)BitConverter.ToInt32(data, pos);
		pos = pos + GraphicsStateBase.Int32_SIZE;
		Brush brush = null;
		switch (brushType)
		{
			case BrushType.SolidBrush:
				//读取指定颜色
				Color color = ReadARGB(data, ref pos);
				brush = new SolidBrush(color);
				break;
			case BrushType.HatchBrush:
				brush = ReadHatchBrush(data, ref pos);
				break;
			case BrushType.TextureBrush:
				brush = ReadTextureBrush(data, ref pos);
				break;
			case BrushType.PathGradientBrush:
				brush = ReadPathGradientBrush(data, ref pos);
				break;
			case BrushType.LienarGradientBrush:
				brush = ReadLinearBrush(data, ref pos);
				break;
		}
		return brush;
	}
	#endregion

	#region EMFPlus 加载Image
	/// <summary>
	/// Decodes an image: an int32 is skipped, then the format. Format 0 returns null, a raw bitmap
	/// is copied into a new Bitmap, and compressed bitmaps and metafiles are loaded from a stream
	/// over the remaining bytes.
	/// </summary>
	private Image EmfToImage(byte[] data, ref int pos)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		pos = pos + GraphicsStateBase.Int32_SIZE;
		int int32Size = GraphicsStateBase.Int32_SIZE;
		Image img = null;

		//获取图象格式
		Int32 imgType = BitConverter.ToInt32(data, pos);
		pos = pos + int32Size;
		ObjectImageFormat imgFormat = (ObjectImageFormat)imgType;

		if (imgType == 0)
			return img;

		bool isRawBitmap = false;
		int length = 0;

		if (imgFormat == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, pos);
			pos = pos + int32Size;
			int height = BitConverter.ToInt32(data, pos);
			pos = pos + int32Size;
			int stride = BitConverter.ToInt32(data, pos);
			pos = pos + int32Size;
			PixelFormat pixFormat = (PixelFormat)BitConverter.ToInt32(data, pos);
			pos = pos + int32Size;

			// A bitmap with zero width, height or stride holds compressed data instead of raw
			// pixels.
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			// An int32 after the pixel format is skipped before the data.
			pos = pos + GraphicsStateBase.Int32_SIZE;

			if (isRawBitmap)
			{
				long required = (long)stride * height;
				// Negative sizes, a start beyond the buffer, or fewer bytes left than stride times
				// height throw before anything is copied.
				if (width < 0 || height < 0 || stride < 0 || pos < 0 || pos > data.Length || required > data.Length - pos)
					throw new ArgumentOutOfRangeException("data");

				length = (int)required;
				byte[] buffer = new byte[length];
				Array.Copy(data, pos, buffer, 0, length);

				Bitmap bm = new Bitmap(width, height, pixFormat);
				BitmapData bd = bm.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixFormat);
				IntPtr ptr = bd.Scan0;
				// Rows are copied one at a time, using at most the smaller of the two strides per
				// row. Example: width 3 at 24 bits per pixel with stride 12 copies 12 bytes per
				// row into each 12-byte locked row.
				int rowBytes = Math.Min(stride, Math.Abs(bd.Stride));
				for (int row = 0; row < height; row++)
				{
					IntPtr rowPtr = new IntPtr(ptr.ToInt64() + (long)row * bd.Stride);
					Marshal.Copy(buffer, row * stride, rowPtr, rowBytes);
				}

				//解锁并返回Image类对象
				bm.UnlockBits(bd);
				img = bm;
				buffer = null;
			}
			else
			{
				// Compressed bitmap data runs to the end of the buffer.
				length = data.Length - pos;
			}
		}
		else if (imgFormat == ObjectImageFormat.Metafile)
		{
			// An int32 is skipped, then an explicit data length is read for the metafile.
			pos = pos + GraphicsStateBase.Int32_SIZE;
			length = BitConverter.ToInt32(data, pos);
			pos = pos + GraphicsStateBase.Int32_SIZE;
		}

		if (isRawBitmap)
			return img;

		// The stream wraps the buffer directly and is not disposed, as Image.FromStream needs its
		// stream for the lifetime of the image.
		MemoryStream stream = new MemoryStream(data, pos, length);
		img = Image.FromStream(stream);
		return img;
	}
	#endregion
}

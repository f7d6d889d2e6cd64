/*
 * Plays back EMF+ metafile records onto a drawing canvas. The base renderer enumerates the records
 * through the callback from CreateEnumerateProc. PlayRecord copies each record's bytes, lets
 * PlayGdiRecord forward embedded GDI records, and then dispatches on the record type to a handler.
 * Each handler decodes its fields with the Read helpers and calls the matching Canvas operation.
 * Object records decode pens, brushes, paths, regions, images, fonts and string formats into a
 * shared object table keyed by the low byte of the flags, where later drawing records look them
 * up; Save and BeginContainer also park canvas states there for Restore and EndContainer.
 * Exceptions thrown by a handler are swallowed, so playback moves on to the next record.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

internal class MetafileRecordPlayer : MetafileRenderer
{
	#region Fields
	/// <summary>
	/// Object table shared by every handler. Object records add to it, drawing records read from
	/// it, and save and container records store and take states through it. It is created on first
	/// use by the Objects property and released in ReleaseResources.
	/// </summary>
	private ObjectTable objects;
	private PdfUnitConvertor widthConvertor;
	private PdfUnitConvertor heightConvertor;
	/// <summary>
	/// Only the first constructor assigns this; the canvas constructor leaves it at its default
	/// value.
	/// </summary>
	private MetafileType metafileType;
	/// <summary>
	/// True while embedded GDI records are being forwarded to native playback. It is switched on by
	/// a GetDC record in a metafile that is not EmfPlusDual, and switched off by the first record
	/// outside the EMF range.
	/// </summary>
	private bool playingGdiRecords;
	/// <summary>
	/// End-cap outline taken from the most recently read pen that had a custom end cap. ReadPen
	/// resets it to null on every pen, and DrawCurve passes its points to the canvas.
	/// </summary>
	private GraphicsPath customEndCapPath;
	/// <summary>
	/// Starts true and stays true until FillRects skips a fill. After that, every later rectangle
	/// fill is drawn without the check.
	/// </summary>
	private bool checkBackgroundFill;
	#endregion

	#region Constructors
	public MetafileRecordPlayer(MetafileType type, SizeF size)
		: base(size)
	{
		checkBackgroundFill = true;
		metafileType = type;
		widthConvertor = new PdfUnitConvertor(size.Width);
		heightConvertor = new PdfUnitConvertor(size.Height);
	}

	public MetafileRecordPlayer(GraphicsCanvas canvas, SizeF size)
		: base(canvas)
	{
		checkBackgroundFill = true;
		widthConvertor = new PdfUnitConvertor(size.Width);
		heightConvertor = new PdfUnitConvertor(size.Height);
	}
	#endregion

	#region Properties
	public override MetafileType SourceMetafileType
	{
		get
		{
			return metafileType;
		}
	}

	/// <summary>
	/// Creates the table on first access, so handlers never see null, including after
	/// ReleaseResources has cleared the field.
	/// </summary>
	private ObjectTable Objects
	{
		get
		{
			if (objects == null)
			{
				objects = new ObjectTable();
			}
			return objects;
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Runs the base cleanup first, then disposes the object table and the cap path. It nulls both
	/// fields so that a later access to Objects starts a fresh table.
	/// </summary>
	public override void ReleaseResources()
	{
		base.ReleaseResources();
		if (objects != null)
		{
			objects.Dispose();
			objects = null;
		}
		if (customEndCapPath != null)
		{
			customEndCapPath.Dispose();
			customEndCapPath = null;
		}
	}

	/// <summary>
	/// Hands PlayRecord to the base enumeration as the per-record callback.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	/// <summary>
	/// Handles one enumerated record and always returns true, so enumeration continues even when a
	/// handler throws. The buffer is a private copy of the record. When recordData is IntPtr.Zero,
	/// the buffer stays zero-filled at dataSize bytes.
	/// </summary>
	private bool PlayRecord(EmfPlusRecordType recordType
		, int flags, int dataSize, IntPtr recordData
		, PlayRecordCallback callback)
	{
		byte[] data = new byte[dataSize];
		if (recordData != IntPtr.Zero)
		{
			Marshal.Copy(recordData, data, 0, dataSize);
		}

		// Forwarding of embedded GDI records runs before the switch, so a record that ends a GDI
		// run is still handled normally below.
		PlayGdiRecord(recordType, flags, dataSize, recordData, callback);

		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					ApplyHeader(data);
					break;
				case EmfPlusRecordType.EmfEof:
					EndPlayback();
					break;
				case EmfPlusRecordType.Header:
					ApplyPlusHeader(data, flags);
					break;
				case EmfPlusRecordType.EndOfFile:
					EndPlayback();
					break;
				case EmfPlusRecordType.Object:
					SetObject(data, flags);
					break;
				case EmfPlusRecordType.Clear:
					Clear(data);
					break;
				case EmfPlusRecordType.FillRects:
					FillRects(data, flags);
					break;
				case EmfPlusRecordType.DrawRects:
					DrawRects(data, flags);
					break;
				case EmfPlusRecordType.FillPolygon:
					FillPolygon(data, flags);
					break;
				case EmfPlusRecordType.DrawLines:
					DrawLines(data, flags);
					break;
				case EmfPlusRecordType.FillEllipse:
					FillEllipse(data, flags);
					break;
				case EmfPlusRecordType.DrawEllipse:
					DrawEllipse(data, flags);
					break;
				case EmfPlusRecordType.FillPie:
					FillPie(data, flags);
					break;
				case EmfPlusRecordType.DrawPie:
					DrawPie(data, flags);
					break;
				case EmfPlusRecordType.DrawArc:
					DrawArc(data, flags);
					break;
				case EmfPlusRecordType.FillRegion:
					FillRegion(data, flags);
					break;
				case EmfPlusRecordType.FillPath:
					FillPath(data, flags);
					break;
				case EmfPlusRecordType.DrawPath:
					DrawPath(data, flags);
					break;
				case EmfPlusRecordType.FillClosedCurve:
					FillClosedCurve(data, flags);
					break;
				case EmfPlusRecordType.DrawClosedCurve:
					DrawClosedCurve(data, flags);
					break;
				case EmfPlusRecordType.DrawCurve:
					DrawCurve(data, flags);
					break;
				case EmfPlusRecordType.DrawBeziers:
					DrawBeziers(data, flags);
					break;
				case EmfPlusRecordType.DrawImage:
					DrawImage(data, flags);
					break;
				case EmfPlusRecordType.DrawImagePoints:
					DrawImagePoints(data, flags);
					break;
				case EmfPlusRecordType.DrawString:
					DrawString(data, flags);
					break;
				case EmfPlusRecordType.SetRenderingOrigin:
					SetRenderingOrigin(data);
					break;
				case EmfPlusRecordType.SetAntiAliasMode:
					SetAntiAliasMode(data, flags);
					break;
				case EmfPlusRecordType.SetTextRenderingHint:
					SetTextRenderingHint(flags);
					break;
				case EmfPlusRecordType.SetTextContrast:
					SetTextContrast(flags);
					break;
				case EmfPlusRecordType.SetInterpolationMode:
					SetInterpolationMode(data, flags);
					break;
				case EmfPlusRecordType.SetPixelOffsetMode:
					SetPixelOffsetMode(data, flags);
					break;
				case EmfPlusRecordType.SetCompositingMode:
					SetCompositingMode(data, flags);
					break;
				case EmfPlusRecordType.SetCompositingQuality:
					SetCompositingQuality(data, flags);
					break;
				case EmfPlusRecordType.Save:
					Save(data);
					break;
				case EmfPlusRecordType.Restore:
					Restore(data);
					break;
				case EmfPlusRecordType.BeginContainer:
					BeginContainer(data, flags);
					break;
				case EmfPlusRecordType.BeginContainerNoParams:
					BeginContainer(data);
					break;
				case EmfPlusRecordType.EndContainer:
					EndContainer(data);
					break;
				case EmfPlusRecordType.SetWorldTransform:
					SetWorldTransform(data);
					break;
				case EmfPlusRecordType.ResetWorldTransform:
					ResetWorldTransform(data);
					break;
				case EmfPlusRecordType.MultiplyWorldTransform:
					MultiplyWorldTransform(data, flags);
					break;
				case EmfPlusRecordType.TranslateWorldTransform:
					TranslateWorldTransform(data, flags);
					break;
				case EmfPlusRecordType.ScaleWorldTransform:
					ScaleWorldTransform(data, flags);
					break;
				case EmfPlusRecordType.RotateWorldTransform:
					RotateWorldTransform(data, flags);
					break;
				case EmfPlusRecordType.SetPageTransform:
					// Only the first SetPageTransform on a canvas is applied. The flag is set
					// before the handler runs, so a later record is ignored even if the first one
					// carried the World unit and changed nothing.
					if (!Canvas.IsPageTransformSet())
					{
						Canvas.SetPageTransformSet(true);
						SetPageTransform(data, flags);
					}
					break;
				case EmfPlusRecordType.ResetClip:
					ResetClip(data);
					break;
				case EmfPlusRecordType.SetClipRect:
					SetClipRect(data, flags);
					break;
				case EmfPlusRecordType.SetClipPath:
					SetClipPath(data, flags);
					break;
				case EmfPlusRecordType.SetClipRegion:
					SetClipRegion(data, flags);
					break;
				case EmfPlusRecordType.OffsetClip:
					OffsetClip(data);
					break;
				case EmfPlusRecordType.DrawDriverString:
					DrawDriverString(data, flags);
					break;
				// These record types, and any type not listed above, go to native playback. A
				// false result throws, and the catch below absorbs that exception.
				case EmfPlusRecordType.Comment:
				case EmfPlusRecordType.GetDC:
				case EmfPlusRecordType.MultiFormatStart:
				case EmfPlusRecordType.MultiFormatSection:
				case EmfPlusRecordType.MultiFormatEnd:
				default:
					if (!PlayNativeRecord(recordType, flags, dataSize, recordData, callback))
					{
						throw new Exception(SR.NotSupport);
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
	/// Acts as a small state machine around GetDC. For example, in a plain EMF+ metafile the
	/// sequence GetDC, EmfMin..EmfMax records, then an EMF+ drawing record forwards the middle
	/// records natively and switches forwarding off at the drawing record. For EmfPlusDual sources,
	/// GetDC never switches forwarding on.
	/// </summary>
	private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callback)
	{
		if (recordType == EmfPlusRecordType.GetDC
			&& SourceMetafileType != MetafileType.EmfPlusDual)
		{
			playingGdiRecords = true;
			return;
		}

		if (!playingGdiRecords)
		{
			return;
		}

		if (recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax)
		{
			PlayNativeRecord(recordType, flags, dataSize, recordData, callback);
		}
		else
		{
			playingGdiRecords = false;
		}
	}

	/// <summary>
	/// Ignores the record bytes. It takes the unit and pixel ratio from the base class, and only
	/// changes the canvas page unit or scale when they differ from Display and 1.
	/// </summary>
	private void ApplyPlusHeader(byte[] data, int flags)
	{
		if (GetHeaderUnit() != GraphicsUnit.Display)
		{
			Canvas.SetPageUnit(GetHeaderUnit());
		}

		if (GetPixelRatio() != 1f)
		{
			Canvas.SetPageScale(GetPixelRatio());
		}
	}

	/// <summary>
	/// Maps the EMF header bounds onto the canvas. For bounds (10,20,100,50), the rectangle becomes
	/// (0,0,101,51) and the offset (-8,-18). A 202x102 canvas then gives scaleX 202/101 = 2, and
	/// scaleY 102/51 = 2 because 102+20 is not 51. The viewport is set only when the origin is
	/// non-negative, and playback begins either way.
	/// </summary>
	private void ApplyHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		Rectangle bounds = ReadRectangle(data, ref index);
		PointF origin = bounds.Location;
		if (origin != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}

		SizeF size;
		// A nested canvas keeps the metafile's own size, so scaling comes out as 1. A top-level
		// canvas stretches the bounds onto its full area.
		if (Canvas.IsNested())
		{
			size = bounds.Size;
		}
		else
		{
			size = Canvas.GetBounds().Size;
		}

		float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
		float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
		PointF offset = PointF.Empty;
		if (origin != PointF.Empty)
		{
			offset = new PointF(-origin.X + 2f, -origin.Y + 2f);
		}

		if (origin.X >= 0f && origin.Y >= 0f)
		{
			Canvas.SetViewport(offset, new SizeF(scaleX, scaleY));
		}

		BeginPlayback();
	}

	private void BeginPlayback()
	{
		Canvas.BeginPlayback();
	}

	private void EndPlayback()
	{
		Canvas.EndPlayback();
	}

	/// <summary>
	/// Begins a container that maps the source rectangle onto the destination. It is skipped
	/// entirely on a nested canvas, which matches EndContainer below. The whole flags value is cast
	/// to the unit.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (Canvas.IsNested())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		int size = ByteSizes.SingleSize;
		RectangleF destination = ReadRectF(data, ref index, size);
		RectangleF source = ReadRectF(data, ref index, size);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = Canvas.BeginContainer(destination, source, unit);
		// The container id follows the two float rectangles, and PeekInt32 reads it without moving
		// the index.
		int id = PeekInt32(data, ref index);
		Objects.Store(id, container);
	}

	/// <summary>
	/// The variant without parameters has no nested check. On a nested canvas it still stores a
	/// container that EndContainer will not take.
	/// </summary>
	private void BeginContainer(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		GraphicsContainer container = Canvas.BeginContainer();
		int index = 0;
		int id = PeekInt32(data, ref index);
		Objects.Store(id, container);
	}

	/// <summary>
	/// Takes the state stored under the id in the first four bytes, which removes it from the
	/// table, and closes the container. A missing id reaches the canvas as null, because of the as
	/// cast.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (Canvas.IsNested())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int id = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = Objects.Take(id) as GraphicsContainer;
		Canvas.EndContainer(container);
	}

	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		Color color = ReadColor(data, ref index);
		Canvas.Clear(color);
	}

	/// <summary>
	/// Reads the start and sweep angles as floats, then the bounding rectangle at the width chosen
	/// by the flags. A pen id that does not resolve to a Pen skips the record.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Pen pen = Objects.Get(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}

		int size = ByteSizes.SingleSize;
		int index = 0;
		float start = ReadSingle(data, index, size);
		index += size;
		float sweep = ReadSingle(data, index, size);
		index += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectF(data, ref index, size);
		Canvas.DrawArc(pen, rect, start, sweep);
	}

	/// <summary>
	/// Reads the point count, then that many points. ReadPoints checks the count against the
	/// remaining bytes before it allocates.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Pen pen = Objects.Get(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}

		int index = 0;
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		int size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref index, count, size);
		Canvas.DrawBeziers(pen, points);
	}

	/// <summary>
	/// Tension is read with Int32Size, which is the same four-byte step as a float. The fill mode
	/// is fixed at Winding, and a missing pen reaches the canvas as null.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = Objects.Get(GetObjectId(flags)) as Pen;
		int index = 0;
		float tension = ReadSingle(data, index, ByteSizes.Int32Size);
		index += ByteSizes.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		Canvas.DrawClosedCurve(pen, points, tension, fillMode);
	}

	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		// Fields, in order: tension, offset, one skipped integer, point count and the points. The
		// offset is truncated to an int, and the cap points come from the last pen read, not from
		// the pen looked up here.
		Pen pen = Objects.Get(GetObjectId(flags)) as Pen;
		int index = 0;
		float tension = ReadSingle(data, index, ByteSizes.Int32Size);
		index += ByteSizes.Int32Size;
		float offset = ReadSingle(data, index, ByteSizes.Int32Size);
		index += ByteSizes.Int32Size;
		index += ByteSizes.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
		PointF[] capPoints = null;
		if (customEndCapPath != null)
		{
			capPoints = customEndCapPath.PathPoints;
		}
		Canvas.DrawCurve(pen, points, capPoints, (int)offset, 1, tension);
	}

	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Pen pen = Objects.Get(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}

		int index = 0;
		int size = GetPointSize(flags);
		RectangleF rect = ReadRectF(data, ref index, size);
		Canvas.DrawEllipse(pen, rect);
	}

	/// <summary>
	/// Skips the leading integer, then reads the unit, a float source rectangle and a destination
	/// rectangle whose width depends on the flags.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Image image = Objects.Get(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}

		int index = 0;
		int size = ByteSizes.Int32Size;
		index += size;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
		index += size;
		size = ByteSizes.SingleSize;
		RectangleF source = ReadRectF(data, ref index, size);
		size = GetPointSize(flags);
		RectangleF destination = ReadRectF(data, ref index, size);

		// When EncodeImage returns a stream, the re-encoded copy is drawn and then disposed
		// together with its stream. Otherwise the original image from the table is drawn.
		MemoryStream stream = EncodeImage(image);
		if (stream == null)
		{
			Canvas.DrawImage(image, destination, source, unit);
			return;
		}

		Image encoded = Image.FromStream(stream);
		Canvas.DrawImage(encoded, destination, source, unit);
		encoded.Dispose();
		stream.Dispose();
	}

	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Image image = Objects.Get(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}

		int index = 0;
		int size = ByteSizes.Int32Size;
		int attributesId = BitConverter.ToInt32(data, index);
		index += size;
		// A negative attributes id means no attributes, so null is passed on.
		ImageAttributes attributes = attributesId >= 0 ? Objects.Get(attributesId) as ImageAttributes : null;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
		index += size;
		size = ByteSizes.SingleSize;
		RectangleF source = ReadRectF(data, ref index, size);
		// The count sits straight after the source rectangle. It advances by SingleSize, which is
		// the same four bytes as an integer.
		int count = BitConverter.ToInt32(data, index);
		index += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref index, count, size);

		MemoryStream stream = EncodeImage(image);
		if (stream == null)
		{
			Canvas.DrawImage(image, points, source, unit, attributes);
			return;
		}

		Image encoded = Image.FromStream(stream);
		Canvas.DrawImage(encoded, points, source, unit, attributes);
		encoded.Dispose();
		stream.Dispose();
	}

	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Pen pen = Objects.Get(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}

		int index = 0;
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		int size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref index, count, size);
		Canvas.DrawLines(pen, points);
	}

	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		// The pen id is inline in the data, while the path id comes from the flags. Both must
		// resolve, or the record is skipped.
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = Objects.Get(penId) as Pen;
		GraphicsPath path = Objects.Get(GetObjectId(flags)) as GraphicsPath;
		if (pen == null || path == null)
		{
			return;
		}

		Canvas.DrawPath(pen, path);
	}

	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Pen pen = Objects.Get(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}

		int index = 0;
		int size = ByteSizes.SingleSize;
		float start_angle = ReadSingle(data, index, size);
		index += size;
		float sweep_angle = ReadSingle(data, index, size);
		index += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectF(data, ref index, size);
		Canvas.DrawPie(pen, rect, start_angle, sweep_angle);
	}

	/// <summary>
	/// Each rectangle needs four coordinates of the flag-selected width, so the count is checked
	/// against 4 * width bytes before the array is built.
	/// </summary>
	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Pen pen = Objects.Get(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}

		int index = 0;
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		int width = GetPointSize(flags);
		CheckCount(data, index, count, 4 * width);
		RectangleF[] rectangles = new RectangleF[count];
		for (int i = 0; i < count; ++i)
		{
			RectangleF rect = ReadRectF(data, ref index, width);
			rectangles[i] = rect;
		}
		Canvas.DrawRectangles(pen, rectangles);
	}

	/// <summary>
	/// Fields, in order: brush (inline colour or id), format id, character count, float layout
	/// rectangle, then UTF-16 text. The font comes from the id in the flags. The brush is disposed
	/// at the end only when it was built from an inline colour.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		int floatSize = ByteSizes.SingleSize;
		bool complexScript = false;
		Font font = Objects.GetFont(GetObjectId(flags));
		bool ownsBrush;
		Brush brush = ReadBrush(data, ref index, flags, out ownsBrush);
		// Cleared here so that only a TryUseCachedFont success during this record leaves the
		// canvas flag set.
		Canvas.SetUsesCachedFont(false);
		int formatId = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		StringFormat format = formatId >= 0 ? Objects.Get(formatId) as StringFormat : null;
		int length = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		RectangleF layout = ReadRectF(data, ref index, floatSize);
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, length * 2);
		string text = new string(chars);

		// For text with Unicode characters, GetLineInFont is consulted. When it returns false, a
		// right-to-left format switches straight to the replacement font. Otherwise, fonts whose
		// name matches the literal try the cached styled name, then the plain name, before falling
		// back.
		if (PdfString.HasUnicodeCharacters(text))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(font);
			if (!pdfFont.GetLineInFont(text))
			{
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font original = font.Clone() as Font;
					font = new Font("", font.Size, font.Style);
					AdjustBaseline(original, font, ref layout);
					original.Dispose();
				}
				else if (font.Name.ToLower().Equals(""))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string styledName = string.Concat(fontName, Canvas.GetStyleSuffix(font.Style));
					if (!TryUseCachedFont(styledName, ref font) && !TryUseCachedFont(fontName, ref font))
					{
						Font original = font.Clone() as Font;
						font = new Font("", font.Size, font.Style);
						AdjustBaseline(original, font, ref layout);
						original.Dispose();
					}
				}
			}
			// Devanagari text is marked so that it is drawn as a filled glyph outline instead of
			// as text.
			complexScript = ContainsDevanagari(text);
		}

		// Same cached-font lookup and fallback as above, with one addition: a bold replacement is
		// shrunk to fit. If it measures 3.0 points wider than the original, the size drops by 0.01
		// per pass until the difference is under 0.75.
		if (font.Name.ToLower().Equals(""))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string styledName = string.Concat(fontName, Canvas.GetStyleSuffix(font.Style));
			if (!TryUseCachedFont(styledName, ref font) && !TryUseCachedFont(fontName, ref font))
			{
				Font original = font.Clone() as Font;
				try
				{
					font = new Font("", font.Size, font.Style);
					AdjustBaseline(original, font, ref layout);
					SizeF originalSize = MeasureString2(text, original, null);
					SizeF replacementSize = MeasureString2(text, font, null);
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold
						&& replacementSize.Width - originalSize.Width > 0.75)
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
				finally
				{
					if (original != null)
					{
						original.Dispose();
					}
				}
			}
		}

		// Three outcomes are possible. Complex script is filled as a path. With a format and a
		// rectangle free of NaN, text is drawn in that format. Without a format, it is drawn in
		// the rectangle alone. A null font or a NaN rectangle draws nothing.
		if (complexScript)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
			Canvas.FillPath(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && IsValidRect(layout))
		{
			Canvas.DrawString(text, font, brush, layout, format);
		}
		else if (font != null && IsValidRect(layout))
		{
			// For a zero-size layout with the matching font name, the font grows by 0.5 points per
			// pass until its PDF-measured height covers the GDI+ measured height minus its extra
			// line spacing. Only pdfSize is re-measured inside the loop.
			if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(""))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						SizeF measured = graphics.MeasureString(text, font);
						SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						float extra = measured.Height - font.Height;
						while (measured.Height - extra > pdfSize.Height)
						{
							float grownSize = font.Size + 0.5f;
							font = new Font(font.Name, grownSize, font.Style);
							pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			Canvas.DrawString(text, font, brush, layout);
		}

		if (ownsBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Returns false when the cache is empty or lacks the key, and leaves the font untouched. On a
	/// hit, it rebuilds the font from the first family of the cached collection, keeps size and
	/// style, and sets the canvas flag.
	/// </summary>
	private bool TryUseCachedFont(string key, ref Font font)
	{
		var cache = Canvas.GetCachedFonts();
		if (cache.Count <= 0 || !cache.ContainsKey(key))
		{
			return false;
		}

		CachedFontEntry entry = cache[key];
		PrivateFontCollection collection = entry.GetFontCollection();
		font = new Font(collection.Families[0], font.Size, font.Style);
		Canvas.SetUsesCachedFont(true);
		return true;
	}

	/// <summary>
	/// Measures text in points on a 96-dpi 1x1 bitmap by measuring one character range covering the
	/// whole string. The result is Empty for null or empty text. When no format is given, a
	/// temporary typographic format is created and disposed here.
	/// </summary>
	internal SizeF MeasureString2(string text, Font font, StringFormat format)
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
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				Region[] regions = graphics.MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				bounds = regions[0].GetBounds(graphics);
				// Adds the range's left offset twice, so blank space before the first glyph is
				// counted on both sides of the width.
				bounds.Width += 2f * bounds.X;
				if (regions != null)
				{
					regions[0].Dispose();
					regions = null;
				}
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
	/// Generic typographic base, with trailing spaces counted and no clipping, so measurement
	/// reports the full run.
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
	/// Moves the layout down by the difference in ascent between the two fonts, so their baselines
	/// line up. For example, with both fonts 20 high, ascent ratios of 0.8 and 0.75 give 16 - 15,
	/// so Y grows by 1.
	/// </summary>
	private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
	{
		PdfFontBase originalFont = new PdfTrueTypeFont(original);
		PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
		layout.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.LineHeight)
			- replacementFont.Height * (replacementFont.Metrics.Ascent / replacementFont.Metrics.LineHeight);
	}

	/// <summary>
	/// After the brush, it skips two integers and reads the glyph count and UTF-16 characters,
	/// followed by one float position per character. Each character is drawn alone in a zero-size
	/// rectangle raised by the font size in points, so the position acts as a baseline.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = Objects.GetFont(GetObjectId(flags));
		int index = 0;
		int floatSize = ByteSizes.SingleSize;
		bool ownsBrush;
		Brush brush = ReadBrush(data, ref index, flags, out ownsBrush);
		index += ByteSizes.Int32Size;
		index += ByteSizes.Int32Size;
		int length = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, length * 2);
		index += length * 2;

		foreach (char ch in chars)
		{
			PointF position = ReadPoint(data, ref index, floatSize);
			RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			Canvas.DrawString(ch.ToString(), font, brush, rect);
		}

		if (ownsBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Fill mode comes from flag 0x2000, then the brush, tension, point count and points are read
	/// in that order.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int index = 0;
		Brush brush = ReadBrush(data, ref index, flags);
		float tension = ReadSingle(data, index, ByteSizes.SingleSize);
		index += ByteSizes.SingleSize;
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		int size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref index, count, size);
		Canvas.FillClosedCurve(brush, points, fillMode, tension);
	}

	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		Brush brush = ReadBrush(data, ref index, flags);
		int width = GetPointSize(flags);
		RectangleF rect = ReadRectF(data, ref index, width);
		Canvas.FillEllipse(brush, rect);
	}

	/// <summary>
	/// The brush is read before the path check, so a missing path still consumes the brush field
	/// before the record is skipped.
	/// </summary>
	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		GraphicsPath path = Objects.Get(GetObjectId(flags)) as GraphicsPath;
		int index = 0;
		Brush brush = ReadBrush(data, ref index, flags);
		if (path == null)
		{
			return;
		}

		Canvas.FillPath(brush, path);
	}

	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		Brush brush = ReadBrush(data, ref index, flags);
		int size = ByteSizes.SingleSize;
		float start_angle = ReadSingle(data, index, size);
		index += size;
		float sweep_angle = ReadSingle(data, index, size);
		index += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectF(data, ref index, size);
		// The rectangle is read at the flag-selected width and passed to the canvas as separate
		// coordinates.
		Canvas.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, start_angle, sweep_angle);
	}

	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		Brush brush = ReadBrush(data, ref index, flags);
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		int size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref index, count, size);
		Canvas.FillPolygon(brush, points);
	}

	/// <summary>
	/// Rectangles are decoded first. While checkBackgroundFill is on, a non-solid brush, or a solid
	/// brush with any of R, G or B at 255, skips this fill and turns the check off. A solid brush
	/// such as (200,10,10) leaves the check on and is drawn.
	/// </summary>
	private void FillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		Brush brush = ReadBrush(data, ref index, flags);
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		int width = GetPointSize(flags);
		CheckCount(data, index, count, 4 * width);
		RectangleF[] rectangles = new RectangleF[count];
		for (int i = 0; i < count; ++i)
		{
			RectangleF rect = ReadRectF(data, ref index, width);
			rectangles[i] = rect;
		}

		if (checkBackgroundFill)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null
				|| solidBrush.Color.R == 255
				|| solidBrush.Color.G == 255
				|| solidBrush.Color.B == 255)
			{
				checkBackgroundFill = false;
				return;
			}
		}

		Canvas.FillRectangles(brush, rectangles);
	}

	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		Brush brush = ReadBrush(data, ref index, flags);
		Region region = Objects.Get(GetObjectId(flags)) as Region;
		if (region == null)
		{
			return;
		}

		Canvas.FillRegion(brush, region);
	}

	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}
		int index = 0;
		int sizeFloat = ByteSizes.SingleSize;
		Matrix matrix = ReadMatrix(data, ref index, sizeFloat);
		MatrixOrder order = GetMatrixOrder(flags);
		Canvas.MultiplyTransform(matrix, order);
	}

	/// <summary>
	/// The object type is the flags masked with 0xFF00, and the id is the low byte. For example,
	/// flags 0x0305 give type value 0x0300 and id 5. Unknown types, or readers that return null,
	/// leave the table unchanged.
	/// </summary>
	private void SetObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		ObjectType type = (ObjectType)(flags & 0xFF00);
		int id = GetObjectId(flags);
		int index = 0;
		object obj = null;
		switch (type)
		{
			case ObjectType.Path:
				obj = ReadPath(data, ref index);
				break;
			case ObjectType.Brush:
				obj = ReadBrushObject(data, ref index);
				break;
			case ObjectType.Pen:
				obj = ReadPen(data, ref index);
				break;
			case ObjectType.Region:
				obj = ReadRegion(data, ref index);
				break;
			case ObjectType.Image:
				obj = ReadImage(data, ref index);
				break;
			case ObjectType.StringFormat:
				obj = ReadStringFormat(data, ref index);
				break;
			case ObjectType.Font:
				obj = ReadFont(data, ref index);
				break;
		}

		if (obj == null)
		{
			return;
		}

		Objects.Add(id, obj);
	}

	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		int size = ByteSizes.SingleSize;
		float dx = ReadSingle(data, index, size);
		index += size;
		float dy = ReadSingle(data, index, size);
		index += size;
		Canvas.TranslateClip(dx, dy);
	}

	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Canvas.ResetClip();
	}

	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Canvas.ResetTransform();
	}

	/// <summary>
	/// Takes the state saved under the handle, removing it from the table, and restores it. An
	/// unknown handle passes null to the canvas.
	/// </summary>
	private void Restore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int handle = BitConverter.ToInt32(data, 0);
		GraphicsState state = Objects.Take(handle) as GraphicsState;
		Canvas.Restore(state);
	}

	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		int size = ByteSizes.SingleSize;
		float angle = ReadSingle(data, index, size);
		MatrixOrder order = GetMatrixOrder(flags);
		Canvas.RotateTransform(angle, order);
	}

	/// <summary>
	/// Saves the canvas state under the id in the first four bytes, for the matching Restore.
	/// </summary>
	private void Save(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int id = BitConverter.ToInt32(data, 0);
		Objects.Store(id, Canvas.Save());
	}

	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		int sizeFloat = ByteSizes.SingleSize;
		float x = ReadSingle(data, index, sizeFloat);
		index += sizeFloat;
		float y = ReadSingle(data, index, sizeFloat);
		index += sizeFloat;
		MatrixOrder order = GetMatrixOrder(flags);
		Canvas.ScaleTransform(x, y, order);
	}

	/// <summary>
	/// Only validates the data. Anti-alias settings are not applied.
	/// </summary>
	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}
	}

	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		CombineMode mode = GetCombineMode(flags);
		// The path from the table sits inside a using block, so it is disposed once the clip has
		// been set.
		using (GraphicsPath path = Objects.Get(GetObjectId(flags)) as GraphicsPath)
		{
			if (path != null)
			{
				Canvas.SetClip(path, mode);
			}
		}
	}

	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		int sizeFloat = ByteSizes.SingleSize;
		RectangleF rect = ReadRectF(data, ref index, sizeFloat);
		CombineMode mode = GetCombineMode(flags);
		Canvas.SetClip(rect, mode);
	}

	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		// The combine mode is the second byte of the flags. Null regions, and regions empty on the
		// table's graphics, are skipped.
		CombineMode combine_mode = GetCombineMode(flags);
		Region region = Objects.Get(GetObjectId(flags)) as Region;
		if (region == null || region.IsEmpty(Objects.GetGraphics()))
		{
			return;
		}

		Canvas.SetClip(region, combine_mode);
	}

	/// <summary>
	/// These handlers accept their records without effect. Handling them here keeps them out of the
	/// default branch and its native playback.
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

	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	private void SetTextContrast(int flags)
	{
	}

	/// <summary>
	/// World units are ignored. Point is kept and every other unit becomes Pixel. The scale
	/// multiplies the current page scale, so 2 on a page scale of 1.5 gives 3.
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (unit == GraphicsUnit.World)
		{
			return;
		}

		Canvas.SetPageUnit(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
		Canvas.SetPageScale(Canvas.GetPageScale() * scale);
	}

	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		int size = ByteSizes.Int32Size;
		int x = BitConverter.ToInt32(data, index);
		index += size;
		int y = BitConverter.ToInt32(data, index);
		Canvas.SetRenderingOrigin(new Point(x, y));
	}

	/// <summary>
	/// The whole flags value is cast directly to the hint and set on the canvas graphics.
	/// </summary>
	private void SetTextRenderingHint(int flags)
	{
		TextRenderingHint hint = (TextRenderingHint)flags;
		Canvas.GetGraphics().TextRenderingHint = hint;
	}

	/// <summary>
	/// Unlike its neighbours, this handler has no null check, so a null buffer fails inside
	/// ReadMatrix.
	/// </summary>
	private void SetWorldTransform(byte[] data)
	{
		int index = 0;
		int size = ByteSizes.SingleSize;
		Matrix matrix = ReadMatrix(data, ref index, size);
		Canvas.SetTransform(matrix);
	}

	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int index = 0;
		int sizeFloat = ByteSizes.SingleSize;
		float x = ReadSingle(data, index, sizeFloat);
		index += sizeFloat;
		float y = ReadSingle(data, index, sizeFloat);
		index += sizeFloat;
		MatrixOrder order = GetMatrixOrder(flags);
		Canvas.TranslateTransform(x, y, order);
	}
	#endregion

	#region Readers
	/// <summary>
	/// Decodes a pen: version, one skipped integer, the optional-field flags, another skipped
	/// integer and the width. Each optional field follows only when its flag bit is set, in the
	/// order tested below. The brush comes last. Reading any pen clears the previous custom end
	/// cap.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		customEndCapPath = null;
		int version = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		index += ByteSizes.Int32Size;
		int floatSize = ByteSizes.SingleSize;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		index += ByteSizes.Int32Size;
		float width = ReadSingle(data, index, floatSize);
		index += floatSize;
		Pen pen = new Pen(Color.Empty, width);

		if ((penFlags & PenFlags.Transform) != 0)
		{
			pen.Transform = ReadMatrix(data, ref index, ByteSizes.SingleSize);
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			pen.StartCap = (LineCap)BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			pen.EndCap = (LineCap)BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			pen.MiterLimit = BitConverter.ToSingle(data, index);
			index += ByteSizes.SingleSize;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			pen.DashCap = (DashCap)BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			pen.DashOffset = BitConverter.ToSingle(data, index);
			index += ByteSizes.SingleSize;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			pen.DashPattern = ReadFloatArray(data, ref index, ByteSizes.SingleSize);
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = ReadFloatArray(data, ref index, ByteSizes.SingleSize);
		}
		// Custom start caps are skipped by their stored byte length, not decoded.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
			index += capSize;
		}
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			// After a fixed 16-byte skip, the end-cap style is read. The index then advances four
			// bytes at a time until it finds an integer equal to the pen's version, and the cap
			// path is read from there.
			index += 4 * ByteSizes.Int32Size;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, index);
			int marker;
			do
			{
				index += ByteSizes.Int32Size;
				marker = BitConverter.ToInt32(data, index);
			}
			while (marker != version);

			// The pen flags are passed as flags, so bit 0x4000 of the pen flags sets the cap
			// path's coordinate width. A copy of the path is kept for DrawCurve.
			GraphicsPath capPath = ReadCapPath(data, ref index, (int)penFlags);
			customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}

		pen.Brush = ReadBrushObject(data, ref index);
		return pen;
	}

	/// <summary>
	/// Skips one integer, reads the point count, skips another, then reads the points and one type
	/// byte per point.
	/// </summary>
	private GraphicsPath ReadCapPath(byte[] data, ref int index, int flags)
	{
		index += ByteSizes.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		index += ByteSizes.Int32Size;
		PointF[] points = ReadPoints(data, ref index, count, GetPointSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, index, types, 0, count);
		GraphicsPath path = new GraphicsPath(points, types);
		index += count;
		return path;
	}

	/// <summary>
	/// Skips the version and reads the format. Unknown formats return null. Bitmaps with width,
	/// height and stride all non-zero are copied row by row from raw pixels. Other bitmaps and
	/// metafiles are decoded from an in-place stream, which stays open because Image.FromStream
	/// needs it for the image's lifetime.
	/// </summary>
	private Image ReadImage(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		index += ByteSizes.Int32Size;
		int size = ByteSizes.Int32Size;
		Image image = null;
		ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, index);
		index += size;
		if (format == ObjectImageFormat.Unknown)
		{
			return image;
		}

		bool rawPixels = false;
		int length = 0;
		if (format == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, index);
			index += size;
			int height = BitConverter.ToInt32(data, index);
			index += size;
			int stride = BitConverter.ToInt32(data, index);
			index += size;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, index);
			index += size;
			rawPixels = width != 0 && height != 0 && stride != 0;
			index += ByteSizes.Int32Size;

			if (!rawPixels)
			{
				// A bitmap without raw pixel sizes is treated as encoded data running to the end
				// of the record.
				length = data.Length - index;
			}
			else
			{
				// The pixel block must fit the remaining bytes. The long product keeps a large
				// stride times height from wrapping.
				if (stride <= 0 || height <= 0 || (long)stride * height > data.Length - index)
				{
					throw new ArgumentOutOfRangeException("stride");
				}
				length = stride * height;
				byte[] pixels = new byte[length];
				Array.Copy(data, index, pixels, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				// Copies the shorter of the record stride and the bitmap stride per row, so
				// neither buffer is overrun when their row padding differs.
				int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
				for (int row = 0; row < height; row++)
				{
					IntPtr target = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
					Marshal.Copy(pixels, row * stride, target, rowLength);
				}
				bitmap.UnlockBits(bitmapData);
				image = bitmap;
			}
		}
		else if (format == ObjectImageFormat.Metafile)
		{
			index += ByteSizes.Int32Size;
			length = BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
		}

		if (rawPixels)
		{
			return image;
		}

		MemoryStream stream = new MemoryStream(data, index, length);
		image = Image.FromStream(stream);
		return image;
	}

	/// <summary>
	/// Reads the point count, path flags, points, and one type byte per point. The index is then
	/// rounded up to four bytes; for example, 5 type bytes are followed by 3 padding bytes. A count
	/// of zero or less gives an empty path that keeps the fill mode.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		index += ByteSizes.Int32Size;
		GraphicsPath path = null;
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		int pathFlags = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		FillMode fillMode = GetFillMode(pathFlags);

		if (count <= 0)
		{
			path = new GraphicsPath();
		}
		else
		{
			PointF[] points = ReadPoints(data, ref index, count, GetPointSize(pathFlags));
			byte[] types = new byte[count];
			Array.Copy(data, index, types, 0, count);
			path = new GraphicsPath(points, types);
			index += count;
			int padding = count % 4;
			if (padding > 0)
			{
				index += 4 - padding;
			}
		}

		path.FillMode = fillMode;
		return path;
	}

	/// <summary>
	/// Reads a node count, halves it into a number of combine modes, and stores the modes in
	/// reverse order. For example, modes m1,m2 become [m2,m1]. The first node is read as the base,
	/// then each mode in turn combines the base with the next node, stopping early at the end of
	/// the data.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Region region = null;
		index += ByteSizes.Int32Size;
		int size = ByteSizes.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += size;
		count /= 2;
		CheckCount(data, index, count, size);
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			CombineMode mode = (CombineMode)BitConverter.ToInt32(data, index);
			index += size;
			modes[modes.Length - 1 - i] = mode;
		}

		region = ReadRegionNode(data, ref index, size);
		if (index >= data.Length || modes.Length <= 0)
		{
			return region;
		}

		for (int i = 0; i < modes.Length; i++)
		{
			if (index >= data.Length)
			{
				break;
			}
			Region node = ReadRegionNode(data, ref index, size);
			region = CombineRegion(region, node, modes[i]);
		}
		return region;
	}

	/// <summary>
	/// The em size is divided by the current page scale, so 12 at page scale 2 becomes 6. After the
	/// style, one integer is skipped, then the name length in UTF-16 characters gives a byte count
	/// of twice that length.
	/// </summary>
	private Font ReadFont(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		index += ByteSizes.Int32Size;
		int size = ByteSizes.SingleSize;
		float emSize = ReadSingle(data, index, size);
		index += size;
		emSize /= Canvas.GetPageScale();
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		FontStyle style = (FontStyle)BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		index += ByteSizes.Int32Size;
		int length = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		int byteCount = length << 1;
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, byteCount);
		index += byteCount;
		string name = new string(chars);
		return new Font(name, emSize, style, unit);
	}

	private StringFormat ReadStringFormat(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		index += ByteSizes.Int32Size;
		int size = ByteSizes.Int32Size;
		StringFormatFlags formatFlags = (StringFormatFlags)BitConverter.ToInt32(data, index);
		index += size;
		StringFormat format = new StringFormat(formatFlags);
		index += size;
		format.Alignment = (StringAlignment)BitConverter.ToInt32(data, index);
		index += size;
		format.LineAlignment = (StringAlignment)BitConverter.ToInt32(data, index);
		index += size;
		StringDigitSubstitute substitute = (StringDigitSubstitute)BitConverter.ToInt32(data, index);
		index += size;
		// Only the low 16 bits carry the language passed to digit substitution.
		int language = BitConverter.ToInt32(data, index) & 0xFFFF;
		index += size;
		format.SetDigitSubstitution(language, substitute);
		float firstTabOffset = BitConverter.ToSingle(data, index);
		index += ByteSizes.SingleSize;
		format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, index);
		index += size;
		// Skips 12 bytes between the hotkey prefix and the trimming value.
		index += 12;
		format.Trimming = (StringTrimming)BitConverter.ToInt32(data, index);
		index += size;
		int tabStopCount = BitConverter.ToInt32(data, index);
		index += size;
		int rangeCount = BitConverter.ToInt32(data, index);
		index += size;

		if (tabStopCount > 0)
		{
			CheckCount(data, index, tabStopCount, ByteSizes.SingleSize);
			float[] tabStops = new float[tabStopCount];
			for (int i = 0; i < tabStopCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, index);
				index += ByteSizes.SingleSize;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}

		if (rangeCount > 0)
		{
			CheckCount(data, index, rangeCount, 2 * ByteSizes.Int32Size);
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(data, index);
				index += ByteSizes.Int32Size;
				int end = BitConverter.ToInt32(data, index);
				index += ByteSizes.Int32Size;
				// Ranges are stored as first and end, and are converted to first plus length.
				ranges[i] = new CharacterRange(first, end - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	/// <summary>
	/// Skips the version and decodes by brush type. An unrecognised type returns null, which
	/// Objects.Add then receives through SetObject.
	/// </summary>
	private Brush ReadBrushObject(byte[] data, ref int index)
	{
		index += ByteSizes.Int32Size;
		BrushType type = (BrushType)BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		Brush brush = null;
		switch (type)
		{
			case BrushType.SolidBrush:
				Color color = ReadColor(data, ref index);
				brush = new SolidBrush(color);
				break;
			case BrushType.HatchBrush:
				brush = ReadHatchBrush(data, ref index);
				break;
			case BrushType.TextureBrush:
				brush = ReadTextureBrush(data, ref index);
				break;
			case BrushType.PathGradientBrush:
				brush = ReadPathGradientBrush(data, ref index);
				break;
			case BrushType.LienarGradientBrush:
				brush = ReadLinearGradientBrush(data, ref index);
				break;
		}
		return brush;
	}

	private Brush ReadHatchBrush(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		Color foreColor = ReadColor(data, ref index);
		Color backColor = ReadColor(data, ref index);
		return new HatchBrush(style, foreColor, backColor);
	}

	private Brush ReadLinearGradientBrush(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		// Four colours are read because they are all in the record, but only the first two feed
		// the constructor, at angle 0. Bits 2, 8, 4 and 128 of the brush flags select the
		// transform, blend, colour blend and gamma correction.
		int colorCount = 4;
		GradientBrushFlags brushFlags = ReadGradientFlags(data, ref index);
		WrapMode wrapMode = ReadWrapMode(data, ref index);
		int size = ByteSizes.SingleSize;
		RectangleF rect = ReadRectF(data, ref index, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			colors[i] = ReadColor(data, ref index);
		}

		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		// Starts with a default Blend, which the blend block below replaces when the record has
		// one.
		brush.Blend = new Blend();
		brush.WrapMode = wrapMode;

		if (((int)brushFlags & 2) > 0)
		{
			brush.Transform = ReadMatrix(data, ref index, size);
		}
		if (((int)brushFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			index = ReadBlend(data, index, ByteSizes.SingleSize, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if (((int)brushFlags & 4) > 0 && index < data.Length)
		{
			brush.InterpolationColors = ReadColorBlend(data, ref index, ByteSizes.SingleSize);
		}

		brush.GammaCorrection = ((int)brushFlags & 128) > 0;
		return brush;
	}

	private Brush ReadPathGradientBrush(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		GradientBrushFlags brushFlags = ReadGradientFlags(data, ref index);
		WrapMode wrapMode = ReadWrapMode(data, ref index);
		Color centerColor = ReadColor(data, ref index);
		PointF centerPoint = ReadPoint(data, ref index, ByteSizes.SingleSize);
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		CheckCount(data, index, count, 4);
		Color[] surroundColors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			surroundColors[i] = ReadColor(data, ref index);
		}

		// Skips one integer before the boundary path. The brush is built from the boundary's
		// points, then optional fields follow in flag order.
		index += ByteSizes.Int32Size;
		GraphicsPath boundary = ReadPath(data, ref index);
		PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		brush.Blend = new Blend();

		if ((brushFlags & GradientBrushFlags.Matrix) != 0)
		{
			brush.Transform = ReadMatrix(data, ref index, ByteSizes.SingleSize);
		}
		if ((brushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			index = ReadBlend(data, index, ByteSizes.SingleSize, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			brush.InterpolationColors = ReadColorBlend(data, ref index, ByteSizes.SingleSize);
		}
		if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			index += ByteSizes.Int32Size;
			brush.FocusScales = ReadPoint(data, ref index, ByteSizes.SingleSize);
		}
		return brush;
	}

	/// <summary>
	/// The transform, when bit 2 is set, precedes the image. It is read first and applied after the
	/// brush exists.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int index)
	{
		int brushFlags = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(data, ref index);
		Matrix matrix = null;
		if (hasTransform)
		{
			matrix = ReadMatrix(data, ref index, ByteSizes.SingleSize);
		}

		Image image = ReadImage(data, ref index);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = matrix;
		}
		return brush;
	}

	/// <summary>
	/// Flag 0x4000 selects 16-bit coordinates, and otherwise coordinates are 32-bit floats; this
	/// width is what ReadPoint and ReadRectF step by.
	/// </summary>
	private int GetPointSize(int flags)
	{
		return (flags & 0x4000) != 0 ? ByteSizes.Int16Size : ByteSizes.SingleSize;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int index)
	{
		int value = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int index)
	{
		int value = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Reads a count, all positions, then all factors, and returns the index after them instead of
	/// updating a ref. Both arrays are sorted together by position, so each factor stays with its
	/// position.
	/// </summary>
	private int ReadBlend(byte[] data, int index, int size, out float[] positions, out float[] factors)
	{
		int offset = index;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.Int32Size;
		CheckCount(data, offset, count, 2 * ByteSizes.SingleSize);
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = ReadSingle(data, offset, ByteSizes.SingleSize);
			offset += ByteSizes.SingleSize;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = ReadSingle(data, offset, ByteSizes.SingleSize);
			offset += ByteSizes.SingleSize;
		}
		Array.Sort<float, float>(positions, factors);
		return offset;
	}

	/// <summary>
	/// Each entry costs a float position plus a four-byte colour, hence size + 4 in the count
	/// check. The positions and colours are sorted together by position.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int index, int size)
	{
		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		CheckCount(data, index, count, size + 4);
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = ReadSingle(data, index, size);
			index += size;
		}

		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = ReadColor(data, ref index);
		}

		ColorBlend blend = new ColorBlend(count);
		Array.Sort<float, Color>(positions, colors);
		blend.Positions = positions;
		blend.Colors = colors;
		return blend;
	}

	private PointF[] ReadPoints(byte[] data, ref int index, int count, int size)
	{
		CheckCount(data, index, count, 2 * size);
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = ReadPoint(data, ref index, size);
		}
		return points;
	}

	private PointF ReadPoint(byte[] data, ref int index, int size)
	{
		float x = ReadSingle(data, index, size);
		index += size;
		float y = ReadSingle(data, index, size);
		index += size;
		return new PointF(x, y);
	}

	private RectangleF ReadRectF(byte[] data, ref int index, int width)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		float x = ReadSingle(data, index, width);
		index += width;
		float y = ReadSingle(data, index, width);
		index += width;
		float w = ReadSingle(data, index, width);
		index += width;
		float h = ReadSingle(data, index, width);
		index += width;
		return new RectangleF(x, y, w, h);
	}

	/// <summary>
	/// Reads the integer at the index but does not advance it.
	/// </summary>
	private int PeekInt32(byte[] data, ref int index)
	{
		return BitConverter.ToInt32(data, index);
	}

	/// <summary>
	/// Colours are stored as blue, green, red, alpha bytes and advance the index by four.
	/// </summary>
	private Color ReadColor(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		byte blue = data[index];
		index += 1;
		byte green = data[index];
		index += 1;
		byte red = data[index];
		index += 1;
		byte alpha = data[index];
		index += 1;
		return Color.FromArgb(alpha, red, green, blue);
	}

	/// <summary>
	/// Six values in Matrix constructor order: m11, m12, m21, m22, dx, dy.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = ReadSingle(data, index, size);
			index += size;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	/// <summary>
	/// The combine mode is the second byte of the flags; for example, 0x0100 gives 1.
	/// </summary>
	private CombineMode GetCombineMode(int flags)
	{
		return (CombineMode)((flags >> 8) & 0xFF);
	}

	/// <summary>
	/// Bit 0x2000 means append. The same bit means winding in GetFillMode, so its meaning depends
	/// on the record type.
	/// </summary>
	private MatrixOrder GetMatrixOrder(int flags)
	{
		if ((flags & 0x2000) != 0)
		{
			return MatrixOrder.Append;
		}
		return MatrixOrder.Prepend;
	}

	private float[] ReadFloatArray(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		int count = BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		CheckCount(data, index, count, size);
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = ReadSingle(data, index, size);
			index += size;
		}
		return values;
	}

	/// <summary>
	/// Skips the integer before the path data, then reads a normal path.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		index += ByteSizes.Int32Size;
		return ReadPath(data, ref index);
	}

	/// <summary>
	/// Builds one region node from its leading state. An unrecognised state returns null, which
	/// makes CombineRegion throw.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		Region region = null;
		ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(data, index);
		index += ByteSizes.Int32Size;
		switch (state)
		{
			case ObjectRegionInitState.Rectangle:
				RectangleF rect = ReadRectF(data, ref index, size);
				region = new Region(rect);
				break;
			case ObjectRegionInitState.GraphpicsPath:
				GraphicsPath path = ReadRegionPath(data, ref index, size);
				if (path != null)
				{
					region = new Region(path);
				}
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
	/// Replace returns a clone of the right region and does not touch the left one. Every other
	/// mode changes the left region in place and returns it. A mode not listed returns the left
	/// region unchanged.
	/// </summary>
	private Region CombineRegion(Region left, Region right, CombineMode mode)
	{
		if (left == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}
		if (right == null)
		{
			throw new ArgumentNullException(SR.NullExceptionMessage);
		}

		switch (mode)
		{
			case CombineMode.Replace:
				left = right.Clone();
				break;
			case CombineMode.Intersect:
				left.Intersect(right);
				break;
			case CombineMode.Union:
				left.Union(right);
				break;
			case CombineMode.Xor:
				left.Xor(right);
				break;
			case CombineMode.Exclude:
				left.Exclude(right);
				break;
			case CombineMode.Complement:
				left.Complement(right);
				break;
		}
		return left;
	}

	/// <summary>
	/// The object id is the low byte; for example, flags 0x8103 give id 3.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 0xFF;
	}

	/// <summary>
	/// Bit 0x8000 means the brush is an inline colour, not an object id.
	/// </summary>
	private bool IsColorInline(int flags)
	{
		return (flags & 0x8000) > 0;
	}

	private FillMode GetFillMode(int flags)
	{
		if ((flags & 0x2000) != 0)
		{
			return FillMode.Winding;
		}
		return FillMode.Alternate;
	}

	/// <summary>
	/// An inline colour creates a new SolidBrush here; an id returns the table's brush.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int index, int flags)
	{
		Brush brush = null;
		if (IsColorInline(flags))
		{
			Color color = ReadColor(data, ref index);
			brush = new SolidBrush(color);
		}
		else
		{
			int id = BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
			brush = Objects.GetBrush(id);
		}
		return brush;
	}

	/// <summary>
	/// Same as the other overload, but it reports through the out flag whether the brush was
	/// created here and so must be disposed by the caller.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int index, int flags, out bool is_brush)
	{
		Brush brush = null;
		if (IsColorInline(flags))
		{
			Color color = ReadColor(data, ref index);
			brush = new SolidBrush(color);
			is_brush = true;
		}
		else
		{
			int id = BitConverter.ToInt32(data, index);
			index += ByteSizes.Int32Size;
			brush = Objects.GetBrush(id);
			is_brush = false;
		}
		return brush;
	}

	private Rectangle ReadRectangle(byte[] data, ref int index)
	{
		int size = ByteSizes.Int32Size;
		int x = BitConverter.ToInt32(data, index);
		index += size;
		int y = BitConverter.ToInt32(data, index);
		index += size;
		int width = BitConverter.ToInt32(data, index);
		index += size;
		int height = BitConverter.ToInt32(data, index);
		index += size;
		Rectangle rectangle = new Rectangle(x, y, width, height);
		return rectangle;
	}

	/// <summary>
	/// Rejects a rectangle only when a field is NaN. Zero, negative and infinite sizes pass.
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
	/// Returns null for non-bitmaps, for images whose raw format is PNG, when no encoder has the
	/// MIME type compared below, or when saving fails. Otherwise it returns the image re-encoded at
	/// quality 100, and the caller owns the stream.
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
		EncoderParameter quality = new EncoderParameter(Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = quality;
		ImageCodecInfo codec = null;
		foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
		{
			if (info.MimeType == "")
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
			quality.Dispose();
		}
		return stream;
	}

	/// <summary>
	/// Throws when count or index is negative, the index is past the end, or count * itemSize bytes
	/// would not fit after the index. For example, 3 items of 8 bytes at index 20 of a 40-byte
	/// buffer need 24 bytes but only 20 remain. The long product keeps large counts from wrapping.
	/// </summary>
	private void CheckCount(byte[] data, int index, int count, int itemSize)
	{
		if (count < 0 || index < 0 || index > data.Length || (long)count * itemSize > data.Length - index)
		{
			throw new ArgumentOutOfRangeException("count");
		}
	}

	/// <summary>
	/// Returns true on the first character in the Unicode Devanagari block, 0x0900 to 0x097F.
	/// </summary>
	private bool ContainsDevanagari(string text)
	{
		foreach (char ch in text)
		{
			if (ch >= 0x900 && ch <= 0x97F)
			{
				return true;
			}
		}
		return false;
	}
	#endregion
}

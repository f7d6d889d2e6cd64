/*
 * Replays an EMF or EMF+ metafile onto a drawing context. The enumeration callback copies each
 * record's payload into a managed buffer and dispatches on the record type to a handler. Each
 * handler decodes the payload's binary layout and makes the matching call on Context. Object
 * records build pens, brushes, paths, regions, images, fonts and string formats and store them in
 * a table slot named by the low byte of the flags; later drawing records fetch them from that
 * slot. Save and container records keep their state objects in secondary slots for the matching
 * Restore and EndContainer records. Header records set the page unit, scale and transform and
 * start the context's graphics, and end-of-file records release it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal class MetafileCanvas : MetafileRecorder
{
	/// <summary>
	/// Flag-word constants. The helpers below test the same values as literals: 0xFF00 for the
	/// object type, 0xFF for the object id, 0x2000 for append or winding, 0x8000 for an inline
	/// color and 0x4000 for short coordinates.
	/// </summary>
	private const int ReservedFlag = 268435456;

	private const int ObjectTypeMask = 65280;

	private const int ObjectIdMask = 255;

	private const int AppendFlag = 8192;

	private const int ColorFlag = 32768;

	private const int CompressedFlag = 16384;

	/// <summary>
	/// Created on first use through Objects. Reset disposes it and sets it to null, so the next
	/// access starts an empty table.
	/// </summary>
	private MetafileObjectTable objects;

	/// <summary>
	/// Unit convertors built from the page width and the page height in both constructors.
	/// </summary>
	private LanvoDex.Graphics.PdfUnitConvertor widthConvertor;

	private LanvoDex.Graphics.PdfUnitConvertor heightConvertor;

	/// <summary>
	/// Only the size-based constructor assigns this field, so a canvas built from an adapter
	/// reports the enum's default value through Kind.
	/// </summary>
	private MetafileType metafileType;

	/// <summary>
	/// Set by a GetDC record in a metafile that is not EmfPlusDual. While it is set, ForwardRecord
	/// replays each following record numbered 1 to 122, and the first record outside that range
	/// clears it.
	/// </summary>
	private bool playGdiRecords;

	/// <summary>
	/// Outline of the custom end cap from the most recently decoded pen. ReadPen clears it at its
	/// start, OnDrawCurve reads it, and Reset disposes it.
	/// </summary>
	private GraphicsPath customCapPath;

	public override MetafileType Kind
	{
		get
		{
			return metafileType;
		}
	}

	private MetafileObjectTable Objects
	{
		get
		{
			if (objects == null)
			{
				objects = new MetafileObjectTable();
			}
			return objects;
		}
	}

	/// <summary>
	/// Guards the first FillRects record. A fill whose brush is not solid, or has any channel at
	/// 255, is dropped and clears this flag. Fills before that are drawn and leave the flag set.
	/// </summary>
	private bool isFirstFill = true;

	/// <summary>
	/// Sets the metafile kind and builds the width and height convertors from the page size.
	/// </summary>
	public MetafileCanvas(MetafileType type, SizeF size)
		: base(size)
	{
		metafileType = type;
		widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
		heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// Takes an existing adapter as the context. The metafile kind is left unassigned.
	/// </summary>
	public MetafileCanvas(PdfGraphicsAdapter context, SizeF size)
		: base(context)
	{
		widthConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Width);
		heightConvertor = new LanvoDex.Graphics.PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// Runs the base reset, then disposes the object table and the cap outline and sets both to
	/// null, so a later replay starts with no objects.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		if (objects != null)
		{
			objects.Dispose();
			objects = null;
		}
		if (customCapPath != null)
		{
			customCapPath.Dispose();
			customCapPath = null;
		}
	}

	/// <summary>
	/// Hands the base class ProcessRecord as the delegate that receives every enumerated record.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateCallback()
	{
		return ProcessRecord;
	}

	/// <summary>
	/// Called once per record. The payload is copied up front so that the handlers can index a byte
	/// array. When the pointer is zero, the buffer stays all zeros at the reported size.
	/// ForwardRecord runs before the switch so that a GDI run opened by GetDC can be replayed. Any
	/// exception a handler throws is swallowed, and true is returned on every path, so enumeration
	/// always continues past a malformed record.
	/// </summary>
	private bool ProcessRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, buffer, 0, dataSize);
		}
		ForwardRecord(recordType, flags, dataSize, data, callbackData);
		try
		{
			switch (recordType)
			{
			// Both end records release the graphics that the EMF header handler initialized.
			case EmfPlusRecordType.EmfHeader:
				OnEmfHeader(buffer);
				break;
			case EmfPlusRecordType.EmfEof:
				EndPlayback();
				break;
			case EmfPlusRecordType.Header:
				OnHeader(buffer, flags);
				break;
			case EmfPlusRecordType.EndOfFile:
				EndPlayback();
				break;
			// These record types pass through to the base player unchanged.
			case EmfPlusRecordType.Comment:
			case EmfPlusRecordType.GetDC:
			case EmfPlusRecordType.MultiFormatStart:
			case EmfPlusRecordType.MultiFormatSection:
			case EmfPlusRecordType.MultiFormatEnd:
				PlayRecord(recordType, flags, dataSize, data, callbackData);
				break;
			case EmfPlusRecordType.Object:
				OnObject(buffer, flags);
				break;
			case EmfPlusRecordType.Clear:
				OnClear(buffer);
				break;
			case EmfPlusRecordType.FillRects:
				OnFillRects(buffer, flags);
				break;
			case EmfPlusRecordType.DrawRects:
				OnDrawRects(buffer, flags);
				break;
			case EmfPlusRecordType.FillPolygon:
				OnFillPolygon(buffer, flags);
				break;
			case EmfPlusRecordType.DrawLines:
				OnDrawLines(buffer, flags);
				break;
			case EmfPlusRecordType.FillEllipse:
				OnFillEllipse(buffer, flags);
				break;
			case EmfPlusRecordType.DrawEllipse:
				OnDrawEllipse(buffer, flags);
				break;
			case EmfPlusRecordType.FillPie:
				OnFillPie(buffer, flags);
				break;
			case EmfPlusRecordType.DrawPie:
				OnDrawPie(buffer, flags);
				break;
			case EmfPlusRecordType.DrawArc:
				OnDrawArc(buffer, flags);
				break;
			case EmfPlusRecordType.FillRegion:
				OnFillRegion(buffer, flags);
				break;
			case EmfPlusRecordType.FillPath:
				OnFillPath(buffer, flags);
				break;
			case EmfPlusRecordType.DrawPath:
				OnDrawPath(buffer, flags);
				break;
			case EmfPlusRecordType.FillClosedCurve:
				OnFillClosedCurve(buffer, flags);
				break;
			case EmfPlusRecordType.DrawClosedCurve:
				OnDrawClosedCurve(buffer, flags);
				break;
			case EmfPlusRecordType.DrawCurve:
				OnDrawCurve(buffer, flags);
				break;
			case EmfPlusRecordType.DrawBeziers:
				OnDrawBeziers(buffer, flags);
				break;
			case EmfPlusRecordType.DrawImage:
				OnDrawImage(buffer, flags);
				break;
			case EmfPlusRecordType.DrawImagePoints:
				OnDrawImagePoints(buffer, flags);
				break;
			case EmfPlusRecordType.DrawString:
				OnDrawString(buffer, flags);
				break;
			case EmfPlusRecordType.SetRenderingOrigin:
				OnSetRenderingOrigin(buffer);
				break;
			case EmfPlusRecordType.SetAntiAliasMode:
				OnSetAntiAliasMode(buffer, flags);
				break;
			case EmfPlusRecordType.SetTextRenderingHint:
				OnSetTextRenderingHint(flags);
				break;
			// Text contrast, interpolation, pixel offset and compositing records are consumed here
			// with no effect on the context.
			case EmfPlusRecordType.SetTextContrast:
				break;
			case EmfPlusRecordType.SetInterpolationMode:
				break;
			case EmfPlusRecordType.SetPixelOffsetMode:
				break;
			case EmfPlusRecordType.SetCompositingMode:
				break;
			case EmfPlusRecordType.SetCompositingQuality:
				break;
			case EmfPlusRecordType.Save:
				OnSave(buffer);
				break;
			case EmfPlusRecordType.Restore:
				OnRestore(buffer);
				break;
			case EmfPlusRecordType.BeginContainer:
				OnBeginContainer(buffer, flags);
				break;
			case EmfPlusRecordType.BeginContainerNoParams:
				OnBeginContainerNoParams(buffer);
				break;
			case EmfPlusRecordType.EndContainer:
				OnEndContainer(buffer);
				break;
			case EmfPlusRecordType.SetWorldTransform:
				OnSetWorldTransform(buffer);
				break;
			case EmfPlusRecordType.ResetWorldTransform:
				OnResetWorldTransform(buffer);
				break;
			case EmfPlusRecordType.MultiplyWorldTransform:
				OnMultiplyWorldTransform(buffer, flags);
				break;
			case EmfPlusRecordType.TranslateWorldTransform:
				OnTranslateWorldTransform(buffer, flags);
				break;
			case EmfPlusRecordType.ScaleWorldTransform:
				OnScaleWorldTransform(buffer, flags);
				break;
			case EmfPlusRecordType.RotateWorldTransform:
				OnRotateWorldTransform(buffer, flags);
				break;
			case EmfPlusRecordType.SetPageTransform:
				// Only the first page-transform record is applied, and only while the context is
				// disabled. Applying it enables the context, so later page-transform records are
				// ignored.
				if (!Context.IsEnabled)
				{
					Context.IsEnabled = true;
					OnSetPageTransform(buffer, flags);
				}
				break;
			case EmfPlusRecordType.ResetClip:
				OnResetClip(buffer);
				break;
			case EmfPlusRecordType.SetClipRect:
				OnSetClipRect(buffer, flags);
				break;
			case EmfPlusRecordType.SetClipPath:
				OnSetClipPath(buffer, flags);
				break;
			case EmfPlusRecordType.SetClipRegion:
				OnSetClipRegion(buffer, flags);
				break;
			case EmfPlusRecordType.OffsetClip:
				OnOffsetClip(buffer);
				break;
			case EmfPlusRecordType.DrawDriverString:
				OnDrawDriverString(buffer, flags);
				break;
			// Any record type not listed, including plain GDI records, is played through the base
			// player.
			default:
				PlayRecord(recordType, flags, dataSize, data, callbackData);
				break;
			}
		}
		catch
		{
			return true;
		}
		return true;
	}

	/// <summary>
	/// Ignores the payload. It copies the base's Unit to the context unless that is Display, and
	/// the base's Scale unless that is exactly 1.
	/// </summary>
	private void OnHeader(byte[] data, int flags)
	{
		if (Unit != GraphicsUnit.Display)
		{
			Context.PageUnit = Unit;
		}
		if (Scale != 1f)
		{
			Context.PageScale = Scale;
		}
	}

	/// <summary>
	/// Reads the bounds as four ints, then skips a second rectangle and ten ints. It derives a
	/// per-axis scale from the target size over the bounds and sets the page transform before
	/// starting playback. For example, bounds (10,20,100,50) become 101 by 51 at the origin. A 202
	/// by 102 canvas then gives scales of 2 and 2, and a translation of (-8,-18).
	/// </summary>
	private void OnEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int intSize = MetafileRecorder.IntSize;
		int offset = 0;
		Rectangle bounds = ReadRectangle(data, ref offset);
		ReadRectangle(data, ref offset);
		for (int i = 0; i < 10; i++)
		{
			BitConverter.ToInt32(data, offset);
			offset += intSize;
		}
		// A non-zero origin widens each bound by one pixel and moves the bounds to (0,0). The
		// original origin is kept for the translation below.
		PointF origin = bounds.Location;
		if (origin != PointF.Empty)
		{
			bounds.Width++;
			bounds.Height++;
			bounds.Location = Point.Empty;
		}
		SizeF size;
		// A buffered context scales against the metafile's own bounds, so the scale stays 1 on
		// each axis. Otherwise it scales against the canvas size.
		if (Context.IsBuffered)
		{
			size = bounds.Size;
		}
		else
		{
			size = Context.Canvas.Size;
		}
		float scaleX = (size.Width == bounds.Width) ? 1f : (size.Width / bounds.Width);
		float scaleY = (size.Height + origin.Y == bounds.Height) ? 1f : (size.Height / bounds.Height);
		PointF translation = PointF.Empty;
		if (origin != PointF.Empty)
		{
			// A negative origin coordinate changes the scale numerator to the target extent plus
			// that negative value. The translation shifts by the negated origin plus 2 on each
			// axis.
			if (origin.X < 0f)
			{
				scaleX = (size.Width + origin.X == bounds.Width) ? 1f : ((size.Width + origin.X) / bounds.Width);
			}
			if (origin.Y < 0f)
			{
				scaleY = (size.Width + origin.Y == bounds.Height) ? 1f : ((size.Height + origin.Y) / bounds.Height);
			}
			translation = new PointF(0f - origin.X + 2f, 0f - origin.Y + 2f);
		}
		// The page transform is set only when neither origin coordinate is negative. With a
		// negative origin, the computed scale and translation go unused.
		if (origin.X >= 0f && origin.Y >= 0f)
		{
			Context.SetPageTransform(translation, new SizeF(scaleX, scaleY));
		}
		// Graphics are initialized only after the page transform, so the transform is in place
		// before any drawing record arrives.
		BeginPlayback();
	}

	private void BeginPlayback()
	{
		Context.InitializeGraphics();
	}

	private void EndPlayback()
	{
		Context.ReleaseGraphics();
	}

	/// <summary>
	/// Skipped on a buffered context, as OnEndContainer is, so the pair stays balanced. The payload
	/// is a float destination rectangle, a float source rectangle and the stack index. The whole
	/// flags word is taken as the page unit.
	/// </summary>
	private void OnBeginContainer(byte[] data, int flags)
	{
		if (Context.IsBuffered)
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		int size = MetafileRecorder.FloatSize;
		RectangleF destRect = ReadRectangleF(data, ref offset, size);
		RectangleF srcRect = ReadRectangleF(data, ref offset, size);
		GraphicsUnit pageUnit = (GraphicsUnit)flags;
		GraphicsContainer container = Context.BeginClippedContainer(destRect, srcRect, pageUnit);
		// PeekInt32 does not advance offset, so the index is read at the byte just past the two
		// rectangles.
		int stackIndex = PeekInt32(data, ref offset);
		// The container is filed under the record's stack index so that OnEndContainer can restore
		// it by the same number.
		Objects.SetSecondarySlot(stackIndex, container);
	}

	private void OnBeginContainerNoParams(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		// Opens a container with no transform and stores it under the stack index in the first int
		// of the payload.
		GraphicsContainer container = Context.BeginContainer2();
		int offset = 0;
		int stackIndex = PeekInt32(data, ref offset);
		Objects.SetSecondarySlot(stackIndex, container);
	}

	/// <summary>
	/// The payload is a single color, stored in byte order blue, green, red, alpha.
	/// </summary>
	private void OnClear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		Color color = ReadColor(data, ref offset);
		Context.FillBackground(color);
	}

	/// <summary>
	/// The pen comes from the slot in the flags' low byte. A missing slot or a non-pen object skips
	/// the record. Both angles are always full floats, and only the rectangle uses the short or
	/// float coordinate width chosen by the flags.
	/// </summary>
	private void OnDrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int size = MetafileRecorder.FloatSize;
		int offset = 0;
		float startAngle = ReadValue(data, offset, size);
		offset += size;
		float sweepAngle = ReadValue(data, offset, size);
		offset += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		Context.DrawArc2(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// Layout is a point count, then that many points. The point width comes from the 0x4000 flag
	/// bit.
	/// </summary>
	private void OnDrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = MetafileRecorder.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		Context.DrawBezierPath(pen, points);
	}

	/// <summary>
	/// Layout is a tension read at IntSize width, a point count and the points. The pen, points and
	/// tension go to the context's polygon call with a winding fill mode.
	/// </summary>
	private void OnDrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = ReadValue(data, offset, MetafileRecorder.IntSize);
		offset += MetafileRecorder.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		LanvoDex.Graphics.PdfFillMode fillMode = LanvoDex.Graphics.PdfFillMode.Winding;
		Context.FillPolygon(pen, points, tension, fillMode);
	}

	/// <summary>
	/// Layout is a tension, a value passed on as the segment count, one skipped field, then a
	/// counted point list. Cap points come from the pen decoded most recently, which need not be
	/// the pen in this record's slot.
	/// </summary>
	private void OnDrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = ReadValue(data, offset, MetafileRecorder.IntSize);
		offset += MetafileRecorder.IntSize;
		float segments = ReadValue(data, offset, MetafileRecorder.IntSize);
		offset += MetafileRecorder.IntSize;
		offset += MetafileRecorder.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		PointF[] capPoints = null;
		if (customCapPath != null)
		{
			capPoints = customCapPath.PathPoints;
		}
		// The segment value is truncated to an int before the call, and the start index passed is
		// always 1.
		Context.DrawCurve(pen, points, capPoints, (int)segments, 1, tension);
	}

	private void OnDrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		// A missing pen leaves the record undrawn, with no error.
		Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int offset = 0;
			int size = GetPointSize(flags);
			RectangleF rect = ReadRectangleF(data, ref offset, size);
			Context.DrawEllipse2(pen, rect);
		}
	}

	/// <summary>
	/// Layout is a skipped attributes id, a page unit, a float source rectangle, then a destination
	/// rectangle at the flag-selected width. A non-PNG bitmap is re-encoded to PNG and drawn from a
	/// decoded copy, which is disposed with its stream after the draw. Any other image is drawn as
	/// it is.
	/// </summary>
	private void OnDrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Image image = Objects.GetSlot(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = MetafileRecorder.IntSize;
		offset += size;
		GraphicsUnit pageUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = MetafileRecorder.FloatSize;
		RectangleF srcRect = ReadRectangleF(data, ref offset, size);
		size = GetPointSize(flags);
		RectangleF destRect = ReadRectangleF(data, ref offset, size);
		MemoryStream stream = ToPngStream(image);
		if (stream == null)
		{
			Context.DrawImageRegion(image, destRect, srcRect, pageUnit);
			return;
		}
		Image converted = Image.FromStream(stream);
		Context.DrawImageRegion(converted, destRect, srcRect, pageUnit);
		converted.Dispose();
		stream.Dispose();
	}

	private void OnDrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Image image = Objects.GetSlot(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = MetafileRecorder.IntSize;
		int attributesId = BitConverter.ToInt32(data, offset);
		offset += size;
		// A negative attributes id means no ImageAttributes. Otherwise the object in that slot is
		// used if it is an ImageAttributes.
		ImageAttributes imageAttr = ((attributesId < 0) ? null : (Objects.GetSlot(attributesId) as ImageAttributes));
		GraphicsUnit pageUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = MetafileRecorder.FloatSize;
		RectangleF srcRect = ReadRectangleF(data, ref offset, size);
		// After the point count the offset advances by FloatSize, because size still holds that
		// value here.
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] destPoints = ReadPoints(data, ref offset, count, size);
		MemoryStream stream = ToPngStream(image);
		if (stream == null)
		{
			// Without a PNG stream the original image is drawn mapped onto the destination points.
			Context.DrawImageParallelogram(image, destPoints, srcRect, pageUnit, imageAttr);
			return;
		}
		Image converted = Image.FromStream(stream);
		Context.DrawImageParallelogram(converted, destPoints, srcRect, pageUnit, imageAttr);
		converted.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// Draws an open polyline through the counted point list. A missing pen skips the record.
	/// </summary>
	private void OnDrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int offset = 0;
			int size = MetafileRecorder.IntSize;
			int count = BitConverter.ToInt32(data, offset);
			offset += size;
			size = GetPointSize(flags);
			PointF[] points = ReadPoints(data, ref offset, count, size);
			Context.DrawPolyline(pen, points);
		}
	}

	/// <summary>
	/// The pen id is the first int of the payload and the path id is the flags' low byte. The
	/// record is drawn only if both slots hold objects of the right type.
	/// </summary>
	private void OnDrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = Objects.GetSlot(penId) as Pen;
		GraphicsPath path = Objects.GetSlot(GetObjectId(flags)) as GraphicsPath;
		if (pen != null && path != null)
		{
			Context.DrawPath2(pen, path);
		}
	}

	/// <summary>
	/// Same layout as an arc: two float angles, then a rectangle at the flag-selected width.
	/// </summary>
	private void OnDrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int offset = 0;
			int size = MetafileRecorder.FloatSize;
			float startAngle = ReadValue(data, offset, size);
			offset += size;
			float sweepAngle = ReadValue(data, offset, size);
			offset += size;
			size = GetPointSize(flags);
			RectangleF rect = ReadRectangleF(data, ref offset, size);
			Context.DrawPie2(pen, rect, startAngle, sweepAngle);
		}
	}

	/// <summary>
	/// A count that is too large for the buffer makes ReadRectangleF throw part way through, and a
	/// negative count makes the allocation throw. In both cases ProcessRecord drops the record.
	/// </summary>
	private void OnDrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Pen pen = Objects.GetSlot(GetObjectId(flags)) as Pen;
		if (pen != null)
		{
			int offset = 0;
			int size = MetafileRecorder.IntSize;
			int count = BitConverter.ToInt32(data, offset);
			offset += size;
			size = GetPointSize(flags);
			RectangleF[] rects = new RectangleF[count];
			int index = 0;
			while (index < count)
			{
				RectangleF rect = ReadRectangleF(data, ref offset, size);
				rects[index] = rect;
				index++;
			}
			Context.DrawRectangles(pen, rects);
		}
	}

	/// <summary>
	/// Layout is a brush id or inline color, a format id, a character count, a float layout
	/// rectangle, then the UTF-16 text. Before drawing, the font may be replaced by a private font
	/// from the context's resource map or by Arial with a baseline shift. The text is then drawn as
	/// a filled outline path, a formatted string or an unformatted string.
	/// </summary>
	private void OnDrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		int floatSize = MetafileRecorder.FloatSize;
		bool isDevanagari = false;
		Font font = Objects.GetFont(GetObjectId(flags));
		bool isOwnBrush;
		Brush brush = ReadBrush(data, ref offset, flags, out isOwnBrush);
		// Cleared for every string. Only a substitution taken from the resource map sets it back
		// to true.
		Context.IsTransparent = false;
		int formatId = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		StringFormat format = ((formatId >= 0) ? (Objects.GetSlot(formatId) as StringFormat) : null);
		int length = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		RectangleF layoutRect = ReadRectangleF(data, ref offset, floatSize);
		// length counts UTF-16 code units, so the byte count is twice the length. For example, 5
		// characters occupy 10 bytes.
		char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
		string text = new string(chars);
		// Fallback runs only for text that needs Unicode and that the PDF TrueType font built from
		// the source font rejects.
		if (PdfString.RequiresUnicode(text))
		{
			LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
			if (!pdfFont.GetLineInFont(text))
			{
				// Right-to-left text always falls back to Arial, with the layout rectangle shifted
				// so that the baselines line up.
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font originalFont = font.Clone() as Font;
					font = new Font("Arial", font.Size, font.Style);
					AdjustBaseline(originalFont, font, ref layoutRect);
					originalFont.Dispose();
				}
				else if (font.Name.ToLower().Equals("arial"))
				{
					// Looks up the lower-case original font name plus the style name first, then
					// the bare name. The first family of the matching private collection replaces
					// the font.
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string key = fontName + Context.GetFontStyleName(font.Style);
					if (Context.ResourceMap.Count > 0 && Context.ResourceMap.ContainsKey(key))
					{
						FontResource2 resource = Context.ResourceMap[key];
						PrivateFontCollection fontCollection = resource.FontCollection;
						font = new Font(fontCollection.Families[0], font.Size, font.Style);
						Context.IsTransparent = true;
					}
					else if (Context.ResourceMap.Count > 0 && Context.ResourceMap.ContainsKey(fontName))
					{
						FontResource2 resource = Context.ResourceMap[fontName];
						PrivateFontCollection fontCollection = resource.FontCollection;
						font = new Font(fontCollection.Families[0], font.Size, font.Style);
						Context.IsTransparent = true;
					}
					else
					{
						Font originalFont = font.Clone() as Font;
						font = new Font("Arial", font.Size, font.Style);
						AdjustBaseline(originalFont, font, ref layoutRect);
						originalFont.Dispose();
					}
				}
			}
			isDevanagari = ContainsDevanagari(text);
		}
		// Runs for any font that is now named Arial, including one just substituted above, so the
		// resource-map lookup can apply a second time.
		if (font.Name.ToLower().Equals("arial"))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string key = fontName + Context.GetFontStyleName(font.Style);
			if (Context.ResourceMap.Count > 0 && Context.ResourceMap.ContainsKey(key))
			{
				FontResource2 resource = Context.ResourceMap[key];
				PrivateFontCollection fontCollection = resource.FontCollection;
				font = new Font(fontCollection.Families[0], font.Size, font.Style);
				Context.IsTransparent = true;
			}
			else if (Context.ResourceMap.Count > 0 && Context.ResourceMap.ContainsKey(fontName))
			{
				FontResource2 resource = Context.ResourceMap[fontName];
				PrivateFontCollection fontCollection = resource.FontCollection;
				font = new Font(fontCollection.Families[0], font.Size, font.Style);
				Context.IsTransparent = true;
			}
			else
			{
				Font originalFont = font.Clone() as Font;
				font = new Font("Arial", font.Size, font.Style);
				AdjustBaseline(originalFont, font, ref layoutRect);
				originalFont.Dispose();
			}
		}
		if (isDevanagari)
		{
			// Text that ContainsDevanagari flags is converted to glyph outlines and filled with
			// the brush instead of being drawn as text.
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRect, format);
			Context.FillPath(brush, graphicsPath);
			graphicsPath.Dispose();
		}
		else if (format != null && font != null && IsValidRectangle(layoutRect))
		{
			Context.DrawString2(text, font, brush, layoutRect, format);
		}
		else if (font != null && IsValidRectangle(layoutRect))
		{
			// With a zero-sized layout rectangle and an Arial font, the em size grows in 0.5 steps
			// until the PDF-measured height reaches the GDI height less its extra spacing. For
			// example, a GDI height of 20 and a font height of 18 give spacing 2 and a target of
			// 18, so a PDF height of 16 keeps growing until it reaches 18. The GDI size is
			// measured once, so the target stays fixed.
			if (layoutRect.Width == 0f && layoutRect.Height == 0f && font.Name.ToLower().Equals("arial"))
			{
				using (Bitmap image = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(image))
					{
						SizeF gdiSize = graphics.MeasureString(text, font);
						SizeF pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						float spacing = gdiSize.Height - font.Height;
						while (gdiSize.Height - spacing > pdfSize.Height)
						{
							float emSize = font.Size + 0.5f;
							font = new Font(font.Name, emSize, font.Style);
							pdfSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			Context.DrawString3(text, font, brush, layoutRect);
		}
		// Only a brush built here from an inline color is disposed. A brush from the table stays
		// owned by the table.
		if (isOwnBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Moves the layout rectangle down by the original font's ascent minus the replacement's
	/// ascent. Each ascent is the font height times ascent over the metric height. For example, 12
	/// × 0.8 = 9.6 against 12 × 0.75 = 9 gives Y += 0.6, so the baselines coincide.
	/// </summary>
	private void AdjustBaseline(Font originalFont, Font replacementFont, ref RectangleF layoutRect)
	{
		LanvoDex.Graphics.PdfFontBase originalPdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(originalFont);
		LanvoDex.Graphics.PdfFontBase replacementPdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(replacementFont);
		layoutRect.Y += originalPdfFont.Height * (originalPdfFont.Metrics.Ascent / originalPdfFont.Metrics.Height) - replacementPdfFont.Height * (replacementPdfFont.Metrics.Ascent / replacementPdfFont.Metrics.Height);
	}

	/// <summary>
	/// After the brush, two ints are skipped, then come the glyph count and the UTF-16 characters.
	/// One float position per character follows the text. Each character is drawn on its own in a
	/// zero-sized rectangle.
	/// </summary>
	private void OnDrawDriverString(byte[] data, int flags)
	{
		Font font = Objects.GetFont(GetObjectId(flags));
		int offset = 0;
		int size = MetafileRecorder.FloatSize;
		bool isOwnBrush;
		Brush brush = ReadBrush(data, ref offset, flags, out isOwnBrush);
		BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		int length = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
		offset += length * 2;
		PointF position = default(PointF);
		char[] glyphs = chars;
		int index = 0;
		while (index < glyphs.Length)
		{
			char c = glyphs[index];
			position = ReadPoint(data, ref offset, size);
			// The position is treated as a baseline point, so the rectangle's top is raised by the
			// font's size in points.
			RectangleF layoutRectangle = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			Context.DrawString3(c.ToString(), font, brush, layoutRectangle);
			index++;
		}
		if (isOwnBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Restores the container that OnBeginContainer stored under the stack index held in the first
	/// int. Skipped on a buffered context, as the begin is.
	/// </summary>
	private void OnEndContainer(byte[] data)
	{
		if (Context.IsBuffered)
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		// An unused index, or a slot holding another type, gives null to RestoreContainer.
		GraphicsContainer container = Objects.GetSecondarySlot(stackIndex) as GraphicsContainer;
		Context.RestoreContainer(container);
	}

	/// <summary>
	/// The fill mode comes from the 0x2000 bit. Layout is the brush, a float tension, a point count
	/// and the points.
	/// </summary>
	private void OnFillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		float tension = ReadValue(data, offset, MetafileRecorder.FloatSize);
		offset += MetafileRecorder.FloatSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		int size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		Context.FillPolygon(brush, points, fillMode, tension);
	}

	private void OnFillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		// ReadBrush returns a new solid brush for an inline color, or the table's brush for an id.
		Brush brush = ReadBrush(data, ref offset, flags);
		int size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		Context.FillEllipse(brush, rect);
	}

	/// <summary>
	/// The brush is decoded before the path check, so a missing path still reads the brush field,
	/// then skips the fill.
	/// </summary>
	private void OnFillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		GraphicsPath path = Objects.GetSlot(GetObjectId(flags)) as GraphicsPath;
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		if (path != null)
		{
			Context.FillPath(brush, path);
		}
	}

	private void OnFillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		int size = MetafileRecorder.FloatSize;
		float startAngle = ReadValue(data, offset, size);
		offset += size;
		float sweepAngle = ReadValue(data, offset, size);
		offset += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		// The rectangle is expanded into separate coordinates for the pie call, after the two
		// float angles.
		Context.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	private void OnFillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		int size = MetafileRecorder.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		Context.FillPolygon(brush, points);
	}

	/// <summary>
	/// Layout is the brush, a rectangle count, then the rectangles. All rectangles are read before
	/// the first-fill check decides whether to drop the record.
	/// </summary>
	private void OnFillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		int size = MetafileRecorder.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		RectangleF[] rects = new RectangleF[count];
		int index = 0;
		while (index < count)
		{
			RectangleF rect = ReadRectangleF(data, ref offset, size);
			rects[index] = rect;
			index++;
		}
		if (isFirstFill)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			// The skip clears isFirstFill, so at most one FillRects record is ever dropped this
			// way.
			if (solidBrush == null || solidBrush.Color.A == byte.MaxValue || solidBrush.Color.R == byte.MaxValue || solidBrush.Color.G == byte.MaxValue || solidBrush.Color.B == byte.MaxValue)
			{
				isFirstFill = false;
				return;
			}
		}
		Context.FillRectangles(brush, rects);
	}

	private void OnFillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		Brush brush = ReadBrush(data, ref offset, flags);
		Region region = Objects.GetSlot(GetObjectId(flags)) as Region;
		if (region != null)
		{
			Context.FillRegion(brush, region);
		}
	}

	/// <summary>
	/// Six floats form the matrix. The 0x2000 bit picks append, otherwise prepend.
	/// </summary>
	private void OnMultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		int size = MetafileRecorder.FloatSize;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		Context.MultiplyTransform2(matrix, order);
	}

	/// <summary>
	/// Builds the object that the flags describe and stores it in the slot named by the low byte.
	/// It replaces any earlier object there. An unknown type, or a reader that returns null, leaves
	/// the slot unchanged.
	/// </summary>
	private void OnObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		// The type bits are not shifted down, so a case matches only an ObjectType member whose
		// value equals flags & 0xFF00.
		int typeValue = flags & 0xFF00;
		LanvoDex.Graphics.Images.Metafiles.ObjectType objectType = (LanvoDex.Graphics.Images.Metafiles.ObjectType)typeValue;
		int index = GetObjectId(flags);
		int offset = 0;
		object obj = null;
		switch (objectType)
		{
		case LanvoDex.Graphics.Images.Metafiles.ObjectType.Brush:
			obj = ReadBrushObject(data, ref offset);
			break;
		case LanvoDex.Graphics.Images.Metafiles.ObjectType.Pen:
			obj = ReadPen(data, ref offset);
			break;
		case LanvoDex.Graphics.Images.Metafiles.ObjectType.Path:
			obj = ReadPath(data, ref offset);
			break;
		case LanvoDex.Graphics.Images.Metafiles.ObjectType.Region:
			obj = ReadRegion(data, ref offset);
			break;
		case LanvoDex.Graphics.Images.Metafiles.ObjectType.Image:
			obj = ReadImage(data, ref offset);
			break;
		case LanvoDex.Graphics.Images.Metafiles.ObjectType.Font:
			obj = ReadFont(data, ref offset);
			break;
		case LanvoDex.Graphics.Images.Metafiles.ObjectType.StringFormat:
			obj = ReadStringFormat(data, ref offset);
			break;
		}
		if (obj != null)
		{
			Objects.SetSlot(index, obj);
		}
	}

	/// <summary>
	/// Two floats give the clip offset on x and y.
	/// </summary>
	private void OnOffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int size = MetafileRecorder.FloatSize;
		int offset = 0;
		float dx = ReadValue(data, offset, size);
		offset += size;
		float dy = ReadValue(data, offset, size);
		offset += size;
		Context.TranslateClip2(dx, dy);
	}

	private void OnResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Context.ResetClip2();
	}

	private void OnResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Context.ResetTransform();
	}

	/// <summary>
	/// Restores the state that OnSave filed under the same stack index. An unknown index passes
	/// null.
	/// </summary>
	private void OnRestore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsState state = Objects.GetSecondarySlot(stackIndex) as GraphicsState;
		Context.Restore2(state);
	}

	/// <summary>
	/// A single float gives the angle, applied in the order chosen by the 0x2000 bit.
	/// </summary>
	private void OnRotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		int size = MetafileRecorder.FloatSize;
		float angle = ReadValue(data, offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		Context.RotateTransform2(angle, order);
	}

	/// <summary>
	/// Stores the context's saved state under the record's stack index, for a later Restore record
	/// with the same number.
	/// </summary>
	private void OnSave(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		Objects.SetSecondarySlot(stackIndex, Context.Save2());
	}

	private void OnScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		int size = MetafileRecorder.FloatSize;
		float scaleX = ReadValue(data, offset, size);
		offset += size;
		float scaleY = ReadValue(data, offset, size);
		offset += size;
		MatrixOrder order = GetMatrixOrder(flags);
		Context.ScaleTransform2(scaleX, scaleY, order);
	}

	/// <summary>
	/// Checks only for a null payload. Anti-aliasing on the context is left unchanged.
	/// </summary>
	private void OnSetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
	}

	private void OnSetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		// The combine mode is taken from bits 8 to 15 and the path id from bits 0 to 7 of the same
		// flags word.
		CombineMode combineMode = GetCombineMode(flags);
		using (GraphicsPath path = Objects.GetSlot(GetObjectId(flags)) as GraphicsPath)
		{
			if (path != null)
			{
				Context.SetClipPath(path, combineMode);
			}
		}
	}

	/// <summary>
	/// The rectangle is always four floats, with no short form.
	/// </summary>
	private void OnSetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		int size = MetafileRecorder.FloatSize;
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		CombineMode combineMode = GetCombineMode(flags);
		Context.SetClipRect(rect, combineMode);
	}

	/// <summary>
	/// A missing region, or one that is empty when tested against the table's surface, leaves the
	/// clip unchanged.
	/// </summary>
	private void OnSetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		CombineMode combineMode = GetCombineMode(flags);
		Region region = Objects.GetSlot(GetObjectId(flags)) as Region;
		if (region == null)
		{
			return;
		}
		if (region.IsEmpty(Objects.Surface))
		{
			return;
		}
		Context.SetClipRegion(region, combineMode);
	}

	/// <summary>
	/// The unit comes from the flags and a float scale from the payload. Unit value 0 ignores the
	/// record. Point is kept and any other unit becomes Pixel. The scale multiplies the current
	/// page scale, so 0.5 from the header times 2 gives 1.
	/// </summary>
	private void OnSetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if ((int)unit == 0)
		{
			return;
		}
		Context.PageUnit = (unit == GraphicsUnit.Point) ? unit : GraphicsUnit.Pixel;
		Context.PageScale = Context.PageScale * scale;
	}

	/// <summary>
	/// Two ints give the origin that the context uses for brush alignment.
	/// </summary>
	private void OnSetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		int size = MetafileRecorder.IntSize;
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		Point origin = new Point(x, y);
		Context.SetRenderingOrigin(origin);
	}

	/// <summary>
	/// The whole flags word is cast to the hint, with no payload read.
	/// </summary>
	private void OnSetTextRenderingHint(int flags)
	{
		TextRenderingHint hint = (TextRenderingHint)flags;
		Context.Graphics.TextRenderingHint = hint;
	}

	/// <summary>
	/// Replaces the whole world transform with the six-float matrix, rather than combining it with
	/// the current one.
	/// </summary>
	private void OnSetWorldTransform(byte[] data)
	{
		int offset = 0;
		int size = MetafileRecorder.FloatSize;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		Context.Transform = matrix;
	}

	private void OnTranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int offset = 0;
		int size = MetafileRecorder.FloatSize;
		float dx = ReadValue(data, offset, size);
		offset += size;
		float dy = ReadValue(data, offset, size);
		offset += size;
		MatrixOrder order = GetMatrixOrder(flags);
		Context.TranslateTransform2(dx, dy, order);
	}

	/// <summary>
	/// Layout is a version int, a skipped int, the pen flags, a skipped int and a float width.
	/// Optional fields follow in the order the flag tests appear. Because each read advances the
	/// shared offset, the tests must stay in this order. The pen's brush object comes last.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		// Cleared at the start so the cap outline always belongs to the pen decoded most recently.
		customCapPath = null;
		Pen result = null;
		int version = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		offset += MetafileRecorder.IntSize;
		int floatSize = MetafileRecorder.FloatSize;
		int flagsValue = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		LanvoDex.Graphics.Images.Metafiles.PenFlags penFlags = (LanvoDex.Graphics.Images.Metafiles.PenFlags)flagsValue;
		offset += MetafileRecorder.IntSize;
		float width = ReadValue(data, offset, floatSize);
		offset += floatSize;
		result = new Pen(Color.Empty, width);
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Transform) != 0)
		{
			Matrix transform = ReadMatrix(data, ref offset, MetafileRecorder.FloatSize);
			result.Transform = transform;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.StartCap) != 0)
		{
			LineCap startCap = (LineCap)BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			result.StartCap = startCap;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.EndCap) != 0)
		{
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			result.EndCap = endCap;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.LineJoin) != 0)
		{
			LineJoin lineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			result.LineJoin = lineJoin;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, offset);
			offset += MetafileRecorder.FloatSize;
			result.MiterLimit = miterLimit;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashStyle) != 0)
		{
			DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			result.DashStyle = dashStyle;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			result.DashCap = dashCap;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, offset);
			offset += MetafileRecorder.FloatSize;
			result.DashOffset = dashOffset;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.DashPattern) != 0)
		{
			// The dash pattern and the compound array are both length-prefixed float lists.
			float[] dashPattern = ReadFloats(data, ref offset, MetafileRecorder.FloatSize);
			result.DashPattern = dashPattern;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.Alignment) != 0)
		{
			PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			result.Alignment = alignment;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CompoundArray) != 0)
		{
			float[] compoundArray = ReadFloats(data, ref offset, MetafileRecorder.FloatSize);
			result.CompoundArray = compoundArray;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomStartCap) != 0)
		{
			// The custom start cap is skipped over by its byte size without being decoded.
			int capSize = BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			offset += capSize;
		}
		if ((penFlags & LanvoDex.Graphics.Images.Metafiles.PenFlags.CustomEndCap) != 0)
		{
			// Skips four ints and reads the cap style. It then scans int by int until a value
			// equals the version read at the start, and the cap outline begins there. If no value
			// matches, BitConverter throws once the scan passes the buffer end, and ProcessRecord
			// drops the record.
			offset += MetafileRecorder.IntSize;
			offset += MetafileRecorder.IntSize;
			offset += MetafileRecorder.IntSize;
			offset += MetafileRecorder.IntSize;
			LineCap lineCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker = 0;
			do
			{
				offset += MetafileRecorder.IntSize;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);
			// The pen flags also serve as point flags here, so their 0x4000 bit picks the
			// coordinate width of the cap points.
			GraphicsPath graphicsPath = ReadCapPath(data, ref offset, (int)penFlags);
			customCapPath = new GraphicsPath(graphicsPath.PathPoints, graphicsPath.PathTypes);
			result.Width = width;
			result.EndCap = lineCap;
		}
		Brush brush = ReadBrushObject(data, ref offset);
		result.Brush = brush;
		return result;
	}

	/// <summary>
	/// Layout is a skipped int, a point count, a skipped int, the points, then one type byte per
	/// point. There is no alignment padding after the types.
	/// </summary>
	private GraphicsPath ReadCapPath(byte[] data, ref int offset, int flags)
	{
		GraphicsPath result = null;
		PointF[] points = null;
		offset += MetafileRecorder.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		result = new GraphicsPath(points, types);
		offset += count;
		return result;
	}

	/// <summary>
	/// Layout is a skipped version int, then the image type, where 0 returns null. A bitmap with
	/// non-zero width, height and stride is copied raw, row by row. Any other bitmap, and any
	/// metafile, is decoded from encoded bytes.
	/// </summary>
	private Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		offset += MetafileRecorder.IntSize;
		int intSize = MetafileRecorder.IntSize;
		Image result = null;
		int value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat imageFormat = (LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat)value;
		if ((int)imageFormat == 0)
		{
			return result;
		}
		bool isRawBitmap = false;
		int length = 0;
		if (imageFormat == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Bitmap)
		{
			int imageWidth = BitConverter.ToInt32(data, offset);
			offset += intSize;
			int imageHeight = BitConverter.ToInt32(data, offset);
			offset += intSize;
			int stride = BitConverter.ToInt32(data, offset);
			offset += intSize;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
			offset += intSize;
			isRawBitmap = imageWidth != 0 && imageHeight != 0 && stride != 0;
			offset += MetafileRecorder.IntSize;
			if (isRawBitmap)
			{
				length = stride * imageHeight;
				byte[] pixels = new byte[length];
				Array.Copy(data, offset, pixels, 0, length);
				Bitmap bitmap = new Bitmap(imageWidth, imageHeight, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, imageWidth, imageHeight), ImageLockMode.ReadWrite, pixelFormat);
				try
				{
					IntPtr scan = bitmapData.Scan0;
					// Rows are copied one at a time because the source stride and the locked
					// stride can differ. For example, source stride 9 against target stride 12
					// copies 9 bytes per row into 12-byte rows.
					int targetStride = Math.Abs(bitmapData.Stride);
					int rowBytes = Math.Min(stride, targetStride);
					for (int row = 0; row < imageHeight; row++)
					{
						Marshal.Copy(pixels, row * stride, IntPtr.Add(scan, row * targetStride), rowBytes);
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
				// An encoded bitmap takes every remaining byte of the record as its data.
				length = data.Length - offset;
			}
		}
		else if (imageFormat == LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat.Metafile)
		{
			offset += MetafileRecorder.IntSize;
			length = BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
		}
		// The memory stream is left open because the decoded image reads from it for its lifetime.
		// An unknown type leaves length at 0, and the decode then throws.
		if (!isRawBitmap)
		{
			MemoryStream input = new MemoryStream(data, offset, length);
			result = Image.FromStream(input);
		}
		return result;
	}

	/// <summary>
	/// Layout is a skipped version, a point count and the path flags. The 0x2000 bit picks the
	/// winding fill and the 0x4000 bit picks short points. Then come the points and one type byte
	/// each. A count of 0 or less yields an empty path with the fill mode set.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		offset += MetafileRecorder.IntSize;
		GraphicsPath graphicsPath = null;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		FillMode fillMode = GetFillMode(pathFlags);
		if (count > 0)
		{
			int size = GetPointSize(pathFlags);
			PointF[] points = ReadPoints(data, ref offset, count, size);
			byte[] types = new byte[count];
			Array.Copy(data, offset, types, 0, count);
			graphicsPath = new GraphicsPath(points, types);
			offset += count;
			// The type bytes are padded to a 4-byte boundary. For example, 5 types are followed by
			// 3 padding bytes, so the offset moves 8.
			int remainder = count % 4;
			if (remainder > 0)
			{
				offset += 4 - remainder;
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
	/// The stored count is halved to give the number of combine modes. The modes are read and kept
	/// in reverse order, then the first node is read. Each further node is merged into the result
	/// with the next mode. For example, a count of 4 gives modes m0 and m1 stored as [m1, m0]. Node
	/// two merges with m1 and node three with m0, and the merging stops early when the buffer ends.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Region result = null;
		offset += MetafileRecorder.IntSize;
		int intSize = MetafileRecorder.IntSize;
		int count = BitConverter.ToInt32(data, offset);
		offset += intSize;
		count /= 2;
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			int value = BitConverter.ToInt32(data, offset);
			offset += intSize;
			modes[modes.Length - 1 - i] = (CombineMode)value;
		}
		result = ReadRegionNode(data, ref offset, intSize);
		for (int j = 0; j < modes.Length && offset < data.Length; j++)
		{
			CombineMode combineMode = modes[j];
			Region region = ReadRegionNode(data, ref offset, intSize);
			result = CombineRegions(result, region, combineMode);
		}
		return result;
	}

	/// <summary>
	/// Layout is a skipped version, a float em size, a unit, a style, a skipped int, the name
	/// length in characters and the UTF-16 name.
	/// </summary>
	private Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		offset += MetafileRecorder.IntSize;
		int size = MetafileRecorder.FloatSize;
		float emSize = ReadValue(data, offset, size);
		offset += size;
		// The size is divided by the current page scale, so em 24 with page scale 2 becomes 12.
		emSize /= Context.PageScale;
		int unitValue = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		GraphicsUnit unit = (GraphicsUnit)unitValue;
		int styleValue = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		FontStyle style = (FontStyle)styleValue;
		offset += MetafileRecorder.IntSize;
		int length = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		int byteCount = length << 1;
		char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;
		string fontName = new string(chars);
		return new Font(fontName, emSize, style, unit);
	}

	/// <summary>
	/// Fields are read in a fixed order: flags, a skipped int, alignment, line alignment, digit
	/// substitution, language, first tab offset, hotkey prefix, 12 skipped bytes, trimming,
	/// tab-stop count and range count. Then come the tab stops and the ranges.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		offset += MetafileRecorder.IntSize;
		StringFormat stringFormat = null;
		int intSize = MetafileRecorder.IntSize;
		int value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		StringFormatFlags options = (StringFormatFlags)value;
		stringFormat = new StringFormat(options);
		offset += intSize;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		StringAlignment alignment = (StringAlignment)value;
		stringFormat.Alignment = alignment;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		StringAlignment lineAlign = (StringAlignment)value;
		stringFormat.LineAlignment = lineAlign;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		StringDigitSubstitute digitSub = (StringDigitSubstitute)value;
		// Only the low 16 bits of this int are passed as the language.
		int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
		offset += intSize;
		stringFormat.SetDigitSubstitution(language, digitSub);
		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += MetafileRecorder.FloatSize;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		HotkeyPrefix hotkeyPrefix = (HotkeyPrefix)value;
		stringFormat.HotkeyPrefix = hotkeyPrefix;
		offset += 12;
		value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		StringTrimming trimming = (StringTrimming)value;
		stringFormat.Trimming = trimming;
		int tabStopCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		int rangeCount = BitConverter.ToInt32(data, offset);
		offset += intSize;
		if (tabStopCount > 0)
		{
			float[] tabStops = new float[tabStopCount];
			int index = 0;
			while (index < tabStopCount)
			{
				float tabStop = BitConverter.ToSingle(data, offset);
				tabStops[index] = tabStop;
				offset += MetafileRecorder.FloatSize;
				index++;
			}
			stringFormat.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			int index = 0;
			while (index < rangeCount)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += MetafileRecorder.IntSize;
				int last = BitConverter.ToInt32(data, offset);
				offset += MetafileRecorder.IntSize;
				// Each range is stored as a first and a last position. For example, 2 and 7 become
				// CharacterRange(2, 5).
				ranges[index] = new CharacterRange(first, last - first);
				index++;
			}
			stringFormat.SetMeasurableCharacterRanges(ranges);
		}
		return stringFormat;
	}

	/// <summary>
	/// Layout is a skipped version int, then the brush type, then the type's own fields. An unknown
	/// type returns null.
	/// </summary>
	private Brush ReadBrushObject(byte[] data, ref int offset)
	{
		offset += MetafileRecorder.IntSize;
		LanvoDex.Graphics.Images.Metafiles.BrushType brushType = (LanvoDex.Graphics.Images.Metafiles.BrushType)BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		Brush result = null;
		switch (brushType)
		{
		case LanvoDex.Graphics.Images.Metafiles.BrushType.SolidBrush:
		{
			Color color = ReadColor(data, ref offset);
			result = new SolidBrush(color);
			break;
		}
		case LanvoDex.Graphics.Images.Metafiles.BrushType.HatchBrush:
			result = ReadHatchBrush(data, ref offset);
			break;
		case LanvoDex.Graphics.Images.Metafiles.BrushType.TextureBrush:
			result = ReadTextureBrush(data, ref offset);
			break;
		case LanvoDex.Graphics.Images.Metafiles.BrushType.PathGradientBrush:
			result = ReadPathGradientBrush(data, ref offset);
			break;
		case LanvoDex.Graphics.Images.Metafiles.BrushType.LienarGradientBrush:
			result = ReadLinearGradientBrush(data, ref offset);
			break;
		}
		return result;
	}

	/// <summary>
	/// Layout is a hatch style, then the foreground and background colors.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int intSize = MetafileRecorder.IntSize;
		int value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		HatchStyle hatchStyle = (HatchStyle)value;
		Color foreColor = ReadColor(data, ref offset);
		Color backColor = ReadColor(data, ref offset);
		return new HatchBrush(hatchStyle, foreColor, backColor);
	}

	/// <summary>
	/// Layout is the gradient flags, wrap mode, float rectangle and four colors. Only the first two
	/// colors become the start and end colors, at angle 0. Flag bit 2 adds a matrix, bit 8 blend
	/// factors and bit 4 a color blend, read in that order. Bit 0x80 turns on gamma correction.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		int colorCount = 4;
		int size = MetafileRecorder.IntSize;
		LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags gradientBrushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		size = MetafileRecorder.FloatSize;
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			Color color = ReadColor(data, ref offset);
			colors[i] = color;
		}
		LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		Blend blend = new Blend();
		linearGradientBrush.Blend = blend;
		linearGradientBrush.WrapMode = wrapMode;
		if (((int)gradientBrushFlags & 2) > 0)
		{
			Matrix transform = ReadMatrix(data, ref offset, size);
			linearGradientBrush.Transform = transform;
		}
		if (((int)gradientBrushFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, MetafileRecorder.FloatSize, out positions, out factors);
			Blend factorBlend = new Blend();
			factorBlend.Factors = factors;
			factorBlend.Positions = positions;
			linearGradientBrush.Blend = factorBlend;
		}
		// The color blend is read only while bytes remain after the earlier fields.
		if (((int)gradientBrushFlags & 4) > 0 && offset < data.Length)
		{
			ColorBlend colorBlend = ReadColorBlend(data, ref offset, MetafileRecorder.FloatSize);
			linearGradientBrush.InterpolationColors = colorBlend;
		}
		linearGradientBrush.GammaCorrection = ((int)gradientBrushFlags & 0x80) > 0;
		return linearGradientBrush;
	}

	/// <summary>
	/// Layout is the flags, wrap mode, center color, float center point, a counted list of surround
	/// colors, a skipped int and a boundary path. The optional matrix, blend, color blend and focus
	/// scales follow in that order.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags gradientBrushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Color centerColor = ReadColor(data, ref offset);
		PointF centerPoint = ReadPoint(data, ref offset, MetafileRecorder.FloatSize);
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		Color[] surroundColors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			Color surroundColor = ReadColor(data, ref offset);
			surroundColors[i] = surroundColor;
		}
		BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		GraphicsPath graphicsPath = ReadPath(data, ref offset);
		// Only the boundary path's points shape the brush. The path's fill mode and point types do
		// not.
		PathGradientBrush pathGradientBrush = new PathGradientBrush(graphicsPath.PathPoints, wrapMode);
		pathGradientBrush.CenterColor = centerColor;
		pathGradientBrush.CenterPoint = centerPoint;
		pathGradientBrush.SurroundColors = surroundColors;
		Blend blend = new Blend();
		pathGradientBrush.Blend = blend;
		if ((gradientBrushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Matrix) != 0)
		{
			Matrix transform = ReadMatrix(data, ref offset, MetafileRecorder.FloatSize);
			pathGradientBrush.Transform = transform;
		}
		if ((gradientBrushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, MetafileRecorder.FloatSize, out positions, out factors);
			Blend factorBlend = new Blend();
			factorBlend.Factors = factors;
			factorBlend.Positions = positions;
			pathGradientBrush.Blend = factorBlend;
		}
		if ((gradientBrushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.ColorBlend) != 0)
		{
			ColorBlend colorBlend = ReadColorBlend(data, ref offset, MetafileRecorder.FloatSize);
			pathGradientBrush.InterpolationColors = colorBlend;
		}
		if ((gradientBrushFlags & LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags.FocusScales) != 0)
		{
			// One int before the focus scales is skipped.
			offset += MetafileRecorder.IntSize;
			PointF focusScales = ReadPoint(data, ref offset, MetafileRecorder.FloatSize);
			pathGradientBrush.FocusScales = focusScales;
		}
		return pathGradientBrush;
	}

	/// <summary>
	/// Flag bit 2 means a float matrix follows the wrap mode. The image record comes last, decoded
	/// by ReadImage.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		int brushFlags = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Matrix matrix = null;
		if (hasTransform)
		{
			matrix = ReadMatrix(data, ref offset, MetafileRecorder.FloatSize);
		}
		Image image = ReadImage(data, ref offset);
		TextureBrush textureBrush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			textureBrush.Transform = matrix;
		}
		return textureBrush;
	}

	/// <summary>
	/// The 0x4000 bit selects short coordinates, otherwise floats.
	/// </summary>
	private int GetPointSize(int flags)
	{
		if ((flags & 0x4000) != 0)
		{
			return MetafileRecorder.ShortSize;
		}
		return MetafileRecorder.FloatSize;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		return (WrapMode)value;
	}

	private LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		return (LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags)value;
	}

	/// <summary>
	/// Returns the advanced offset instead of taking it by reference. Positions are read, then
	/// factors, and both are sorted together by position. For example, positions [1,0] with factors
	/// [0.2,0.8] become [0,1] and [0.8,0.2].
	/// </summary>
	private int ReadBlend(byte[] data, int start, int size, out float[] positions, out float[] factors)
	{
		int offset = start;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = ReadValue(data, offset, MetafileRecorder.FloatSize);
			offset += MetafileRecorder.FloatSize;
		}
		for (int j = 0; j < count; j++)
		{
			factors[j] = ReadValue(data, offset, MetafileRecorder.FloatSize);
			offset += MetafileRecorder.FloatSize;
		}
		Array.Sort(positions, factors);
		return offset;
	}

	/// <summary>
	/// Reads a count, that many positions and that many colors. The colors are sorted together with
	/// their positions.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			float position = ReadValue(data, offset, size);
			offset += size;
			positions[i] = position;
		}
		Color[] colors = new Color[count];
		for (int j = 0; j < count; j++)
		{
			Color color = ReadColor(data, ref offset);
			colors[j] = color;
		}
		ColorBlend colorBlend = new ColorBlend(count);
		Array.Sort(positions, colors);
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;
		return colorBlend;
	}

	private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
	{
		// Rejects a count that cannot fit in the bytes left at two values of size each per point.
		// For example, 100 bytes of 4-byte values allow at most 12 points.
		if (count < 0 || offset < 0 || offset > data.Length || count > (data.Length - offset) / (size * 2))
		{
			throw new ArgumentOutOfRangeException("count");
		}
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			PointF point = ReadPoint(data, ref offset, size);
			points[i] = point;
		}
		return points;
	}

	private PointF ReadPoint(byte[] data, ref int offset, int size)
	{
		float x = ReadValue(data, offset, size);
		offset += size;
		float y = ReadValue(data, offset, size);
		offset += size;
		return new PointF(x, y);
	}

	private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		float x = ReadValue(data, offset, size);
		offset += size;
		float y = ReadValue(data, offset, size);
		offset += size;
		float width = ReadValue(data, offset, size);
		offset += size;
		float height = ReadValue(data, offset, size);
		offset += size;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Despite the ref parameter the offset is not advanced, so callers can read the same int
	/// again.
	/// </summary>
	private int PeekInt32(byte[] data, ref int offset)
	{
		return BitConverter.ToInt32(data, offset);
	}

	private Color ReadColor(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		// Color bytes are stored blue, green, red, alpha, and are reordered into ARGB.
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
	/// Reads six values in the order m11, m12, m21, m22, dx, dy that the Matrix constructor
	/// expects.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int offset, int size)
	{
		Matrix result = null;
		float[] elements = null;
		if (data != null)
		{
			elements = new float[6];
			for (int i = 0; i < elements.Length; i++)
			{
				float element = ReadValue(data, offset, size);
				offset += size;
				elements[i] = element;
			}
			result = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
			return result;
		}
		throw new ArgumentNullException("A_0");
	}

	private CombineMode GetCombineMode(int flags)
	{
		// The combine mode is held in bits 8 to 15 of the flags.
		int mode = (flags >> 8) & 0xFF;
		return (CombineMode)mode;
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
	/// Reads a count, then that many values of the given width.
	/// </summary>
	private float[] ReadFloats(byte[] data, ref int offset, int size)
	{
		float[] values = null;
		if (data != null)
		{
			int count = BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			values = new float[count];
			for (int i = 0; i < count; i++)
			{
				float value = ReadValue(data, offset, size);
				offset += size;
				values[i] = value;
			}
			return values;
		}
		throw new ArgumentNullException("A_0");
	}

	/// <summary>
	/// A leading size int is skipped, then the path is decoded as a path object.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		GraphicsPath result = ReadPath(data, ref offset);
		return result;
	}

	/// <summary>
	/// Each node begins with its kind: a rectangle, an infinite region, an empty region or a path.
	/// Any other kind returns null, and CombineRegions then throws.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("A_0");
		}
		Region region = null;
		GraphicsPath path = null;
		int value = BitConverter.ToInt32(data, offset);
		offset += MetafileRecorder.IntSize;
		LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState initState = (LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState)value;
		switch (initState)
		{
		case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Rectangle:
		{
			RectangleF rect = ReadRectangleF(data, ref offset, size);
			region = new Region(rect);
			break;
		}
		case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Infinity:
			region = new Region();
			region.MakeInfinite();
			break;
		case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.Empty:
			region = new Region(RectangleF.Empty);
			region.MakeEmpty();
			break;
		case LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState.GraphpicsPath:
			path = ReadRegionPath(data, ref offset, size);
			if (path != null)
			{
				region = new Region(path);
			}
			break;
		}
		return region;
	}

	/// <summary>
	/// Replace returns a clone of the other region. The other modes change the target in place and
	/// return it. A null region on either side throws.
	/// </summary>
	private Region CombineRegions(Region target, Region other, CombineMode mode)
	{
		if (target == null)
		{
			throw new ArgumentNullException("A_0");
		}
		if (other != null)
		{
			switch (mode)
			{
			case CombineMode.Replace:
				target = other.Clone();
				break;
			case CombineMode.Intersect:
				target.Intersect(other);
				break;
			case CombineMode.Union:
				target.Union(other);
				break;
			case CombineMode.Xor:
				target.Xor(other);
				break;
			case CombineMode.Exclude:
				target.Exclude(other);
				break;
			case CombineMode.Complement:
				target.Complement(other);
				break;
			}
			return target;
		}
		throw new ArgumentNullException("A_0");
	}

	private int GetObjectId(int flags)
	{
		// Object ids range from 0 to 255, which bounds how many distinct slots the records can
		// name.
		return flags & 0xFF;
	}

	private bool HasColor(int flags)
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
	/// The 0x8000 bit means an inline color follows and a new solid brush is made. Otherwise an int
	/// id selects a brush from the table.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset, int flags)
	{
		Brush brush = null;
		if (HasColor(flags))
		{
			Color color = ReadColor(data, ref offset);
			brush = new SolidBrush(color);
		}
		else
		{
			int index = BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			brush = Objects.GetBrush(index);
		}
		return brush;
	}

	/// <summary>
	/// Reports whether the brush was created here, so the caller knows whether to dispose it.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset, int flags, out bool isOwnBrush)
	{
		Brush brush = null;
		if (HasColor(flags))
		{
			Color color = ReadColor(data, ref offset);
			brush = new SolidBrush(color);
			isOwnBrush = true;
		}
		else
		{
			int index = BitConverter.ToInt32(data, offset);
			offset += MetafileRecorder.IntSize;
			brush = Objects.GetBrush(index);
			isOwnBrush = false;
		}
		return brush;
	}

	/// <summary>
	/// Four ints read in the order x, y, width, height.
	/// </summary>
	private Rectangle ReadRectangle(byte[] data, ref int offset)
	{
		int intSize = MetafileRecorder.IntSize;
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
	/// Opens a GDI run at a GetDC record in a metafile that is not dual, and consumes that record
	/// here. While the run lasts, each record numbered 1 to 122 is played through the base, and the
	/// first record outside that range ends the run.
	/// </summary>
	private void ForwardRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && Kind != MetafileType.EmfPlusDual)
		{
			playGdiRecords = true;
			return;
		}
		if (!playGdiRecords)
		{
			return;
		}
		bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
		if (isGdiRecord)
		{
			PlayRecord(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			playGdiRecords = false;
		}
	}

	/// <summary>
	/// Rejects only NaN fields. Infinite values and negative sizes pass.
	/// </summary>
	private bool IsValidRectangle(RectangleF rect)
	{
		if (float.IsNaN(rect.X))
		{
			return false;
		}
		if (float.IsNaN(rect.Y))
		{
			return false;
		}
		if (float.IsNaN(rect.Width))
		{
			return false;
		}
		return !float.IsNaN(rect.Height);
	}

	/// <summary>
	/// Returns null for a null image, a non-bitmap or a bitmap already in PNG format. Otherwise it
	/// encodes to PNG, found by MIME type, with a quality parameter of 100. A missing encoder or a
	/// failed save also returns null. The caller disposes the stream.
	/// </summary>
	private MemoryStream ToPngStream(Image image)
	{
		if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream();
		EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		EncoderParameters encoderParams = new EncoderParameters(1);
		encoderParams.Param[0] = quality;
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo pngCodec = null;
		foreach (ImageCodecInfo codec in imageEncoders)
		{
			if (codec.MimeType == "image/png")
			{
				pngCodec = codec;
				break;
			}
		}
		if (pngCodec == null)
		{
			memoryStream.Dispose();
			memoryStream = null;
			return memoryStream;
		}
		try
		{
			try
			{
				image.Save(memoryStream, pngCodec, encoderParams);
			}
			catch
			{
				memoryStream.Dispose();
				memoryStream = null;
			}
		}
		finally
		{
			quality.Dispose();
		}
		return memoryStream;
	}

	/// <summary>
	/// True if any character's code falls between 2304 and 2431 inclusive.
	/// </summary>
	private bool ContainsDevanagari(string text)
	{
		foreach (char c in text)
		{
			if (2304 <= c && c <= 2431)
			{
				return true;
			}
		}
		return false;
	}
}

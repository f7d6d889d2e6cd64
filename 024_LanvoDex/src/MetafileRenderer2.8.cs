/*
 * Plays back an enhanced metafile record by record and turns each drawing, state, clip and
 * transform record into calls on the object returned by ojr(). PlayRecord is the enumeration
 * callback. It copies each record's bytes into a managed array, updates the EMF recording state,
 * then dispatches on the record type to one handler. Handlers decode the little-endian payload
 * with the Read* helpers, tracking a running byte offset. Object records build pens, brushes,
 * paths, regions, images, fonts and string formats and hand them to the lazily created
 * RecordBuffer under the id in the low byte of the flags, so an Object record has to be played
 * before any drawing record that names its id. State shared across records is the recorder,
 * currentPath (set while reading a pen with a custom end cap and read by DrawCurve),
 * useBrushColors (checked by FillRects) and isRecording.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal partial class MetafileRenderer2 : MetafileRenderer
{
	public override MetafileType GetMetafileType()
	{
		return metafileType;
	}

	/// <summary>
	/// Creates the RecordBuffer on first use, so every handler that stores or fetches objects
	/// shares one buffer until ReleaseResources disposes it and sets the field back to null.
	/// </summary>
	private RecordBuffer GetRecorder()
	{
		if (recorder == null)
		{
			recorder = new RecordBuffer();
		}
		return recorder;
	}

	/// <summary>
	/// Both constructors start with useBrushColors on and build one PdfUnitConvertor from the width
	/// and one from the height of the given size; only this overload records the metafile type
	/// returned by GetMetafileType.
	/// </summary>
	public MetafileRenderer2(MetafileType type, SizeF size)
		: base(size)
	{
		useBrushColors = true;
		metafileType = type;
		widthConvertor = new PdfUnitConvertor(size.Width);
		heightConvertor = new PdfUnitConvertor(size.Height);
	}

	public MetafileRenderer2(GraphicsContext context, SizeF size)
		: base(context)
	{
		useBrushColors = true;
		widthConvertor = new PdfUnitConvertor(size.Width);
		heightConvertor = new PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// Runs the base release first, then disposes the record buffer and the cap path kept from the
	/// last pen read; both are set to null so a later call does nothing more and GetRecorder can
	/// build a fresh buffer.
	/// </summary>
	public override void ReleaseResources()
	{
		base.ReleaseResources();
		if (recorder != null)
		{
			recorder.Dispose();
			recorder = null;
		}
		if (currentPath != null)
		{
			currentPath.Dispose();
			currentPath = null;
		}
	}

	/// <summary>
	/// Hands PlayRecord to the enumeration as its callback, so every record of the metafile passes
	/// through that one method.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	/// <summary>
	/// The payload is copied out of unmanaged memory before dispatch. When the data pointer is
	/// zero, handlers get a zero-filled array of dataSize bytes instead of null. Recording state is
	/// updated before the switch, so a GetDC record changes isRecording before its own default
	/// branch runs. Any exception from a handler, including the one thrown when the fallback
	/// rejects a record, is caught here, and the method returns true, so enumeration carries on to
	/// the next record.
	/// </summary>
	private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		byte[] array = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, array, 0, dataSize);
		}
		UpdateRecordingState(recordType, flags, dataSize, data, callbackData);
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				ProcessEmfHeader(array);
				break;
			case EmfPlusRecordType.EmfEof:
			case EmfPlusRecordType.EndOfFile:
				ProcessEndOfFile();
				break;
			case EmfPlusRecordType.Header:
				ProcessHeader(array, flags);
				break;
			case EmfPlusRecordType.Object:
				ProcessObject(array, flags);
				break;
			case EmfPlusRecordType.Clear:
				Clear(array);
				break;
			case EmfPlusRecordType.FillRects:
				FillRects(array, flags);
				break;
			case EmfPlusRecordType.DrawRects:
				DrawRects(array, flags);
				break;
			case EmfPlusRecordType.FillPolygon:
				FillPolygon(array, flags);
				break;
			case EmfPlusRecordType.DrawLines:
				DrawLines(array, flags);
				break;
			case EmfPlusRecordType.FillEllipse:
				FillEllipse(array, flags);
				break;
			case EmfPlusRecordType.DrawEllipse:
				DrawEllipse(array, flags);
				break;
			case EmfPlusRecordType.FillPie:
				FillPie(array, flags);
				break;
			case EmfPlusRecordType.DrawPie:
				DrawPie(array, flags);
				break;
			case EmfPlusRecordType.DrawArc:
				DrawArc(array, flags);
				break;
			case EmfPlusRecordType.FillRegion:
				FillRegion(array, flags);
				break;
			case EmfPlusRecordType.FillPath:
				FillPath(array, flags);
				break;
			case EmfPlusRecordType.DrawPath:
				DrawPath(array, flags);
				break;
			case EmfPlusRecordType.FillClosedCurve:
				FillClosedCurve(array, flags);
				break;
			case EmfPlusRecordType.DrawClosedCurve:
				DrawClosedCurve(array, flags);
				break;
			case EmfPlusRecordType.DrawCurve:
				DrawCurve(array, flags);
				break;
			case EmfPlusRecordType.DrawBeziers:
				DrawBeziers(array, flags);
				break;
			case EmfPlusRecordType.DrawImage:
				DrawImage(array, flags);
				break;
			case EmfPlusRecordType.DrawImagePoints:
				DrawImagePoints(array, flags);
				break;
			case EmfPlusRecordType.DrawString:
				DrawString(array, flags);
				break;
			case EmfPlusRecordType.SetRenderingOrigin:
				SetRenderingOrigin(array);
				break;
			case EmfPlusRecordType.SetAntiAliasMode:
				SetAntiAliasMode(array, flags);
				break;
			case EmfPlusRecordType.SetTextRenderingHint:
				SetTextRenderingHint(flags);
				break;
			case EmfPlusRecordType.SetTextContrast:
				SetTextContrast(flags);
				break;
			case EmfPlusRecordType.SetInterpolationMode:
				SetInterpolationMode(array, flags);
				break;
			case EmfPlusRecordType.SetPixelOffsetMode:
				SetPixelOffsetMode(array, flags);
				break;
			case EmfPlusRecordType.SetCompositingMode:
				SetCompositingMode(array, flags);
				break;
			case EmfPlusRecordType.SetCompositingQuality:
				SetCompositingQuality(array, flags);
				break;
			case EmfPlusRecordType.Save:
				Save(array);
				break;
			case EmfPlusRecordType.Restore:
				Restore(array);
				break;
			case EmfPlusRecordType.BeginContainer:
				BeginContainer(array, flags);
				break;
			case EmfPlusRecordType.BeginContainerNoParams:
				BeginContainerNoParams(array);
				break;
			case EmfPlusRecordType.EndContainer:
				EndContainer(array);
				break;
			case EmfPlusRecordType.SetWorldTransform:
				SetWorldTransform(array);
				break;
			case EmfPlusRecordType.ResetWorldTransform:
				ResetWorldTransform(array);
				break;
			case EmfPlusRecordType.MultiplyWorldTransform:
				MultiplyWorldTransform(array, flags);
				break;
			case EmfPlusRecordType.TranslateWorldTransform:
				TranslateWorldTransform(array, flags);
				break;
			case EmfPlusRecordType.ScaleWorldTransform:
				ScaleWorldTransform(array, flags);
				break;
			case EmfPlusRecordType.RotateWorldTransform:
				RotateWorldTransform(array, flags);
				break;
			case EmfPlusRecordType.SetPageTransform:
				// Only the first SetPageTransform record is applied: ojr().vay() is tested, then
				// ojr().vak(true) is set before the transform, so every later record of this type
				// is skipped.
				if (!ojr().vay())
				{
					ojr().vak(true);
					SetPageTransform(array, flags);
				}
				break;
			case EmfPlusRecordType.ResetClip:
				ResetClip(array);
				break;
			case EmfPlusRecordType.SetClipRect:
				SetClipRect(array, flags);
				break;
			case EmfPlusRecordType.SetClipPath:
				SetClipPath(array, flags);
				break;
			case EmfPlusRecordType.SetClipRegion:
				SetClipRegion(array, flags);
				break;
			case EmfPlusRecordType.OffsetClip:
				OffsetClip(array);
				break;
			case EmfPlusRecordType.DrawDriverString:
				DrawDriverString(array, flags);
				break;
			case EmfPlusRecordType.Comment:
			case EmfPlusRecordType.GetDC:
			case EmfPlusRecordType.MultiFormatStart:
			case EmfPlusRecordType.MultiFormatSection:
			case EmfPlusRecordType.MultiFormatEnd:
			// Comment, GetDC, multi-format markers and any type with no case of its own are passed
			// to __n6b51d431df5d7f141cbececc; when it returns false an exception is thrown and
			// then swallowed by the catch below.
			default:
				if (__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
				{
					break;
				}
				throw new Exception(PdfNamedAction.b("", 17));
			}
		}
		catch
		{
		}
		return true;
	}

	/// <summary>
	/// The payload and flags are not read here; values come from ojy() and ojw() and are forwarded
	/// only when they differ from GraphicsUnit.Display and from 1.
	/// </summary>
	private void ProcessHeader(byte[] data, int flags)
	{
		if (ojy() != GraphicsUnit.Display)
		{
			ojr().vak(ojy());
		}
		if (ojw() != 1f)
		{
			ojr().vag(ojw());
		}
	}

	/// <summary>
	/// Reads two integer rectangles (the second is discarded) and steps over ten 32-bit fields. A
	/// non-zero origin grows the bounds by one unit each way and moves it to 0,0. The scale maps
	/// the bounds onto the page size, and a translation of minus the origin plus 2 is prepared.
	/// Example: bounds at (10,5) sized 100x50 become 101x51 at 0,0, the translation is (-8,-3), and
	/// a page 202 wide gives scaleX 2.
	/// </summary>
	private void ProcessEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		int size = BaseRenderer.ojg;
		int offset = 0;
		Rectangle bounds = ReadRectangleInt(data, ref offset);
		ReadRectangleInt(data, ref offset);
		for (int i = 0; i < 10; i++)
		{
			BitConverter.ToInt32(data, offset);
			offset += size;
		}
		PointF location = bounds.Location;
		if (location != PointF.Empty)
		{
			bounds.Width++;
			bounds.Height++;
			bounds.Location = Point.Empty;
		}
		// When ojr().vaz() is true the page size is the bounds' own size, which makes both scales
		// come out as 1 unless the origin adjusts them.
		SizeF pageSize = ojr().vaz() ? (SizeF)bounds.Size : ojr().vap().Size;
		float scaleX = (pageSize.Width == bounds.Width) ? 1f : (pageSize.Width / bounds.Width);
		float scaleY = (pageSize.Height + location.Y == bounds.Height) ? 1f : (pageSize.Height / bounds.Height);
		PointF translate = PointF.Empty;
		if (location != PointF.Empty)
		{
			if (location.X < 0f)
			{
				scaleX = (pageSize.Width + location.X == bounds.Width) ? 1f : ((pageSize.Width + location.X) / bounds.Width);
			}
			if (location.Y < 0f)
			{
				scaleY = (pageSize.Width + location.Y == bounds.Height) ? 1f : ((pageSize.Height + location.Y) / bounds.Height);
			}
			translate = new PointF(-location.X + 2f, -location.Y + 2f);
		}
		// The translate-and-scale call is made only when neither origin coordinate is negative; a
		// header with a negative origin computes the adjusted scales and then applies neither them
		// nor the translation.
		if (location.X >= 0f && location.Y >= 0f)
		{
			ojr().vag(translate, new SizeF(scaleX, scaleY));
		}
		CompleteHeader();
	}

	private void CompleteHeader()
	{
		ojr().vbm();
	}

	private void ProcessEndOfFile()
	{
		ojr().vbn();
	}

	/// <summary>
	/// Skipped entirely while ojr().vaz() is true, matching EndContainer, which skips under the
	/// same test. The destination and source rectangles are read with the oji width and the unit
	/// comes straight from the flags. The container id follows the rectangles; PeekInt32 does not
	/// advance the offset, which is harmless because nothing is read after it.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (ojr().vaz())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		int offset = 0;
		int size = BaseRenderer.oji;
		RectangleF destRect = ReadRectangle(data, ref offset, size);
		RectangleF srcRect = ReadRectangle(data, ref offset, size);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer graphicsContainer = ojr().vag(destRect, srcRect, unit);
		int key = PeekInt32(data, ref offset);
		GetRecorder().__nd4735e3a265e16eee03f5971(key, graphicsContainer);
	}

	/// <summary>
	/// Opens a container with no rectangles. The id is the first 32-bit value and the container
	/// from ojr().vbh() is handed to the recorder under it, to be fetched again by EndContainer.
	/// </summary>
	private void BeginContainerNoParams(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		GraphicsContainer graphicsContainer = ojr().vbh();
		int offset = 0;
		int key = PeekInt32(data, ref offset);
		GetRecorder().__nd4735e3a265e16eee03f5971(key, graphicsContainer);
	}

	/// <summary>
	/// The colour is the first four payload bytes, decoded in blue, green, red, alpha order by
	/// ReadColor.
	/// </summary>
	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		int offset = 0;
		Color color = ReadColor(data, ref offset);
		ojr().vag(color);
	}

	/// <summary>
	/// The pen comes from the object id in the low flag byte, and a missing or non-pen object ends
	/// the call without drawing. Start and sweep angles are always read at the oji width. Only the
	/// bounding rectangle uses the compressed-or-float width that GetCoordinateSize picks from bit
	/// 0x4000 of the flags.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Pen pen = GetRecorder().tei(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int size = BaseRenderer.oji;
		int offset = 0;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref offset, size);
		ojr().vak(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// Payload is a 32-bit point count followed by that many points. ReadPoints throws when the
	/// count cannot fit in the remaining bytes, and PlayRecord swallows the exception.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		Pen pen = GetRecorder().tei(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = BaseRenderer.ojg;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		ojr().van(pen, points);
	}

	/// <summary>
	/// Reads tension as a float at the ojg width, then the count and points; the fill mode is fixed
	/// at PdfFillMode.Winding and is not taken from the flags.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = GetRecorder().tei(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n4a44dc15364204a80fe80e90(data, offset, BaseRenderer.ojg);
		offset += BaseRenderer.ojg;
		int count = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		ojr().vag(pen, points, tension, fillMode);
	}

	/// <summary>
	/// Payload order is tension, segment offset, a third float that is read and dropped, then the
	/// point count and points. The points of the cap path kept from the last pen with a custom end
	/// cap, if any, are passed along. The offset float is truncated to an int, so 2.9 becomes
	/// segment 2.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		Pen pen = GetRecorder().tei(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n4a44dc15364204a80fe80e90(data, offset, BaseRenderer.ojg);
		offset += BaseRenderer.ojg;
		float curveOffset = __n4a44dc15364204a80fe80e90(data, offset, BaseRenderer.ojg);
		offset += BaseRenderer.ojg;
		__n4a44dc15364204a80fe80e90(data, offset, BaseRenderer.ojg);
		offset += BaseRenderer.ojg;
		int count = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		PointF[] points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
		PointF[] pathPoints = null;
		if (currentPath != null)
		{
			pathPoints = currentPath.PathPoints;
		}
		ojr().vag(pen, points, pathPoints, (int)curveOffset, 1, tension);
	}

	/// <summary>
	/// Reads one bounding rectangle at the coordinate width picked by the flags, after checking
	/// that the object id names a pen.
	/// </summary>
	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		Pen pen = GetRecorder().tei(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref offset, size);
		ojr().vag(pen, rect);
	}

	/// <summary>
	/// Payload order is the image-attributes id, the source unit, the source rectangle at the oji
	/// width, then the destination rectangle at the coordinate width. Non-PNG bitmaps are
	/// re-encoded by ConvertImageToStream and decoded again, and that temporary copy is drawn and
	/// disposed. When conversion gives null, the recorded image itself is drawn and stays owned by
	/// the recorder.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Image image = GetRecorder().tei(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = BaseRenderer.ojg;
		int attributesId = BitConverter.ToInt32(data, offset);
		if (attributesId >= 0)
		{
			GetRecorder().tei(attributesId);
		}
		offset += size;
		GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = BaseRenderer.oji;
		RectangleF srcRect = ReadRectangle(data, ref offset, size);
		size = GetCoordinateSize(flags);
		RectangleF destRect = ReadRectangle(data, ref offset, size);
		MemoryStream memoryStream = ConvertImageToStream(image);
		if (memoryStream == null)
		{
			ojr().vag(image, destRect, srcRect, srcUnit);
			return;
		}
		Image image2 = Image.FromStream(memoryStream);
		ojr().vag(image2, destRect, srcRect, srcUnit);
		image2.Dispose();
		memoryStream.Dispose();
	}

	/// <summary>
	/// Like DrawImage, but the destination is a list of points and the attributes object is used. A
	/// negative attributes id, or an id whose object is not an ImageAttributes, gives null
	/// attributes.
	/// </summary>
	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Image image = GetRecorder().tei(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = BaseRenderer.ojg;
		int attributesId = BitConverter.ToInt32(data, offset);
		offset += size;
		ImageAttributes imageAttributes = ((attributesId < 0) ? null : (GetRecorder().tei(attributesId) as ImageAttributes));
		GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = BaseRenderer.oji;
		RectangleF srcRect = ReadRectangle(data, ref offset, size);
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		PointF[] destPoints = ReadPoints(data, ref offset, count, size);
		MemoryStream memoryStream = ConvertImageToStream(image);
		if (memoryStream == null)
		{
			ojr().vag(image, destPoints, srcRect, srcUnit, imageAttributes);
			return;
		}
		Image image2 = Image.FromStream(memoryStream);
		ojr().vag(image2, destPoints, srcRect, srcUnit, imageAttributes);
		image2.Dispose();
		memoryStream.Dispose();
	}

	/// <summary>
	/// Reads a 32-bit count and that many points, then draws them as one connected line with the
	/// pen named by the low flag byte.
	/// </summary>
	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		Pen pen = GetRecorder().tei(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = BaseRenderer.ojg;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		ojr().vag(pen, points);
	}

	/// <summary>
	/// The two ids come from different places: the pen id is the first 32-bit value of the payload,
	/// and the path id is the low byte of the flags. Nothing is drawn unless both objects exist
	/// with the right types.
	/// </summary>
	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = GetRecorder().tei(penId) as Pen;
		GraphicsPath path = GetRecorder().tei(GetObjectId(flags)) as GraphicsPath;
		if (pen != null && path != null)
		{
			ojr().vag(pen, path);
		}
	}

	/// <summary>
	/// Same layout as DrawArc: two angles at the oji width, then a rectangle at the coordinate
	/// width. The call is skipped when the pen id has no pen.
	/// </summary>
	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		Pen pen = GetRecorder().tei(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = BaseRenderer.oji;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref offset, size);
		ojr().vag(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// Reads a count and then that many rectangles at the coordinate width. A count of zero passes
	/// an empty array to the draw call.
	/// </summary>
	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		Pen pen = GetRecorder().tei(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = BaseRenderer.ojg;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		RectangleF[] rects = new RectangleF[count];
		for (int j = 0; j < count; j++)
		{
			RectangleF item = ReadRectangle(data, ref offset, size);
			rects[j] = item;
		}
		ojr().vag(pen, rects);
	}

	/// <summary>
	/// Reads brush or inline colour, string-format id (negative means none), character count,
	/// layout rectangle at the oji width, then UTF-16 text of count*2 bytes. The font may then be
	/// swapped for a replacement or a cached private font, the layout rectangle shifted to keep the
	/// baseline, and the size tuned. Text with Devanagari is filled as a glyph path; other text is
	/// drawn as text when the rectangle has no NaN. A brush created for an inline colour is
	/// disposed at the end.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		int offset = 0;
		int size = BaseRenderer.oji;
		bool useGlyphPath = false;
		Font font = GetRecorder().teg(GetObjectId(flags));
		bool ownsBrush;
		Brush brush = ReadBrushOrColor(data, ref offset, flags, out ownsBrush);
		// Reset to false for every string and set to true only where a cached private font
		// replaces the recorded one.
		ojr().van(false);
		int formatId = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		StringFormat stringFormat = ((formatId >= 0) ? (GetRecorder().tei(formatId) as StringFormat) : null);
		int length = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		RectangleF layoutRectangle = ReadRectangle(data, ref offset, size);
		char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
		string text = new string(chars);
		// Only when the __ne7f6c011776e8db7cd330b54 check passes for the text is the recorded font
		// tested with GetLineInFont, and only when that test fails is a replacement chosen.
		if (PdfStringNode.__ne7f6c011776e8db7cd330b54(text))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(font);
			if (!pdfFont.GetLineInFont(text))
			{
				// Right-to-left formats always switch to the replacement font. AdjustBaseline then
				// moves the layout rectangle by the difference in the two fonts' metric-based
				// heights, so the text keeps its vertical position.
				if (stringFormat != null && (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font originalFont = font.Clone() as Font;
					font = new Font(PdfNamedAction.b("", 10), font.Size, font.Style);
					AdjustBaseline(originalFont, font, ref layoutRectangle);
					originalFont.Dispose();
				}
				else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 10)))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					// The lookup key is the lowercased original font name with the style suffix
					// from ojr().vak(font.Style) appended. That key is tried first and the bare
					// lowercased name second, and a hit uses the first family of the cached
					// PrivateFontCollection.
					string styledName = fontName + ojr().vak(font.Style);
					if (ojr().vbc().Count > 0 && ojr().vbc().ContainsKey(styledName))
					{
						CachedFontEntry entry = ojr().vbc()[styledName];
						PrivateFontCollection fonts = entry.afxz();
						font = new Font(fonts.Families[0], font.Size, font.Style);
						ojr().van(true);
					}
					else if (ojr().vbc().Count > 0 && ojr().vbc().ContainsKey(fontName))
					{
						CachedFontEntry entry2 = ojr().vbc()[fontName];
						PrivateFontCollection fonts2 = entry2.afxz();
						font = new Font(fonts2.Families[0], font.Size, font.Style);
						ojr().van(true);
					}
					else
					{
						Font originalFont2 = font.Clone() as Font;
						font = new Font(PdfNamedAction.b("", 10), font.Size, font.Style);
						AdjustBaseline(originalFont2, font, ref layoutRectangle);
						originalFont2.Dispose();
					}
				}
			}
			useGlyphPath = ContainsDevanagari(text);
		}
		// This substitution runs for every string, whether or not the check above ran. So a font
		// already named like the replacement is again offered a cached private font before falling
		// back to the replacement itself.
		if (font.Name.ToLower().Equals(PdfNamedAction.b("", 10)))
		{
			string fontName2 = font.OriginalFontName.ToLowerInvariant();
			string styledName2 = fontName2 + ojr().vak(font.Style);
			if (ojr().vbc().Count > 0 && ojr().vbc().ContainsKey(styledName2))
			{
				CachedFontEntry entry3 = ojr().vbc()[styledName2];
				PrivateFontCollection fonts3 = entry3.afxz();
				font = new Font(fonts3.Families[0], font.Size, font.Style);
				ojr().van(true);
			}
			else if (ojr().vbc().Count > 0 && ojr().vbc().ContainsKey(fontName2))
			{
				CachedFontEntry entry4 = ojr().vbc()[fontName2];
				PrivateFontCollection fonts4 = entry4.afxz();
				font = new Font(fonts4.Families[0], font.Size, font.Style);
				ojr().van(true);
			}
			else
			{
				Font originalFont3 = font.Clone() as Font;
				try
				{
					font = new Font(PdfNamedAction.b("", 10), font.Size, font.Style);
					AdjustBaseline(originalFont3, font, ref layoutRectangle);
					SizeF originalSize = MeasureString2(text, originalFont3, null);
					SizeF newSize = MeasureString2(text, font, null);
					// Bold replacement fonts that measure more than 0.75 points wider than the
					// original are shrunk in steps of 0.01 em until the gap drops below 0.75.
					// Example: a gap of 0.9 keeps stepping the size down, remeasuring each time
					// with MeasureString2.
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
					{
						float emSize = font.Size;
						while (newSize.Width - originalSize.Width >= 0.75)
						{
							emSize -= 0.01f;
							font = new Font(font.Name, emSize, font.Style);
							newSize = MeasureString2(text, font, null);
						}
					}
				}
				finally
				{
					if (originalFont3 != null)
					{
						originalFont3.Dispose();
					}
				}
			}
		}
		if (useGlyphPath)
		{
			GraphicsPath glyphPath = new GraphicsPath();
			glyphPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRectangle, stringFormat);
			ojr().vag(brush, glyphPath);
			glyphPath.Dispose();
		}
		else if (stringFormat != null && font != null && IsValidRectangle(layoutRectangle))
		{
			ojr().vag(text, font, brush, layoutRectangle, stringFormat);
		}
		else if (font != null && IsValidRectangle(layoutRectangle))
		{
			// Applies only to a zero-sized layout rectangle with the replacement font. Because
			// measured and spacing are computed once, measured.Height minus spacing always equals
			// the starting font.Height. The loop therefore grows the size by 0.5 until the
			// PDF-measured height reaches that GDI+ line height; for example, a gap of 1.2 takes
			// three steps.
			if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b("", 10)))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						SizeF measured = graphics.MeasureString(text, font);
						SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						float spacing = measured.Height - font.Height;
						while (measured.Height - spacing > pdfSize.Height)
						{
							float grownSize = font.Size + 0.5f;
							font = new Font(font.Name, grownSize, font.Style);
							pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			ojr().vag(text, font, brush, layoutRectangle);
		}
		if (ownsBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Returns SizeF.Empty for null or empty text. Otherwise it measures one character range
	/// covering the whole string on a 1x1 bitmap at 96 DPI, with the page unit set to points,
	/// inside an unbounded layout box. The width then gets twice the left offset of the bounds, so
	/// the same margin counts on both sides; with X 1.5 and width 40 the result is 43. A caller's
	/// format keeps the measurable ranges set here, and only a format created inside is disposed.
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
		format.SetMeasurableCharacterRanges(ranges);
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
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
	/// Starts from the generic typographic format and adds trailing-space measuring and no
	/// clipping, so spaces at the end of a string count toward its measured width.
	/// </summary>
	private StringFormat CreateMeasureFormat()
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		stringFormat.FormatFlags |= StringFormatFlags.NoClip;
		stringFormat.Trimming = StringTrimming.Word;
		return stringFormat;
	}

	/// <summary>
	/// Shifts the rectangle down by the original font's height scaled by its vbt/vcc metric ratio,
	/// minus the same product for the replacement. When both products are equal, Y is unchanged.
	/// </summary>
	private void AdjustBaseline(Font originalFont, Font replacementFont, ref RectangleF bounds)
	{
		PdfFontBase originalPdfFont = new PdfTrueTypeFont(originalFont);
		PdfFontBase replacementPdfFont = new PdfTrueTypeFont(replacementFont);
		bounds.Y += originalPdfFont.Height * (originalPdfFont.Metrics.vbt / originalPdfFont.Metrics.vcc) - replacementPdfFont.Height * (replacementPdfFont.Metrics.vbt / replacementPdfFont.Metrics.vcc);
	}

	/// <summary>
	/// After the brush, two 32-bit fields are skipped, then the glyph count and the UTF-16
	/// characters are read, followed by one position per character at the oji width. Each character
	/// is drawn on its own in a zero-sized rectangle whose top sits font.SizeInPoints above the
	/// stored point. A stored position is therefore treated as the baseline.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = GetRecorder().teg(GetObjectId(flags));
		int offset = 0;
		int size = BaseRenderer.oji;
		bool ownsBrush;
		Brush brush = ReadBrushOrColor(data, ref offset, flags, out ownsBrush);
		BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		int count = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		char[] chars = Encoding.Unicode.GetChars(data, offset, count * 2);
		offset += count * 2;
		foreach (char ch in chars)
		{
			PointF location = ReadPoint(data, ref offset, size);
			RectangleF layoutRectangle = new RectangleF(location.X, location.Y - font.SizeInPoints, 0f, 0f);
			ojr().vag(ch.ToString(), font, brush, layoutRectangle);
		}
		if (ownsBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Skipped while ojr().vaz() is true, like BeginContainer. The first 32-bit value is the id the
	/// container was stored under; the object GetRecorder().tej returns for it, cast to
	/// GraphicsContainer (null if it is not one), is passed on.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (ojr().vaz())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		int key = BitConverter.ToInt32(data, 0);
		GraphicsContainer gc = GetRecorder().tej(key) as GraphicsContainer;
		ojr().vag(gc);
	}

	/// <summary>
	/// The fill mode comes from bit 0x2000 of the flags. After the brush, the tension is read at
	/// the oji width and then the count and points at the coordinate width.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		float tension = __n4a44dc15364204a80fe80e90(data, offset, BaseRenderer.oji);
		offset += BaseRenderer.oji;
		int count = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		int size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		ojr().vag(brush, points, fillMode, tension);
	}

	/// <summary>
	/// The brush is either an inline colour or a recorded brush, chosen by bit 0x8000 of the flags
	/// in ReadBrushOrColor. It is followed by one rectangle at the coordinate width.
	/// </summary>
	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		int size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref offset, size);
		ojr().vag(brush, rect);
	}

	/// <summary>
	/// The path is the object named by the low flag byte and the brush is read from the payload.
	/// Nothing is drawn when the id does not name a GraphicsPath.
	/// </summary>
	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		GraphicsPath path = GetRecorder().tei(GetObjectId(flags)) as GraphicsPath;
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		if (path != null)
		{
			ojr().vag(brush, path);
		}
	}

	/// <summary>
	/// After the brush come the start and sweep angles at the oji width, then the rectangle at the
	/// coordinate width. The rectangle is passed as four separate values.
	/// </summary>
	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		int size = BaseRenderer.oji;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref offset, size);
		ojr().vag(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// Brush first, then a 32-bit point count and the points at the coordinate width; the fill mode
	/// bit is not read for polygons.
	/// </summary>
	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		int size = BaseRenderer.ojg;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		ojr().vag(brush, points);
	}

	/// <summary>
	/// While useBrushColors is still true, the first non-solid brush, or a solid brush with any
	/// red, green or blue channel at 255, turns it off and skips that one record. Once off, every
	/// later FillRects draws whatever its brush is. Example: colour (200,200,200) is drawn and
	/// leaves the flag on, while (255,0,0) turns it off and is not drawn.
	/// </summary>
	private void FillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		int size = BaseRenderer.ojg;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetCoordinateSize(flags);
		RectangleF[] rects = new RectangleF[count];
		for (int j = 0; j < count; j++)
		{
			RectangleF item = ReadRectangle(data, ref offset, size);
			rects[j] = item;
		}
		if (useBrushColors)
		{
			if (!(brush is SolidBrush))
			{
				useBrushColors = false;
				return;
			}
			Color color = (brush as SolidBrush).Color;
			if (color.R == byte.MaxValue || color.G == byte.MaxValue || color.B == byte.MaxValue)
			{
				useBrushColors = false;
				return;
			}
		}
		ojr().vag(brush, rects);
	}

	/// <summary>
	/// The brush is read from the payload before the region is looked up by the low flag byte.
	/// Nothing is drawn unless that object is a Region.
	/// </summary>
	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		Region region = GetRecorder().tei(GetObjectId(flags)) as Region;
		if (region != null)
		{
			ojr().vag(brush, region);
		}
	}

	/// <summary>
	/// Reads a 3x2 matrix of six floats at the oji width. Bit 0x2000 of the flags chooses whether
	/// it is appended to or prepended to the current transform.
	/// </summary>
	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		int offset = 0;
		int size = BaseRenderer.oji;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		MatrixOrder matrixOrder = GetMatrixOrder(flags);
		ojr().vag(matrix, matrixOrder);
	}

	/// <summary>
	/// The object kind is the high byte of the low 16 flag bits, and the id is the low byte.
	/// Example: flags 0x0605 give kind 0x0600 and id 5. Only the seven kinds in the switch produce
	/// an object, and a kind outside them, or a reader that returns null, leaves the recorder
	/// unchanged.
	/// </summary>
	private void ProcessObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		ObjectType objectType = (ObjectType)(flags & 0xFF00);
		int key = GetObjectId(flags);
		int offset = 0;
		object obj = null;
		switch (objectType)
		{
		case ObjectType.Brush:
			obj = ReadBrush(data, ref offset);
			break;
		case ObjectType.Pen:
			obj = ReadPen(data, ref offset);
			break;
		case ObjectType.Path:
			obj = ReadPath(data, ref offset);
			break;
		case ObjectType.Region:
			obj = ReadRegion(data, ref offset);
			break;
		case ObjectType.Image:
			obj = ReadImage(data, ref offset);
			break;
		case ObjectType.Font:
			obj = ReadFont(data, ref offset);
			break;
		case ObjectType.StringFormat:
			obj = ReadStringFormat(data, ref offset);
			break;
		}
		if (obj != null)
		{
			GetRecorder().teh(key, obj);
		}
	}

	/// <summary>
	/// Reads two float offsets at the oji width and passes them to ojr().vag to move the clip.
	/// </summary>
	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		int size = BaseRenderer.oji;
		float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		ojr().vag(dx, dy);
	}

	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		ojr().vbi();
	}

	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		ojr().vbj();
	}

	/// <summary>
	/// The first 32-bit value is the id used by Save. The object tej returns for it is cast to
	/// GraphicsState, so an unknown id passes null.
	/// </summary>
	private void Restore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		int key = BitConverter.ToInt32(data, 0);
		GraphicsState gstate = GetRecorder().tej(key) as GraphicsState;
		ojr().vag(gstate);
	}

	/// <summary>
	/// Reads one float angle at the oji width and takes the matrix order from bit 0x2000 of the
	/// flags.
	/// </summary>
	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		int offset = 0;
		int size = BaseRenderer.oji;
		float angle = __n4a44dc15364204a80fe80e90(data, offset, size);
		MatrixOrder matrixOrder = GetMatrixOrder(flags);
		ojr().vag(angle, matrixOrder);
	}

	/// <summary>
	/// Stores the state returned by ojr().vbk() under the id in the first 32-bit value, for a later
	/// Restore record with the same id.
	/// </summary>
	private void Save(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		int key = BitConverter.ToInt32(data, 0);
		GetRecorder().__nd4735e3a265e16eee03f5971(key, ojr().vbk());
	}

	/// <summary>
	/// Reads the x and y scale factors as floats at the oji width; bit 0x2000 of the flags selects
	/// append or prepend order.
	/// </summary>
	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		int offset = 0;
		int size = BaseRenderer.oji;
		float sx = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sy = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		MatrixOrder matrixOrder = GetMatrixOrder(flags);
		ojr().vak(sx, sy, matrixOrder);
	}

	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
	}

	/// <summary>
	/// The combine mode is bits 8 to 15 of the flags, while the path id is the low byte; nothing is
	/// applied when that object is not a GraphicsPath.
	/// </summary>
	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		CombineMode combineMode = GetCombineMode(flags);
		using (GraphicsPath gpath = GetRecorder().tei(GetObjectId(flags)) as GraphicsPath)
		{
			if (gpath != null)
			{
				ojr().vag(gpath, combineMode);
			}
		}
	}

	/// <summary>
	/// The rectangle is always read at the oji width, whatever bit 0x4000 says. The combine mode is
	/// decoded from bits 8 to 15.
	/// </summary>
	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		int offset = 0;
		int size = BaseRenderer.oji;
		RectangleF rect = ReadRectangle(data, ref offset, size);
		CombineMode combineMode = GetCombineMode(flags);
		ojr().vag(rect, combineMode);
	}

	/// <summary>
	/// Regions found empty, when tested against the Graphics returned by GetRecorder().teg(), are
	/// not applied as a clip.
	/// </summary>
	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		CombineMode combineMode = GetCombineMode(flags);
		Region region = GetRecorder().tei(GetObjectId(flags)) as Region;
		if (region != null && !region.IsEmpty(GetRecorder().teg()))
		{
			ojr().vag(region, combineMode);
		}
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
	/// The unit is the whole flags value and the scale is the first float. A World unit leaves
	/// everything unchanged. Point is kept and any other unit becomes Pixel. The value from
	/// ojr().vau() is then multiplied by the scale, so a scale of 2 doubles it; ReadFont divides
	/// font sizes by this same value.
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		GraphicsUnit graphicsUnit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (graphicsUnit != GraphicsUnit.World)
		{
			ojr().vak((graphicsUnit == GraphicsUnit.Point) ? graphicsUnit : GraphicsUnit.Pixel);
			ojr().vag(ojr().vau() * scale);
		}
	}

	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// The origin is two 32-bit integers, x then y.
	/// </summary>
	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		int offset = 0;
		int size = BaseRenderer.ojg;
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		Point origin = new Point(x, y);
		ojr().vag(origin);
	}

	private void SetTextContrast(int flags)
	{
	}

	/// <summary>
	/// The whole flags value is cast to a TextRenderingHint and set on the object returned by
	/// ojr().vaq().
	/// </summary>
	private void SetTextRenderingHint(int flags)
	{
		TextRenderingHint textRenderingHint = (TextRenderingHint)flags;
		ojr().vaq().TextRenderingHint = textRenderingHint;
	}

	/// <summary>
	/// Replaces the world transform with the six-float matrix at the start of the payload.
	/// </summary>
	private void SetWorldTransform(byte[] data)
	{
		int offset = 0;
		int size = BaseRenderer.oji;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		ojr().vak(matrix);
	}

	/// <summary>
	/// Reads dx and dy as floats at the oji width; bit 0x2000 selects append or prepend order.
	/// </summary>
	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		int offset = 0;
		int size = BaseRenderer.oji;
		float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		MatrixOrder matrixOrder = GetMatrixOrder(flags);
		ojr().vag(dx, dy, matrixOrder);
	}

	/// <summary>
	/// Reads, in this order, a version, a skipped field, the pen flags, another skipped field and
	/// the width. Each optional field is then present only when its flag bit is set, so the checks
	/// must stay in this order for the running offset to stay aligned. The pen starts with
	/// Color.Empty and gets its real colour from the brush read at the end. currentPath is cleared
	/// first, so only a pen with a custom end cap leaves a cap path behind.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		currentPath = null;
		Pen pen = null;
		int version = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		offset += BaseRenderer.ojg;
		int size = BaseRenderer.oji;
		int flagsValue = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		PenFlags penFlags = (PenFlags)flagsValue;
		offset += BaseRenderer.ojg;
		float width = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		pen = new Pen(Color.Empty, width);
		if ((penFlags & PenFlags.Transform) != 0)
		{
			Matrix transform = ReadMatrix(data, ref offset, BaseRenderer.oji);
			pen.Transform = transform;
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			int value = BitConverter.ToInt32(data, offset);
			offset += BaseRenderer.ojg;
			pen.StartCap = (LineCap)value;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			int value = BitConverter.ToInt32(data, offset);
			offset += BaseRenderer.ojg;
			pen.EndCap = (LineCap)value;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			int value = BitConverter.ToInt32(data, offset);
			offset += BaseRenderer.ojg;
			pen.LineJoin = (LineJoin)value;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, offset);
			offset += BaseRenderer.oji;
			pen.MiterLimit = miterLimit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			int value = BitConverter.ToInt32(data, offset);
			offset += BaseRenderer.ojg;
			pen.DashStyle = (DashStyle)value;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += BaseRenderer.ojg;
			pen.DashCap = dashCap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, offset);
			offset += BaseRenderer.oji;
			pen.DashOffset = dashOffset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			float[] dashPattern = ReadFloatArray(data, ref offset, BaseRenderer.oji);
			pen.DashPattern = dashPattern;
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
			offset += BaseRenderer.ojg;
			pen.Alignment = alignment;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			float[] compoundArray = ReadFloatArray(data, ref offset, BaseRenderer.oji);
			pen.CompoundArray = compoundArray;
		}
		// A custom start cap is stepped over using its own byte length and is not applied.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, offset);
			offset += BaseRenderer.ojg;
			offset += capSize;
		}
		// For a custom end cap, four 32-bit fields are skipped and the cap style is read. The
		// offset then moves forward four bytes at a time until a value equal to the pen's version
		// is found, and the cap path starts there. Its points and types are kept in currentPath
		// for DrawCurve, and the width and end cap are set again on the pen.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			BitConverter.ToInt32(data, offset);
			offset += BaseRenderer.ojg;
			offset += BaseRenderer.ojg;
			offset += BaseRenderer.ojg;
			offset += BaseRenderer.ojg;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker = 0;
			do
			{
				offset += BaseRenderer.ojg;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);
			GraphicsPath capPath = ReadCustomLineCapPath(data, ref offset, (int)penFlags);
			currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}
		Brush brush = ReadBrush(data, ref offset);
		pen.Brush = brush;
		return pen;
	}

	/// <summary>
	/// Skips one field, reads the point count, skips another, then reads the points at the width
	/// GetCoordinateSize picks from the given flags. The point-type bytes follow with no padding
	/// after them, one per point.
	/// </summary>
	private GraphicsPath ReadCustomLineCapPath(byte[] data, ref int offset, int flags)
	{
		GraphicsPath result = null;
		PointF[] points = null;
		int count = 0;
		offset += BaseRenderer.ojg;
		count = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		points = ReadPoints(data, ref offset, count, GetCoordinateSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		result = new GraphicsPath(points, types);
		offset += count;
		return result;
	}

	/// <summary>
	/// After the version comes the image kind; kind 0 returns null. A bitmap with non-zero width,
	/// height and stride is raw pixels and is checked before copying. Example: width 10 at 24 bits
	/// needs at least (240+7)/8 = 30 bytes per row, and stride 32 with height 5 needs 160 bytes
	/// left in the payload. Anything else, including a bitmap with a zero dimension, is decoded by
	/// Image.FromStream.
	/// </summary>
	private Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		offset += BaseRenderer.ojg;
		int size = BaseRenderer.ojg;
		Image image = null;
		ObjectImageFormat imageFormat = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
		offset += size;
		if (imageFormat == 0)
		{
			return image;
		}
		bool isRawBitmap = false;
		int length = 0;
		if (imageFormat == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, offset);
			offset += size;
			int height = BitConverter.ToInt32(data, offset);
			offset += size;
			int stride = BitConverter.ToInt32(data, offset);
			offset += size;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, offset);
			offset += size;
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			offset += BaseRenderer.ojg;
			if (isRawBitmap)
			{
				long minRowBytes = ((long)width * Image.GetPixelFormatSize(pixelFormat) + 7) / 8;
				long totalBytes = (long)stride * height;
				if (width < 0 || height < 0 || stride < 0 || stride < minRowBytes || offset > data.Length || totalBytes > data.Length - offset)
				{
					throw new ArgumentOutOfRangeException("data");
				}
				length = (int)totalBytes;
				byte[] pixels = new byte[length];
				Array.Copy(data, offset, pixels, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				try
				{
					IntPtr scan0 = bitmapData.Scan0;
					// Rows are copied one by one because the payload stride and the locked
					// bitmap's stride can differ; each copy takes the smaller of the two.
					int rowBytes = Math.Min(stride, Math.Abs(bitmapData.Stride));
					for (int row = 0; row < height; row++)
					{
						Marshal.Copy(pixels, row * stride, scan0 + row * bitmapData.Stride, rowBytes);
					}
				}
				finally
				{
					bitmap.UnlockBits(bitmapData);
				}
				image = bitmap;
			}
			else
			{
				// An encoded bitmap takes every remaining byte of the payload, so no field can
				// follow it.
				length = data.Length - offset;
			}
		}
		else if (imageFormat == ObjectImageFormat.Metafile)
		{
			offset += BaseRenderer.ojg;
			length = BitConverter.ToInt32(data, offset);
			offset += BaseRenderer.ojg;
		}
		// Image.FromStream needs its stream to stay open for as long as the image is used, and the
		// stream built here over the payload array is not disposed.
		if (!isRawBitmap)
		{
			MemoryStream stream = new MemoryStream(data, offset, length);
			image = Image.FromStream(stream);
		}
		return image;
	}

	/// <summary>
	/// After the version come the point count and the path flags. The flags supply both the fill
	/// mode (bit 0x2000) and the coordinate width (bit 0x4000). Points are followed by one type
	/// byte per point, padded to a 4-byte boundary. Example: 5 points add 5 type bytes and 3
	/// padding bytes. A count of zero gives an empty path with the fill mode still applied.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		offset += BaseRenderer.ojg;
		GraphicsPath result = null;
		int count = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		FillMode fillMode = GetFillMode(pathFlags);
		if (count > 0)
		{
			int size = GetCoordinateSize(pathFlags);
			PointF[] points = ReadPoints(data, ref offset, count, size);
			byte[] types = new byte[count];
			Array.Copy(data, offset, types, 0, count);
			result = new GraphicsPath(points, types);
			offset += count;
			int remainder = count % 4;
			if (remainder > 0)
			{
				offset += 4 - remainder;
			}
		}
		else
		{
			result = new GraphicsPath();
		}
		result.FillMode = fillMode;
		return result;
	}

	/// <summary>
	/// The stored node count is halved to get the number of combine modes, and the modes are filled
	/// from the back of the array. Example: a count of 4 gives 2 modes, the first read landing in
	/// modes[1]. The first node seeds the region, and each later node is combined with the next
	/// mode. Combining stops early when the offset reaches the end of the payload.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Region region = null;
		offset += BaseRenderer.ojg;
		int size = BaseRenderer.ojg;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		count /= 2;
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			CombineMode combineMode = (CombineMode)BitConverter.ToInt32(data, offset);
			offset += size;
			modes[modes.Length - 1 - i] = combineMode;
		}
		region = ReadRegionNode(data, ref offset, size);
		for (int j = 0; j < modes.Length && offset < data.Length; j++)
		{
			Region next = ReadRegionNode(data, ref offset, size);
			region = CombineRegions(region, next, modes[j]);
		}
		return region;
	}

	/// <summary>
	/// The em size is divided by ojr().vau(), the same value SetPageTransform scales. Unit and
	/// style follow, then a skipped field and a character count. The family name is count*2 bytes
	/// of UTF-16, so a count of 5 reads 10 bytes.
	/// </summary>
	private Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		offset += BaseRenderer.ojg;
		int size = BaseRenderer.oji;
		float emSize = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		emSize /= ojr().vau();
		int num = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		GraphicsUnit unit = (GraphicsUnit)num;
		num = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		FontStyle style = (FontStyle)num;
		offset += BaseRenderer.ojg;
		int length = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		int byteCount = length << 1;
		char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, emSize, style, unit);
	}

	/// <summary>
	/// Fields are read in fixed order: a version, format flags, a skipped field, alignment, line
	/// alignment, digit substitution, language (low 16 bits only), first tab offset, hotkey prefix,
	/// twelve skipped bytes, trimming, then the tab and range counts. The tab stops and character
	/// ranges follow in that order. Each range is stored as first and last, so (3,8) becomes
	/// CharacterRange(3,5).
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		StringFormat stringFormat = null;
		int tabCount = 0;
		int rangeCount = 0;
		offset += BaseRenderer.ojg;
		int size = BaseRenderer.ojg;
		int value = BitConverter.ToInt32(data, offset);
		offset += size;
		StringFormatFlags formatFlags = (StringFormatFlags)value;
		stringFormat = new StringFormat(formatFlags);
		offset += size;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		stringFormat.Alignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		stringFormat.LineAlignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		StringDigitSubstitute substitute = (StringDigitSubstitute)value;
		int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
		offset += size;
		stringFormat.SetDigitSubstitution(language, substitute);
		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += BaseRenderer.oji;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		HotkeyPrefix hotkeyPrefix = (HotkeyPrefix)value;
		stringFormat.HotkeyPrefix = hotkeyPrefix;
		offset += 12;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		StringTrimming trimming = (StringTrimming)value;
		stringFormat.Trimming = trimming;
		tabCount = BitConverter.ToInt32(data, offset);
		offset += size;
		rangeCount = BitConverter.ToInt32(data, offset);
		offset += size;
		if (tabCount > 0)
		{
			float[] tabStops = new float[tabCount];
			for (int i = 0; i < tabCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, offset);
				offset += BaseRenderer.oji;
			}
			stringFormat.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int j = 0; j < rangeCount; j++)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += BaseRenderer.ojg;
				int last = BitConverter.ToInt32(data, offset);
				offset += BaseRenderer.ojg;
				ranges[j] = new CharacterRange(first, last - first);
			}
			stringFormat.SetMeasurableCharacterRanges(ranges);
		}
		return stringFormat;
	}

	/// <summary>
	/// Skips the version and switches on the brush type. A type outside the five handled cases
	/// returns null, and callers then get no brush.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset)
	{
		Brush result = null;
		offset += BaseRenderer.ojg;
		BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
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
	/// Reads the hatch style followed by the foreground and background colours, each four bytes in
	/// blue, green, red, alpha order.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int size = BaseRenderer.ojg;
		int value = BitConverter.ToInt32(data, offset);
		offset += size;
		HatchStyle hatchstyle = (HatchStyle)value;
		Color foreColor = ReadColor(data, ref offset);
		Color backColor = ReadColor(data, ref offset);
		return new HatchBrush(hatchstyle, foreColor, backColor);
	}

	/// <summary>
	/// Reads flags, wrap mode, the rectangle and four colours. Only the first two colours build the
	/// brush, at angle 0, and a default Blend is set first. Matrix, blend and colour blend follow
	/// only when their flag bits are set. The colour blend is also skipped when no bytes remain.
	/// Gamma correction is on when bit 0x80 of the flags is set.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		int colorCount = 4;
		int size = BaseRenderer.ojg;
		GradientBrushFlags gradientBrushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		size = BaseRenderer.oji;
		RectangleF rectangle = ReadRectangle(data, ref offset, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			colors[i] = ReadColor(data, ref offset);
		}
		LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rectangle, colors[0], colors[1], 0f);
		linearGradientBrush.Blend = new Blend();
		linearGradientBrush.WrapMode = wrapMode;
		if ((gradientBrushFlags & GradientBrushFlags.Matrix) != 0)
		{
			Matrix matrix = ReadMatrix(data, ref offset, size);
			linearGradientBrush.Transform = matrix;
		}
		if ((gradientBrushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, BaseRenderer.oji, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			linearGradientBrush.Blend = blend;
		}
		if ((gradientBrushFlags & GradientBrushFlags.ColorBlend) != 0 && offset < data.Length)
		{
			ColorBlend interpolationColors = ReadColorBlend(data, ref offset, BaseRenderer.oji);
			linearGradientBrush.InterpolationColors = interpolationColors;
		}
		linearGradientBrush.GammaCorrection = ((int)gradientBrushFlags & 0x80) > 0;
		return linearGradientBrush;
	}

	/// <summary>
	/// Reads flags, wrap mode, the centre colour and point, the surround colours, a skipped 32-bit
	/// field and the boundary path. The brush is built from the path's points. The optional matrix,
	/// blend, colour blend and focus scales follow in that order, and the focus scales come after a
	/// skipped 32-bit field.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		GradientBrushFlags gradientBrushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Color centerColor = ReadColor(data, ref offset);
		PointF centerPoint = ReadPoint(data, ref offset, BaseRenderer.oji);
		int colorCount = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		Color[] surroundColors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			surroundColors[i] = ReadColor(data, ref offset);
		}
		BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		GraphicsPath boundary = ReadPath(data, ref offset);
		PathGradientBrush pathGradientBrush = new PathGradientBrush(boundary.PathPoints, wrapMode);
		pathGradientBrush.CenterColor = centerColor;
		pathGradientBrush.CenterPoint = centerPoint;
		pathGradientBrush.SurroundColors = surroundColors;
		pathGradientBrush.Blend = new Blend();
		if ((gradientBrushFlags & GradientBrushFlags.Matrix) != 0)
		{
			Matrix matrix = ReadMatrix(data, ref offset, BaseRenderer.oji);
			pathGradientBrush.Transform = matrix;
		}
		if ((gradientBrushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, BaseRenderer.oji, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			pathGradientBrush.Blend = blend;
		}
		if ((gradientBrushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			ColorBlend interpolationColors = ReadColorBlend(data, ref offset, BaseRenderer.oji);
			pathGradientBrush.InterpolationColors = interpolationColors;
		}
		if ((gradientBrushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			offset += BaseRenderer.ojg;
			PointF focusScales = ReadPoint(data, ref offset, BaseRenderer.oji);
			pathGradientBrush.FocusScales = focusScales;
		}
		return pathGradientBrush;
	}

	/// <summary>
	/// Bit 2 of the brush flags means a transform is present. The matrix comes before the image in
	/// the payload, so it is read first and applied after the brush exists.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		int brushFlags = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Matrix matrix = null;
		if (hasTransform)
		{
			matrix = ReadMatrix(data, ref offset, BaseRenderer.oji);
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
	/// Bit 0x4000 of the flags selects the ojh width for coordinates; without it the oji width is
	/// used. Every point and rectangle reader takes its width from this.
	/// </summary>
	private int GetCoordinateSize(int flags)
	{
		if ((flags & 0x4000) == 0)
		{
			return BaseRenderer.oji;
		}
		return BaseRenderer.ojh;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Reads count positions and then count factors. The two arrays are sorted together by
	/// position, so a factor stays paired with its position. Unlike the other readers, it returns
	/// the new offset instead of updating a ref argument.
	/// </summary>
	private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
	{
		int num = offset;
		int count = BitConverter.ToInt32(data, num);
		num += BaseRenderer.ojg;
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n4a44dc15364204a80fe80e90(data, num, BaseRenderer.oji);
			num += BaseRenderer.oji;
		}
		for (int j = 0; j < count; j++)
		{
			factors[j] = __n4a44dc15364204a80fe80e90(data, num, BaseRenderer.oji);
			num += BaseRenderer.oji;
		}
		Array.Sort(positions, factors);
		return num;
	}

	/// <summary>
	/// Reads count positions at the given width and then count colours, and sorts the colours by
	/// their positions before building the ColorBlend.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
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
		ColorBlend result = new ColorBlend(count);
		Array.Sort(positions, colors);
		result.Positions = positions;
		result.Colors = colors;
		return result;
	}

	/// <summary>
	/// Throws before reading anything when the count is negative, the offset is outside the array,
	/// or count*size*2 bytes do not fit. Example: 3 points at width 4 need 24 bytes after the
	/// offset. The product is computed as a long, so a huge count cannot wrap round.
	/// </summary>
	private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
	{
		if (count < 0 || offset < 0 || offset > data.Length || (long)count * size * 2 > data.Length - offset)
		{
			throw new ArgumentOutOfRangeException("count");
		}
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = ReadPoint(data, ref offset, size);
		}
		return array;
	}

	/// <summary>
	/// A point is two values of the given width, x then y, and the offset advances past both.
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
	/// Reads x, y, width and height in that order, each at the given width.
	/// </summary>
	private RectangleF ReadRectangle(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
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
	/// Reads a 32-bit value at the offset but leaves the offset where it was, although it is passed
	/// by reference.
	/// </summary>
	private int PeekInt32(byte[] data, ref int offset)
	{
		return BitConverter.ToInt32(data, offset);
	}

	/// <summary>
	/// The four bytes are stored as blue, green, red, alpha. Example: 0x10, 0x20, 0x30, 0xFF give
	/// alpha 255, red 0x30, green 0x20 and blue 0x10.
	/// </summary>
	private Color ReadColor(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		byte b = data[offset];
		offset++;
		byte g = data[offset];
		offset++;
		byte r = data[offset];
		offset++;
		byte a = data[offset];
		offset++;
		return Color.FromArgb(a, r, g, b);
	}

	/// <summary>
	/// The six values map in order onto the Matrix constructor's m11, m12, m21, m22, dx and dy.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		float[] array = new float[6];
		for (int i = 0; i < array.Length; i++)
		{
			float num = __n4a44dc15364204a80fe80e90(data, offset, size);
			offset += size;
			array[i] = num;
		}
		return new Matrix(array[0], array[1], array[2], array[3], array[4], array[5]);
	}

	/// <summary>
	/// Bits 8 to 15 of the flags are the combine mode. Example: flags 0x0105 give 1, which is
	/// CombineMode.Intersect.
	/// </summary>
	private CombineMode GetCombineMode(int flags)
	{
		int value = (flags >> 8) & 0xFF;
		return (CombineMode)value;
	}

	/// <summary>
	/// Bit 0x2000 means Append and its absence Prepend; GetFillMode reads the same bit to choose
	/// Winding.
	/// </summary>
	private MatrixOrder GetMatrixOrder(int flags)
	{
		if ((flags & 0x2000) != 0)
		{
			return MatrixOrder.Append;
		}
		return MatrixOrder.Prepend;
	}

	/// <summary>
	/// A 32-bit count is followed by that many floats at the given width; a count of zero returns
	/// an empty array.
	/// </summary>
	private float[] ReadFloatArray(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		int count = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		float[] array = new float[count];
		for (int i = 0; i < count; i++)
		{
			float num = __n4a44dc15364204a80fe80e90(data, offset, size);
			offset += size;
			array[i] = num;
		}
		return array;
	}

	/// <summary>
	/// Skips one 32-bit field and then reads a full path record, which starts with its own version
	/// field.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		return ReadPath(data, ref offset);
	}

	/// <summary>
	/// The first 32-bit value picks the node kind: rectangle, path, empty or infinite. An
	/// unrecognised kind returns null, and CombineRegions then throws on it.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		Region region = null;
		ObjectRegionInitState objectRegionInitState = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		switch (objectRegionInitState)
		{
		case ObjectRegionInitState.Rectangle:
		{
			RectangleF rect = ReadRectangle(data, ref offset, size);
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
	/// Replace returns a clone of the other region, while every other mode changes the target in
	/// place and returns it. A mode outside the six listed returns the target unchanged.
	/// </summary>
	private Region CombineRegions(Region target, Region other, CombineMode mode)
	{
		if (target == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		if (other == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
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

	/// <summary>
	/// The low byte of the flags is the object id, so ids run from 0 to 255; flags 0x4203 give id
	/// 3.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 0xFF;
	}

	/// <summary>
	/// Bit 0x8000 means the record carries an inline colour instead of a brush id. The result is
	/// positive because the flags are an int.
	/// </summary>
	private bool IsColorData(int flags)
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
	/// Returns a new SolidBrush for an inline colour; otherwise it reads a 32-bit brush id and
	/// returns the brush GetRecorder().teh gives for it. Either way the offset ends past the field.
	/// </summary>
	private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags)
	{
		if (IsColorData(flags))
		{
			Color color = ReadColor(data, ref offset);
			return new SolidBrush(color);
		}
		int key = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		return GetRecorder().teh(key);
	}

	/// <summary>
	/// Same decoding as the overload above, but isNewBrush tells the caller that an inline-colour
	/// brush was created here and is its to dispose.
	/// </summary>
	private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags, out bool isNewBrush)
	{
		if (IsColorData(flags))
		{
			Color color = ReadColor(data, ref offset);
			isNewBrush = true;
			return new SolidBrush(color);
		}
		int key = BitConverter.ToInt32(data, offset);
		offset += BaseRenderer.ojg;
		Brush result = GetRecorder().teh(key);
		isNewBrush = false;
		return result;
	}

	/// <summary>
	/// Reads x, y, width and height as 32-bit integers, as the EMF header stores its rectangles.
	/// </summary>
	private Rectangle ReadRectangleInt(byte[] data, ref int offset)
	{
		int size = BaseRenderer.ojg;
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
	/// A GetDC record starts recording unless the metafile is EMF+ dual. While recording, each
	/// record in the EMF type range is also handed to __n6b51d431df5d7f141cbececc. The first record
	/// outside that range ends recording. A GetDC record in a dual file leaves the state as it was.
	/// </summary>
	private void UpdateRecordingState(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && GetMetafileType() != MetafileType.EmfPlusDual)
		{
			isRecording = true;
			return;
		}
		if (!isRecording)
		{
			return;
		}
		bool isEmfRecord = recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax;
		if (isEmfRecord)
		{
			__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			isRecording = false;
		}
	}

	/// <summary>
	/// Only NaN is rejected; infinite values, negative sizes and zero sizes all pass.
	/// </summary>
	private bool IsValidRectangle(RectangleF rect)
	{
		if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width) || float.IsNaN(rect.Height))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only bitmaps that are not PNG are converted; anything else returns null so the caller draws
	/// the original. The encoder is the installed codec whose MIME type matches the library string,
	/// at quality 100. When no such codec exists, or saving throws, the stream is disposed and null
	/// is returned.
	/// </summary>
	private MemoryStream ConvertImageToStream(Image image)
	{
		if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream();
		EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		EncoderParameters encoderParameters = new EncoderParameters(1);
		encoderParameters.Param[0] = encoderParameter;
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo codec = null;
		for (int i = 0; i < imageEncoders.Length; i++)
		{
			if (imageEncoders[i].MimeType == PdfNamedAction.b("", 0))
			{
				codec = imageEncoders[i];
				break;
			}
		}
		if (codec == null)
		{
			memoryStream.Dispose();
			return null;
		}
		try
		{
			image.Save(memoryStream, codec, encoderParameters);
		}
		catch
		{
			memoryStream.Dispose();
			memoryStream = null;
		}
		finally
		{
			encoderParameter.Dispose();
		}
		return memoryStream;
	}

	/// <summary>
	/// Stops at the first character in the Devanagari block U+0900 to U+097F. DrawString then fills
	/// such text as a glyph outline instead of drawing it with the font.
	/// </summary>
	private bool ContainsDevanagari(string text)
	{
		bool result = false;
		char[] array = text.ToCharArray();
		foreach (char c in array)
		{
			if (c >= '\u0900' && c <= '\u097f')
			{
				result = true;
				break;
			}
		}
		return result;
	}
}

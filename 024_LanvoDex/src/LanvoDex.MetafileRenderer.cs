/*
 * Replays EMF+ metafile records onto kzm(). GDI+ hands each record to EnumerateRecord, which
 * copies the record bytes into a managed array and dispatches on the record type. Each handler
 * parses the fields with BitConverter and forwards the decoded values to a kzm() call. Object
 * records are decoded into pens, brushes, paths, regions, images, fonts and string formats and
 * kept in the lazily built ObjectTable under the id in the flags' low byte, where later drawing,
 * clipping and text records find them. Save and BeginContainer store state there for Restore and
 * EndContainer. Every reader advances one shared ref index, so each must consume exactly its own
 * fields in record order.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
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

internal partial class MetafileRenderer : BitmapRegionPainter2
{
	/// <summary>
	/// Returns rhh, which only the size-based constructor assigns; after the PdfGraphicsAdapter
	/// constructor it keeps its default value.
	/// </summary>
	public override MetafileType GetMetafileType() => rhh;

	/// <summary>
	/// Builds the table on first use, so any handler may run before an Object record has arrived.
	/// Nulling rhe on dispose means a later call starts an empty table.
	/// </summary>
	private ObjectTable GetObjectTable()
	{
		if (rhe == null)
		{
			rhe = new ObjectTable();
		}
		return rhe;
	}

	/// <summary>
	/// Both constructors start rhk at true, which arms the one-time skip in FillRects. They also
	/// build the two unit convertors from the page width and height.
	/// </summary>
	public MetafileRenderer(MetafileType metafileType, SizeF size) : base(size)
	{
		rhk = true;
		rhh = metafileType;
		rhf = new PdfUnitConvertor(size.Width);
		rhg = new PdfUnitConvertor(size.Height);
	}

	public MetafileRenderer(PdfGraphicsAdapter graphics, SizeF size) : base(graphics)
	{
		rhk = true;
		rhf = new PdfUnitConvertor(size.Width);
		rhg = new PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// Releases base resources first, then the object table and the cached cap path in rhj. Each
	/// field is nulled so a second call finds nothing to dispose for them.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		if (rhe != null)
		{
			rhe.Dispose();
			rhe = null;
		}
		if (rhj != null)
		{
			rhj.Dispose();
			rhj = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc() => EnumerateRecord;

	/// <summary>
	/// Callback GDI+ invokes per record. The bytes are copied only when recordData is non-null, so
	/// a record without payload still gets a zero-filled array of dataSize bytes. Every path ends
	/// in return true, so enumeration always moves on to the next record.
	/// </summary>
	private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
	{
		byte[] data = new byte[dataSize];
		if (recordData != IntPtr.Zero)
		{
			Marshal.Copy(recordData, data, 0, dataSize);
		}
		// Runs ahead of the dispatch, so the pass-through state in rhi is updated for every
		// record, including records whose handler later throws.
		HandleDualRecord(recordType, flags, dataSize, recordData, callbackData);
		// Any exception from a handler or a reader, such as an out-of-range count, is caught
		// below; that record draws nothing and replay continues.
		try
		{
			switch (recordType)
			{
			case EmfPlusRecordType.EmfHeader:
				ProcessEmfHeader(data);
				break;
			case EmfPlusRecordType.EmfEof:
			case EmfPlusRecordType.EndOfFile:
				FinishDrawing();
				break;
			case EmfPlusRecordType.Header:
				ProcessHeader(data, flags);
				break;
			case EmfPlusRecordType.Object:
				DefineObject(data, flags);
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
				BeginContainerNoParams(data);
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
				// SetPageTransform is acted on only while pvr() is false, and the pvf(true) call
				// is made just before the handler runs.
				if (!kzm().pvr())
				{
					kzm().pvf(true);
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
			case EmfPlusRecordType.Comment:
			case EmfPlusRecordType.GetDC:
			case EmfPlusRecordType.MultiFormatStart:
			case EmfPlusRecordType.MultiFormatSection:
			case EmfPlusRecordType.MultiFormatEnd:
			default:
				// Record types without a handler are played through PlayRecord. A false result
				// throws, and the catch below absorbs it, so such a record simply leaves no
				// output.
				if (!PlayRecord(recordType, flags, dataSize, recordData, callbackData))
				{
					throw new Exception("");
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
	/// Ignores both the record bytes and the flags. It forwards the unit from kzt() unless that is
	/// Display, and the scale from kzr() unless it is exactly 1.
	/// </summary>
	private void ProcessHeader(byte[] data, int flags)
	{
		if (kzt() != GraphicsUnit.Display)
		{
			kzm().pvf(kzt());
		}
		if (kzr() != 1f)
		{
			kzm().pvb(kzr());
		}
	}

	/// <summary>
	/// Reads the int bounds rectangle and then passes over a second rectangle and ten int fields,
	/// whose values are read but not kept. It derives a scale that fits the bounds to the page.
	/// Example with the origin at zero: page width 600 and bounds width 300 give scaleX 2, while
	/// equal widths give exactly 1.
	/// </summary>
	private void ProcessEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int num2 = EmfPlayerBase.kzb;
		int startIndex = 0;
		Rectangle bounds = ReadInt32Rectangle(data, ref startIndex);
		ReadInt32Rectangle(data, ref startIndex);
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		BitConverter.ToInt32(data, startIndex);
		startIndex += num2;
		// A non-zero origin widens the bounds by one unit in each direction and moves them to (0,
		// 0). The local location keeps the old origin for the steps below.
		PointF location = bounds.Location;
		if (location != PointF.Empty)
		{
			bounds.Width++;
			bounds.Height++;
			bounds.Location = Point.Empty;
		}
		// The page size is the bounds size itself when pvs() is true; in that case a zero origin
		// yields scale 1 on both axes.
		SizeF pageSize;
		if (kzm().pvs())
		{
			pageSize = bounds.Size;
		}
		else
		{
			pageSize = kzm().pvj().Size;
		}
		float scaleX = ((pageSize.Width == bounds.Width) ? 1f : (pageSize.Width / bounds.Width));
		// In the zero-origin case location.Y is 0, so this compares page height with bounds height
		// directly.
		float scaleY = ((pageSize.Height + location.Y == bounds.Height) ? 1f : (pageSize.Height / bounds.Height));
		PointF translation = PointF.Empty;
		// A negative origin shrinks the page extent by that offset before dividing. Example: page
		// width 600, origin X -10 and widened bounds width 301 give scaleX 590/301. The
		// translation negates the origin and adds 2, so origin (5, 5) gives (-3, -3).
		if (location != PointF.Empty)
		{
			if (location.X < 0f)
			{
				scaleX = ((pageSize.Width + location.X == bounds.Width) ? 1f : ((pageSize.Width + location.X) / bounds.Width));
			}
			if (location.Y < 0f)
			{
				scaleY = ((pageSize.Height + location.Y == bounds.Height) ? 1f : ((pageSize.Height + location.Y) / bounds.Height));
			}
			translation = new PointF(0f - location.X + 2f, 0f - location.Y + 2f);
		}
		// Translation and scale reach kzm() only when both origin coordinates are non-negative;
		// with a negative coordinate the values computed above go unused.
		if (location.X >= 0f && location.Y >= 0f)
		{
			kzm().pvb(translation, new SizeF(scaleX, scaleY));
		}
		// FinishHeader runs after the scale step, so pwf() follows any pvb call made for this
		// header.
		FinishHeader();
	}

	private void FinishHeader()
	{
		kzm().pwf();
	}

	private void FinishDrawing()
	{
		kzm().pwg();
	}

	/// <summary>
	/// Does nothing while pvs() is true. Otherwise it reads destination and source rectangles as
	/// kzd-sized values and uses the whole flags value as the unit. The container kzm() returns is
	/// stored under the trailing id, where EndContainer later fetches it.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (kzm().pvs())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		int size = EmfPlayerBase.kzd;
		RectangleF destRect = ReadRectangle(data, ref startIndex, size);
		RectangleF sourceRect = ReadRectangle(data, ref startIndex, size);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = kzm().pvb(destRect, sourceRect, unit);
		// PeekInt32 reads without moving the index; nothing follows the id, so this does no harm.
		int stackIndex = PeekInt32(data, ref startIndex);
		GetObjectTable().__n6b86b273ff34fce19d6b804e(stackIndex, container);
	}

	/// <summary>
	/// Unlike BeginContainer there is no pvs() check here. The stack id is the record's first
	/// field, and the container comes from pwa().
	/// </summary>
	private void BeginContainerNoParams(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		GraphicsContainer container = kzm().pwa();
		int startIndex = 0;
		int stackIndex = PeekInt32(data, ref startIndex);
		GetObjectTable().__n6b86b273ff34fce19d6b804e(stackIndex, container);
	}

	/// <summary>
	/// The color is four bytes in blue, green, red, alpha order, decoded by ReadColor.
	/// </summary>
	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		Color color = ReadColor(data, ref startIndex);
		kzm().pvb(color);
	}

	/// <summary>
	/// A missing id, or an id that holds a non-pen object, makes the record a no-op. Both angles
	/// are always kzd-sized; only the rectangle uses the coordinate size chosen by flag bit 0x4000.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = GetObjectTable().oet(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int num = EmfPlayerBase.kzd;
		int startIndex = 0;
		float startAngle = __n5feceb66ffc86f38d952786c(data, startIndex, num);
		startIndex += num;
		float sweepAngle = __n5feceb66ffc86f38d952786c(data, startIndex, num);
		startIndex += num;
		num = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref startIndex, num);
		kzm().pvf(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// The point count comes before the points. ReadPoints throws on a negative count or a buffer
	/// too short for it, and EnumerateRecord absorbs the throw.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = GetObjectTable().oet(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int startIndex = 0;
		int num = EmfPlayerBase.kzb;
		int count = BitConverter.ToInt32(data, startIndex);
		startIndex += num;
		num = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref startIndex, count, num);
		kzm().pvh(pen, points);
	}

	/// <summary>
	/// Tension and point count are read as kzb-sized fields ahead of the points. Winding is always
	/// passed as the fill mode, whatever the flags hold.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = GetObjectTable().oet(GetObjectId(flags)) as Pen;
		int index = 0;
		float num = __n5feceb66ffc86f38d952786c(data, index, EmfPlayerBase.kzb);
		index += EmfPlayerBase.kzb;
		int count = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		PointF[] points = ReadPoints(data, ref index, count, GetCoordinateSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		kzm().pvb(pen, points, num, fillMode);
	}

	/// <summary>
	/// The fields are tension, offset, one skipped kzb field, and then the point count. The offset
	/// is truncated to int, and the value passed beside it is always 1.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen penFromPenObject = GetObjectTable().oet(GetObjectId(flags)) as Pen;
		int index = 0;
		float tension = __n5feceb66ffc86f38d952786c(data, index, EmfPlayerBase.kzb);
		index += EmfPlayerBase.kzb;
		float offset = __n5feceb66ffc86f38d952786c(data, index, EmfPlayerBase.kzb);
		index += EmfPlayerBase.kzb;
		index += EmfPlayerBase.kzb;
		int count = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		PointF[] points = ReadPoints(data, ref index, count, GetCoordinateSize(flags));
		PointF[] pathPoints = null;
		// rhj holds the cap path of the most recently decoded pen that had a custom end cap. The
		// points sent here therefore depend on the last Pen object record, not on the pen id in
		// this record.
		if (rhj != null)
		{
			pathPoints = rhj.PathPoints;
		}
		kzm().pvb(penFromPenObject, points, pathPoints, (int)offset, 1, tension);
	}

	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = GetObjectTable().oet(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int index = 0;
		int size = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref index, size);
		kzm().pvb(pen, rect);
	}

	/// <summary>
	/// Reads the attributes id, the unit, a kzd-sized source rectangle, and a destination rectangle
	/// sized by flag bit 0x4000.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Image image = GetObjectTable().oet(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int index = 0;
		int num = EmfPlayerBase.kzb;
		int attributesId = BitConverter.ToInt32(data, index);
		if (attributesId >= 0)
		{
			GetObjectTable().oet(attributesId);
		}
		index += num;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
		index += num;
		num = EmfPlayerBase.kzd;
		RectangleF srcRect = ReadRectangle(data, ref index, num);
		num = GetCoordinateSize(flags);
		RectangleF destRect = ReadRectangle(data, ref index, num);
		// Bitmaps not already in PNG are re-encoded to PNG, and the decoded copy is drawn and then
		// disposed along with its stream. Any other image, or a failed encode, draws the stored
		// image itself.
		MemoryStream memoryStream = EncodeAsPng(image);
		if (memoryStream == null)
		{
			kzm().pvb(image, destRect, srcRect, unit);
			return;
		}
		Image pngImage = Image.FromStream(memoryStream);
		kzm().pvb(pngImage, destRect, srcRect, unit);
		pngImage.Dispose();
		memoryStream.Dispose();
	}

	/// <summary>
	/// Layout: attributes id (negative means none), unit, kzd-sized source rectangle, point count,
	/// then the points. Images are handled the same way as in DrawImage: a PNG copy is drawn when
	/// EncodeAsPng succeeds, and the copy and its stream are disposed afterwards.
	/// </summary>
	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Image image = GetObjectTable().oet(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int num = 0;
		int size = EmfPlayerBase.kzb;
		int num2 = BitConverter.ToInt32(data, num);
		num += size;
		ImageAttributes attributes;
		if (num2 >= 0)
		{
			attributes = GetObjectTable().oet(num2) as ImageAttributes;
		}
		else
		{
			attributes = null;
		}
		num2 = BitConverter.ToInt32(data, num);
		num += size;
		GraphicsUnit unit = (GraphicsUnit)num2;
		size = EmfPlayerBase.kzd;
		RectangleF srcRect = ReadRectangle(data, ref num, size);
		num2 = BitConverter.ToInt32(data, num);
		num += size;
		size = GetCoordinateSize(flags);
		PointF[] array = ReadPoints(data, ref num, num2, size);
		MemoryStream memoryStream = EncodeAsPng(image);
		if (memoryStream != null)
		{
			Image image2 = Image.FromStream(memoryStream);
			kzm().pvb(image2, array, srcRect, unit, attributes);
			image2.Dispose();
			memoryStream.Dispose();
		}
		else
		{
			kzm().pvb(image, array, srcRect, unit, attributes);
		}
	}

	/// <summary>
	/// Count and then points, sent to kzm() as a single polyline call with the pen from the table.
	/// </summary>
	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = GetObjectTable().oet(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int startIndex = 0;
		int num = EmfPlayerBase.kzb;
		int count = BitConverter.ToInt32(data, startIndex);
		startIndex += num;
		num = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref startIndex, count, num);
		kzm().pvb(pen, points);
	}

	/// <summary>
	/// Here the pen id is the first int of the data, while the flags' low byte names the path.
	/// kzm() is called only when both lookups yield objects of the expected types.
	/// </summary>
	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int num = BitConverter.ToInt32(data, 0);
		Pen pen = GetObjectTable().oet(num) as Pen;
		GraphicsPath path = GetObjectTable().oet(GetObjectId(flags)) as GraphicsPath;
		if (pen != null && path != null)
		{
			kzm().pvb(pen, path);
		}
	}

	/// <summary>
	/// Same layout as DrawArc, two kzd-sized angles and then a rectangle in coordinate size, but
	/// sent through pvb instead of pvf.
	/// </summary>
	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = GetObjectTable().oet(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int num = EmfPlayerBase.kzd;
		int startIndex = 0;
		float startAngle = __n5feceb66ffc86f38d952786c(data, startIndex, num);
		startIndex += num;
		float sweepAngle = __n5feceb66ffc86f38d952786c(data, startIndex, num);
		startIndex += num;
		num = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref startIndex, num);
		kzm().pvb(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// Reads the rectangle count and then each rectangle at the coordinate size picked by flag bit
	/// 0x4000. A count of zero sends an empty array.
	/// </summary>
	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Pen pen = GetObjectTable().oet(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int startIndex = 0;
		int num = EmfPlayerBase.kzb;
		int num2 = BitConverter.ToInt32(data, startIndex);
		startIndex += num;
		num = GetCoordinateSize(flags);
		RectangleF[] array = new RectangleF[num2];
		for (int i = 0; i < num2; i++)
		{
			RectangleF value = ReadRectangle(data, ref startIndex, num);
			array[i] = value;
		}
		kzm().pvb(pen, array);
	}

	/// <summary>
	/// Layout: brush or inline color, string format id (negative for none), character count, a
	/// kzd-sized layout rectangle, then the UTF-16 text. pvh(false) is called before any font
	/// replacement, and pvh(true) follows each replacement taken from the pvv() cache.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		int num = EmfPlayerBase.kzd;
		bool isComplexScript = false;
		Font sourceFont = GetObjectTable().oer(GetObjectId(flags));
		bool isSolidBrush;
		Brush brush = ReadBrushOrColor(data, ref startIndex, flags, out isSolidBrush);
		kzm().pvh(false);
		int formatId = BitConverter.ToInt32(data, startIndex);
		startIndex += EmfPlayerBase.kzb;
		StringFormat format;
		if (formatId >= 0)
		{
			format = GetObjectTable().oet(formatId) as StringFormat;
		}
		else
		{
			format = null;
		}
		int length = BitConverter.ToInt32(data, startIndex);
		startIndex += EmfPlayerBase.kzb;
		RectangleF layoutRectangle = ReadRectangle(data, ref startIndex, num);
		// Two bytes per character, so a count of 5 decodes the ten bytes starting at startIndex.
		char[] chars = Encoding.Unicode.GetChars(data, startIndex, length * 2);
		string stringToDraw = new string(chars);
		// The text is checked only when ScriptDetector matches it. If the PDF font cannot render
		// the text, a right-to-left format switches to a fixed fallback family with its baseline
		// adjusted; otherwise the font check below may apply.
		if (ScriptDetector.__n4b227777d4dd1fc61c6f884f(stringToDraw))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(sourceFont);
			if (!pdfFont.GetLineInFont(stringToDraw))
			{
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font font = sourceFont.Clone() as Font;
					sourceFont = new Font("Microsoft Sans Serif", sourceFont.Size, sourceFont.Style);
					AdjustBaseline(font, sourceFont, ref layoutRectangle);
					font.Dispose();
				}
				else if (sourceFont.Name.ToLower().Equals(""))
				{
					// The cache key is first the lowercase original name plus the pvf() suffix for
					// the style, then the bare lowercase name. The first family of the cached
					// collection replaces the font at the same size and style.
					string text = sourceFont.OriginalFontName.ToLowerInvariant();
					string name = text + kzm().pvf(sourceFont.Style);
					if (kzm().pvv().Count > 0 && kzm().pvv().ContainsKey(name))
					{
						CachedFontEntry fontEntry = kzm().pvv()[name];
						PrivateFontCollection pfc = fontEntry.zdv();
						sourceFont = new Font(pfc.Families[0], sourceFont.Size, sourceFont.Style);
						kzm().pvh(true);
					}
					else if (kzm().pvv().Count > 0 && kzm().pvv().ContainsKey(text))
					{
						CachedFontEntry fontEntry = kzm().pvv()[text];
						PrivateFontCollection pfc = fontEntry.zdv();
						sourceFont = new Font(pfc.Families[0], sourceFont.Size, sourceFont.Style);
						kzm().pvh(true);
					}
					else
					{
						// With no cache entry, a clone of the old font is kept just long enough
						// for AdjustBaseline to compare metrics against the fallback, and is then
						// disposed.
						Font font = sourceFont.Clone() as Font;
						sourceFont = new Font("Microsoft Sans Serif", sourceFont.Size, sourceFont.Style);
						AdjustBaseline(font, sourceFont, ref layoutRectangle);
						font.Dispose();
					}
				}
			}
			// isComplexScript can become true only inside this branch, so Devanagari text is drawn
			// as a path only when ScriptDetector also matched it.
			isComplexScript = ContainsDevanagari(stringToDraw);
		}
		// This check runs for every string whether or not the script branch ran, with the same
		// cache lookup and fallback as above.
		if (sourceFont.Name.ToLower().Equals(""))
		{
			string text = sourceFont.OriginalFontName.ToLowerInvariant();
			string name = text + kzm().pvf(sourceFont.Style);
			if (kzm().pvv().Count > 0 && kzm().pvv().ContainsKey(name))
			{
				CachedFontEntry fontEntry = kzm().pvv()[name];
				PrivateFontCollection pfc = fontEntry.zdv();
				sourceFont = new Font(pfc.Families[0], sourceFont.Size, sourceFont.Style);
				kzm().pvh(true);
			}
			else if (kzm().pvv().Count > 0 && kzm().pvv().ContainsKey(text))
			{
				CachedFontEntry fontEntry = kzm().pvv()[text];
				PrivateFontCollection pfc = fontEntry.zdv();
				sourceFont = new Font(pfc.Families[0], sourceFont.Size, sourceFont.Style);
				kzm().pvh(true);
			}
			else
			{
				Font font = sourceFont.Clone() as Font;
				sourceFont = new Font("Microsoft Sans Serif", sourceFont.Size, sourceFont.Style);
				AdjustBaseline(font, sourceFont, ref layoutRectangle);
				font.Dispose();
			}
		}
		// Complex script text becomes a GraphicsPath built with the chosen family, style, size,
		// rectangle and format, and is filled with the brush, so it is drawn as shapes.
		if (isComplexScript)
		{
			GraphicsPath val = new GraphicsPath();
			val.AddString(stringToDraw, sourceFont.FontFamily, (int)sourceFont.Style, sourceFont.Size, layoutRectangle, format);
			kzm().pvb(brush, val);
			val.Dispose();
		}
		else if (format != null && sourceFont != null && IsValidRectangle(layoutRectangle))
		{
			kzm().pvb(stringToDraw, sourceFont, brush, layoutRectangle, format);
		}
		else if (sourceFont != null && IsValidRectangle(layoutRectangle))
		{
			// For a zero-size rectangle the font is grown in 0.5 steps until the PDF font's
			// measured height reaches the GDI+ height less its padding. Example: GDI+ height 20
			// and font Height 18 give padding 2 and a target of 18, so a PDF height of 16 grows
			// until it is at least 18.
			if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f && sourceFont.Name.ToLower().Equals(""))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						SizeF sizeF2 = graphics.MeasureString(stringToDraw, sourceFont);
						SizeF sizeF3 = new PdfTrueTypeFont(sourceFont).MeasureString(stringToDraw);
						float padding = sizeF2.Height - sourceFont.Height;
						while (sizeF2.Height - padding > sizeF3.Height)
						{
							float newSize = sourceFont.Size + 0.5f;
							sourceFont = new Font(sourceFont.Name, newSize, sourceFont.Style);
							sizeF3 = new PdfTrueTypeFont(sourceFont).MeasureString(stringToDraw);
						}
					}
				}
			}
			kzm().pvb(stringToDraw, sourceFont, brush, layoutRectangle);
		}
		// Only a SolidBrush created from an inline color is disposed; brushes owned by the object
		// table are left alone.
		if (isSolidBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Moves the rectangle down by the original font's Height times pwm/pwv, less the same product
	/// for the replacement font. Example: 12 × 0.8 − 11 × 0.75 = 9.6 − 8.25, so Y grows by 1.35.
	/// </summary>
	private void AdjustBaseline(Font originalFont, Font replacementFont, ref RectangleF layoutRectangle)
	{
		PdfFontBase pdfFontBase = new PdfTrueTypeFont(originalFont);
		PdfFontBase pdfFontBase2 = new PdfTrueTypeFont(replacementFont);
		layoutRectangle.Y += pdfFontBase.Height * (pdfFontBase.Metrics.pwm / pdfFontBase.Metrics.pwv) - pdfFontBase2.Height * (pdfFontBase2.Metrics.pwm / pdfFontBase2.Metrics.pwv);
	}

	/// <summary>
	/// After the brush, two kzb fields are skipped and the glyph count is read, followed by that
	/// many UTF-16 characters and then one kzd-sized point per character.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = GetObjectTable().oer(GetObjectId(flags));
		int num = 0;
		int num2 = EmfPlayerBase.kzd;
		bool flagOut;
		Brush brush = ReadBrushOrColor(data, ref num, flags, out flagOut);
		num += EmfPlayerBase.kzb;
		num += EmfPlayerBase.kzb;
		int num3 = BitConverter.ToInt32(data, num);
		num += EmfPlayerBase.kzb;
		char[] chars = Encoding.Unicode.GetChars(data, num, num3 * 2);
		num += num3 * 2;
		char[] array = chars;
		// Each character is drawn separately in a zero-size rectangle whose top is the point's Y
		// less the font size in points. Example: point (100, 50) with a 12 pt font gives a top of
		// 38.
		foreach (char s in array)
		{
			PointF xF = ReadPoint(data, ref num, num2);
			RectangleF rect = new RectangleF(xF.X, xF.Y - font.SizeInPoints, 0f, 0f);
			kzm().pvb(s.ToString(), font, brush, rect);
		}
		if (flagOut)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Skipped while pvs() is true, just as in BeginContainer. The container comes from the table
	/// through oeu, using the id in the first int.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (kzm().pvs())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int index = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = GetObjectTable().oeu(index) as GraphicsContainer;
		kzm().pvb(container);
	}

	/// <summary>
	/// The fill mode comes from flag bit 0x2000, then the brush or inline color, a kzd-sized
	/// tension, the point count and the points.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int startIndex = 0;
		Brush brushObject = ReadBrushOrColor(data, ref startIndex, flags);
		float tension = __n5feceb66ffc86f38d952786c(data, startIndex, EmfPlayerBase.kzd);
		startIndex += EmfPlayerBase.kzd;
		int num = BitConverter.ToInt32(data, startIndex);
		startIndex += EmfPlayerBase.kzb;
		int num2 = GetCoordinateSize(flags);
		PointF[] array = ReadPoints(data, ref startIndex, num, num2);
		kzm().pvb(brushObject, array, fillMode, tension);
	}

	/// <summary>
	/// The brush or inline color comes first, then one rectangle in the coordinate size picked by
	/// flag bit 0x4000.
	/// </summary>
	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int index = 0;
		Brush brushObject = ReadBrushOrColor(data, ref index, flags);
		int rectObjectSize = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref index, rectObjectSize);
		kzm().pvb(brushObject, rect);
	}

	/// <summary>
	/// The brush is read from the data whether or not the path exists. Without a GraphicsPath under
	/// the flags' low byte nothing is filled.
	/// </summary>
	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		GraphicsPath path = GetObjectTable().oet(GetObjectId(flags)) as GraphicsPath;
		int startIndex = 0;
		Brush brushObject = ReadBrushOrColor(data, ref startIndex, flags);
		if (path == null)
		{
			return;
		}
		kzm().pvb(brushObject, path);
	}

	/// <summary>
	/// Same field order as DrawPie, with the brush first; the rectangle is passed to kzm() as four
	/// separate values.
	/// </summary>
	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int index = 0;
		Brush brushObject = ReadBrushOrColor(data, ref index, flags);
		int num = EmfPlayerBase.kzd;
		float startAngle = __n5feceb66ffc86f38d952786c(data, index, num);
		index += num;
		float sweepAngle = __n5feceb66ffc86f38d952786c(data, index, num);
		index += num;
		num = GetCoordinateSize(flags);
		RectangleF rect = ReadRectangle(data, ref index, num);
		kzm().pvb(brushObject, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// The brush or color comes first, then the vertex count and the points in coordinate size.
	/// </summary>
	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int index = 0;
		Brush brushObject = ReadBrushOrColor(data, ref index, flags);
		int num = EmfPlayerBase.kzb;
		int num2 = BitConverter.ToInt32(data, index);
		index += num;
		num = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(data, ref index, num2, num);
		kzm().pvb(brushObject, points);
	}

	/// <summary>
	/// The rectangles are read before the rhk test, so the index is correct whichever way it goes.
	/// </summary>
	private void FillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		Brush brushObject = ReadBrushOrColor(data, ref startIndex, flags);
		int num = EmfPlayerBase.kzb;
		int num2 = BitConverter.ToInt32(data, startIndex);
		startIndex += num;
		num = GetCoordinateSize(flags);
		RectangleF[] array = new RectangleF[num2];
		for (int i = 0; i < num2; i++)
		{
			RectangleF value = ReadRectangle(data, ref startIndex, num);
			array[i] = value;
		}
		// While rhk is true, the first record whose brush is not a SolidBrush, or has any channel
		// at 255, clears rhk and draws nothing. Example: an opaque white fill as the first
		// FillRects is dropped and later ones are drawn. Semi-transparent fills with no channel at
		// 255 draw and leave rhk armed.
		if (rhk)
		{
			SolidBrush solidBrush = brushObject as SolidBrush;
			if (solidBrush == null || solidBrush.Color.A == byte.MaxValue || solidBrush.Color.R == byte.MaxValue || solidBrush.Color.G == byte.MaxValue || solidBrush.Color.B == byte.MaxValue)
			{
				rhk = false;
				return;
			}
		}
		kzm().pvb(brushObject, array);
	}

	/// <summary>
	/// The brush comes from the data and the region from the flags' low byte. A missing region, or
	/// an object of another type, skips the fill.
	/// </summary>
	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int index = 0;
		Brush brushObject = ReadBrushOrColor(data, ref index, flags);
		Region region = GetObjectTable().oet(GetObjectId(flags)) as Region;
		if (region != null)
		{
			kzm().pvb(brushObject, region);
		}
	}

	/// <summary>
	/// Six kzd-sized matrix elements; flag bit 0x2000 selects Append, and otherwise Prepend is
	/// used.
	/// </summary>
	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		int size = EmfPlayerBase.kzd;
		Matrix nmatrix = ReadMatrix(data, ref startIndex, size);
		MatrixOrder order = GetMatrixOrder(flags);
		kzm().pvb(nmatrix, order);
	}

	/// <summary>
	/// The object type is flags masked with 0xFF00 and the id is the low byte. Example: flags
	/// 0x0305 give type value 0x0300 and id 5. Each reader starts at offset 0 of this record's
	/// data.
	/// </summary>
	private void DefineObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int num = flags & 0xFF00;
		ObjectType objectType = (ObjectType)num;
		int idx = GetObjectId(flags);
		int startIndex = 0;
		object obj = null;
		switch (objectType)
		{
		case ObjectType.Brush:
			obj = ReadBrush(data, ref startIndex);
			break;
		case ObjectType.Pen:
			obj = ReadPen(data, ref startIndex);
			break;
		case ObjectType.Path:
			obj = ReadPath(data, ref startIndex);
			break;
		case ObjectType.Region:
			obj = ReadRegion(data, ref startIndex);
			break;
		case ObjectType.Image:
			obj = ReadImage(data, ref startIndex);
			break;
		case ObjectType.Font:
			obj = ReadFont(data, ref startIndex);
			break;
		case ObjectType.StringFormat:
			obj = ReadStringFormat(data, ref startIndex);
			break;
		}
		// Types with no case, and readers that return null, store nothing for the record.
		if (obj != null)
		{
			GetObjectTable().oes(idx, obj);
		}
	}

	/// <summary>
	/// Two kzd-sized offsets, applied to the clip through kzm().
	/// </summary>
	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		int size = EmfPlayerBase.kzd;
		float dx = __n5feceb66ffc86f38d952786c(data, startIndex, size);
		startIndex += size;
		float dy = __n5feceb66ffc86f38d952786c(data, startIndex, size);
		startIndex += size;
		kzm().pvb(dx, dy);
	}

	/// <summary>
	/// The data is used only for the null check; the clip reset itself needs no fields.
	/// </summary>
	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		kzm().pwb();
	}

	/// <summary>
	/// The data is used only for the null check before pwc() is called.
	/// </summary>
	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		kzm().pwc();
	}

	/// <summary>
	/// The first int is the id that Save stored the state under; oeu fetches it, and the as-cast
	/// passes null if the object there is not a GraphicsState.
	/// </summary>
	private void Restore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int index = BitConverter.ToInt32(data, 0);
		GraphicsState gstate = GetObjectTable().oeu(index) as GraphicsState;
		kzm().pvb(gstate);
	}

	/// <summary>
	/// A single kzd-sized angle, with the order taken from flag bit 0x2000.
	/// </summary>
	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		int size = EmfPlayerBase.kzd;
		float angle = __n5feceb66ffc86f38d952786c(data, startIndex, size);
		MatrixOrder order = GetMatrixOrder(flags);
		kzm().pvb(angle, order);
	}

	/// <summary>
	/// Stores the state returned by pwd() under the id in the record's first int, so a Restore with
	/// the same id can find it.
	/// </summary>
	private void Save(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int idx = BitConverter.ToInt32(data, 0);
		GetObjectTable().__n6b86b273ff34fce19d6b804e(idx, kzm().pwd());
	}

	/// <summary>
	/// Two kzd-sized factors, with the order taken from flag bit 0x2000.
	/// </summary>
	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		int size = EmfPlayerBase.kzd;
		float scaleX = __n5feceb66ffc86f38d952786c(data, startIndex, size);
		startIndex += size;
		float scaleY = __n5feceb66ffc86f38d952786c(data, startIndex, size);
		startIndex += size;
		MatrixOrder order = GetMatrixOrder(flags);
		kzm().pvf(scaleX, scaleY, order);
	}

	/// <summary>
	/// Only the null check runs; the antialias setting changes nothing here.
	/// </summary>
	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
	}

	/// <summary>
	/// The combine mode comes from flag bits 8 to 15 and the path id from the low byte. The
	/// looked-up path is disposed in the finally block after the clip call, even when that call
	/// throws.
	/// </summary>
	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		CombineMode cMode = GetCombineMode(flags);
		GraphicsPath gPath = GetObjectTable().oet(GetObjectId(flags)) as GraphicsPath;
		try
		{
			if (gPath != null)
			{
				kzm().pvb(gPath, cMode);
			}
		}
		finally
		{
			if (gPath != null)
			{
				((IDisposable)gPath).Dispose();
			}
		}
	}

	/// <summary>
	/// One kzd-sized rectangle, combined with the current clip using the mode in flag bits 8 to 15.
	/// </summary>
	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		int size = EmfPlayerBase.kzd;
		RectangleF rect = ReadRectangle(data, ref startIndex, size);
		CombineMode combineMode = GetCombineMode(flags);
		kzm().pvb(rect, combineMode);
	}

	/// <summary>
	/// The region is applied only when it is non-empty as measured against the object oer()
	/// returns.
	/// </summary>
	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		CombineMode combineMode = GetCombineMode(flags);
		Region region = GetObjectTable().oet(GetObjectId(flags)) as Region;
		if (region != null && !region.IsEmpty(GetObjectTable().oer()))
		{
			kzm().pvb(region, combineMode);
		}
	}

	/// <summary>
	/// Having a handler keeps these records out of the default branch, so they are not passed to
	/// PlayRecord.
	/// </summary>
	private void SetCompositingMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// Accepted and ignored, so the record never reaches PlayRecord.
	/// </summary>
	private void SetCompositingQuality(byte[] data, int flags)
	{
	}

	/// <summary>
	/// Accepted and ignored, so the record never reaches PlayRecord.
	/// </summary>
	private void SetInterpolationMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// The unit is the whole flags value and the scale is the first float. World makes the record a
	/// no-op, Point is kept, and every other unit becomes Pixel. The scale is multiplied by pvn();
	/// for example pvn() of 1.5 and a scale of 2 give 3.
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		GraphicsUnit graphicsUnit = (GraphicsUnit)flags;
		float num = BitConverter.ToSingle(data, 0);
		if (graphicsUnit == GraphicsUnit.World)
		{
			return;
		}
		kzm().pvf((graphicsUnit == GraphicsUnit.Point) ? GraphicsUnit.Point : GraphicsUnit.Pixel);
		kzm().pvb(kzm().pvn() * num);
	}

	/// <summary>
	/// Accepted and ignored, so the record never reaches PlayRecord.
	/// </summary>
	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// Two int coordinates, passed to kzm() as a Point.
	/// </summary>
	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		int size = EmfPlayerBase.kzb;
		int x = BitConverter.ToInt32(data, startIndex);
		startIndex += size;
		int y = BitConverter.ToInt32(data, startIndex);
		Point dstPoint = new Point(x, y);
		kzm().pvb(dstPoint);
	}

	/// <summary>
	/// Accepted and ignored, so the record never reaches PlayRecord.
	/// </summary>
	private void SetTextContrast(int flags)
	{
	}

	/// <summary>
	/// The whole flags value is cast straight to TextRenderingHint and set on the object pvk()
	/// returns.
	/// </summary>
	private void SetTextRenderingHint(int flags)
	{
		TextRenderingHint textRenderingHint = (TextRenderingHint)flags;
		kzm().pvk().TextRenderingHint = textRenderingHint;
	}

	/// <summary>
	/// There is no null check of its own; ReadMatrix throws ArgumentNullException for null data,
	/// and EnumerateRecord absorbs it.
	/// </summary>
	private void SetWorldTransform(byte[] data)
	{
		int startIndex = 0;
		int size = EmfPlayerBase.kzd;
		Matrix matrix = ReadMatrix(data, ref startIndex, size);
		kzm().pvf(matrix);
	}

	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int startIndex = 0;
		int size = EmfPlayerBase.kzd;
		float dx = __n5feceb66ffc86f38d952786c(data, startIndex, size);
		startIndex += size;
		float dy = __n5feceb66ffc86f38d952786c(data, startIndex, size);
		startIndex += size;
		MatrixOrder order = GetMatrixOrder(flags);
		kzm().pvb(dx, dy, order);
	}

	/// <summary>
	/// Layout: version, one skipped field, pen flags, one more skipped field, width, then one
	/// optional field per set flag bit in fixed order, ending with the brush. rhj is cleared first,
	/// so a pen without a custom end cap leaves no path for DrawCurve. The pen starts with
	/// Color.Empty, and its color comes from the brush assigned at the end.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		rhj = null;
		// The version is kept because the custom end cap scan below stops at the next int equal to
		// it.
		int version = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		index += EmfPlayerBase.kzb;
		int inum = EmfPlayerBase.kzd;
		int num3 = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		PenFlags penFlags = (PenFlags)num3;
		index += EmfPlayerBase.kzb;
		float width = __n5feceb66ffc86f38d952786c(data, index, inum);
		index += inum;
		Pen val = new Pen(Color.Empty, width);
		if ((penFlags & PenFlags.Transform) != 0)
		{
			Matrix transform = ReadMatrix(data, ref index, EmfPlayerBase.kzd);
			val.Transform = transform;
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			int num = BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
			LineCap startCap = (LineCap)num;
			val.StartCap = startCap;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			int num = BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
			LineCap endCap = (LineCap)num;
			val.EndCap = endCap;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			int num = BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
			LineJoin lineJoin = (LineJoin)num;
			val.LineJoin = lineJoin;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, index);
			index += EmfPlayerBase.kzd;
			val.MiterLimit = miterLimit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			int num = BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
			DashStyle dashStyle = (DashStyle)num;
			val.DashStyle = dashStyle;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
			val.DashCap = dashCap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, index);
			index += EmfPlayerBase.kzd;
			val.DashOffset = dashOffset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			float[] dashPattern = ReadFloatArray(data, ref index, EmfPlayerBase.kzd);
			val.DashPattern = dashPattern;
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
			val.Alignment = alignment;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			float[] compoundArray = ReadFloatArray(data, ref index, EmfPlayerBase.kzd);
			val.CompoundArray = compoundArray;
		}
		// Only the custom start cap's size is read, and the index jumps over that many bytes, so
		// that cap is not applied.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
			index += capSize;
		}
		// Four fields are skipped and the end cap value is read. The index then steps one kzb
		// field at a time until an int equals the version, and the cap path is read from that
		// point.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			index += EmfPlayerBase.kzb;
			index += EmfPlayerBase.kzb;
			index += EmfPlayerBase.kzb;
			index += EmfPlayerBase.kzb;
			LineCap customEndCap = (LineCap)BitConverter.ToInt32(data, index);
			int marker;
			do
			{
				index += EmfPlayerBase.kzb;
				marker = BitConverter.ToInt32(data, index);
			}
			while (marker != version);
			GraphicsPath afepath = ReadCustomCapPath(data, ref index, (int)penFlags);
			// A new path is built from the decoded points and types and kept in rhj for DrawCurve
			// until the next Pen record.
			rhj = new GraphicsPath(afepath.PathPoints, afepath.PathTypes);
			val.Width = width;
			val.EndCap = customEndCap;
		}
		// The brush always comes last, so every optional field above must be read in order for the
		// index to land on it.
		Brush brush = ReadBrush(data, ref index);
		val.Brush = brush;
		return val;
	}

	/// <summary>
	/// Skips one field, reads the point count, skips another field, then reads the points and one
	/// type byte per point. The coordinate size comes from bit 0x4000 of the pen flags passed in.
	/// </summary>
	private GraphicsPath ReadCustomCapPath(byte[] data, ref int index, int flags)
	{
		index += EmfPlayerBase.kzb;
		int num = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		index += EmfPlayerBase.kzb;
		PointF[] points = ReadPoints(data, ref index, num, GetCoordinateSize(flags));
		byte[] temp = new byte[num];
		Array.Copy(data, index, temp, 0, num);
		GraphicsPath graphicsPath = new GraphicsPath(points, temp);
		index += num;
		return graphicsPath;
	}

	/// <summary>
	/// Skips the version and reads the image type, returning null for type 0. A Bitmap reads width,
	/// height, stride, pixel format and one skipped field. A Metafile skips one field and reads a
	/// byte length.
	/// </summary>
	private Image ReadImage(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		index += EmfPlayerBase.kzb;
		int num = EmfPlayerBase.kzb;
		Image result = null;
		int num2 = BitConverter.ToInt32(data, index);
		index += num;
		ObjectImageFormat objectImageFormat = (ObjectImageFormat)num2;
		if ((int)objectImageFormat == 0)
		{
			return result;
		}
		bool isRawBitmap = false;
		int length = 0;
		if (objectImageFormat == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, index);
			index += num;
			int height = BitConverter.ToInt32(data, index);
			index += num;
			int stride = BitConverter.ToInt32(data, index);
			index += num;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, index);
			index += num;
			// Only when width, height and stride are all non-zero are raw pixel rows copied;
			// otherwise the rest of the buffer is decoded as an encoded image.
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			index += EmfPlayerBase.kzb;
			if (isRawBitmap)
			{
				// The product is taken as long so it cannot overflow before the check. Example:
				// stride 400 and height 300 need 120000 bytes left after index.
				long byteCount = (long)stride * height;
				if (stride < 0 || height < 0 || byteCount > data.Length - index)
				{
					throw new ArgumentOutOfRangeException("");
				}
				length = (int)byteCount;
				byte[] array = new byte[length];
				Array.Copy(data, index, array, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapdata = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				IntPtr scan = bitmapdata.Scan0;
				// Rows are copied one at a time because the locked bitmap may use a different
				// stride. Example: source stride 12 and locked stride 16 copy 12 bytes from offset
				// row × 12 to offset row × 16.
				int rowBytes = Math.Min(stride, bitmapdata.Stride);
				for (int row = 0; row < height; row++)
				{
					Marshal.Copy(array, row * stride, IntPtr.Add(scan, row * bitmapdata.Stride), rowBytes);
				}
				bitmap.UnlockBits(bitmapdata);
				result = bitmap;
			}
			else
			{
				length = data.Length - index;
			}
		}
		else if (objectImageFormat == ObjectImageFormat.Metafile)
		{
			index += EmfPlayerBase.kzb;
			length = BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
		}
		if (!isRawBitmap)
		{
			// The stream is left open, since an Image from Image.FromStream needs its stream for
			// as long as the image is used.
			MemoryStream stream = new MemoryStream(data, index, length);
			result = Image.FromStream(stream);
		}
		return result;
	}

	/// <summary>
	/// Skips the version, reads the point count and path flags, then reads points and type bytes.
	/// Bit 0x2000 of those flags picks Winding and bit 0x4000 picks the coordinate size.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		GraphicsPath graphicsPath;
		index += EmfPlayerBase.kzb;
		int num2 = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		int value = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		FillMode fillMode = GetFillMode(value);
		if (num2 > 0)
		{
			PointF[] points = ReadPoints(data, ref index, num2, GetCoordinateSize(value));
			byte[] temp = new byte[num2];
			Array.Copy(data, index, temp, 0, num2);
			graphicsPath = new GraphicsPath(points, temp);
			index += num2;
			// The type bytes are padded to a multiple of four. Example: 5 points leave a remainder
			// of 1, so 3 padding bytes are skipped and the index ends 8 bytes past the types'
			// start.
			int padding = num2 % 4;
			if (padding > 0)
			{
				index += 4 - padding;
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
	/// Skips the version and reads a node count, which is halved to give the number of combine
	/// modes. The modes are stored in reverse order; the first node starts the region, and each
	/// later node is merged with the mode at the next array position.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Region region = null;
		index += EmfPlayerBase.kzb;
		int headerSize = EmfPlayerBase.kzb;
		int nodeCount = BitConverter.ToInt32(data, index);
		index += headerSize;
		nodeCount /= 2;
		CombineMode[] combineModes = new CombineMode[nodeCount];
		for (int i = 0; i < nodeCount; i++)
		{
			int mode = BitConverter.ToInt32(data, index);
			index += headerSize;
			// Example: count 4 gives two modes read as m0 and m1 and stored as [m1, m0], so the
			// second node is combined using m1.
			combineModes[combineModes.Length - 1 - i] = (CombineMode)mode;
		}
		region = ReadRegionNode(data, ref index, headerSize);
		// The region from the first node is returned as is when no modes exist or no bytes remain.
		if (index >= data.Length || combineModes.Length <= 0)
		{
			return region;
		}
		for (int j = 0; j < combineModes.Length; j++)
		{
			if (index >= data.Length)
			{
				break;
			}
			CombineMode combineMode = combineModes[j];
			Region other = ReadRegionNode(data, ref index, headerSize);
			region = CombineRegions(region, other, combineMode);
		}
		return region;
	}

	/// <summary>
	/// Skips the version, reads the size, divides it by kzm().pvn() (24 with pvn() 2 gives 12),
	/// then reads unit and style, skips one field, and reads the name length in characters.
	/// </summary>
	private Font ReadFont(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		index += EmfPlayerBase.kzb;
		int size = EmfPlayerBase.kzd;
		float emSize = __n5feceb66ffc86f38d952786c(data, index, size);
		index += size;
		emSize /= kzm().pvn();
		int unit = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		GraphicsUnit graphicsUnit = (GraphicsUnit)unit;
		int style = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		FontStyle fontStyle = (FontStyle)style;
		index += EmfPlayerBase.kzb;
		int length = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		// Shifting left by one doubles the character count into a UTF-16 byte count.
		int byteCount = length << 1;
		char[] chars = Encoding.Unicode.GetChars(data, index, byteCount);
		index += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, emSize, fontStyle, graphicsUnit);
	}

	/// <summary>
	/// Skips the version and reads the format flags, skips one field, then reads alignment, line
	/// alignment, digit substitution and language, first tab offset and hotkey prefix. It then
	/// skips 12 bytes and reads trimming, tab stop count and range count.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		index += EmfPlayerBase.kzb;
		int size = EmfPlayerBase.kzb;
		int value = BitConverter.ToInt32(data, index);
		index += size;
		StringFormat format = new StringFormat((StringFormatFlags)value);
		index += size;
		value = BitConverter.ToInt32(data, index);
		index += size;
		format.Alignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, index);
		index += size;
		format.LineAlignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, index);
		index += size;
		StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)value;
		// Only the low 16 bits of this field are kept as the language.
		int language = BitConverter.ToInt32(data, index) & 0xFFFF;
		index += size;
		format.SetDigitSubstitution(language, digitSubstitute);
		float firstTabOffset = BitConverter.ToSingle(data, index);
		index += EmfPlayerBase.kzd;
		value = BitConverter.ToInt32(data, index);
		index += size;
		format.HotkeyPrefix = (HotkeyPrefix)value;
		index += 12;
		value = BitConverter.ToInt32(data, index);
		index += size;
		format.Trimming = (StringTrimming)value;
		int tabStopCount = BitConverter.ToInt32(data, index);
		index += size;
		int rangeCount = BitConverter.ToInt32(data, index);
		index += size;
		if (tabStopCount > 0)
		{
			float[] tabStops = new float[tabStopCount];
			for (int i = 0; i < tabStopCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, index);
				index += EmfPlayerBase.kzd;
			}
			// Tab stops are set only when the count is positive, using the first tab offset read
			// earlier.
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int j = 0; j < rangeCount; j++)
			{
				int first = BitConverter.ToInt32(data, index);
				index += EmfPlayerBase.kzb;
				int last = BitConverter.ToInt32(data, index);
				index += EmfPlayerBase.kzb;
				// Each range is stored as first and last positions and turned into a length.
				// Example: first 3 and last 7 give CharacterRange(3, 4).
				ranges[j] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	/// <summary>
	/// Skips the version and reads the brush type; types with no case return null.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int index)
	{
		index += EmfPlayerBase.kzb;
		BrushType brushType = (BrushType)BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		Brush result = null;
		switch (brushType)
		{
		case BrushType.SolidBrush:
			result = new SolidBrush(ReadColor(data, ref index));
			break;
		case BrushType.HatchBrush:
			result = ReadHatchBrush(data, ref index);
			break;
		case BrushType.TextureBrush:
			result = ReadTextureBrush(data, ref index);
			break;
		case BrushType.PathGradientBrush:
			result = ReadPathGradientBrush(data, ref index);
			break;
		case BrushType.LienarGradientBrush:
			result = ReadLinearGradientBrush(data, ref index);
			break;
		}
		return result;
	}

	/// <summary>
	/// The hatch style is followed by the foreground color and then the background color, each four
	/// bytes.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int size = EmfPlayerBase.kzb;
		int style = BitConverter.ToInt32(data, index);
		index += size;
		HatchStyle hatchStyle = (HatchStyle)style;
		Color foreColor = ReadColor(data, ref index);
		Color backColor = ReadColor(data, ref index);
		return new HatchBrush(hatchStyle, foreColor, backColor);
	}

	/// <summary>
	/// Reads flags, wrap mode, a kzd-sized rectangle and four colors, of which the first two become
	/// the start and end colors at angle 0. Flag bits 2, 8 and 4 then add a transform, a blend and
	/// interpolation colors in that order, and bit 128 sets gamma correction.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int colorCount = 4;
		GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref index);
		WrapMode wrapMode = ReadWrapMode(data, ref index);
		int size = EmfPlayerBase.kzd;
		RectangleF rect = ReadRectangle(data, ref index, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			colors[i] = ReadColor(data, ref index);
		}
		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		brush.Blend = new Blend();
		brush.WrapMode = wrapMode;
		if (((int)gradientFlags & 2) > 0)
		{
			brush.Transform = ReadMatrix(data, ref index, size);
		}
		if (((int)gradientFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			index = ReadBlend(data, index, EmfPlayerBase.kzd, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		// Interpolation colors are read only while bytes remain after the earlier optional fields.
		if (((int)gradientFlags & 4) > 0 && index < data.Length)
		{
			brush.InterpolationColors = ReadColorBlend(data, ref index, EmfPlayerBase.kzd);
		}
		brush.GammaCorrection = ((int)gradientFlags & 128) > 0;
		return brush;
	}

	/// <summary>
	/// Reads flags, wrap mode, center color, center point and the surround colors. One field is
	/// skipped before the boundary path, which ReadPath decodes with its own leading skip. The
	/// optional transform, blend, color blend and focus scales follow in that order.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		GradientBrushFlags gradientFlags = ReadGradientFlags(data, ref index);
		WrapMode wrapMode = ReadWrapMode(data, ref index);
		Color centerColor = ReadColor(data, ref index);
		PointF centerPoint = ReadPoint(data, ref index, EmfPlayerBase.kzd);
		int colorCount = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		Color[] surroundColors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			surroundColors[i] = ReadColor(data, ref index);
		}
		index += EmfPlayerBase.kzb;
		GraphicsPath path = ReadPath(data, ref index);
		PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		brush.Blend = new Blend();
		if ((gradientFlags & GradientBrushFlags.Matrix) != 0)
		{
			brush.Transform = ReadMatrix(data, ref index, EmfPlayerBase.kzd);
		}
		if ((gradientFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			index = ReadBlend(data, index, EmfPlayerBase.kzd, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((gradientFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			brush.InterpolationColors = ReadColorBlend(data, ref index, EmfPlayerBase.kzd);
		}
		if ((gradientFlags & GradientBrushFlags.FocusScales) != 0)
		{
			// One field is skipped before the two kzd-sized focus scale values.
			index += EmfPlayerBase.kzb;
			brush.FocusScales = ReadPoint(data, ref index, EmfPlayerBase.kzd);
		}
		return brush;
	}

	/// <summary>
	/// Flag bit 2 means a kzd-sized matrix follows the wrap mode. The image comes last and is read
	/// with ReadImage.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int index)
	{
		int brushFlags = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(data, ref index);
		Matrix transform = null;
		if (hasTransform)
		{
			transform = ReadMatrix(data, ref index, EmfPlayerBase.kzd);
		}
		Image image = ReadImage(data, ref index);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = transform;
		}
		return brush;
	}

	/// <summary>
	/// Flag bit 0x4000 selects kzc-sized coordinates; otherwise kzd is used. Every point and
	/// rectangle reader that takes a coordinate size gets it from here or from a fixed kzd.
	/// </summary>
	private int GetCoordinateSize(int flags)
	{
		if ((flags & 0x4000) != 0)
		{
			return EmfPlayerBase.kzc;
		}
		return EmfPlayerBase.kzd;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int index)
	{
		int value = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int index)
	{
		int value = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Reads a count, then that many positions, then that many factors. It returns the new offset
	/// instead of using ref, so callers must assign the result back. Array.Sort orders the
	/// positions and moves the factors with them: positions [1, 0] with factors [0.2, 0.8] become
	/// [0, 1] and [0.8, 0.2].
	/// </summary>
	private int ReadBlend(byte[] data, int index, int size, out float[] positions, out float[] factors)
	{
		int offset = index;
		int count = BitConverter.ToInt32(data, offset);
		offset += EmfPlayerBase.kzb;
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n5feceb66ffc86f38d952786c(data, offset, EmfPlayerBase.kzd);
			offset += EmfPlayerBase.kzd;
		}
		for (int j = 0; j < count; j++)
		{
			factors[j] = __n5feceb66ffc86f38d952786c(data, offset, EmfPlayerBase.kzd);
			offset += EmfPlayerBase.kzd;
		}
		Array.Sort(positions, factors);
		return offset;
	}

	/// <summary>
	/// Reads a count, then that many size-wide positions, then that many four-byte colors. The
	/// colors are sorted along with the positions the same way as in ReadBlend.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int index, int size)
	{
		int count = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			float position = __n5feceb66ffc86f38d952786c(data, index, size);
			index += size;
			positions[i] = position;
		}
		Color[] colors = new Color[count];
		for (int j = 0; j < count; j++)
		{
			colors[j] = ReadColor(data, ref index);
		}
		ColorBlend colorBlend = new ColorBlend(count);
		Array.Sort(positions, colors);
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;
		return colorBlend;
	}

	private PointF[] ReadPoints(byte[] data, ref int index, int count, int size)
	{
		// Each point takes two values of the given size. Example: count 10 needs 20 × size bytes
		// after index, or it throws before any array is allocated.
		if (count < 0 || (long)count * size * 2 > data.Length - index)
		{
			throw new ArgumentOutOfRangeException("");
		}
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = ReadPoint(data, ref index, size);
		}
		return points;
	}

	private PointF ReadPoint(byte[] data, ref int index, int size)
	{
		float x = __n5feceb66ffc86f38d952786c(data, index, size);
		index += size;
		float y = __n5feceb66ffc86f38d952786c(data, index, size);
		index += size;
		return new PointF(x, y);
	}

	/// <summary>
	/// Reads four size-wide values in x, y, width, height order and advances the index past all
	/// four.
	/// </summary>
	private RectangleF ReadRectangle(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		float x = __n5feceb66ffc86f38d952786c(data, index, size);
		index += size;
		float y = __n5feceb66ffc86f38d952786c(data, index, size);
		index += size;
		float width = __n5feceb66ffc86f38d952786c(data, index, size);
		index += size;
		float height = __n5feceb66ffc86f38d952786c(data, index, size);
		index += size;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Unlike the other readers, this leaves index unchanged despite the ref parameter.
	/// </summary>
	private int PeekInt32(byte[] data, ref int index)
	{
		return BitConverter.ToInt32(data, index);
	}

	/// <summary>
	/// Bytes are stored blue first. Example: 0x10, 0x20, 0x30, 0xFF give alpha 255, red 0x30, green
	/// 0x20, blue 0x10.
	/// </summary>
	private Color ReadColor(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		byte blue = data[index];
		index++;
		byte green = data[index];
		index++;
		byte red = data[index];
		index++;
		byte alpha = data[index];
		index++;
		return Color.FromArgb(alpha, red, green, blue);
	}

	/// <summary>
	/// The six values go into the Matrix constructor in stored order: m11, m12, m21, m22, dx, dy.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			float element = __n5feceb66ffc86f38d952786c(data, index, size);
			index += size;
			elements[i] = element;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	/// <summary>
	/// The mode comes from flag bits 8 to 15, while the low byte holds the object id. Example:
	/// flags 0x0305 give 3, which is CombineMode.Xor.
	/// </summary>
	private CombineMode GetCombineMode(int flags)
	{
		int mode = (flags >> 8) & 0xFF;
		return (CombineMode)mode;
	}

	/// <summary>
	/// The same bit 0x2000 that GetFillMode reads for fills means Append for transform records.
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
			throw new ArgumentNullException("");
		}
		int count = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		// The check uses long so a large count cannot overflow; a negative count, or one needing
		// more bytes than remain, throws.
		if (count < 0 || (long)count * size > data.Length - index)
		{
			throw new ArgumentOutOfRangeException("");
		}
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			float value = __n5feceb66ffc86f38d952786c(data, index, size);
			index += size;
			values[i] = value;
		}
		return values;
	}

	/// <summary>
	/// Skips one field ahead of the path record, then delegates to ReadPath, which skips the path's
	/// own version field.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		index += EmfPlayerBase.kzb;
		return ReadPath(data, ref index);
	}

	/// <summary>
	/// The leading int selects rectangle, path, empty or infinite. Any other value returns null,
	/// and CombineRegions then throws ArgumentNullException if that node needs combining.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		Region region = null;
		int num = BitConverter.ToInt32(data, index);
		index += EmfPlayerBase.kzb;
		ObjectRegionInitState objectRegionInitState = (ObjectRegionInitState)num;
		switch (objectRegionInitState)
		{
		case ObjectRegionInitState.Rectangle:
		{
			RectangleF rect = ReadRectangle(data, ref index, size);
			region = new Region(rect);
			break;
		}
		case ObjectRegionInitState.GraphpicsPath:
		{
			GraphicsPath path = ReadRegionPath(data, ref index, size);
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
	/// Replace returns a clone of other and leaves target as it was; every other mode changes
	/// target in place and returns it.
	/// </summary>
	private Region CombineRegions(Region target, Region other, CombineMode combineMode)
	{
		if (target == null)
		{
			throw new ArgumentNullException("");
		}
		if (other == null)
		{
			throw new ArgumentNullException("");
		}
		switch (combineMode)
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
	/// Example: flags 0x4203 give object id 3, leaving the higher bits for the other flag meanings.
	/// </summary>
	private int GetObjectId(int flags)
	{
		int num = flags & 0xFF;
		return num;
	}

	/// <summary>
	/// Bit 0x8000 means the record carries an inline color instead of a brush table id.
	/// </summary>
	private bool IsColorBrush(int flags)
	{
		bool result = (flags & 0x8000) > 0;
		return result;
	}

	/// <summary>
	/// Bit 0x2000 set gives Winding; clear gives Alternate.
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
	/// An inline color takes the four bytes ReadColor consumes, while a table id takes kzb bytes.
	/// Either way the index ends just after the field.
	/// </summary>
	private Brush ReadBrushOrColor(byte[] data, ref int index, int flags)
	{
		Brush result;
		if (IsColorBrush(flags))
		{
			Color color = ReadColor(data, ref index);
			result = new SolidBrush(color);
		}
		else
		{
			int idx = BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
			result = GetObjectTable().oes(idx);
		}
		return result;
	}

	/// <summary>
	/// isSolidBrush is true only when the brush was created here, telling the caller it owns that
	/// brush and may dispose it.
	/// </summary>
	private Brush ReadBrushOrColor(byte[] data, ref int index, int flags, out bool isSolidBrush)
	{
		Brush result;
		if (IsColorBrush(flags))
		{
			Color color = ReadColor(data, ref index);
			result = new SolidBrush(color);
			isSolidBrush = true;
		}
		else
		{
			int idx = BitConverter.ToInt32(data, index);
			index += EmfPlayerBase.kzb;
			result = GetObjectTable().oes(idx);
			isSolidBrush = false;
		}
		return result;
	}

	/// <summary>
	/// Four int fields in x, y, width, height order, each kzb bytes wide.
	/// </summary>
	private Rectangle ReadInt32Rectangle(byte[] data, ref int index)
	{
		int size = EmfPlayerBase.kzb;
		int x = BitConverter.ToInt32(data, index);
		index += size;
		int y = BitConverter.ToInt32(data, index);
		index += size;
		int width = BitConverter.ToInt32(data, index);
		index += size;
		int height = BitConverter.ToInt32(data, index);
		index += size;
		return new Rectangle(x, y, width, height);
	}

	/// <summary>
	/// A GetDC record in a metafile that is not EmfPlusDual turns on pass-through in rhi. While it
	/// is on, record types 1 to 122 are counted as GDI records and played through PlayRecord. The
	/// first record outside that range turns it off again.
	/// </summary>
	private void HandleDualRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr recordData, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && GetMetafileType() != MetafileType.EmfPlusDual)
		{
			rhi = true;
			return;
		}
		if (!rhi)
		{
			return;
		}
		bool isGdiRecord = (int)recordType >= 1 && (int)recordType <= 122;
		if (isGdiRecord)
		{
			PlayRecord(recordType, flags, dataSize, recordData, callbackData);
		}
		else
		{
			rhi = false;
		}
	}

	/// <summary>
	/// Only NaN is rejected; infinite or negative values pass.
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
	/// Returns null for anything that is not a Bitmap, for a bitmap already in PNG, when no PNG
	/// encoder is installed, or when saving fails. Callers then draw the original image.
	/// </summary>
	private MemoryStream EncodeAsPng(Image image)
	{
		if (image == null || !(image is Bitmap))
		{
			return null;
		}
		if (image.RawFormat.Equals(ImageFormat.Png))
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream();
		// A quality parameter of 100 goes with the PNG save; the parameter is disposed in the
		// finally block whether or not the save succeeds.
		EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		EncoderParameters encoderParams = new EncoderParameters(1);
		encoderParams.Param[0] = encoderParameter;
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo pngCodec = null;
		foreach (ImageCodecInfo imageCodecInfo in imageEncoders)
		{
			if (imageCodecInfo.MimeType == "image/png")
			{
				pngCodec = imageCodecInfo;
				break;
			}
		}
		if (pngCodec == null)
		{
			memoryStream.Dispose();
			return null;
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
			encoderParameter.Dispose();
		}
		return memoryStream;
	}

	/// <summary>
	/// Returns true on the first character in the Unicode Devanagari block, U+0900 to U+097F.
	/// </summary>
	private bool ContainsDevanagari(string text)
	{
		foreach (char c in text)
		{
			if (c >= '\u0900' && c <= '\u097f')
			{
				return true;
			}
		}
		return false;
	}
}

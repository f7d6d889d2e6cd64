/*
 * Replays the records of an EMF or EMF+ metafile onto a GdiGraphicsRenderer target.
 * GetEnumerateMetafileProc hands EnumerateRecord to GDI+ metafile enumeration, which calls it once
 * per record with the record type, flags and raw payload. EnumerateRecord copies the payload into
 * a byte array and dispatches on the record type to a handler. Each handler decodes its fields
 * with offset-advancing readers such as ReadPoint, ReadRectangle, ReadColor and ReadMatrix, then
 * forwards the result to the target returned by kxm(). Object records build pens, brushes, paths,
 * regions, images, fonts and string formats and store them in a shared ObjectTable under the id in
 * the record flags; later drawing, clipping and state records look them up by that id, so a
 * definition has to arrive before it is used. The EMF header record sets the initial scale and
 * begins rendering, and either end-of-file record ends it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Keeps per-playback state: the id-keyed object table, the custom end-cap outline from the last
/// pen record, and two switches that change how later records are handled.
/// </summary>
internal class EmfPlusPlayer : GdiGraphicsRenderer
{
	/// <summary>
	/// Created lazily by the ObjectTable property and released by the reset method below; go
	/// through the property so the table exists when it is used.
	/// </summary>
	private ObjectTable objectTable;

	private PdfUnitConvertor xUnitConvertor;

	private PdfUnitConvertor yUnitConvertor;

	private MetafileType metafileType;

	/// <summary>
	/// Set when a GetDC record arrives in a metafile that is not EmfPlusDual. While it is set,
	/// HandleEmfRecord passes classic EMF records to PlayRecord, and the first record outside that
	/// range clears it.
	/// </summary>
	private bool isPlayMetafileEvents;

	/// <summary>
	/// Outline of the custom end cap read by the most recent pen record. ReadPen clears it on every
	/// pen, and DrawCurve passes its points along.
	/// </summary>
	private GraphicsPath path;

	/// <summary>
	/// Starts true and stays true until a FillRects record is dropped as a background fill; see
	/// FillRects for the test.
	/// </summary>
	private bool isBackgroundFillPending;

	/// <summary>
	/// HandleEmfRecord compares this value with EmfPlusDual to decide whether a GetDC record
	/// switches on classic EMF pass-through.
	/// </summary>
	public override MetafileType RecordType()
	{
		return this.metafileType;
	}

	/// <summary>
	/// Creates the table on first access, so after the reset method drops it the next record gets a
	/// fresh, empty table.
	/// </summary>
	private ObjectTable ObjectTable
	{
		get
		{
			if (this.objectTable == null)
			{
				this.objectTable = new ObjectTable();
			}
			return this.objectTable;
		}
	}

	/// <summary>
	/// Sets up playback onto a new frame of the given size and records the metafile type that
	/// HandleEmfRecord checks for dual EMF/EMF+ files.
	/// </summary>
	public EmfPlusPlayer(MetafileType type, SizeF frameSize) : base(frameSize)
	{
		this.isBackgroundFillPending = true;
		this.metafileType = type;
		this.xUnitConvertor = new PdfUnitConvertor(frameSize.Width);
		this.yUnitConvertor = new PdfUnitConvertor(frameSize.Height);
	}

	/// <summary>
	/// Plays onto an existing target; metafileType is not assigned here, so RecordType reports the
	/// enum's default value.
	/// </summary>
	public EmfPlusPlayer(GdiGraphicsTarget graphics, SizeF frameSize) : base(graphics)
	{
		this.isBackgroundFillPending = true;
		this.xUnitConvertor = new PdfUnitConvertor(frameSize.Width);
		this.yUnitConvertor = new PdfUnitConvertor(frameSize.Height);
	}

	/// <summary>
	/// Resets the base first, then disposes and drops the object table and the cap path. Both are
	/// recreated on demand, so the player can run again after this.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		if (this.objectTable != null)
		{
			this.objectTable.Dispose();
			this.objectTable = null;
		}
		if (this.path != null)
		{
			this.path.Dispose();
			this.path = null;
		}
	}

	/// <summary>
	/// Supplies the callback that GDI+ invokes for every record during metafile enumeration.
	/// </summary>
	protected override System.Drawing.Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
	{
		return new System.Drawing.Graphics.EnumerateMetafileProc(this.EnumerateRecord);
	}

	/// <summary>
	/// Runs once per record. The payload is copied out of unmanaged memory first because every
	/// handler reads from a managed array by offset; when the pointer is zero the buffer stays
	/// dataSize zero bytes. It returns true in every case, so enumeration never stops early: the
	/// catch turns any decoding or drawing failure into a skipped record.
	/// </summary>
	private bool EnumerateRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, buffer, 0, dataSize);
		}
		// Runs before the switch, so the GetDC bookkeeping and the pass-through of classic EMF
		// records happen for every record, including the ones the switch handles.
		this.HandleEmfRecord(recordType, flags, dataSize, data, callbackData);
		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					this.ReadEmfHeader(buffer);
					break;
				case EmfPlusRecordType.EmfEof:
					this.EndRendering();
					break;
				case EmfPlusRecordType.Header:
					this.ReadHeader(buffer, flags);
					break;
				case EmfPlusRecordType.EndOfFile:
					this.EndRendering();
					break;
				case EmfPlusRecordType.Object:
					this.ReadObject(buffer, flags);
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
					// The page transform is applied only while kxm().ptj() reports false, and
					// psw(true) is called on the target before it is applied.
					if (!this.kxm().ptj())
					{
						this.kxm().psw(true);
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
				// Records without a dedicated handler go to the base PlayRecord. A false result
				// throws, and the catch below turns that into moving on to the next record.
				case EmfPlusRecordType.Comment:
				case EmfPlusRecordType.GetDC:
				case EmfPlusRecordType.MultiFormatStart:
				case EmfPlusRecordType.MultiFormatSection:
				case EmfPlusRecordType.MultiFormatEnd:
				default:
					if (!this.PlayRecord(recordType, flags, dataSize, data, callbackData))
					{
						throw new Exception(PdfNamedAction.b("", 17));
					}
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
	/// Ignores the payload and applies the unit and scale values from the base instead: the unit
	/// only when it is not Display, the scale only when it differs from 1. With default values the
	/// target is left untouched.
	/// </summary>
	private void ReadHeader(byte[] data, int flags)
	{
		if (this.kxt() != GraphicsUnit.Display)
		{
			this.kxm().psw(this.kxt());
		}
		if (this.kxr() != 1f)
		{
			this.kxm().psr(this.kxr());
		}
	}

	/// <summary>
	/// Reads the bounds rectangle and the fields after it, derives a scale and origin that map the
	/// bounds onto the frame, and starts rendering. Example: bounds at (5,5) sized 100x100 become
	/// 101x101 at (0,0). With a 202x202 frame both scales are 2 and the origin is (-3,-3), and
	/// because the location is non-negative the transform is applied.
	/// </summary>
	private void ReadEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		int size = GraphicsBase.kxb;
		int offset = 0;
		// Only the first rectangle feeds the calculation; this read moves the offset past the
		// second one.
		Rectangle bounds = this.ReadRectangleInt(data, ref offset);
		this.ReadRectangleInt(data, ref offset);
		BitConverter.ToInt32(data, offset);
		offset += size;
		BitConverter.ToInt32(data, offset);
		offset += size;
		BitConverter.ToInt32(data, offset);
		offset += size;
		BitConverter.ToInt32(data, offset);
		offset += size;
		BitConverter.ToInt32(data, offset);
		offset += size;
		BitConverter.ToInt32(data, offset);
		offset += size;
		BitConverter.ToInt32(data, offset);
		offset += size;
		BitConverter.ToInt32(data, offset);
		offset += size;
		BitConverter.ToInt32(data, offset);
		offset += size;
		BitConverter.ToInt32(data, offset);
		offset += size;
		// The original location is captured here, before bounds is moved to (0,0), because the
		// scale and origin below depend on it.
		PointF location = bounds.Location;
		if (location != PointF.Empty)
		{
			bounds.Width++;
			bounds.Height++;
			bounds.Location = Point.Empty;
		}
		SizeF frameSize;
		// The target decides whether the frame follows the metafile bounds, which keeps both
		// scales at 1, or uses its own size.
		if (this.kxm().ptk())
		{
			frameSize = bounds.Size;
		}
		else
		{
			frameSize = this.kxm().pta().Size;
		}
		float scaleX;
		if (frameSize.Width == bounds.Width)
		{
			scaleX = 1f;
		}
		else
		{
			scaleX = frameSize.Width / bounds.Width;
		}
		float scaleY;
		if (frameSize.Height + location.Y == bounds.Height)
		{
			scaleY = 1f;
		}
		else
		{
			scaleY = frameSize.Height / bounds.Height;
		}
		// The origin stays empty for bounds that already sit at (0,0); otherwise it shifts the
		// drawing back by the location plus two units.
		PointF origin = PointF.Empty;
		if (location != PointF.Empty)
		{
			// A negative X adds its value to the frame width before dividing. Example: X of -10
			// with frame width 100 and a bounds width of 90 after the increment gives 90 == 90, so
			// the scale is 1.
			if (location.X < 0f)
			{
				if (frameSize.Width + location.X == bounds.Width)
				{
					scaleX = 1f;
				}
				else
				{
					scaleX = (frameSize.Width + location.X) / bounds.Width;
				}
			}
			if (location.Y < 0f)
			{
				if (frameSize.Width + location.Y == bounds.Height)
				{
					scaleY = 1f;
				}
				else
				{
					scaleY = (frameSize.Height + location.Y) / bounds.Height;
				}
			}
			origin = new PointF(-location.X + 2f, -location.Y + 2f);
		}
		// Scale and origin reach the target only when neither coordinate of the location is
		// negative; rendering begins in every case.
		if (location.X >= 0f && location.Y >= 0f)
		{
			this.kxm().psr(origin, new SizeF(scaleX, scaleY));
		}
		this.BeginRendering();
	}

	/// <summary>
	/// Starts the drawing bracket; ReadEmfHeader calls it after setting up the transform.
	/// </summary>
	private void BeginRendering()
	{
		this.kxm().ptx();
	}

	/// <summary>
	/// Closes the bracket; called for both the EmfEof and EndOfFile records.
	/// </summary>
	private void EndRendering()
	{
		this.kxm().pty();
	}

	/// <summary>
	/// Opens a container that maps srcrect, in the unit taken from the flags, onto dstrect, and
	/// files it under the id that follows the two rectangles so EndContainer can find it. Nothing
	/// happens while kxm().ptk() is true, and EndContainer checks the same condition, so opens and
	/// closes stay paired.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (this.kxm().ptk())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		int offset = 0;
		int size = GraphicsBase.kxd;
		RectangleF dstrect = this.ReadRectangle(data, ref offset, size);
		RectangleF srcrect = this.ReadRectangle(data, ref offset, size);
		// The unit is the record flags cast straight to GraphicsUnit.
		GraphicsUnit srcUnit = (GraphicsUnit)flags;
		GraphicsContainer graphicsContainer = this.kxm().psr(dstrect, srcrect, srcUnit);
		// PeekInt32 does not advance the offset; nothing is read after the id.
		int key = this.PeekInt32(data, ref offset);
		this.ObjectTable.__n6b86b273ff34fce19d6b804e(key, graphicsContainer);
	}

	/// <summary>
	/// Like BeginContainer but without rectangles: the id is the first field, and the container
	/// from kxm().pts() is stored under it.
	/// </summary>
	private void BeginContainerNoParams(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		GraphicsContainer graphicsContainer = this.kxm().pts();
		int offset = 0;
		int key = this.PeekInt32(data, ref offset);
		this.ObjectTable.__n6b86b273ff34fce19d6b804e(key, graphicsContainer);
	}

	/// <summary>
	/// The payload is a single BGRA color, handed to the target.
	/// </summary>
	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		int offset = 0;
		Color color = this.ReadColor(data, ref offset);
		this.kxm().psr(color);
	}

	/// <summary>
	/// The pen id comes from the low byte of the flags, and a missing id or a non-pen object drops
	/// the record. The angles are kxd-sized fields, while the rectangle uses the size chosen by the
	/// compressed-coordinates flag.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		Pen pen = this.ObjectTable.ocn(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int size = GraphicsBase.kxd;
		int offset = 0;
		float startAngle = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float sweepAngle = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		size = this.GetCoordinateSize(flags);
		RectangleF rectangle = this.ReadRectangle(data, ref offset, size);
		this.kxm().psw(pen, rectangle, startAngle, sweepAngle);
	}

	/// <summary>
	/// A count field comes first, then count points whose coordinate size depends on flag 0x4000.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		Pen pen = this.ObjectTable.ocn(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsBase.kxb;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		PointF[] points = this.ReadPoints(data, ref offset, count, size);
		this.kxm().psy(pen, points);
	}

	/// <summary>
	/// Tension is read at kxb width, then the point count and the points; the fill mode passed on
	/// is always Winding.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = this.ObjectTable.ocn(this.GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = this.__n5feceb66ffc86f38d952786c(data, offset, GraphicsBase.kxb);
		offset += GraphicsBase.kxb;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
		PdfFillMode fillmode = PdfFillMode.Winding;
		this.kxm().psr(pen, points, tension, fillmode);
	}

	/// <summary>
	/// Reads tension and offset, then the point count after one more float field. The offset is
	/// truncated to int for the target, and the points of this.path, when a pen record left one,
	/// are passed as the end-cap outline.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		Pen pen = this.ObjectTable.ocn(this.GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = this.__n5feceb66ffc86f38d952786c(data, offset, GraphicsBase.kxb);
		offset += GraphicsBase.kxb;
		float curveOffset = this.__n5feceb66ffc86f38d952786c(data, offset, GraphicsBase.kxb);
		offset += GraphicsBase.kxb;
		this.__n5feceb66ffc86f38d952786c(data, offset, GraphicsBase.kxb);
		offset += GraphicsBase.kxb;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
		PointF[] endCapPoints = null;
		if (this.path != null)
		{
			endCapPoints = this.path.PathPoints;
		}
		this.kxm().psr(pen, points, endCapPoints, (int)curveOffset, 1, tension);
	}

	/// <summary>
	/// The ellipse bounds are a single rectangle at the coordinate size given by the flags.
	/// </summary>
	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		Pen pen = this.ObjectTable.ocn(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = this.GetCoordinateSize(flags);
		RectangleF rectangle = this.ReadRectangle(data, ref offset, size);
		this.kxm().psr(pen, rectangle);
	}

	/// <summary>
	/// The image id is in the flags. The payload holds an attributes id, the source unit, a source
	/// rectangle always at kxd size, and the destination rectangle at the flagged coordinate size.
	/// Bitmaps that EncodeImage can re-encode are drawn from a temporary decoded copy, which is
	/// disposed together with its stream afterwards; all other images are drawn as stored.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		Image image = this.ObjectTable.ocn(this.GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsBase.kxb;
		int attributesId = BitConverter.ToInt32(data, offset);
		if (attributesId >= 0)
		{
			this.ObjectTable.ocn(attributesId);
		}
		offset += size;
		GraphicsUnit pageUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = GraphicsBase.kxd;
		RectangleF srcRect = this.ReadRectangle(data, ref offset, size);
		size = this.GetCoordinateSize(flags);
		RectangleF destRect = this.ReadRectangle(data, ref offset, size);
		MemoryStream memoryStream = this.EncodeImage(image);
		if (memoryStream == null)
		{
			this.kxm().psr(image, destRect, srcRect, pageUnit);
			return;
		}
		Image image2 = Image.FromStream(memoryStream);
		this.kxm().psr(image2, destRect, srcRect, pageUnit);
		image2.Dispose();
		memoryStream.Dispose();
	}

	/// <summary>
	/// Like DrawImage, but the destination is a point list and the image attributes are looked up
	/// and passed on; a negative id means no attributes. The point count sits right after the
	/// source rectangle.
	/// </summary>
	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		Image image = this.ObjectTable.ocn(this.GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsBase.kxb;
		int attributesId = BitConverter.ToInt32(data, offset);
		offset += size;
		ImageAttributes imageAttributes;
		if (attributesId >= 0)
		{
			imageAttributes = this.ObjectTable.ocn(attributesId) as ImageAttributes;
		}
		else
		{
			imageAttributes = null;
		}
		GraphicsUnit pageUnit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = GraphicsBase.kxd;
		RectangleF srcRect = this.ReadRectangle(data, ref offset, size);
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		PointF[] points = this.ReadPoints(data, ref offset, count, size);
		MemoryStream memoryStream = this.EncodeImage(image);
		if (memoryStream == null)
		{
			this.kxm().psr(image, points, srcRect, pageUnit, imageAttributes);
			return;
		}
		Image image2 = Image.FromStream(memoryStream);
		this.kxm().psr(image2, points, srcRect, pageUnit, imageAttributes);
		image2.Dispose();
		memoryStream.Dispose();
	}

	/// <summary>
	/// Reads a count and that many points and draws them as one connected line with the flagged
	/// pen.
	/// </summary>
	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		Pen pen = this.ObjectTable.ocn(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsBase.kxb;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		PointF[] points = this.ReadPoints(data, ref offset, count, size);
		this.kxm().psr(pen, points);
	}

	/// <summary>
	/// Unlike the other pen records, the pen id is the first payload field and the flags carry the
	/// path id; both must resolve, or nothing is drawn.
	/// </summary>
	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = this.ObjectTable.ocn(penId) as Pen;
		GraphicsPath graphicsPath = this.ObjectTable.ocn(this.GetObjectId(flags)) as GraphicsPath;
		if (pen == null || graphicsPath == null)
		{
			return;
		}
		this.kxm().psr(pen, graphicsPath);
	}

	/// <summary>
	/// Same layout as DrawArc: two kxd-sized angles, then the bounding rectangle at the flagged
	/// coordinate size.
	/// </summary>
	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		Pen pen = this.ObjectTable.ocn(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsBase.kxd;
		float startAngle = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float sweepAngle = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		size = this.GetCoordinateSize(flags);
		RectangleF rectangle = this.ReadRectangle(data, ref offset, size);
		this.kxm().psr(pen, rectangle, startAngle, sweepAngle);
	}

	/// <summary>
	/// Reads a count, then count rectangles at the flagged coordinate size, and draws them in one
	/// call. A count of zero gives an empty array and still calls the target.
	/// </summary>
	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		Pen pen = this.ObjectTable.ocn(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GraphicsBase.kxb;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			RectangleF rectangle = this.ReadRectangle(data, ref offset, size);
			rects[i] = rectangle;
		}
		this.kxm().psr(pen, rects);
	}

	/// <summary>
	/// Resolves the font from the flags and the brush from the payload, then reads the string
	/// format id, the character count and the layout rectangle, and decodes that many UTF-16 code
	/// units. The font may be swapped for a cached private font or a fallback face, with
	/// AdjustBaseline moving the layout box to keep the baseline. The text is then drawn one of
	/// three ways: filled as glyph outlines for Devanagari, drawn with the format, or drawn without
	/// one.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		int size = GraphicsBase.kxd;
		bool isDevanagari = false;
		Font font = this.ObjectTable.ocl(this.GetObjectId(flags));
		bool isSolidColor;
		Brush brush = this.ReadBrushOrColor(data, ref offset, flags, out isSolidColor);
		// Reset before any font substitution; each branch that switches to a cached private font
		// sets it back to true.
		this.kxm().psy(false);
		int formatId = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		StringFormat format;
		// A negative format id means no string format.
		if (formatId >= 0)
		{
			format = this.ObjectTable.ocn(formatId) as StringFormat;
		}
		else
		{
			format = null;
		}
		int length = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		RectangleF layoutRect = this.ReadRectangle(data, ref offset, size);
		// length counts UTF-16 code units, so the byte count is twice that; for example, 5
		// characters span 10 bytes.
		char[] chars = Encoding.Unicode.GetChars(data, offset, length * 2);
		string text = new string(chars);
		// Substitution is considered only when the TextUtilities check accepts the text and
		// GetLineInFont reports that the font cannot render it.
		if (TextUtilities.__n4b227777d4dd1fc61c6f884f(text))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(font);
			if (!pdfFont.GetLineInFont(text))
			{
				// Right-to-left text goes straight to the fallback face.
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font originalFont = font.Clone() as Font;
					font = new Font(PdfNamedAction.b("", 4), font.Size, font.Style);
					this.AdjustBaseline(originalFont, font, ref layoutRect);
					originalFont.Dispose();
				}
				else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 4)))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string styledFontName = fontName + this.kxm().psw(font.Style);
					// The cache is tried first under the lowercase name plus the style suffix from
					// kxm().psw, then under the bare name; the first hit supplies the first family
					// of its private font collection.
					if (this.kxm().ptn().Count > 0 && this.kxm().ptn().ContainsKey(styledFontName))
					{
						FontCacheEntry cacheEntry = this.kxm().ptn()[styledFontName];
						PrivateFontCollection fonts = cacheEntry.ywf();
						font = new Font(fonts.Families[0], font.Size, font.Style);
						this.kxm().psy(true);
					}
					else if (this.kxm().ptn().Count > 0 && this.kxm().ptn().ContainsKey(fontName))
					{
						FontCacheEntry cacheEntry = this.kxm().ptn()[fontName];
						PrivateFontCollection fonts = cacheEntry.ywf();
						font = new Font(fonts.Families[0], font.Size, font.Style);
						this.kxm().psy(true);
					}
					else
					{
						// With no cached font, the fallback face is used and the box is shifted so
						// the new font's baseline lands where the original one's was.
						Font originalFont = font.Clone() as Font;
						font = new Font(PdfNamedAction.b("", 4), font.Size, font.Style);
						this.AdjustBaseline(originalFont, font, ref layoutRect);
						originalFont.Dispose();
					}
				}
			}
			isDevanagari = this.ContainsDevanagari(text);
		}
		// This lookup runs whether or not the substitution block above ran, using the same cache
		// keys, so a font whose name matches is resolved through the cache here too.
		if (font.Name.ToLower().Equals(PdfNamedAction.b("", 4)))
		{
			string cachedFontName = font.OriginalFontName.ToLowerInvariant();
			string cachedStyledFontName = cachedFontName + this.kxm().psw(font.Style);
			if (this.kxm().ptn().Count > 0 && this.kxm().ptn().ContainsKey(cachedStyledFontName))
			{
				FontCacheEntry existFontItem = this.kxm().ptn()[cachedStyledFontName];
				PrivateFontCollection existFonts = existFontItem.ywf();
				font = new Font(existFonts.Families[0], font.Size, font.Style);
				this.kxm().psy(true);
			}
			else if (this.kxm().ptn().Count > 0 && this.kxm().ptn().ContainsKey(cachedFontName))
			{
				FontCacheEntry existFontItem = this.kxm().ptn()[cachedFontName];
				PrivateFontCollection existFonts = existFontItem.ywf();
				font = new Font(existFonts.Families[0], font.Size, font.Style);
				this.kxm().psy(true);
			}
			else
			{
				Font otherFont = font.Clone() as Font;
				font = new Font(PdfNamedAction.b("", 4), font.Size, font.Style);
				this.AdjustBaseline(otherFont, font, ref layoutRect);
				otherFont.Dispose();
			}
		}
		// Devanagari text is turned into an outline path by GraphicsPath.AddString and filled with
		// the brush, so the glyph shapes come from GDI+ path generation.
		if (isDevanagari)
		{
			GraphicsPath textPath = new GraphicsPath();
			textPath.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRect, format);
			this.kxm().psr(brush, textPath);
			textPath.Dispose();
		}
		else if (format != null && font != null && this.IsValidRectangle(layoutRect))
		{
			this.kxm().psr(text, font, brush, layoutRect, format);
		}
		else if (font != null && this.IsValidRectangle(layoutRect))
		{
			// For an empty layout box with the matched font name, the font grows in 0.5 steps
			// until the target's measured height reaches the GDI+ height minus its line padding.
			// Example: a GDI+ height of 20 and a font height of 18 give a padding of 2, so growth
			// stops once the measured height is at least 18.
			if (layoutRect.Width == 0f && layoutRect.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b("", 4)))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
					{
						SizeF sizeF = graphics.MeasureString(text, font);
						SizeF sizeF2 = new PdfTrueTypeFont(font).MeasureString(text);
						float padding = sizeF.Height - font.Height;
						while (sizeF.Height - padding > sizeF2.Height)
						{
							float emSize = font.Size + 0.5f;
							font = new Font(font.Name, emSize, font.Style);
							sizeF2 = new PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			this.kxm().psr(text, font, brush, layoutRect);
		}
		// Only a brush built here from an inline color is disposed; brushes from the table remain
		// owned by the object table.
		if (isSolidColor)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Shifts layoutRect.Y by the difference between the two fonts' heights, each scaled by its
	/// pue/pun metric ratio. If the original font's scaled height is 2 units larger, the box moves
	/// down by 2.
	/// </summary>
	private void AdjustBaseline(Font originalFont, Font newFont, ref RectangleF layoutRect)
	{
		PdfFontBase pdfFont = new PdfTrueTypeFont(originalFont);
		PdfFontBase pdfFont2 = new PdfTrueTypeFont(newFont);
		layoutRect.Y += pdfFont.Height * (pdfFont.Metrics.pue / pdfFont.Metrics.pun) - pdfFont2.Height * (pdfFont2.Metrics.pue / pdfFont2.Metrics.pun);
	}

	/// <summary>
	/// Draws each character on its own at its recorded position. After the brush come two int
	/// fields and the glyph count, then the UTF-16 characters, then one kxd-sized point per
	/// character.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = this.ObjectTable.ocl(this.GetObjectId(flags));
		int offset = 0;
		int size = GraphicsBase.kxd;
		bool isSolidColor;
		Brush brush = this.ReadBrushOrColor(data, ref offset, flags, out isSolidColor);
		BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		int length = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		char[] value = Encoding.Unicode.GetChars(data, offset, length * 2);
		offset += length * 2;
		PointF position;
		foreach (char c in value)
		{
			position = this.ReadPoint(data, ref offset, size);
			// The zero-size box starts SizeInPoints above the recorded point, so the glyph sits on
			// that point instead of hanging below it.
			RectangleF layoutRectangle = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			this.kxm().psr(c.ToString(), font, brush, layoutRectangle);
		}
		if (isSolidColor)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Closes the container stored under the id in the payload, fetched from the table with oco as
	/// Restore does; skipped under the same condition as BeginContainer.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (this.kxm().ptk())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		int key = BitConverter.ToInt32(data, 0);
		GraphicsContainer graphicsContainer = this.ObjectTable.oco(key) as GraphicsContainer;
		this.kxm().psr(graphicsContainer);
	}

	/// <summary>
	/// The fill mode comes from bit 0x2000 of the flags and the brush from an inline color or a
	/// table id, followed by tension, count and points.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = this.GetFillMode(flags);
		int offset = 0;
		Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
		float tension = this.__n5feceb66ffc86f38d952786c(data, offset, GraphicsBase.kxd);
		offset += GraphicsBase.kxd;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		int size = this.GetCoordinateSize(flags);
		PointF[] points = this.ReadPoints(data, ref offset, count, size);
		this.kxm().psr(brush, points, fillMode, tension);
	}

	/// <summary>
	/// The brush comes first, then one rectangle at the flagged coordinate size.
	/// </summary>
	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		int offset = 0;
		Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
		int size = this.GetCoordinateSize(flags);
		RectangleF rectangle = this.ReadRectangle(data, ref offset, size);
		this.kxm().psr(brush, rectangle);
	}

	/// <summary>
	/// The brush is read before the path check, so an inline color is decoded even when the path id
	/// does not resolve.
	/// </summary>
	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		GraphicsPath graphicsPath = this.ObjectTable.ocn(this.GetObjectId(flags)) as GraphicsPath;
		int offset = 0;
		Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
		if (graphicsPath == null)
		{
			return;
		}
		this.kxm().psr(brush, graphicsPath);
	}

	/// <summary>
	/// The four rectangle values are passed to the target as separate numbers rather than as a
	/// RectangleF.
	/// </summary>
	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		int offset = 0;
		Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
		int size = GraphicsBase.kxd;
		float startAngle = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float sweepAngle = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		size = this.GetCoordinateSize(flags);
		RectangleF rectangle = this.ReadRectangle(data, ref offset, size);
		this.kxm().psr(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// Reads a count, then count points, and fills the polygon with the brush.
	/// </summary>
	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		int offset = 0;
		Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
		int size = GraphicsBase.kxb;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		PointF[] points = this.ReadPoints(data, ref offset, count, size);
		this.kxm().psr(brush, points);
	}

	/// <summary>
	/// The first FillRects records whose brush is not a SolidBrush, or whose color has any channel
	/// at 255, ends the pending background state and is dropped; an opaque white fill, for example,
	/// is skipped. A solid color with every channel below 255 is drawn and leaves the state pending
	/// for the next FillRects.
	/// </summary>
	private void FillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		int offset = 0;
		Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
		int size = GraphicsBase.kxb;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = this.GetCoordinateSize(flags);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			RectangleF item = this.ReadRectangle(data, ref offset, size);
			rects[i] = item;
		}
		if (this.isBackgroundFillPending)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null || solidBrush.Color.A == 255 || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				this.isBackgroundFillPending = false;
				return;
			}
		}
		this.kxm().psr(brush, rects);
	}

	/// <summary>
	/// The brush comes from the payload and the region from the id in the flags; a missing region
	/// drops the record.
	/// </summary>
	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		int offset = 0;
		Brush brush = this.ReadBrushOrColor(data, ref offset, flags);
		Region region = this.ObjectTable.ocn(this.GetObjectId(flags)) as Region;
		if (region == null)
		{
			return;
		}
		this.kxm().psr(brush, region);
	}

	/// <summary>
	/// Reads six matrix elements at kxd size; flag bit 0x2000 selects Append, otherwise Prepend.
	/// </summary>
	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		int size = GraphicsBase.kxd;
		Matrix matrix = this.ReadMatrix(data, ref offset, size);
		MatrixOrder order = this.GetMatrixOrder(flags);
		this.kxm().psr(matrix, order);
	}

	/// <summary>
	/// Builds one graphics object and stores it under the low byte of the flags. Example: flags
	/// 0x0203 give type bits 0x0200 and id 3. Types without a case, and readers that return null,
	/// leave the table unchanged.
	/// </summary>
	private void ReadObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		ObjectType type = (ObjectType)(flags & 65280);
		int id = this.GetObjectId(flags);
		int offset = 0;
		object obj = null;
		switch (type)
		{
			case ObjectType.Brush:
				obj = this.ReadBrush(data, ref offset);
				break;
			case ObjectType.Pen:
				obj = this.ReadPen(data, ref offset);
				break;
			case ObjectType.Path:
				obj = this.ReadPath(data, ref offset);
				break;
			case ObjectType.Region:
				obj = this.ReadRegion(data, ref offset);
				break;
			case ObjectType.Image:
				obj = this.ReadImage(data, ref offset);
				break;
			case ObjectType.Font:
				obj = this.ReadFont(data, ref offset);
				break;
			case ObjectType.StringFormat:
				obj = this.ReadStringFormat(data, ref offset);
				break;
		}
		if (obj != null)
		{
			this.ObjectTable.ocm(id, obj);
		}
	}

	/// <summary>
	/// Two kxd-sized offsets move the clip.
	/// </summary>
	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		int offset = 0;
		int size = GraphicsBase.kxd;
		float dx = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float dy = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		this.kxm().psr(dx, dy);
	}

	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		this.kxm().ptt();
	}

	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		this.kxm().ptu();
	}

	/// <summary>
	/// Looks up the state that Save filed under the same id and hands it to the target.
	/// </summary>
	private void Restore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		int key = BitConverter.ToInt32(data, 0);
		GraphicsState gstate = this.ObjectTable.oco(key) as GraphicsState;
		this.kxm().psr(gstate);
	}

	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		int offset = 0;
		int size = GraphicsBase.kxd;
		float angle = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		MatrixOrder order = this.GetMatrixOrder(flags);
		this.kxm().psr(angle, order);
	}

	/// <summary>
	/// Stores the state returned by kxm().ptv() under the payload id, for a later Restore.
	/// </summary>
	private void Save(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		int key = BitConverter.ToInt32(data, 0);
		this.ObjectTable.__n6b86b273ff34fce19d6b804e(key, this.kxm().ptv());
	}

	/// <summary>
	/// Two kxd-sized factors and the order from flag bit 0x2000 go to the target.
	/// </summary>
	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		int offset = 0;
		int size = GraphicsBase.kxd;
		float sx = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float sy = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		MatrixOrder order = this.GetMatrixOrder(flags);
		this.kxm().psw(sx, sy, order);
	}

	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
	}

	/// <summary>
	/// The combine mode comes from bits 8 to 15 of the flags and the path from the low byte; the
	/// path is disposed in the finally block once it has been passed on.
	/// </summary>
	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		CombineMode combineMode = this.GetCombineMode(flags);
		GraphicsPath graphicsPath = this.ObjectTable.ocn(this.GetObjectId(flags)) as GraphicsPath;
		try
		{
			if (graphicsPath != null)
			{
				this.kxm().psr(graphicsPath, combineMode);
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
	/// The clip rectangle is always read at kxd size, whatever the compressed-coordinates flag
	/// says.
	/// </summary>
	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		int offset = 0;
		int size = GraphicsBase.kxd;
		RectangleF rect = this.ReadRectangle(data, ref offset, size);
		CombineMode combineMode = this.GetCombineMode(flags);
		this.kxm().psr(rect, combineMode);
	}

	/// <summary>
	/// A region that is empty for the graphics returned by ObjectTable.ocl() is not passed to the
	/// target.
	/// </summary>
	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		CombineMode combineMode = this.GetCombineMode(flags);
		Region region = this.ObjectTable.ocn(this.GetObjectId(flags)) as Region;
		if (region == null)
		{
			return;
		}
		if (!region.IsEmpty(this.ObjectTable.ocl()))
		{
			this.kxm().psr(region, combineMode);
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
	/// flags carries the unit and the payload a float scale. World units are ignored, Point stays
	/// Point and every other unit becomes Pixel, and the scale multiplies the current kxm().ptf()
	/// value. Example: Inch with scale 2 sets Pixel and doubles ptf().
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		GraphicsUnit graphicsUnit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (graphicsUnit != GraphicsUnit.World)
		{
			GraphicsUnit graphicsUnit2 = (graphicsUnit == GraphicsUnit.Point) ? graphicsUnit : GraphicsUnit.Pixel;
			this.kxm().psw(graphicsUnit2);
			this.kxm().psr(this.kxm().ptf() * scale);
		}
	}

	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// Two int coordinates form the rendering origin.
	/// </summary>
	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		int offset = 0;
		int size = GraphicsBase.kxb;
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		Point renderingOrigin = new Point(x, y);
		this.kxm().psr(renderingOrigin);
	}

	private void SetTextContrast(int flags)
	{
	}

	/// <summary>
	/// The hint is the flags value itself; the payload is not read.
	/// </summary>
	private void SetTextRenderingHint(int flags)
	{
		TextRenderingHint textRenderingHint = (TextRenderingHint)flags;
		this.kxm().ptb().TextRenderingHint = textRenderingHint;
	}

	/// <summary>
	/// Has no null check of its own; ReadMatrix throws ArgumentNullException on a null payload
	/// instead.
	/// </summary>
	private void SetWorldTransform(byte[] data)
	{
		int offset = 0;
		int size = GraphicsBase.kxd;
		Matrix matrix = this.ReadMatrix(data, ref offset, size);
		this.kxm().psw(matrix);
	}

	/// <summary>
	/// Two kxd-sized distances and the order from flag bit 0x2000 go to the target.
	/// </summary>
	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		int offset = 0;
		int size = GraphicsBase.kxd;
		float dx = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float dy = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		MatrixOrder order = this.GetMatrixOrder(flags);
		this.kxm().psr(dx, dy, order);
	}

	/// <summary>
	/// Decodes a pen record: the version, a skipped field, the optional-data flags, another skipped
	/// field and the width, then each optional field present in the flags in a fixed order, and
	/// finally the brush. Reading an optional field out of this order would misalign every field
	/// after it.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		// Cleared first so that this.path only ever holds the end cap of the pen being read.
		this.path = null;
		int version = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		offset += GraphicsBase.kxb;
		int size = GraphicsBase.kxd;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		offset += GraphicsBase.kxb;
		float penWidth = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		// The color is left empty because the brush read at the end supplies the paint.
		Pen pen = new Pen(Color.Empty, penWidth);
		if ((penFlags & PenFlags.Transform) != 0)
		{
			Matrix matrix = this.ReadMatrix(data, ref offset, GraphicsBase.kxd);
			pen.Transform = matrix;
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			LineCap startCap = (LineCap)BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			pen.StartCap = startCap;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			pen.EndCap = endCap;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			LineJoin lineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			pen.LineJoin = lineJoin;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, offset);
			offset += GraphicsBase.kxd;
			pen.MiterLimit = miterLimit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			pen.DashStyle = dashStyle;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			pen.DashCap = dashCap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, offset);
			offset += GraphicsBase.kxd;
			pen.DashOffset = dashOffset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			float[] dashPattern = this.ReadFloatArray(data, ref offset, GraphicsBase.kxd);
			pen.DashPattern = dashPattern;
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			pen.Alignment = alignment;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			float[] compoundArray = this.ReadFloatArray(data, ref offset, GraphicsBase.kxd);
			pen.CompoundArray = compoundArray;
		}
		// The custom start cap is skipped as a whole using its size field.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			offset += capSize;
		}
		// After four fields the cap type is read. The reader then steps forward one int at a time
		// until it finds a value equal to the pen's version, and the cap outline follows that
		// marker.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			offset += GraphicsBase.kxb;
			offset += GraphicsBase.kxb;
			offset += GraphicsBase.kxb;
			LineCap customEndCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker = 0;
			do
			{
				offset += GraphicsBase.kxb;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);
			// penFlags also sets the coordinate size of the cap points through GetCoordinateSize.
			GraphicsPath capPath = this.ReadCustomLineCapPath(data, ref offset, (int)penFlags);
			this.path = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = penWidth;
			pen.EndCap = customEndCap;
		}
		Brush brush = this.ReadBrush(data, ref offset);
		// The brush is the last part of the pen data, so every optional field must have been
		// consumed before this read.
		pen.Brush = brush;
		return pen;
	}

	/// <summary>
	/// Skips one field, reads the point count, skips another, then reads the points and one type
	/// byte per point.
	/// </summary>
	private GraphicsPath ReadCustomLineCapPath(byte[] data, ref int offset, int flags)
	{
		offset += GraphicsBase.kxb;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		PointF[] points = this.ReadPoints(data, ref offset, count, this.GetCoordinateSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		GraphicsPath graphicsPath = new GraphicsPath(points, types);
		offset += count;
		return graphicsPath;
	}

	/// <summary>
	/// Returns null for a zero format. Bitmaps with width, height and stride all non-zero are
	/// copied as raw pixels. Other bitmaps take the rest of the payload, and metafiles take a
	/// length field, as encoded data for Image.FromStream.
	/// </summary>
	private Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		offset += GraphicsBase.kxb;
		int size = GraphicsBase.kxb;
		Image image = null;
		int formatValue = BitConverter.ToInt32(data, offset);
		offset += size;
		ObjectImageFormat imageFormat = (ObjectImageFormat)formatValue;
		if ((int)imageFormat == 0)
		{
			return image;
		}
		bool isPixelData = false;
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
			// A zero width, height or stride marks the data as encoded rather than raw pixels.
			isPixelData = width != 0 && height != 0 && stride != 0;
			offset += GraphicsBase.kxb;
			if (isPixelData)
			{
				length = stride * height;
				byte[] pixels = new byte[length];
				Array.Copy(data, offset, pixels, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				IntPtr scan0 = bitmapData.Scan0;
				// Never copies more than the locked buffer holds. Example: a stride of 12 and a
				// height of 10 give 120 bytes; a locked stride of 16 allows up to 160, so all 120
				// are copied.
				int copyLength = (int)Math.Min((long)length, (long)Math.Abs(bitmapData.Stride) * height);
				Marshal.Copy(pixels, 0, scan0, copyLength);
				bitmap.UnlockBits(bitmapData);
				image = bitmap;
			}
			else
			{
				length = data.Length - offset;
			}
		}
		else if (imageFormat == ObjectImageFormat.Metafile)
		{
			offset += GraphicsBase.kxb;
			// Metafile data skips one field, then a length field gives the size of the embedded
			// file.
			length = BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
		}
		if (!isPixelData)
		{
			// The stream is left open, as Image.FromStream requires its stream to stay open for
			// the image's lifetime.
			MemoryStream memoryStream = new MemoryStream(data, offset, length);
			image = Image.FromStream(memoryStream);
		}
		return image;
	}

	/// <summary>
	/// Reads the version, point count and path flags, then the points at the size set by the path
	/// flags and one type byte per point, padded to a four-byte boundary. Example: 5 points leave 5
	/// type bytes, so 3 padding bytes are skipped. A count of zero gives an empty path; the fill
	/// mode is set either way.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		offset += GraphicsBase.kxb;
		GraphicsPath graphicsPath;
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		FillMode fillMode = this.GetFillMode(pathFlags);
		if (count > 0)
		{
			int size = this.GetCoordinateSize(pathFlags);
			PointF[] points = this.ReadPoints(data, ref offset, count, size);
			byte[] types = new byte[count];
			Array.Copy(data, offset, types, 0, count);
			graphicsPath = new GraphicsPath(points, types);
			offset += count;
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
	/// Reads the node count and halves it to get the number of combine steps, storing the modes in
	/// reverse order. The first node seeds the region, and each later node is merged in with the
	/// next mode. Example: a count of 4 gives 2 modes, and the first one read lands at index 1.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		Region region = null;
		offset += GraphicsBase.kxb;
		int size = GraphicsBase.kxb;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		count /= 2;
		CombineMode[] combineModes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			CombineMode combineMode = (CombineMode)BitConverter.ToInt32(data, offset);
			offset += size;
			combineModes[combineModes.Length - 1 - i] = combineMode;
		}
		region = this.ReadRegionNode(data, ref offset, size);
		// If the payload ends after the first node, or there are no modes, the first node is the
		// result.
		if (offset >= data.Length || combineModes.Length <= 0)
		{
			return region;
		}
		for (int j = 0; j < combineModes.Length; j++)
		{
			if (offset >= data.Length)
			{
				break;
			}
			CombineMode mode = combineModes[j];
			Region child = this.ReadRegionNode(data, ref offset, size);
			region = this.CombineRegion(region, child, mode);
		}
		return region;
	}

	/// <summary>
	/// The size is divided by kxm().ptf(). The family name length counts UTF-16 units, so it is
	/// doubled by the shift to get bytes.
	/// </summary>
	private Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		offset += GraphicsBase.kxb;
		int size = GraphicsBase.kxd;
		float emSize = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		emSize /= this.kxm().ptf();
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		offset += GraphicsBase.kxb;
		int length = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		int byteCount = length << 1;
		char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, emSize, style, unit);
	}

	/// <summary>
	/// Fields are read in record order: flags, a skipped field, alignment, line alignment, digit
	/// substitution with the language in the low 16 bits, first tab offset, hotkey prefix, 12
	/// skipped bytes and trimming. Then come the counts of tab stops and character ranges, followed
	/// by their data.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		offset += GraphicsBase.kxb;
		int size = GraphicsBase.kxb;
		int value = BitConverter.ToInt32(data, offset);
		offset += size;
		StringFormatFlags formatFlags = (StringFormatFlags)value;
		StringFormat stringFormat = new StringFormat(formatFlags);
		offset += size;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		stringFormat.Alignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		stringFormat.LineAlignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)value;
		int language = BitConverter.ToInt32(data, offset) & 65535;
		offset += size;
		stringFormat.SetDigitSubstitution(language, digitSubstitute);
		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += GraphicsBase.kxd;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		stringFormat.HotkeyPrefix = (HotkeyPrefix)value;
		offset += 12;
		value = BitConverter.ToInt32(data, offset);
		offset += size;
		stringFormat.Trimming = (StringTrimming)value;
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
				offset += GraphicsBase.kxd;
			}
			stringFormat.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int j = 0; j < rangeCount; j++)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += GraphicsBase.kxb;
				int last = BitConverter.ToInt32(data, offset);
				offset += GraphicsBase.kxb;
				// Ranges are stored as first and last, so the length is their difference; 3 and 7
				// give a range starting at 3 with length 4.
				ranges[j] = new CharacterRange(first, last - first);
			}
			stringFormat.SetMeasurableCharacterRanges(ranges);
		}
		return stringFormat;
	}

	/// <summary>
	/// Skips the version, reads the type and decodes the type-specific data; an unknown type
	/// returns null.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset)
	{
		offset += GraphicsBase.kxb;
		BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		Brush brush = null;
		switch (brushType)
		{
			case BrushType.SolidBrush:
			{
				Color color = this.ReadColor(data, ref offset);
				brush = new SolidBrush(color);
				break;
			}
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

	/// <summary>
	/// The hatch style is followed by the foreground color and then the background color.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int size = GraphicsBase.kxb;
		HatchStyle hatchStyle = (HatchStyle)BitConverter.ToInt32(data, offset);
		offset += size;
		Color foreColor = this.ReadColor(data, ref offset);
		Color backColor = this.ReadColor(data, ref offset);
		return new HatchBrush(hatchStyle, foreColor, backColor);
	}

	/// <summary>
	/// Reads four colors but builds the brush from the first two at angle 0. The optional parts
	/// follow in this order: transform (bit 2), blend (bit 8), color blend (bit 4, only if bytes
	/// remain); bit 128 turns gamma correction on. A default Blend is set first, so a brush without
	/// blend data still has one.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		int colorCount = 4;
		GradientBrushFlags brushFlags = this.ReadGradientBrushFlags(data, ref offset);
		WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
		int size = GraphicsBase.kxd;
		RectangleF rect = this.ReadRectangle(data, ref offset, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			Color color = this.ReadColor(data, ref offset);
			colors[i] = color;
		}
		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		Blend defaultBlend = new Blend();
		brush.Blend = defaultBlend;
		brush.WrapMode = wrapMode;
		if (((int)brushFlags & 2) > 0)
		{
			Matrix matrix = this.ReadMatrix(data, ref offset, size);
			brush.Transform = matrix;
		}
		if (((int)brushFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			offset = this.ReadBlend(data, offset, GraphicsBase.kxd, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		// The offset check stops a color blend flag at the very end of the payload from reading
		// past it.
		if (((int)brushFlags & 4) > 0 && offset < data.Length)
		{
			ColorBlend colorBlend = this.ReadColorBlend(data, ref offset, GraphicsBase.kxd);
			brush.InterpolationColors = colorBlend;
		}
		brush.GammaCorrection = ((int)brushFlags & 128) > 0;
		return brush;
	}

	/// <summary>
	/// Builds the brush from the boundary path's points, then applies the center color and point,
	/// the surround colors, and the optional transform, blend, color blend and focus scales in the
	/// order the flags list them.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		GradientBrushFlags brushFlags = this.ReadGradientBrushFlags(data, ref offset);
		WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
		Color centerColor = this.ReadColor(data, ref offset);
		PointF centerPoint = this.ReadPoint(data, ref offset, GraphicsBase.kxd);
		int colorCount = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		Color[] surroundColors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			Color color = this.ReadColor(data, ref offset);
			surroundColors[i] = color;
		}
		BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		GraphicsPath boundaryPath = this.ReadPath(data, ref offset);
		PathGradientBrush brush = new PathGradientBrush(boundaryPath.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		Blend defaultBlend = new Blend();
		brush.Blend = defaultBlend;
		if ((brushFlags & GradientBrushFlags.Matrix) != 0)
		{
			Matrix matrix = this.ReadMatrix(data, ref offset, GraphicsBase.kxd);
			brush.Transform = matrix;
		}
		if ((brushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = this.ReadBlend(data, offset, GraphicsBase.kxd, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			ColorBlend colorBlend = this.ReadColorBlend(data, ref offset, GraphicsBase.kxd);
			brush.InterpolationColors = colorBlend;
		}
		if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			offset += GraphicsBase.kxb;
			PointF focusScales = this.ReadPoint(data, ref offset, GraphicsBase.kxd);
			brush.FocusScales = focusScales;
		}
		return brush;
	}

	/// <summary>
	/// When flag bit 2 is set, the transform comes before the image data in the payload but is
	/// applied only after the brush exists.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		int brushFlags = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = this.ReadWrapMode(data, ref offset);
		Matrix matrix = null;
		if (hasTransform)
		{
			matrix = this.ReadMatrix(data, ref offset, GraphicsBase.kxd);
		}
		Image image = this.ReadImage(data, ref offset);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = matrix;
		}
		return brush;
	}

	/// <summary>
	/// Flag 0x4000 selects the compressed coordinate size kxc; otherwise kxd is used.
	/// </summary>
	private int GetCoordinateSize(int flags)
	{
		if ((flags & 16384) != 0)
		{
			return GraphicsBase.kxc;
		}
		return GraphicsBase.kxd;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientBrushFlags(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Returns the new offset instead of advancing a ref parameter. Positions and factors are
	/// sorted together by position; for example, positions 1, 0 with factors 0.2, 0.8 become 0, 1
	/// with 0.8, 0.2.
	/// </summary>
	private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
	{
		int position = offset;
		int count = BitConverter.ToInt32(data, position);
		position += GraphicsBase.kxb;
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = this.__n5feceb66ffc86f38d952786c(data, position, GraphicsBase.kxd);
			position += GraphicsBase.kxd;
		}
		for (int j = 0; j < count; j++)
		{
			factors[j] = this.__n5feceb66ffc86f38d952786c(data, position, GraphicsBase.kxd);
			position += GraphicsBase.kxd;
		}
		Array.Sort<float, float>(positions, factors);
		return position;
	}

	/// <summary>
	/// Reads count positions, then count colors, and sorts both by position before building the
	/// blend.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			float position = this.__n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
			positions[i] = position;
		}
		Color[] colors = new Color[count];
		for (int j = 0; j < count; j++)
		{
			Color color = this.ReadColor(data, ref offset);
			colors[j] = color;
		}
		ColorBlend colorBlend = new ColorBlend(count);
		Array.Sort<float, Color>(positions, colors);
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;
		return colorBlend;
	}

	/// <summary>
	/// Reads count consecutive points, each with two coordinates of the given size.
	/// </summary>
	private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
	{
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = this.ReadPoint(data, ref offset, size);
		}
		return points;
	}

	private PointF ReadPoint(byte[] data, ref int offset, int size)
	{
		float x = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float y = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		return new PointF(x, y);
	}

	/// <summary>
	/// Reads x, y, width and height in that order, each of the given size.
	/// </summary>
	private RectangleF ReadRectangle(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		float x = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float y = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float width = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		float height = this.__n5feceb66ffc86f38d952786c(data, offset, size);
		offset += size;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Reads the int at offset without advancing it, despite the ref parameter.
	/// </summary>
	private int PeekInt32(byte[] data, ref int offset)
	{
		return BitConverter.ToInt32(data, offset);
	}

	/// <summary>
	/// Colors are stored as blue, green, red and alpha bytes. The hex bytes 10 20 30 FF give an
	/// opaque color with red 0x30, green 0x20 and blue 0x10.
	/// </summary>
	private Color ReadColor(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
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
	/// Six elements in the order m11, m12, m21, m22, dx, dy, which matches the Matrix constructor.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			float element = this.__n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
			elements[i] = element;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	/// <summary>
	/// Takes bits 8 to 15 of the flags; for example, 0x0105 gives mode 1, Intersect, and leaves id
	/// 5 in the low byte.
	/// </summary>
	private CombineMode GetCombineMode(int flags)
	{
		int value = flags >> 8 & 255;
		return (CombineMode)value;
	}

	/// <summary>
	/// Bit 0x2000 set gives Append; flags of 0 give Prepend.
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
	/// Reads a count prefix, then that many values of the given size.
	/// </summary>
	private float[] ReadFloatArray(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		int count = BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			float value = this.__n5feceb66ffc86f38d952786c(data, offset, size);
			offset += size;
			values[i] = value;
		}
		return values;
	}

	/// <summary>
	/// Skips one int before the path, and ReadPath then skips its own version field.
	/// </summary>
	private GraphicsPath ReadPathObject(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		return this.ReadPath(data, ref offset);
	}

	/// <summary>
	/// Unknown init states return null, which CombineRegion rejects with an exception.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		Region region = null;
		ObjectRegionInitState initState = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
		offset += GraphicsBase.kxb;
		switch (initState)
		{
			case ObjectRegionInitState.Rectangle:
			{
				RectangleF rect = this.ReadRectangle(data, ref offset, size);
				region = new Region(rect);
				break;
			}
			case ObjectRegionInitState.GraphpicsPath:
			{
				GraphicsPath graphicsPath = this.ReadPathObject(data, ref offset, size);
				if (graphicsPath != null)
				{
					region = new Region(graphicsPath);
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
	/// Replace returns a clone of other; every other mode changes region in place and returns it.
	/// </summary>
	private Region CombineRegion(Region region, Region other, CombineMode combineMode)
	{
		if (region == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		if (other == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		switch (combineMode)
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

	/// <summary>
	/// The low byte of the flags; for example, 0x8203 gives 3.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 255;
	}

	/// <summary>
	/// Bit 0x8000 means the payload holds an inline color instead of a brush id.
	/// </summary>
	private bool IsColorSpecified(int flags)
	{
		return (flags & 32768) > 0;
	}

	/// <summary>
	/// Uses the same bit 0x2000 as GetMatrixOrder: set gives Winding, clear gives Alternate.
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
	/// With an inline color, a new SolidBrush is returned and the caller owns it; otherwise the
	/// brush comes from the table by id and the offset moves past the id.
	/// </summary>
	private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags)
	{
		Brush brush = null;
		if (this.IsColorSpecified(flags))
		{
			Color color = this.ReadColor(data, ref offset);
			brush = new SolidBrush(color);
		}
		else
		{
			int key = BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			brush = this.ObjectTable.ocm(key);
		}
		return brush;
	}

	/// <summary>
	/// Same as the overload above, and it also reports whether the brush was created here so the
	/// caller can dispose it.
	/// </summary>
	private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags, out bool isSolidColor)
	{
		Brush brush = null;
		if (this.IsColorSpecified(flags))
		{
			Color color = this.ReadColor(data, ref offset);
			brush = new SolidBrush(color);
			isSolidColor = true;
		}
		else
		{
			int key = BitConverter.ToInt32(data, offset);
			offset += GraphicsBase.kxb;
			brush = this.ObjectTable.ocm(key);
			isSolidColor = false;
		}
		return brush;
	}

	/// <summary>
	/// Four int fields read in the order x, y, width, height.
	/// </summary>
	private Rectangle ReadRectangleInt(byte[] data, ref int offset)
	{
		int size = GraphicsBase.kxb;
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
	/// A GetDC record in a file that is not EmfPlusDual turns pass-through on and returns. While
	/// pass-through is on, record types 1 to 122 are played with PlayRecord, and the first record
	/// of any other type turns it off.
	/// </summary>
	private void HandleEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && this.RecordType() != MetafileType.EmfPlusDual)
		{
			this.isPlayMetafileEvents = true;
			return;
		}
		if (!this.isPlayMetafileEvents)
		{
			return;
		}
		// 1 to 122 is the range of classic EMF record types as numbered in EmfPlusRecordType.
		bool isEmfRecord = (int)recordType >= 1 && (int)recordType <= 122;
		if (isEmfRecord)
		{
			this.PlayRecord(recordType, flags, dataSize, data, callbackData);
			return;
		}
		this.isPlayMetafileEvents = false;
	}

	/// <summary>
	/// Only NaN counts as invalid; zero, negative and infinite sizes all pass.
	/// </summary>
	private bool IsValidRectangle(RectangleF rectangle)
	{
		if (float.IsNaN(rectangle.X) || float.IsNaN(rectangle.Y) || float.IsNaN(rectangle.Width))
		{
			return false;
		}
		return !float.IsNaN(rectangle.Height);
	}

	/// <summary>
	/// Re-encodes non-PNG bitmaps at quality 100 with the encoder whose MIME type matches the
	/// stored name. Returns null for a null image, a non-bitmap, a PNG bitmap, a missing encoder or
	/// a failed save, and callers then draw the original image.
	/// </summary>
	private MemoryStream EncodeImage(Image image)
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
		ImageCodecInfo imageCodecInfo = null;
		foreach (ImageCodecInfo codec in imageEncoders)
		{
			if (codec.MimeType == PdfNamedAction.b("", 14))
			{
				imageCodecInfo = codec;
				break;
			}
		}
		if (imageCodecInfo == null)
		{
			memoryStream.Dispose();
			return null;
		}
		try
		{
			try
			{
				image.Save(memoryStream, imageCodecInfo, encoderParameters);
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
	/// Checks for any character in the Unicode Devanagari block, U+0900 to U+097F.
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

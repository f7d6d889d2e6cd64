/*
 * Plays EMF+ records from a GDI+ metafile enumeration onto the target returned by phd().
 * GetEnumerateProc returns PlayRecord as the enumeration callback, and PlayRecord copies each
 * record's bytes and dispatches on its type to a handler that parses fields at fixed offsets with
 * the Read helpers and then calls phd(). Object records store pens, brushes, paths, regions,
 * images, fonts and string formats in the lazily created Objects table under the id in the low
 * byte of flags, and later drawing and clipping records fetch them from there by the same id. Save
 * and BeginContainer records file states in that table under stack indices, where Restore and
 * EndContainer look them up. The EMF header has to come before drawing, because ProcessEmfHeader
 * sets the path transform and initialises the target, and an end-of-file record releases it. The
 * fields yza, yzb and yzc carry state from one record to the next: GetDC pass-through, a pen's
 * custom end cap, and the first-fill check.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

internal partial class MetafileRenderer : MetafilePlayer
{
	/// <summary>
	/// Returns yyz, the MetafileType given to the first constructor; PlayEmfRecord compares it with
	/// EmfPlusDual. The FontResolver constructor does not assign it.
	/// </summary>
	public override MetafileType __n6b51d431df5d7f141cbececc()
	{
		return yyz;
	}

	/// <summary>
	/// Creates the ObjectTable2 on first use, so handlers can call it before any object record has
	/// been read; after Dispose2 nulls yyw, the next access builds a fresh, empty table.
	/// </summary>
	private ObjectTable2 Objects
	{
		get
		{
			if (yyw == null)
			{
				yyw = new ObjectTable2();
			}
			return yyw;
		}
	}

	/// <summary>
	/// Both constructors set yzc so that FillRects checks its fills until one fails, and build one
	/// PdfUnitConvertor from the width of A_1 and one from its height.
	/// </summary>
	public MetafileRenderer(MetafileType A_0, SizeF A_1)
		: base(A_1)
	{
		yzc = true;
		yyz = A_0;
		yyx = new PdfUnitConvertor(A_1.Width);
		yyy = new PdfUnitConvertor(A_1.Height);
	}

	public MetafileRenderer(FontResolver A_0, SizeF A_1)
		: base(A_0)
	{
		yzc = true;
		yyx = new PdfUnitConvertor(A_1.Width);
		yyy = new PdfUnitConvertor(A_1.Height);
	}

	/// <summary>
	/// Disposes the base first, then the object table and the custom end-cap path held in yzb; both
	/// fields are nulled, so a second call does nothing more for them.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (yyw != null)
		{
			yyw.Dispose();
			yyw = null;
		}
		if (yzb != null)
		{
			yzb.Dispose();
			yzb = null;
		}
	}

	/// <summary>
	/// The returned delegate makes every record of the metafile pass through PlayRecord, in the
	/// order the enumeration delivers them.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(PlayRecord);
	}

	/// <summary>
	/// Copies the unmanaged record bytes into a managed buffer that all handlers parse by offset;
	/// when data is IntPtr.Zero the buffer stays zero-filled at length dataSize. PlayEmfRecord runs
	/// before the dispatch for every record, whatever its type.
	/// </summary>
	private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
	{
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, buffer, 0, dataSize);
		}
		PlayEmfRecord(recordType, flags, dataSize, data, callback);
		// Any exception from a handler is swallowed and true is still returned, including the one
		// thrown from the default branch, so one malformed record never stops the enumeration.
		try
		{
			// The two plain EMF record types are tested before the switch: the EMF header sets up
			// the path transform and initialises the target, and the EMF end-of-file record
			// releases it, as the EMF+ EndOfFile case also does.
			if (recordType == EmfPlusRecordType.EmfHeader)
			{
				ProcessEmfHeader(buffer);
			}
			else if (recordType == EmfPlusRecordType.EmfEof)
			{
				ReleaseGraphics();
			}
			else
			{
				switch (recordType)
				{
				// The EMF+ header handler ignores the buffer and flags and only forwards the unit
				// and scale values held elsewhere.
				case EmfPlusRecordType.Header:
					ProcessHeader(buffer, flags);
					break;
				case EmfPlusRecordType.EndOfFile:
					ReleaseGraphics();
					break;
				// Object records fill the table that later records read from, so an Object record
				// has to come before any draw that uses its id.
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
				// The page transform is applied only while phd().wwz() returns false, and
				// phd().wwn(true) is called just before it is applied.
				case EmfPlusRecordType.SetPageTransform:
					if (!phd().wwz())
					{
						phd().wwn(true);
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
				// These listed types and every unlisted one go to the __n6b51d431df5d7f141cbececc
				// overload with the raw record; a false result raises an exception that the catch
				// below absorbs.
				case EmfPlusRecordType.Comment:
				case EmfPlusRecordType.GetDC:
				case EmfPlusRecordType.MultiFormatStart:
				case EmfPlusRecordType.MultiFormatSection:
				case EmfPlusRecordType.MultiFormatEnd:
				default:
					if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callback))
					{
						throw new Exception(PdfNamedAction.b("", 16));
					}
					break;
				}
			}
		}
		catch
		{
		}
		return true;
	}

	/// <summary>
	/// Both arguments are ignored: phk() is forwarded to phd().wwn unless it is
	/// GraphicsUnit.Display, and phi() to phd().wwj unless it is exactly 1.
	/// </summary>
	private void ProcessHeader(byte[] data, int flags)
	{
		if (phk() != GraphicsUnit.Display)
		{
			phd().wwn(phk());
		}
		if (phi() != 1f)
		{
			phd().wwj(phi());
		}
	}

	/// <summary>
	/// Reads two integer rectangles from the start of the header and keeps the first as bounds. It
	/// then skips ten 32-bit values and derives a scale and translation that map bounds onto the
	/// target size. The target is initialised last.
	/// </summary>
	private void ProcessEmfHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		int intSize = ByteSizes.pgs;
		int offset = 0;
		Rectangle bounds = ReadRectangle(data, ref offset);
		ReadRectangle(data, ref offset);
		// These ten values are read only to move offset past them.
		for (int i = 0; i < 10; i++)
		{
			BitConverter.ToInt32(data, offset);
			offset += intSize;
		}
		PointF origin = bounds.Location;
		// A non-zero origin makes bounds one unit larger each way and moves it to (0,0); for
		// example, (10,5,100,50) becomes (0,0,101,51).
		if (origin != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}
		// The target size is bounds itself when phd().wxa() is true; otherwise it is the size of
		// phd().wwr().
		SizeF size = phd().wxa() ? (SizeF)bounds.Size : phd().wwr().Size;
		// The scale is target over bounds and stays exactly 1 when they match: a target width of
		// 100 against a bounds width of 200 gives 0.5.
		float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
		float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
		PointF translation = PointF.Empty;
		if (origin != PointF.Empty)
		{
			if (origin.X < 0f)
			{
				scaleX = size.Width + origin.X == bounds.Width ? 1f : (size.Width + origin.X) / bounds.Width;
			}
			if (origin.Y < 0f)
			{
				scaleY = size.Height + origin.Y == bounds.Height ? 1f : (size.Height + origin.Y) / bounds.Height;
			}
			// With origin (10,5) the translation is (-8,-3): the origin is undone and then shifted
			// by 2 on each axis.
			translation = new PointF(-origin.X + 2f, -origin.Y + 2f);
		}
		// The path transform is set only when both origin coordinates are non-negative, while
		// InitializeGraphics runs in every case.
		if (origin.X >= 0f && origin.Y >= 0f)
		{
			phd().InitPathTransform(translation, new SizeF(scaleX, scaleY));
		}
		InitializeGraphics();
	}

	private void InitializeGraphics()
	{
		phd().Initialize();
	}

	private void ReleaseGraphics()
	{
		phd().ReleaseGraphics();
	}

	/// <summary>
	/// Does nothing when phd().wxa() is true. Otherwise it reads the destination rectangle and then
	/// the source rectangle as pgu-sized values, and takes the whole flags value as the
	/// GraphicsUnit. It opens a container through phd().wwj and files it in Objects under the stack
	/// index that follows the rectangles.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (phd().wxa())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		int offset = 0;
		int size = ByteSizes.pgu;
		RectangleF destination = ReadRectangleF(data, ref offset, size);
		RectangleF source = ReadRectangleF(data, ref offset, size);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = phd().wwj(destination, source, unit);
		// PeekInt32 does not advance offset; nothing is read after the index.
		int stackIndex = PeekInt32(data, ref offset);
		Objects.__nd4735e3a265e16eee03f5971(stackIndex, container);
	}

	/// <summary>
	/// This record has no rectangles, so the stack index sits at offset 0; the container from
	/// phd().wxi() is stored under it for EndContainer to find.
	/// </summary>
	private void BeginContainerNoParams(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		GraphicsContainer container = phd().wxi();
		int offset = 0;
		int stackIndex = PeekInt32(data, ref offset);
		Objects.__nd4735e3a265e16eee03f5971(stackIndex, container);
	}

	/// <summary>
	/// The record holds a single colour at offset 0, in ReadColor's byte order.
	/// </summary>
	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		int offset = 0;
		Color color = ReadColor(data, ref offset);
		phd().wwj(color);
	}

	/// <summary>
	/// The pen comes from the object id in the low byte of flags, and a missing id or a non-Pen
	/// object drops the record. The angles are always pgu-sized, while the rectangle's coordinate
	/// size follows bit 0x4000 of flags through GetPointSize.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		Pen pen = Objects.uyz(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int size = ByteSizes.pgu;
		int offset = 0;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		phd().wwn(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// Reads a 32-bit point count and then that many points; ReadPoints throws before allocating if
	/// the count would run past the buffer.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		Pen pen = Objects.uyz(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = ByteSizes.pgs;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		phd().wwp(pen, points);
	}

	/// <summary>
	/// Reads the tension, a point count and the points, and always passes Winding fill mode
	/// whatever the flags hold.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = Objects.uyz(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.pgs);
		offset += ByteSizes.pgs;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		phd().wwj(pen, points, tension, fillMode);
	}

	/// <summary>
	/// The layout is tension, segment offset, one more value that is read and discarded, the count,
	/// and then the points. The segment offset is truncated to int. If the most recently read pen
	/// had a custom end cap, its path points from yzb are passed along.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		Pen pen = Objects.uyz(GetObjectId(flags)) as Pen;
		int offset = 0;
		float tension = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.pgs);
		offset += ByteSizes.pgs;
		float segmentOffset = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.pgs);
		offset += ByteSizes.pgs;
		__n4a44dc15364204a80fe80e90(data, offset, ByteSizes.pgs);
		offset += ByteSizes.pgs;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		PointF[] capPoints = null;
		if (yzb != null)
		{
			capPoints = yzb.PathPoints;
		}
		phd().wwj(pen, points, capPoints, (int)segmentOffset, 1, tension);
	}

	/// <summary>
	/// A missing or non-Pen object drops the record; the rectangle size follows GetPointSize.
	/// </summary>
	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		Pen pen = Objects.uyz(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		phd().wwj(pen, rect);
	}

	/// <summary>
	/// Reads the image attributes id, a GraphicsUnit, a pgu-sized source rectangle and a
	/// destination rectangle sized by GetPointSize.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		Image image = Objects.uyz(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = ByteSizes.pgs;
		int attributesId = BitConverter.ToInt32(data, offset);
		if (attributesId >= 0)
		{
			Objects.uyz(attributesId);
		}
		offset += size;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = ByteSizes.pgu;
		RectangleF source = ReadRectangleF(data, ref offset, size);
		size = GetPointSize(flags);
		RectangleF destination = ReadRectangleF(data, ref offset, size);
		// ImageToStream returns null for images it does not re-encode, and the original is then
		// drawn directly; otherwise the re-encoded copy is drawn.
		MemoryStream stream = ImageToStream(image);
		if (stream == null)
		{
			phd().wwj(image, destination, source, unit);
			return;
		}
		Image converted = Image.FromStream(stream);
		phd().wwj(converted, destination, source, unit);
		// converted is disposed before stream because an image made by Image.FromStream needs its
		// stream for as long as it lives.
		converted.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// Works like DrawImage, but takes a point list instead of a destination rectangle. Attributes
	/// are passed only when the id is non-negative and names an ImageAttributes object; otherwise
	/// null is passed.
	/// </summary>
	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Image image = Objects.uyz(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int offset = 0;
		int size = ByteSizes.pgs;
		int attributesId = BitConverter.ToInt32(data, offset);
		offset += size;
		ImageAttributes attributes = attributesId >= 0 ? Objects.uyz(attributesId) as ImageAttributes : null;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += size;
		size = ByteSizes.pgu;
		RectangleF source = ReadRectangleF(data, ref offset, size);
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		MemoryStream stream = ImageToStream(image);
		if (stream == null)
		{
			phd().DrawImageTransformed(image, points, source, unit, attributes);
			return;
		}
		Image converted = Image.FromStream(stream);
		phd().DrawImageTransformed(converted, points, source, unit, attributes);
		converted.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// Same layout as DrawBeziers, a count and then points; a missing pen drops the record.
	/// </summary>
	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		Pen pen = Objects.uyz(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = ByteSizes.pgs;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		phd().DrawLines(pen, points);
	}

	/// <summary>
	/// The pen id is the 32-bit value at offset 0 of the data, while the path id is in flags; if
	/// either object is missing, the record is dropped.
	/// </summary>
	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = Objects.uyz(penId) as Pen;
		GraphicsPath path = Objects.uyz(GetObjectId(flags)) as GraphicsPath;
		if (pen == null || path == null)
		{
			return;
		}
		phd().DrawPath2(pen, path);
	}

	/// <summary>
	/// Same layout as DrawArc: two pgu-sized angles, then a rectangle whose size follows
	/// GetPointSize.
	/// </summary>
	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		Pen pen = Objects.uyz(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = ByteSizes.pgu;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		phd().DrawPie2(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// CheckCount checks count rectangles of four coordinates each before the array is allocated,
	/// so a huge count throws instead of allocating.
	/// </summary>
	private void DrawRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		Pen pen = Objects.uyz(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int offset = 0;
		int size = ByteSizes.pgs;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		CheckCount(data, offset, count, 4L * size);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rects[i] = ReadRectangleF(data, ref offset, size);
		}
		phd().DrawRectangles(pen, rects);
	}

	/// <summary>
	/// Draws a text record, sometimes changing the font first. After the brush or colour come a
	/// format id, a character count, a pgu-sized layout rectangle and that many UTF-16 units. The
	/// font may be replaced when the text has non-ASCII characters the font cannot show, and again
	/// when its name matches the string from PdfNamedAction.b with argument 16. Cached private
	/// fonts in phd().wxd() are tried before the replacement font.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		int offset = 0;
		int floatSize = ByteSizes.pgu;
		bool useTextPath = false;
		Font font = Objects.uyx(GetObjectId(flags));
		bool brushCreated;
		Brush brush = ReadBrushOrColor(data, ref offset, flags, out brushCreated);
		// phd().wwp(false) resets the flag for each string; it becomes true only when a cached
		// private font is used.
		phd().wwp(false);
		int formatId = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		StringFormat format = formatId >= 0 ? Objects.uyz(formatId) as StringFormat : null;
		int length = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		RectangleF layout = ReadRectangleF(data, ref offset, floatSize);
		// length counts UTF-16 units, so length * 2 bytes are decoded: 5 characters take 10 bytes.
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, length * 2);
		string text = new string(chars);
		if (PdfStringObject.ContainsNonAsciiChars(text))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(font);
			// The font is changed here only when GetLineInFont reports that the PDF font cannot
			// render the text.
			if (!pdfFont.GetLineInFont(text))
			{
				// A right-to-left format always switches to the replacement font, and the layout
				// is moved so the two baselines line up.
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font original = font.Clone() as Font;
					font = new Font(PdfNamedAction.b("", 16), font.Size, font.Style);
					AdjustBaseline(original, font, ref layout);
					original.Dispose();
				}
				else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 16)))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string styledName = fontName + phd().GetFontStyleName(font.Style);
					// The key with the style suffix is tried before the plain family key, and the
					// first family of the matching private collection becomes the font.
					if (phd().wxd().Count > 0 && phd().wxd().ContainsKey(styledName))
					{
						CachedFontEntry entry = phd().wxd()[styledName];
						PrivateFontCollection collection = entry.ajfx();
						font = new Font(collection.Families[0], font.Size, font.Style);
						phd().wwp(true);
					}
					else if (phd().wxd().Count > 0 && phd().wxd().ContainsKey(fontName))
					{
						CachedFontEntry entry = phd().wxd()[fontName];
						PrivateFontCollection collection = entry.ajfx();
						font = new Font(collection.Families[0], font.Size, font.Style);
						phd().wwp(true);
					}
					else
					{
						Font original = font.Clone() as Font;
						font = new Font(PdfNamedAction.b("", 16), font.Size, font.Style);
						AdjustBaseline(original, font, ref layout);
						original.Dispose();
					}
				}
			}
			// Any character in U+0900–U+097F makes the text drawn as filled glyph outlines instead
			// of text.
			useTextPath = ContainsIndicChars(text);
		}
		if (font.Name.ToLower().Equals(PdfNamedAction.b("", 16)))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string styledName = fontName + phd().GetFontStyleName(font.Style);
			if (phd().wxd().Count > 0 && phd().wxd().ContainsKey(styledName))
			{
				CachedFontEntry entry = phd().wxd()[styledName];
				PrivateFontCollection collection = entry.ajfx();
				font = new Font(collection.Families[0], font.Size, font.Style);
				phd().wwp(true);
			}
			else if (phd().wxd().Count > 0 && phd().wxd().ContainsKey(fontName))
			{
				CachedFontEntry entry = phd().wxd()[fontName];
				PrivateFontCollection collection = entry.ajfx();
				font = new Font(collection.Families[0], font.Size, font.Style);
				phd().wwp(true);
			}
			else
			{
				using (Font original = font.Clone() as Font)
				{
					font = new Font(PdfNamedAction.b("", 16), font.Size, font.Style);
					AdjustBaseline(original, font, ref layout);
					SizeF originalSize = MeasureString2(text, original, null);
					SizeF size = MeasureString2(text, font, null);
					// Bold text in the replacement font shrinks in 0.01 steps until it is less
					// than 0.75 wider than the original: a width of 101.5 against 100 keeps
					// shrinking until the gap drops below 0.75.
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold && size.Width - originalSize.Width > 0.75)
					{
						float fontSize = font.Size;
						while (size.Width - originalSize.Width >= 0.75)
						{
							fontSize -= 0.01f;
							font = new Font(font.Name, fontSize, font.Style);
							size = MeasureString2(text, font, null);
						}
					}
				}
			}
		}
		// Path text is filled with the brush, and the temporary GraphicsPath is disposed straight
		// after.
		if (useTextPath)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layout, format);
			phd().FillPath(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && IsValidRect(layout))
		{
			phd().DrawText(text, font, brush, layout, format);
		}
		else if (font != null && IsValidRect(layout))
		{
			// A zero-size layout with a font of the matching name grows in 0.5 steps while the
			// original Height exceeds the PDF measurement. measured.Height - extra equals
			// font.Height before the loop, so with Height 20 and a PDF height of 18 the size grows
			// until the PDF height reaches 20.
			if (layout.Width == 0f && layout.Height == 0f && font.Name.ToLower().Equals(PdfNamedAction.b("", 16)))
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
							float fontSize = font.Size + 0.5f;
							font = new Font(font.Name, fontSize, font.Style);
							pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			phd().DrawText(text, font, brush, layout);
		}
		// Only a brush made here from an inline colour is disposed; brushes taken from the object
		// table stay with the table.
		if (brushCreated)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Measures the whole text as one character range, in points, on a 1x1 bitmap at 96 dpi inside
	/// an effectively unbounded layout rectangle. Null or empty text gives SizeF.Empty. A format
	/// passed in keeps the range set here, while one created here is disposed.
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
				// The leading offset X is counted on both sides: an X of 1.5 and a width of 40
				// give 43.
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
	/// Starts from a copy of GenericTypographic, adds MeasureTrailingSpaces so trailing spaces
	/// count toward the width, and adds NoClip.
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
	/// Moves layout by the original font's Height times Metrics.wyh over Metrics.wyq, minus the
	/// same product for the replacement. For example, 12 × 0.8 = 9.6 against 12 × 0.75 = 9 moves Y
	/// by 0.6.
	/// </summary>
	private void AdjustBaseline(Font original, Font replacement, ref RectangleF layout)
	{
		PdfFontBase originalFont = new PdfTrueTypeFont(original);
		PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
		layout.Y += originalFont.Height * (originalFont.Metrics.wyh / originalFont.Metrics.wyq) - replacementFont.Height * (replacementFont.Metrics.wyh / replacementFont.Metrics.wyq);
	}

	/// <summary>
	/// Skips two 32-bit values after the brush and decodes length UTF-16 units. It then reads one
	/// pgu-sized point per character and draws each character on its own. Each layout is a
	/// zero-size rectangle raised by the font's SizeInPoints: point (50,100) at 12 points gives
	/// (50,88).
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = Objects.uyx(GetObjectId(flags));
		int offset = 0;
		int floatSize = ByteSizes.pgu;
		bool brushCreated;
		Brush brush = ReadBrushOrColor(data, ref offset, flags, out brushCreated);
		BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		int length = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, length * 2);
		offset += length * 2;
		foreach (char ch in chars)
		{
			PointF position = ReadPoint(data, ref offset, floatSize);
			RectangleF layout = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			phd().DrawText(ch.ToString(), font, brush, layout);
		}
		if (brushCreated)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Mirrors BeginContainer and is also skipped when phd().wxa() is true. The container is
	/// fetched through Objects.uza with the stack index at offset 0, and a missing or non-container
	/// object reaches RestoreContainer as null.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (phd().wxa())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = Objects.uza(stackIndex) as GraphicsContainer;
		phd().RestoreContainer(container);
	}

	/// <summary>
	/// The fill mode comes from bit 0x2000 of flags, the tension is pgu-sized, and the point size
	/// follows bit 0x4000.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		float tension = __n4a44dc15364204a80fe80e90(data, offset, ByteSizes.pgu);
		offset += ByteSizes.pgu;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		int size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		phd().FillPolygon(brush, points, fillMode, tension);
	}

	/// <summary>
	/// The brush or inline colour comes first, then the rectangle sized by GetPointSize.
	/// </summary>
	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		int size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		phd().FillEllipse(brush, rect);
	}

	/// <summary>
	/// The brush or colour is read before the path is checked, and a missing path drops the record.
	/// </summary>
	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		GraphicsPath path = Objects.uyz(GetObjectId(flags)) as GraphicsPath;
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		if (path == null)
		{
			return;
		}
		phd().FillPath(brush, path);
	}

	/// <summary>
	/// Brush or colour first, then two pgu-sized angles and the bounding rectangle, which is passed
	/// to FillPie as separate values.
	/// </summary>
	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		int size = ByteSizes.pgu;
		float startAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		size = GetPointSize(flags);
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		phd().FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		int size = ByteSizes.pgs;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		PointF[] points = ReadPoints(data, ref offset, count, size);
		phd().FillPolygon(brush, points);
	}

	private void FillRects(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		int size = ByteSizes.pgs;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		size = GetPointSize(flags);
		CheckCount(data, offset, count, 4L * size);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rects[i] = ReadRectangleF(data, ref offset, size);
		}
		// While yzc is true each fill is checked: the first one whose brush is not a SolidBrush,
		// or has any colour channel at 255, is not drawn and clears yzc, so no later fill is
		// checked. A fill with colour (255,0,0) is dropped; one with (10,20,30) is drawn and the
		// check stays on.
		if (yzc)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				yzc = false;
				return;
			}
		}
		phd().FillRectangles(brush, rects);
	}

	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		int offset = 0;
		Brush brush = ReadBrushOrColor(data, ref offset, flags);
		Region region = Objects.uyz(GetObjectId(flags)) as Region;
		if (region == null)
		{
			return;
		}
		phd().FillRegion(brush, region);
	}

	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		int offset = 0;
		int size = ByteSizes.pgu;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		phd().MultiplyTransform2(matrix, order);
	}

	/// <summary>
	/// The object type is bits 8–15 of flags, compared without shifting, so the ObjectType members
	/// hold those bit values; the id is the low byte. For flags 0x0203 the type value is 0x0200 and
	/// the id is 3. Only a non-null result is passed to Objects.uyy, so unrecognised types store
	/// nothing.
	/// </summary>
	private void ReadObject(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		ObjectType type = (ObjectType)(flags & 0xFF00);
		int id = GetObjectId(flags);
		int offset = 0;
		object value = null;
		switch (type)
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
		if (value != null)
		{
			Objects.uyy(id, value);
		}
	}

	/// <summary>
	/// The record holds two pgu-sized offsets, dx then dy.
	/// </summary>
	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int offset = 0;
		int size = ByteSizes.pgu;
		float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		phd().TranslateClip2(dx, dy);
	}

	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		phd().ResetClip2();
	}

	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		phd().ResetTransform2();
	}

	/// <summary>
	/// Fetches the GraphicsState that Save filed under the same stack index; a missing one reaches
	/// RestoreState as null.
	/// </summary>
	private void Restore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsState state = Objects.uza(stackIndex) as GraphicsState;
		phd().RestoreState(state);
	}

	/// <summary>
	/// The angle is one pgu-sized value, and bit 0x2000 of flags picks the matrix order.
	/// </summary>
	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		int offset = 0;
		int size = ByteSizes.pgu;
		float angle = __n4a44dc15364204a80fe80e90(data, offset, size);
		MatrixOrder order = GetMatrixOrder(flags);
		phd().RotateTransform2(angle, order);
	}

	/// <summary>
	/// The state from phd().SaveState() is filed under the stack index at offset 0 so that Restore
	/// can find it.
	/// </summary>
	private void Save(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		Objects.__nd4735e3a265e16eee03f5971(stackIndex, phd().SaveState());
	}

	/// <summary>
	/// The record holds two pgu-sized scale factors, and bit 0x2000 picks Append or Prepend.
	/// </summary>
	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		int offset = 0;
		int size = ByteSizes.pgu;
		float sx = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float sy = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		MatrixOrder order = GetMatrixOrder(flags);
		phd().ScaleTransform2(sx, sy, order);
	}

	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
	}

	/// <summary>
	/// The combine mode comes from bits 8–15 of flags and the path from the low byte; a missing
	/// path leaves the clip unchanged.
	/// </summary>
	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		CombineMode mode = GetCombineMode(flags);
		using (GraphicsPath path = Objects.uyz(GetObjectId(flags)) as GraphicsPath)
		{
			if (path != null)
			{
				phd().SetClipPath(path, mode);
			}
		}
	}

	/// <summary>
	/// The rectangle is always pgu-sized; the combine mode comes from bits 8–15 of flags.
	/// </summary>
	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		int offset = 0;
		int size = ByteSizes.pgu;
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		CombineMode mode = GetCombineMode(flags);
		phd().SetClipRect(rect, mode);
	}

	/// <summary>
	/// A missing region, or one that IsEmpty reports as empty against Objects.uyx(), leaves the
	/// clip unchanged.
	/// </summary>
	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		CombineMode mode = GetCombineMode(flags);
		Region region = Objects.uyz(GetObjectId(flags)) as Region;
		if (region == null || region.IsEmpty(Objects.uyx()))
		{
			return;
		}
		phd().SetClipRegion(region, mode);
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
	/// The whole flags value is the unit and the scale is the single at offset 0. World leaves
	/// everything unchanged; Point is kept, and every other unit becomes Pixel, so Millimeter is
	/// treated as Pixel. The scale multiplies the current value of phd().wwv().
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (unit == GraphicsUnit.World)
		{
			return;
		}
		FontResolver resolver = phd();
		resolver.wwn(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
		phd().wwj(phd().wwv() * scale);
	}

	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// Two 32-bit integers, x then y, make up the origin.
	/// </summary>
	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		int offset = 0;
		int size = ByteSizes.pgs;
		int x = BitConverter.ToInt32(data, offset);
		offset += size;
		int y = BitConverter.ToInt32(data, offset);
		Point origin = new Point(x, y);
		phd().SetRenderingOrigin(origin);
	}

	private void SetTextContrast(int flags)
	{
	}

	/// <summary>
	/// The whole flags value is cast straight to TextRenderingHint and applied to phd().wws().
	/// </summary>
	private void SetTextRenderingHint(int flags)
	{
		TextRenderingHint hint = (TextRenderingHint)flags;
		phd().wws().TextRenderingHint = hint;
	}

	/// <summary>
	/// Six pgu-sized matrix elements replace the world transform through phd().wwn.
	/// </summary>
	private void SetWorldTransform(byte[] data)
	{
		int offset = 0;
		int size = ByteSizes.pgu;
		Matrix matrix = ReadMatrix(data, ref offset, size);
		phd().wwn(matrix);
	}

	/// <summary>
	/// Two pgu-sized offsets, with bit 0x2000 of flags choosing the matrix order.
	/// </summary>
	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		int offset = 0;
		int size = ByteSizes.pgu;
		float dx = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float dy = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		MatrixOrder order = GetMatrixOrder(flags);
		phd().TranslateTransform2(dx, dy, order);
	}

	/// <summary>
	/// Reads the version, one skipped value, the pen flags, another skipped value and the width.
	/// The optional fields follow in the fixed order below, each present only when its PenFlags bit
	/// is set; if that order differs from the data, every later field shifts. The brush comes last.
	/// yzb is cleared first, so it holds only a cap from this pen.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		yzb = null;
		int version = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		offset += ByteSizes.pgs;
		int floatSize = ByteSizes.pgu;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		offset += ByteSizes.pgs;
		float width = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
		offset += floatSize;
		// The colour is left empty because the brush read at the end supplies it.
		Pen pen = new Pen(Color.Empty, width);
		if ((penFlags & PenFlags.Transform) != 0)
		{
			pen.Transform = ReadMatrix(data, ref offset, ByteSizes.pgu);
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			pen.StartCap = (LineCap)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.pgs;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			pen.EndCap = (LineCap)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.pgs;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.pgs;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			pen.MiterLimit = BitConverter.ToSingle(data, offset);
			offset += ByteSizes.pgu;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.pgs;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			pen.DashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.pgs;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			pen.DashOffset = BitConverter.ToSingle(data, offset);
			offset += ByteSizes.pgu;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			pen.DashPattern = ReadFloatArray(data, ref offset, ByteSizes.pgu);
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
			offset += ByteSizes.pgs;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = ReadFloatArray(data, ref offset, ByteSizes.pgu);
		}
		// A custom start cap is skipped by its stated byte size.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, offset);
			offset += ByteSizes.pgs;
			offset += capSize;
		}
		// For a custom end cap, four values are skipped and the LineCap is taken from the fifth.
		// Then offset advances one 32-bit step at a time until it finds a value equal to version;
		// if there is none, the reads run past the buffer and throw. The cap path that follows is
		// copied into yzb.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			BitConverter.ToInt32(data, offset);
			offset += ByteSizes.pgs;
			offset += ByteSizes.pgs;
			offset += ByteSizes.pgs;
			offset += ByteSizes.pgs;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker;
			do
			{
				offset += ByteSizes.pgs;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);
			GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
			// yzb gets its own GraphicsPath built from the cap's points and types, and Width and
			// EndCap are set again afterwards.
			yzb = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}
		pen.Brush = ReadBrush(data, ref offset);
		return pen;
	}

	/// <summary>
	/// Skips one value, reads a point count, skips another value, then reads count points and count
	/// type bytes; unlike ReadPath, it adds no padding after the types.
	/// </summary>
	private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
	{
		offset += ByteSizes.pgs;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		GraphicsPath path = new GraphicsPath(points, types);
		offset += count;
		return path;
	}

	/// <summary>
	/// After the version, a format value selects the layout. Unknown returns null. A Bitmap with
	/// non-zero width, height and stride holds raw pixels, which are copied into a new Bitmap; any
	/// other Bitmap holds compressed data up to the end of the buffer. A Metafile carries an
	/// explicit byte length.
	/// </summary>
	private Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		offset += ByteSizes.pgs;
		int intSize = ByteSizes.pgs;
		Image image = null;
		ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
		offset += intSize;
		if (format == ObjectImageFormat.Unknown)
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
			// A zero in any of width, height or stride means the pixels are encoded image data
			// rather than raw rows.
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			offset += ByteSizes.pgs;
			if (isRawBitmap)
			{
				// The size check uses long so that stride × height cannot overflow; a stride of 12
				// and a height of 3 need 36 bytes left.
				long total = (long)stride * height;
				if (width < 0 || height < 0 || stride < 0 || offset < 0 || total > data.Length - (long)offset)
				{
					throw new ArgumentOutOfRangeException("stride");
				}
				length = (int)total;
				byte[] pixels = new byte[length];
				Array.Copy(data, offset, pixels, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				try
				{
					// Equal strides allow one block copy. Otherwise each row copies the smaller
					// stride: a source stride of 12 against a bitmap stride of 16 copies 12 bytes
					// to row × 16.
					if (stride == bitmapData.Stride)
					{
						Marshal.Copy(pixels, 0, bitmapData.Scan0, length);
					}
					else
					{
						int rowBytes = Math.Min(stride, Math.Abs(bitmapData.Stride));
						for (int row = 0; row < height; row++)
						{
							IntPtr target = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
							Marshal.Copy(pixels, row * stride, target, rowBytes);
						}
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
				// Encoded bitmap data runs from here to the end of the record.
				length = data.Length - offset;
			}
		}
		else if (format == ObjectImageFormat.Metafile)
		{
			offset += ByteSizes.pgs;
			length = BitConverter.ToInt32(data, offset);
			offset += ByteSizes.pgs;
		}
		if (!isRawBitmap)
		{
			// The stream is not disposed, because an image made by Image.FromStream needs it for
			// as long as it lives.
			MemoryStream stream = new MemoryStream(data, offset, length);
			image = Image.FromStream(stream);
		}
		return image;
	}

	/// <summary>
	/// Reads the version (skipped), the point count and the path flags. The fill mode and the point
	/// size both come from these path flags, not from the record flags. A count of zero or less
	/// gives an empty path.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		offset += ByteSizes.pgs;
		GraphicsPath path;
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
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
			// The type bytes are padded to a multiple of four: 5 types take 5 + 3 = 8 bytes.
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
	/// The count read is halved to give the number of combine modes, which are stored in reverse: 4
	/// gives two modes, m0 and m1, kept as m1, m0. The first node is the starting region, and each
	/// mode then combines it with the next node. Reading stops early once offset reaches the end of
	/// the data.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		Region region = null;
		offset += ByteSizes.pgs;
		int intSize = ByteSizes.pgs;
		int count = BitConverter.ToInt32(data, offset);
		offset += intSize;
		count /= 2;
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			CombineMode mode = (CombineMode)BitConverter.ToInt32(data, offset);
			offset += intSize;
			modes[modes.Length - 1 - i] = mode;
		}
		region = ReadRegionNode(data, ref offset, intSize);
		for (int i = 0; i < modes.Length; i++)
		{
			if (offset >= data.Length)
			{
				break;
			}
			CombineMode mode = modes[i];
			Region node = ReadRegionNode(data, ref offset, intSize);
			region = CombineRegions(region, node, mode);
		}
		return region;
	}

	/// <summary>
	/// emSize is divided by phd().wwv() before the font is built. One 32-bit value after the style
	/// is skipped, and the family name is length UTF-16 units, so a length of 5 takes 10 bytes.
	/// </summary>
	private Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		offset += ByteSizes.pgs;
		int floatSize = ByteSizes.pgu;
		float emSize = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
		offset += floatSize;
		emSize /= phd().wwv();
		int value = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		GraphicsUnit unit = (GraphicsUnit)value;
		value = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		FontStyle fontStyle = (FontStyle)value;
		offset += ByteSizes.pgs;
		int length = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		int byteCount = length << 1;
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, emSize, fontStyle, unit);
	}

	/// <summary>
	/// Fields are read in a fixed order: flags, one skipped value, alignment, line alignment, digit
	/// substitution, language (low 16 bits only), first tab offset, hotkey prefix, 12 skipped
	/// bytes, trimming, and then the tab-stop and range counts followed by their data.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		offset += ByteSizes.pgs;
		int intSize = ByteSizes.pgs;
		int value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		StringFormat format = new StringFormat((StringFormatFlags)value);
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
		int language = BitConverter.ToInt32(data, offset) & 0xFFFF;
		offset += intSize;
		format.SetDigitSubstitution(language, substitute);
		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += ByteSizes.pgu;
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
		// Tab stops and ranges are applied only when their counts are positive, and each count is
		// checked against the remaining bytes first.
		if (tabStopCount > 0)
		{
			CheckCount(data, offset, tabStopCount, ByteSizes.pgu);
			float[] tabStops = new float[tabStopCount];
			for (int i = 0; i < tabStopCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, offset);
				offset += ByteSizes.pgu;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CheckCount(data, offset, rangeCount, 2L * ByteSizes.pgs);
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += ByteSizes.pgs;
				int last = BitConverter.ToInt32(data, offset);
				offset += ByteSizes.pgs;
				// Ranges are stored as first and last and turned into a length: first 2 and last 5
				// give CharacterRange(2, 3).
				ranges[i] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	/// <summary>
	/// Skips a version value and then dispatches on the brush type; an unrecognised type returns
	/// null.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int offset)
	{
		offset += ByteSizes.pgs;
		BrushType brushType = (BrushType)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		Brush brush = null;
		switch (brushType)
		{
		case BrushType.SolidBrush:
			brush = new SolidBrush(ReadColor(data, ref offset));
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
	/// The hatch style comes first, then the foreground and background colours in ReadColor's byte
	/// order.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		int intSize = ByteSizes.pgs;
		int value = BitConverter.ToInt32(data, offset);
		offset += intSize;
		HatchStyle hatchStyle = (HatchStyle)value;
		Color foreColor = ReadColor(data, ref offset);
		Color backColor = ReadColor(data, ref offset);
		return new HatchBrush(hatchStyle, foreColor, backColor);
	}

	/// <summary>
	/// Four colours are read so the offset lands correctly, but only the first two build the brush,
	/// at angle 0. The optional parts follow in this order: transform (flag bit 2), blend (bit 8),
	/// and colour blend (bit 4, only while data remains). Bit 128 turns on gamma correction.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		int colorCount = 4;
		GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		int size = ByteSizes.pgu;
		RectangleF rect = ReadRectangleF(data, ref offset, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			colors[i] = ReadColor(data, ref offset);
		}
		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		// The default Blend is set first, and a blend from the data replaces it when present.
		brush.Blend = new Blend();
		brush.WrapMode = wrapMode;
		if (((int)brushFlags & 2) > 0)
		{
			brush.Transform = ReadMatrix(data, ref offset, size);
		}
		if (((int)brushFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, ByteSizes.pgu, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if (((int)brushFlags & 4) > 0 && offset < data.Length)
		{
			brush.InterpolationColors = ReadColorBlend(data, ref offset, ByteSizes.pgu);
		}
		brush.GammaCorrection = ((int)brushFlags & 128) > 0;
		return brush;
	}

	/// <summary>
	/// Reads the flags, wrap mode, centre colour and centre point, then the surround colours (four
	/// bytes each, checked first). One value is skipped before a path whose points shape the brush.
	/// Transform, blend, colour blend and focus scales follow in that order when their
	/// GradientBrushFlags bits are set, and focus scales skip one value before their point.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Color centerColor = ReadColor(data, ref offset);
		PointF centerPoint = ReadPoint(data, ref offset, ByteSizes.pgu);
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		CheckCount(data, offset, count, 4L);
		Color[] surroundColors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			surroundColors[i] = ReadColor(data, ref offset);
		}
		BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		GraphicsPath path = ReadPath(data, ref offset);
		PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		brush.Blend = new Blend();
		if ((brushFlags & GradientBrushFlags.Matrix) != 0)
		{
			brush.Transform = ReadMatrix(data, ref offset, ByteSizes.pgu);
		}
		if ((brushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, ByteSizes.pgu, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			brush.InterpolationColors = ReadColorBlend(data, ref offset, ByteSizes.pgu);
		}
		if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			offset += ByteSizes.pgs;
			brush.FocusScales = ReadPoint(data, ref offset, ByteSizes.pgu);
		}
		return brush;
	}

	/// <summary>
	/// Bit 2 of the texture flags means a matrix sits between the wrap mode and the image.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		int textureFlags = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		bool hasTransform = (textureFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Matrix transform = null;
		if (hasTransform)
		{
			transform = ReadMatrix(data, ref offset, ByteSizes.pgu);
		}
		Image image = ReadImage(data, ref offset);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = transform;
		}
		return brush;
	}

	/// <summary>
	/// With bit 0x4000 clear the coordinates are pgu-sized; with it set they are pgt-sized, so
	/// flags 0x4003 selects pgt.
	/// </summary>
	private int GetPointSize(int flags)
	{
		return (flags & 0x4000) == 0 ? ByteSizes.pgu : ByteSizes.pgt;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Returns the advanced position instead of using ref. It reads count positions and then count
	/// factors, and Array.Sort reorders the factors along with the positions: positions [1, 0] with
	/// factors [0.2, 0.8] become [0, 1] and [0.8, 0.2].
	/// </summary>
	private int ReadBlend(byte[] data, int offset, int size, out float[] positions, out float[] factors)
	{
		int position = offset;
		int count = BitConverter.ToInt32(data, position);
		position += ByteSizes.pgs;
		CheckCount(data, position, count, 2L * ByteSizes.pgu);
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n4a44dc15364204a80fe80e90(data, position, ByteSizes.pgu);
			position += ByteSizes.pgu;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = __n4a44dc15364204a80fe80e90(data, position, ByteSizes.pgu);
			position += ByteSizes.pgu;
		}
		Array.Sort(positions, factors);
		return position;
	}

	/// <summary>
	/// Each entry needs size bytes of position and four bytes of colour, which CheckCount verifies
	/// before allocating; the colours are sorted together with their positions.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int offset, int size)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		CheckCount(data, offset, count, (long)size + 4);
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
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

	/// <summary>
	/// Checks that count points of two coordinates each fit in the data before allocating the
	/// array.
	/// </summary>
	private PointF[] ReadPoints(byte[] data, ref int offset, int count, int size)
	{
		CheckCount(data, offset, count, 2L * size);
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = ReadPoint(data, ref offset, size);
		}
		return points;
	}

	/// <summary>
	/// Throws for a negative count or offset, or when count × elementSize is more than the bytes
	/// left; the product is taken in long, so a huge count cannot wrap. A count of 3 at 8 bytes
	/// each, from offset 10 in 30 bytes, needs 24 but has 20, so it throws.
	/// </summary>
	private static void CheckCount(byte[] data, int offset, int count, long elementSize)
	{
		if (count < 0 || offset < 0 || (long)count * elementSize > data.Length - (long)offset)
		{
			throw new ArgumentOutOfRangeException("count");
		}
	}

	private PointF ReadPoint(byte[] data, ref int offset, int size)
	{
		float x = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		float y = __n4a44dc15364204a80fe80e90(data, offset, size);
		offset += size;
		return new PointF(x, y);
	}

	private RectangleF ReadRectangleF(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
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
	/// Reads the 32-bit value at offset without moving offset, even though it is passed by ref.
	/// </summary>
	private int PeekInt32(byte[] data, ref int offset)
	{
		return BitConverter.ToInt32(data, offset);
	}

	/// <summary>
	/// The bytes are stored blue, green, red, alpha: 0x10 0x20 0x30 0xFF gives alpha 255, red 0x30,
	/// green 0x20 and blue 0x10.
	/// </summary>
	private Color ReadColor(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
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
	/// The six values are taken in Matrix constructor order: m11, m12, m21, m22, dx, dy.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
			offset += size;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	/// <summary>
	/// The combine mode is in bits 8–15: flags 0x0100 gives 1, which is Intersect.
	/// </summary>
	private CombineMode GetCombineMode(int flags)
	{
		return (CombineMode)((flags >> 8) & 0xFF);
	}

	/// <summary>
	/// Bit 0x2000 selects Append and otherwise Prepend; GetFillMode reads the same bit.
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
	/// Reads a 32-bit count and then that many values of the given size, after checking that they
	/// fit.
	/// </summary>
	private float[] ReadFloatArray(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		int count = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		CheckCount(data, offset, count, size);
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = __n4a44dc15364204a80fe80e90(data, offset, size);
			offset += size;
		}
		return values;
	}

	/// <summary>
	/// Reads and discards one 32-bit value, then parses a path with ReadPath.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		return ReadPath(data, ref offset);
	}

	/// <summary>
	/// An unrecognised node type returns null, which CombineRegions rejects with
	/// ArgumentNullException.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Region region = null;
		ObjectRegionInitState nodeType = (ObjectRegionInitState)BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		switch (nodeType)
		{
		case ObjectRegionInitState.Rectangle:
			region = new Region(ReadRectangleF(data, ref offset, size));
			break;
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
	/// Changes target in place, except for Replace, which returns a clone of other; an unknown mode
	/// returns target unchanged.
	/// </summary>
	private Region CombineRegions(Region target, Region other, CombineMode mode)
	{
		if (target == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		if (other == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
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
	/// The object id is the low byte of flags: 0x8205 gives 5.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 0xFF;
	}

	/// <summary>
	/// Bit 0x8000 means an inline colour instead of a brush id.
	/// </summary>
	private bool IsColorValue(int flags)
	{
		return (flags & 0x8000) > 0;
	}

	/// <summary>
	/// Bit 0x2000 set gives Winding and clear gives Alternate.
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
	/// An inline colour gives a new SolidBrush; otherwise the 32-bit brush id is passed to
	/// Objects.uyy. Either way, offset ends just past what was read.
	/// </summary>
	private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags)
	{
		if (IsColorValue(flags))
		{
			Color color = ReadColor(data, ref offset);
			return new SolidBrush(color);
		}
		int brushId = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		return Objects.uyy(brushId);
	}

	/// <summary>
	/// Works like the overload above, but sets created to true only for a brush made here, which
	/// the caller then has to dispose.
	/// </summary>
	private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags, out bool created)
	{
		if (IsColorValue(flags))
		{
			Color color = ReadColor(data, ref offset);
			created = true;
			return new SolidBrush(color);
		}
		int brushId = BitConverter.ToInt32(data, offset);
		offset += ByteSizes.pgs;
		created = false;
		return Objects.uyy(brushId);
	}

	/// <summary>
	/// Reads four 32-bit integers in the order x, y, width, height.
	/// </summary>
	private Rectangle ReadRectangle(byte[] data, ref int offset)
	{
		int intSize = ByteSizes.pgs;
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
	/// Sets yza when a GetDC record arrives in a metafile whose type is not EmfPlusDual. While yza
	/// is set, each record in the EmfMin–EmfMax range is forwarded to the
	/// __n6b51d431df5d7f141cbececc overload, and the first record outside that range clears yza.
	/// While yza is false, nothing happens.
	/// </summary>
	private void PlayEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
	{
		if (recordType == EmfPlusRecordType.GetDC && __n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
		{
			yza = true;
			return;
		}
		if (!yza)
		{
			return;
		}
		if (recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax)
		{
			__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callback);
		}
		else
		{
			yza = false;
		}
	}

	/// <summary>
	/// Rejects a rectangle if any of its fields is NaN; infinities and zero or negative sizes pass.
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
	/// Encodes image at quality 100 with the first encoder whose MIME type equals the string from
	/// PdfNamedAction.b with argument 5. If none matches, stream is left empty but not null; any
	/// exception sets it to null.
	/// </summary>
	private void SaveImage(Image image, out MemoryStream stream)
	{
		try
		{
			EncoderParameter parameter = new EncoderParameter(Encoder.Quality, (long)100);
			EncoderParameters parameters = new EncoderParameters(1);
			parameters.Param[0] = parameter;
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
			ImageCodecInfo codec = null;
			stream = new MemoryStream();
			for (int i = 0; i < encoders.Length; i++)
			{
				if (encoders[i].MimeType == PdfNamedAction.b("", 5))
				{
					codec = encoders[i];
					break;
				}
			}
			if (codec != null)
			{
				image.Save(stream, codec, parameters);
			}
		}
		catch (Exception)
		{
			stream = null;
		}
	}

	/// <summary>
	/// Returns null for null, non-Bitmap or PNG images, when no encoder matches the string from
	/// PdfNamedAction.b with argument 18, or when saving fails; the caller then draws the original.
	/// Otherwise it returns the image re-encoded at quality 100, and the caller disposes the
	/// stream.
	/// </summary>
	private MemoryStream ImageToStream(Image image)
	{
		if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
		{
			return null;
		}
		MemoryStream stream = new MemoryStream();
		EncoderParameter parameter = new EncoderParameter(Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = parameter;
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo codec = null;
		for (int i = 0; i < encoders.Length; i++)
		{
			if (encoders[i].MimeType == PdfNamedAction.b("", 18))
			{
				codec = encoders[i];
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
			parameter.Dispose();
		}
		return stream;
	}

	/// <summary>
	/// True when any character lies in U+0900–U+097F; an empty string gives false.
	/// </summary>
	private bool ContainsIndicChars(string text)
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

/*
 * Plays back an EMF+ metafile by decoding each record's bytes and replaying it onto the base
 * player's Graphics target. GDI+ enumeration calls OnEnumerateMetafileProc once per record. That
 * method copies the payload into a managed array and sends it by record type to one Add* handler.
 * Object records build pens, brushes, paths, regions, images, fonts and string formats and store
 * them in an ObjectCache under the id held in the low byte of the flags. Later drawing records
 * fetch those objects by id. Save and container records push states under a stack id, which the
 * matching Restore and EndContainer records take back. The EMF header starts output and the
 * end-of-file record ends it.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

internal class MetafileRenderer : EmfRecordPlayer
{
	/// <summary>
	/// Lazily created cache of decoded objects and saved states, keyed by record id. It is shared
	/// by every handler and released in Dispose2.
	/// </summary>
	private ObjectCache objectTable;
	private PdfUnitConvertor widthConverter;
	private PdfUnitConvertor heightConverter;
	private System.Drawing.Imaging.MetafileType metafileType;
	/// <summary>
	/// Set while the records that follow a GetDC record are passed through as plain EMF records;
	/// see PlayGdiRecord.
	/// </summary>
	private bool isInCallback;
	/// <summary>
	/// Custom end-cap outline read by the most recent ReadPen, or null. AddDrawCurve reads it as
	/// cap points.
	/// </summary>
	private GraphicsPath currentPath;
	/// <summary>
	/// Stays true until the first FillRects record that fails the solid-colour test in
	/// AddFillRects. That record is skipped, and every later FillRects is drawn.
	/// </summary>
	private bool canRecord;

	public override System.Drawing.Imaging.MetafileType Type { get { return this.metafileType; } }

	/// <summary>
	/// Creates the cache on first use, so a player that never meets an object record allocates
	/// none.
	/// </summary>
	private ObjectCache Objects
	{
		get
		{
			if (this.objectTable == null)
				this.objectTable = new ObjectCache();
			return this.objectTable;
		}
	}

	/// <summary>
	/// Metafile type is known only through this constructor. Type affects how PlayGdiRecord treats
	/// GetDC records.
	/// </summary>
	public MetafileRenderer(System.Drawing.Imaging.MetafileType type, SizeF size)
	:base(size)
	{
		this.canRecord = true;
		this.metafileType = type;
		this.widthConverter = new PdfUnitConvertor(size.Width);
		this.heightConverter = new PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// Builds a player on an existing PlayerState. metafileType is not assigned here, so Type
	/// returns the enum's default value.
	/// </summary>
	public MetafileRenderer(PlayerState graphics, SizeF size)
		:base(graphics)
	{
		this.canRecord = true;
		this.widthConverter = new PdfUnitConvertor(size.Width);
		this.heightConverter = new PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// The base dispose runs first. Then the object cache, with every decoded pen, brush, path and
	/// state in it, and the custom-cap path are disposed and cleared, so a second call does
	/// nothing.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (this.objectTable != null)
		{
			this.objectTable.Dispose();
			this.objectTable = null;
		}
		if (this.currentPath != null)
		{
			this.currentPath.Dispose();
			this.currentPath = null;
		}
	}

	/// <summary>
	/// Handed to GDI+ metafile enumeration, which then calls OnEnumerateMetafileProc for every
	/// record in file order.
	/// </summary>
	protected override System.Drawing.Graphics.EnumerateMetafileProc GetRecordCallback()
	{
		return new System.Drawing.Graphics.EnumerateMetafileProc(OnEnumerateMetafileProc);
	}

	/// <summary>
	/// Central dispatcher. Copies the record, lets PlayGdiRecord see it, then runs the matching
	/// handler. Any exception from a handler, including the deliberate one for an unplayable
	/// unknown record, is discarded. Returning true every time keeps enumeration going, so one bad
	/// record does not stop playback of the rest.
	/// </summary>
	private bool OnEnumerateMetafileProc(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// When the data pointer is zero the array stays zero-filled with dataSize bytes, so
		// handlers that index it read zeros.
		byte[] recBytes = new byte[dataSize];
		if (data != IntPtr.Zero)
			Marshal.Copy(data, recBytes, 0, dataSize);
		// Runs before the typed handlers so the GetDC pass-through state is updated for this
		// record first.
		this.PlayGdiRecord(recordType, flags, dataSize, data, callbackData);

		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					this.AddEmfHeader(recBytes);
					break;
				case EmfPlusRecordType.EmfEof:
				case EmfPlusRecordType.EndOfFile:
					this.AddEndOfFile();
					break;
				case EmfPlusRecordType.Header:
					this.AddOutputtedHeader(recBytes, flags);
					break;
				case EmfPlusRecordType.Object:
					this.AddObject(recBytes, flags);
					break;
				case EmfPlusRecordType.Clear:
					this.AddClear(recBytes);
					break;
				case EmfPlusRecordType.FillRects:
					this.AddFillRects(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawRects:
					this.AddDrawRects(recBytes, flags);
					break;
				case EmfPlusRecordType.FillPolygon:
					this.AddFillPolygon(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawLines:
					this.AddDrawLines(recBytes, flags);
					break;
				case EmfPlusRecordType.FillEllipse:
					this.AddFillEllipse(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawEllipse:
					this.AddDrawEllipse(recBytes, flags);
					break;
				case EmfPlusRecordType.FillPie:
					this.AddFillPie(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawPie:
					this.AddDrawPie(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawArc:
					this.AddDrawArc(recBytes, flags);
					break;
				case EmfPlusRecordType.FillRegion:
					this.AddFillRegion(recBytes, flags);
					break;
				case EmfPlusRecordType.FillPath:
					this.AddFillPath(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawPath:
					this.AddDrawPath(recBytes, flags);
					break;
				case EmfPlusRecordType.FillClosedCurve:
					this.AddFillClosedCurve(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawClosedCurve:
					this.AddDrawClosedCurve(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawCurve:
					this.AddDrawCurve(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawBeziers:
					this.AddDrawBeziers(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawImage:
					this.AddDrawImage(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawImagePoints:
					this.AddDrawImagePoints(recBytes, flags);
					break;
				case EmfPlusRecordType.DrawString:
					this.AddDrawString(recBytes, flags);
					break;
				case EmfPlusRecordType.SetRenderingOrigin:
					this.AddSetRenderingOrigin(recBytes);
					break;
				case EmfPlusRecordType.SetTextRenderingHint:
					this.AddSetTextRenderingHint(flags);
					break;
				// These quality and compositing hints are consumed and ignored; they change
				// nothing on the target.
				case EmfPlusRecordType.SetAntiAliasMode:
				case EmfPlusRecordType.SetTextContrast:
				case EmfPlusRecordType.SetInterpolationMode:
				case EmfPlusRecordType.SetPixelOffsetMode:
				case EmfPlusRecordType.SetCompositingMode:
				case EmfPlusRecordType.SetCompositingQuality:
					break;
				case EmfPlusRecordType.Save:
					this.AddSave(recBytes);
					break;
				case EmfPlusRecordType.Restore:
					this.AddRestore(recBytes);
					break;
				case EmfPlusRecordType.BeginContainer:
					this.AddBeginContainer(recBytes, flags);
					break;
				case EmfPlusRecordType.BeginContainerNoParams:
					this.AddBeginContainerNoParams(recBytes);
					break;
				case EmfPlusRecordType.EndContainer:
					this.AddEndContainer(recBytes);
					break;
				case EmfPlusRecordType.SetWorldTransform:
					this.AddSetWorldTransform(recBytes);
					break;
				case EmfPlusRecordType.ResetWorldTransform:
					this.AddResetWorldTransform(recBytes);
					break;
				case EmfPlusRecordType.MultiplyWorldTransform:
					this.AddMultiplyWorldTransform(recBytes, flags);
					break;
				case EmfPlusRecordType.TranslateWorldTransform:
					this.AddTranslateWorldTransform(recBytes, flags);
					break;
				case EmfPlusRecordType.ScaleWorldTransform:
					this.AddScaleWorldTransform(recBytes, flags);
					break;
				case EmfPlusRecordType.RotateWorldTransform:
					this.AddRotateWorldTransform(recBytes, flags);
					break;
				case EmfPlusRecordType.SetPageTransform:
					// Only the first SetPageTransform in a playback takes effect. Later ones are
					// dropped once the flag on the target is set.
					if (!this.Graphics.PageTransformApplied)
					{
						this.Graphics.PageTransformApplied = true;
						this.AddSetPageTransform(recBytes, flags);
					}
					break;
				case EmfPlusRecordType.ResetClip:
					this.AddResetClip(recBytes);
					break;
				case EmfPlusRecordType.SetClipRect:
					this.AddSetClipRect(recBytes, flags);
					break;
				case EmfPlusRecordType.SetClipPath:
					this.AddSetClipPath(recBytes, flags);
					break;
				case EmfPlusRecordType.SetClipRegion:
					this.AddSetClipRegion(recBytes, flags);
					break;
				case EmfPlusRecordType.OffsetClip:
					this.AddOffsetClip(recBytes);
					break;
				case EmfPlusRecordType.DrawDriverString:
					this.AddDrawDriverString(recBytes, flags);
					break;
				// Record types with no handler go to the base PlayRecord. A false result throws so
				// that the empty catch below absorbs it.
				default:
					if (!this.PlayRecord(recordType, flags, dataSize, data, callbackData))
						throw new Exception("");
					break;
			}
		}
		catch
		{
		}
		return true;
	}

	/// <summary>
	/// Copies the player's PageUnit and PageScale onto the target, but only when they differ from
	/// Display and 1, so defaults never overwrite the target's own settings.
	/// </summary>
	private void AddOutputtedHeader(byte[] data, int flags)
	{
		if (this.PageUnit != GraphicsUnit.Display)
			this.Graphics.PageUnit = this.PageUnit;
		if (this.PageScale != 1f)
			this.Graphics.PageScale = this.PageScale;
	}

	/// <summary>
	/// Reads the header's integer bounds rectangle and fits it into the target. When the target is
	/// not nested, the scale is target size over bounds. Example: bounds (0,0,100,50) and a 200x100
	/// target give scale (2,2) and no offset. A nested target uses the bounds size itself, which
	/// yields scale 1. Output is started after the viewport is set.
	/// </summary>
	private void AddEmfHeader(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		Rectangle bounds = this.ReadRectangle(data, ref curPos);
		PointF origin = bounds.Location;
		// A non-zero origin grows the bounds by one pixel each way and moves them to 0,0. The
		// origin is still kept in origin for the offset below.
		if (origin != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}

		SizeF size = this.Graphics.IsNested ? (SizeF)bounds.Size : this.Graphics.TargetBounds.Size;
		float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
		float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
		PointF offset = PointF.Empty;
		if (origin != PointF.Empty)
		{
			if (origin.X < 0f)
				scaleX = size.Width + origin.X == bounds.Width ? 1f : (size.Width + origin.X) / bounds.Width;
			if (origin.Y < 0f)
				scaleY = size.Width + origin.Y == bounds.Height ? 1f : (size.Height + origin.Y) / bounds.Height;
			// Moves the drawing by the negated origin plus two units. Example: origin (10,20)
			// gives offset (-8,-18).
			offset = new PointF(-origin.X + 2f, -origin.Y + 2f);
		}
		// The viewport is applied only when neither origin coordinate is negative. With a negative
		// coordinate the scale computed above is not applied.
		if (origin.X >= 0f && origin.Y >= 0f)
			this.Graphics.ApplyViewport(offset, new SizeF(scaleX, scaleY));
		this.BeginOutput();
	}

	private void BeginOutput()
	{
		this.Graphics.StartOutput();
	}

	/// <summary>
	/// Handles both the EMF and the EMF+ end-of-file records, so EndOutput can be reached more than
	/// once for a dual metafile.
	/// </summary>
	private void AddEndOfFile()
	{
		this.Graphics.EndOutput();
	}

	/// <summary>
	/// Container records are ignored on a nested target. Layout: a float destination rect, a float
	/// source rect, then the stack id at byte 32. The unit comes from the whole flags value.
	/// </summary>
	private void AddBeginContainer(byte[] data, int flags)
	{
		if (this.Graphics.IsNested)
			return;
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		int size = RenderBase.FloatSize;
		RectangleF destRect = this.ReadRect(data, ref curPos, size);
		RectangleF srcRect = this.ReadRect(data, ref curPos, size);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = this.Graphics.BeginContainer(destRect, srcRect, unit);
		// Reads the stack id without moving the cursor; nothing after it is parsed.
		int stackPos = this.PeekInt32(data, ref curPos);
		// The container is stored under the stack id so AddEndContainer can take it back with the
		// same id.
		this.Objects.PushObject(stackPos, container);
	}

	/// <summary>
	/// Unlike AddBeginContainer this runs on a nested target too. The payload holds only the stack
	/// id.
	/// </summary>
	private void AddBeginContainerNoParams(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("");
		GraphicsContainer container = this.Graphics.BeginContainer();
		int curPos = 0;
		int stackPos = this.PeekInt32(data, ref curPos);
		this.Objects.PushObject(stackPos, container);
	}

	private void AddClear(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		Color color = this.ReadColor(data, ref curPos);
		this.Graphics.Clear(color);
	}

	/// <summary>
	/// Returns without drawing when the flags' object id does not name a cached Pen. Layout: start
	/// angle and sweep angle as floats, then a rect whose coordinate size follows bit 0x4000 of the
	/// flags.
	/// </summary>
	private void AddDrawArc(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
			return;
		int size = RenderBase.FloatSize;
		int curPos = 0;
		float startAngle = this.ReadFloat(data, curPos, size);
		curPos += size;
		float sweepAngle = this.ReadFloat(data, curPos, size);
		curPos += size;
		size = this.GetPointSize(flags);
		RectangleF rect = this.ReadRect(data, ref curPos, size);
		this.Graphics.DrawArc(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// Layout: a 32-bit point count, then that many points. Their size comes from the flags, and
	/// ReadPoints checks the count against the bytes left.
	/// </summary>
	private void AddDrawBeziers(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
			return;
		int curpos = 0;
		int pointsNum = BitConverter.ToInt32(data, curpos);
		curpos += RenderBase.IntSize;
		PointF[] points = this.ReadPoints(data, ref curpos, pointsNum, this.GetPointSize(flags));
		this.Graphics.DrawBeziers(pen, points);
	}

	/// <summary>
	/// The pen is not checked for null here. Tension and the point count each take four bytes
	/// before the points. The fill mode is always Winding.
	/// </summary>
	private void AddDrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		int curPos = 0;
		float tension = this.ReadFloat(data, curPos, RenderBase.IntSize);
		curPos += RenderBase.IntSize;
		int pointsNum = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		PointF[] points = this.ReadPoints(data, ref curPos, pointsNum, this.GetPointSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		this.Graphics.DrawClosedCurve(pen, points, tension, fillMode);
	}

	/// <summary>
	/// Layout: tension, offset, one skipped 32-bit field, point count, then points. Cap points come
	/// from the last pen read with a custom end cap, if any. The offset float is truncated to an
	/// int and one segment is drawn.
	/// </summary>
	private void AddDrawCurve(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		int curPos = 0;
		float tension = this.ReadFloat(data, curPos, RenderBase.IntSize);
		curPos += RenderBase.IntSize;
		float offset = this.ReadFloat(data, curPos, RenderBase.IntSize);
		curPos += RenderBase.IntSize;
		curPos += RenderBase.IntSize;
		int pointsNum = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		PointF[] points = this.ReadPoints(data, ref curPos, pointsNum, this.GetPointSize(flags));
		PointF[] capPoints = null;
		if (this.currentPath != null)
			capPoints = this.currentPath.PathPoints;
		this.Graphics.DrawCurve(pen, points, capPoints, (int)offset, 1, tension);
	}

	private void AddDrawEllipse(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
			return;
		int curPos = 0;
		int size = this.GetPointSize(flags);
		RectangleF rect = this.ReadRect(data, ref curPos, size);
		this.Graphics.DrawEllipse(pen, rect);
	}

	/// <summary>
	/// Layout: one skipped 32-bit field, the source unit, a float source rect, then a destination
	/// rect sized by the flags. Bitmaps that GetImageStream can re-encode are drawn from a fresh
	/// copy, which is disposed with its stream after drawing. Otherwise the cached image is drawn
	/// as is.
	/// </summary>
	private void AddDrawImage(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Image img = this.Objects.GetObject(this.GetObjectId(flags)) as Image;
		if (img == null)
			return;

		int curPos = 0;
		int length = RenderBase.IntSize;
		curPos += length;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, curPos);
		curPos += length;
		length = RenderBase.FloatSize;
		RectangleF srcRect = this.ReadRect(data, ref curPos, length);
		length = this.GetPointSize(flags);
		RectangleF destRect = this.ReadRect(data, ref curPos, length);

		MemoryStream memStream = this.GetImageStream(img);
		if (memStream == null)
		{
			this.Graphics.DrawImage(img, destRect, srcRect, unit);
			return;
		}
		Image streamImage = Image.FromStream(memStream);
		this.Graphics.DrawImage(streamImage, destRect, srcRect, unit);
		streamImage.Dispose();
		memStream.Dispose();
	}

	/// <summary>
	/// Layout: an attributes id (negative means none), the unit, a float source rect, a point
	/// count, then the destination points. Only an ImageAttributes cached under that id is used;
	/// any other object yields null attributes.
	/// </summary>
	private void AddDrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Image img = this.Objects.GetObject(this.GetObjectId(flags)) as Image;
		if (img == null)
			return;

		int curPos = 0;
		int length = RenderBase.IntSize;
		int attrId = BitConverter.ToInt32(data, curPos);
		curPos += length;
		ImageAttributes imgAttrs = attrId >= 0 ? this.Objects.GetObject(attrId) as ImageAttributes : null;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, curPos);
		curPos += length;
		length = RenderBase.FloatSize;
		RectangleF srcRect = this.ReadRect(data, ref curPos, length);
		// The count is read at the current position, and the cursor then moves four bytes, since
		// length still holds FloatSize here.
		int pointNum = BitConverter.ToInt32(data, curPos);
		curPos += length;
		length = this.GetPointSize(flags);
		PointF[] points = this.ReadPoints(data, ref curPos, pointNum, length);

		MemoryStream memStream = this.GetImageStream(img);
		if (memStream == null)
		{
			this.Graphics.DrawImage(img, points, srcRect, unit, imgAttrs);
			return;
		}
		Image streamImage = Image.FromStream(memStream);
		this.Graphics.DrawImage(streamImage, points, srcRect, unit, imgAttrs);
		streamImage.Dispose();
		memStream.Dispose();
	}

	private void AddDrawLines(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
			return;
		int curPos = 0;
		int pointsNum = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		PointF[] points = this.ReadPoints(data, ref curPos, pointsNum, this.GetPointSize(flags));
		this.Graphics.DrawLines(pen, points);
	}

	/// <summary>
	/// The pen id is the first 32-bit value of the payload and the path id comes from the flags. If
	/// either lookup misses, nothing is drawn.
	/// </summary>
	private void AddDrawPath(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = this.Objects.GetObject(penId) as Pen;
		GraphicsPath path = this.Objects.GetObject(this.GetObjectId(flags)) as GraphicsPath;
		if (pen == null || path == null)
			return;
		this.Graphics.DrawPath(pen, path);
	}

	/// <summary>
	/// Same layout as AddDrawArc: two float angles, then a rect whose coordinate size follows the
	/// flags.
	/// </summary>
	private void AddDrawPie(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
			return;
		int curPos = 0;
		int size = RenderBase.FloatSize;
		float startAngle = this.ReadFloat(data, curPos, size);
		curPos += size;
		float sweepAngle = this.ReadFloat(data, curPos, size);
		curPos += size;
		size = this.GetPointSize(flags);
		RectangleF rect = this.ReadRect(data, ref curPos, size);
		this.Graphics.DrawPie(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// Reads a rect count, then checks that count times four coordinates fits in the payload before
	/// the array is allocated. A negative or oversized count throws before any allocation.
	/// </summary>
	private void AddDrawRects(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
			return;
		int curPos = 0;
		int recordsNum = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		int size = this.GetPointSize(flags);
		this.EnsureAvailable(data, curPos, recordsNum, size * 4);
		RectangleF[] rects = new RectangleF[recordsNum];
		for (int i = 0; i < recordsNum; i++)
		{
			rects[i] = this.ReadRect(data, ref curPos, size);
		}
		this.Graphics.DrawRectangles(pen, rects);
	}

	/// <summary>
	/// Layout: brush (inline colour or id), string-format id, character count, float layout rect,
	/// then UTF-16 text of count times two bytes. The font may be swapped for a substitute or an
	/// embedded font, or the text may be filled as a path. The drawing branch is chosen last.
	/// </summary>
	private void AddDrawString(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");

		int curpos = 0;
		int floatSize = RenderBase.FloatSize;
		bool drawAsPath = false;
		Font font = this.Objects.GetFont(this.GetObjectId(flags));
		bool isSolid;
		Brush brush = this.ReadBrush(data, ref curpos, flags, out isSolid);
		// Cleared before any font lookup so that only a substitution made for this record leaves
		// it set.
		this.Graphics.FontSubstituted = false;

		int format = BitConverter.ToInt32(data, curpos);
		curpos += RenderBase.IntSize;
		// A negative id means no string format; so does an id whose cached object is not a
		// StringFormat.
		StringFormat strFormat = format >= 0 ? this.Objects.GetObject(format) as StringFormat : null;

		int dataLen = BitConverter.ToInt32(data, curpos);
		curpos += RenderBase.IntSize;
		RectangleF layoutRect = this.ReadRect(data, ref curpos, floatSize);
		char[] chars = Encoding.Unicode.GetChars(data, curpos, dataLen * 2);
		string str = new string(chars);

		// For complex-script text whose characters the font lacks, right-to-left text is redrawn
		// in a substitute font with its baseline shifted. Otherwise the embedded-font lookup below
		// is tried.
		if (ComplexScriptHelper.IsComplexScript(str))
		{
			PdfFontBase trueTypeFont = new PdfTrueTypeFont(font);
			if (!trueTypeFont.GetLineInFont(str))
			{
				if (strFormat != null && (strFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font oldFont = font.Clone() as Font;
					font = new Font("", font.Size, font.Style);
					this.OffsetFontCoords(oldFont, font, ref layoutRect);
					oldFont.Dispose();
				}
				else if (font.Name.ToLower().Equals(""))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string styledName = string.Concat(fontName, this.Graphics.GetStyleSuffix(font.Style));
					// The style-qualified key is tried first, then the bare lower-cased name. The
					// font is replaced only if both miss.
					if (!this.TryUseEmbeddedFont(styledName, ref font) && !this.TryUseEmbeddedFont(fontName, ref font))
					{
						Font oldFont = font.Clone() as Font;
						font = new Font("", font.Size, font.Style);
						this.OffsetFontCoords(oldFont, font, ref layoutRect);
						oldFont.Dispose();
					}
				}
			}
			// Indic text is drawn as a glyph path.
			drawAsPath = this.TestIndicChars(str);
		}

		// Same substitution as above, applied to any text. When a bold substitute measures wider
		// than the original, its size drops 0.01 at a time until the excess is below 0.75.
		// Example: old width 50, new width 51 gives an excess of 1, so the font shrinks until the
		// new width is under 50.75.
		if (font.Name.ToLower().Equals(""))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string styledName = string.Concat(fontName, this.Graphics.GetStyleSuffix(font.Style));
			if (!this.TryUseEmbeddedFont(styledName, ref font) && !this.TryUseEmbeddedFont(fontName, ref font))
			{
				// The clone is disposed at the end of the using, after both measurements are done.
				using (Font oldFont = font.Clone() as Font)
				{
					font = new Font("", font.Size, font.Style);
					this.OffsetFontCoords(oldFont, font, ref layoutRect);
					SizeF oldSize = this.MeasureString2(str, oldFont, null);
					SizeF newSize = this.MeasureString2(str, font, null);
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold && newSize.Width - oldSize.Width > 0.75)
					{
						float fontSize = font.Size;
						while (newSize.Width - oldSize.Width >= 0.75)
						{
							fontSize -= 0.01f;
							font = new Font(font.Name, fontSize, font.Style);
							newSize = this.MeasureString2(str, font, null);
						}
					}
				}
			}
		}

		// The path route fills glyph outlines with the brush and skips the format, null-font and
		// rect checks of the other branches.
		if (drawAsPath)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(str, font.FontFamily, (int)font.Style, font.Size, layoutRect, strFormat);
			this.Graphics.FillPath(brush, path);
			path.Dispose();
		}
		else if (strFormat != null && font != null && this.IsValidRect(layoutRect))
		{
			this.Graphics.DrawString(str, font, brush, layoutRect, strFormat);
		}
		else if (font != null && this.IsValidRect(layoutRect))
		{
			// For a zero-size layout rect, temp.Height - nHeight equals the GDI font.Height, which
			// stays fixed in the loop. The font grows 0.5 point per step until the TrueType
			// measured height reaches it. Example: font.Height 16 and measured 14 take steps until
			// the measure is at least 16.
			if (layoutRect.Width == 0 && layoutRect.Height == 0 && font.Name.ToLower().Equals(""))
			{
				using (Bitmap bitMap = new Bitmap(1, 1))
				using (System.Drawing.Graphics measuredGraphics = System.Drawing.Graphics.FromImage(bitMap))
				{
					SizeF temp = measuredGraphics.MeasureString(str, font);
					SizeF fSize = new PdfTrueTypeFont(font).MeasureString(str);
					float nHeight = temp.Height - font.Height;
					while (temp.Height - nHeight > fSize.Height)
					{
						float fSize1 = font.Size + 0.5f;
						font = new Font(font.Name, fSize1, font.Style);
						fSize = new PdfTrueTypeFont(font).MeasureString(str);
					}
				}
			}
			this.Graphics.DrawString(str, font, brush, layoutRect);
		}

		// Only a brush built from an inline colour belongs to this record. A brush from the cache
		// stays owned by the cache.
		if (isSolid)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Succeeds only when the target holds an embedded font under key. It then builds a font from
	/// the first family of that entry's private collection, keeps size and style, and marks the
	/// text as substituted.
	/// </summary>
	private bool TryUseEmbeddedFont(string key, ref Font font)
	{
		if (this.Graphics.EmbeddedFonts.Count <= 0 || !this.Graphics.EmbeddedFonts.ContainsKey(key))
			return false;
		FontCacheEntry entry = this.Graphics.EmbeddedFonts[key];
		PrivateFontCollection collection = entry.GetFontCollection();
		font = new Font(collection.Families[0], font.Size, font.Style);
		this.Graphics.FontSubstituted = true;
		return true;
	}

	/// <summary>
	/// Returns the bounds of the whole string as one character range, in points, measured at 96 DPI
	/// on a throwaway 1x1 bitmap. Null or empty input gives SizeF.Empty.
	/// </summary>
	internal SizeF MeasureString2(String str, Font font, StringFormat format)
	{
		bool flag;
		CharacterRange[] characterRanges;
		RectangleF rect;
		if (str == null)
		{
			return SizeF.Empty;
		}
		if (str.Length == 0)
		{
			return SizeF.Empty;
		}
		flag = false;
		characterRanges = new CharacterRange[] { new CharacterRange(0, str.Length) };
		rect = new RectangleF();
		// A default format is built only when none is passed. Only that one is disposed before
		// returning, so a caller's format is left alive but with its measurable ranges replaced.
		if (format == null)
		{
			flag = true;
			format = this.ConstructDefaultFormat();
		}
		format.SetMeasurableCharacterRanges(characterRanges);
		using (Bitmap bitMap = new Bitmap(1, 1))
		{
			bitMap.SetResolution(96, 96);
			using (System.Drawing.Graphics measuredGraphics = System.Drawing.Graphics.FromImage(bitMap))
			{
				measuredGraphics.PageUnit = GraphicsUnit.Point;
				Region[] measuredRegions = measuredGraphics.MeasureCharacterRanges(str, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				rect = measuredRegions[0].GetBounds(measuredGraphics);
				// Adds the left offset of the measured box twice, once for each side. Example: X
				// 1.5 and width 40 give 43.
				rect.Width += 2 * rect.X;
				if (measuredRegions != null)
				{
					measuredRegions[0].Dispose();
					measuredRegions = null;
				}
			}
		}
		if (flag)
		{
			format.Dispose();
			format = null;
		}
		return rect.Size;
	}

	/// <summary>
	/// Typographic base with trailing spaces measured and clipping off, so leading and trailing
	/// whitespace count toward the width.
	/// </summary>
	private StringFormat ConstructDefaultFormat()
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		format.FormatFlags |= StringFormatFlags.NoClip;
		format.Trimming = StringTrimming.Word;
		return format;
	}

	/// <summary>
	/// Moves the layout rect vertically by the first font's descent minus the second font's. Each
	/// descent is the font height times its descent over its units per em, which keeps baselines
	/// aligned after a font swap.
	/// </summary>
	private void OffsetFontCoords(Font tempFont, Font desFont, ref RectangleF layoutRect)
	{
		PdfFontBase fTemp = new PdfTrueTypeFont(tempFont);
		PdfFontBase fDes = new PdfTrueTypeFont(desFont);
		layoutRect.Y += fTemp.Height * (fTemp.Metrics.DescentDesignUnit / fTemp.Metrics.DesignUnitsPerEm) -
			fDes.Height * (fDes.Metrics.DescentDesignUnit / fDes.Metrics.DesignUnitsPerEm);
		fTemp = null;
		fDes = null;
	}

	/// <summary>
	/// Layout: brush, two skipped 32-bit fields, character count, UTF-16 text, then one float
	/// position per character. Each character is drawn alone in a zero-size rect raised by the font
	/// size in points. Font and brush are used without null checks.
	/// </summary>
	private void AddDrawDriverString(byte[] data, int flags)
	{
		Font font = this.Objects.GetFont(this.GetObjectId(flags));
		int curPos = 0;
		int floatSize = RenderBase.FloatSize;
		bool isSolid;
		Brush brush = this.ReadBrush(data, ref curPos, flags, out isSolid);

		curPos += RenderBase.IntSize * 2;
		int strCount = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		char[] str = Encoding.Unicode.GetChars(data, curPos, strCount * 2);
		curPos += strCount * 2;
		PointF pos = new PointF();
		foreach (char temp in str)
		{
			pos = this.ReadPoint(data, ref curPos, floatSize);
			this.Graphics.DrawString(temp.ToString(), font, brush, new RectangleF(pos.X, pos.Y - font.SizeInPoints, 0, 0));
		}
		if (isSolid)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Skipped on a nested target. Otherwise it takes the container stored under the id in the
	/// first four bytes and ends it.
	/// </summary>
	private void AddEndContainer(byte[] data)
	{
		if (this.Graphics.IsNested)
			return;
		if (data == null)
			throw new ArgumentNullException("");
		int containerPos = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = this.Objects.TakeObject(containerPos) as GraphicsContainer;
		this.Graphics.EndContainer(container);
	}

	/// <summary>
	/// Bit 0x2000 of the flags picks Winding over Alternate. Brush, tension, point count and points
	/// follow, and the brush is not checked for null.
	/// </summary>
	private void AddFillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = this.GetFillMode(flags);
		int curPos = 0;
		Brush brush = this.ReadBrush(data, ref curPos, flags);
		float tension = this.ReadFloat(data, curPos, RenderBase.FloatSize);
		curPos += RenderBase.FloatSize;
		int pointsNum = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		int pointSize = this.GetPointSize(flags);
		PointF[] points = this.ReadPoints(data, ref curPos, pointsNum, pointSize);
		this.Graphics.FillClosedCurve(brush, points, fillMode, tension);
	}

	private void AddFillEllipse(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		Brush brush = this.ReadBrush(data, ref curPos, flags);
		int size = this.GetPointSize(flags);
		RectangleF rect = this.ReadRect(data, ref curPos, size);
		this.Graphics.FillEllipse(brush, rect);
	}

	/// <summary>
	/// The brush is read before the path check, so a missing path still consumes the brush field.
	/// </summary>
	private void AddFillPath(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		GraphicsPath path = this.Objects.GetObject(this.GetObjectId(flags)) as GraphicsPath;
		int curPos = 0;
		Brush brush = this.ReadBrush(data, ref curPos, flags);
		if (path == null)
			return;
		this.Graphics.FillPath(brush, path);
	}

	private void AddFillPie(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		Brush brush = this.ReadBrush(data, ref curPos, flags);
		int size = RenderBase.FloatSize;
		float startAngle = this.ReadFloat(data, curPos, size);
		curPos += size;
		float sweepAngle = this.ReadFloat(data, curPos, size);
		curPos += size;
		size = this.GetPointSize(flags);
		RectangleF rect = this.ReadRect(data, ref curPos, size);
		this.Graphics.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// Layout: brush, point count, points.
	/// </summary>
	private void AddFillPolygon(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		Brush brush = this.ReadBrush(data, ref curPos, flags);
		int pointsNum = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		PointF[] points = this.ReadPoints(data, ref curPos, pointsNum, this.GetPointSize(flags));
		this.Graphics.FillPolygon(brush, points);
	}

	/// <summary>
	/// Layout: brush, rect count, then rects sized by the flags; the count is checked against the
	/// payload before allocation.
	/// </summary>
	private void AddFillRects(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		Brush brush = this.ReadBrush(data, ref curPos, flags);
		int rectsCount = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		int size = this.GetPointSize(flags);
		this.EnsureAvailable(data, curPos, rectsCount, size * 4);
		RectangleF[] rects = new RectangleF[rectsCount];
		for (int i = 0; i < rectsCount; ++i)
		{
			rects[i] = this.ReadRect(data, ref curPos, size);
		}

		if (this.canRecord)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			// While canRecord holds, a non-solid brush or a colour with any channel equal to 255
			// skips this record and ends the test. Example: a white fill is dropped and later
			// fills all draw. A fill such as (10,20,30) draws and keeps the test armed.
			if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				this.canRecord = false;
				return;
			}
		}
		this.Graphics.FillRectangles(brush, rects);
	}

	private void AddFillRegion(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		Brush brush = this.ReadBrush(data, ref curPos, flags);
		Region region = this.Objects.GetObject(this.GetObjectId(flags)) as Region;
		if (region == null)
			return;
		this.Graphics.FillRegion(brush, region);
	}

	/// <summary>
	/// Reads a six-float matrix. The flags' bit 0x2000 chooses whether it is appended or prepended
	/// to the current transform.
	/// </summary>
	private void AddMultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		Matrix matrix = this.ReadMatrix(data, ref curPos, RenderBase.FloatSize);
		MatrixOrder mtxOrder = this.GetMatrixOrder(flags);
		this.Graphics.MultiplyTransform(matrix, mtxOrder);
	}

	/// <summary>
	/// The object type is the flags masked to bits 8 to 15, and the id is the low byte. An unknown
	/// type, or a reader that returns null, leaves any object already cached under that id
	/// untouched.
	/// </summary>
	private void AddObject(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");

		ObjectType type = (ObjectType)(flags & 65280);
		int id = this.GetObjectId(flags);
		int curPos = 0;
		object obj = null;

		switch (type)
		{
			case ObjectType.Brush:
				obj = this.ReadBrushObject(data, ref curPos);
				break;
			case ObjectType.Pen:
				obj = this.ReadPen(data, ref curPos);
				break;
			case ObjectType.Path:
				obj = this.ReadPath(data, ref curPos);
				break;
			case ObjectType.Region:
				obj = this.ReadRegion(data, ref curPos);
				break;
			case ObjectType.Image:
				obj = this.ReadImage(data, ref curPos);
				break;
			case ObjectType.Font:
				obj = this.ReadFont(data, ref curPos);
				break;
			case ObjectType.StringFormat:
				obj = this.ReadStringFormat(data, ref curPos);
				break;
			default:
				break;
		}

		if (obj == null)
			return;
		// Storing under an existing id replaces that entry in the cache.
		this.Objects.SetObject(id, obj);
	}

	/// <summary>
	/// Two floats, dx then dy, move the current clip.
	/// </summary>
	private void AddOffsetClip(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		int size = RenderBase.FloatSize;
		float dx = this.ReadFloat(data, curPos, size);
		curPos += size;
		float dy = this.ReadFloat(data, curPos, size);
		this.Graphics.TranslateClip(dx, dy);
	}

	private void AddResetClip(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("");
		this.Graphics.ResetClip();
	}

	private void AddResetWorldTransform(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("");
		this.Graphics.ResetTransform();
	}

	/// <summary>
	/// Takes the state stored by AddSave under the same stack id. The record's other bytes are
	/// ignored.
	/// </summary>
	private void AddRestore(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int stackPos = BitConverter.ToInt32(data, 0);
		GraphicsState state = this.Objects.TakeObject(stackPos) as GraphicsState;
		this.Graphics.Restore(state);
	}

	private void AddRotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		// A single float angle at offset 0.
		float angle = this.ReadFloat(data, 0, RenderBase.FloatSize);
		MatrixOrder orderType = this.GetMatrixOrder(flags);
		this.Graphics.RotateTransform(angle, orderType);
	}

	/// <summary>
	/// Saves the target's state and keeps it in the cache under the stack id read from the first
	/// four bytes.
	/// </summary>
	private void AddSave(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int stackPos = BitConverter.ToInt32(data, 0);
		this.Objects.PushObject(stackPos, this.Graphics.Save());
	}

	private void AddScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		int size = RenderBase.FloatSize;
		float sx = this.ReadFloat(data, curPos, size);
		curPos += size;
		float sy = this.ReadFloat(data, curPos, size);
		MatrixOrder orderType = this.GetMatrixOrder(flags);
		this.Graphics.ScaleTransform(sx, sy, orderType);
	}

	/// <summary>
	/// The combine mode is bits 8 to 15 of the flags and the path id is the low byte. A missing
	/// path leaves the clip unchanged.
	/// </summary>
	private void AddSetClipPath(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		CombineMode mode = this.GetCombineMode(flags);
		using (GraphicsPath path = this.Objects.GetObject(this.GetObjectId(flags)) as GraphicsPath)
		{
			if (path != null)
				this.Graphics.SetClip(path, mode);
		}
	}

	private void AddSetClipRect(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		RectangleF rect = this.ReadRect(data, ref curPos, RenderBase.FloatSize);
		CombineMode mode = this.GetCombineMode(flags);
		this.Graphics.SetClip(rect, mode);
	}

	private void AddSetClipRegion(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		// A missing region, or one empty against the cache's measuring graphics, leaves the clip
		// as it is.
		CombineMode mode = this.GetCombineMode(flags);
		Region region = this.Objects.GetObject(this.GetObjectId(flags)) as Region;
		if (region == null)
			return;
		if (region.IsEmpty(this.Objects.GetGraphics()))
			return;
		this.Graphics.SetClip(region, mode);
	}

	/// <summary>
	/// World units are ignored. Point stays Point and every other unit becomes Pixel. The scale
	/// multiplies into the current PageScale: example, 1.5 times 0.5 gives 0.75.
	/// </summary>
	private void AddSetPageTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		GraphicsUnit pageUnit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (pageUnit == GraphicsUnit.World)
			return;
		this.Graphics.PageUnit = pageUnit == GraphicsUnit.Point ? GraphicsUnit.Point : GraphicsUnit.Pixel;
		this.Graphics.PageScale = this.Graphics.PageScale * scale;
	}

	/// <summary>
	/// Two 32-bit integers give the origin in whole units.
	/// </summary>
	private void AddSetRenderingOrigin(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		int x = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		int y = BitConverter.ToInt32(data, curPos);
		this.Graphics.SetRenderingOrigin(new Point(x, y));
	}

	/// <summary>
	/// The flags value itself is cast to the hint and set on the native graphics, not through the
	/// wrapped target.
	/// </summary>
	private void AddSetTextRenderingHint(int flags)
	{
		TextRenderingHint hint = (TextRenderingHint)flags;
		this.Graphics.NativeGraphics.TextRenderingHint = hint;
	}

	/// <summary>
	/// No explicit null check here; ReadMatrix throws on a null payload.
	/// </summary>
	private void AddSetWorldTransform(byte[] data)
	{
		int curPos = 0;
		Matrix matrix = this.ReadMatrix(data, ref curPos, RenderBase.FloatSize);
		this.Graphics.SetTransform(matrix);
	}

	private void AddTranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int curPos = 0;
		int size = RenderBase.FloatSize;
		float dx = this.ReadFloat(data, curPos, size);
		curPos += size;
		float dy = this.ReadFloat(data, curPos, size);
		MatrixOrder orderType = this.GetMatrixOrder(flags);
		this.Graphics.TranslateTransform(dx, dy, orderType);
	}

	/// <summary>
	/// Layout: version, a skipped field, pen flags, a skipped field, width. Optional fields follow
	/// in the fixed order of the flag tests below, and then a brush object. A missing field shifts
	/// every later read, so the order of these tests must match the stream.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		// Cleared first so that cap points from an earlier pen do not reach a later DrawCurve.
		this.currentPath = null;
		int version = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		curPos += RenderBase.IntSize;
		int floatSize = RenderBase.FloatSize;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		curPos += RenderBase.IntSize;
		float width = this.ReadFloat(data, curPos, floatSize);
		curPos += floatSize;
		Pen pen = new Pen(Color.Empty, width);

		if ((penFlags & PenFlags.Transform) != 0)
		{
			pen.Transform = this.ReadMatrix(data, ref curPos, RenderBase.FloatSize);
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			pen.StartCap = (LineCap)BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			pen.EndCap = (LineCap)BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			pen.MiterLimit = BitConverter.ToSingle(data, curPos);
			curPos += RenderBase.FloatSize;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			pen.DashCap = (DashCap)BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			pen.DashOffset = BitConverter.ToSingle(data, curPos);
			curPos += RenderBase.FloatSize;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			pen.DashPattern = this.ReadFloatArray(data, ref curPos, RenderBase.FloatSize);
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = this.ReadFloatArray(data, ref curPos, RenderBase.FloatSize);
		}
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			// A custom start cap is skipped whole, using its own length prefix.
			int capSize = BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
			curPos += capSize;
		}
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			// After four skipped fields the end-cap style is read. The cursor then steps one
			// 32-bit value at a time until it meets the pen's version number, and the cap path is
			// read from there. If the version never appears, BitConverter throws at the end of the
			// array.
			curPos += 4 * RenderBase.IntSize;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, curPos);
			int marker;
			do
			{
				curPos += RenderBase.IntSize;
				marker = BitConverter.ToInt32(data, curPos);
			}
			while (marker != version);
			// The pen flags serve as path flags, so bit 0x4000 of the pen flags decides the cap
			// points' size.
			GraphicsPath capPath = this.ReadCustomCapPath(data, ref curPos, (int)penFlags);
			this.currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}

		// The pen's brush always comes last, after every optional field.
		pen.Brush = this.ReadBrushObject(data, ref curPos);
		return pen;
	}

	/// <summary>
	/// Layout: a skipped field, the point count, another skipped field, the points, then one type
	/// byte per point. Unlike ReadPath, no padding is skipped after the types.
	/// </summary>
	private GraphicsPath ReadCustomCapPath(byte[] data, ref int curPos, int flags)
	{
		curPos += RenderBase.IntSize;
		int count = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		curPos += RenderBase.IntSize;
		PointF[] points = this.ReadPoints(data, ref curPos, count, this.GetPointSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, curPos, types, 0, count);
		GraphicsPath path = new GraphicsPath(points, types);
		curPos += count;
		return path;
	}

	/// <summary>
	/// Skips the version and reads the image format. Format 0 yields null, which means nothing is
	/// cached. A bitmap with non-zero width, height and stride is copied as raw pixels. Other
	/// bitmap data, and metafile data, are decoded from a stream.
	/// </summary>
	private Image ReadImage(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		curPos += RenderBase.IntSize;
		int intSize = RenderBase.IntSize;
		Image image = null;
		ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		if ((int)format == 0)
			return image;

		bool isRawPixels = false;
		int length = 0;
		if (format == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, curPos);
			curPos += intSize;
			int height = BitConverter.ToInt32(data, curPos);
			curPos += intSize;
			int stride = BitConverter.ToInt32(data, curPos);
			curPos += intSize;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, curPos);
			curPos += intSize;
			isRawPixels = width != 0 && height != 0 && stride != 0;
			curPos += RenderBase.IntSize;
			if (isRawPixels)
			{
				// Sizes are checked in long arithmetic so a large stride times height cannot wrap.
				// Example: stride 400 and height 100 need 40000 bytes after the cursor.
				long byteCount = (long)stride * height;
				if (width < 0 || height < 0 || stride < 0 || byteCount > (long)data.Length - curPos)
					throw new ArgumentOutOfRangeException("");
				length = (int)byteCount;
				byte[] pixels = new byte[length];
				Array.Copy(data, curPos, pixels, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				// The copy must also fit the stride GDI+ chose for the locked bitmap. On failure
				// the bitmap is released before throwing.
				if (length > (long)Math.Abs(bitmapData.Stride) * height)
				{
					bitmap.UnlockBits(bitmapData);
					bitmap.Dispose();
					throw new ArgumentOutOfRangeException("");
				}
				Marshal.Copy(pixels, 0, bitmapData.Scan0, length);
				bitmap.UnlockBits(bitmapData);
				image = bitmap;
			}
			else
			{
				// A compressed bitmap takes every remaining byte of the payload.
				length = data.Length - curPos;
			}
		}
		else if (format == ObjectImageFormat.Metafile)
		{
			// Metafile data: one field skipped, then a 32-bit byte length.
			curPos += RenderBase.IntSize;
			length = BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
		}

		if (isRawPixels)
			return image;
		// The stream stays open, since Image.FromStream needs it for as long as the image lives.
		MemoryStream stream = new MemoryStream(data, curPos, length);
		image = Image.FromStream(stream);
		return image;
	}

	/// <summary>
	/// Layout: version, point count, path flags, points, one type byte per point, then padding to a
	/// four-byte boundary. Example: five points leave five type bytes plus three padding bytes. A
	/// count of zero or less gives an empty path with only the fill mode set.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		curPos += RenderBase.IntSize;
		GraphicsPath path = null;
		int pointSize = RenderBase.FloatSize;
		int count = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		int pathFlags = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		FillMode fillMode = this.GetFillMode(pathFlags);

		if (count <= 0)
		{
			path = new GraphicsPath();
		}
		else
		{
			pointSize = this.GetPointSize(pathFlags);
			PointF[] points = this.ReadPoints(data, ref curPos, count, pointSize);
			byte[] types = new byte[count];
			Array.Copy(data, curPos, types, 0, count);
			path = new GraphicsPath(points, types);
			curPos += count;
			int padding = count % 4;
			if (padding > 0)
				curPos += 4 - padding;
		}
		path.FillMode = fillMode;
		return path;
	}

	/// <summary>
	/// The stored node count is halved to get the number of combine modes. The modes are read in
	/// stream order but stored reversed. The first node starts the region, and each later node is
	/// combined with it using the next mode in the array. Reading stops early when the payload runs
	/// out.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Region region = null;
		curPos += RenderBase.IntSize;
		int intSize = RenderBase.IntSize;
		int count = BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		count /= 2;
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			CombineMode mode = (CombineMode)BitConverter.ToInt32(data, curPos);
			curPos += intSize;
			modes[modes.Length - 1 - i] = mode;
		}

		region = this.ReadRegionNode(data, ref curPos, intSize);
		if (curPos >= data.Length || modes.Length <= 0)
			return region;
		for (int i = 0; i < modes.Length; i++)
		{
			if (curPos >= data.Length)
				break;
			CombineMode mode = modes[i];
			Region node = this.ReadRegionNode(data, ref curPos, intSize);
			region = this.CombineRegions(region, node, mode);
		}
		return region;
	}

	/// <summary>
	/// Reads a 32-bit node kind, then the node's data. An unrecognised kind, or a null path,
	/// returns null, which makes CombineRegions throw.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int curPos, int size)
	{
		if (data == null)
			throw new ArgumentNullException("");
		Region region = null;
		ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		switch (state)
		{
			case ObjectRegionInitState.Rectangle:
				RectangleF rect = this.ReadRect(data, ref curPos, size);
				region = new Region(rect);
				break;
			case ObjectRegionInitState.GraphpicsPath:
				GraphicsPath path = this.ReadRegionPath(data, ref curPos, size);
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
	/// Skips the path's 32-bit length prefix before reading the path itself.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int curPos, int size)
	{
		if (data == null)
			throw new ArgumentNullException("");
		curPos += RenderBase.IntSize;
		return this.ReadPath(data, ref curPos);
	}

	/// <summary>
	/// Replace returns a clone of other. Every other mode changes region in place and returns it.
	/// An unlisted mode returns region unchanged.
	/// </summary>
	private Region CombineRegions(Region region, Region other, CombineMode mode)
	{
		if (region == null)
			throw new ArgumentNullException("");
		if (other == null)
			throw new ArgumentNullException("");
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

	/// <summary>
	/// Layout: version, em size, unit, style, a skipped field, name length in characters, then the
	/// UTF-16 name. The size is divided by the target's current PageScale: example, 24 at scale 2
	/// gives 12.
	/// </summary>
	private Font ReadFont(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		curPos += RenderBase.IntSize;
		int floatSize = RenderBase.FloatSize;
		float emSize = this.ReadFloat(data, curPos, floatSize);
		curPos += floatSize;
		emSize /= this.Graphics.PageScale;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		FontStyle style = (FontStyle)BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		curPos += RenderBase.IntSize;
		int nameLength = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		int byteLength = nameLength << 1;
		char[] chars = Encoding.Unicode.GetChars(data, curPos, byteLength);
		curPos += byteLength;
		string name = new string(chars);
		return new Font(name, emSize, style, unit);
	}

	/// <summary>
	/// Reads the fixed string-format fields in stream order, including 12 skipped bytes after the
	/// hotkey prefix. The tab stops and measurable ranges counted in the header follow. The
	/// language is masked to its low 16 bits before digit substitution is set.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		curPos += RenderBase.IntSize;
		int intSize = RenderBase.IntSize;
		StringFormatFlags formatFlags = (StringFormatFlags)BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		StringFormat format = new StringFormat(formatFlags);
		curPos += intSize;
		format.Alignment = (StringAlignment)BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		format.LineAlignment = (StringAlignment)BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		int language = BitConverter.ToInt32(data, curPos) & 65535;
		curPos += intSize;
		format.SetDigitSubstitution(language, digitSubstitute);
		float firstTabOffset = BitConverter.ToSingle(data, curPos);
		curPos += RenderBase.FloatSize;
		format.HotkeyPrefix = (HotkeyPrefix)BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		curPos += 12;
		format.Trimming = (StringTrimming)BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		int tabCount = BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		int rangeCount = BitConverter.ToInt32(data, curPos);
		curPos += intSize;

		if (tabCount > 0)
		{
			float[] tabStops = new float[tabCount];
			for (int i = 0; i < tabCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, curPos);
				curPos += RenderBase.FloatSize;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(data, curPos);
				curPos += RenderBase.IntSize;
				int last = BitConverter.ToInt32(data, curPos);
				curPos += RenderBase.IntSize;
				// Ranges are stored as first and last index, so the length is the difference.
				// Example: first 2 and last 5 give a range of length 3.
				ranges[i] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	/// <summary>
	/// Skips the version, then reads a brush type and the data for that type. An unlisted type
	/// returns null. ReadPen and AddObject both use this reader.
	/// </summary>
	private Brush ReadBrushObject(byte[] data, ref int curPos)
	{
		curPos += RenderBase.IntSize;
		BrushType type = (BrushType)BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		Brush brush = null;
		switch (type)
		{
			case BrushType.SolidBrush:
				Color color = this.ReadColor(data, ref curPos);
				brush = new SolidBrush(color);
				break;
			case BrushType.HatchBrush:
				brush = this.ReadHatchBrush(data, ref curPos);
				break;
			case BrushType.TextureBrush:
				brush = this.ReadTextureBrush(data, ref curPos);
				break;
			case BrushType.PathGradientBrush:
				brush = this.ReadPathGradientBrush(data, ref curPos);
				break;
			case BrushType.LienarGradientBrush:
				brush = this.ReadLinearGradientBrush(data, ref curPos);
				break;
		}
		return brush;
	}

	private Brush ReadHatchBrush(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		Color foreColor = this.ReadColor(data, ref curPos);
		Color backColor = this.ReadColor(data, ref curPos);
		return new HatchBrush(style, foreColor, backColor);
	}

	/// <summary>
	/// Reads the rect and four colours, but the brush uses only the first two, at angle 0. Flag
	/// bits then add, in stream order, a transform (2), a blend (8) and interpolation colours (4).
	/// Interpolation colours are read only if bytes remain. Bit 128 turns on gamma correction.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int colorCount = 4;
		GradientBrushFlags brushFlags = this.ReadGradientFlags(data, ref curPos);
		WrapMode wrapMode = this.ReadWrapMode(data, ref curPos);
		int size = RenderBase.FloatSize;
		RectangleF rect = this.ReadRect(data, ref curPos, size);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			colors[i] = this.ReadColor(data, ref curPos);
		}

		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		// Reset to an empty Blend so that only a blend from the stream shapes the gradient.
		brush.Blend = new Blend();
		brush.WrapMode = wrapMode;
		if (((int)brushFlags & 2) > 0)
		{
			brush.Transform = this.ReadMatrix(data, ref curPos, size);
		}
		if (((int)brushFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			curPos = this.ReadBlend(data, curPos, RenderBase.FloatSize, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if (((int)brushFlags & 4) > 0 && curPos < data.Length)
		{
			brush.InterpolationColors = this.ReadColorBlend(data, ref curPos, RenderBase.FloatSize);
		}
		brush.GammaCorrection = ((int)brushFlags & 128) > 0;
		return brush;
	}

	/// <summary>
	/// Layout: flags, wrap mode, centre colour, centre point, surround colours, a skipped length,
	/// and the boundary path. Optional fields follow, each selected by its flag, in the order
	/// tested below. The focus scales carry a skipped count before their point.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		GradientBrushFlags brushFlags = this.ReadGradientFlags(data, ref curPos);
		WrapMode wrapMode = this.ReadWrapMode(data, ref curPos);
		Color centerColor = this.ReadColor(data, ref curPos);
		PointF centerPoint = this.ReadPoint(data, ref curPos, RenderBase.FloatSize);
		int colorCount = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			colors[i] = this.ReadColor(data, ref curPos);
		}
		curPos += RenderBase.IntSize;
		GraphicsPath boundary = this.ReadPath(data, ref curPos);

		PathGradientBrush brush = new PathGradientBrush(boundary.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = colors;
		brush.Blend = new Blend();
		if ((brushFlags & GradientBrushFlags.Matrix) != 0)
		{
			brush.Transform = this.ReadMatrix(data, ref curPos, RenderBase.FloatSize);
		}
		if ((brushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			curPos = this.ReadBlend(data, curPos, RenderBase.FloatSize, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			brush.InterpolationColors = this.ReadColorBlend(data, ref curPos, RenderBase.FloatSize);
		}
		if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			curPos += RenderBase.IntSize;
			brush.FocusScales = this.ReadPoint(data, ref curPos, RenderBase.FloatSize);
		}
		return brush;
	}

	/// <summary>
	/// Layout: flags, wrap mode, an optional six-float transform when flag bit 2 is set, then the
	/// image. The wrap mode is read before the matrix because it comes first in the stream.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int curPos)
	{
		int brushFlags = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		bool hasMatrix = (brushFlags & 2) != 0;
		WrapMode wrapMode = this.ReadWrapMode(data, ref curPos);
		Matrix matrix = null;
		if (hasMatrix)
			matrix = this.ReadMatrix(data, ref curPos, RenderBase.FloatSize);
		Image image = this.ReadImage(data, ref curPos);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasMatrix)
			brush.Transform = matrix;
		return brush;
	}

	/// <summary>
	/// Bit 0x4000 selects short coordinates; without it coordinates are read as floats.
	/// </summary>
	private int GetPointSize(int flags)
	{
		return (flags & 16384) != 0 ? RenderBase.ShortSize : RenderBase.FloatSize;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int curPos)
	{
		int value = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int curPos)
	{
		int value = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Reads a count, then all positions, then all factors. It checks count times two values
	/// against the payload first. It returns the new cursor instead of using a ref parameter. The
	/// sort keeps each factor with its position: positions [1,0] with factors [a,b] become [0,1]
	/// with [b,a].
	/// </summary>
	private int ReadBlend(byte[] data, int startPos, int size, out float[] positions, out float[] factors)
	{
		int curPos = startPos;
		int count = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		this.EnsureAvailable(data, curPos, count, size * 2);
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = this.ReadFloat(data, curPos, size);
			curPos += size;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = this.ReadFloat(data, curPos, size);
			curPos += size;
		}
		Array.Sort<float, float>(positions, factors);
		return curPos;
	}

	/// <summary>
	/// Each entry takes one position plus one four-byte colour, which is why the availability check
	/// uses size + 4. Positions and colours are sorted together, the same way as in ReadBlend.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int curPos, int size)
	{
		int count = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		this.EnsureAvailable(data, curPos, count, size + 4);
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = this.ReadFloat(data, curPos, size);
			curPos += size;
		}
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = this.ReadColor(data, ref curPos);
		}
		ColorBlend blend = new ColorBlend(count);
		Array.Sort<float, Color>(positions, colors);
		blend.Positions = positions;
		blend.Colors = colors;
		return blend;
	}

	/// <summary>
	/// Throws on a negative count, or when count times itemSize exceeds the bytes from curPos to
	/// the end. Long arithmetic stops the product from wrapping. Example: 10 items of 8 bytes need
	/// 80 bytes. A count of zero always passes.
	/// </summary>
	private void EnsureAvailable(byte[] data, int curPos, int count, int itemSize)
	{
		if (count < 0 || (count > 0 && (long)count * itemSize > (long)data.Length - curPos))
			throw new ArgumentOutOfRangeException("");
	}

	/// <summary>
	/// Each point takes two values of the given size; the check runs before the array is allocated.
	/// </summary>
	private PointF[] ReadPoints(byte[] data, ref int curPos, int count, int size)
	{
		this.EnsureAvailable(data, curPos, count, size * 2);
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = this.ReadPoint(data, ref curPos, size);
		}
		return points;
	}

	private PointF ReadPoint(byte[] data, ref int curPos, int size)
	{
		float x = this.ReadFloat(data, curPos, size);
		curPos += size;
		float y = this.ReadFloat(data, curPos, size);
		curPos += size;
		return new PointF(x, y);
	}

	/// <summary>
	/// Reads X, Y, width and height in that order. Each value is read with the given size, and the
	/// cursor moves four times that size.
	/// </summary>
	private RectangleF ReadRect(byte[] data, ref int curPos, int size)
	{
		if (data == null)
			throw new ArgumentNullException("");
		float x = this.ReadFloat(data, curPos, size);
		curPos += size;
		float y = this.ReadFloat(data, curPos, size);
		curPos += size;
		float width = this.ReadFloat(data, curPos, size);
		curPos += size;
		float height = this.ReadFloat(data, curPos, size);
		curPos += size;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Reads four 32-bit integers, 16 bytes in all; used only for the EMF header bounds.
	/// </summary>
	private Rectangle ReadRectangle(byte[] data, ref int curPos)
	{
		int intSize = RenderBase.IntSize;
		int x = BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		int y = BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		int width = BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		int height = BitConverter.ToInt32(data, curPos);
		curPos += intSize;
		return new Rectangle(x, y, width, height);
	}

	/// <summary>
	/// Despite the ref parameter the cursor is not moved, so callers that need the next field must
	/// move it themselves.
	/// </summary>
	private int PeekInt32(byte[] data, ref int curPos)
	{
		return BitConverter.ToInt32(data, curPos);
	}

	/// <summary>
	/// Colours are stored as blue, green, red, alpha bytes; the cursor moves four bytes.
	/// </summary>
	private Color ReadColor(byte[] data, ref int curPos)
	{
		if (data == null)
			throw new ArgumentNullException("");
		byte blue = data[curPos];
		curPos += 1;
		byte green = data[curPos];
		curPos += 1;
		byte red = data[curPos];
		curPos += 1;
		byte alpha = data[curPos];
		curPos += 1;
		return Color.FromArgb(alpha, red, green, blue);
	}

	/// <summary>
	/// The six values are passed in order as m11, m12, m21, m22, dx, dy.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int curPos, int size)
	{
		if (data == null)
			throw new ArgumentNullException("");
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = this.ReadFloat(data, curPos, size);
			curPos += size;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	/// <summary>
	/// A 32-bit count prefix, checked against the payload, then that many values.
	/// </summary>
	private float[] ReadFloatArray(byte[] data, ref int curPos, int size)
	{
		if (data == null)
			throw new ArgumentNullException("");
		int count = BitConverter.ToInt32(data, curPos);
		curPos += RenderBase.IntSize;
		this.EnsureAvailable(data, curPos, count, size);
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = this.ReadFloat(data, curPos, size);
			curPos += size;
		}
		return values;
	}

	/// <summary>
	/// Bits 8 to 15. Example: flags 0x0103 give mode 1, and GetObjectId gives id 3.
	/// </summary>
	private CombineMode GetCombineMode(int flags)
	{
		return (CombineMode)(flags >> 8 & 255);
	}

	private MatrixOrder GetMatrixOrder(int flags)
	{
		if ((flags & 8192) != 0)
			return MatrixOrder.Append;
		return MatrixOrder.Prepend;
	}

	/// <summary>
	/// The low byte, so ids run from 0 to 255.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 255;
	}

	/// <summary>
	/// Bit 0x8000 means the record carries an inline colour instead of a brush id.
	/// </summary>
	private bool IsSolidColor(int flags)
	{
		return (flags & 32768) > 0;
	}

	/// <summary>
	/// Uses the same bit 0x2000 as GetMatrixOrder; which meaning applies depends on the record
	/// type.
	/// </summary>
	private FillMode GetFillMode(int flags)
	{
		if ((flags & 8192) != 0)
			return FillMode.Winding;
		return FillMode.Alternate;
	}

	/// <summary>
	/// Both variants consume four bytes, either an inline BGRA colour or a brush id. A missing id
	/// yields whatever the cache's GetBrush returns for it.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int curPos, int flags)
	{
		Brush brush;
		if (this.IsSolidColor(flags))
		{
			Color color = this.ReadColor(data, ref curPos);
			brush = new SolidBrush(color);
		}
		else
		{
			int brushId = BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
			brush = this.Objects.GetBrush(brushId);
		}
		return brush;
	}

	/// <summary>
	/// Also reports whether the brush was created here, so the caller can dispose it without
	/// disposing a cached brush.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int curPos, int flags, out bool isSolid)
	{
		Brush brush;
		if (this.IsSolidColor(flags))
		{
			Color color = this.ReadColor(data, ref curPos);
			brush = new SolidBrush(color);
			isSolid = true;
		}
		else
		{
			int brushId = BitConverter.ToInt32(data, curPos);
			curPos += RenderBase.IntSize;
			brush = this.Objects.GetBrush(brushId);
			isSolid = false;
		}
		return brush;
	}

	/// <summary>
	/// A GetDC record outside an EMF+ dual metafile switches pass-through on. While it is on,
	/// records in the EMF range go to the base PlayRecord, and the first record outside that range
	/// switches it off.
	/// </summary>
	private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && this.Type != System.Drawing.Imaging.MetafileType.EmfPlusDual)
		{
			this.isInCallback = true;
			return;
		}
		if (!this.isInCallback)
			return;
		if (recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax)
			this.PlayRecord(recordType, flags, dataSize, data, callbackData);
		else
			this.isInCallback = false;
	}

	/// <summary>
	/// Only NaN is rejected; zero, negative and infinite values pass.
	/// </summary>
	private bool IsValidRect(RectangleF rect)
	{
		if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
			return false;
		return !float.IsNaN(rect.Height);
	}

	/// <summary>
	/// Returns null for null images, non-bitmaps and PNGs, and when no encoder matches the MIME
	/// type or saving fails. Otherwise it returns the bitmap re-encoded at quality 100. The caller
	/// then disposes both the stream and the image decoded from it.
	/// </summary>
	private MemoryStream GetImageStream(Image image)
	{
		if (image == null)
			return null;
		if (!(image is Bitmap))
			return null;
		if (image.RawFormat.Equals(ImageFormat.Png))
			return null;

		MemoryStream memStream = new MemoryStream();
		EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = quality;
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo codec = null;
		foreach (ImageCodecInfo encoder in encoders)
		{
			if (encoder.MimeType == "")
			{
				codec = encoder;
				break;
			}
		}

		if (codec == null)
		{
			memStream.Dispose();
			memStream = null;
			return memStream;
		}
		try
		{
			try
			{
				image.Save(memStream, codec, parameters);
			}
			catch
			{
				memStream.Dispose();
				memStream = null;
			}
		}
		finally
		{
			quality.Dispose();
		}
		return memStream;
	}

	/// <summary>
	/// True when any character falls in U+0900 to U+097F; an empty string returns false.
	/// </summary>
	private bool TestIndicChars(string str)
	{
		foreach (char c in str)
		{
			if (c >= 0x900 && c <= 0x97f)
			{
				return true;
			}
		}
		return false;
	}
}

/*
 * Replays a metafile through a GDI+ enumeration callback and forwards each decoded drawing, state,
 * transform and clip operation to the MetafileSource that GetSource returns. The callback copies
 * each record's payload into a managed buffer and dispatches on the record type. Each handler then
 * reads fields from that buffer with a running byte index, so fields must be read in exactly the
 * order the record stores them. Object records (brushes, pens, paths, regions, images, fonts,
 * string formats) are decoded once and stored in an ObjectTable under the id in the low byte of
 * the flags, where later drawing records look them up. Save and container records store their GDI+
 * state objects in the same table, keyed by a stack index, so that Restore and EndContainer can
 * find them again.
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

internal class MetafileRenderer : GdiPageRenderer
{
	/// <summary>
	/// Only the first constructor assigns metafileType; after the MetafileSource constructor this
	/// returns the enum's default value. RenderEmfRecord compares it with EmfPlusDual.
	/// </summary>
	public override MetafileType Type
	{
		get
		{
			return this.metafileType;
		}
	}

	/// <summary>
	/// Creates the table on first access. Dispose2 tests the field instead of this property, so
	/// disposing never creates a table just to throw it away.
	/// </summary>
	private ObjectTable Objects
	{
		get
		{
			if (this.objects == null)
			{
				this.objects = new ObjectTable();
			}
			return this.objects;
		}
	}

	/// <summary>
	/// isFirstFill starts true so that FillRectangles applies its first-fill test to the first
	/// rectangle fill it sees.
	/// </summary>
	public MetafileRenderer(MetafileType metafileType, SizeF size) : base(size)
	{
		this.isFirstFill = true;
		this.metafileType = metafileType;
		this.widthConvertor = new PdfUnitConvertor(size.Width);
		this.heightConvertor = new PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// metafileType is not set here, so Type keeps the enum default for renderers built this way.
	/// </summary>
	public MetafileRenderer(MetafileSource source, SizeF size) : base(source)
	{
		this.isFirstFill = true;
		this.widthConvertor = new PdfUnitConvertor(size.Width);
		this.heightConvertor = new PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// Runs base cleanup first, then releases the object table and the custom end cap path. Both
	/// fields are set to null, so a repeated call finds nothing more to dispose.
	/// </summary>
	public override void Dispose2()
	{
		base.Dispose2();
		if (this.objects != null)
		{
			this.objects.Dispose();
			this.objects = null;
		}
		if (this.customEndCapPath != null)
		{
			this.customEndCapPath.Dispose();
			this.customEndCapPath = null;
		}
	}

	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(this.RenderMetafileCallBack);
	}

	/// <summary>
	/// Invoked once per record. Every exception thrown inside the try block is caught and ignored,
	/// and the method always returns true, so a record that fails to parse does not stop
	/// enumeration of the rest.
	/// </summary>
	private bool RenderMetafileCallBack(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// The buffer is allocated even when data is IntPtr.Zero. Handlers then get a zero-filled
		// array of dataSize bytes rather than null, so their null checks do not fire for such
		// records.
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, buffer, 0, dataSize);
		}
		// Called before the dispatch for every record, so that a GetDC record can turn EMF
		// pass-through on, and the first non-EMF record can turn it off before that record is
		// handled.
		this.RenderEmfRecord(recordType, flags, dataSize, data, callbackData);
		try
		{
			// The plain EMF header goes to the overload that derives an offset and scale from its
			// bounds. The EMF+ Header record goes to the overload that only copies the page unit
			// and scale.
			if (recordType == EmfPlusRecordType.EmfHeader)
			{
				this.SetupPage(buffer);
			}
			else if (recordType == EmfPlusRecordType.EmfEof)
			{
				this.ClosePage();
			}
			else
			{
				switch (recordType)
				{
					case EmfPlusRecordType.Header:
						this.SetupPage(buffer, flags);
						break;
					case EmfPlusRecordType.EndOfFile:
						this.ClosePage();
						break;
					case EmfPlusRecordType.Object:
						this.RenderObjectRecord(buffer, flags);
						break;
					case EmfPlusRecordType.Clear:
						this.Clear(buffer);
						break;
					case EmfPlusRecordType.FillRects:
						this.FillRectangles(buffer, flags);
						break;
					case EmfPlusRecordType.DrawRects:
						this.DrawRectangles(buffer, flags);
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
						this.BeginContainer(buffer);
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
					// Only the first page transform record for a source takes effect. The flag is
					// set before the transform is applied, so every later SetPageTransform record
					// is ignored, even if applying the first one threw.
					case EmfPlusRecordType.SetPageTransform:
						if (!this.GetSource().IsPageTransformSet())
						{
							this.GetSource().SetPageTransformSet(true);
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
					// Record types with no handler here are passed to RenderRecord. A false result
					// raises an exception, which the surrounding catch absorbs.
					default:
						if (!this.RenderRecord(recordType, flags, dataSize, data, callbackData))
						{
							throw new Exception(PdfNamedAction.b("", 10));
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
	/// Ignores both arguments. It copies the renderer's page unit and scale to the source, but only
	/// when they differ from Display and 1, which leaves the source's own settings unchanged in the
	/// default case.
	/// </summary>
	private void SetupPage(byte[] data, int flags)
	{
		if (this.GetPageUnit() != GraphicsUnit.Display)
		{
			this.GetSource().SetPageUnit(this.GetPageUnit());
		}
		if (this.GetPageScale() != 1f)
		{
			this.GetSource().SetPageScale(this.GetPageScale());
		}
	}

	/// <summary>
	/// Reads the header's first integer rectangle as the bounds, then discards a second rectangle
	/// and ten further integers. It turns the bounds into an offset and a scale for the source.
	/// Example: bounds at (10,20) sized 100x50 become 101x51 at the origin. With source bounds of
	/// 202x102 (not embedded), scaleX = 202/101 = 2 and scaleY = 102/51 = 2. The offset is (-10+2,
	/// -20+2) = (-8,-18), and SetTransformation receives that offset and the scale (2,2).
	/// </summary>
	private void SetupPage(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		int intSize = MetafilePlayerBase.Int32Size;
		int index = 0;
		Rectangle bounds = this.ReadRectangle(data, ref index);
		this.ReadRectangle(data, ref index);
		// These values are read only to step the index past them; nothing is kept.
		for (int i = 0; i < 10; i++)
		{
			BitConverter.ToInt32(data, index);
			index += intSize;
		}
		// The original origin is captured before the bounds are moved to (0,0), so the scale and
		// offset steps below still see it.
		PointF location = bounds.Location;
		if (location != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}
		SizeF size;
		// An embedded source scales against the header's own bounds, which gives a factor of 1.
		// Any other source scales against its target bounds.
		if (this.GetSource().IsEmbedded())
		{
			size = bounds.Size;
		}
		else
		{
			size = this.GetSource().GetBounds().Size;
		}
		float scaleX = (size.Width == bounds.Width) ? 1f : size.Width / bounds.Width;
		float scaleY = (size.Height + location.Y == bounds.Height) ? 1f : size.Height / bounds.Height;
		PointF offset = PointF.Empty;
		if (location != PointF.Empty)
		{
			// When an origin coordinate is negative, the scale divides the size plus that negative
			// coordinate by the bounds dimension instead of using the plain size.
			if (location.X < 0f)
			{
				scaleX = (size.Width + location.X == bounds.Width) ? 1f : (size.Width + location.X) / bounds.Width;
			}
			if (location.Y < 0f)
			{
				scaleY = (size.Width + location.Y == bounds.Height) ? 1f : (size.Height + location.Y) / bounds.Height;
			}
			offset = new PointF(-location.X + 2f, -location.Y + 2f);
		}
		// SetTransformation is skipped whenever either origin coordinate is negative, so the scale
		// and offset computed for that case are not applied. ResetPageState still runs in every
		// case.
		if (location.X >= 0f && location.Y >= 0f)
		{
			this.GetSource().SetTransformation(offset, new SizeF(scaleX, scaleY));
		}
		this.ResetPageState();
	}

	private void ResetPageState()
	{
		this.GetSource().ResetPageState();
	}

	private void ClosePage()
	{
		this.GetSource().ClosePage();
	}

	/// <summary>
	/// Does nothing for embedded sources; EndContainer makes the same check, so the two stay
	/// paired. The record holds a destination rectangle and a source rectangle, both as 4-byte
	/// floats. The stack index follows at byte 32, and the unit comes straight from the flags.
	/// </summary>
	private void BeginContainer(byte[] data, int flags)
	{
		if (this.GetSource().IsEmbedded())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		int index = 0;
		int floatSize = MetafilePlayerBase.SingleSize;
		RectangleF destRect = this.ReadRectangleF(data, ref index, floatSize);
		RectangleF srcRect = this.ReadRectangleF(data, ref index, floatSize);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = this.GetSource().BeginContainer(destRect, srcRect, unit);
		// PeekInt32 leaves the index where it is, which is harmless here because nothing is read
		// after the stack index.
		int stackIndex = this.PeekInt32(data, ref index);
		// The container is stored under the record's stack index, and EndContainer later uses that
		// index to retrieve it.
		this.Objects.Add(stackIndex, container);
	}

	/// <summary>
	/// The record carries only the stack index in its first four bytes. The container is opened on
	/// the source before the index is read.
	/// </summary>
	private void BeginContainer(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		GraphicsContainer container = this.GetSource().BeginContainer();
		int index = 0;
		int stackIndex = this.PeekInt32(data, ref index);
		this.Objects.Add(stackIndex, container);
	}

	/// <summary>
	/// The payload is a single color, stored as blue, green, red and alpha bytes (see ReadColor).
	/// </summary>
	private void Clear(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		int index = 0;
		Color color = this.ReadColor(data, ref index);
		this.GetSource().Clear(color);
	}

	/// <summary>
	/// If the pen id in the flags has no entry, or the entry is not a Pen, nothing is drawn. The
	/// two angles are always 4-byte floats. Only the rectangle uses the narrower point width when
	/// the flags select it.
	/// </summary>
	private void DrawArc(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int size = MetafilePlayerBase.SingleSize;
		int index = 0;
		float startAngle = this.ReadSingle(data, index, size);
		index += size;
		float sweepAngle = this.ReadSingle(data, index, size);
		index += size;
		// The size variable is reused: from here on it holds the coordinate width chosen by bit
		// 0x4000 of the flags.
		size = this.GetPointSize(flags);
		RectangleF rectangle = this.ReadRectangleF(data, ref index, size);
		this.GetSource().DrawArc(pen, rectangle, startAngle, sweepAngle);
	}

	/// <summary>
	/// The payload is an integer point count followed by that many points, each of the width the
	/// flags select.
	/// </summary>
	private void DrawBeziers(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int index = 0;
		int size = MetafilePlayerBase.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += size;
		size = this.GetPointSize(flags);
		PointF[] points = this.ReadPoints(data, ref index, count, size);
		this.GetSource().DrawBeziers(pen, points);
	}

	/// <summary>
	/// Unlike most handlers here, this one checks neither the buffer nor the pen before drawing.
	/// The layout is tension, count, then points, and the fill mode passed on is always Winding.
	/// </summary>
	private void DrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		int index = 0;
		float tension = this.ReadSingle(data, index, MetafilePlayerBase.Int32Size);
		index += MetafilePlayerBase.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		PointF[] points = this.ReadPoints(data, ref index, count, this.GetPointSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		this.GetSource().DrawClosedCurve(pen, points, tension, fillMode);
	}

	/// <summary>
	/// Reads tension and offset, skips a third 4-byte value, then reads the point count and the
	/// points. The offset float is truncated to an int, and the segment count passed to the source
	/// is always 1.
	/// </summary>
	private void DrawCurve(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		int index = 0;
		float tension = this.ReadSingle(data, index, MetafilePlayerBase.Int32Size);
		index += MetafilePlayerBase.Int32Size;
		float offset = this.ReadSingle(data, index, MetafilePlayerBase.Int32Size);
		index += MetafilePlayerBase.Int32Size;
		this.ReadSingle(data, index, MetafilePlayerBase.Int32Size);
		index += MetafilePlayerBase.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		PointF[] points = this.ReadPoints(data, ref index, count, this.GetPointSize(flags));
		PointF[] capPoints = null;
		// The cap points come from the most recently decoded pen that had a custom end cap, not
		// from the pen looked up for this record. ReadPen clears this path when it decodes a pen
		// without one.
		if (this.customEndCapPath != null)
		{
			capPoints = this.customEndCapPath.PathPoints;
		}
		this.GetSource().DrawCurve(pen, points, capPoints, (int)offset, 1, tension);
	}

	private void DrawEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int index = 0;
		int size = this.GetPointSize(flags);
		RectangleF rectangle = this.ReadRectangleF(data, ref index, size);
		this.GetSource().DrawEllipse(pen, rectangle);
	}

	/// <summary>
	/// Field order: image attributes id, source unit, source rectangle as floats, then a
	/// destination rectangle of the point width from the flags. The image id comes from the flags,
	/// and a missing or non-Image entry skips the draw.
	/// </summary>
	private void DrawImage(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		Image image = this.Objects.GetObject(this.GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int index = 0;
		int size = MetafilePlayerBase.Int32Size;
		int attributesId = BitConverter.ToInt32(data, index);
		if (attributesId >= 0)
		{
			this.Objects.GetObject(attributesId);
		}
		index += size;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
		index += size;
		size = MetafilePlayerBase.SingleSize;
		RectangleF srcRect = this.ReadRectangleF(data, ref index, size);
		size = this.GetPointSize(flags);
		RectangleF destRect = this.ReadRectangleF(data, ref index, size);
		// EncodeImage returns null for images it does not re-encode; those are drawn as stored.
		// Otherwise a copy decoded from the new encoding is drawn, and that copy is disposed
		// before its stream, because GDI+ needs the stream while an image made from it is alive.
		MemoryStream stream = this.EncodeImage(image);
		if (stream == null)
		{
			this.GetSource().DrawImage(image, destRect, srcRect, unit);
			return;
		}
		Image encoded = Image.FromStream(stream);
		this.GetSource().DrawImage(encoded, destRect, srcRect, unit);
		encoded.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// Same leading fields as DrawImage, but after the source rectangle comes a point count and
	/// destination points instead of a rectangle. An attributes id below zero means none, and an id
	/// whose entry is not ImageAttributes also gives null.
	/// </summary>
	private void DrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Image image = this.Objects.GetObject(this.GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int index = 0;
		int size = MetafilePlayerBase.Int32Size;
		int attributesId = BitConverter.ToInt32(data, index);
		index += size;
		ImageAttributes attributes = (attributesId >= 0) ? (this.Objects.GetObject(attributesId) as ImageAttributes) : null;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
		index += size;
		size = MetafilePlayerBase.SingleSize;
		RectangleF srcRect = this.ReadRectangleF(data, ref index, size);
		int count = BitConverter.ToInt32(data, index);
		index += size;
		size = this.GetPointSize(flags);
		PointF[] points = this.ReadPoints(data, ref index, count, size);
		MemoryStream stream = this.EncodeImage(image);
		if (stream == null)
		{
			this.GetSource().DrawImage(image, points, srcRect, unit, attributes);
			return;
		}
		Image encoded = Image.FromStream(stream);
		this.GetSource().DrawImage(encoded, points, srcRect, unit, attributes);
		encoded.Dispose();
		stream.Dispose();
	}

	/// <summary>
	/// The payload is a point count followed by the points. A missing pen skips the record.
	/// </summary>
	private void DrawLines(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int index = 0;
		int size = MetafilePlayerBase.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += size;
		size = this.GetPointSize(flags);
		PointF[] points = this.ReadPoints(data, ref index, count, size);
		this.GetSource().DrawLines(pen, points);
	}

	/// <summary>
	/// The pen id is the first integer of the payload, while the path id is in the low byte of the
	/// flags. The draw happens only when both ids resolve to objects of the right type.
	/// </summary>
	private void DrawPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = this.Objects.GetObject(penId) as Pen;
		GraphicsPath path = this.Objects.GetObject(this.GetObjectId(flags)) as GraphicsPath;
		if (pen != null && path != null)
		{
			this.GetSource().DrawPath(pen, path);
		}
	}

	/// <summary>
	/// Same layout as DrawArc: two float angles, then a rectangle of the point width from the
	/// flags.
	/// </summary>
	private void DrawPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int index = 0;
		int size = MetafilePlayerBase.SingleSize;
		float startAngle = this.ReadSingle(data, index, size);
		index += size;
		float sweepAngle = this.ReadSingle(data, index, size);
		index += size;
		size = this.GetPointSize(flags);
		RectangleF rectangle = this.ReadRectangleF(data, ref index, size);
		this.GetSource().DrawPie(pen, rectangle, startAngle, sweepAngle);
	}

	/// <summary>
	/// The payload is a rectangle count followed by that many rectangles, each read with the point
	/// width from the flags.
	/// </summary>
	private void DrawRectangles(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		Pen pen = this.Objects.GetObject(this.GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int index = 0;
		int size = MetafilePlayerBase.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += size;
		size = this.GetPointSize(flags);
		RectangleF[] rectangles = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rectangles[i] = this.ReadRectangleF(data, ref index, size);
		}
		this.GetSource().DrawRectangles(pen, rectangles);
	}

	/// <summary>
	/// Layout: brush (inline color or id), string format id, character count, layout rectangle as
	/// floats, then UTF-16 text of count*2 bytes. Before drawing, the font may be replaced. Text
	/// the PDF font cannot show, and Symbol fonts, are mapped to a private font or to a fallback
	/// family with the baseline realigned.
	/// </summary>
	private void DrawString(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		int index = 0;
		int floatSize = MetafilePlayerBase.SingleSize;
		bool isDevanagari = false;
		Font font = this.Objects.GetFont(this.GetObjectId(flags));
		bool ownsBrush;
		Brush brush = this.GetBrush(data, ref index, flags, out ownsBrush);
		// Reset for every string; only the private-font branches below set it back to true.
		this.GetSource().SetPrivateFontUsed(false);
		int formatId = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		// A negative id means no format. An id whose entry is not a StringFormat also gives null,
		// which selects the unformatted draw below.
		StringFormat format = (formatId >= 0) ? (this.Objects.GetObject(formatId) as StringFormat) : null;
		int length = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		RectangleF layoutRect = this.ReadRectangleF(data, ref index, floatSize);
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, length * 2);
		string text = new string(chars);

		// Font substitution happens only for text that needs Unicode and whose characters
		// PdfTrueTypeFont reports as not covered by the font. Right-to-left text always gets the
		// fallback family. A Symbol font first tries the private fonts, then falls back.
		if (PdfString.NeedsUnicode(text))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(font);
			if (!pdfFont.GetLineInFont(text))
			{
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font original = font.Clone() as Font;
					font = new Font(PdfNamedAction.b("", 2), font.Size, font.Style);
					this.AdjustBaseline(original, font, ref layoutRect);
					original.Dispose();
				}
				else if (font.Name.ToLower().Equals("symbol"))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string styledName = string.Concat(fontName, this.GetSource().GetStyleSuffix(font.Style));
					// Private fonts are looked up first by the lower-cased original name with the
					// style suffix, then by the bare name. The first family of the matched
					// collection is used at the same size and style.
					if (this.GetSource().GetPrivateFonts().Count > 0 && this.GetSource().GetPrivateFonts().ContainsKey(styledName))
					{
						PrivateFontCollection collection = this.GetSource().GetPrivateFonts()[styledName].GetFontCollection();
						font = new Font(collection.Families[0], font.Size, font.Style);
						this.GetSource().SetPrivateFontUsed(true);
					}
					else if (this.GetSource().GetPrivateFonts().Count > 0 && this.GetSource().GetPrivateFonts().ContainsKey(fontName))
					{
						PrivateFontCollection collection = this.GetSource().GetPrivateFonts()[fontName].GetFontCollection();
						font = new Font(collection.Families[0], font.Size, font.Style);
						this.GetSource().SetPrivateFontUsed(true);
					}
					else
					{
						Font original = font.Clone() as Font;
						font = new Font(PdfNamedAction.b("", 2), font.Size, font.Style);
						this.AdjustBaseline(original, font, ref layoutRect);
						original.Dispose();
					}
				}
			}
			// The Devanagari test runs only on this Unicode path, so text that needs no Unicode is
			// never drawn as outlines.
			isDevanagari = this.ContainsDevanagari(text);
		}

		// This second Symbol check runs whether or not the block above already substituted. A font
		// replaced above by a private family or the fallback no longer has the Symbol name and
		// skips it.
		if (font.Name.ToLower().Equals("symbol"))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string styledName = string.Concat(fontName, this.GetSource().GetStyleSuffix(font.Style));
			if (this.GetSource().GetPrivateFonts().Count > 0 && this.GetSource().GetPrivateFonts().ContainsKey(styledName))
			{
				PrivateFontCollection collection = this.GetSource().GetPrivateFonts()[styledName].GetFontCollection();
				font = new Font(collection.Families[0], font.Size, font.Style);
				this.GetSource().SetPrivateFontUsed(true);
			}
			else if (this.GetSource().GetPrivateFonts().Count > 0 && this.GetSource().GetPrivateFonts().ContainsKey(fontName))
			{
				PrivateFontCollection collection = this.GetSource().GetPrivateFonts()[fontName].GetFontCollection();
				font = new Font(collection.Families[0], font.Size, font.Style);
				this.GetSource().SetPrivateFontUsed(true);
			}
			else
			{
				Font original = font.Clone() as Font;
				try
				{
					font = new Font(PdfNamedAction.b("", 2), font.Size, font.Style);
					this.AdjustBaseline(original, font, ref layoutRect);
					SizeF originalSize = this.MeasureString(text, original, null);
					SizeF size = this.MeasureString(text, font, null);
					// For bold fallback fonts, the size is stepped down by 0.01 until the measured
					// width exceeds the original by less than 0.75 points. Example: widths 50.0
					// against 48.9 differ by 1.1, so the size shrinks until the difference drops
					// below 0.75.
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold && size.Width - originalSize.Width > 0.75)
					{
						float fontSize = font.Size;
						while (size.Width - originalSize.Width >= 0.75)
						{
							fontSize -= 0.01f;
							font = new Font(font.Name, fontSize, font.Style);
							size = this.MeasureString(text, font, null);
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

		// Devanagari text is filled as glyph outlines built with GraphicsPath.AddString instead of
		// being drawn as text.
		if (isDevanagari)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(text, font.FontFamily, (int)font.Style, font.Size, layoutRect, format);
			this.GetSource().FillPath(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && this.IsValidRectangle(layoutRect))
		{
			this.GetSource().DrawString(text, font, brush, layoutRect, format);
		}
		else if (font != null && this.IsValidRectangle(layoutRect))
		{
			// For an unsized Symbol layout rectangle, the font grows in steps of 0.5 until its
			// PDF-measured height reaches the GDI font height. gdiSize.Height minus extraHeight
			// equals the original font.Height, so that target stays fixed. Example: target 20 with
			// PDF height 18 keeps growing the size until the PDF height is at least 20.
			if (layoutRect.Width == 0f && layoutRect.Height == 0f && font.Name.ToLower().Equals("symbol"))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						SizeF gdiSize = graphics.MeasureString(text, font);
						SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						float extraHeight = gdiSize.Height - font.Height;
						while (gdiSize.Height - extraHeight > pdfSize.Height)
						{
							float fontSize = font.Size + 0.5f;
							font = new Font(font.Name, fontSize, font.Style);
							pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}
			this.GetSource().DrawString(text, font, brush, layoutRect);
		}

		// Only a brush created from an inline color belongs to this method. Brushes taken from the
		// object table stay there for later records.
		if (ownsBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Measures in points on a 1x1 bitmap at 96 DPI, using one character range that covers the
	/// whole string inside an effectively unbounded rectangle. Null or empty text returns
	/// SizeF.Empty without measuring. A caller's format has its measurable ranges overwritten.
	/// </summary>
	internal SizeF MeasureString(string text, Font font, StringFormat format)
	{
		if (text == null)
		{
			return SizeF.Empty;
		}
		if (text.Length == 0)
		{
			return SizeF.Empty;
		}
		bool ownsFormat = false;
		CharacterRange[] ranges = new CharacterRange[]
		{
			new CharacterRange(0, text.Length)
		};
		RectangleF bounds = default(RectangleF);
		if (format == null)
		{
			ownsFormat = true;
			format = this.CreateMeasureFormat();
		}
		format.SetMeasurableCharacterRanges(ranges);
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				Region[] regions = graphics.MeasureCharacterRanges(text, font, new RectangleF(0, 0, int.MaxValue, int.MaxValue), format);
				bounds = regions[0].GetBounds(graphics);
				// The left inset of the measured range is added a second time, so the width also
				// covers an equal inset on the right. Example: bounds X 1.5 and width 40 give 43.
				bounds.Width += 2f * bounds.X;
				if (regions != null)
				{
					regions[0].Dispose();
				}
			}
		}
		// Only a format created here for the measurement is disposed; a caller's format is left
		// open.
		if (ownsFormat)
		{
			format.Dispose();
		}
		return bounds.Size;
	}

	/// <summary>
	/// Builds a copy of GenericTypographic that counts trailing spaces and does not clip. A new
	/// copy is made on each call, so the shared generic format is never modified.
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
	/// Moves the layout rectangle down by the difference in ascent between the two fonts, so the
	/// replacement's baseline lands where the original's would. Example: height 12 with an ascent
	/// ratio of 0.8 gives 9.6, against 12 with 0.75 giving 9, so Y increases by 0.6.
	/// </summary>
	private void AdjustBaseline(Font original, Font replacement, ref RectangleF layoutRect)
	{
		PdfFontBase originalFont = new PdfTrueTypeFont(original);
		PdfFontBase replacementFont = new PdfTrueTypeFont(replacement);
		layoutRect.Y += originalFont.Height * (originalFont.Metrics.Ascent / originalFont.Metrics.Height) - replacementFont.Height * (replacementFont.Metrics.Ascent / replacementFont.Metrics.Height);
		originalFont = null;
		replacementFont = null;
	}

	/// <summary>
	/// After the brush come two ignored integers, then the glyph count, the UTF-16 characters, and
	/// one float position per character. Each character is drawn on its own. Its zero-size
	/// rectangle is placed the font's size in points above the recorded position.
	/// </summary>
	private void DrawDriverString(byte[] data, int flags)
	{
		Font font = this.Objects.GetFont(this.GetObjectId(flags));
		int index = 0;
		int size = MetafilePlayerBase.SingleSize;
		bool ownsBrush;
		Brush brush = this.GetBrush(data, ref index, flags, out ownsBrush);
		BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		int glyphCount = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, glyphCount * 2);
		index += glyphCount * 2;
		foreach (char c in chars)
		{
			PointF point = this.ReadPoint(data, ref index, size);
			RectangleF layoutRect = new RectangleF(point.X, point.Y - font.SizeInPoints, 0f, 0f);
			this.GetSource().DrawString(c.ToString(), font, brush, layoutRect);
		}
		if (ownsBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Skipped for embedded sources, matching BeginContainer. The stack index is the first integer
	/// of the payload, and the container stored under it is taken back from the table.
	/// </summary>
	private void EndContainer(byte[] data)
	{
		if (this.GetSource().IsEmbedded())
		{
			return;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = this.Objects.TakeObject(stackIndex) as GraphicsContainer;
		this.GetSource().EndContainer(container);
	}

	/// <summary>
	/// Fill mode comes from bit 0x2000 of the flags. The payload is brush, float tension, point
	/// count, then points; the buffer is not checked for null here.
	/// </summary>
	private void FillClosedCurve(byte[] data, int flags)
	{
		FillMode fillMode = this.GetFillMode(flags);
		int index = 0;
		Brush brush = this.GetBrush(data, ref index, flags);
		float tension = this.ReadSingle(data, index, MetafilePlayerBase.SingleSize);
		index += MetafilePlayerBase.SingleSize;
		int count = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		int size = this.GetPointSize(flags);
		PointF[] points = this.ReadPoints(data, ref index, count, size);
		this.GetSource().FillClosedCurve(brush, points, fillMode, tension);
	}

	/// <summary>
	/// The brush comes first, then a rectangle of the point width from the flags.
	/// </summary>
	private void FillEllipse(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		int index = 0;
		Brush brush = this.GetBrush(data, ref index, flags);
		int size = this.GetPointSize(flags);
		RectangleF rectangle = this.ReadRectangleF(data, ref index, size);
		this.GetSource().FillEllipse(brush, rectangle);
	}

	/// <summary>
	/// The brush is read even when the path id does not resolve to a GraphicsPath. In that case
	/// nothing is filled.
	/// </summary>
	private void FillPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		GraphicsPath path = this.Objects.GetObject(this.GetObjectId(flags)) as GraphicsPath;
		int index = 0;
		Brush brush = this.GetBrush(data, ref index, flags);
		if (path == null)
		{
			return;
		}
		this.GetSource().FillPath(brush, path);
	}

	/// <summary>
	/// The brush comes first, then two float angles and the rectangle. The rectangle is passed to
	/// the source as separate coordinates.
	/// </summary>
	private void FillPie(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int index = 0;
		Brush brush = this.GetBrush(data, ref index, flags);
		int size = MetafilePlayerBase.SingleSize;
		float startAngle = this.ReadSingle(data, index, size);
		index += size;
		float sweepAngle = this.ReadSingle(data, index, size);
		index += size;
		size = this.GetPointSize(flags);
		RectangleF rectangle = this.ReadRectangleF(data, ref index, size);
		this.GetSource().FillPie(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// The brush is followed by a point count and the points.
	/// </summary>
	private void FillPolygon(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		int index = 0;
		Brush brush = this.GetBrush(data, ref index, flags);
		int size = MetafilePlayerBase.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += size;
		size = this.GetPointSize(flags);
		PointF[] points = this.ReadPoints(data, ref index, count, size);
		this.GetSource().FillPolygon(brush, points);
	}

	/// <summary>
	/// The brush is followed by a rectangle count and that many rectangles.
	/// </summary>
	private void FillRectangles(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		int index = 0;
		Brush brush = this.GetBrush(data, ref index, flags);
		int size = MetafilePlayerBase.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += size;
		size = this.GetPointSize(flags);
		RectangleF[] rectangles = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rectangles[i] = this.ReadRectangleF(data, ref index, size);
		}
		// While isFirstFill is true, the fill is dropped if the brush is not a SolidBrush, or if
		// any color channel of the brush is 255; dropping it also clears the flag. Example: a
		// first white fill (255,255,255) is discarded. A first fill of (200,10,10) is drawn and
		// leaves the flag set, so the next fill is tested as well.
		if (this.isFirstFill)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				this.isFirstFill = false;
				return;
			}
		}
		this.GetSource().FillRectangles(brush, rectangles);
	}

	/// <summary>
	/// The brush is read first. The region id in the flags must resolve to a Region, or the record
	/// is skipped.
	/// </summary>
	private void FillRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		int index = 0;
		Brush brush = this.GetBrush(data, ref index, flags);
		Region region = this.Objects.GetObject(this.GetObjectId(flags)) as Region;
		if (region == null)
		{
			return;
		}
		this.GetSource().FillRegion(brush, region);
	}

	/// <summary>
	/// The payload is six floats for the matrix. Bit 0x2000 of the flags chooses whether it is
	/// appended or prepended to the current transform.
	/// </summary>
	private void MultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		int index = 0;
		int size = MetafilePlayerBase.SingleSize;
		Matrix matrix = this.ReadMatrix(data, ref index, size);
		MatrixOrder order = this.GetMatrixOrder(flags);
		this.GetSource().MultiplyTransform(matrix, order);
	}

	/// <summary>
	/// The object kind comes from bits 8 to 15 of the flags and the id from bits 0 to 7. For any
	/// other kind, or a null result from a reader, nothing is stored, and an earlier object under
	/// that id stays in place.
	/// </summary>
	private void RenderObjectRecord(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		ObjectType type = (ObjectType)(flags & 0xFF00);
		int objectId = this.GetObjectId(flags);
		int index = 0;
		object value = null;
		switch (type)
		{
			case ObjectType.Brush:
				value = this.ReadBrush(data, ref index);
				break;
			case ObjectType.Pen:
				value = this.ReadPen(data, ref index);
				break;
			case ObjectType.Path:
				value = this.ReadPath(data, ref index);
				break;
			case ObjectType.Region:
				value = this.ReadRegion(data, ref index);
				break;
			case ObjectType.Image:
				value = this.ReadImage(data, ref index);
				break;
			case ObjectType.Font:
				value = this.ReadFont(data, ref index);
				break;
			case ObjectType.StringFormat:
				value = this.ReadStringFormat(data, ref index);
				break;
		}
		if (value != null)
		{
			this.Objects.SetObject(objectId, value);
		}
	}

	/// <summary>
	/// The payload holds two floats, the horizontal and vertical shift of the clip.
	/// </summary>
	private void OffsetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int index = 0;
		int size = MetafilePlayerBase.SingleSize;
		float dx = this.ReadSingle(data, index, size);
		index += size;
		float dy = this.ReadSingle(data, index, size);
		index += size;
		this.GetSource().OffsetClip(dx, dy);
	}

	private void ResetClip(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		this.GetSource().ResetClip();
	}

	private void ResetWorldTransform(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		this.GetSource().ResetTransform();
	}

	/// <summary>
	/// The stack index is the first integer. The state stored under it by Save is taken from the
	/// table and restored.
	/// </summary>
	private void Restore(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsState state = this.Objects.TakeObject(stackIndex) as GraphicsState;
		this.GetSource().Restore(state);
	}

	/// <summary>
	/// Reads one float angle; bit 0x2000 of the flags selects the matrix order.
	/// </summary>
	private void RotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		int index = 0;
		int size = MetafilePlayerBase.SingleSize;
		float angle = this.ReadSingle(data, index, size);
		MatrixOrder order = this.GetMatrixOrder(flags);
		this.GetSource().RotateTransform(angle, order);
	}

	/// <summary>
	/// Stores the source's saved state under the record's stack index, so that a Restore with the
	/// same index can find it.
	/// </summary>
	private void Save(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		int stackIndex = BitConverter.ToInt32(data, 0);
		this.Objects.Add(stackIndex, this.GetSource().Save());
	}

	/// <summary>
	/// The payload holds two float scale factors; the matrix order comes from bit 0x2000 of the
	/// flags.
	/// </summary>
	private void ScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		int index = 0;
		int size = MetafilePlayerBase.SingleSize;
		float scaleX = this.ReadSingle(data, index, size);
		index += size;
		float scaleY = this.ReadSingle(data, index, size);
		index += size;
		MatrixOrder order = this.GetMatrixOrder(flags);
		this.GetSource().ScaleTransform(scaleX, scaleY, order);
	}

	/// <summary>
	/// Only the buffer is checked; the anti-alias setting is not applied.
	/// </summary>
	private void SetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
	}

	/// <summary>
	/// The combine mode comes from bits 8 to 15 of the flags and the path from the low-byte id. The
	/// path is disposed after the clip is set, even when SetClip throws.
	/// </summary>
	private void SetClipPath(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		CombineMode combineMode = this.GetCombineMode(flags);
		GraphicsPath path = this.Objects.GetObject(this.GetObjectId(flags)) as GraphicsPath;
		try
		{
			if (path != null)
			{
				this.GetSource().SetClip(path, combineMode);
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
	/// The clip rectangle is always four floats, whatever the point-width flag says.
	/// </summary>
	private void SetClipRect(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		int index = 0;
		int size = MetafilePlayerBase.SingleSize;
		RectangleF rectangle = this.ReadRectangleF(data, ref index, size);
		CombineMode combineMode = this.GetCombineMode(flags);
		this.GetSource().SetClip(rectangle, combineMode);
	}

	/// <summary>
	/// A missing region, or one that is empty when tested against the table's Graphics, leaves the
	/// clip unchanged.
	/// </summary>
	private void SetClipRegion(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		CombineMode combineMode = this.GetCombineMode(flags);
		Region region = this.Objects.GetObject(this.GetObjectId(flags)) as Region;
		if (region == null || region.IsEmpty(this.Objects.GetGraphics()))
		{
			return;
		}
		this.GetSource().SetClip(region, combineMode);
	}

	/// <summary>
	/// Compositing mode, compositing quality, interpolation mode, pixel offset mode and text
	/// contrast records are accepted and have no effect.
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

	/// <summary>
	/// The unit is taken from the flags and the scale from the first float. World units leave the
	/// page unchanged, Point is kept, and any other unit becomes Pixel. The scale multiplies the
	/// current page scale: 2 times 0.5 gives 1.
	/// </summary>
	private void SetPageTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(data, 0);
		if (unit == GraphicsUnit.World)
		{
			return;
		}
		MetafileSource source = this.GetSource();
		source.SetPageUnit((unit == GraphicsUnit.Point) ? unit : GraphicsUnit.Pixel);
		this.GetSource().SetPageScale(this.GetSource().GetPageScale() * scale);
	}

	private void SetPixelOffsetMode(byte[] data, int flags)
	{
	}

	/// <summary>
	/// The payload holds two integers, x then y, for the rendering origin.
	/// </summary>
	private void SetRenderingOrigin(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		int index = 0;
		int size = MetafilePlayerBase.Int32Size;
		int x = BitConverter.ToInt32(data, index);
		index += size;
		int y = BitConverter.ToInt32(data, index);
		this.GetSource().SetRenderingOrigin(new Point(x, y));
	}

	private void SetTextContrast(int flags)
	{
	}

	/// <summary>
	/// The flags value is used directly as the hint and set on the source's Graphics object.
	/// </summary>
	private void SetTextRenderingHint(int flags)
	{
		TextRenderingHint hint = (TextRenderingHint)flags;
		this.GetSource().GetGraphics().TextRenderingHint = hint;
	}

	/// <summary>
	/// Replaces the whole world transform with the six floats of the payload; the buffer is not
	/// checked for null here.
	/// </summary>
	private void SetWorldTransform(byte[] data)
	{
		int index = 0;
		int size = MetafilePlayerBase.SingleSize;
		Matrix matrix = this.ReadMatrix(data, ref index, size);
		this.GetSource().SetTransform(matrix);
	}

	private void TranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		int index = 0;
		int size = MetafilePlayerBase.SingleSize;
		float dx = this.ReadSingle(data, index, size);
		index += size;
		float dy = this.ReadSingle(data, index, size);
		index += size;
		MatrixOrder order = this.GetMatrixOrder(flags);
		this.GetSource().TranslateTransform(dx, dy, order);
	}

	/// <summary>
	/// Layout: version, an ignored integer, pen flags, another ignored integer, then the width.
	/// Optional fields follow, one per set flag bit, in the fixed order tested below, and changing
	/// that order would misread every later field. The brush always comes last and replaces the
	/// empty color the pen is created with.
	/// </summary>
	private Pen ReadPen(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		// Cleared for every pen, so a pen without a custom end cap does not keep the cap path of
		// an earlier one.
		this.customEndCapPath = null;
		int version = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		index += MetafilePlayerBase.Int32Size;
		int floatSize = MetafilePlayerBase.SingleSize;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		index += MetafilePlayerBase.Int32Size;
		float width = this.ReadSingle(data, index, floatSize);
		index += floatSize;
		Pen pen = new Pen(Color.Empty, width);
		if ((penFlags & PenFlags.Transform) != 0)
		{
			pen.Transform = this.ReadMatrix(data, ref index, MetafilePlayerBase.SingleSize);
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			pen.StartCap = (LineCap)BitConverter.ToInt32(data, index);
			index += MetafilePlayerBase.Int32Size;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			pen.EndCap = (LineCap)BitConverter.ToInt32(data, index);
			index += MetafilePlayerBase.Int32Size;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			pen.LineJoin = (LineJoin)BitConverter.ToInt32(data, index);
			index += MetafilePlayerBase.Int32Size;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			pen.MiterLimit = BitConverter.ToSingle(data, index);
			index += MetafilePlayerBase.SingleSize;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			pen.DashStyle = (DashStyle)BitConverter.ToInt32(data, index);
			index += MetafilePlayerBase.Int32Size;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			pen.DashCap = (DashCap)BitConverter.ToInt32(data, index);
			index += MetafilePlayerBase.Int32Size;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			pen.DashOffset = BitConverter.ToSingle(data, index);
			index += MetafilePlayerBase.SingleSize;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			pen.DashPattern = this.ReadFloats(data, ref index, MetafilePlayerBase.SingleSize);
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			pen.Alignment = (PenAlignment)BitConverter.ToInt32(data, index);
			index += MetafilePlayerBase.Int32Size;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = this.ReadFloats(data, ref index, MetafilePlayerBase.SingleSize);
		}
		// A custom start cap is skipped using its length prefix; its data is not decoded.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(data, index);
			index += MetafilePlayerBase.Int32Size;
			index += capSize;
		}
		// Skips a length and four header integers and reads the end cap type. It then moves
		// forward one integer at a time until it finds a value equal to the version read at the
		// start, and reads the cap path from there.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			BitConverter.ToInt32(data, index);
			index += MetafilePlayerBase.Int32Size;
			index += MetafilePlayerBase.Int32Size;
			index += MetafilePlayerBase.Int32Size;
			index += MetafilePlayerBase.Int32Size;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, index);
			int value;
			do
			{
				index += MetafilePlayerBase.Int32Size;
				value = BitConverter.ToInt32(data, index);
			}
			while (value != version);
			GraphicsPath capPath = this.ReadCustomCapPath(data, ref index, (int)penFlags);
			// A new path built from the cap's points and types is kept, so it outlives the decoded
			// path returned by ReadCustomCapPath.
			this.customEndCapPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}
		pen.Brush = this.ReadBrush(data, ref index);
		return pen;
	}

	/// <summary>
	/// Skips one integer, reads the point count, skips another, then reads the points and one type
	/// byte per point. The point width comes from bit 0x4000 of the pen flags passed in. Unlike
	/// ReadPath, no padding is skipped afterwards.
	/// </summary>
	private GraphicsPath ReadCustomCapPath(byte[] data, ref int index, int flags)
	{
		index += MetafilePlayerBase.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		PointF[] points = this.ReadPoints(data, ref index, count, this.GetPointSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, index, types, 0, count);
		GraphicsPath path = new GraphicsPath(points, types);
		index += count;
		return path;
	}

	/// <summary>
	/// After the version comes the image type; a zero type returns null. A bitmap with nonzero
	/// width, height and stride is copied as raw pixels. Any other bitmap, and every metafile, is
	/// decoded from its bytes with Image.FromStream.
	/// </summary>
	private Image ReadImage(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		index += MetafilePlayerBase.Int32Size;
		int intSize = MetafilePlayerBase.Int32Size;
		Image image = null;
		ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, index);
		index += intSize;
		if ((int)format == 0)
		{
			return image;
		}
		bool isRawBitmap = false;
		int length = 0;
		if (format == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(data, index);
			index += intSize;
			int height = BitConverter.ToInt32(data, index);
			index += intSize;
			int stride = BitConverter.ToInt32(data, index);
			index += intSize;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(data, index);
			index += intSize;
			// Setting any of width, height or stride to zero means the remaining bytes hold
			// encoded image data rather than raw pixels.
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			index += MetafilePlayerBase.Int32Size;
			if (isRawBitmap)
			{
				// The checked product raises OverflowException for a huge stride times height. The
				// range test rejects negative stride or height, and pixel data longer than the
				// bytes left in the buffer.
				length = checked(stride * height);
				if (stride < 0 || height < 0 || length > data.Length - index)
				{
					throw new ArgumentOutOfRangeException("data");
				}
				byte[] pixels = new byte[length];
				Array.Copy(data, index, pixels, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				IntPtr scan0 = bitmapData.Scan0;
				// Each row copies the smaller of the record stride and the locked stride. Example:
				// a 3-pixel 24-bit row has stride 12 in both, so 12 bytes per row are copied.
				int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
				for (int row = 0; row < height; row++)
				{
					Marshal.Copy(pixels, row * stride, IntPtr.Add(scan0, row * bitmapData.Stride), rowLength);
				}
				bitmap.UnlockBits(bitmapData);
				image = bitmap;
				pixels = null;
			}
			else
			{
				// The encoded data is taken to run to the end of the record.
				length = data.Length - index;
			}
		}
		else if (format == ObjectImageFormat.Metafile)
		{
			index += MetafilePlayerBase.Int32Size;
			length = BitConverter.ToInt32(data, index);
			index += MetafilePlayerBase.Int32Size;
		}
		if (!isRawBitmap)
		{
			// The stream is left open because GDI+ needs the stream behind an image for as long as
			// that image is used.
			MemoryStream stream = new MemoryStream(data, index, length);
			image = Image.FromStream(stream);
		}
		return image;
	}

	/// <summary>
	/// Layout: version, point count, path flags (bit 0x2000 selects the fill mode, bit 0x4000 the
	/// point width), points, then one type byte per point. The index is then rounded up to a 4-byte
	/// boundary. Example: 5 points give 5 type bytes plus 3 padding bytes. A count of zero or less
	/// yields an empty path.
	/// </summary>
	private GraphicsPath ReadPath(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		index += MetafilePlayerBase.Int32Size;
		GraphicsPath path = null;
		int count = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		int pathFlags = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		FillMode fillMode = this.GetFillMode(pathFlags);
		if (count <= 0)
		{
			path = new GraphicsPath();
		}
		else
		{
			int pointSize = this.GetPointSize(pathFlags);
			PointF[] points = this.ReadPoints(data, ref index, count, pointSize);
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
	/// After the version, the count is halved to give the number of combine modes. The modes are
	/// stored in reverse order, then the first node is read, and each later node is combined in
	/// using the next stored mode. Example: count 4 reads modes m0 and m1 and stores them as [m1,
	/// m0]. The second node then combines with m1 and the third with m0. Reading stops early when
	/// the index reaches the end of the buffer.
	/// </summary>
	private Region ReadRegion(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		Region region = null;
		index += MetafilePlayerBase.Int32Size;
		int intSize = MetafilePlayerBase.Int32Size;
		int count = BitConverter.ToInt32(data, index);
		index += intSize;
		count /= 2;
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			CombineMode mode = (CombineMode)BitConverter.ToInt32(data, index);
			index += intSize;
			modes[modes.Length - 1 - i] = mode;
		}
		region = this.ReadRegionNode(data, ref index, intSize);
		if (index >= data.Length || modes.Length <= 0)
		{
			return region;
		}
		for (int i = 0; i < modes.Length; i++)
		{
			if (index >= data.Length)
			{
				return region;
			}
			CombineMode mode = modes[i];
			Region next = this.ReadRegionNode(data, ref index, intSize);
			region = this.CombineRegions(region, next, mode);
		}
		return region;
	}

	/// <summary>
	/// Layout: version, float size, unit, style, one ignored integer, the name length in
	/// characters, then the UTF-16 name. The size is divided by the source's current page scale: 24
	/// at scale 2 becomes 12.
	/// </summary>
	private Font ReadFont(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		index += MetafilePlayerBase.Int32Size;
		int floatSize = MetafilePlayerBase.SingleSize;
		float size = this.ReadSingle(data, index, floatSize);
		index += floatSize;
		size /= this.GetSource().GetPageScale();
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		FontStyle style = (FontStyle)BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		index += MetafilePlayerBase.Int32Size;
		int length = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		int byteCount = length << 1;
		char[] chars = System.Text.Encoding.Unicode.GetChars(data, index, byteCount);
		index += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, size, style, unit);
	}

	/// <summary>
	/// Layout: version, format flags, an ignored integer, alignment, line alignment, digit
	/// substitution method and language (low 16 bits), first tab offset and hotkey prefix. Then 12
	/// skipped bytes, trimming, and the tab stop and range counts, followed by the tab stops and
	/// then the ranges.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		index += MetafilePlayerBase.Int32Size;
		int intSize = MetafilePlayerBase.Int32Size;
		int value = BitConverter.ToInt32(data, index);
		index += intSize;
		StringFormat format = new StringFormat((StringFormatFlags)value);
		index += intSize;
		value = BitConverter.ToInt32(data, index);
		index += intSize;
		format.Alignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, index);
		index += intSize;
		format.LineAlignment = (StringAlignment)value;
		value = BitConverter.ToInt32(data, index);
		index += intSize;
		StringDigitSubstitute substitute = (StringDigitSubstitute)value;
		int language = BitConverter.ToInt32(data, index) & 0xFFFF;
		index += intSize;
		format.SetDigitSubstitution(language, substitute);
		float firstTabOffset = BitConverter.ToSingle(data, index);
		index += MetafilePlayerBase.SingleSize;
		value = BitConverter.ToInt32(data, index);
		index += intSize;
		format.HotkeyPrefix = (HotkeyPrefix)value;
		index += 12;
		value = BitConverter.ToInt32(data, index);
		index += intSize;
		format.Trimming = (StringTrimming)value;
		int tabStopCount = BitConverter.ToInt32(data, index);
		index += intSize;
		int rangeCount = BitConverter.ToInt32(data, index);
		index += intSize;
		if (tabStopCount > 0)
		{
			float[] tabStops = new float[tabStopCount];
			for (int i = 0; i < tabStopCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, index);
				index += MetafilePlayerBase.SingleSize;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(data, index);
				index += MetafilePlayerBase.Int32Size;
				int last = BitConverter.ToInt32(data, index);
				index += MetafilePlayerBase.Int32Size;
				// Ranges are stored as first and last positions and converted to start and length.
				// Example: first 2 and last 7 give CharacterRange(2, 5).
				ranges[i] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	/// <summary>
	/// Skips the version, then reads the brush type and dispatches to its reader. A type not listed
	/// leaves the result null.
	/// </summary>
	private Brush ReadBrush(byte[] data, ref int index)
	{
		index += MetafilePlayerBase.Int32Size;
		BrushType brushType = (BrushType)BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		Brush brush = null;
		switch (brushType)
		{
			case BrushType.SolidBrush:
			{
				Color color = this.ReadColor(data, ref index);
				brush = new SolidBrush(color);
				break;
			}
			case BrushType.HatchBrush:
				brush = this.ReadHatchBrush(data, ref index);
				break;
			case BrushType.TextureBrush:
				brush = this.ReadTextureBrush(data, ref index);
				break;
			case BrushType.PathGradientBrush:
				brush = this.ReadPathGradientBrush(data, ref index);
				break;
			case BrushType.LienarGradientBrush:
				brush = this.ReadLinearGradientBrush(data, ref index);
				break;
		}
		return brush;
	}

	/// <summary>
	/// The payload holds the hatch style, the foreground color and the background color, in that
	/// order.
	/// </summary>
	private Brush ReadHatchBrush(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		int intSize = MetafilePlayerBase.Int32Size;
		int value = BitConverter.ToInt32(data, index);
		index += intSize;
		HatchStyle hatchStyle = (HatchStyle)value;
		Color foreColor = this.ReadColor(data, ref index);
		Color backColor = this.ReadColor(data, ref index);
		return new HatchBrush(hatchStyle, foreColor, backColor);
	}

	/// <summary>
	/// Layout: flags, wrap mode, float rectangle, four colors, then optional data. Only the first
	/// two colors become the start and end colors, at angle 0. Bit 2 adds a matrix, bit 8 a blend,
	/// bit 4 a color blend (only if bytes remain), and bit 128 turns on gamma correction. The
	/// optional parts are read in that same order: matrix, blend, color blend.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		int colorCount = 4;
		GradientBrushFlags brushFlags = this.ReadGradientFlags(data, ref index);
		WrapMode wrapMode = this.ReadWrapMode(data, ref index);
		int floatSize = MetafilePlayerBase.SingleSize;
		RectangleF rectangle = this.ReadRectangleF(data, ref index, floatSize);
		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			colors[i] = this.ReadColor(data, ref index);
		}
		LinearGradientBrush brush = new LinearGradientBrush(rectangle, colors[0], colors[1], 0f);
		// Sets a default Blend first, so a brush whose record has no blend still has one.
		brush.Blend = new Blend();
		brush.WrapMode = wrapMode;
		if (((int)brushFlags & 2) > 0)
		{
			brush.Transform = this.ReadMatrix(data, ref index, floatSize);
		}
		if (((int)brushFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			index = this.ReadBlend(data, index, MetafilePlayerBase.SingleSize, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if (((int)brushFlags & 4) > 0 && index < data.Length)
		{
			brush.InterpolationColors = this.ReadColorBlend(data, ref index, MetafilePlayerBase.SingleSize);
		}
		brush.GammaCorrection = ((int)brushFlags & 128) > 0;
		return brush;
	}

	/// <summary>
	/// Layout: flags, wrap mode, center color, center point, surround colors with their count, then
	/// a skipped integer and the boundary path. Optional matrix, blend, color blend and focus
	/// scales follow in that order. The brush is built from the boundary path's points.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		GradientBrushFlags brushFlags = this.ReadGradientFlags(data, ref index);
		WrapMode wrapMode = this.ReadWrapMode(data, ref index);
		Color centerColor = this.ReadColor(data, ref index);
		PointF centerPoint = this.ReadPoint(data, ref index, MetafilePlayerBase.SingleSize);
		int count = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		Color[] surroundColors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			surroundColors[i] = this.ReadColor(data, ref index);
		}
		BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		GraphicsPath path = this.ReadPath(data, ref index);
		PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		brush.Blend = new Blend();
		if ((brushFlags & GradientBrushFlags.Matrix) != 0)
		{
			brush.Transform = this.ReadMatrix(data, ref index, MetafilePlayerBase.SingleSize);
		}
		if ((brushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			index = this.ReadBlend(data, index, MetafilePlayerBase.SingleSize, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			brush.InterpolationColors = this.ReadColorBlend(data, ref index, MetafilePlayerBase.SingleSize);
		}
		if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			// An integer before the focus scale point is skipped.
			index += MetafilePlayerBase.Int32Size;
			brush.FocusScales = this.ReadPoint(data, ref index, MetafilePlayerBase.SingleSize);
		}
		return brush;
	}

	/// <summary>
	/// Layout: flags (bit 2 means a transform is present), wrap mode, the optional matrix, then the
	/// image. The matrix is read before the image because it comes first in the record, and it is
	/// applied once the brush exists.
	/// </summary>
	private Brush ReadTextureBrush(byte[] data, ref int index)
	{
		int brushFlags = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = this.ReadWrapMode(data, ref index);
		Matrix matrix = null;
		if (hasTransform)
		{
			matrix = this.ReadMatrix(data, ref index, MetafilePlayerBase.SingleSize);
		}
		Image image = this.ReadImage(data, ref index);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = matrix;
		}
		return brush;
	}

	/// <summary>
	/// Bit 0x4000 of the flags selects the short coordinate width; otherwise coordinates are full
	/// floats.
	/// </summary>
	private int GetPointSize(int flags)
	{
		if ((flags & 0x4000) != 0)
		{
			return MetafilePlayerBase.Int16Size;
		}
		return MetafilePlayerBase.SingleSize;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int index)
	{
		int value = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int index)
	{
		int value = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Takes the index by value and returns the offset after the data instead. The data is a count,
	/// all positions, then all factors. Sorting by position moves each factor with its position.
	/// Example: positions [1,0] with factors [0.2,0.8] become [0,1] with [0.8,0.2].
	/// </summary>
	private int ReadBlend(byte[] data, int index, int size, out float[] positions, out float[] factors)
	{
		int offset = index;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.Int32Size;
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = this.ReadSingle(data, offset, MetafilePlayerBase.SingleSize);
			offset += MetafilePlayerBase.SingleSize;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = this.ReadSingle(data, offset, MetafilePlayerBase.SingleSize);
			offset += MetafilePlayerBase.SingleSize;
		}
		Array.Sort<float, float>(positions, factors);
		return offset;
	}

	/// <summary>
	/// The data is a count, positions of the given width, then one color per position. Both arrays
	/// are sorted together by position before they are assigned.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] data, ref int index, int size)
	{
		int count = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = this.ReadSingle(data, index, size);
			index += size;
		}
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = this.ReadColor(data, ref index);
		}
		ColorBlend colorBlend = new ColorBlend(count);
		Array.Sort<float, Color>(positions, colors);
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;
		return colorBlend;
	}

	/// <summary>
	/// Reads count consecutive points of the given coordinate width. A count of zero gives an empty
	/// array.
	/// </summary>
	private PointF[] ReadPoints(byte[] data, ref int index, int count, int size)
	{
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = this.ReadPoint(data, ref index, size);
		}
		return points;
	}

	/// <summary>
	/// Reads x then y, each of the given width, and advances the index by twice that width.
	/// </summary>
	private PointF ReadPoint(byte[] data, ref int index, int size)
	{
		float x = this.ReadSingle(data, index, size);
		index += size;
		float y = this.ReadSingle(data, index, size);
		index += size;
		return new PointF(x, y);
	}

	/// <summary>
	/// Reads x, y, width and height, each of the given width, so the index advances by four widths.
	/// </summary>
	private RectangleF ReadRectangleF(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		float x = this.ReadSingle(data, index, size);
		index += size;
		float y = this.ReadSingle(data, index, size);
		index += size;
		float width = this.ReadSingle(data, index, size);
		index += size;
		float height = this.ReadSingle(data, index, size);
		index += size;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Reads the integer at the index without advancing it.
	/// </summary>
	private int PeekInt32(byte[] data, ref int index)
	{
		return BitConverter.ToInt32(data, index);
	}

	/// <summary>
	/// The bytes are stored as blue, green, red and alpha. Example: bytes 10, 20, 30, 255 give A
	/// 255, R 30, G 20, B 10.
	/// </summary>
	private Color ReadColor(byte[] data, ref int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		byte blue = data[index];
		index++;
		byte green = data[index];
		index++;
		byte red = data[index];
		index++;
		byte alpha = data[index];
		index++;
		return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
	}

	/// <summary>
	/// The six values are passed in stored order as m11, m12, m21, m22, dx and dy.
	/// </summary>
	private Matrix ReadMatrix(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = this.ReadSingle(data, index, size);
			index += size;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	/// <summary>
	/// The combine mode is bits 8 to 15 of the flags; flags 0x0100 give mode 1.
	/// </summary>
	private CombineMode GetCombineMode(int flags)
	{
		return (CombineMode)(flags >> 8 & 255);
	}

	/// <summary>
	/// Bit 0x2000 of the flags selects Append; otherwise transforms are prepended.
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
	/// The data is a count prefix followed by that many values of the given width; a count of zero
	/// gives an empty array.
	/// </summary>
	private float[] ReadFloats(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		int count = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = this.ReadSingle(data, index, size);
			index += size;
		}
		return values;
	}

	/// <summary>
	/// Skips one leading integer and then reads an ordinary path record.
	/// </summary>
	private GraphicsPath ReadRegionPath(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		return this.ReadPath(data, ref index);
	}

	/// <summary>
	/// The node starts with an integer init state: a rectangle, a path, an empty region or an
	/// infinite region. An unrecognized state returns null, which CombineRegions rejects with
	/// ArgumentNullException.
	/// </summary>
	private Region ReadRegionNode(byte[] data, ref int index, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		Region region = null;
		ObjectRegionInitState state = (ObjectRegionInitState)BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		switch (state)
		{
			case ObjectRegionInitState.Rectangle:
			{
				RectangleF rectangle = this.ReadRectangleF(data, ref index, size);
				region = new Region(rectangle);
				break;
			}
			case ObjectRegionInitState.GraphpicsPath:
			{
				GraphicsPath path = this.ReadRegionPath(data, ref index, size);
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
	/// Replace returns a clone of the source instead of changing the target. The other modes modify
	/// the target in place and return it. An unknown mode returns the target unchanged.
	/// </summary>
	private Region CombineRegions(Region target, Region source, CombineMode combineMode)
	{
		if (target == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		switch (combineMode)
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

	/// <summary>
	/// The low byte of the flags, so object ids run from 0 to 255.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 255;
	}

	/// <summary>
	/// Bit 0x8000 of the flags means the brush is an inline color rather than an object id.
	/// </summary>
	private bool IsColorBrush(int flags)
	{
		return (flags & 0x8000) > 0;
	}

	/// <summary>
	/// Bit 0x2000 of the flags selects Winding; otherwise the fill mode is Alternate.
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
	/// Used by the fill handlers. An inline color yields a new SolidBrush; otherwise the next
	/// integer is a brush id resolved through the table. Either way the index moves past four
	/// bytes.
	/// </summary>
	private Brush GetBrush(byte[] data, ref int index, int flags)
	{
		if (this.IsColorBrush(flags))
		{
			Color color = this.ReadColor(data, ref index);
			return new SolidBrush(color);
		}
		int brushId = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		return this.Objects.GetBrush(brushId);
	}

	/// <summary>
	/// Same reading as the other overload, but it also reports through ownsBrush whether the brush
	/// was created here and must be disposed by the caller.
	/// </summary>
	private Brush GetBrush(byte[] data, ref int index, int flags, out bool ownsBrush)
	{
		if (this.IsColorBrush(flags))
		{
			Color color = this.ReadColor(data, ref index);
			ownsBrush = true;
			return new SolidBrush(color);
		}
		int brushId = BitConverter.ToInt32(data, index);
		index += MetafilePlayerBase.Int32Size;
		ownsBrush = false;
		return this.Objects.GetBrush(brushId);
	}

	/// <summary>
	/// Reads four consecutive integers and passes them directly as x, y, width and height.
	/// </summary>
	private Rectangle ReadRectangle(byte[] data, ref int index)
	{
		int intSize = MetafilePlayerBase.Int32Size;
		int left = BitConverter.ToInt32(data, index);
		index += intSize;
		int top = BitConverter.ToInt32(data, index);
		index += intSize;
		int width = BitConverter.ToInt32(data, index);
		index += intSize;
		int height = BitConverter.ToInt32(data, index);
		index += intSize;
		return new Rectangle(left, top, width, height);
	}

	/// <summary>
	/// A GetDC record turns EMF pass-through on, except for EmfPlusDual metafiles. While it is on,
	/// records whose type value lies from 1 through 122 are sent to RenderRecord, and the first
	/// record outside that range turns it off.
	/// </summary>
	private void RenderEmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && this.Type != MetafileType.EmfPlusDual)
		{
			this.renderEmfRecords = true;
			return;
		}
		if (!this.renderEmfRecords)
		{
			return;
		}
		bool isEmfRecord = (int)recordType >= 1 && (int)recordType <= 122;
		if (isEmfRecord)
		{
			this.RenderRecord(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			this.renderEmfRecords = false;
		}
	}

	/// <summary>
	/// Rejects only NaN fields; infinite, zero and negative values pass.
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
	/// Returns null, meaning draw the original, for null images, non-Bitmap images and bitmaps
	/// already in PNG format. It also returns null when no encoder matches the wanted MIME type or
	/// when saving fails. Otherwise it returns a new stream holding the bitmap re-encoded at
	/// quality 100.
	/// </summary>
	private MemoryStream EncodeImage(Image image)
	{
		if (image == null)
		{
			return null;
		}
		if (!(image is Bitmap))
		{
			return null;
		}
		if (image.RawFormat.Equals(ImageFormat.Png))
		{
			return null;
		}
		MemoryStream stream = new MemoryStream();
		EncoderParameter parameter = new EncoderParameter(Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = parameter;
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo encoder = null;
		for (int i = 0; i < encoders.Length; i++)
		{
			if (encoders[i].MimeType == PdfNamedAction.b("", 11))
			{
				encoder = encoders[i];
				break;
			}
		}
		if (encoder == null)
		{
			stream.Dispose();
			return null;
		}
		try
		{
			try
			{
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
			parameter.Dispose();
		}
		return stream;
	}

	/// <summary>
	/// Returns true on the first character in the Devanagari block U+0900 to U+097F; an empty
	/// string gives false.
	/// </summary>
	private bool ContainsDevanagari(string text)
	{
		foreach (char c in text)
		{
			if (c >= '\u0900' && c <= '\u097F')
			{
				return true;
			}
		}
		return false;
	}

	private MetafileType metafileType;

	private PdfUnitConvertor widthConvertor;

	private PdfUnitConvertor heightConvertor;

	private ObjectTable objects;

	/// <summary>
	/// Set by a GetDC record and cleared by the first record outside the EMF range; see
	/// RenderEmfRecord.
	/// </summary>
	private bool renderEmfRecords;

	/// <summary>
	/// Holds the end cap path of the most recently decoded pen that had one. DrawCurve reads it,
	/// and Dispose2 releases it.
	/// </summary>
	private GraphicsPath customEndCapPath;

	/// <summary>
	/// True until FillRectangles discards a fill under its first-fill test.
	/// </summary>
	private bool isFirstFill;
}

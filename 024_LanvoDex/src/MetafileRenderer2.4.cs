/*
 * Plays EMF+ records, and plain EMF records reached through GetDC, onto the canvas returned by
 * pgc(). EnumerateRecord receives each record and copies its bytes. HandleEmfRecord then gets a
 * chance to forward plain EMF records, and a switch hands the record to one Play method per record
 * type. Object records are parsed into GDI+ pens, brushes, paths, regions, images, fonts and
 * string formats and stored in a lazily created ObjectTable under the id in the low byte of the
 * flags. Drawing records later fetch those objects by the same id, so an Object record must come
 * before the records that use it. Save and container records store state under a stack index that
 * Restore and EndContainer look up again.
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
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;

/// <summary>
/// Plays EMF and EMF+ records onto the canvas of the base player.
/// </summary>
internal class MetafileRenderer2 : EmfPlayer
{
	/// <summary>
	/// Returns the type of metafile.
	/// </summary>
	public override MetafileType __n6b51d431df5d7f141cbececc()
	{
		// Holds the type given to the first constructor; the constructor taking a GraphicsCanvas
		// never assigns it, so there it keeps the field's default value.
		return yxu;
	}

	/// <summary>
	/// Table of metafile objects keyed by the id carried in record flags; ReadObject fills it and
	/// the drawing records read from it.
	/// </summary>
	private ObjectTable Objects
	{
		get
		{
			// Created on first access, and again after Dispose2 has cleared it, so callers of this
			// property never get null.
			if (yxr == null)
			{
				yxr = new ObjectTable();
			}
			return yxr;
		}
	}

	/// <summary>
	/// Builds a player for a metafile of known type; yxs and yxt get unit convertors built from the
	/// width and the height of the size.
	/// </summary>
	public MetafileRenderer2(MetafileType theType, SizeF theSize)
		: base(theSize)
	{
		// yxx starts true so that PlayFillRects examines the fill-rects records it meets until one
		// fails its colour test; see that method.
		yxx = true;
		yxu = theType;
		yxs = new PdfUnitConvertor(theSize.Width);
		yxt = new PdfUnitConvertor(theSize.Height);
	}

	/// <summary>
	/// Plays onto an existing canvas; unlike the other constructor it sets no metafile type.
	/// </summary>
	public MetafileRenderer2(GraphicsCanvas theGraphics, SizeF theSize)
		: base(theGraphics)
	{
		yxx = true;
		yxs = new PdfUnitConvertor(theSize.Width);
		yxt = new PdfUnitConvertor(theSize.Height);
	}

	/// <summary>
	/// To free the resources, if necessary.
	/// </summary>
	public override void Dispose2()
	{
		// Base resources are released first; the object table and the cap path from the last pen
		// are then disposed and nulled, so a second call does nothing more for them.
		base.Dispose2();
		if (yxr != null)
		{
			yxr.Dispose();
			yxr = null;
		}
		if (yxw != null)
		{
			yxw.Dispose();
			yxw = null;
		}
	}

	/// <summary>
	/// Returns a callback delegate.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
	{
		// A new delegate is made on each call, and it routes every record to EnumerateRecord.
		return new Graphics.EnumerateMetafileProc(EnumerateRecord);
	}

	/// <summary>
	/// Callback method to play a single record.
	/// </summary>
	private bool EnumerateRecord(EmfPlusRecordType theType,
		int theFlags, int recordDataSize, IntPtr theRecordDataPtr,
		PlayRecordCallback theCallback)
	{
		// The buffer always has recordDataSize bytes; when the pointer is zero it stays
		// zero-filled, so the Play methods below always get a non-null array from here.
		byte[] recordData = new byte[recordDataSize];
		if (theRecordDataPtr != IntPtr.Zero)
			Marshal.Copy(theRecordDataPtr, recordData, 0, recordDataSize);

		// Runs for every record before the switch; it only acts while yxv marks an open GetDC
		// section, see HandleEmfRecord.
		HandleEmfRecord(theType, theFlags, recordDataSize, theRecordDataPtr, theCallback);

		// Any exception from parsing or drawing a record, including reads past the end of a short
		// buffer, is caught below and discarded, so one bad record does not stop playback of the
		// rest.
		try
		{
			switch (theType)
			{
				case EmfPlusRecordType.EmfHeader:
					PlayEmfHeader(recordData);
					break;
				case EmfPlusRecordType.EmfEof:
				case EmfPlusRecordType.EndOfFile:
					FinishPlayback();
					break;
				case EmfPlusRecordType.Header:
					PlayHeader(recordData, theFlags);
					break;
				case EmfPlusRecordType.Object:
					// Object records only fill the object table; nothing is drawn until a later
					// record refers to the id.
					ReadObject(recordData, theFlags);
					break;
				case EmfPlusRecordType.Clear:
					PlayClear(recordData);
					break;
				case EmfPlusRecordType.FillRects:
					PlayFillRects(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawRects:
					PlayDrawRects(recordData, theFlags);
					break;
				case EmfPlusRecordType.FillPolygon:
					PlayFillPolygon(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawLines:
					PlayDrawLines(recordData, theFlags);
					break;
				case EmfPlusRecordType.FillEllipse:
					PlayFillEllipse(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawEllipse:
					PlayDrawEllipse(recordData, theFlags);
					break;
				case EmfPlusRecordType.FillPie:
					PlayFillPie(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawPie:
					PlayDrawPie(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawArc:
					PlayDrawArc(recordData, theFlags);
					break;
				case EmfPlusRecordType.FillRegion:
					PlayFillRegion(recordData, theFlags);
					break;
				case EmfPlusRecordType.FillPath:
					PlayFillPath(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawPath:
					PlayDrawPath(recordData, theFlags);
					break;
				case EmfPlusRecordType.FillClosedCurve:
					PlayFillClosedCurve(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawClosedCurve:
					PlayDrawClosedCurve(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawCurve:
					PlayDrawCurve(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawBeziers:
					PlayDrawBeziers(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawImage:
					PlayDrawImage(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawImagePoints:
					PlayDrawImagePoints(recordData, theFlags);
					break;
				case EmfPlusRecordType.DrawString:
					PlayDrawString(recordData, theFlags);
					break;
				case EmfPlusRecordType.SetRenderingOrigin:
					PlaySetRenderingOrigin(recordData);
					break;
				case EmfPlusRecordType.SetAntiAliasMode:
					PlaySetAntiAliasMode(recordData, theFlags);
					break;
				case EmfPlusRecordType.SetTextRenderingHint:
					PlaySetTextRenderingHint(theFlags);
					break;
				case EmfPlusRecordType.SetTextContrast:
					PlaySetTextContrast(theFlags);
					break;
				case EmfPlusRecordType.SetInterpolationMode:
					PlaySetInterpolationMode(recordData, theFlags);
					break;
				case EmfPlusRecordType.SetPixelOffsetMode:
					PlaySetPixelOffsetMode(recordData, theFlags);
					break;
				case EmfPlusRecordType.SetCompositingMode:
					PlaySetCompositingMode(recordData, theFlags);
					break;
				case EmfPlusRecordType.SetCompositingQuality:
					PlaySetCompositingQuality(recordData, theFlags);
					break;
				case EmfPlusRecordType.Save:
					PlaySave(recordData);
					break;
				case EmfPlusRecordType.Restore:
					PlayRestore(recordData);
					break;
				case EmfPlusRecordType.BeginContainer:
					PlayBeginContainer(recordData, theFlags);
					break;
				case EmfPlusRecordType.BeginContainerNoParams:
					PlayBeginContainerNoParams(recordData);
					break;
				case EmfPlusRecordType.EndContainer:
					PlayEndContainer(recordData);
					break;
				case EmfPlusRecordType.SetWorldTransform:
					PlaySetWorldTransform(recordData);
					break;
				case EmfPlusRecordType.ResetWorldTransform:
					PlayResetWorldTransform(recordData);
					break;
				case EmfPlusRecordType.MultiplyWorldTransform:
					PlayMultiplyWorldTransform(recordData, theFlags);
					break;
				case EmfPlusRecordType.TranslateWorldTransform:
					PlayTranslateWorldTransform(recordData, theFlags);
					break;
				case EmfPlusRecordType.ScaleWorldTransform:
					PlayScaleWorldTransform(recordData, theFlags);
					break;
				case EmfPlusRecordType.RotateWorldTransform:
					PlayRotateWorldTransform(recordData, theFlags);
					break;
				case EmfPlusRecordType.SetPageTransform:
					// A SetPageTransform record is played only while pgc().wvu() returns false,
					// and pgc().wvi is called with true before it is played.
					if (!pgc().wvu())
					{
						pgc().wvi(true);
						PlaySetPageTransform(recordData, theFlags);
					}
					break;
				case EmfPlusRecordType.ResetClip:
					PlayResetClip(recordData);
					break;
				case EmfPlusRecordType.SetClipRect:
					PlaySetClipRect(recordData, theFlags);
					break;
				case EmfPlusRecordType.SetClipPath:
					PlaySetClipPath(recordData, theFlags);
					break;
				case EmfPlusRecordType.SetClipRegion:
					PlaySetClipRegion(recordData, theFlags);
					break;
				case EmfPlusRecordType.OffsetClip:
					PlayOffsetClip(recordData);
					break;
				case EmfPlusRecordType.DrawDriverString:
					PlayDrawDriverString(recordData, theFlags);
					break;
				default:
					// Record types without a case are offered to the base overload; if it
					// declines, the exception thrown here is swallowed by the catch below, so the
					// record is skipped.
					if (!__n6b51d431df5d7f141cbececc(theType, theFlags, recordDataSize, theRecordDataPtr, theCallback))
					{
						throw new Exception(PdfNamedAction.b("", 13));
					}
					break;
			}
		}
		catch
		{
		}

		return true;//the enumeration stops if the callback does not return true
	}

	private void PlayHeader(byte[] theRecordData, int theFlags)
	{
		// The unit from pgj() and the scale from pgh() are passed to the canvas only when they
		// differ from Display and 1; otherwise the canvas keeps what it had.
		if (pgj() != GraphicsUnit.Display)
			pgc().wvi(pgj());
		if (pgh() != 1f)
			pgc().wve(pgh());
	}

	private void PlayEmfHeader(byte[] theRecordData)
	{
		if (theRecordData == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 0));

		// pfr is the step taken after each 32-bit field read in this header.
		int size = MetafilePlayerBase.pfr;
		int pos = 0;
		// bounds in pixels
		Rectangle bounds = ReadRectangle(theRecordData, ref pos);
		// frame in 0.01mm units
		ReadRectangle(theRecordData, ref pos);
		// Ten 32-bit header fields after the two rectangles are read and stepped over without
		// being used.
		for (int i = 0; i < 10; i++)
		{
			BitConverter.ToInt32(theRecordData, pos);
			pos += size;
		}

		// A bounds rectangle not anchored at zero is treated as inclusive: width and height each
		// grow by one and the location moves to zero, while origin keeps the old corner for the
		// offset below.
		PointF origin = bounds.Location;
		if (origin != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}

		// The target size is the bounds size when pgc().wvv() is true, otherwise the size of
		// pgc().wvm(); a scale of exactly 1 is kept when the sizes already match. Example: bounds
		// 0,0,100,50 on a 200 by 100 target give scaleX 2 and scaleY 2 with no offset.
		SizeF canvasSize = pgc().wvv() ? (SizeF)bounds.Size : pgc().wvm().Size;
		float scaleX = canvasSize.Width == bounds.Width ? 1f : canvasSize.Width / bounds.Width;
		float scaleY = canvasSize.Height + origin.Y == bounds.Height ? 1f : canvasSize.Height / bounds.Height;
		PointF offset = PointF.Empty;
		// With a positive origin such as 10,10 and bounds 90 by 40, the size becomes 91 by 41 and
		// the offset is -8,-8, minus the origin plus two on each axis.
		if (origin != PointF.Empty)
		{
			// A negative origin coordinate shrinks the target extent by that amount before the
			// scale is taken.
			if (origin.X < 0f)
			{
				scaleX = canvasSize.Width + origin.X == bounds.Width
					? 1f : (canvasSize.Width + origin.X) / bounds.Width;
			}
			if (origin.Y < 0f)
			{
				scaleY = canvasSize.Width + origin.Y == bounds.Height
					? 1f : (canvasSize.Height + origin.Y) / bounds.Height;
			}
			offset = new PointF(-origin.X + 2f, -origin.Y + 2f);
		}

		// Offset and scale go to the canvas only when neither origin coordinate is negative; with
		// a negative coordinate the scales computed above are not applied.
		if (origin.X >= 0f && origin.Y >= 0f)
			pgc().wve(offset, new SizeF(scaleX, scaleY));

		// pgc().wwi() is called last whatever the origin, after any scale has been set.
		FinishHeader();
	}

	private void FinishHeader()
	{
		pgc().wwi();
	}

	private void FinishPlayback()
	{
		pgc().wwj();
	}

	private void PlayBeginContainer(byte[] data, int flags)
	{
		// When pgc().wvv() is true the container record is ignored; PlayEndContainer checks the
		// same condition, so begin and end stay paired.
		if (pgc().wvv())
			return;
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 9));

		int emfPlusPos = 0;
		int floatSize = MetafilePlayerBase.pft;
		RectangleF destRect = ReadRect(data, ref emfPlusPos, floatSize);
		RectangleF srcRect = ReadRect(data, ref emfPlusPos, floatSize);
		// The whole flags value is cast to the unit of the source rectangle.
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = pgc().wve(destRect, srcRect, unit);
		// PeekInt32 reads the stack index that follows the two rectangles; the container is stored
		// under it for PlayEndContainer to find.
		int stackIndex = PeekInt32(data, ref emfPlusPos);
		Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
	}

	private void PlayBeginContainerNoParams(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 11));

		// The container is opened before the stack index is read; here the index is the first
		// 32-bit field of the data.
		GraphicsContainer container = pgc().wwd();
		int emfPlusPos = 0;
		int stackIndex = PeekInt32(data, ref emfPlusPos);
		Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)container);
	}

	private void PlayClear(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 12));

		int emfPlusPos = 0;
		// The colour is the first four bytes, read by ReadColor in blue, green, red, alpha order.
		Color color = ReadColor(data, ref emfPlusPos);
		pgc().wve(color);
	}

	private void PlayDrawArc(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 3));

		// The pen id is the low byte of the flags; a missing id or a non-pen object makes the
		// record a no-op.
		Pen pen = Objects.uxu(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		// Both angles are read with the float step pft, and the rectangle with the step chosen by
		// bit 14 of the flags.
		int size = MetafilePlayerBase.pft;
		int emfPlusPos = 0;
		float startAngle = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		size = GetPointDataSize(flags);
		RectangleF rect = ReadRect(data, ref emfPlusPos, size);
		pgc().wvi(pen, rect, startAngle, sweepAngle);
	}

	private void PlayDrawBeziers(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 12));

		Pen pen = Objects.uxu(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pfr;
		// The record starts with a point count, followed by that many points of the size chosen by
		// the flags.
		int count = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		size = GetPointDataSize(flags);
		PointF[] points = ReadPoints(data, ref emfPlusPos, count, size);
		pgc().wvk(pen, points);
	}

	private void PlayDrawClosedCurve(byte[] data, int flags)
	{
		Pen pen = Objects.uxu(GetObjectId(flags)) as Pen;
		int emfPlusPos = 0;
		float tension = __n4a44dc15364204a80fe80e90(data, emfPlusPos, MetafilePlayerBase.pfr);
		emfPlusPos += MetafilePlayerBase.pfr;
		int count = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += MetafilePlayerBase.pfr;
		PointF[] points = ReadPoints(data, ref emfPlusPos, count, GetPointDataSize(flags));
		// The fill mode is fixed to Winding; the flags are used only for the pen id and the point
		// size.
		PdfFillMode fillMode = PdfFillMode.Winding;
		pgc().wve(pen, points, tension, fillMode);
	}

	private void PlayDrawCurve(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 6));

		Pen pen = Objects.uxu(GetObjectId(flags)) as Pen;
		int emfPlusPos = 0;
		// The fields are tension, curve offset, a third value read and discarded, and the point
		// count, each followed by a step of pfr.
		float tension = __n4a44dc15364204a80fe80e90(data, emfPlusPos, MetafilePlayerBase.pfr);
		emfPlusPos += MetafilePlayerBase.pfr;
		float curveOffset = __n4a44dc15364204a80fe80e90(data, emfPlusPos, MetafilePlayerBase.pfr);
		emfPlusPos += MetafilePlayerBase.pfr;
		__n4a44dc15364204a80fe80e90(data, emfPlusPos, MetafilePlayerBase.pfr);
		emfPlusPos += MetafilePlayerBase.pfr;
		int count = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += MetafilePlayerBase.pfr;
		PointF[] points = ReadPoints(data, ref emfPlusPos, count, GetPointDataSize(flags));
		PointF[] capPoints = null;
		// yxw holds the custom end cap path from the most recent ReadPen that had one, and is null
		// otherwise; its points are passed along with the curve.
		if (yxw != null)
			capPoints = yxw.PathPoints;

		// The curve offset is truncated to an int, so 1.9 becomes 1; the literal 1 is passed as it
		// is.
		pgc().wve(pen, points, capPoints, (int)curveOffset, 1, tension);
	}

	private void PlayDrawEllipse(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 0));

		Pen pen = Objects.uxu(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int emfPlusPos = 0;
		int size = GetPointDataSize(flags);
		// The bounding rectangle is the only payload after the pen id.
		RectangleF rect = ReadRect(data, ref emfPlusPos, size);
		pgc().wve(pen, rect);
	}

	private void PlayDrawImage(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 4));

		Image image = Objects.uxu(GetObjectId(flags)) as Image;
		if (image == null)
			return;

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pfr;
		int attributesId = BitConverter.ToInt32(data, emfPlusPos);
		if (attributesId >= 0)
			Objects.uxu(attributesId);

		emfPlusPos += size;
		// The source unit follows the attributes id; the source rectangle always uses the float
		// step while the destination rectangle uses the step from bit 14 of the flags.
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		size = MetafilePlayerBase.pft;
		RectangleF srcRect = ReadRect(data, ref emfPlusPos, size);
		size = GetPointDataSize(flags);
		RectangleF destRect = ReadRect(data, ref emfPlusPos, size);

		// Bitmaps that are not PNG are re-encoded into a stream and a fresh image is decoded from
		// it before drawing; when ImageToStream returns null the table image is drawn directly.
		MemoryStream stream = ImageToStream(image);
		if (stream == null)
		{
			pgc().wve(image, destRect, srcRect, unit);
			return;
		}

		// The decoded copy and its stream are disposed right after drawing, while the image in the
		// table stays for later records.
		Image streamImage = Image.FromStream(stream);
		pgc().wve(streamImage, destRect, srcRect, unit);
		streamImage.Dispose();
		stream.Dispose();
	}

	private void PlayDrawImagePoints(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));

		Image image = Objects.uxu(GetObjectId(flags)) as Image;
		if (image == null)
			return;

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pfr;
		int attributesId = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		// The attributes object is passed on to the canvas, or null when the id is negative or
		// names no ImageAttributes.
		ImageAttributes imageAttributes = attributesId >= 0
			? Objects.uxu(attributesId) as ImageAttributes : null;
		GraphicsUnit srcUnit = (GraphicsUnit)BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		size = MetafilePlayerBase.pft;
		RectangleF srcRect = ReadRect(data, ref emfPlusPos, size);
		// After the source rectangle come the count of destination points and then the points
		// themselves.
		int pointArrayCount = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		size = GetPointDataSize(flags);
		PointF[] points = ReadPoints(data, ref emfPlusPos, pointArrayCount, size);

		MemoryStream stream = ImageToStream(image);
		if (stream == null)
		{
			pgc().wve(image, points, srcRect, srcUnit, imageAttributes);
			return;
		}

		Image streamImage = Image.FromStream(stream);
		pgc().wve(streamImage, points, srcRect, srcUnit, imageAttributes);
		streamImage.Dispose();
		stream.Dispose();
	}

	private void PlayDrawLines(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 2));

		Pen pen = Objects.uxu(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pfr;
		int count = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		size = GetPointDataSize(flags);
		PointF[] points = ReadPoints(data, ref emfPlusPos, count, size);
		pgc().wve(pen, points);
	}

	private void PlayDrawPath(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 9));

		// The pen id is the first 32-bit field of the data and the low byte of the flags names the
		// path; both must resolve or nothing is drawn.
		int penId = BitConverter.ToInt32(data, 0);
		Pen pen = Objects.uxu(penId) as Pen;
		GraphicsPath path = Objects.uxu(GetObjectId(flags)) as GraphicsPath;
		if (pen == null || path == null)
			return;

		pgc().wve(pen, path);
	}

	private void PlayDrawPie(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 19));

		Pen pen = Objects.uxu(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pft;
		float startAngle = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		size = GetPointDataSize(flags);
		RectangleF rect = ReadRect(data, ref emfPlusPos, size);
		pgc().wve(pen, rect, startAngle, sweepAngle);
	}

	private void PlayDrawRects(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 14));

		Pen pen = Objects.uxu(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pfr;
		int count = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		size = GetPointDataSize(flags);
		// Each rectangle takes four values of the point size, so a count of 2 reads eight values.
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rects[i] = ReadRect(data, ref emfPlusPos, size);
		}
		pgc().wve(pen, rects);
	}

	private void PlayDrawString(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 6));

		// The data holds the brush field, then the string format id, the character count, the
		// layout rectangle in floats and finally the UTF-16 text.
		int emfPlusPos = 0;
		int floatSize = MetafilePlayerBase.pft;
		bool drawAsPath = false;
		// The font comes from the table through Objects.uxs, keyed by the low byte of the flags.
		Font font = Objects.uxs(GetObjectId(flags));
		bool isSolidColor;
		// isSolidColor tells whether the brush was made here from an inline colour, and must then
		// be disposed at the end, or belongs to the table.
		Brush brush = ReadBrushOrColor(data, ref emfPlusPos, flags, out isSolidColor);
		// pgc().wvk is reset to false for each string and set to true only when a font from the
		// pgc().wvy() collection is substituted below.
		pgc().wvk(false);
		int formatId = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += MetafilePlayerBase.pfr;
		StringFormat stringFormat = formatId >= 0 ? Objects.uxu(formatId) as StringFormat : null;
		int length = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += MetafilePlayerBase.pfr;
		RectangleF layoutRect = ReadRect(data, ref emfPlusPos, floatSize);
		// Two bytes per character, so a length of 5 decodes the ten bytes after the rectangle.
		string s = new string(Encoding.Unicode.GetChars(data, emfPlusPos, length * 2));

		// Only text accepted by the PdfString check goes through this first font substitution and
		// the Devanagari test.
		if (PdfString.__ne7f6c011776e8db7cd330b54(s))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(font);
			// When the PDF font built from the GDI+ font returns false from GetLineInFont, a
			// replacement is chosen: right-to-left formats switch to the font named by
			// PdfNamedAction.b, and a font already carrying that name is first looked up in the
			// collection.
			if (!pdfFont.GetLineInFont(s))
			{
				if (stringFormat != null
					&& (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font originalFont = font.Clone() as Font;
					font = new Font(PdfNamedAction.b("", 6), font.Size, font.Style);
					AdjustBaseline(originalFont, font, ref layoutRect);
					originalFont.Dispose();
				}
				else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 6)))
				{
					// The lookup tries the lower-case original name plus the style suffix from
					// pgc().wvi(font.Style) first and then the bare name; when either key exists,
					// the first family of that private collection replaces the font.
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string styledName = string.Concat(fontName, pgc().wvi(font.Style));
					string key = null;
					if (pgc().wvy().Count > 0 && pgc().wvy().ContainsKey(styledName))
						key = styledName;
					else if (pgc().wvy().Count > 0 && pgc().wvy().ContainsKey(fontName))
						key = fontName;

					if (key != null)
					{
						FontHolder2 holder = pgc().wvy()[key];
						PrivateFontCollection fonts = holder.ajey();
						font = new Font(fonts.Families[0], font.Size, font.Style);
						pgc().wvk(true);
					}
					else
					{
						// With no collection entry the font is rebuilt under the fallback name,
						// and the layout rectangle is moved so that the baselines of the old and
						// new fonts line up.
						Font originalFont = font.Clone() as Font;
						font = new Font(PdfNamedAction.b("", 6), font.Size, font.Style);
						AdjustBaseline(originalFont, font, ref layoutRect);
						originalFont.Dispose();
					}
				}
			}
			// Strings with any Devanagari character are drawn as a filled path instead of as text.
			drawAsPath = HasDevanagari(s);
		}

		// This second pass runs for every string whose font, after the first pass, has the
		// fallback name, so the collection lookup also applies when the PdfString check failed.
		if (font.Name.ToLower().Equals(PdfNamedAction.b("", 6)))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string styledName = string.Concat(fontName, pgc().wvi(font.Style));
			string key = null;
			if (pgc().wvy().Count > 0 && pgc().wvy().ContainsKey(styledName))
				key = styledName;
			else if (pgc().wvy().Count > 0 && pgc().wvy().ContainsKey(fontName))
				key = fontName;

			if (key != null)
			{
				FontHolder2 holder = pgc().wvy()[key];
				PrivateFontCollection fonts = holder.ajey();
				font = new Font(fonts.Families[0], font.Size, font.Style);
				pgc().wvk(true);
			}
			else
			{
				// The clone keeps the old metrics for AdjustBaseline and for measuring after font
				// is replaced; the finally block disposes it even when creating or measuring
				// throws.
				Font originalFont = font.Clone() as Font;
				try
				{
					font = new Font(PdfNamedAction.b("", 6), font.Size, font.Style);
					AdjustBaseline(originalFont, font, ref layoutRect);
					SizeF originalSize = MeasureString2(s, originalFont, null);
					SizeF newSize = MeasureString2(s, font, null);
					// For bold text the replacement is shrunk until it is less than 0.75 wider
					// than the original. Example: a new width of 101.5 against 100 lowers the size
					// by 0.01 at a time, re-measuring each step, until the width is under 100.75.
					if ((font.Style & FontStyle.Bold) == FontStyle.Bold
						&& newSize.Width - originalSize.Width > 0.75)
					{
						float fontSize = font.Size;
						while (newSize.Width - originalSize.Width >= 0.75)
						{
							fontSize -= 0.01f;
							font = new Font(font.Name, fontSize, font.Style);
							newSize = MeasureString2(s, font, null);
						}
					}
				}
				finally
				{
					if (originalFont != null)
						originalFont.Dispose();
				}
			}
		}

		// A path built with AddString is filled with the brush and then disposed, so the text
		// reaches the canvas as outlines rather than as a font.
		if (drawAsPath)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(s, font.FontFamily, (int)font.Style, font.Size, layoutRect, stringFormat);
			pgc().wve(brush, path);
			path.Dispose();
		}
		else if (stringFormat != null && font != null && IsValidRect(layoutRect))
		{
			// With a format and a layout rectangle free of NaN the format is passed along;
			// otherwise the call below without a format is used.
			pgc().wve(s, font, brush, layoutRect, stringFormat);
		}
		else if (font != null && IsValidRect(layoutRect))
		{
			// A zero-size layout rectangle with the fallback font gets a size adjustment. GDI+
			// measures the text once, and leading is the measured height above font.Height. The
			// font then grows by 0.5 point and is re-measured through PdfTrueTypeFont while the
			// GDI+ height less the leading stays above the PDF height.
			if (layoutRect.Width == 0f && layoutRect.Height == 0f
				&& font.Name.ToLower().Equals(PdfNamedAction.b("", 6)))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					SizeF measured = graphics.MeasureString(s, font);
					SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(s);
					float leading = measured.Height - font.Height;
					while (measured.Height - leading > pdfSize.Height)
					{
						float fontSize = font.Size + 0.5f;
						font = new Font(font.Name, fontSize, font.Style);
						pdfSize = new PdfTrueTypeFont(font).MeasureString(s);
					}
				}
			}
			pgc().wve(s, font, brush, layoutRect);
		}

		// Only brushes built from inline colours are disposed; table brushes stay for later
		// records.
		if (isSolidColor)
		{
			brush.Dispose();
			brush = null;
		}
	}

	internal SizeF MeasureString2(string text, Font font, StringFormat format)
	{
		// Null or empty text measures as SizeF.Empty without touching GDI+.
		if (text == null || text.Length == 0)
			return SizeF.Empty;

		bool ownsFormat = false;
		CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
		RectangleF bounds = default(RectangleF);
		// A caller's format is reused and its measurable ranges are replaced by one range covering
		// the whole text; a format created here is disposed before returning.
		if (format == null)
		{
			ownsFormat = true;
			format = CreateMeasureFormat();
		}
		format.SetMeasurableCharacterRanges(ranges);

		// A 1 by 1 bitmap at 96 dpi supplies a Graphics for measuring, and with PageUnit set to
		// Point the size comes back in points.
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				Region[] regions = graphics.MeasureCharacterRanges(text, font,
					(RectangleF)new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				// The layout box is int.MaxValue wide and high so nothing wraps; the width then
				// gains twice the left offset X, so a range starting at 1.5 adds 3 to the width.
				bounds = regions[0].GetBounds(graphics);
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
	/// GenericTypographic with trailing spaces measured and no clipping, so measured widths count
	/// every character, including spaces at the end.
	/// </summary>
	private StringFormat CreateMeasureFormat()
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		format.FormatFlags |= StringFormatFlags.NoClip;
		format.Trimming = StringTrimming.Word;
		return format;
	}

	private void AdjustBaseline(Font oldFont, Font newFont, ref RectangleF rect)
	{
		PdfFontBase oldPdfFont = new PdfTrueTypeFont(oldFont);
		PdfFontBase newPdfFont = new PdfTrueTypeFont(newFont);
		// Y grows by the old font's Height times wxc over wxl, minus the same product for the new
		// font. Example: products of 10 and 8 raise Y by 2.
		rect.Y += oldPdfFont.Height * (oldPdfFont.Metrics.wxc / oldPdfFont.Metrics.wxl)
			- newPdfFont.Height * (newPdfFont.Metrics.wxc / newPdfFont.Metrics.wxl);
	}

	private void PlayDrawDriverString(byte[] data, int flags)
	{
		Font font = Objects.uxs(GetObjectId(flags));
		int emfPlusPos = 0;
		int floatSize = MetafilePlayerBase.pft;
		bool isSolidColor;
		Brush brush = ReadBrushOrColor(data, ref emfPlusPos, flags, out isSolidColor);
		// Two 32-bit fields after the brush are read and stepped over; the glyph count follows
		// them.
		BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += MetafilePlayerBase.pfr;
		BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += MetafilePlayerBase.pfr;
		int glyphCount = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += MetafilePlayerBase.pfr;
		// Glyphs are read as UTF-16 code units, two bytes each, and are followed by one float
		// point per glyph.
		char[] glyphs = Encoding.Unicode.GetChars(data, emfPlusPos, glyphCount * 2);
		emfPlusPos += glyphCount * 2;

		for (int i = 0; i < glyphs.Length; i++)
		{
			char glyph = glyphs[i];
			PointF position = ReadPoint(data, ref emfPlusPos, floatSize);
			// Each glyph is drawn alone in a zero-size rectangle whose top is the point's Y less
			// the font size in points, so a glyph at Y 100 with a 12 point font starts at Y 88.
			RectangleF rect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			pgc().wve(glyph.ToString(), font, brush, rect);
		}

		if (isSolidColor)
		{
			brush.Dispose();
			brush = null;
		}
	}

	private void PlayEndContainer(byte[] data)
	{
		if (pgc().wvv())
			return;
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 11));

		// The stack index is the first 32-bit field; the entry from Objects.uxv reaches the canvas
		// as null when it is missing or is not a GraphicsContainer.
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsContainer container = Objects.uxv(stackIndex) as GraphicsContainer;
		pgc().wve(container);
	}

	private void PlayFillClosedCurve(byte[] data, int flags)
	{
		// Bit 13 of the flags selects Winding, otherwise Alternate.
		FillMode fillMode = GetFillMode(flags);
		int emfPlusPos = 0;
		Brush brush = ReadBrushOrColor(data, ref emfPlusPos, flags);
		// Tension advances by the float step pft and the count by the integer step pfr.
		float tension = __n4a44dc15364204a80fe80e90(data, emfPlusPos, MetafilePlayerBase.pft);
		emfPlusPos += MetafilePlayerBase.pft;
		int count = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += MetafilePlayerBase.pfr;
		int size = GetPointDataSize(flags);
		PointF[] points = ReadPoints(data, ref emfPlusPos, count, size);
		pgc().wve(brush, points, fillMode, tension);
	}

	private void PlayFillEllipse(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 11));

		int emfPlusPos = 0;
		Brush brush = ReadBrushOrColor(data, ref emfPlusPos, flags);
		int size = GetPointDataSize(flags);
		RectangleF rect = ReadRect(data, ref emfPlusPos, size);
		pgc().wve(brush, rect);
	}

	private void PlayFillPath(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 2));

		GraphicsPath path = Objects.uxu(GetObjectId(flags)) as GraphicsPath;
		int emfPlusPos = 0;
		// The brush field is parsed even when the path id resolves to nothing, in which case the
		// record is dropped.
		Brush brush = ReadBrushOrColor(data, ref emfPlusPos, flags);
		if (path == null)
			return;

		pgc().wve(brush, path);
	}

	private void PlayFillPie(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 16));

		int emfPlusPos = 0;
		Brush brush = ReadBrushOrColor(data, ref emfPlusPos, flags);
		int size = MetafilePlayerBase.pft;
		float startAngle = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		float sweepAngle = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		size = GetPointDataSize(flags);
		RectangleF rect = ReadRect(data, ref emfPlusPos, size);
		// The rectangle is passed as four separate numbers, unlike PlayDrawPie, which passes the
		// RectangleF.
		pgc().wve(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	private void PlayFillPolygon(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 7));

		int emfPlusPos = 0;
		Brush brush = ReadBrushOrColor(data, ref emfPlusPos, flags);
		int size = MetafilePlayerBase.pfr;
		int count = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		size = GetPointDataSize(flags);
		PointF[] points = ReadPoints(data, ref emfPlusPos, count, size);
		pgc().wve(brush, points);
	}

	private void PlayFillRects(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 8));

		int emfPlusPos = 0;
		Brush brush = ReadBrushOrColor(data, ref emfPlusPos, flags);
		int size = MetafilePlayerBase.pfr;
		int count = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		size = GetPointDataSize(flags);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			rects[i] = ReadRect(data, ref emfPlusPos, size);
		}

		// While yxx is still true, each fill-rects record is checked before drawing. A non-solid
		// brush, or a solid one with red, green or blue equal to 255, clears yxx and skips that
		// record. Example: a first fill in pure white is dropped and later fills draw normally; a
		// first fill in 200,10,10 draws and keeps the check active.
		if (yxx)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null || solidBrush.Color.R == 255
				|| solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				yxx = false;
				return;
			}
		}
		pgc().wve(brush, rects);
	}

	private void PlayFillRegion(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 3));

		int emfPlusPos = 0;
		Brush brush = ReadBrushOrColor(data, ref emfPlusPos, flags);
		// The brush field is read first, then the region named by the low byte of the flags.
		Region region = Objects.uxu(GetObjectId(flags)) as Region;
		if (region == null)
			return;

		pgc().wve(brush, region);
	}

	private void PlayMultiplyWorldTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 5));

		int emfPlusPos = 0;
		// Six float matrix elements are read, and bit 13 of the flags chooses Append over Prepend.
		Matrix matrix = ReadMatrix(data, ref emfPlusPos, MetafilePlayerBase.pft);
		MatrixOrder matrixOrder = GetMatrixOrder(flags);
		pgc().wve(matrix, matrixOrder);
	}

	private void ReadObject(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));

		// Bits 8 to 15 of the flags give the object type and bits 0 to 7 the id, so flags 0x0305
		// mean type field 0x0300 and id 5.
		ObjectType objectType = (ObjectType)(flags & 65280);
		int id = GetObjectId(flags);
		int emfPlusPos = 0;
		object drawObject = null;
		// Types without a case, and readers that return null, leave the table unchanged for that
		// id.
		switch (objectType)
		{
			case ObjectType.Brush:
				drawObject = ReadBrush(data, ref emfPlusPos);
				break;
			case ObjectType.Pen:
				drawObject = ReadPen(data, ref emfPlusPos);
				break;
			case ObjectType.Path:
				drawObject = ReadPath(data, ref emfPlusPos);
				break;
			case ObjectType.Region:
				drawObject = ReadRegion(data, ref emfPlusPos);
				break;
			case ObjectType.Image:
				drawObject = ReadImage(data, ref emfPlusPos);
				break;
			case ObjectType.Font:
				drawObject = ReadFont(data, ref emfPlusPos);
				break;
			case ObjectType.StringFormat:
				drawObject = ReadStringFormat(data, ref emfPlusPos);
				break;
		}

		// Objects.uxt stores the object under the id; drawing records read it back through uxu,
		// uxs or the brush lookup.
		if (drawObject != null)
			Objects.uxt(id, drawObject);
	}

	private void PlayOffsetClip(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 4));

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pft;
		float dx = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		float dy = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		pgc().wve(dx, dy);
	}

	private void PlayResetClip(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 7));

		pgc().wwe();
	}

	private void PlayResetWorldTransform(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 11));

		pgc().wwf();
	}

	private void PlayRestore(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 14));

		// The entry stored by PlaySave under the same index is fetched through Objects.uxv;
		// anything that is not a GraphicsState is passed on as null.
		int stackIndex = BitConverter.ToInt32(data, 0);
		GraphicsState state = Objects.uxv(stackIndex) as GraphicsState;
		pgc().wve(state);
	}

	private void PlayRotateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 5));

		float angle = __n4a44dc15364204a80fe80e90(data, 0, MetafilePlayerBase.pft);
		MatrixOrder matrixOrder = GetMatrixOrder(flags);
		pgc().wve(angle, matrixOrder);
	}

	private void PlaySave(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 4));

		int stackIndex = BitConverter.ToInt32(data, 0);
		// The state returned by pgc().wwg() is stored under the index in the first 32-bit field,
		// for PlayRestore to find.
		Objects.__nd4735e3a265e16eee03f5971(stackIndex, (object)pgc().wwg());
	}

	private void PlayScaleWorldTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 4));

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pft;
		float scaleX = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		float scaleY = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		MatrixOrder matrixOrder = GetMatrixOrder(flags);
		pgc().wvi(scaleX, scaleY, matrixOrder);
	}

	private void PlaySetAntiAliasMode(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
	}

	private void PlaySetClipPath(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 3));

		// The combine mode comes from bits 8 to 15 of the flags and the path from bits 0 to 7.
		CombineMode combineMode = GetCombineMode(flags);
		GraphicsPath path = Objects.uxu(GetObjectId(flags)) as GraphicsPath;
		try
		{
			if (path != null)
				pgc().wve(path, combineMode);
		}
		finally
		{
			// The path taken from the table is disposed in the finally block, whether or not
			// setting the clip threw.
			if (path != null)
				path.Dispose();
		}
	}

	private void PlaySetClipRect(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 6));

		int emfPlusPos = 0;
		RectangleF rect = ReadRect(data, ref emfPlusPos, MetafilePlayerBase.pft);
		CombineMode combineMode = GetCombineMode(flags);
		pgc().wve(rect, combineMode);
	}

	private void PlaySetClipRegion(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 17));

		CombineMode combineMode = GetCombineMode(flags);
		Region region = Objects.uxu(GetObjectId(flags)) as Region;
		if (region == null)
			return;
		// An empty region leaves the clip unchanged; Objects.uxs() supplies the Graphics that
		// Region.IsEmpty needs.
		if (region.IsEmpty(Objects.uxs()))
			return;

		pgc().wve(region, combineMode);
	}

	private void PlaySetCompositingMode(byte[] data, int flags)
	{
	}

	private void PlaySetCompositingQuality(byte[] data, int flags)
	{
	}

	private void PlaySetInterpolationMode(byte[] data, int flags)
	{
	}

	private void PlaySetPageTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 6));

		// The whole flags value is the page unit and the first four bytes hold the scale; World
		// leaves the page transform untouched, Point is kept and every other unit becomes Pixel.
		GraphicsUnit unit = (GraphicsUnit)flags;
		float pageScale = BitConverter.ToSingle(data, 0);
		if (unit == GraphicsUnit.World)
			return;

		pgc().wvi(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
		// The new scale is the value from pgc().wvq() times the record's scale, so 1.5 and 2 give
		// 3.
		pgc().wve(pgc().wvq() * pageScale);
	}

	private void PlaySetPixelOffsetMode(byte[] data, int flags)
	{
	}

	private void PlaySetRenderingOrigin(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 7));

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pfr;
		int x = BitConverter.ToInt32(data, emfPlusPos);
		emfPlusPos += size;
		int y = BitConverter.ToInt32(data, emfPlusPos);
		pgc().wve(new Point(x, y));
	}

	private void PlaySetTextContrast(int value)
	{
	}

	private void PlaySetTextRenderingHint(int value)
	{
		// The whole flags value is cast to TextRenderingHint, so flags 4 select AntiAlias, and the
		// hint is set on the Graphics from pgc().wvn().
		TextRenderingHint hint = (TextRenderingHint)value;
		pgc().wvn().TextRenderingHint = hint;
	}

	private void PlaySetWorldTransform(byte[] data)
	{
		int emfPlusPos = 0;
		// The world transform is replaced by the six floats at the start of the data.
		Matrix matrix = ReadMatrix(data, ref emfPlusPos, MetafilePlayerBase.pft);
		pgc().wvi(matrix);
	}

	private void PlayTranslateWorldTransform(byte[] data, int flags)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 0));

		int emfPlusPos = 0;
		int size = MetafilePlayerBase.pft;
		float dx = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		float dy = __n4a44dc15364204a80fe80e90(data, emfPlusPos, size);
		emfPlusPos += size;
		MatrixOrder matrixOrder = GetMatrixOrder(flags);
		pgc().wve(dx, dy, matrixOrder);
	}

	private Pen ReadPen(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 7));

		// The cap path from an earlier pen is dropped, so yxw only reflects the pen being read
		// now.
		yxw = null;
		// The first field is kept as version because the custom end cap scan below searches for a
		// field equal to it; the field after it is stepped over.
		int version = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		offset += MetafilePlayerBase.pfr;
		int floatSize = MetafilePlayerBase.pft;
		// The flags are followed by one skipped field and the width. The optional fields below
		// must be read in exactly this order, since each one advances offset only when its flag
		// bit is set.
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		offset += MetafilePlayerBase.pfr;
		float width = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
		offset += floatSize;
		// Created with the width and Color.Empty; the brush read at the end decides what the pen
		// paints with.
		Pen pen = new Pen(Color.Empty, width);

		if ((penFlags & PenFlags.Transform) != 0)
		{
			pen.Transform = ReadMatrix(data, ref offset, MetafilePlayerBase.pft);
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			int startCap = BitConverter.ToInt32(data, offset);
			offset += MetafilePlayerBase.pfr;
			pen.StartCap = (LineCap)startCap;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			int endCap = BitConverter.ToInt32(data, offset);
			offset += MetafilePlayerBase.pfr;
			pen.EndCap = (LineCap)endCap;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			int lineJoin = BitConverter.ToInt32(data, offset);
			offset += MetafilePlayerBase.pfr;
			pen.LineJoin = (LineJoin)lineJoin;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float miterLimit = BitConverter.ToSingle(data, offset);
			offset += MetafilePlayerBase.pft;
			pen.MiterLimit = miterLimit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			int dashStyle = BitConverter.ToInt32(data, offset);
			offset += MetafilePlayerBase.pfr;
			pen.DashStyle = (DashStyle)dashStyle;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			DashCap dashCap = (DashCap)BitConverter.ToInt32(data, offset);
			offset += MetafilePlayerBase.pfr;
			pen.DashCap = dashCap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float dashOffset = BitConverter.ToSingle(data, offset);
			offset += MetafilePlayerBase.pft;
			pen.DashOffset = dashOffset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			pen.DashPattern = ReadFloats(data, ref offset, MetafilePlayerBase.pft);
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			PenAlignment alignment = (PenAlignment)BitConverter.ToInt32(data, offset);
			offset += MetafilePlayerBase.pfr;
			pen.Alignment = alignment;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = ReadFloats(data, ref offset, MetafilePlayerBase.pft);
		}
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			// A custom start cap is passed over as a whole, using its byte size field.
			int capSize = BitConverter.ToInt32(data, offset);
			offset += MetafilePlayerBase.pfr;
			offset += capSize;
		}
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			// For a custom end cap, four fields are stepped over and the fifth is read as the end
			// LineCap. The scan then steps one integer field at a time until a field equals
			// version, which is where the cap path is read. If no such field exists the scan reads
			// past the array and the exception ends this record.
			BitConverter.ToInt32(data, offset);
			offset += MetafilePlayerBase.pfr;
			offset += MetafilePlayerBase.pfr;
			offset += MetafilePlayerBase.pfr;
			offset += MetafilePlayerBase.pfr;
			LineCap endCap = (LineCap)BitConverter.ToInt32(data, offset);
			int marker;
			do
			{
				offset += MetafilePlayerBase.pfr;
				marker = BitConverter.ToInt32(data, offset);
			}
			while (marker != version);

			// The pen flags are passed as path flags, so bit 14 of the pen flags picks the point
			// size; a copy of the path goes into yxw for PlayDrawCurve.
			GraphicsPath capPath = ReadCustomCapPath(data, ref offset, (int)penFlags);
			yxw = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}

		// The pen's brush data follows all of the optional fields.
		pen.Brush = ReadBrush(data, ref offset);
		return pen;
	}

	private GraphicsPath ReadCustomCapPath(byte[] data, ref int offset, int flags)
	{
		// One leading field is skipped, then come count, another skipped field, count points and
		// count type bytes.
		offset += MetafilePlayerBase.pfr;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		PointF[] points = ReadPoints(data, ref offset, count, GetPointDataSize(flags));
		byte[] types = new byte[count];
		Array.Copy(data, offset, types, 0, count);
		GraphicsPath path = new GraphicsPath(points, types);
		offset += count;
		return path;
	}

	private Image ReadImage(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 17));

		// The leading version field is skipped; a format value of zero yields null, which
		// ReadObject does not store.
		offset += MetafilePlayerBase.pfr;
		int size = MetafilePlayerBase.pfr;
		Image image = null;
		ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(data, offset);
		offset += size;
		if (format == 0)
			return image;

		bool isRawBitmap = false;
		int dataLength = 0;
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
			// Pixel data is copied directly only when width, height and stride are all non-zero;
			// otherwise the rest of the buffer is decoded as an encoded image.
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			offset += MetafilePlayerBase.pfr;
			if (isRawBitmap)
			{
				// checked makes an overflowing stride times height throw OverflowException instead
				// of wrapping.
				dataLength = checked(stride * height);
				byte[] pixels = new byte[dataLength];
				Array.Copy(data, offset, pixels, 0, dataLength);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height),
					ImageLockMode.ReadWrite, pixelFormat);
				try
				{
					// Each row copies the smaller of the record stride and the absolute locked
					// stride, which may be negative for bottom-up bitmaps. With both strides at
					// 12, one row of three 24-bit pixels is copied per line.
					int rowLength = Math.Min(stride, Math.Abs(bitmapData.Stride));
					for (int y = 0; y < height; y++)
					{
						IntPtr row = new IntPtr(bitmapData.Scan0.ToInt64() + (long)y * bitmapData.Stride);
						Marshal.Copy(pixels, y * stride, row, rowLength);
					}
				}
				finally
				{
					// UnlockBits runs in the finally block so the bitmap is not left locked if a
					// copy fails.
					bitmap.UnlockBits(bitmapData);
				}
				image = bitmap;
			}
			else
			{
				dataLength = data.Length - offset;
			}
		}
		else if (format == ObjectImageFormat.Metafile)
		{
			// Metafile data has one skipped field, then its byte length, then the bytes.
			offset += MetafilePlayerBase.pfr;
			dataLength = BitConverter.ToInt32(data, offset);
			offset += MetafilePlayerBase.pfr;
		}

		if (isRawBitmap)
			return image;

		// Any other non-zero format leaves dataLength at zero, so Image.FromStream gets an empty
		// stream and throws.
		MemoryStream stream = new MemoryStream(data, offset, dataLength);
		image = Image.FromStream(stream);
		return image;
	}

	private GraphicsPath ReadPath(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));

		// The version is skipped, then come the point count and the path flags; bit 13 of those
		// flags selects Winding fill and bit 14 the point size.
		offset += MetafilePlayerBase.pfr;
		GraphicsPath path;
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		int pathFlags = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		FillMode fillMode = GetFillMode(pathFlags);
		if (count <= 0)
		{
			path = new GraphicsPath();
		}
		else
		{
			int size = GetPointDataSize(pathFlags);
			PointF[] points = ReadPoints(data, ref offset, count, size);
			byte[] types = new byte[count];
			Array.Copy(data, offset, types, 0, count);
			path = new GraphicsPath(points, types);
			offset += count;
			// Type bytes are padded to a multiple of four: five types take eight bytes, leaving
			// offset aligned for whatever follows, such as the next region node.
			int padding = count % 4;
			if (padding > 0)
				offset += 4 - padding;
		}
		path.FillMode = fillMode;
		return path;
	}

	private Region ReadRegion(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 2));

		Region region = null;
		offset += MetafilePlayerBase.pfr;
		int size = MetafilePlayerBase.pfr;
		int count = BitConverter.ToInt32(data, offset);
		offset += size;
		// The first count field is halved to get how many combine modes are read, so 5 gives 2.
		count /= 2;
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			int mode = BitConverter.ToInt32(data, offset);
			offset += size;
			// Modes are stored in reverse: the first mode read lands in the last slot, so modes
			// read as Union then Xor are applied as Xor then Union.
			modes[modes.Length - 1 - i] = (CombineMode)mode;
		}

		// The first node is the starting region; each later node, while data remains, is combined
		// into it with the next mode.
		region = ReadRegionNode(data, ref offset, size);
		if (offset >= data.Length || modes.Length <= 0)
			return region;

		for (int i = 0; i < modes.Length; i++)
		{
			if (offset >= data.Length)
				break;
			Region next = ReadRegionNode(data, ref offset, size);
			region = CombineRegion(region, next, modes[i]);
		}
		return region;
	}

	private Font ReadFont(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 18));

		offset += MetafilePlayerBase.pfr;
		int floatSize = MetafilePlayerBase.pft;
		float emSize = __n4a44dc15364204a80fe80e90(data, offset, floatSize);
		offset += floatSize;
		// The em size is divided by pgc().wvq(), so 24 with a value of 2 becomes 12.
		emSize /= pgc().wvq();
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		FontStyle style = (FontStyle)BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		offset += MetafilePlayerBase.pfr;
		// The family name length is in characters; shifting left by one gives bytes, so 5
		// characters take 10.
		int length = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		int byteCount = length << 1;
		char[] chars = Encoding.Unicode.GetChars(data, offset, byteCount);
		offset += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, emSize, style, unit);
	}

	private StringFormat ReadStringFormat(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 9));

		offset += MetafilePlayerBase.pfr;
		int size = MetafilePlayerBase.pfr;
		// After the skipped version the fields are: flags, one skipped field, alignment, line
		// alignment, digit substitution, language, first tab offset, hotkey prefix, 12 skipped
		// bytes, trimming, tab stop count and range count, then the tab stops and the ranges.
		int flags = BitConverter.ToInt32(data, offset);
		offset += size;
		StringFormat format = new StringFormat((StringFormatFlags)flags);

		offset += size;
		int num = BitConverter.ToInt32(data, offset);
		offset += size;
		format.Alignment = (StringAlignment)num;

		num = BitConverter.ToInt32(data, offset);
		offset += size;
		format.LineAlignment = (StringAlignment)num;

		num = BitConverter.ToInt32(data, offset);
		offset += size;
		StringDigitSubstitute digitSubstitute = (StringDigitSubstitute)num;

		// Only the low 16 bits of the language field are used.
		int digitLanguage = BitConverter.ToInt32(data, offset) & 65535;
		offset += size;
		format.SetDigitSubstitution(digitLanguage, digitSubstitute);

		float firstTabOffset = BitConverter.ToSingle(data, offset);
		offset += MetafilePlayerBase.pft;
		num = BitConverter.ToInt32(data, offset);
		offset += size;
		format.HotkeyPrefix = (HotkeyPrefix)num;

		offset += 12;
		num = BitConverter.ToInt32(data, offset);
		offset += size;
		format.Trimming = (StringTrimming)num;
		int tabStopsCount = BitConverter.ToInt32(data, offset);
		offset += size;
		int rangeCount = BitConverter.ToInt32(data, offset);
		offset += size;

		if (tabStopsCount > 0)
		{
			float[] tabStops = new float[tabStopsCount];
			for (int i = 0; i < tabStopsCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(data, offset);
				offset += MetafilePlayerBase.pft;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}

		if (rangeCount > 0)
		{
			CharacterRange[] charRanges = new CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(data, offset);
				offset += MetafilePlayerBase.pfr;
				int last = BitConverter.ToInt32(data, offset);
				offset += MetafilePlayerBase.pfr;
				// Ranges are stored as first and last and converted to first and length, so 2 and
				// 5 become start 2, length 3.
				charRanges[i] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(charRanges);
		}

		return format;
	}

	private Brush ReadBrush(byte[] data, ref int offset)
	{
		// The version field is skipped and the type read; a type without a case yields null.
		offset += MetafilePlayerBase.pfr;
		BrushType type = (BrushType)BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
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

	private Brush ReadHatchBrush(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 16));

		int size = MetafilePlayerBase.pfr;
		HatchStyle style = (HatchStyle)BitConverter.ToInt32(data, offset);
		offset += size;
		Color foreColor = ReadColor(data, ref offset);
		Color backColor = ReadColor(data, ref offset);
		return new HatchBrush(style, foreColor, backColor);
	}

	private Brush ReadLinearGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 3));

		int count = 4;
		GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		int size = MetafilePlayerBase.pft;
		RectangleF rect = ReadRect(data, ref offset, size);
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = ReadColor(data, ref offset);
		}

		// Four colours are read to keep offset in step, but only the first two define the
		// gradient, at angle zero over the rectangle; the blend is reset before the optional parts
		// are read.
		LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		linearGradientBrush.Blend = new Blend();
		linearGradientBrush.WrapMode = wrapMode;
		// Optional parts follow in this order: a matrix for bit value 2, a blend for 8, then a
		// colour blend for 4 if bytes remain; bit value 128 turns on gamma correction.
		if (((int)brushFlags & 2) > 0)
		{
			linearGradientBrush.Transform = ReadMatrix(data, ref offset, size);
		}
		if (((int)brushFlags & 8) > 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, MetafilePlayerBase.pft, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			linearGradientBrush.Blend = blend;
		}
		if (((int)brushFlags & 4) > 0 && offset < data.Length)
		{
			linearGradientBrush.InterpolationColors = ReadColorBlend(data, ref offset, MetafilePlayerBase.pft);
		}
		linearGradientBrush.GammaCorrection = ((int)brushFlags & 128) > 0;
		return linearGradientBrush;
	}

	private Brush ReadPathGradientBrush(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));

		GradientBrushFlags brushFlags = ReadGradientFlags(data, ref offset);
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Color centerColor = ReadColor(data, ref offset);
		PointF centerPoint = ReadPoint(data, ref offset, MetafilePlayerBase.pft);
		// Surround colours are count-prefixed; a skipped field comes before the boundary path, and
		// ReadPath skips that path's own leading field.
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		Color[] surroundColors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			surroundColors[i] = ReadColor(data, ref offset);
		}

		BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		GraphicsPath graphicsPath = ReadPath(data, ref offset);
		PathGradientBrush pathGradientBrush = new PathGradientBrush(graphicsPath.PathPoints, wrapMode);
		pathGradientBrush.CenterColor = centerColor;
		pathGradientBrush.CenterPoint = centerPoint;
		pathGradientBrush.SurroundColors = surroundColors;
		pathGradientBrush.Blend = new Blend();
		if ((brushFlags & GradientBrushFlags.Matrix) != 0)
		{
			pathGradientBrush.Transform = ReadMatrix(data, ref offset, MetafilePlayerBase.pft);
		}
		if ((brushFlags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			offset = ReadBlend(data, offset, MetafilePlayerBase.pft, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			pathGradientBrush.Blend = blend;
		}
		if ((brushFlags & GradientBrushFlags.ColorBlend) != 0)
		{
			pathGradientBrush.InterpolationColors = ReadColorBlend(data, ref offset, MetafilePlayerBase.pft);
		}
		// Focus scales have one skipped field before the point.
		if ((brushFlags & GradientBrushFlags.FocusScales) != 0)
		{
			offset += MetafilePlayerBase.pfr;
			pathGradientBrush.FocusScales = ReadPoint(data, ref offset, MetafilePlayerBase.pft);
		}
		return pathGradientBrush;
	}

	private Brush ReadTextureBrush(byte[] data, ref int offset)
	{
		// Bit value 2 of the brush flags means a matrix follows the wrap mode; the image data
		// comes last.
		int brushFlags = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(data, ref offset);
		Matrix matrix = null;
		if (hasTransform)
		{
			matrix = ReadMatrix(data, ref offset, MetafilePlayerBase.pft);
		}
		Image image = ReadImage(data, ref offset);
		TextureBrush textureBrush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			textureBrush.Transform = matrix;
		}
		return textureBrush;
	}

	private int GetPointDataSize(int flags)
	{
		// Bit 14 (16384) chooses the size pfs for points, otherwise the float size pft.
		if ((flags & 16384) != 0)
			return MetafilePlayerBase.pfs;
		else
			return MetafilePlayerBase.pft;
	}

	private WrapMode ReadWrapMode(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] data, ref int offset)
	{
		int value = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// Reads the positions and factors of a blend, sorted by position.
	/// </summary>
	private int ReadBlend(byte[] data, int offset, int step, out float[] positions, out float[] factors)
	{
		// Returns the new offset instead of updating it by ref; the step parameter is not used,
		// and each value advances by pft.
		int pos = offset;
		int count = BitConverter.ToInt32(data, pos);
		pos += MetafilePlayerBase.pfr;
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n4a44dc15364204a80fe80e90(data, pos, MetafilePlayerBase.pft);
			pos += MetafilePlayerBase.pft;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = __n4a44dc15364204a80fe80e90(data, pos, MetafilePlayerBase.pft);
			pos += MetafilePlayerBase.pft;
		}
		// Positions are sorted with their factors kept paired, so positions 1,0 with factors
		// 0.2,0.8 become 0,1 and 0.8,0.2.
		Array.Sort<float, float>(positions, factors);
		return pos;
	}

	private ColorBlend ReadColorBlend(byte[] data, ref int offset, int step)
	{
		int count = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n4a44dc15364204a80fe80e90(data, offset, step);
			offset += step;
		}
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = ReadColor(data, ref offset);
		}
		// The colours are sorted along with their positions before both are assigned to the blend.
		ColorBlend colorBlend = new ColorBlend(count);
		Array.Sort<float, Color>(positions, colors);
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;
		return colorBlend;
	}

	private PointF[] ReadPoints(byte[] data, ref int offset, int count, int step)
	{
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = ReadPoint(data, ref offset, step);
		}
		return points;
	}

	private PointF ReadPoint(byte[] data, ref int offset, int step)
	{
		float x = __n4a44dc15364204a80fe80e90(data, offset, step);
		offset += step;
		float y = __n4a44dc15364204a80fe80e90(data, offset, step);
		offset += step;
		return new PointF(x, y);
	}

	private RectangleF ReadRect(byte[] data, ref int offset, int nsize)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));

		float x = __n4a44dc15364204a80fe80e90(data, offset, nsize);
		offset += nsize;
		float y = __n4a44dc15364204a80fe80e90(data, offset, nsize);
		offset += nsize;
		float width = __n4a44dc15364204a80fe80e90(data, offset, nsize);
		offset += nsize;
		float height = __n4a44dc15364204a80fe80e90(data, offset, nsize);
		offset += nsize;
		return new RectangleF(x, y, width, height);
	}

	private int PeekInt32(byte[] data, ref int offset)
	{
		// Reads without moving offset, despite the ref parameter.
		return BitConverter.ToInt32(data, offset);
	}

	private Color ReadColor(byte[] data, ref int offset)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));

		// Bytes come in blue, green, red, alpha order, so 10 20 30 FF in hex give alpha 255, red
		// 0x30, green 0x20 and blue 0x10.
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

	private Matrix ReadMatrix(byte[] data, ref int offset, int step)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 15));

		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = __n4a44dc15364204a80fe80e90(data, offset, step);
			offset += step;
		}
		// The elements map in order to m11, m12, m21, m22, dx and dy.
		return new Matrix(elements[0], elements[1], elements[2], elements[3],
			elements[4], elements[5]);
	}

	private CombineMode GetCombineMode(int flags)
	{
		// Bits 8 to 15 are read as a CombineMode, so flags 0x0100 give 1, Intersect, and 0x0200
		// give Union.
		return (CombineMode)(flags >> 8 & 255);
	}

	private MatrixOrder GetMatrixOrder(int flags)
	{
		// Bit 13 (8192) set means Append, clear means Prepend.
		if ((flags & 8192) != 0)
		{
			return MatrixOrder.Append;
		}
		return MatrixOrder.Prepend;
	}

	private float[] ReadFloats(byte[] data, ref int offset, int step)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 9));

		int count = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		float[] array = new float[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = __n4a44dc15364204a80fe80e90(data, offset, step);
			offset += step;
		}
		return array;
	}

	private GraphicsPath ReadRegionPath(byte[] data, ref int offset, int step)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 15));

		// One leading field is skipped before the path's own data.
		BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		return ReadPath(data, ref offset);
	}

	private Region ReadRegionNode(byte[] data, ref int offset, int step)
	{
		if (data == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 18));

		Region region = null;
		int value = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		// An unknown init state returns null, and CombineRegion then throws, ending the record.
		switch ((ObjectRegionInitState)value)
		{
			case ObjectRegionInitState.Rectangle:
				RectangleF rect = ReadRect(data, ref offset, step);
				region = new Region(rect);
				break;
			case ObjectRegionInitState.GraphpicsPath:
				GraphicsPath path = ReadRegionPath(data, ref offset, step);
				if (path != null)
					region = new Region(path);
				break;
			case ObjectRegionInitState.Empty:
				// Empty is built from an empty rectangle followed by MakeEmpty, and Infinity by
				// MakeInfinite.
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

	private Region CombineRegion(Region baseRegion, Region region, CombineMode mode)
	{
		if (baseRegion == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		if (region == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 0));

		switch (mode)
		{
			case CombineMode.Replace:
				// Replace returns a clone of the new region; the other modes change baseRegion in
				// place and return it.
				baseRegion = region.Clone();
				break;
			case CombineMode.Intersect:
				baseRegion.Intersect(region);
				break;
			case CombineMode.Union:
				baseRegion.Union(region);
				break;
			case CombineMode.Xor:
				baseRegion.Xor(region);
				break;
			case CombineMode.Exclude:
				baseRegion.Exclude(region);
				break;
			case CombineMode.Complement:
				baseRegion.Complement(region);
				break;
		}
		return baseRegion;
	}

	private int GetObjectId(int flags)
	{
		// Example: flags 0x8203 give id 3.
		return flags & 255;
	}

	private bool IsColorFlag(int flags)
	{
		// Bit 15 (32768) set means the brush field holds an inline colour instead of a brush id.
		return (flags & 32768) > 0;
	}

	private FillMode GetFillMode(int flags)
	{
		// Bit 13 set means Winding; the same bit means Append in GetMatrixOrder for transform
		// records.
		if ((flags & 8192) != 0)
			return FillMode.Winding;
		return FillMode.Alternate;
	}

	private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags)
	{
		// With bit 15 set, the four colour bytes make a new SolidBrush owned by the caller;
		// otherwise a 32-bit brush id is read and the table brush is returned through Objects.uxt.
		if (IsColorFlag(flags))
		{
			Color color = ReadColor(data, ref offset);
			return new SolidBrush(color);
		}
		int brushId = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		return Objects.uxt(brushId);
	}

	private Brush ReadBrushOrColor(byte[] data, ref int offset, int flags, out bool isSolidColor)
	{
		if (IsColorFlag(flags))
		{
			Color color = ReadColor(data, ref offset);
			isSolidColor = true;
			return new SolidBrush(color);
		}
		int brushId = BitConverter.ToInt32(data, offset);
		offset += MetafilePlayerBase.pfr;
		isSolidColor = false;
		return Objects.uxt(brushId);
	}

	private Rectangle ReadRectangle(byte[] data, ref int offset)
	{
		int nsize = MetafilePlayerBase.pfr;
		// Four 32-bit integers in the order x, y, width, height.
		int x = BitConverter.ToInt32(data, offset);
		offset += nsize;
		int y = BitConverter.ToInt32(data, offset);
		offset += nsize;
		int width = BitConverter.ToInt32(data, offset);
		offset += nsize;
		int height = BitConverter.ToInt32(data, offset);
		offset += nsize;
		return new Rectangle(x, y, width, height);
	}

	/// <summary>
	/// Tracks GetDC records and passes the following EMF records to the base player.
	/// </summary>
	private void HandleEmfRecord(EmfPlusRecordType theType, int theFlags, int recordDataSize,
		IntPtr theRecordDataPtr, PlayRecordCallback theCallback)
	{
		// A GetDC record outside EmfPlusDual metafiles opens a section: yxv is set and the GetDC
		// itself is not forwarded.
		if (theType == EmfPlusRecordType.GetDC
			&& __n6b51d431df5d7f141cbececc() != MetafileType.EmfPlusDual)
		{
			yxv = true;
			return;
		}

		if (!yxv)
			return;

		// While the section is open, types 1 to 122 go to the base overload; the first record
		// outside that range closes the section.
		bool isEmfRecord = (int)theType >= 1 && (int)theType <= 122;
		if (isEmfRecord)
		{
			__n6b51d431df5d7f141cbececc(theType, theFlags, recordDataSize, theRecordDataPtr, theCallback);
		}
		else
		{
			yxv = false;
		}
	}

	private bool IsValidRect(RectangleF rect)
	{
		// Only NaN is rejected; zero, negative and infinite values pass.
		return !float.IsNaN(rect.X)
			&& !float.IsNaN(rect.Y)
			&& !float.IsNaN(rect.Width)
			&& !float.IsNaN(rect.Height);
	}

	private MemoryStream ImageToStream(Image image)
	{
		// Null, non-bitmap and PNG images get null, which tells callers to draw the original
		// image.
		if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
			return null;

		MemoryStream memoryStream = new MemoryStream();
		EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte)100);
		EncoderParameters encoderParameters = new EncoderParameters(1);
		encoderParameters.Param[0] = encoderParameter;
		ImageCodecInfo imageCodecInfo = null;
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		for (int i = 0; i < imageEncoders.Length; i++)
		{
			// The encoder is chosen by the MIME type returned from PdfNamedAction.b; with no match
			// the stream is disposed and null returned.
			if (imageEncoders[i].MimeType == PdfNamedAction.b("H8>.w9QEBMJB@@j>>", 6))
			{
				imageCodecInfo = imageEncoders[i];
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
				// Quality 100 is requested; if saving throws, the stream is disposed and null
				// returned, so callers fall back to the original image.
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

	private bool HasDevanagari(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// U+0900 to U+097F is the Devanagari block; the first match returns true.
			if (c >= '\u0900' && c <= '\u097f')
			{
				return true;
			}
		}
		return false;
	}
}

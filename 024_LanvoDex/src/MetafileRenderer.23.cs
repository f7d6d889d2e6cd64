/*
 * Plays a metafile record by record and replays each drawing or state operation on the context
 * returned by ojd(). EmfEnumerateCallback receives every record from Graphics.EnumerateMetafile,
 * copies its payload into a managed buffer and routes it by record type to a reader method. Object
 * records build brushes, pens, paths, regions, images, fonts and string formats and store them in
 * the lazily created object table under the low byte of the record flags. Later drawing and clip
 * records look those objects up by id. Save, container and transform records go through the same
 * table and context. The header records must arrive first because ReadEmfHeader sets the scale and
 * offset and then starts rendering, and an end-of-file record ends it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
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
using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;

internal partial class MetafileRenderer : EmfRecordPlayer
{
	#region Surface ReadOnly Properties
	/// <summary>
	/// Returns wud, which only the size-based constructor sets; an instance built from a
	/// ContextSource returns the field's default value.
	/// </summary>
	public override MetafileType GetMetafileType()
	{
		return this.wud;
	}

	/// <summary>
	/// Created on first access, so every path that stores or looks up an object shares one table;
	/// the dispose method releases it and sets the field back to null.
	/// </summary>
	private ObjectTable GraphicsObject
	{
		get
		{
			if (this.wua == null)
				this.wua = new ObjectTable();
			return this.wua;
		}
	}
	#endregion

	#region INTERNAL CONSTRUCTORS
	/// <summary>
	/// wug starts true so that the first FillRects records go through the brush check in
	/// FillRectsObject; the two converters are built from the width and the height of the requested
	/// size.
	/// </summary>
	public MetafileRenderer(MetafileType type, SizeF size)
		: base(size)
	{
		wug = true;
		wud = type;
		wub = new PdfUnitConvertor(size.Width);
		wuc = new PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// Unlike the other constructor this one leaves wud unset, so GetMetafileType returns its
	/// default value here.
	/// </summary>
	public MetafileRenderer(ContextSource context, SizeF size)
		: base(context)
	{
		wug = true;
		wub = new PdfUnitConvertor(size.Width);
		wuc = new PdfUnitConvertor(size.Height);
	}
	#endregion 	// INTERNAL CONSTRUCTORS

	#region PUBLIC DESTRUCTORS
	/// <summary>
	/// Runs the base cleanup first, then disposes the object table and the cached custom end cap
	/// path in wuf and nulls both, so a second call finds nothing left to free.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();

		if (null != wua)
		{
			wua.Dispose();
			wua = null;
		}
		if (null != wuf)
		{
			wuf.Dispose();
			wuf = null;
		}
	}
	#endregion

	/// <summary>
	/// Hands the enumeration to EmfEnumerateCallback, which handles every record of the metafile.
	/// </summary>
	protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		return new Graphics.EnumerateMetafileProc(EmfEnumerateCallback);
	}

	/// <summary>
	/// Called once per record. The payload is copied out first, and the GDI pass runs before the
	/// EMF+ dispatch. Any exception thrown by a reader, including ArgumentNullException,
	/// ArgumentOutOfRangeException and the one raised when PlayEmfRecord fails, is swallowed by the
	/// empty catch, so a bad record is skipped and the next one is still played.
	/// </summary>
	private bool EmfEnumerateCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// Allocated even when data is IntPtr.Zero, so the handlers then see a zero-filled array of
		// dataSize bytes rather than null.
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			Marshal.Copy(data, buffer, 0, dataSize);
		}
		// Runs for every record, whatever the dispatch below does, so the GetDC state in wue is
		// updated before the record itself is handled.
		PlayGdiRecord(recordType, flags, dataSize, data, callbackData);

		try
		{
			EmfPlusRecordType type = recordType;
			if (type == EmfPlusRecordType.EmfHeader)
			{
				ReadEmfHeader(buffer);
			}
			else if (type == EmfPlusRecordType.EmfEof)
			{
				EndRendering();
			}
			else
			{
				switch (type)
				{
					case EmfPlusRecordType.Header:
						ReadMetafileHeader(buffer, flags);
						break;

					case EmfPlusRecordType.EndOfFile:
						EndRendering();
						break;

					case EmfPlusRecordType.Object:
						ObjectObject(buffer, flags);
						break;

					case EmfPlusRecordType.Clear:
						ClearObject(buffer);
						break;

					case EmfPlusRecordType.FillRects:
						FillRectsObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawRects:
						DrawRectsObject(buffer, flags);
						break;

					case EmfPlusRecordType.FillPolygon:
						FillPolygonObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawLines:
						DrawLinesObject(buffer, flags);
						break;

					case EmfPlusRecordType.FillEllipse:
						FillEllipseObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawEllipse:
						DrawEllipseObject(buffer, flags);
						break;

					case EmfPlusRecordType.FillPie:
						FillPieObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawPie:
						DrawPieObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawArc:
						DrawArcObject(buffer, flags);
						break;

					case EmfPlusRecordType.FillRegion:
						FillRegionObject(buffer, flags);
						break;

					case EmfPlusRecordType.FillPath:
						FillPathObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawPath:
						DrawPathObject(buffer, flags);
						break;

					case EmfPlusRecordType.FillClosedCurve:
						FillClosedCurveObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawClosedCurve:
						DrawClosedCurveObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawCurve:
						DrawCurveObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawBeziers:
						DrawBezierObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawImage:
						DrawImageObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawImagePoints:
						DrawImagePointsObject(buffer, flags);
						break;

					case EmfPlusRecordType.DrawString:
						DrawStringObject(buffer, flags);
						break;

					case EmfPlusRecordType.SetRenderingOrigin:
						SetRenderingOrigin(buffer);
						break;

					case EmfPlusRecordType.SetAntiAliasMode:
						SetAntiAliasModeObject(buffer, flags);
						break;

					case EmfPlusRecordType.SetTextRenderingHint:
						SetTextRenderingHintObject(flags);
						break;

					case EmfPlusRecordType.SetTextContrast:
						SetTextContrastObject(flags);
						break;

					case EmfPlusRecordType.SetInterpolationMode:
						SetInterpolationModeObject(buffer, flags);
						break;

					case EmfPlusRecordType.SetPixelOffsetMode:
						SetPixelOffsetMode(buffer, flags);
						break;

					case EmfPlusRecordType.SetCompositingMode:
						SetCompositingModeObject(buffer, flags);
						break;

					case EmfPlusRecordType.SetCompositingQuality:
						SetCompositingQuality(buffer, flags);
						break;

					case EmfPlusRecordType.Save:
						SaveObject(buffer);
						break;

					case EmfPlusRecordType.Restore:
						RestoreObject(buffer);
						break;

					case EmfPlusRecordType.BeginContainer:
						BeginContainerObject(buffer, flags);
						break;

					case EmfPlusRecordType.BeginContainerNoParams:
						BeginContainerNoParamsObject(buffer);
						break;

					case EmfPlusRecordType.EndContainer:
						EndContainerObject(buffer);
						break;

					case EmfPlusRecordType.SetWorldTransform:
						SetWorldTransformObject(buffer);
						break;

					case EmfPlusRecordType.ResetWorldTransform:
						ResetWorldTransform(buffer);
						break;

					case EmfPlusRecordType.MultiplyWorldTransform:
						MultiplyWorldTransformObject(buffer, flags);
						break;

					case EmfPlusRecordType.TranslateWorldTransform:
						TranslateWorldTransformObject(buffer, flags);
						break;

					case EmfPlusRecordType.ScaleWorldTransform:
						ScaleWorldTransformObject(buffer, flags);
						break;

					case EmfPlusRecordType.RotateWorldTransform:
						RotateWorldTransformObject(buffer, flags);
						break;

					// The page transform is applied only while ojd().vah() returns false;
					// ojd().uzv(true) is called before SetPageTransform runs.
					case EmfPlusRecordType.SetPageTransform:
						if (!ojd().vah())
						{
							ojd().uzv(true);
							SetPageTransform(buffer, flags);
						}
						break;

					case EmfPlusRecordType.ResetClip:
						ResetClip(buffer);
						break;

					case EmfPlusRecordType.SetClipRect:
						SetClipRectObject(buffer, flags);
						break;

					case EmfPlusRecordType.SetClipPath:
						SetClipPath(buffer, flags);
						break;

					case EmfPlusRecordType.SetClipRegion:
						SetClipRegionObject(buffer, flags);
						break;

					case EmfPlusRecordType.OffsetClip:
						OffsetClipObject(buffer);
						break;

					case EmfPlusRecordType.DrawDriverString:
						DrawDriverStringObject(buffer, flags);
						break;

					case EmfPlusRecordType.Comment:
					case EmfPlusRecordType.GetDC:
					case EmfPlusRecordType.MultiFormatStart:
					case EmfPlusRecordType.MultiFormatSection:
					case EmfPlusRecordType.MultiFormatEnd:
					// Comment, GetDC, the multi-format records and every type not listed above go
					// to PlayEmfRecord; a false result throws, and the catch below turns that into
					// a skipped record.
					default:
						if (!PlayEmfRecord(recordType, flags, dataSize, data, callbackData))
						{
							throw new Exception(PdfNamedAction.b("", 13));
						}
						break;
				}
			}
		}
		catch
		{
		}

		// Always true, so enumeration never stops early, even after a failed record.
		return true;
	}

	/// <summary>
	/// A GetDC record, unless the metafile type is EmfPlusDual, sets wue and returns. While wue
	/// stays set, each following record with a type value from 1 to 122 is played as a plain EMF
	/// record, and the first record outside that range clears wue. Example: GetDC, then types 10
	/// and 20 are played, then an EMF+ type above 122 clears the flag.
	/// </summary>
	private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		if (recordType == EmfPlusRecordType.GetDC && GetMetafileType() != MetafileType.EmfPlusDual)
		{
			wue = true;
			return;
		}
		if (!wue)
		{
			return;
		}

		// The test is on the raw enum value, so any record type from 1 to 122 counts as a plain
		// EMF record here.
		bool isEmfRecord = (int)recordType >= 1 && (int)recordType <= 122;
		if (isEmfRecord)
		{
			PlayEmfRecord(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			wue = false;
		}
	}

	/// <summary>
	/// The payload is not parsed; the unit from ojk() is passed on unless it is Display, and the
	/// scale from oji() only when it differs from 1.
	/// </summary>
	private void ReadMetafileHeader(byte[] buffer, int flags)
	{
		if (ojk() != GraphicsUnit.Display)
		{
			ojd().uzv(ojk());
		}
		if (oji() != 1f)
		{
			ojd().uzr(oji());
		}
	}

	/// <summary>
	/// Reads the bounds rectangle, skips a second rectangle and ten 32-bit values, then works out
	/// the scale and offset from the bounds and a frame size. Example: bounds (10, 20, 100, 50)
	/// with a frame of 200 x 100 grows the bounds to 101 x 51 at the origin, gives scaleX 200 / 101
	/// and scaleY 100 / 51, and an offset of (-8, -18). Rendering always starts at the end, even
	/// when no scale is passed on.
	/// </summary>
	private void ReadEmfHeader(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 15));

		int size = EmfRecordBase.ois;
		int index = 0;
		// ReadRectangle advances index past all four values, so the second call skips the next
		// rectangle and the loop skips ten more values without keeping them.
		Rectangle bounds = ReadRectangle(buffer, ref index);
		ReadRectangle(buffer, ref index);
		for (int i = 0; i < 10; i++)
		{
			BitConverter.ToInt32(buffer, index);
			index += size;
		}

		// location is captured before the bounds are moved to the origin, so the later checks
		// still see the original left and top.
		PointF location = bounds.Location;
		if (location != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}

		SizeF frameSize;
		// When ojd().vai() is true the frame takes the bounds size, which makes both scales 1
		// unless the origin was non-zero and the bounds grew by one.
		if (ojd().vai())
		{
			frameSize = bounds.Size;
		}
		else
		{
			frameSize = ojd().uzz().Size;
		}

		// Equal sizes give exactly 1 rather than a quotient near 1; otherwise the scale is the
		// frame size divided by the bounds size.
		float scaleX = (frameSize.Width == bounds.Width) ? 1f : frameSize.Width / bounds.Width;
		float scaleY = (frameSize.Height + location.Y == bounds.Height) ? 1f : frameSize.Height / bounds.Height;
		PointF offset = PointF.Empty;

		// A negative left or top is added to the frame size before dividing. The offset moves the
		// origin to 2, 2: location (-5, 3) gives offset (7, -1).
		if (location != PointF.Empty)
		{
			if (location.X < 0f)
			{
				scaleX = (frameSize.Width + location.X == bounds.Width) ? 1f : (frameSize.Width + location.X) / bounds.Width;
			}
			if (location.Y < 0f)
			{
				scaleY = (frameSize.Height + location.Y == bounds.Height) ? 1f : (frameSize.Height + location.Y) / bounds.Height;
			}
			offset = new PointF(-location.X + 2f, -location.Y + 2f);
		}

		// The offset and scale are handed to ojd().uzr only when neither coordinate is negative;
		// with a negative left or top the values computed above are not applied.
		if (location.X >= 0f && location.Y >= 0f)
		{
			ojd().uzr(offset, new SizeF(scaleX, scaleY));
		}

		// Called only after the scale step, so rendering starts with the header settings in place.
		StartRendering();
	}

	private void StartRendering()
	{
		ojd().vax();
	}

	private void EndRendering()
	{
		ojd().vay();
	}

	/// <summary>
	/// The payload is a single colour, read in blue, green, red, alpha byte order, and passed to
	/// ojd().uzr.
	/// </summary>
	private void ClearObject(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		int index = 0;
		Color color = ReadRGBA(buffer, ref index);
		ojd().uzr(color);
	}

	/// <summary>
	/// The 32-bit id at the start of the payload becomes the key for the state object returned by
	/// ojd().vav(); RestoreObject later looks it up with the same id.
	/// </summary>
	private void SaveObject(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		int id = BitConverter.ToInt32(buffer, 0);
		GraphicsObject.__n6b86b273ff34fce19d6b804e(id, (object)ojd().vav());
	}

	/// <summary>
	/// A missing id, or an entry that is not a GraphicsState, gives null, and that null is still
	/// passed on to ojd().uzr.
	/// </summary>
	private void RestoreObject(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		int id = BitConverter.ToInt32(buffer, 0);
		GraphicsState state = GraphicsObject.tdu(id) as GraphicsState;
		ojd().uzr(state);
	}

	/// <summary>
	/// The unit comes from the record flags and the scale from the first float of the payload.
	/// </summary>
	private void SetPageTransform(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		GraphicsUnit frameUnit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(buffer, 0);
		// A World unit leaves the page transform unchanged.
		if (frameUnit == GraphicsUnit.World)
			return;

		ContextSource context = ojd();
		// Point is kept as it is; every other unit is mapped to Pixel. The current value of
		// ojd().vad() is then multiplied by the record scale, so a value of 1 with a scale of 0.5
		// passes 0.5 to ojd().uzr.
		context.uzv((frameUnit == GraphicsUnit.Point) ? frameUnit : GraphicsUnit.Pixel);
		ojd().uzr(ojd().vad() * scale);
	}

	private void ResetClip(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		ojd().vat();
	}

	/// <summary>
	/// The rectangle is always read with float-sized fields, whatever the compressed bit in the
	/// flags says.
	/// </summary>
	private void SetClipRectObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		int index = 0;
		int size = EmfRecordBase.oiu;
		RectangleF rect = ReadRectF(buffer, ref index, size);
		// Bits 8 to 15 of the flags select the combine mode: flags 0x0301 give Xor and leave
		// object id 1 in the low byte.
		CombineMode combineMode = GetCombineModefromEnum(flags);
		ojd().uzr(rect, combineMode);
	}

	/// <summary>
	/// The path comes from the object table by the id in the low byte of the flags; when no path is
	/// stored under that id the clip is left unchanged.
	/// </summary>
	private void SetClipPath(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		CombineMode combineMode = GetCombineModefromEnum(flags);
		GraphicsPath path = GraphicsObject.tdt(GetObjectId(flags)) as GraphicsPath;
		using (path)
		{
			if (path != null)
			{
				ojd().uzr(path, combineMode);
			}
		}
	}

	/// <summary>
	/// Nothing happens when the id maps to no region or the region is empty as measured against the
	/// Graphics returned by GraphicsObject.tdr().
	/// </summary>
	private void SetClipRegionObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		CombineMode combineMode = GetCombineModefromEnum(flags);
		Region region = GraphicsObject.tdt(GetObjectId(flags)) as Region;
		if (region == null || region.IsEmpty(GraphicsObject.tdr()))
			return;
		ojd().uzr(region, combineMode);
	}

	/// <summary>
	/// Reads two floats, dx and then dy, and passes them to ojd().uzr to move the clip.
	/// </summary>
	private void OffsetClipObject(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		int index = 0;
		int size = EmfRecordBase.oiu;
		float dx = __n5feceb66ffc86f38d952786c(buffer, index, size);
		index += size;
		float dy = __n5feceb66ffc86f38d952786c(buffer, index, size);
		index += size;
		ojd().uzr(dx, dy);
	}

	/// <summary>
	/// When ojd().vai() is true the record is ignored before the buffer is checked. Otherwise a
	/// destination and a source rectangle are read, the unit comes from the flags, and the new
	/// container is stored under the id that follows the rectangles.
	/// </summary>
	private void BeginContainerObject(byte[] buffer, int flags)
	{
		if (ojd().vai())
			return;
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 10));

		int index = 0;
		int size = EmfRecordBase.oiu;
		RectangleF destRect = ReadRectF(buffer, ref index, size);
		RectangleF srcRect = ReadRectF(buffer, ref index, size);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = ojd().uzr(destRect, srcRect, unit);
		// PeekInt32 reads without moving index; nothing is read after the id, so this does not
		// matter here.
		int id = PeekInt32(buffer, ref index);
		GraphicsObject.__n6b86b273ff34fce19d6b804e(id, (object)container);
	}

	/// <summary>
	/// Skipped under the same ojd().vai() condition as BeginContainerObject, so the begin and end
	/// records stay paired. The container is fetched by the id stored at begin; a missing id passes
	/// null to ojd().uzr.
	/// </summary>
	private void EndContainerObject(byte[] buffer)
	{
		if (ojd().vai())
			return;
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		int id = BitConverter.ToInt32(buffer, 0);
		GraphicsContainer container = GraphicsObject.tdu(id) as GraphicsContainer;
		ojd().uzr(container);
	}

	/// <summary>
	/// Opens a container on the context without rectangles or unit and stores it under the id in
	/// the first four bytes, so EndContainerObject can close it the same way.
	/// </summary>
	private void BeginContainerNoParamsObject(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		GraphicsContainer container = ojd().vas();
		int index = 0;
		int id = PeekInt32(buffer, ref index);
		GraphicsObject.__n6b86b273ff34fce19d6b804e(id, (object)container);
	}

	/// <summary>
	/// Reads the six float elements of the matrix and passes it to ojd().uzv as the new world
	/// transform; unlike its neighbours this method has no null check of its own, leaving that to
	/// ReadMatrix.
	/// </summary>
	private void SetWorldTransformObject(byte[] buffer)
	{
		int index = 0;
		int size = EmfRecordBase.oiu;
		Matrix m = ReadMatrix(buffer, ref index, size);
		ojd().uzv(m);
	}

	private void ResetWorldTransform(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		ojd().vau();
	}

	/// <summary>
	/// The matrix is combined with the current world transform in the order taken from the flags.
	/// </summary>
	private void MultiplyWorldTransformObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		int index = 0;
		int size = EmfRecordBase.oiu;
		Matrix m = ReadMatrix(buffer, ref index, size);
		// Bit 0x2000 of the flags selects Append; without it the order is Prepend.
		MatrixOrder order = GetMatrixOrderEnum(flags);
		ojd().uzr(m, order);
	}

	/// <summary>
	/// Reads the x and y offsets as two floats and passes them to ojd().uzr with the order from bit
	/// 0x2000 of the flags.
	/// </summary>
	private void TranslateWorldTransformObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		int idx = 0;
		int size = EmfRecordBase.oiu;
		float x = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		float y = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		MatrixOrder order = GetMatrixOrderEnum(flags);
		ojd().uzr(x, y, order);
	}

	/// <summary>
	/// Reads the x and y factors as two floats and passes them to ojd().uzv with the order from bit
	/// 0x2000 of the flags.
	/// </summary>
	private void ScaleWorldTransformObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		int idx = 0;
		int size = EmfRecordBase.oiu;
		float x = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		float y = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		MatrixOrder order = GetMatrixOrderEnum(flags);
		ojd().uzv(x, y, order);
	}

	/// <summary>
	/// Only one float, the angle, is read from the payload; the order comes from bit 0x2000 of the
	/// flags.
	/// </summary>
	private void RotateWorldTransformObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		int index = 0;
		int size = EmfRecordBase.oiu;
		float angle = __n5feceb66ffc86f38d952786c(buffer, index, size);
		MatrixOrder order = GetMatrixOrderEnum(flags);
		ojd().uzr(angle, order);
	}

	/// <summary>
	/// Builds one graphics object from the payload and stores it in the table under the id in the
	/// low byte of the flags. When the type is not one of the seven handled here, or a reader
	/// returns null, nothing is stored and any earlier object under that id is kept.
	/// </summary>
	private void ObjectObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 18));

		// The mask keeps bits 8 to 15 in place without shifting, so the ObjectType members are
		// compared against that shifted value: flags 0x0203 give the type value 0x0200 and id 3.
		ObjectType type = (ObjectType)(flags & 65280);
		int id = GetObjectId(flags);
		int index = 0;
		object graphicsObject = null;

		switch (type)
		{
			case ObjectType.Brush:
				graphicsObject = ReadNativeBrushObject(buffer, ref index);
				break;

			case ObjectType.Pen:
				graphicsObject = ReadPenObject(buffer, ref index);
				break;

			case ObjectType.Path:
				graphicsObject = ReadPathGraphicsObject(buffer, ref index);
				break;

			case ObjectType.Region:
				graphicsObject = ReadRegionObject(buffer, ref index);
				break;

			case ObjectType.Image:
				graphicsObject = ReadImage(buffer, ref index);
				break;

			case ObjectType.Font:
				graphicsObject = ReadFontObject(buffer, ref index);
				break;

			case ObjectType.StringFormat:
				graphicsObject = ReadStringFormatObject(buffer, ref index);
				break;
		}

		// Only non-null results reach the table; GraphicsObject.tds with an id and an object does
		// the store.
		if (graphicsObject != null)
		{
			GraphicsObject.tds(id, graphicsObject);
		}
	}

	#region BRUSH OBJECT

	/// <summary>
	/// Skips one leading 32-bit field, reads the brush type and hands the rest of the payload to
	/// the reader for that type. An unknown type returns null, so no object is stored.
	/// </summary>
	private Brush ReadNativeBrushObject(byte[] buffer, ref int idx)
	{
		// The leading field is skipped without being read.
		idx += EmfRecordBase.ois;
		BrushType type = (BrushType)BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;

		Brush b = null;

		switch (type)
		{
			case BrushType.SolidBrush:
				Color c = ReadRGBA(buffer, ref idx);
				b = new SolidBrush(c);
				break;
			case BrushType.HatchBrush:
				b = ReadHatchBrushObject(buffer, ref idx);
				break;
			case BrushType.TextureBrush:
				b = ReadTextureBrushObject(buffer, ref idx);
				break;
			case BrushType.PathGradientBrush:
				b = ReadPathGradientBrushObject(buffer, ref idx);
				break;
			case BrushType.LienarGradientBrush:
				b = ReadLinearGradientObject(buffer, ref idx);
				break;
		}
		// index is left just past whatever the chosen reader consumed; ReadPenObject depends on
		// this because it reads the pen brush last.
		return b;
	}

	/// <summary>
	/// The payload is the hatch style as a 32-bit value, then the foreground colour and then the
	/// background colour, each in blue, green, red, alpha byte order.
	/// </summary>
	private Brush ReadHatchBrushObject(byte[] buffer, ref int idx)
	{
		if (null == buffer)
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		int a = EmfRecordBase.ois;
		int hatchStyle = BitConverter.ToInt32(buffer, idx);
		idx += a;
		HatchStyle h = (HatchStyle)hatchStyle;
		Color cf = ReadRGBA(buffer, ref idx);
		Color cb = ReadRGBA(buffer, ref idx);
		HatchBrush brush = new HatchBrush(h, cf, cb);
		return brush;
	}

	/// <summary>
	/// Reads the flags, wrap mode, rectangle and four colours, then the optional parts in the order
	/// the flags bits are tested: transform (0x2), blend factors (0x8) and preset colours (0x4).
	/// Bit 0x80 turns on gamma correction. Only the first two colours are used as the start and end
	/// colours of the gradient.
	/// </summary>
	private Brush ReadLinearGradientObject(byte[] buffer, ref int idx)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 16));

		// All four colours are read so that index moves past them, even though only two are used.
		int colorCount = 4;
		GradientBrushFlags flags = ReadGradientFlags(buffer, ref idx);
		WrapMode wrapMode = ReadWrapMode(buffer, ref idx);
		int sz = EmfRecordBase.oiu;
		RectangleF rect = ReadRectF(buffer, ref idx, sz);

		Color[] colors = new Color[colorCount];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = ReadRGBA(buffer, ref idx);
		}

		// The angle of 0 makes the gradient run along the x axis of the rectangle; a transform
		// read below can change that.
		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0.0f);
		Blend blend = new Blend();
		brush.Blend = blend;
		brush.WrapMode = wrapMode;

		// The optional parts must be read in this order because each one advances idx for the
		// next.
		if (((int)flags & 2) > 0)
		{
			Matrix m = ReadMatrix(buffer, ref idx, sz);
			brush.Transform = m;
		}
		// ReadBlend returns the index after the factors instead of taking it by reference, so the
		// result is assigned back to idx.
		if (((int)flags & 8) > 0)
		{
			Blend b = new Blend();
			float[] pos;
			float[] factors;
			idx = ReadBlend(buffer, idx, EmfRecordBase.oiu, out pos, out factors);
			b.Factors = factors;
			b.Positions = pos;
			brush.Blend = b;
		}
		// The preset colours are read only when bytes are left in the payload.
		if (((int)flags & 4) > 0 && idx < buffer.Length)
		{
			ColorBlend cb = ReadColorBlendObject(buffer, ref idx, EmfRecordBase.oiu);
			brush.InterpolationColors = cb;
		}

		// Set last, after the optional parts, so it depends only on the flags and not on what was
		// read.
		brush.GammaCorrection = ((int)flags & 128) > 0;

		return brush;
	}

	/// <summary>
	/// Reads the flags, wrap mode, centre colour, centre point and the surround colours, then skips
	/// one field and reads the boundary path. The brush is built from the path points; the optional
	/// transform, blend factors, preset colours and focus scales follow in that order, each only
	/// when its flag is set.
	/// </summary>
	private Brush ReadPathGradientBrushObject(byte[] buffer, ref int idx)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 4));

		GradientBrushFlags flags = ReadGradientFlags(buffer, ref idx);
		WrapMode wrapMode = ReadWrapMode(buffer, ref idx);
		Color center = ReadRGBA(buffer, ref idx);
		PointF f = ReadPointF(buffer, ref idx, EmfRecordBase.oiu);
		int count = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = ReadRGBA(buffer, ref idx);
		}

		// The field between the surround colours and the path is skipped; ReadPathGraphicsObject
		// then skips its own leading field.
		idx += EmfRecordBase.ois;
		GraphicsPath path = ReadPathGraphicsObject(buffer, ref idx);
		// Only the points of the path are used; its point types and fill mode do not reach the
		// brush.
		PathGradientBrush brush = new PathGradientBrush(path.PathPoints, wrapMode);
		brush.CenterColor = center;
		brush.CenterPoint = f;
		brush.SurroundColors = colors;
		Blend defaultBlend = new Blend();
		brush.Blend = defaultBlend;

		// As in the linear gradient reader, each optional block advances idx, so their order must
		// match the payload.
		if ((flags & GradientBrushFlags.Matrix) != 0)
		{
			Matrix m = ReadMatrix(buffer, ref idx, EmfRecordBase.oiu);
			brush.Transform = m;
		}
		if ((flags & GradientBrushFlags.Blend) != 0)
		{
			float[] pos;
			float[] factors;
			idx = ReadBlend(buffer, idx, EmfRecordBase.oiu, out pos, out factors);
			Blend b = new Blend();
			b.Factors = factors;
			b.Positions = pos;
			brush.Blend = b;
		}
		if ((flags & GradientBrushFlags.ColorBlend) != 0)
		{
			ColorBlend cb = ReadColorBlendObject(buffer, ref idx, EmfRecordBase.oiu);
			brush.InterpolationColors = cb;
		}
		// A 32-bit field before the two focus scale floats is skipped unread.
		if ((flags & GradientBrushFlags.FocusScales) != 0)
		{
			idx += EmfRecordBase.ois;
			PointF focusScales = ReadPointF(buffer, ref idx, EmfRecordBase.oiu);
			brush.FocusScales = focusScales;
		}
		return brush;
	}

	/// <summary>
	/// Bit 0x2 of the brush flags says a transform matrix follows the wrap mode; the image object
	/// follows after that and is read with ReadImage.
	/// </summary>
	private Brush ReadTextureBrushObject(byte[] buffer, ref int idx)
	{
		int brushFlags = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		// Tested twice, once to read the matrix at the right place in the payload and once to
		// apply it after the brush exists.
		bool hasTransform = (brushFlags & 2) != 0;
		WrapMode wrapMode = ReadWrapMode(buffer, ref idx);
		Matrix transform = null;
		if (hasTransform)
		{
			transform = ReadMatrix(buffer, ref idx, EmfRecordBase.oiu);
		}

		Image image = ReadImage(buffer, ref idx);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = transform;
		}
		return brush;
	}

	#endregion BRUSH OBJECT

	#region path/point and rectangles, size, point a.s.o.

	/// <summary>
	/// Bit 0x4000 of the flags chooses EmfRecordBase.oit instead of EmfRecordBase.oiu as the size
	/// of each coordinate value read for points and rectangles.
	/// </summary>
	private int GetUnitSize(int flag)
	{
		if ((flag & 16384) == 0)
			return EmfRecordBase.oiu;
		return EmfRecordBase.oit;
	}

	/// <summary>
	/// Reads a 32-bit value and casts it unchecked, so values outside the enum pass through as they
	/// are.
	/// </summary>
	private WrapMode ReadWrapMode(byte[] buffer, ref int idx)
	{
		int value = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		return (WrapMode)value;
	}

	private GradientBrushFlags ReadGradientFlags(byte[] buffer, ref int idx)
	{
		int value = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		return (GradientBrushFlags)value;
	}

	/// <summary>
	/// The products and the room left in the buffer are computed in long, so a large count cannot
	/// overflow int and slip past the check. Example: count 0x20000000 with element size 8 is more
	/// than 4 GB and throws ArgumentOutOfRangeException before any array is allocated.
	/// </summary>
	private static void CheckCount(byte[] buffer, int idx, int count, int elementSize)
	{
		if (count < 0 || idx < 0 || (long)count * elementSize > buffer.Length - (long)idx)
			throw new ArgumentOutOfRangeException();
	}

	/// <summary>
	/// The layout is a count, then all positions and then all factors. Both arrays are sorted
	/// together by position, so positions (0.5, 0, 1) with factors (0.2, 0, 1) become (0, 0.5, 1)
	/// and (0, 0.2, 1). The index after the factors is returned.
	/// </summary>
	private int ReadBlend(byte[] buffer, int index, int size, out float[] positions, out float[] factors)
	{
		int idx = index;
		int count = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		CheckCount(buffer, idx, count, 2 * EmfRecordBase.oiu);
		positions = new float[count];
		factors = new float[count];
		for (int i = 0; i < count; i++)
		{
			positions[i] = __n5feceb66ffc86f38d952786c(buffer, idx, EmfRecordBase.oiu);
			idx += EmfRecordBase.oiu;
		}
		for (int i = 0; i < count; i++)
		{
			factors[i] = __n5feceb66ffc86f38d952786c(buffer, idx, EmfRecordBase.oiu);
			idx += EmfRecordBase.oiu;
		}
		// Sorting keeps each factor with its position while putting the positions in ascending
		// order.
		Array.Sort<float, float>(positions, factors);
		return idx;
	}

	/// <summary>
	/// The layout is a count, then count positions of the given size, then count colours of four
	/// bytes each; CheckCount tests the combined size per entry before anything is allocated.
	/// </summary>
	private ColorBlend ReadColorBlendObject(byte[] buffer, ref int idx, int size)
	{
		int count = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		CheckCount(buffer, idx, count, size + 4);
		float[] positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			float position = __n5feceb66ffc86f38d952786c(buffer, idx, size);
			idx += size;
			positions[i] = position;
		}
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = ReadRGBA(buffer, ref idx);
		}
		ColorBlend blend = new ColorBlend(count);
		// Positions are sorted with their colours so each colour stays attached to its position.
		Array.Sort<float, Color>(positions, colors);
		blend.Positions = positions;
		blend.Colors = colors;
		return blend;
	}

	/// <summary>
	/// Reads count points of two values each after checking that 2 * unitSize * count bytes remain,
	/// so a bad count fails before the array is allocated.
	/// </summary>
	private PointF[] ReadPoint(byte[] buffer, ref int idx, int count, int unitSize)
	{
		CheckCount(buffer, idx, count, 2 * unitSize);
		PointF[] points = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = ReadPointF(buffer, ref idx, unitSize);
		}
		return points;
	}

	/// <summary>
	/// x is read before y, and idx moves two value sizes forward.
	/// </summary>
	private PointF ReadPointF(byte[] buffer, ref int idx, int size)
	{
		float x = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		float y = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		return new PointF(x, y);
	}

	/// <summary>
	/// Reads x, y, width and height in that order, advancing idx by size after each one.
	/// </summary>
	private RectangleF ReadRectF(byte[] buffer, ref int idx, int size)
	{
		if (null == buffer)
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		float x = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		float y = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		float width = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		float height = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Reads the four fields as integers; the third and fourth go straight into width and height.
	/// </summary>
	private Rectangle ReadRectangle(byte[] from, ref int idx)
	{
		int a = EmfRecordBase.ois;
		int left = BitConverter.ToInt32(from, idx);
		idx += a;
		int top = BitConverter.ToInt32(from, idx);
		idx += a;
		int width = BitConverter.ToInt32(from, idx);
		idx += a;
		int height = BitConverter.ToInt32(from, idx);
		idx += a;
		Rectangle r = new Rectangle(left, top, width, height);
		return r;
	}

	/// <summary>
	/// Reads four bytes without advancing idx, even though idx is passed by reference.
	/// </summary>
	private int PeekInt32(byte[] buffer, ref int idx)
	{
		return BitConverter.ToInt32(buffer, idx);
	}

	/// <summary>
	/// The bytes are stored blue, green, red, alpha. Example: 0x10, 0x20, 0x30, 0xFF gives alpha
	/// 255, red 0x30, green 0x20, blue 0x10.
	/// </summary>
	private Color ReadRGBA(byte[] buffer, ref int index)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		byte r, g, b, a;

		b = buffer[index++];
		g = buffer[index++];
		r = buffer[index++];
		a = buffer[index++];

		return Color.FromArgb(a, r, g, b);
	}

	/// <summary>
	/// Reads six values of the given size, advancing idx by six times size.
	/// </summary>
	private Matrix ReadMatrix(byte[] buffer, ref int idx, int size)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		float[] elements = new float[6];
		for (int i = 0; i < elements.Length; i++)
		{
			float value = __n5feceb66ffc86f38d952786c(buffer, idx, size);
			idx += size;
			elements[i] = value;
		}
		// The six elements are taken in the order m11, m12, m21, m22, dx, dy of the Matrix
		// constructor.
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	/// <summary>
	/// Shifts bits 8 to 15 down and casts them, so flags 0x0200 give CombineMode.Union.
	/// </summary>
	private CombineMode GetCombineModefromEnum(int flags)
	{
		return (CombineMode)((flags >> 8) & 255);
	}

	/// <summary>
	/// The same bit 0x2000 also decides the fill mode in GetFillMode; in this method it means
	/// append.
	/// </summary>
	private MatrixOrder GetMatrixOrderEnum(int flags)
	{
		if ((flags & 8192) != 0)
			return MatrixOrder.Append;
		return MatrixOrder.Prepend;
	}

	/// <summary>
	/// The layout is a count followed by that many values; it serves both the dash pattern and the
	/// compound array of a pen.
	/// </summary>
	private float[] ReadPattern(byte[] buffer, ref int idx, int size)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		int count = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		CheckCount(buffer, idx, count, size);
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			float value = __n5feceb66ffc86f38d952786c(buffer, idx, size);
			idx += size;
			values[i] = value;
		}
		return values;
	}

	/// <summary>
	/// The low byte of the flags is the object id, so ids run from 0 to 255.
	/// </summary>
	private int GetObjectId(int flags)
	{
		return flags & 255;
	}

	/// <summary>
	/// Bit 0x8000 of the flags means the brush field holds a colour rather than the id of a stored
	/// brush.
	/// </summary>
	private bool IsColorBrush(int flags)
	{
		return (flags & 32768) > 0;
	}

	/// <summary>
	/// Bit 0x2000 selects Winding; without it the mode is Alternate.
	/// </summary>
	private FillMode GetFillMode(int flags)
	{
		if ((flags & 8192) != 0)
			return FillMode.Winding;
		return FillMode.Alternate;
	}

	/// <summary>
	/// Either builds a new SolidBrush from an inline colour or returns the brush stored under a
	/// 32-bit id; both forms take four bytes, so idx ends in the same place.
	/// </summary>
	private Brush ReadBrush(byte[] buffer, ref int idx, int flags)
	{
		Brush brush = null;
		if (IsColorBrush(flags))
		{
			Color color = ReadRGBA(buffer, ref idx);
			brush = new SolidBrush(color);
		}
		else
		{
			int id = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
			brush = GraphicsObject.tds(id);
		}
		return brush;
	}

	/// <summary>
	/// The same as the other overload, except needFree tells the caller whether the brush was
	/// created here and must be disposed; a brush from the object table gets false.
	/// </summary>
	private Brush ReadBrush(byte[] buffer, ref int idx, int flags, out bool needFree)
	{
		Brush brush = null;
		if (IsColorBrush(flags))
		{
			Color color = ReadRGBA(buffer, ref idx);
			brush = new SolidBrush(color);
			needFree = true;
		}
		else
		{
			int id = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
			brush = GraphicsObject.tds(id);
			needFree = false;
		}
		return brush;
	}

	/// <summary>
	/// Only NaN is rejected; infinite and negative values pass.
	/// </summary>
	private bool CheckValidRectangleF(RectangleF rc)
	{
		if (float.IsNaN(rc.X))
			return false;
		if (float.IsNaN(rc.Y))
			return false;
		if (float.IsNaN(rc.Width))
			return false;
		return !float.IsNaN(rc.Height);
	}

	#endregion // path/point and rectangles, size, point a.s.o.

	#region OBJECT RECORDS

	/// <summary>
	/// Reads the version, skips one field, reads the pen flags, skips one more field and reads the
	/// width. The optional fields follow in the order the flags are tested below, each read only
	/// when its bit is set, and the brush is read last. The custom end cap path is kept in wuf for
	/// DrawCurveObject.
	/// </summary>
	private Pen ReadPenObject(byte[] buffer, ref int idx)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 16));

		// Cleared for every pen, so an end cap path from an earlier pen does not carry over to one
		// without a custom end cap.
		wuf = null;
		// The version is kept because the custom end cap scan below searches for this value.
		int version = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		idx += EmfRecordBase.ois;
		int floatSize = EmfRecordBase.oiu;
		PenFlags penFlags = (PenFlags)BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		idx += EmfRecordBase.ois;
		float width = __n5feceb66ffc86f38d952786c(buffer, idx, floatSize);
		idx += floatSize;

		Pen pen = new Pen(Color.Empty, width);

		// The order of these blocks must match the payload, since each one moves idx.
		if ((penFlags & PenFlags.Transform) != 0)
		{
			Matrix m = ReadMatrix(buffer, ref idx, EmfRecordBase.oiu);
			pen.Transform = m;
		}
		if ((penFlags & PenFlags.StartCap) != 0)
		{
			int cap = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
			pen.StartCap = (LineCap)cap;
		}
		if ((penFlags & PenFlags.EndCap) != 0)
		{
			int cap = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
			pen.EndCap = (LineCap)cap;
		}
		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			int join = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
			pen.LineJoin = (LineJoin)join;
		}
		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			float limit = BitConverter.ToSingle(buffer, idx);
			idx += EmfRecordBase.oiu;
			pen.MiterLimit = limit;
		}
		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			int style = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
			pen.DashStyle = (DashStyle)style;
		}
		if ((penFlags & PenFlags.DashCap) != 0)
		{
			int cap = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
			pen.DashCap = (DashCap)cap;
		}
		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			float offset = BitConverter.ToSingle(buffer, idx);
			idx += EmfRecordBase.oiu;
			pen.DashOffset = offset;
		}
		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			float[] pattern = ReadPattern(buffer, ref idx, EmfRecordBase.oiu);
			pen.DashPattern = pattern;
		}
		if ((penFlags & PenFlags.Alignment) != 0)
		{
			int align = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
			pen.Alignment = (PenAlignment)align;
		}
		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			float[] compoundArray = ReadPattern(buffer, ref idx, EmfRecordBase.oiu);
			pen.CompoundArray = compoundArray;
		}
		// The custom start cap is skipped as a whole by the byte size that precedes it.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int capSize = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
			idx += capSize;
		}
		// Skips four fields, reads the cap type, then steps forward one field at a time until a
		// value equal to the pen version turns up; the cap path is read from that position.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			idx += EmfRecordBase.ois * 4;
			LineCap endCap = (LineCap)BitConverter.ToInt32(buffer, idx);
			int value;
			// The scan has no upper limit inside the method; if the version never appears,
			// BitConverter throws once idx runs past the end of the buffer.
			do
			{
				idx += EmfRecordBase.ois;
				value = BitConverter.ToInt32(buffer, idx);
			}
			while (value != version);

			// ReadCustomLineCapObject gets the pen flags, so bit 0x4000 of the pen flags sets the
			// point size of the cap path.
			GraphicsPath capPath = ReadCustomLineCapObject(buffer, ref idx, (int)penFlags);
			wuf = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}

		// The brush follows all the optional fields, so a wrong skip above shifts where it is read
		// from.
		Brush brush = ReadNativeBrushObject(buffer, ref idx);
		pen.Brush = brush;
		return pen;
	}

	/// <summary>
	/// Skips one field, reads the point count, skips one more, then reads the points and the same
	/// number of point type bytes. The cap path reader ends here, without the padding that
	/// ReadPathGraphicsObject adds.
	/// </summary>
	private GraphicsPath ReadCustomLineCapObject(byte[] buffer, ref int idx, int flags)
	{
		idx += EmfRecordBase.ois;
		int pts = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		idx += EmfRecordBase.ois;
		PointF[] points = ReadPoint(buffer, ref idx, pts, GetUnitSize(flags));
		byte[] types = new byte[pts];
		Array.Copy(buffer, idx, types, 0, pts);
		GraphicsPath path = new GraphicsPath(points, types);
		idx += pts;
		return path;
	}

	/// <summary>
	/// Skips the version and reads the format. An unknown format returns null. A bitmap with
	/// non-zero width, height and stride is copied row by row into a new Bitmap; any other bitmap
	/// treats the rest of the payload as encoded image data. A metafile reads its byte length.
	/// Encoded and metafile data go through Image.FromStream.
	/// </summary>
	private Image ReadImage(byte[] buffer, ref int idx)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));

		// The leading version field is skipped.
		idx += EmfRecordBase.ois;
		int size = EmfRecordBase.ois;
		Image image = null;
		ObjectImageFormat format = (ObjectImageFormat)BitConverter.ToInt32(buffer, idx);
		idx += size;
		if (format == ObjectImageFormat.Unknown)
			return image;

		bool isRawBitmap = false;
		int length = 0;
		if (format == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(buffer, idx);
			idx += size;
			int height = BitConverter.ToInt32(buffer, idx);
			idx += size;
			int stride = BitConverter.ToInt32(buffer, idx);
			idx += size;
			PixelFormat pixelFormat = (PixelFormat)BitConverter.ToInt32(buffer, idx);
			idx += size;

			// Any of the three being zero means the pixels are not raw and the rest of the payload
			// is decoded as encoded image data instead.
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			idx += EmfRecordBase.ois;

			if (isRawBitmap)
			{
				// Computed in long, so a huge stride times height cannot overflow and pass.
				// Example: width 3, height 2, stride 12 needs 24 bytes after idx.
				if (stride < 0 || height < 0 || (long)stride * height > buffer.Length - (long)idx)
					throw new ArgumentOutOfRangeException();
				length = stride * height;
				byte[] pixels = new byte[length];
				Array.Copy(buffer, idx, pixels, 0, length);
				Bitmap bitmap = new Bitmap(width, height, pixelFormat);
				BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, pixelFormat);
				// The target bitmap can pad rows differently from the record, so each row copies
				// only the smaller of the two strides; Math.Abs handles a bottom-up target whose
				// Stride is negative.
				int rowBytes = Math.Min(stride, Math.Abs(data.Stride));
				for (int y = 0; y < height; y++)
				{
					Marshal.Copy(pixels, y * stride, IntPtr.Add(data.Scan0, y * data.Stride), rowBytes);
				}
				bitmap.UnlockBits(data);
				image = bitmap;
				pixels = null;
			}
			else
			{
				// Everything after the bitmap header is taken as the encoded data.
				length = buffer.Length - idx;
			}
		}
		else if (format == ObjectImageFormat.Metafile)
		{
			// One field is skipped before the 32-bit length of the metafile data.
			idx += EmfRecordBase.ois;
			length = BitConverter.ToInt32(buffer, idx);
			idx += EmfRecordBase.ois;
		}

		if (isRawBitmap)
			return image;

		// The stream wraps the record buffer directly; for a format other than bitmap or metafile,
		// length is still zero here.
		MemoryStream stream = new MemoryStream(buffer, idx, length);
		image = Image.FromStream(stream);
		return image;
	}

	/// <summary>
	/// Skips the version, reads the point count and the path flags, then the points and one type
	/// byte for each point. The types are padded to a multiple of four bytes so the next field
	/// starts aligned. A count of zero or less gives an empty path. The fill mode comes from bit
	/// 0x2000 of the path flags.
	/// </summary>
	private GraphicsPath ReadPathGraphicsObject(byte[] buffer, ref int idx)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 4));

		idx += EmfRecordBase.ois;
		GraphicsPath path = null;
		int count = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		int pathFlags = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		FillMode fillMode = GetFillMode(pathFlags);

		// The point size also follows the path flags, not the record flags, because bit 0x4000 is
		// taken from pathFlags.
		if (count > 0)
		{
			int unitSize = GetUnitSize(pathFlags);
			PointF[] points = ReadPoint(buffer, ref idx, count, unitSize);
			byte[] types = new byte[count];
			Array.Copy(buffer, idx, types, 0, count);
			path = new GraphicsPath(points, types);
			idx += count;
			// Example: 5 points leave 5 type bytes, 5 % 4 is 1, so idx skips 3 more bytes and
			// lands on a four-byte boundary; 8 points need no padding.
			int padding = count % 4;
			if (padding > 0)
			{
				idx += 4 - padding;
			}
		}
		else
		{
			path = new GraphicsPath();
		}

		path.FillMode = fillMode;
		return path;
	}

	/// <summary>
	/// Skips the version and reads a node count; half of it, rounded down, is the number of combine
	/// modes that follow. The first node becomes the starting region, and each later node is
	/// combined into it with the next mode. Reading stops early once the payload is used up.
	/// </summary>
	private Region ReadRegionObject(byte[] buffer, ref int idx)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));

		Region region = null;
		idx += EmfRecordBase.ois;
		int size = EmfRecordBase.ois;
		int count = BitConverter.ToInt32(buffer, idx);
		idx += size;
		// Example: a count of 5 gives 2 modes; a count of 1 gives none, and only the first node is
		// read.
		count /= 2;
		CombineMode[] modes = new CombineMode[count];
		for (int i = 0; i < count; i++)
		{
			CombineMode mode = (CombineMode)BitConverter.ToInt32(buffer, idx);
			idx += size;
			// Modes are stored back to front, so the first mode in the payload is applied last:
			// modes A then B are used as B first, then A.
			modes[modes.Length - 1 - i] = mode;
		}

		// The first node is the base region that every later node is combined into.
		region = ReadRegionNode(buffer, ref idx, size);
		// With no modes, or no bytes left, the base region is returned as it is.
		if (idx >= buffer.Length || modes.Length <= 0)
			return region;

		for (int i = 0; i < modes.Length; i++)
		{
			if (idx >= buffer.Length)
				return region;
			Region next = ReadRegionNode(buffer, ref idx, size);
			region = CombineRegion(region, next, modes[i]);
		}
		return region;
	}

	/// <summary>
	/// Skips one field before the path object, on top of the field that ReadPathGraphicsObject
	/// skips itself.
	/// </summary>
	private GraphicsPath ReadGraphicsPath(byte[] buffer, ref int idx, int size)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		idx += EmfRecordBase.ois;
		return ReadPathGraphicsObject(buffer, ref idx);
	}

	/// <summary>
	/// Reads the node type and builds a rectangle region, a path region, an empty region or an
	/// infinite region. Any other type returns null, and CombineRegion then throws if that null has
	/// to be combined.
	/// </summary>
	private Region ReadRegionNode(byte[] buffer, ref int idx, int size)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 19));

		Region region = null;
		int regionType = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		ObjectRegionInitState initType = (ObjectRegionInitState)regionType;

		switch (initType)
		{
			case ObjectRegionInitState.Rectangle:
				{
					RectangleF rect = ReadRectF(buffer, ref idx, size);
					region = new Region(rect);
				}
				break;
			case ObjectRegionInitState.GraphpicsPath:
				{
					GraphicsPath path = ReadGraphicsPath(buffer, ref idx, size);
					if (path != null)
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
	/// Every mode except Replace changes region in place and returns it. Replace returns a clone of
	/// other instead, and the earlier region is not disposed here. A mode outside these six leaves
	/// region unchanged.
	/// </summary>
	private Region CombineRegion(Region region, Region other, CombineMode combineMode)
	{
		if (region == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		if (other == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 5));

		switch (combineMode)
		{
			// Cloning keeps other apart from the result, so later combines do not change the node
			// that was read.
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
	/// Skips the version, reads the em size, unit and style, skips one field, then reads the family
	/// name as length UTF-16 characters. The em size is divided by ojd().vad() before the Font is
	/// built.
	/// </summary>
	private Font ReadFontObject(byte[] buffer, ref int idx)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 7));

		idx += EmfRecordBase.ois;
		int floatSize = EmfRecordBase.oiu;
		float emSize = __n5feceb66ffc86f38d952786c(buffer, idx, floatSize);
		idx += floatSize;
		// Example: an em size of 12 with ojd().vad() returning 2 gives a 6 unit font;
		// SetPageTransform is one place where that value is changed.
		emSize /= ojd().vad();
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		FontStyle style = (FontStyle)BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		idx += EmfRecordBase.ois;
		int length = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		// length counts characters, and each UTF-16 character takes two bytes, so 5 characters
		// read 10 bytes.
		int byteCount = length * 2;
		char[] chars = System.Text.Encoding.Unicode.GetChars(buffer, idx, byteCount);
		idx += byteCount;
		string familyName = new string(chars);
		return new Font(familyName, emSize, style, unit);
	}

	/// <summary>
	/// Reads the fields in payload order: version skipped, format flags, one skipped field,
	/// alignment, line alignment, digit substitution, language, first tab offset, hotkey prefix, 12
	/// skipped bytes, trimming, then the tab stop and character range counts. The tab stops and
	/// ranges follow the fixed fields.
	/// </summary>
	private StringFormat ReadStringFormatObject(byte[] buffer, ref int idx)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 18));

		idx += EmfRecordBase.ois;
		int size = EmfRecordBase.ois;
		int value = BitConverter.ToInt32(buffer, idx);
		idx += size;
		StringFormat format = new StringFormat((StringFormatFlags)value);
		idx += size;
		value = BitConverter.ToInt32(buffer, idx);
		idx += size;
		format.Alignment = (StringAlignment)value;
		value = BitConverter.ToInt32(buffer, idx);
		idx += size;
		format.LineAlignment = (StringAlignment)value;
		value = BitConverter.ToInt32(buffer, idx);
		idx += size;
		StringDigitSubstitute substitute = (StringDigitSubstitute)value;
		// Only the low 16 bits of the field are used as the language passed to
		// SetDigitSubstitution.
		int language = BitConverter.ToInt32(buffer, idx) & 65535;
		idx += size;
		format.SetDigitSubstitution(language, substitute);
		float firstTabOffset = BitConverter.ToSingle(buffer, idx);
		idx += EmfRecordBase.oiu;
		value = BitConverter.ToInt32(buffer, idx);
		idx += size;
		format.HotkeyPrefix = (HotkeyPrefix)value;
		// Twelve bytes between the hotkey prefix and the trimming field are skipped without being
		// read.
		idx += 12;
		value = BitConverter.ToInt32(buffer, idx);
		idx += size;
		format.Trimming = (StringTrimming)value;
		int tabCount = BitConverter.ToInt32(buffer, idx);
		idx += size;
		int rangeCount = BitConverter.ToInt32(buffer, idx);
		idx += size;

		if (tabCount > 0)
		{
			float[] tabStops = new float[tabCount];
			for (int i = 0; i < tabCount; i++)
			{
				tabStops[i] = BitConverter.ToSingle(buffer, idx);
				idx += EmfRecordBase.oiu;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}
		if (rangeCount > 0)
		{
			CharacterRange[] ranges = new CharacterRange[rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				int first = BitConverter.ToInt32(buffer, idx);
				idx += EmfRecordBase.ois;
				int last = BitConverter.ToInt32(buffer, idx);
				idx += EmfRecordBase.ois;
				// The payload stores a first and a last position, so first 2 and last 7 become
				// CharacterRange(2, 5).
				ranges[i] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(ranges);
		}
		return format;
	}

	#endregion

	#region DRAWING RECORDS

	/// <summary>
	/// Reads the brush, the rectangle count and the rectangles, then fills them all in one call.
	/// </summary>
	private void FillRectsObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 11));

		int idx = 0;
		Brush brush = ReadBrush(buffer, ref idx, flags);
		int size = EmfRecordBase.ois;
		int count = BitConverter.ToInt32(buffer, idx);
		idx += size;
		int unitSize = GetUnitSize(flags);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			RectangleF rect = ReadRectF(buffer, ref idx, unitSize);
			rects[i] = rect;
		}

		// While wug is true, a fill whose brush is not a SolidBrush, or whose red, green or blue
		// channel is 255, clears wug and is not drawn. After that every fill is drawn. A solid
		// brush without a 255 channel is drawn and leaves wug true, so the next fill is tested the
		// same way.
		if (wug)
		{
			SolidBrush solid = brush as SolidBrush;
			if (solid == null || solid.Color.R == 255 || solid.Color.G == 255 || solid.Color.B == 255)
			{
				wug = false;
				return;
			}
		}

		ojd().uzr(brush, rects);
	}

	/// <summary>
	/// The pen comes from the object table by the id in the flags; without a stored pen the record
	/// is ignored. The rectangles use the coordinate size from bit 0x4000.
	/// </summary>
	private void DrawRectsObject(byte[] buffer, int flags)
	{
		if (null == buffer)
			throw new ArgumentNullException(PdfNamedAction.b("", 13));

		Pen pen = GraphicsObject.tdt(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int idx = 0;
		int size = EmfRecordBase.ois;
		int count = BitConverter.ToInt32(buffer, idx);
		idx += size;
		int unitSize = GetUnitSize(flags);
		RectangleF[] rects = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			RectangleF rect = ReadRectF(buffer, ref idx, unitSize);
			rects[i] = rect;
		}
		ojd().uzr(pen, rects);
	}

	/// <summary>
	/// The brush field comes first and the point count after it; the points use the coordinate size
	/// from bit 0x4000 of the flags.
	/// </summary>
	private void FillPolygonObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 11));

		int index = 0;
		Brush brush = ReadBrush(buffer, ref index, flags);
		int size = EmfRecordBase.ois;
		int pts = BitConverter.ToInt32(buffer, index);
		index += size;
		int unitSize = GetUnitSize(flags);
		PointF[] points = ReadPoint(buffer, ref index, pts, unitSize);
		ojd().uzr(brush, points);
	}

	/// <summary>
	/// The pen comes from the table by the flag id; a missing pen skips the record before any
	/// points are read.
	/// </summary>
	private void DrawLinesObject(byte[] buffer, int flags)
	{
		if (null == buffer)
			throw new ArgumentNullException(PdfNamedAction.b("", 9));

		Pen pen = GraphicsObject.tdt(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int idx = 0;
		int size = EmfRecordBase.ois;
		int pts = BitConverter.ToInt32(buffer, idx);
		idx += size;
		int unitSize = GetUnitSize(flags);
		PointF[] points = ReadPoint(buffer, ref idx, pts, unitSize);
		ojd().uzr(pen, points);
	}

	/// <summary>
	/// Reads the brush, then one bounding rectangle, and fills the ellipse inside it.
	/// </summary>
	private void FillEllipseObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 2));

		int idx = 0;
		Brush b = ReadBrush(buffer, ref idx, flags);
		int unitSize = GetUnitSize(flags);
		RectangleF rect = ReadRectF(buffer, ref idx, unitSize);
		ojd().uzr(b, rect);
	}

	private void DrawEllipseObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 18));

		Pen pen = GraphicsObject.tdt(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int idx = 0;
		int unitSize = GetUnitSize(flags);
		RectangleF r = ReadRectF(buffer, ref idx, unitSize);
		ojd().uzr(pen, r);
	}

	/// <summary>
	/// Reads the brush, the start and sweep angles as floats, then the bounding rectangle, whose
	/// coordinate size follows bit 0x4000 of the flags.
	/// </summary>
	private void FillPieObject(byte[] buffer, int flags)
	{
		if (null == buffer)
			throw new ArgumentNullException(PdfNamedAction.b("", 10));

		int idx = 0;
		Brush b = ReadBrush(buffer, ref idx, flags);
		int size = EmfRecordBase.oiu;
		float startAngle = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		float sweepAngle = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		int unitSize = GetUnitSize(flags);
		RectangleF r = ReadRectF(buffer, ref idx, unitSize);
		ojd().uzr(b, r.X, r.Y, r.Width, r.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// Same payload as FillPieObject except that the pen comes from the object table by the flag id
	/// instead of a brush field.
	/// </summary>
	private void DrawPieObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));

		Pen pen = GraphicsObject.tdt(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int idx = 0;
		int size = EmfRecordBase.oiu;
		float startAngle = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		float sweepAngle = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		int unitSize = GetUnitSize(flags);
		RectangleF r = ReadRectF(buffer, ref idx, unitSize);
		ojd().uzr(pen, r, startAngle, sweepAngle);
	}

	/// <summary>
	/// The same layout as DrawPieObject, but the call goes to ojd().uzv instead of ojd().uzr.
	/// </summary>
	private void DrawArcObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 6));

		Pen pen = GraphicsObject.tdt(GetObjectId(flags)) as Pen;
		if (pen == null)
			return;

		int size = EmfRecordBase.oiu;
		int idx = 0;
		float startAngle = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		float sweepAngle = __n5feceb66ffc86f38d952786c(buffer, idx, size);
		idx += size;
		int unitSize = GetUnitSize(flags);
		RectangleF r = ReadRectF(buffer, ref idx, unitSize);
		ojd().uzv(pen, r, startAngle, sweepAngle);
	}

	/// <summary>
	/// The brush is read from the payload and the region comes from the table by the flag id; a
	/// missing region skips the fill.
	/// </summary>
	private void FillRegionObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 10));

		int idx = 0;
		Brush brush = ReadBrush(buffer, ref idx, flags);
		Region region = GraphicsObject.tdt(GetObjectId(flags)) as Region;
		if (region == null)
			return;
		ojd().uzr(brush, region);
	}

	/// <summary>
	/// The brush is read even when the path is missing, and the record is then skipped.
	/// </summary>
	private void FillPathObject(byte[] buffer, int flags)
	{
		if (null == buffer)
			throw new ArgumentNullException(PdfNamedAction.b("", 4));

		GraphicsPath path = GraphicsObject.tdt(GetObjectId(flags)) as GraphicsPath;
		int idx = 0;
		Brush b = ReadBrush(buffer, ref idx, flags);
		if (path == null)
			return;
		ojd().uzr(b, path);
	}

	/// <summary>
	/// The pen id is the first 32-bit value of the payload while the path id is in the flags, so
	/// both must have been stored by earlier object records.
	/// </summary>
	private void DrawPathObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 3));

		// Read with no check that the value fits in a byte; an id that is not in the table simply
		// yields no pen, and the record is skipped.
		int penId = BitConverter.ToInt32(buffer, 0);
		Pen pen = GraphicsObject.tdt(penId) as Pen;
		GraphicsPath path = GraphicsObject.tdt(GetObjectId(flags)) as GraphicsPath;
		if (pen == null || path == null)
			return;
		ojd().uzr(pen, path);
	}

	/// <summary>
	/// Reads the brush, the tension, the point count and the points, and fills the closed curve
	/// with the fill mode from bit 0x2000 of the flags.
	/// </summary>
	private void FillClosedCurveObject(byte[] buffer, int flags)
	{
		FillMode fillMode = GetFillMode(flags);
		int index = 0;
		Brush brush = ReadBrush(buffer, ref index, flags);
		float tension = __n5feceb66ffc86f38d952786c(buffer, index, EmfRecordBase.oiu);
		index += EmfRecordBase.oiu;
		int pts = BitConverter.ToInt32(buffer, index);
		index += EmfRecordBase.ois;
		int unitSize = GetUnitSize(flags);
		PointF[] points = ReadPoint(buffer, ref index, pts, unitSize);
		ojd().uzr(brush, points, fillMode, tension);
	}

	/// <summary>
	/// No null check on the pen here; the tension and the point count are both read with the ois
	/// field size, and the fill mode is always Winding.
	/// </summary>
	private void DrawClosedCurveObject(byte[] buffer, int flags)
	{
		Pen pen = GraphicsObject.tdt(GetObjectId(flags)) as Pen;
		int idx = 0;
		float tension = __n5feceb66ffc86f38d952786c(buffer, idx, EmfRecordBase.ois);
		idx += EmfRecordBase.ois;
		int pts = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		PointF[] points = ReadPoint(buffer, ref idx, pts, GetUnitSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		ojd().uzr(pen, points, tension, fillMode);
	}

	/// <summary>
	/// Reads the tension and offset, skips one field, then reads the point count and the points.
	/// The path points of the custom end cap from the last pen read, if any, are passed along, and
	/// the offset is cast to int before the call.
	/// </summary>
	private void DrawCurveObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 5));

		Pen pen = GraphicsObject.tdt(GetObjectId(flags)) as Pen;
		int idx = 0;
		float tension = __n5feceb66ffc86f38d952786c(buffer, idx, EmfRecordBase.ois);
		idx += EmfRecordBase.ois;
		float offset = __n5feceb66ffc86f38d952786c(buffer, idx, EmfRecordBase.ois);
		idx += EmfRecordBase.ois;
		// One field between the offset and the point count is skipped.
		idx += EmfRecordBase.ois;
		int count = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		PointF[] points = ReadPoint(buffer, ref idx, count, GetUnitSize(flags));
		// wuf holds the end cap path of the most recent pen object, not necessarily the pen looked
		// up for this record.
		PointF[] capPoints = null;
		if (wuf != null)
		{
			capPoints = wuf.PathPoints;
		}
		ojd().uzr(pen, points, capPoints, (int)offset, 1, tension);
	}

	/// <summary>
	/// The pen comes from the object table by the flag id; the point count and points follow in the
	/// payload.
	/// </summary>
	private void DrawBezierObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 8));

		Pen p = GraphicsObject.tdt(GetObjectId(flags)) as Pen;
		if (p == null)
			return;

		int idx = 0;
		int size = EmfRecordBase.ois;
		int pts = BitConverter.ToInt32(buffer, idx);
		idx += size;
		int unitsize = GetUnitSize(flags);
		PointF[] points = ReadPoint(buffer, ref idx, pts, unitsize);
		ojd().uzx(p, points);
	}

	/// <summary>
	/// Reads the attributes id, the source unit, a float source rectangle and a destination
	/// rectangle whose size follows bit 0x4000. When ConvertImageToRecordStream gives a stream, the
	/// re-encoded image is drawn and then disposed; otherwise the stored image is drawn as it is.
	/// </summary>
	private void DrawImageObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 5));

		Image image = GraphicsObject.tdt(GetObjectId(flags)) as Image;
		if (image == null)
			return;

		int index = 0;
		int size = EmfRecordBase.ois;
		int attributes = BitConverter.ToInt32(buffer, index);
		if (attributes >= 0)
		{
			GraphicsObject.tdt(attributes);
		}
		index += size;
		GraphicsUnit frameUnit = (GraphicsUnit)BitConverter.ToInt32(buffer, index);
		index += size;
		size = EmfRecordBase.oiu;
		RectangleF srcRect = ReadRectF(buffer, ref index, size);
		// The source rectangle always uses float fields; only the destination follows the
		// compressed flag.
		size = GetUnitSize(flags);
		RectangleF destRect = ReadRectF(buffer, ref index, size);
		// Returns null for PNG images, images that are not bitmaps, and any encoding failure,
		// which sends the drawing to the stored image.
		MemoryStream recordStream = ConvertImageToRecordStream(image);

		if (recordStream == null)
		{
			ojd().uzr(image, destRect, srcRect, frameUnit);
			return;
		}

		Image converted = Image.FromStream(recordStream);
		ojd().uzr(converted, destRect, srcRect, frameUnit);
		converted.Dispose();
		recordStream.Dispose();
		converted = null;
		recordStream = null;
	}

	/// <summary>
	/// Reads the attributes id, source unit, source rectangle, point count and destination points,
	/// then draws the same way as DrawImageObject. An attributes id below zero, or one that maps to
	/// no ImageAttributes, passes null.
	/// </summary>
	private void DrawImagePointsObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 16));

		Image image = GraphicsObject.tdt(GetObjectId(flags)) as Image;
		if (image == null)
			return;

		int idx = 0;
		int size = EmfRecordBase.ois;
		int attributes = BitConverter.ToInt32(buffer, idx);
		idx += size;
		ImageAttributes imageAttributes = (attributes >= 0) ? GraphicsObject.tdt(attributes) as ImageAttributes : null;
		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(buffer, idx);
		idx += size;
		size = EmfRecordBase.oiu;
		RectangleF sourceRect = ReadRectF(buffer, ref idx, size);
		int pts = BitConverter.ToInt32(buffer, idx);
		idx += size;
		size = GetUnitSize(flags);
		PointF[] points = ReadPoint(buffer, ref idx, pts, size);
		MemoryStream recordStream = ConvertImageToRecordStream(image);

		if (recordStream == null)
		{
			ojd().uzr(image, points, sourceRect, unit, imageAttributes);
			return;
		}

		Image converted = Image.FromStream(recordStream);
		ojd().uzr(converted, points, sourceRect, unit, imageAttributes);
		converted.Dispose();
		recordStream.Dispose();
		converted = null;
		recordStream = null;
	}

	/// <summary>
	/// Looks up the font and string format by id, reads the brush, layout rectangle and UTF-16
	/// text, and may swap the font for a substitute, adjusting the rectangle. It then draws the
	/// text as a path, as formatted text, or as plain text. The brush is disposed at the end only
	/// when this record created it.
	/// </summary>
	private void DrawStringObject(byte[] buffer, int flags)
	{
		if (buffer == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 0));

		int idx = 0;
		int floatSize = EmfRecordBase.oiu;
		bool drawAsPath = false;
		Font recordFont = GraphicsObject.tdr(GetObjectId(flags));
		bool disposeBrush;
		Brush brush = ReadBrush(buffer, ref idx, flags, out disposeBrush);
		// Called with false before any lookup; the private font branches below call it with true
		// once a font from a private collection is used.
		ojd().uzx(false);
		int formatId = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		// A negative id, or an id that maps to no StringFormat, leaves format null, which picks
		// the plain drawing branch below.
		StringFormat format = (formatId >= 0) ? GraphicsObject.tdt(formatId) as StringFormat : null;
		int sLength = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		RectangleF layoutRectangle = ReadRectF(buffer, ref idx, floatSize);
		// sLength counts UTF-16 characters, so 4 characters read 8 bytes after the rectangle.
		char[] chArray = System.Text.Encoding.Unicode.GetChars(buffer, idx, sLength * 2);
		string s = new string(chArray);

		// Taken when FontNameUtil.__n4b227777d4dd1fc61c6f884f(s) returns true; the substitution
		// inside runs only when pdfFont.GetLineInFont(s) returns false.
		if (FontNameUtil.__n4b227777d4dd1fc61c6f884f(s))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(recordFont);
			if (!pdfFont.GetLineInFont(s))
			{
				// With right-to-left text the font is always replaced by the one named by
				// PdfNamedAction.b("", 0), and the rectangle moves by the metric difference
				// between the old and the new font.
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					Font font = recordFont.Clone() as Font;
					recordFont = new Font(PdfNamedAction.b("", 0), recordFont.Size, recordFont.Style);
					ChangeSymbolFontRectangle(font, recordFont, ref layoutRectangle);
					font.Dispose();
					font = null;
				}
				else if (recordFont.Name.ToLower().Equals(PdfNamedAction.b("", 0)))
				{
					string fontName = recordFont.OriginalFontName.ToLowerInvariant();
					// The lookup key is the lower-case original font name with the suffix from
					// ojd().uzv(style) appended; the plain name is tried next, and the first
					// family of the found collection is used.
					string styledName = string.Concat(fontName, ojd().uzv(recordFont.Style));
					if (ojd().vam().Count > 0 && ojd().vam().ContainsKey(styledName))
					{
						FontEntry entry = ojd().vam()[styledName];
						PrivateFontCollection collection = entry.afxx();
						recordFont = new Font(collection.Families[0], recordFont.Size, recordFont.Style);
						ojd().uzx(true);
					}
					else if (ojd().vam().Count > 0 && ojd().vam().ContainsKey(fontName))
					{
						FontEntry entry = ojd().vam()[fontName];
						PrivateFontCollection collection = entry.afxx();
						recordFont = new Font(collection.Families[0], recordFont.Size, recordFont.Style);
						ojd().uzx(true);
					}
					else
					{
						// The fallback when neither key is registered: the same replacement and
						// rectangle shift as in the right-to-left case.
						Font font = recordFont.Clone() as Font;
						recordFont = new Font(PdfNamedAction.b("", 0), recordFont.Size, recordFont.Style);
						ChangeSymbolFontRectangle(font, recordFont, ref layoutRectangle);
						font.Dispose();
						font = null;
					}
				}
			}
			// When any character falls in U+0900 to U+097F the text is drawn as a path below
			// instead of as text.
			drawAsPath = ContainsIndicText(s);
		}

		// Runs whether or not the branch above ran, so a font already substituted there is tested
		// again against the same name.
		if (recordFont.Name.ToLower().Equals(PdfNamedAction.b("", 0)))
		{
			string fontName = recordFont.OriginalFontName.ToLowerInvariant();
			string styledName = string.Concat(fontName, ojd().uzv(recordFont.Style));
			if (ojd().vam().Count > 0 && ojd().vam().ContainsKey(styledName))
			{
				FontEntry entry = ojd().vam()[styledName];
				PrivateFontCollection collection = entry.afxx();
				recordFont = new Font(collection.Families[0], recordFont.Size, recordFont.Style);
				ojd().uzx(true);
			}
			else if (ojd().vam().Count > 0 && ojd().vam().ContainsKey(fontName))
			{
				FontEntry entry = ojd().vam()[fontName];
				PrivateFontCollection collection = entry.afxx();
				recordFont = new Font(collection.Families[0], recordFont.Size, recordFont.Style);
				ojd().uzx(true);
			}
			else
			{
				Font original = recordFont.Clone() as Font;
				using (original)
				{
					recordFont = new Font(PdfNamedAction.b("", 0), recordFont.Size, recordFont.Style);
					ChangeSymbolFontRectangle(original, recordFont, ref layoutRectangle);
					SizeF inputSize = MeasureString(s, original, null);
					SizeF outputSize = MeasureString(s, recordFont, null);

					// For a bold substitute wider than the original by more than 0.75, the size
					// drops by 0.01 until the gap is below 0.75. Example: a gap of 1.2 at size 12
					// takes several steps near 11.9 until the measured widths come within 0.75.
					if ((recordFont.Style & FontStyle.Bold) == FontStyle.Bold && outputSize.Width - inputSize.Width > 0.75)
					{
						float size = recordFont.Size;
						while (outputSize.Width - inputSize.Width >= 0.75)
						{
							size -= 0.01f;
							recordFont = new Font(recordFont.Name, size, recordFont.Style);
							outputSize = MeasureString(s, recordFont, null);
						}
					}
				}
			}
		}

		// Path drawing adds the string with the font family, style and size into a GraphicsPath
		// and fills it with the brush, which keeps glyph shaping to GDI+.
		if (drawAsPath)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(s, recordFont.FontFamily, (int)recordFont.Style, recordFont.Size, layoutRectangle, format);
			ojd().uzr(brush, path);
			path.Dispose();
		}
		else if (format != null && recordFont != null && CheckValidRectangleF(layoutRectangle))
		{
			ojd().uzr(s, recordFont, brush, layoutRectangle, format);
		}
		else if (recordFont != null && CheckValidRectangleF(layoutRectangle))
		{
			// With a zero-size rectangle and the matching font name, the size grows by 0.5 while
			// the GDI+ height, less the gap between the measured height and the font height, is
			// still above the height measured by PdfTrueTypeFont.
			if (layoutRectangle.Width == 0f && layoutRectangle.Height == 0f
				&& recordFont.Name.ToLower().Equals(PdfNamedAction.b("", 0)))
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				{
					using (Graphics graph = Graphics.FromImage(bitmap))
					{
						SizeF sizeF = graph.MeasureString(s, recordFont);
						SizeF sizeF2 = new PdfTrueTypeFont(recordFont).MeasureString(s);
						float fdelta = sizeF.Height - recordFont.Height;

						// Only sizeF2 is measured again on each pass; sizeF and fdelta stay as
						// first measured.
						while (sizeF.Height - fdelta > sizeF2.Height)
						{
							float size = recordFont.Size + 0.5f;
							recordFont = new Font(recordFont.Name, size, recordFont.Style);
							sizeF2 = new PdfTrueTypeFont(recordFont).MeasureString(s);
						}
					}
				}
			}
			ojd().uzr(s, recordFont, brush, layoutRectangle);
		}

		// Only a SolidBrush created from an inline colour is disposed here; brushes from the
		// object table stay owned by the table.
		if (disposeBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Reads the brush, skips two fields, reads the glyph count and the glyphs as UTF-16
	/// characters, then one float position per glyph. Each glyph is drawn on its own with a
	/// zero-size rectangle whose top is the position's y minus the font size in points. The brush
	/// is disposed only when created here.
	/// </summary>
	private void DrawDriverStringObject(byte[] buffer, int flags)
	{
		Font font = GraphicsObject.tdr(GetObjectId(flags));
		int idx = 0;
		int floatSize = EmfRecordBase.oiu;
		bool disposeBrush;
		Brush brush = ReadBrush(buffer, ref idx, flags, out disposeBrush);
		// Two fields between the brush and the glyph count are skipped unread.
		idx += EmfRecordBase.ois;
		idx += EmfRecordBase.ois;
		int glyphCount = BitConverter.ToInt32(buffer, idx);
		idx += EmfRecordBase.ois;
		char[] glyphs = System.Text.Encoding.Unicode.GetChars(buffer, idx, glyphCount * 2);
		idx += glyphCount * 2;

		foreach (char glyph in glyphs)
		{
			PointF position = ReadPointF(buffer, ref idx, floatSize);
			// Example: a position of (10, 30) with a 12 point font gives a rectangle at (10, 18)
			// with no width or height.
			RectangleF layoutRect = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			ojd().uzr(glyph.ToString(), font, brush, layoutRect);
		}

		if (disposeBrush)
		{
			brush.Dispose();
			brush = null;
		}
	}

	#endregion

	#region RENDERING STATE RECORDS

	/// <summary>
	/// Reads two 32-bit integers, x then y, and passes them as a Point to ojd().uzr.
	/// </summary>
	private void SetRenderingOrigin(byte[] buffer)
	{
		if (null == buffer)
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		int idx = 0;
		int size = EmfRecordBase.ois;
		int x = BitConverter.ToInt32(buffer, idx);
		idx += size;
		int y = BitConverter.ToInt32(buffer, idx);
		Point p = new Point(x, y);
		ojd().uzr(p);
	}

	private void SetAntiAliasModeObject(byte[] buffer, int flags)
	{
		if (null == buffer)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
	}

	/// <summary>
	/// The whole flags value is cast to TextRenderingHint and set on the Graphics from ojd().vaa().
	/// </summary>
	private void SetTextRenderingHintObject(int flags)
	{
		TextRenderingHint hint = (TextRenderingHint)flags;
		ojd().vaa().TextRenderingHint = hint;
	}

	private void SetTextContrastObject(int flags)
	{
	}

	private void SetInterpolationModeObject(byte[] buffer, int flags)
	{
	}

	private void SetPixelOffsetMode(byte[] buffer, int flags)
	{
	}

	private void SetCompositingModeObject(byte[] buffer, int flags)
	{
	}

	private void SetCompositingQuality(byte[] buffer, int flags)
	{
	}

	#endregion

	#region Text measurement

	/// <summary>
	/// Measures with GDI+ character ranges on a 1 x 1 bitmap at 96 dpi with the page unit in
	/// points. Without a format a typographic one is made and disposed afterwards; a format passed
	/// in has its measurable ranges replaced. Null or empty text gives SizeF.Empty.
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

		bool needsFormat = false;
		// A single range over the whole text, so the first region returned covers every character.
		CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
		RectangleF stringBounds = new RectangleF();

		// needsFormat records that the format was made here, so only that one is disposed at the
		// end.
		if (format == null)
		{
			needsFormat = true;
			format = GenericDefaultStringFormat();
		}
		format.SetMeasurableCharacterRanges(ranges);

		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			// A fixed 96 dpi keeps the measurement independent of the display setting.
			bitmap.SetResolution(96f, 96f);

			using (Graphics graph = Graphics.FromImage(bitmap))
			{
				graph.PageUnit = GraphicsUnit.Point;
				Region[] stringRegions = graph.MeasureCharacterRanges(
					text,
					font,
					new Rectangle(0, 0, int.MaxValue, int.MaxValue),
					format);

				stringBounds = stringRegions[0].GetBounds(graph);
				// The left offset is added on both sides of the text: X 1.5 with width 40 gives
				// width 43.
				stringBounds.Width += 2f * stringBounds.X;

				if (stringRegions != null)
				{
					stringRegions[0].Dispose();
					stringRegions = null;
				}
			}
		}

		// Only a format created here is disposed; a caller's format stays usable.
		if (needsFormat)
		{
			format.Dispose();
			format = null;
		}

		return stringBounds.Size;
	}

	/// <summary>
	/// Copies GenericTypographic, then measures trailing spaces, turns off clipping and trims at
	/// word boundaries.
	/// </summary>
	private StringFormat GenericDefaultStringFormat()
	{
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		format.FormatFlags |= StringFormatFlags.NoClip;
		format.Trimming = StringTrimming.Word;
		return format;
	}

	/// <summary>
	/// Moves the rectangle top by the difference of Height times the metric ratio vbe / vbn between
	/// the input and output fonts.
	/// </summary>
	private void ChangeSymbolFontRectangle(Font inputFont, Font outputFont, ref RectangleF inOutRec)
	{
		PdfFontBase inputPdfFont = new PdfTrueTypeFont(inputFont);
		PdfFontBase outputPdfFont = new PdfTrueTypeFont(outputFont);
		// Example: input height 12 with ratio 0.8 gives 9.6, output height 14 with ratio 0.75
		// gives 10.5, so Y moves by -0.9.
		inOutRec.Y += inputPdfFont.Height * (inputPdfFont.Metrics.vbe / inputPdfFont.Metrics.vbn)
			- outputPdfFont.Height * (outputPdfFont.Metrics.vbe / outputPdfFont.Metrics.vbn);
		inputPdfFont = null;
		outputPdfFont = null;
	}

	/// <summary>
	/// Returns true at the first character in the checked range and false for an empty string.
	/// </summary>
	private bool ContainsIndicText(string s)
	{
		foreach (char c in s)
		{
			// The range is 0x0900 to 0x097F inclusive.
			if (c >= 2304 && c <= 2431)
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	/// <summary>
	/// Re-encodes a non-PNG Bitmap at quality 100 with the encoder whose MIME type matches the
	/// string from PdfNamedAction.b("", 9), and returns the stream rewound to the start. Null means
	/// no conversion was made, and the caller then draws the original image.
	/// </summary>
	private MemoryStream ConvertImageToRecordStream(Image image)
	{
		// Images that are not bitmaps and PNG bitmaps are never converted.
		if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
		{
			return null;
		}

		MemoryStream recordStream = new MemoryStream();
		// The quality value is passed as a byte holding 100.
		EncoderParameter parameter = new EncoderParameter(Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = parameter;
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		ImageCodecInfo codec = null;
		// Stops at the first encoder with a matching MIME type; when none matches, the stream is
		// disposed and null returned.
		foreach (ImageCodecInfo encoder in encoders)
		{
			if (encoder.MimeType == PdfNamedAction.b("", 9))
			{
				codec = encoder;
				break;
			}
		}

		// Without a codec no stream is returned, and the caller draws the image as it is.
		if (codec == null)
		{
			recordStream.Dispose();
			recordStream = null;
			return recordStream;
		}

		try
		{
			try
			{
				image.Save(recordStream, codec, parameters);
				// Rewound so Image.FromStream in the caller reads from the first byte.
				recordStream.Position = 0;
			}
			catch
			{
				// A failed save disposes the stream and returns null, so the caller falls back to
				// the stored image.
				recordStream.Dispose();
				recordStream = null;
			}
		}
		finally
		{
			parameter.Dispose();
			parameter = null;
			codec = null;
		}
		return recordStream;
	}
}

/*
 * Translates EMF and EMF+ records, as GDI+ enumerates them from a metafile, into drawing calls on
 * a PDF graphics provider. CreateEnumerateProc gives EmfToPDFWriteMethod to the base class as the
 * enumeration callback. That method copies each record's bytes, may replay plain EMF records after
 * a GetDC record, and picks a handler by record type. Object records decode pens, brushes, paths,
 * regions, images, fonts and string formats into GDI+ objects. These are kept in a table that is
 * created on demand and keyed by the index in the record's flags, and drawing records look them up
 * by that index. Every reader advances a running byte offset, so fields must be consumed in the
 * order the record lays them out.
 */
using LanvoDex.Graphics;
using LanvoDex.Graphics.Images.Metafiles;

/// <summary>
/// Metafile to Pdf rendering surface.
/// </summary>
internal class PdfMetafileRenderer : PdfCanvasWrapper
{
	#region Constants

	private const int ExtendedFlag = 0x10000000;
	/// <summary>
	/// Bits 8 to 15 of an Object record's flags give the object kind; for example flags 0x0603 mask
	/// to 0x0600.
	/// </summary>
	private const int ObjectTypeMask = 0xff00;
	/// <summary>
	/// The low byte of the flags is the object-table index, so flags 0x0603 give index 3.
	/// </summary>
	private const int ObjectIndexMask = 0xff;
	/// <summary>
	/// One flag bit is read two ways: GetMatrixOrder takes it as append versus prepend, and
	/// IsFillModeSet takes it as winding versus alternate.
	/// </summary>
	private const int WindingOrAppendFlag = 0x2000;
	/// <summary>
	/// When set on a drawing record, the brush is stored inline as a color rather than as an object
	/// index; see IsObjectContinued.
	/// </summary>
	private const int SolidColorFlag = 0x8000;
	/// <summary>
	/// When set, coordinates are stored at Word size instead of Float size; see GetCoordinateSize.
	/// </summary>
	private const int CompressedFlag = 0x4000;

	#endregion

	#region Variables

	/// <summary>
	/// Holds decoded objects, saved states and containers by index. Access it through ObjectsTable
	/// so that it is created on demand.
	/// </summary>
	private RenderState objectsTable;

	private PdfUnitConvertor unitsToPdfX;
	private PdfUnitConvertor unitsToPdfY;

	/// <summary>
	/// Only the first constructor sets this; the constructor that takes a canvas leaves it at the
	/// enum default.
	/// </summary>
	private System.Drawing.Imaging.MetafileType metafileType;

	/// <summary>
	/// True while plain EMF records that follow a GetDC record are passed to PlayRecord.
	/// PlayGdiRecord switches it on and off.
	/// </summary>
	private bool playEmfRecords;

	/// <summary>
	/// Outline of the most recently decoded custom end cap. HandleCreatePen sets or clears it, and
	/// HandleDrawCurve passes its points on as end-cap points.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath mPath;

	/// <summary>
	/// Starts true. The first FillRects record whose brush is not solid, or has a color channel at
	/// 255, clears it, and that record is not drawn.
	/// </summary>
	private bool fillOnWhite = true;

	#endregion

	#region Properties

	public override System.Drawing.Imaging.MetafileType RecordedMetafileType
	{
		get { return this.metafileType; }
	}

	private RenderState ObjectsTable
	{
		// Creates the table on first use, and again after ReleaseResources has disposed and
		// cleared it.
		get
		{
			if (objectsTable == null)
			{
				objectsTable = new RenderState();
			}

			return objectsTable;
		}
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfMetafileRenderer"/> class.
	/// </summary>
	/// <param name="metafileType">Metafile type.</param>
	/// <param name="size">Metafile size.</param>
	public PdfMetafileRenderer(System.Drawing.Imaging.MetafileType metafileType, System.Drawing.SizeF size)
		: base(size)
	{
		this.metafileType = metafileType;
		unitsToPdfX = new PdfUnitConvertor(size.Width);
		unitsToPdfY = new PdfUnitConvertor(size.Height);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfMetafileRenderer"/> class.
	/// </summary>
	/// <param name="graph"><see cref="MetafileCanvas"/> object.</param>
	/// <param name="size">Metafile size.</param>
	public PdfMetafileRenderer(MetafileCanvas graph, System.Drawing.SizeF size)
		: base(graph)
	{
		unitsToPdfX = new PdfUnitConvertor(size.Width);
		unitsToPdfY = new PdfUnitConvertor(size.Height);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Disposes the object table and the cap path and sets both fields to null, so the next
	/// ObjectsTable access starts with a fresh, empty table.
	/// </summary>
	public override void ReleaseResources()
	{
		base.ReleaseResources();

		if (objectsTable != null)
		{
			objectsTable.Dispose();
			objectsTable = null;
		}

		if (mPath != null)
		{
			mPath.Dispose();
			mPath = null;
		}
	}

	#endregion

	#region EnumerateMetafileProc

	/// <summary>
	/// Gets the Enumerate metafile method.
	/// </summary>
	protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		// The base class enumerates the metafile with this delegate, so every record reaches
		// EmfToPDFWriteMethod.
		return new System.Drawing.Graphics.EnumerateMetafileProc(EmfToPDFWriteMethod);
	}

	/// <summary>
	/// Handles one enumerated record. It copies the unmanaged payload into a managed array of
	/// dataSize bytes, gives GDI passthrough the first look, then lets the record type pick a
	/// handler. Any exception from a handler is swallowed and the method always returns true, so
	/// one bad record never stops enumeration of the rest.
	/// </summary>
	private bool EmfToPDFWriteMethod(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, System.IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData)
	{
		// When data is IntPtr.Zero the array stays zero-filled at dataSize length, so handlers
		// still receive a non-null buffer.
		byte[] dataArray = new byte[dataSize];

		if (data != System.IntPtr.Zero)
		{
			System.Runtime.InteropServices.Marshal.Copy(data, dataArray, 0, dataSize);
		}

		// Runs before dispatch, so this record updates the passthrough state before it is handled
		// below.
		PlayGdiRecord(recordType, flags, dataSize, data, callbackData);

		try
		{
			// The EMF header and EMF end-of-file records are matched before the EMF+ switch. The
			// header sets up tiling and initializes the provider's graphics.
			if (recordType == System.Drawing.Imaging.EmfPlusRecordType.EmfHeader)
			{
				HandleEmfHeader(dataArray);
			}
			else if (recordType == System.Drawing.Imaging.EmfPlusRecordType.EmfEof)
			{
				HandleEof();
			}
			else
			{
				switch (recordType)
				{
					case System.Drawing.Imaging.EmfPlusRecordType.Header:
						HandleHeader(dataArray, flags);
						break;
					// Both the EMF and the EMF+ end-of-file records release the provider's
					// graphics.
					case System.Drawing.Imaging.EmfPlusRecordType.EndOfFile:
						HandleEof();
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.Object:
						HandleObject(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.Clear:
						HandleClear(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.FillRects:
						HandleFillRectangles(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawRects:
						HandleDrawRectangles(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.FillPolygon:
						HandleFillPolygon(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawLines:
						HandleDrawLines(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.FillEllipse:
						HandleFillEllipse(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawEllipse:
						HandleDrawEllipse(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.FillPie:
						HandleFillPie(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawPie:
						HandleDrawPie(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawArc:
						HandleDrawArc(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.FillRegion:
						HandleFillRegion(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.FillPath:
						HandleFillPath(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawPath:
						HandleDrawPath(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.FillClosedCurve:
						HandleFillClosedCurve(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawClosedCurve:
						HandleDrawClosedCurve(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawCurve:
						HandleDrawCurve(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawBeziers:
						HandleDrawBeziers(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawImage:
						HandleDrawImage(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawImagePoints:
						HandleDrawImagePoints(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawString:
						HandleDrawString(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.SetRenderingOrigin:
						HandleSetRenderingOrigin(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.SetAntiAliasMode:
						HandleSetAntiAliasMode(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.SetTextRenderingHint:
						HandleSetTextRenderingHint(flags);
						break;
					// These rendering-quality records are consumed without any action.
					case System.Drawing.Imaging.EmfPlusRecordType.SetTextContrast:
					case System.Drawing.Imaging.EmfPlusRecordType.SetInterpolationMode:
					case System.Drawing.Imaging.EmfPlusRecordType.SetPixelOffsetMode:
					case System.Drawing.Imaging.EmfPlusRecordType.SetCompositingMode:
					case System.Drawing.Imaging.EmfPlusRecordType.SetCompositingQuality:
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.Save:
						HandleSave(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.Restore:
						HandleRestore(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.BeginContainer:
						HandleBeginContainer(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.BeginContainerNoParams:
						Handle_BeginContainerNoParams(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.EndContainer:
						HandleEndContainer(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.SetWorldTransform:
						HandleSetWorldTransform(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.ResetWorldTransform:
						HandleResetWorldTransform(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.MultiplyWorldTransform:
						HandleMultiplyWorldTransform(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.TranslateWorldTransform:
						HandleTranslateWorldTransform(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.ScaleWorldTransform:
						HandleScaleWorldTransform(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.RotateWorldTransform:
						HandleRotateWorldTransform(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.SetPageTransform:
						// The lock is set before the handler runs, so only a page transform seen
						// while the provider is unlocked is applied. Every later SetPageTransform
						// is ignored while the lock stays set.
						if (!GraphicsProvider.IsPageTransformLocked())
						{
							GraphicsProvider.SetPageTransformLocked(true);
							HandleSetPageTransform(dataArray, flags);
						}
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.ResetClip:
						HandleResetClip(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.SetClipRect:
						HandleSetClipRect(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.SetClipPath:
						HandleSetClipPath(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.SetClipRegion:
						HandleSetClipRegion(dataArray, flags);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.OffsetClip:
						HandleOffsetClip(dataArray);
						break;
					case System.Drawing.Imaging.EmfPlusRecordType.DrawDriverString:
						HandleDrawDriverString(dataArray, flags);
						break;
					default:
						// Other record types are played back through GDI+. A false result raises
						// an exception that the catch below absorbs, so the record is simply
						// skipped.
						if (!PlayRecord(recordType, flags, dataSize, data, callbackData))
						{
							throw new System.Exception(PdfKnownString.NoMessage);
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
	/// Implements GDI passthrough. A GetDC record in a metafile that is not EmfPlusDual switches
	/// passthrough on. Each following record whose type value lies in 1..122 is played back with
	/// PlayRecord, and the first record outside that range switches it off again. In EmfPlusDual
	/// metafiles GetDC does not enable it.
	/// </summary>
	private void PlayGdiRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, System.IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData)
	{
		if (recordType == System.Drawing.Imaging.EmfPlusRecordType.GetDC && RecordedMetafileType != System.Drawing.Imaging.MetafileType.EmfPlusDual)
		{
			playEmfRecords = true;
			return;
		}

		if (!playEmfRecords)
		{
			return;
		}

		int type = (int) recordType;
		// Values 1 through 122 form the plain EMF record range; EMF+ record types in
		// EmfPlusRecordType lie above it.
		bool isEmfRecord = type >= 1 && type <= 122;

		if (isEmfRecord)
		{
			PlayRecord(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			playEmfRecords = false;
		}
	}

	/// <summary>
	/// Copies the page unit and scale reported by the base class to the provider. The Display unit
	/// and a scale of exactly 1 are not copied, so the provider keeps its own values for them.
	/// </summary>
	private void HandleHeader(byte[] contentData, int flags)
	{
		if (GetPageUnit() != System.Drawing.GraphicsUnit.Display)
		{
			GraphicsProvider.SetPageUnit(GetPageUnit());
		}

		if (GetPageScale() != 1f)
		{
			GraphicsProvider.SetPageScale(GetPageScale());
		}
	}

	/// <summary>
	/// Reads the integer bounds from the EMF header and skips the frame rectangle and ten DWord
	/// fields. It then derives a scale from the target size and the bounds, asks the provider for a
	/// tile, and initializes graphics.
	/// </summary>
	private void HandleEmfHeader(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int dataSize = WmfStructureSizes.DWord;
		int offset = 0;
		System.Drawing.Rectangle bounds = ReadRectangle(contentData, ref offset);
		ReadRectangle(contentData, ref offset);

		// The ten header DWords are read only to step over them.
		for (int i = 0; i < 10; i++)
		{
			System.BitConverter.ToInt32(contentData, offset);
			offset += dataSize;
		}

		System.Drawing.PointF origin = bounds.Location;

		// Bounds that do not start at the origin grow by one unit in each direction and move to
		// (0,0), while origin keeps the old location for the scale and tile offset below. For
		// example, bounds (5,5,100,50) become (0,0,101,51).
		if (origin != System.Drawing.PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = System.Drawing.Point.Empty;
		}

		// When nested, the header's own bounds size is the target, which makes both scales 1 when
		// the origin is zero. Otherwise the provider's bounds are the target.
		System.Drawing.SizeF size = GraphicsProvider.IsNested() ? (System.Drawing.SizeF) bounds.Size : GraphicsProvider.GetBounds().Size;

		// The scale maps header units onto the target size. Example: a 200x100 target with 100x50
		// bounds gives scaleX 200/100 = 2 and scaleY 100/50 = 2.
		float scaleX = size.Width == bounds.Width ? 1f : size.Width / bounds.Width;
		float scaleY = size.Height + origin.Y == bounds.Height ? 1f : size.Height / bounds.Height;
		System.Drawing.PointF tileOrigin = System.Drawing.PointF.Empty;

		// A negative origin coordinate is added to the target extent before dividing. A non-zero
		// origin also sets the tile origin to the negated origin plus 2, so origin (5,5) gives
		// (-3,-3).
		if (origin != System.Drawing.PointF.Empty)
		{
			if (origin.X < 0f)
			{
				scaleX = size.Width + origin.X == bounds.Width ? 1f : (size.Width + origin.X) / bounds.Width;
			}

			if (origin.Y < 0f)
			{
				scaleY = size.Width + origin.Y == bounds.Height ? 1f : (size.Height + origin.Y) / bounds.Height;
			}

			tileOrigin = new System.Drawing.PointF(-origin.X + 2f, -origin.Y + 2f);
		}

		// A tile is created only when neither origin coordinate is negative.
		if (origin.X >= 0f && origin.Y >= 0f)
		{
			GraphicsProvider.CreateTile(tileOrigin, new System.Drawing.SizeF(scaleX, scaleY));
		}

		// Runs last, after any tile has been created.
		InitializeGraphics();
	}

	private void InitializeGraphics()
	{
		GraphicsProvider.InitializeGraphics();
	}

	private void HandleEof()
	{
		GraphicsProvider.ReleaseGraphics();
	}

	/// <summary>
	/// Opens a GDI+ container that maps sourceRect onto destinationRect in the unit held in the
	/// flags. The container is stored under the index that follows the two rectangles, so
	/// EndContainer can find it. Nothing happens while the provider is nested.
	/// </summary>
	private void HandleBeginContainer(byte[] contentData, int flags)
	{
		if (GraphicsProvider.IsNested())
		{
			return;
		}

		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		System.Drawing.RectangleF destinationRect = ReadRectangle(contentData, ref offset, dataSize);
		System.Drawing.RectangleF sourceRect = ReadRectangle(contentData, ref offset, dataSize);
		System.Drawing.GraphicsUnit unit = (System.Drawing.GraphicsUnit) flags;
		System.Drawing.Drawing2D.GraphicsContainer container = GraphicsProvider.BeginContainer(destinationRect, sourceRect, unit);
		// ReadInt32 does not advance offset, which is already past both rectangles here.
		int index = ReadInt32(contentData, ref offset);
		ObjectsTable.StoreObject(index, container);
	}

	/// <summary>
	/// Opens a container with no parameters and stores it under the payload's leading index. No
	/// nesting check is made here.
	/// </summary>
	private void Handle_BeginContainerNoParams(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Drawing2D.GraphicsContainer container = GraphicsProvider.BeginContainer();
		int offset = 0;
		int index = ReadInt32(contentData, ref offset);
		ObjectsTable.StoreObject(index, container);
	}

	private void HandleClear(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		// The clear color is four bytes in B, G, R, A order; see ReadColor.
		System.Drawing.Color color = ReadColor(contentData, ref offset);
		GraphicsProvider.Clear(color);
	}

	/// <summary>
	/// The pen index comes from the flags. The payload holds the start and sweep angles as floats,
	/// then the bounding rectangle in the record's coordinate size. The record does nothing if the
	/// index does not hold a Pen.
	/// </summary>
	private void HandleDrawArc(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Pen pen = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Pen;

		if (pen == null)
		{
			return;
		}

		int dataSize = WmfStructureSizes.Float;
		int offset = 0;
		float startAngle = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float sweepAngle = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		dataSize = GetCoordinateSize(flags);
		System.Drawing.RectangleF rect = ReadRectangle(contentData, ref offset, dataSize);
		GraphicsProvider.DrawArc(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// The payload is a point count followed by that many points. Each point is two coordinates of
	/// GetCoordinateSize bytes.
	/// </summary>
	private void HandleDrawBeziers(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Pen pen = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Pen;

		if (pen == null)
		{
			return;
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.DWord;
		int numberOfPoints = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		dataSize = GetCoordinateSize(flags);
		System.Drawing.PointF[] points = ReadPointFArray(contentData, ref offset, numberOfPoints, dataSize);
		GraphicsProvider.DrawBeziers(pen, points);
	}

	/// <summary>
	/// Reads the tension, the point count and the points. The fill mode passed is always Winding,
	/// and the pen is not checked for null before drawing.
	/// </summary>
	private void HandleDrawClosedCurve(byte[] contentData, int flags)
	{
		System.Drawing.Pen pen = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Pen;
		int offset = 0;
		float tension = ReadSingle(contentData, offset, WmfStructureSizes.DWord);
		offset += WmfStructureSizes.DWord;
		int numberOfPoints = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		System.Drawing.PointF[] points = ReadPointFArray(contentData, ref offset, numberOfPoints, GetCoordinateSize(flags));
		PdfFillMode fillMode = PdfFillMode.Winding;
		GraphicsProvider.DrawClosedCurve(pen, points, tension, fillMode);
	}

	/// <summary>
	/// The payload is the tension, a segment offset, a third float that is read and discarded, the
	/// point count and the points. The segment offset is truncated to int and a segment count of 1
	/// is passed. The end-cap points come from the custom end cap of the most recently decoded pen,
	/// if any, which need not be this record's pen.
	/// </summary>
	private void HandleDrawCurve(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Pen pen = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Pen;
		int offset = 0;
		float tension = ReadSingle(contentData, offset, WmfStructureSizes.DWord);
		offset += WmfStructureSizes.DWord;
		float segmentOffset = ReadSingle(contentData, offset, WmfStructureSizes.DWord);
		offset += WmfStructureSizes.DWord;
		ReadSingle(contentData, offset, WmfStructureSizes.DWord);
		offset += WmfStructureSizes.DWord;
		int numberOfPoints = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		System.Drawing.PointF[] points = ReadPointFArray(contentData, ref offset, numberOfPoints, GetCoordinateSize(flags));
		System.Drawing.PointF[] endCapPoints = null;

		if (mPath != null)
		{
			endCapPoints = mPath.PathPoints;
		}

		GraphicsProvider.DrawCurve(pen, points, endCapPoints, (int) segmentOffset, 1, tension);
	}

	private void HandleDrawEllipse(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Pen pen = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Pen;

		if (pen == null)
		{
			return;
		}

		int offset = 0;
		int dataSize = GetCoordinateSize(flags);
		System.Drawing.RectangleF rect = ReadRectangle(contentData, ref offset, dataSize);
		GraphicsProvider.DrawEllipse(pen, rect);
	}

	/// <summary>
	/// Draws an image from the object table into destinationRect. The payload holds an
	/// image-attributes index, the source unit, the source rectangle as floats, then the
	/// destination rectangle in the record's coordinate size.
	/// </summary>
	private void HandleDrawImage(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Image image = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Image;

		if (image == null)
		{
			return;
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.DWord;
		int attributesIndex = System.BitConverter.ToInt32(contentData, offset);

		if (attributesIndex >= 0)
		{
			ObjectsTable.GetObject(attributesIndex);
		}

		offset += dataSize;
		System.Drawing.GraphicsUnit unit = (System.Drawing.GraphicsUnit) System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		dataSize = WmfStructureSizes.Float;
		System.Drawing.RectangleF sourceRect = ReadRectangle(contentData, ref offset, dataSize);
		dataSize = GetCoordinateSize(flags);
		System.Drawing.RectangleF destinationRect = ReadRectangle(contentData, ref offset, dataSize);
		// Non-PNG bitmaps are re-encoded into a stream. When that returns null, the original image
		// is drawn as it is.
		System.IO.MemoryStream imageStream = ConvertImageToStream(image);

		if (imageStream == null)
		{
			GraphicsProvider.DrawImage(image, destinationRect, sourceRect, unit);
			return;
		}

		System.Drawing.Image convertedImage = System.Drawing.Image.FromStream(imageStream);
		GraphicsProvider.DrawImage(convertedImage, destinationRect, sourceRect, unit);
		// The image is disposed before its stream, because an image loaded with Image.FromStream
		// relies on that stream while it is alive.
		convertedImage.Dispose();
		imageStream.Dispose();
	}

	/// <summary>
	/// Works like HandleDrawImage, but the destination is a list of points rather than a rectangle.
	/// Image attributes are passed on when the index is non-negative and holds ImageAttributes.
	/// </summary>
	private void HandleDrawImagePoints(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Image image = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Image;

		if (image == null)
		{
			return;
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.DWord;
		int attributesIndex = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		System.Drawing.Imaging.ImageAttributes attributes = attributesIndex >= 0 ? ObjectsTable.GetObject(attributesIndex) as System.Drawing.Imaging.ImageAttributes : null;
		System.Drawing.GraphicsUnit unit = (System.Drawing.GraphicsUnit) System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		dataSize = WmfStructureSizes.Float;
		System.Drawing.RectangleF sourceRect = ReadRectangle(contentData, ref offset, dataSize);
		// The point count follows the source rectangle directly.
		int numberOfPoints = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		dataSize = GetCoordinateSize(flags);
		System.Drawing.PointF[] points = ReadPointFArray(contentData, ref offset, numberOfPoints, dataSize);
		System.IO.MemoryStream imageStream = ConvertImageToStream(image);

		if (imageStream == null)
		{
			GraphicsProvider.DrawTransformedImage(image, points, sourceRect, unit, attributes);
			return;
		}

		System.Drawing.Image convertedImage = System.Drawing.Image.FromStream(imageStream);
		GraphicsProvider.DrawTransformedImage(convertedImage, points, sourceRect, unit, attributes);
		convertedImage.Dispose();
		imageStream.Dispose();
	}

	private void HandleDrawLines(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Pen pen = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Pen;

		if (pen == null)
		{
			return;
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.DWord;
		int numberOfPoints = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		dataSize = GetCoordinateSize(flags);
		System.Drawing.PointF[] points = ReadPointFArray(contentData, ref offset, numberOfPoints, dataSize);
		GraphicsProvider.DrawLines(pen, points);
	}

	/// <summary>
	/// Unlike the other pen records, the pen index is the first DWord of the payload and the index
	/// in the flags names the path. Nothing is drawn unless both lookups return the expected types.
	/// </summary>
	private void HandleDrawPath(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int penIndex = System.BitConverter.ToInt32(contentData, 0);
		System.Drawing.Pen pen = ObjectsTable.GetObject(penIndex) as System.Drawing.Pen;
		System.Drawing.Drawing2D.GraphicsPath path = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Drawing2D.GraphicsPath;

		if (pen == null || path == null)
		{
			return;
		}

		GraphicsProvider.DrawPath2(pen, path);
	}

	/// <summary>
	/// Same layout as HandleDrawArc (two angles, then the bounding rectangle), drawn with DrawPie2.
	/// </summary>
	private void HandleDrawPie(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Pen pen = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Pen;

		if (pen == null)
		{
			return;
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		float startAngle = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float sweepAngle = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		dataSize = GetCoordinateSize(flags);
		System.Drawing.RectangleF rect = ReadRectangle(contentData, ref offset, dataSize);
		GraphicsProvider.DrawPie2(pen, rect, startAngle, sweepAngle);
	}

	/// <summary>
	/// A count followed by that many rectangles, each made of four coordinates in the record's
	/// coordinate size. A compressed record with 2 rectangles therefore holds 8 Word-sized values.
	/// </summary>
	private void HandleDrawRectangles(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Pen pen = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Pen;

		if (pen == null)
		{
			return;
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.DWord;
		int numberOfRects = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		dataSize = GetCoordinateSize(flags);
		System.Drawing.RectangleF[] rects = new System.Drawing.RectangleF[numberOfRects];

		for (int i = 0; i < numberOfRects; i++)
		{
			rects[i] = ReadRectangle(contentData, ref offset, dataSize);
		}

		GraphicsProvider.DrawRectangles(pen, rects);
	}

	/// <summary>
	/// Draws an EMF+ string. The font index comes from the flags. The payload holds the brush (an
	/// inline color or an index), the string-format index, the character count, the layout
	/// rectangle as floats, then UTF-16 text. The font may be swapped for a cached or fallback
	/// font, and Devanagari text is filled as outlines.
	/// </summary>
	private void HandleDrawString(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		bool isComplexScript = false;
		bool wasHatch;
		System.Drawing.Font font = ObjectsTable.GetFont(GetObjectIndex(flags));
		// wasHatch is true exactly when this brush was built from an inline color, so only that
		// locally created brush is disposed at the end.
		System.Drawing.Brush brush = ProcessBrushType(contentData, ref offset, flags, out wasHatch);
		// Cleared before any font replacement; ReplaceWithCachedFont sets it back to true when it
		// swaps in a cached font.
		GraphicsProvider.SetFontSubstituted(false);

		int formatIndex = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		// A negative index means no format. An index whose object is not a StringFormat also gives
		// null.
		System.Drawing.StringFormat format = formatIndex >= 0 ? ObjectsTable.GetObject(formatIndex) as System.Drawing.StringFormat : null;

		int length = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		System.Drawing.RectangleF layoutRect = ReadRectangle(contentData, ref offset, dataSize);
		// length counts UTF-16 code units, so the text takes length*2 bytes; 5 characters use 10
		// bytes.
		char[] chars = System.Text.Encoding.Unicode.GetChars(contentData, offset, length * 2);
		string text = new string(chars);

		// For Unicode text, the font is checked against the characters. If it cannot render the
		// line, a right-to-left format goes straight to the fallback font. A font with the
		// substitute name tries a cached font by styled name, then by plain name, then the
		// fallback.
		if (PdfString.IsUnicode(text))
		{
			PdfFontBase pdfFont = new PdfTrueTypeFont(font);

			if (!pdfFont.GetLineInFont(text))
			{
				if (format != null && (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
				{
					ReplaceWithFallbackFont(ref font, ref layoutRect);
				}
				else if (font.Name.ToLower().Equals(PdfKnownString.SubstituteFontName))
				{
					string fontName = font.OriginalFontName.ToLowerInvariant();
					string styledFontName = fontName + GraphicsProvider.GetStyleSuffix(font.Style);

					if (!ReplaceWithCachedFont(styledFontName, ref font) && !ReplaceWithCachedFont(fontName, ref font))
					{
						ReplaceWithFallbackFont(ref font, ref layoutRect);
					}
				}
			}

			// isComplexScript is set only inside this Unicode branch.
			isComplexScript = ContainsDevanagari(text);
		}

		// Runs again for any font that still has the substitute name after the branch above,
		// including fonts for non-Unicode text.
		if (font.Name.ToLower().Equals(PdfKnownString.SubstituteFontName))
		{
			string fontName = font.OriginalFontName.ToLowerInvariant();
			string styledFontName = fontName + GraphicsProvider.GetStyleSuffix(font.Style);

			if (!ReplaceWithCachedFont(styledFontName, ref font) && !ReplaceWithCachedFont(fontName, ref font))
			{
				// A clone of the current font is kept, because AdjustBaseline and MeasureString
				// need its metrics after font is reassigned.
				System.Drawing.Font originalFont = font.Clone() as System.Drawing.Font;

				try
				{
					font = new System.Drawing.Font(PdfKnownString.FallbackFontName, font.Size, font.Style);
					AdjustBaseline(originalFont, font, ref layoutRect);
					System.Drawing.SizeF originalSize = MeasureString(text, originalFont, null);
					System.Drawing.SizeF newSize = MeasureString(text, font, null);

					// If the bold fallback text is more than 0.75 points wider than the original,
					// its size drops in 0.01 steps until the extra width is below 0.75. Example:
					// widths 50 and 51 differ by 1, so the font shrinks until the new width is
					// under 50.75.
					if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold && newSize.Width - originalSize.Width > 0.75)
					{
						float fontSize = font.Size;

						while (newSize.Width - originalSize.Width >= 0.75)
						{
							fontSize -= 0.01f;
							font = new System.Drawing.Font(font.Name, fontSize, font.Style);
							newSize = MeasureString(text, font, null);
						}
					}
				}
				finally
				{
					if (originalFont != null)
					{
						originalFont.Dispose();
					}
				}
			}
		}

		// Devanagari text is turned into glyph outlines with GraphicsPath.AddString and filled, so
		// the shapes drawn are the ones GDI+ lays out.
		if (isComplexScript)
		{
			System.Drawing.Drawing2D.GraphicsPath textPath = new System.Drawing.Drawing2D.GraphicsPath();
			textPath.AddString(text, font.FontFamily, (int) font.Style, font.Size, layoutRect, format);
			GraphicsProvider.FillPathWithBrush(brush, textPath);
			textPath.Dispose();
		}
		else if (format != null && font != null && IsValidRectangle(layoutRect))
		{
			GraphicsProvider.DrawFormattedText(text, font, brush, layoutRect, format);
		}
		else if (font != null && IsValidRectangle(layoutRect))
		{
			// A zero-size layout with the substitute font grows in 0.5 steps until the PDF font's
			// measured height reaches the GDI+ height minus padding. Example: GDI+ height 20 and
			// font.Height 18 give padding 2 and a target of 18. A PDF height of 16 makes the font
			// grow until that height is at least 18.
			if (layoutRect.Width == 0f && layoutRect.Height == 0f && font.Name.ToLower().Equals(PdfKnownString.SubstituteFontName))
			{
				using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
				{
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
					{
						System.Drawing.SizeF measuredSize = graphics.MeasureString(text, font);
						System.Drawing.SizeF pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						float padding = measuredSize.Height - font.Height;

						while (measuredSize.Height - padding > pdfSize.Height)
						{
							float fontSize = font.Size + 0.5f;
							font = new System.Drawing.Font(font.Name, fontSize, font.Style);
							pdfSize = new PdfTrueTypeFont(font).MeasureString(text);
						}
					}
				}
			}

			GraphicsProvider.DrawText(text, font, brush, layoutRect);
		}

		if (wasHatch)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Looks up key in the provider's font cache. On a hit, font becomes a new font from the first
	/// family of the cached private collection with the same size and style, and the text is
	/// flagged as substituted. An empty cache or a miss returns false and leaves font unchanged.
	/// </summary>
	private bool ReplaceWithCachedFont(string key, ref System.Drawing.Font font)
	{
		if (GraphicsProvider.GetFontCache().Count <= 0 || !GraphicsProvider.GetFontCache().ContainsKey(key))
		{
			return false;
		}

		FontCacheEntry entry = GraphicsProvider.GetFontCache()[key];
		System.Drawing.Text.PrivateFontCollection collection = entry.GetFontCollection();
		font = new System.Drawing.Font(collection.Families[0], font.Size, font.Style);
		GraphicsProvider.SetFontSubstituted(true);
		return true;
	}

	/// <summary>
	/// Swaps font for the fallback family at the same size and style and shifts layoutRect so the
	/// baselines line up. The clone keeps the old metrics available to AdjustBaseline.
	/// </summary>
	private void ReplaceWithFallbackFont(ref System.Drawing.Font font, ref System.Drawing.RectangleF layoutRect)
	{
		System.Drawing.Font originalFont = font.Clone() as System.Drawing.Font;
		font = new System.Drawing.Font(PdfKnownString.FallbackFontName, font.Size, font.Style);
		AdjustBaseline(originalFont, font, ref layoutRect);
		originalFont.Dispose();
	}

	/// <summary>
	/// Measures text in points on a 1x1 bitmap at 96 dpi. It uses one character range over the
	/// whole string and an effectively unbounded layout rectangle, so nothing wraps. Null or empty
	/// text gives SizeF.Empty. A format passed in keeps the measurable ranges set here, and only a
	/// format created here is disposed.
	/// </summary>
	internal System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.StringFormat format)
	{
		if (text == null || text.Length == 0)
		{
			return System.Drawing.SizeF.Empty;
		}

		bool disposeFormat = false;
		System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, text.Length) };
		System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);

		if (format == null)
		{
			disposeFormat = true;
			format = CreateMeasureFormat();
		}

		format.SetMeasurableCharacterRanges(ranges);

		using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
		{
			bitmap.SetResolution(96f, 96f);

			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
				System.Drawing.Region[] regions = graphics.MeasureCharacterRanges(text, font, new System.Drawing.RectangleF(0, 0, int.MaxValue, int.MaxValue), format);
				bounds = regions[0].GetBounds(graphics);
				// Adds the leading X offset twice, once for each side; bounds X 1.5 and width 40
				// give a width of 43.
				bounds.Width += 2f * bounds.X;
				regions[0].Dispose();
			}
		}

		if (disposeFormat)
		{
			format.Dispose();
			format = null;
		}

		return bounds.Size;
	}

	/// <summary>
	/// GenericTypographic with trailing spaces counted and clipping off, so the measured width
	/// covers the whole string, including spaces at its end.
	/// </summary>
	private System.Drawing.StringFormat CreateMeasureFormat()
	{
		System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
		format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
		format.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
		format.Trimming = System.Drawing.StringTrimming.Word;
		return format;
	}

	/// <summary>
	/// Moves the layout rectangle by the difference between the ascents of the old and new fonts,
	/// each taken as Height times Ascent/Size. Example: 12 x 0.8 = 9.6 for the original and 12 x
	/// 0.75 = 9 for the replacement add 0.6 to Y.
	/// </summary>
	private void AdjustBaseline(System.Drawing.Font originalFont, System.Drawing.Font newFont, ref System.Drawing.RectangleF layoutRect)
	{
		PdfFontBase original = new PdfTrueTypeFont(originalFont);
		PdfFontBase replacement = new PdfTrueTypeFont(newFont);
		layoutRect.Y += original.Height * (original.Metrics.Ascent / original.Metrics.Size) - replacement.Height * (replacement.Metrics.Ascent / replacement.Metrics.Size);
	}

	/// <summary>
	/// Draws an EMF+ driver string one glyph at a time. The font index comes from the flags. The
	/// payload holds the brush, two skipped DWords, a glyph count, the glyphs as UTF-16 units, and
	/// one float position per glyph. Each glyph is drawn in a zero-size rectangle placed
	/// font.SizeInPoints above its recorded position.
	/// </summary>
	private void HandleDrawDriverString(byte[] contentData, int flags)
	{
		System.Drawing.Font font = ObjectsTable.GetFont(GetObjectIndex(flags));
		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		bool wasHatch;
		System.Drawing.Brush brush = ProcessBrushType(contentData, ref offset, flags, out wasHatch);
		offset += WmfStructureSizes.DWord * 2;
		int glyphCount = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		char[] glyphs = System.Text.Encoding.Unicode.GetChars(contentData, offset, glyphCount * 2);
		offset += glyphCount * 2;

		foreach (char glyph in glyphs)
		{
			System.Drawing.PointF position = ReadPointF(contentData, ref offset, dataSize);
			System.Drawing.RectangleF rect = new System.Drawing.RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			GraphicsProvider.DrawText(glyph.ToString(), font, brush, rect);
		}

		if (wasHatch)
		{
			brush.Dispose();
			brush = null;
		}
	}

	/// <summary>
	/// Takes the container stored under the payload's index out of the table and restores it.
	/// Nothing happens while nested, as in HandleBeginContainer.
	/// </summary>
	private void HandleEndContainer(byte[] contentData)
	{
		if (GraphicsProvider.IsNested())
		{
			return;
		}

		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int index = System.BitConverter.ToInt32(contentData, 0);
		System.Drawing.Drawing2D.GraphicsContainer container = ObjectsTable.TakeObject(index) as System.Drawing.Drawing2D.GraphicsContainer;
		GraphicsProvider.RestoreContainer(container);
	}

	/// <summary>
	/// The fill mode comes from the shared 0x2000 flag bit. The payload holds the brush, the
	/// tension as a float, the point count and the points, which FillPolygon fills using the
	/// tension.
	/// </summary>
	private void HandleFillClosedCurve(byte[] contentData, int flags)
	{
		System.Drawing.Drawing2D.FillMode fillMode = IsFillModeSet(flags);
		int offset = 0;
		System.Drawing.Brush brush = ReadBrush(contentData, ref offset, flags);
		float tension = ReadSingle(contentData, offset, WmfStructureSizes.Float);
		offset += WmfStructureSizes.Float;
		int numberOfPoints = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		int dataSize = GetCoordinateSize(flags);
		System.Drawing.PointF[] points = ReadPointFArray(contentData, ref offset, numberOfPoints, dataSize);
		GraphicsProvider.FillPolygon(brush, points, fillMode, tension);
	}

	private void HandleFillEllipse(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		System.Drawing.Brush brush = ReadBrush(contentData, ref offset, flags);
		int dataSize = GetCoordinateSize(flags);
		System.Drawing.RectangleF rect = ReadRectangle(contentData, ref offset, dataSize);
		GraphicsProvider.FillEllipse(brush, rect);
	}

	private void HandleFillPath(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		// The path index comes from the flags and the brush from the payload; nothing is filled if
		// the index does not hold a GraphicsPath.
		System.Drawing.Drawing2D.GraphicsPath path = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Drawing2D.GraphicsPath;
		int offset = 0;
		System.Drawing.Brush brush = ReadBrush(contentData, ref offset, flags);

		if (path == null)
		{
			return;
		}

		GraphicsProvider.FillPathWithBrush(brush, path);
	}

	/// <summary>
	/// Same layout as the pie outline record, except the brush comes first. The rectangle is passed
	/// to DrawPie3 as separate components.
	/// </summary>
	private void HandleFillPie(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		System.Drawing.Brush brush = ReadBrush(contentData, ref offset, flags);
		int dataSize = WmfStructureSizes.Float;
		float startAngle = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float sweepAngle = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		dataSize = GetCoordinateSize(flags);
		System.Drawing.RectangleF rect = ReadRectangle(contentData, ref offset, dataSize);
		GraphicsProvider.DrawPie3(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// Brush, point count, then the points in the record's coordinate size, drawn with DrawPolygon3
	/// using the brush.
	/// </summary>
	private void HandleFillPolygon(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		System.Drawing.Brush brush = ReadBrush(contentData, ref offset, flags);
		int dataSize = WmfStructureSizes.DWord;
		int numberOfPoints = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		dataSize = GetCoordinateSize(flags);
		System.Drawing.PointF[] points = ReadPointFArray(contentData, ref offset, numberOfPoints, dataSize);
		GraphicsProvider.DrawPolygon3(brush, points);
	}

	private void HandleFillRectangles(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		System.Drawing.Brush brush = ReadBrush(contentData, ref offset, flags);
		int dataSize = WmfStructureSizes.DWord;
		int numberOfRects = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		dataSize = GetCoordinateSize(flags);
		System.Drawing.RectangleF[] rects = new System.Drawing.RectangleF[numberOfRects];

		for (int i = 0; i < numberOfRects; i++)
		{
			rects[i] = ReadRectangle(contentData, ref offset, dataSize);
		}

		// While fillOnWhite is still set, a FillRects whose brush is not a SolidBrush, or has R, G
		// or B equal to 255, clears the flag and is dropped. A first fill in (255,255,255) or
		// (255,0,0) is therefore not drawn. Once the flag is cleared, every later FillRects is
		// drawn.
		if (fillOnWhite)
		{
			System.Drawing.SolidBrush solidBrush = brush as System.Drawing.SolidBrush;

			if (solidBrush == null || solidBrush.Color.R == 255 || solidBrush.Color.G == 255 || solidBrush.Color.B == 255)
			{
				fillOnWhite = false;
				return;
			}
		}

		GraphicsProvider.DrawRectangles(brush, rects);
	}

	/// <summary>
	/// The brush comes from the payload and the region from the index in the flags; a missing
	/// region skips the fill.
	/// </summary>
	private void HandleFillRegion(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		System.Drawing.Brush brush = ReadBrush(contentData, ref offset, flags);
		System.Drawing.Region region = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Region;

		if (region == null)
		{
			return;
		}

		GraphicsProvider.FillRegion(brush, region);
	}

	/// <summary>
	/// Six floats form the matrix, and the 0x2000 flag bit chooses Append over Prepend.
	/// </summary>
	private void HandleMultiplyWorldTransform(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		System.Drawing.Drawing2D.Matrix transformMatrix = ReadTransformMatrix(contentData, ref offset, dataSize);
		System.Drawing.Drawing2D.MatrixOrder order = GetMatrixOrder(flags);
		GraphicsProvider.MultiplyTransform2(transformMatrix, order);
	}

	/// <summary>
	/// Decodes one object definition into a GDI+ object and adds it to the table under the index in
	/// the flags. Example: flags 0x0305 give object type bits 0x0300 and index 5. Unknown types,
	/// and decoders that return null, store nothing.
	/// </summary>
	private void HandleObject(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		ObjectType objectType = (ObjectType) (flags & ObjectTypeMask);
		int objectIndex = GetObjectIndex(flags);
		int offset = 0;

		object obj = null;

		switch (objectType)
		{
			case ObjectType.Brush:
				obj = ReadBrush(contentData, ref offset);
				break;
			case ObjectType.Pen:
				obj = HandleCreatePen(contentData, ref offset);
				break;
			case ObjectType.Path:
				obj = ReadPathObject(contentData, ref offset);
				break;
			case ObjectType.Region:
				obj = ReadRegion(contentData, ref offset);
				break;
			case ObjectType.Image:
				obj = HandleCreateImage(contentData, ref offset);
				break;
			case ObjectType.Font:
				obj = ReadFont(contentData, ref offset);
				break;
			case ObjectType.StringFormat:
				obj = ReadStringFormat(contentData, ref offset);
				break;
		}

		if (obj != null)
		{
			ObjectsTable.AddObject(objectIndex, obj);
		}
	}

	/// <summary>
	/// Moves the current clip by two float offsets.
	/// </summary>
	private void HandleOffsetClip(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		float dx = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float dy = ReadSingle(contentData, offset, dataSize);
		GraphicsProvider.TranslateClip2(dx, dy);
	}

	private void HandleResetClip(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		GraphicsProvider.ResetClip2();
	}

	private void HandleResetWorldTransform(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		GraphicsProvider.ResetTransform2();
	}

	/// <summary>
	/// Takes the GraphicsState that HandleSave stored under the same index out of the table and
	/// restores it.
	/// </summary>
	private void HandleRestore(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int index = System.BitConverter.ToInt32(contentData, 0);
		System.Drawing.Drawing2D.GraphicsState state = ObjectsTable.TakeObject(index) as System.Drawing.Drawing2D.GraphicsState;
		GraphicsProvider.Restore2(state);
	}

	/// <summary>
	/// The angle is a float, and the flag bit picks the matrix order.
	/// </summary>
	private void HandleRotateWorldTransform(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		float angle = ReadSingle(contentData, 0, WmfStructureSizes.Float);
		System.Drawing.Drawing2D.MatrixOrder order = GetMatrixOrder(flags);
		GraphicsProvider.RotateTransform2(angle, order);
	}

	/// <summary>
	/// Saves the provider's state and keeps it under the payload's index until a Restore record
	/// with that index.
	/// </summary>
	private void HandleSave(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int index = System.BitConverter.ToInt32(contentData, 0);
		ObjectsTable.StoreObject(index, GraphicsProvider.SaveState());
	}

	private void HandleScaleWorldTransform(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		float sx = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float sy = ReadSingle(contentData, offset, dataSize);
		System.Drawing.Drawing2D.MatrixOrder order = GetMatrixOrder(flags);

		GraphicsProvider.ScaleTransform2(sx, sy, order);
	}

	/// <summary>
	/// Checks only that the payload exists; no mode is applied.
	/// </summary>
	private void HandleSetAntiAliasMode(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}
	}

	/// <summary>
	/// The combine mode is bits 8 to 15 of the flags and the path index is bits 0 to 7. The using
	/// block disposes the table's path after the clip is set and accepts a null path.
	/// </summary>
	private void HandleSetClipPath(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Drawing2D.CombineMode combineMode = GetCombineMode(flags);
		System.Drawing.Drawing2D.GraphicsPath clipPath = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Drawing2D.GraphicsPath;

		using (clipPath)
		{
			if (clipPath != null)
			{
				GraphicsProvider.SetClipPath(clipPath, combineMode);
			}
		}
	}

	/// <summary>
	/// A rectangle of four floats, combined with the current clip using the mode in bits 8 to 15 of
	/// the flags; flags 0x0100 give mode value 1.
	/// </summary>
	private void HandleSetClipRect(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		System.Drawing.RectangleF rect = ReadRectangle(contentData, ref offset, dataSize);
		System.Drawing.Drawing2D.CombineMode combineMode = GetCombineMode(flags);

		GraphicsProvider.SetClipRect(rect, combineMode);
	}

	/// <summary>
	/// A null region, or one that is empty when tested against the table's Graphics, is ignored.
	/// </summary>
	private void HandleSetClipRegion(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Drawing2D.CombineMode mode = GetCombineMode(flags);
		System.Drawing.Region region = ObjectsTable.GetObject(GetObjectIndex(flags)) as System.Drawing.Region;

		if (region == null || region.IsEmpty(ObjectsTable.GetGraphics()))
		{
			return;
		}

		GraphicsProvider.SetClipRegion(region, mode);
	}

	/// <summary>
	/// The page unit comes from the flags and the scale from the first float. World leaves the page
	/// transform untouched, Point is kept, and every other unit becomes Pixel. The page scale is
	/// the provider's DPI times the recorded scale, so DPI 96 and scale 0.5 give 48.
	/// </summary>
	private void HandleSetPageTransform(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.GraphicsUnit pageUnit = (System.Drawing.GraphicsUnit) flags;
		float scale = System.BitConverter.ToSingle(contentData, 0);

		if (pageUnit == System.Drawing.GraphicsUnit.World)
		{
			return;
		}

		GraphicsProvider.SetPageUnit(pageUnit == System.Drawing.GraphicsUnit.Point ? pageUnit : System.Drawing.GraphicsUnit.Pixel);
		GraphicsProvider.SetPageScale(GraphicsProvider.GetDpi() * scale);
	}

	/// <summary>
	/// Two DWord coordinates, passed on as an integer origin.
	/// </summary>
	private void HandleSetRenderingOrigin(byte[] contentData)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.DWord;
		int x = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		int y = System.BitConverter.ToInt32(contentData, offset);
		GraphicsProvider.SetRenderingOrigin(new System.Drawing.Point(x, y));
	}

	/// <summary>
	/// The flags value is used directly as a TextRenderingHint and set on the provider's native
	/// Graphics.
	/// </summary>
	private void HandleSetTextRenderingHint(int flags)
	{
		System.Drawing.Text.TextRenderingHint hint = (System.Drawing.Text.TextRenderingHint) flags;
		GraphicsProvider.GetNativeGraphics().TextRenderingHint = hint;
	}

	/// <summary>
	/// No null check here. A null payload throws inside ReadTransformMatrix, and the dispatcher's
	/// catch absorbs the exception.
	/// </summary>
	private void HandleSetWorldTransform(byte[] contentData)
	{
		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		System.Drawing.Drawing2D.Matrix transformMatrix = ReadTransformMatrix(contentData, ref offset, dataSize);
		GraphicsProvider.SetWorldTransform(transformMatrix);
	}

	/// <summary>
	/// dx and dy are floats, and the flag bit picks the matrix order.
	/// </summary>
	private void HandleTranslateWorldTransform(byte[] contentData, int flags)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int offset = 0;
		int dataSize = WmfStructureSizes.Float;
		float dx = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float dy = ReadSingle(contentData, offset, dataSize);
		System.Drawing.Drawing2D.MatrixOrder order = GetMatrixOrder(flags);
		GraphicsProvider.TranslateTransform2(dx, dy, order);
	}

	/// <summary>
	/// Decodes a pen object in this order: version, a skipped DWord, the optional-data flags,
	/// another skipped DWord, and the width. Then come the optional fields whose flags are set, in
	/// a fixed order, and finally the pen's brush. The checks must stay in the order of the data,
	/// because each field advances the shared offset.
	/// </summary>
	private System.Drawing.Pen HandleCreatePen(byte[] contentData, ref int offset)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		// Cleared for every pen without being disposed, so mPath only ever describes the custom
		// end cap of the latest pen decoded.
		mPath = null;
		System.Drawing.Pen pen = null;
		int version = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		offset += WmfStructureSizes.DWord;
		int floatSize = WmfStructureSizes.Float;
		PenFlags penFlags = (PenFlags) System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		offset += WmfStructureSizes.DWord;
		float width = ReadSingle(contentData, offset, floatSize);
		offset += floatSize;
		pen = new System.Drawing.Pen(System.Drawing.Color.Empty, width);

		if ((penFlags & PenFlags.Transform) != 0)
		{
			// When a transform is present, it comes directly after the width.
			pen.Transform = ReadTransformMatrix(contentData, ref offset, WmfStructureSizes.Float);
		}

		if ((penFlags & PenFlags.StartCap) != 0)
		{
			pen.StartCap = (System.Drawing.Drawing2D.LineCap) System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
		}

		if ((penFlags & PenFlags.EndCap) != 0)
		{
			pen.EndCap = (System.Drawing.Drawing2D.LineCap) System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
		}

		if ((penFlags & PenFlags.LineJoin) != 0)
		{
			pen.LineJoin = (System.Drawing.Drawing2D.LineJoin) System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
		}

		if ((penFlags & PenFlags.MiterLimit) != 0)
		{
			pen.MiterLimit = System.BitConverter.ToSingle(contentData, offset);
			offset += WmfStructureSizes.Float;
		}

		if ((penFlags & PenFlags.DashStyle) != 0)
		{
			pen.DashStyle = (System.Drawing.Drawing2D.DashStyle) System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
		}

		if ((penFlags & PenFlags.DashCap) != 0)
		{
			pen.DashCap = (System.Drawing.Drawing2D.DashCap) System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
		}

		if ((penFlags & PenFlags.DashOffset) != 0)
		{
			pen.DashOffset = System.BitConverter.ToSingle(contentData, offset);
			offset += WmfStructureSizes.Float;
		}

		if ((penFlags & PenFlags.DashPattern) != 0)
		{
			// The dash pattern and the compound array are float lists prefixed with a count.
			pen.DashPattern = ReadFloatArray(contentData, ref offset, WmfStructureSizes.Float);
		}

		if ((penFlags & PenFlags.Alignment) != 0)
		{
			pen.Alignment = (System.Drawing.Drawing2D.PenAlignment) System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
		}

		if ((penFlags & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = ReadFloatArray(contentData, ref offset, WmfStructureSizes.Float);
		}

		// A custom start cap is skipped by its byte length, and no cap is applied.
		if ((penFlags & PenFlags.CustomStartCap) != 0)
		{
			int customCapSize = System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
			offset += customCapSize;
		}

		// For a custom end cap, four DWords are skipped and the next one is read as the line cap.
		// The offset then moves one DWord at a time until a value equals the pen's version, which
		// marks where the cap path data starts. The cap path's coordinates are read using the
		// compressed bit of the pen flags.
		if ((penFlags & PenFlags.CustomEndCap) != 0)
		{
			offset += WmfStructureSizes.DWord * 4;
			System.Drawing.Drawing2D.LineCap endCap = (System.Drawing.Drawing2D.LineCap) System.BitConverter.ToInt32(contentData, offset);
			int marker;

			do
			{
				offset += WmfStructureSizes.DWord;
				marker = System.BitConverter.ToInt32(contentData, offset);
			}
			while (marker != version);

			System.Drawing.Drawing2D.GraphicsPath capPath = HandleCreatePath(contentData, ref offset, (int) penFlags);
			// A copy built from the points and types is kept for HandleDrawCurve.
			mPath = new System.Drawing.Drawing2D.GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}

		// The brush follows all of the optional data.
		pen.Brush = ReadBrush(contentData, ref offset);
		return pen;
	}

	/// <summary>
	/// Reads a point count and the points, with a skipped DWord before the count and another after
	/// it, then one type byte per point. Unlike ReadPathObject, it skips no padding after the type
	/// bytes.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath HandleCreatePath(byte[] contentData, ref int offset, int flags)
	{
		System.Drawing.Drawing2D.GraphicsPath gp = null;
		System.Drawing.PointF[] pathPoints = null;

		offset += WmfStructureSizes.DWord;
		int numberOfCurvePoints = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		pathPoints = ReadPointFArray(contentData, ref offset, numberOfCurvePoints, GetCoordinateSize(flags));

		byte[] pathTypes = new byte[numberOfCurvePoints];
		System.Array.Copy(contentData, offset, pathTypes, 0, numberOfCurvePoints);

		gp = new System.Drawing.Drawing2D.GraphicsPath(pathPoints, pathTypes);
		offset += numberOfCurvePoints;
		return gp;
	}

	/// <summary>
	/// Decodes an image object after one skipped DWord. Type 0 gives null. A bitmap is either raw
	/// pixels copied into a new Bitmap or encoded data loaded from the rest of the record. A
	/// metafile is loaded from a block prefixed with its length.
	/// </summary>
	private System.Drawing.Image HandleCreateImage(byte[] contentData, ref int offset)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		offset += WmfStructureSizes.DWord;
		int dwordSize = WmfStructureSizes.DWord;
		System.Drawing.Image objectImage = null;
		int signature = System.BitConverter.ToInt32(contentData, offset);
		offset += dwordSize;
		ObjectImageFormat imageFormat = (ObjectImageFormat) signature;

		if ((int) imageFormat == 0)
		{
			return objectImage;
		}

		bool isRawBitmap = false;
		int size = 0;

		if (imageFormat == ObjectImageFormat.Bitmap)
		{
			int width = System.BitConverter.ToInt32(contentData, offset);
			offset += dwordSize;
			int height = System.BitConverter.ToInt32(contentData, offset);
			offset += dwordSize;
			int stride = System.BitConverter.ToInt32(contentData, offset);
			offset += dwordSize;
			System.Drawing.Imaging.PixelFormat pixelFormat = (System.Drawing.Imaging.PixelFormat) System.BitConverter.ToInt32(contentData, offset);
			offset += dwordSize;
			// A raw bitmap needs non-zero width, height and stride; otherwise the remaining bytes
			// are treated as encoded image data.
			isRawBitmap = width != 0 && height != 0 && stride != 0;
			offset += WmfStructureSizes.DWord;

			if (isRawBitmap)
			{
				// Example: width 4, height 2 and stride 16 copy 32 bytes.
				size = stride * height;
				byte[] objectBitmapImage = new byte[size];
				System.Array.Copy(contentData, offset, objectBitmapImage, 0, size);
				System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height, pixelFormat);
				System.Drawing.Imaging.BitmapData bmpd = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, pixelFormat);
				bool copied = false;

				try
				{
					long bufferSize = (long) bmpd.Stride * height;

					// Before copying into unmanaged memory, this rejects a negative size, a locked
					// stride that is not positive, and data larger than the locked buffer. On
					// rejection the bitmap is unlocked and disposed, and the exception propagates.
					if (size < 0 || bmpd.Stride <= 0 || size > bufferSize)
					{
						throw new System.ArgumentException(PdfKnownString.NoMessage);
					}

					System.IntPtr ptrFirstPixel = bmpd.Scan0;
					System.Runtime.InteropServices.Marshal.Copy(objectBitmapImage, 0, ptrFirstPixel, size);
					copied = true;
				}
				finally
				{
					bitmap.UnlockBits(bmpd);

					if (!copied)
					{
						bitmap.Dispose();
					}
				}

				objectImage = bitmap;
			}
			else
			{
				size = contentData.Length - offset;
			}
		}
		else if (imageFormat == ObjectImageFormat.Metafile)
		{
			// Skips one DWord, then reads the length of the metafile data.
			offset += WmfStructureSizes.DWord;
			size = System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
		}

		// For any other non-zero type, size stays 0.
		if (isRawBitmap)
		{
			return objectImage;
		}

		// The stream is not disposed here, since an image created with Image.FromStream needs its
		// stream for as long as the image lives.
		System.IO.Stream imageStream = new System.IO.MemoryStream(contentData, offset, size);
		objectImage = System.Drawing.Image.FromStream(imageStream);

		return objectImage;
	}

	/// <summary>
	/// Reads a path object: a skipped version DWord, the point count, the path flags (fill mode and
	/// compression bit), the points, and one type byte per point, padded to the next multiple of 4.
	/// Example: 5 points take 5 type bytes plus 3 padding bytes. A count of 0 gives an empty path.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath ReadPathObject(byte[] contentData, ref int offset)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		offset += WmfStructureSizes.DWord;
		System.Drawing.Drawing2D.GraphicsPath gp = null;
		int numberOfCurvePoints = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		int pathFlags = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		System.Drawing.Drawing2D.FillMode fillMode = IsFillModeSet(pathFlags);

		if (numberOfCurvePoints > 0)
		{
			int coordinateSize = GetCoordinateSize(pathFlags);
			System.Drawing.PointF[] pathPoints = ReadPointFArray(contentData, ref offset, numberOfCurvePoints, coordinateSize);
			byte[] pathTypes = new byte[numberOfCurvePoints];
			System.Array.Copy(contentData, offset, pathTypes, 0, numberOfCurvePoints);
			gp = new System.Drawing.Drawing2D.GraphicsPath(pathPoints, pathTypes);
			offset += numberOfCurvePoints;

			int remainder = numberOfCurvePoints % 4;

			if (remainder > 0)
			{
				offset += 4 - remainder;
			}
		}
		else
		{
			gp = new System.Drawing.Drawing2D.GraphicsPath();
		}

		gp.FillMode = fillMode;

		return gp;
	}

	/// <summary>
	/// Builds a region from a node tree laid out as a node count, the combine modes, then the
	/// region nodes. Half the count gives the number of modes, which are stored in reverse. The
	/// first node starts the region, each later node is merged using the next stored mode, and
	/// reading stops early at the end of the data.
	/// </summary>
	private System.Drawing.Region ReadRegion(byte[] contentData, ref int offset)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Region region = null;
		offset += WmfStructureSizes.DWord;
		int dataSize = WmfStructureSizes.DWord;
		int numberOfNodes = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		numberOfNodes /= 2;
		System.Drawing.Drawing2D.CombineMode[] combineModes = new System.Drawing.Drawing2D.CombineMode[numberOfNodes];

		for (int i = 0; i < numberOfNodes; i++)
		{
			System.Drawing.Drawing2D.CombineMode mode = (System.Drawing.Drawing2D.CombineMode) System.BitConverter.ToInt32(contentData, offset);
			offset += dataSize;
			// Example: a count of 4 reads two modes m0 and m1 and stores them as [m1, m0], so the
			// second node is merged with m1 and the third with m0.
			combineModes[combineModes.Length - 1 - i] = mode;
		}

		// The first node is read unconditionally; if its type is unknown it is null, and the first
		// merge throws.
		region = HandleCreateRegion(contentData, ref offset, dataSize);

		if (offset >= contentData.Length || combineModes.Length <= 0)
		{
			return region;
		}

		for (int j = 0; j < combineModes.Length; j++)
		{
			if (offset >= contentData.Length)
			{
				break;
			}

			System.Drawing.Region newRegion = HandleCreateRegion(contentData, ref offset, dataSize);
			region = HandleCombineRegions(region, newRegion, combineModes[j]);
		}

		return region;
	}

	/// <summary>
	/// Reads a font object: skipped version, em size, unit, style, a skipped DWord, the name length
	/// in UTF-16 units, and the name.
	/// </summary>
	private System.Drawing.Font ReadFont(byte[] contentData, ref int offset)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		offset += WmfStructureSizes.DWord;

		int size = WmfStructureSizes.Float;
		float emSize = ReadSingle(contentData, offset, size);
		offset += size;
		// The em size is divided by the provider's DPI before the font is built; 24 at 96 DPI
		// becomes 0.25.
		emSize = emSize / GraphicsProvider.GetDpi();

		int guMetric = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		System.Drawing.GraphicsUnit gMetricUnit = (System.Drawing.GraphicsUnit) guMetric;

		int flags = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		System.Drawing.FontStyle fontStyle = (System.Drawing.FontStyle) flags;

		offset += WmfStructureSizes.DWord;

		int faceNameArrayLenght = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		// The length is in characters, so the byte count is doubled: 8 characters take 16 bytes.
		int numOfBytes = faceNameArrayLenght << 1;
		char[] fontName = System.Text.Encoding.Unicode.GetChars(contentData, offset, numOfBytes);
		offset += numOfBytes;
		string str = new string(fontName);

		return (new System.Drawing.Font(str, emSize, fontStyle, gMetricUnit));
	}

	/// <summary>
	/// Reads a string-format object in a fixed field order: skipped version, flags, a skipped
	/// DWord, the two alignments, digit substitution, first tab offset, hotkey prefix, 12 skipped
	/// bytes, trimming, the tab-stop and range counts, then the tab stops and the range pairs.
	/// </summary>
	private System.Drawing.StringFormat ReadStringFormat(byte[] contentData, ref int offset)
	{
		System.Drawing.StringFormat format = null;

		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		offset += WmfStructureSizes.DWord;
		int dataItemSize = WmfStructureSizes.DWord;
		int formatFlags = System.BitConverter.ToInt32(contentData, offset);
		offset += dataItemSize;
		int hotkeyPrefix;
		System.Drawing.StringFormatFlags sFormatflags = (System.Drawing.StringFormatFlags) formatFlags;
		format = new System.Drawing.StringFormat(sFormatflags);
		offset += dataItemSize;

		int horAlign = System.BitConverter.ToInt32(contentData, offset);
		offset += dataItemSize;
		System.Drawing.StringAlignment sAlign = (System.Drawing.StringAlignment) horAlign;
		format.Alignment = sAlign;

		int verAlign = System.BitConverter.ToInt32(contentData, offset);
		offset += dataItemSize;
		System.Drawing.StringAlignment sLineAlign = (System.Drawing.StringAlignment) verAlign;
		format.LineAlignment = sLineAlign;

		int DigitSubstitudeMethod = System.BitConverter.ToInt32(contentData, offset);
		offset += dataItemSize;
		System.Drawing.StringDigitSubstitute sDigitSubstitudeMethod = (System.Drawing.StringDigitSubstitute) DigitSubstitudeMethod;

		// Only the low 16 bits are used as the substitution language.
		int DigitSubstitudeLanguage = System.BitConverter.ToInt32(contentData, offset) & 0xffff;
		offset += dataItemSize;
		format.SetDigitSubstitution(DigitSubstitudeLanguage, sDigitSubstitudeMethod);

		float firstTablStop = System.BitConverter.ToSingle(contentData, offset);
		offset += WmfStructureSizes.Float;

		hotkeyPrefix = System.BitConverter.ToInt32(contentData, offset);
		offset += dataItemSize;
		System.Drawing.Text.HotkeyPrefix preFix = (System.Drawing.Text.HotkeyPrefix) hotkeyPrefix;
		format.HotkeyPrefix = preFix;

		offset += 12;

		int trimming = System.BitConverter.ToInt32(contentData, offset);
		offset += dataItemSize;
		System.Drawing.StringTrimming sTrimming = (System.Drawing.StringTrimming) trimming;
		format.Trimming = sTrimming;

		int numberOfTabStops = System.BitConverter.ToInt32(contentData, offset);
		offset += dataItemSize;

		int numberOfRanges = System.BitConverter.ToInt32(contentData, offset);
		offset += dataItemSize;

		// Tab stop list.
		if (numberOfTabStops > 0)
		{
			float[] tabStops = new float[numberOfTabStops];
			int i = 0;
			while (i < numberOfTabStops)
			{
				tabStops[i] = System.BitConverter.ToSingle(contentData, offset);
				offset += WmfStructureSizes.Float;
				++i;
			}

			format.SetTabStops(firstTablStop, tabStops);
		}

		// Measurable character ranges.
		if (numberOfRanges > 0)
		{
			System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[numberOfRanges];
			int j = 0;
			while (j < numberOfRanges)
			{
				int first = System.BitConverter.ToInt32(contentData, offset);
				offset += WmfStructureSizes.DWord;
				int last = System.BitConverter.ToInt32(contentData, offset);
				offset += WmfStructureSizes.DWord;
				// Ranges are stored as first and last positions and converted to start and length;
				// first 2 and last 7 give CharacterRange(2, 5).
				ranges[j] = new System.Drawing.CharacterRange(first, last - first);
				++j;
			}

			format.SetMeasurableCharacterRanges(ranges);
		}

		return format;
	}

	/// <summary>
	/// Reads a brush object: skips one DWord, reads the brush type and decodes the matching body.
	/// An unknown type returns null.
	/// </summary>
	private System.Drawing.Brush ReadBrush(byte[] contentData, ref int offset)
	{
		offset += WmfStructureSizes.DWord;
		int type = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		System.Drawing.Brush brush = null;

		BrushType brushType = (BrushType) type;

		System.Drawing.Color brushColor;
		switch (brushType)
		{
			case BrushType.SolidBrush:
				brushColor = ReadColor(contentData, ref offset);
				brush = new System.Drawing.SolidBrush(brushColor);
				break;
			case BrushType.HatchBrush:
				brush = ReadHatchBrush(contentData, ref offset);
				break;
			case BrushType.TextureBrush:
				brush = ReadTextureBrush(contentData, ref offset);
				break;
			case BrushType.PathGradientBrush:
				brush = ReadPathGradientBrush(contentData, ref offset);
				break;
			case BrushType.LienarGradientBrush:
				brush = ReadLinearBrush(contentData, ref offset);
				break;
		}

		return brush;
	}

	/// <summary>
	/// The hatch style, followed by the foreground and background colors.
	/// </summary>
	private System.Drawing.Brush ReadHatchBrush(byte[] contentData, ref int offset)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int dataItemSize = WmfStructureSizes.DWord;
		int hatchStyle = System.BitConverter.ToInt32(contentData, offset);
		offset += dataItemSize;
		System.Drawing.Drawing2D.HatchStyle style = (System.Drawing.Drawing2D.HatchStyle) hatchStyle;
		System.Drawing.Color brushColor1 = ReadColor(contentData, ref offset);
		System.Drawing.Color brushColor2 = ReadColor(contentData, ref offset);
		System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(style, brushColor1, brushColor2);

		return brush;
	}

	/// <summary>
	/// Reads a linear gradient body: flags, wrap mode, the float rectangle and four colors.
	/// Optional data follows, chosen by flag bits 2 (transform), 8 (blend factors) and 4 (color
	/// blend, read only if bytes remain), and bit 128 turns on gamma correction. The gradient runs
	/// at angle 0 between the first two colors, and the optional parts must be read in this order.
	/// </summary>
	private System.Drawing.Brush ReadLinearBrush(byte[] contentData, ref int offset)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int numberOfColors = 4;
		GradientBrushFlags flags = ReadGradientBrushFlags(contentData, ref offset);
		System.Drawing.Drawing2D.WrapMode wrapMode = ReadWrap(contentData, ref offset);

		int size = WmfStructureSizes.Float;
		System.Drawing.RectangleF rect = ReadRectangle(contentData, ref offset, size);

		System.Drawing.Color[] presetColors = new System.Drawing.Color[numberOfColors];
		int i = 0;

		while (i < numberOfColors)
		{
			System.Drawing.Color lineColor = ReadColor(contentData, ref offset);
			presetColors[i] = lineColor;
			i++;
		}

		System.Drawing.Drawing2D.LinearGradientBrush brush = null;
		brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, presetColors[0], presetColors[1], 0.0f);
		System.Drawing.Drawing2D.Blend blend = new System.Drawing.Drawing2D.Blend();
		brush.Blend = blend;
		brush.WrapMode = wrapMode;

		if (((int) flags & 2) > 0)
		{
			System.Drawing.Drawing2D.Matrix matrix = ReadTransformMatrix(contentData, ref offset, size);
			brush.Transform = matrix;
		}

		if (((int) flags & 8) > 0)
		{
			float[] positionsH;
			float[] factorsH;
			offset = ReadFloats(contentData, offset, WmfStructureSizes.Float, out positionsH, out factorsH);
			System.Drawing.Drawing2D.Blend blendE = new System.Drawing.Drawing2D.Blend();
			blendE.Factors = factorsH;
			blendE.Positions = positionsH;
			brush.Blend = blendE;
		}

		if (((int) flags & 4) > 0 && offset < contentData.Length)
		{
			System.Drawing.Drawing2D.ColorBlend colorBlend = ReadColorBlend(contentData, ref offset, WmfStructureSizes.Float);
			brush.InterpolationColors = colorBlend;
		}

		brush.GammaCorrection = ((int) flags & 128) > 0;

		return brush;
	}

	/// <summary>
	/// Reads a path gradient body: flags, wrap mode, center color and point, a count of surround
	/// colors and the colors, a skipped DWord, and the boundary path. Then come the optional
	/// matrix, blend, color blend and focus scales, in that order.
	/// </summary>
	private System.Drawing.Brush ReadPathGradientBrush(byte[] contentData, ref int offset)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int size = WmfStructureSizes.Float;
		GradientBrushFlags flags = ReadGradientBrushFlags(contentData, ref offset);
		System.Drawing.Drawing2D.WrapMode wrapMode = ReadWrap(contentData, ref offset);
		System.Drawing.Color centerColor = ReadColor(contentData, ref offset);
		System.Drawing.PointF centerPoint = ReadPointF(contentData, ref offset, size);
		int numberOfPoints = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		System.Drawing.Color[] surroundingColors = new System.Drawing.Color[numberOfPoints];

		int i = 0;

		while (i < numberOfPoints)
		{
			System.Drawing.Color lineColor = ReadColor(contentData, ref offset);
			surroundingColors[i] = lineColor;
			++i;
		}

		offset += WmfStructureSizes.DWord;

		System.Drawing.Drawing2D.GraphicsPath path = ReadPathObject(contentData, ref offset);
		System.Drawing.Drawing2D.PathGradientBrush brush = null;
		// Only the boundary path's points are used; its point types are not passed to the brush.
		brush = new System.Drawing.Drawing2D.PathGradientBrush(path.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundingColors;

		System.Drawing.Drawing2D.Blend blend = new System.Drawing.Drawing2D.Blend();
		brush.Blend = blend;

		if ((flags & GradientBrushFlags.Matrix) != 0)
		{
			System.Drawing.Drawing2D.Matrix matrix = ReadTransformMatrix(contentData, ref offset, size);
			brush.Transform = matrix;
		}

		if ((flags & GradientBrushFlags.Blend) != 0)
		{
			float[] positionsH;
			float[] factorsH;
			offset = ReadFloats(contentData, offset, size, out positionsH, out factorsH);
			System.Drawing.Drawing2D.Blend blendE = new System.Drawing.Drawing2D.Blend();
			blendE.Factors = factorsH;
			blendE.Positions = positionsH;
			brush.Blend = blendE;
		}

		if ((flags & GradientBrushFlags.ColorBlend) != 0)
		{
			System.Drawing.Drawing2D.ColorBlend colorBlend = ReadColorBlend(contentData, ref offset, size);
			brush.InterpolationColors = colorBlend;
		}

		if ((flags & GradientBrushFlags.FocusScales) != 0)
		{
			// One DWord is skipped before the focus-scale pair.
			offset += WmfStructureSizes.DWord;
			System.Drawing.PointF floats = ReadPointF(contentData, ref offset, size);
			brush.FocusScales = floats;
		}

		return brush;
	}

	/// <summary>
	/// A texture brush body holds flags (bit 0x2 means a transform is present), the wrap mode, the
	/// optional matrix, then an image object decoded by HandleCreateImage.
	/// </summary>
	private System.Drawing.Brush ReadTextureBrush(byte[] contentData, ref int offset)
	{
		System.Drawing.Drawing2D.Matrix matrix = null;
		int flags = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;

		bool hasMatrix = !((flags & 0x2) == 0);
		System.Drawing.Drawing2D.WrapMode wrapMode = ReadWrap(contentData, ref offset);

		if (hasMatrix)
		{
			matrix = ReadTransformMatrix(contentData, ref offset, WmfStructureSizes.Float);
		}

		System.Drawing.Image image = HandleCreateImage(contentData, ref offset);
		System.Drawing.TextureBrush brush = null;
		brush = new System.Drawing.TextureBrush(image, wrapMode);

		if (hasMatrix)
		{
			brush.Transform = matrix;
		}

		return brush;
	}

	/// <summary>
	/// Compressed records (bit 0x4000) store each coordinate at Word size and others at Float size.
	/// The readers pass this size on to ReadSingle.
	/// </summary>
	private int GetCoordinateSize(int flags)
	{
		int dataSize;

		if ((flags & CompressedFlag) != 0)
		{
			dataSize = WmfStructureSizes.Word;
		}
		else
		{
			dataSize = WmfStructureSizes.Float;
		}
		return dataSize;
	}

	private System.Drawing.Drawing2D.WrapMode ReadWrap(byte[] contentData, ref int offset)
	{
		int wrapMode = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;

		System.Drawing.Drawing2D.WrapMode wm = (System.Drawing.Drawing2D.WrapMode) wrapMode;

		return wm;
	}

	private GradientBrushFlags ReadGradientBrushFlags(byte[] contentData, ref int offset)
	{
		int flags = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		GradientBrushFlags ctFlags = (GradientBrushFlags) flags;

		return ctFlags;
	}

	/// <summary>
	/// Reads a count, then that many positions and that many factors, and sorts both arrays by
	/// position. It returns the offset after them instead of updating a ref. Example: positions [1,
	/// 0] with factors [a, b] become [0, 1] and [b, a].
	/// </summary>
	private int ReadFloats(byte[] contentData, int offset, int dataSize, out float[] positions, out float[] factors)
	{
		int constOffset = offset;

		int graidentPointsCount = System.BitConverter.ToInt32(contentData, constOffset);
		constOffset += WmfStructureSizes.DWord;
		positions = new float[graidentPointsCount];
		factors = new float[graidentPointsCount];

		int i = 0;
		while (i < graidentPointsCount)
		{
			positions[i] = ReadSingle(contentData, constOffset, WmfStructureSizes.Float);
			constOffset += WmfStructureSizes.Float;
			++i;
		}

		int j = 0;
		while (j < graidentPointsCount)
		{
			factors[j] = ReadSingle(contentData, constOffset, WmfStructureSizes.Float);
			constOffset += WmfStructureSizes.Float;
			++j;
		}

		System.Array.Sort(positions, factors);
		return constOffset;
	}

	/// <summary>
	/// Positions prefixed with a count, followed by the same number of colors. The two arrays are
	/// sorted together by position before they go into the ColorBlend.
	/// </summary>
	private System.Drawing.Drawing2D.ColorBlend ReadColorBlend(byte[] contentData, ref int offset, int dataSize)
	{
		int numberOfColors = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		float[] positions = new float[numberOfColors];

		System.Drawing.Color[] colors;

		int i = 0;
		while (i < numberOfColors)
		{
			float position = ReadSingle(contentData, offset, dataSize);
			offset += dataSize;
			positions[i] = position;
			++i;
		}

		colors = new System.Drawing.Color[numberOfColors];

		int j = 0;
		while (j < numberOfColors)
		{
			System.Drawing.Color color = ReadColor(contentData, ref offset);
			colors[j] = color;
			++j;
		}

		System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend(numberOfColors);
		System.Array.Sort(positions, colors);
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;

		return colorBlend;
	}

	/// <summary>
	/// Each point is two coordinates of dataSize bytes; a count of 0 returns an empty array.
	/// </summary>
	private System.Drawing.PointF[] ReadPointFArray(byte[] contentData, ref int offset, int numberOfCurvePoints, int dataSize)
	{
		System.Drawing.PointF[] pts = new System.Drawing.PointF[numberOfCurvePoints];
		for (int i = 0; i < numberOfCurvePoints; ++i)
		{
			pts[i] = ReadPointF(contentData, ref offset, dataSize);
		}
		return pts;
	}

	private System.Drawing.PointF ReadPointF(byte[] contentData, ref int offset, int dataSize)
	{
		float x = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float y = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		System.Drawing.PointF pt = new System.Drawing.PointF(x, y);
		return pt;
	}

	/// <summary>
	/// Reads x, y, width and height in that order, each of dataSize bytes.
	/// </summary>
	private System.Drawing.RectangleF ReadRectangle(byte[] contentData, ref int offset, int dataSize)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		float x = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float y = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float width = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;
		float height = ReadSingle(contentData, offset, dataSize);
		offset += dataSize;

		return new System.Drawing.RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Does not advance index despite the ref parameter, so callers move the offset themselves when
	/// needed.
	/// </summary>
	private int ReadInt32(byte[] array, ref int index)
	{
		return System.BitConverter.ToInt32(array, index);
	}

	/// <summary>
	/// Colors are stored as B, G, R, A bytes; the bytes 0x10, 0x20, 0x30, 0xFF become ARGB(255,
	/// 0x30, 0x20, 0x10).
	/// </summary>
	private System.Drawing.Color ReadColor(byte[] colorData, ref int offset)
	{
		if (colorData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		const int byteSize = 1;
		byte blue = colorData[offset];
		offset += byteSize;
		byte green = colorData[offset];
		offset += byteSize;
		byte red = colorData[offset];
		offset += byteSize;
		byte alpha = colorData[offset];
		offset += byteSize;

		System.Drawing.Color c = System.Drawing.Color.FromArgb(alpha, red, green, blue);
		return c;
	}

	/// <summary>
	/// Six values in the order the Matrix constructor takes them: m11, m12, m21, m22, dx, dy.
	/// </summary>
	private System.Drawing.Drawing2D.Matrix ReadTransformMatrix(byte[] contentData, ref int offset, int dataSize)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		float[] matrixElements = new float[6];
		int i = 0;

		while (i < matrixElements.Length)
		{
			float m = ReadSingle(contentData, offset, dataSize);
			offset += dataSize;
			matrixElements[i] = m;
			++i;
		}

		System.Drawing.Drawing2D.Matrix transformMatrix = new System.Drawing.Drawing2D.Matrix(matrixElements[0], matrixElements[1], matrixElements[2], matrixElements[3],
																							   matrixElements[4], matrixElements[5]);
		return transformMatrix;
	}

	private System.Drawing.Drawing2D.CombineMode GetCombineMode(int flags)
	{
		// Bits 8 to 15 of the flags; 0x0300 gives 3.
		System.Drawing.Drawing2D.CombineMode combineMode = (System.Drawing.Drawing2D.CombineMode) (flags >> 8 & 0xff);
		return combineMode;
	}

	private System.Drawing.Drawing2D.MatrixOrder GetMatrixOrder(int flags)
	{
		if ((flags & WindingOrAppendFlag) != 0)
		{
			return System.Drawing.Drawing2D.MatrixOrder.Append;
		}

		return System.Drawing.Drawing2D.MatrixOrder.Prepend;
	}

	/// <summary>
	/// A count followed by that many values.
	/// </summary>
	private float[] ReadFloatArray(byte[] contentData, ref int offset, int dataSize)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int arrayLength = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;

		float[] array = new float[arrayLength];
		int i = 0;

		while (i < arrayLength)
		{
			float m = ReadSingle(contentData, offset, dataSize);
			offset += dataSize;
			array[i] = m;
			++i;
		}

		return array;
	}

	/// <summary>
	/// Skips a DWord, then reads a full path object, which skips its own leading DWord as well.
	/// dataSize is not used.
	/// </summary>
	private System.Drawing.Drawing2D.GraphicsPath ReadGraphicsPath(byte[] contentData, ref int offset, int dataSize)
	{
		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		System.Drawing.Drawing2D.GraphicsPath gp;
		System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		gp = ReadPathObject(contentData, ref offset);

		return gp;
	}

	/// <summary>
	/// Reads one region node: its type DWord, then a rectangle, a path, or nothing for empty and
	/// infinite nodes. Any other type returns null, which HandleCombineRegions rejects with an
	/// exception.
	/// </summary>
	private System.Drawing.Region HandleCreateRegion(byte[] contentData, ref int offset, int dataSize)
	{
		System.Drawing.Region region = null;

		if (contentData == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		int flags = System.BitConverter.ToInt32(contentData, offset);
		offset += WmfStructureSizes.DWord;
		ObjectRegionInitState state = (ObjectRegionInitState) flags;

		switch (state)
		{
			case ObjectRegionInitState.Rectangle:
				System.Drawing.RectangleF rect = ReadRectangle(contentData, ref offset, dataSize);
				region = new System.Drawing.Region(rect);
				break;
			case ObjectRegionInitState.GraphpicsPath:
				{
					System.Drawing.Drawing2D.GraphicsPath regionPath = ReadGraphicsPath(contentData, ref offset, dataSize);
					if (regionPath != null)
					{
						region = new System.Drawing.Region(regionPath);
					}
					break;
				}
			case ObjectRegionInitState.Empty:
				{
					region = new System.Drawing.Region(System.Drawing.RectangleF.Empty);
					region.MakeEmpty();
					break;
				}
			case ObjectRegionInitState.Infinity:
				{
					region = new System.Drawing.Region();
					region.MakeInfinite();
					break;
				}
		}
		return region;
	}

	/// <summary>
	/// Replace returns a clone of newRegion. The other listed modes change sourceRegion in place
	/// and return it, and an unlisted mode returns it unchanged. A null argument throws.
	/// </summary>
	private System.Drawing.Region HandleCombineRegions(System.Drawing.Region sourceRegion, System.Drawing.Region newRegion, System.Drawing.Drawing2D.CombineMode combineMode)
	{
		if (sourceRegion == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		if (newRegion == null)
		{
			throw new System.ArgumentNullException(PdfKnownString.NoMessage);
		}

		switch (combineMode)
		{
			case System.Drawing.Drawing2D.CombineMode.Replace:
				sourceRegion = (System.Drawing.Region) newRegion.Clone();
				break;
			case System.Drawing.Drawing2D.CombineMode.Intersect:
				sourceRegion.Intersect(newRegion);
				break;
			case System.Drawing.Drawing2D.CombineMode.Union:
				sourceRegion.Union(newRegion);
				break;
			case System.Drawing.Drawing2D.CombineMode.Xor:
				sourceRegion.Xor(newRegion);
				break;
			case System.Drawing.Drawing2D.CombineMode.Exclude:
				sourceRegion.Exclude(newRegion);
				break;
			case System.Drawing.Drawing2D.CombineMode.Complement:
				sourceRegion.Complement(newRegion);
				break;
		}
		return sourceRegion;
	}

	private static int GetObjectIndex(int flags)
	{
		return flags & ObjectIndexMask;
	}

	/// <summary>
	/// True when bit 0x8000 is set, which means the brush is given inline as a color.
	/// </summary>
	private bool IsObjectContinued(int flags)
	{
		return (flags & SolidColorFlag) > 0;
	}

	/// <summary>
	/// Winding when bit 0x2000 is set, Alternate otherwise.
	/// </summary>
	private System.Drawing.Drawing2D.FillMode IsFillModeSet(int flags)
	{
		System.Drawing.Drawing2D.FillMode fillMode;

		if ((flags & WindingOrAppendFlag) != 0)
		{
			fillMode = System.Drawing.Drawing2D.FillMode.Winding;
		}
		else
		{
			fillMode = System.Drawing.Drawing2D.FillMode.Alternate;
		}

		return fillMode;
	}

	/// <summary>
	/// Either an inline color made into a new SolidBrush, or a DWord index looked up in the table.
	/// </summary>
	private System.Drawing.Brush ReadBrush(byte[] contentData, ref int offset, int flags)
	{
		System.Drawing.Brush brush = null;

		if (IsObjectContinued(flags))
		{
			System.Drawing.Color solidBrushColor = ReadColor(contentData, ref offset);
			brush = new System.Drawing.SolidBrush(solidBrushColor);
		}
		else
		{
			int objectIndex = System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
			brush = ObjectsTable.GetBrush(objectIndex);
		}
		return brush;
	}

	/// <summary>
	/// Same as ReadBrush, but wasHatch reports whether the brush was newly made from an inline
	/// color, so the caller knows to dispose it.
	/// </summary>
	private System.Drawing.Brush ProcessBrushType(byte[] contentData, ref int offset, int flags, out bool wasHatch)
	{
		System.Drawing.Brush brush = null;

		if (IsObjectContinued(flags))
		{
			System.Drawing.Color solidBrushColor = ReadColor(contentData, ref offset);
			brush = new System.Drawing.SolidBrush(solidBrushColor);
			wasHatch = true;
		}
		else
		{
			int objectIndex = System.BitConverter.ToInt32(contentData, offset);
			offset += WmfStructureSizes.DWord;
			brush = ObjectsTable.GetBrush(objectIndex);
			wasHatch = false;
		}
		return brush;
	}

	/// <summary>
	/// An integer rectangle of four DWords, used for the EMF header bounds.
	/// </summary>
	private System.Drawing.Rectangle ReadRectangle(byte[] contentData, ref int offset)
	{
		int dataSize = WmfStructureSizes.DWord;
		int left = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		int top = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		int width = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		int height = System.BitConverter.ToInt32(contentData, offset);
		offset += dataSize;
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(left, top, width, height);

		return rect;
	}

	/// <summary>
	/// Rejects only NaN components; zero or negative sizes pass.
	/// </summary>
	private bool IsValidRectangle(System.Drawing.RectangleF rect)
	{
		if (float.IsNaN(rect.X) || float.IsNaN(rect.Y) || float.IsNaN(rect.Width))
		{
			return false;
		}

		return !float.IsNaN(rect.Height);
	}

	/// <summary>
	/// Re-encodes a bitmap at quality 100 with the codec whose MIME type matches
	/// PdfKnownString.ImageEncoderMimeType. It returns null for null input, a non-bitmap, a PNG
	/// bitmap, no matching codec, or a failed save, and callers then draw the original image.
	/// </summary>
	private System.IO.MemoryStream ConvertImageToStream(System.Drawing.Image image)
	{
		if (image == null || !(image is System.Drawing.Bitmap) || image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
		{
			return null;
		}

		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		System.Drawing.Imaging.EncoderParameter qualityParameter = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (byte) 100);
		System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
		encoderParameters.Param[0] = qualityParameter;
		System.Drawing.Imaging.ImageCodecInfo encoder = null;

		foreach (System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders())
		{
			if (codec.MimeType == PdfKnownString.ImageEncoderMimeType)
			{
				encoder = codec;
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
				image.Save(stream, encoder, encoderParameters);
			}
			catch
			{
				stream.Dispose();
				stream = null;
			}
		}
		finally
		{
			qualityParameter.Dispose();
		}

		return stream;
	}

	/// <summary>
	/// True if any character lies in the Devanagari block, U+0900 to U+097F.
	/// </summary>
	private bool ContainsDevanagari(string text)
	{
		foreach (char ch in text)
		{
			if (ch >= 0x0900 && ch <= 0x097F)
			{
				return true;
			}
		}

		return false;
	}

	#endregion
}

/*
 * Replays the records of a metafile onto the PDF graphics context returned by kzb().
 * Graphics.EnumerateMetafile hands the records one at a time to the PlayRecord callback, which
 * copies each record's unmanaged bytes into a managed buffer and dispatches it by record type to
 * an Exec method. Each Exec method parses its fields in order with a running startIndex and
 * forwards the decoded shapes, brushes, transforms and clips to kzb(). Object records build pens,
 * brushes, paths, regions, images, fonts and string formats and store them in an object table
 * under an id taken from the low byte of the flags, where later drawing records find them. In a
 * metafile that is not EmfPlusDual, records in the EmfMin..EmfMax range that follow a GetDC record
 * are also forwarded to __n6b51d431df5d7f141cbececc, and an exception inside any one record is
 * absorbed so playback goes on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using BrushType = LanvoDex.Graphics.Images.Metafiles.BrushType;
using GradientBrushFlags = LanvoDex.Graphics.Images.Metafiles.GradientBrushFlags;
using ObjectImageFormat = LanvoDex.Graphics.Images.Metafiles.ObjectImageFormat;
using ObjectRegionInitState = LanvoDex.Graphics.Images.Metafiles.ObjectRegionInitState;
using ObjectType = LanvoDex.Graphics.Images.Metafiles.ObjectType;
using PenFlags = LanvoDex.Graphics.Images.Metafiles.PenFlags;
using PdfUnitConvertor = LanvoDex.Graphics.PdfUnitConvertor;

/// <summary>
/// Plays the records of a metafile onto the PDF graphics context.
/// </summary>
internal class MetafileRenderer : GdiTextRenderer
{
	/// <summary>
	/// Bit masks tested against the gradient flags in ReadLinearGradientBrush. A set bit means that
	/// the optional transform, preset colors or blend factors follow in the record data, or that
	/// gamma correction is turned on. ReadTextureBrush tests the same 0x02 bit inline.
	/// </summary>
	private const int BrushDataTransform = 0x02;
	private const int BrushDataPresetColors = 0x04;
	private const int BrushDataBlendFactors = 0x08;
	private const int BrushDataGammaCorrected = 0x80;

	/// <summary>
	/// Created on first use by the Objects property and released by Dispose2. It holds the objects
	/// built by ExecObject and the containers and states stored by the container and save records,
	/// each keyed by an integer read from the record.
	/// </summary>
	private ObjectTable objectTable;
	private PdfUnitConvertor widthConverter;
	private PdfUnitConvertor heightConverter;
	private MetafileType metafileType;
	/// <summary>
	/// Set by a GetDC record in a metafile that is not EmfPlusDual. While it is set, PlayGdiRecord
	/// forwards each record in the EmfMin..EmfMax range, and the first record outside that range
	/// clears it.
	/// </summary>
	private bool isPlayingGdiRecords;
	/// <summary>
	/// Cap path of the most recent pen that had a custom end cap. ReadPen resets it to null at the
	/// start of every pen, so reading a pen without a custom end cap clears it. ExecDrawCurve
	/// passes its points on as the cap points.
	/// </summary>
	private GraphicsPath currentPath;
	/// <summary>
	/// Starts true in both constructors. ExecFillRects clears it the first time a fill-rects record
	/// meets its skip condition, and from then on every fill-rects record is drawn.
	/// </summary>
	private bool isOpaque;

	/// <summary>
	/// Returns the type of the metafile.
	/// </summary>
	public override MetafileType GetMetafileType()
	{
		// Holds the value given to the first constructor. The context-based constructor leaves the
		// field at its enum default, and that is the value PlayGdiRecord then compares against
		// EmfPlusDual.
		return metafileType;
	}

	/// <summary>
	/// Gets the table of graphics objects defined by the metafile.
	/// </summary>
	private ObjectTable Objects
	{
		get
		{
			// Because of the lazy creation, Objects never returns null. Even after Dispose2 has
			// released the table, a later access simply starts a new, empty one.
			if (objectTable == null)
			{
				objectTable = new ObjectTable();
			}
			return objectTable;
		}
	}

	/// <param name="metafileType">Type of the metafile.</param>
	/// <param name="destinationSize">Size of the destination.</param>
	public MetafileRenderer(MetafileType metafileType, SizeF destinationSize)
		: base(destinationSize)
	{
		// Both constructors start opaque and build the width and height converters from the
		// destination size. This one also records the metafile type, while the size itself goes to
		// the base class.
		isOpaque = true;
		this.metafileType = metafileType;
		widthConverter = new PdfUnitConvertor(destinationSize.Width);
		heightConverter = new PdfUnitConvertor(destinationSize.Height);
	}

	/// <param name="context">The graphics context.</param>
	/// <param name="destinationSize">Size of the destination.</param>
	public MetafileRenderer(PdfGraphicsContext context, SizeF destinationSize)
		: base(context)
	{
		// Hands the existing graphics context to the base class and sets no metafile type, so
		// GetMetafileType returns the enum's default value.
		isOpaque = true;
		widthConverter = new PdfUnitConvertor(destinationSize.Width);
		heightConverter = new PdfUnitConvertor(destinationSize.Height);
	}

	/// <summary>
	/// Releases the object table and the current cap path.
	/// </summary>
	public override void Dispose2()
	{
		// The base resources are released first. Each field is then disposed and set to null, so a
		// second call finds nothing left to dispose.
		base.Dispose2();
		if (objectTable != null)
		{
			objectTable.Dispose();
			objectTable = null;
		}
		if (currentPath != null)
		{
			currentPath.Dispose();
			currentPath = null;
		}
	}

	/// <summary>
	/// Creates the callback that plays each record.
	/// </summary>
	protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
	{
		// Binds PlayRecord as the per-record callback that Graphics.EnumerateMetafile invokes.
		return new System.Drawing.Graphics.EnumerateMetafileProc(PlayRecord);
	}

	private bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// The buffer always has dataSize bytes, and it stays zero-filled when the record has no
		// data pointer. A zero dataSize gives an empty array, so handlers always get a non-null
		// buffer. Reads past its end throw, and the catch below absorbs them.
		byte[] buffer = new byte[dataSize];
		if (data != IntPtr.Zero)
		{
			// Copy the unmanaged record to a managed byte buffer.
			Marshal.Copy(data, buffer, 0, dataSize);
		}

		// Runs for every record before the switch. This way the GetDC state is updated and GDI
		// records are forwarded even when the switch below also handles the same record.
		PlayGdiRecord(recordType, flags, dataSize, data, callbackData);

		// Every exception from a handler is absorbed by the empty catch, and the method returns
		// true in all cases, so Graphics.EnumerateMetafile keeps delivering records after a
		// malformed one.
		try
		{
			switch (recordType)
			{
				case EmfPlusRecordType.EmfHeader:
					// The EMF header fits the picture into the page and then saves the state. The
					// matching RestoreState runs on either end-of-file record.
					ExecEmfHeader(buffer);
					break;
				case EmfPlusRecordType.EmfEof:
				case EmfPlusRecordType.EndOfFile:
					RestoreState();
					break;
				case EmfPlusRecordType.Header:
					ExecHeader(buffer, flags);
					break;
				case EmfPlusRecordType.Object:
					ExecObject(buffer, flags);
					break;
				case EmfPlusRecordType.Clear:
					ExecClear(buffer);
					break;
				case EmfPlusRecordType.FillRects:
					ExecFillRects(buffer, flags);
					break;
				case EmfPlusRecordType.DrawRects:
					ExecDrawRects(buffer, flags);
					break;
				case EmfPlusRecordType.FillPolygon:
					ExecFillPolygon(buffer, flags);
					break;
				case EmfPlusRecordType.DrawLines:
					ExecDrawLines(buffer, flags);
					break;
				case EmfPlusRecordType.FillEllipse:
					ExecFillEllipse(buffer, flags);
					break;
				case EmfPlusRecordType.DrawEllipse:
					ExecDrawEllipse(buffer, flags);
					break;
				case EmfPlusRecordType.FillPie:
					ExecFillPie(buffer, flags);
					break;
				case EmfPlusRecordType.DrawPie:
					ExecDrawPie(buffer, flags);
					break;
				case EmfPlusRecordType.DrawArc:
					ExecDrawArc(buffer, flags);
					break;
				case EmfPlusRecordType.FillRegion:
					ExecFillRegion(buffer, flags);
					break;
				case EmfPlusRecordType.FillPath:
					ExecFillPath(buffer, flags);
					break;
				case EmfPlusRecordType.DrawPath:
					ExecDrawPath(buffer, flags);
					break;
				case EmfPlusRecordType.FillClosedCurve:
					ExecFillClosedCurve(buffer, flags);
					break;
				case EmfPlusRecordType.DrawClosedCurve:
					ExecDrawClosedCurve(buffer, flags);
					break;
				case EmfPlusRecordType.DrawCurve:
					ExecDrawCurve(buffer, flags);
					break;
				case EmfPlusRecordType.DrawBeziers:
					ExecDrawBeziers(buffer, flags);
					break;
				case EmfPlusRecordType.DrawImage:
					ExecDrawImage(buffer, flags);
					break;
				case EmfPlusRecordType.DrawImagePoints:
					ExecDrawImagePoints(buffer, flags);
					break;
				case EmfPlusRecordType.DrawString:
					ExecDrawString(buffer, flags);
					break;
				case EmfPlusRecordType.DrawDriverString:
					ExecDrawDriverString(buffer, flags);
					break;
				case EmfPlusRecordType.SetRenderingOrigin:
					ExecSetRenderingOrigin(buffer);
					break;
				case EmfPlusRecordType.SetTextRenderingHint:
					// Only the flags are passed, because the hint value is carried in the flags
					// rather than in the data.
					ExecSetTextRenderingHint(flags);
					break;
				case EmfPlusRecordType.SetAntiAliasMode:
				// These quality and compositing settings are accepted and ignored. They change
				// nothing on the PDF context.
				case EmfPlusRecordType.SetTextContrast:
				case EmfPlusRecordType.SetInterpolationMode:
				case EmfPlusRecordType.SetPixelOffsetMode:
				case EmfPlusRecordType.SetCompositingMode:
				case EmfPlusRecordType.SetCompositingQuality:
					break;
				case EmfPlusRecordType.Save:
					ExecSave(buffer);
					break;
				case EmfPlusRecordType.Restore:
					ExecRestore(buffer);
					break;
				case EmfPlusRecordType.BeginContainer:
					ExecBeginContainer(buffer, flags);
					break;
				case EmfPlusRecordType.BeginContainerNoParams:
					ExecBeginContainerNoParams(buffer);
					break;
				case EmfPlusRecordType.EndContainer:
					ExecEndContainer(buffer);
					break;
				case EmfPlusRecordType.SetWorldTransform:
					ExecSetWorldTransform(buffer);
					break;
				case EmfPlusRecordType.ResetWorldTransform:
					ExecResetWorldTransform(buffer);
					break;
				case EmfPlusRecordType.MultiplyWorldTransform:
					ExecMultiplyWorldTransform(buffer, flags);
					break;
				case EmfPlusRecordType.TranslateWorldTransform:
					ExecTranslateWorldTransform(buffer, flags);
					break;
				case EmfPlusRecordType.ScaleWorldTransform:
					ExecScaleWorldTransform(buffer, flags);
					break;
				case EmfPlusRecordType.RotateWorldTransform:
					ExecRotateWorldTransform(buffer, flags);
					break;
				case EmfPlusRecordType.SetPageTransform:
					// The page transform is applied only while kzb().puy() returns false, and
					// kzb().pum(true) is called before the transform is executed.
					if (!kzb().puy())
					{
						kzb().pum(true);
						ExecSetPageTransform(buffer, flags);
					}
					break;
				case EmfPlusRecordType.ResetClip:
					ExecResetClip(buffer);
					break;
				case EmfPlusRecordType.SetClipRect:
					ExecSetClipRect(buffer, flags);
					break;
				case EmfPlusRecordType.SetClipPath:
					ExecSetClipPath(buffer, flags);
					break;
				case EmfPlusRecordType.SetClipRegion:
					ExecSetClipRegion(buffer, flags);
					break;
				case EmfPlusRecordType.OffsetClip:
					ExecOffsetClip(buffer);
					break;
				case EmfPlusRecordType.Comment:
				case EmfPlusRecordType.GetDC:
				case EmfPlusRecordType.MultiFormatStart:
				case EmfPlusRecordType.MultiFormatSection:
				case EmfPlusRecordType.MultiFormatEnd:
				default:
					// Comment, GetDC, the multi-format records and every unhandled type go to
					// __n6b51d431df5d7f141cbececc. A false result throws, the catch below absorbs
					// that exception, and the record is simply skipped.
					if (!__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData))
					{
						throw new Exception(PdfNamedAction.b("\x478\x4b7", 11));
					}
					break;
			}
		}
		catch
		{
			// A record that cannot be played is skipped.
		}
		// Returning false would stop the enumeration, so true is returned even when the record
		// failed.
		return true;
	}

	/// <summary>
	/// Plays the plain records that follow a GetDC record.
	/// </summary>
	private void PlayGdiRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
	{
		// In a dual metafile GetDC does not start GDI playback. Otherwise the flag is set and the
		// method returns, leaving the GetDC record itself to the switch in PlayRecord.
		if (recordType == EmfPlusRecordType.GetDC && GetMetafileType() != MetafileType.EmfPlusDual)
		{
			isPlayingGdiRecords = true;
			return;
		}
		if (!isPlayingGdiRecords)
		{
			return;
		}
		// While the flag is set, each record whose type lies between EmfMin and EmfMax is
		// forwarded. The first record outside that range ends the run, and that record is not
		// forwarded here but still reaches the switch.
		if (recordType >= EmfPlusRecordType.EmfMin && recordType <= EmfPlusRecordType.EmfMax)
		{
			__n6b51d431df5d7f141cbececc(recordType, flags, dataSize, data, callbackData);
		}
		else
		{
			isPlayingGdiRecords = false;
		}
	}

	/// <summary>
	/// Executes the Header record.
	/// </summary>
	private void ExecHeader(byte[] dataArray, int flags)
	{
		// Ignores the record data. The unit and the scale come from kzi() and kzg(), and each is
		// passed to kzb() only when it differs from Display and from 1 respectively.
		if (kzi() != GraphicsUnit.Display)
		{
			kzb().pum(kzi());
		}
		if (kzg() != 1f)
		{
			kzb().pui(kzg());
		}
	}

	/// <summary>
	/// Executes the EMF header record and fits the picture into the page.
	/// </summary>
	private void ExecEmfHeader(byte[] dataArray)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 18));
		}
		// The record starts with two integer rectangles followed by ten integers. Only the first
		// rectangle is kept; the rest are read only to move startIndex, which nothing afterwards
		// uses.
		int intSize = ByteSizes.kyq;
		int startIndex = 0;
		Rectangle bounds = ReadIntRectangle(dataArray, ref startIndex);
		ReadIntRectangle(dataArray, ref startIndex);
		for (int i = 0; i < 10; i++)
		{
			BitConverter.ToInt32(dataArray, startIndex);
			startIndex += intSize;
		}

		// When the bounds do not start at (0,0), they grow by one unit on each axis and are moved
		// to (0,0), while origin keeps the original location. Example: bounds (10,20,100,50)
		// become (0,0,101,51) with origin (10,20).
		PointF origin = bounds.Location;
		if (origin != PointF.Empty)
		{
			bounds.Width += 1;
			bounds.Height += 1;
			bounds.Location = Point.Empty;
		}

		// The target size is the bounds themselves when kzb().puz() is true, otherwise the size of
		// kzb().puq(). A scale is 1 when the sizes already agree. Continuing the example with a
		// target of 202 by 51: scaleX is 202/101 = 2, and for scaleY 51 + 20 differs from 51, so
		// it is 51/51 = 1.
		SizeF pageSize = kzb().puz() ? (SizeF)bounds.Size : kzb().puq().Size;
		float scaleX = pageSize.Width == bounds.Width ? 1f : pageSize.Width / bounds.Width;
		float scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : pageSize.Height / bounds.Height;
		PointF offset = PointF.Empty;

		if (origin != PointF.Empty)
		{
			// A negative origin coordinate shrinks the target span by that amount before dividing.
			// For example, origin.X = -5 with a target width of 200 and a bounds width of 101
			// gives 195/101.
			if (origin.X < 0f)
			{
				scaleX = pageSize.Width + origin.X == bounds.Width ? 1f : (pageSize.Width + origin.X) / bounds.Width;
			}
			if (origin.Y < 0f)
			{
				scaleY = pageSize.Height + origin.Y == bounds.Height ? 1f : (pageSize.Height + origin.Y) / bounds.Height;
			}
			// The offset moves the picture back by its origin and then forward by two units, so an
			// origin of (10,20) gives (-8,-18).
			offset = new PointF(-origin.X + 2f, -origin.Y + 2f);
		}

		// The offset and scale are passed on only when neither origin coordinate is negative, so
		// with a negative origin the computed scales go unused. The state is saved in every case
		// and is paired with RestoreState at end of file.
		if (origin.X >= 0f && origin.Y >= 0f)
		{
			kzb().pui(offset, new SizeF(scaleX, scaleY));
		}
		SaveState();
	}

	/// <summary>
	/// Calls kzb().pvm(). ExecEmfHeader is its caller here, and RestoreState, run on EmfEof and
	/// EndOfFile, is its counterpart.
	/// </summary>
	private void SaveState()
	{
		kzb().pvm();
	}

	/// <summary>
	/// Calls kzb().pvn() and runs for each EmfEof or EndOfFile record, so a metafile carrying both
	/// reaches it twice.
	/// </summary>
	private void RestoreState()
	{
		kzb().pvn();
	}

	/// <summary>
	/// Executes the begin container record.
	/// </summary>
	private void ExecBeginContainer(byte[] dataArray, int flags)
	{
		// The whole record is skipped when kzb().puz() is true, as in ExecEndContainer, so begin
		// and end records are skipped together under that condition.
		if (kzb().puz())
		{
			return;
		}
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 18));
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		// The data holds the destination rectangle, the source rectangle and then a stack index,
		// while the unit comes from the flags. Both rectangles use the float unit size whatever
		// the compressed-coordinate bit says.
		RectangleF destination = ReadRectangle(dataArray, ref startIndex, unitSize);
		RectangleF source = ReadRectangle(dataArray, ref startIndex, unitSize);
		GraphicsUnit unit = (GraphicsUnit)flags;
		GraphicsContainer container = kzb().pui(destination, source, unit);
		// PeekInt32 leaves startIndex in place. The value read is the key under which the
		// container is stored, and ExecEndContainer later reads the same key to find it.
		int stackIndex = PeekInt32(dataArray, ref startIndex);
		Objects.__nd4735e3a265e16eee03f5971(stackIndex, container);
	}

	/// <summary>
	/// Executes the begin container record without parameters.
	/// </summary>
	private void ExecBeginContainerNoParams(byte[] dataArray)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 2));
		}
		// Unlike ExecBeginContainer, this record has no kzb().puz() check, and the stack index is
		// the only field read from the data.
		GraphicsContainer container = kzb().pvh();
		int startIndex = 0;
		int stackIndex = PeekInt32(dataArray, ref startIndex);
		Objects.__nd4735e3a265e16eee03f5971(stackIndex, container);
	}

	/// <summary>
	/// Executes the end container record.
	/// </summary>
	private void ExecEndContainer(byte[] dataArray)
	{
		if (kzb().puz())
		{
			return;
		}
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 6));
		}
		// The first integer is the stack index written by the begin record. A missing entry, or an
		// entry that is not a GraphicsContainer, reaches kzb().pui as null.
		int index = BitConverter.ToInt32(dataArray, 0);
		GraphicsContainer container = Objects.oed(index) as GraphicsContainer;
		kzb().pui(container);
	}

	/// <summary>
	/// Executes the save record.
	/// </summary>
	private void ExecSave(byte[] dataArray)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 12));
		}
		// The state returned by kzb().pvk() is stored under the index from the first Int32, so
		// ExecRestore can retrieve it by the same value.
		int index = BitConverter.ToInt32(dataArray, 0);
		Objects.__nd4735e3a265e16eee03f5971(index, kzb().pvk());
	}

	/// <summary>
	/// Executes the restore record.
	/// </summary>
	private void ExecRestore(byte[] dataArray)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 19));
		}
		int index = BitConverter.ToInt32(dataArray, 0);
		// The as cast turns a missing entry, or an object of another type, into null before it is
		// passed on.
		GraphicsState state = Objects.oed(index) as GraphicsState;
		kzb().pui(state);
	}

	/// <summary>
	/// Executes the clear record.
	/// </summary>
	private void ExecClear(byte[] dataArray)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 8));
		}
		int startIndex = 0;
		// The color is the record's only field, read in blue, green, red, alpha byte order.
		Color color = ReadColor(dataArray, ref startIndex);
		kzb().pui(color);
	}

	/// <summary>
	/// Executes the set world transform record.
	/// </summary>
	private void ExecSetWorldTransform(byte[] dataArray)
	{
		// Unlike the other transform records there is no null check here. A null buffer fails
		// inside ReadMatrix, which throws, and PlayRecord absorbs the exception.
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		Matrix matrix = ReadMatrix(dataArray, ref startIndex, unitSize);
		kzb().pum(matrix);
	}

	/// <summary>
	/// Executes the reset world transform record.
	/// </summary>
	private void ExecResetWorldTransform(byte[] dataArray)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 6));
		}
		// The null check is the only use of the data, since the reset itself needs nothing from
		// the record.
		kzb().pvj();
	}

	/// <summary>
	/// Executes the multiply world transform record.
	/// </summary>
	private void ExecMultiplyWorldTransform(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 7));
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		Matrix matrix = ReadMatrix(dataArray, ref startIndex, unitSize);
		// Bit 0x2000 of the flags selects Append and a clear bit selects Prepend. The same bit
		// chooses the order for the translate, scale and rotate records.
		MatrixOrder order = GetMatrixOrder(flags);
		kzb().pui(matrix, order);
	}

	/// <summary>
	/// Executes the translate world transform record.
	/// </summary>
	private void ExecTranslateWorldTransform(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 16));
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		// Two floats follow each other, x then y. The final advance of startIndex has no later
		// reader.
		float x = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float y = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		MatrixOrder order = GetMatrixOrder(flags);
		kzb().pui(x, y, order);
	}

	/// <summary>
	/// Executes the scale world transform record.
	/// </summary>
	private void ExecScaleWorldTransform(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 19));
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		float scaleX = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float scaleY = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		MatrixOrder order = GetMatrixOrder(flags);
		kzb().pum(scaleX, scaleY, order);
	}

	/// <summary>
	/// Executes the rotate world transform record.
	/// </summary>
	private void ExecRotateWorldTransform(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 3));
		}
		int unitSize = ByteSizes.kys;
		// The angle is the single float at offset 0, and the order again comes from bit 0x2000.
		float angle = __n4a44dc15364204a80fe80e90(dataArray, 0, unitSize);
		MatrixOrder order = GetMatrixOrder(flags);
		kzb().pui(angle, order);
	}

	/// <summary>
	/// Executes the set page transform record.
	/// </summary>
	private void ExecSetPageTransform(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 14));
		}
		// The unit is the flags value itself and the scale is the first float. World returns
		// before anything changes. Point is kept, and every other unit becomes Pixel; Millimeter,
		// for example, is passed on as Pixel.
		GraphicsUnit unit = (GraphicsUnit)flags;
		float scale = BitConverter.ToSingle(dataArray, 0);
		if (unit == GraphicsUnit.World)
		{
			return;
		}
		PdfGraphicsContext context = kzb();
		context.pum(unit == GraphicsUnit.Point ? unit : GraphicsUnit.Pixel);
		// The record scale multiplies the current kzb().puu() value, so a puu() of 1.5 and a scale
		// of 2 pass 3. ReadFont divides font sizes by the same puu() value.
		kzb().pui(kzb().puu() * scale);
	}

	/// <summary>
	/// Executes the set rendering origin record.
	/// </summary>
	private void ExecSetRenderingOrigin(byte[] dataArray)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 18));
		}
		int startIndex = 0;
		int intSize = ByteSizes.kyq;
		// The origin is two Int32 values, x then y.
		int x = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += intSize;
		int y = BitConverter.ToInt32(dataArray, startIndex);
		kzb().pui(new Point(x, y));
	}

	/// <summary>
	/// Executes the set text rendering hint record.
	/// </summary>
	private void ExecSetTextRenderingHint(int flags)
	{
		// The flags are cast straight to TextRenderingHint and set on kzb().pur().
		TextRenderingHint hint = (TextRenderingHint)flags;
		kzb().pur().TextRenderingHint = hint;
	}

	/// <summary>
	/// Executes the reset clip record.
	/// </summary>
	private void ExecResetClip(byte[] dataArray)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 19));
		}
		kzb().pvi();
	}

	/// <summary>
	/// Executes the set clip rectangle record.
	/// </summary>
	private void ExecSetClipRect(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 1));
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		// The rectangle uses float coordinates, and the combine mode comes from bits 8 to 15 of
		// the flags.
		RectangleF rectangle = ReadRectangle(dataArray, ref startIndex, unitSize);
		CombineMode mode = GetCombineMode(flags);
		kzb().pui(rectangle, mode);
	}

	/// <summary>
	/// Executes the set clip path record.
	/// </summary>
	private void ExecSetClipPath(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 1));
		}
		CombineMode mode = GetCombineMode(flags);
		// The path is fetched by the id in the low byte of the flags and disposed when the using
		// block ends. Since using accepts null, a missing path only skips the clip.
		GraphicsPath path = Objects.oec(GetObjectId(flags)) as GraphicsPath;
		using (path)
		{
			if (path != null)
			{
				kzb().pui(path, mode);
			}
		}
	}

	/// <summary>
	/// Executes the set clip region record.
	/// </summary>
	private void ExecSetClipRegion(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 8));
		}
		CombineMode mode = GetCombineMode(flags);
		Region region = Objects.oec(GetObjectId(flags)) as Region;
		// A missing region, or one that is empty when measured against Objects.oea(), leaves the
		// clip unchanged.
		if (region == null || region.IsEmpty(Objects.oea()))
		{
			return;
		}
		kzb().pui(region, mode);
	}

	/// <summary>
	/// Executes the offset clip record.
	/// </summary>
	private void ExecOffsetClip(byte[] dataArray)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x478\x4cf", 19));
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		// The offsets are read as floats, x then y, and are passed on without a combine mode.
		float x = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float y = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		kzb().pui(x, y);
	}

	/// <summary>
	/// Executes the draw arc record.
	/// </summary>
	private void ExecDrawArc(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 12));
		}
		// Pen-drawing records take the pen from the object table by the flag id. They return early
		// when the entry is absent or is not a Pen.
		Pen pen = Objects.oec(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int unitSize = ByteSizes.kys;
		int startIndex = 0;
		// The angles are always floats, and only the rectangle switches to the compressed size
		// when bit 0x4000 is set. That is why unitSize is reassigned between them.
		float startAngle = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float sweepAngle = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		unitSize = GetCoordinateSize(flags);
		RectangleF rectangle = ReadRectangle(dataArray, ref startIndex, unitSize);
		kzb().pum(pen, rectangle, startAngle, sweepAngle);
	}

	/// <summary>
	/// Executes the draw beziers record.
	/// </summary>
	private void ExecDrawBeziers(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 0));
		}
		Pen pen = Objects.oec(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kyq;
		// A point count comes before the points. A count of zero yields an empty array, and a
		// negative count throws while the array is allocated, which PlayRecord absorbs.
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		unitSize = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(dataArray, ref startIndex, numPoints, unitSize);
		kzb().puo(pen, points);
	}

	/// <summary>
	/// Executes the draw closed curve record.
	/// </summary>
	private void ExecDrawClosedCurve(byte[] dataArray, int flags)
	{
		// This record has neither a null check nor a pen check, so a missing pen reaches kzb().pui
		// as null. The fill mode is always Winding.
		Pen pen = Objects.oec(GetObjectId(flags)) as Pen;
		int startIndex = 0;
		float tension = __n4a44dc15364204a80fe80e90(dataArray, startIndex, ByteSizes.kyq);
		startIndex += ByteSizes.kyq;
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		PointF[] points = ReadPoints(dataArray, ref startIndex, numPoints, GetCoordinateSize(flags));
		LanvoDex.Graphics.PdfFillMode mode = LanvoDex.Graphics.PdfFillMode.Winding;
		kzb().pui(pen, points, tension, mode);
	}

	/// <summary>
	/// Executes the draw curve record.
	/// </summary>
	private void ExecDrawCurve(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 6));
		}
		Pen pen = Objects.oec(GetObjectId(flags)) as Pen;
		// The fields are tension, offset, one more value that is read and dropped, the point
		// count, and then the points.
		int startIndex = 0;
		float tension = __n4a44dc15364204a80fe80e90(dataArray, startIndex, ByteSizes.kyq);
		startIndex += ByteSizes.kyq;
		float offset = __n4a44dc15364204a80fe80e90(dataArray, startIndex, ByteSizes.kyq);
		startIndex += ByteSizes.kyq;
		__n4a44dc15364204a80fe80e90(dataArray, startIndex, ByteSizes.kyq);
		startIndex += ByteSizes.kyq;
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		PointF[] points = ReadPoints(dataArray, ref startIndex, numPoints, GetCoordinateSize(flags));
		PointF[] capPoints = null;
		// The cap points come from the last pen read that had a custom end cap. That need not be
		// the pen used here, because only ReadPen refreshes currentPath.
		if (currentPath != null)
		{
			capPoints = currentPath.PathPoints;
		}
		// The offset is truncated to an int, so 1.9 becomes 1, and the segment count passed is
		// always 1.
		kzb().pui(pen, points, capPoints, (int)offset, 1, tension);
	}

	/// <summary>
	/// Executes the draw ellipse record.
	/// </summary>
	private void ExecDrawEllipse(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 2));
		}
		Pen pen = Objects.oec(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int startIndex = 0;
		// The rectangle is the whole record data, and its coordinate size follows bit 0x4000 of
		// the flags.
		int unitSize = GetCoordinateSize(flags);
		RectangleF rectangle = ReadRectangle(dataArray, ref startIndex, unitSize);
		kzb().pui(pen, rectangle);
	}

	/// <summary>
	/// Executes the draw image record.
	/// </summary>
	private void ExecDrawImage(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 17));
		}
		Image image = Objects.oec(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int startIndex = 0;
		// After the attributes id come the source unit, the source rectangle in floats, and then
		// the destination rectangle in the coordinate size chosen by the flags.
		int unitSize = ByteSizes.kyq;
		// Skip the image attributes id.
		startIndex += unitSize;
		GraphicsUnit units = (GraphicsUnit)BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		unitSize = ByteSizes.kys;
		RectangleF sourceRect = ReadRectangle(dataArray, ref startIndex, unitSize);
		unitSize = GetCoordinateSize(flags);
		RectangleF destinationRect = ReadRectangle(dataArray, ref startIndex, unitSize);

		// Non-PNG bitmaps are re-encoded. A null result means the original image is drawn
		// unchanged.
		MemoryStream imageData = ConvertImageToMemoryStream(image);
		if (imageData == null)
		{
			kzb().pui(image, destinationRect, sourceRect, units);
			return;
		}
		Image converted = Image.FromStream(imageData);
		kzb().pui(converted, destinationRect, sourceRect, units);
		// The converted image is disposed before its stream, since an Image created by
		// Image.FromStream needs that stream open for its whole lifetime.
		converted.Dispose();
		imageData.Dispose();
	}

	/// <summary>
	/// Executes the draw image points record.
	/// </summary>
	private void ExecDrawImagePoints(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 4));
		}
		Image image = Objects.oec(GetObjectId(flags)) as Image;
		if (image == null)
		{
			return;
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kyq;
		// A negative attributes id means no attributes. Any other id is looked up, and the result
		// becomes null when that entry is not ImageAttributes.
		int attributesIndex = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		ImageAttributes imageAttribute = attributesIndex >= 0 ? Objects.oec(attributesIndex) as ImageAttributes : null;

		GraphicsUnit units = (GraphicsUnit)BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		unitSize = ByteSizes.kys;
		RectangleF sourceRect = ReadRectangle(dataArray, ref startIndex, unitSize);
		// The count and the destination points follow the source rectangle, and the points use the
		// coordinate size chosen by the flags.
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		unitSize = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(dataArray, ref startIndex, numPoints, unitSize);

		MemoryStream imageData = ConvertImageToMemoryStream(image);
		if (imageData == null)
		{
			kzb().pui(image, points, sourceRect, units, imageAttribute);
			return;
		}
		Image converted = Image.FromStream(imageData);
		kzb().pui(converted, points, sourceRect, units, imageAttribute);
		converted.Dispose();
		imageData.Dispose();
	}

	/// <summary>
	/// Executes the draw lines record.
	/// </summary>
	private void ExecDrawLines(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 7));
		}
		Pen pen = Objects.oec(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kyq;
		// Same layout as the Bezier record: a count followed by that many points in the coordinate
		// size chosen by the flags.
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		unitSize = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(dataArray, ref startIndex, numPoints, unitSize);
		kzb().pui(pen, points);
	}

	/// <summary>
	/// Executes the draw path record.
	/// </summary>
	private void ExecDrawPath(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 5));
		}
		// Here the pen id comes from the data and the path id from the flags. Nothing is drawn
		// unless both ids resolve to objects of the right types.
		int penIndex = BitConverter.ToInt32(dataArray, 0);
		Pen pen = Objects.oec(penIndex) as Pen;
		GraphicsPath path = Objects.oec(GetObjectId(flags)) as GraphicsPath;
		if (pen == null || path == null)
		{
			return;
		}
		kzb().pui(pen, path);
	}

	/// <summary>
	/// Executes the draw pie record.
	/// </summary>
	private void ExecDrawPie(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 2));
		}
		Pen pen = Objects.oec(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		// Same field order as the arc record: float start and sweep angles, then the bounding
		// rectangle.
		float startAngle = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float sweepAngle = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		unitSize = GetCoordinateSize(flags);
		RectangleF rectangle = ReadRectangle(dataArray, ref startIndex, unitSize);
		kzb().pui(pen, rectangle, startAngle, sweepAngle);
	}

	/// <summary>
	/// Executes the draw rects record.
	/// </summary>
	private void ExecDrawRects(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 7));
		}
		Pen pen = Objects.oec(GetObjectId(flags)) as Pen;
		if (pen == null)
		{
			return;
		}
		int startIndex = 0;
		int unitSize = ByteSizes.kyq;
		// The rectangle count comes first, and a count of zero passes an empty array to kzb().pui.
		int numRects = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		unitSize = GetCoordinateSize(flags);
		RectangleF[] rects = new RectangleF[numRects];
		for (int index = 0; index < numRects; index++)
		{
			rects[index] = ReadRectangle(dataArray, ref startIndex, unitSize);
		}
		kzb().pui(pen, rects);
	}

	/// <summary>
	/// Executes the draw string record.
	/// </summary>
	private void ExecDrawString(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 7));
		}
		// The fields are the brush (a color or an object id, chosen by bit 0x8000), the string
		// format id, the character count, the layout rectangle in floats, and then the UTF-16
		// text.
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		bool drawAsPath = false;
		Font font = Objects.oea(GetObjectId(flags));
		bool ownsBrush;
		Brush brush = ReadBrush(dataArray, ref startIndex, flags, out ownsBrush);
		// kzb().puo(false) is reset before the font is resolved, and CreateCachedFont calls
		// kzb().puo(true) when it substitutes an embedded font.
		kzb().puo(false);

		int stringFormatId = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		// A negative format id means no format. A non-negative id whose entry is not a
		// StringFormat also gives null.
		StringFormat format = stringFormatId >= 0 ? Objects.oec(stringFormatId) as StringFormat : null;

		int length = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		RectangleF rectangle = ReadRectangle(dataArray, ref startIndex, unitSize);
		// The text is UTF-16LE with two bytes per character, so a count of 5 reads 10 bytes.
		char[] stringBuf = System.Text.Encoding.Unicode.GetChars(dataArray, startIndex, length * 2);
		string sourceStr = new string(stringBuf);

		// The font is replaced only when ScriptDetector accepts the text and the PDF font reports
		// false from GetLineInFont. Right-to-left formats then get ReplaceFont, and fonts whose
		// lowercased name matches the PdfNamedAction.b name go through ResolveCachedFont. Text
		// containing Devanagari is marked for drawing as a path whenever the detector accepts it.
		if (ScriptDetector.__ne7f6c011776e8db7cd330b54(sourceStr))
		{
			LanvoDex.Graphics.PdfFontBase pdfFont = new LanvoDex.Graphics.PdfTrueTypeFont(font);
			if (!pdfFont.GetLineInFont(sourceStr))
			{
				if (format != null && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				{
					font = ReplaceFont(font, ref rectangle);
				}
				else if (font.Name.ToLower().Equals(PdfNamedAction.b("", 7)))
				{
					font = ResolveCachedFont(font, ref rectangle);
				}
			}
			drawAsPath = ContainsDevanagari(sourceStr);
		}

		// This check runs for all text, outside the script branch, and uses the font as it stands
		// after that branch.
		if (font.Name.ToLower().Equals(PdfNamedAction.b("", 7)))
		{
			font = ResolveCachedFont(font, ref rectangle);
		}

		// The path branch turns the glyphs into outlines with GraphicsPath.AddString, fills them
		// with the brush and then disposes the path. Outside that branch, a layout rectangle with
		// any NaN value means nothing is drawn.
		if (drawAsPath)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddString(sourceStr, font.FontFamily, (int)font.Style, font.Size, rectangle, format);
			kzb().pui(brush, path);
			path.Dispose();
		}
		else if (format != null && font != null && IsValidRectangle(rectangle))
		{
			kzb().pui(sourceStr, font, brush, rectangle, format);
		}
		else if (font != null && IsValidRectangle(rectangle))
		{
			// For a zero-sized layout rectangle with the matching font name, the font is first
			// enlarged so the PDF text matches the GDI+ text height.
			if (rectangle.Width == 0f && rectangle.Height == 0f
				&& font.Name.ToLower().Equals(PdfNamedAction.b("", 7)))
			{
				font = EnlargeFont(sourceStr, font);
			}
			kzb().pui(sourceStr, font, brush, rectangle);
		}

		// Only a brush created from an inline color is disposed. A brush from the object table
		// stays with the table.
		if (ownsBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Enlarges the font until the PDF text is as high as the GDI+ text.
	/// </summary>
	private Font EnlargeFont(string text, Font font)
	{
		using (Bitmap bitmap = new Bitmap(1, 1))
		using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
		{
			// The GDI+ measurement is taken once, and subtracting the padding leaves the original
			// font.Height as a fixed target. The loop grows the size by 0.5 until the PDF measured
			// height reaches that target. Example: with a target of 20 and a PDF height of 18, the
			// font keeps growing until the measured height is at least 20.
			SizeF calculatedSize = graphics.MeasureString(text, font);
			SizeF measuredSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
			float padding = calculatedSize.Height - font.Height;
			while (calculatedSize.Height - padding > measuredSize.Height)
			{
				float increasedFontSize = font.Size + 0.5f;
				// Each step builds a new Font from the name, the larger size and the style. This
				// constructor uses the default point unit, so the incoming font's unit is not
				// carried over.
				font = new Font(font.Name, increasedFontSize, font.Style);
				measuredSize = new LanvoDex.Graphics.PdfTrueTypeFont(font).MeasureString(text);
			}
		}
		return font;
	}

	/// <summary>
	/// Looks the font up in the cache of embedded fonts, or replaces it.
	/// </summary>
	private Font ResolveCachedFont(Font font, ref RectangleF rectangle)
	{
		// The cache is searched first under the lowercased original name with kzb().pum(style)
		// appended, then under the plain name. If neither key is present, the font is replaced
		// with the substitute and the rectangle's Y is adjusted.
		string name = font.OriginalFontName.ToLowerInvariant();
		string styledName = string.Concat(name, kzb().pum(font.Style));
		if (kzb().pvc().Count > 0 && kzb().pvc().ContainsKey(styledName))
		{
			return CreateCachedFont(styledName, font);
		}
		if (kzb().pvc().Count > 0 && kzb().pvc().ContainsKey(name))
		{
			return CreateCachedFont(name, font);
		}
		return ReplaceFont(font, ref rectangle);
	}

	private Font CreateCachedFont(string key, Font font)
	{
		// Takes the first family of the cached private font collection, keeps the requested size
		// and style, and then sets kzb().puo(true).
		CachedFont2 cachedFont = kzb().pvc()[key];
		PrivateFontCollection collection = cachedFont.yxs();
		Font result = new Font(collection.Families[0], font.Size, font.Style);
		kzb().puo(true);
		return result;
	}

	/// <summary>
	/// Replaces the font with the substitute font and keeps the baseline.
	/// </summary>
	private Font ReplaceFont(Font font, ref RectangleF rectangle)
	{
		// The clone is measured and disposed here, while the incoming font itself is not disposed.
		// The substitute keeps the size and style.
		Font original = font.Clone() as Font;
		Font replacement = new Font(PdfNamedAction.b("", 7), font.Size, font.Style);
		AdjustBaseline(original, replacement, ref rectangle);
		original.Dispose();
		return replacement;
	}

	private void AdjustBaseline(Font original, Font replacement, ref RectangleF rectangle)
	{
		LanvoDex.Graphics.PdfFontBase originalFont = new LanvoDex.Graphics.PdfTrueTypeFont(original);
		LanvoDex.Graphics.PdfFontBase replacementFont = new LanvoDex.Graphics.PdfTrueTypeFont(replacement);
		// Y moves by the difference between each font's Height multiplied by the pvt/pwc ratio of
		// its metrics. Example: 12 × 0.8 = 9.6 for the original and 14 × 0.75 = 10.5 for the
		// substitute give Y += -0.9.
		rectangle.Y += originalFont.Height * (originalFont.Metrics.pvt / originalFont.Metrics.pwc)
			- replacementFont.Height * (replacementFont.Metrics.pvt / replacementFont.Metrics.pwc);
	}

	/// <summary>
	/// Executes the draw driver string record.
	/// </summary>
	private void ExecDrawDriverString(byte[] dataArray, int flags)
	{
		Font font = Objects.oea(GetObjectId(flags));
		int startIndex = 0;
		int unitSize = ByteSizes.kys;
		bool ownsBrush;
		// The brush comes first, followed by two fields that are passed over, the glyph count, the
		// UTF-16 glyphs at two bytes each, and then one float position per glyph.
		Brush brush = ReadBrush(dataArray, ref startIndex, flags, out ownsBrush);
		// Skip the options and the matrix flag.
		startIndex += ByteSizes.kyq;
		startIndex += ByteSizes.kyq;
		int length = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		char[] glyphs = System.Text.Encoding.Unicode.GetChars(dataArray, startIndex, length * 2);
		startIndex += length * 2;

		// Each glyph is drawn on its own at its own position. The bounds have zero size and sit
		// font.SizeInPoints above the position, so a position of (50,100) with a 12-point font
		// gives bounds at (50,88).
		foreach (char glyph in glyphs)
		{
			PointF position = ReadPoint(dataArray, ref startIndex, unitSize);
			RectangleF bounds = new RectangleF(position.X, position.Y - font.SizeInPoints, 0f, 0f);
			kzb().pui(glyph.ToString(), font, brush, bounds);
		}

		if (ownsBrush)
		{
			brush.Dispose();
		}
	}

	/// <summary>
	/// Executes the fill closed curve record.
	/// </summary>
	private void ExecFillClosedCurve(byte[] dataArray, int flags)
	{
		// The fill mode comes from bit 0x2000 of the flags, where set gives Winding and clear
		// gives Alternate. The data then holds the brush, the float tension, the point count and
		// the points.
		FillMode fillMode = GetFillMode(flags);
		int startIndex = 0;
		Brush brush = ReadBrush(dataArray, ref startIndex, flags);
		float tension = __n4a44dc15364204a80fe80e90(dataArray, startIndex, ByteSizes.kys);
		startIndex += ByteSizes.kys;
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		int unitSize = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(dataArray, ref startIndex, numPoints, unitSize);
		kzb().pui(brush, points, fillMode, tension);
	}

	/// <summary>
	/// Executes the fill ellipse record.
	/// </summary>
	private void ExecFillEllipse(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 7));
		}
		int startIndex = 0;
		// The brush comes first, then the bounding rectangle in the coordinate size chosen by the
		// flags.
		Brush brush = ReadBrush(dataArray, ref startIndex, flags);
		int unitSize = GetCoordinateSize(flags);
		RectangleF rectangle = ReadRectangle(dataArray, ref startIndex, unitSize);
		kzb().pui(brush, rectangle);
	}

	/// <summary>
	/// Executes the fill path record.
	/// </summary>
	private void ExecFillPath(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 6));
		}
		// The brush is read even when the path id resolves to nothing, and the record is then
		// dropped.
		GraphicsPath path = Objects.oec(GetObjectId(flags)) as GraphicsPath;
		int startIndex = 0;
		Brush brush = ReadBrush(dataArray, ref startIndex, flags);
		if (path == null)
		{
			return;
		}
		kzb().pui(brush, path);
	}

	/// <summary>
	/// Executes the fill pie record.
	/// </summary>
	private void ExecFillPie(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 6));
		}
		int startIndex = 0;
		Brush brush = ReadBrush(dataArray, ref startIndex, flags);
		int unitSize = ByteSizes.kys;
		float startAngle = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float sweepAngle = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		unitSize = GetCoordinateSize(flags);
		RectangleF rectangle = ReadRectangle(dataArray, ref startIndex, unitSize);
		// The rectangle is passed as separate components, followed by the two angles.
		kzb().pui(brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, startAngle, sweepAngle);
	}

	/// <summary>
	/// Executes the fill polygon record.
	/// </summary>
	private void ExecFillPolygon(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 9));
		}
		int startIndex = 0;
		// The data holds the brush, the point count and then the points, which are read in the
		// coordinate size chosen by the flags.
		Brush brush = ReadBrush(dataArray, ref startIndex, flags);
		int unitSize = ByteSizes.kyq;
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		unitSize = GetCoordinateSize(flags);
		PointF[] points = ReadPoints(dataArray, ref startIndex, numPoints, unitSize);
		kzb().pui(brush, points);
	}

	/// <summary>
	/// Executes the fill rects record. The first fill that would paint an
	/// opaque background is skipped.
	/// </summary>
	private void ExecFillRects(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 14));
		}
		int startIndex = 0;
		Brush brush = ReadBrush(dataArray, ref startIndex, flags);
		int unitSize = ByteSizes.kyq;
		int numRects = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		unitSize = GetCoordinateSize(flags);
		RectangleF[] rects = new RectangleF[numRects];
		for (int index = 0; index < numRects; index++)
		{
			rects[index] = ReadRectangle(dataArray, ref startIndex, unitSize);
		}

		// While isOpaque is still true, a fill is skipped and the flag cleared when the brush is
		// not a SolidBrush or any of its alpha, red, green or blue channels is 255. A solid brush
		// with no channel at 255 is drawn and leaves the flag set. Example: alpha 128 with
		// (255,0,0) is skipped, while alpha 128 with (10,20,30) is drawn.
		if (isOpaque)
		{
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush == null
				|| solidBrush.Color.A == 255
				|| solidBrush.Color.R == 255
				|| solidBrush.Color.G == 255
				|| solidBrush.Color.B == 255)
			{
				isOpaque = false;
				return;
			}
		}
		kzb().pui(brush, rects);
	}

	/// <summary>
	/// Executes the fill region record.
	/// </summary>
	private void ExecFillRegion(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 9));
		}
		int startIndex = 0;
		// The brush comes first, and the region id comes from the flags.
		Brush brush = ReadBrush(dataArray, ref startIndex, flags);
		Region region = Objects.oec(GetObjectId(flags)) as Region;
		if (region == null)
		{
			return;
		}
		kzb().pui(brush, region);
	}

	/// <summary>
	/// Executes the object record and stores the graphics object.
	/// </summary>
	private void ExecObject(byte[] dataArray, int flags)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 14));
		}
		// The object type sits in bits 8 to 15 and the id in the low byte, so flags 0x0305 give
		// type 0x0300 and id 5.
		ObjectType objectType = (ObjectType)(flags & 0xFF00);
		int objectId = GetObjectId(flags);
		int start = 0;
		object graphicsObject = null;
		switch (objectType)
		{
			case ObjectType.Brush:
				graphicsObject = ReadBrushObject(dataArray, ref start);
				break;
			case ObjectType.Pen:
				graphicsObject = ReadPen(dataArray, ref start);
				break;
			case ObjectType.Path:
				graphicsObject = ReadPath(dataArray, ref start);
				break;
			case ObjectType.Region:
				graphicsObject = ReadRegion(dataArray, ref start);
				break;
			case ObjectType.Image:
				graphicsObject = ReadImage(dataArray, ref start);
				break;
			case ObjectType.Font:
				graphicsObject = ReadFont(dataArray, ref start);
				break;
			case ObjectType.StringFormat:
				graphicsObject = ReadStringFormat(dataArray, ref start);
				break;
		}
		// Objects of a type with no case above, and readers that return null, leave the table
		// untouched.
		if (graphicsObject != null)
		{
			Objects.oeb(objectId, graphicsObject);
		}
	}

	/// <summary>
	/// Reads a pen object.
	/// </summary>
	private Pen ReadPen(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 13));
		}
		// Cleared first so that a pen without a custom end cap does not inherit an earlier pen's
		// cap path.
		currentPath = null;
		// The version is kept because the custom end cap scan below stops at the next Int32 equal
		// to it.
		int version = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		startIndex += ByteSizes.kyq;
		int unitSize = ByteSizes.kys;

		// The fixed fields are the version, one skipped Int32, the pen data flags, one more
		// skipped Int32, and the width. The optional fields follow in flag order, and each is
		// present only when its flag is set.
		PenFlags penFlag = (PenFlags)BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		startIndex += ByteSizes.kyq;

		float width = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		// The color is empty here, and the brush read at the end supplies the pen's fill.
		Pen pen = new Pen(Color.Empty, width);

		if ((penFlag & PenFlags.Transform) != 0)
		{
			pen.Transform = ReadMatrix(dataArray, ref startIndex, ByteSizes.kys);
		}
		if ((penFlag & PenFlags.StartCap) != 0)
		{
			pen.StartCap = (LineCap)BitConverter.ToInt32(dataArray, startIndex);
			startIndex += ByteSizes.kyq;
		}
		if ((penFlag & PenFlags.EndCap) != 0)
		{
			pen.EndCap = (LineCap)BitConverter.ToInt32(dataArray, startIndex);
			startIndex += ByteSizes.kyq;
		}
		if ((penFlag & PenFlags.LineJoin) != 0)
		{
			pen.LineJoin = (LineJoin)BitConverter.ToInt32(dataArray, startIndex);
			startIndex += ByteSizes.kyq;
		}
		if ((penFlag & PenFlags.MiterLimit) != 0)
		{
			pen.MiterLimit = BitConverter.ToSingle(dataArray, startIndex);
			startIndex += ByteSizes.kys;
		}
		if ((penFlag & PenFlags.DashStyle) != 0)
		{
			pen.DashStyle = (DashStyle)BitConverter.ToInt32(dataArray, startIndex);
			startIndex += ByteSizes.kyq;
		}
		if ((penFlag & PenFlags.DashCap) != 0)
		{
			pen.DashCap = (DashCap)BitConverter.ToInt32(dataArray, startIndex);
			startIndex += ByteSizes.kyq;
		}
		if ((penFlag & PenFlags.DashOffset) != 0)
		{
			pen.DashOffset = BitConverter.ToSingle(dataArray, startIndex);
			startIndex += ByteSizes.kys;
		}
		if ((penFlag & PenFlags.DashPattern) != 0)
		{
			pen.DashPattern = ReadFloatArray(dataArray, ref startIndex, ByteSizes.kys);
		}
		if ((penFlag & PenFlags.Alignment) != 0)
		{
			pen.Alignment = (PenAlignment)BitConverter.ToInt32(dataArray, startIndex);
			startIndex += ByteSizes.kyq;
		}
		if ((penFlag & PenFlags.CompoundArray) != 0)
		{
			pen.CompoundArray = ReadFloatArray(dataArray, ref startIndex, ByteSizes.kys);
		}
		if ((penFlag & PenFlags.CustomStartCap) != 0)
		{
			// The custom start cap is not parsed: its byte size is read and that many bytes are
			// stepped over.
			int capSize = BitConverter.ToInt32(dataArray, startIndex);
			startIndex += ByteSizes.kyq;
			startIndex += capSize;
		}
		if ((penFlag & PenFlags.CustomEndCap) != 0)
		{
			// Four Int32-sized steps are skipped, and the next value is taken as the end cap
			// style. The loop then steps one Int32 at a time until it finds a value equal to the
			// version, where the cap path begins. If nothing matches, BitConverter throws at the
			// end of the buffer and PlayRecord absorbs the exception.
			startIndex += 4 * ByteSizes.kyq;
			LineCap endCap = (LineCap)BitConverter.ToInt32(dataArray, startIndex);
			int marker;
			do
			{
				startIndex += ByteSizes.kyq;
				marker = BitConverter.ToInt32(dataArray, startIndex);
			}
			while (marker != version);

			GraphicsPath capPath = ReadCapPath(dataArray, ref startIndex, (int)penFlag);
			// A copy of the cap path's points and types is kept in currentPath. The width and end
			// cap are set again after the cap is read.
			currentPath = new GraphicsPath(capPath.PathPoints, capPath.PathTypes);
			pen.Width = width;
			pen.EndCap = endCap;
		}

		// The pen's brush object follows the optional fields.
		pen.Brush = ReadBrushObject(dataArray, ref startIndex);
		return pen;
	}

	/// <summary>
	/// Reads the path of a custom line cap.
	/// </summary>
	private GraphicsPath ReadCapPath(byte[] dataArray, ref int startIndex, int flags)
	{
		// The fields are one skipped Int32, the point count, another skipped Int32, the points,
		// and then one type byte per point. The coordinate size is chosen from the flags passed
		// in.
		startIndex += ByteSizes.kyq;
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		startIndex += ByteSizes.kyq;
		PointF[] points = ReadPoints(dataArray, ref startIndex, numPoints, GetCoordinateSize(flags));
		byte[] types = new byte[numPoints];
		Array.Copy(dataArray, startIndex, types, 0, numPoints);
		GraphicsPath path = new GraphicsPath(points, types);
		startIndex += numPoints;
		return path;
	}

	/// <summary>
	/// Reads an image object, either a bitmap or a metafile.
	/// </summary>
	private Image ReadImage(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 16));
		}
		// Skips the version and reads the format, and the enum's default value yields no image.
		startIndex += ByteSizes.kyq;
		int unitSize = ByteSizes.kyq;
		ObjectImageFormat imageFormat = (ObjectImageFormat)BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		if (imageFormat == default(ObjectImageFormat))
		{
			return null;
		}

		int imageSize = 0;
		if (imageFormat == ObjectImageFormat.Bitmap)
		{
			int width = BitConverter.ToInt32(dataArray, startIndex);
			startIndex += unitSize;
			int height = BitConverter.ToInt32(dataArray, startIndex);
			startIndex += unitSize;
			int stride = BitConverter.ToInt32(dataArray, startIndex);
			startIndex += unitSize;
			PixelFormat format = (PixelFormat)BitConverter.ToInt32(dataArray, startIndex);
			startIndex += unitSize;
			// Raw pixels are assumed when width, height and stride are all non-zero. Otherwise the
			// rest of the buffer after one skipped Int32 is decoded as a compressed image.
			bool isRawPixels = width != 0 && height != 0 && stride != 0;
			startIndex += ByteSizes.kyq;

			if (isRawPixels)
			{
				// Negative sizes, or pixel data longer than what remains of the buffer, throw
				// before anything is allocated. The check uses long so that stride × height cannot
				// overflow.
				if (width < 0 || height < 0 || stride < 0
					|| (long)stride * height > (long)dataArray.Length - startIndex)
				{
					throw new ArgumentOutOfRangeException();
				}
				imageSize = stride * height;
				byte[] dataByte = new byte[imageSize];
				Array.Copy(dataArray, startIndex, dataByte, 0, imageSize);
				Bitmap bitmap = new Bitmap(width, height, format);
				BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, format);
				try
				{
					// Rows are copied one at a time because the source stride and the bitmap's
					// stride can differ. Example: a source stride of 12 and a bitmap stride of 16
					// copy 12 bytes per row, with row 2 coming from offset 24 and landing at Scan0
					// + 32.
					int rowSize = Math.Min(stride, bitmapData.Stride);
					if (rowSize > 0)
					{
						for (int row = 0; row < height; row++)
						{
							IntPtr target = new IntPtr(bitmapData.Scan0.ToInt64() + (long)row * bitmapData.Stride);
							Marshal.Copy(dataByte, row * stride, target, rowSize);
						}
					}
				}
				finally
				{
					// UnlockBits runs in finally, so the bitmap is unlocked even if a row copy
					// throws.
					bitmap.UnlockBits(bitmapData);
				}
				return bitmap;
			}
			imageSize = dataArray.Length - startIndex;
		}
		else if (imageFormat == ObjectImageFormat.Metafile)
		{
			// For metafiles one Int32 is skipped, and then the byte length of the embedded data is
			// read.
			startIndex += ByteSizes.kyq;
			imageSize = BitConverter.ToInt32(dataArray, startIndex);
			startIndex += ByteSizes.kyq;
		}

		// The stream wraps the record buffer and is not disposed, because Image.FromStream needs
		// it open for the image's lifetime.
		MemoryStream imageStream = new MemoryStream(dataArray, startIndex, imageSize);
		return Image.FromStream(imageStream);
	}

	/// <summary>
	/// Reads a path object.
	/// </summary>
	private GraphicsPath ReadPath(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 8));
		}
		// Point types are padded to a multiple of four bytes, and the padding is skipped after
		// they are read.
		const int PAD = 4;
		// The fields are the version (skipped), the point count, the path flags, the points, and
		// one type byte per point. The path flags choose both the fill mode and the coordinate
		// size.
		startIndex += ByteSizes.kyq;
		GraphicsPath graphicsPath;
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		int pathFlags = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		FillMode fillMode = GetFillMode(pathFlags);

		if (numPoints > 0)
		{
			PointF[] points = ReadPoints(dataArray, ref startIndex, numPoints, GetCoordinateSize(pathFlags));
			byte[] types = new byte[numPoints];
			Array.Copy(dataArray, startIndex, types, 0, numPoints);
			graphicsPath = new GraphicsPath(points, types);
			startIndex += numPoints;
			// Example: 5 points leave a remainder of 1, so 3 padding bytes are skipped, while 8
			// points need none.
			int remainder = numPoints % PAD;
			if (remainder > 0)
			{
				startIndex += PAD - remainder;
			}
		}
		else
		{
			// A count of zero or less gives an empty path, which still receives the fill mode.
			graphicsPath = new GraphicsPath();
		}
		graphicsPath.FillMode = fillMode;
		return graphicsPath;
	}

	/// <summary>
	/// Reads a region object and combines its nodes.
	/// </summary>
	private Region ReadRegion(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 9));
		}
		startIndex += ByteSizes.kyq;
		int unitSize = ByteSizes.kyq;
		int nodeCount = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		// The stored count is halved to give the number of combine modes, which are stored in
		// reverse. With 2 modes, the first value read goes into modes[1] and the second into
		// modes[0].
		nodeCount /= 2;

		CombineMode[] modes = new CombineMode[nodeCount];
		for (int index = 0; index < nodeCount; index++)
		{
			modes[modes.Length - 1 - index] = (CombineMode)BitConverter.ToInt32(dataArray, startIndex);
			startIndex += unitSize;
		}

		// The first node starts the region, and each further node is combined into it with
		// modes[index] in order. The loop stops early when the buffer runs out.
		Region region = ReadRegionNode(dataArray, ref startIndex, unitSize);
		for (int index = 0; index < modes.Length; index++)
		{
			if (startIndex >= dataArray.Length)
			{
				break;
			}
			Region node = ReadRegionNode(dataArray, ref startIndex, unitSize);
			region = CombineRegion(region, node, modes[index]);
		}
		return region;
	}

	private Region ReadRegionNode(byte[] dataArray, ref int startIndex, int unitSize)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 10));
		}
		Region region = null;
		// Each node starts with its kind. A rectangle is read with the unit size passed in, a path
		// is read through ReadRegionPath, and an unrecognised kind returns null.
		ObjectRegionInitState initState = (ObjectRegionInitState)BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;

		switch (initState)
		{
			case ObjectRegionInitState.Rectangle:
				RectangleF rect = ReadRectangle(dataArray, ref startIndex, unitSize);
				region = new Region(rect);
				break;
			case ObjectRegionInitState.GraphpicsPath:
				GraphicsPath path = ReadRegionPath(dataArray, ref startIndex);
				if (path != null)
				{
					region = new Region(path);
				}
				break;
			case ObjectRegionInitState.Empty:
				// Empty and infinite nodes read no further data.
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

	private GraphicsPath ReadRegionPath(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 11));
		}
		// Skips the Int32 in front of the path and then reads it as an ordinary path object.
		startIndex += ByteSizes.kyq;
		return ReadPath(dataArray, ref startIndex);
	}

	/// <summary>
	/// Combines the current region into the base region.
	/// </summary>
	private Region CombineRegion(Region baseRegion, Region currentRegion, CombineMode mode)
	{
		// Replace returns a clone of the node and leaves the base region as it was, while every
		// other mode changes the base in place. A mode outside these six leaves the base
		// unchanged.
		if (baseRegion == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 10));
		}
		if (currentRegion == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 10));
		}
		switch (mode)
		{
			case CombineMode.Replace:
				baseRegion = currentRegion.Clone();
				break;
			case CombineMode.Intersect:
				baseRegion.Intersect(currentRegion);
				break;
			case CombineMode.Union:
				baseRegion.Union(currentRegion);
				break;
			case CombineMode.Xor:
				baseRegion.Xor(currentRegion);
				break;
			case CombineMode.Exclude:
				baseRegion.Exclude(currentRegion);
				break;
			case CombineMode.Complement:
				baseRegion.Complement(currentRegion);
				break;
		}
		return baseRegion;
	}

	/// <summary>
	/// Reads a font object.
	/// </summary>
	private Font ReadFont(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 5));
		}
		// The fields are the version (skipped), the float em size, the unit, the style, one
		// skipped Int32, the name length, and the UTF-16 name.
		startIndex += ByteSizes.kyq;
		int unitSize = ByteSizes.kys;
		float emSize = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		// The em size is divided by kzb().puu(), so 24 with a puu() of 2 gives 12.
		// ExecSetPageTransform multiplies that same value.
		emSize /= kzb().puu();

		GraphicsUnit unit = (GraphicsUnit)BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		FontStyle style = (FontStyle)BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		startIndex += ByteSizes.kyq;

		int length = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		// The name takes two bytes per character, so a length of 6 reads 12 bytes.
		int byteCount = length << 1;
		char[] charBuff = System.Text.Encoding.Unicode.GetChars(dataArray, startIndex, byteCount);
		startIndex += byteCount;
		return new Font(new string(charBuff), emSize, style, unit);
	}

	/// <summary>
	/// Reads a string format object.
	/// </summary>
	private StringFormat ReadStringFormat(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4cf", 9));
		}
		// The fields, in order, are the version, the format flags, the language, the alignment,
		// the line alignment, the digit substitution method and language, the first tab offset,
		// the hotkey prefix, 12 skipped bytes, the trimming, the tab stop count, the range count,
		// and then the tab stops and ranges.
		startIndex += ByteSizes.kyq;
		int dataSize = ByteSizes.kyq;

		int value = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += dataSize;
		StringFormat format = new StringFormat((StringFormatFlags)value);

		// Skip the language.
		startIndex += dataSize;
		value = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += dataSize;
		format.Alignment = (StringAlignment)value;

		value = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += dataSize;
		format.LineAlignment = (StringAlignment)value;

		value = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += dataSize;
		StringDigitSubstitute method = (StringDigitSubstitute)value;
		// Only the low 16 bits of the digit language are kept, so 0x12345678 becomes 0x5678.
		int digitLanguage = BitConverter.ToInt32(dataArray, startIndex) & 0xFFFF;
		startIndex += dataSize;
		format.SetDigitSubstitution(digitLanguage, method);

		float firstTabOffset = BitConverter.ToSingle(dataArray, startIndex);
		startIndex += ByteSizes.kys;

		value = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += dataSize;
		format.HotkeyPrefix = (HotkeyPrefix)value;

		startIndex += 12;
		value = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += dataSize;
		format.Trimming = (StringTrimming)value;

		int numTabStops = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += dataSize;
		int numRanges = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += dataSize;

		// Tab stops are set only when there are any, and the first tab offset read earlier is
		// applied together with them.
		if (numTabStops > 0)
		{
			float[] tabStops = new float[numTabStops];
			for (int tabIndex = 0; tabIndex < numTabStops; tabIndex++)
			{
				tabStops[tabIndex] = BitConverter.ToSingle(dataArray, startIndex);
				startIndex += ByteSizes.kys;
			}
			format.SetTabStops(firstTabOffset, tabStops);
		}

		if (numRanges > 0)
		{
			CharacterRange[] characterRanges = new CharacterRange[numRanges];
			for (int rangeIndex = 0; rangeIndex < numRanges; rangeIndex++)
			{
				int first = BitConverter.ToInt32(dataArray, startIndex);
				startIndex += ByteSizes.kyq;
				int last = BitConverter.ToInt32(dataArray, startIndex);
				startIndex += ByteSizes.kyq;
				// Ranges are stored as first and last, but CharacterRange needs a length. So first
				// 2 and last 7 give a range starting at 2 with length 5.
				characterRanges[rangeIndex] = new CharacterRange(first, last - first);
			}
			format.SetMeasurableCharacterRanges(characterRanges);
		}
		return format;
	}

	/// <summary>
	/// Reads a brush object.
	/// </summary>
	private Brush ReadBrushObject(byte[] dataArray, ref int startIndex)
	{
		// Skips the version and reads the brush type. A type without a case returns null.
		startIndex += ByteSizes.kyq;
		BrushType type = (BrushType)BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		Brush brush = null;
		switch (type)
		{
			case BrushType.SolidBrush:
				brush = new SolidBrush(ReadColor(dataArray, ref startIndex));
				break;
			case BrushType.HatchBrush:
				brush = ReadHatchBrush(dataArray, ref startIndex);
				break;
			case BrushType.TextureBrush:
				brush = ReadTextureBrush(dataArray, ref startIndex);
				break;
			case BrushType.PathGradientBrush:
				brush = ReadPathGradientBrush(dataArray, ref startIndex);
				break;
			case BrushType.LienarGradientBrush:
				brush = ReadLinearGradientBrush(dataArray, ref startIndex);
				break;
		}
		return brush;
	}

	/// <summary>
	/// Reads a hatch brush.
	/// </summary>
	private Brush ReadHatchBrush(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 12));
		}
		// The fields are the hatch style followed by the foreground and background colors.
		int unitSize = ByteSizes.kyq;
		HatchStyle style = (HatchStyle)BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		Color foreColor = ReadColor(dataArray, ref startIndex);
		Color backColor = ReadColor(dataArray, ref startIndex);
		return new HatchBrush(style, foreColor, backColor);
	}

	/// <summary>
	/// Reads a linear gradient brush.
	/// </summary>
	private Brush ReadLinearGradientBrush(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 14));
		}
		// Four colors are read so that the index stays in step, but only the first two build the
		// brush, at angle 0 across the rectangle.
		int numColors = 4;
		GradientBrushFlags flags = ReadGradientBrushFlags(dataArray, ref startIndex);
		WrapMode wrapMode = ReadWrapMode(dataArray, ref startIndex);
		int unitSize = ByteSizes.kys;
		RectangleF rect = ReadRectangle(dataArray, ref startIndex, unitSize);
		Color[] colors = new Color[numColors];
		for (int colorIndex = 0; colorIndex < numColors; colorIndex++)
		{
			colors[colorIndex] = ReadColor(dataArray, ref startIndex);
		}

		LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[1], 0f);
		// The blend is reset here, and a blend-factors block replaces it below.
		brush.Blend = new Blend();
		brush.WrapMode = wrapMode;

		int flagBits = (int)flags;
		// The optional blocks are read in the order transform, blend factors, preset colors, and
		// each is present only when its bit is set. The preset colors are also skipped when no
		// data remains.
		if ((flagBits & BrushDataTransform) > 0)
		{
			brush.Transform = ReadMatrix(dataArray, ref startIndex, unitSize);
		}
		if ((flagBits & BrushDataBlendFactors) > 0)
		{
			float[] positions;
			float[] factors;
			startIndex = ReadBlendFactors(dataArray, startIndex, ByteSizes.kys, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((flagBits & BrushDataPresetColors) > 0 && startIndex < dataArray.Length)
		{
			brush.InterpolationColors = ReadColorBlend(dataArray, ref startIndex, ByteSizes.kys);
		}
		// Gamma correction is set from its bit every time, so a clear bit turns it off.
		brush.GammaCorrection = (flagBits & BrushDataGammaCorrected) > 0;
		return brush;
	}

	/// <summary>
	/// Reads a path gradient brush.
	/// </summary>
	private Brush ReadPathGradientBrush(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 2));
		}
		// The fields are the flags, the wrap mode, the center color, the float center point, the
		// surround color count and colors, the boundary path size, the boundary path, and then the
		// optional blocks in flag order.
		GradientBrushFlags flags = ReadGradientBrushFlags(dataArray, ref startIndex);
		WrapMode wrapMode = ReadWrapMode(dataArray, ref startIndex);
		Color centerColor = ReadColor(dataArray, ref startIndex);
		PointF centerPoint = ReadPoint(dataArray, ref startIndex, ByteSizes.kys);
		int numColors = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		Color[] surroundColors = new Color[numColors];
		for (int colorIndex = 0; colorIndex < numColors; colorIndex++)
		{
			surroundColors[colorIndex] = ReadColor(dataArray, ref startIndex);
		}

		// Skip the size of the boundary path.
		startIndex += ByteSizes.kyq;
		GraphicsPath graphicsPath = ReadPath(dataArray, ref startIndex);
		// The brush is built from the path's points only; the path's types and fill mode are not
		// passed on.
		PathGradientBrush brush = new PathGradientBrush(graphicsPath.PathPoints, wrapMode);
		brush.CenterColor = centerColor;
		brush.CenterPoint = centerPoint;
		brush.SurroundColors = surroundColors;
		brush.Blend = new Blend();

		if ((flags & GradientBrushFlags.Matrix) != 0)
		{
			brush.Transform = ReadMatrix(dataArray, ref startIndex, ByteSizes.kys);
		}
		if ((flags & GradientBrushFlags.Blend) != 0)
		{
			float[] positions;
			float[] factors;
			startIndex = ReadBlendFactors(dataArray, startIndex, ByteSizes.kys, out positions, out factors);
			Blend blend = new Blend();
			blend.Factors = factors;
			blend.Positions = positions;
			brush.Blend = blend;
		}
		if ((flags & GradientBrushFlags.ColorBlend) != 0)
		{
			brush.InterpolationColors = ReadColorBlend(dataArray, ref startIndex, ByteSizes.kys);
		}
		if ((flags & GradientBrushFlags.FocusScales) != 0)
		{
			// One Int32 is skipped before the two focus scale floats.
			startIndex += ByteSizes.kyq;
			brush.FocusScales = ReadPoint(dataArray, ref startIndex, ByteSizes.kys);
		}
		return brush;
	}

	/// <summary>
	/// Reads a texture brush.
	/// </summary>
	private Brush ReadTextureBrush(byte[] dataArray, ref int startIndex)
	{
		// The fields are the brush data flags, the wrap mode, an optional matrix when bit 0x02 is
		// set, and then the image object.
		int brushDataFlags = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		bool hasTransform = (brushDataFlags & 0x02) != 0;
		WrapMode wrapMode = ReadWrapMode(dataArray, ref startIndex);
		Matrix matrix = null;
		if (hasTransform)
		{
			matrix = ReadMatrix(dataArray, ref startIndex, ByteSizes.kys);
		}
		Image image = ReadImage(dataArray, ref startIndex);
		TextureBrush brush = new TextureBrush(image, wrapMode);
		if (hasTransform)
		{
			brush.Transform = matrix;
		}
		return brush;
	}

	/// <summary>
	/// Returns the size of a coordinate: compressed or floating point.
	/// </summary>
	private int GetCoordinateSize(int flags)
	{
		// Bit 0x4000 selects the compressed coordinate size kyr; otherwise values of size kys are
		// read.
		if ((flags & 0x4000) != 0)
		{
			return ByteSizes.kyr;
		}
		return ByteSizes.kys;
	}

	private WrapMode ReadWrapMode(byte[] dataArray, ref int startIndex)
	{
		int mode = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		return (WrapMode)mode;
	}

	private GradientBrushFlags ReadGradientBrushFlags(byte[] dataArray, ref int startIndex)
	{
		int flags = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		return (GradientBrushFlags)flags;
	}

	/// <summary>
	/// Reads the blend positions and factors, sorted by position.
	/// </summary>
	/// <returns>The index after the blend data.</returns>
	private int ReadBlendFactors(byte[] dataArray, int startIndex, int unitSize, out float[] positions, out float[] factors)
	{
		// The data holds the count, then all positions, then all factors, and Array.Sort reorders
		// the factors together with the positions. Example: positions [1, 0, 0.5] with factors [a,
		// b, c] become [0, 0.5, 1] and [b, c, a]. The index after the data is returned instead of
		// being passed by ref.
		int numPoints = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		positions = new float[numPoints];
		factors = new float[numPoints];
		for (int i = 0; i < numPoints; i++)
		{
			positions[i] = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
			startIndex += unitSize;
		}
		for (int i = 0; i < numPoints; i++)
		{
			factors[i] = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
			startIndex += unitSize;
		}
		Array.Sort(positions, factors);
		return startIndex;
	}

	/// <summary>
	/// Reads the preset colors of a gradient brush.
	/// </summary>
	private ColorBlend ReadColorBlend(byte[] dataArray, ref int startIndex, int unitSize)
	{
		// The data holds the count, the positions, and then one color for each. The colors are
		// sorted with the positions, the same way ReadBlendFactors sorts factors.
		int numColors = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		float[] positions = new float[numColors];
		for (int i = 0; i < numColors; i++)
		{
			positions[i] = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
			startIndex += unitSize;
		}
		Color[] colors = new Color[numColors];
		for (int i = 0; i < numColors; i++)
		{
			colors[i] = ReadColor(dataArray, ref startIndex);
		}
		ColorBlend colorBlend = new ColorBlend(numColors);
		Array.Sort(positions, colors);
		colorBlend.Positions = positions;
		colorBlend.Colors = colors;
		return colorBlend;
	}

	private PointF[] ReadPoints(byte[] dataArray, ref int startIndex, int numPoints, int unitSize)
	{
		// Reads the points back to back through ReadPoint, advancing startIndex each time. A count
		// of 0 returns an empty array.
		PointF[] points = new PointF[numPoints];
		for (int pointIndex = 0; pointIndex < numPoints; pointIndex++)
		{
			points[pointIndex] = ReadPoint(dataArray, ref startIndex, unitSize);
		}
		return points;
	}

	private PointF ReadPoint(byte[] dataArray, ref int startIndex, int unitSize)
	{
		// Reads x then y, each unitSize bytes long.
		float x = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float y = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		return new PointF(x, y);
	}

	private RectangleF ReadRectangle(byte[] dataArray, ref int startIndex, int unitSize)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 2));
		}
		// Reads four values of unitSize each: x, y, width and height.
		float x = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float y = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float width = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		float height = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
		startIndex += unitSize;
		return new RectangleF(x, y, width, height);
	}

	private Rectangle ReadIntRectangle(byte[] dataArray, ref int startIndex)
	{
		int unitSize = ByteSizes.kyq;
		// Reads four Int32 values, x, y, width and height, for the EMF header bounds.
		int x = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		int y = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		int width = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		int height = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += unitSize;
		return new Rectangle(x, y, width, height);
	}

	/// <summary>
	/// Reads an integer without moving the index.
	/// </summary>
	private int PeekInt32(byte[] dataArray, ref int startIndex)
	{
		// startIndex is taken by ref but never changed, so the next read starts at the same
		// position.
		return BitConverter.ToInt32(dataArray, startIndex);
	}

	/// <summary>
	/// Reads a color stored as blue, green, red and alpha bytes.
	/// </summary>
	private Color ReadColor(byte[] dataArray, ref int startIndex)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 6));
		}
		// The byte order is blue, green, red, alpha, so bytes 0x10, 0x20, 0x30, 0xFF give alpha
		// 255, red 0x30, green 0x20 and blue 0x10.
		byte blue = dataArray[startIndex];
		startIndex++;
		byte green = dataArray[startIndex];
		startIndex++;
		byte red = dataArray[startIndex];
		startIndex++;
		byte alpha = dataArray[startIndex];
		startIndex++;
		return Color.FromArgb(alpha, red, green, blue);
	}

	private Matrix ReadMatrix(byte[] dataArray, ref int startIndex, int unitSize)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 7));
		}
		// The six elements come in the order the Matrix constructor takes them: m11, m12, m21,
		// m22, dx, dy.
		float[] elements = new float[6];
		for (int elementIndex = 0; elementIndex < elements.Length; elementIndex++)
		{
			elements[elementIndex] = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
			startIndex += unitSize;
		}
		return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	private CombineMode GetCombineMode(int flags)
	{
		// Takes bits 8 to 15 of the flags, so flags 0x0103 give 1, which is CombineMode.Intersect.
		return (CombineMode)((flags >> 8) & 0xFF);
	}

	private MatrixOrder GetMatrixOrder(int flags)
	{
		// When bit 0x2000 is set the new matrix is appended; when it is clear the matrix is
		// prepended.
		if ((flags & 0x2000) != 0)
		{
			return MatrixOrder.Append;
		}
		return MatrixOrder.Prepend;
	}

	private float[] ReadFloatArray(byte[] dataArray, ref int startIndex, int unitSize)
	{
		if (dataArray == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\x485\x4dd", 14));
		}
		// A count is followed by that many values, and a count of zero returns an empty array.
		int count = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		float[] values = new float[count];
		for (int index = 0; index < count; index++)
		{
			values[index] = __n4a44dc15364204a80fe80e90(dataArray, startIndex, unitSize);
			startIndex += unitSize;
		}
		return values;
	}

	private int GetObjectId(int flags)
	{
		// The object id is the low byte, so flags 0x8203 give id 3.
		return flags & 0xFF;
	}

	/// <summary>
	/// Determines whether the record carries a color instead of a brush id.
	/// </summary>
	private bool IsSolidColor(int flags)
	{
		// When bit 0x8000 is set, ReadBrush reads a four-byte color; when it is clear, it reads an
		// Int32 object id.
		return (flags & 0x8000) > 0;
	}

	private FillMode GetFillMode(int flags)
	{
		// When bit 0x2000 is set the fill mode is Winding, otherwise it is Alternate. ReadPath
		// applies the same test to the path flags.
		if ((flags & 0x2000) != 0)
		{
			return FillMode.Winding;
		}
		return FillMode.Alternate;
	}

	/// <summary>
	/// Reads a brush given either as a color or as an object id.
	/// </summary>
	private Brush ReadBrush(byte[] dataArray, ref int startIndex, int flags)
	{
		// An inline color creates a new SolidBrush; otherwise the Int32 id is resolved through
		// Objects.oeb. Both branches advance startIndex past the field.
		if (IsSolidColor(flags))
		{
			return new SolidBrush(ReadColor(dataArray, ref startIndex));
		}
		int brushId = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		return Objects.oeb(brushId);
	}

	/// <summary>
	/// Reads a brush given either as a color or as an object id.
	/// </summary>
	/// <param name="isNewBrush">True when the brush was created here and must be disposed.</param>
	private Brush ReadBrush(byte[] dataArray, ref int startIndex, int flags, out bool isNewBrush)
	{
		// Reads the field the same way as the three-argument overload, but also reports through
		// isNewBrush whether the caller owns the brush.
		if (IsSolidColor(flags))
		{
			isNewBrush = true;
			return new SolidBrush(ReadColor(dataArray, ref startIndex));
		}
		int brushId = BitConverter.ToInt32(dataArray, startIndex);
		startIndex += ByteSizes.kyq;
		isNewBrush = false;
		return Objects.oeb(brushId);
	}

	private bool IsValidRectangle(RectangleF rectangle)
	{
		// Only NaN is rejected, so infinities, zero sizes and negative sizes all pass.
		return !float.IsNaN(rectangle.X)
			&& !float.IsNaN(rectangle.Y)
			&& !float.IsNaN(rectangle.Width)
			&& !float.IsNaN(rectangle.Height);
	}

	/// <summary>
	/// Re-encodes a bitmap that is not a PNG; returns null when nothing is to be done.
	/// </summary>
	private MemoryStream ConvertImageToMemoryStream(Image image)
	{
		// Only bitmaps that are not already PNG are re-encoded. Metafiles, PNGs and null give
		// null, which tells the caller to draw the original.
		if (image == null || !(image is Bitmap) || image.RawFormat.Equals(ImageFormat.Png))
		{
			return null;
		}

		MemoryStream imageData = new MemoryStream();
		// The encoder is given a single quality parameter with the value 100.
		EncoderParameter quality = new EncoderParameter(Encoder.Quality, (byte)100);
		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = quality;

		ImageCodecInfo codec = null;
		// The encoder is chosen by comparing MIME types against a name from PdfNamedAction.b. If
		// none matches, the empty stream is disposed and null is returned.
		foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
		{
			if (info.MimeType == PdfNamedAction.b("", 7))
			{
				codec = info;
				break;
			}
		}

		if (codec == null)
		{
			imageData.Dispose();
			return null;
		}

		try
		{
			try
			{
				// A failed save disposes the stream and returns null instead of throwing. The
				// quality parameter is disposed in every case.
				image.Save(imageData, codec, parameters);
			}
			catch
			{
				imageData.Dispose();
				imageData = null;
			}
		}
		finally
		{
			quality.Dispose();
		}
		return imageData;
	}

	/// <summary>
	/// Determines whether the text contains Devanagari characters.
	/// </summary>
	private bool ContainsDevanagari(string text)
	{
		foreach (char character in text)
		{
			// Checks each character against the Unicode Devanagari block, U+0900 to U+097F
			// inclusive, and returns true at the first hit.
			if (character >= 0x0900 && character <= 0x097F)
			{
				return true;
			}
		}
		return false;
	}
}

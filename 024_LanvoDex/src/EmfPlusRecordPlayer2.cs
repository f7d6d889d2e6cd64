/*
 * Plays back an EMF+ record stream: it reads each record from the surface's reader and turns it
 * into graphics commands on that same surface. PlayRecords first checks a size-and-signature
 * prefix and fixes an end position. It then loops record by record, and PlayRecord dispatches on
 * each record's type to a handler that reads the payload in order and hands the result to
 * Commands(). Record flags come from Parameters().opv(), not from the stream. Most fill handlers
 * call renderState.mov() and pass int.MaxValue with the shared renderState, while draw handlers
 * pass a pen id and a null render state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusRecordPlayer2 : IDisposable
{
	// "EMF+" read as a little-endian 32-bit value.
	private const int EmfPlusSignature = 0x2B464D45;

	/// <summary>
	/// Shared by all fill and text handlers, which call mov() on it before building their elements.
	/// </summary>
	private readonly RenderState renderState;

	private readonly ObjectRegistry objectRegistry;

	private readonly PlaybackSurface surface;

	/// <summary>
	/// Size value read by ReadHeader, which counts the four signature bytes as well as the payload
	/// after them.
	/// </summary>
	private long recordSize;

	/// <summary>
	/// Absolute stream position where playback stops, computed by ReadHeader and clamped to the
	/// stream length.
	/// </summary>
	private int endPosition;

	/// <summary>
	/// Reset to false at the start of each PlayRecords call and set by an EmfPlusGetDC record.
	/// </summary>
	private bool deviceContextHeld;

	/// <summary>
	/// Stays null until ReadHeader succeeds, so Dispose only disposes the reader's base stream once
	/// a header has been accepted.
	/// </summary>
	private System.IO.Stream stream;

	public EmfPlusRecordPlayer2(PlaybackSurface A_0)
	{
		// The render state and the object registry are both built over this same surface, so all
		// three share its reader and parameters.
		surface = A_0;
		renderState = new RenderState(surface);
		objectRegistry = new ObjectRegistry(surface);
	}

	public void Dispose()
	{
		if (stream != null)
		{
			stream.Dispose();
		}
		GC.Collect();
	}

	public bool IsDeviceContextHeld() => deviceContextHeld;
	/// <summary>
	/// These accessors re-fetch from the surface on every call rather than caching the objects.
	/// </summary>
	public RecordParameters Parameters() => surface.dmb();
	public RecordReader Reader() => surface.dmc();
	protected PointReader PointSource() => surface.dme();
	private GraphicsCommands Commands() => surface.dma();
	private PrimitiveFactory Factory() => surface.dlx();
	private ObjectTable Objects() => surface.dmd();

	public void PlayRecords(RecordReader reader, bool allowEarlyStop)
	{
		// If the size or signature check fails, nothing has been played and the stream field is
		// left unset.
		if (!ReadHeader())
		{
			return;
		}
		deviceContextHeld = false;
		while (stream.Position < endPosition)
		{
			// A stop requested through the surface is honoured only when the caller passes
			// allowEarlyStop.
			if (surface.dly().abhe() && allowEarlyStop)
			{
				return;
			}
			// Fewer than 8 bytes left cannot hold another record, so playback ends instead of
			// reading past endPosition.
			if (stream.Position + 8 > endPosition)
			{
				return;
			}
			Parameters().oqc();
			// A value under 8 from opz() ends playback before any handler runs; each played record
			// is bracketed by oqc() before and oqd() after.
			if (Parameters().opz() < 8)
			{
				return;
			}
			// A false result comes only from EmfPlusEndOfFile, which ends the loop without calling
			// oqd().
			if (!PlayRecord())
			{
				return;
			}
			Parameters().oqd();
		}
	}

	private bool ReadHeader()
	{
		int size = Reader().ReadInt32();
		// A size under 4 cannot even cover the signature that follows it, so the data is rejected.
		if (size < 4)
		{
			return false;
		}
		int signature = Reader().ReadInt32();
		if (EmfPlusSignature != signature)
		{
			return false;
		}
		recordSize = size;
		stream = Reader().BaseStream;
		// The size includes the signature, so the end is measured from where the signature began:
		// with the stream at 100 before the size read, it is at 108 afterwards, and a size of 60
		// gives 108 + 60 - 4 = 164.
		endPosition = (int)(stream.Position + recordSize - 4);
		if (endPosition > stream.Length)
		{
			endPosition = (int)stream.Length;
		}
		return true;
	}

	private bool PlayRecord()
	{
		switch (Parameters().opx())
		{
		// EmfPlusHeader is read here; the listed comment, multi-format, hint, mode and
		// terminal-server records that follow are consumed with no effect.
		case GdiEmfPlusRecordType.EmfPlusHeader:
			ReadHeaderRecord();
			break;
		case GdiEmfPlusRecordType.EmfPlusEndOfFile:
			return false;
		case GdiEmfPlusRecordType.EmfPlusComment:
		case GdiEmfPlusRecordType.EmfPlusMultiFormatStart:
		case GdiEmfPlusRecordType.EmfPlusMultiFormatSection:
		case GdiEmfPlusRecordType.EmfPlusMultiFormatEnd:
		case GdiEmfPlusRecordType.EmfPlusSetRenderingOrigin:
		case GdiEmfPlusRecordType.EmfPlusSetAntiAliasMode:
		case GdiEmfPlusRecordType.EmfPlusSetTextRenderingHint:
		case GdiEmfPlusRecordType.EmfPlusSetTextContrast:
		case GdiEmfPlusRecordType.EmfPlusSetInterpolationMode:
		case GdiEmfPlusRecordType.EmfPlusSetPixelOffsetMode:
		case GdiEmfPlusRecordType.EmfPlusSetCompositingMode:
		case GdiEmfPlusRecordType.EmfPlusSetCompositingQuality:
		case GdiEmfPlusRecordType.EmfPlusSerializableObject:
		case GdiEmfPlusRecordType.EmfPlusSetTSGraphics:
		case GdiEmfPlusRecordType.EmfPlusSetTSClip:
			break;
		case GdiEmfPlusRecordType.EmfPlusGetDC:
			// Only recorded as a flag for callers through IsDeviceContextHeld; no payload is read.
			deviceContextHeld = true;
			break;
		case GdiEmfPlusRecordType.EmfPlusObject:
			objectRegistry.aeev();
			break;
		case GdiEmfPlusRecordType.EmfPlusClear:
			Clear();
			break;
		case GdiEmfPlusRecordType.EmfPlusFillRects:
			FillRects();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawRects:
			DrawRects();
			break;
		case GdiEmfPlusRecordType.EmfPlusFillPolygon:
			FillPolygon();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawLines:
			DrawLines();
			break;
		case GdiEmfPlusRecordType.EmfPlusFillEllipse:
			FillEllipse();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawEllipse:
			DrawEllipse();
			break;
		case GdiEmfPlusRecordType.EmfPlusFillPie:
			FillPie();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawPie:
			DrawPie();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawArc:
			DrawArc();
			break;
		case GdiEmfPlusRecordType.EmfPlusFillRegion:
			FillRegion();
			break;
		case GdiEmfPlusRecordType.EmfPlusFillPath:
			FillPath();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawPath:
			DrawPath();
			break;
		case GdiEmfPlusRecordType.EmfPlusFillClosedCurve:
			FillClosedCurve();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawClosedCurve:
			DrawClosedCurve();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawCurve:
			DrawCurve();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawBeziers:
			DrawBeziers();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawImage:
			DrawImage();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawImagePoints:
			DrawImagePoints();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawString:
			DrawString();
			break;
		case GdiEmfPlusRecordType.EmfPlusSave:
			Save();
			break;
		case GdiEmfPlusRecordType.EmfPlusRestore:
			Restore();
			break;
		case GdiEmfPlusRecordType.EmfPlusBeginContainer:
			BeginContainer();
			break;
		case GdiEmfPlusRecordType.EmfPlusBeginContainerNoParams:
			BeginContainerNoParams();
			break;
		case GdiEmfPlusRecordType.EmfPlusEndContainer:
			EndContainer();
			break;
		case GdiEmfPlusRecordType.EmfPlusSetWorldTransform:
			SetWorldTransform();
			break;
		case GdiEmfPlusRecordType.EmfPlusResetWorldTransform:
			// Resetting passes a null matrix with Identity mode instead of building an identity
			// matrix.
			Commands().abgq().ljt((TransformMatrix)null, GdiTransformMode.Identity);
			break;
		case GdiEmfPlusRecordType.EmfPlusMultiplyWorldTransform:
			MultiplyWorldTransform();
			break;
		case GdiEmfPlusRecordType.EmfPlusTranslateWorldTransform:
			TranslateWorldTransform();
			break;
		case GdiEmfPlusRecordType.EmfPlusScaleWorldTransform:
			ScaleWorldTransform();
			break;
		case GdiEmfPlusRecordType.EmfPlusRotateWorldTransform:
			RotateWorldTransform();
			break;
		case GdiEmfPlusRecordType.EmfPlusSetPageTransform:
			SetPageTransform();
			break;
		case GdiEmfPlusRecordType.EmfPlusResetClip:
			Commands().abgs();
			break;
		case GdiEmfPlusRecordType.EmfPlusSetClipRect:
			SetClipRect();
			break;
		case GdiEmfPlusRecordType.EmfPlusSetClipPath:
			SetClipPath();
			break;
		case GdiEmfPlusRecordType.EmfPlusSetClipRegion:
			SetClipRegion();
			break;
		case GdiEmfPlusRecordType.EmfPlusOffsetClip:
			OffsetClip();
			break;
		case GdiEmfPlusRecordType.EmfPlusDrawDriverString:
			DrawDriverString();
			break;
		case GdiEmfPlusRecordType.EmfPlusStrokeFillPath:
		default:
			// EmfPlusStrokeFillPath and any type without a case here are handed to the surface by
			// their type; playback still continues.
			surface.dlw(Parameters().opx());
			break;
		}
		return true;
	}

	private void ReadHeaderRecord()
	{
		// The first two 32-bit values are skipped, and the next two unsigned values go to the
		// surface's dmg() object.
		Reader().ReadInt32();
		Reader().ReadInt32();
		surface.dmg().dli(Reader().ReadUInt32());
		surface.dmg().dlh(Reader().ReadUInt32());
	}

	private void EndContainer()
	{
		int stackIndex = Reader().ReadInt32();
		// The container, save and restore handlers each read one 32-bit stack index and pass it
		// straight through, so matching save/restore pairs depend on the command layer.
		Commands().abgq(stackIndex);
	}

	private void BeginContainerNoParams()
	{
		int stackIndex = Reader().ReadInt32();
		Commands().abgt(stackIndex);
	}

	private void BeginContainer()
	{
		RectangleF destination = Reader().mpe();
		RectangleF source = Reader().mpe();
		int stackIndex = Reader().ReadInt32();
		Commands().abgp(destination, source, stackIndex);
	}

	private void Restore()
	{
		int stackIndex = Reader().ReadInt32();
		Commands().abgs(stackIndex);
	}

	private void Save()
	{
		int stackIndex = Reader().ReadInt32();
		Commands().abgr(stackIndex);
	}

	private void OffsetClip()
	{
		SizeF offset = new SizeF(Reader().ReadSingle(), Reader().ReadSingle());
		Commands().abgp(offset);
	}

	private void SetClipRegion()
	{
		// Both the region id and the combine mode come from the record's opv() value, so this
		// record reads nothing from the stream.
		int regionId = Parameters().opv().ljl(8, 15);
		CombineMode combineMode = (CombineMode)Parameters().opv().ljl(4, 7);
		Commands().abgp(regionId, combineMode);
	}

	private void SetClipPath()
	{
		int pathId = Parameters().opv().ljl(8, 15);
		CombineMode combineMode = (CombineMode)Parameters().opv().ljl(4, 7);
		Commands().abgr(pathId, combineMode);
	}

	private void SetClipRect()
	{
		// Only the rectangle comes from the stream; the combine mode is taken from opv() like the
		// other clip setters.
		RectangleF clipRect = Reader().mpe();
		CombineMode combineMode = (CombineMode)Parameters().opv().ljl(4, 7);
		Commands().abgp(clipRect, combineMode);
	}

	private void DrawImage()
	{
		// The image object id comes from opv(); if no object is found, the handler returns before
		// reading any payload.
		GraphicsObject image = GetImage(Parameters().opv().ljo());
		if (image == null)
		{
			return;
		}
		int attributesId = Reader().ReadInt32();
		EmfPlusUnitType unitType = (EmfPlusUnitType)Reader().ReadInt32();
		RectangleF source = Reader().mpe();
		// The destination uses the opv().ljm() form of ReadRectangle, while the source rectangle
		// is always read with mpe().
		RectangleF destination = ReadRectangle();
		PathElement element = Factory().iju(image, attributesId, source, unitType, destination);
		Commands().abgp(element);
	}

	private void DrawImagePoints()
	{
		GraphicsObject image = GetImage(Parameters().opv().ljo());
		if (image == null)
		{
			return;
		}
		int attributesId = Reader().ReadInt32();
		EmfPlusUnitType unitType = (EmfPlusUnitType)Reader().ReadInt32();
		RectangleF source = Reader().mpe();
		int count = Reader().ReadInt32();
		// The point count is read from the stream; the two opv() values passed alongside it select
		// how PointSource reads the points.
		PointF[] points = PointSource().fpo(count, Parameters().opv().ljl(), Parameters().opv().ljm());
		PathElement element = Factory().iju(image, attributesId, source, unitType, points);
		Commands().abgp(element);
	}

	private void FillRegion()
	{
		int regionId = Parameters().opv().ljl(8, 15);
		renderState.mov();
		Commands().abgp(Factory().iju(regionId, renderState));
	}

	private GraphicsObject GetImage(int objectId)
	{
		// A missing id yields null, which lets DrawImage and DrawImagePoints skip the record.
		GraphicsObject image = (GraphicsObject)Objects().lji(objectId);
		if (image == null)
		{
			return null;
		}
		return image;
	}

	private void DrawString()
	{
		renderState.mov();
		int brushId = Reader().ReadInt32();
		int length = Reader().ReadInt32();
		RectangleF layoutRect = Reader().mpe();
		// A negative width is normalized by moving the left edge: X 10 with width -4 becomes X 6
		// with width 4, and link matching below uses this corrected rectangle.
		if (layoutRect.Width < 0f)
		{
			layoutRect = new RectangleF(layoutRect.X + layoutRect.Width, layoutRect.Y, -layoutRect.Width, layoutRect.Height);
		}
		string text = Reader().mpi(length);
		int fontId = Parameters().opv().ljo();
		DefaultSeriesLayout layout = Factory().iju(text, layoutRect, brushId, renderState, fontId);
		AttachTextLinks(layout, layoutRect);
		Commands().abgp(layout);
	}

	/// <summary>
	/// Attaches link entries whose bounds start exactly at the layout's origin. It does nothing
	/// unless the surface's abhf() dictionary exists and already has that origin as a key.
	/// </summary>
	private void AttachTextLinks(DefaultSeriesLayout layout, RectangleF layoutRect)
	{
		if (surface.dly().abhf() == null)
		{
			return;
		}
		if (!surface.dly().abhf().ContainsKey(new PointF(layoutRect.X, layoutRect.Y)))
		{
			return;
		}
		for (int i = 0; i < surface.dly().abhd().Count; i++)
		{
			// Every dictionary in the abhd() list is scanned, so several matching entries can add
			// several GroupItems to one layout.
			foreach (KeyValuePair<string, RectangleF> entry in surface.dly().abhd()[i])
			{
				RectangleF bounds = entry.Value;
				string name = entry.Key;
				if (name.Equals(string.Empty))
				{
					continue;
				}
				// Positions are compared with exact float equality against the normalized layout
				// origin.
				if (bounds.X != layoutRect.X)
				{
					continue;
				}
				if (bounds.Y != layoutRect.Y)
				{
					continue;
				}
				layout.dhh(new GroupItem(bounds, name));
			}
		}
	}

	private void DrawDriverString()
	{
		int fontId = Parameters().opv().ljo();
		FontInfo font = (FontInfo)Objects().lji(fontId);
		// With no font object for the id, the record is skipped before renderState is touched or
		// any payload is read.
		if (font == null)
		{
			return;
		}
		renderState.mov();
		EmfPlusDriverStringOptions options = (EmfPlusDriverStringOptions)Reader().ReadInt32();
		// Any positive value means a matrix follows the positions; otherwise a new default
		// TransformMatrix is used.
		bool hasMatrix = Reader().ReadInt32() > 0;
		int glyphCount = Reader().ReadInt32();
		string text;
		// Without the CmapLookup flag the payload holds glyph indices that must be mapped back to
		// text through the font; with it, the characters are read directly.
		if ((options & EmfPlusDriverStringOptions.CmapLookup) == 0)
		{
			int[] glyphs = Reader().mpf(glyphCount);
			text = GlyphsToText(font, glyphs);
		}
		else
		{
			text = Reader().mpi(glyphCount);
		}
		// One position is read for each glyph, after the text or glyph data.
		PointF[] positions = Reader().mpn(glyphCount);
		TransformMatrix matrix;
		if (hasMatrix)
		{
			matrix = Reader().mpr();
		}
		else
		{
			matrix = new TransformMatrix();
		}
		PathElement element = Factory().iju(text, font, positions, renderState, options, matrix);
		Commands().abgp(element);
	}

	/// <summary>
	/// Maps each glyph index through the font's lookup chain and CodepointChecker.tju, appending
	/// one result per glyph in input order.
	/// </summary>
	private string GlyphsToText(FontInfo font, int[] glyphs)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (int glyph in glyphs)
		{
			stringBuilder.Append(CodepointChecker.tju(font.fzn().uxn().pfg(glyph).abjn()));
		}
		return stringBuilder.ToString();
	}

	private void DrawBeziers()
	{
		int penId = Parameters().opv().ljo();
		int count = Reader().ReadInt32();
		PointF[] points = PointSource().fpo(count, Parameters().opv().ljl(), Parameters().opv().ljm());
		ElementCollection2 elements = Factory().iju(points, penId, (RenderState)null);
		Commands().abgp(elements);
	}

	private void DrawArc()
	{
		int penId = Parameters().opv().ljo();
		float startAngle = Reader().ReadSingle();
		float sweepAngle = Reader().ReadSingle();
		RectangleF bounds = ReadRectangle();
		ElementCollection2 elements = Factory().ijv(bounds, startAngle, sweepAngle, penId, null);
		Commands().abgp(elements);
	}

	private RectangleF ReadRectangle()
	{
		// Uses opv().ljm(), the same value ReadRectangles treats as the compressed-rectangle flag.
		return ReadRectangle(Parameters().opv().ljm());
	}

	private void DrawCurve()
	{
		int penId = Parameters().opv().ljo();
		float tension = Reader().ReadSingle();
		int offset = Reader().ReadInt32();
		int segmentCount = Reader().ReadInt32();
		int count = Reader().ReadInt32();
		// The curve needs offset + segmentCount + 1 points: offset 1 with 3 segments needs 5, so a
		// count of 4 skips drawing and leaves the points unread.
		if (offset + segmentCount + 1 <= count)
		{
			// Unlike the other point readers here, this call passes false instead of opv().ljl()
			// as the second argument.
			PointF[] points = PointSource().fpo(count, false, Parameters().opv().ljm());
			ElementCollection2 elements = Factory().iju(points, offset, segmentCount, tension, penId);
			Commands().abgp(elements);
		}
	}

	private void DrawClosedCurve()
	{
		int penId = Parameters().opv().ljo();
		float tension = Reader().ReadSingle();
		int count = Reader().ReadInt32();
		PointF[] points = PointSource().fpo(count, Parameters().opv().ljl(), Parameters().opv().ljm());
		ElementCollection2 elements = Factory().iju(points, tension, penId, (RenderState)null);
		Commands().abgp(elements);
	}

	private void FillClosedCurve()
	{
		// The same opv().ljl(2) test that selects the transform multiply order chooses Winding
		// here and Alternate otherwise; the mode is applied to the built collection afterwards.
		FillMode fillMode = Parameters().opv().ljl(2) ? FillMode.Winding : FillMode.Alternate;
		renderState.mov();
		float tension = Reader().ReadSingle();
		int count = Reader().ReadInt32();
		PointF[] points = PointSource().fpo(count, Parameters().opv().ljl(), Parameters().opv().ljm());
		ElementCollection2 elements = Factory().iju(points, tension, int.MaxValue, renderState);
		elements.olb(fillMode);
		Commands().abgp(elements);
	}

	private void FillPie()
	{
		renderState.mov();
		float startAngle = Reader().ReadSingle();
		float sweepAngle = Reader().ReadSingle();
		RectangleF bounds = ReadRectangle();
		ElementCollection2 elements = Factory().iju(bounds, startAngle, sweepAngle, int.MaxValue, renderState);
		Commands().abgp(elements);
	}

	private void DrawPie()
	{
		int penId = Parameters().opv().ljo();
		float startAngle = Reader().ReadSingle();
		float sweepAngle = Reader().ReadSingle();
		RectangleF bounds = ReadRectangle();
		ElementCollection2 elements = Factory().iju(bounds, startAngle, sweepAngle, penId, (RenderState)null);
		Commands().abgp(elements);
	}

	private void DrawEllipse()
	{
		int penId = Parameters().opv().ljo();
		RectangleF bounds = ReadRectangle();
		ElementCollection2 elements = Factory().iju(bounds, penId, (RenderState)null);
		Commands().abgp(elements);
	}

	private void FillEllipse()
	{
		renderState.mov();
		RectangleF bounds = ReadRectangle();
		ElementCollection2 elements = Factory().iju(bounds, int.MaxValue, renderState);
		Commands().abgp(elements);
	}

	private void DrawPath()
	{
		// The pen id is read from the stream, while the path id comes from opv(), the reverse of
		// how the other draw handlers get their pen id.
		int penId = Reader().ReadInt32();
		int pathId = Parameters().opv().ljo();
		ElementCollection2 elements = Factory().iju(pathId, penId, (RenderState)null);
		Commands().abgp(elements);
	}

	private void FillPath()
	{
		renderState.mov();
		int pathId = Parameters().opv().ljo();
		ElementCollection2 elements = Factory().iju(pathId, int.MaxValue, renderState);
		Commands().abgp(elements);
	}

	private void DrawLines()
	{
		int penId = Parameters().opv().ljo();
		int count = Reader().ReadInt32();
		PointF[] points = PointSource().fpo(count, Parameters().opv().ljl(), Parameters().opv().ljm());
		// Closing the line set is decided by opv().ljl(2), the same test FillClosedCurve uses for
		// its fill mode.
		bool closed = Parameters().opv().ljl(2);
		ElementCollection2 elements = Factory().iju(points, closed, penId, (RenderState)null);
		Commands().abgp(elements);
	}

	private void FillPolygon()
	{
		renderState.mov();
		int count = Reader().ReadInt32();
		PointF[] points = PointSource().fpo(count, Parameters().opv().ljl(), Parameters().opv().ljm());
		// Polygons are always built closed, with int.MaxValue in place of a pen id.
		ElementCollection2 elements = Factory().iju(points, true, int.MaxValue, renderState);
		Commands().abgp(elements);
	}

	private void FillRects()
	{
		renderState.mov();
		int count = Reader().ReadInt32();
		RectangleF[] rectangles = ReadRectangles(count);
		ElementCollection2 elements = Factory().iju(rectangles, int.MaxValue, renderState);
		Commands().abgp(elements);
	}

	private void DrawRects()
	{
		int penId = Parameters().opv().ljo();
		int count = Reader().ReadInt32();
		RectangleF[] rectangles = ReadRectangles(count);
		ElementCollection2 elements = Factory().iju(rectangles, penId, (RenderState)null);
		Commands().abgp(elements);
	}

	/// <summary>
	/// Reads count rectangles in either the 8-byte (four Int16) or 16-byte form chosen by
	/// opv().ljm().
	/// </summary>
	private RectangleF[] ReadRectangles(int count)
	{
		bool compressed = Parameters().opv().ljm();
		long bytesPerRectangle = compressed ? 8L : 16L;
		System.IO.Stream baseStream = Reader().BaseStream;
		long remaining = baseStream.Length - baseStream.Position;
		// The product is computed in long so a huge count cannot overflow; a negative count or one
		// needing more bytes than remain returns an empty array without reading, e.g. 3 compressed
		// rectangles need 24 bytes and fail if only 20 remain.
		if (count < 0 || (long)count * bytesPerRectangle > remaining)
		{
			return new RectangleF[0];
		}
		RectangleF[] array = new RectangleF[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = ReadRectangle(compressed);
		}
		return array;
	}

	private RectangleF ReadRectangle(bool compressed)
	{
		if (!compressed)
		{
			return Reader().mpe();
		}
		// Compressed rectangles store four 16-bit integers, widened here to float.
		short x = Reader().ReadInt16();
		short y = Reader().ReadInt16();
		short width = Reader().ReadInt16();
		short height = Reader().ReadInt16();
		return new RectangleF(x, y, width, height);
	}

	private void Clear()
	{
		ArgbColor color = Reader().mpm();
		Commands().abgr(color);
	}

	private void SetPageTransform()
	{
		// The unit comes from opv(); only the scale is read from the stream, and the surface's
		// dmg() object turns the two into the matrix that is applied.
		EmfPlusUnitType unitType = (EmfPlusUnitType)Parameters().opv().ljn();
		float scale = Reader().ReadSingle();
		Commands().abgq().ljt(surface.dmg().dlh(scale, unitType));
	}

	private void RotateWorldTransform()
	{
		GdiTransformMode mode = ReadTransformMode();
		float angle = Reader().ReadSingle();
		// Rotate, scale and translate each build a fresh matrix holding just that operation and
		// combine it in the order chosen by ReadTransformMode.
		TransformMatrix matrix = new TransformMatrix();
		matrix.ykr(angle);
		Commands().abgq().ljt(matrix, mode);
	}

	private void ScaleWorldTransform()
	{
		GdiTransformMode mode = ReadTransformMode();
		float scaleX = Reader().ReadSingle();
		float scaleY = Reader().ReadSingle();
		TransformMatrix matrix = new TransformMatrix();
		matrix.ykr(scaleX, scaleY);
		Commands().abgq().ljt(matrix, mode);
	}

	private void SetWorldTransform()
	{
		TransformMatrix matrix = ReadMatrix();
		Commands().abgq().ljt(matrix, GdiTransformMode.Set);
	}

	private void TranslateWorldTransform()
	{
		GdiTransformMode mode = ReadTransformMode();
		float x = Reader().ReadSingle();
		float y = Reader().ReadSingle();
		TransformMatrix matrix = new TransformMatrix();
		matrix.ykp(x, y);
		Commands().abgq().ljt(matrix, mode);
	}

	private void MultiplyWorldTransform()
	{
		TransformMatrix matrix = ReadMatrix();
		// ReadTransformMode reads nothing from the stream, so calling it after the matrix does not
		// change the read position.
		GdiTransformMode mode = ReadTransformMode();
		Commands().abgq().ljt(matrix, mode);
	}

	private GdiTransformMode ReadTransformMode()
	{
		// A true opv().ljl(2) selects right multiplication; everything else falls back to left
		// multiplication.
		if (Parameters().opv().ljl(2))
		{
			return GdiTransformMode.RightMultiply;
		}
		return GdiTransformMode.LeftMultiply;
	}

	private TransformMatrix ReadMatrix()
	{
		return Reader().mpr();
	}
}

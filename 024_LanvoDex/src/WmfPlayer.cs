/*
 * Plays a WMF record stream against a graphics target, either to measure the drawn bounds or to
 * render it. MeasureBounds and Render each install a fresh target, then call PlayRecords, which
 * rebuilds the reader and record decoder over the source stream and loops until the data runs out
 * or a stop condition hits. For each record, PlayRecord reads the type and hands the body to a
 * small handler. The handlers read their fields in stream order and pass the results to the
 * target, the current device context or the object table. Records with no handler only raise
 * warnings.
 */
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// The target, reader and decoder fields are reassigned on every play, so one instance can measure
/// and render in turn, but not both at once.
/// </summary>
internal class WmfPlayer : spr᳨
{
	/// <summary>
	/// Replaced by each PlayRecords call; all handlers read record fields through it.
	/// </summary>
	private WmfBinaryReader reader;

	/// <summary>
	/// Built over the same reader as the reader field, so its header reads and the handlers' field
	/// reads share one stream position.
	/// </summary>
	private sprὒ recordDecoder;

	/// <summary>
	/// Must be assigned before PlayRecords runs, since every handler and both context properties go
	/// through it.
	/// </summary>
	private GraphicsTarget target;

	protected WmfBinaryReader Reader
	{
		get
		{
			return reader;
		}
	}

	/// <summary>
	/// Fetched from the target on every access rather than cached, so it follows any change the
	/// SaveDC and RestoreDC calls make.
	/// </summary>
	private DeviceContext CurrentContext
	{
		get
		{
			return target.ᜐ().ᜁ();
		}
	}

	private sprᤢ Objects
	{
		get
		{
			return target.ᜐ().ᜄ();
		}
	}

	protected sprὒ Decoder
	{
		get
		{
			return recordDecoder;
		}
	}

	/// <summary>
	/// Uses a new default LayoutStyle when none is given.
	/// </summary>
	public WmfPlayer(LayoutOptions A_0)
		: this(A_0, new LayoutStyle())
	{
	}

	public WmfPlayer(LayoutOptions A_0, LayoutStyle A_1)
		: base(A_0, A_1)
	{
	}

	/// <summary>
	/// Plays the whole stream into a BoundsGraphics target and returns the rectangle it gathered,
	/// without drawing.
	/// </summary>
	public RectangleF MeasureBounds()
	{
		target = new BoundsGraphics(ᜩ, false);
		target.ᜏ();
		PlayRecords();
		return ((BoundsGraphics)target).ᜉ;
	}

	/// <summary>
	/// Same sequence as MeasureBounds, but with a drawing target whose result is returned once all
	/// records are played.
	/// </summary>
	protected override GraphicsState Render()
	{
		target = new sprᷘ(ᜩ, ᜦ, false, ᜥ);
		target.ᜏ();
		PlayRecords();
		return ((sprᷘ)target).ᜋ;
	}

	/// <summary>
	/// Restarts from the stored offset on each call, so measuring and then rendering both read the
	/// same records from the start.
	/// </summary>
	private void PlayRecords()
	{
		Stream stream = ᜩ.rpx;
		stream.Position = ᜩ.ᜑ;
		reader = new WmfBinaryReader(stream);
		recordDecoder = new sprὒ(reader);
		while (stream.Position < stream.Length)
		{
			// Checked before each record, so a stop request takes effect between records, never
			// partway through one.
			if (ᜥ.ᜀ && ᜧ())
			{
				return;
			}
			// Stops when fewer than six bytes remain, leaving too little data for another record
			// header.
			if (stream.Position + 6 > stream.Length)
			{
				return;
			}
			recordDecoder.ᜃ();
			// Stops when the length read from the header runs past the end of the stream; e.g. at
			// position 90 of 100, a length of 20 ends play.
			if (stream.Position + recordDecoder.ᜀ > stream.Length)
			{
				return;
			}
			// A false result, which only the None record type produces, ends play.
			if (!PlayRecord())
			{
				return;
			}
			// Called only after a record is handled successfully, never after an early return.
			recordDecoder.ᜄ();
		}
	}

	/// <summary>
	/// Reads the record type and dispatches on it; every branch but None returns true, so unknown
	/// records never stop play.
	/// </summary>
	protected virtual bool PlayRecord()
	{
		GdiWmfRecordType recordType = recordDecoder.ᜅ();
		switch (recordType)
		{
		case GdiWmfRecordType.None:
			return false;
		case GdiWmfRecordType.WmfSaveDC:
			target.ᜐ().ᜃ();
			break;
		case GdiWmfRecordType.WmfRestoreDC:
			target.ᜐ().ᜀ();
			break;
		case GdiWmfRecordType.WmfCreatePalette:
			CreatePalette();
			break;
		case GdiWmfRecordType.WmfSetBkMode:
			CurrentContext.ᜀ((GdiBackgroundMode)reader.ReadInt16());
			break;
		case GdiWmfRecordType.WmfSetMapMode:
		{
			GdiMapMode mapMode = (GdiMapMode)reader.ReadInt16();
			CurrentContext.ᜌ().ᜀ(mapMode);
			break;
		}
		case GdiWmfRecordType.WmfSETROP2:
			SetRop2();
			break;
		case GdiWmfRecordType.WmfSetPolyFillMode:
			SetPolyFillMode();
			break;
		case GdiWmfRecordType.WmfSetTextCharExtra:
			SetTextCharExtra();
			break;
		case GdiWmfRecordType.WmfInvertRegion:
			InvertRegion();
			break;
		case GdiWmfRecordType.WmfPaintRegion:
			PaintRegion();
			break;
		case GdiWmfRecordType.WmfSelectClipRegion:
			SelectClipRegion();
			break;
		// The index is a 16-bit unsigned value, so it always falls in 0 to 65535.
		case GdiWmfRecordType.WmfSelectObject:
		{
			int objectIndex = reader.ReadUInt16();
			CurrentContext.ᜁ(objectIndex);
			break;
		}
		case GdiWmfRecordType.WmfSetTextAlign:
			CurrentContext.ᜀ((GdiTextAlign)reader.ReadUInt16());
			break;
		case GdiWmfRecordType.WmfDibCreatePatternBrush:
			CreateDibPatternBrush();
			break;
		// Takes the same kind of index as SelectObject, but acts on the object table rather than
		// the current context.
		case GdiWmfRecordType.WmfDeleteObject:
		{
			int objectIndex = reader.ReadUInt16();
			Objects.ᜂ(objectIndex);
			break;
		}
		case GdiWmfRecordType.WmfCreatePatternBrush:
			CreatePatternBrush();
			break;
		case GdiWmfRecordType.WmfSetBkColor:
		{
			ArgbColor color = reader.ᜉ();
			CurrentContext.ᜁ(color);
			break;
		}
		case GdiWmfRecordType.WmfSetTextColor:
			CurrentContext.ᜀ(reader.ᜉ());
			break;
		case GdiWmfRecordType.WmfSetWindowOrg:
			CurrentContext.ᜌ().ᜀ(reader.ᜊ());
			break;
		case GdiWmfRecordType.WmfSetWindowExt:
			CurrentContext.ᜌ().ᜁ(reader.ᜀ());
			break;
		case GdiWmfRecordType.WmfSetViewportOrg:
			CurrentContext.ᜌ().ᜁ(reader.ᜊ());
			break;
		case GdiWmfRecordType.WmfSetViewportExt:
			CurrentContext.ᜌ().ᜀ(reader.ᜀ());
			break;
		case GdiWmfRecordType.WmfOffsetWindowOrg:
			CurrentContext.ᜌ().ᜄ(reader.ᜀ());
			break;
		case GdiWmfRecordType.WmfOffsetViewportOrg:
			CurrentContext.ᜌ().ᜅ(reader.ᜀ());
			break;
		case GdiWmfRecordType.WmfLineTo:
			target.ᜐ().ᜀ(reader.ᜊ());
			break;
		case GdiWmfRecordType.WmfMoveTo:
			target.ᜐ().ᜀ(reader.ᜊ(), true);
			break;
		case GdiWmfRecordType.WmfOffsetClipRgn:
			CurrentContext.ᜁ(reader.ᜀ());
			break;
		case GdiWmfRecordType.WmfFillRegion:
			FillRegion();
			break;
		case GdiWmfRecordType.WmfCreatePenIndirect:
			CreatePenIndirect();
			break;
		case GdiWmfRecordType.WmfCreateFontIndirect:
			CreateFontIndirect();
			break;
		case GdiWmfRecordType.WmfCreateBrushIndirect:
			CreateBrushIndirect();
			break;
		case GdiWmfRecordType.WmfPolygon:
			Polygon();
			break;
		case GdiWmfRecordType.WmfPolyline:
			Polyline();
			break;
		case GdiWmfRecordType.WmfScaleWindowExt:
			CurrentContext.ᜌ().ᜂ(reader.ᜅ());
			break;
		case GdiWmfRecordType.WmfScaleViewportExt:
			CurrentContext.ᜌ().ᜀ(reader.ᜅ());
			break;
		case GdiWmfRecordType.WmfExcludeClipRect:
			CurrentContext.ᜁ(reader.ᜇ());
			break;
		case GdiWmfRecordType.WmfIntersectClipRect:
			CurrentContext.ᜀ(reader.ᜇ());
			break;
		case GdiWmfRecordType.WmfEllipse:
			Ellipse();
			break;
		case GdiWmfRecordType.WmfRectangle:
			target.ᜂ(reader.ᜇ());
			break;
		case GdiWmfRecordType.WmfSetPixel:
			SetPixel();
			break;
		case GdiWmfRecordType.WmfFrameRegion:
			FrameRegion();
			break;
		case GdiWmfRecordType.WmfTextOut:
			TextOut();
			break;
		case GdiWmfRecordType.WmfPolyPolygon:
			PolyPolygon();
			break;
		case GdiWmfRecordType.WmfRoundRect:
			RoundRect();
			break;
		case GdiWmfRecordType.WmfPATBLT:
			PatBlt();
			break;
		case GdiWmfRecordType.WmfEscape:
			Escape();
			break;
		case GdiWmfRecordType.WmfCreateRegion:
			CreateRegion();
			break;
		case GdiWmfRecordType.WmfArc:
			Arc();
			break;
		case GdiWmfRecordType.WmfPie:
			Pie();
			break;
		case GdiWmfRecordType.WmfChord:
			Chord();
			break;
		case GdiWmfRecordType.WmfDibBitBlt:
			DibBitBlt(recordDecoder.ᜀ);
			break;
		case GdiWmfRecordType.WmfExtTextOut:
			ExtTextOut();
			break;
		case GdiWmfRecordType.WmfDibStretchBlt:
			DibStretchBlt(recordDecoder.ᜀ);
			break;
		case GdiWmfRecordType.WmfStretchDib:
			StretchDib(recordDecoder.ᜀ);
			break;
		// These types only produce a warning carrying the record's name; their parameters are not
		// read here.
		case GdiWmfRecordType.WmfRealizePalette:
		case GdiWmfRecordType.WmfSetPalEntries:
		case GdiWmfRecordType.WmfSETRELABS:
		case GdiWmfRecordType.WmfSetStretchBltMode:
		case GdiWmfRecordType.WmfResizePalette:
		case GdiWmfRecordType.WmfSETLAYOUT:
		case GdiWmfRecordType.WmfSetTextJustification:
		case GdiWmfRecordType.WmfSetMapperFlags:
		case GdiWmfRecordType.WmfSelectPalette:
		case GdiWmfRecordType.WmfFloodFill:
		case GdiWmfRecordType.WmfAnimatePalette:
		case GdiWmfRecordType.WmfExtFloodFill:
		case GdiWmfRecordType.WmfSetDibToDev:
			ReportIgnoredRecord(recordDecoder.ᜅ());
			break;
		// Any type not listed reaches this case and is reported by its numeric code.
		default:
			ReportUnsupportedRecord(recordDecoder.ᜅ());
			break;
		}
		return true;
	}

	/// <summary>
	/// Reported with the Layout warning type, passing the record name as a string.
	/// </summary>
	private void ReportIgnoredRecord(GdiWmfRecordType A_0)
	{
		string warningCode = RecordNames.ᜀ(A_0);
		ᜨ.ᜀ(WarningTypeCore.Layout, WarningSourceCore.Metafile, "", warningCode);
	}

	/// <summary>
	/// Reported with the MainContent warning type, passing the raw type value rather than a name.
	/// </summary>
	private void ReportUnsupportedRecord(GdiWmfRecordType A_0)
	{
		ᜨ.ᜀ(WarningTypeCore.MainContent, WarningSourceCore.Metafile, "", (int)A_0);
	}

	/// <summary>
	/// The region index comes first, then the brush index; the brush is looked up through the
	/// current context, not the object table.
	/// </summary>
	private void FillRegion()
	{
		int index = reader.ReadUInt16();
		int brushIndex = reader.ReadUInt16();
		RegionObject region = (RegionObject)Objects.ᜀ(index);
		target.ᜀ(region, null, CurrentContext.ᜃ(brushIndex));
	}

	/// <summary>
	/// A region outline is passed to the target as a shape, with no fill brush.
	/// </summary>
	private void FrameRegion()
	{
		int index = reader.ReadUInt16();
		int brushIndex = reader.ReadUInt16();
		// This 16-bit field is read and discarded so that the thickness read next comes from the
		// right offset.
		reader.ReadInt16();
		int thickness = reader.ReadInt16();
		BasicShape frame = new BasicShape(CurrentContext.ᜃ(brushIndex), thickness);
		RegionObject region = (RegionObject)Objects.ᜀ(index);
		target.ᜀ(region, frame, null);
	}

	/// <summary>
	/// The region is drawn as a shape with a fixed color and no fill.
	/// </summary>
	private void InvertRegion()
	{
		int index = reader.ReadUInt16();
		RegionObject region = (RegionObject)Objects.ᜀ(index);
		target.ᜀ(region, new BasicShape(ArgbColor.ᜋ), null);
	}

	/// <summary>
	/// Fills with a brush taken from the current context, as no brush index appears in this record.
	/// </summary>
	private void PaintRegion()
	{
		int index = reader.ReadUInt16();
		RegionObject region = (RegionObject)Objects.ᜀ(index);
		target.ᜀ(region, null, CurrentContext.kkf());
	}

	private void CreatePalette()
	{
		PenObject palette = new PenObject();
		Objects.ᜀ(palette);
	}

	private void CreateRegion()
	{
		RegionObject region = new RegionObject();
		region.ᜀ(reader);
		Objects.ᜀ(region);
	}

	private void CreatePenIndirect()
	{
		PenObject pen = new PenObject();
		pen.ᜀ(reader);
		Objects.ᜀ(pen);
	}

	private void CreateBrushIndirect()
	{
		BrushObject brush = new BrushObject();
		brush.ᜂ(reader);
		Objects.ᜀ(brush);
	}

	private void CreateFontIndirect()
	{
		FontObject font = new FontObject();
		font.ᜀ(reader);
		Objects.ᜀ(font);
	}

	private void CreatePatternBrush()
	{
		BrushObject brush = new BrushObject();
		brush.ᜀ(reader);
		Objects.ᜀ(brush);
	}

	/// <summary>
	/// The leading 32-bit field is read and discarded before the brush reads its own data.
	/// </summary>
	private void CreateDibPatternBrush()
	{
		reader.ReadInt32();
		BrushObject brush = new BrushObject();
		brush.ᜁ(reader);
		Objects.ᜀ(brush);
	}

	private void SetPolyFillMode()
	{
		CurrentContext.ᜀ((GdiFillMode)reader.ReadUInt16());
	}

	private void SetRop2()
	{
		CurrentContext.ᜀ((GdiBinaryRasterOperation)reader.ReadUInt16());
	}

	private void SetTextCharExtra()
	{
		int extra = reader.ReadInt16();
		CurrentContext.ᜀ(extra);
	}

	/// <summary>
	/// The string is decoded using a value from the current context, the same one ExtTextOut uses.
	/// </summary>
	private void TextOut()
	{
		int count = reader.ReadUInt16();
		string text = reader.ᜀ(count, CurrentContext.kkg().ᜄ());
		// When sprḪ.ᜀ accepts the count, one byte is skipped before the location; otherwise the
		// point would be read one byte off.
		if (sprḪ.ᜀ(count))
		{
			reader.BaseStream.Position += 1L;
		}
		PointF location = reader.ᜊ();
		DrawText(location, text, null);
	}

	private void DrawText(PointF A_0, string A_1, SizeF[] A_2)
	{
		target.ᜀ(A_0, A_1, A_2, GdiGraphicsMode.Compatible, CurrentContext.ᜈ(), CurrentContext.kkd());
	}

	/// <summary>
	/// Fields are read in order: location, count, options, an optional rectangle, the string, an
	/// optional pad byte, then per-character offsets.
	/// </summary>
	private void ExtTextOut()
	{
		PointF location = reader.ᜊ();
		int count = reader.ReadUInt16();
		WmfExtTextOutOptions options = (WmfExtTextOutOptions)reader.ReadInt16();
		RectangleF clip = RectangleF.Empty;
		string text;
		// The rectangle is present only when Opaque or Clipped is set; otherwise clip stays Empty
		// and is never used.
		if ((options & WmfExtTextOutOptions.Opaque) != 0 || (options & WmfExtTextOutOptions.Clipped) != 0)
		{
			clip = reader.ᜆ();
		}
		if ((options & WmfExtTextOutOptions.GlyphIndex) != 0)
		{
			int[] glyphs = reader.ᜂ(count);
			text = GlyphsToText(glyphs);
		}
		else
		{
			text = reader.ᜀ(count, CurrentContext.kkg().ᜄ());
		}
		if (sprḪ.ᜀ(count))
		{
			reader.ReadByte();
		}
		// Offsets must be read before the target calls below, since they continue the stream right
		// after the string.
		SizeF[] offsets = ReadOffsets(count, options);
		// The opaque fill and clip are applied between the same two calls that SaveDC and
		// RestoreDC make.
		target.ᜐ().ᜃ();
		if ((options & WmfExtTextOutOptions.Opaque) != 0)
		{
			target.ᜀ(clip);
		}
		if ((options & WmfExtTextOutOptions.Clipped) != 0)
		{
			CurrentContext.ᜀ(clip);
		}
		DrawText(location, text, offsets);
		target.ᜐ().ᜀ();
	}

	/// <summary>
	/// Returns an empty string if the context lacks any link in the chain to a font encoding, so
	/// such glyph text draws as nothing.
	/// </summary>
	private string GlyphsToText(int[] A_0)
	{
		if (CurrentContext.kkh() == null || CurrentContext.kkh().ᜊ() == null || CurrentContext.kkh().ᜊ().ᜌ() == null)
		{
			return string.Empty;
		}
		FontEncoding2 encoding = CurrentContext.kkh().ᜊ().ᜌ();
		StringBuilder text = new StringBuilder(A_0.Length);
		foreach (int glyph in A_0)
		{
			text.Append(TextConverter.ᜂ(encoding.ᜁ(glyph).ᜁ()));
		}
		return text.ToString();
	}

	/// <summary>
	/// Returns null, meaning no offsets are given to DrawText, when FontUtil.ᜀ rejects the context
	/// value or the record holds too few bytes.
	/// </summary>
	private SizeF[] ReadOffsets(int A_0, WmfExtTextOutOptions A_1)
	{
		if (!FontUtil.ᜀ(CurrentContext.kkg().ᜄ()))
		{
			return null;
		}
		// Each offset is 2 bytes, or 4 when Pdy adds a vertical part; for 5 characters that is 10
		// bytes, or 20 with Pdy.
		int required = ((A_1 & WmfExtTextOutOptions.Pdy) != 0) ? (4 * A_0) : (2 * A_0);
		if (recordDecoder.ᜂ() < required)
		{
			return null;
		}
		SizeF[] offsets = new SizeF[A_0];
		for (int i = 0; i < A_0; i++)
		{
			offsets[i] = ReadOffset(A_1);
		}
		return offsets;
	}

	/// <summary>
	/// dx is negated when RtlReading is set; dy is read and negated only when Pdy is set, and is 0
	/// otherwise.
	/// </summary>
	private SizeF ReadOffset(WmfExtTextOutOptions A_0)
	{
		int dx = reader.ReadInt16();
		if ((A_0 & WmfExtTextOutOptions.RtlReading) != 0)
		{
			dx = -dx;
		}
		int dy;
		if ((A_0 & WmfExtTextOutOptions.Pdy) != 0)
		{
			dy = -reader.ReadInt16();
		}
		else
		{
			dy = 0;
		}
		return new SizeF(dx, dy);
	}

	private void SetPixel()
	{
		ArgbColor color = reader.ᜉ();
		PointF pt = reader.ᜊ();
		target.ᜀ(pt, color);
	}

	private void Polyline()
	{
		target.ᜂ(reader.ᜁ());
	}

	private void Polygon()
	{
		target.ᜁ(reader.ᜁ());
	}

	private void PolyPolygon()
	{
		target.ᜁ(reader.ᜂ());
	}

	/// <summary>
	/// The end point comes before the start point in the record; Arc passes them to the target in
	/// that order, while Pie and Chord pass start first.
	/// </summary>
	private void Arc()
	{
		PointF endPoint = reader.ᜊ();
		PointF startPoint = reader.ᜊ();
		RectangleF rect = reader.ᜇ();
		target.ᜂ(rect, endPoint, startPoint);
	}

	private void Ellipse()
	{
		target.ᜃ(reader.ᜇ());
	}

	private void Pie()
	{
		PointF endPoint = reader.ᜊ();
		PointF startPoint = reader.ᜊ();
		RectangleF ellipseRect = reader.ᜇ();
		target.ᜁ(ellipseRect, startPoint, endPoint);
	}

	private void Chord()
	{
		PointF endPoint = reader.ᜊ();
		PointF startPoint = reader.ᜊ();
		RectangleF rect = reader.ᜇ();
		target.ᜀ(rect, startPoint, endPoint);
	}

	private void RoundRect()
	{
		SizeF corner = reader.ᜀ();
		RectangleF rect = reader.ᜇ();
		target.ᜀ(rect, corner);
	}

	/// <summary>
	/// consumed counts the fixed fields read: 4 and 2 bytes, then two rectangles of 8 each, 22 in
	/// all; with a length of 100, 78 is passed on as the bitmap size.
	/// </summary>
	private void StretchDib(int A_0)
	{
		int consumed = 0;
		GdiTernaryRasterOperation rasterOperation = (GdiTernaryRasterOperation)reader.ReadInt32();
		reader.ReadUInt16();
		consumed += 6;
		RectangleF source = reader.ᜃ();
		RectangleF destination = reader.ᜃ();
		consumed += 16;
		BlitImage(rasterOperation, source, destination, true, A_0 - consumed);
	}

	/// <summary>
	/// When HasBitmap is false, an extra 16-bit field sits before the destination rectangle and is
	/// added to the consumed count.
	/// </summary>
	private void DibStretchBlt(int A_0)
	{
		int consumed = 0;
		bool hasBitmap = HasBitmap(A_0, GdiWmfRecordType.WmfDibBitBlt);
		GdiTernaryRasterOperation rasterOperation = (GdiTernaryRasterOperation)reader.ReadInt32();
		RectangleF source = reader.ᜃ();
		consumed += 12;
		if (!hasBitmap)
		{
			reader.ReadInt16();
			consumed += 2;
		}
		RectangleF destination = reader.ᜃ();
		consumed += 8;
		BlitImage(rasterOperation, source, destination, hasBitmap, A_0 - consumed);
	}

	/// <summary>
	/// Only a source origin is stored here; the source rectangle takes its width and height from
	/// the destination.
	/// </summary>
	private void DibBitBlt(int A_0)
	{
		int consumed = 0;
		bool hasBitmap = HasBitmap(A_0, GdiWmfRecordType.WmfDibBitBlt);
		GdiTernaryRasterOperation rasterOperation = (GdiTernaryRasterOperation)reader.ReadInt32();
		// Y is read before X to match the field order in the record.
		float sourceY = reader.ReadUInt16();
		float sourceX = reader.ReadUInt16();
		consumed += 8;
		if (!hasBitmap)
		{
			reader.ReadInt16();
			consumed += 2;
		}
		RectangleF destination = reader.ᜃ();
		consumed += 8;
		RectangleF source = new RectangleF(sourceX, sourceY, destination.Width, destination.Height);
		BlitImage(rasterOperation, source, destination, hasBitmap, A_0 - consumed);
	}

	/// <summary>
	/// A_3 says whether bitmap data follows; A_4 is the byte count handed to BitmapReader when it
	/// does.
	/// </summary>
	private void BlitImage(GdiTernaryRasterOperation A_0, RectangleF A_1, RectangleF A_2, bool A_3, int A_4)
	{
		switch (A_0)
		{
		// These four operations are drawn as a plain copy when a bitmap is present, and a warning
		// is reported in every case.
		case GdiTernaryRasterOperation.SrcErase:
		case GdiTernaryRasterOperation.SrcInvert:
		case GdiTernaryRasterOperation.SrcAnd:
		case GdiTernaryRasterOperation.SrcPaint:
			if (A_3)
			{
				target.ᜀ(A_1, A_2, BitmapReader.ᜀ((BinaryReader)reader, A_4));
			}
			ReportUnsupportedRasterOperation(A_0);
			break;
		// No drawing and no warning for this operation.
		case GdiTernaryRasterOperation.D:
			break;
		case GdiTernaryRasterOperation.SrcCopy:
			if (A_3)
			{
				target.ᜀ(A_1, A_2, BitmapReader.ᜀ((BinaryReader)reader, A_4));
			}
			else
			{
				ReportUnsupportedRasterOperation(A_0);
			}
			break;
		// Fills only the destination rectangle; no bitmap data is read.
		case GdiTernaryRasterOperation.PatCopy:
			target.ᜁ(A_2);
			break;
		default:
			ReportUnsupportedRasterOperation(A_0);
			break;
		}
	}

	/// <summary>
	/// Along with the warning, it calls ᜥ.ᜂ with true.
	/// </summary>
	private void ReportUnsupportedRasterOperation(GdiTernaryRasterOperation A_0)
	{
		ᜨ.ᜀ(WarningTypeCore.MainContent, WarningSourceCore.Metafile, "", RecordNames.ᜀ(A_0));
		ᜥ.ᜂ(true);
	}

	/// <summary>
	/// Reads only two 16-bit fields of the record body.
	/// </summary>
	private void Escape()
	{
		reader.ReadInt16();
		reader.ReadUInt16();
	}

	/// <summary>
	/// The leading 32-bit field is read and discarded; only the rectangle reaches the target.
	/// </summary>
	private void PatBlt()
	{
		reader.ReadInt32();
		RectangleF rect = reader.ᜃ();
		target.ᜁ(rect);
	}

	/// <summary>
	/// Nothing happens when the index does not name a RegionObject; otherwise the region begins
	/// empty and is the union of the object's rectangles.
	/// </summary>
	private void SelectClipRegion()
	{
		int index = reader.ReadUInt16();
		if (Objects.ᜀ(index) is RegionObject regionObject)
		{
			Region region = new Region();
			region.MakeEmpty();
			foreach (RectangleF item in regionObject.ᜁ())
			{
				region.Union(item);
			}
			CurrentContext.ᜀ(region, GdiRegionMode.Copy);
		}
	}

	/// <summary>
	/// Compares (A_0 + 6) / 2 with the high byte of the type value plus 3; e.g. with a high byte of
	/// 5, a length of 10 gives 8 == 8, meaning no bitmap.
	/// </summary>
	private static bool HasBitmap(int A_0, GdiWmfRecordType A_1)
	{
		return (A_0 + 6) / 2 != ((int)A_1 >> 8) + 3;
	}
}

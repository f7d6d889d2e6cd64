/*
 * Plays a Windows Metafile (WMF) record stream through a GDI-style renderer, either to measure the
 * drawing's bounds or to build a PDF layout result. GetBoundingBox and BuildResult each put a new
 * renderer in the shared renderer field, call its __n4523540f1504cd17100c4835 method, then run
 * PlayRecords, which positions the stream, creates the reader and record cursor, and loops over
 * the records. PlayRecord sends each record type to a device-context state change, an object-pool
 * addition or removal, or a drawing call on the renderer, and its helpers read the record's
 * parameters in file order through the shared reader. After each record the cursor seeks to that
 * record's end, so a handler may read fewer bytes than the record holds.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRecordHandler : ILayoutSolver
{
	/// <summary>
	/// Binary reader over the metafile stream, replaced on every PlayRecords call. All record
	/// handlers read their parameters from it, so it must sit just past the current record header
	/// when PlayRecord runs.
	/// </summary>
	private MetafileReader2 reader;

	/// <summary>
	/// Cursor over the same reader that reads each record's header and knows its type, data size
	/// and end; handlers use it for size checks and PlayRecords uses it to skip to the next record.
	/// </summary>
	private WmfRecordCursor recordCursor;

	/// <summary>
	/// Renderer used for the current play: a BoundsCalculator during GetBoundingBox or a
	/// PdfGdiRenderer during BuildResult. The device context and object pool are reached through
	/// it, so it must be set before PlayRecords starts.
	/// </summary>
	private GdiRendererBase renderer;

	/// <summary>
	/// Uses a new ClipContext when the caller gives none.
	/// </summary>
	public MetafileRecordHandler(PageInfo page)
		: this(page, new ClipContext())
	{
	}

	public MetafileRecordHandler(PageInfo page, ClipContext clipContext)
		: base(page, clipContext)
	{
	}

	/// <summary>
	/// Returns null until the first GetBoundingBox or BuildResult call has started playing records.
	/// </summary>
	protected MetafileReader2 Reader()
	{
		return reader;
	}

	/// <summary>
	/// The device context is read again from the renderer on every call, so it follows whichever
	/// renderer the current play installed.
	/// </summary>
	private DeviceContext GetDeviceContext()
	{
		return renderer.jct().roo();
	}

	private ObjectPool GetObjectPool()
	{
		return renderer.jct().rop();
	}

	/// <summary>
	/// Like Reader, this is null before any play and refers to the cursor of the most recent play
	/// afterwards.
	/// </summary>
	protected WmfRecordCursor RecordStream()
	{
		return recordCursor;
	}

	/// <summary>
	/// Plays the whole record stream into a BoundsCalculator and returns the bounds it collected.
	/// The renderer field keeps this calculator until the next play replaces it.
	/// </summary>
	public RectangleF GetBoundingBox()
	{
		renderer = new BoundsCalculator(luw(), false);
		renderer.__n4523540f1504cd17100c4835();
		PlayRecords();
		return ((BoundsCalculator)renderer).Bounds();
	}

	/// <summary>
	/// Same sequence as GetBoundingBox, but with a PdfGdiRenderer; the result is that renderer's
	/// page transform after every record has been played.
	/// </summary>
	protected override LayoutElement2 BuildResult()
	{
		renderer = new PdfGdiRenderer(luw(), lus(), false, luv());
		renderer.__n4523540f1504cd17100c4835();
		PlayRecords();
		return ((PdfGdiRenderer)renderer).GetPageTransform();
	}

	/// <summary>
	/// Starts at the offset given by luw().aiuz() and plays records until one of the stop
	/// conditions below is met. None of these stops throws; each one only ends playback early.
	/// </summary>
	private void PlayRecords()
	{
		Stream stream = luw().aiuy();
		stream.Position = luw().aiuz();
		reader = new MetafileReader2(stream);
		recordCursor = new WmfRecordCursor(reader);

		// Each pass reads one record. The checks come before any parameter is read, so a truncated
		// final record is dropped instead of being half-read.
		while (stream.Position < stream.Length)
		{
			// Playback also stops early when luv().atbs() and luu() are both true;
			// WarnRasterOperation is one place that sets luv().atbo(true).
			if (luv().atbs() && luu())
			{
				return;
			}

			// A record header takes 6 bytes; with fewer left, no further header can be read.
			if (stream.Position + 6L > stream.Length)
			{
				return;
			}

			recordCursor.ReadHeader();

			// Stops if the data size from the header runs past the stream's end. For example, if
			// 10 bytes remain after the header and the header claims 40, playback ends here.
			if (stream.Position + recordCursor.DataSize() > stream.Length)
			{
				return;
			}

			// PlayRecord returns false only for GdiWmfRecordType.None, which ends the loop.
			if (!PlayRecord())
			{
				return;
			}

			// Moves to the end of the record whatever the handler read, so a short or skipped read
			// cannot throw later records out of step.
			recordCursor.SeekToRecordEnd();
		}
	}

	/// <summary>
	/// Maps one record, whose header has already been read, to its handler. It returns true for
	/// every type except None, including unsupported ones, which are only warned about, so playback
	/// goes on past them.
	/// </summary>
	protected virtual bool PlayRecord()
	{
		GdiWmfRecordType recordType = recordCursor.RecordType();

		switch (recordType)
		{
			case GdiWmfRecordType.None:
				{
					return false;
				}
			case GdiWmfRecordType.WmfSetBkMode:
				{
					GdiBackgroundMode backgroundMode = (GdiBackgroundMode)reader.ReadInt16();
					GetDeviceContext().rnk(backgroundMode);

					break;
				}
			case GdiWmfRecordType.WmfSetMapMode:
				{
					GdiMapMode mapMode = (GdiMapMode)reader.ReadInt16();
					GetDeviceContext().rnc().__n6b86b273ff34fce19d6b804e(mapMode);

					break;
				}
			case GdiWmfRecordType.WmfSETROP2:
				{
					SetRop2();
					break;
				}
			// These record types are accepted but not rendered; each raises a Layout warning, and
			// SeekToRecordEnd skips their parameters.
			case GdiWmfRecordType.WmfSETRELABS:
			case GdiWmfRecordType.WmfSetStretchBltMode:
			case GdiWmfRecordType.WmfSetTextJustification:
			case GdiWmfRecordType.WmfFloodFill:
			case GdiWmfRecordType.WmfSetMapperFlags:
			case GdiWmfRecordType.WmfSetDibToDev:
			case GdiWmfRecordType.WmfSelectPalette:
			case GdiWmfRecordType.WmfRealizePalette:
			case GdiWmfRecordType.WmfResizePalette:
			case GdiWmfRecordType.WmfSetPalEntries:
			case GdiWmfRecordType.WmfAnimatePalette:
			case GdiWmfRecordType.WmfSETLAYOUT:
			case GdiWmfRecordType.WmfExtFloodFill:
				{
					WarnLayoutRecord(recordCursor.RecordType());

					break;
				}
			case GdiWmfRecordType.WmfSetPolyFillMode:
				{
					SetPolyFillMode();

					break;
				}
			case GdiWmfRecordType.WmfSetTextCharExtra:
				{
					SetTextCharExtra();
					break;
				}
			case GdiWmfRecordType.WmfSetTextColor:
				{
					GetDeviceContext().rnn(reader.ReadColor());

					break;
				}
			case GdiWmfRecordType.WmfSetWindowOrg:
				{
					// Window and viewport origin and extent records call the device context's
					// transform object through differently named overloads; the overload chosen
					// depends on both the method name and the argument type, so keep each pairing
					// as it is.
					GetDeviceContext().rnc().__n6b86b273ff34fce19d6b804e(reader.ReadPointF());

					break;
				}
			case GdiWmfRecordType.WmfSetWindowExt:
				{
					GetDeviceContext().rnc().__nd4735e3a265e16eee03f5971(reader.ReadSizeF());

					break;
				}
			case GdiWmfRecordType.WmfSetViewportOrg:
				{
					GetDeviceContext().rnc().__nd4735e3a265e16eee03f5971(reader.ReadPointF());

					break;
				}
			case GdiWmfRecordType.WmfSetViewportExt:
				{
					GetDeviceContext().rnc().__n6b86b273ff34fce19d6b804e(reader.ReadSizeF());

					break;
				}
			case GdiWmfRecordType.WmfOffsetWindowOrg:
				{
					GetDeviceContext().rnc().__ne7f6c011776e8db7cd330b54(reader.ReadSizeF());

					break;
				}
			case GdiWmfRecordType.WmfScaleWindowExt:
				{
					GetDeviceContext().rnc().__n4e07408562bedb8b60ce05c1(reader.ReadRectangle());

					break;
				}
			case GdiWmfRecordType.WmfOffsetViewportOrg:
				{
					GetDeviceContext().rnc().__nef2d127de37b942baad06145(reader.ReadSizeF());

					break;
				}
			case GdiWmfRecordType.WmfScaleViewportExt:
				{
					GetDeviceContext().rnc().__n6b86b273ff34fce19d6b804e(reader.ReadRectangle());

					break;
				}
			case GdiWmfRecordType.WmfLineTo:
				{
					renderer.jct().ror(reader.ReadPointF());

					break;
				}
			case GdiWmfRecordType.WmfMoveTo:
				{
					renderer.jct().ron(reader.ReadPointF(), true);

					break;
				}
			// Clip rectangle records are read with ReadRectangleReversed, like the shape records
			// below.
			case GdiWmfRecordType.WmfExcludeClipRect:
				{
					GetDeviceContext().rnn(reader.ReadRectangleReversed());

					break;
				}
			case GdiWmfRecordType.WmfIntersectClipRect:
				{
					GetDeviceContext().rnk(reader.ReadRectangleReversed());

					break;
				}
			case GdiWmfRecordType.WmfArc:
				{
					Arc();

					break;
				}
			case GdiWmfRecordType.WmfEllipse:
				{
					Ellipse();

					break;
				}
			case GdiWmfRecordType.WmfPie:
				{
					Pie();

					break;
				}
			case GdiWmfRecordType.WmfChord:
				{
					Chord();

					break;
				}
			case GdiWmfRecordType.WmfRectangle:
				{
					renderer.__n6b86b273ff34fce19d6b804e(reader.ReadRectangleReversed());

					break;
				}
			case GdiWmfRecordType.WmfRoundRect:
				{
					RoundRect();

					break;
				}
			case GdiWmfRecordType.WmfPATBLT:
				{
					PatBlt();
					break;
				}
			case GdiWmfRecordType.WmfSaveDC:
				{
					// A SaveDC record maps to renderer.jct().roq() and RestoreDC to
					// renderer.jct().ror(); ExtTextOut uses the same pair around its own drawing.
					renderer.jct().roq();

					break;
				}
			case GdiWmfRecordType.WmfSetPixel:
				{
					SetPixel();

					break;
				}
			case GdiWmfRecordType.WmfOffsetClipRgn:
				{
					GetDeviceContext().rnn(reader.ReadSizeF());

					break;
				}
			case GdiWmfRecordType.WmfTextOut:
				{
					TextOut();

					break;
				}
			case GdiWmfRecordType.WmfExtTextOut:
				{
					ExtTextOut();

					break;
				}
			case GdiWmfRecordType.WmfDibStretchBlt:
				{
					DibStretchBlt(recordCursor.DataSize());

					break;
				}
			case GdiWmfRecordType.WmfPolyPolygon:
				{
					PolyPolygon();

					break;
				}
			case GdiWmfRecordType.WmfDibBitBlt:
				{
					DibBitBlt(recordCursor.DataSize());

					break;
				}
			case GdiWmfRecordType.WmfFillRegion:
				{
					FillRegion();

					break;
				}
			case GdiWmfRecordType.WmfFrameRegion:
				{
					FrameRegion();

					break;
				}
			case GdiWmfRecordType.WmfDibCreatePatternBrush:
				{
					CreateDibPatternBrush();

					break;
				}
			case GdiWmfRecordType.WmfCreatePatternBrush:
				{
					CreatePatternBrush();

					break;
				}
			case GdiWmfRecordType.WmfStretchDib:
				{
					StretchDib(recordCursor.DataSize());

					break;
				}
			case GdiWmfRecordType.WmfCreatePalette:
				{
					CreatePalette();

					break;
				}
			case GdiWmfRecordType.WmfCreateRegion:
				{
					CreateRegion();

					break;
				}
			case GdiWmfRecordType.WmfSetTextAlign:
				{
					GetDeviceContext().rnk((GdiTextAlign)reader.ReadUInt16());

					break;
				}
			case GdiWmfRecordType.WmfCreatePenIndirect:
				{
					CreatePenIndirect();

					break;
				}
			case GdiWmfRecordType.WmfCreateFontIndirect:
				{
					CreateFontIndirect();

					break;
				}
			case GdiWmfRecordType.WmfCreateBrushIndirect:
				{
					CreateBrushIndirect();

					break;
				}
			case GdiWmfRecordType.WmfPolygon:
				{
					Polygon();

					break;
				}
			case GdiWmfRecordType.WmfPolyline:
				{
					Polyline();

					break;
				}
			case GdiWmfRecordType.WmfSetBkColor:
				{
					ArgbColor color = reader.ReadColor();
					GetDeviceContext().rnk(color);

					break;
				}
			case GdiWmfRecordType.WmfSelectObject:
				{
					// The object index is read as unsigned 16-bit, so it is never negative.
					int value = reader.ReadUInt16();
					GetDeviceContext().rnb(value);

					break;
				}
			case GdiWmfRecordType.WmfSelectClipRegion:
				{
					SelectClipRegion();

					break;
				}
			case GdiWmfRecordType.WmfDeleteObject:
				{
					int num = reader.ReadUInt16();
					GetObjectPool().Remove(num);

					break;
				}
			case GdiWmfRecordType.WmfInvertRegion:
				{
					InvertRegion();

					break;
				}
			case GdiWmfRecordType.WmfPaintRegion:
				{
					PaintRegion();

					break;
				}
			case GdiWmfRecordType.WmfRestoreDC:
				{
					renderer.jct().ror();

					break;
				}
			case GdiWmfRecordType.WmfEscape:
				{
					Escape();

					break;
				}
			// Any type not listed is reported as a MainContent warning carrying its numeric value,
			// and the record is skipped.
			default:
				{
					WarnUnsupportedRecord(recordCursor.RecordType());

					break;
				}
		}

		return true;
	}

	/// <summary>
	/// Warns at Layout level with the record type's name from belsarel713.opg, for records that are
	/// recognised but not drawn.
	/// </summary>
	private void WarnLayoutRecord(GdiWmfRecordType recordType)
	{
		string recordName = belsarel713.opg(recordType);
		lux().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore.Layout, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, PdfNamedAction.b("", 16), (object)recordName);
	}

	/// <summary>
	/// Warns at MainContent level with the raw integer record type, since the type has no named
	/// handler.
	/// </summary>
	private void WarnUnsupportedRecord(GdiWmfRecordType recordType)
	{
		lux().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore.MainContent, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, PdfNamedAction.b("", 11), (object)(int)recordType);
	}

	/// <summary>
	/// Fills the region at the given pool index with the brush that the device context returns for
	/// the brush index, using a default Pen2. The pool entry is cast straight to GdiRegion.
	/// </summary>
	private void FillRegion()
	{
		UInt16 regionIndex = reader.ReadUInt16();
		UInt16 brushIndex = reader.ReadUInt16();
		GdiRegion region = (GdiRegion)GetObjectPool().ItemAt(regionIndex);
		renderer.__n6b86b273ff34fce19d6b804e(region, default(Pen2), GetDeviceContext().rnn(brushIndex));
	}

	/// <summary>
	/// Outlines a region with a pen built from the indexed brush; the pen width comes from the
	/// second Int16 read, and null is passed for the brush so nothing is filled.
	/// </summary>
	private void FrameRegion()
	{
		UInt16 regionIndex = reader.ReadUInt16();
		UInt16 brushIndex = reader.ReadUInt16();
		Int16 height = reader.ReadInt16();
		Int16 width = reader.ReadInt16();
		Pen2 pen = new Pen2(GetDeviceContext().rnn(brushIndex), (float)width);
		GdiRegion region = (GdiRegion)GetObjectPool().ItemAt(regionIndex);
		renderer.__n6b86b273ff34fce19d6b804e(region, pen, null);
	}

	/// <summary>
	/// Draws the region with a pen of ArgbColor.abbx and no brush.
	/// </summary>
	private void InvertRegion()
	{
		UInt16 regionIndex = reader.ReadUInt16();
		GdiRegion region = (GdiRegion)GetObjectPool().ItemAt(regionIndex);
		renderer.__n6b86b273ff34fce19d6b804e(region, new Pen2(ArgbColor.abbx), null);
	}

	/// <summary>
	/// Fills the region with the device context's rng() brush.
	/// </summary>
	private void PaintRegion()
	{
		UInt16 regionIndex = reader.ReadUInt16();
		GdiRegion region = (GdiRegion)GetObjectPool().ItemAt(regionIndex);
		renderer.__n6b86b273ff34fce19d6b804e(region, default(Pen2), GetDeviceContext().rng());
	}

	/// <summary>
	/// Reads no palette data; it adds an empty PenRecord to the object pool.
	/// </summary>
	private void CreatePalette()
	{
		PenRecord palette = new PenRecord();
		GetObjectPool().Add((IGdiObjectInfo)palette);
	}

	private void CreateRegion()
	{
		GdiRegion region = new GdiRegion();
		region.ReadRegion(reader);
		GetObjectPool().Add((IGdiObjectInfo)region);
	}

	private void CreatePenIndirect()
	{
		PenRecord pen = new PenRecord();
		pen.adnm(reader);
		GetObjectPool().Add((IGdiObjectInfo)pen);
	}

	private void CreateBrushIndirect()
	{
		GdiBrushRecord brush = new GdiBrushRecord();
		brush.ReadLegacyBrush(reader);
		GetObjectPool().Add((IGdiObjectInfo)brush);
	}

	private void CreateFontIndirect()
	{
		GdiFont font = new GdiFont();
		font.__n5feceb66ffc86f38d952786c(reader);
		GetObjectPool().Add((IGdiObjectInfo)font);
	}

	private void CreatePatternBrush()
	{
		GdiBrushRecord brush = new GdiBrushRecord();
		brush.ReadPatternBrush(reader);
		GetObjectPool().Add((IGdiObjectInfo)brush);
	}

	/// <summary>
	/// Skips a 4-byte value that comes before the brush data, then lets the brush read the rest.
	/// </summary>
	private void CreateDibPatternBrush()
	{
		reader.ReadInt32();
		GdiBrushRecord brush = new GdiBrushRecord();
		brush.ObjectType(reader);
		GetObjectPool().Add((IGdiObjectInfo)brush);
	}

	private void SetPolyFillMode()
	{
		GetDeviceContext().rnk((GdiFillMode)reader.ReadUInt16());
	}

	private void SetRop2()
	{
		GetDeviceContext().rnk((GdiBinaryRasterOperation)reader.ReadUInt16());
	}

	private void SetTextCharExtra()
	{
		int extra = reader.ReadInt16();
		GetDeviceContext().rnu(extra);
	}

	/// <summary>
	/// Text is stored padded to an even byte count, so for an odd length such as 5 one pad byte is
	/// skipped before the position; without this the position would be read one byte off.
	/// </summary>
	private void TextOut()
	{
		int length = reader.ReadUInt16();
		String text = reader.ReadString(length, GetDeviceContext().rnh().CharsetEncoding());
		if (GeneralUtils.IsOdd(length))
		{
			reader.BaseStream.Position = reader.BaseStream.Position + 1;
		}
		PointF position = reader.ReadPointF();
		this.DrawText(position, text, null);
	}

	/// <summary>
	/// Every text draw uses the compatible graphics mode and the device context's rnd() and rne()
	/// values; advances may be null.
	/// </summary>
	private void DrawText(PointF position, String text, SizeF[] advances)
	{
		renderer.__n6b86b273ff34fce19d6b804e(position, text, advances, GdiGraphicsMode.Compatible, GetDeviceContext().rnd(), GetDeviceContext().rne());
	}

	/// <summary>
	/// Parameters come in a fixed order: position, length, options, an optional rectangle, the
	/// text, a pad byte if the length is odd, and then optional per-character advances.
	/// </summary>
	private void ExtTextOut()
	{
		PointF position = reader.ReadPointF();
		int length = reader.ReadUInt16();
		WmfExtTextOutOptions options = (WmfExtTextOutOptions)reader.ReadInt16();
		RectangleF rectangleF = RectangleF.Empty;
		// The rectangle is in the record only when Opaque or Clipped is set; without either, no
		// bytes are read for it and rectangleF stays empty.
		if ((options & WmfExtTextOutOptions.Opaque) != 0 || (options & WmfExtTextOutOptions.Clipped) != 0)
		{
			rectangleF = reader.ReadRectangleLtrb();
		}

		String newString = default(String);
		// With GlyphIndex set, the data holds glyph indices that are turned back into characters
		// through the selected font; otherwise it holds text in the device context's charset
		// encoding.
		if ((options & WmfExtTextOutOptions.GlyphIndex) != 0)
		{
			int[] glyphs = reader.ReadInt16ArrayVariant(length);
			newString = this.GlyphsToString(glyphs);
		}
		else
		{
			newString = reader.ReadString(length, GetDeviceContext().rnh().CharsetEncoding());
		}

		if (GeneralUtils.IsOdd(length))
		{
			reader.ReadByte();
		}

		// Advances must be read before drawing because they follow the text in the record.
		SizeF[] advances = this.ReadCharacterAdvances(length, options);
		// Saves the device-context state so that the clip from a Clipped option applies only to
		// this text; the ror() call after drawing restores it.
		renderer.jct().roq();

		if ((options & WmfExtTextOutOptions.Opaque) != 0)
		{
			renderer.__nd4735e3a265e16eee03f5971(rectangleF);
		}

		if ((options & WmfExtTextOutOptions.Clipped) != 0)
		{
			GetDeviceContext().rnk(rectangleF);
		}

		this.DrawText(position, newString, advances);
		renderer.jct().ror();
	}

	/// <summary>
	/// Returns an empty string when rni(), its zae() or that one's wxl() is null. Otherwise it maps
	/// each glyph through the font face and CharFormatter.afiz, one character piece per glyph, in
	/// order.
	/// </summary>
	private string GlyphsToString(int[] glyphs)
	{
		String result = string.Empty;

		if (GetDeviceContext().rni() == null)
		{
			return string.Empty;
		}

		if (GetDeviceContext().rni().zae() == null)
		{
			return string.Empty;
		}

		if (GetDeviceContext().rni().zae().wxl() != null)
		{
			FontFace fontFace = GetDeviceContext().rni().zae().wxl();
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(glyphs.Length);
			int[] array = glyphs;

			for (int i = 0; i < array.Length; i++)
			{
				int glyph = array[i];
				stringBuilder.Append(CharFormatter.afiz(fontFace.wvr(glyph).ahrd()));
			}

			result = stringBuilder.ToString();
		}
		else
		{
			return string.Empty;
		}

		return result;
	}

	/// <summary>
	/// Returns null, so text is drawn without advances, when CodePageMapper.abqs rejects the
	/// current encoding or too few bytes remain. Each entry takes 2 bytes, or 4 with Pdy; for count
	/// 5 that is 10 or 20 bytes, checked against recordCursor.RemainingBytes() before any read.
	/// </summary>
	private SizeF[] ReadCharacterAdvances(int count, WmfExtTextOutOptions options)
	{
		if (!CodePageMapper.abqs(GetDeviceContext().rnh().CharsetEncoding()))
		{
			return null;
		}

		int num;
		if ((options & WmfExtTextOutOptions.Pdy) != 0)
		{
			num = 4 * count;
		}
		else
		{
			num = 2 * count;
		}

		int num2 = num;
		if (recordCursor.RemainingBytes() < (long)num2)
		{
			return null;
		}

		SizeF[] array = new SizeF[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = this.ReadCharacterAdvance(options);
		}

		return array;
	}

	/// <summary>
	/// With RtlReading the horizontal advance is negated, so 12 becomes -12. With Pdy a second
	/// Int16 is read and negated as the vertical advance; otherwise the vertical advance is 0.
	/// </summary>
	private SizeF ReadCharacterAdvance(WmfExtTextOutOptions options)
	{
		int width = reader.ReadInt16();
		int height;
		if ((options & WmfExtTextOutOptions.RtlReading) != 0)
		{
			width = -width;
		}

		if ((options & WmfExtTextOutOptions.Pdy) != 0)
		{
			height = -reader.ReadInt16();
		}
		else
		{
			height = 0;
		}

		return new SizeF((float)width, height);
	}

	/// <summary>
	/// The colour comes before the point in the record.
	/// </summary>
	private void SetPixel()
	{
		ArgbColor color = reader.ReadColor();
		PointF point = reader.ReadPointF();
		renderer.__n6b86b273ff34fce19d6b804e(point, color);
	}

	private void Polyline()
	{
		renderer.__nd4735e3a265e16eee03f5971(reader.ReadCountedPointFArray());
	}

	private void Polygon()
	{
		renderer.__n6b86b273ff34fce19d6b804e(reader.ReadCountedPointFArray());
	}

	private void PolyPolygon()
	{
		renderer.__nd4735e3a265e16eee03f5971(reader.ReadPointFJaggedArray());
	}

	/// <summary>
	/// The record stores the end point, then the start point, then the bounds; the renderer call
	/// receives them as bounds, end point, start point.
	/// </summary>
	private void Arc()
	{
		PointF endPoint = reader.ReadPointF();
		PointF startPoint = reader.ReadPointF();
		RectangleF bounds = reader.ReadRectangleReversed();
		renderer.__n4e07408562bedb8b60ce05c1(bounds, endPoint, startPoint);
	}

	private void Ellipse()
	{
		renderer.__n4e07408562bedb8b60ce05c1(reader.ReadRectangleReversed());
	}

	/// <summary>
	/// Same field order as Arc, but the renderer receives the start point before the end point;
	/// Chord below does the same.
	/// </summary>
	private void Pie()
	{
		PointF endPoint = reader.ReadPointF();
		PointF startPoint = reader.ReadPointF();
		RectangleF bounds = reader.ReadRectangleReversed();
		renderer.__n6b86b273ff34fce19d6b804e(bounds, startPoint, endPoint);
	}

	private void Chord()
	{
		PointF endPoint = reader.ReadPointF();
		PointF startPoint = reader.ReadPointF();
		RectangleF bounds = reader.ReadRectangleReversed();
		renderer.__nd4735e3a265e16eee03f5971(bounds, startPoint, endPoint);
	}

	/// <summary>
	/// The corner size is read before the bounding rectangle, matching the record's field order.
	/// </summary>
	private void RoundRect()
	{
		SizeF corner = reader.ReadSizeF();
		RectangleF bounds = reader.ReadRectangleReversed();
		renderer.__n6b86b273ff34fce19d6b804e(bounds, corner);
	}

	/// <summary>
	/// Counts the bytes read so the rest of the record can be taken as the bitmap: 4 for the raster
	/// operation, 2 for the skipped UInt16 and 8 for each of the two rectangles, 22 in all. A
	/// dataSize of 122 leaves 100 bitmap bytes. This path always treats the record as holding a
	/// bitmap.
	/// </summary>
	private void StretchDib(int dataSize)
	{
		int num = 0;
		GdiTernaryRasterOperation rasterOperation = (GdiTernaryRasterOperation)reader.ReadInt32();
		reader.ReadUInt16();
		num += 6;
		RectangleF source = reader.ReadRectangleXywh();
		RectangleF destination = reader.ReadRectangleXywh();
		num += 16;
		this.ApplyRasterOperation(rasterOperation, source, destination, true, dataSize - num);
	}

	/// <summary>
	/// Counts 12 bytes for the raster operation and source rectangle, 2 more when no bitmap is
	/// present, and 8 for the destination; with a bitmap and a dataSize of 100, 80 bytes remain for
	/// it.
	/// </summary>
	private void DibStretchBlt(int dataSize)
	{
		int num = 0;
		GdiTernaryRasterOperation gdiTernaryRasterOperation = (GdiTernaryRasterOperation)0;
		bool flag = HasBitmap(dataSize, GdiWmfRecordType.WmfDibBitBlt);
		gdiTernaryRasterOperation = (GdiTernaryRasterOperation)reader.ReadInt32();
		RectangleF rectangleF = reader.ReadRectangleXywh();
		num += 12;

		if (!flag) {
			reader.ReadInt16();
			num += 2;
		}

		RectangleF destination = reader.ReadRectangleXywh();
		num = num + 8;
			this.ApplyRasterOperation(gdiTernaryRasterOperation, rectangleF, destination, flag, dataSize - num);
	}

	/// <summary>
	/// The two UInt16 values form the source origin, the second read used as X and the first as Y,
	/// and the source takes the destination's width and height. Bytes counted are 8, plus 2 without
	/// a bitmap, plus 8 for the destination, and the rest is the bitmap.
	/// </summary>
	private void DibBitBlt(int dataSize)
	{
		int num = 0;
		GdiTernaryRasterOperation gdiTernaryRasterOperation;
		bool flag = HasBitmap(dataSize, GdiWmfRecordType.WmfDibBitBlt);
		gdiTernaryRasterOperation = (GdiTernaryRasterOperation)reader.ReadInt32();
		int num2 = reader.ReadUInt16();
		int num3 = reader.ReadUInt16();
		num += 8;
		if (!flag)
		{
			reader.ReadInt16();
			num += 2;
		}
		RectangleF rectangleF = reader.ReadRectangleXywh();
		num += 8;
		RectangleF rectangleF2 = new RectangleF(num3, num2, rectangleF.Width, rectangleF.Height);
		this.ApplyRasterOperation(gdiTernaryRasterOperation, rectangleF2, rectangleF, flag, dataSize - num);
	}

	/// <summary>
	/// Draws a bitmap only for SrcCopy and the four combining operations, and only when hasBitmap
	/// is true. The combining operations always warn, even when drawn; PatCopy fills the
	/// destination, D does nothing, and any other operation warns without drawing.
	/// </summary>
	private void ApplyRasterOperation(GdiTernaryRasterOperation rasterOperation, RectangleF source, RectangleF destination, bool hasBitmap, int bitmapSize) {

		switch (rasterOperation) {
			case GdiTernaryRasterOperation.SrcCopy:
				{
					if (hasBitmap) {
						// ReadPlaceableBlock reads bitmapSize bytes from the current reader
						// position, so the byte counts in the blit handlers must be exact.
						renderer.__n6b86b273ff34fce19d6b804e(source, destination, ImageFormatHelper.ReadPlaceableBlock((BinaryReader)reader, bitmapSize));
					}
					else {
						this.WarnRasterOperation(rasterOperation);
					}

					break;
				}
			case GdiTernaryRasterOperation.SrcErase:
			case GdiTernaryRasterOperation.SrcInvert:
			case GdiTernaryRasterOperation.SrcAnd:
			case GdiTernaryRasterOperation.SrcPaint:
				{
					if (hasBitmap) {
						renderer.__n6b86b273ff34fce19d6b804e(source, destination, ImageFormatHelper.ReadPlaceableBlock((BinaryReader)reader, bitmapSize));
					}

					this.WarnRasterOperation(rasterOperation);
					break;
				}
			case GdiTernaryRasterOperation.PatCopy:
				{
					renderer.__n4b227777d4dd1fc61c6f884f(destination);
					break;
				}
			case GdiTernaryRasterOperation.D:
				{
					break;
				}
			default:
				{
					this.WarnRasterOperation(rasterOperation);

					break;
				}
		}
	}

	/// <summary>
	/// Besides the warning with the operation's name, this sets luv().atbo(true).
	/// </summary>
	private void WarnRasterOperation(GdiTernaryRasterOperation rasterOperation)
	{
		lux().__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.WarningTypeCore.MainContent, LanvoDex.General.Paper.Base.WarningSourceCore.Metafile, PdfNamedAction.b("", 4), (object)belsarel713.opg(rasterOperation));
		luv().atbo(true);
	}

	/// <summary>
	/// Reads two 16-bit values and nothing else; any escape payload is skipped by SeekToRecordEnd.
	/// </summary>
	private void Escape()
	{
		reader.ReadInt16();
		reader.ReadUInt16();
	}

	/// <summary>
	/// Skips the 4-byte raster operation and fills the destination with the same renderer call as
	/// PatCopy, whatever the operation is.
	/// </summary>
	private void PatBlt()
	{
		reader.ReadInt32();
		RectangleF destination = reader.ReadRectangleXywh();
		renderer.__n4b227777d4dd1fc61c6f884f(destination);
	}

	/// <summary>
	/// A pool entry that is not a GdiRegion is ignored. Otherwise the region is rebuilt as the
	/// union of its rectangles, starting from empty, so a region with no rectangles gives an empty
	/// clip, applied in Copy mode.
	/// </summary>
	private void SelectClipRegion()
	{
		int num = reader.ReadUInt16();
		object @object = GetObjectPool().ItemAt(num);
		if (!(@object is GdiRegion))
		{
			return;
		}

		GdiRegion obj = (GdiRegion)@object;
		Region region = new Region();
		region.MakeEmpty();
		foreach (RectangleF item in obj.Rectangles())
		{
			region.Union(item);
		}
		GetDeviceContext().rnk(region, GdiRegionMode.Copy);
	}

	/// <summary>
	/// Compares the record's total size in 16-bit words, (dataSize + 6) / 2 with the 6-byte header
	/// included, against the high byte of the record type plus 3. For a high byte of 9 and a
	/// dataSize of 18, (18 + 6) / 2 = 12 = 9 + 3, so no bitmap; any other size means a bitmap is
	/// present.
	/// </summary>
	private static bool HasBitmap(int dataSize, GdiWmfRecordType recordType)
	{
		return (dataSize + 6) / 2 != ((int)recordType >> 8) + 3;
	}
}

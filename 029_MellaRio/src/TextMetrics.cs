/*
 * Measures text for a font: it turns point sizes into pixel sizes, finds each character's glyph
 * through the glyph mapper, and adds up advance widths, in font units or in pixels. Per-glyph
 * pixel metrics come from ComputeGlyphMetrics, which first tries a per-size lookup table and
 * otherwise scales the mapper's width, then adds a signed byte from an optional adjustment table.
 * Adjustment tables and per-size heights are read from archive entries found through
 * FontRegistry.defaultOverride, and two static synchronized hashtables cache them for all
 * instances. LoadGlyphOutline and ReadSimpleGlyph read glyph outlines straight from the font file
 * at FilePath, using table positions set beforehand through CmapTable and KernTable.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class TextMetrics
{
	private FontFile fontSource;
	private string fontName;
	private string styleName;
	private string familyName;
	private string fullName;
	private string filePath;
	/// <summary>
	/// Maps a char to a Region2 whose FirstColumn is used as the glyph index and whose LastRow is
	/// used as the advance width in font units.
	/// </summary>
	private ItemCollection7 glyphMapper;
	private FontStyle style;
	/// <summary>
	/// Font units per em; the EmSize property and the EmSize2 methods both read and write this one
	/// field, and every unit-to-size conversion divides by it.
	/// </summary>
	private int emSize;
	private int ascent;
	private int descent;
	private int cellSize;
	private int originX;
	private int originY;
	private int clipLeft;
	private int clipTop;
	private int clipRight;
	private int clipBottom;
	private int paddingLeft;
	private int paddingTop;
	private int paddingRight;
	private int paddingBottom;
	private int weight;
	private float scaleFactor;
	private int cacheVersion;
	private ushort glyphCount;
	private FileHeader2 cmapTable;
	private FileHeader2 kernTable;
	private LookupIndex lookupIndex;
	private bool isVertical;
	private CellFormatTable glyphOutlines;
	private bool isLoaded;
	private RecordTable5 headerTable;
	private bool hasHinting;
	private bool usesSubpixel;
	/// <summary>
	/// Glyph data offsets rebuilt on each LoadGlyphOutline call; entry i is the start of glyph i,
	/// and entry i+1 marks its end.
	/// </summary>
	private int[] glyphOffsets;
	/// <summary>
	/// Keyed by font name + size + style; holds a height byte or -1 when no entry exists, so a
	/// failed archive lookup is not retried.
	/// </summary>
	private static Hashtable widthCache;
	/// <summary>
	/// Keyed by font name plus style suffix; holds the adjustment bytes, or an empty array when no
	/// entry was found, so the lookup also runs only once.
	/// </summary>
	private static Hashtable fontDataCache;

	/// <summary>
	/// Gets one reversed point array per contour each time ReadSimpleGlyph runs; it is never
	/// cleared here, so arrays from earlier glyphs stay in it.
	/// </summary>
	internal ArrayList contourList = new ArrayList();

	public string FontName()
	{ return fontName; }

	public void FontName(string value)
	{ fontName = value; }

	public string StyleName()
	{ return styleName; }

	public void StyleName(string value)
	{ styleName = value; }

	public string FamilyName()
	{ return familyName; }

	public void FamilyName(string value)
	{ familyName = value; }

	public string FullName()
	{ return fullName; }

	public void FullName(string value)
	{ fullName = value; }

	public string FilePath()
	{ return filePath; }

	public void FilePath(string value)
	{ filePath = value; }

	public ItemCollection7 GlyphMapper()
	{ return glyphMapper; }

	public void GlyphMapper(ItemCollection7 value)
	{ glyphMapper = value; }

	public FontStyle Style()
	{ return style; }

	public void Style(FontStyle value)
	{ style = value; }

	public int EmSize
	{
		get { return emSize; }
		set { emSize = value; }
	}

	public int Ascent()
	{ return ascent; }

	public void Ascent(int value)
	{ ascent = value; }

	public int Descent()
	{ return descent; }

	public void Descent(int value)
	{ descent = value; }

	/// <summary>
	/// Adding the two implies Descent is kept as a positive distance; ComputeGlyphMetrics negates
	/// it before scaling.
	/// </summary>
	public int LineHeight
	{
		get { return ascent + descent; }
	}

	public int CellSize()
	{ return cellSize; }

	public void CellSize(int value)
	{ cellSize = value; }

	public float ScaleCellSize(float size)
	{
		return ConvertUnits(CellSize(), size);
	}

	public int OriginX()
	{ return originX; }

	public void OriginX(int value)
	{ originX = value; }

	public float ScaleDescent(float size)
	{
		return ConvertUnits(Descent(), size);
	}

	public int ClipLeft()
	{ return clipLeft; }

	public void ClipLeft(int value)
	{ clipLeft = value; }

	public int ClipTop()
	{ return clipTop; }

	public void ClipTop(int value)
	{ clipTop = value; }

	public int ClipRight()
	{ return clipRight; }

	public void ClipRight(int value)
	{ clipRight = value; }

	public int ClipBottom()
	{ return clipBottom; }

	public void ClipBottom(int value)
	{ clipBottom = value; }

	public int OriginY()
	{ return originY; }

	public void OriginY(int value)
	{ originY = value; }

	public int PaddingLeft()
	{ return paddingLeft; }

	public void PaddingLeft(int value)
	{ paddingLeft = value; }

	internal RecordTable5 HeaderTable()
	{ return headerTable; }

	internal void HeaderTable(RecordTable5 value)
	{ headerTable = value; }

	public int PaddingTop()
	{ return paddingTop; }

	public void PaddingTop(int value)
	{ paddingTop = value; }

	public int PaddingRight()
	{ return paddingRight; }

	public void PaddingRight(int value)
	{ paddingRight = value; }

	public int PaddingBottom()
	{ return paddingBottom; }

	public void PaddingBottom(int value)
	{ paddingBottom = value; }

	public int Weight()
	{ return weight; }

	public void Weight(int value)
	{ weight = value; }

	public float ScaleFactor()
	{ return scaleFactor; }

	public void ScaleFactor(float value)
	{ scaleFactor = value; }

	public int GetGlyphIndex(char ch)
	{
		return glyphMapper.FindItem(ch).FirstColumn();
	}

	/// <summary>
	/// Sums raw advance widths in font units with no scaling; an empty string gives 0.
	/// </summary>
	public int MeasureStringWidth(string text)
	{
		int width = 0;
		for (int i = 0; i < text.Length; i++)
		{
			Region2 margins = glyphMapper.FindItem(text[i]);
			width += margins.LastRow();
		}
		return width;
	}

	public float GetCharWidth(char ch, float size)
	{
		Region2 margins = glyphMapper.FindItem(ch);
		// Font units times size over units per em gives the width at that size; 1.3334 is roughly
		// 96/72. Example: width 1000, size 12, EmSize 2048 gives 1000*12/2048 = 5.86, times 1.3334
		// is about 7.81.
		return (float)margins.LastRow() * size / (float)EmSize * 1.3334f;
	}

	public float MeasureChar(char ch, float size)
	{
		int dpi = 96;
		// Converts points to pixels at 96 dpi with half-up rounding, via twentieths of a point:
		// size 12 gives (23040 + 720) / 1440 = 16.5, truncated to 16.
		int pixelSize = (int)((size * 20f * dpi + 720f) / 1440f);
		// Two's complement negation makes pixelSize -16, and the call below negates it again, so
		// ComputeGlyphMetrics receives the positive 16.
		pixelSize = ~pixelSize + 1;
		return ComputeGlyphMetrics(-pixelSize, ch, (int)size).audj;
	}

	public float MeasureString(string text, float size)
	{
		int dpi = 96;
		int pixelSize = (int)((size * 20f * dpi + 720f) / 1440f);
		pixelSize = ~pixelSize + 1;
		int width = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			GlyphInfo glyph = ComputeGlyphMetrics(-pixelSize, ch, (int)size);
			width += glyph.audj;
		}
		// The summed pixel advances are divided by about 96/72 to give the width back in points;
		// MeasureStringInt returns the same sum without this division.
		return width / 1.3333f;
	}

	public int MeasureStringInt(string text, float size)
	{
		int dpi = 96;
		int pixelSize = (int)((size * 20f * dpi + 720f) / 1440f);
		pixelSize = ~pixelSize + 1;
		int width = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			GlyphInfo glyph = ComputeGlyphMetrics(-pixelSize, ch, (int)size);
			width += glyph.audj;
		}
		return width;
	}

	public float ScaleStringWidth(string text, float size)
	{
		return ConvertUnits(MeasureStringWidth(text), size);
	}

	public float ConvertUnits(float value, float size)
	{
		// Works out to value * size / EmSize. Example: EmSize 2048, size 12, value 1024 gives
		// 2048/12 = 170.67 units per point and a result of 6.
		float unitsPerPoint = EmSize / size;
		return value / unitsPerPoint;
	}

	public FontFile FontSource()
	{ return fontSource; }

	public void FontSource(FontFile value)
	{ fontSource = value; }

	public int CacheVersion()
	{ return cacheVersion; }

	public void CacheVersion(int value)
	{ cacheVersion = value; }

	public ushort GlyphCount()
	{ return glyphCount; }

	public void GlyphCount(ushort value)
	{ glyphCount = value; }

	internal CellFormatTable GlyphOutlines()
	{ return glyphOutlines; }

	internal void GlyphOutlines(CellFormatTable value)
	{ glyphOutlines = value; }

	internal LookupIndex LookupIndex()
	{ return lookupIndex; }

	internal void LookupIndex(LookupIndex value)
	{ lookupIndex = value; }

	internal bool IsVertical()
	{ return isVertical; }

	internal void IsVertical(bool value)
	{ isVertical = value; }

	internal FileHeader2 CmapTable()
	{ return cmapTable; }

	internal void CmapTable(FileHeader2 value)
	{ cmapTable = value; }

	internal FileHeader2 KernTable()
	{ return kernTable; }

	internal void KernTable(FileHeader2 value)
	{ kernTable = value; }

	internal bool IsLoaded()
	{ return isLoaded; }

	internal void IsLoaded(bool value)
	{ isLoaded = value; }

	internal void ApplyGlyphVisitor(GlyphVisitor visitor)
	{
	}

	/// <summary>
	/// Returns pixel metrics for one glyph; the scales and vertical values are kept in 26.6 fixed
	/// point (pixels times 64) until the final lines turn them into whole pixels.
	/// </summary>
	internal GlyphInfo ComputeGlyphMetrics(int pixelSize, char ch, int pointSize)
	{
		GlyphInfo result = default(GlyphInfo);
		int xSize = pixelSize;
		int ySize = pixelSize;
		// Clamping to 65535 before the shift by 6 bounds the 26.6 values; 65535 << 6 still fits in
		// an int.
		if (xSize >= 65535)
		{
			xSize = 65535;
		}
		if (ySize >= 65535)
		{
			ySize = 65535;
		}
		xSize <<= 6;
		ySize <<= 6;
		int units = EmSize;
		result.audd = FixedPointMath.FixedDivide(xSize, units);
		result.aude = FixedPointMath.FixedDivide(ySize, units);
		// Adding 32 before shifting right by 6 rounds to the nearest pixel: 16 px is 1024 in 26.6,
		// and (1024 + 32) >> 6 = 16.
		result.audb = (ushort)(xSize + 32 >> 6);
		result.audc = (ushort)(ySize + 32 >> 6);
		result.audf = FixedPointMath.CeilTo64(FixedPointMath.FixedMultiply(Ascent(), result.aude));
		result.audg = FixedPointMath.AlignDown64(FixedPointMath.FixedMultiply(-Descent(), result.aude));
		result.audh = FixedPointMath.RoundTo64(FixedPointMath.FixedMultiply(LineHeight, result.aude));
		result.audi = FixedPointMath.RoundTo64(FixedPointMath.FixedMultiply(CacheVersion(), result.audd));
		int glyphIndex = GetGlyphIndex(ch);
		// Looks for a precomputed advance for this glyph at this exact pixel size; only a positive
		// result is used, so 0 and -1 both fall through to scaling.
		int advance = FindLookupValue(glyphIndex, pixelSize, LookupIndex());
		if (advance > 0)
		{
			int width = advance << 6;
			width = FixedPointMath.RoundTo64(width);
			// The table advance is in whole pixels; shifting left by 6, rounding and adding 63
			// before shifting back keeps it, e.g. 9 becomes 576 and (576 + 63) >> 6 = 9.
			result.audj = width + 63 >> 6;
		}
		else
		{
			Region2 margins = GlyphMapper().FindItem(ch);
			int width = margins.LastRow();
			width = FixedPointMath.FixedMultiply(width, result.audd);
			width = FixedPointMath.RoundTo64(width);
			result.audj = width + 63 >> 6;
			byte[] adjustments = GetFontBytes(FontName(), pointSize, Style());
			// The adjustment table has 96 entries per point size, one for each character from
			// space to DEL, so only that range is looked up.
			if (adjustments != null && adjustments.Length > 0 && ch <= '\u007f' && ch >= ' ')
			{
				// Rows start at point size 2, the lowest size GetFontBytes accepts. Example: size
				// 12 and 'A' (65) read index 10*96 + 33 = 993.
				int adjustment = adjustments[(pointSize - 2) * 96 + ch - 32];
				// The stored byte is turned into a signed value: 200 becomes -56, while 128 and
				// below stay positive.
				if (adjustment > 128)
				{
					adjustment -= 256;
				}
				result.audj += adjustment;
			}
		}
		// Converts ascent and descent from 26.6 to whole pixels; descent was scaled from a
		// negative value, so Abs makes it a positive distance before rounding.
		result.audf = result.audf + 32 >> 6;
		result.audg = Math.Abs(result.audg) + 32 >> 6;
		// The line height is rebuilt from the rounded ascent and descent plus one pixel, replacing
		// the value scaled earlier.
		result.audh = result.audf + result.audg + 1;
		return result;
	}

	/// <summary>
	/// Width is the sum of pixel advances and height the largest per-glyph height; an empty string
	/// gives a zero Size. The font comes from FontRegistry.aoci by name and style.
	/// </summary>
	internal static Size MeasureTextSize(string fontName, int size, string text, FontStyle style)
	{
		int dpi = 96;
		int pixelSize = (size * 20 * dpi + 720) / 1440;
		pixelSize = ~pixelSize + 1;
		TextMetrics metrics = FontRegistry.aoci(fontName, style, false);
		Size result = default(Size);
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			GlyphInfo glyph = metrics.ComputeGlyphMetrics(-pixelSize, ch, size);
			result.Width += glyph.audj;
			int cachedHeight = -1;
			// The cached per-size height wins when present; otherwise CellSize is scaled to points
			// and multiplied by about 96/72 to give pixels.
			if (metrics.TryGetCachedWidth(fontName, size, style, ref cachedHeight))
			{
				glyph.audh = cachedHeight;
			}
			else
			{
				glyph.audh = (int)(metrics.ConvertUnits((float)metrics.CellSize(), (float)size) * 1.3333f);
			}
			if (result.Height < glyph.audh)
			{
				result.Height = glyph.audh;
			}
		}
		return result;
	}

	internal bool TryGetCachedWidth(string fontName, int size, FontStyle style, ref int width)
	{
		// The table holds 32 sizes, so only sizes 2 to 33 can be answered; any other size goes
		// straight to the caller's fallback.
		if (size < 2 || size > 33)
		{
			return false;
		}
		string key = fontName + size + style;
		// The lock keeps the check, the archive read and the store together, so two threads cannot
		// both load the same key.
		lock (widthCache)
		{
			object cached = widthCache[key];
			if (cached != null)
			{
				if ((int)cached == -1)
				{
					return false;
				}
				width = (int)widthCache[key];
				return true;
			}
			ZipEntry fontFile = null;
			if (FontRegistry.defaultOverride != null)
			{
				fontFile = FontRegistry.defaultOverride.fcw(fontName + RecordTableEnumerator.b(string.Empty, 16));
			}
			if (fontFile == null)
			{
				widthCache[key] = -1;
				return false;
			}
			BinaryReader reader = new BinaryReader(FontRegistry.defaultOverride.fcd(fontFile));
			int offset = 0;
			if ((style & FontStyle.Bold) != 0)
			{
				offset = 32;
			}
			// The entry holds 64 bytes: 32 sizes for non-bold styles, then 32 for bold. Example:
			// bold size 12 reads data[12 + 32 - 2] = data[42].
			byte[] data = reader.ReadBytes(64);
			width = data[size + offset - 2];
			widthCache[key] = width;
			return true;
		}
	}

	private byte[] GetFontBytes(string fontName, int size, FontStyle style)
	{
		// Shares the 2 to 33 size range with the adjustment table indexing in ComputeGlyphMetrics.
		if (size < 2 || size > 33)
		{
			return null;
		}
		// Each style appends a suffix to form the archive entry name; any other style combination
		// uses the bare font name.
		if (style == FontStyle.Regular)
		{
			fontName += RecordTableEnumerator.b(string.Empty, 13);
		}
		else if (style == FontStyle.Bold)
		{
			fontName += RecordTableEnumerator.b(string.Empty, 13);
		}
		else if (style == FontStyle.Italic)
		{
			fontName += RecordTableEnumerator.b(string.Empty, 13);
		}
		else if (style == (FontStyle.Bold | FontStyle.Italic))
		{
			fontName += RecordTableEnumerator.b(string.Empty, 13);
		}
		lock (fontDataCache)
		{
			if (fontDataCache[fontName] != null)
			{
				return (byte[])fontDataCache[fontName];
			}
			ZipEntry fontFile = null;
			if (FontRegistry.defaultOverride != null)
			{
				fontFile = FontRegistry.defaultOverride.fcw(fontName);
			}
			byte[] data;
			if (fontFile != null)
			{
				BinaryReader reader = new BinaryReader(FontRegistry.defaultOverride.fcd(fontFile));
				// The buffer is sized from the entry and filled with one Read call; the array is
				// cached and returned as is, so callers share the same instance.
				data = new byte[(int)fontFile.fgn()];
				reader.Read(data, 0, data.Length);
				fontDataCache[fontName] = data;
				return data;
			}
			// An empty array records that no entry exists; ComputeGlyphMetrics checks Length > 0
			// before indexing.
			data = new byte[0];
			fontDataCache[fontName] = data;
			return data;
		}
	}

	private static ShapeAnchor2 CreateAnchor(TextRunBounds outline, ValuePair column)
	{
		ShapeAnchor2 anchor = new ShapeAnchor2();
		// The anchor's top edge starts at the outline's left bound minus column.Column and spans
		// column.Row; both Y values are fixed at 0.
		anchor.TopLeft.X = outline.Left - column.Column;
		anchor.TopLeft.Y = 0;
		anchor.TopRight.X = anchor.TopLeft.X + column.Row;
		anchor.TopRight.Y = 0;
		return anchor;
	}

	private static int FindLookupValue(int glyphIndex, int pixelSize, LookupIndex lookup)
	{
		// A missing or empty entry list and a failed search all give -1, which ComputeGlyphMetrics
		// treats as no table value.
		if (lookup.Entries == null)
		{
			return -1;
		}
		if (lookup.Entries.Length <= 0)
		{
			return -1;
		}
		LookupSubtable[] subtables = lookup.Entries;
		for (int i = 0; i < subtables.Length; i++)
		{
			LookupSubtable subtable = subtables[i];
			// The first subtable whose ahtk equals the pixel size wins, but only if the glyph
			// index falls within its ahtm array; otherwise the search goes on.
			if (subtable.ahtk == pixelSize && glyphIndex < subtable.ahtm.Length)
			{
				return subtable.ahtm[glyphIndex];
			}
		}
		return -1;
	}

	/// <summary>
	/// Gives the byte count that follows a composite glyph component's flags and glyph index,
	/// following the TrueType composite layout: two arguments of 2 bytes each when ArgsAreWords is
	/// set, else 1 byte each, plus 2, 4 or 8 bytes for one scale, separate x and y scales, or a 2x2
	/// matrix.
	/// </summary>
	private static int GetCompositeArgumentSize(AccessFlags flags)
	{
		int result = 0;
		if ((flags & AccessFlags.ArgsAreWords) != 0)
		{
			result = 4;
		}
		else
		{
			result = 2;
		}
		if ((flags & AccessFlags.HasScale) != 0)
		{
			result += 2;
		}
		else if ((flags & AccessFlags.HasXYScale) != 0)
		{
			result += 4;
		}
		else if ((flags & AccessFlags.HasTwoByTwo) != 0)
		{
			result += 8;
		}
		return result;
	}

	/// <summary>
	/// Opens FilePath for each call; CmapTable and KernTable must already hold the offset table and
	/// glyph data positions, and the stream is disposed in the finally block on every path.
	/// </summary>
	private TextRunBounds LoadGlyphOutline(char ch, int xScale, int yScale)
	{
		TextRunBounds outline = default(TextRunBounds);
		Stream stream = File.OpenRead(FilePath());
		try
		{
			BinaryStreamReader2 reader = new BinaryStreamReader2(stream);
			reader.Source().Position = CmapTable().Revision;
			// When isVertical is false the offsets are 16-bit values stored halved, so each is
			// doubled; otherwise they are read as 32-bit offsets. The entry count comes from the
			// table length divided by the entry size.
			if (!isVertical)
			{
				int count = CmapTable().Length / 2;
				glyphOffsets = new int[count];
				for (int i = 0; i < count; i++)
				{
					glyphOffsets[i] = reader.ReadUShort() * 2;
				}
			}
			else
			{
				int count = CmapTable().Length / 4;
				glyphOffsets = new int[count];
				for (int i = 0; i < count; i++)
				{
					glyphOffsets[i] = reader.ReadInt();
				}
			}
			int glyphIndex = GetGlyphIndex(ch);
			reader.Source().Position = (KernTable().Revision + glyphOffsets[glyphIndex]);
			// The gap to the next offset is the glyph's byte length; a zero-length glyph has no
			// outline and yields an empty TextRunBounds.
			int remaining = glyphOffsets[glyphIndex + 1] - glyphOffsets[glyphIndex];
			short contourCount = reader.ReadShort();
			if (remaining <= 0)
			{
				return default(TextRunBounds);
			}
			if (contourCount > 0)
			{
				// Steps back over the contour count so ReadSimpleGlyph can read the whole glyph
				// header itself.
				reader.Source().Position -= 2L;
				return ReadSimpleGlyph(reader, xScale, yScale);
			}
			// A count of zero or less is handled as a composite glyph; only its stored bounds are
			// returned, unscaled, and its components are read past, not followed.
			outline.Left = reader.ReadShort();
			outline.Top = reader.ReadShort();
			outline.Right = reader.ReadShort();
			outline.Bottom = reader.ReadShort();
			AccessFlags flags;
			do
			{
				flags = (AccessFlags)reader.ReadUShort();
				remaining -= 2;
				reader.ReadUShort();
				byte[] arguments = reader.ReadBytes(GetCompositeArgumentSize(flags));
				remaining -= 2;
				remaining -= arguments.Length;
			}
			while ((flags & AccessFlags.MoreComponents) != 0);
			if ((flags & AccessFlags.HasInstructions) != 0)
			{
				int instructionLength = reader.ReadUShort();
				reader.ReadBytes(instructionLength);
			}
			if (remaining > 0)
			{
				reader.ReadBytes(remaining);
			}
			return outline;
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	/// <summary>
	/// Decodes a simple glyph: contour end points, instructions (read and dropped), run-length
	/// flags, then delta-coded X and Y coordinates scaled through FixedMultiply.
	/// </summary>
	private TextRunBounds ReadSimpleGlyph(BinaryStreamReader2 reader, int xScale, int yScale)
	{
		TextRunBounds result = default(TextRunBounds);
		int contourCount = reader.ReadShort();
		result.Left = reader.ReadShort();
		result.Top = reader.ReadShort();
		result.Right = reader.ReadShort();
		result.Bottom = reader.ReadShort();
		ushort[] endPoints = new ushort[contourCount];
		for (int i = 0; i < contourCount; i++)
		{
			endPoints[i] = reader.ReadUShort();
		}
		ushort instructionLength = reader.ReadUShort();
		byte[] instructions = new byte[instructionLength];
		for (int k = 0; k < instructionLength; k++)
		{
			instructions[k] = reader.ReadByte();
		}
		int lastPoint = endPoints[endPoints.Length - 1];
		byte[] flags = new byte[lastPoint + 1];
		int index = 0;
		while (index <= lastPoint)
		{
			flags[index] = reader.ReadByte();
			// Bit 8 marks a repeated flag; the next byte gives how many extra points take the same
			// flag.
			if ((flags[index] & 8) != 0)
			{
				byte repeated = flags[index];
				int repeatCount = reader.ReadByte();
				while (repeatCount > 0)
				{
					flags[index] = repeated;
					index++;
					repeatCount--;
				}
			}
			index++;
		}
		Point[] points = new Point[lastPoint + 1];
		int coordinate = 0;
		int point = 0;
		while (point <= lastPoint)
		{
			int delta = 0;
			byte flag = flags[point];
			// For X, bit 2 means a one-byte magnitude whose sign comes from bit 0x10; with bit 2
			// clear, a set 0x10 means the same coordinate as before, and a clear 0x10 means a
			// signed 16-bit delta follows.
			if ((flag & 2) != 0)
			{
				delta = reader.ReadByte();
				if ((flag & 0x10) == 0)
				{
					delta = -delta;
				}
			}
			else if ((flag & 0x10) == 0)
			{
				delta = reader.ReadShort();
			}
			coordinate += delta;
			points[point].X = FixedPointMath.FixedMultiply(coordinate, xScale);
			flags[point] = (byte)(flag & ~0x12);
			point++;
		}
		coordinate = 0;
		point = 0;
		while (point <= lastPoint)
		{
			int delta = 0;
			byte flag = flags[point];
			// Y uses the same scheme with bit 4 for a short delta and bit 0x20 for sign or repeat.
			if ((flag & 4) != 0)
			{
				delta = reader.ReadByte();
				if ((flag & 0x20) == 0)
				{
					delta = -delta;
				}
			}
			else if ((flag & 0x20) == 0)
			{
				delta = reader.ReadShort();
			}
			coordinate += delta;
			points[point].Y = FixedPointMath.FixedMultiply(coordinate, yScale);
			flags[point] = (byte)(flag & ~0x12);
			point++;
		}
		// The bounds read from the header are replaced by the box of the scaled points, so the
		// result is in scaled units; a glyph with no contours would fail at points[0].
		Point first = points[0];
		result.Left = result.Right = first.X;
		result.Top = result.Bottom = first.Y;
		for (int n = 0; n < points.Length; n++)
		{
			Point current = points[n];
			if (current.X > result.Right)
			{
				result.Right = current.X;
			}
			if (current.X < result.Left)
			{
				result.Left = current.X;
			}
			if (current.Y > result.Bottom)
			{
				result.Bottom = current.Y;
			}
			if (current.Y < result.Top)
			{
				result.Top = current.Y;
			}
		}
		int start = 0;
		for (int contour = 0; contour < endPoints.Length; contour++)
		{
			int end = endPoints[contour] - 1;
			Point[] contourPoints = new Point[end - start + 1];
			// Points are copied from the end index back to the start, so each stored contour array
			// lists its points in reverse order.
			for (int p = end; p >= start; p--)
			{
				contourPoints[p - start] = points[p];
			}
			start = endPoints[contour] - 1;
			contourList.Add(contourPoints);
		}
		return result;
	}

	internal bool HasHinting()
	{ return hasHinting; }

	internal void HasHinting(bool value)
	{ hasHinting = value; }

	internal bool UsesSubpixel()
	{ return usesSubpixel; }

	internal void UsesSubpixel(bool value)
	{ usesSubpixel = value; }

	public int EmSize2()
	{ return emSize; }

	public void EmSize2(int value)
	{ emSize = value; }

	static TextMetrics()
	{
		// Both caches are synchronized wrappers shared by all instances; TryGetCachedWidth and
		// GetFontBytes also lock them so each lookup and load runs as one step.
		widthCache = Hashtable.Synchronized(new Hashtable());
		fontDataCache = Hashtable.Synchronized(new Hashtable());
	}
}

/*
 * Measures text in a font by turning a point size into a 96-dpi pixel height and summing
 * per-character advances. RenderGlyph does the per-glyph work in 1/64-pixel units. It first looks
 * for a pixel-size advance table. Failing that, it scales the glyph map width and adds a signed
 * correction from a width data file. Width data and per-size heights come through
 * XlsWorkbookLoader.DefaultResolver and are kept in two static caches shared by all instances,
 * with misses cached as well. A separate path reads glyph outlines from the file at Label to get
 * bounding boxes and contour point lists.
 */
using MellaRio.Core.Spreadsheet.Collections;
using STD = System.Drawing;
using System.Drawing.Imaging;
using System;
using System.IO;


internal partial class TextMeasurer
{		
	private FontRecord fontFile;
	private string familyName;
	private string fontPath;
	private string fontFileName;
	private string displayText;
	private string label;
	private ItemCollection7 glyphMap;
	private STD::FontStyle fontStyle;
	/// <summary>
	/// Backs both EmSize and LineSize and is the divisor in ToUnits, GlyphWidth and RenderGlyph, so
	/// it has to be non-zero before anything is measured.
	/// </summary>
	private int emSize;
	private int ascent;
	private int descent;
	private int baseline;
	private int leading;
	private int weight;
	private int spacing;
	private int kerning;
	private int tracking;
	private int offsetValue;
	private int margin;
	private int padding;
	private int stride;
	private int scale;
	private int indexValue;
	private float zoom;
	private int rank;
	private ushort unitsPerEm;
	private PackageHeader layout;
	private PackageHeader preview;
	private EntryTable kerningData;
	private bool isLoaded;
	private CellFormatTable table;
	private bool isDirty;
	private bool isVisible;
	private bool isEnabled;

	// locations-ToC
	private int[] glyphOffsets;

	public string FamilyName
	{
		get{return familyName;}
		set{familyName=value;}
	}
	public string FontPath
	{
		get{return fontPath;}
		set{fontPath=value;}
	}
	public string FontFileName
	{
		get{return fontFileName;}
		set{fontFileName=value;}
	}
	public string Text
	{
		get{return displayText;}
		set{displayText= value;}
	}
	public string Label
	{
		get{return label;}
		set{label = value;}
	}
	public ItemCollection7 GlyphMap
	{
		get{return glyphMap;}
		set{glyphMap=value;}
	}
	/// <summary>
	/// Gets or sets the font style.
	/// </summary>
	public STD::FontStyle Style
	{
		get	{return fontStyle;}
		set	{fontStyle=value;}
	}

	public int EmSize
	{
		get{return emSize;}
		set{emSize=value;}
	}
	public int Ascent
	{
		get{return ascent;}
		set{ascent=value;}
	}
	public int Descent
	{
		get{return descent;}
		set{descent=value;}
	}
	/// <summary>
	/// Derived, not stored: ascent plus descent. RenderGlyph scales it for an interim line height
	/// and later replaces that value.
	/// </summary>
	public int LineHeight
	{
		get{return ascent+descent;}
	}
	public int Baseline
	{
		get	{return baseline;}
		set	{baseline = value;}
	}
	/// <param name="pointSize">The desired point size in points.</param>
	public float ScaledBaseline(float pointSize)
	{			
		return this.ToUnits(Baseline,pointSize);
	}
	public int Leading
	{
		get	{return leading;}
		set	{leading = value;}
	}
	/// <param name="pointSize">The desired point size in points.</param>
	public float ScaledDescent(float pointSize)
	{			
		return this.ToUnits(Descent,pointSize);
	}

	public int Spacing
	{
		get{return spacing;}
		set{spacing = value;}			
	}
	public int Kerning
	{
		get{return kerning;}
		set{kerning = value;}			
	}
	public int Tracking
	{
		get{return tracking;}
		set{tracking = value;}			
	}
	public int Offset
	{
		get	{return offsetValue;}
		set	{offsetValue = value;}						
	}			
	public int Weight
	{
		get	{return weight;}
		set	{weight = value;}
	}
	public int Margin
	{
		get	{return margin;}
		set	{margin = value;}
	}
	internal RecordTable5 Cursor
	{
		get	{return ydk;}
		set	{ydk = value;}
	}

	public int Padding
	{
		get	{return padding;}
		set	{padding = value;}
	}
	public int Stride
	{
		get	{return stride;}
		set	{stride = value;}
	}
	public int Scale
	{
		get	{return scale;}
		set	{scale = value;}
	}
	public int Index
	{
		get	{return indexValue;}
		set	{indexValue = value;}
	}
	public float Zoom
	{
		get	{return zoom;}
		set	{zoom = value;}
	}
	/// <summary>
	/// Returns the index of the glyph with codepoint <i>ch</i> in the font.
	/// </summary>
	/// <param name="ch">The character as number.</param>
	/// <returns>The index of the glyph with the given codepoint.</returns>
	public int GlyphIndex(char ch)
	{			
		return glyphMap.FindItem(ch).FirstColumn();
	}
	/// <summary>
	/// Returns the complete width of the string <i>s</i> in design units.
	/// </summary>
	/// <param name="s">The string to measure.</param>
	/// <returns>The complete width in design units.</returns>
	public int TextUnits(string s)
	{
		int w = 0;
		for(int i=0; i<s.Length; i++)
		{
			Region2 metric = glyphMap.FindItem(s[i]);
			w += metric.LastRow();
		}
		return w;
	}
	/// <param name="ch"></param>
	/// <param name="pointSize">The desired point size in points.</param>
	/// <returns></returns>
	public float GlyphWidth(char ch, float pointSize)
	{			
		Region2 metric = glyphMap.FindItem(ch);
		return metric.LastRow() * pointSize / EmSize * 1.3334f;
	}
	/// <summary>
	/// Calculates the width of the given character when drawn with a given size.
	/// </summary>
	/// <param name="uniChar">The character to measure.</param>
	/// <param name="pointSize">The desired point size in points.</param>
	/// <returns>The width of <i>uniChar</i> when drawn with a size of <i>pointSize</i>.</returns>
	public float GlyphAdvance(char uniChar, float pointSize)
	{								
		int dpiy = 96;
		// Converts points to pixels at 96 dpi with rounding. pointSize*20 is twips, times 96 over
		// 1440 twips per inch, plus 720/1440 for half a pixel, so 12 pt gives (23040+720)/1440 =
		// 16. The value is negated here and again in the call, so RenderGlyph gets the positive
		// height.
		int emHeight = (int)((pointSize*20f*dpiy+720f)/1440f);
		emHeight = -emHeight;
		// pointSize is truncated to int, so width data and height rows are chosen by whole point
		// size only.
		return this.RenderGlyph(-emHeight,uniChar,(int)pointSize).audj;
	}
	/// <summary>
	/// Calculates the width of a string when drawn with a given size.
	/// </summary>
	/// <param name="text">The string to measure.</param>
	/// <param name="pointSize">The desired point size in points.</param>
	/// <returns>The width of <i>s</i> when drawn with a size of <i>pointSize</i>.</returns>
	public float MeasureTextWidth(string text, float pointSize)
	{
		int dpiy = 96;
		int emHeight = (int)((pointSize*20f*dpiy+720f)/1440f);
		emHeight = -emHeight;
		int w = 0;
		string s = text;
		for(int i=0; i<s.Length; i++)
		{
			char ch = s[i];
			GlyphInfo metric = this.RenderGlyph(-emHeight,ch,(int)pointSize);
			w += metric.audj;
		}
		// Each advance is a whole pixel. Dividing the integer sum by 1.3333 turns 96-dpi pixels
		// back into points.
		return w/1.3333f;
	}
	/// <summary>
	/// Same loop as MeasureTextWidth but returns the raw pixel sum. Each character goes through
	/// RenderGlyph on its own.
	/// </summary>
	public int MeasureTextPixels(string text, float pointSize)
	{
		int dpiy = 96;
		int emHeight = (int)((pointSize*20f*dpiy+720f)/1440f);
		emHeight = -emHeight;
		int w = 0;
		string s = text;
		for(int i=0; i<s.Length; i++)
		{
			char ch = s[i];
			GlyphInfo metric = this.RenderGlyph(-emHeight,ch,(int)pointSize);
			w += metric.audj;
		}
		return w;
	}
	/// <summary>
	/// Unlike MeasureTextWidth, this uses only the glyph map widths, with no pixel rounding,
	/// advance table or width data correction.
	/// </summary>
	public float TextWidthUnits(string text, float pointSize)
	{						
		return this.ToUnits(this.TextUnits(text),pointSize);
	}
	/// <summary>
	/// Computes width * pointSize / EmSize as width divided by EmSize/pointSize; 1024 design units
	/// at 12 pt and EmSize 2048 give 6. This is float division, so EmSize 0 gives infinity rather
	/// than an exception.
	/// </summary>
	public float ToUnits(float width, float pointSize)
	{
		float faktor = EmSize/pointSize;
		return width/faktor;
	}
	public FontRecord FontFile
	{
		get{return fontFile;}
		set{fontFile=value;}
	}	
	public int Rank
	{
		get{return rank;}
		set{rank=value;}
	}
	public ushort UnitsPerEm
	{
		get{return unitsPerEm;}
		set{unitsPerEm=value;}
	}
	internal CellFormatTable Table
	{
		get	{return table;}
		set	{table=value;}
	}
	internal EntryTable KerningData
	{
		get	{return kerningData;}
		set	{kerningData = value;}
	}
	internal bool IsLoaded
	{
		get	{return isLoaded;}
		set	{isLoaded = value;}
	}
	internal PackageHeader Layout
	{
		get	{return layout;}
		set	{layout = value;}
	}
	internal PackageHeader Preview
	{
		get	{return preview;}
		set	{preview=value;}
	}
	internal bool IsDirty
	{
		get	{return isDirty;}
		set	{isDirty = value;}
	}

	internal void ApplyHints(ByteTableReader font)
	{
	}

	/// <summary>
	/// iX is the pixel height. It is clamped to 65535 and shifted left 6 so it is held in
	/// 1/64-pixel units; for example, 16 px becomes 1024.
	/// </summary>
	internal GlyphInfo RenderGlyph(int iX, char uniChar, int pointSize)
	{	
		GlyphInfo info=new GlyphInfo();

		int uiChar = iX;
		int iY = iX;
		if(uiChar>=65535)
			uiChar = 65535;
		if(iY>=65535)
			iY = 65535;

		uiChar <<= 6;
		iY <<= 6;

		int pixel = EmSize;
		int x = uiChar;
		int y = iY;

		//pre-calculate the transformation matrix values horizontal and vertical
		info.audd = FixedPointMath.Divide(x, pixel);
		info.aude = FixedPointMath.Divide(y, pixel);

		//convert font units to pixels
		info.audb = (ushort)((x+32)>>6);
		info.audc = (ushort)((y+32)>>6);

		// Ascent rounds up and the negated descent rounds down to a multiple of 64, so rounding
		// widens the extents rather than narrowing them. Line height and audi (from Rank) round to
		// nearest.
		info.audf = FixedPointMath.RoundUpTo64(FixedPointMath.Multiply(Ascent, info.aude));
		info.audg = FixedPointMath.RoundDownTo64(FixedPointMath.Multiply(-Descent, info.aude));
		info.audh = FixedPointMath.RoundToNearest64(FixedPointMath.Multiply(LineHeight, info.aude));
		info.audi = FixedPointMath.RoundToNearest64(FixedPointMath.Multiply(Rank, info.audd));

		int glyph = this.GlyphIndex(uniChar);
		// An advance table entry keyed by the pixel height iX takes priority. LookupAdvance
		// returns -1 when none matches, and a stored 0 also falls through to the scaled width.
		int o = LookupAdvance(glyph, iX, KerningData);
		if(o>0)
		{
			// The whole-pixel value goes to 1/64 units, is rounded and is ceiled back with
			// (n+63)>>6, so a table value of 9 stays 9.
			int n = o<<6;
			n = FixedPointMath.RoundToNearest64(n);
			info.audj=(n+63)>>6;
		}
		else
		{
			Region2 metric = GlyphMap.FindItem(uniChar);
			// Without a table entry, the design width from the glyph map is scaled by audd and
			// rounded up to a whole pixel.
			int n = metric.LastRow();
			n = FixedPointMath.Multiply(n, info.audd);
			n = FixedPointMath.RoundToNearest64(n);
			info.audj=(n+63)>>6;
			byte[] s = this.LoadWidthData(FamilyName, pointSize, Style);
			// The width data holds one signed byte per printable ASCII character, 96 per row, one
			// row per point size starting at 2. So 10 pt 'A' (65) reads index (10-2)*96+65-32 =
			// 801.
			int widthIndex = (pointSize-2)*96+uniChar-32;
			// The null and empty checks cover sizes outside 2 to 33 and files cached as missing.
			// The range checks keep the index inside the array.
			if(s!=null && s.Length>0 && uniChar<=127 && uniChar>=' ' && widthIndex>=0 && widthIndex<s.Length)
			{
				int t = s[widthIndex];
				// Bytes above 128 are read as negative, so 200 becomes -56 and narrows the
				// advance.
				if(t>128)
					t -= 256;
				info.audj = info.audj + t;
			}
		}

		// Converts ascent and descent from 1/64 units to rounded whole pixels. The final audh is
		// their sum plus one, replacing the line height computed earlier.
		info.audf = (info.audf+32)>>6;
		info.audg = (Math.Abs(info.audg)+32)>>6;
		info.audh = info.audf + info.audg + 1;
		return info;
	}
	/// <summary>
	/// Width is the sum of per-character advances and height is the largest per-character height.
	/// The font instance is obtained from XlsWorkbookLoader.LoadSheetByName.
	/// </summary>
	internal static STD::Size MeasureString(string fontname, int pointSize, 
		string text, STD::FontStyle style)
	{
		GlyphInfo xInfo;
		int tooHigh;
		int dpiy = 96;
		int emHeight  = (pointSize * 20 * dpiy + 720) / 1440;
		emHeight = -emHeight;
		
		//load font information
		TextMeasurer fontInstance = XlsWorkbookLoader.LoadSheetByName(fontname, style, false);
		STD::Size xyt = new STD::Size();	
		for(int i=0; i<text.Length; i++)
		{
			char uniChar = text[i];
			xInfo = fontInstance.RenderGlyph(-emHeight, uniChar, pointSize);
			xyt.Width += xInfo.audj;
			tooHigh=-1;
			// Height comes from the per-size height table when one exists. Otherwise it is
			// Baseline converted to points and multiplied by 1.3333 into pixels. TryLoadEntry
			// caches its answer per key, so only the first character reaches the resolver.
			if(fontInstance.TryLoadEntry(fontname, pointSize, style, ref tooHigh))
				xInfo.audh = tooHigh;
			else
				xInfo.audh = (int)(fontInstance.ToUnits((float)fontInstance.Baseline,(float)pointSize)*1.3333f);
			if(xyt.Height < xInfo.audh)
				xyt.Height = xInfo.audh;
		}
		return xyt;
	}
	/// <summary>
	/// Holds the contour point arrays from ReadSimpleGlyph. It is per instance, and ReadSimpleGlyph
	/// only ever appends to it.
	/// </summary>
	internal System.Collections.ArrayList segments = new System.Collections.ArrayList();
	/// <summary>
	/// Only sizes 2 to 33 are served. The cache key is the font name, size and style concatenated
	/// as text.
	/// </summary>
	internal bool TryLoadEntry(string fontName,int sizeIn, System.Drawing.FontStyle style, ref int emHeightOut)
	{
		if(sizeIn<2)
			return false;
		if(sizeIn>33)
			return false;

		//get the em-height from cache or from the resolver
		string key = fontName+sizeIn+style;
		bool lockTaken = false;
		System.Collections.Hashtable cache = null;
		try
		{
			// The lock is held on the shared table for the whole lookup-and-fill, so one key is
			// resolved once. Passing lockTaken lets the finally block release only a lock that was
			// actually acquired.
			System.Threading.Monitor.Enter(cache = WIDTHS, ref lockTaken);
			object value = WIDTHS[key];
			if(value != null)
			{
				// -1 is the cached marker for a missing file or row, so a failed lookup is not
				// repeated.
				if((int)value==-1)
					return false;
				emHeightOut = (int)WIDTHS[key];
				return true;
			}

			ArchiveEntry stream = null;
			if(XlsWorkbookLoader.DefaultResolver!=null)
				stream = XlsWorkbookLoader.DefaultResolver.ffk(fontName+RecordTableEnumerator.b("D\u220B䐏\u2512", 7));
			if(stream==null)
			{
				// file not present
				WIDTHS[key]= -1;
				return false;
			}

			BinaryReader reader = new BinaryReader(XlsWorkbookLoader.DefaultResolver.fer(stream));
			int offset2 = 0;
			// The first 64 bytes hold one height byte per size at size minus 2: indexes 0 to 31
			// without Bold, 32 to 63 with it. Bold 12 pt reads index 42.
			if((style&STD::FontStyle.Bold)!=0)
				offset2 = 32;
			byte[] buffer=reader.ReadBytes(64);
			int heightIndex = sizeIn+offset2-2;
			// ReadBytes returns fewer bytes for a short stream, so the index is checked and the
			// miss cached.
			if(heightIndex>=buffer.Length)
			{
				WIDTHS[key]= -1;
				return false;
			}
			emHeightOut = buffer[heightIndex];
			WIDTHS[fontName+sizeIn+style]= emHeightOut;
			return true;
		}
		finally
		{
			if(lockTaken)
				System.Threading.Monitor.Exit(cache);
		}
	}
	/// <summary>
	/// Picks the resource name from the exact style, with a suffix for each of regular, bold,
	/// italic and bold-italic. Any other flag, such as Underline, leaves the bare font name.
	/// Returned arrays are shared cache entries, so callers must not modify them.
	/// </summary>
	private byte[] LoadWidthData(string fontName, int sizeIn, 
		System.Drawing.FontStyle style)
	{
		if(sizeIn<2)
			return null;
		if(sizeIn>33)
			return null;

		string file = fontName;
		if(style == System.Drawing.FontStyle.Regular)
		{
			file += RecordTableEnumerator.b("", 15);
		}
		else if(style == System.Drawing.FontStyle.Bold)
		{
			file += RecordTableEnumerator.b("D\u220B䐏\u2512", 15);
		}
		else if(style == System.Drawing.FontStyle.Italic)
		{
			file += RecordTableEnumerator.b("\u2029㐌儎攐朒", 15);
		}
		else if(style == (System.Drawing.FontStyle.Bold|System.Drawing.FontStyle.Italic))
		{
			file += RecordTableEnumerator.b("", 15);
		}

		bool lockTaken = false;
		System.Collections.Hashtable cache = null;
		try
		{
			System.Threading.Monitor.Enter(cache = DATA, ref lockTaken);

			// A cached empty array means the file was not found. It is returned as is, and
			// RenderGlyph's length check skips it.
			if(DATA[file]!=null)
				return (byte[])DATA[file];

			ArchiveEntry stream = null;
			if(XlsWorkbookLoader.DefaultResolver!=null)
				stream = XlsWorkbookLoader.DefaultResolver.ffk(file);
			if(stream!=null)
			{					
				BinaryReader reader = new BinaryReader(XlsWorkbookLoader.DefaultResolver.fer(stream));
				// The whole entry is read into one buffer sized by the entry's fjb value.
				byte[] buffer = new byte[(int)stream.fjb()];
				reader.Read(buffer,0,buffer.Length);
				DATA[file] = buffer;
				return buffer;
			}
			// file not present
			byte[] empty = new byte[0]; // not null -- mark as unavailable!
			DATA[file] = empty;
			return empty;
		}
		finally
		{
			if(lockTaken)
				System.Threading.Monitor.Exit(cache);
		}
	}
	
	/// <summary>
	/// Per-size heights keyed by font name, size and style, with -1 for misses, shared by all
	/// instances.
	/// </summary>
	static System.Collections.Hashtable WIDTHS;
	/// <summary>
	/// Width data arrays keyed by resource name, with empty arrays marking misses.
	/// </summary>
	static System.Collections.Hashtable DATA;

	/// <summary>
	/// The synchronized wrappers serialize single reads and writes. TryLoadEntry and LoadWidthData
	/// also lock them around each combined lookup and store.
	/// </summary>
	static TextMeasurer()
	{
		WIDTHS = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		DATA = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
	}
	/// <summary>
	/// Top-left X is the glyph's left edge minus typo.Column, and top-right lies typo.Row further
	/// right. Both Y values are zero and the bottom corners keep their defaults.
	/// </summary>
	static ShapeCorners ComputeCorners(TextRunBounds glyphInfo, ValuePair typo)
	{
		ShapeCorners bmInfo = new ShapeCorners();

		// top-left
		bmInfo.TopLeft.X=(glyphInfo.Left-typo.Column);
		bmInfo.TopLeft.Y=(0);

		// top-right
		bmInfo.TopRight.X=(bmInfo.TopLeft.X + typo.Row);
		bmInfo.TopRight.Y=(0);
		return bmInfo;
	}
	/// <summary>
	/// Scans the runs in order and returns the first whose ahtk equals key and whose ahtm array is
	/// long enough for glyphIndex. A null or empty Entries array gives -1, the same as no match.
	/// </summary>
	static int LookupAdvance(int glyphIndex, int key, EntryTable table)
	{
		if(table.Entries == null)
			return(-1);
		if(table.Entries.Length <= 0)
			return(-1);

		ByteRun[] runs = table.Entries;
		for(int i = 0; i < runs.Length; i++)
		{
			ByteRun rec = runs[i];
			if(rec.ahtk == key && glyphIndex < rec.ahtm.Length)
			{
				return(rec.ahtm[glyphIndex]);
			}
		}
		return(-1);
	}
	/// <summary>
	/// Byte size of a composite glyph component's arguments and transform, following the TrueType
	/// layout. That is two one-byte or two two-byte arguments, then one, two or four 2.14 values;
	/// for example, word arguments with an x/y scale take 4+4 = 8 bytes. Only the first matching
	/// scale flag counts.
	/// </summary>
	static int GetArgumentSize(AccessFlags flags) 
	{
		int size=2;
		if( (AccessFlags.ArgsAreWords & flags) !=0)
			size=4;
		if( (AccessFlags.HasScale & flags) != 0)
			size+=2;
		else if( (AccessFlags.HasXYScale & flags) != 0)
			size+=4;
		else if( (AccessFlags.HasTwoByTwo & flags) != 0)
			size+=8;
		return size;
	}
	/// <summary>
	/// Opens the file named by Label on each call and reloads the offset table from
	/// Layout.Revision, where Layout.Length is its size in bytes. With IsLoaded set, entries are
	/// 16-bit values doubled into byte offsets; otherwise they are 32-bit.
	/// </summary>
	private TextRunBounds ReadGlyphBounds(char uniChar, int xScale, int yScale)
	{			
		TextRunBounds bBox = new TextRunBounds();

		Stream zippedSubset = File.OpenRead(Label);
		try	{
			EndianReader reader = new EndianReader(zippedSubset);

			reader.BaseStream().Position = 
				(Layout.Revision);

			if(IsLoaded)
			{
				glyphOffsets=new int[Layout.Length/2];
				for(int i=0; i<glyphOffsets.Length; i++)
				{
					glyphOffsets[i] = reader.ReadUShort()*2;
				}
			}
			else
			{
				glyphOffsets=new int[Layout.Length/4];
				for(int i=0; i<glyphOffsets.Length; i++)
				{
					glyphOffsets[i] = reader.ReadInt();
				}
			}

			int chInt = this.GlyphIndex(uniChar);
			// A glyph needs its own offset and the next one, because their difference is its byte
			// length. Out-of-range indexes return an empty box.
			if(chInt<0 || chInt+1>=glyphOffsets.Length)
				return new TextRunBounds();
			reader.BaseStream().Position = (Preview.Revision+glyphOffsets[chInt]);

			// number of bytes in glyph
			int wChar2 = glyphOffsets[chInt+1]-glyphOffsets[chInt];
			int wChar = wChar2;

			short numberOfContours = reader.ReadShort();
			// A zero length marks a glyph without an outline, and the contour count just read is
			// then ignored.
			if(wChar2<=0)
				return new TextRunBounds();

			if(numberOfContours>0)
			{
				// Steps back over the contour count because ReadSimpleGlyph reads the header from
				// its start.
				reader.BaseStream().Position -= 2L;
				return this.ReadSimpleGlyph(reader, xScale, yScale);
			}

			// compound glyph description
			bBox.Left = reader.ReadShort();
			bBox.Top = reader.ReadShort();
			bBox.Right = reader.ReadShort();
			bBox.Bottom = reader.ReadShort();

			AccessFlags componentFlags;
			do
			{
				componentFlags = (AccessFlags)reader.ReadUShort();
				wChar -= 2;

				reader.ReadUShort();

				byte[] table = reader.ReadBytes(GetArgumentSize(componentFlags));
				wChar -= 2;
				wChar -= table.Length;
			}
			while((componentFlags & AccessFlags.MoreComponents) != 0);

			// Instructions follow the last component, as signalled by that component's flags.
			if((componentFlags & AccessFlags.HasInstructions) != 0)
			{
				int instructionLength = reader.ReadUShort();
				reader.ReadBytes(instructionLength);
			}
			if(wChar>0)
				reader.ReadBytes(wChar);

			return bBox;
		}
		finally
		{
			if(zippedSubset!=null) zippedSubset.Dispose();
		}
	}
	/// <summary>
	/// Decodes a TrueType simple glyph: header box, contour end points, instructions (read but
	/// unused), flags, then x and y deltas. The box is then recomputed from the scaled points,
	/// replacing the header values. At least one contour is required.
	/// </summary>
	private TextRunBounds ReadSimpleGlyph(EndianReader reader, int xScale, int yScale)
	{
		TextRunBounds bBox = new TextRunBounds();
		int numberOfContours = reader.ReadShort();
		bBox.Left = reader.ReadShort();
		bBox.Top = reader.ReadShort();
		bBox.Right = reader.ReadShort();
		bBox.Bottom = reader.ReadShort();

		ushort[] endPtsOfCountours = new ushort[numberOfContours];
		for(int i = 0; i < numberOfContours; i++)
		{
			endPtsOfCountours[i] = reader.ReadUShort();
		}

		ushort instructionLength = reader.ReadUShort();
		byte[] instructions = new byte[instructionLength];
		for(int i = 0; i < instructionLength; i++)
		{
			instructions[i] = reader.ReadByte();
		}

		int lastPoint = endPtsOfCountours[endPtsOfCountours.Length-1];
		byte[] flags = new byte[lastPoint+1];
		for(int i = 0; i <= lastPoint; i++)
		{
			flags[i] = reader.ReadByte();
			// Flag 0x08 means the next byte repeats this flag that many more times, capped at the
			// last point; flag 0x09 followed by 3 fills three more entries.
			if((flags[i] & 0x08) != 0)
			{
				byte flag = flags[i];
				int repeat = reader.ReadByte();
				for(; repeat > 0 && i < lastPoint; repeat--) 
				{
					i++;
					flags[i] = flag;
				}
			}
		}

		STD::Point[] glyph = new STD::Point[lastPoint+1];
		int value = 0;
		for(int i = 0; i <= lastPoint; i++)
		{	
			int x2 = 0;
			byte flag = flags[i];
			// With 0x02 the delta is one byte, positive only when 0x10 is set. Without 0x02, 0x10
			// means the coordinate repeats and its absence means a signed 16-bit delta. So flag
			// 0x12 with byte 5 adds 5, and flag 0x02 with byte 5 subtracts 5.
			if( (flag & 0x02) !=0)
			{
				x2= reader.ReadByte();
				if( (flag & 0x10) ==0)
					x2 = -x2;
			}
			else if( (flag & 0x10) ==0)
			{
				x2=reader.ReadShort();
			}
			// Deltas accumulate into absolute positions, and each is scaled by xScale through
			// FixedPointMath.Multiply.
			value+=x2;
			glyph[i].X=(FixedPointMath.Multiply(value,xScale));
			flags[i] = (byte)(flag & ~0x12);
		}

		value = 0;
		for(int i = 0; i <= lastPoint; i++)
		{	
			int y2 = 0;
			byte flag = flags[i];
			// Same scheme for y, using bits 0x04 and 0x20 and scaling by yScale.
			if( (flag & 0x04) !=0)
			{
				y2= reader.ReadByte();
				if( (flag & 0x20) ==0)
					y2 = -y2;
			}
			else if( (flag & 0x20) ==0)
			{
				y2=reader.ReadShort();
			}
			value+=y2;
			glyph[i].Y=(FixedPointMath.Multiply(value,yScale));
			flags[i] = (byte)(flag & ~0x12);
		}

		//calculate bounding box
		STD::Point xIn = glyph[0];
		// The box starts at the first point and widens over all points, with Top holding the
		// smallest y and Bottom the largest.
		bBox.Left = bBox.Right=(xIn.X);
		bBox.Bottom = bBox.Top=(xIn.Y);

		for(int i=0; i<glyph.Length; i++)
		{
			STD::Point pt = glyph[i];
			if(pt.X>bBox.Right)
				bBox.Right=(pt.X);
			if(pt.X<bBox.Left)
				bBox.Left=(pt.X);
			if(pt.Y>bBox.Bottom)
				bBox.Bottom=(pt.Y);
			if(pt.Y<bBox.Top)
				bBox.Top=(pt.Y);
		}

		// Each contour's points are copied into a new array added to segments. The loop stops at
		// the first end index outside the points read.
		int start = 0;
		for(int c = 0; c < endPtsOfCountours.Length; c++)
		{
			int end = endPtsOfCountours[c]-1;
			if(end > lastPoint || end < start-1)
				break;
			STD::Point[] points = new STD::Point[end-start+1];
			for(int j = end; j >= start; j--)
			{
				points[j-start] = glyph[j];
			}
			start = endPtsOfCountours[c]-1;
			segments.Add(points);
		}
		return bBox;
	}
	internal bool IsVisible
	{
		get	{return isVisible;}
		set	{isVisible = value;}
	}
	internal bool IsEnabled
	{
		get	{return isEnabled;}
		set	{isEnabled = value;}
	}

	/// <summary>
	/// A second name for the EmSize field.
	/// </summary>
	public int LineSize {
		get {
			return emSize;
		}
		set {
			emSize = value;
		}
	}
}

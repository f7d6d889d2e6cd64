/*
 * Builds the PDF data for a non-Unicode TrueType font from a System.Drawing font by querying GDI.
 * The constructor fetches the raw font file bytes (reusing a per-Font cache when font caching is
 * on) and reads its table header. Initialize then selects a rescaled copy of the font into a
 * device context, reads its outline text metrics and per-character widths into a GlyphCache, and
 * builds a font dictionary plus a descriptor dictionary linked by reference. Width and measuring
 * calls depend on that state, so Initialize must run before them, and Free drops most of it
 * afterwards.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;

class FontMetrics3 : CompositeFontBase
{
    #region Fields

    const string FontStyleBold = ",Bold";
    const string FontStyleBoldItalic = ",BoldItalic";
    const string FontStyleItalic = ",Italic";
    /// <summary>
    /// Dividing by the screen DPI makes the em box 1000 device pixels. At 96 DPI this is 72000 / 96
    /// = 750 points, and 750 × 96 / 72 = 1000 pixels. GDI metrics and widths therefore come back in
    /// the thousandths-of-em units that PDF width arrays use.
    /// </summary>
    const float TTDfemSize = 72000f;
    /// <summary>
    /// The caller's font. It is set once in the constructor, disposed and nulled by Free, and its
    /// name, style and charset drive every GDI query here.
    /// </summary>
    private Font _internalFont; 
    private float _size;
    private PdfDictionary _rawData;
    /// <summary>
    /// Outline text metrics filled by GetOutlineTextMetrics in InitializeFontProgram. Its
    /// TextMetrics supplies FirstChar and the fallback AveCharWidth used by GetCharWidth.
    /// </summary>
    private FontMetrics _fontMetrics; 
    /// <summary>
    /// Ascent, descent, character range and the width array, all filled by
    /// InitializeFontMetricsCore. It is null until Initialize runs and again after Free.
    /// </summary>
    private GlyphCache _widthTable;
    private FontTables _ttHeaderTable;
     
    #endregion

    #region Properties

    /// <summary>
    /// Returns the size passed to the constructor. Widths and measurements in this class are not
    /// scaled by it.
    /// </summary>
    float CompositeFontBase.Size
    {
        get
        {            
            return _size;
        }
    }

    Font CompositeFontBase.Font
    {
        get { return _internalFont; }
    }

    /// <summary>
    /// Exposes the GlyphCache built during Initialize, not the table header read in the
    /// constructor.
    /// </summary>
    GlyphCache CompositeFontBase.TrueTypeHeaderTable
    {
        get { return _widthTable; }
    }

    /// <summary>
    /// Exposes the header read from the font bytes in the constructor. It is available before
    /// Initialize, unlike the width data.
    /// </summary>
    FontTables CompositeFontBase.FontInternal
    {
        get { return _ttHeaderTable; }
    }
    #endregion
    #region Constructors
    /// <summary>
    /// A null font throws. Otherwise the font file is read from GDI straight away, so construction
    /// can throw the PdfException raised by Font2Bytes.
    /// </summary>
    public FontMetrics3(Font font, float fontSize)
    {
        if (font == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));

        _internalFont = font;
        _size = fontSize;

        this.InitializeTableHeader();
    }
    #endregion

    void InitializeTableHeader()
    {
        // The reader wraps an in-memory copy of the whole font file. It is disposed in the finally
        // block, even when table parsing throws.
        BinaryReader reader = this.CreateFontStream();
        try
        {
            FontGlyphTable tableData = new FontGlyphTable(reader, _internalFont);
            // The header must be read before ReadTable, since the same reader is consumed
            // sequentially by both calls.
            _ttHeaderTable = tableData.ReadTableHeader();

            tableData.ReadTable();
        }
        finally
        {
            if (reader != null)
            {
                ((IDisposable)reader).Dispose();
            }
        }
    }

    PdfObject CompositeFontBase.GetFontDescriptor()
    {
        return _rawData;
    }

    #region IPdfFontMetrics Members

    /// <summary>
    /// Returns true only for a non-Unicode PdfTrueTypeFont whose header name matches this font's
    /// name and whose style matches once underline and strikeout are masked off. For example,
    /// Bold|Underline equals Bold, but Bold does not equal Bold|Italic. Any other font type returns
    /// false.
    /// </summary>
    bool CompositeFontBase.InternalEquals(LanvoDex.Graphics.PdfFontBase font)
    {
        bool fontName = false;
        bool style = false;
        bool result = false;
        LanvoDex.Graphics.PdfTrueTypeFont trueTypeFont = font as LanvoDex.Graphics.PdfTrueTypeFont;
        if (trueTypeFont != null && !trueTypeFont.Unicode)
        {
            if (trueTypeFont.InternalFont.Font != null && _internalFont != null)
            {
                fontName = _internalFont.Name.Equals(trueTypeFont.InternalFont.TrueTypeHeaderTable.Name);
                style = (_internalFont.Style & ~(FontStyle.Underline | FontStyle.Strikeout)) == (trueTypeFont.InternalFont.Font.Style & ~(FontStyle.Underline | FontStyle.Strikeout));
                result = fontName && style;
            }
        }
        return result;
    }

    /// <summary>
    /// The order matters. InitializeFontProgram fills the metrics and width table, and
    /// CreateDirectoryData and InitializeDefaultFontDescriptor then read both. Calling Initialize
    /// again replaces the dictionary and width table with fresh ones.
    /// </summary>
    void CompositeFontBase.Initialize()
    {
        _rawData = new PdfDictionary();
        _widthTable = new GlyphCache();

        this.InitializeFontProgram();

        PdfDictionary tmpDic = CreateDirectoryData();
        InitializeDefaultFontDescriptor(tmpDic);
    }

    int CompositeFontBase.GetCharWidth(char charCode)
    {
        int charOffset;
        int width = 0;
        IGlyphSource widths;

        // The width array starts at the font's first character, so the code is shifted by
        // FirstChar. With FirstChar 32, 'A' (65) reads index 33.
        charOffset = (int)charCode - _fontMetrics.TextMetrics.FirstChar;
        widths = _widthTable.GetWidthTable();

        if (charOffset >= 0 && charOffset < (widths as GlyphArray).GetCount())
        {
            width = widths.GetWidth(charOffset);
        }
        else
        {
            // Codes outside the array fall back to AveCharWidth, which InitializeFontProgram
            // overwrites with the width of a space.
            width = _fontMetrics.TextMetrics.AveCharWidth;
        }

        return width;
    }

    /// <summary>
    /// Sums per-character widths in thousandths of an em, without applying the font size. Null
    /// throws, and an empty string returns 0.
    /// </summary>
    int CompositeFontBase.MeasureString(string text)
    {
        int width = 0;

        if (text == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));

        for (int index = 0, length = text.Length; index < length; index++)
        {
            char ch = text[index];
            int charWidth = ((CompositeFontBase)this).GetCharWidth(ch);

            width += charWidth;
        }

        return width;
    }

    /// <summary>
    /// Only codes 0 to 255 fit the single-byte encoding this font writes.
    /// </summary>
    bool CompositeFontBase.CanWritCore(char charCode)
    {
        if (charCode <= 0xFF)
            return true;

        return false;
    }

    /// <summary>
    /// Null returns false and an empty string returns true. Otherwise the loop stops at the first
    /// character above 255.
    /// </summary>
    bool CompositeFontBase.CanWritCore(string charCode)
    {
        bool result = false;
        if (charCode != null)
        {
            result = true;
            for (int i = 0; i < charCode.Length; i++)
            {
                result = ((CompositeFontBase)this).CanWritCore(charCode[i]);
                if (!result)
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Clears the descriptor, disposes the GDI font and drops the width table. _fontMetrics and the
    /// table header are kept. Afterwards, width calls and CreateFontStream can no longer work.
    /// </summary>
    void CompositeFontBase.Free()
    {
        if (_rawData != null)
        {
            _rawData.Clear();
            _rawData = null;
        }

        if (_internalFont != null)
        {
            _internalFont.Dispose();
            _internalFont = null;
        }

        _widthTable = null;
    }

    #endregion
    #region Implements
    
    /// <summary>
    /// Queries GDI for metrics through a 1×1 bitmap's device context, using a temporary font at the
    /// 1000-pixel em size. Widths therefore land in PDF's thousandths-of-em scale whatever the
    /// requested size.
    /// </summary>
    void InitializeFontProgram()
    {
        var handle = IntPtr.Zero;
        var fontHandle = IntPtr.Zero;

        _fontMetrics = new FontMetrics();
        // GetOutlineTextMetrics needs the structure's own size stored in it before the call.
        _fontMetrics.Size = (uint)Marshal.SizeOf(typeof(FontMetrics));

        Bitmap bitmap = new Bitmap(1, 1);
        try
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                float fontSize = TTDfemSize / graphics.DpiX;
                Font font = new Font(_internalFont.Name, fontSize, _internalFont.Style, GraphicsUnit.Point);

                handle = graphics.GetHdc();
                fontHandle = font.ToHfont();

                // The previous object is kept so it can be selected back before the DC is
                // released.
                IntPtr hFontPrevious = GdiNative.SelectObject(handle, fontHandle);
                                
                if (GdiNative.GetOutlineTextMetrics(handle, (int)_fontMetrics.Size, ref _fontMetrics) != 0)
                {
                    InitializeFontMetricsCore(handle);
                }
                else
                {
                    // The message is fetched but not stored. When the metrics call fails, the
                    // width table is never set up.
                    this.GetErrorMessage();
                }

                IntPtr resultObject = GdiNative.SelectObject(handle, hFontPrevious);
                GdiNative.DeleteObject(resultObject);
                GdiNative.DeleteObject(hFontPrevious);
                GdiNative.DeleteDC(fontHandle);

                graphics.ReleaseHdc(handle);
                
                font.Dispose();
            }

            // This runs after the width table exists, so the fallback average width becomes the
            // space's measured width in the same units.
            _fontMetrics.TextMetrics.AveCharWidth = ((CompositeFontBase)this).GetCharWidth(' ');
        }
        finally
        {
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
    }

    /// <summary>
    /// Returns the complete font file for the font. When EnableFontCache is on, the bytes are
    /// cached by Font instance, so a hit returns the same array without touching GDI.
    /// </summary>
    byte[] Font2Bytes(Font font)
    {
        byte[] fontData = null;

        if (font == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));

        if (LanvoDex.PdfDocument.EnableFontCache == true)
        {
            if (LanvoDex.PdfNewDocument.Cache.GetFontProgramCache().ContainsKey(font))
            {
                return LanvoDex.PdfNewDocument.Cache.GetFontProgramCache()[font];
            }
        }

        fontData = null;

        IntPtr handle = GdiNative.CreateDC(LanvoDex.Actions.PdfNamedAction.b("", 19), null, null, IntPtr.Zero);

        IntPtr hfont = font.ToHfont();

        IntPtr hFontPrevious = GdiNative.SelectObject(handle, hfont);

        // With table 0, a zero offset and a null buffer, GetFontData returns the byte size of the
        // whole font file. uint.MaxValue is its GDI_ERROR result.
        uint iSize = GdiNative.GetFontData(handle, 0x00, 0x00, null, 0x00);

        if (iSize != uint.MaxValue)
        {
            fontData = new byte[iSize];

            // The second call copies iSize bytes from the start of the file into the buffer.
            GdiNative.GetFontData(handle, 0x00, 0x00, fontData, iSize);
            IntPtr resultObject = GdiNative.SelectObject(handle, hFontPrevious);
            GdiNative.DeleteObject(resultObject);
            GdiNative.DeleteObject(hFontPrevious);
            GdiNative.DeleteDC(hfont);
            GdiNative.DeleteDC(handle);
        }
        else
        {
            NativeKernel.GetLastError();

            // Failure throws rather than returning null, so CreateFontStream never receives a null
            // array from here.
            throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", 19));                
        }

        if (LanvoDex.PdfDocument.EnableFontCache == true)
        {
            // The key is checked again before adding, so an entry added in the meantime is not
            // overwritten and Add does not throw on a duplicate key.
            if (!LanvoDex.PdfNewDocument.Cache.GetFontProgramCache().ContainsKey(font))
            {
                LanvoDex.PdfNewDocument.Cache.GetFontProgramCache().Add(font, fontData);
            }
        }

        return fontData;        
    }

    BinaryReader CreateFontStream()
    {
        Stream stream = null;
        // When the font is null the stream stays null, and the BinaryReader constructor throws
        // ArgumentNullException.
        if (this._internalFont != null)
        {            
            stream = new MemoryStream(this.Font2Bytes(_internalFont));
        }

        return new BinaryReader(stream, FontGlyphTable.DefaultEncoding);
    }

    /// <summary>
    /// Builds the bounding box from the horizontal font box and the descent-to-ascent span. With
    /// MacDescent -200, MacAscent 800 and MacLineGap 100, the result is top -200 and height 1100.
    /// </summary>
    RectangleF GetFontBounds()
    {
        int left = _fontMetrics.FontBox.Left;
        int right = _fontMetrics.FontBox.Right;
        int top = _fontMetrics.MacDescent;
        int bottom = _fontMetrics.MacAscent + (int) _fontMetrics.MacLineGap;

        RectangleF bounds = new RectangleF(left, top, right - left, bottom - top);

        return bounds;
    }

    /// <summary>
    /// Sets bits in the PDF font descriptor Flags layout: fixed pitch, serif, symbolic, script,
    /// nonsymbolic and italic. Serif is inferred as anything not sans-serif. Exactly one of the
    /// symbolic and nonsymbolic bits is always set.
    /// </summary>
    int GetFlags()
    {
        int flags = 0;
                
        if (this.IsFixedPitch()) flags |= 1 << 0;

        if (!this.IsSansSerif()) flags |= 1 << 1;

        if (this.IsSymbolic()) flags |= 1 << 2;

        if (this.IsScript()) flags |= 1 << 3;

        if (!this.IsSymbolic()) flags |= 1 << 5;

        if (_internalFont.Italic) flags |= 1 << 6;

        return flags;
    }

    /// <summary>
    /// Appends a style suffix only when the GDI font asks for a style the font file does not
    /// already carry. A bold request on a non-bold face gives the header's font name followed by
    /// ",Bold".
    /// </summary>
    string GetFontName()
    {
        var fontName = new StringBuilder();

        fontName.Append(_ttHeaderTable.FontName);

        bool addBold = _internalFont.Bold && !_ttHeaderTable.IsBold();
        bool addItalic = _internalFont.Italic && !_ttHeaderTable.IsItalic();

        if (addBold && addItalic) fontName.Append(FontStyleBoldItalic);
        else if (addBold) fontName.Append(FontStyleBold);
        else if (addItalic) fontName.Append(FontStyleItalic);

        return fontName.ToString();
    }

    /// <summary>
    /// Fixed-pitch fonts get a single entry, because every glyph shares one width. Otherwise there
    /// is one entry per code. FirstChar 32 and LastChar 255 give 224 widths.
    /// </summary>
    int[] GetCharWidths(IntPtr handle)
    {
        int firstChar = _widthTable.FirstChar;
        int lastChar;

        if (this.IsFixedPitch())
            lastChar = _widthTable.FirstChar;
        else
            lastChar = _widthTable.LastChar;

        int len = lastChar - firstChar + 1;
        int[] widths = new int[len];

        if (Environment.OSVersion.Platform < PlatformID.Win32NT)
        {
            Size size = Size.Empty;

            for (int i = 0, s = widths.Length; i < s; i++)
            {
                int iCode = firstChar + i;

                string chars = iCode.ToString();

                GdiNative.GetTextExtentPoint32(handle, chars, chars.Length, ref size);

                widths[i] = size.Width;
            }
        }
        else
        {
            // On NT platforms one call fills the whole array for the code range, in logical units
            // of the DC's selected font.
            GdiNative.GetCharWidth32(handle, firstChar, lastChar, widths);
        }

        return widths;
    }

    /// <summary>
    /// FormatMessage with AllocateBuffer allocates the message buffer itself and writes its address
    /// into pBuffer. A zero return means no message, and null is returned.
    /// </summary>
    string GetErrorMessage()
    {
        uint errorCode = NativeKernel.GetLastError();
        IntPtr pBuffer = IntPtr.Zero;
                
        LanvoDex.Native.FormatMessageFlags f2 = LanvoDex.Native.FormatMessageFlags.AllocateBuffer | LanvoDex.Native.FormatMessageFlags.IgnoreInserts | LanvoDex.Native.FormatMessageFlags.FromSystem;
                
        uint size = NativeKernel.FormatMessage(f2, IntPtr.Zero, errorCode, 0, ref pBuffer, 0, IntPtr.Zero);
        
        if (size == 0) return null;
        
        //将非托管内存中的字符串复制到托管的字符串
        return Marshal .PtrToStringAnsi(pBuffer);
    }

    /// <summary>
    /// Returns true as soon as any character lies above 255, and false for an empty string.
    /// GetHexString uses this to choose between per-character and encoded-byte output.
    /// </summary>
    bool CanWriteEncoding(string text)
    {
        char[] chars = text.ToCharArray();

        for (int i = 0; i < chars.Length; i++)
        {
            char ch = chars[i];

            if (ch > 255)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Null throws. Letters and digits are copied as they are, and every other unit is written
    /// through the format string with its byte value.
    /// </summary>
    string GetHexString(string text)
    {
        if (text == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));

        StringBuilder hexString = new StringBuilder();

        if (CanWriteEncoding(text))
        {
            char[] ch = text.ToCharArray();

            for (int n = 0; n < ch.Length; n++)
            {
                // Characters above 255 are copied unchanged.
                if (IsEncoding(ch[n]))
                {
                    hexString.Append(ch[n]);
                    continue;
                }
                else if (IsLetterOrNumber(ch[n]))
                {
                    hexString.Append(ch[n]);
                }
                else
                {
                    // Only the low byte is formatted here, so characters 128–255 keep their value
                    // while higher ones never reach this line.
                    hexString.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9), (byte)ch[n]);
                }
            }
        }
        else
        {
            // With no character above 255, the text is converted to single bytes with the TrueType
            // default encoding before formatting.
            byte[] bytes = LanvoDex.Graphics.PdfTrueTypeFont.DefaultEncoding.GetBytes(text);

            for (int n = 0; n < bytes.Length; n++)
            {
                byte value = bytes[n];

                if (IsLetterOrNumber(value))
                {
                    hexString.Append((char)value);
                }
                else
                {
                    hexString.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 9), value);
                }
            }
        }

        return hexString.ToString();
    }

    #region HelpMethod

    private bool IsEncoding(char ch)
    {
        if (ch > 255)
        {
            return true;
        }

        return false;
    }

    private bool IsLetterOrNumber(char ch)
    {
        if (char.IsLetter(ch))
        {
            return true;
        }

        return char.IsNumber(ch);
    }

    private bool IsLetterOrNumber(byte value)
    {
        char ch = (char)value;
        return IsLetterOrNumber(ch);
    }

    private bool IsSymbolic()
    {
        return _fontMetrics.TextMetrics.CharSet == 2;
    }

    private bool IsFixedPitch()
    {
        // GDI sets bit 0 of the pitch-and-family byte for variable-pitch fonts, so a clear bit
        // means fixed pitch.
        return !((_fontMetrics.TextMetrics.PitchAndFamily & 1) == 1);
    }

    private bool IsScript()
    {
        return (_fontMetrics.TextMetrics.PitchAndFamily & 64) == 64;
    }

    private bool IsSansSerif()
    {
        return (_fontMetrics.TextMetrics.PitchAndFamily & 32) == 32;
    }

    #endregion

    #endregion

    #region High Methods

    /// <summary>
    /// Copies GDI metrics into the width table. Each Mac value GDI left at zero falls back to the
    /// plain text metrics, so later height and bounds calculations never mix a missing value with
    /// real ones.
    /// </summary>
    private void InitializeFontMetricsCore(IntPtr gdiHDC)
    {
        TextMetricsRect textMetrics = _fontMetrics.TextMetrics;

        if (_fontMetrics.MacAscent == 0)
        {
            _fontMetrics.MacAscent = textMetrics.Ascent;
        }

        if (_fontMetrics.MacDescent == 0)
        {
            // The descent is forced negative so that ascent minus descent gives the full extent.
            // For example, Descent 200 becomes -200.
            _fontMetrics.MacDescent = -Math.Abs(textMetrics.Descent);
        }

        _widthTable.Ascent = _fontMetrics.MacAscent;
        _widthTable.Descent = _fontMetrics.MacDescent;
        _widthTable.FirstChar = textMetrics.FirstChar;
        _widthTable.LastChar = textMetrics.LastChar;
        // Ascent 800, descent -200 and line gap 100 give a height of 1100.
        _widthTable.Height = _fontMetrics.MacAscent - _fontMetrics.MacDescent + (int)_fontMetrics.MacLineGap;
        _widthTable.LineGap = (int)_fontMetrics.MacLineGap;
        _widthTable.Size = _size;
        // Must come after FirstChar and LastChar are set, because GetCharWidths reads the range
        // from the width table.
        _widthTable.SetWidthTable(new GlyphArray(this.GetCharWidths(gdiHDC)));
        _widthTable.Name = _internalFont.Name;
        _widthTable.PostScriptName = this.GetFontName();
        // Em size divided by the sum of the two size components. For example, 1000 / (300 + 200)
        // gives 2. A zero sum yields an infinite float rather than an exception.
        _widthTable.SubscriptSizeFactor = (float)_fontMetrics.EmSquare / (_fontMetrics.SubscriptSize.X + _fontMetrics.SubscriptSize.Y);
        _widthTable.SuperscriptSizeFactor = (float)_fontMetrics.EmSquare / (_fontMetrics.SuperscriptSize.X + _fontMetrics.SuperscriptSize.Y);
    }
    
    #endregion

    #region 

    /// <summary>
    /// Builds the descriptor dictionary from the GDI metrics. Its flags, bounds, name and
    /// style-dependent numbers come from the helpers above, and each key is supplied by
    /// PdfNamedAction.b.
    /// </summary>
    private PdfDictionary CreateDirectoryData()
    {
        PdfDictionary tmpDic = new PdfDictionary();
        TextMetricsRect textMetrics = _fontMetrics.TextMetrics;

        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 11)));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfName(this.GetFontName()));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(this.GetFlags()));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), PdfArray.FromRectangle(this.GetFontBounds()));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(textMetrics.AveCharWidth));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(_internalFont.Bold ? 144 : 72));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(_internalFont.Bold ? 144 : 72));
        // The italic angle is divided by 10, since GDI reports it in tenths of a degree.
        // Non-italic fonts write 0.
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(_internalFont.Italic ? _fontMetrics.ItalicAngle / 10 : 0));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber((long)_fontMetrics.CapEmHeight));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber((int)_fontMetrics.XHeight));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(_fontMetrics.Ascent));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(_fontMetrics.Descent));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(_fontMetrics.MacAscent - _fontMetrics.MacDescent + (int)_fontMetrics.MacLineGap));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(textMetrics.MaxCharWidth));
        tmpDic.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 11), new PdfNumber(textMetrics.AveCharWidth));

        return tmpDic;
    }

    /// <summary>
    /// Fills the font dictionary, linking the descriptor through a PdfReference, and writes the
    /// character range and width array. A null descriptor throws.
    /// </summary>
    private void InitializeDefaultFontDescriptor(PdfDictionary tmpDic)
    {
        int lastChar;
        string encoding;

        if (tmpDic == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));

        _rawData.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 7)));
        _rawData.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 7)));
        _rawData.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfName(this.GetFontName()));
        _rawData.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfReference(tmpDic));
        _rawData.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfNumber(_widthTable.FirstChar));

        // This uses the same last-character rule as GetCharWidths, so the declared range matches
        // the width array's length.
        if (this.IsFixedPitch())
            lastChar = _widthTable.FirstChar;
        else
            lastChar = _widthTable.LastChar;

        _rawData.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfNumber(lastChar));
        _rawData.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 7), _widthTable.GetWidthTable().ToPdfArray());

        // An encoding is written only when the GDI charset is not 2. Fonts with charset 2 are left
        // without one.
        if (_internalFont.GdiCharSet != 2)
        {
            encoding = LanvoDex.Graphics.FontEncoding.WinAnsiEncoding.ToString();
            _rawData.SetProperty(LanvoDex.Actions.PdfNamedAction.b("", 7), new PdfName(encoding));
        }
    }

    #endregion
}

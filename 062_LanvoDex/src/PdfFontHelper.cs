/*
 * Builds a GDI+ font for a PDF font and measures text widths with it. CreateFont and
 * ApplyDocumentFonts copy hinting data (control values, prep program, font program and
 * maximum-profile limits) from the TrueType face returned by fontViewer into the shared Metrics
 * face. They then set its encoding and name from FallbackEntry and register it as an alias in a
 * font cache. CreateFont also serializes a face and loads the bytes into fontCollection. Metrics
 * and Encoding are filled lazily and shared by both methods. The measuring methods take widths
 * from fontViewer glyph advances, from GetCharWidth or from GDI+ measurement, in an order that
 * differs per method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex;
using LanvoDex.General.Render.Font;

/// <summary>
/// 字体代理类
/// </summary>
internal partial class PdfFontHelper
{
    /// <summary>
    /// 由原始字体获得字体
    /// </summary>
    /// <param name="charwidth">字体尺寸</param>
    /// <returns>字体</returns>
    private System.Drawing.Font CreateFont(float charwidth)
    {
        // buffer stays null unless the Metrics branch serializes, so the later null check
        // serializes only when Metrics already existed.
        byte[] buffer = null;

        // The build runs only while the private collection is empty, so the font is registered
        // once; later calls just wrap the last family in a new Font.
        if (fontCollection.Families.Length == 0)
        {
            Encoding = fontViewer.GetRenderTTFont();

            // Without a render font there is nothing to build, and the caller receives null.
            if (Encoding == null)
                return null;

            if (Metrics == null)
            {
                Metrics = new TrueTypeFace();

                // Only a TrueType source has tables to copy; for other faces Metrics gets just the
                // encoding settings and name below.
                TrueTypeFace source = Encoding as TrueTypeFace;
                if (source != null)
                {
                    byte[] data;
                    uint checksum, length;

                    Metrics.SetSource(source.Tables.SourceTable.Source);

                    if (source.Tables.ControlValues != null)
                    {
                        // Each table object is added to Metrics.Tables first and then given the
                        // bytes that GetTableData returns for the matching source table.
                        Metrics.Tables.AddTable(new ImageStreamWriter(Metrics.Tables));
                        source.Tables.ControlValues.GetTableData(out data, out checksum, out length);
                        Metrics.Tables.ControlValues.buffer = data;
                    }

                    if (source.Tables.PrepProgram != null)
                    {
                        Metrics.Tables.AddTable(new PrepTable(Metrics.Tables));
                        source.Tables.PrepProgram.GetTableData(out data, out checksum, out length);
                        Metrics.Tables.PrepProgram.program = data;
                    }

                    if (source.Tables.FontProgram != null)
                    {
                        Metrics.Tables.AddTable(new FontProgramTable(Metrics.Tables));
                        source.Tables.FontProgram.GetTableData(out data, out checksum, out length);
                        Metrics.Tables.FontProgram.fontData = data;
                    }

                    if (source.Tables.MaxProfile != null)
                    {
                        // Only the maximum-profile limits that govern the TrueType instruction
                        // programs are carried over: zones, twilight points, storage, function and
                        // instruction definitions, and stack depth.
                        Metrics.Tables.MaxProfile.MaxZones = source.Tables.MaxProfile.MaxZones;
                        Metrics.Tables.MaxProfile.MaxTwilightPoints = source.Tables.MaxProfile.MaxTwilightPoints;
                        Metrics.Tables.MaxProfile.MaxStorage = source.Tables.MaxProfile.MaxStorage;
                        Metrics.Tables.MaxProfile.MaxFunctionDefs = source.Tables.MaxProfile.MaxFunctionDefs;
                        Metrics.Tables.MaxProfile.MaxInstructionDefs = source.Tables.MaxProfile.MaxInstructionDefs;
                        Metrics.Tables.MaxProfile.MaxStackElements = source.Tables.MaxProfile.MaxStackElements;
                    }
                }

                // Base encoding, symbolic flag and differences come from the render font, so
                // character codes map the same way in the new face.
                Metrics.EncodingSettings.BaseEncoding = Encoding.Encoding.BaseEncoding;
                Metrics.EncodingSettings.IsSymbolic = Encoding.Encoding.IsSymbolic;
                Metrics.EncodingSettings.Differences = Encoding.Encoding.Differences;
                // The face takes FallbackEntry.Value as its name, the same name passed when the
                // alias is registered below.
                Metrics.SetFontName(FallbackEntry.Value);

                buffer = SerializeFont(buffer);
            }

            if (buffer == null)
                buffer = SerializeFont(buffer);

            // Once the bytes are added, fontCollection is no longer empty and later calls skip the
            // whole build.
            RegisterMemoryFont(buffer);

            KeyValuePair<string, string> kv = FallbackEntry;
            // Registers Metrics under FallbackEntry.Key in the document cache.
            FontCache.RegisterAlias(kv.Key, FallbackEntry.Value, Metrics);
        }

        // The newest family in the collection is used, and charwidth becomes the em size in
        // points.
        return new System.Drawing.Font(fontCollection.Families[
            fontCollection.Families.Length - 1], charwidth);
    }

    /// <summary>
    /// 将字体注册到字体缓存
    /// </summary>
    /// <param name="cache">字体缓存，为空时使用默认字体提供者</param>
    internal void ApplyDocumentFonts(FontRepository cache)
    {
        // Encoding and Metrics are shared with CreateFont; each is filled only while still null,
        // so whichever method runs first does the table copy.
        if (Encoding == null)
            Encoding = fontViewer.GetRenderTTFont();

        if (Metrics == null && Encoding != null)
        {
            Metrics = new TrueTypeFace();

            TrueTypeFace source = Encoding as TrueTypeFace;
            if (source != null)
            {
                byte[] data;
                uint checksum, length;

                Metrics.SetSource(source.Tables.SourceTable.Source);

                if (source.Tables.ControlValues != null)
                {
                    Metrics.Tables.AddTable(new ImageStreamWriter(Metrics.Tables));
                    source.Tables.ControlValues.GetTableData(out data, out checksum, out length);
                    Metrics.Tables.ControlValues.buffer = data;
                }

                if (source.Tables.PrepProgram != null)
                {
                    Metrics.Tables.AddTable(new PrepTable(Metrics.Tables));
                    source.Tables.PrepProgram.GetTableData(out data, out checksum, out length);
                    Metrics.Tables.PrepProgram.program = data;
                }

                if (source.Tables.FontProgram != null)
                {
                    Metrics.Tables.AddTable(new FontProgramTable(Metrics.Tables));
                    source.Tables.FontProgram.GetTableData(out data, out checksum, out length);
                    Metrics.Tables.FontProgram.fontData = data;
                }

                if (source.Tables.MaxProfile != null)
                {
                    Metrics.Tables.MaxProfile.MaxZones = source.Tables.MaxProfile.MaxZones;
                    Metrics.Tables.MaxProfile.MaxTwilightPoints = source.Tables.MaxProfile.MaxTwilightPoints;
                    Metrics.Tables.MaxProfile.MaxStorage = source.Tables.MaxProfile.MaxStorage;
                    Metrics.Tables.MaxProfile.MaxFunctionDefs = source.Tables.MaxProfile.MaxFunctionDefs;
                    Metrics.Tables.MaxProfile.MaxInstructionDefs = source.Tables.MaxProfile.MaxInstructionDefs;
                    Metrics.Tables.MaxProfile.MaxStackElements = source.Tables.MaxProfile.MaxStackElements;
                }
            }
        }

        // Unlike in CreateFont, the encoding settings and name are reapplied on every call, even
        // when Metrics already existed.
        Metrics.EncodingSettings.BaseEncoding = Encoding.Encoding.BaseEncoding;
        Metrics.EncodingSettings.IsSymbolic = Encoding.Encoding.IsSymbolic;
        Metrics.EncodingSettings.Differences = Encoding.Encoding.Differences;
        Metrics.SetFontName(FallbackEntry.Value);

        // A null cache sends the alias to the default FontProvider instead of a document cache.
        if (cache == null)
        {
            FontProvider provider = FontProvider.GetDefault();
            string key = FallbackEntry.Key;
            provider.RegisterAlias(key, FallbackEntry.Value, Metrics);
            return;
        }

        string name = FallbackEntry.Key;
        cache.RegisterAlias(name, FallbackEntry.Value, Metrics);
    }

    /// <summary>
    /// 添加字体到私有字体集合
    /// </summary>
    /// <param name="data">数据缓冲</param>
    private void RegisterMemoryFont(byte[] data)
    {
        // AddMemoryFont takes an unmanaged pointer, so the managed bytes are copied into a
        // CoTaskMem block of the same length.
        IntPtr pointer = Marshal.AllocCoTaskMem(data.Length);

        Marshal.Copy(data, 0, pointer, data.Length);

        fontCollection.AddMemoryFont(pointer, data.Length);

        Marshal.FreeCoTaskMem(pointer);
    }

    internal void ClearState()
    {
        return;
    }

    /// <summary>
    /// 所属文档的字体缓存
    /// </summary>
    internal FontRepository FontCache
    {
        get
        {
            // Returns null when there is no page or the page has no document.
            if (page == null || page.Document == null)
                return null;

            return page.Document.DocumentFontCache;
        }
    }

    /// <summary>
    /// 以当前字体名重新生成字体数据
    /// </summary>
    /// <param name="Cff">字体数据</param>
    /// <returns>生成的字体数据</returns>
    private byte[] SerializeFont(byte[] Cff)
    {
        // The incoming Cff value is not read. A face is loaded from the document cache by a
        // decoded name, renamed to FallbackEntry.Value and written out, and the written bytes are
        // returned.
        FontRepository cache = FontCache;
        StreamSource source = cache.CreateFace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7),
            FontStyle.Regular, string.Empty).GetStreamSource();

        // The stream length sizes the buffer, and the bytes are read with a single Read call.
        byte[] raw = new byte[source.OpenStream().Length];
        source.OpenStream().Read(raw, 0, raw.Length);

        // The raw bytes are parsed again through the service factory to get a TrueTypeFace whose
        // name table can be changed.
        TrueTypeFace face = (TrueTypeFace)ServiceRegistry.Instance.Factory.CreateFace(
            (FontContext)SharedRegistry.Context, new MemoryFontDataSource(raw));

        face.Tables.Names.SetFontName(FallbackEntry.Value);

        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            // Parse drives the writer to emit the face into stream; MemoryStream.ToArray still
            // returns the data after Close.
            FontWriter writer = FontWriter.Create(face, stream);
            writer.Parse();
            stream.Close();
            Cff = stream.ToArray();
        }

        return Cff;
    }

    /// <summary>
    /// 测量文本宽度
    /// </summary>
    /// <param name="font">字体</param>
    /// <param name="text">文本</param>
    /// <returns>宽度（点）</returns>
    internal float MeasureTextWidth(System.Drawing.Font font, string text)
    {
        float width = 0f;

        // The 1x1 bitmap only supplies a Graphics object to measure with, and PageUnit Point makes
        // the results come back in points.
        using (Bitmap bitmap = new Bitmap(1, 1))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.PageUnit = GraphicsUnit.Point;

            // GenericTypographic drops the padding GDI+ normally adds around text, and NoWrap
            // keeps the measure on one line.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap
                | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;

            // When text contains the decoded marker, the pieces between ' ' characters are
            // measured joined together. One separator is then measured on its own and added
            // parts.Length - 1 times; for example, "a b c" gives 3 parts, so the separator width
            // is added twice.
            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("᰻", 11)) >= 0)
            {
                string[] parts = text.Split(new char[] { ' ' });
                string joined = string.Join("", parts);

                float textWidth = graphics.MeasureString(joined, font, new PointF(0f, 0f), format).Width;

                // The flags are replaced rather than combined, so the separator measure runs with
                // MeasureTrailingSpaces only.
                format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

                float spaceWidth = graphics.MeasureString(LanvoDex.Actions.PdfNamedAction.DecryptString("᰻", 11),
                    font, new PointF(0f, 0f), format).Width * (parts.Length - 1);

                width += textWidth + spaceWidth;
            }
            else
            {
                width += graphics.MeasureString(text, font, new PointF(0f, 0f), format).Width;
            }
        }

        return width;
    }

    /// <summary>
    /// 获得文本各字形的度量
    /// </summary>
    public void GetGlyphMetrics(ContentStreamRenderer renderer, string text, double fontSize,
        out double totalWidth, out double lineHeight, out Vector4[] advances, out bool useFallback)
    {
        // Fills one Vector4 per character, where X is the scaled advance and Y the font size; the
        // glyph path also keeps the unscaled glyph advance in Z and W.
        string chars = text;
        float total = 0f;
        // HorizontalScaling is a percentage with its sign dropped, so 100 gives a factor of 1 and
        // -50 gives 0.5.
        float scale = (float)Math.Abs(renderer.RenderContext.TextState.HorizontalScaling / 100d);

        advances = new Vector4[text.Length];
        // totalWidth keeps this fontSize default only when the GetCharWidth path returns early;
        // the glyph path always overwrites it.
        lineHeight = fontSize;
        totalWidth = fontSize;
        useFallback = !HasMatchingFontName;

        if (fontViewer != null)
        {
            IList<PDFGlyph> glyphs = null;

            try
            {
                int index = 0;
                // Glyph advances fill advances in order; if ArgumentOutOfRangeException is thrown,
                // the entries and total built so far are kept.
                glyphs = fontViewer.GetGlyphs(NormalizeWhitespace(chars));

                foreach (PDFGlyph glyph in glyphs)
                {
                    // For example, an advance of 0.5 at size 12 with 100% scaling gives 6.
                    float advance = glyph.Advance.X;
                    advance *= (float)fontSize;
                    advance *= scale;

                    advances[index++] = new Vector4(advance, fontSize, glyph.Advance.X, glyph.Advance.Y);

                    total += advance;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
            }

            totalWidth = total;
            return;
        }

        System.Drawing.Font font = null;

        // Without fontViewer, each character's width comes from GetCharWidth.
        for (int i = 0; i < chars.Length; i++)
        {
            float width = GetCharWidth(chars[i]);

            // A negative width ends the method, leaving totalWidth at fontSize and the remaining
            // advances at their default value.
            if (width < 0f)
                return;

            // A zero width falls back to GDI+ measurement with a font resolved on first need. That
            // result is not multiplied by fontSize in advances, and if it is also zero, the font
            // size is used instead.
            if (width == 0f)
            {
                if (font == null)
                    font = ResolveFont((float)fontSize);

                width = MeasureTextWidth(font, chars[i].ToString());

                if (width == 0f)
                    width = (float)fontSize;

                advances[i] = new Vector4(width * scale, fontSize);
            }
            else
            {
                advances[i] = new Vector4(width * fontSize * scale, fontSize);
            }

            // total adds the width as it stands in both branches and is multiplied by fontSize and
            // scale once after the loop.
            total += width;
        }

        total *= (float)fontSize;
        total *= scale;
        totalWidth = total;
    }

    /// <summary>
    /// 计算文本的字符前进宽度之和
    /// </summary>
    public double MeasureCharAdvances(PageContentRenderer renderer, StyledText styledText, string text, int start)
    {
        // Works like GetGlyphMetrics but takes the size and percentage scaling from styledText and
        // returns only the total.
        float total = 0f;
        float scale = Math.Abs(styledText.ScalePercent / 100f);

        if (fontViewer != null)
        {
            IList<PDFGlyph> glyphs = null;

            try
            {
                glyphs = fontViewer.GetGlyphs(NormalizeWhitespace(text));
            }
            catch (ArgumentOutOfRangeException)
            {
                // If GetGlyphs throws, 0 is returned.
                return total;
            }

            foreach (PDFGlyph glyph in glyphs)
            {
                float advance = glyph.Advance.X;
                advance *= styledText.FontSize;
                advance *= scale;
                total += advance;
            }

            return total;
        }

        for (int i = 0; i < text.Length; i++)
        {
            float width = GetCharWidth(text[i]);

            // A negative character width is returned unchanged instead of a sum.
            if (width < 0f)
                return width;

            total += width;
        }

        // For example, widths 0.5 and 0.25 at FontSize 10 with ScalePercent 100 give 0.75 * 10 * 1
        // = 7.5.
        total *= styledText.FontSize;
        total *= scale;
        return total;
    }

    /// <summary>
    /// 计算文本长度
    /// </summary>
    /// <param name="text">文本</param>
    /// <param name="fontSize">字体尺寸</param>
    /// <param name="scaling">水平缩放</param>
    /// <returns>文本长度</returns>
    public double MeasureStringLength(string text, float fontSize, float scaling)
    {
        float total = 0f;
        // scaling is used as a plain factor here, not a percentage, with its sign dropped.
        float scale = Math.Abs(scaling);

        // With Widths present, the sum stops at the first zero or negative width. Only a positive
        // total is returned; otherwise the next source is tried.
        if (Widths != null)
        {
            for (int i = 0; i < text.Length; i++)
            {
                float width = GetCharWidth(text[i]);

                if (width <= 0f)
                    break;

                total += width;
            }

            total *= fontSize;
            total *= scale;

            if (total > 0f)
                return total;

            total = 0f;
        }

        // IsResolved selects glyph advances from fontViewer; if GetGlyphs throws, 0 is returned.
        if (IsResolved)
        {
            IList<PDFGlyph> glyphs = null;

            try
            {
                glyphs = fontViewer.GetGlyphs(NormalizeWhitespace(text));
            }
            catch (ArgumentOutOfRangeException)
            {
                return total;
            }

            foreach (PDFGlyph glyph in glyphs)
            {
                float advance = glyph.Advance.X;
                advance *= fontSize;
                advance *= scale;
                total += advance;
            }

            return total;
        }

        // As the last resort, the width comes straight from MeasureString with a default
        // StringFormat, so GDI+ padding is included, unlike in MeasureTextWidth.
        System.Drawing.Font font = GetFont(fontSize);

        using (Image image = new Bitmap(1, 1))
        using (Graphics graphics = Graphics.FromImage(image))
        {
            total = graphics.MeasureString(text, font, PointF.Empty, new StringFormat()).Width;
        }

        return total;
    }
}

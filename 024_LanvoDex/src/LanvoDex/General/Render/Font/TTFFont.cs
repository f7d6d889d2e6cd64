/*
 * Wraps an embedded PDF font program so glyph outlines can be drawn, backing it with a
 * TrueType/OpenType program, a Type1C program or a loader-built render font, depending on which
 * font file entries the descriptor carries. The constructor picks the backing program. If a
 * TrueType program was loaded and the font dictionary has a ToUnicode entry, it also parses that
 * CMap into a code-to-text map using ParseHexTokens and PadCode. The GetOutline overloads use
 * whichever program exists, and BuildGraphicsPath turns render-font outline segments into a GDI+
 * path scaled to em units. Dispose releases the programs and clears every reference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.Font.TrueTypeFont;
using System.Drawing.Drawing2D;
namespace LanvoDex.General.Render.Font
{
    public class TTFFont : OutlineFont
    {
        /// <summary>
        /// Loaded when FontFile2 resolves to a stream, or when FontFile3 is flagged as OpenType.
        /// Null otherwise, and the GetOutline overloads test for null to switch to type1Program or
        /// renderFont.
        /// </summary>
        internal TrueTypeFont.TrueTypeFont trueTypeProgram;
        /// <summary>
        /// Set only when FontFile3 exists, was not loaded as OpenType, and Type1CFont construction
        /// did not throw.
        /// </summary>
        internal Type1CFont type1Program = null;
        /// <summary>
        /// Holds FontFile2, or FontFile3 when FontFile2 is missing or resolves to PdfNullValue.
        /// Every reader casts it to PdfReference and reads its resolved ContentStream.
        /// </summary>
        internal IStatusHolder fontFileStream;
        /// <summary>
        /// Copied from the TrueType program after loading, so it stays zero whenever no TrueType
        /// program was loaded.
        /// </summary>
        private float unitsPerEm;
        /// <summary>
        /// Becomes false only when neither FontFile2 nor FontFile3 is present.
        /// </summary>
        internal bool hasEmbeddedFont=true;
        private byte[] fontBytes;
        /// <summary>
        /// Filled lazily, either in the constructor when Type1C parsing throws for an OpenType
        /// subtype, or by GetOutline(int, float) the first time a CFF glyph is missing from the
        /// TrueType program. It may stay null.
        /// </summary>
        private Brush2 renderFont;
        internal Brush2 CffFont
        {
            get
            {
                return renderFont;
            }
        }
        /// <summary>
        /// Loads a render font from the raw buffer of the font file stream using the alternate
        /// kind, whatever program was loaded. It matches the TrueType branch of GetRenderTTFont.
        /// </summary>
        internal Brush2 BuildCffRenderFont()
        {
            return XpselneTraHost.GetInstance().GetFontLoader().Load
            (
                Context2.GetAlternateKind(),
                new XpsByteSource(((fontFileStream as PdfReference).ResolvedObject as global::ContentStream).DataStream.GetBuffer())
            );
        }
        /// <summary>
        /// Requires a loaded TrueType program, because the field is dereferenced without a null
        /// check.
        /// </summary>
        internal byte[] GetTrueTypeBytes()
        {
            var ret = trueTypeProgram.GetFontData();

            return ret;
        }

        /// <summary>
        /// The order of checks sets which single backing program this font ends up with: FontFile2
        /// first, then FontFile3 as OpenType, then Type1C, then a render font.
        /// </summary>
        internal TTFFont(string name, IStatusHolder dict, PDFFontDescriptor descriptor) :base(name, dict, descriptor)
        {
            string FontName = descriptor.FontName;
            fontFileStream = descriptor.FontFile2;
            hasEmbeddedFont = true;
            // FontFile2 counts as absent both when the descriptor lacks it and when its reference
            // resolves to a PDF null, and in either case FontFile3 is tried.
            if (fontFileStream == null || (fontFileStream as PdfReference).ResolvedObject is PdfNullValue)
            {
                fontFileStream = descriptor.FontFile3;
                if (fontFileStream == null)
                    hasEmbeddedFont = false;
                else
                {
                    bool openTypeLoaded = false;
                    var pi = (fontFileStream as PdfReference).ResolvedObject as PdfDictionary;
                    // The FontFile3 stream dictionary is checked for a key whose name comes from
                    // PdfNamedAction.DecodeString. Only when that value equals a second decoded
                    // name is the stream loaded as an OpenType TrueType program.
                    if (pi.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString(@"Length3", 16)))
                    {
                        var len3 = pi.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(@"Length3", 16)) as PdfName;
                        if (len3.EncodedValue() == LanvoDex.Actions.PdfNamedAction.DecodeString(@"OpenType", 16))
                        {
                            trueTypeProgram = new TrueTypeFont.TrueTypeFont();
                            trueTypeProgram.isOpenType = true;
                            trueTypeProgram.FontName = this.BaseFont;
                            var fls1 = (descriptor.FontFile3 as PdfReference).ResolvedObject as global::ContentStream;
                            // References in the stream are resolved before its data stream is
                            // handed to the TrueType loader, just as in the FontFile2 branch.
                            fls1.ResolveReferences();
                            trueTypeProgram.LoadFromStream(fls1.DataStream);
                            trueTypeProgram.PixelHeight = 1;
                            unitsPerEm = trueTypeProgram.UnitsPerEm;
                            openTypeLoaded = true;
                        }
                    }
                    // When the OpenType path did not apply, a Type1C program is attempted. If it
                    // throws, a render font is built only when the stream's subtype matches the
                    // decoded name. Otherwise all three backing fields stay null and
                    // GetOutline(int, float) returns null.
                    if (!openTypeLoaded)
                    {
                        try
                        {
                            type1Program = new Type1CFont(name, dict, descriptor);
                        }
                        catch (Exception)
                        {
                            if (pi.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString(@"Subtype", 16)))
                            {
                                var type = pi.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(@"Subtype", 16)) as PdfName;
                                if (type.EncodedValue() == LanvoDex.Actions.PdfNamedAction.DecodeString(@"OpenType", 16))
                                {
                                    this.renderFont = GetRenderTTFont();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //embedded CID (ttf) font
                trueTypeProgram = new TrueTypeFont.TrueTypeFont();

                {
                    trueTypeProgram.FontName = BaseFont;
                    var s = (fontFileStream as PdfReference).ResolvedObject as global::ContentStream;
                    // An empty decoded byte array triggers NotifyChanged before ResolveReferences
                    // and loading.
                    if (s.DataBytes.Length <= 0)
                    {
                        s.NotifyChanged();
                    }
                    s.ResolveReferences();
                    trueTypeProgram.LoadFromStream(s.DataStream);
                    trueTypeProgram.PixelHeight = 1;
                    unitsPerEm = trueTypeProgram.UnitsPerEm;
                }
            }
            // The ToUnicode map is attached only to a TrueType program, so the Type1C and
            // render-font cases keep no such map here.
            var toUnicode = PdfResolver.Resolve(dict, LanvoDex.Actions.PdfNamedAction.DecodeString(@"ToUnicode", 16));
            if (trueTypeProgram != null && toUnicode != null)
            {
                trueTypeProgram.ToUnicode = ToUnicodeMap(dict as PdfDictionary);
            }
        }
        /// <summary>
        /// Truncates to an integer and left-pads its decimal digits with zeros to at least four
        /// characters. For example, 65.7 becomes "65" and then "0065", while 12345 stays "12345".
        /// </summary>
        private string PadCode(double number)
        {
            var tempStr = String.Format(@"{0}", (int)number);
            int i = tempStr.Length;
            while (i < 4)
            {
                tempStr = "0" + tempStr;
                i++;
            }
            return tempStr;
        }
        /// <summary>
        /// Builds a map from source codes to text by scanning the ToUnicode stream as text. It
        /// reads bfchar sections first and then bfrange sections. The first mapping seen for a key
        /// wins, and a missing or non-stream ToUnicode entry gives an empty map.
        /// </summary>
        private Dictionary<string,string> ToUnicodeMap(PdfDictionary dict)
        {
            var base64Map = new Dictionary<string,string>();
            string beginbfrange = @"beginbfrange";
            if (!dict.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString(@"ToUnicode", 6)))
                return base64Map;
            var p = dict.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString(@"ToUnicode", 6));
            global::ContentStream value;
            if (p is PdfReference)
                value = (p as PdfReference).ResolvedObject as global::ContentStream;
            else
                value = p as global::ContentStream;
            if (value == null)
                return base64Map;
            value.ResolveReferences();
            // The CMap bytes are decoded as UTF-8 so section keywords and hex tokens can be found
            // with string searches.
            var toUnicodeCmapsStr = Encoding.UTF8.GetString(value.DataBytes, 0, value.DataBytes.Length);
            bool bfcharB = false,bfrangeB = false;
            int pos1 = toUnicodeCmapsStr.IndexOf(@"beginbfchar");
            int pos2 = toUnicodeCmapsStr.IndexOf(@"endbfchar");
            int offset = pos1;
            int start = pos1, end = pos2;
            // While bfrangeB is false, each pass looks for the next bfchar section after offset.
            // Once none remain, bfcharB turns false and the search moves to bfrange sections.
            // After that only bfrange sections are read, until none is found and the loop breaks.
            while (pos1 >= 0)
            {
                if (!bfrangeB)
                {
                    start = toUnicodeCmapsStr.IndexOf(@"beginbfchar", offset);
                    if (start >= 0)
                    {
                        end = toUnicodeCmapsStr.IndexOf(@"endbfchar", start);
                        offset = end;
                        bfcharB = true;
                    }
                    else
                    {
                        // With no further bfchar section, start and offset are reset to the first
                        // bfchar position, so the bfrange search starts from there.
                        bfcharB = false;
                        start = pos1;
                        offset = pos1;
                        end = pos2;
                    }
                }
                if (!bfcharB)
                {
                    int rangeStart = toUnicodeCmapsStr.IndexOf(beginbfrange, offset);
                    if (rangeStart >= 0)
                    {
                        int rangeEnd = toUnicodeCmapsStr.IndexOf(@"endbfrange", offset + 5);
                        start = rangeStart;
                        end = rangeEnd;
                        offset = end;
                        bfrangeB = true;
                    }
                    else
                    {
                        break;
                    }
                }
                // The section text runs from its begin keyword up to, but not including, its end
                // keyword.
                string sectionStr = toUnicodeCmapsStr.Substring(start, end - start);
                //bfchar
                if (bfcharB)
                {
                    // Each bfchar line yields a source token and a destination token. The source
                    // key keeps its hex text as written, and the destination is converted with
                    // FontNameUtility.HexToUnicode.
                    var bfcharStrLines = sectionStr.Split('\n','\r');
                    foreach (var line in bfcharStrLines)
                    {
                        var vector = ParseHexTokens(line);
                        if (vector.Count > 1)
                        {
                            var unicode = FontNameUtility.HexToUnicode(vector[1]);
                            if (!base64Map.ContainsKey(vector[0]))
                            {
                                base64Map.Add(vector[0], unicode);
                            }
                        }
                    }
                }
                //bfrange
                else
                {
                    var bfrangeStrLines = sectionStr.Split('\n','\r');
                    for (int i = 0; i < bfrangeStrLines.Length; i++ )
                    {
                        var vector = ParseHexTokens(bfrangeStrLines[i]);
                        // Three tokens give a sequential range. Keys are the decimal-padded source
                        // codes. Each value is the destination plus an offset, formatted with a
                        // decoded format string, reparsed as hex and narrowed to a char.
                        if (vector.Count == 3)
                        {
                            double temp = Math.Max(0, long.Parse(vector[0], System.Globalization.NumberStyles.HexNumber));
                            // The source range is clamped to 0 through ushort.MaxValue, so a line
                            // such as <0041> <0042> <0061> produces the keys "0065" and "0066".
                            double temp1 = Math.Min(long.Parse(vector[1], System.Globalization.NumberStyles.HexNumber), ushort.MaxValue);
                            double dest = Convert.ToInt64(vector[2], 16);
                            double step = 0;
                            while (temp <= temp1)
                            {
                                int code = (int)(dest + step);
                                string codeStr = code.ToString(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6));
                                double parsed = long.Parse(codeStr, System.Globalization.NumberStyles.HexNumber);
                                char tempC = (char)(ushort)parsed;
                                if (!base64Map.ContainsKey(PadCode(temp)))
                                {
                                    base64Map.Add(PadCode(temp), tempC.ToString());
                                }
                                temp++;
                                step++;
                            }
                        }
                        else if (vector.Count > 3)
                        {
                            double temp = Math.Max(0, long.Parse(vector[0], System.Globalization.NumberStyles.HexNumber));
                            double temp1 = Math.Min(long.Parse(vector[1], System.Globalization.NumberStyles.HexNumber), ushort.MaxValue);
                            int index = 2;
                            while (temp <= temp1)
                            {
                                if (!base64Map.ContainsKey(PadCode(temp)))
                                {
                                    var unicode = FontNameUtility.HexToUnicode(vector[index]);
                                    base64Map.Add(PadCode(temp), unicode);
                                    index++;
                                    if (index > vector.Count - 1)
                                        break;
                                }
                                temp++;
                            }
                        }
                        else if (vector.Count == 2)
                        {
                            double temp = long.Parse(vector[0], System.Globalization.NumberStyles.HexNumber);
                            double temp1 = long.Parse(vector[1], System.Globalization.NumberStyles.HexNumber);
                            int next = i;
                            next++;
                            while (temp <= temp1)
                            {
                                // The range check only runs between lines, so one long destination
                                // line can assign codes beyond the upper bound.
                                if (next >= bfrangeStrLines.Length)
                                    break;
                                foreach (var strV in ParseHexTokens(bfrangeStrLines[next]))
                                {
                                    char tempC = (char)long.Parse(strV, System.Globalization.NumberStyles.HexNumber);
                                    if (!base64Map.ContainsKey(PadCode(temp)))
                                    {
                                        base64Map.Add(PadCode(temp), tempC.ToString());
                                    }
                                    temp++;
                                }
                                next++;
                            }
                            // The outer index jumps past the consumed destination lines, so they
                            // are not parsed again as range lines.
                            i = next - 1;
                        }
                    }
                }
            }
            return base64Map;
        }
        /// <summary>
        /// Collects the text between each '&lt;' and the first following '&gt;'. After each token
        /// the rest of the line is rescanned. For example, "[&lt;0041&gt; &lt;0061&gt;]" yields
        /// "0041" and "0061", and text outside angle brackets is ignored.
        /// </summary>
        private List<string> ParseHexTokens(string Line)
        {
            var tempList = new List<string>();
            string temp = Line;
            int start = 0;
            int end1 = 0;
            string temp1 = null;
            while (start >= 0)
            {
                start = temp.IndexOf('<');

                end1 = temp.IndexOf('>');

                if (start >= 0)
                {
                    // A '<' with no '>' after it ends the scan, dropping the partial token.
                    if (end1 < 0)
                        break;
                    temp1 = temp.Substring(start + 1, end1 - 1 - start);

                    tempList.Add(temp1);
                    temp = temp.Substring(end1 + 1, temp.Length - 1 - end1);
                }
            }

            return tempList;
        }

        /// <summary>
        /// Always returns null for this char-and-name overload.
        /// </summary>
        protected internal override GraphicsPath GetOutline(char src, string name, float width, TypeEncodingCmap type)
        {
            return null;
        }
        /// <summary>
        /// Maps the glyph name to a Unicode value through AdobeGlyphList and then to a glyph id
        /// through the TrueType cmap. Any exception during the id lookup gives null.
        /// </summary>
        protected internal override GraphicsPath GetOutline(string name, float width, TypeEncodingCmap type)
        {
            char c;
            c = (char)AdobeGlyphList.GetInstance().GetUnicode(name);
            if(trueTypeProgram == null)
            {
                return type1Program.GetOutline(c, width);
            }

            int id = 0;

            try
            {
                id = trueTypeProgram.GetGlyphId(c);
            }
            catch (Exception)
            {
                return null;
            }
            var og = this.trueTypeProgram.GetGlyph(id, width);
            if (og == null)
                return null;
            return og.Outline;
        }
        /// <summary>
        /// Looks up by glyph name. Glyph id 0 returns null instead of the notdef outline.
        /// </summary>
        protected internal override GraphicsPath GetOutline(string name, float width)
        {
            if(trueTypeProgram == null)
                return type1Program.GetOutline(name, width);
            int id = trueTypeProgram.GetGlyphId(name);

            if (id == 0)
                return null;
            
            return trueTypeProgram.GetGlyph(id, width).Outline;
        }

        /// <summary>
        /// Here idx is a glyph index or CID. The lookup falls back from the TrueType program to the
        /// Type1C program to the render font, and returns null when none exists.
        /// </summary>
        protected internal GraphicsPath GetOutline(int idx, float width)
        {
            OutlineGlyph pds = null;
            GraphicsPath gp = null;
            string name = null;
            if (trueTypeProgram == null)
            {
                if (type1Program == null)
                {
                    if (renderFont == null)
                    {
                        return null;
                    }
                    var key = renderFont.Normalize(new CodePoint(idx)).GetGlyph().GetOutline();
                    return BuildGraphicsPath(key, (float)(renderFont as FontInstance).Context().UnitsPerEm());
                }
                // A CID-keyed Type1C program treats idx as a CID and ignores width.
                if (type1Program.IsCidFont)
                {
                    return type1Program.GetOutlineByCid(idx);
                }
                // For a non-CID Type1C program, the outline by glyph index is preferred. When it
                // has no points, the lookup falls back to the glyph name from FontSupport.GetName.
                name = FontSupport.GetName(idx);
                var type1f = type1Program.GetGlyphOutline(idx, "", width);
                if (type1f.PointCount > 0)
                {
                    return type1Program.GetGlyphOutline(idx, "", width);
                }
                else
                    return type1Program.GetOutline(name, width);
            }

            // Glyph 0 is returned only when width lies strictly between 0 and 1, and null is
            // returned for every other width.
            if (idx == 0)
            {
                if (!(width < 1f) || !(width > 0f))
                {
                    return null;
                }
            }

            pds = trueTypeProgram.GetGlyph(idx, width);
            // A CFF-flavoured program can return no glyph. In that case the primary font of the
            // composite render font is loaded once and cached in renderFont, and its segments are
            // scaled by the TrueType units per em.
            if (pds == null && trueTypeProgram.isCFF)
            {
                if (renderFont == null)
                {
                    renderFont = (GetRenderTTFont() as CompositeRenderFont).GetPrimaryFont();
                }
                var key = renderFont.Normalize(new CodePoint(idx)).GetGlyph().GetOutline();
                return BuildGraphicsPath(key, trueTypeProgram.UnitsPerEm);
            }

            // Copies the TrueType hinting flag onto this font, but only ever sets it to true.
            if (trueTypeProgram.Has_Instructions)
            {
                this.Has_Instructions = true;
            }

            if (pds != null)
            {
                gp = pds.Outline;
            }
            return gp;
        }

        /// <summary>
        /// Tracks a current point across the segments. A move sets the current point, a line or
        /// cubic curve starts from it, and an ArcElement adds a closing line and then ends the
        /// figure. Coordinates are divided by unitsPerEm and y is negated, so with 1000 units,
        /// (500, 700) becomes (0.5, -0.7). This flips font y-up space into GDI+ y-down space.
        /// </summary>
        internal GraphicsPath BuildGraphicsPath(OutlineSegments outlines, float unitsPerEm)
        {
            GraphicsPath gp = new GraphicsPath();
            //Check empty
            if (outlines == null || outlines.Count <= 0)
            {
                // Null or empty input gives an empty path rather than null.
                return gp;
            }
            PointF p1 = PointF.Empty;
            System.Collections.IEnumerator iterator = outlines.GetEnumerator();
            try
            {
                while (iterator.MoveNext())
                {
                    Element5 element = (Element5) iterator.Current;

                    if (element is CommandA) {
                        CommandA m = element as CommandA;
                        p1 = new PointF((float)m.GetX()/unitsPerEm, -(float)m.GetY()/unitsPerEm);
                    }
                    else if (element is Cell) {
                        Cell p = element as Cell;
                        gp.AddLine(p1.X, p1.Y, (float) p.GetX()/unitsPerEm, -(float) p.GetY()/unitsPerEm);
                        p1 = new PointF((float)p.GetX()/unitsPerEm, -(float) p.GetY()/unitsPerEm);
                    }
                    else if (element is CommandC) {
                        CommandC b = element as CommandC;
                        gp.AddBezier(p1.X,p1.Y,(float) b.GetControlX1()/unitsPerEm, -(float) b.GetControlY1()/unitsPerEm, (float) b.GetControlX2()/unitsPerEm, -(float) b.GetControlY2()/unitsPerEm, (float) b.GetEndX()/unitsPerEm, -(float) b.GetY()/unitsPerEm);
                        p1 = new PointF((float) b.GetEndX()/unitsPerEm, -(float) b.GetY()/unitsPerEm);
                    }
                    else if (element is ArcElement) {
                        ArcElement b = element as ArcElement;
                        gp.AddLine(p1.X, p1.Y, (float)b.GetX()/unitsPerEm, -(float)b.GetY()/unitsPerEm);
                        p1 = new PointF((float)b.GetX()/unitsPerEm, -(float)b.GetY()/unitsPerEm);
                        gp.CloseFigure();
                    }
                }
            }
            finally
            {
                // The enumerator is disposed only when it implements IDisposable, as a foreach
                // loop would do.
                IDisposable disposable = iterator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            return gp;
        }
        /// <summary>
        /// Glyph id 0 gives an empty path here, unlike the name overload, which returns null. An
        /// exception while building the glyph gives null.
        /// </summary>
        protected internal override GraphicsPath GetOutline(char src, float width)
        {
            int id;
            if(trueTypeProgram == null)
                return type1Program.GetOutline(src, width);
            id = trueTypeProgram.GetGlyphId(src);
            if (id == 0)
                return new GraphicsPath();

            try
            {
                return trueTypeProgram.GetGlyph(id, width).Outline;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Returns glyph 0 when no TrueType program is loaded.
        /// </summary>
        internal int MapCharToGlyphId(char A_0)
        {
            if (this.trueTypeProgram != null)
            {
                int gid = this.trueTypeProgram.GetGlyphIdFromCode(A_0);
                return gid;
            }
            return 0;
        }
        /// <summary>
        /// With no TrueType program, the stream is loaded with Context2.GetKind(), and with one,
        /// with the alternate kind. The result is null only when there is no font file stream.
        /// </summary>
        internal override Brush2 GetRenderTTFont()
        {
            if (trueTypeProgram == null)
            {
                if (fontFileStream == null)
                {
                    return null;
                }
                return XpselneTraHost.GetInstance().GetFontLoader().Load
                (
                    Context2.GetKind(),
                    new XpsByteSource(((fontFileStream as PdfReference).ResolvedObject as global::ContentStream).DataStream.GetBuffer())
                );
            }
            else
            {
                return XpselneTraHost.GetInstance().GetFontLoader().Load
                (
                    Context2.GetAlternateKind(),
                    new XpsByteSource(((fontFileStream as PdfReference).ResolvedObject as global::ContentStream).DataStream.GetBuffer())
                );
            }

        }
        /// <summary>
        /// After the base cleanup, each program is disposed once and the field is nulled, so a
        /// repeated Dispose skips them.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (trueTypeProgram != null)
            {
                trueTypeProgram.Dispose();
                trueTypeProgram = null;
            }

            if (type1Program != null)
            {
                type1Program.Dispose();
                type1Program = null;
            }
            fontFileStream = null;
            renderFont = null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// One of the standard (base 14) Type 1 fonts: Helvetica, Courier, Times, Symbol, ZapfDingbats
    /// (written from its callers: new PdfFont(PdfFontFamily, size[, style]), new PdfFont(prototype,
    /// size[, style]), PdfCanvas.EncodeText). The font is not embedded; its widths are measured once per
    /// family and style on the metric-compatible system face.
    /// </summary>
    public class PdfFont : PdfFontBase
    {
        private static readonly Dictionary<string, int[]> widthCache = new Dictionary<string, int[]>();
        private static readonly Encoding ansiEncoding = Encoding.GetEncoding(1252);

        private PdfFontFamily fontFamily;

        public PdfFont(PdfFontFamily fontFamily, float size)
            : this(fontFamily, size, PdfFontStyle.Regular)
        {
        }

        public PdfFont(PdfFontFamily fontFamily, float size, PdfFontStyle style)
            : base(size, style)
        {
            this.fontFamily = fontFamily;
            Initialize();
        }

        public PdfFont(PdfFont prototype, float size)
            : this(prototype.FontFamily, size, prototype.Style)
        {
        }

        public PdfFont(PdfFont prototype, float size, PdfFontStyle style)
            : this(prototype.FontFamily, size, style)
        {
        }

        public PdfFontFamily FontFamily
        {
            get { return fontFamily; }
        }

        /// <summary>
        /// Puts the text into the font's single-byte encoding (WinAnsi): each character becomes the
        /// code it has in that encoding.
        /// </summary>
        internal static string ᜀ(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            byte[] bytes = ansiEncoding.GetBytes(text);
            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                chars[i] = (char)bytes[i];
            }
            return new string(chars);
        }

        internal static string CodeString(string text)
        {
            return ᜀ(text);
        }

        protected internal override float GetCharWidth(char charCode, PdfStringFormat format)
        {
            float width = GetCharWidthInternal(charCode);
            float size = Metrics.GetScaledFontSize(format);
            return width * CharSizeMultiplier * size;
        }

        protected internal override float GetLineWidth(string line, PdfStringFormat format)
        {
            if (line == null)
            {
                throw new ArgumentNullException("line");
            }
            float width = 0f;
            foreach (char c in line)
            {
                width += GetCharWidthInternal(c);
            }
            width = width * CharSizeMultiplier * Metrics.GetScaledFontSize(format);
            return ApplyFormatSettings(line, format, width);
        }

        internal override bool EqualsToFont(PdfFontBase font)
        {
            PdfFont standard = font as PdfFont;
            return standard != null && standard.FontFamily == fontFamily
                && ((standard.Style & ~(PdfFontStyle.Underline | PdfFontStyle.Strikeout))
                    == (Style & ~(PdfFontStyle.Underline | PdfFontStyle.Strikeout)));
        }

        private float GetCharWidthInternal(char charCode)
        {
            int code = charCode;
            if (code > 255)
            {
                code = ᜀ(charCode.ToString())[0];
            }
            IntSequence widths = Metrics.GetWidths();
            int index = code - 32;
            if (widths == null || index < 0 || index >= widths.Length)
            {
                index = 0;
            }
            return widths == null ? 0f : widths[index];
        }

        private void Initialize()
        {
            TextRunMetrics metrics = new TextRunMetrics();
            metrics.FontSize = Size;
            metrics.FontFamily = fontFamily.ToString();
            metrics.DisplayText = GetBaseFontName();
            metrics.SubScriptDivisor = 1.52f;
            metrics.SuperScriptDivisor = 1.52f;
            switch (fontFamily)
            {
                case PdfFontFamily.Courier:
                    metrics.Ascent = 629f;
                    metrics.Descent = -157f;
                    break;
                case PdfFontFamily.TimesRoman:
                    metrics.Ascent = 683f;
                    metrics.Descent = -217f;
                    break;
                case PdfFontFamily.Symbol:
                    metrics.Ascent = 1010f;
                    metrics.Descent = -293f;
                    break;
                case PdfFontFamily.ZapfDingbats:
                    metrics.Ascent = 820f;
                    metrics.Descent = -143f;
                    break;
                default:
                    metrics.Ascent = 718f;
                    metrics.Descent = -207f;
                    break;
            }
            metrics.Width = metrics.Ascent - metrics.Descent;
            metrics.SetWidths(new IntArraySequence(GetWidthTable()));
            Metrics = metrics;

            PdfDictionary dictionary = new PdfDictionary();
            dictionary.SetName("Type", "Font");
            dictionary.SetName("Subtype", "Type1");
            dictionary.SetName("BaseFont", metrics.DisplayText);
            if (fontFamily != PdfFontFamily.Symbol && fontFamily != PdfFontFamily.ZapfDingbats)
            {
                dictionary.SetName("Encoding", "WinAnsiEncoding");
            }
            FontInternal = dictionary;
        }

        private string GetBaseFontName()
        {
            bool bold = (Style & PdfFontStyle.Bold) != 0;
            bool italic = (Style & PdfFontStyle.Italic) != 0;
            switch (fontFamily)
            {
                case PdfFontFamily.Courier:
                    return "Courier" + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : string.Empty);
                case PdfFontFamily.TimesRoman:
                    return bold && italic ? "Times-BoldItalic" : bold ? "Times-Bold" : italic ? "Times-Italic" : "Times-Roman";
                case PdfFontFamily.Symbol:
                    return "Symbol";
                case PdfFontFamily.ZapfDingbats:
                    return "ZapfDingbats";
                default:
                    return "Helvetica" + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : string.Empty);
            }
        }

        /// <summary>
        /// The advance widths (thousandths of the size) of the codes 32..255, measured on the system
        /// face that has the same metrics as the standard font.
        /// </summary>
        private int[] GetWidthTable()
        {
            string key = GetBaseFontName();
            lock (widthCache)
            {
                int[] widths;
                if (widthCache.TryGetValue(key, out widths))
                {
                    return widths;
                }
                widths = new int[224];
                if (fontFamily == PdfFontFamily.Courier)
                {
                    for (int i = 0; i < widths.Length; i++)
                    {
                        widths[i] = 600;
                    }
                }
                else
                {
                    MeasureWidths(widths);
                }
                widthCache[key] = widths;
                return widths;
            }
        }

        private void MeasureWidths(int[] widths)
        {
            string face;
            switch (fontFamily)
            {
                case PdfFontFamily.TimesRoman:
                    face = "Times New Roman";
                    break;
                case PdfFontFamily.Symbol:
                    face = "Symbol";
                    break;
                case PdfFontFamily.ZapfDingbats:
                    face = "ZapfDingbats";
                    break;
                default:
                    face = "Arial";
                    break;
            }
            FontStyle style = FontStyle.Regular;
            if ((Style & PdfFontStyle.Bold) != 0)
            {
                style |= FontStyle.Bold;
            }
            if ((Style & PdfFontStyle.Italic) != 0)
            {
                style |= FontStyle.Italic;
            }
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (Font font = new Font(face, 1000f, style, GraphicsUnit.Pixel))
            using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
            {
                graphics.PageUnit = GraphicsUnit.Pixel;
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                for (int i = 0; i < widths.Length; i++)
                {
                    string s = ansiEncoding.GetString(new byte[] { (byte)(i + 32) });
                    widths[i] = (int)Math.Round(graphics.MeasureString(s, font, PointF.Empty, format).Width);
                }
            }
        }
    }
}

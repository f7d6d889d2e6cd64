using System;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// One of the standard CJK fonts the viewer supplies (not embedded): a Type0 font with the
    /// family's Unicode (UCS-2) CMap over a CIDFontType0 descendant. Widths: half width (500) for the
    /// codes 1..127, full width (1000) for the rest, as the CJK metrics of the library give them.
    /// Written from its callers (new PdfCjkStandardFont(family, size[, style]), (prototype, size[, style])).
    /// </summary>
    public class PdfCjkStandardFont : PdfFontBase
    {
        private readonly PdfCjkFontFamily fontFamily;

        public PdfCjkStandardFont(PdfCjkFontFamily fontFamily, float size)
            : this(fontFamily, size, PdfFontStyle.Regular)
        {
        }

        public PdfCjkStandardFont(PdfCjkFontFamily fontFamily, float size, PdfFontStyle style)
            : base(size, style)
        {
            this.fontFamily = fontFamily;
            Initialize();
        }

        public PdfCjkStandardFont(PdfCjkStandardFont prototype, float size)
            : this(prototype.FontFamily, size, prototype.Style)
        {
        }

        public PdfCjkStandardFont(PdfCjkStandardFont prototype, float size, PdfFontStyle style)
            : this(prototype.FontFamily, size, style)
        {
        }

        public PdfCjkFontFamily FontFamily
        {
            get { return fontFamily; }
        }

        protected internal override float GetCharWidth(char charCode, PdfStringFormat format)
        {
            return GetCharWidthInternal(charCode) * CharSizeMultiplier * Metrics.GetScaledFontSize(format);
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
            PdfCjkStandardFont cjk = font as PdfCjkStandardFont;
            return cjk != null && cjk.FontFamily == fontFamily
                && ((cjk.Style & (PdfFontStyle.Bold | PdfFontStyle.Italic)) == (Style & (PdfFontStyle.Bold | PdfFontStyle.Italic)));
        }

        private static int GetCharWidthInternal(char charCode)
        {
            return charCode >= 1 && charCode <= 127 ? 500 : 1000;
        }

        private void Initialize()
        {
            TextRunMetrics metrics = new TextRunMetrics();
            metrics.Ascent = 931f;
            metrics.Descent = -225f;
            metrics.Width = metrics.Ascent - metrics.Descent;
            metrics.FontSize = Size;
            metrics.FontFamily = fontFamily.ToString();
            metrics.DisplayText = GetBaseFontName();
            metrics.SubScriptDivisor = 1.52f;
            metrics.SuperScriptDivisor = 1.52f;
            Metrics = metrics;

            string registryOrdering;
            int supplement;
            string encoding;
            switch (fontFamily)
            {
                case PdfCjkFontFamily.HeiseiKakuGothicW5:
                case PdfCjkFontFamily.HeiseiMinchoW3:
                    registryOrdering = "Japan1";
                    supplement = 2;
                    encoding = "UniJIS-UCS2-H";
                    break;
                case PdfCjkFontFamily.HanyangSystemsGothicMedium:
                case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                    registryOrdering = "Korea1";
                    supplement = 1;
                    encoding = "UniKS-UCS2-H";
                    break;
                case PdfCjkFontFamily.MonotypeHeiMedium:
                case PdfCjkFontFamily.MonotypeSungLight:
                    registryOrdering = "CNS1";
                    supplement = 0;
                    encoding = "UniCNS-UCS2-H";
                    break;
                default:
                    registryOrdering = "GB1";
                    supplement = 2;
                    encoding = "UniGB-UCS2-H";
                    break;
            }

            PdfDictionary systemInfo = new PdfDictionary();
            systemInfo.SetProperty("Registry", new PdfString("Adobe"));
            systemInfo.SetProperty("Ordering", new PdfString(registryOrdering));
            systemInfo.SetNumber("Supplement", supplement);

            int flags = 4 | ((Style & PdfFontStyle.Italic) != 0 ? 64 : 0);
            PdfDictionary descriptor = new PdfDictionary();
            descriptor.SetName("Type", "FontDescriptor");
            descriptor.SetName("FontName", metrics.DisplayText);
            descriptor.SetNumber("Flags", flags);
            descriptor.SetProperty("FontBBox", new PdfArray(new int[] { -160, -250, 1175, 1137 }));
            descriptor.SetNumber("ItalicAngle", (Style & PdfFontStyle.Italic) != 0 ? -11 : 0);
            descriptor.SetNumber("Ascent", (int)metrics.Ascent);
            descriptor.SetNumber("Descent", (int)metrics.Descent);
            descriptor.SetNumber("CapHeight", 709);
            descriptor.SetNumber("StemV", (Style & PdfFontStyle.Bold) != 0 ? 165 : 93);

            PdfArray widths = new PdfArray();
            widths.Add(new PdfNumber(1));
            widths.Add(new PdfNumber(127));
            widths.Add(new PdfNumber(500));

            PdfDictionary descendant = new PdfDictionary();
            descendant.SetName("Type", "Font");
            descendant.SetName("Subtype", "CIDFontType0");
            descendant.SetName("BaseFont", metrics.DisplayText);
            descendant.SetProperty("CIDSystemInfo", systemInfo);
            descendant.SetProperty("FontDescriptor", new PdfReferenceHolder(descriptor));
            descendant.SetNumber("DW", 1000);
            descendant.SetProperty("W", widths);

            PdfArray descendants = new PdfArray();
            descendants.Add(new PdfReferenceHolder(descendant));

            PdfDictionary dictionary = new PdfDictionary();
            dictionary.SetName("Type", "Font");
            dictionary.SetName("Subtype", "Type0");
            dictionary.SetName("BaseFont", metrics.DisplayText + "-" + encoding);
            dictionary.SetName("Encoding", encoding);
            dictionary.SetProperty("DescendantFonts", descendants);
            FontInternal = dictionary;
        }

        private string GetBaseFontName()
        {
            string name;
            switch (fontFamily)
            {
                case PdfCjkFontFamily.HeiseiKakuGothicW5:
                    name = "HeiseiKakuGo-W5";
                    break;
                case PdfCjkFontFamily.HeiseiMinchoW3:
                    name = "HeiseiMin-W3";
                    break;
                case PdfCjkFontFamily.HanyangSystemsGothicMedium:
                    name = "HYGoThic-Medium";
                    break;
                case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                    name = "HYSMyeongJo-Medium";
                    break;
                case PdfCjkFontFamily.MonotypeHeiMedium:
                    name = "MHei-Medium";
                    break;
                case PdfCjkFontFamily.MonotypeSungLight:
                    name = "MSung-Light";
                    break;
                default:
                    name = "STSong-Light";
                    break;
            }
            bool bold = (Style & PdfFontStyle.Bold) != 0;
            bool italic = (Style & PdfFontStyle.Italic) != 0;
            if (bold && italic)
            {
                name += ",BoldItalic";
            }
            else if (bold)
            {
                name += ",Bold";
            }
            else if (italic)
            {
                name += ",Italic";
            }
            return name;
        }
    }
}

/*
 * CjkFontFactory fills itself, as a PDF dictionary, with the entries for a CJK font. The
 * constructor makes seven jrl calls: two fixed names, a name from pdfFont.wyo, a number from the
 * font's wyz() object, another value from that object, the result of spr1508.zbz, and a nested
 * dictionary from getDictionary. getDictionary adds one fixed string and then, by font family, a
 * second string and a number. That number is 2 for the two Heisei families and SinoType Song
 * Light, 1 for the two Hanyang families, and 0 for the two Monotype families. Any other family
 * throws ArgumentException.
 */
using System;
using LanvoDex.General.Render.Decode.Jpeg;
using LanvoDex.Graphics;
using LanvoDex.Actions;

internal class CjkFontFactory: PdfDictionary
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CjkFontFactory"/> class.
        /// </summary>
        /// <param name="family">The family.</param>
        /// <param name="style">The style.</param>
        /// <param name="pdfFont">The font.</param>
        public CjkFontFactory(PdfCjkFontFamily family, PdfFontStyle style, spr1165 pdfFont)
        {
            this.jrl("gs", new PdfName("gs"));
            this.jrl("gs", new PdfName("gs"));
            this.jrl("gs", new PdfName(pdfFont.wyo));
            // Because of the "as" cast, a wyz() result that is not an spr1796 becomes null and the
            // wzf() call throws.
            this.jrl("gs", new PdfNumber((pdfFont.wyz() as spr1796).wzf()));
            this.jrl("gs", pdfFont.wyz().__n2c624232cdd221771294dfbb());
            this.jrl("gs", spr1508.zbz(family, style, pdfFont));
            // This call runs last, so for an unsupported family the six earlier calls have already
            // run before the constructor throws.
            this.jrl("gs", getDictionary(family));
        }

        /// <summary>
        /// Creates the encoding dictionary for the font family.
        /// </summary>
        /// <param name="fontFamily">The font family.</param>
        /// <returns>The encoding dictionary.</returns>
        private PdfDictionary getDictionary(PdfCjkFontFamily fontFamily)
        {
            PdfDictionary dictionary = new PdfDictionary();
            dictionary.jrl("gs", new PdfStringObject("gs"));
            // Families that share a case get identical entries, such as both Monotype families
            // getting the number 0.
            switch (fontFamily)
            {
                case PdfCjkFontFamily.HeiseiMinchoW3:
                case PdfCjkFontFamily.HeiseiKakuGothicW5:
                    dictionary.jrl("gs", new PdfStringObject("gs"));
                    dictionary.jrl("gs", new PdfNumber(2));
                break;

                case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                case PdfCjkFontFamily.HanyangSystemsGothicMedium:
                    dictionary.jrl("gs", new PdfStringObject("gs"));
                    dictionary.jrl("gs", new PdfNumber(1));
                break;

                case PdfCjkFontFamily.SinoTypeSongLight:
                    dictionary.jrl("gs", new PdfStringObject("gs"));
                    dictionary.jrl("gs", new PdfNumber(2));
                break;

                case PdfCjkFontFamily.MonotypeHeiMedium:
                case PdfCjkFontFamily.MonotypeSungLight:
                    dictionary.jrl("gs", new PdfStringObject("gs"));
                    dictionary.jrl("gs", new PdfNumber(0));
                break;

                default:
                    // The message ends with the family name from ToString, so the error shows
                    // which family was rejected.
                    throw new ArgumentException("gs" + fontFamily.ToString(), "gs");
            }
            return dictionary;
        }

    }

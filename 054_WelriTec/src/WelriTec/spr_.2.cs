/*
 * Builds font objects for text rendering from character formatting, with a chain of overloads that
 * starts at a text range and ends with a font. The text-range overloads reject null, fill in the
 * range's own character format and a bounds rectangle, and pass false on to a four-argument
 * overload. The category overload reads name, size, style and name variants from the format, then
 * adjusts style and name before the final font is built. The string-based method derives bold or
 * italic from markers inside the font name.
 */
using System;
using System.Drawing;
using System.Text;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

using WelriTec;
    internal partial class spr᪼ : RendererBase,IDisposable
    {
        private Font ᜂ(string fontName, float size, FontStyle style, 
            CharacterFormat format)
        {
            Font _font = null;

            // Lowercasing is only for matching; the original casing of fontName is kept for the
            // substrings and for CreateFont.
            string name = fontName.ToLower();

            if (name == BookmarkStart.b("ڥ", 9))
            {
                return CreateFont(BookmarkStart.b("ڥ", 9), size, style, format);
            }

            if (name == BookmarkStart.b("", 9))
            {
                return CreateFont(BookmarkStart.b("", 9), size, style, format);
            }

            // When the marker is present, Bold is added, and the family name is the text before
            // the marker, trimmed, with at most one punctuation character removed from each end.
            // Example: "(Arial," becomes "(Arial" and then "Arial".
            if (name.Contains(BookmarkStart.b("ڥ", 9)))
            {
                style |= FontStyle.Bold;
                string b = fontName.Substring(0, name.IndexOf(BookmarkStart.b("ڟ", 9))).Trim();
                if (b.Length > 0 && char.IsPunctuation(b[b.Length - 1]))
                {
                    b = b.Substring(0, b.Length - 1);
                }
                if (b.Length > 0 && char.IsPunctuation(b[0]))
                {
                    b = b.Substring(1, b.Length - 1);
                }
                return ResolveFont(b, fontName, size, style);
            }

            // Same handling as the bold branch, but Italic is added.
            if (name.Contains(BookmarkStart.b("", 9)))
            {
                style |= FontStyle.Italic;
                string c = fontName.Substring(0, name.IndexOf(BookmarkStart.b("", 9))).Trim();
                if (c.Length > 0 && char.IsPunctuation(c[c.Length - 1]))
                {
                    c = c.Substring(0, c.Length - 1);
                }
                if (c.Length > 0 && char.IsPunctuation(c[0]))
                {
                    c = c.Substring(1, c.Length - 1);
                }
                return ResolveFont(c, fontName, size, style);
            }

            // An empty name falls back to a fixed default name instead of being passed to
            // CreateFont.
            if (!string.IsNullOrEmpty(fontName))
            {
                _font = CreateFont(fontName, size, style, format);
            }
            else
            {
                _font = CreateFont(BookmarkStart.b("", 9), size, style, format);
            }

            // Passed by ref, so this call may replace the font just created before it is returned.
            ᜀ(format, fontName, ref _font);
            return _font;
        }

        /// <summary>
        /// Uses the Ascii category, so the hint-based font name below is kept.
        /// </summary>
        internal __ndf9c5f253ebabc29df565b46 ᜂ(CharacterFormat format)
        {
            return ᜀ(format, CharacterCategory.Ascii);
        }
        internal __ndf9c5f253ebabc29df565b46 ᜀ(CharacterFormat format, CharacterCategory category)
        {
            __ndf9c5f253ebabc29df565b46 _rect;
            lq obFormat = ((sprឌ)format).Format as lq;
            RectangleF _boundRect = new RectangleF();

            float _size;

            // This first font only supplies the starting style and feeds the size calculation; the
            // returned font is rebuilt at the end with the chosen name.
            _rect = ᜀ(obFormat.GetFontName(), obFormat.GetFontSize(), obFormat.GetFontStyle());
            FontStyle style = _rect.ᜂ();
            FontTypeHint _hint = obFormat.GetFontTypeHint();

            string _text = ᜀ(obFormat, _hint);

            // Ascii keeps the hint-based name. Other switches to the non-far-east name only when
            // IdctHint is off.
            switch (category)
            {
                case CharacterCategory.FarEast:
                    _text = obFormat.GetFontNameFarEast();
                    break;
                case CharacterCategory.ComplexScript:
                    _text = obFormat.GetFontNameBidi();
                    break;
                case CharacterCategory.Other:
                    if (!format.IdctHint)
                    {
                        _text = obFormat.GetFontNameNonFarEast();
                    }
                    break;
            }

            // The size depends on the sub/superscript setting, and the bounds rectangle is filled
            // by reference.
            _size = ᜀ(obFormat.GetSubSuperScript(), _rect, ref _boundRect);

            // Underline is added only when all five conditions hold, including the absence of key
            // 140 on the format.
            if (format.CharStyleName != null
                && format.CharStyleName.ToLower().Equals(BookmarkStart.b("", 16))
                && format.UnderlineStyle == UnderlineStyle.Single
                && (cao == null || !ᜄ(cao))
                && !format.HasKey(140))
            {
                style |= FontStyle.Underline;
            }

            // For numbered list text, the list level's underline setting overrides the run's, and
            // can also remove underline added above.
            if (car && can != null && can.ListFormat.ListType == ListType.Numbered
                && can.ListFormat.CurrentListLevel != null)
            {
                if (can.ListFormat.CurrentListLevel.CharacterFormat.Font.Underline)
                {
                    style |= FontStyle.Underline;
                }
                else
                {
                    style &= ~FontStyle.Underline;
                }
            }

            // In bidi text, this replaces whatever name the category switch picked.
            if (format.Bidi && !string.IsNullOrEmpty(obFormat.GetFontNameBidi()) && obFormat.GetFontName() != format.FontNameBidi)
            {
                _text = obFormat.GetFontNameBidi();
            }

            _rect = ᜁ(_text, _size, style, format);

            // A far-east font is replaced only when the substitute lookup returns a font;
            // otherwise the built font stays.
            if (category == CharacterCategory.FarEast && !ᜀ(_rect))
            {
                __ndf9c5f253ebabc29df565b46 farEastFont = ᜀ(format, _rect);
                if (farEastFont != null)
                {
                    _rect = farEastFont;
                }
            }

            return _rect;
        }
        internal __ndf9c5f253ebabc29df565b46 ᜂ(TextRange textRange)
        {
            if (textRange == null)
            {
                throw new NullReferenceException(BookmarkStart.b("ڧ", 18));
            }

            // The bounds filled by the callee are discarded here.
            RectangleF _r = new RectangleF();
            return ᜀ(textRange, ref _r);
        }

        internal __ndf9c5f253ebabc29df565b46 ᜀ(TextRange textRange, ref RectangleF bounds)
        {
            if (textRange == null)
            {
                throw new NullReferenceException(BookmarkStart.b("", 0));
            }
            // Uses the range's own character format.
            return ᜂ(textRange, textRange.CharacterFormat,ref bounds);
        }

        /// <summary>
        /// Callers that need a different format than the range's own pass it here; the flag sent on
        /// is always false.
        /// </summary>
        internal __ndf9c5f253ebabc29df565b46 ᜂ(TextRange textRange, CharacterFormat format, ref RectangleF bounds)
        {
            return ᜀ(textRange, format, ref bounds, false);
        }
    }


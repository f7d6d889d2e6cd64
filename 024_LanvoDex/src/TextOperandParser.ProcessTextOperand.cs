/*
 * Turns the operand of a text-showing operator into a character string, and measures and draws
 * glyph runs. ProcessTextOperand handles three operand forms: a parenthesised literal, a hex
 * string in angle brackets, and a bracketed array that mixes strings with numeric adjustments. For
 * arrays, any pending text is sent through operatorHandler before a numeric adjustment is applied,
 * and the number becomes a shift of the text position or of a Type3 font matrix. DrawGlyphs
 * renders a run with GDI+ and adds its measured width to the shared yOffset, which GetYOffset and
 * SetYOffset expose. When the loaded flag is set, decoded text is also copied into DefaultFontName
 * and DefaultFontStyle.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Render.Font;
using LanvoDex.Actions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class TextOperandParser
{
    #region private members


    /// <summary>
    /// Widths in glyphWidths are in thousandths of the font size, so a width of 500 at size 12
    /// gives 500*12/1000 = 6. A space missing from the table uses the '\x0001' entry if there is
    /// one. Otherwise the single character is measured with the given Font.
    /// </summary>
    private float MeasureGlyph(GraphicsRenderer renderer, StyledText textState, Font font, char glyph)
    {
        string _charName = glyph.ToString();
        float _charWidth = 0f;

        if (textState.GetFontParser().glyphWidths != null)
        {
            if (textState.GetFontParser().glyphWidths.ContainsKey(glyph))
            {
                _charWidth = (textState.GetFontParser().glyphWidths[glyph] * renderer.GetCurrentFontSize() / 1000f);
            }
            else if (glyph == ' ' && textState.GetFontParser().glyphWidths.ContainsKey('\x0001'))
            {
                _charWidth = (textState.GetFontParser().glyphWidths['\x0001'] * renderer.GetCurrentFontSize() / 1000f);
            }
            else
            {
                _charWidth = textState.MeasureText(font, _charName);
            }
        }
        else
        {
            _charWidth = textState.MeasureText(font, _charName);
        }

        return _charWidth;
    }

    /// <summary>
    /// Returns false without drawing unless the font reports instructions, or is a Type0 font whose
    /// first descendant is a CIDFontType2 backed by a CFF TrueType font.
    /// </summary>
    private bool DrawGlyphs(IList<PDFGlyph> glyphs, System.Drawing.Drawing2D.GraphicsState state, StyledText textState, GraphicsRenderer renderer, PointF location, Graphics graphics)
    {

        bool _success = false;
        string _chars = "";

        float _charWidth;
        float scale_factor_for_hor = 1;
        Font _font = null;
        System.Drawing.Drawing2D.GraphicsState _oldState = null;

        if (FontViewer.Has_Instructions)
        {
            _success = true;
        }
        else
        {
            if (FontViewer is Type0Font)
            {
                PDFFontViewer pdFF = (FontViewer as Type0Font).GetDescendantFont(0);
                if (pdFF is CIDFontType2)
                {
                    CIDFontType2 cf = pdFF as CIDFontType2;
                    if (cf.trueTypeFont != null)
                    {
                        if (cf.trueTypeFont.isCFF)
                        {
                            _success = true;
                        }
                    }
                }
            }
        }

        if (!_success)
            return _success;

        // Joins every glyph's Char into one run, so the run is measured and drawn with a single
        // call.
        foreach (PDFGlyph glyph in glyphs)
        {
            _chars += glyph.Char;
        }

        // Restoring the caller's state discards any transforms made since it was saved. The new
        // Save pairs with the Restore at the end, so the scale applied below does not outlive this
        // call.
        graphics.Restore(state);
        _oldState = graphics.Save();
        _font = null;
        Brush _brush = new System.Drawing.Pen(textState.GetColor()).Brush;

        // A parser that is already ready returns a font for the current size through FindFont.
        // Otherwise LoadFont builds one, passing the loaded flag.
        _font = textState.GetFontParser().IsReady
            ? textState.GetFontParser().FindFont(renderer.GetCurrentFontSize())
            : textState.GetFontParser().LoadFont(renderer.GetCurrentFontSize(), this.GetIsLoaded());
        _charWidth = textState.MeasureText(_font, _chars);

        // Base font names ending in "MT" are drawn unscaled, with Y moved by the yOffset plus the
        // text size.
        if (FontViewer != null && FontViewer.BaseFont != null && FontViewer.BaseFont.EndsWith("MT"))
        {
            graphics.DrawString(_chars, _font, _brush, location.X, location.Y + GetYOffset() + textState.GetSize());
        }
        else
        {
            // Fonts without instructions shrink by a fixed 2.5 percent. With instructions, the
            // ratio of MeasureStringWidth to the GDI+ width is used only when it lies between one
            // half and one. For example, 90 against 100 gives 0.9, while 40 against 100 leaves the
            // factor at 1.
            if (!FontViewer.Has_Instructions)
            {
                scale_factor_for_hor *= 0.975f;
            }
            else
            {
                double _measuredWidth = MeasureStringWidth(textState.GetText(), textState.GetSize(), 1f);
                if (_measuredWidth < _charWidth && _measuredWidth > _charWidth / 2f)
                {
                    scale_factor_for_hor = (float)(_measuredWidth / _charWidth);
                }
            }

            // ScaleTransform scales both axes and also the location passed to DrawString, so the
            // drawing position shrinks by the same factor.
            graphics.ScaleTransform(scale_factor_for_hor, scale_factor_for_hor);
            graphics.DrawString(_chars, _font, _brush, location.X + GetYOffset(), location.Y);
        }

        _brush.Dispose();
        _brush = null;

        // The run width accumulates in yOffset, so the next run is drawn further along X by that
        // amount.
        SetYOffset(this.GetYOffset() + (_charWidth));

        graphics.Restore(_oldState);

        return _success;
    }
    #endregion
    #region internal members

    internal float GetYOffset()
    {
        return yOffset;
    }

    internal void SetYOffset(float value)
    {
        yOffset = value;
    }
    #endregion

    /// <summary>
    /// True when the text contains any of the three marker substrings. Null or empty input returns
    /// false.
    /// </summary>
    public bool ContainsDelimiter(string input)
    {
        if (string.IsNullOrEmpty(input))
            return false;

        if (input.Contains("BCDE")) return true;
        if (input.Contains("Type0")) return true;
        if (input.Contains("Type1")) return true;
        return false;
    }

    /// <summary>
    /// Creates or overwrites the file and writes the whole buffer. Any exception is printed to the
    /// console and reported as false instead of being thrown.
    /// </summary>
    public bool SaveBytes(string filename, byte[] buffer)
    {
        try
        {

            System.IO.FileStream fs;
            fs = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            fs.Write(buffer, 0, buffer.Length);
            fs.Close();
            fs = null;
            return true;
        }
        catch (Exception ex)
        {
            Console.WriteLine("Exception caught in process: {0}", ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Counts the consecutive backslashes just before position. An odd count means the character
    /// there is escaped; with two backslashes they escape each other and the character is not
    /// escaped.
    /// </summary>
    private bool IsEscaped(string text, int position)
    {
        int _count = 0;
        bool _success = false;

        while (text[position - _count - 1] == '\\')
        {
            _count += 1;
        }

        if ((_count % 2) == 1)
            _success = true;

        return _success;
    }

    /// <summary>
    /// Picks the decoding from the operand's first character and strips that character and the last
    /// one as delimiters. For arrays, text already sent through operatorHandler is cleared, so the
    /// returned string holds only the text gathered after the last flush.
    /// </summary>
    public string ProcessTextOperand(DocumentContext3 context, string operatorName, string operand)
    {

        string _chars = string.Empty;
        string _unicodechars = string.Empty;
        string tempstr = operand;
        char fc = tempstr[0];
        if (fc == '(')
        {
            tempstr = tempstr.Substring(1, tempstr.Length - 2);
            _chars = UnescapeValue(tempstr, context.GetEscapeMode());

            // When the font source holds a name entry equal to the key from DecryptString, the
            // literal is re-escaped and each char is narrowed to one byte.
            if (fontSource.ContainsKey(PdfNamedAction.DecryptString("", 8))
                && fontSource.GetItem(PdfNamedAction.DecryptString("", 8)) is PdfName
                && (fontSource.GetItem(PdfNamedAction.DecryptString("", 8)) as PdfName).GetValue() == PdfNamedAction.DecryptString("", 8))
            {
                string _escaped = EscapeString(_chars);
                List<byte> _bytes = new List<byte>();
                foreach (char ch in _escaped)
                {
                    _bytes.Add((byte)ch);
                }

                _unicodechars = Encoding.ASCII.GetString(_bytes.ToArray());

                // With nothing loaded and an empty width table, the bytes are read as big-endian
                // UTF-16, so every two bytes form one character.
                if (!GetIsLoaded() && WidthTable().Count == 0)
                {
                    _chars = Encoding.BigEndianUnicode.GetString(_bytes.ToArray());
                }
                else if (_chars != _escaped && operatorName == PdfNamedAction.DecryptString("", 8))
                {
                    _chars = _escaped;
                }
            }
        }
        else if (fc == '<')
        {
            string _hex = tempstr.Substring(1, tempstr.Length - 2);
            _chars = DecodeHexChars(_hex);
        }
        else if (fc == '[')
        {
            // Each pass finds the next string element, applies any number before it, appends the
            // decoded element, then drops everything up to and including its closing delimiter.
            tempstr = tempstr.Substring(1, tempstr.Length - 2);

            while (tempstr.Length > 0)
            {
                bool _isHex = false;
                int _start = tempstr.IndexOf('(');
                int _end = tempstr.IndexOf(')');
                int _lArrowPos = tempstr.IndexOf('<');

                // A hex element is taken when no '(' remains or a '<' comes before the first '('.
                // If there is neither, the loop ends and any trailing number is not applied.
                if (_start < 0 || (_lArrowPos >= 0 && _lArrowPos < _start))
                {
                    _start = tempstr.IndexOf('<');
                    _end = tempstr.IndexOf('>');
                    if (_start < 0)
                        break;
                    _isHex = true;
                }
                else if (_end > 0)
                {
                    // Moves past closing parentheses preceded by an odd backslash run to the next
                    // ')'. It stops early if the text between this ')' and the next occurrence of
                    // the key parses as a float, or if no later ')' exists.
                    while (IsEscaped(tempstr, _end))
                    {
                        int _nextPos = tempstr.IndexOf(PdfNamedAction.DecryptString("", 8), _end);
                        float _number;
                        if (_nextPos >= 0 && float.TryParse(tempstr.Substring(_end + 1, _nextPos - _end - 1), out _number))
                            break;

                        if (tempstr.IndexOf(')', _end + 1) < 0)
                            break;

                        _end = tempstr.IndexOf(')', _end + 1);
                    }
                }

                string _original = tempstr.Substring(_start + 1, _end - _start - 1);
                int _nested = _original.IndexOf('(');
                // A '(' at the start, or one not preceded by a backslash, is treated as nesting.
                // The end then moves to the next ')', or to the last character if none follows.
                if (_nested == 0 || (_nested > 0 && _original[_nested - 1] != '\\'))
                {
                    _end = tempstr.IndexOf(')', _end + 1);
                    if (_end < 0)
                        _end = tempstr.Length - 1;
                    _original = tempstr.Substring(_start + 1, _end - _start - 1);
                }

                // Text before the element start is the numeric adjustment. Pending text is first
                // sent to operatorHandler with that number set as kerning. Kerning is then reset
                // to zero and the buffer cleared.
                if (_start > 0)
                {
                    if (operatorHandler != null && _chars.Length > 0)
                    {
                        string _strgarr_spacing = tempstr.Substring(0, _start);
                        float _chars_spacing;
                        _strgarr_spacing = PdfResolver.NormalizeNumber(_strgarr_spacing);

                        if (float.TryParse(
                                _strgarr_spacing,
                                NumberStyles.Float,
                                CultureInfo.InvariantCulture,
                                out _chars_spacing))
                        {
                            SetKerning(_chars_spacing);
                        }

                        // When not loaded, special sequences are replaced before handing off. When
                        // loaded, the text and its byte form are also kept in DefaultFontName and
                        // DefaultFontStyle.
                        if (!GetIsLoaded())
                        {
                            operatorHandler(operatorName, this, ReplaceSpecialSequence(_chars), true);
                        }
                        else
                        {
                            DefaultFontName = _chars;
                            DefaultFontStyle = _unicodechars;
                            operatorHandler(operatorName, this, _chars, true);
                        }

                        SetKerning(0f);
                        _chars = string.Empty;
                    }

                    string _offsetText = tempstr.Substring(0, _start);
                    float _offset;
                    _offsetText = PdfResolver.NormalizeNumber(_offsetText);

                    if (float.TryParse(
                            _offsetText,
                            NumberStyles.Float,
                            CultureInfo.InvariantCulture,
                            out _offset))
                    {
                        // The adjustment is scaled by the absolute horizontal scaling percentage;
                        // for example, -250 at 80 percent gives -200.
                        _offset *= Math.Abs(context.GetHorizontalScaling()) / 100f;

                        // For Type3 fonts, the raw unscaled number divided by 1000 is subtracted
                        // from the font matrix's X translation (element 4). For example, 250 moves
                        // it by -0.25.
                        if (FontViewer is Type3Font)
                        {
                            Type3Font font3 = FontViewer as Type3Font;
                            if (font3 != null && font3.FontMatrix != null)
                            {
                                float[] arr = font3.FontMatrix.Elements;
                                float _dx = arr[4] - float.Parse(_offsetText, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                                font3.FontMatrix = new System.Drawing.Drawing2D.Matrix(arr[0], arr[1], arr[2], arr[3], _dx, arr[5]);
                            }
                        }
                        else
                        {
                            // Otherwise the text position X moves by minus offset/1000 times the
                            // absolute font size; for example, -200 at size 12 moves X by +2.4. If
                            // the text matrix has positive b and negative c, the descriptor flags
                            // equal 32, and the context is not a GraphicsRenderer, the raw number
                            // divided by 1000 is subtracted as well.
                            float[] arr = context.GetTextMatrix().Elements;
                            if (arr[1] > 0
                                && arr[2] < 0
                                && FontViewer != null
                                && FontViewer.Descriptor != null
                                && FontViewer.Descriptor.Flags == 32
                                && !(context is GraphicsRenderer))
                            {
                                float _x = context.GetTextPosition().X
                                           - float.Parse(_offsetText, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f
                                           - _offset / 1000f * Math.Abs(context.GetFontSize());
                                context.SetTextPosition(new PointF(_x, context.GetTextPosition().Y));
                            }
                            else
                            {
                                float _x = context.GetTextPosition().X - _offset / 1000f * Math.Abs(context.GetFontSize());
                                context.SetTextPosition(new PointF(_x, context.GetTextPosition().Y));
                            }
                        }
                    }
                }

                // Literal elements are unescaped. Hex elements are decoded with DecodeHexChars
                // when loaded and with DecodeHexEscapes otherwise.
                if (!_isHex)
                {
                    _chars += UnescapeValue(_original, context.GetEscapeMode());
                }
                else if (GetIsLoaded())
                {
                    _chars += DecodeHexChars(_original);
                }
                else
                {
                    _chars += DecodeHexEscapes(_original);
                }

                // Keeps only the text after the element's closing delimiter for the next pass; an
                // empty remainder ends the loop.
                tempstr = tempstr.Substring(_end + 1, tempstr.Length - _end - 1);
            }

            // For arrays the unicode form is the same as the decoded characters.
            _unicodechars = _chars;
        }

        if (GetIsLoaded())
        {
            DefaultFontName = _chars;
            DefaultFontStyle = _unicodechars;
        }

        return _chars;
    }
}

/*
 * Decodes the text operand of a text-showing operator into strings: a literal in parentheses, a
 * hex string in angle brackets, or an array that mixes such strings with numeric adjustments.
 * DecodeTextOperand is the rendering path. It walks the array, hands each accumulated run to
 * OperatorHandler before applying the number that precedes the next string, and shifts either the
 * writer's current point or a Type3 font's matrix by that number. ParseTextOperand uses the same
 * scanning but only joins the decoded strings. SplitTextOperands returns one FontNameEntry per
 * string, flagged as hex or literal. All three read text[0] and strip one character from each end,
 * so the operand must be non-empty and wrapped in its delimiters.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

internal partial class FontLoader2
{
    // <summary>
    // Decodes a literal, hex or array text operand, moving the current point
    // by the kerning values and passing each run to the operator handler.
    // </summary>
    public string DecodeTextOperand(AppearanceWriter writer, string operatorName, string operand)
    {
        // line accumulates the decoded text of the current run; codesStr keeps the raw character
        // codes that symbolic fonts record in fontStyle2.
        string line = string.Empty;
        string text = operand;
        string codesStr = string.Empty;
        char firstChar = text[0];
        if (firstChar == '(')
        {
            // Strips the parentheses, so "(abc)" becomes "abc" before escape decoding.
            text = text.Substring(1, text.Length - 2);
            line = DecodeEscapeSequences(text, writer.IsSuppressed());
            // Reinterprets the literal as raw bytes only when the resources hold a PdfName under
            // the key returned by PdfNamedAction.b("", 17) and its encoded value equals that same
            // string.
            if (resources.ContainsName(PdfNamedAction.b("", 17))
                && resources.izy(PdfNamedAction.b("", 17)) is PdfName
                && (resources.izy(PdfNamedAction.b("", 17)) as PdfName).Encoded() == PdfNamedAction.b("", 17))
            {
                string unescaped = ReverseUnescape(line);
                List<byte> bytes = new List<byte>();
                foreach (char ch in unescaped)
                {
                    // The cast keeps only the low 8 bits of each character, so each unescaped
                    // character becomes one byte.
                    bytes.Add((byte)ch);
                }
                // Encoding.ASCII turns any byte above 127 into '?', so codesStr holds only 7-bit
                // codes.
                codesStr = Encoding.ASCII.GetString(bytes.ToArray());
                if (IsSymbolic())
                {
                    // A symbolic font keeps the escape-decoded text, except that it takes the
                    // unescaped form when unescaping changed the text and the operator matches the
                    // named string.
                    if (line != unescaped && operatorName == PdfNamedAction.b("", 17))
                    {
                        line = unescaped;
                    }
                }
                else
                {
                    // A non-symbolic font reads the bytes as big-endian UTF-16 pairs; for example,
                    // bytes 0x00 0x41 give "A".
                    line = Encoding.BigEndianUnicode.GetString(bytes.ToArray());
                }
            }
        }
        else if (firstChar == '<')
        {
            // The hex body has its angle brackets removed; UnescapeHex turns it into characters.
            string hex = text.Substring(1, text.Length - 2);
            line = UnescapeHex(hex);
        }
        else if (firstChar == '[')
        {
            // The array brackets are removed, and each pass of the loop below takes one string
            // element and whatever precedes it off the front of text.
            text = text.Substring(1, text.Length - 2);
            while (text.Length > 0)
            {
                bool isHex = false;
                int openBraceIndex = text.IndexOf('(');
                int closeBraceIndex = text.IndexOf(')');
                int startLargeIndex = text.IndexOf('<');
                // Whichever string kind starts first is used: a hex string wins when its '<' comes
                // before the first '(' or when there is no '('.
                if (openBraceIndex < 0 || (startLargeIndex >= 0 && startLargeIndex < openBraceIndex))
                {
                    openBraceIndex = text.IndexOf('<');
                    closeBraceIndex = text.IndexOf('>');
                    if (openBraceIndex < 0)
                    {
                        // When no string is left, only numbers remain; the pending run is copied
                        // to codesStr, and any trailing adjustment is not applied.
                        codesStr = line;
                        break;
                    }
                    isHex = true;
                }
                else
                {
                    // A ')' preceded by one backslash (and not by two) is escaped, so the search
                    // moves on to the next ')'.
                    while (closeBraceIndex > 0 && text[closeBraceIndex - 1] == '\\' && text[closeBraceIndex - 2] != '\\')
                    {
                        int kernIndex = text.IndexOf(PdfNamedAction.b("", 17), closeBraceIndex);
                        float value;
                        // The search stops at this ')' when the text between it and the next
                        // occurrence of the named string parses as a number, which treats it as
                        // the real end.
                        if (kernIndex >= 0 && float.TryParse(text.Substring(closeBraceIndex + 1, kernIndex - closeBraceIndex - 1), out value))
                        {
                            break;
                        }
                        if (text.IndexOf(')', closeBraceIndex + 1) < 0)
                        {
                            break;
                        }
                        closeBraceIndex = text.IndexOf(')', closeBraceIndex + 1);
                    }
                }

                // textToDraw is the body of the element between its delimiters.
                string textToDraw = text.Substring(openBraceIndex + 1, closeBraceIndex - openBraceIndex - 1);
                int endBraceIndex = textToDraw.IndexOf('(');
                // An unescaped '(' inside the body means the parentheses are nested, so the end
                // moves to the next ')', or to the end of text. For example, "(a(b)c)" first gives
                // "a(b" and then "a(b)c".
                if (endBraceIndex == 0 || (endBraceIndex > 0 && textToDraw[endBraceIndex - 1] != '\\'))
                {
                    closeBraceIndex = text.IndexOf(')', closeBraceIndex + 1);
                    if (closeBraceIndex < 0)
                    {
                        closeBraceIndex = text.Length - 1;
                    }
                    textToDraw = text.Substring(openBraceIndex + 1, closeBraceIndex - openBraceIndex - 1);
                }

                // A positive openBraceIndex means something comes before this string; that prefix
                // is treated as a numeric adjustment.
                if (openBraceIndex > 0)
                {
                    // The pending run is flushed before the point moves, so that each run is drawn
                    // where it stood before the next adjustment.
                    if (OperatorHandler != null && line.Length > 0)
                    {
                        if (IsSymbolic())
                        {
                            // For symbolic fonts, the run and its codes are stored before the
                            // handler runs, so the handler can read them.
                            fontFamily = line;
                            fontStyle2 = codesStr;
                            OperatorHandler(operatorName, this, line, true);
                        }
                        else
                        {
                            OperatorHandler(operatorName, this, NormalizeDelimiters(line), true);
                        }
                        // Clearing line makes the next flush carry only the runs decoded after
                        // this adjustment.
                        line = string.Empty;
                    }

                    string kerningText = text.Substring(0, openBraceIndex);
                    kerningText = MatrixHelper.mig(kerningText);
                    float kerning;
                    // Invariant culture keeps '.' as the decimal separator; if the prefix does not
                    // parse, the position is left unchanged.
                    if (float.TryParse(kerningText, NumberStyles.Float, CultureInfo.InvariantCulture, out kerning))
                    {
                        // Scales the adjustment by the absolute text scale percentage; 100 gives 1
                        // and 50 gives 0.5.
                        float scale = Math.Abs(writer.TextScale()) / 100f;
                        kerning *= scale;
                        if ((object)FontViewer is Type3Font)
                        {
                            Type3Font type3Font = (object)FontViewer as Type3Font;
                            if (type3Font != null)
                            {
                                System.Windows.Media.Matrix matrix = type3Font.fjf;
                                // A Type3 font moves its own matrix by the raw, unscaled value
                                // divided by 1000; for example, 250 lowers OffsetX by 0.25.
                                float offsetX = (float)(matrix.OffsetX - float.Parse(kerningText, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f);
                                type3Font.fjf = new System.Windows.Media.Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, offsetX, matrix.OffsetY);
                            }
                        }
                        else
                        {
                            System.Windows.Media.Matrix martix = writer.BaseTransform();
                            // The point is not moved when BaseTransform has M12 > 0 and M21 < 0
                            // and the font descriptor's Flags equal exactly 32.
                            if (!(martix.M12 > 0 && martix.M21 < 0 && FontViewer != null && FontViewer.Descriptor != null && FontViewer.Descriptor.Flags == 32))
                            {
                                System.Windows.Point current = writer.CurrentPoint2();
                                // Subtracts thousandths of the font size. For example, an
                                // adjustment of 250 at scale 1 and size 12 moves x left by 3; a
                                // negative value moves it right.
                                double x = current.X - kerning / 1000f * Math.Abs(writer.FontSize());
                                writer.CurrentPoint2(new System.Windows.Point(x, writer.CurrentPoint2().Y));
                            }
                        }
                    }
                }

                // Literal bodies go through escape decoding. Hex bodies go through UnescapeHex for
                // symbolic fonts and through DecodeHexEscapes otherwise.
                if (!isHex)
                {
                    line += DecodeEscapeSequences(textToDraw, writer.IsSuppressed());
                }
                else if (IsSymbolic())
                {
                    line += UnescapeHex(textToDraw);
                }
                else
                {
                    line += DecodeHexEscapes(textToDraw);
                }
                // Drops the consumed element so that the next pass starts just after its closing
                // delimiter.
                text = text.Substring(closeBraceIndex + 1, text.Length - closeBraceIndex - 1);
            }
        }

        // The last run is not sent to OperatorHandler; it is returned to the caller and, for
        // symbolic fonts, also stored in fontFamily and fontStyle2.
        if (IsSymbolic())
        {
            fontFamily = line;
            fontStyle2 = codesStr;
        }
        return line;
    }

    // <summary>
    // Decodes a literal, hex or array text operand into one string.
    // </summary>
    public string ParseTextOperand(AppearanceWriter writer, string operatorName, string operand)
    {
        // Unlike DecodeTextOperand, this method moves no positions and calls no handler; numbers
        // between array strings are simply dropped.
        string line = string.Empty;
        string text = operand;
        char firstChar = text[0];
        if (firstChar == '(')
        {
            text = text.Substring(1, text.Length - 2);
            line = DecodeEscapeSequences(text, writer.IsSuppressed());
        }
        else if (firstChar == '<')
        {
            string hex = text.Substring(1, text.Length - 2);
            line = UnescapeHex(hex);
        }
        else if (firstChar == '[')
        {
            text = text.Substring(1, text.Length - 2);
            while (text.Length > 0)
            {
                bool isHex = false;
                int openBraceIndex = text.IndexOf('(');
                int startLargeIndex = text.IndexOf('<');
                int closeBraceIndex = text.IndexOf(')');
                if (openBraceIndex < 0 || (startLargeIndex >= 0 && startLargeIndex < openBraceIndex))
                {
                    openBraceIndex = text.IndexOf('<');
                    closeBraceIndex = text.IndexOf('>');
                    if (openBraceIndex < 0)
                    {
                        // When only numbers remain, scanning ends and the text gathered so far is
                        // returned.
                        break;
                    }
                    isHex = true;
                }
                else
                {
                    // Here any ')' preceded by a backslash counts as escaped, even when that
                    // backslash is itself escaped.
                    while (closeBraceIndex > 0 && text[closeBraceIndex - 1] == '\\')
                    {
                        int kernIndex = text.IndexOf(PdfNamedAction.b("", 17), closeBraceIndex);
                        float value;
                        if (kernIndex >= 0 && float.TryParse(text.Substring(closeBraceIndex + 1, kernIndex - closeBraceIndex - 1), out value))
                        {
                            break;
                        }
                        if (text.IndexOf(')', closeBraceIndex + 1) < 0)
                        {
                            break;
                        }
                        closeBraceIndex = text.IndexOf(')', closeBraceIndex + 1);
                    }
                }

                string textToDraw = text.Substring(openBraceIndex + 1, closeBraceIndex - openBraceIndex - 1);
                int endBraceIndex = textToDraw.IndexOf('(');
                if (endBraceIndex == 0 || (endBraceIndex > 0 && textToDraw[endBraceIndex - 1] != '\\'))
                {
                    closeBraceIndex = text.IndexOf(')', closeBraceIndex + 1);
                    if (closeBraceIndex < 0)
                    {
                        closeBraceIndex = text.Length - 1;
                    }
                    textToDraw = text.Substring(openBraceIndex + 1, closeBraceIndex - openBraceIndex - 1);
                }

                if (!isHex)
                {
                    line = line + DecodeEscapeSequences(textToDraw, writer.IsSuppressed());
                }
                else
                {
                    // Hex elements always go through UnescapeHex, whatever the font kind.
                    line = line + UnescapeHex(textToDraw);
                }
                text = text.Substring(closeBraceIndex + 1, text.Length - closeBraceIndex - 1);
            }
        }
        return line;
    }

    // <summary>
    // Splits a literal, hex or array text operand into decoded segments,
    // each marked as hex or literal.
    // </summary>
    public List<FontNameEntry> SplitTextOperands(AppearanceWriter writer, string operatorName, string operand)
    {
        // Each string found becomes its own entry, and the flag records whether it came from a hex
        // string.
        List<FontNameEntry> segmentList
                          = new List<FontNameEntry>();
        string line = string.Empty;
        string text = operand;
        char firstChar = text[0];
        if (firstChar == '(')
        {
            text = text.Substring(1, text.Length - 2);
            line = DecodeEscapeSequences(text, writer.IsSuppressed());
            // A lone literal gives a single entry flagged false; a lone hex string gives one entry
            // flagged true.
            segmentList.Add(new FontNameEntry(false, line));
            line = "";
        }
        else if (firstChar == '<')
        {
            string hex = text.Substring(1, text.Length - 2);
            line = UnescapeHex(hex);
            segmentList.Add(new FontNameEntry(true, line));
            line = "";
        }
        else if (firstChar == '[')
        {
            text = text.Substring(1, text.Length - 2);
            while (text.Length > 0)
            {
                bool isHex = false;
                int openBraceIndex = text.IndexOf('(');
                int startLargeIndex = text.IndexOf('<');
                int closeBraceIndex = text.IndexOf(')');
                if (openBraceIndex < 0 || (startLargeIndex >= 0 && startLargeIndex < openBraceIndex))
                {
                    openBraceIndex = text.IndexOf('<');
                    closeBraceIndex = text.IndexOf('>');
                    if (openBraceIndex < 0)
                    {
                        // Trailing numbers after the last string produce no entry.
                        break;
                    }
                    isHex = true;
                }
                else
                {
                    while (closeBraceIndex > 0 && text[closeBraceIndex - 1] == '\\')
                    {
                        // This escape check looks for the string returned by PdfNamedAction.b("",
                        // 16), not the one for 17 used by the other two methods.
                        int kernIndex = text.IndexOf(PdfNamedAction.b("", 16), closeBraceIndex);
                        float value;
                        if (kernIndex >= 0 && float.TryParse(text.Substring(closeBraceIndex + 1, kernIndex - closeBraceIndex - 1), out value))
                        {
                            break;
                        }
                        if (text.IndexOf(')', closeBraceIndex + 1) < 0)
                        {
                            break;
                        }
                        closeBraceIndex = text.IndexOf(')', closeBraceIndex + 1);
                    }
                }

                string textToDraw = text.Substring(openBraceIndex + 1, closeBraceIndex - openBraceIndex - 1);
                int endBraceIndex = textToDraw.IndexOf('(');
                if (endBraceIndex == 0 || (endBraceIndex > 0 && textToDraw[endBraceIndex - 1] != '\\'))
                {
                    closeBraceIndex = text.IndexOf(')', closeBraceIndex + 1);
                    if (closeBraceIndex < 0)
                    {
                        closeBraceIndex = text.Length - 1;
                    }
                    textToDraw = text.Substring(openBraceIndex + 1, closeBraceIndex - openBraceIndex - 1);
                }

                if (!isHex)
                {
                    line += DecodeEscapeSequences(textToDraw, writer.IsSuppressed());
                    // line is reset after every entry, so each entry holds only its own element's
                    // decoded text.
                    segmentList.Add(new FontNameEntry(false, line));
                    line = "";
                }
                else
                {
                    line += UnescapeHex(textToDraw);
                    segmentList.Add(new FontNameEntry(true, line));
                    line = "";
                }
                text = text.Substring(closeBraceIndex + 1, text.Length - closeBraceIndex - 1);
            }
        }
        return segmentList;
    }
}

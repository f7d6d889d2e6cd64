/*
 * Extracts readable text from a raw byte stream by scanning it one byte at a time and copying
 * characters out of marked text sections. A sliding window of the most recent characters detects
 * where sections start and end, and supplies the numeric operand read before a TD or Td operator.
 * Line breaks come from those operators, from Tm followed by a newline, from an apostrophe after
 * ')', and from changes in the vertical position. Each pair of hex digits between '<' and '>'
 * becomes one character. Any exception in the scan makes the method return the PdfNamedAction.b
 * fallback value instead of partial text.
 */
using System;
using LanvoDex.Actions;

internal partial class ConfigDefaults
{
    /// <summary>
    /// Length of the sliding window lineBuf, and therefore of the text that MatchesTerminator can
    /// compare against.
    /// </summary>
    private static int bufferSize;

    /// <summary>
    /// Both null and empty input skip the scan and return the same fallback value as the final
    /// catch.
    /// </summary>
    internal static string DecodeText(byte[] bytes, bool isTJoperand)
    {
        if (bytes == null)
            return PdfNamedAction.b("", 13);

        if (bytes.Length == 0)
            return PdfNamedAction.b("", 13);

        try
        {
            string sText = string.Empty;
            // True while the scan is inside a marked text section; it is set only after
            // MatchesTerminator matches on the window.
            bool bInText = false;
            string sPrevText = null;
            string sCurText = null;
            string sNewPart = null;
            string sLastPart = null;
            bool bEscape = false;
            // 0 outside a hex string and 1 inside one, between '<' and '>'.
            int hexState = 0;

            //
            // This array holds the last characters that were read.
            //
            char[] lineBuf = new char[bufferSize];
            // Filled with spaces so that the backward operand scans stop at a space instead of
            // reading null characters before the window fills.
            for (int l = 0; l < bufferSize; l++)
                lineBuf[l] = ' ';

            bool bCollectHex = false;
            string sHex = string.Empty;
            // Holds the previous vertical operand, so each TD or Td line break depends on the
            // position before it.
            float fLastPdf = 0f;
            bool bFirstPosition = true;

            for (int k = 0; k < bytes.Length; k++)
            {
                char ch = (char)bytes[k];

                if (bInText)
                {
                    // Window checks run before the shift at the bottom of the loop, so here
                    // lineBuf ends with bytes[k-1].
                    if (bytes[k] == '\'' && bytes[k - 1] == ')')
                    {
                        if (sText.Length > 0 && sText[sText.Length - 1] != '\n')
                            sText += Environment.NewLine;
                    }
                    else if (bytes[k] == 'T' && bytes[k + 1] == 'D' && bytes[k - 1] == ' ')
                    {
                        string sY = string.Empty;
                        string sReversed = string.Empty;
                        // Starts at Length - 2 to skip the space before 'T', then walks back to
                        // the previous space. With a window ending in "0 -14.5 ", it collects
                        // "5.41-" and reverses it to "-14.5".
                        for (int v = lineBuf.Length - 2; v >= 0; v--)
                        {
                            char c = lineBuf[v];
                            if (c == ' ')
                            {
                                for (int x = sReversed.Length - 1; x >= 0; x--)
                                    sY += sReversed[x];
                                break;
                            }
                            sReversed += c;
                        }

                        if (bFirstPosition)
                        {
                            // The first position only sets the baseline and never adds a line
                            // break.
                            fLastPdf = Convert.ToSingle(sY);
                            bFirstPosition = false;
                        }
                        else
                        {
                            float fY = Convert.ToSingle(sY);
                            float fDiff = fLastPdf - fY;
                            // With a previous y of -14.5, a new -14.5 adds no break, -28 adds one,
                            // and 0 adds none.
                            if (fDiff != 0f && fY != 0f)
                                sText += Environment.NewLine;
                            fLastPdf = fY;
                        }
                    }
                    else if (bytes[k] == 'T' && bytes[k + 1] == 'd' && bytes[k - 1] == ' ')
                    {
                        // Same operand extraction and break rule as the TD branch, applied to the
                        // lowercase Td operator.
                        string sY = string.Empty;
                        string sReversed = string.Empty;
                        for (int v = lineBuf.Length - 2; v >= 0; v--)
                        {
                            char c = lineBuf[v];
                            if (c == ' ')
                            {
                                for (int x = sReversed.Length - 1; x >= 0; x--)
                                    sY += sReversed[x];
                                break;
                            }
                            sReversed += c;
                        }

                        if (bFirstPosition)
                        {
                            fLastPdf = Convert.ToSingle(sY);
                            bFirstPosition = false;
                        }
                        else
                        {
                            float fY = Convert.ToSingle(sY);
                            float fDiff = fLastPdf - fY;
                            if (fDiff != 0f && fY != 0f)
                                sText += Environment.NewLine;
                            fLastPdf = fY;
                        }
                    }
                    else if (MatchesTerminator(new string[] { PdfNamedAction.b("", 13), PdfNamedAction.b("", 13), PdfNamedAction.b("", 13) }, lineBuf))
                    {
                        sText += Environment.NewLine;
                    }
                    else if (bytes[k] == 'T' && bytes[k + 1] == 'm' && bytes[k - 1] == ' ' && bytes[k + 2] == '\n')
                    {
                        // Tm followed directly by a newline also starts a new line.
                        sText += Environment.NewLine;
                    }

                    if (hexState == 0)
                    {
                        if (bytes[k] == 'T' && bytes[k + 1] == 'm' && bytes[k + 2] == '\n' &&
                            sText.Length > 0 && sText[sText.Length - 1] == ' ')
                        {
                            // Drops a trailing space before a Tm that is followed by a newline.
                            sText = sText.Remove(sText.Length - 1, 1);
                        }

                        if (!MatchesTerminator(new string[] { PdfNamedAction.b("", 13), PdfNamedAction.b("", 13) }, lineBuf))
                        {
                            if (bytes[k - 1] == '\n')
                            {
                                if (!sText.EndsWith(Environment.NewLine))
                                {
                                    // On the first pass the placeholder is replaced at once by the
                                    // current text, so the lengths match and nothing is compared.
                                    if (sPrevText == null)
                                        sPrevText = PdfNamedAction.b("", 13);

                                    sCurText = sText;

                                    if (sPrevText == PdfNamedAction.b("", 13))
                                        sPrevText = sCurText;

                                    if (sPrevText.Length != sCurText.Length)
                                    {
                                        try
                                        {
                                            // The text added since the last newline byte is
                                            // trimmed and compared with the previous addition.
                                            // With sPrevText "Hello", sText "Hello Hello" and
                                            // sLastPart "Hello", the new part is "Hello", so sText
                                            // is cut back by 6 characters to "Hello" and a newline
                                            // is appended.
                                            sNewPart = sCurText.Substring(sPrevText.Length, sCurText.Length - sPrevText.Length);
                                            sNewPart = sNewPart.Trim(new char[] { '\r' });
                                            sNewPart = sNewPart.Trim(new char[] { '\n' });
                                            sNewPart = sNewPart.Trim(new char[] { ' ' });

                                            if (sNewPart == sLastPart)
                                            {
                                                if (sNewPart.Length > 0)
                                                    sText = sText.Substring(0, sText.Length - sNewPart.Length - 1);

                                                if (sText.Length > 0 && sText[sText.Length - 1] != '\n')
                                                    sText += Environment.NewLine;

                                                sCurText = sText;
                                            }

                                            sLastPart = sNewPart;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }

                                    sPrevText = sCurText;
                                }
                            }
                            else if (MatchesTerminator(new string[] { PdfNamedAction.b("", 13), PdfNamedAction.b("", 13), PdfNamedAction.b("", 13) }, lineBuf))
                            {
                                sText += Environment.NewLine;
                            }
                        }
                    }

                    // Ends the section only outside a hex string, so the marker text cannot close
                    // it from inside '<' and '>'.
                    if (hexState == 0 && MatchesTerminator(new string[] { PdfNamedAction.b("", 13) }, lineBuf))
                    {
                        bInText = false;
                        sText += PdfNamedAction.b("", 13);
                    }
                    else if (ch == '<' && hexState == 0 && !bEscape)
                    {
                        hexState = 1;
                    }
                    else if (ch == '>' && hexState == 1 && !bEscape)
                    {
                        hexState = 0;
                        sText += PdfNamedAction.b("", 13);
                    }
                    else if (hexState == 1)
                    {
                        if (ch == '\\' && !bEscape)
                        {
                            // A backslash is not collected, and the next byte cannot open or close
                            // a hex string.
                            bEscape = true;
                        }
                        else
                        {
                            // Printable ASCII and bytes 128 to 254 are collected; other bytes are
                            // skipped without breaking the pairing.
                            if ((ch >= ' ' && ch <= '~') || (ch >= 128 && ch < 255))
                            {
                                if (!bCollectHex)
                                {
                                    sHex += ch.ToString();
                                    bCollectHex = true;
                                }
                                else
                                {
                                    // The second digit completes the pair, which is decoded as
                                    // base 16, so "41" gives 65, which is 'A'. A non-hex pair
                                    // makes Convert throw, and the outer catch returns the
                                    // fallback.
                                    sHex += ch.ToString();
                                    ulong dec = 0;
                                    dec = System.Convert.ToUInt64(sHex.ToString(), 16);
                                    char unicode = System.Convert.ToChar(dec);
                                    sText += unicode.ToString();
                                    bCollectHex = false;
                                    sHex = string.Empty;
                                }
                            }

                            bEscape = false;
                        }
                    }
                }

                // Shifts the window left by one and appends the current byte, so it always holds
                // the latest bufferSize characters.
                for (int j = 0; j < bufferSize - 1; j++)
                    lineBuf[j] = lineBuf[j + 1];
                lineBuf[bufferSize - 1] = ch;

                // Entry is tested after the shift, so the byte that completes the start marker is
                // not itself treated as text.
                if (!bInText && MatchesTerminator(new string[] { PdfNamedAction.b("", 13) }, lineBuf))
                    bInText = true;
            }

            return sText;
        }
        catch
        {
            return PdfNamedAction.b("", 13);
        }
    }
}

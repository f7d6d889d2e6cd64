/*
 * Converts PDF encoding names to EncodingType values and turns text through the cached encoding
 * table into output characters, with string helpers for slicing, delimiter splitting and name
 * cleanup. MapCharacters is the main path: for each input code it gets a glyph name from the
 * encoding, then picks a character from GlyphIndexLookup, from ResourceIndex.LookupCodes or from
 * the input itself. FillEmptyTokens applies the same LookupCodes rule to a single character. The
 * encoding field is filled on first use and shared by later calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class FontCatalog
{
    /// <summary>
    /// Cached table; starts null and MapCharacters fills it on first call, so later calls reuse it
    /// without resolving again.
    /// </summary>
    EncodingTable encoding;

    /// <summary>
    /// Static and shared by all instances; MapCharacters reads it for CodeNameMap encodings and
    /// assumes it has been assigned.
    /// </summary>
    internal static List<string> FamilyNames;

    /// <summary>
    /// Matching is exact and case-sensitive, so "winansiencoding" or a null argument goes to the
    /// default branch and yields WinAnsiEncoding, the same as an unknown name.
    /// </summary>
    public static LanvoDex.General.Render.PdfElement.EncodingType ResolveEncoding(string A_0)
    {
        LanvoDex.General.Render.PdfElement.EncodingType nE;

        switch (A_0)
        {
            case "WinAnsiEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding;
                break;
            case "StandardEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.StandardEncoding;
                break;
            case "PDFDocEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.PDFDocEncoding;
                break;
            case "MacRomanEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.MacRomanEncoding;
                break;
            case "CMapEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.CMapEncoding;
                break;
            case "DifferencesEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.DifferencesEncoding;
                break;
            case "None":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.None;
                break;
            case "BigEndianEncodingWoBOM":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.BigEndianEncodingWoBOM;
                break;
            case "BigEndianEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.BigEndianEncoding;
                break;
            case "MacExpertEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.MacExpertEncoding;
                break;
            case "SymbolEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.SymbolEncoding;
                break;
            case "ZapfDingbatsEncoding":
                nE = LanvoDex.General.Render.PdfElement.EncodingType.ZapfDingbatsEncoding;
                break;
            default:
                nE = LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding;
                break;
        }

        return nE;
    }

    /// <summary>
    /// Builds the result one input character at a time, so the output normally has one character
    /// per input character, except in the code-160 branch below, which may add nothing.
    /// </summary>
    private string MapCharacters(string A_0)
    {
        int i, single, sV;
        int[] kG, yM;
        string gvD;
        string result = string.Empty;

        // The parameterless ResolveEncoding overload is tried only while the field is still null.
        if (encoding == null)
        {
            encoding = ResolveEncoding();
        }

        if (encoding == null)
        {
            // Without an encoding there is nothing to map through, so the input is returned as is.
            return A_0;
        }

        for (i = 0; i < A_0.Length; i++)
        {
            gvD = encoding.GetName((int)A_0[i]);

            // For this encoding type every character is copied unchanged, even though its name has
            // already been looked up.
            if (encoding is PdfNamedActionBatch)
            {
                result += A_0[i];
                continue;
            }

            // Only when the encoded name is not listed in FamilyNames does the glyph name go
            // through GlyphIndexLookup; a result of zero or less keeps the original character.
            if (encoding is CodeNameMap && !FamilyNames.Contains(EncodedName))
            {
                single = GlyphIndexLookup.wky().ukg(gvD);

                if (single > 0)
                {
                    result += (char)single;
                }
                else
                {
                    result += A_0[i];
                }
                continue;
            }

            // When the name equals this PdfNamedAction.b value, the character is kept unless the
            // encoding is one of the two excluded types, which fall through to the code lookup.
            if (gvD == LanvoDex.Actions.PdfNamedAction.b("", 5)
                && !(encoding is NamedActionTableBuilder)
                && !(encoding is NamedActionSequence))
            {
                result += A_0[i];
                continue;
            }

            // Rule shared with FillEmptyTokens: a null or empty array, or a first code of 0, keeps
            // the input character; any other first code except 160 is used directly, so {65} gives
            // 'A'.
            kG = ResourceIndex.LookupCodes(gvD);

            if (kG == null || kG.Length <= 0 || kG[0] == 0)
            {
                result += A_0[i];
            }
            else if (kG[0] != 160)
            {
                result += (char)kG[0];
            }
            else
            {
                // With a leading 160 the array is scanned for 32 and a single space is added at
                // the first hit; {160, 32} gives " ", while {160} adds nothing and the character
                // is dropped.
                yM = kG;
                for (sV = 0; sV < yM.Length; sV++)
                {
                    single = yM[sV];
                    if (single == 32)
                    {
                        result += (char)single;
                        break;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same code-selection rule as the loop body of MapCharacters, applied to one character A_0 and
    /// its name A_1; the result holds at most one character.
    /// </summary>
    private string FillEmptyTokens(char A_0, string A_1)
    {
        int b, dX;
        int[] ze;

        string result = string.Empty;

        ze = ResourceIndex.LookupCodes(A_1);

        if (ze == null || ze.Length <= 0 || ze[0] == 0)
        {
            result += A_0.ToString();
        }
        else if (ze[0] != 160)
        {
            result += (char)ze[0];
        }
        else
        {
            for (b = 0; b < ze.Length; b++)
            {
                dX = ze[b];
                if (dX == 32)
                {
                    result += (char)dX;
                    break;
                }
            }
        }

        return result;
    }

    internal string StripLineBreaks(string A_0)
    {
        A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.b("", 13), "");
        A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.b("", 13), "");

        return A_0;
    }

    /// <summary>
    /// Returns up to two characters starting at A_0: for "abcd", 1 gives "bc", while 2 gives "cd"
    /// and 3 gives "d" through the Substring(A_0) branch.
    /// </summary>
    private string TakeSlice(int A_0, string A_1)
    {
        if (A_0 < A_1.Length - 2)
        {
            return A_1.Substring(A_0, 2);
        }
        else
        {
            return A_1.Substring(A_0);
        }
    }

    /// <summary>
    /// Returns the argument unchanged.
    /// </summary>
    internal string Normalize(string A_0)
    {
        return A_0;
    }

    internal string CollapseDuplicates(string A_0)
    {
        if (A_0.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12)))
        {
            A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        if (A_0.Contains(LanvoDex.Actions.PdfNamedAction.b("", 12)))
        {
            A_0 = A_0.Replace(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        return A_0;
    }

    /// <summary>
    /// Returns null when the delimiter never occurs, so callers must handle null rather than a
    /// one-element array.
    /// </summary>
    private string[] SplitEscaped(string A_0, string A_1)
    {
        int index, length;
        List<string> list_0;

        length = A_1.Length;
        index = A_0.IndexOf(A_1);

        if (index < 0)
        {
            return null;
        }

        list_0 = new List<string>();
        while (index >= 0)
        {
            // A delimiter at the front becomes its own token, so "a,b" split on "," gives {"a",
            // ",", "b"}.
            if (index == 0)
            {
                list_0.Add(A_0.Substring(index, length));
                A_0 = A_0.Substring(length, A_0.Length - length);
            }
            else
            {
                // A preceding backslash moves the cut one character past the delimiter's start,
                // keeping it in the token: "a\,b" gives {"a\,", "b"}.
                if (A_0[index - 1] == '\\')
                {
                    index++;
                }
                list_0.Add(A_0.Substring(0, index));
                A_0 = A_0.Substring(index, A_0.Length - index);
            }
            index = A_0.IndexOf(A_1);
        }

        // Text left after the last delimiter is added only if it is not empty.
        if (!string.IsNullOrEmpty(A_0))
        {
            list_0.Add(A_0);
        }

        return list_0.ToArray();
    }

    /// <summary>
    /// When A_1 is false, the string goes through CollapseDuplicates instead of the replacements
    /// below.
    /// </summary>
    private string CleanName(string A_0, bool A_1)
    {
        string apY;
        apY = A_0;

        if (A_1)
        {
            if (apY.Contains(LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                apY = apY.Replace(LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            if (apY.Contains(LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                apY = apY.Replace(LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            if (apY.Contains(LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                apY = apY.Replace(LanvoDex.Actions.PdfNamedAction.b("", 8), "");
            }
            // This test checks the original A_0, not apY, so the removal runs whenever the input
            // contained the text, whatever the earlier steps did.
            if (A_0.Contains(LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                apY = apY.Replace(LanvoDex.Actions.PdfNamedAction.b("", 8), "");
            }
        }
        else
        {
            apY = CollapseDuplicates(A_0);
        }

        return apY;
    }
}

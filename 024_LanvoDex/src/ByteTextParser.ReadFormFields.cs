/*
 * Extracts text from a page's content bytes, choosing a decoding route from the font dictionaries
 * passed in with their resource names. ReadFormFields resolves each indirect font through the
 * page's cross table, stores the entries of one array from each qualifying font's encoding
 * dictionary in the static GroupsByKey map, then hands the bytes to ParseContents, ParseCMap,
 * ParseTextBytes or ParseContentStream for the first font whose dictionary settles the choice.
 * ParseContentStream scans the bytes through a sliding character window, tracking text-object and
 * string state. fontNames and fonts are read in parallel by index, so they must line up entry for
 * entry.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

internal partial class ByteTextParser
{
    /// <summary>
    /// Maps each font name, with slashes trimmed, to the list of codes and resolved names read from
    /// that font's encoding array; it is replaced on every ReadFormFields call, so it holds only
    /// the latest call's fonts.
    /// </summary>
    private static Dictionary<string, List<string>> GroupsByKey;

    /// <summary>
    /// Returns null when fontNames is null, and also when no indirect font meets any of the
    /// selection tests below, since final_content is never assigned; fonts needs at least as many
    /// entries as fontNames.
    /// </summary>
    public static string ReadFormFields(byte[] internalResource, PdfPageBase page, List<PdfName> fontNames, List<PdfObject> fonts)
    {
        if (fontNames == null)
        {
            return null;
        }
        string final_content = null;
        PdfCrossTable pdfCrossTable = new PdfCrossTable();
        // A widget page is cast so its own Document supplies the cross table; any other non-null
        // page uses its Document, and a null page keeps the freshly created table.
        if (page is PdfPageWidget)
        {
            pdfCrossTable = ((PdfPageWidget)page).Document.CrossTable;
        }
        else if (page != null)
        {
            pdfCrossTable = page.Document.CrossTable;
        }

        // collect the glyph table of every font that carries its own encoding
        GroupsByKey = new Dictionary<string, List<string>>();
        for (int tab_counter = 0; tab_counter < fontNames.Count; tab_counter++)
        {
            // Direct font objects are skipped here and in the selection loop, so they neither fill
            // GroupsByKey nor pick a decoder.
            if (!(fonts[tab_counter] is IndirectReference))
            {
                continue;
            }
            IndirectReference fontReference = (IndirectReference)fonts[tab_counter];
            PdfDictionary fontDictionary = pdfCrossTable.ResolveReference(fontReference) as PdfDictionary;
            List<string> charsList = new List<string>();
            // Fonts failing this test get no entry in GroupsByKey at all, not even an empty list.
            if (fontDictionary.GetValue(PdfNamedAction.b("", 9)).ToString() == PdfNamedAction.b("", 9)
                || !fontDictionary.ContainsKey2(PdfNamedAction.b("", 9)))
            {
                continue;
            }
            IndirectReference encodingReference = fontDictionary.GetValue(PdfNamedAction.b("", 9)) as IndirectReference;
            PdfDictionary encodingDictionary = pdfCrossTable.ResolveReference(encodingReference) as PdfDictionary;
            // A missing or non-dictionary encoding also leaves the font out of the map.
            if (encodingDictionary == null || !encodingDictionary.ContainsKey2(PdfNamedAction.b("", 9)))
            {
                continue;
            }
            // Every entry is walked but only the one with the matching name is expanded; its value
            // may be direct or indirect, since ResolveReference is applied to it.
            foreach (KeyValuePair<PdfName, PdfObject> entry in encodingDictionary.GetElements)
            {
                if (!entry.Key.GetName().Equals(PdfNamedAction.b("", 9)))
                {
                    continue;
                }
                PdfArray differences = pdfCrossTable.ResolveReference(entry.Value) as PdfArray;
                int count = differences.GetCount();
                for (int index = 0; index < count; index++)
                {
                    string char_link;
                    // Numbers are kept as decimal text and names are trimmed of slashes and passed
                    // through ResolveActionName, so an array [32 /x] becomes "32" followed by
                    // ResolveActionName("x"), in array order.
                    if (differences.GetItem(index) is PdfNumber)
                    {
                        char_link = ((PdfNumber)differences.GetItem(index)).GetIntValue().ToString();
                    }
                    else
                    {
                        char_link = ResolveActionName(differences.GetItem(index).ToString().Trim(new char[] { '/' }));
                    }
                    charsList.Add(char_link);
                }
            }
            // Dictionary.Add throws if two entries of fontNames trim to the same name.
            GroupsByKey.Add(fontNames[tab_counter].ToString().Trim(new char[] { '/' }), charsList);
        }

        // choose the decoding by the first font that decides it
        for (int tab_counter = 0; tab_counter < fontNames.Count; tab_counter++)
        {
            if (!(fonts[tab_counter] is IndirectReference))
            {
                continue;
            }
            IndirectReference fontReference = (IndirectReference)fonts[tab_counter];
            PdfDictionary fontDictionary = pdfCrossTable.ResolveReference(fontReference) as PdfDictionary;
            // baseFont stays empty when the dictionary has neither key.
            string baseFont = string.Empty;
            if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 9)))
            {
                baseFont = fontDictionary.GetValue(PdfNamedAction.b("", 9)).ToString();
            }
            else if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 9)))
            {
                baseFont = fontDictionary.GetValue(PdfNamedAction.b("", 9)).ToString();
            }

            // This first test outranks all the others: a matching font is sent to ParseContents or
            // ParseCMap, and ParseContents gets the cross table while ParseCMap gets the page.
            if (fontDictionary.GetValue(PdfNamedAction.b("", 9)).ToString() == PdfNamedAction.b("", 9))
            {
                if (!fontDictionary.ContainsKey2(PdfNamedAction.b("", 9))
                    || fontDictionary.GetValue(PdfNamedAction.b("", 9)).ToString() == PdfNamedAction.b("", 9))
                {
                    return ParseContents(internalResource, fonts, fontNames, pdfCrossTable);
                }
                return ParseCMap(internalResource, page, fontNames, fonts);
            }

            // A font lacking this key is decoded as raw text bytes.
            if (!fontDictionary.ContainsKey2(PdfNamedAction.b("", 9)))
            {
                return ParseTextBytes(internalResource);
            }
            // Fourteen base font names; a match on any of them also sends the bytes to
            // ParseTextBytes.
            string[] standardFonts = new string[]
            {
                PdfNamedAction.b("", 9), PdfNamedAction.b("", 9), PdfNamedAction.b("", 9), PdfNamedAction.b("", 9),
                PdfNamedAction.b("", 9), PdfNamedAction.b("", 9), PdfNamedAction.b("", 9), PdfNamedAction.b("", 9),
                PdfNamedAction.b("", 9), PdfNamedAction.b("", 9), PdfNamedAction.b("", 9), PdfNamedAction.b("", 9),
                PdfNamedAction.b("", 9), PdfNamedAction.b("", 9)
            };
            if (Array.IndexOf(standardFonts, baseFont) >= 0)
            {
                return ParseTextBytes(internalResource);
            }

            // An indirect value for this key means ParseCMap, one specific direct value means
            // ParseTextBytes, and any other value falls through to ParseContentStream.
            if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 9)))
            {
                IndirectReference lowerReference = fontDictionary.GetValue(PdfNamedAction.b("", 9)) as IndirectReference;
                if (lowerReference != null)
                {
                    return ParseCMap(internalResource, page, fontNames, fonts);
                }
                if (fontDictionary.GetValue(PdfNamedAction.b("", 9)).ToString() == PdfNamedAction.b("", 9))
                {
                    return ParseTextBytes(internalResource);
                }
                return ParseContentStream(internalResource, fonts, fontNames, pdfCrossTable);
            }
            // A font meeting none of these tests lets the loop move on to the next font.
            if (fontDictionary.ContainsKey2(PdfNamedAction.b("", 9)))
            {
                return ParseCMap(internalResource, page, fontNames, fonts);
            }
        }
        return final_content;
    }

    /// <summary>
    /// Returns a fixed string from PdfNamedAction.b for null or empty input and for any exception,
    /// rather than partial text.
    /// </summary>
    internal static string ParseContentStream(byte[] internalResource, List<PdfObject> fonts, List<PdfName> fontNames, PdfCrossTable pdfCrossTable)
    {
        // Set at each font switch and kept across later switches that match none of the three
        // tests; it decides whether string bytes are copied unchanged.
        string fontMode = string.Empty;
        if (internalResource == null || internalResource.Length == 0)
        {
            return PdfNamedAction.b("", 5);
        }
        try
        {
            string line = string.Empty;
            bool inText = false;
            bool escaped = false;
            int inString = 0;
            // Text between the first and last spaces of the window when a positioning operator
            // ends; a newline is added only when it differs from the previous one.
            string lastPosition = "";
            string position = "";
            // Holds the last bufferSize bytes, padded with spaces at first; the tests before the
            // shift below see bytes up to the previous one, not the current byte.
            char[] chRange = new char[bufferSize];
            for (int i = 0; i < bufferSize; i++)
            {
                chRange[i] = ' ';
            }

            for (int fileIndex = 0; fileIndex < internalResource.Length; fileIndex++)
            {
                // Each byte becomes one char in U+0000 to U+00FF; no multi-byte decoding happens.
                char ch = (char)internalResource[fileIndex];

                // a font switch: look the font up and set the mode
                if (MatchesTrailing(new string[] { PdfNamedAction.b("", 5) }, chRange))
                {
                    // Takes the last '/' before the first "Tf"; for a window ending "/F1 12 Tf",
                    // slashPos is at '/', fontPart is "F1 12 T" and fontName is "F1".
                    int slashPos = 0;
                    int endPos = 0;
                    for (int p = 0; p < chRange.Length; p++)
                    {
                        if (chRange[p] == '/')
                        {
                            slashPos = p;
                        }
                        else if (chRange[p] == 'f' && chRange[p - 1] == 'T')
                        {
                            endPos = p;
                            break;
                        }
                    }
                    string rangeText = new string(chRange);
                    string fontPart = rangeText.Substring(slashPos + 1, endPos - 1 - slashPos);
                    string fontName = fontPart.Substring(0, fontPart.IndexOf(' '));
                    if (fontNames.Contains((PdfName)fontName))
                    {
                        IndirectReference fontReference = fonts[fontNames.IndexOf((PdfName)fontName)] as IndirectReference;
                        PdfDictionary fontDictionary = pdfCrossTable.ResolveReference(fontReference) as PdfDictionary;
                        // Three dictionary tests pick one of three modes; if none matches, the
                        // earlier mode stays.
                        if (fontDictionary.GetValue(PdfNamedAction.b("", 5)).ToString() == PdfNamedAction.b("", 5))
                        {
                            fontMode = PdfNamedAction.b("", 5);
                        }
                        else if (fontDictionary.GetValue(PdfNamedAction.b("", 5)).ToString() == PdfNamedAction.b("", 5))
                        {
                            fontMode = PdfNamedAction.b("", 5);
                        }
                        else if (fontDictionary.GetValue(PdfNamedAction.b("", 5)).ToString() == PdfNamedAction.b("", 5))
                        {
                            fontMode = PdfNamedAction.b("", 5);
                        }
                    }
                }

                if (inText)
                {
                    // Line breaks are only considered outside a string literal.
                    if (inString == 0)
                    {
                        if (MatchesTrailing(new string[] { PdfNamedAction.b("", 5), PdfNamedAction.b("", 5) }, chRange))
                        {
                            string rangeText = new string(chRange);
                            int firstSpace = rangeText.IndexOf(' ');
                            int lastSpace = rangeText.LastIndexOf(' ');
                            // The substring spans the whole window, so leading padding and earlier
                            // bytes are part of the compared position.
                            position = rangeText.Substring(firstSpace, lastSpace - firstSpace);
                            if (position != lastPosition)
                            {
                                line += Environment.NewLine;
                            }
                            lastPosition = position;
                        }
                        else if (internalResource[fileIndex - 1] != 10)
                        {
                            if (MatchesTrailing(new string[] { PdfNamedAction.b("", 5), PdfNamedAction.b("", 5), PdfNamedAction.b("", 5) }, chRange))
                            {
                                line += Environment.NewLine;
                            }
                        }
                    }

                    // The end of a text object clears inText and appends a fixed string.
                    if (inString == 0 && MatchesTrailing(new string[] { PdfNamedAction.b("", 5) }, chRange))
                    {
                        inText = false;
                        line += PdfNamedAction.b("", 5);
                    }
                    else if (ch == '(' && inString == 0 && !escaped)
                    {
                        inString = 1;
                    }
                    else if (ch == ')' && inString == 1 && !escaped)
                    {
                        inString = 0;
                    }
                    else if (inString == 1)
                    {
                        // A backslash only marks the next character as escaped; that character is
                        // then decoded like any other, so escape sequences are not translated.
                        if (ch == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            if (fontMode == PdfNamedAction.b("", 5))
                            {
                                line += ch.ToString();
                            }
                            else if ((ch >= 3 && ch <= 'a') || (ch >= 'c' && ch < 226))
                            {
                                int ticker = ch;
                                ticker += 29;
                                ch = (char)ticker;
                                line += ch.ToString();
                            }
                            else if (chRange[bufferSize - 1] == 0)
                            {
                                line += PdfNamedAction.b("", 5);
                            }
                            escaped = false;
                        }
                    }
                }

                // Shifting the whole window costs bufferSize steps per input byte.
                for (int chI = 0; chI < bufferSize - 1; chI++)
                {
                    chRange[chI] = chRange[chI + 1];
                }
                chRange[bufferSize - 1] = ch;

                // Checked after the shift, so the operator that starts a text object is matched
                // including the current byte.
                if (!inText && MatchesTrailing(new string[] { PdfNamedAction.b("", 5) }, chRange))
                {
                    inText = true;
                }
            }
            // Characters and line breaks are only collected while inside a text object.
            return line;
        }
        catch
        {
            return PdfNamedAction.b("", 5);
        }
    }
}

/*
 * Turns the font entry named in a text operand's font source into a font name to use for
 * rendering. The entry is read through FontNameUtility, and a non-empty descendant BaseFont from a
 * Type0Font viewer takes its place. The name then goes through one of two rule sets chosen by
 * GetIsLoaded(). ResolveFontName returns a single name and also sets label and possibly
 * fontResolved. ResolveFontEntry returns the raw name paired with the resolved name and stores the
 * pair in cachedEntry.
 */
using System;
using System.Collections.Generic;

internal partial class TextOperandParser
{
    private string ResolveFontName()
    {
        // This runs on every call, before the presence check, so it also runs when the method goes
        // on to return an empty string.
        CacheInstalledFontFamilies();
        string keyValuePair = string.Empty;
        if (!fontSource.ᜆ(LanvoDex.Actions.PdfNamedAction.b("SavePageNumber", 19)))
        {
            return keyValuePair;
        }

        var clipEquation = FontNameUtility.ExtractDestination(fontSource.ᜈ(LanvoDex.Actions.PdfNamedAction.b("SavePageNumber", 19)));
        keyValuePair = clipEquation.ᜅ();
        // label keeps the name as read from the font source, before the base-font override and all
        // later rewriting.
        label = keyValuePair;
        string InsertPositionRow = GetBaseFontName();
        // A Type0 descendant's BaseFont replaces the entry only when it is non-empty and differs,
        // so a viewer that is not Type0 leaves the entry in place.
        if (InsertPositionRow != "" && InsertPositionRow != clipEquation.ᜅ())
        {
            keyValuePair = InsertPositionRow;
        }

        keyValuePair = FontNameUtility.DecodeHexEscapes(keyValuePair);
        if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("+", 19)) && !GetIsLoaded())
        {
            // Keeps only the segment after the first '+' and drops the text before it; any further
            // '+' segments are dropped as well.
            keyValuePair = keyValuePair.Split(new char[] { '+' })[1];
        }

        // Loaded fonts use their own substitutions and return early, so none of the mappings from
        // the substitution chain onward apply to them.
        if (GetIsLoaded())
        {
            if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("SubtractionXoffset", 19)))
            {
                keyValuePair = keyValuePair.Replace(LanvoDex.Actions.PdfNamedAction.b("SubtractionXoffset", 19), LanvoDex.Actions.PdfNamedAction.b("ByteBtye", 19));
            }

            if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("StyleItalic", 19)))
            {
                keyValuePair = LanvoDex.Actions.PdfNamedAction.b("ByteTimesNewRoman", 19);
            }

            if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("ProcessCommonclone", 19)))
            {
                keyValuePair = keyValuePair.Replace(LanvoDex.Actions.PdfNamedAction.b("ProcessCommonclone", 19), LanvoDex.Actions.PdfNamedAction.b("ByteByte", 19));
            }

            if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("Tianbi", 19))
                || keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("02-Bold", 19))
                || keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("Bola", 19))
                || keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("HEX", 19)))
            {
                keyValuePair = LanvoDex.Actions.PdfNamedAction.b("ByteMSSong", 19);
            }

            // Long names are cut to 30 characters and checked against the font-name keys. The
            // document's font cache is used when the page has one; otherwise FontFactory2 supplies
            // the keys. For example, a 40-character name becomes 30 characters, and if that
            // matches a key, its last five characters are replaced by five random values.
            if (keyValuePair.Length > 30)
            {
                keyValuePair = keyValuePair.Substring(0, 30);
                var fontCache = page != null && page.Document != null ? page.Document.DocumentFontCache : null;
                Dictionary<string, string> fontNames = fontCache != null ? fontCache.ᜇ() : FontFactory2.ᜂ().ᜊ();
                foreach (string fontPostScriptName in fontNames.Keys)
                {
                    if (keyValuePair == fontPostScriptName)
                    {
                        var watermarkText = "";
                        int wipeLength = 5;
                        var myRandom = new System.Random();
                        for (int i = 0; i < wipeLength; i++)
                        {
                            // Next(65, 90) yields 65 through 89, and each number is appended as
                            // its decimal digits.
                            watermarkText += myRandom.Next(65, 90);
                        }

                        keyValuePair = keyValuePair.Substring(0, keyValuePair.Length - 5);
                        keyValuePair += watermarkText;
                        break;
                    }
                }
            }

            return keyValuePair;
        }

        // Only the first matching branch of this else-if chain applies, so a name that matches two
        // keys takes the earlier one. Two branches test exact equality rather than containment.
        if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("ProcessXAdvanceValueFontPathCJ", 19)))
        {
            keyValuePair = LanvoDex.Actions.PdfNamedAction.b("ByteLink", 19);
        }
        else if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("FFFFFF02-275E-4CD7-8667-B2621DD0DB8B", 19)))
        {
            keyValuePair = LanvoDex.Actions.PdfNamedAction.b("EE12", 19);
        }
        else if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("Italics", 19)))
        {
            keyValuePair = LanvoDex.Actions.PdfNamedAction.b("MyriadPro", 19);
        }
        else if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("Common", 19)))
        {
            keyValuePair = LanvoDex.Actions.PdfNamedAction.b("DynamicText", 19);
        }
        else if (keyValuePair == LanvoDex.Actions.PdfNamedAction.b("TimesNewRoman", 19))
        {
            keyValuePair = LanvoDex.Actions.PdfNamedAction.b("Hypertext", 19);
        }
        else if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("Normal", 19)))
        {
            keyValuePair = LanvoDex.Actions.PdfNamedAction.b("Script", 19);
        }
        else if (keyValuePair.Equals(LanvoDex.Actions.PdfNamedAction.b("NormalBold", 19)))
        {
            keyValuePair = LanvoDex.Actions.PdfNamedAction.b("Style", 19);
        }

        // This check runs after the chain, so it can match a name the chain just produced. The
        // inner test only sets fontResolved; the name is replaced in either case.
        if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("Dynamic", 19)))
        {
            if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("WildWildWest", 19)))
            {
                fontResolved = true;
            }

            keyValuePair = LanvoDex.Actions.PdfNamedAction.b("wingdings.ttf", 19);
        }

        if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("Bold", 19)))
        {
            // Keeps the text before the first '-'. The comma cut runs only when this branch does
            // not match.
            keyValuePair = keyValuePair.Split(new char[] { '-' })[0];
        }
        else if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b(",", 19)))
        {
            keyValuePair = keyValuePair.Split(new char[] { ',' })[0];
        }

        // Replace rewrites every occurrence, not just the first.
        keyValuePair = keyValuePair.Replace(LanvoDex.Actions.PdfNamedAction.b("IT", 19), LanvoDex.Actions.PdfNamedAction.b("00", 19));

        // Two exact names collapse to the same result.
        if (keyValuePair == LanvoDex.Actions.PdfNamedAction.b("Wingdings", 19) || keyValuePair == LanvoDex.Actions.PdfNamedAction.b("Helvetica", 19))
        {
            keyValuePair = LanvoDex.Actions.PdfNamedAction.b("Arial", 19);
        }

        // The text is stripped only when the full name is not already a FontFiles key, so names
        // that map directly keep their form.
        if (keyValuePair.Contains(LanvoDex.Actions.PdfNamedAction.b("36", 19)) && FontFiles != null && !FontFiles.ContainsKey(keyValuePair))
        {
            keyValuePair = keyValuePair.Replace(LanvoDex.Actions.PdfNamedAction.b("36", 19), "");
        }

        // A FontFiles hit replaces the name with its mapped value. Any exception is swallowed, and
        // the name from the previous step is returned unchanged.
        try
        {
            if (FontFiles != null && FontFiles.ContainsKey(keyValuePair))
            {
                keyValuePair = FontFiles[keyValuePair];
            }
        }
        catch (System.Exception)
        {
        }

        return keyValuePair;
    }

    /// <summary>
    /// Returns the BaseFont of descendant 0 when FontViewer is a Type0Font. It returns an empty
    /// string when FontViewer is null or of another type, and callers treat that empty string as
    /// "no override".
    /// </summary>
    private string GetBaseFontName()
    {
        var data = "";
        if (FontViewer == null)
        {
            return data;
        }

        if (FontViewer is LanvoDex.General.Render.Font.Type0Font)
        {
            data = ((LanvoDex.General.Render.Font.Type0Font)FontViewer).GetDescendantFont(0).BaseFont;
        }

        return data;
    }

    /// <summary>
    /// Builds a pair of (raw name, resolved name). The key is the base-font override when there is
    /// one and is otherwise the source entry; it is never decoded or rewritten. The value goes
    /// through substitutions like those in ResolveFontName but with a different key set. If the
    /// source check fails, both parts are empty. Every path stores the pair in cachedEntry.
    /// </summary>
    private System.Collections.Generic.KeyValuePair<string, string> ResolveFontEntry()
    {
        string keyValuePair = string.Empty;
        string InsertPositionRow = string.Empty;
        if (fontSource.ᜆ(LanvoDex.Actions.PdfNamedAction.b("GetText", 8)))
        {
            var clipEquation = FontNameUtility.ExtractDestination(fontSource.ᜈ(LanvoDex.Actions.PdfNamedAction.b("GetText", 8)));
            keyValuePair = clipEquation.ᜅ();
            InsertPositionRow = clipEquation.ᜅ();
            string startIndex = GetBaseFontName();
            if (startIndex != "" && startIndex != clipEquation.ᜅ())
            {
                keyValuePair = startIndex;
                InsertPositionRow = startIndex;
            }

            // Only the value side is decoded; keyValuePair keeps the undecoded name for the
            // returned key.
            InsertPositionRow = FontNameUtility.DecodeHexEscapes(InsertPositionRow);
            if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b("GetPressText", 8)) && !GetIsLoaded())
            {
                InsertPositionRow = InsertPositionRow.Split(new char[] { '+' })[1];
            }

            if (GetIsLoaded())
            {
                if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b("SubtractionXoffset", 8)))
                {
                    InsertPositionRow = InsertPositionRow.Replace(LanvoDex.Actions.PdfNamedAction.b("SubtractionXoffset", 8), LanvoDex.Actions.PdfNamedAction.b("ByteBtye", 8));
                }

                // The length test uses the raw key, not the rewritten value.
                if (keyValuePair.Length > 30)
                {
                    bool flag = false;
                    var fontCache = page != null && page.Document != null ? page.Document.DocumentFontCache : null;
                    Dictionary<string, string> fontNames = fontCache != null ? fontCache.ᜇ() : FontFactory2.ᜂ().ᜊ();
                    foreach (string fontPostScriptName in fontNames.Keys)
                    {
                        if (keyValuePair == fontPostScriptName)
                        {
                            flag = true;
                            // When the raw key is a known font-name key, the value becomes that
                            // dictionary's mapped value rather than a truncated name.
                            InsertPositionRow = fontNames[keyValuePair];
                            break;
                        }
                    }

                    if (!flag)
                    {
                        string watermarkText = "";
                        int wipeLength = 5;
                        // Substring(0, 24) cannot fail here because the key is longer than 30. The
                        // result is 24 characters, a '-' and five letters, 30 in all. For example,
                        // a 40-character unknown key gives its first 24 characters, then a '-',
                        // then five letters.
                        InsertPositionRow = keyValuePair.Substring(0, 24);
                        var myRandom = new System.Random();
                        for (int i = 0; i < wipeLength; i++)
                        {
                            // The cast turns 65..89 into the letters 'A' through 'Y', so this
                            // branch appends letters, unlike the digit form in ResolveFontName.
                            watermarkText += ((char)(myRandom.Next(65, 90)));
                        }

                        InsertPositionRow += '-';
                        InsertPositionRow += watermarkText;
                    }
                }
            }
            else
            {
                // Non-loaded fonts go through a shorter else-if chain than in ResolveFontName, and
                // only the first match applies.
                if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b("ProcessXAdvanceValueFontPathCJ", 8)))
                {
                    InsertPositionRow = LanvoDex.Actions.PdfNamedAction.b("21", 8);
                }
                else if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b("FFFFFF02-275E-4CD7-8667-B2621DD0DB8B", 8)))
                {
                    InsertPositionRow = LanvoDex.Actions.PdfNamedAction.b("22", 8);
                }
                else if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b("Italics", 8)))
                {
                    InsertPositionRow = LanvoDex.Actions.PdfNamedAction.b("MyriadPro", 8);
                }
                else if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b("WildWildWest", 8)))
                {
                    InsertPositionRow = LanvoDex.Actions.PdfNamedAction.b("24", 8);
                }
                else if (InsertPositionRow == LanvoDex.Actions.PdfNamedAction.b("TimesNewRoman", 8))
                {
                    InsertPositionRow = LanvoDex.Actions.PdfNamedAction.b("26", 8);
                }
                else if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b("Common", 8)))
                {
                    InsertPositionRow = LanvoDex.Actions.PdfNamedAction.b("25", 8);
                }

                if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b("Bold", 8)))
                {
                    InsertPositionRow = InsertPositionRow.Split(new char[] { '-' })[0];
                }
                else if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b(",", 8)))
                {
                    InsertPositionRow = InsertPositionRow.Split(new char[] { ',' })[0];
                }

                // As in ResolveFontName, the text is stripped only when the unstripped name is not
                // itself a FontFiles key.
                if (InsertPositionRow.Contains(LanvoDex.Actions.PdfNamedAction.b("36", 8)) && FontFiles != null && !FontFiles.ContainsKey(InsertPositionRow))
                {
                    InsertPositionRow = InsertPositionRow.Replace(LanvoDex.Actions.PdfNamedAction.b("36", 8), "");
                }

                try
                {
                    // A failed lookup is swallowed, and the value stays as computed so far.
                    if (FontFiles != null && FontFiles.ContainsKey(InsertPositionRow))
                    {
                        InsertPositionRow = FontFiles[InsertPositionRow];
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        var entry = new System.Collections.Generic.KeyValuePair<string, string>(keyValuePair, InsertPositionRow);
        // The pair is cached before it is returned, including the empty pair produced when the
        // source check fails.
        cachedEntry = entry;
        return entry;
    }
}

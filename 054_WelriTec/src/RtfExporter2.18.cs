/*
 * Turns document formatting into text pieces gathered in a style buffer, a body buffer and a
 * header buffer, plus direct writes to a writer. Font names are registered once in the aepr cache:
 * each new font takes a number from idCounter, which NextUniqueName also draws from, and writes
 * two rule lines to the body buffer. Colors are registered once in ColorIndex, numbered from
 * colorCounter, with their RGB components written to the style buffer. GetFontName and
 * GetBidiFontName try the character format's own font first, then fall back through GetFontFamily
 * to the paragraph style and the document defaults. The hasSections flag and separator shape both
 * the cache keys and the text written.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Xml;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Formatting;
using System.Web;
using System.Windows.Forms;
using LanvoDex;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
    #region RegionField

    private string MapFieldType(WelriTec.FieldType t)
    {
        // Each listed field type has its own case, and any value not listed falls to the default
        // branch.
        switch (t)
        {
            case WelriTec.FieldType.FieldRef:
                return "";
            case WelriTec.FieldType.FieldIf:
                return "";
            case WelriTec.FieldType.FieldIndex:
                return "";
            case WelriTec.FieldType.FieldStyleRef:
                return "";
            case WelriTec.FieldType.FieldSequence:
                return "";
            case WelriTec.FieldType.FieldTOC:
                return "";
            case WelriTec.FieldType.FieldInfo:
                return "";
            case WelriTec.FieldType.FieldTitle:
                return "";
            case WelriTec.FieldType.FieldSubject:
                return "";
            case WelriTec.FieldType.FieldAuthor:
                return "";
            case WelriTec.FieldType.FieldKeyWord:
                return "";
            case WelriTec.FieldType.FieldComments:
                return "";
            case WelriTec.FieldType.FieldLastSavedBy:
                return "";
            case WelriTec.FieldType.FieldCreateDate:
                return "";
            case WelriTec.FieldType.FieldSaveDate:
                return "";
            case WelriTec.FieldType.FieldPrintDate:
                return "";
            case WelriTec.FieldType.FieldRevisionNum:
                return "";
            case WelriTec.FieldType.FieldEditTime:
                return "";
            case WelriTec.FieldType.FieldNumPages:
                return "";
            case WelriTec.FieldType.FieldNumWords:
                return "";
            case WelriTec.FieldType.FieldNumChars:
                return "";
            case WelriTec.FieldType.FieldFileName:
                return "";
            case WelriTec.FieldType.FieldTemplate:
                return "";
            case WelriTec.FieldType.FieldDate:
                return "";
            case WelriTec.FieldType.FieldTime:
                return "";
            case WelriTec.FieldType.FieldPage:
                return "";
            case WelriTec.FieldType.FieldQuote:
                return "";
            case WelriTec.FieldType.FieldPageRef:
                return "";
            case WelriTec.FieldType.FieldAsk:
                return "";
            case WelriTec.FieldType.FieldFillIn:
                return "";
            case WelriTec.FieldType.FieldPrint:
                return "";
            case WelriTec.FieldType.FieldGoToButton:
                return "";
            case WelriTec.FieldType.FieldMacroButton:
                return "";
            case WelriTec.FieldType.FieldAutoNumOutline:
                return "";
            case WelriTec.FieldType.FieldAutoNumLegal:
                return "";
            case WelriTec.FieldType.FieldAutoNum:
                return "";
            case WelriTec.FieldType.FieldLink:
                return "";
            case WelriTec.FieldType.FieldSymbol:
                return "";
            case WelriTec.FieldType.FieldMergeField:
                return "";
            case WelriTec.FieldType.FieldUserName:
                return "";
            case WelriTec.FieldType.FieldUserInitials:
                return "";
            case WelriTec.FieldType.FieldUserAddress:
                return "";
            case WelriTec.FieldType.FieldBarCode:
                return "";
            case WelriTec.FieldType.FieldDocVariable:
                return "";
            case WelriTec.FieldType.FieldSection:
                return "";
            case WelriTec.FieldType.FieldSectionPages:
                return "";
            case WelriTec.FieldType.FieldIncludePicture:
                return "";
            case WelriTec.FieldType.FieldIncludeText:
                return "";
            case WelriTec.FieldType.FieldFileSize:
                return "";
            case WelriTec.FieldType.FieldFormTextInput:
                return "";
            case WelriTec.FieldType.FieldFormCheckBox:
                return "";
            case WelriTec.FieldType.FieldNoteRef:
                return "";
            case WelriTec.FieldType.FieldTOA:
                return "";
            case WelriTec.FieldType.FieldPrivate:
                return "";
            case WelriTec.FieldType.FieldAutoText:
                return "";
            case WelriTec.FieldType.FieldAddin:
                return "";
            case WelriTec.FieldType.FieldFormDropDown:
                return "";
            case WelriTec.FieldType.FieldAdvance:
                return "";
            case WelriTec.FieldType.FieldDocProperty:
                return "";
            case WelriTec.FieldType.FieldHyperlink:
                return "";
            case WelriTec.FieldType.FieldAutoTextList:
                return "";
            case WelriTec.FieldType.FieldListNum:
                return "";
            default:
                {
                    return string.Empty;
                }
        }
    }

    private string ColorToHex(System.Drawing.Color c)
    {
        return ColorConverter2.acgu(c).ToString();
    }

    /// <summary>
    /// Only non-empty buffers get the extra piece and a newline, so an empty buffer stays empty.
    /// The order is style, then body, then header.
    /// </summary>
    private void WriteLineSeparators()
    {
        if (StyleBuffer().Count() != 0)
        {
            StyleBuffer().AddText("");
            StyleBuffer().AddText(Environment.NewLine);
        }
        if (BodyBuffer().Count() != 0)
        {
            BodyBuffer().AddText("");
            BodyBuffer().AddText(Environment.NewLine);
        }
        if (HeaderBuffer().Count() != 0)
        {
            HeaderBuffer().AddText("");
            HeaderBuffer().AddText(Environment.NewLine);
        }
    }

    /// <summary>
    /// Null or empty text writes nothing at all, not even the line terminator.
    /// </summary>
    private void WriteText(String text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            writer.Write("");
            writer.Write(text);
            writer.WriteLine("");
        }
    }

    /// <summary>
    /// An empty or null font name returns string.Empty without touching the cache or idCounter,
    /// which is what the fallback calls with an empty name rely on.
    /// </summary>
    private string RegisterStyle(bool bidi, string fontName)
    {
        if (string.IsNullOrEmpty(fontName))
        {
            return string.Empty;
        }
        // The cache key joins the font name with a suffix chosen by hasSections, so each
        // hasSections setting keeps its own cache entry for the same font.
        string suffix = hasSections ? "" : "";
        string key = fontName + suffix;
        // On a cache hit no number is taken and no rule is written. The bidi flag picks aerw, and
        // otherwise aerv is returned.
        if (aepr.ContainsKey(key))
        {
            ImageEntry entry = aepr[key];
            var name = bidi ? entry.aerw : entry.aerv;
            return name;
        }
        string escaped = EscapeTextOrNull(fontName);
        // Both names share one number. For example, with idCounter at 5 both names end in 5 and
        // the counter moves to 6. A later call with the same font returns the cached name and the
        // counter stays at 6.
        int number = idCounter++;
        ImageEntry h = new ImageEntry();
        h.aerv = separator + "" + number;
        h.aerw = separator + "" + number;
        h.aerx = hasSections ? 204 : 0;
        string result = bidi ? h.aerw : h.aerv;
        // The entry is added before the rules are written, and both rules get the same escaped
        // font name.
        aepr.Add(key, h);
        WriteRule(h.aerv, escaped);
        WriteRule(h.aerw, escaped);
        return result;
    }

    /// <summary>
    /// Each call uses up one idCounter value, the same counter that RegisterStyle numbers fonts
    /// from.
    /// </summary>
    private string NextUniqueName(bool inSection)
    {
        if (inSection)
        {
            return separator + "" + idCounter++;
        }
        return separator + "" + idCounter++;
    }

    /// <summary>
    /// Post-increment returns the current nextListId and then moves it on, so the first caller gets
    /// the starting value.
    /// </summary>
    private int NextStyleNumber()
    {
        return nextListId++;
    }

    private int NextColorNumber()
    {
        return colorCounter++;
    }

    private void WriteRule(string name, string value)
    {
        // While aeon is null, every call puts this extra piece in front of the rule, not only the
        // first call.
        if (aeon == null)
        {
            BodyBuffer().AddText("" + separator + "");
        }
        BodyBuffer().AddText("");
        BodyBuffer().AddText(name);
        // The piece written between the name and the value depends on hasSections.
        if (hasSections)
        {
            BodyBuffer().AddText(separator + "");
        }
        else
        {
            BodyBuffer().AddText(separator + "");
        }
        BodyBuffer().AddText("");
        BodyBuffer().AddText(value);
        BodyBuffer().AddText("");
        BodyBuffer().AddText(Environment.NewLine);
    }

    private string GetColorClass(System.Drawing.Color color, string prefix)
    {
        // While secondaryOutput is null, this prefix is written on every call, including calls
        // that find the color already indexed.
        if (secondaryOutput == null)
        {
            StyleBuffer().AddText("" + separator + "");
        }
        // An indexed color returns its stored number and writes nothing more, so each color's RGB
        // entry appears once.
        if (ColorIndex().ContainsKey(color))
        {
            return prefix + ColorIndex()[color].ToString();
        }
        // The index stores colorCounter before NextColorNumber increments it, so the stored number
        // and the returned number agree. For example, with colorCounter at 3, pure red is stored
        // as 3 and 255, 0, 0 is written. The call returns prefix plus "3" and the counter becomes
        // 4, and a repeat call for red returns prefix plus "3" again.
        ColorIndex().Add(color, colorCounter);
        StyleBuffer().AddText(separator + "");
        StyleBuffer().AddInt(color.R);
        StyleBuffer().AddText(separator + "");
        StyleBuffer().AddInt(color.G);
        StyleBuffer().AddText(separator + "");
        StyleBuffer().AddInt(color.B);
        StyleBuffer().AddText("");
        StyleBuffer().AddText(Environment.NewLine);
        return prefix + NextColorNumber();
    }

    private string NormalizeNewLines(string text)
    {
        char carriageReturn = '\r';
        char lineFeed = '\n';
        // Environment.NewLine is replaced first. If line feeds were replaced first, a "\r\n" pair
        // would turn into "\r\r". On Windows "a\r\nb\nc" becomes "a\rb\rc". A null text throws on
        // the first Replace.
        text = text.Replace(Environment.NewLine, carriageReturn.ToString());
        text = text.Replace(lineFeed, carriageReturn);
        return text;
    }

    string GetFontFamily(WelriTec.Formatting.CharacterFormat c, bool isbidi)
    {
        // Formats owned by a list level, or whose owner's owner is the document, get no inherited
        // font and return empty.
        if (c.OwnerBase is WelriTec.Documents.ListLevel)
        {
            return string.Empty;
        }
        if (c.OwnerBase != null && c.OwnerBase.OwnerBase is WelriTec.Document)
        {
            return string.Empty;
        }
        if (c.OwnerBase != null && c.OwnerBase.OwnerBase is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph p = c.OwnerBase.OwnerBase as WelriTec.Documents.Paragraph;
            // 270 is checked for the bidi font and 2 for the regular font, matching FontNameBidi
            // and FontName. A paragraph style only wins when it holds that value.
            if (p.ParaStyle.CharacterFormat.HasValue(isbidi ? 270 : 2))
            {
                return RegisterStyle(isbidi, isbidi ? p.ParaStyle.CharacterFormat.FontNameBidi : p.ParaStyle.CharacterFormat.FontName);
            }
        }
        if (document.DefCharFormat != null)
        {
            if (document.DefCharFormat.HasValue(isbidi ? 270 : 2))
            {
                return RegisterStyle(isbidi, isbidi ? document.DefCharFormat.FontNameBidi : document.DefCharFormat.FontName);
            }
        }
        // This last fallback passes an empty name, so RegisterStyle returns string.Empty.
        return RegisterStyle(isbidi, "");
    }

    string GetFontName(WelriTec.Formatting.CharacterFormat char_fmt)
    {
        bool isOriginal = false;
        // The format's own font is used when its name is non-empty, when key 2 has a value, or
        // when the document has no GrammarSpellingData and key 0 is present. In the last two cases
        // FontName may still be empty, and then RegisterStyle returns string.Empty instead of
        // falling back.
        if (char_fmt.FontName != "")
        {
            isOriginal = true;
        }
        else if (char_fmt.HasValue(2))
        {
            isOriginal = true;
        }
        else if (char_fmt.Document != null && char_fmt.Document.GrammarSpellingData == null && char_fmt.HasKey(0))
        {
            isOriginal = true;
        }
        if (isOriginal)
        {
            return RegisterStyle(false, char_fmt.FontName);
        }
        return GetFontFamily(char_fmt, false);
    }

    string GetBidiFontName(WelriTec.Formatting.CharacterFormat char_fmt)
    {
        bool isBidi = false;
        // This mirrors GetFontName for the bidi font, using FontNameBidi and key 270 in every
        // test. When none of the tests holds, it falls back to GetFontFamily with bidi set.
        if (char_fmt.FontNameBidi != "")
        {
            isBidi = true;
        }
        else if (char_fmt.HasValue(270))
        {
            isBidi = true;
        }
        else if (char_fmt.Document != null && char_fmt.Document.GrammarSpellingData == null && char_fmt.HasKey(270))
        {
            isBidi = true;
        }
        if (isBidi)
        {
            return RegisterStyle(true, char_fmt.FontNameBidi);
        }
        return GetFontFamily(char_fmt, true);
    }
    #endregion

}

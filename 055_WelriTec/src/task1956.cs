/*
 * Helper methods for a disposable class that works over a document tree and its formatting. Some
 * resolve a paragraph's direction or a style's font size by walking from the direct format up
 * through styles and base formats. Others map list, page-number and save-format choices to
 * strings, or clean up text. The rest walk the Owner chain or the sibling list to find the
 * enclosing section, header/footer or field. Shared state is the document field, read by the
 * version lookup, and three counters that hand out increasing ids.
 */
using System;

internal partial class sprọ : System.IDisposable
{
    /// <summary>
    /// Checks in a fixed order, and the first level with key 31 set supplies IsBidi: the direct
    /// format, then the style's own format, then each BaseFormat up the chain. If the direct format
    /// has key 31 set, the style is never looked at. A null style, or a chain with no level setting
    /// the key, gives false.
    /// </summary>
    private bool IsRightToLeftParagraph(WelriTec.Interface.IParagraphStyle style, WelriTec.Formatting.ParagraphFormat format)
    {
        if (format.HasValue(31))
        {
            return format.IsBidi;
        }
        if (style == null)
        {
            return false;
        }
        if (style.ParagraphFormat.HasValue(31))
        {
            return style.ParagraphFormat.IsBidi;
        }
        WelriTec.Formatting.ParagraphFormat baseFormat = (object)style.ParagraphFormat.BaseFormat as WelriTec.Formatting.ParagraphFormat;
        // Stops at a null BaseFormat, or at one that is not a ParagraphFormat, since the "as" cast
        // then yields null.
        while (baseFormat != null)
        {
            if (baseFormat.HasValue(31))
            {
                return baseFormat.IsBidi;
            }
            baseFormat = (object)baseFormat.BaseFormat as WelriTec.Formatting.ParagraphFormat;
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when the style found by name is missing, or when its character format does not
    /// have propertyKey set. The key only decides whether FontSize is read; FontSize is what is
    /// returned, whatever key was passed.
    /// </summary>
    private float GetStyleFontSize(WelriTec.Document doc, short propertyKey)
    {
        int key = 16;
        WelriTec.Documents.Style style = doc.Styles.FindByName(WelriTec.BookmarkStart.b("", key));
        float fontSize = 0f;
        if (style == null)
        {
            return fontSize;
        }
        if (!style.CharacterFormat.HasValue(propertyKey))
        {
            return fontSize;
        }
        fontSize = style.CharacterFormat.FontSize;
        return fontSize;
    }

    /// <summary>
    /// Picks the text from b with key 5 according to the level's pattern type. Any pattern type
    /// without its own case falls to default, so a string is always returned.
    /// </summary>
    private string GetListNumberText(WelriTec.Documents.ListLevel level)
    {
        int key = 5;
        string text = string.Empty;
        switch (level.PatternType)
        {
            case WelriTec.Documents.ListPatternType.Arabic:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.UpRoman:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.LowRoman:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.UpLetter:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.LowLetter:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.Ordinal:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.CardinalText:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.OrdinalText:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.JapaneseCounting:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.JapaneseLegal:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.DecimalEnclosedCircle:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.AiueoFullWidth:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.LeadingZero:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.Bullet:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.IdeographTraditional:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.IdeographZodiac:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.IdeographZodiacTraditional:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.TaiwaneseCounting:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.IdeographLegalTraditional:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.TaiwaneseDigital:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.ChineseCounting:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.ChineseLegalSimplified:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.ChineseCountingThousand:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.KoreanDigital:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.KoreanCounting:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.KoreanLegal:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.KoreanDigital2:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.ListPatternType.Special:
                text = WelriTec.BookmarkStart.b("", key);
                break;
            default:
                text = WelriTec.BookmarkStart.b("", key);
                break;
        }
        return text;
    }

    private char ToControlChar(int value)
    {
        switch (value)
        {
            case 1:
                return '\0';
            case 2:
                return '\u0001';
            case 3:
                return '\u0002';
            case 4:
                return '\u0003';
            case 5:
                return '\u0004';
            case 6:
                return '\u0005';
            case 7:
                return '\u0006';
            case 8:
                return '\u0007';
            default:
                return '\u0008';
        }
    }

    /// <summary>
    /// With no document, returns the string from b with key 1. Otherwise it returns the larger of
    /// two numbers as text: a version chosen by save format, and the value from Settings.ᜁ().
    /// </summary>
    private string GetFileExtension()
    {
        int key = 1;
        if (document == null)
        {
            return WelriTec.BookmarkStart.b("", key);
        }
        int settingsVersion = document.Settings.ᜁ();
        // The starting 14 is always overwritten, because the switch has a default.
        int formatVersion = 14;
        switch (document.SaveFormatType)
        {
            case WelriTec.FileFormat.Docx:
            case WelriTec.FileFormat.Dotx:
            case WelriTec.FileFormat.Docm:
            case WelriTec.FileFormat.Dotm:
                formatVersion = 12;
                break;
            case WelriTec.FileFormat.Docx2010:
            case WelriTec.FileFormat.Dotx2010:
            case WelriTec.FileFormat.Docm2010:
            case WelriTec.FileFormat.Dotm2010:
                formatVersion = 14;
                break;
            case WelriTec.FileFormat.Docx2013:
            case WelriTec.FileFormat.Dotx2013:
            case WelriTec.FileFormat.Docm2013:
            case WelriTec.FileFormat.Dotm2013:
                formatVersion = 15;
                break;
            default:
                formatVersion = 14;
                break;
        }
        // Example: Docx sets 12. If the settings value is 14, the result is "14". With Docx2013
        // set to 15, the result is "15". On a tie the format version is returned, which is the
        // same number.
        if (formatVersion >= settingsVersion)
        {
            // Invariant culture keeps the digits free of culture-specific formatting.
            return formatVersion.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        }
        return settingsVersion.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Applies nine Replace calls in sequence. Each one works on the output of the one before, so
    /// moving a step can change the result.
    /// </summary>
    private string SanitizeText(string text)
    {
        string a;
        int b = 8;
        a = text;
        a = a.Replace(WelriTec.BookmarkStart.b("", b), WelriTec.BookmarkStart.b("", b));
        a = a.Replace(WelriTec.BookmarkStart.b("", b), WelriTec.BookmarkStart.b("", b));
        a = a.Replace(WelriTec.BookmarkStart.b("", b), WelriTec.BookmarkStart.b("", b));
        a = a.Replace(WelriTec.BookmarkStart.b("", b), WelriTec.BookmarkStart.b("", b));
        a = a.Replace(WelriTec.BookmarkStart.b("", b), WelriTec.BookmarkStart.b("", b));
        a = a.Replace(WelriTec.BookmarkStart.b("", b), WelriTec.BookmarkStart.b("", b));
        a = a.Replace(WelriTec.BookmarkStart.b("", b), WelriTec.BookmarkStart.b("", b));
        a = a.Replace(WelriTec.BookmarkStart.b("", b), WelriTec.BookmarkStart.b("", b));
        a = a.Replace(WelriTec.BookmarkStart.b("", b), WelriTec.BookmarkStart.b("", b));
        return a;
    }

    /// <summary>
    /// Four styles have their own case. Every other style, including any added to the enum later,
    /// reaches the final return.
    /// </summary>
    private string GetPageNumberFormat(WelriTec.Documents.PageNumberStyle style)
    {
        int c = 7;
        switch (style)
        {
            case WelriTec.Documents.PageNumberStyle.RomanUpper:
                return WelriTec.BookmarkStart.b("", c);
            case WelriTec.Documents.PageNumberStyle.RomanLower:
                return WelriTec.BookmarkStart.b("", c);
            case WelriTec.Documents.PageNumberStyle.LetterUpper:
                return WelriTec.BookmarkStart.b("", c);
            case WelriTec.Documents.PageNumberStyle.LetterLower:
                return WelriTec.BookmarkStart.b("", c);
        }
        return WelriTec.BookmarkStart.b("", c);
    }

    /// <summary>
    /// Increments and then returns the new value, so each call yields one more than the last. The
    /// first id is one above the counter's starting value.
    /// </summary>
    private int NextTableId()
    {
        return tableCounter = tableCounter + 1;
    }

    private int NextBookmarkId()
    {
        return bookmarkCounter = bookmarkCounter + 1;
    }

    private int NextShapeId()
    {
        return shapeCounter = shapeCounter + 1;
    }

    private string NormalizeNewlines(string text)
    {
        // The platform NewLine is replaced before lone '\n' characters. On Windows this turns
        // "\r\n" into a single '\r' rather than two. Example: "a\r\nb\nc" becomes "a\rb\rc".
        text = text.Replace(System.Environment.NewLine, '\r'.ToString());
        text = text.Replace('\n', '\r');
        // Removes U+0007 and U+0008 outright rather than converting them.
        text = text.Replace('\u0007'.ToString(), string.Empty);
        text = text.Replace('\u0008'.ToString(), string.Empty);
        return text;
    }

    /// <summary>
    /// Starts from obj's owner, so obj itself is never tested. Returns the nearest ancestor that is
    /// a Section or HeaderFooter. With no such ancestor, it returns the topmost owner, or obj when
    /// it has no owner. A null obj throws when Owner is read.
    /// </summary>
    private WelriTec.DocumentObject GetContainingSection(WelriTec.DocumentObject obj)
    {
        WelriTec.DocumentObject current = obj;
        while (current.Owner != null)
        {
            current = current.Owner;
            if ((object)current is WelriTec.Section)
            {
                return current;
            }
            if ((object)current is WelriTec.HeaderFooter)
            {
                return current;
            }
        }
        return current;
    }

    /// <summary>
    /// Only ancestors are tested. A HeaderFooter ancestor also counts, so items in headers and
    /// footers give true along with those in text boxes and footnotes.
    /// </summary>
    private bool IsInFootnoteOrTextBox(WelriTec.DocumentObject obj)
    {
        WelriTec.DocumentObject current = obj;
        while (current.Owner != null)
        {
            current = current.Owner;
            if ((object)current is WelriTec.Fields.TextBox)
            {
                return true;
            }
            if ((object)current is WelriTec.Fields.Footnote)
            {
                return true;
            }
            if ((object)current is WelriTec.HeaderFooter)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Entries inside a header or footer go to a store kept per HeaderFooter. All others go to the
    /// collection returned by doj(). GetContainingSection is evaluated twice here, once for the
    /// test and once for the cast.
    /// </summary>
    private void AddHeaderFooterEntry(WelriTec.Fields.ParagraphBase item, string key, System.Collections.DictionaryEntry entry)
    {
        if ((object)GetContainingSection((WelriTec.DocumentObject)item) is WelriTec.HeaderFooter)
        {
            WelriTec.HeaderFooter headerFooter = (object)GetContainingSection((WelriTec.DocumentObject)item) as WelriTec.HeaderFooter;
            AddToHeaderFooterDictionary(key, headerFooter, entry);
            return;
        }
        doj().Add(key, entry);
    }

    /// <summary>
    /// Walks backward through the previous siblings to find the field start that encloses item,
    /// skipping nested fields that are already complete. Each FieldEnd mark raises depth by one.
    /// Each Field or TableOfContent seen at a depth above zero lowers it by one. The first one seen
    /// at depth 0 is returned, and a TableOfContent yields its TOCField. Example: siblings A, B,
    /// end-of-B, item. Walking back, end-of-B sets depth to 1 and B brings it to 0, so A is
    /// returned. With no match the result is null.
    /// </summary>
    private WelriTec.Fields.ParagraphBase FindTocField(WelriTec.Fields.ParagraphBase item)
    {
        int depth = 0;
        WelriTec.Interface.IDocumentObject sibling = item.PreviousSibling;
        while (sibling != null)
        {
            WelriTec.Fields.Field field = (object)sibling as WelriTec.Fields.Field;
            WelriTec.Fields.TableOfContent toc = (object)sibling as WelriTec.Fields.TableOfContent;
            WelriTec.Fields.FieldMark mark = (object)sibling as WelriTec.Fields.FieldMark;
            if (field != null || toc != null)
            {
                if (depth == 0)
                {
                    if (toc == null)
                    {
                        return field;
                    }
                    return toc.TOCField;
                }
                depth--;
            }
            // This check comes after the field check. A FieldEnd sibling only raises depth for the
            // siblings that come earlier in the walk.
            if (mark != null && mark.Type == WelriTec.Documents.FieldMarkType.FieldEnd)
            {
                depth++;
            }
            sibling = sibling.PreviousSibling;
        }
        return null;
    }
}

/*
 * Helpers for the writer class that turn document enumerations into strings, produce running ids,
 * clean up text, and walk a document object's owner chain or sibling chain. The list-pattern,
 * page-number and control-sequence methods get every literal through ClipboardData.b, a constant
 * paired with a per-method key. The counter methods share the lineCounter, mergeCounter and
 * noteCounter fields with the rest of the class, so each call moves that counter on for every
 * later caller. The ancestor and field lookups only read the tree and change nothing in it.
 */
using System;
using System.Collections;
using System.Globalization;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlWriter : System.IDisposable
{
    private string FormatListNumber(WelriTec.Documents.ListLevel level)
    {
        // The key passed to ClipboardData.b is the same for every branch.
        int key = 1;

        // Several pattern types resolve to the same constant as another type. CardinalText and
        // JapaneseCounting share one, as do TaiwaneseCounting and IdeographLegalTraditional, and
        // IdeographZodiac and Special.
        switch (level.PatternType)
        {
            case WelriTec.Documents.ListPatternType.Arabic:
                return ClipboardData.b("8a0404", key);
            case WelriTec.Documents.ListPatternType.UpRoman:
                return ClipboardData.b("8a221b", key);
            case WelriTec.Documents.ListPatternType.LowRoman:
                return ClipboardData.b("8a0450", key);
            case WelriTec.Documents.ListPatternType.UpLetter:
                return ClipboardData.b("8a040f", key);
            case WelriTec.Documents.ListPatternType.LowLetter:
                return ClipboardData.b("62285a", key);
            case WelriTec.Documents.ListPatternType.Ordinal:
                return ClipboardData.b("8a0481", key);
            case WelriTec.Documents.ListPatternType.CardinalText:
                return ClipboardData.b("8a0343", key);
            case WelriTec.Documents.ListPatternType.OrdinalText:
                return ClipboardData.b("8a0755", key);
            case WelriTec.Documents.ListPatternType.JapaneseCounting:
                return ClipboardData.b("8a0343", key);
            case WelriTec.Documents.ListPatternType.JapaneseLegal:
                return ClipboardData.b("8a1b1b", key);
            case WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand:
                return ClipboardData.b("8a0a1c", key);
            case WelriTec.Documents.ListPatternType.DecimalEnclosedCircle:
                return ClipboardData.b("8a1b041f", key);
            case WelriTec.Documents.ListPatternType.AiueoFullWidth:
                return ClipboardData.b("8a203", key);
            case WelriTec.Documents.ListPatternType.LeadingZero:
                return ClipboardData.b("8a1b46", key);
            case WelriTec.Documents.ListPatternType.Bullet:
                return ClipboardData.b("8a0647", key);
            case WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop:
                return ClipboardData.b("8a0346", key);
            case WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese:
                return ClipboardData.b("8a0252", key);
            case WelriTec.Documents.ListPatternType.IdeographTraditional:
                return ClipboardData.b("8a1b47", key);
            case WelriTec.Documents.ListPatternType.IdeographZodiac:
                return ClipboardData.b("8a0a52", key);
            case WelriTec.Documents.ListPatternType.IdeographZodiacTraditional:
                return ClipboardData.b("8a281b", key);
            case WelriTec.Documents.ListPatternType.TaiwaneseCounting:
                return ClipboardData.b("8a0747", key);
            case WelriTec.Documents.ListPatternType.IdeographLegalTraditional:
                return ClipboardData.b("8a0747", key);
            case WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand:
                return ClipboardData.b("8a0a13", key);
            case WelriTec.Documents.ListPatternType.TaiwaneseDigital:
                return ClipboardData.b("8a280b", key);
            case WelriTec.Documents.ListPatternType.ChineseCounting:
                return ClipboardData.b("8a074f", key);
            case WelriTec.Documents.ListPatternType.ChineseLegalSimplified:
                return ClipboardData.b("8a1702", key);
            case WelriTec.Documents.ListPatternType.ChineseCountingThousand:
                return ClipboardData.b("620f7e", key);
            case WelriTec.Documents.ListPatternType.KoreanDigital:
                return ClipboardData.b("8a280a15", key);
            case WelriTec.Documents.ListPatternType.KoreanCounting:
                return ClipboardData.b("8a1b51", key);
            case WelriTec.Documents.ListPatternType.KoreanLegal:
                return ClipboardData.b("8a041b", key);
            case WelriTec.Documents.ListPatternType.KoreanDigital2:
                return ClipboardData.b("8a040a", key);
            case WelriTec.Documents.ListPatternType.Special:
                return ClipboardData.b("8a0a52", key);
            // These labels fall into the default branch, so they give exactly the same string as
            // any value that has no case of its own.
            case WelriTec.Documents.ListPatternType.Chicago:
            case WelriTec.Documents.ListPatternType.DecimalFullWidth:
            case WelriTec.Documents.ListPatternType.DecimalHalfWidth:
            case WelriTec.Documents.ListPatternType.IdeographEnclosedCircle:
            case WelriTec.Documents.ListPatternType.Hebrew1:
            case WelriTec.Documents.ListPatternType.ArabicAlpha:
            case WelriTec.Documents.ListPatternType.Hebrew2:
            case WelriTec.Documents.ListPatternType.ArabicAbjad:
            default:
                return ClipboardData.b("8a1b0a13", key);
        }
    }

    /// <summary>
    /// Maps indexes 1 to 8 onto chars 0 to 7, so 3 returns (char)2. Every other input, including 0,
    /// negatives and 9 or more, collapses to (char)8.
    /// </summary>
    private char MapIndexToChar(int index)
    {
        switch (index)
        {
            case 1:
                return (char)0;

            case 2:
                return (char)1;

            case 3:
                return (char)2;

            case 4:
                return (char)3;

            case 5:
                return (char)4;

            case 6:
                return (char)5;

            case 7:
                return (char)6;

            case 8:
                return (char)7;

            default:
                return (char)8;
        }
    }

    private string GetCompatibilityLevel()
    {
        // Without msg there is no save format or settings to compare, so a fixed constant is
        // returned.
        if (msg == null)
        {
            return ClipboardData.b("8a18", 14);
        }

        int settingsLevel = msg.Settings.lvr();
        // This level comes from the target save format: 12 for the plain Docx family, 14 for the
        // 2010 family, 15 for the 2013 family, and 14 for anything else.
        int formatLevel = 14;

        switch (msg.SaveFormatType)
        {
            case WelriTec.FileFormat.Docx:
            case WelriTec.FileFormat.Dotx:
            case WelriTec.FileFormat.Docm:
            case WelriTec.FileFormat.Dotm:
                formatLevel = 12;
                break;

            case WelriTec.FileFormat.Docx2010:
            case WelriTec.FileFormat.Dotx2010:
            case WelriTec.FileFormat.Docm2010:
            case WelriTec.FileFormat.Dotm2010:
                formatLevel = 14;
                break;

            case WelriTec.FileFormat.Docx2013:
            case WelriTec.FileFormat.Dotx2013:
            case WelriTec.FileFormat.Docm2013:
            case WelriTec.FileFormat.Dotm2013:
                formatLevel = 15;
                break;

            default:
                formatLevel = 14;
                break;
        }

        // Returns the higher of the two levels. Docx (12) with a settings level of 14 gives "14",
        // while Docx2013 (15) with 14 gives "15". On a tie the two values are equal, so either
        // branch gives the same text.
        if (formatLevel >= settingsLevel)
        {
            // Using the invariant culture keeps the output as plain digits, whatever the thread
            // culture is.
            return formatLevel.ToString(CultureInfo.InvariantCulture);
        }

        return settingsLevel.ToString(CultureInfo.InvariantCulture);
    }

    private string ReplaceControlSequences(string text)
    {
        string result;
        // The same key is shared by every pattern and replacement in this method.
        int key = 19;
        result = text;
        // Each Replace runs on the output of the one before it, so a later pattern can match text
        // that an earlier replacement produced. Reordering these lines can change the result.
        result = result.Replace(ClipboardData.b("6209", key), ClipboardData.b("62090863", key));
        result = result.Replace(ClipboardData.b("8a", key), ClipboardData.b("8a740863", key));
        result = result.Replace(ClipboardData.b("62097b", key), ClipboardData.b("62090863090863", key));
        result = result.Replace(ClipboardData.b("8a740a", key), ClipboardData.b("8a740863090863", key));
        result = result.Replace(ClipboardData.b("0a09627b63", key), ClipboardData.b("0a09629c63", key));
        result = result.Replace(ClipboardData.b("0a090a7b8a74", key), ClipboardData.b("0a090a9c8a74", key));
        result = result.Replace(ClipboardData.b("0a09627b630a098a", key), ClipboardData.b("0a09629c630a098a9c8a74", key));
        result = result.Replace(ClipboardData.b("0a098a7b8a740a0962", key), ClipboardData.b("0a098a9c8a740a0962", key));
        result = result.Replace(ClipboardData.b("620a098a7b8a740a09626209", key), ClipboardData.b("629c9c090a098a9c8a740a0962629c6209", key));
        return result;
    }

    private string FormatPageNumberStyle(WelriTec.Documents.PageNumberStyle style)
    {
        int key = 13;
        // LetterLower, LetterUpper and the default all return the same constant. Only RomanUpper
        // and RomanLower get constants of their own.
        switch (style)
        {
            case WelriTec.Documents.PageNumberStyle.LetterLower:
                return ClipboardData.b("62ff", key);

            case WelriTec.Documents.PageNumberStyle.RomanUpper:
                return ClipboardData.b("62493b", key);

            case WelriTec.Documents.PageNumberStyle.LetterUpper:
                return ClipboardData.b("62ff", key);

            case WelriTec.Documents.PageNumberStyle.RomanLower:
                return ClipboardData.b("6256", key);

            default:
                return ClipboardData.b("62ff", key);
        }
    }

    private int NextLineNumber()
    {
        // Pre-increments and returns the new value, so two calls in a row give consecutive
        // numbers, such as 4 then 5.
        return lineCounter = lineCounter + 1;
    }

    private int NextMergeId()
    {
        return mergeCounter = mergeCounter + 1;
    }

    private int NextNoteId()
    {
        return noteCounter = noteCounter + 1;
    }

    private string NormalizeLineEndings(string text)
    {
        // The platform newline is collapsed first. On Windows this turns "\r\n" into a single
        // '\r'; replacing '\n' first would instead leave "\r\r".
        text = text.Replace(Environment.NewLine, '\r'.ToString());

        // Bare '\n' left after the first step also becomes '\r'. On Windows "a\r\nb\nc" ends up as
        // "a\rb\rc".
        text = text.Replace('\n', '\r');

        // The 0x07 and 0x08 control characters are removed entirely rather than replaced.
        text = text.Replace('\x0007'.ToString(), string.Empty);

        text = text.Replace('\x0008'.ToString(), string.Empty);

        return text;
    }

    /// <summary>
    /// Climbs the owners, starting with the parent rather than obj itself, and stops at the nearest
    /// Section or HeaderFooter. If neither is found, it returns the topmost owner, or obj itself
    /// when obj has no owner. A null obj throws.
    /// </summary>
    private WelriTec.DocumentObject FindAncestorSection(WelriTec.DocumentObject obj)
    {
        WelriTec.DocumentObject current = obj;
        while (current.Owner != null)
        {
            current = current.Owner;
            if (current is WelriTec.Section)
            {
                return current;
            }
            if (current is WelriTec.HeaderFooter)
            {
                return current;
            }
        }

        return current;
    }

    /// <summary>
    /// Returns true when any owner above obj, not obj itself, is a TextBox, a Footnote or a
    /// HeaderFooter. It returns false only after reaching the root without meeting one.
    /// </summary>
    private bool IsInsideFootnoteOrTextBox(WelriTec.DocumentObject obj)
    {
        WelriTec.DocumentObject current = obj;
        while (current.Owner != null)
        {
            current = current.Owner;
            if (current is WelriTec.Fields.TextBox)
            {
                return true;
            }
            if (current is WelriTec.Fields.Footnote)
            {
                return true;
            }
            if (current is WelriTec.HeaderFooter)
            {
                return true;
            }
        }

        return false;
    }

    private void AddEntryToTarget(WelriTec.Fields.ParagraphBase item, string key, DictionaryEntry entry)
    {
        // FindAncestorSection stops at the nearest Section or HeaderFooter. So an item counts as
        // header/footer content only when a HeaderFooter sits closer to it than any Section. The
        // lookup runs twice, and both calls return the same object.
        if (FindAncestorSection(item) is WelriTec.HeaderFooter)
        {
            WelriTec.HeaderFooter headerFooter = FindAncestorSection(item) as WelriTec.HeaderFooter;
            // Header/footer items are registered against their own HeaderFooter. They never reach
            // the mvw() collection.
            RegisterHeaderFooterEntry(key, headerFooter, entry);
            return;
        }

        mvw().Add(key, entry);
    }

    /// <summary>
    /// Searches backward through earlier siblings in the same parent for the field that encloses
    /// item. It returns null when none is found before the first sibling.
    /// </summary>
    private WelriTec.Fields.ParagraphBase FindTocField(WelriTec.Fields.ParagraphBase item)
    {
        // Depth counts nested fields that are complete and lie between item and the candidate.
        // Each FieldEnd met while scanning backward means the next field start found belongs to
        // that nested field and must be skipped.
        int depth = 0;
        WelriTec.Interface.IDocumentObject sibling = item.PreviousSibling;

        while (sibling != null)
        {
            WelriTec.Fields.Field field = sibling as WelriTec.Fields.Field;
            WelriTec.Fields.TableOfContent toc = sibling as WelriTec.Fields.TableOfContent;
            WelriTec.Fields.FieldMark mark = sibling as WelriTec.Fields.FieldMark;

            // For siblings [A, B, end-of-B, item], the scan first sees end-of-B (depth becomes 1).
            // It then sees B and decrements depth to 0 without returning, and finally returns A.
            if (field != null || toc != null)
            {
                if (depth == 0)
                {
                    if (toc == null)
                    {
                        return field;
                    }
                    // A table of contents is reported through its TOCField rather than as the TOC
                    // object itself.
                    return toc.TOCField;
                }
                depth--;
            }

            // The field test runs before this mark test within the same sibling, so a FieldEnd
            // only affects fields that lie further back.
            if (mark != null && mark.Type == WelriTec.Documents.FieldMarkType.FieldEnd)
            {
                depth++;
            }

            sibling = sibling.PreviousSibling;
        }

        return null;
    }
}

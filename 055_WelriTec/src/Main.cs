/*
 * Helpers on the partial class sprᬶ that turn document settings into text, keep running counters
 * and locate where a paragraph item sits in the document tree. GetListPatternString and
 * GetPageNumberStyleString pick a text per enum value through ColumnCollection.b, and GetPageValue
 * formats a count taken from nzy. The three Next…Number methods each advance their own field (oad,
 * oae, oaf), so each call changes shared state. GetContainerOwner walks up the Owner chain and
 * AddEntry uses its result to route a key and entry to one of several collections. FindOwnerField
 * walks back through siblings instead, matching field ends to field starts.
 */
using WelriTec;
using WelriTec.Documents;
using System;

partial class sprᬶ : System.IDisposable {

    /// <summary>
    /// Gets the text for the pattern type of a list level.
    /// </summary>
    /// <param name="level"></param>
    string GetListPatternString(ListLevel level) {
        String text;
        ListPatternType patternType;
        text = string.Empty;
        patternType = level.PatternType;
        // Each case gets its text from ColumnCollection.b with a second argument of 12; values not
        // listed fall to the default branch, so the method always returns a string from that call.
        switch (patternType) {
        case ListPatternType.Arabic:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.UpRoman:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.LowRoman:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.UpLetter:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.LowLetter:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.Ordinal:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.CardinalText:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.OrdinalText:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.JapaneseCounting:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.JapaneseLegal:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.JapaneseDigitalTenThousand:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.DecimalEnclosedCircle:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.AiueoFullWidth:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.LeadingZero:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.Bullet:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.DecimalEnclosedFullstop:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.DecimalEnclosedCircleChinese:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.IdeographTraditional:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.IdeographZodiac:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.IdeographZodiacTraditional:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.TaiwaneseCounting:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.IdeographLegalTraditional:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.TaiwaneseCountingThousand:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.TaiwaneseDigital:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.ChineseCounting:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.ChineseLegalSimplified:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.ChineseCountingThousand:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.KoreanDigital:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.KoreanCounting:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.KoreanLegal:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.KoreanDigital2:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        case ListPatternType.Special:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        default:
            text = WelriTec.Collections.ColumnCollection.b("", 12);
            break;
        }
        return text;
    }

    /// <summary>
    /// Translates a number from 1 to 8 into a character.
    /// </summary>
    /// <param name="value"></param>
    char ToControlCharacter(int value) {
        // Values 1 through 8 map to U+0000 through U+0007, so an input n gives the character with
        // code n − 1; for example 3 gives U+0002.
        switch (value) {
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
        // Any other input, including 0, negative numbers and anything above 8, gives U+0008.
        // NormalizeLineBreaks removes both U+0007 (from input 8) and U+0008 (from this branch).
        default:
            return '\u0008';
        }
    }

    /// <summary>
    /// Gets the larger of the two document counts as text.
    /// </summary>
    /// <returns></returns>
    string GetPageValue() {
        int settingsCount, documentCount;
        // With no nzy object there are no counts to compare, so a fixed text from
        // ColumnCollection.b with argument 3 is returned.
        if (nzy == null)
            return WelriTec.Collections.ColumnCollection.b("", 3);
        settingsCount = nzy.Settings.ᜂ();
        documentCount = nzy.bmr();
        // On a tie the document count is returned, which is the same number either way; for
        // example settings 4 and document 7 give "7". The invariant culture keeps the text
        // independent of the current thread culture.
        if (documentCount >= settingsCount)
            return documentCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        return settingsCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Replaces a fixed set of substrings by their replacements.
    /// </summary>
    /// <param name="input"></param>
    string ReplaceSpecialText(string input) {
        string result;
        // Each Replace works on the result of the one before, so the replacements run in this
        // order, and text produced by an earlier step can be matched again by a later one.
        result = input;
        result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        result = result.Replace(WelriTec.Collections.ColumnCollection.b("", 0), WelriTec.Collections.ColumnCollection.b("", 0));
        return result;
    }

    /// <summary>
    /// Gets the string page number style.
    /// </summary>
    /// <returns></returns>
    string GetPageNumberStyleString(PageNumberStyle style) {
        // Only the four roman and letter styles have their own case; every other style, including
        // plain arabic, reaches the return after the switch.
        switch (style) {
        case PageNumberStyle.RomanUpper:
            return WelriTec.Collections.ColumnCollection.b("", 13);
        case PageNumberStyle.RomanLower:
            return WelriTec.Collections.ColumnCollection.b("", 13);
        case PageNumberStyle.LetterUpper:
            return WelriTec.Collections.ColumnCollection.b("", 13);
        case PageNumberStyle.LetterLower:
            return WelriTec.Collections.ColumnCollection.b("", 13);
        }
        return WelriTec.Collections.ColumnCollection.b("", 13);
    }

    /// <summary>
    /// Increments the paragraph counter and returns it.
    /// </summary>
    /// <returns></returns>
    int NextParagraphNumber()
    {
        // Adds one and returns the new value, so a counter at 0 yields 1 on the first call.
        return oad = oad + 1;
    }

    /// <summary>
    /// Increments the page counter and returns it.
    /// </summary>
    /// <returns></returns>
    int NextPageNumber()
    {
        // Same pattern as NextParagraphNumber, but on the separate field oae, so page numbers
        // advance independently of paragraphs and tables.
        return oae = oae + 1;
    }

    /// <summary>
    /// Increments the table counter and returns it.
    /// </summary>
    /// <returns></returns>
    int NextTableNumber()
    {
        // Works on its own field oaf; calling it more than once for the same table advances the
        // count each time.
        return oaf = oaf + 1;
    }

    /// <summary>
    /// Replaces all occurrences of the desired characters 
    /// by the replacements.
    /// </summary>
    /// <param name="text"></param>
    string NormalizeLineBreaks(string text)
    {
        // The platform newline must be replaced before single '\n' characters; on Windows,
        // "a\r\nb\nc" becomes "a\rb\rc", whereas doing '\n' first would turn "\r\n" into "\r\r".
        text = text.Replace(System.Environment.NewLine,
            '\r'.ToString());
        text = text.Replace('\n', '\r');
        // U+0007 and U+0008 are dropped after line breaks are unified, so they leave no gap; the
        // result uses only '\r' as a line break.
        text = text.Replace(
            '\u0007'.ToString(),
            string.Empty);
        text = text.Replace(
            '\u0008'.ToString(),
            string.Empty);
        return text;
    }

    /// <summary>
    /// Walks up the owners of a document object to the nearest
    /// section, header/footer, comment or footnote; returns the
    /// topmost owner when there is none.
    /// </summary>
    /// <param name="item"></param>
    WelriTec.DocumentObject GetContainerOwner(WelriTec.DocumentObject item)
    {
        // The item itself is never tested, only its owners; an item with no owner is returned
        // unchanged, and a null item throws NullReferenceException when Owner is read.
        DocumentObject current = item;
        // The nearest matching owner wins, so a comment inside a section returns the comment, not
        // the section.
        while (current.Owner != null)
        {
            current = current.Owner;
            if (current is WelriTec.Section)
                return current;
            if (current is WelriTec.HeaderFooter)
                return current;
            if (current is WelriTec.Fields.Comment)
                return current;
            if (current is WelriTec.Fields.Footnote)
                return current;
        }
        // No section, header/footer, comment or footnote was found, so current is the root of the
        // owner chain.
        return current;
    }

    /// <summary>
    /// Determines whether a document object lies inside
    /// a text box, a footnote or a header/footer.
    /// </summary>
    /// <param name="item"></param>
    bool IsInTextBoxFootnoteOrHeaderFooter(WelriTec.DocumentObject item)
    {
        DocumentObject current = item;
        // Like GetContainerOwner, this starts at the item's owner and checks every ancestor up to
        // the root; comments and sections do not count, so an item only inside those returns
        // false.
        while (current.Owner != null)
        {
            current = current.Owner;
            if (current is WelriTec.Fields.TextBox)
                return true;
            if (current is WelriTec.Fields.Footnote)
                return true;
            if (current is WelriTec.HeaderFooter)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Adds the key and entry to the collection that matches
    /// the container of the paragraph item.
    /// </summary>
    /// 
    /// <param name="item"></param>
    /// <param name="key"></param>
    /// <param name="entry"></param>
    void AddEntry(WelriTec.Fields.ParagraphBase item, string key, System.Collections.DictionaryEntry entry)
    {
        DocumentObject container; HeaderFooter headerFooter; WelriTec.Fields.Footnote footnote;
        // Routing depends on the nearest container only, so an entry in a footnote inside a
        // header/footer, or the reverse, goes to whichever of the two is closer.
        container = GetContainerOwner(item);
        // Header/footer entries go through ᜀ together with the header/footer itself, unlike the
        // other cases, which add key and entry straight to a collection.
        if (container is HeaderFooter)
        {
            headerFooter = container as HeaderFooter;
            ᜀ(key, headerFooter, entry);
            return;
        }
        if (container is WelriTec.Fields.Comment)
        {
            ᝊ().Add(key, entry);
            return;
        }
        if (container is WelriTec.Fields.Footnote)
        {
            footnote = container as WelriTec.Fields.Footnote;
            // Footnotes are split by type: any FootnoteType other than Footnote goes to ᝈ(), and
            // plain footnotes go to ᝉ().
            if (footnote.FootnoteType != FootnoteType.Footnote)
            {
                ᝈ().Add(key, entry);
                return;
            }
            ᝉ().Add(key, entry);
            return;
        }
        // Reached for sections and for items whose owner chain ends without any of the checked
        // container types.
        ᝧ().Add(key, entry);
    }

    /// <summary>
    /// Moves back sibling by sibling to find the field that
    /// the paragraph item belongs to, skipping nested fields.
    /// For a table of contents its TOC field is returned.
    /// </summary>
    /// <param name="item"></param>
    WelriTec.Fields.ParagraphBase FindOwnerField(WelriTec.Fields.ParagraphBase item)
    {
        // depth counts field ends passed that still lack their start, so fields nested between the
        // item and its owner field are skipped.
        int depth = 0; WelriTec.Interface.IDocumentObject sibling;
        sibling = item.PreviousSibling;
        while (sibling != null)
        {
            WelriTec.Fields.Field field = sibling as WelriTec.Fields.Field;
            WelriTec.Fields.TableOfContent toc = sibling as WelriTec.Fields.TableOfContent;
            WelriTec.Fields.FieldMark mark = sibling as WelriTec.Fields.FieldMark;
            // A Field or TableOfContent seen while depth is above 0 is the start of a nested field
            // whose end was already passed, so it cancels one pending end.
            if (field != null || toc != null)
            {
                // Trace: for siblings [Field A, Field B, FieldEnd, item], walking back sees
                // FieldEnd (depth 1), then Field B (depth back to 0, skipped), then Field A at
                // depth 0, which is returned.
                if (depth == 0)
                {
                    if (toc != null)
                        return toc.TOCField;
                    return field;
                }
                depth--;
            }
            // Only FieldEnd marks raise depth; other field marks, such as separators, are passed
            // over without changing it.
            if (mark != null && mark.Type == WelriTec.Documents.FieldMarkType.FieldEnd)
                depth++;
            sibling = sibling.PreviousSibling;
        }
        // Reached when the first sibling is passed without an unmatched field start, including
        // when the item has no previous sibling at all.
        return null;
    }
}

/*
 * Builds pieces of the writer's output: names for field types, colour entries, font-name entries
 * and delimited text runs. The colour and font helpers append full entries to the builders
 * returned by SectionBuilder() and DefaultsBuilder(). They hand back a short generated reference,
 * so callers place the reference where the value is used while the entry collects in a builder.
 * Numbering comes from three instance counters (sectionIndex, fieldIndex, colorIndex2) that only
 * grow. ColorIndex() remembers which number each colour received, so a repeated colour reuses it.
 * FlushBuffers closes each non-empty builder, so it belongs after the last entry has been added.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;

using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Tables;
using WelriTec.Interface;

internal partial class RtfWriter : DocumentWriterBase
{
    /// <summary>
    /// Maps a FieldType to the name text written for it by returning either a decoded constant or
    /// string.Empty. A value not listed in the switch falls through to the final return, so unknown
    /// enum members also yield string.Empty rather than throwing.
    /// </summary>
    private string ResolveFieldName(FieldType fieldType)
    {
        switch (fieldType)
        {
            case FieldType.FieldQuote:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldNoteRef:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldDocProperty:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldStyleRef:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldAutoTextList:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldPrintDate:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldTOA:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldNumChars:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldEditTime:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldTime:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldUserName:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldIncludeText:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldCreateDate:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldBarCode:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldMergeField:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldIf:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldSectionPages:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldTitle:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldIncludePicture:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldPage:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldHyperlink:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldFormCheckBox:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldDate:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldSequence:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldFileSize:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldFillIn:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldFileName:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldMacroButton:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldAuthor:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldLink:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldGoToButton:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldSaveDate:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldIndex:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldTemplate:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldAutoText:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldAdvance:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldUserAddress:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldFormDropDown:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldAsk:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldSection:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldAutoNumLegal:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldDocVariable:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldPrint:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldInfo:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldSymbol:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldRevisionNum:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldTOC:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldSubject:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldComments:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldNumWords:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldLastSavedBy:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldNumPages:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldAutoNumOutline:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldRef:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldPageRef:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldListNum:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldKeyWord:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            // This case and most of those below return string.Empty, so callers get no name for
            // these field types. FieldPrivate, FieldFormTextInput, FieldAutoNum, FieldUserInitials
            // and FieldAddin are the exceptions that still return the decoded constant.
            case FieldType.FieldMergeRec:
                return string.Empty;
            case FieldType.FieldPrivate:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldFormTextInput:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldAutoNum:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldUserInitials:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldRefDoc:
                return string.Empty;
            case FieldType.FieldTOCEntry:
                return string.Empty;
            case FieldType.FieldSet:
                return string.Empty;
            case FieldType.FieldFootnoteRef:
                return string.Empty;
            case FieldType.FieldIndexEntry:
                return string.Empty;
            case FieldType.FieldSkipIf:
                return string.Empty;
            case FieldType.FieldExpression:
                return string.Empty;
            case FieldType.FieldInclude:
                return string.Empty;
            case FieldType.FieldNextIf:
                return string.Empty;
            case FieldType.FieldData:
                return string.Empty;
            case FieldType.FieldNext:
                return string.Empty;
            case FieldType.FieldDDE:
                return string.Empty;
            case FieldType.FieldDDEAuto:
                return string.Empty;
            case FieldType.FieldGlossary:
                return string.Empty;
            case FieldType.FieldFormula:
                return string.Empty;
            case FieldType.FieldImport:
                return string.Empty;
            case FieldType.FieldCompare:
                return string.Empty;
            case FieldType.FieldSubscriber:
                return string.Empty;
            case FieldType.FieldOCX:
                return string.Empty;
            case FieldType.FieldEmbed:
                return string.Empty;
            case FieldType.FieldAddin:
                return BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 9);
            case FieldType.FieldDatabase:
                return string.Empty;
        }
        // Reached only for FieldType values that no case handles.
        return string.Empty;
    }

    /// <summary>
    /// Returns the string form of whatever ColorConverter.ToRgb produces for the colour; unlike
    /// FormatColorReference it adds nothing to any builder or to the colour index.
    /// </summary>
    private string FormatColorHex(Color color)
    {
        return ColorConverter.ToRgb(color).ToString();
    }

    /// <summary>
    /// Appends the same decoded closing text and a newline to the section, defaults and document
    /// builders, but only to builders that already hold content. An empty builder stays empty, so
    /// no terminator appears for a part that was never started. Each call appends again, so calling
    /// it twice leaves two terminators in every non-empty builder.
    /// </summary>
    private void FlushBuffers()
    {
        if (SectionBuilder().Length() > 0)
        {
            SectionBuilder().Append(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 12));
            SectionBuilder().Append(Environment.NewLine);
        }
        if (DefaultsBuilder().Length() > 0)
        {
            DefaultsBuilder().Append(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 12));
            DefaultsBuilder().Append(Environment.NewLine);
        }
        if (DocumentBuilder().Length() > 0)
        {
            DocumentBuilder().Append(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 12));
            DocumentBuilder().Append(Environment.NewLine);
        }
    }

    /// <summary>
    /// Writes text to writer with the same decoded delimiter on both sides, finishing with the line
    /// break that WriteLine adds. Null or empty text writes nothing at all, not even the
    /// delimiters.
    /// </summary>
    private void WriteText(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            writer.Write(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 0));
            writer.Write(text);
            writer.WriteLine(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 0));
        }
    }

    /// <summary>
    /// Builds a name from Separator, a decoded constant and the current sectionIndex, then advances
    /// sectionIndex, so successive calls give distinct names. With sectionIndex at 4 the result
    /// ends in 4 and the next call's result ends in 5. The isBidiFont argument selects between two
    /// return statements built from the same parts.
    /// </summary>
    private string NextUniqueName(bool isBidiFont)
    {
        if (isBidiFont)
        {
            return Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 10) + sectionIndex++;
        }
        return Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 10) + sectionIndex++;
    }

    /// <summary>
    /// Post-increment: returns the current fieldIndex and then advances it, so a counter starting
    /// at 0 yields 0, then 1, then 2.
    /// </summary>
    private int NextFieldIndex()
    {
        return fieldIndex++;
    }

    /// <summary>
    /// Returns colorIndex2 before incrementing it. FormatColorReference relies on this order: it
    /// stores colorIndex2 in ColorIndex() first and then calls this, so the stored number and the
    /// returned number match.
    /// </summary>
    private int NextColorIndex()
    {
        return colorIndex2++;
    }

    /// <summary>
    /// Adds one name/value entry, followed by a newline, to the defaults builder. GetFontName and
    /// GetFontNameBidi use it to record the font behind each generated name.
    /// </summary>
    private void WriteStyledPair(string name, string value)
    {
        // The test is on the field defaultsBuilder rather than on the builder's length. While that
        // field is null, a leading header made of decoded text and Separator is appended before
        // the entry.
        if (defaultsBuilder == null)
        {
            DefaultsBuilder().Append(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 8) + Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 8));
        }
        DefaultsBuilder().Append(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 8));
        DefaultsBuilder().Append(name);
        // Both branches place a Separator and decoded text between the name and the value.
        if (hasHeaders)
        {
            DefaultsBuilder().Append(Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 8));
        }
        else
        {
            DefaultsBuilder().Append(Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 8));
        }
        DefaultsBuilder().Append(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 8));
        // The value is appended as given; nothing in this method escapes it or normalises its line
        // breaks.
        DefaultsBuilder().Append(value);
        DefaultsBuilder().Append(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 8));
        DefaultsBuilder().Append(Environment.NewLine);
    }

    /// <summary>
    /// Returns prefix plus the number assigned to the colour, appending a new colour entry to the
    /// section builder the first time that colour is seen. For a new colour with colorIndex2 at 3,
    /// the dictionary maps it to 3, the entry is appended, prefix + "3" is returned and the counter
    /// moves to 4. A later call with the same colour returns prefix + "3" again and leaves the
    /// counter at 4.
    /// </summary>
    private string FormatColorReference(Color color, string prefix)
    {
        // While the secondaryBuffer field is null, a leading header is appended ahead of the
        // colour entry.
        if (secondaryBuffer == null)
        {
            SectionBuilder().Append(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 5) + Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 5));
        }
        // Keys compare with System.Drawing Color equality, which also considers whether a colour
        // is a named one. A named colour and an ARGB-built colour with the same channels can
        // therefore receive separate entries and numbers.
        if (ColorIndex().ContainsKey(color))
        {
            return prefix + ColorIndex()[color];
        }
        // The number is recorded before NextColorIndex advances the counter, so the dictionary
        // holds the same value this call returns.
        ColorIndex().Add(color, colorIndex2);
        // Opaque gray, with R, G and B all 192, is written with decoded text in place of its three
        // numeric channels. Any other alpha or channel value takes the numeric path below.
        if (color.A == 255 && color.R == 192 && color.G == 192 && color.B == 192)
        {
            SectionBuilder().Append(Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 5)
                + Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 5)
                + Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 5)
                + Environment.NewLine);
            return prefix + NextColorIndex();
        }
        // Only R, G and B are written, each as an int. Colours that differ only in alpha therefore
        // produce identical entry text while still getting separate dictionary keys and numbers.
        SectionBuilder().Append(Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 5));
        SectionBuilder().Append((int)color.R);
        SectionBuilder().Append(Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 5));
        SectionBuilder().Append((int)color.G);
        SectionBuilder().Append(Separator + BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 5));
        SectionBuilder().Append((int)color.B);
        SectionBuilder().Append(BookmarkStart.DecodeString("\u254b\u2535\u2573\u255e\u2528\u2562\u2576\u2625", 5));
        SectionBuilder().Append(Environment.NewLine);
        return prefix + NextColorIndex();
    }

    /// <summary>
    /// Converts every line break to a lone '\r'. Environment.NewLine is replaced first so that,
    /// where it is "\r\n", the pair becomes a single '\r'; replacing '\n' first would turn that
    /// pair into "\r\r". Example with "\r\n" as NewLine: "a\r\nb\nc" becomes "a\rb\nc" and then
    /// "a\rb\rc". A lone '\r' already in the text is left as it is.
    /// </summary>
    private string NormalizeNewlines(string text)
    {
        char c = '\r';
        char c2 = '\n';
        text = text.Replace(Environment.NewLine, c.ToString());
        text = text.Replace(c2, c);
        return text;
    }

    /// <summary>
    /// Records the format's font name under a generated name in the defaults builder and returns
    /// that name, when any of three conditions holds. Otherwise it returns string.Empty, records
    /// nothing and leaves sectionIndex unchanged.
    /// </summary>
    private string GetFontName(CharacterFormat format)
    {
        // The three tests below are alternatives, and any one is enough: the font name differs
        // from the decoded constant, HasValue(2) is true, or HasKey(0) is true for a format whose
        // Document exists and has null GrammarSpellingData.
        bool flag = false;
        if (format.FontName != BookmarkStart.DecodeString("\u2565\u2617\u2565\u2545\u2570\u2511\u2530\u257c\u2523\u255b\u2527\u254f\u2573\u2507\u254b\u2505\u2569\u2535\u2561\u2535\u2618\u2533\u2539\u255e\u2506\u255d\u2618\u2645\u2629", 19))
        {
            flag = true;
        }
        if (format.HasValue(2))
        {
            flag = true;
        }
        // Document is checked first so GrammarSpellingData is never read from a format that has no
        // document.
        if (format.Document != null && format.Document.GrammarSpellingData == null && format.HasKey(0))
        {
            flag = true;
        }
        if (flag)
        {
            // false is passed because this is the non-bidi font name.
            string result = NextUniqueName(false);
            WriteStyledPair(result, format.FontName);
            return result;
        }
        return string.Empty;
    }

    /// <summary>
    /// Counterpart of GetFontName for FontNameBidi, with key 61 used for both the HasValue and the
    /// HasKey test. Unlike GetFontName it never returns string.Empty: when no condition holds it
    /// still generates a name and records it against the decoded constant.
    /// </summary>
    private string GetFontNameBidi(CharacterFormat format)
    {
        bool flag = false;
        if (format.FontNameBidi != BookmarkStart.DecodeString("\u2565\u2617\u2565\u2545\u2570\u2511\u2530\u257c\u2523\u255b\u2527\u254f\u2573\u2507\u254b\u2505\u2569\u2535\u2561\u2535\u2618\u2533\u2539\u255e\u2506\u255d\u2618\u2645\u2629", 19))
        {
            flag = true;
        }
        if (format.HasValue(61))
        {
            flag = true;
        }
        if (format.Document != null && format.Document.GrammarSpellingData == null && format.HasKey(61))
        {
            flag = true;
        }
        if (flag)
        {
            string result = NextUniqueName(true);
            WriteStyledPair(result, format.FontNameBidi);
            return result;
        }
        // On this fallback path a name is also taken from sectionIndex, so every call advances the
        // counter whichever path runs.
        string result2 = NextUniqueName(true);
        WriteStyledPair(result2, BookmarkStart.DecodeString("\u2565\u2617\u2565\u2545\u2570\u2511\u2530\u257c\u2523\u255b\u2527\u254f\u2573\u2507\u254b\u2505\u2569\u2535\u2561\u2535\u2618\u2533\u2539\u255e\u2506\u255d\u2618\u2645\u2629", 19));
        return result2;
    }
}

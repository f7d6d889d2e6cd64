/// <summary>
/// Turns one run element from the reader into document objects such as text ranges, fields,
/// footnotes, comments, shapes and breaks, and passes each to context.nxd. WriteFormattedRun first
/// reads the run's attributes into a CharacterFormat. ReadRunContent then sends each child element
/// to a handler through a cached name-to-index table. Unknown names fall through to
/// TryWriteSpecialField, whose own table also loops back into WriteFormattedRun for nested runs.
/// The handlers share the reader's TextBuffer: text piles up there, and FlushText turns it into a
/// TextRange or appends it to a current MergeField. Most handlers therefore flush before or after
/// adding their own object, so content keeps document order.
/// </summary>
internal class DocumentRunWriter
{
    /// <summary>
    /// Space and tab, set in the static constructor; ReadText trims these from the ends of a text
    /// node when whitespace is not preserved.
    /// </summary>
    private static readonly char[] TrimChars;

    private DocumentRunWriter()
    {
    }

    /// <summary>
    /// Passes a null format, so WriteFormattedRun builds a fresh CharacterFormat for the run.
    /// </summary>
    internal static void WriteRun(DocumentContext4 context)
    {
        WriteFormattedRun(context, null);
    }

    /// <summary>
    /// Loops over the run's attributes with reader.jhw(), storing recognised values on format
    /// through SetAttr. It then reads the child content and flushes any leftover buffered text. A
    /// caller-supplied format is changed in place, so nested runs reached through
    /// TryWriteSpecialField keep building on the same object.
    /// </summary>
    internal static void WriteFormattedRun(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        int stringKey = 8;
        // A new format is bound to the context's document, so a run with no parent formatting
        // starts from that format's defaults.
        if (format == null)
        {
            format = new WelriTec.Formatting.CharacterFormat((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c());
        }

        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jhw())
        {
            string name = reader.jhl();
            // Null names and names equal to this string are skipped before the other comparisons
            // run.
            if (name == null || name == WelriTec.BookmarkStart.b("", stringKey))
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                // MeasureConverter.dim yields int.MinValue when there is no usable value, and that
                // case is skipped. A value equal to reader.Level() is also skipped: with a Level
                // of 24, a parsed 24 sets nothing, while 28 sets attribute 40.
                int size = MeasureConverter.dim(reader.jhn());
                if (size != int.MinValue && size != reader.Level())
                {
                    format.SetAttr(40, size);
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                int value = MeasureConverter.dim(reader.jhn());
                // Only the int.MinValue sentinel is filtered here; any other parsed value, zero
                // and negatives included, is stored as attribute 30.
                if (value != int.MinValue)
                {
                    format.SetAttr(30, value);
                }
            }
        }

        // Children are read only after every attribute has been applied, so text in the children
        // gets the complete format. The final flush writes text still buffered when the loop ends.
        ReadRunContent(context, format);
        FlushText(context, format);
    }

    /// <summary>
    /// Reads each child of the current element until reader.jht(elementName) stops the loop. Known
    /// names are sent to a handler by index; any other name goes to TryWriteSpecialField. Nearly
    /// every case flushes the TextBuffer afterwards, so each child's text becomes its own range in
    /// order.
    /// </summary>
    private static void ReadRunContent(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        int stringKey = 10;
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // reader.jhv() is called before the element name is read, and that name is then the limit
        // passed to jht on every pass.
        reader.jhv();
        string elementName = reader.jhl();
        while (reader.jht(elementName))
        {
            string name = reader.jhl();
            int index;
            if (name != null)
            {
                // The 25-entry name table is built on first use and cached in the static
                // LookupTables.ahox, so later calls reuse it. Each index 0 to 24 appears once and
                // is matched by the switch below.
                if (LookupTables.ahox == null)
                {
                    System.Collections.Generic.Dictionary<string, int> elementIndices = new System.Collections.Generic.Dictionary<string, int>(25);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 11);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 12);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 13);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 14);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 15);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 16);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 17);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 18);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 19);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 20);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 21);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 22);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 23);
                    elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 24);
                    LookupTables.ahox = elementIndices;
                }

                // A name missing from the table leaves the switch and reaches the
                // TryWriteSpecialField fallback at the end of the loop body.
                if (LookupTables.ahox.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // Run properties are applied into the shared format. There is no
                            // flush, because this case adds no text.
                            RunFormatApplier.ApplyRunProperties(context, format);
                            continue;
                        case 1:
                        case 2:
                            ReadText(context, format);
                            FlushText(context, format);
                            continue;
                        case 3:
                        case 4:
                            // After a field code is read, the reader's isMarked flag is cleared,
                            // so the next field code is again checked against the current field in
                            // ReadFieldCode.
                            ReadFieldCode(context, format);
                            context.__nb17ef6d19c7a5b1ee83b907c().isMarked = false;
                            FlushText(context, format);
                            continue;
                        case 5:
                            // Cases 5 to 7 append a fixed FieldKeys value to the buffer and flush
                            // it at once, so it becomes its own range or is appended to a current
                            // merge field.
                            reader.TextBuffer().Append(FieldKeys.uvg);
                            FlushText(context, format);
                            continue;
                        case 6:
                            reader.TextBuffer().Append(FieldKeys.uvs);
                            FlushText(context, format);
                            continue;
                        case 7:
                            reader.TextBuffer().Append(FieldKeys.uvj);
                            FlushText(context, format);
                            continue;
                        case 8:
                            // WriteSymbol flushes on its own before adding the symbol, so no flush
                            // follows it here.
                            WriteSymbol(context, format);
                            continue;
                        case 9:
                        case 10:
                            ReadFootnote(context, format, WelriTec.FootnoteType.Endnote);
                            FlushText(context, format);
                            continue;
                        case 11:
                        case 12:
                            ReadFootnote(context, format, WelriTec.FootnoteType.Footnote);
                            FlushText(context, format);
                            continue;
                        case 13:
                        case 14:
                            // Each control character is written as a one-character TextRange.
                            // WriteCharacter flushes any pending text first, so the character
                            // keeps its place in the order.
                            WriteCharacter(context, format, '\u0002');
                            FlushText(context, format);
                            continue;
                        case 15:
                            WriteCharacter(context, format, '\u0003');
                            FlushText(context, format);
                            continue;
                        case 16:
                            WriteCharacter(context, format, '\u0004');
                            FlushText(context, format);
                            continue;
                        case 17:
                        case 18:
                            ReadComment(context, format);
                            FlushText(context, format);
                            continue;
                        // These two names are recognised but add nothing, and they do not reach
                        // the fallback below.
                        case 19:
                        case 21:
                            continue;
                        case 20:
                            // SkipElement has an empty body, so this case only flushes pending
                            // text.
                            SkipElement(context, format);
                            FlushText(context, format);
                            continue;
                        case 22:
                            ReadTab(context, format);
                            FlushText(context, format);
                            continue;
                        case 23:
                        case 24:
                            ReadBreak(context, format);
                            FlushText(context, format);
                            continue;
                    }
                }
            }

            // TryWriteSpecialField returns false for a null or unknown name. The reader is then
            // moved on with jht(), so the loop does not stop on an element it cannot handle.
            if (!TryWriteSpecialField(context, format))
            {
                reader.jht();
            }
        }
    }

    /// <summary>
    /// Creates a Tab for the context's document, then drains the element's attributes with an empty
    /// jhw() loop.
    /// </summary>
    private static void ReadTab(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        new WelriTec.Tab((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c());
        while (reader.jhw())
        {
        }
    }

    /// <summary>
    /// Turns the reader's TextBuffer into document content. An empty buffer returns at once. When
    /// the reader's current field is a MergeField, the text goes into that field instead of a new
    /// range. Otherwise a TextRange carrying format is passed to context.nxd. The buffer is cleared
    /// only on those two paths: text that fails Utilities.IsNonEmptyString stays buffered and is
    /// joined to the next flush.
    /// </summary>
    private static void FlushText(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        if (reader.TextBuffer().Length <= 0)
        {
            return;
        }

        WelriTec.Fields.TextRange range = null;
        string text = reader.TextBuffer().ToString();
        if (reader.CurrentField() is WelriTec.Fields.MergeField)
        {
            range = reader.CurrentField();
            string fieldText = text;
            // With bidi formatting, the text is reversed before it goes into the merge field, and
            // Bidi is turned off on the shared format. This keeps later flushes that use the same
            // format object from reversing again.
            if (format != null && format.Bidi && fieldText != null)
            {
                fieldText = ReverseText(fieldText);
                format.Bidi = false;
            }

            // Only the first piece of text sets the field's format. Later pieces are appended as
            // they are, so "ab" and then "cd" give "abcd" formatted like the first piece.
            if (range.Text == string.Empty)
            {
                range.Text = fieldText;
                range.ApplyCharacterFormat(format);
            }
            else
            {
                range.Text += fieldText;
            }

            reader.TextBuffer().Length = 0;
            return;
        }

        if (Utilities.IsNonEmptyString(text))
        {
            range = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), text, format);
            context.nxd((WelriTec.DocumentObject)range);
            reader.TextBuffer().Length = 0;
        }
    }

    /// <summary>
    /// Builds the reversed string one char at a time, so "ab1" becomes "1ba". A surrogate pair
    /// comes out with its two halves swapped.
    /// </summary>
    private static string ReverseText(string text)
    {
        char[] chars = text.ToCharArray();
        string result = string.Empty;
        for (int i = chars.Length - 1; i >= 0; i--)
        {
            result += chars[i].ToString();
        }

        return result;
    }

    /// <summary>
    /// Reads field code text from the children of the current element. With no current field, or
    /// when the reader is marked, a new field is created, formatted, locked per the reader flag,
    /// added, pushed on the field stack, and the loop goes on. With a current field, the code is
    /// either written as a plain TextRange or appended to that field, and the method returns after
    /// that one child. A null or empty code also returns.
    /// </summary>
    private static void ReadFieldCode(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        string elementName = reader.jhl();
        while (reader.jhm(elementName, ShapeFlagKind.Text))
        {
            string code = reader.jhn();
            if (code == null || code == string.Empty)
            {
                return;
            }

            WelriTec.Fields.Field field = CreateField(code, context.__n5feceb66ffc86f38d952786c());
            if (!reader.isMarked && reader.CurrentField() != null)
            {
                int index = -1;
                // The index is looked up only when the current field has no next sibling.
                // Otherwise it stays -1, which forces the plain-text path below.
                if (reader.CurrentField().NextSibling == null)
                {
                    index = (context.__n785f3ec7eb32f30b90cd0fcf() as WelriTec.Documents.Paragraph).ChildObjects.IndexOf(reader.CurrentField());
                }

                // The code is appended to the field only if the field is not at its separator and
                // is the paragraph's last child. In a paragraph of 3 children, a field at index 2
                // takes the code; a field at index 1 gets a separate TextRange instead.
                if (reader.CurrentFieldCharType() == WelriTec.Documents.FieldCharType.Seperate
                    || index < 0
                    || index != (context.__n785f3ec7eb32f30b90cd0fcf() as WelriTec.Documents.Paragraph).ChildObjects.Count - 1)
                {
                    WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c());
                    if (format != null)
                    {
                        textRange.ApplyCharacterFormat(format);
                    }

                    textRange.Text = code;
                    context.nxd((WelriTec.DocumentObject)textRange);
                    return;
                }

                WelriTec.Fields.Field currentField = reader.CurrentField();
                currentField.Code = string.Concat(currentField.Code, code);
                // If appending gives a field of known type, the field is kept as it is. Only a
                // field whose type is still FieldUnknown is rebuilt below.
                if (reader.CurrentField().Type != WelriTec.FieldType.FieldUnknown)
                {
                    return;
                }

                // An unknown field is popped, handed to the paragraph's aqa, and re-created from
                // its combined Code, so CreateField can classify the full text. It is pushed again
                // only if it is not already the current field.
                WelriTec.Fields.Field closedField = reader.FieldStack().Pop();
                (context.__n785f3ec7eb32f30b90cd0fcf() as WelriTec.Documents.Paragraph).aqa(closedField);
                closedField = CreateField(closedField.Code, context.__n5feceb66ffc86f38d952786c());
                if (format != null)
                {
                    closedField.ApplyCharacterFormat(format);
                }

                closedField.IsLocked = reader.IsFlagged();
                reader.SetFlagged(false);
                context.nxd((WelriTec.DocumentObject)closedField);
                if (!object.ReferenceEquals(reader.CurrentField(), closedField))
                {
                    reader.FieldStack().Push(closedField);
                }

                return;
            }

            if (format != null)
            {
                field.CharacterFormat.ajqf(format);
            }

            // The reader's flag becomes the field's lock state and is then reset, so it applies
            // only to this one field.
            field.IsLocked = reader.IsFlagged();
            reader.SetFlagged(false);
            context.nxd((WelriTec.DocumentObject)field);
            reader.FieldStack().Push(field);
        }
    }

    /// <summary>
    /// Classifies the trimmed code with FieldCodeNames.vkw and creates the matching Field subclass.
    /// The test against FieldMergeField relies on the numeric order of FieldType. Form fields get a
    /// concrete type chosen by comparing the upper-cased code. The untrimmed code is appended to
    /// Code.
    /// </summary>
    private static WelriTec.Fields.Field CreateField(string fieldCode, WelriTec.Document document)
    {
        int stringKey = 1;
        WelriTec.Fields.Field field = null;
        string code = fieldCode.Trim();
        WelriTec.FieldType fieldType = FieldCodeNames.vkw(code);
        if (fieldType > WelriTec.FieldType.FieldMergeField)
        {
            if (fieldType == WelriTec.FieldType.FieldFormTextInput
                || fieldType == WelriTec.FieldType.FieldFormCheckBox
                || fieldType == WelriTec.FieldType.FieldFormDropDown)
            {
                string upperCode = code.ToUpper();
                if (upperCode == WelriTec.BookmarkStart.b("", stringKey) || upperCode == WelriTec.BookmarkStart.b("", stringKey))
                {
                    field = new WelriTec.Fields.TextFormField(document);
                }
                else if (upperCode == WelriTec.BookmarkStart.b("", stringKey) || upperCode == WelriTec.BookmarkStart.b("", stringKey))
                {
                    field = new WelriTec.Fields.DropDownFormField(document);
                }
                else if (upperCode == WelriTec.BookmarkStart.b("", stringKey) || upperCode == WelriTec.BookmarkStart.b("", stringKey))
                {
                    field = new WelriTec.Fields.CheckBoxFormField(document);
                }

                (field as WelriTec.Fields.FormField).HasFFData = false;
            }
            else
            {
                field = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)document);
            }
        }
        else if (fieldType == WelriTec.FieldType.FieldIf)
        {
            field = new WelriTec.Fields.IfField(document);
        }
        else if (fieldType == WelriTec.FieldType.FieldMergeField)
        {
            field = new WelriTec.Fields.MergeField(document);
        }
        else
        {
            field = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)document);
        }

        field.Code += fieldCode;
        // Form fields keep the Type their own constructors give them. All other fields take the
        // classified type.
        if (!(field is WelriTec.Fields.FormField))
        {
            field.Type = fieldType;
        }

        return field;
    }

    /// <summary>
    /// Decides first whether whitespace is kept: it is kept when context.nxk() is true or the
    /// attribute matches, and otherwise depends on the element's name. It then reads the children,
    /// buffering text nodes and sending other names to the matching handler. Text is only buffered
    /// here; the caller flushes it.
    /// </summary>
    private static void ReadText(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        int stringKey = 5;
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        string elementName = reader.jhl();
        bool preserveSpace;
        if (context.nxk() || reader.jhm(WelriTec.BookmarkStart.b("", stringKey), "") == WelriTec.BookmarkStart.b("", stringKey))
        {
            preserveSpace = true;
        }
        else
        {
            preserveSpace = elementName != WelriTec.BookmarkStart.b("", stringKey);
        }

        while (reader.jhm(elementName, ShapeFlagKind.Text))
        {
            string name = reader.jhl();
            if (name == null)
            {
                TryWriteSpecialField(context, format);
            }
            else if (name == "")
            {
                // Text nodes go through the FieldKeys replacements, lose leading line feeds, and
                // then, when whitespace is not kept, have spaces and tabs trimmed from the ends
                // and inner tabs turned into spaces. For example, "  a\tb " becomes "a b".
                string text = reader.jhn();
                text = text.Replace(FieldKeys.uvb, FieldKeys.uvi);
                text = text.TrimStart('\n');
                text = text.Replace(FieldKeys.uva, FieldKeys.uvi);
                if (!preserveSpace)
                {
                    text = text.Trim(TrimChars);
                    text = text.Replace('\t', ' ');
                }

                // A lone en space is written as its own range instead of being buffered. Blank
                // lines are dropped.
                if (IsEnSpace(text))
                {
                    WriteCharacter(context, format, text[0]);
                }
                else if (!IsBlankLine(text))
                {
                    reader.TextBuffer().Append(text);
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                reader.TextBuffer().Append(FieldKeys.uvj);
            }
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                reader.TextBuffer().Append(FieldKeys.uvd);
            }
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                // These two names close the current paragraph and open a new one, through
                // FinishParagraph and FinishBlock respectively.
                FinishParagraph(context);
            }
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                FinishBlock(context);
            }
            else
            {
                TryWriteSpecialField(context, format);
            }
        }
    }

    /// <summary>
    /// True only for a string of exactly one char that is U+2002. Longer strings that contain it
    /// return false.
    /// </summary>
    private static bool IsEnSpace(string text)
    {
        if (text.Length == 1)
        {
            return text[0] == '\u2002';
        }

        return false;
    }

    /// <summary>
    /// True when the text starts with a carriage return and Utilities.IsAllWhitespace accepts it.
    /// So "\r  " is dropped, while " \r" is not, because it does not start with '\r'.
    /// </summary>
    private static bool IsBlankLine(string text)
    {
        if (text.Length > 0 && text[0] == '\r')
        {
            return Utilities.IsAllWhitespace(text);
        }

        return false;
    }

    /// <summary>
    /// Handles names found in a second, 7-entry table that is cached in LookupTables.ahoy on first
    /// use. It returns false for a null or unknown name, so callers can advance the reader. It
    /// returns true for every name in the table, including index 3, which does nothing.
    /// </summary>
    internal static bool TryWriteSpecialField(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        int stringKey = 14;
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        bool handled = true;
        string name = reader.jhl();
        if (name == null)
        {
            return false;
        }

        if (LookupTables.ahoy == null)
        {
            System.Collections.Generic.Dictionary<string, int> elementIndices = new System.Collections.Generic.Dictionary<string, int>(7);
            elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
            elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
            elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
            elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
            elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
            elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
            elementIndices.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
            LookupTables.ahoy = elementIndices;
        }

        int index;
        if (!LookupTables.ahoy.TryGetValue(name, out index))
        {
            return false;
        }

        switch (index)
        {
            case 0:
            case 1:
                ReadShape(context, format);
                break;
            case 2:
                FlushBeforeSkip(context, format);
                break;
            case 3:
                break;
            case 4:
                ReadFieldSequence(context, format);
                break;
            case 5:
                spr10119.unc(context);
                break;
            case 6:
                // A nested run element re-enters WriteFormattedRun with the current format, so its
                // attributes are added to that same object.
                WriteFormattedRun(context, format);
                break;
            default:
                handled = false;
                break;
        }

        return handled;
    }

    /// <summary>
    /// Calls context.nxb with Paragraph. When context.nxb() is false, it runs XmlBlockWriter.aeou.
    /// It then passes a new Paragraph to context.nxe.
    /// </summary>
    private static void FinishBlock(DocumentContext4 context)
    {
        context.nxb(WelriTec.Documents.DocumentObjectType.Paragraph);
        if (!context.nxb())
        {
            XmlBlockWriter.aeou(context);
        }

        context.nxe((WelriTec.DocumentObject)new WelriTec.Documents.Paragraph(context.__n5feceb66ffc86f38d952786c()));
    }

    /// <summary>
    /// Follows the same steps as FinishBlock, except that when context.nxb() is false it writes
    /// paragraph ranges through BookmarkCollector with all-null arguments.
    /// </summary>
    internal static void FinishParagraph(DocumentContext4 context)
    {
        context.nxb(WelriTec.Documents.DocumentObjectType.Paragraph);
        if (!context.nxb())
        {
            BookmarkCollector.WriteParagraphRanges(context, null, null, null, null);
        }

        context.nxe((WelriTec.DocumentObject)new WelriTec.Documents.Paragraph(context.__n5feceb66ffc86f38d952786c()));
    }

    /// <summary>
    /// Flushes first so buffered text comes before the character, then adds the character as a
    /// one-char TextRange in format.
    /// </summary>
    private static void WriteCharacter(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format, char character)
    {
        FlushText(context, format);
        WelriTec.Fields.TextRange range = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), character.ToString(), format);
        context.nxd((WelriTec.DocumentObject)range);
    }

    /// <summary>
    /// Flushes first, then builds the range with a separate format, symbolFormat, taken from
    /// format.jeb(). The reader reads the symbol char using symbolFormat, and the range uses it
    /// too.
    /// </summary>
    private static void WriteSymbol(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        FlushText(context, format);
        WelriTec.Formatting.CharacterFormat symbolFormat = (WelriTec.Formatting.CharacterFormat)format.jeb();
        char symbol = context.__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c(symbolFormat);
        WelriTec.Fields.TextRange range = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), symbol.ToString(), symbolFormat);
        context.nxd((WelriTec.DocumentObject)range);
    }

    /// <summary>
    /// Flushes, then scans the attributes: jho() gives the id, which stays -1 if absent, and
    /// ReadShadowFlag gives the custom-marker flag. When context.nxb() is true, an existing
    /// footnote is looked up by type and id, and a null result returns without adding anything.
    /// Otherwise a new footnote is created and its body is read in place.
    /// </summary>
    private static void ReadFootnote(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format, WelriTec.FootnoteType footnoteType)
    {
        int stringKey = 1;
        FlushText(context, format);
        int footnoteId = -1;
        bool hasCustomMarker = false;
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                footnoteId = reader.jho();
            }
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                continue;
            }
            else if (name == WelriTec.BookmarkStart.b("", stringKey) || name == WelriTec.BookmarkStart.b("", stringKey))
            {
                hasCustomMarker = reader.ReadShadowFlag();
            }
        }

        WelriTec.Fields.Footnote footnote;
        if (context.nxb())
        {
            footnote = context.nxb(footnoteType, footnoteId);
        }
        else
        {
            footnote = new WelriTec.Fields.Footnote((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c());
            footnote.FootnoteType = footnoteType;
            DocumentObjectInserter.ProcessWithinContainer(context, (WelriTec.DocumentObject)footnote.TextBody);
        }

        if (footnote == null)
        {
            return;
        }

        // Footnotes with no custom marker are auto-numbered. The run format is imported into the
        // marker format before any custom marker is read.
        footnote.IsAutoNumbered = !hasCustomMarker;
        footnote.MarkerCharacterFormat.ImportContainer(format);
        if (hasCustomMarker)
        {
            ReadFootnoteMarker(context, format, reader, footnote);
        }

        context.nxd((WelriTec.DocumentObject)footnote);
    }

    /// <summary>
    /// Requires a child element through reader.jht; if there is none, InvalidOperationException is
    /// thrown. Three shapes of marker are accepted: a text child gives the marker string directly,
    /// one element gives a break char from ReadBreakCharacter, and one gives a char through
    /// PrivateAreaCodec.FromPrivateArea. Any other shape throws.
    /// </summary>
    private static void ReadFootnoteMarker(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format, DocumentReader reader, WelriTec.Fields.Footnote footnote)
    {
        int stringKey = 5;
        if (!reader.jht(WelriTec.BookmarkStart.b("", stringKey)))
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", stringKey));
        }

        if (reader.jhl() == WelriTec.BookmarkStart.b("", stringKey)
            && reader.jhm(WelriTec.BookmarkStart.b("", stringKey), ShapeFlagKind.Text)
            && reader.jhl() == "")
        {
            footnote.CustomMarker = reader.jhn();
            return;
        }

        if (reader.jhl() == WelriTec.BookmarkStart.b("", stringKey))
        {
            char marker = ReadBreakCharacter(reader, format);
            footnote.CustomMarker = marker.ToString();
            return;
        }

        if (reader.jhl() == WelriTec.BookmarkStart.b("", stringKey))
        {
            char marker = PrivateAreaCodec.FromPrivateArea(context.__nb17ef6d19c7a5b1ee83b907c().__n5feceb66ffc86f38d952786c(format));
            footnote.CustomMarker = marker.ToString();
            return;
        }

        throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", stringKey));
    }

    /// <summary>
    /// Flushes, then gets the comment one of two ways. If context.nxb() is false, it is built by
    /// AttributeWriter.ltw. Otherwise it is looked up by an id attribute read as an int, which is 0
    /// when absent. A null comment adds nothing; otherwise the format is applied after the comment
    /// is added.
    /// </summary>
    private static void ReadComment(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        int stringKey = 1;
        FlushText(context, format);
        WelriTec.Fields.Comment comment = null;
        if (!context.nxb())
        {
            comment = AttributeWriter.ltw(format, context);
        }
        else
        {
            int commentId = context.__nb17ef6d19c7a5b1ee83b907c().jhm(WelriTec.BookmarkStart.b("", stringKey), 0);
            comment = context.nxb(commentId);
        }

        if (comment != null)
        {
            context.nxd((WelriTec.DocumentObject)comment);
            comment.CharacterFormat.jed(format);
        }
    }

    /// <summary>
    /// Flushes, reads the shape, and chooses what to add based on the kind of shape. An OLE object
    /// gets its picture set and a field result written after it. A text box adds its inner TextBox.
    /// An image, or a shape that has image data, adds its DocPicture marked IsShape. Anything else
    /// adds the shape itself with the format applied.
    /// </summary>
    private static void ReadShape(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        FlushText(context, format);
        WelriTec.Fields.Shape.ShapeBase shape = ShapeImporter.ReadShapeReference((DocumentContext)context);
        if (shape == null)
        {
            return;
        }

        shape.ApplyCharacterFormat(format);
        if (shape.ShapeType == WelriTec.Documents.ShapeType.OleObject)
        {
            WelriTec.Fields.DocOleObject oleObject = (shape as WelriTec.Fields.ShapeObject).OleFormat;
            oleObject.SetOlePicture((shape as WelriTec.Fields.ShapeObject).ImageData);
            context.nxd((WelriTec.DocumentObject)oleObject);
            WriteOleFieldResult(oleObject, context);
            return;
        }

        if (shape.ShapeType == WelriTec.Documents.ShapeType.TextBox)
        {
            WelriTec.Fields.TextBox textBox = (shape as WelriTec.Fields.ShapeObject).InternerTextbox;
            context.nxd((WelriTec.DocumentObject)textBox);
            return;
        }

        if (shape.ShapeType == WelriTec.Documents.ShapeType.Image || (shape as WelriTec.Fields.ShapeObject).HasImage)
        {
            WelriTec.Fields.DocPicture picture = (shape as WelriTec.Fields.ShapeObject).ImageData;
            picture.IsShape = true;
            context.nxd((WelriTec.DocumentObject)picture);
            return;
        }

        shape.CharacterFormat.jed(format);
        context.nxd((WelriTec.DocumentObject)shape);
    }

    /// <summary>
    /// Adds a separator mark, the OLE picture and an end mark in that order, right after the OLE
    /// object, so the picture stands as the object's field result.
    /// </summary>
    private static void WriteOleFieldResult(WelriTec.Fields.DocOleObject oleObject, DocumentContext4 context)
    {
        WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c());
        separator.Type = WelriTec.Documents.FieldMarkType.FieldSeparator;
        context.nxd((WelriTec.DocumentObject)separator);
        WelriTec.Fields.DocPicture picture = oleObject.OlePicture;
        context.nxd((WelriTec.DocumentObject)picture);
        WelriTec.Fields.FieldMark fieldEnd = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c());
        fieldEnd.Type = WelriTec.Documents.FieldMarkType.FieldEnd;
        context.nxd((WelriTec.DocumentObject)fieldEnd);
    }

    /// <summary>
    /// Only flushes pending text, so text buffered before this element is not merged with what
    /// follows it.
    /// </summary>
    private static void FlushBeforeSkip(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        FlushText(context, format);
    }

    /// <summary>
    /// Flushes before FieldProcessor parses the sequence, so earlier text comes before the field's
    /// objects.
    /// </summary>
    private static void ReadFieldSequence(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        FlushText(context, format);
        FieldProcessor.ParseFieldSequence(context, format);
    }

    private static void SkipElement(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
    }

    /// <summary>
    /// Builds a Break from the attributes. The type defaults to LineBreak, and the clear type
    /// defaults to AnchorKind's default. The CR flag comes from the lower-cased element name. Only
    /// line breaks get break text. Inside a merge field, a FieldKeys value is appended to the
    /// buffer and this Break is not added.
    /// </summary>
    private static void ReadBreak(DocumentContext4 context, WelriTec.Formatting.CharacterFormat format)
    {
        int stringKey = 0;
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        WelriTec.Documents.BreakType breakType = WelriTec.Documents.BreakType.LineBreak;
        AnchorKind clearType = default(AnchorKind);
        bool isCarriageReturn = reader.jhl().ToLower() == WelriTec.BookmarkStart.b("", stringKey);
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                breakType = LocaleParser.wyw(reader.jhn());
            }
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                clearType = LocaleParser.wyv(reader.jhn());
            }
        }

        WelriTec.Break lineBreak = new WelriTec.Break((WelriTec.Interface.IDocument)context.__n5feceb66ffc86f38d952786c(), breakType);
        if (breakType == WelriTec.Documents.BreakType.LineBreak)
        {
            lineBreak.TextRange.Text = WelriTec.BookmarkStart.b("", stringKey);
        }

        lineBreak.ClearType = clearType;
        if (isCarriageReturn)
        {
            lineBreak.IsCrBreak = true;
        }

        if (format != null)
        {
            lineBreak.TextRange.ApplyCharacterFormat(format);
        }

        if (reader.CurrentField() is WelriTec.Fields.MergeField)
        {
            reader.TextBuffer().Append(FieldKeys.uvy);
            return;
        }

        context.nxd((WelriTec.DocumentObject)lineBreak);
    }

    /// <summary>
    /// Reads the same type attribute as ReadBreak, but stores the clear value on format as
    /// attribute 45 instead of creating a Break. It then maps the type to a single char.
    /// </summary>
    private static char ReadBreakCharacter(DocumentReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        int stringKey = 8;
        WelriTec.Documents.BreakType breakType = WelriTec.Documents.BreakType.LineBreak;
        while (reader.jhw())
        {
            string name = reader.jhl();
            if (name == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                breakType = LocaleParser.wyw(reader.jhn());
            }
            else if (name == WelriTec.BookmarkStart.b("", stringKey))
            {
                format.SetAttr(45, LocaleParser.wyv(reader.jhn()));
            }
        }

        return GetBreakCharacter(breakType);
    }

    private static char GetBreakCharacter(WelriTec.Documents.BreakType breakType)
    {
        switch (breakType)
        {
            case WelriTec.Documents.BreakType.PageBreak:
                return '\u000C';
            case WelriTec.Documents.BreakType.ColumnBreak:
                return '\u000E';
            default:
                return '\u000B';
        }
    }

    /// <summary>
    /// Fills TrimChars before any static member is used.
    /// </summary>
    static DocumentRunWriter()
    {
        TrimChars = new char[] { ' ', '\t' };
    }
}

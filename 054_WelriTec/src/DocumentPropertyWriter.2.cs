/// <summary>
/// Writes a document's metadata through a DocumentWriter that the context supplies at construction.
/// WriteDocumentProperties emits a fixed run of twenty name/value pairs through jhj().aeyt and
/// calls WriteDetailsBlock. It then writes the built-in and the custom properties between a jhn
/// call and a jhp call, and finishes with jhm. Built-in values come from
/// context.zsd().BuiltinDocumentProperties, and optional text values are skipped when empty. Custom
/// properties are turned into text according to their value type.
/// </summary>
internal class DocumentPropertyWriter
{
    /// <summary>
    /// Output target shared by every write method, fixed for the lifetime of this instance.
    /// </summary>
    private readonly DocumentWriter writer;

    /// <summary>
    /// Kept for the later zsd() and zsc() lookups that supply the property collections and the
    /// branch flag.
    /// </summary>
    private readonly DocumentContext2 context;

    internal DocumentPropertyWriter(DocumentContext2 documentContext)
    {
        int a = 17;

        this.context = documentContext;

        // The writer is fetched once here, so every later call writes to the same output.
        this.writer = documentContext.zry(WelriTec.BookmarkStart.b("", a));
    }

    internal void WriteDocumentProperties()
    {
        int a = 7;

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        this.writer.jhj().aeyt(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));

        // The details block must come after the fixed pairs and before the bracketed property
        // section, because the writer emits in call order.
        this.writer.WriteDetailsBlock();

        this.writer.jhn(WelriTec.BookmarkStart.b("", a));

        // Built-in properties go first and custom ones second, both inside the jhn/jhp bracket.
        this.WriteBuiltinProperties();

        this.WriteCustomProperties();

        this.writer.jhp(WelriTec.BookmarkStart.b("", a));

        this.writer.jhm();
    }

    private void WriteBuiltinProperties()
    {
        int a = 11;

        WelriTec.BuiltinDocumentProperties builtinDocumentProperties = this.context.zsd().BuiltinDocumentProperties;

        // The zsc().fkl() flag only decides which of two fixed name/value pairs is written as the
        // first built-in entry.
        if (this.context.zsc().fkl())
        {
            this.writer.jhu(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));
        }
        else
        {
            this.writer.jhu(WelriTec.BookmarkStart.b("", a), WelriTec.BookmarkStart.b("", a));
        }

        this.writer.jhu(WelriTec.BookmarkStart.b("", a), builtinDocumentProperties.Title);

        if (SupportUtils.HasText(builtinDocumentProperties.Comments))
        {
            this.writer.jhu(WelriTec.BookmarkStart.b("", a), builtinDocumentProperties.Comments);
        }

        if (SupportUtils.HasText(builtinDocumentProperties.Subject))
        {
            this.writer.jhu(WelriTec.BookmarkStart.b("", a), builtinDocumentProperties.Subject);
        }

        // Keywords are split on commas without trimming or dropping empties, so "a, b,,c" writes
        // "a", " b", "" and "c" as separate entries.
        if (SupportUtils.HasText(builtinDocumentProperties.Keywords))
        {
            string[] keywords = builtinDocumentProperties.Keywords.Split(new char[] { ',' });

            for (int num = 0; num < keywords.Length; num++)
            {
                this.writer.jhu(WelriTec.BookmarkStart.b("", a), keywords[num]);
            }
        }

        this.writer.jhu(WelriTec.BookmarkStart.b("", a), builtinDocumentProperties.Author);

        // The three date values are read from this second fetch of the same built-in collection
        // and formatted with ValueConverter.adel.
        WelriTec.BuiltinDocumentProperties builtinDocumentProperties2 = this.context.zsd().BuiltinDocumentProperties;

        this.writer.jhu(WelriTec.BookmarkStart.b("", a), ValueConverter.adel(builtinDocumentProperties2.CreateDate));

        this.writer.jhu(WelriTec.BookmarkStart.b("", a), builtinDocumentProperties.LastAuthor);

        this.writer.jhu(WelriTec.BookmarkStart.b("", a), ValueConverter.adel(builtinDocumentProperties2.LastSaveDate));

        this.writer.jhu(WelriTec.BookmarkStart.b("", a), ValueConverter.adel(builtinDocumentProperties2.LastPrinted));

        // The template is written only when it is non-empty and its lower-cased file name,
        // stripped of folder and extension, differs from one fixed name, so "C:\T\Report.dotx" is
        // compared as "report".
        if (SupportUtils.HasText(builtinDocumentProperties.Template)
            && System.IO.Path.GetFileNameWithoutExtension(builtinDocumentProperties.Template).ToLower() != WelriTec.BookmarkStart.b("", a))
        {
            // pvl takes a flat argument array, here four entries with the template path in slot 1.
            object[] templateArgs = new object[4];

            templateArgs[0] = WelriTec.BookmarkStart.b("", a);

            templateArgs[1] = builtinDocumentProperties.Template;

            templateArgs[2] = WelriTec.BookmarkStart.b("", a);

            templateArgs[3] = WelriTec.BookmarkStart.b("", a);

            this.writer.pvl(WelriTec.BookmarkStart.b("", a), templateArgs);
        }

        this.writer.jhu(WelriTec.BookmarkStart.b("", a), builtinDocumentProperties.RevisionNumber);

        System.TimeSpan editingTime = builtinDocumentProperties.TotalEditingTime;

        // The cast truncates fractional minutes, so 90.7 total minutes becomes 90.
        string text = FormatEditingTime((int)editingTime.TotalMinutes);

        // Zero or negative editing time yields null from FormatEditingTime, and nothing is written
        // unless the result passes HasText.
        if (SupportUtils.HasText(text))
        {
            this.writer.jhu(WelriTec.BookmarkStart.b("", a), text);
        }

        // Six pairs, each a fixed name at an even index followed by a count at the next odd index,
        // go to pvl in a single call.
        object[] array2 = new object[12];

        array2[0] = WelriTec.BookmarkStart.b("", a);

        array2[1] = builtinDocumentProperties.PageCount;

        array2[2] = WelriTec.BookmarkStart.b("", a);

        array2[3] = builtinDocumentProperties.ParagraphCount;

        array2[4] = WelriTec.BookmarkStart.b("", a);

        array2[5] = builtinDocumentProperties.LinesCount;

        array2[6] = WelriTec.BookmarkStart.b("", a);

        array2[7] = builtinDocumentProperties.WordCount;

        array2[8] = WelriTec.BookmarkStart.b("", a);

        array2[9] = builtinDocumentProperties.CharCountWithSpace;

        array2[10] = WelriTec.BookmarkStart.b("", a);

        array2[11] = builtinDocumentProperties.CharCount;

        this.writer.pvl(WelriTec.BookmarkStart.b("", a), array2);
    }

    /// <summary>
    /// Splits a minute total into hours and remaining minutes, formats each non-zero part, and
    /// combines the parts with a final format string in the order hours, minutes, days.
    /// </summary>
    private static string FormatEditingTime(int totalMinutes)
    {
        int s = 3;

        if (totalMinutes <= 0)
        {
            return null;
        }

        // Days is fixed at zero, so dayText is always "" and hours are not folded into days.
        long days = 0L;

        // For example, 135 minutes gives 15 here and 2 hours below, and a zero part becomes "".
        long minutes = totalMinutes % 60L;

        long hours = totalMinutes / 60L;

        string dayText = days == 0L ? "" : string.Format(WelriTec.BookmarkStart.b("", s), (object)days);

        string minuteText = minutes == 0L ? "" : string.Format(WelriTec.BookmarkStart.b("", s), (object)minutes);

        string hourText = hours == 0L ? "" : string.Format(WelriTec.BookmarkStart.b("", s), (object)hours);

        return string.Format(WelriTec.BookmarkStart.b("", s), (object)hourText, (object)minuteText, (object)dayText);
    }

    private void WriteCustomProperties()
    {
        int num = 5;

        // The collection is fetched from the context again on each pass, both for the count and
        // for the indexed item.
        for (int i = 0; i < this.context.zsd().CustomDocumentProperties.Count; i++)
        {
            WelriTec.DocumentProperty documentProperty = this.context.zsd().CustomDocumentProperties[i];

            string text;

            // Each case unboxes Value to the type that ValueType names, so a Value of another type
            // throws InvalidCastException, and a null Value throws for every case except String.
            switch (documentProperty.ValueType)
            {
            case WelriTec.PropertyValueType.Boolean:
                text = ValueConverter.adeq((bool)documentProperty.Value);

                break;

            case WelriTec.PropertyValueType.Date:
                text = ValueConverter.adel((System.DateTime)documentProperty.Value);

                break;

            case WelriTec.PropertyValueType.Double:
                text = ValueConverter.adel((double)documentProperty.Value);

                break;

            case WelriTec.PropertyValueType.Int:
                text = ValueConverter.adew((int)documentProperty.Value);

                break;

            case WelriTec.PropertyValueType.String:
                text = (string)documentProperty.Value;

                break;

            // Any other value type skips the property entirely, and no element is emitted for it.
            default:
                continue;
            }

            // The type label comes from the same ValueType that chose the conversion, so the label
            // and the text agree.
            string typeName = CharacterCodes.FormatPropertyValue(documentProperty.ValueType);

            // Each property becomes one bracketed element: the name and type go through pvq, and
            // then the converted text is written.
            this.writer.jhn(WelriTec.BookmarkStart.b("", num));

            this.writer.pvq(WelriTec.BookmarkStart.b("", num), documentProperty.Name);

            this.writer.pvq(WelriTec.BookmarkStart.b("", num), typeName);

            this.writer.jhu(text);

            this.writer.jhp(WelriTec.BookmarkStart.b("", num));
        }
    }
}

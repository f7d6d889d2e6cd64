/// <summary>
/// Collects values keyed by numeric attribute id, formats each one through PropertyFormatter, and
/// writes a single entry to the shared Utf8RtfWriter when Commit is called. SetAttribute calls must
/// come before Commit. Only ids 120, 124, 125 and 828 count as changes, and only when their value
/// is true. Commit writes nothing unless at least one change was counted. Otherwise it writes a
/// leading text and a fixed pair, then passes the four counted values to WriteNonEmptyText and ends
/// the line.
/// </summary>
internal class BookmarkEntryWriter {
    private Utf8RtfWriter writer;
    /// <summary>
    /// Incremented once per true value for a counted id, so a repeated true counts again: two calls
    /// for id 120 give 2. This is Commit's only gate.
    /// </summary>
    private int changeCount;
    private string value119;
    private string value120;
    private string value121;
    private string value122;
    private string value123;
    private string value124;
    private string value125;
    private string value126;
    private string value127;
    private string value828;
    internal BookmarkEntryWriter(Utf8RtfWriter contentWriter) {
        writer = contentWriter;
    }
    /// <summary>
    /// Ids not listed are ignored. For the four counted ids the value is cast straight to bool, so
    /// a null or non-bool value throws. A false value leaves the field as it was, which is null if
    /// it was never set.
    /// </summary>
    internal void SetAttribute(int id, object value) {
        switch (id) {
        case 119:
            value119 = PropertyFormatter.FormatChangedBool(value, false);
            break;
        case 120:
            if ((bool)value) {
                // Only id 120 uses FormatNullableBool; every other id uses FormatChangedBool.
                value120 = PropertyFormatter.FormatNullableBool(value);
                changeCount++;
            }
            break;
        case 121:
            value121 = PropertyFormatter.FormatChangedBool(value, false);
            break;
        case 122:
            value122 = PropertyFormatter.FormatChangedBool(value, false);
            break;
        case 123:
            value123 = PropertyFormatter.FormatChangedBool(value, false);
            break;
        case 124:
            if ((bool)value) {
                value124 = PropertyFormatter.FormatChangedBool(value, false);
                changeCount++;
            }
            break;
        case 125:
            if ((bool)value) {
                value125 = PropertyFormatter.FormatChangedBool(value, false);
                changeCount++;
            }
            break;
        case 126:
            value126 = PropertyFormatter.FormatChangedBool(value, false);
            break;
        case 127:
            value127 = PropertyFormatter.FormatChangedBool(value, false);
            break;
        case 828:
            if ((bool)value) {
                value828 = PropertyFormatter.FormatChangedBool(value, false);
                changeCount++;
            }
            break;
        }
    }
    internal void Commit() {
        // With no counted true value, nothing at all is written, including the line end.
        if (changeCount <= 0) {
            return;
        }
        writer.WriteText(WelriTec.BookmarkStart.b("", 7));
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
        // A counted field that was never set is passed as null.
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 7), value120);
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 7), value124);
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 7), value125);
        writer.WriteNonEmptyText(WelriTec.BookmarkStart.b("", 7), value828);
        writer.EndLine();
    }
}

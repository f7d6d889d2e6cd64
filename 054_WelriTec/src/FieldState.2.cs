/*
 * Holds a source kind, label, source text and note fixed at construction, along with a
 * per-instance OptionSet. Two static switches map the four shared members between SourceKind and
 * CustomXmlContainer. Any other value raises InvalidOperationException. Target applies the forward
 * mapping to the stored kind.
 */
using System;

internal class FieldState {
    private readonly SourceKind kind;

    private readonly string label;

    private readonly string source;

    private readonly string note;

    private readonly OptionSet options = new OptionSet();

    internal FieldState(SourceKind kind, string label, string source, string note) {
        this.kind = kind;
        this.label = label;
        this.source = source;
        this.note = note;
    }

    /// <summary>
    /// This is the inverse of ToSourceKind for the four mapped values, so converting Spreadsheet
    /// one way and then back gives Spreadsheet again.
    /// </summary>
    internal static CustomXmlContainer ToTargetKind(SourceKind value) {
        int key = 15;

        switch (value) {
            case SourceKind.Database:
                return CustomXmlContainer.Database;

            case SourceKind.Spreadsheet:
                return CustomXmlContainer.Spreadsheet;

            case SourceKind.TextFile:
                return CustomXmlContainer.TextFile;

            case SourceKind.Query:
                return CustomXmlContainer.Query;

            // Any value outside the four cases throws here rather than falling back to a default
            // container.
            default:
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("", key));
        }
    }

    internal static SourceKind ToSourceKind(CustomXmlContainer value) {
        int key = 15;

        switch (value) {
            case CustomXmlContainer.Database:
                return SourceKind.Database;

            case CustomXmlContainer.Spreadsheet:
                return SourceKind.Spreadsheet;

            case CustomXmlContainer.TextFile:
                return SourceKind.TextFile;

            case CustomXmlContainer.Query:
                return SourceKind.Query;

            default:
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("", key));
        }
    }

    internal CustomXmlContainer Target() {
        return ToTargetKind(kind);
    }

    internal string Label() {
        return label;
    }

    internal string Source() {
        // When StringHelper.HasValue reports no value, an empty string is returned instead of the
        // stored source.
        if (!StringHelper.HasValue(source)) {
            return "";
        }

        return source;
    }

    internal string Note() {
        return note;
    }

    internal OptionSet Options() {
        return options;
    }
}

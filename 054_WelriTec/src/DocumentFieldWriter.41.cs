/*
 * Writes a section's footnote and endnote settings as namespaced XML elements, each holding one
 * value attribute, and files header/footer items by type and key. WriteFootnoteOptions and
 * WriteEndnoteOptions open a container element, write the number format through WriteNumberFormat,
 * an optional restart element and the start number, then close the container. Child elements
 * appear in the order of these calls, and each StartElementInNamespace must be matched by one
 * EndElement to keep the nesting right. WriteNoteOptions writes a position element only when the
 * position suits the note type.
 */
using System.Collections.Generic;
using WelriTec.Documents;

internal partial class DocumentFieldWriter : System.IDisposable {

    private void WriteNoteOptions(WelriTec.FootEndnoteOptions A_0) {
        // Null options, or options where HasValue(2) is false, produce no output.
        if (A_0 == null || !A_0.HasValue(2)) {
            return;
        }
        WelriTec.FootnotePosition position = A_0.Position;
        // Only end-of-section and end-of-document positions write for endnotes, and only
        // bottom-of-page and beneath-text positions write for footnotes. For example, footnote
        // options set to PrintAsEndOfSection write nothing, as does any position not listed.
        switch (position) {
        case WelriTec.FootnotePosition.PrintAsEndOfSection:
            if (A_0.OptionsType == WelriTec.FootnoteType.Endnote) {
                this.WriteAttribute(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4));
            }
            return;
        case WelriTec.FootnotePosition.PrintAtBottomOfPage:
            if (A_0.OptionsType == WelriTec.FootnoteType.Footnote) {
                this.WriteAttribute(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4));
            }
            return;
        case WelriTec.FootnotePosition.PrintImmediatelyBeneathText:
            if (A_0.OptionsType == WelriTec.FootnoteType.Footnote) {
                this.WriteAttribute(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4));
            }
            return;
        case WelriTec.FootnotePosition.PrintAsEndOfDocument:
            if (A_0.OptionsType == WelriTec.FootnoteType.Endnote) {
                this.WriteAttribute(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4));
            }
            return;
        }
    }

    /// <summary>
    /// Emits one empty element carrying a single attribute set to A_1. The namespace comes from
    /// namespaceMap, so a missing key throws KeyNotFoundException.
    /// </summary>
    private void WriteAttribute(string A_0, string A_1) {
        this.writer.StartElementInNamespace(A_0, this.namespaceMap[WelriTec.BookmarkStart.b("", 1)]);
        this.writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), this.namespaceMap[WelriTec.BookmarkStart.b("", 1)], A_1);
        this.writer.EndElement();
    }

    private void WriteEndnoteOptions(WelriTec.Section A_0) {
        this.writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
        // Passing false makes WriteNumberFormat read the endnote options rather than the footnote
        // options.
        this.WriteNumberFormat(A_0, false);
        // Only RestartSection adds a restart element for endnotes; other rules leave it out.
        if (A_0.Document.EndnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartSection) {
            this.WriteElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        }
        string text = WelriTec.BookmarkStart.b("", 9);
        int startNumber = A_0.Document.EndnoteOptions.StartNumber;
        // The start number is always written, after the optional restart element. A StartNumber of
        // 1 is written as "1".
        this.WriteElement(text, startNumber.ToString());
        this.writer.EndElement();
    }

    private void WriteFootnoteOptions(WelriTec.Section A_0) {
        this.writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", 0), this.namespaceMap[WelriTec.BookmarkStart.b("", 0)]);
        this.WriteNumberFormat(A_0, true);
        // Footnote properties come after the number format and before the restart element.
        this.WriteFootnoteProperties();
        // RestartPage and RestartSection each add their own restart element; any other rule adds
        // none.
        if (A_0.Document.FootnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartPage) {
            this.WriteElement(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        } else if (A_0.Document.FootnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartSection) {
            this.WriteElement(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        }
        string text = WelriTec.BookmarkStart.b("", 0);
        int startNumber = A_0.Document.FootnoteOptions.StartNumber;
        this.WriteElement(text, startNumber.ToString());
        this.writer.EndElement();
    }

    /// <summary>
    /// Has the same shape as WriteAttribute, but looks up its namespace with a different key.
    /// </summary>
    private void WriteElement(string A_0, string A_1) {
        this.writer.StartElementInNamespace(A_0, this.namespaceMap[WelriTec.BookmarkStart.b("", 3)]);
        this.writer.WriteFullAttribute(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3), this.namespaceMap[WelriTec.BookmarkStart.b("", 3)], A_1);
        this.writer.EndElement();
    }

    private void WriteNumberFormat(WelriTec.Section A_0, bool A_1) {
        WelriTec.FootnoteNumberFormat numberFormat;
        if (A_1) {
            numberFormat = A_0.Document.FootnoteOptions.NumberFormat;
        } else {
            numberFormat = A_0.Document.EndnoteOptions.NumberFormat;
        }
        // A format outside the five listed cases writes no element.
        switch (numberFormat) {
        case WelriTec.FootnoteNumberFormat.Arabic:
            this.WriteElement(WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14));
            return;
        case WelriTec.FootnoteNumberFormat.UpperCaseRoman:
            this.WriteElement(WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14));
            return;
        case WelriTec.FootnoteNumberFormat.LowerCaseRoman:
            this.WriteElement(WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14));
            return;
        case WelriTec.FootnoteNumberFormat.UpperCaseLetter:
            this.WriteElement(WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14));
            return;
        case WelriTec.FootnoteNumberFormat.LowerCaseLetter:
            this.WriteElement(WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14));
            return;
        }
    }

    /// <summary>
    /// Registers A_0 under type A_1 and key A_2. The inner dictionary for each type is created the
    /// first time that type is seen.
    /// </summary>
    private void AddHeaderFooter(WelriTec.HeaderFooter A_0, WelriTec.Documents.HeaderFooterType A_1, string A_2) {
        if (!this.klk().ContainsKey(A_1)) {
            Dictionary<string, WelriTec.HeaderFooter> headerFooters = new Dictionary<string, WelriTec.HeaderFooter>();
            this.klk().Add(A_1, headerFooters);
        }
        // Dictionary.Add throws ArgumentException when A_2 is already registered for the same
        // type, so each key can be added only once per type.
        this.klk()[A_1].Add(A_2, A_0);
    }
}

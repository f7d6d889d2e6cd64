/*
 * Writes a section's endnote and footnote settings through the shared writer and keeps track of
 * headers and footers. Each section writer opens one element with writer.vcr and closes it with
 * writer.vcq, and the namespace comes from namespaceMap. Inside it go the number format, an
 * optional restart value and then the start number. Every child value goes through
 * WriteValueElement. RegisterHeaderFooter stores a header or footer in the two-level dictionary
 * returned by admi, keyed first by type and then by a string.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
    private void WriteEndnoteSectionOptions(Section A_0)
    {
        // namespaceMap is indexed with the same key as the element name, so that key must be
        // present or the indexer throws KeyNotFoundException.
        this.writer.vcr(ColumnCollection.b("唳⬣摥睯", 6), this.namespaceMap[ColumnCollection.b("唳⬣摥睯", 6)]);
        // Passing false makes WriteNoteNumberFormat read the endnote options instead of the
        // footnote options.
        this.WriteNoteNumberFormat(A_0, false);
        // Only a section restart is written for endnotes; any other rule leaves the restart
        // element out.
        if (A_0.Document.EndnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
        {
            this.WriteValueElement(ColumnCollection.b("巳捲湜⬤猠捥敩湯-灥浹敲?", 6), ColumnCollection.b("巳捲湜⬤猠捥敩湯-灥浹敲?", 6));
        }
        string text = ColumnCollection.b("唳⬣潥瑥潮整爠獟慴瑲湉浵敢?", 6);
        // StartNumber is turned into text with ToString(), so a start number of 1 is written as
        // "1".
        this.WriteValueElement(text, A_0.Document.EndnoteOptions.StartNumber.ToString());
        // Closes the element opened at the top, so every value written above ends up nested inside
        // it.
        this.writer.vcq();
    }

    private void WriteFootnoteSectionOptions(Section A_0)
    {
        this.writer.vcr(ColumnCollection.b("挳牯敬茬汵⍓浥牯測牰敤散潳瑥潮灥浹敲?", 3), this.namespaceMap[ColumnCollection.b("挳牯敬茬汵⍓浥牯測牰敤散潳瑥潮灥浹敲?", 3)]);
        this.WriteNoteNumberFormat(A_0, true);
        // WriteFootnoteOptions runs after the number format and before the restart and start
        // number, so its output sits between them.
        this.WriteFootnoteOptions();
        // Page restart and section restart are checked in turn; any other rule writes no restart
        // element.
        if (A_0.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
        {
            this.WriteValueElement(ColumnCollection.b("挳牯敬茬汵⍓浥牯測牰敤散潳瑥潮灥浹敲?", 3), ColumnCollection.b("挳牯敬茬汵⍓浥牯測牰敤散潳瑥潮灥浹敲?", 3));
        }
        else if (A_0.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
        {
            this.WriteValueElement(ColumnCollection.b("挳牯敬茬汵⍓浥牯測牰敤散潳瑥潮灥浹敲?", 3), ColumnCollection.b("挳牯敬茬汵⍓浥牯測牰敤散潳瑥潮灥浹敲?", 3));
        }
        string text = ColumnCollection.b("唳⬣潥瑥潮整爠獟慴瑲湉浵敢?", 3);
        this.WriteValueElement(text, A_0.Document.FootnoteOptions.StartNumber.ToString());
        this.writer.vcq();
    }

    /// <summary>
    /// Opens an element named A_0, passes A_1 to vcp with a fixed name and namespace, then closes
    /// it, so callers need no separate closing step.
    /// </summary>
    private void WriteValueElement(string A_0, string A_1)
    {
        this.writer.vcr(A_0, this.namespaceMap[ColumnCollection.b("挳牯敬攬湯-獳慴瑲氭", 8)]);
        this.writer.vcp(ColumnCollection.b("挳牯敬茬汵⍓浥牯猬慴瑲祔数?", 8), ColumnCollection.b("挳牯敬茬汵⍓浥牯測牰敤散潳瑥潮灥浹敲?", 8), this.namespaceMap[ColumnCollection.b("挳牯敬茬汵⍓浥牯測牰敤散潳瑥潮灥浹敲?", 8)], A_1);
        this.writer.vcq();
    }

    /// <summary>
    /// A_1 chooses between footnote and endnote formats; each of the five listed formats writes one
    /// value element, and any other format writes nothing.
    /// </summary>
    private void WriteNoteNumberFormat(Section A_0, bool A_1)
    {
        FootnoteNumberFormat numberFormat;
        if (A_1)
        {
            numberFormat = A_0.Document.FootnoteOptions.NumberFormat;
        }
        else
        {
            numberFormat = A_0.Document.EndnoteOptions.NumberFormat;
        }
        switch (numberFormat)
        {
            case FootnoteNumberFormat.Arabic:
                this.WriteValueElement(ColumnCollection.b("挳牯敬", 13), ColumnCollection.b("挳牯敬茬汵⍓浥牯測Сна殢牵D猬瑩數?", 13));
                return;
            case FootnoteNumberFormat.UpperCaseRoman:
                this.WriteValueElement(ColumnCollection.b("挳牯敬", 13), ColumnCollection.b("挳牯敬茬汵⍓浥牯測slot人溰瀱潡敧來?", 13));
                return;
            case FootnoteNumberFormat.LowerCaseRoman:
                this.WriteValueElement(ColumnCollection.b("挳牯敬", 13), ColumnCollection.b("挳牯敬?", 13));
                return;
            case FootnoteNumberFormat.UpperCaseLetter:
                this.WriteValueElement(ColumnCollection.b("挳牯敬", 13), ColumnCollection.b("挳牯敬茬汵⍓浥牯測Butterfly", 13));
                return;
            case FootnoteNumberFormat.LowerCaseLetter:
                this.WriteValueElement(ColumnCollection.b("挳牯敬", 13), ColumnCollection.b("挳牯敬茬汵⍓浥牯測䘰瑯湅畵癢匬潣浡敮óЛ?", 13));
                return;
            default:
                return;
        }
    }

    private void RegisterHeaderFooter(HeaderFooter A_0, HeaderFooterType A_1, string A_2)
    {
        // Creates the inner dictionary the first time a type is seen, so the Add below always has
        // a target.
        if (!this.admi().ContainsKey(A_1))
        {
            Dictionary<string, HeaderFooter> dictionary = new Dictionary<string, HeaderFooter>();
            this.admi().Add(A_1, dictionary);
        }
        // Dictionary.Add throws ArgumentException if A_2 is already registered for this type, so
        // each key can be used only once per type.
        this.admi()[A_1].Add(A_2, A_0);
    }
}

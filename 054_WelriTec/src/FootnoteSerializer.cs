/*
 * Serializes footnote references into the context's zta() writer, and in ztc() mode hands footnote
 * bodies to a DocumentExporter instead. WriteFootnote writes the reference with its number and any
 * custom marker. WriteEndnote emits the remaining writer calls and restores marker runs. The
 * removedRuns stack is the state shared between them: SplitCustomMarker pushes the leading runs of
 * the body that cover a custom marker, and RestoreMarkerRuns pops them back into the first
 * paragraph.
 */
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FootnoteSerializer
{
    private bool markerSplit;

    private readonly DocumentExporter exporter;

    private readonly DocumentContext3 context;

    /// <summary>
    /// Holds runs pushed by SplitCustomMarker. Being last-in-first-out, it hands them back in
    /// reverse of the order they were pushed.
    /// </summary>
    private readonly Stack removedRuns = new Stack();

    internal FootnoteSerializer(DocumentContext3 context)
    {
        this.context = context;
        this.exporter = new DocumentExporter(this.context);
        this.markerSplit = false;
    }

    internal WriteResult WriteFootnote(Footnote footnote)
    {
        if (this.context.zte() == ExportMode.PlainText)
        {
            return WriteResult.Continue;
        }
        if (footnote.FootnoteType == FootnoteType.Endnote && !this.context.zts())
        {
            this.context.zsu(true);
        }
        // Footnotes whose paragraph lies outside the main body are dropped while ztb() is set.
        if (footnote.OwnerParagraph.OwnerTextBody.DocumentObjectType != DocumentObjectType.Body && this.context.ztb())
        {
            return WriteResult.Continue;
        }
        // In ztc() mode no reference is written. Instead, a custom marker is split off the body,
        // and the exporter writes the footnote unless its paragraph format carries key 1330.
        if (this.context.ztc())
        {
            if (!footnote.IsAutoNumbered)
            {
                this.SplitCustomMarker(footnote);
            }
            if (!footnote.OwnerParagraph.Format.HasKey(1330))
            {
                this.exporter.WriteFootnote(footnote);
            }
            return WriteResult.Continue;
        }
        if (this.context.zte() == ExportMode.Simple)
        {
            return WriteResult.Continue;
        }

        ContentWriter2 writer = this.context.zta();
        writer.wuf("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1));
        // The number comes from the exporter's NextEndnoteNumber, which is called for every
        // footnote reaching this point, endnotes and footnotes alike.
        writer.wuf("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1), this.exporter.NextEndnoteNumber());
        writer.jii("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1));
        writer.pwl("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1),
            footnote.FootnoteType == FootnoteType.Endnote
                ? "_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1)
                : "_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1));
        writer.jii("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1));
        // A custom marker is written twice: paired with a key through pwl, and on its own through
        // jip.
        if (!footnote.IsAutoNumbered)
        {
            writer.pwl("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1), footnote.CustomMarker);
            writer.jip(footnote.CustomMarker);
        }
        writer.jik("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1));
        writer.jii("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1));
        return WriteResult.Continue;
    }

    internal WriteResult WriteEndnote(Footnote footnote)
    {
        if (this.context.zte() == ExportMode.PlainText)
        {
            return WriteResult.Continue;
        }
        ContentWriter2 writer = this.context.zta();
        if (footnote.OwnerParagraph.OwnerTextBody.DocumentObjectType != DocumentObjectType.Body && this.context.ztb())
        {
            return WriteResult.Continue;
        }
        if (this.context.ztc())
        {
            return WriteResult.Continue;
        }
        if (this.context.zte() == ExportMode.Simple)
        {
            return WriteResult.Continue;
        }
        writer.jik("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1));
        writer.jik("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1));
        writer.wug("_Toc".Substring("_Toc".Length - 1 + 1 - 1, 1));
        this.RestoreMarkerRuns(footnote);
        return WriteResult.Continue;
    }

    internal static Paragraph GetFirstParagraph(Body body)
    {
        // Null results from an empty body, a first table with no rows or cells, or a first child
        // that is neither a table, a structure tag nor a paragraph.
        if (body.Count == 0)
        {
            return null;
        }
        if (body.FirstChild is Table)
        {
            TableRow row = (body.FirstChild as Table).Rows.FirstItem as TableRow;
            if (row == null)
            {
                return null;
            }
            TableCell cell = row.Cells.FirstItem as TableCell;
            if (cell == null)
            {
                return null;
            }
            return cell.ayw();
        }
        if (!(body.FirstChild is StructureDocumentTag))
        {
            return body.FirstChild as Paragraph;
        }
        // For a structure tag, the same search is repeated one level down on its first child. A
        // table found there is indexed directly at row 0, cell 0.
        if (body.FirstChild.ChildObjects.Count == 0)
        {
            return null;
        }
        if (!(body.FirstChild.ChildObjects[0] is Table))
        {
            return body.FirstChild.ChildObjects[0] as Paragraph;
        }
        return (body.FirstChild.ChildObjects[0] as Table).Rows[0].Cells[0].ayw();
    }

    private void SplitCustomMarker(Footnote footnote)
    {
        // Consumes whole runs until their lengths cover the marker. For example, with marker ab
        // and runs of length 1 and 3, the first run (1 is not greater than 2) is pushed and passed
        // to apz, leaving 1. The second run (3 > 1) is only cloned onto the stack, markerSplit is
        // set, and the run stays in the paragraph.
        int remaining = footnote.CustomMarker.Length;
        Paragraph paragraph = GetFirstParagraph(footnote.TextBody);
        if (paragraph == null)
        {
            return;
        }
        TextRange textRange = paragraph.GetChildElements(DocumentObjectType.TextRange, true)[0] as TextRange;
        while (true)
        {
            if (textRange.TextLength > remaining)
            {
                this.markerSplit = true;
                this.removedRuns.Push(textRange.Clone());
                return;
            }
            TextRange next = textRange.NextSibling as TextRange;
            this.removedRuns.Push(textRange);
            textRange.apz();
            remaining -= textRange.TextLength;
            textRange = next;
            // Stops once the marker is covered, or when there is no next sibling or it is not a
            // text range.
            if (remaining <= 0 || textRange == null || textRange.DocumentObjectType != DocumentObjectType.TextRange)
            {
                return;
            }
        }
    }

    private void RestoreMarkerRuns(Footnote footnote)
    {
        Paragraph paragraph = GetFirstParagraph(footnote.TextBody);
        while (this.removedRuns.Count > 0)
        {
            // Each popped run is passed to apu with the paragraph's current FirstTextRange. If
            // runs A then B were pushed, B is handled first and A last.
            paragraph.apu(this.removedRuns.Pop() as TextRange, paragraph.FirstTextRange);
        }
    }
}

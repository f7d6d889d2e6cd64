/*
 * Builds a Paragraph at the builder's current reader position. It creates the paragraph for the
 * builder's document, applies the default paragraph style when one exists, and moves any pending
 * bookmark and permission markers into the paragraph's items before handing it to the builder. It
 * then reads child elements while the reader reports more content, sending each by name to
 * paragraph-property, list-property or cell-layout readers, or to a helper, and recursing into
 * custom XML wrappers. The returned value tells whether any child read reported true.
 */
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal class ParagraphMarkerWriter
{
    private ParagraphMarkerWriter()
    {
    }

    /// <summary>
    /// Each of the four lists is emptied as its markers move into the paragraph, so the caller's
    /// pending markers land in this paragraph only once; null lists are ignored. Markers are added
    /// in a fixed order: bookmark starts, bookmark ends, permission starts, then permission ends.
    /// </summary>
    internal static bool BuildParagraph(DocumentBuilder builder, List<BookmarkStart> bookmarkStarts, List<BookmarkEnd> bookmarkEnds, List<PermissionStart> permissionStarts, List<PermissionEnd> permissionEnds)
    {
        bool flag = false;
        Paragraph paragraph = new Paragraph(builder.__n5feceb66ffc86f38d952786c());

        if (builder.__n5feceb66ffc86f38d952786c().Styles.DefaultParaStyle != null)
        {
            paragraph.admy((IParagraphStyle)builder.__n5feceb66ffc86f38d952786c().Styles.DefaultParaStyle);
        }

        AddBookmarkStarts(paragraph, bookmarkStarts);
        AddBookmarkEnds(paragraph, bookmarkEnds);
        AddPermissionStarts(paragraph, permissionStarts);
        AddPermissionEnds(paragraph, permissionEnds);
        // The paragraph is handed to the builder only after its markers are added, and the nwg
        // call with DocumentObjectType.Paragraph after the loop closes this step.
        builder.nwj(paragraph);
        builder.nwl();
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();

        while (reader.jgy(BookmarkStart.b("", 3)))
        {
            // Once any child returns true, flag stays true, so a later false result does not reset
            // it.
            if (ReadChild(builder, paragraph))
            {
                flag = true;
            }
        }

        builder.nwg(DocumentObjectType.Paragraph);
        return flag;
    }

    /// <summary>
    /// A null or empty list adds nothing. The list is cleared after copying so the same markers are
    /// not added again to a later paragraph.
    /// </summary>
    private static void AddBookmarkStarts(Paragraph paragraph, List<BookmarkStart> items)
    {
        if (items == null || items.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < items.Count; i++)
        {
            paragraph.Items.Add(items[i]);
        }

        items.Clear();
    }

    /// <summary>
    /// Unlike the start lists, only null is checked here, and an empty list just leads to a Clear
    /// with nothing to remove.
    /// </summary>
    private static void AddBookmarkEnds(Paragraph paragraph, List<BookmarkEnd> items)
    {
        if (items == null)
        {
            return;
        }

        foreach (BookmarkEnd item in items)
        {
            paragraph.Items.Add(item);
        }

        items.Clear();
    }

    private static void AddPermissionStarts(Paragraph paragraph, List<PermissionStart> items)
    {
        if (items == null || items.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < items.Count; i++)
        {
            paragraph.Items.Add(items[i]);
        }

        items.Clear();
    }

    private static void AddPermissionEnds(Paragraph paragraph, List<PermissionEnd> items)
    {
        if (items == null)
        {
            return;
        }

        foreach (PermissionEnd item in items)
        {
            paragraph.Items.Add(item);
        }

        items.Clear();
    }

    /// <summary>
    /// Returns true only when the builder is a DocumentContext3, its abgl check passes, and the
    /// reader's current name matches the compared string. A builder of any other type never skips.
    /// </summary>
    private static bool ShouldSkipCustomXml(DocumentBuilder builder)
    {
        DocumentContext3 context = builder as DocumentContext3;

        if (context == null)
        {
            return false;
        }

        if (!context.abgl())
        {
            return false;
        }

        if (builder.__nb17ef6d19c7a5b1ee83b907c().jgq() == BookmarkStart.b("", 0))
        {
            return true;
        }

        return builder.__nb17ef6d19c7a5b1ee83b907c().jgq() == BookmarkStart.b("", 0);
    }

    /// <summary>
    /// Handles one child. When builder.nwi() holds and the skip check fails, it opens a custom XML
    /// wrapper, reads its children recursively until the reader leaves the wrapper, and closes it
    /// with DocumentObjectType.CustomXml.
    /// </summary>
    private static bool ReadChild(DocumentBuilder builder, Paragraph paragraph)
    {
        bool flag = false;
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();

        if (builder.nwi() && !ShouldSkipCustomXml(builder))
        {
            BookmarkSource customXml = ElementFactory.jir(builder, (ArgumentSpec)1);
            builder.nwj(customXml);

            while (reader.jgy(customXml.pki()))
            {
                // Each pass overwrites flag, so only the last child's result survives. For
                // example, true followed by false returns false.
                flag = ReadChild(builder, paragraph);
            }

            builder.nwg(DocumentObjectType.CustomXml);
            return flag;
        }

        string name = reader.jgq();

        // A null name and any unmatched name both go to ParagraphHelper2.kha.
        if (name == null)
        {
            ParagraphHelper2.kha(builder);
        }
        else if (name == BookmarkStart.b("", 5))
        {
            flag = ParagraphFormatReader.ApplyParagraphProperties(builder, paragraph.Format, paragraph.BreakCharacterFormat);
        }
        else if (name == BookmarkStart.b("", 5))
        {
            ParagraphFormatReader.ApplyListProperties(builder, paragraph.Format);
        }
        else if (name == BookmarkStart.b("", 5) || name == BookmarkStart.b("", 5))
        {
            ParagraphHelper2.kha(builder);
        }
        else if (name == BookmarkStart.b("", 5))
        {
            CellLayoutApplier.ltb(builder, paragraph);
        }
        else
        {
            ParagraphHelper2.kha(builder);
        }

        return flag;
    }
}

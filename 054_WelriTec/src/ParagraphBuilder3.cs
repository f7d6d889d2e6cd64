using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Creates a new paragraph that carries pending bookmarks and permissions,
/// then reads its content, including nested custom XML.
/// </summary>
internal class ParagraphBuilder3
{
    private ParagraphBuilder3() { }

    /// <summary>
    /// Adds a new paragraph carrying the pending bookmark and permission
    /// objects and reads its content.
    /// </summary>
    internal static bool AppendParagraphWithRanges(DocumentContext3 sup, System.Collections.Generic.List<BookmarkStart> bookmarkStarts,
        System.Collections.Generic.List<BookmarkEnd> bookmarkEnds,
        System.Collections.Generic.List<PermissionStart> permissionStarts,
        System.Collections.Generic.List<PermissionEnd> permissionEnds)
    {
        bool result = false;
        var paragraph = new Paragraph(sup.__n5feceb66ffc86f38d952786c());

        if (sup.__n5feceb66ffc86f38d952786c().Styles.DefaultParaStyle != null)
        {
            paragraph.adly((IParagraphStyle)sup.__n5feceb66ffc86f38d952786c().Styles.DefaultParaStyle);
        }

        AddItems(paragraph, bookmarkStarts);
        AddItems(paragraph, bookmarkEnds);
        AddItems(paragraph, permissionStarts);
        AddItems(paragraph, permissionEnds);

        sup.nvj(paragraph);
        sup.nvl();

        var current = sup.__nb17ef6d19c7a5b1ee83b907c();

        // Read the paragraph's content until its end element
        while (current.jgl(BookmarkStart.b("", 17)))
        {
            if (ReadParagraphContent(sup, paragraph))
            {
                result = true;
            }
        }

        sup.nvg(DocumentObjectType.Paragraph);
        return result;
    }

    /// <summary>
    /// Moves the bookmark starts to the new paragraph.
    /// </summary>
    private static void AddItems(Paragraph paragraph, List<BookmarkStart> bookmarkStarts)
    {
        if (bookmarkStarts == null || bookmarkStarts.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < bookmarkStarts.Count; i++)
        {
            paragraph.Items.Add(bookmarkStarts[i]);
        }

        bookmarkStarts.Clear();
    }

    /// <summary>
    /// Moves the bookmark ends to the new paragraph.
    /// </summary>
    private static void AddItems(Paragraph paragraph, List<BookmarkEnd> bookmarkEnds)
    {
        if (bookmarkEnds != null)
        {
            foreach (BookmarkEnd bookmarkEnd in bookmarkEnds)
            {
                paragraph.Items.Add(bookmarkEnd);
            }

            bookmarkEnds.Clear();
        }
    }

    /// <summary>
    /// Moves the permission starts to the new paragraph.
    /// </summary>
    private static void AddItems(Paragraph paragraph, List<PermissionStart> permissionStarts)
    {
        if (permissionStarts == null || permissionStarts.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < permissionStarts.Count; i++)
        {
            paragraph.Items.Add(permissionStarts[i]);
        }

        permissionStarts.Clear();
    }

    /// <summary>
    /// Moves the permission ends to the new paragraph.
    /// </summary>
    private static void AddItems(Paragraph paragraph, List<PermissionEnd> permissionEnds)
    {
        if (permissionEnds != null)
        {
            foreach (PermissionEnd permissionEnd in permissionEnds)
            {
                paragraph.Items.Add(permissionEnd);
            }

            permissionEnds.Clear();
        }
    }

    /// <summary>
    /// Checks whether the reader ignores errors and stands on the element
    /// that is not wrapped as custom XML.
    /// </summary>
    private static bool IsIgnorableElement(DocumentContext3 sup)
    {
        var reader = (object)sup as VbaStorageReader;
        if (reader == null)
        {
            return false;
        }

        if (!reader.IgnoreErrors())
        {
            return false;
        }

        return sup.__nb17ef6d19c7a5b1ee83b907c().jgd() == BookmarkStart.b("", 7);
    }

    /// <summary>
    /// Reads one element of the paragraph's content.
    /// </summary>
    private static bool ReadParagraphContent(DocumentContext3 sup, Paragraph paragraph)
    {
        bool result = false;

        DocFieldReader current = sup.__nb17ef6d19c7a5b1ee83b907c();

        if (sup.nvi() && !IsIgnorableElement(sup))
        {
            CustomXmlNode xmlElement = RangeCopier.CopyRange(sup, CustomXmlContainer.Inline);
            sup.nvj(xmlElement);

            while (current.jgl(xmlElement.GetUri()))
            {
                result = ReadParagraphContent(sup, paragraph);
            }

            sup.nvg(DocumentObjectType.CustomXml);
            return result;
        }

        string name = current.jgd();

        if (name == null)
        {
            DocumentReader.ReadElement(sup);
        }
        else if (name == BookmarkStart.b("", 18))
        {
            result = ParagraphPropertyApplier.ApplyParagraphAttributes(sup, paragraph.Format, paragraph.BreakCharacterFormat);
        }
        else if (name == BookmarkStart.b("", 18))
        {
            ParagraphPropertyApplier.ApplyListFormat(sup, paragraph.Format);
        }
        else if (name == BookmarkStart.b("", 18) || name == BookmarkStart.b("", 18))
        {
            DocumentReader.ReadElement(sup);
        }
        else if (name == BookmarkStart.b("", 18))
        {
            BookmarkConverter.ProcessParagraphBookmarks(sup, paragraph);
        }
        else
        {
            DocumentReader.ReadElement(sup);
        }

        return result;
    }
}

/*
 * Builds a ParagraphProperties item from the current context, appends it to an IndexList, then
 * applies list-item and numbering data to it. ConvertParagraphs runs ReadParagraphProperties
 * before ConvertListItem, and both walk context entries through a BookmarkEntry. It finishes by
 * raising the list's stored value to at least the item's Count. ConvertParagraphsDefault follows
 * the same path with setFlag false.
 */
using System;
using WelriTec;

internal class ParagraphConverter
{
    // Methods
    private ParagraphConverter()
    {
    }

    internal static void ConvertParagraphs(ConversionContext context, IndexList list, NumberingSource numbering, bool setFlag)
    {
        ParagraphProperties item = new ParagraphProperties();
        context.ᜀ((string)null);
        ReadParagraphProperties(context, item);
        // The explicit cast throws if the returned object is not a Paragraph2; a null result, or
        // one whose ᜀ() is null, is skipped.
        Paragraph2 paragraph = (Paragraph2)context.ᜇ().ᜀ(context.ᜊ(), BookmarkStart.b(0x1627, false), context.ᜌ(), true);
        if ((paragraph != null) && (paragraph.ᜀ() != null))
        {
            paragraph.ᜀ().ᜀ(item.ᜂ());
        }
        // The item joins the list before ConvertListItem fills it further, and the Count compared
        // at the end is read after that.
        list.Add(item);
        ConvertListItem(context, numbering, item);
        if (numbering != null)
        {
            // With numbering present, its value replaces whatever LeftIndent the earlier steps
            // set.
            item.ᜂ().LeftIndent = numbering.ᜂ().ᜀ().ᜂ();
        }
        if (setFlag)
        {
            item.ᜂ().SetAttr(0xfc8, true);
        }
        // Example: a stored 2 and an item Count of 5 leave 5; a stored 7 stays 7.
        list.ᜁ(Math.Max(list.ᜂ(), item.Count));
    }

    internal static void ConvertParagraphsDefault(ConversionContext context, IndexList list, NumberingSource numbering)
    {
        ConvertParagraphs(context, list, numbering, false);
    }

    private static void ReadParagraphProperties(ConversionContext context, ParagraphProperties properties)
    {
        BookmarkEntry item = context.ini();
        while (item.ᜧ())
        {
            // Entries for which context.ᜁ returns true, and entries with a null name, are passed
            // over without touching properties.
            if (context.ᜁ(item))
            {
                continue;
            }
            string name = item.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b(0x1627, false))
            {
                properties.ᜁ(item.ᜩ());
            }
            else if (name == BookmarkStart.b(0x1627, false))
            {
                properties.ᜀ(item.ᜪ());
            }
        }
    }

    internal static void ConvertListItem(ConversionContext context, NumberingSource numbering, ParagraphProperties properties)
    {
        BookmarkEntry item = context.ini();
        while (item.ᜃ(BookmarkStart.b(0xb9c, false)))
        {
            string name = item.ᜭ();
            if (name == BookmarkStart.b(0xb9c, false))
            {
                // The two matched names differ only in the last argument given to adq.ᜀ, true here
                // and false below.
                adq.ᜀ(context, numbering, properties, true);
            }
            else if (name == BookmarkStart.b(0x1627, false))
            {
                adq.ᜀ(context, numbering, properties, false);
            }
            else
            {
                item.ᜂ();
            }
        }
    }
}

/*
 * Reads a bookmark range from the document stream and, when it is a BookmarkField, passes it to
 * FieldWriter.umj with the owner, format and style. ApplyCharacterStyle calls wwx with null, then
 * ReadBookmarkRange, then SkipBookmarkEnds, each working through the reader from context.wxa().
 * This order means the trailing elements are read before the field is written.
 */
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class StyleBookmarkHelper
{
    private StyleBookmarkHelper()
    {
    }

    internal static void ApplyCharacterStyle(DocumentContext8 context, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat characterFormat, 
                              WelriTec.Documents.Style style)
    {
        context.wwx((string)null);
        BookmarkRange bookmarkStart = ReadBookmarkRange(context);
        SkipBookmarkEnds(context);

        // A null result, or any other BookmarkRange subtype, writes nothing.
        if (bookmarkStart is BookmarkField)
        {
            FieldWriter.umj(context, owner, bookmarkStart as BookmarkField, characterFormat, style);
        }
    }

    private static BookmarkRange ReadBookmarkRange(DocumentContext8 context)
    {
        StreamDocumentReader start = context.wxa();
        BookmarkRange pair = context.wxd().jpr(
            start.jhm(WelriTec.BookmarkStart.b("菐簒汾㑦\uffee╒除撜呎敜酒䠤樦睨佪\udaf5슰ሱ缳䥶剸橺", 13), string.Empty));

        // When jpr finds no range, the method returns before jhv and the attribute loop, so
        // nothing more is read from the stream.
        if (pair == null)
        {
            return null;
        }

        start.jhv();
        while (start.jhw())
        {
            // Entries that wwx reports as handled are skipped before any name lookup.
            if (context.wwx(start))
            {
                continue;
            }

            string bookmarkName = start.jhl();
            if (bookmarkName == null)
            {
                continue;
            }

            // The name table is static and built on first use, then reused by every later call.
            if (LookupTables.aieh == null)
            {
                LookupTables.aieh = new Dictionary<string, int>(17)
                {
                    { WelriTec.BookmarkStart.b("", 13), 0 },
                    { WelriTec.BookmarkStart.b("", 13), 1 },
                    { WelriTec.BookmarkStart.b("", 13), 2 },
                    { WelriTec.BookmarkStart.b("", 13), 3 },
                    { WelriTec.BookmarkStart.b("", 13), 4 },
                    { WelriTec.BookmarkStart.b("", 13), 5 },
                    { WelriTec.BookmarkStart.b("", 13), 6 },
                    { WelriTec.BookmarkStart.b("", 13), 7 },
                    { WelriTec.BookmarkStart.b("", 13), 8 },
                    { WelriTec.BookmarkStart.b("", 13), 9 },
                    { WelriTec.BookmarkStart.b("", 13), 10 },
                    { WelriTec.BookmarkStart.b("", 13), 11 },
                    { WelriTec.BookmarkStart.b("", 13), 12 },
                    { WelriTec.BookmarkStart.b("", 13), 13 },
                    { WelriTec.BookmarkStart.b("", 13), 14 },
                    { WelriTec.BookmarkStart.b("", 13), 15 },
                    { WelriTec.BookmarkStart.b("", 13), 16 }
                };
            }

            int value;
            if (!LookupTables.aieh.TryGetValue(bookmarkName, out value))
            {
                continue;
            }

            // Only values 0 and 1 change the range, and each first converts the entry's jhn value
            // with UnitConverter3.nun. Any other mapped value is read and ignored.
            switch (value)
            {
                case 0:
                    pair.abue(UnitConverter3.nun(start.jhn()));
                    break;
                case 1:
                    pair.abug(UnitConverter3.nun(start.jhn()));
                    break;
            }
        }

        return pair;
    }

    /// <summary>
    /// Repeats while jht with the given name reports a match. Each pass reads a name through the
    /// context's reader, then advances with jht before testing again.
    /// </summary>
    private static void SkipBookmarkEnds(DocumentContext8 context)
    {
        for (StreamDocumentReader start = context.wxa();
            start.jht(WelriTec.BookmarkStart.b("鈑躜⭢", 8));)
        {
            context.wxa().jhl();
            start.jht();
        }
   }
}

/*
 * Reads a bookmark element from the writer's current token stream and applies two column
 * attributes to it. It then skips the element's remaining child content. If the bookmark is a
 * character run, it is passed with the owner, character format and style to FieldInserter2 to
 * insert a no-op field. The attribute-name lookup table is built once, on first use, and kept in a
 * shared static for later calls.
 */
using System.Collections.Generic;

internal class StyleApplier2
{
    private StyleApplier2()
    {
    }

    internal static void ApplyCharacterStyle(DocumentWriter writer, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat characterFormat, WelriTec.Documents.Style style)
    {
        BookmarkNode bookmark;
        // The element is opened first because ReadBookmark and SkipElementContent both work on the
        // writer's current tokenizer in sequence.
        writer.BeginElement(null);
        bookmark = ReadBookmark(writer);
        SkipElementContent(writer);
        // A null bookmark fails this type test, so nothing is inserted.
        if ((object)bookmark is CharacterRunNode)
        {
            FieldInserter2.InsertNoOpField(writer, owner, (object)bookmark as CharacterRunNode, characterFormat, style);
        }
    }

    private static BookmarkNode ReadBookmark(DocumentWriter writer)
    {
        string name;
        int index;
        StreamContentReader reader;
        BookmarkNode bookmark;
        reader = writer.CurrentTokenizer();
        // If CreateBookmark returns null, reading stops before any attribute is consumed.
        bookmark = writer.Contexts().CreateBookmark(reader.GetAttribute(WelriTec.BookmarkStart.b("\x0008m6", 12), "￿"));
        if (bookmark == null)
        {
            return null;
        }

        reader.BeginAttributes();
        while (reader.MoveToNextAttribute())
        {
            // Attributes the writer consumes as text runs, and attributes with no name, are
            // skipped before the table lookup.
            if (writer.ReadTextRun(reader))
            {
                continue;
            }

            if ((name = reader.ReadName()) == null)
            {
                continue;
            }

            // The table is built only when it is still null; later calls reuse the static table.
            if (LookupTables.BookmarkAttributes == null)
            {
                Dictionary<string, int> attributes;
                attributes = new Dictionary<string, int>(17);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 0);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 1);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 2);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 3);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 4);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 5);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 6);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 7);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 8);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 9);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 10);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 11);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 12);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 13);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 14);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 15);
                attributes.Add(WelriTec.BookmarkStart.b("\x0008mC6", 12), 16);
                LookupTables.BookmarkAttributes = attributes;
            }

            // Names missing from the table are ignored. Of the mapped indices, only 0 and 1 set
            // anything: the first and last column, parsed as integers.
            if (!LookupTables.BookmarkAttributes.TryGetValue(name, out index))
            {
                continue;
            }

            switch (index)
            {
                case 0:
                    bookmark.SetColumnFirst(UnitConverter3.ParseInt(reader.ReadValue()));
                    break;
                case 1:
                    bookmark.SetColumnLast(UnitConverter3.ParseInt(reader.ReadValue()));
                    break;
            }
        }

        return bookmark;
    }

    private static void SkipElementContent(DocumentWriter writer)
    {
        StreamContentReader reader;
        reader = writer.CurrentTokenizer();
        // For each matched child, its name is read and the reader advances past it, discarding
        // content until Read returns false.
        while (reader.Read(WelriTec.BookmarkStart.b("\x0008md6", 9)))
        {
            writer.CurrentTokenizer().ReadName();
            reader.Read();
        }
    }
}

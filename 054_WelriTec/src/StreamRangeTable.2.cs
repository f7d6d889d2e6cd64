/*
 * Keeps fifteen BookmarkRange entries and reads or writes them as one block through each range's
 * afdh overloads. ReadFrom and WriteTo walk the fields in the same fixed order, so that order is
 * the record layout. The Has* properties count a part as present only when its range ends past
 * position zero. SetLevel stores a value in the first range's start position.
 */
using System.Security;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;

internal class StreamRangeTable
{
    /// <summary>
    /// Every range is created with the table, so ReadFrom and WriteTo can call each one without a
    /// null check.
    /// </summary>
    private BookmarkRange textRange = new BookmarkRange();
    internal BookmarkRange numberingRange = new BookmarkRange();
    private BookmarkRange secondRange = new BookmarkRange();
    private BookmarkRange commentRange = new BookmarkRange();
    private BookmarkRange headerRange = new BookmarkRange();
    private BookmarkRange footnoteRange = new BookmarkRange();
    internal BookmarkRange sixthRange = new BookmarkRange();
    private BookmarkRange bookmarkRange = new BookmarkRange();
    private BookmarkRange eighthRange = new BookmarkRange();
    private BookmarkRange ninthRange = new BookmarkRange();
    private BookmarkRange tenthRange = new BookmarkRange();
    private BookmarkRange eleventhRange = new BookmarkRange();
    private BookmarkRange twelfthRange = new BookmarkRange();
    private BookmarkRange thirteenthRange = new BookmarkRange();
    private BookmarkRange fourteenthRange = new BookmarkRange();


    [SpecialName]
    internal bool HasNumbering()
    {
        // An EndPosition of zero or less means no numbering. A range ending at 0 gives false, and
        // one ending at 1 gives true.
        return numberingRange.EndPosition > 0;
    }

    [SpecialName]
    internal bool HasComments()
    {
        return commentRange.EndPosition > 0;
    }

    [SpecialName]
    internal bool HasHeaders()
    {
        return headerRange.EndPosition > 0;
    }

    [SpecialName]
    internal bool HasFootnotes()
    {
        return footnoteRange.EndPosition > 0;
    }

    [SpecialName]
    internal bool HasBookmarks()
    {
        return bookmarkRange.EndPosition > 0;
    }

    internal void ReadFrom(BinaryReader reader)
    {
        // Reordering or dropping any of these calls shifts every later range in the stream and
        // breaks the round trip with WriteTo.
        textRange.afdh(reader);
        numberingRange.afdh(reader);
        secondRange.afdh(reader);
        commentRange.afdh(reader);
        headerRange.afdh(reader);
        footnoteRange.afdh(reader);
        sixthRange.afdh(reader);
        bookmarkRange.afdh(reader);
        eighthRange.afdh(reader);
        ninthRange.afdh(reader);
        tenthRange.afdh(reader);
        eleventhRange.afdh(reader);
        twelfthRange.afdh(reader);
        thirteenthRange.afdh(reader);
        fourteenthRange.afdh(reader);
    }

    internal void WriteTo(BinaryWriter writer)
    {
        textRange.afdh(writer);
        numberingRange.afdh(writer);
        secondRange.afdh(writer);
        commentRange.afdh(writer);
        headerRange.afdh(writer);
        footnoteRange.afdh(writer);
        sixthRange.afdh(writer);
        bookmarkRange.afdh(writer);
        eighthRange.afdh(writer);
        ninthRange.afdh(writer);
        tenthRange.afdh(writer);
        eleventhRange.afdh(writer);
        twelfthRange.afdh(writer);
        thirteenthRange.afdh(writer);
        fourteenthRange.afdh(writer);
    }

    internal void SetLevel(int level)
    {
        // Only the start of the first range changes. Its end and every other range keep their
        // values.
        textRange.StartPosition = level;
    }
}

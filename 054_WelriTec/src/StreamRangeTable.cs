/*
 * Holds a fixed sequence of 28 byte ranges that a binary reader or writer moves through in one
 * pass. Read fills them in a set order and Write emits them in that same order, so the order of
 * the afdh calls, not the order of the field declarations, defines the layout. Six ranges (Header,
 * Body, Footer, Notes, Settings and Styles) are exposed. The rest are private and are only checked
 * through HasPrimaryData and HasSecondaryData.
 */
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;

internal class StreamRangeTable
{
    /// <summary>
    /// HasPrimaryData checks the four primary ranges together.
    /// </summary>
    private readonly BookmarkRange primaryRange1 = new BookmarkRange();

    private readonly BookmarkRange primaryRange2 = new BookmarkRange();

    private readonly BookmarkRange primaryRange3 = new BookmarkRange();

    private readonly BookmarkRange primaryRange4 = new BookmarkRange();

    /// <summary>
    /// Styles is set to a zero start and a zero end on every Write, unlike any other range.
    /// </summary>
    internal readonly BookmarkRange Styles = new BookmarkRange();

    /// <summary>
    /// The seventeen extra ranges are only carried through Read and Write, and nothing in this
    /// class reads their values.
    /// </summary>
    private readonly BookmarkRange extraRange1 = new BookmarkRange();

    private readonly BookmarkRange extraRange2 = new BookmarkRange();

    private readonly BookmarkRange extraRange3 = new BookmarkRange();

    private readonly BookmarkRange extraRange4 = new BookmarkRange();

    private readonly BookmarkRange extraRange5 = new BookmarkRange();

    private readonly BookmarkRange extraRange6 = new BookmarkRange();

    private readonly BookmarkRange extraRange7 = new BookmarkRange();

    private readonly BookmarkRange extraRange8 = new BookmarkRange();

    private readonly BookmarkRange extraRange9 = new BookmarkRange();

    private readonly BookmarkRange extraRange10 = new BookmarkRange();

    private readonly BookmarkRange extraRange11 = new BookmarkRange();

    private readonly BookmarkRange extraRange12 = new BookmarkRange();

    private readonly BookmarkRange extraRange13 = new BookmarkRange();

    private readonly BookmarkRange extraRange14 = new BookmarkRange();

    private readonly BookmarkRange extraRange15 = new BookmarkRange();

    private readonly BookmarkRange extraRange16 = new BookmarkRange();

    private readonly BookmarkRange extraRange17 = new BookmarkRange();

    /// <summary>
    /// The last range in the sequence. Its end position alone decides HasSecondaryData.
    /// </summary>
    private readonly BookmarkRange secondaryRange = new BookmarkRange();

    /// <summary>
    /// True as soon as any of the four primary ranges has a positive end position. When all four
    /// end at zero or below, the result is false.
    /// </summary>
    internal bool HasPrimaryData()
    {
        if (primaryRange1.EndPosition > 0)
        {
            return true;
        }
        if (primaryRange2.EndPosition > 0)
        {
            return true;
        }
        if (primaryRange3.EndPosition > 0)
        {
            return true;
        }
        return primaryRange4.EndPosition > 0;
    }

    internal bool HasSecondaryData()
    {
        return secondaryRange.EndPosition > 0;
    }

    /// <summary>
    /// Header, Body, Footer, Notes and Settings come first, followed by the primary ranges, Styles,
    /// the extra ranges and the secondary range. Moving any call would shift every value read after
    /// it.
    /// </summary>
    internal void Read(System.IO.BinaryReader reader)
    {
        Header.afdh(reader);
        Body.afdh(reader);
        Footer.afdh(reader);
        Notes.afdh(reader);
        Settings.afdh(reader);
        primaryRange1.afdh(reader);
        primaryRange2.afdh(reader);
        primaryRange3.afdh(reader);
        primaryRange4.afdh(reader);
        Styles.afdh(reader);
        extraRange1.afdh(reader);
        extraRange2.afdh(reader);
        extraRange3.afdh(reader);
        extraRange4.afdh(reader);
        extraRange5.afdh(reader);
        extraRange6.afdh(reader);
        extraRange7.afdh(reader);
        extraRange8.afdh(reader);
        extraRange9.afdh(reader);
        extraRange10.afdh(reader);
        extraRange11.afdh(reader);
        extraRange12.afdh(reader);
        extraRange13.afdh(reader);
        extraRange14.afdh(reader);
        extraRange15.afdh(reader);
        extraRange16.afdh(reader);
        extraRange17.afdh(reader);
        secondaryRange.afdh(reader);
    }

    /// <summary>
    /// The first five ranges are written unchanged. Every later range except Styles gets its start
    /// set to position while its end is kept, and Styles is zeroed; then all of them are written in
    /// the Read order. With position 512 and an extra range ending at 40, that range is written as
    /// start 512, end 40.
    /// </summary>
    internal void Write(System.IO.BinaryWriter writer, int position)
    {
        Header.afdh(writer);
        Body.afdh(writer);
        Footer.afdh(writer);
        Notes.afdh(writer);
        Settings.afdh(writer);
        primaryRange1.StartPosition = position;
        primaryRange2.StartPosition = position;
        primaryRange3.StartPosition = position;
        primaryRange4.StartPosition = position;
        Styles.StartPosition = 0;
        Styles.EndPosition = 0;
        extraRange1.StartPosition = position;
        extraRange2.StartPosition = position;
        extraRange3.StartPosition = position;
        extraRange4.StartPosition = position;
        extraRange5.StartPosition = position;
        extraRange6.StartPosition = position;
        extraRange7.StartPosition = position;
        extraRange8.StartPosition = position;
        extraRange9.StartPosition = position;
        extraRange10.StartPosition = position;
        extraRange11.StartPosition = position;
        extraRange12.StartPosition = position;
        extraRange13.StartPosition = position;
        extraRange14.StartPosition = position;
        extraRange15.StartPosition = position;
        extraRange16.StartPosition = position;
        extraRange17.StartPosition = position;
        secondaryRange.StartPosition = position;
        primaryRange1.afdh(writer);
        primaryRange2.afdh(writer);
        primaryRange3.afdh(writer);
        primaryRange4.afdh(writer);
        Styles.afdh(writer);
        extraRange1.afdh(writer);
        extraRange2.afdh(writer);
        extraRange3.afdh(writer);
        extraRange4.afdh(writer);
        extraRange5.afdh(writer);
        extraRange6.afdh(writer);
        extraRange7.afdh(writer);
        extraRange8.afdh(writer);
        extraRange9.afdh(writer);
        extraRange10.afdh(writer);
        extraRange11.afdh(writer);
        extraRange12.afdh(writer);
        extraRange13.afdh(writer);
        extraRange14.afdh(writer);
        extraRange15.afdh(writer);
        extraRange16.afdh(writer);
        extraRange17.afdh(writer);
        secondaryRange.afdh(writer);
    }

    /// <summary>
    /// Declared after the methods, but read and written before every other range.
    /// </summary>
    internal BookmarkRange Header = new BookmarkRange();

    internal BookmarkRange Body = new BookmarkRange();

    internal BookmarkRange Footer = new BookmarkRange();

    internal BookmarkRange Notes = new BookmarkRange();

    /// <summary>
    /// Settings is readonly, while Header, Body, Footer and Notes can be replaced.
    /// </summary>
    internal readonly BookmarkRange Settings = new BookmarkRange();
}

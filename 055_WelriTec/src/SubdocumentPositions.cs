/*
 * Holds fifteen SubdocumentPosition entries and reads or writes them as one block, strictly in
 * field declaration order, which is the serialized layout. Read and Write must list the entries in
 * the same sequence, because reordering either one shifts every later entry. The Is checks report
 * a subdocument as present only when its TxtOffset is positive. SetPnmainCharOffset changes the
 * first entry before the block is written back.
 */
using System.IO;

internal class SubdocumentPositions
{
    /// <summary>
    /// Declaration order mirrors the stream order used by Read and Write; break_ and glossary are
    /// internal so other code can read them directly.
    /// </summary>
    private SubdocumentPosition pn_main = new SubdocumentPosition();
    internal SubdocumentPosition break_ = new SubdocumentPosition();
    private SubdocumentPosition footnote = new SubdocumentPosition();
    private SubdocumentPosition header = new SubdocumentPosition();
    private SubdocumentPosition annotation = new SubdocumentPosition();
    private SubdocumentPosition endnote = new SubdocumentPosition();
    internal SubdocumentPosition glossary = new SubdocumentPosition();
    private SubdocumentPosition header_textbox = new SubdocumentPosition();
    private SubdocumentPosition comments = new SubdocumentPosition();
    private SubdocumentPosition first_header = new SubdocumentPosition();
    private SubdocumentPosition first_header_textbox = new SubdocumentPosition();
    private SubdocumentPosition even_header = new SubdocumentPosition();
    private SubdocumentPosition even_header_textbox = new SubdocumentPosition();
    private SubdocumentPosition first_footer = new SubdocumentPosition();
    private SubdocumentPosition first_footer_textbox = new SubdocumentPosition();

    /// <summary>
    /// A zero or negative TxtOffset counts as absent, so an offset of 0 reports false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsBreak()
    {
        unchecked
        {
            return break_.TxtOffset > 0;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsHeader()
    {
        unchecked
        {
            return header.TxtOffset > 0;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsAnnotation()
    {
        unchecked
        {
            return annotation.TxtOffset > 0;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEndnote()
    {
        unchecked
        {
            return endnote.TxtOffset > 0;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsHeaderTextbox()
    {
        unchecked
        {
            return header_textbox.TxtOffset > 0;
        }
    }


    /// <summary>
    /// Each entry's Read consumes its own bytes from rdr in turn, so rdr must be positioned at the
    /// first entry, and it ends just after the fifteenth.
    /// </summary>
    internal void Read(BinaryReader rdr)
    {
        unchecked
        {
            pn_main.Read(rdr);
            break_.Read(rdr);
            footnote.Read(rdr);
            header.Read(rdr);
            annotation.Read(rdr);
            endnote.Read(rdr);
            glossary.Read(rdr);
            header_textbox.Read(rdr);
            comments.Read(rdr);
            first_header.Read(rdr);
            first_header_textbox.Read(rdr);
            even_header.Read(rdr);
            even_header_textbox.Read(rdr);
            first_footer.Read(rdr);
            first_footer_textbox.Read(rdr);
        }
    }

    /// <summary>
    /// Writes in exactly the order Read uses, so a block written here reads back into the same
    /// fields.
    /// </summary>
    internal void Write(BinaryWriter bw)
    {
        unchecked
        {
            pn_main.Write(bw);
            break_.Write(bw);
            footnote.Write(bw);
            header.Write(bw);
            annotation.Write(bw);
            endnote.Write(bw);
            glossary.Write(bw);
            header_textbox.Write(bw);
            comments.Write(bw);
            first_header.Write(bw);
            first_header_textbox.Write(bw);
            even_header.Write(bw);
            even_header_textbox.Write(bw);
            first_footer.Write(bw);
            first_footer_textbox.Write(bw);
        }
    }

    /// <summary>
    /// Only the first entry's CharOffset changes, and the new value reaches the stream on the next
    /// Write.
    /// </summary>
    internal void SetPnmainCharOffset(int offset)
    {
        unchecked
        {
            pn_main.CharOffset = offset;
        }
    }
}

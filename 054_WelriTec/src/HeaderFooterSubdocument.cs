/*
 * Header/footer editor that records where each header type starts inside an int array reached
 * through evk.ᜃ().jpv(). kdr holds the header type being written and kds the next slot to fill.
 * InitializeHeaders sizes the array and resets both fields, AdvanceHeader and InsertHeaderMark
 * fill slots in order, and MoveToNextHeader jumps kds to the next block of six slots. Header types
 * may only move forward.
 */
using System;

using WelriTec.Documents;
using WelriTec.CustomXml;
using WelriTec.Bookmarks;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Core;
using WelriTec.Collections;

[CLSCompliant(false)]
internal partial class HeaderFooterSubdocument : SubdocumentEditorBase
{
    internal HeaderFooterSubdocument(DocumentContext context)
        : base(context)
    {
        evx = WordSubdocument.HeaderFooter;
    }

    /// <summary>
    /// Retrieves the current HeaderType being inserted into the document.
    /// </summary>
    /// <seealso cref="HeaderType"/>
    internal HeaderType GetCurrentHeaderType
    {
        get
        {
            return kdr;
        }
    }

    /// <summary>
    /// Moving to an earlier type throws ArgumentOutOfRangeException; passing the current type is
    /// allowed and changes nothing.
    /// </summary>
    internal void SetCurrentHeaderType(HeaderType headerType)
    {
        if (headerType < kdr)
            throw new ArgumentOutOfRangeException(string.Format(ColumnCollection.b("", 19), kdr));

        AdvanceHeader(headerType);
    }

    public override void InsertHeaderMark()
    {
        AdvanceHeader(HeaderType.Footer1);
        ᜂ('\r');
        int ptr = ᜟ();
        evk.ᜃ().jpv()[kds] = ptr + 3;
    }

    internal void MoveToNextHeader()
    {
        SetCurrentHeaderType(HeaderType.Footer1);
        ᜃ++;

        // Blocks are six slots long after a seven-slot start. With the counter at 1, kds is 13; at
        // 0 it would be 7, which is what ClearHeaderEntries sets.
        kds = (ᜃ + 1) * 6 + 1;

        kdr = HeaderType.EvenHeader;
    }

    /// <summary>
    /// Steps kdr one enum value at a time and stores ᜟ() into slot kds at each step. '\r' is passed
    /// to ᜂ only when ᜟ() differs from the previous slot's value.
    /// </summary>
    protected void AdvanceHeader(HeaderType headerType)
    {
        while (kdr != headerType)
        {
            int fcMac = ᜟ();

            if (fcMac != evk.ᜃ().jpv()[kds - 1])
                ᜂ('\r');

            kdr++;

            int ptr = ᜟ();

            evk.ᜃ().jpv()[kds] = ptr;

            kds++;
        }
    }

    protected override void AdvanceCursor(int offset)
    {
        sprṧ state = evk.ᜀ();

        state.ᜠ(state.ណ() + offset);
    }

    protected override void InitializeHeaders()
    {
        base.InitializeHeaders();

        int tableCount = evk.ᜄ().ᜂ();

        // The size is 7 plus 6 per counted item plus 1; a count of 2 gives 20 slots.
        // ClearHeaderEntries must run after this allocation because it writes into the new array.
        evk.ᜃ().ᜀ(new int[7 + tableCount * 6 + 1]);

        ClearHeaderEntries();

        kdr = HeaderType.EvenHeader;

        evr = 4050;

        evs = 4500;

        evt = 5000;
    }

    private void ClearHeaderEntries()
    {
        for (int count = 0; count < 6; count++)
        {
            evk.ᜃ().jpv()[count] = 0;
        }

        kds = 7;
    }
}

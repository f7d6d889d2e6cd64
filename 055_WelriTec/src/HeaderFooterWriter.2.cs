/*
 * Writes header and footer stories into the table from jiv.ᜃ().awj(), where jjz is the current
 * HeaderType and jka the next slot. WriteHeaderType steps jjz forward one value at a time and
 * records a position for each step. InitializeTables must run first to size the table and reset
 * both fields.
 */
using WelriTec;
using WelriTec.Core;
using System;

[CLSCompliant(false)]
internal class HeaderFooterWriter : SubdocumentWriterBase {
    internal HeaderFooterWriter(WriterContext context) : base(context) {
        jjh = WordSubdocument.HeaderFooter;
    }

    internal HeaderType GetCurrentHeaderType() {
        return jjz;
    }

    internal void SetCurrentHeaderType(HeaderType headerType) {
        // Header types only move forward, so asking for an earlier one than jjz throws.
        if (headerType < jjz) {
            throw new ArgumentOutOfRangeException(string.Format(BookmarkStart.b("", 17), jjz));
        }
        WriteHeaderType(headerType);
    }

    public override void WriteTerminator() {
        WriteHeaderType(HeaderType.PrimaryHeader);
        ᜂ('\r');
        int position = ᜟ();
        jiv.ᜃ().awj()[jka] = position + 3;
    }

    internal void StartEvenHeader() {
        SetCurrentHeaderType(HeaderType.PrimaryHeader);
        ᜃ++;
        // If ᜃ is 1 after the increment, jka becomes (1 + 1) * 6 + 1 = 13.
        jka = (ᜃ + 1) * 6 + 1;
        jjz = HeaderType.EvenHeader;
    }

    protected void WriteHeaderType(HeaderType headerType) {
        while (jjz != headerType) {
            int position = ᜟ();
            // A '\r' is written only when the position has moved since the last recorded slot, so
            // empty types add no mark.
            if (position != jiv.ᜃ().awj()[jka - 1]) {
                ᜂ('\r');
            }
            jjz = (HeaderType)((int)jjz + 1);
            jiv.ᜃ().awj()[jka] = ᜟ();
            jka++;
        }
    }

    protected override void AdvancePosition(int length) {
        FileInfoBlock block = jiv.ᜀ();
        block.ᜠ(block.ត() + length);
    }

    protected override void InitializeTables() {
        base.InitializeTables();
        int sectionCount = jiv.ᜄ().ᜂ();
        // For 2 sections this gives 7 + 12 + 1 = 20 entries.
        jiv.ᜃ().ᜀ(new int[7 + sectionCount * 6 + 1]);
        ClearHeaderTable();
        jjz = HeaderType.EvenHeader;
        jjc = 4050;
        jjd = 4500;
    }

    private void ClearHeaderTable() {
        for (int i = 0; i < 6; i++) {
            jiv.ᜃ().awj()[i] = 0;
        }
        jka = 7;
    }
}

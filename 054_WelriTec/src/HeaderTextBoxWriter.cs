/*
 * Writes paragraph breaks for the header text-box subdocument. Each break calls the base method
 * twice with ParagraphEnd, then calls the overridden two-argument method, which builds a
 * PageRecord and a RunPropertyWriter and passes them to iow for the HeaderFooter subdocument. The
 * fields jrq and jrr carry state between calls: jrq takes the value of Context.qvb().oot(), and
 * jrr increases by one each call.
 */
using System;

[CLSCompliant(false)]
internal class HeaderTextBoxWriter : ChunkWriter2 {
    internal HeaderTextBoxWriter(DocumentWriter writer) : base(writer) {
        Subdocument = WelriTec.Core.WordSubdocument.HeaderTextBox;
    }

    internal void WriteParagraphBreak(int position) {
        base.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordChunkType.ParagraphEnd);
        base.__n5feceb66ffc86f38d952786c(WelriTec.Core.WordChunkType.ParagraphEnd);
        // Passes isFinal false, so page gets position followed by uint.MaxValue, and properties
        // get the counter jrr and 16.
        __n5feceb66ffc86f38d952786c(false, position);
    }

    protected override void __n5feceb66ffc86f38d952786c(int length) {
        CacheHeader header = Context.qvb();
        header.oou(header.oot() + length);
    }

    protected override void __n5feceb66ffc86f38d952786c(bool isFinal, int position) {
        PageRecord page = new PageRecord();
        RunPropertyWriter properties = new RunPropertyWriter();
        page.pwg(1);
        if (isFinal) {
            properties.pim((short)(-1));
            properties.pio((byte)0);
        } else {
            properties.pim((short)jrr);
            properties.pio((byte)16);
            page.pwf(position);
            page.pwf(uint.MaxValue);
        }
        Context.qvc().fei().iow(WelriTec.Core.WordSubdocument.HeaderFooter, page, properties, jrq);
        // jrq is updated only after iow has received the previous value, so each call passes the
        // total as it stood at the end of the call before.
        jrq = Context.qvb().oot();
        jrr++;
    }
}

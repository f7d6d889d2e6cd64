/*
 * Writes text boxes inside headers. It reuses TextBoxWriter, but it advances the block through
 * bhn() and bho() and files its records under the HeaderFooter subdocument.
 */
using WelriTec.Core;
using System;

[CLSCompliant(false)]
internal class HeaderTextBoxWriter : TextBoxWriter {
    internal HeaderTextBoxWriter(WriterContext context) : base(context) {
        jjh = WordSubdocument.HeaderTextBox;
    }

    internal void EndHeaderTextBox(int position) {
        base.ᜀ(WordChunkType.ParagraphEnd);
        base.ᜀ(WordChunkType.ParagraphEnd);
        CreateTextBoxRecord(false, position);
    }

    protected override void AdvanceTextBoxPosition(int length) {
        FileInfoBlock block = jiv.ᜀ();
        block.bho(block.bhn() + length);
    }

    protected override void CreateTextBoxRecord(bool isFirst, int position) {
        ChunkDescriptor descriptor = new ChunkDescriptor();
        ChunkMarker marker = new ChunkMarker();
        descriptor.ᜀ(1);
        // Unlike the base class, the first record leaves the descriptor's ᜁ unset.
        if (isFirst) {
            marker.ᜁ((short)(-1));
            marker.ᜀ((byte)0);
        } else {
            marker.ᜁ((short)jkd);
            marker.ᜀ((byte)16);
            descriptor.ᜁ(position);
            descriptor.ᜀ(uint.MaxValue);
        }
        // Each record gets the jkc left by the previous one. Then jkc takes the current bhn()
        // value and jkd counts the record.
        jiv.ᜃ().ᜐ().ᜀ(WordSubdocument.HeaderFooter, descriptor, marker, jkc);
        jkc = jiv.ᜀ().bhn();
        jkd++;
    }
}

/*
 * Writes main-document text boxes. WriteTextBoxContent emits two '\r' and the first record. After
 * that, each EndTextBoxParagraph call adds a paragraph end and a numbered record, and jkc and jkd
 * carry over between calls.
 */
using WelriTec.Core;
using System;

[CLSCompliant(false)]
internal class TextBoxWriter : SubdocumentWriterBase {
    internal TextBoxWriter(WriterContext context) : base(context) {
        jjh = WordSubdocument.TextBox;
    }

    public override void WriteTextBoxContent() {
        for (int i = 0; i < 2; i++) {
            base.ᜂ('\r');
        }
        CreateTextBoxRecord(true, 0);
    }

    internal void EndTextBoxParagraph(int position) {
        base.ᜀ(WordChunkType.ParagraphEnd);
        CreateTextBoxRecord(false, position);
    }

    protected override void AdvanceTextBoxPosition(int length) {
        FileInfoBlock block = jiv.ᜀ();
        block.bhm(block.bhl() + length);
    }

    protected virtual void CreateTextBoxRecord(bool isFirst, int position) {
        ChunkDescriptor descriptor = new ChunkDescriptor();
        ChunkMarker marker = new ChunkMarker();
        descriptor.ᜀ(1);
        // The first record uses marker values -1 and 0. Later records use the running jkd, 16, the
        // given position and uint.MaxValue.
        if (isFirst) {
            marker.ᜁ((short)(-1));
            marker.ᜀ((byte)0);
            descriptor.ᜁ(0);
        } else {
            marker.ᜁ((short)jkd);
            marker.ᜀ((byte)16);
            descriptor.ᜁ(position);
            descriptor.ᜀ(uint.MaxValue);
        }
        // Passes the previous bhl() value kept in jkc, then stores the current one for the next
        // record.
        jiv.ᜃ().ᜐ().ᜀ(WordSubdocument.Main, descriptor, marker, jkc);
        jkc = jiv.ᜀ().bhl();
        jkd++;
    }
}

/*
 * Writes the endnote subdocument: references and ranges pass the block's ᝋ() value to ᜇ, and
 * AdvanceEndnotePosition passes ᝋ() plus each written length to ᜅ.
 */
using WelriTec.Core;
using System;

[CLSCompliant(false)]
internal class EndnoteWriter : SubdocumentWriterBase {
    internal EndnoteWriter(WriterContext context) : base(context) {
        jjh = WordSubdocument.Endnote;
    }

    public override void WriteEndnoteReference() {
        jiv.ᜃ().awf().ᜇ(jiv.ᜀ().ᝋ());
    }

    public override void WriteEndnoteRange() {
        jiv.ᜃ().awf().ᜇ(jiv.ᜀ().ᝋ());
        // Both entries use the ᝋ() value read before the '\r' below is written.
        jiv.ᜃ().awf().ᜇ(jiv.ᜀ().ᝋ() + 3);
        ᜂ('\r');
    }

    protected override void AdvanceEndnotePosition(int length) {
        FileInfoBlock block = jiv.ᜀ();
        block.ᜅ(block.ᝋ() + length);
    }
}

/*
 * Writes the annotation subdocument: WriteAnnotationRange and WriteAnnotationMark pass the block's
 * bhk() value to ᜇ, and AdvanceAnnotationPosition passes bhk() plus each written length to ᜁ.
 */
using WelriTec.Core;
using System;

[CLSCompliant(false)]
internal class AnnotationWriter : SubdocumentWriterBase {
    internal AnnotationWriter(WriterContext context) : base(context) {
        jjh = WordSubdocument.Annotation;
    }

    public override void WriteAnnotationRange() {
        jiv.ᜃ().ᜉ().ᜇ(jiv.ᜀ().bhk());
        jiv.ᜃ().ᜉ().ᜇ(jiv.ᜀ().bhk() + 3);
        // The '\r' is written only after both entries are recorded.
        ᜂ('\r');
    }

    public override void WriteAnnotationMark() {
        jiv.ᜃ().ᜉ().ᜇ(jiv.ᜀ().bhk());
        ᜀ(WordChunkType.Annotation);
    }

    protected override void AdvanceAnnotationPosition(int length) {
        FileInfoBlock block = jiv.ᜀ();
        block.ᜁ(block.bhk() + length);
    }
}

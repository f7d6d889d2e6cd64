/*
 * Writes annotation text as a subdocument. It keeps a running annotation length on the owner and
 * adds offsets from it to the shared annotation reference table at breaks and on close.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class AnnotationWriter : SubdocumentWriter
{
	internal AnnotationWriter(WriterContext owner) : base(owner)
	{
		mSprmType = WordSubdocument.Annotation;
	}

	public override void WriteAnnotationBreak()
	{
		Owner.Tables.AnnotationReferences.Add(Owner.TextLengths.AnnotationLength);
		// Each break adds a pair of offsets, the current length and that length plus 3. At length
		// 100 the pair is 100 and 103. It then appends a paragraph mark.
		Owner.Tables.AnnotationReferences.Add(Owner.TextLengths.AnnotationLength + 3);
		this.AppendEmbeddingParaMark('\r');
	}

	public override void CloseAnnotation()
	{
		Owner.Tables.AnnotationReferences.Add(Owner.TextLengths.AnnotationLength);
		((IChunkWriter)this).EndChunk(WordChunkType.Annotation);
	}

	protected override void AdvanceAnnotation(int length)
	{
		TextLengths lengths = Owner.TextLengths;
		lengths.AnnotationLength = lengths.AnnotationLength + length;
	}
}

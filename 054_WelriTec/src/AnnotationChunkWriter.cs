/// <summary>
/// Writes annotation text as a subdocument chunk: MarkAnnotationPosition records the current
/// annotation text length and opens an annotation chunk, AppendAnnotationEnd records the end, and
/// AdvanceAnnotation adds written characters to that length.
/// </summary>
[System.CLSCompliant(false)]
internal class AnnotationChunkWriter : ChunkWriterBase
{
	internal AnnotationChunkWriter(WriterContext A_0) : base(A_0)
	{
		subdocument = WelriTec.Core.WordSubdocument.Annotation;
	}

	public override void AppendAnnotationEnd()
	{
		// Both entries use the length from before the closing carriage return is written; for
		// example, a length of 120 adds 120 and 123.
		context.GetTables().AnnotationPositions().Add(context.GetFileInfo().GetAnnotationTextLength());
		context.GetTables().AnnotationPositions().Add(context.GetFileInfo().GetAnnotationTextLength() + 3);
		WriteChar('\r');
	}

	public override void MarkAnnotationPosition()
	{
		context.GetTables().AnnotationPositions().Add(context.GetFileInfo().GetAnnotationTextLength());
		((ChunkTracker)this).BeginChunk(WelriTec.Core.WordChunkType.Annotation);
	}

	protected override void AdvanceAnnotation(int A_0)
	{
		FileInfoBlock info = context.GetFileInfo();
		info.SetAnnotationTextLength(info.GetAnnotationTextLength() + A_0);
	}
}

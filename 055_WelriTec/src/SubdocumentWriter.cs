/*
 * Abstract base for writers that emit a subdocument's chunks into the parent writer's output,
 * reusing its model and store and noting the stream offset where the subdocument's data begins.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal abstract class SubdocumentWriter : ChunkWriter, BodyWriter
{
	public abstract void Flush();

	internal SubdocumentWriter(DocumentWriter writer) : base(writer.Output)
	{
		Model = writer.Model;
		Store = writer.GetStore();
		// Runs the override below, so dataStartOffset holds the output position at construction.
		CapturePosition();
	}

	public WelriTec.Core.WordSubdocument Subdocument
	{
		get
		{
			return subdocument;
		}
	}

	public virtual void Reset()
	{
	}

	public virtual void EndParagraph()
	{
		WriteChunk(WelriTec.Core.WordChunkType.ParagraphEnd);
	}

	void BodyWriter.EndParagraph()
	{
		// Forwards to the virtual method so subclass overrides also apply through the interface.
		EndParagraph();
	}

	protected override void CapturePosition()
	{
		base.CapturePosition();
		dataStartOffset = (int)Output.GetStream().Position;
	}

	public virtual void AppendChar(char A_0)
	{
	}
}

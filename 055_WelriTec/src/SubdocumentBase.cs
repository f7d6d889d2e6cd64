/*
 * Base for subdocument writers. The constructor takes the stream, document and styles from a
 * ChunkWriter, then runs Initialize. Paragraph ends go through the base chunk appender, while
 * Finish and AppendChar do nothing here.
 */
using System;
using WelriTec.Documents;
using WelriTec.Core;
using WelriTec.Formatting;

[CLSCompliant(false)]
internal abstract class SubdocumentBase : WordWriterBase, IChunkSink
{
    #region Constructors
    public abstract void AppendSeparator();

    internal SubdocumentBase(ChunkWriter writer)
        : base(writer.Stream)
    {
        Document = writer.Document;

        Root = writer.Styles;

        Initialize();
    }
    #endregion
    public WordSubdocument Subdocument()
    {
        return subdocument;
    }

    public virtual void Finish()
    {
        return;
    }
    /// <summary>
    /// Adds the new paragraph end in the document.
    /// </summary>
    public virtual void AppendParagraphEnd()
    {
        base.AppendChunk(WordChunkType.ParagraphEnd);
    }

    protected override void Initialize()
    {
        base.Initialize();
        // The stream position at initialization becomes the subdocument's start offset.
        startOffset = (int)Stream.BaseStream().Position;
    }

    public virtual void AppendChar(char value) { }
}

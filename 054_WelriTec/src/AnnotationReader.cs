/*
 * Reads the annotation subdocument of a compound Word file with a text-run cursor, and exposes the
 * current annotation's item, author and bounds. Each of these is looked up by the chunk index that
 * SubdocumentReader advances as the stream moves.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class AnnotationReader : SubdocumentReader
{
    public AnnotationReader(CompoundDocumentFile document) : base(document)
    {
        this.Subdocument = WordSubdocument.Annotation;
    }

    public bool HasAnnotationAt
    {
        get
        {
            // The tested position is built from the cursor's range start and the length of the
            // text read so far.
            int position = this.GetCharacterPosition(this.Cursor.GetRangeStart(), this.currentText.Length);
            return this.Context.GetPieceTable().GetSubdocuments().GetAnnotations().ContainsPosition(position);
        }
    }

    public AnnotationItem CurrentAnnotation
    {
        get
        {
            return this.Context.GetFileInfo().GetAnnotations().GetItem(this.ChunkIndex2);
        }
    }

    public string AnnotationAuthor
    {
        get
        {
            return this.Context.GetFileInfo().GetAnnotations().GetAuthor(this.ChunkIndex2);
        }
    }

    public int AnnotationStart
    {
        get
        {
            return this.Context.GetFileInfo().GetAnnotations().GetStart(this.ChunkIndex2);
        }
    }

    public int AnnotationEnd
    {
        get
        {
            return this.Context.GetFileInfo().GetAnnotations().GetEnd(this.ChunkIndex2);
        }
    }

    public int AnnotationLength
    {
        get
        {
            return this.Context.GetFileInfo().GetAnnotations().GetLength(this.ChunkIndex2);
        }
    }

    public override WordChunkType NextChunk()
    {
        base.Kind();
        // A count equal to the index plus one means the current annotation is the last one, so the
        // result becomes DocumentEnd; with three annotations, index 2 ends the document.
        if (this.Context.GetPieceTable().GetSubdocuments().GetAnnotations().GetCount() == this.ChunkIndex2 + 1)
        {
            this.CurrentChunkType = WordChunkType.DocumentEnd;
        }
        return this.CurrentChunkType;
    }

    protected override void Reset()
    {
        this.PieceDescriptors = new TextRunCursor(this.Context.GetPieceTable());
        base.Reset();
    }
}

/*
 * Writes the annotation subdocument. WriteAnnotationStart records the current annotation index in
 * the document's AnnotationPositions list, then writes an annotation chunk. WriteAnnotationEnd
 * records two positions, then writes a paragraph mark. AdvancePosition keeps the annotation chunk
 * index in step with each chunk.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class AnnotationWriter : SubdocumentWriter
{
	//CONSTRUCTOR
	internal AnnotationWriter( DocumentWriterContext doc )
		: base( doc )
	{
        _subDocumentType = WordSubdocument.Annotation;
	}

	//WordSubdocument Members
	#region WordSubdocument Members
	/// <summary>
	/// Closes the subdocument.
	/// </summary>
	public override void WriteAnnotationEnd()
	{
        _doc.WordDocCharacterInfo.AnnotationPositions.Add ( _doc.Selection.AnnotationIndex );
        // The second entry is three past the same index, and it is added before the closing '\r'
        // moves the index.
        _doc.WordDocCharacterInfo.AnnotationPositions.Add ( _doc.Selection.AnnotationIndex + 3 );
        WriteTextChunk('\r');
	}

	public override void WriteAnnotationStart()
	{
        _doc.WordDocCharacterInfo.AnnotationPositions.Add ( _doc.Selection.AnnotationIndex );
		this.WriteTextChunk ( WordChunkType.Annotation );
	}
	/// <summary>
	/// Renews the text chars start index after writing character.
	/// </summary>
	protected override void AdvancePosition( int textLenth )
	{
        // For example, an index of 10 and a chunk of 4 characters set the chunk index to 14.
        _doc.Selection.AnnotationTextChunkIndex ( _doc.Selection.AnnotationIndex + textLenth );
	}
	#endregion
}

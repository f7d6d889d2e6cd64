using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class FootnoteWriter : SubdocumentWriter
{
	//CONSTRUCTOR
	internal FootnoteWriter( DocumentWriterContext doc )
		: base( doc )
	{
        _subDocumentType = WordSubdocument.Footnote;
	}

	//WordSubdocument Members
	#region WordSubdocument Members

	/// <summary>
	/// Closes the subdocument.
	/// </summary>
	public override void WriteSubdocumentEnd()
	{
        _doc.WordDocCharacterInfo.FootnotePositions.Add ( _doc.Selection.FootnoteIndex );
        _doc.WordDocCharacterInfo.FootnotePositions.Add ( _doc.Selection.FootnoteIndex + 3 );
        WriteTextChunk('\r');
	}

    public override void WriteSubdocumentStart()
	{
        _doc.WordDocCharacterInfo.FootnotePositions.Add ( _doc.Selection.FootnoteIndex );
	}

	/// <summary>
	/// Renews the text chars start index after writing character.
	/// </summary>
	protected override void AdvancePosition( int textLenth )
	{
        _doc.Selection.FootnoteTextChunkIndex ( _doc.Selection.FootnoteIndex + textLenth );
	}
	#endregion
}

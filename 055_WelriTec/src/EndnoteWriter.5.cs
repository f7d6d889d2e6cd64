using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class EndnoteWriter : SubdocumentWriter
{
	//CONSTRUCTOR
	internal EndnoteWriter( DocumentWriterContext doc )
		: base( doc )
	{
        _subDocumentType = WordSubdocument.Endnote;
	}

	//WordSubdocument Members
	#region WordSubdocument Members
	public override void WriteEndnoteStart()
	{
        _doc.WordDocCharacterInfo.EndnotePositions.Add ( _doc.Selection.EndnoteIndex );
	}

	/// <summary>
	/// Closes the subdocument.
	/// </summary>
	public override void WriteEndnoteEnd()
	{
        _doc.WordDocCharacterInfo.EndnotePositions.Add ( _doc.Selection.EndnoteIndex );
        _doc.WordDocCharacterInfo.EndnotePositions.Add ( _doc.Selection.EndnoteIndex + 3 );
        WriteTextChunk('\r');
	}

	/// <summary>
	/// Renews the text chars start index after writing character.
	/// </summary>
	protected override void AdvancePosition( int textLenth )
	{
        _doc.Selection.EndnoteTextChunkIndex ( _doc.Selection.EndnoteIndex + textLenth );
	}
	#endregion
}

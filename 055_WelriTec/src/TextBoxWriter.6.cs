/*
 * Writes textbox text and, at each boundary, a shape record into the document's shape table for
 * the main subdocument. Each record runs from the previous record's start position to now. The
 * start position then moves to the current textbox index, and the placement counter increases.
 * WriteTextBox writes an artificial start record after two paragraph marks. WriteTextBoxEnd and
 * WriteParagraphEnd write real records that carry a shape id.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class TextBoxWriter : SubdocumentWriter
{
	//CONSTRUCTOR
	internal TextBoxWriter( DocumentWriterContext doc )
		: base( doc )
	{
        _subDocumentType = WordSubdocument.TextBox;
	}

	//WordSubdocument Members
	#region WordSubdocument Members

	/// <summary>
	/// Closes the subdocument.
	/// </summary>
	public override void WriteTextBox()
	{
        WriteTextChunk('\r');
        WriteTextChunk('\r');
        WriteShapeRecord(true, 0);
        
	}

	public override void WriteTextBoxEnd()
	{
        // The base end-of-textbox output comes first, so the shape record is placed after it.
        base.WriteTextBoxEnd();
        WriteShapeRecord(false, 0);
	}

    internal void WriteParagraphEnd(int shapeId)
    {
        WriteTextChunk(WordChunkType.ParagraphEnd);
        WriteShapeRecord(false, shapeId);
    }

	/// <summary>
	/// Renews the text chars start index after writing character.
	/// </summary>
	protected override void AdvancePosition( int textLenth )
	{
        _doc.Selection.TextBoxTextChunkIndex ( _doc.Selection.TextBoxIndex + textLenth );
	}
	#endregion

	#region Helper Methods
    protected virtual void WriteShapeRecord ( bool artificialStart,int shapeid )
    {
        ShapeAnchor plcfspa = new ShapeAnchor ( );
        ShapeDescriptor spa = new ShapeDescriptor ( );
        plcfspa.AppendSpa ( 1 );

        if ( artificialStart )
        {
            // A start record uses XaLeft -1, flags 0 and shape id 0.
            spa.SetXaLeft ( -1 );
            spa.SetFlagByte ( 0 );
            plcfspa.SetShapeId ( 0 );
        }
        else
        {
            // XaLeft takes the placement counter, cast to short, so counts above 32767 wrap.
            spa.SetXaLeft ( (short)_textBoxPlacement );
            spa.SetFlagByte ( 0x10 );
            plcfspa.SetShapeId ( shapeid );
            plcfspa.SetFlags ( uint.MaxValue );
        }
        // The record uses the previous start position before it is moved below.
        _doc.WordDocCharacterInfo.ShapeTableInfo.WriteTableInfo ( WordSubdocument.Main, plcfspa, spa, placementTextBoxStartCp );
        placementTextBoxStartCp = _doc.Selection.TextBoxIndex;
        _textBoxPlacement++;
    }
	#endregion
}

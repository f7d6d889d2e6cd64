/*
 * Writes textboxes that sit in headers, using the header textbox index. Unlike its base class, it
 * files each shape record under the header/footer subdocument.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderTextBoxWriter : TextBoxWriter
{
    internal HeaderTextBoxWriter(DocumentWriterContext doc)
        : base(doc)
    {
        _subDocumentType = WordSubdocument.HeaderTextBox;
    }

    internal void WriteHeaderParagraphEnd(int shapeId)
    {
        WriteTextChunk(WordChunkType.ParagraphEnd);
        // The paragraph end is written first, so the record's start position is updated past it.
        WriteShapeRecord(false, shapeId);
    }


    protected override void AdvancePosition(int textLenth)
    {
        _doc.Selection.HeaderTextBoxTextChunkIndex(_doc.Selection.HeaderTextBoxIndex + textLenth);

    }

    protected override void WriteShapeRecord(bool artificialStart, int shapeid)
    {
        ShapeAnchor plcfspa = new ShapeAnchor();
        ShapeDescriptor spa = new ShapeDescriptor();
        // An artificial start here leaves the shape id unset, whereas the base class sets it to 0.
        plcfspa.AppendSpa(1);

        if (artificialStart)
        {
            spa.SetXaLeft(-1);
            spa.SetFlagByte(0);
        }
        else
        {
            spa.SetXaLeft((short)_textBoxPlacement);
            spa.SetFlagByte(0x10);
            plcfspa.SetShapeId(shapeid);
            plcfspa.SetFlags(uint.MaxValue);
        }
        // Uses the start position from the previous record, then moves it to the current header
        // textbox index.
        _doc.WordDocCharacterInfo.ShapeTableInfo.WriteTableInfo(WordSubdocument.HeaderFooter, plcfspa, spa, placementTextBoxStartCp);
        placementTextBoxStartCp = _doc.Selection.HeaderTextBoxIndex;
        _textBoxPlacement++;
    }
}

// Written from its callers (TextBoxXmlParser reads a drawing part's text box into one; the drawing reader
// WorksheetXmlReader.DrawingShapes gets one from the sheet's Shapes.AddTextBox and sets its cell link): a shape holding text as the
// xlsx drawing reader fills it (alignment, rotation, lock, the text with its fonts), and a text box whose text may be
// linked to a cell (FormulaLink, "=A1"). TextBoxShapeBase and XlsTextBoxShape hold the members.
namespace MellaRio.Core
{
    public interface ITextBox
    {
        CommentHAlignType HAlignment { get; set; }

        CommentVAlignType VAlignment { get; set; }

        TextRotationType TextRotation { get; set; }

        bool IsTextLocked { get; set; }

        IRichTextString RichText { get; }
    }

    public interface ITextBoxLinkShape : ITextBox
    {
        string FormulaLink { get; set; }
    }
}

// The text alignments of WPFStringFormat (015/024 General/Render/Graphics), values as in the project's own table of them (065 PdfViewer SL/Graphics/GraphicsEnums.cs).
namespace LanvoDex.General.Render.Graphics
{
    public enum WPFLineAlignment
    {
        Near = 0,
        Center = 1,
        Far = 2,
        BaseLine = 3,
    }

    public enum WPFStringAlignment
    {
        Near = 0,
        Center = 1,
        Far = 2,
    }
}

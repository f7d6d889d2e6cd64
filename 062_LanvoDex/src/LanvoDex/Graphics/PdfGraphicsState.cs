namespace LanvoDex.Graphics
{
    /// <summary>
    /// A saved state of a PdfCanvas (PdfCanvas.Save / Restore): the matrix, pen, brush, font,
    /// colour space and text settings in force when it was saved. Written from the canvas that fills it.
    /// </summary>
    public sealed class PdfGraphicsState
    {
        private readonly PdfCanvas graphics;
        private readonly Transform2 matrix;

        internal PdfGraphicsState(PdfCanvas graphics, Transform2 matrix)
        {
            this.graphics = graphics;
            this.matrix = matrix;
        }

        internal PdfCanvas Graphics
        {
            get { return graphics; }
        }

        internal Transform2 Matrix
        {
            get { return matrix; }
        }

        internal PdfPen Pen { get; set; }

        internal PdfBrush Brush { get; set; }

        internal PdfFontBase Font { get; set; }

        internal PdfColorSpace ColorSpace { get; set; }

        internal float CharacterSpacing { get; set; }

        internal float WordSpacing { get; set; }

        internal float TextScaling { get; set; }

        internal TextRenderingMode TextRenderingMode { get; set; }
    }
}

// The marked-content operator 015 PdfLayer.CreateGraphics writes before the layer's drawing: /OC /name BDC (PDF 1.5 optional content).
internal partial class PdfContentWriter
{
    public void BeginMarkupSequence(PdfName name)
    {
        stream.AppendString(new PdfName("OC").ToString());
        stream.AppendString("\x0020");
        stream.AppendString(name.ToString());
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.BeginLayer);
    }
}

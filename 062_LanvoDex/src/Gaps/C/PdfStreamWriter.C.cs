// Written from its caller (PdfCanvas.DrawStringLayoutResult): the text object of a content stream.
internal partial class PdfStreamWriter
{
    private const string EndTextOperator = "ET";

    /// <summary>Opens a text object (BT).</summary>
    public void BeginText()
    {
        WriteOperator(PdfOperators.BeginText);
    }

    /// <summary>Closes the text object (ET).</summary>
    public void EndText()
    {
        WriteOperator(EndTextOperator);
    }
}

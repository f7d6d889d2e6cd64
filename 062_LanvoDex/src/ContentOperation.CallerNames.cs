// One content-stream operation under the method names the 024 renderer (GraphicsRenderer.RenderContent/.ShowText/.XObjects) reads it by:
// GetOperator / GetName = OperatorName, GetOperands = Operands, GetStream / GetDictionary = Resource (the inline
// image's or form's stream the parser attaches).
internal partial class ContentOperation
{
    internal string GetOperator() { return OperatorName; }
    internal string GetName() { return OperatorName; }
    internal string[] GetOperands() { return Operands; }
    internal ContentStream GetStream() { return Resource; }
    internal PdfDictionary GetDictionary() { return Resource; }
}

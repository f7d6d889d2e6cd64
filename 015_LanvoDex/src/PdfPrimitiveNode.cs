/// <summary>
/// Supplies fresh, empty instances of itself through the overridden CreateInstance factory.
/// </summary>
internal class PdfPrimitiveNode : PdfPrimitiveNodeBase {
    public override PdfPrimitive CreateInstance() {
        return new PdfPrimitiveNode();
    }

    public PdfPrimitiveNode() {
    }
}

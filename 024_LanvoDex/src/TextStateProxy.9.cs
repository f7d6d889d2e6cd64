/// <summary>
/// Wraps another IGraphicsState and forwards each text-state read and write to it through Inner(),
/// which casts kyi(). Each setter writes the inner state first and then calls kyj with a value from
/// PdfNamedAction.b, so the change is already applied when kyj runs. One constructor wraps a fresh
/// TextState for a layer type, the other an existing state. Cloning clones the inner state and
/// wraps that clone in a new proxy.
/// </summary>
internal sealed class TextStateProxy : StateBase, IGraphicsState {
    public TextStateProxy(LanvoDex.General.Render.ViewLayer.LayerType A_0) : base(new TextState(A_0)) {
    }
    public TextStateProxy(IGraphicsState A_0) : base(A_0) {
    }
    public double HorizontalScaling() {
        return Inner().__n5feceb66ffc86f38d952786c();
    }
    public void HorizontalScaling(double A_0) {
        // kyj is called only after the inner write, never before it.
        Inner().__n5feceb66ffc86f38d952786c(A_0);
        kyj(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }
    public double WordSpacing() {
        return Inner().__n6b86b273ff34fce19d6b804e();
    }
    public void WordSpacing(double A_0) {
        Inner().__n6b86b273ff34fce19d6b804e(A_0);
        kyj(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }
    public double Leading() {
        return Inner().__nd4735e3a265e16eee03f5971();
    }
    public void Leading(double A_0) {
        Inner().__nd4735e3a265e16eee03f5971(A_0);
        kyj(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }
    public FontHandle Font() {
        return Inner().__n4e07408562bedb8b60ce05c1();
    }
    public void Font(FontHandle A_0) {
        Inner().__n5feceb66ffc86f38d952786c(A_0);
        kyj(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }
    /// <summary>
    /// Each property is a pair of overloads: with no argument it reads, with one argument it
    /// writes.
    /// </summary>
    public double FontSize() {
        return Inner().__n4b227777d4dd1fc61c6f884f();
    }
    public void LineWidth(double A_0) {
        Inner().__n4e07408562bedb8b60ce05c1(A_0);
        kyj(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }
    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderingMode() {
        return Inner().__nef2d127de37b942baad06145();
    }
    public void RenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode A_0) {
        Inner().__n5feceb66ffc86f38d952786c(A_0);
        kyj(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }
    public double LineWidth() {
        return Inner().__ne7f6c011776e8db7cd330b54();
    }
    public void FontSize(double A_0) {
        Inner().__n4b227777d4dd1fc61c6f884f(A_0);
        kyj(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }
    public double TextLeading() {
        return Inner().__n7902699be42c8a8e46fbbb45();
    }
    public void TextLeading(double A_0) {
        Inner().__nef2d127de37b942baad06145(A_0);
        kyj(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }
    /// <summary>
    /// Transform2 and Transform read different inner members and have no setters in this class.
    /// </summary>
    public AffineMatrix Transform2() {
        return Inner().__n2c624232cdd221771294dfbb();
    }
    public AffineMatrix Transform() {
        return Inner().__n19581e27de7ced00ff1ce50b();
    }
    public object Tag() {
        return Inner().__n4a44dc15364204a80fe80e90();
    }
    public void Tag(object A_0) {
        Inner().__n5feceb66ffc86f38d952786c(A_0);
        kyj(LanvoDex.Actions.PdfNamedAction.b("", 17));
    }
    /// <summary>
    /// The cast runs on every call, so if kyi() returns an object that is not an IGraphicsState,
    /// each accessor throws InvalidCastException.
    /// </summary>
    private IGraphicsState Inner() {
        return (IGraphicsState)kyi();
    }
    public override object __n6b51d431df5d7f141cbececc() {
        IGraphicsState left;
        // The inner clone is cast back to IGraphicsState and passed to the wrapping constructor,
        // so no new TextState is created and the layer type is not needed.
        left = (IGraphicsState)Inner().Clone();
        return new TextStateProxy(left);
    }
}

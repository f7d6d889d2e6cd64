/*
 * Wraps an inner ITextState, taken from the base class through ozq, and forwards every get and set
 * to it. Getters only read. Each setter updates the inner state first and then calls ozr with a
 * string from PdfNamedAction.b, chosen by index per property. Several properties share an index:
 * 15 for character and word spacing, 1 for scaling, rendering mode and leading, and 18 for font
 * size and user data.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateProxy : TextStateBase, ITextState {
    /// <summary>
    /// Starts from a new ViewLayerState for the given layer, rather than wrapping an existing
    /// state.
    /// </summary>
    public TextStateProxy(LayerType A_0)
        : base(new ViewLayerState(A_0)) {
    }

    public TextStateProxy(ITextState A_0)
        : base(A_0) {
    }

    public double GetCharacterSpacing() {
        return InnerState().GetCharacterSpacing();
    }

    public void SetCharacterSpacing(double A_0) {
        InnerState().SetCharacterSpacing(A_0);
        ozr(PdfNamedAction.b("", 15));
    }

    public double GetWordSpacing() {
        return InnerState().GetWordSpacing();
    }

    public void SetWordSpacing(double A_0) {
        InnerState().SetWordSpacing(A_0);
        ozr(PdfNamedAction.b("", 15));
    }

    public double GetHorizontalScaling() {
        return InnerState().GetHorizontalScaling();
    }

    public void SetHorizontalScaling(double A_0) {
        InnerState().SetHorizontalScaling(A_0);
        ozr(PdfNamedAction.b("", 1));
    }

    public Matrix2D GetTextMatrix() {
        return InnerState().GetTextMatrix();
    }

    public void SetTextMatrix(Matrix2D A_0) {
        InnerState().SetTextMatrix(A_0);
        ozr(PdfNamedAction.b("", 7));
    }

    public double GetLeading() {
        return InnerState().GetLeading();
    }

    public void SetRise(double A_0) {
        InnerState().SetRise(A_0);
        ozr(PdfNamedAction.b("", 0));
    }

    public TextRenderingMode GetTextRenderingMode() {
        return InnerState().GetTextRenderingMode();
    }

    public void SetTextRenderingMode(TextRenderingMode A_0) {
        InnerState().SetTextRenderingMode(A_0);
        ozr(PdfNamedAction.b("", 1));
    }

    public double GetRise() {
        return InnerState().GetRise();
    }

    public void SetLeading(double A_0) {
        InnerState().SetLeading(A_0);
        ozr(PdfNamedAction.b("", 1));
    }

    public double GetFontSize() {
        return InnerState().GetFontSize();
    }

    public void SetFontSize(double A_0) {
        InnerState().SetFontSize(A_0);
        ozr(PdfNamedAction.b("", 18));
    }

    public TextPosition GetTextLineMatrix() {
        return InnerState().GetTextLineMatrix();
    }

    public TextPosition GetTextMatrixOffset() {
        return InnerState().GetTextMatrixOffset();
    }

    public object GetUserData() {
        return InnerState().GetUserData();
    }

    public void SetUserData(object A_0) {
        InnerState().SetUserData(A_0);
        ozr(PdfNamedAction.b("", 18));
    }

    /// <summary>
    /// The cast throws InvalidCastException if the base holds an object that is not an ITextState.
    /// </summary>
    private ITextState InnerState() {
        return (ITextState)ozq();
    }

    /// <summary>
    /// The copy wraps a clone of the inner state, not the original instance, so the original's
    /// setters act on a separate object.
    /// </summary>
    public override object Clone2() {
        ITextState state = (ITextState)InnerState().Clone();
        return new TextStateProxy(state);
    }
}

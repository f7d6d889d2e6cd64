/// <summary>
/// Obtains a named-action code from PdfNamedAction.DecodeString and stores that code, resolved
/// through LayoutUtil.ResolveValue, as the element's layout value.
/// </summary>
internal class NamedActionLayoutElement : LayoutValueElement {
    public NamedActionLayoutElement(LayoutContext context, string name, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType tokenType) : base(context, name, tokenType) {
    }

    protected override string GetNamedActionCode() {
        { int dr = 9;

            return LanvoDex.Actions.PdfNamedAction.DecodeString("", dr); }}

    /// <summary>
    /// The code is fetched and decoded again on every call, since nothing here caches it.
    /// </summary>
    protected override void AssignLayoutValue() {
        { layoutValue = LayoutUtil.ResolveValue(GetNamedActionCode()); return;}}

}

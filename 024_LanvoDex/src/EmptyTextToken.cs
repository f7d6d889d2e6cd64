/// <summary>
/// Text token whose text comes from GetTokenText rather than the constructor's text; UpdateLayout
/// sets size by measuring that text with the layout context.
/// </summary>
internal class EmptyTextToken : TextToken {
    public EmptyTextToken(TextLayoutContext context, string text, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType tokenType) : base(context, text, tokenType) {
    }
    protected override string GetTokenText() {
        return LanvoDex.Actions.PdfNamedAction.b("", 0);
    }
    protected override void UpdateLayout() {
        size = context.MeasureText(GetTokenText());
    }
}

/// <summary>
/// Token text is read straight from the stored text field; its width is filled in during Bind by a
/// measuring object reached through GetMetrics, which is given this token.
/// </summary>
internal class TextRun : TextToken2 {
    public TextRun(LayoutContainer A_0, string A_1, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType A_2) : base(A_0, A_1, A_2) {
    }
    protected override string GetText() {
        return this.text;
    }
    protected override void Bind() {
        this.width = this.GetMetrics().__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c(this);
    }
}

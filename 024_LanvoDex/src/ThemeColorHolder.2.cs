/// <summary>
/// Wraps a theme color so a Source can turn it into a PdfColor, and Clone builds a new holder with
/// the same Color.
/// </summary>
internal class ThemeColorHolder : NamedItem
{
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor Color
    {
        get { return this.srw; }
        set { this.srw = value; }
    }
    protected override PdfColor Accept(Source A_0) {
        // The Color goes into one call on A_0, and the result of that call is then called with A_0
        // and null.
        return A_0.__n5feceb66ffc86f38d952786c(this.Color).__n6b86b273ff34fce19d6b804e(A_0, null);
    }
    public override Snapshot Clone() {
        ThemeColorHolder copy = new ThemeColorHolder();
        copy.Color = this.Color;
        this.__n3fdba35f04dc8c462986c992(copy);
        return copy;
    }
}

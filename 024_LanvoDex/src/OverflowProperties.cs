/// <summary>
/// Exposes the overflow settings of a style context through StyleBase.GetProperty. The horizontal
/// and vertical accessors resolve the stored value into the shared Overflow model type, while
/// OverflowStyle returns the stored value without resolving it.
/// </summary>
internal class OverflowProperties : StyleBase {
    internal OverflowProperties(StyleContext context) : base(context) {
    }
    public LanvoDex.General.Paper.Css.Model.Overflow OverflowX() {
        return this.GetProperty<HorizontalOverflowProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, HorizontalOverflowProperty.CreateDefault()).GetValue().Resolve();
    }
    public LanvoDex.General.Paper.Css.Model.Overflow OverflowY() {
        return this.GetProperty<VerticalOverflowProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowY, VerticalOverflowProperty.CreateVisible()).GetValue().Resolve();
    }
    public OverflowXProperty OverflowStyle() {
        return this.GetProperty<OverflowStyleProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowStyle, OverflowStyleProperty.CreateDefault()).GetValue();
    }
}

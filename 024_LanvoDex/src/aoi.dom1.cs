/// <summary>
/// Reads the column rule's color, style and width from the style context, each through GetProperty
/// with a factory-built second argument.
/// </summary>
internal class ColumnRuleStyle : StyleBase {
	internal ColumnRuleStyle(StyleContext context)
		: base(context) {
	}

	public System.Drawing.Color Color() {
		// The second argument wraps the context's current color rather than a fixed initial
		// property, and Value() unwraps the result to a System.Drawing.Color.
		return this.GetProperty<ColorValue3>(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleColor, ColorValue3.FromColor(Context().CurrentColor())).Header().Value();
	}

	public LanvoDex.General.Paper.Css.Model.BorderStyle Style() {
		return this.GetProperty<ColumnRuleStyleProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleStyle, ColumnRuleStyleProperty.CreateInitial()).Header().Value();
	}

	public ColumnRuleWidthValue Width() {
		return this.GetProperty<ColumnRuleWidthProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, ColumnRuleWidthProperty.CreateInitial()).Header();
	}
}

/// <summary>
/// Gathers multi-column layout settings from the style context. Width, count, span, fill and gap
/// are read through GetProperty, while Rule() hands the same context to a ColumnRuleStyle for the
/// rule's own properties.
/// </summary>
internal class ColumnStyle : StyleBase {
	internal ColumnStyle(StyleContext context)
		: base(context) {
	}

	public ColumnRuleStyle Rule() {
		// A new ColumnRuleStyle is built on every call over the shared context, and nothing is
		// cached here.
		return new ColumnRuleStyle(Context());
	}

	public ColumnValue Width() {
		// Width and Count both convert their header through ToColumnValue, so callers get the same
		// ColumnValue type for either.
		return this.GetProperty<ColumnWidthProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnWidth, ColumnWidthProperty.CreateInitial()).Header().ToColumnValue();
	}

	public LanvoDex.General.Paper.Css.Model.ColumnSpan Span() {
		return this.GetProperty<ColumnSpanProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnSpan, ColumnSpanProperty.CreateInitial()).Header().Value();
	}

	public ColumnValue Count() {
		return this.GetProperty<ColumnCountProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount, ColumnCountProperty.CreateInitial()).Header().ToColumnValue();
	}

	public LanvoDex.General.Paper.Css.Model.ColumnFill Fill() {
		return this.GetProperty<ColumnFillProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnFill, ColumnFillProperty.CreateInitial()).Header().Value();
	}

	public SpacingProperty Gap() {
		return this.GetProperty<ColumnGapProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnGap, ColumnGapProperty.CreateInitial()).Header();
	}
}

/// <summary>
/// Exposes the drop-initial settings of a style context as typed accessors. Each accessor asks the
/// inherited GetProperty for one PropertyType and passes a property newly built by that property
/// class's factory. It then returns what Header() yields. The accessors keep no state of their own
/// beyond the context given to the base constructor, so they can be called in any order.
/// </summary>
internal class DropInitialStyle : StyleBase {
	internal DropInitialStyle(StyleContext context)
		: base(context) {
	}

	public DropInitialValue DropInitialValue() {
		return this.GetProperty<DropInitialValueProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialValue, DropInitialValueProperty.CreateInitial()).Header();
	}

	public DropInitialSizeValue DropInitialSize() {
		return this.GetProperty<DropInitialSizeProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize, DropInitialSizeProperty.CreateInitial()).Header();
	}

	public LanvoDex.General.Paper.Css.Model.AlignmentBaseline DropInitialAfterAlign() {
		// Unlike the other accessors here, this one also calls Value() on the header, so it
		// returns the plain AlignmentBaseline instead of a wrapper value.
		return this.GetProperty<DropInitialAfterAlignProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAlign, DropInitialAfterAlignProperty.CreateInitial()).Header().Value();
	}

	public AlignmentBaselineValue DropInitialBeforeAlign() {
		return this.GetProperty<DropInitialBeforeAlignProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialBeforeAlign, DropInitialBeforeAlignProperty.CreateInitial()).Header();
	}

	public DropInitialAfterAdjustValue DropInitialAfterAdjust() {
		return this.GetProperty<DropInitialAfterAdjustProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAdjust, DropInitialAfterAdjustProperty.CreateInitial()).Header();
	}

	public DropInitialBeforeAdjustValue DropInitialBeforeAdjust() {
		return this.GetProperty<DropInitialBeforeAdjustProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialBeforeAdjust, DropInitialBeforeAdjustProperty.CreateDefault()).Header();
	}
}

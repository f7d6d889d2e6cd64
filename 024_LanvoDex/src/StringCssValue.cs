internal partial class StringCssValue: CssNode {
	/// <summary>
	/// A null may be stored, but the getter reads it back as an empty string.
	/// </summary>
	public string Label {
		get {
			return this.aqki != null ? this.aqki : this.aqki = string.Empty;
		}
		set {
			this.aqki = value;
		}
	}

	public string Unit {
		get {
			return this.aqkh != null ? this.aqkh : this.aqkh = string.Empty;
		}
		set {
			this.aqkh = value;
		}
	}

	/// <summary>
	/// An empty Unit gives ActionValue.abif; any other Unit is passed to CssValueFactory.
	/// </summary>
	protected override ActionValue Evaluate(ColorSpec context) {
		if (this.Unit.Length == 0) {
			return ActionValue.abif;
		}
		return CssValueFactory.__n3fdba35f04dc8c462986c992(this.Unit);
	}

	/// <summary>
	/// The copy goes through the getters, so a null field is copied as empty.
	/// </summary>
	public override CssTreeNode Duplicate() {
		var ret = new StringCssValue();
		ret.Label = this.Label;
		ret.Unit = this.Unit;
		this.__n3fdba35f04dc8c462986c992(ret);
		return ret;
	}
}

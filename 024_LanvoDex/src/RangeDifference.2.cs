/// <summary>
/// Difference subtracts one base-supplied value from another, both evaluated in one context;
/// ToString joins those values around a separator.
/// </summary>
internal class RangeDifference : sprᷡ {
	public RangeDifference(sprṠ left, sprṠ right)
		: base(left, right)
	{
	}

	protected internal override double Difference(sprើ context) {
		return ᜁ().ᜀ(context) - ᜂ().ᜀ(context);
	}

	public override string ToString() {
		int a = 12;
		return string.Concat(ᜁ(), LanvoDex.Annotations.Pdf3DAnnotation.b("\0", a), ᜂ());
	}
}

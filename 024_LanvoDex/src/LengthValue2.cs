/*
 * Wraps a CSS length for a component; the constructor used sets a flag, and that flag makes
 * ToString3 return either the length's own text or the result of a fixed PdfNamedAction.b call.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class LengthValue2 : CssValueBase {
	private readonly CssLength value;
	private readonly bool usesDefault;

	internal LengthValue2(ComponentValue2 component, CssLength value) : base(component) {
		this.usesDefault = false;
		this.value = value;
	}

	internal LengthValue2(ComponentValue2 component) : base(component)
	{
		this.usesDefault = true;
		this.value = Value;
	}

	public bool UsesDefault
	{
		get
		{
			return usesDefault;
		}
	}

	public CssLength Value
	{
		get
		{
			return value;
		}
	}

	protected override string ToString3()
	{
		if (UsesDefault)
		{
			return PdfNamedAction.b("", 0);
		}
		return Value.ToString();
	}

	/// <summary>
	/// Uses the explicit-length constructor, so UsesDefault is false and ToString3 prints the zero
	/// Number length.
	/// </summary>
	public static LengthValue2 CreateDefault()
	{
		return new LengthValue2(ComponentValue2.ylc(), new CssLength(0f, CssUnitType.Number));
	}
}

/// <summary>
/// Holds a CSS value that is either an explicit length or a default marker, depending on which
/// constructor runs. BuildValue renders the marker as a fixed lookup string and otherwise the
/// length's own text. CreateDefault uses the length constructor with zero in Number units, so
/// IsDefault is false on its result.
/// </summary>
internal class DefaultValue : CssValueNode
{
	private readonly CssLength value;

	private readonly bool isDefault;

	internal DefaultValue(CssToken token, CssLength length) : base(token)
	{
		this.isDefault = false;
		this.value = length;
	}

	internal DefaultValue(CssToken token) : base(token)
	{
		this.isDefault = true;
		this.value = this.Value();
	}

	public bool IsDefault()
	{
		return this.isDefault;
	}

	public CssLength Value()
	{
		return this.value;
	}

	protected override string BuildValue()
	{
		int num = 3;
		string result;
		if (this.IsDefault())
		{
			result = global::LanvoDex.Actions.PdfNamedAction.b("", num);
		}
		else
		{
			result = this.Value().ToString();
		}
		return result;
	}

	public static DefaultValue CreateDefault()
	{
		return new DefaultValue(CssToken.zcy(), new CssLength(0f, global::LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
	}
}

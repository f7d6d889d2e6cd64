/// <summary>
/// Holds a name, an untyped value and an ObjectTypeEnum kind together; each property reads or
/// writes its field directly without checks, so null and a kind that doesn't match the value are
/// accepted.
/// </summary>
internal class ParsedItem
{
	private System.String name;
	private System.Object value;
	private LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum kind;

	public System.String Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public System.Object Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	public LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			this.kind = value;
		}
	}
}

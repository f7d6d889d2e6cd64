using System.Text;

/// <summary>
/// Represents the values of a shorthand property.
/// </summary>
internal class ValueListFormatter : CssExpression
{
	private ComponentList items;

	/// <summary>
	/// Creates a new shorthand value.
	/// </summary>
	/// <param name="rule">The resulting items.</param>
	internal ValueListFormatter(ComponentList rule) : base(Token.CreateEmpty())
	{
		items = rule;
	}

	/// <summary>
	/// Returns the string representation.
	/// </summary>
	protected override string BuildText()
	{
		var sb = new StringBuilder();

		foreach (CssProperty current in GetItems())
		{
			sb.Append(current + StringConstants.Whitespace);
		}

		return sb.ToString(0, sb.Length - 2);
	}

	/// <summary>
	/// Gets the result of the parsing, that is, the items.
	/// </summary>
	public ComponentList GetItems()
	{
		return items;
	}
}

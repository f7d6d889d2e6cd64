using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the abstract base implementation of a shorthand property.
/// </summary>
internal abstract class MultiValueProperty : CssPropertyValue<ValueListFormatter>, ICssProperty
{
	protected abstract ComponentList ParseValues(IList<Token> allTokens, ComponentList items);

	protected abstract ComponentList CreateItems();

	/// <summary>
	/// Creates a new instance with no tokens.
	/// </summary>
	protected MultiValueProperty()
	{
	}

	/// <summary>
	/// Creates a new shorthand property.
	/// </summary>
	/// <param name="name">The name of the property.</param>
	internal MultiValueProperty(PropertyType name, Token token, IList<Token> tokens) : base(name, token, tokens)
	{
	}

	/// <summary>
	/// Passes the values to this property and its parts.
	/// </summary>
	/// <param name="state">The values.</param>
	internal override void SetValues(AttributeSequence state)
	{
		base.SetValues(state);

		if (Value() == null)
		{
			return;
		}

		foreach (CssProperty current in Value().GetItems())
		{
			current.SetValues(state);
		}
	}

	/// <summary>
	/// Creates a new instance from the current tokens.
	/// </summary>
	/// <param name="tokens">The tokens of the property.</param>
	/// <returns>The new instance.</returns>
	internal override ValueListFormatter ParseValue(IList<Token> tokens)
	{
		var rule = CreateItems();

		foreach (CssProperty current in rule)
		{
			current.SetReader(Reader());
		}

		rule = ParseValues(tokens, rule);
		return new ValueListFormatter(rule);
	}

	/// <summary>
	/// A string containing the CSS code of the current instance.
	/// </summary>
	public override string ToCssString()
	{
		var sb = new StringBuilder();
		sb.Append(CssName());
		sb.Append(StringConstants.Whitespace);

		if (IsImportant())
		{
			sb.Append(StringConstants.Whitespace);
		}
		else
		{
			foreach (ICssProperty current in Value().GetItems())
			{
				sb.Append(current.GetText() + StringConstants.Whitespace);

				if (current.HasValue())
				{
					sb.Append(StringConstants.Whitespace);
				}
			}
		}

		return sb.ToString(0, sb.Length - 1);
	}
}

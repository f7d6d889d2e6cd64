using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the alignment baseline value.
/// </summary>
internal class BaselineProperty : CssExpression
{
	private AlignmentBaseline baseline;

	private bool capsHeight;

	/// <summary>
	/// Default constructor.
	/// </summary>
	internal BaselineProperty() : base(Token.CreateEmpty())
	{
		capsHeight = true;
	}

	/// <summary>
	/// Constructor based on token.
	/// </summary>
	/// <param name="token">The token to use.</param>
	internal BaselineProperty(Token token) : base(token)
	{
		var type = token.Kind;

		if (type == TokenType.KeywordCapsHeight)
		{
			capsHeight = true;
			return;
		}

		baseline = CssConverterRegistry.GetConverter<AlignmentBaseline>().Parse(token);
	}

	/// <summary>
	/// Returns a string value of this instance.
	/// </summary>
	protected override string BuildText()
	{
		var sb = new StringBuilder();

		if (IsCapsHeight())
		{
			sb.Append(StringConstants.Any);
		}
		else
		{
			sb.Append(CssConverterRegistry.GetConverter<AlignmentBaseline>().GetValue(GetBaseline()));
		}

		return sb.ToString();
	}

	/// <summary>
	/// Gets the default value.
	/// </summary>
	internal static BaselineProperty CreateCapsHeight()
	{
		return new BaselineProperty();
	}

	/// <summary>
	/// Gets the baseline value.
	/// </summary>
	public AlignmentBaseline GetBaseline()
	{
		return baseline;
	}

	/// <summary>
	/// Gets if it has the caps height value.
	/// </summary>
	public bool IsCapsHeight()
	{
		return capsHeight;
	}
}

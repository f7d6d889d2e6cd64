/*
 * Represents a CSS vertical-align value that holds either a keyword alignment or a length.
 * IsKeyword records which constructor ran. BuildText uses it to print either the length or the
 * keyword, converted through the converter registered for VerticalAlign.
 */
using LanvoDex.General.Paper.Css.Model;

internal class VerticalAlignStyle : CssExpression
{
	private readonly CssLength length;

	private readonly bool isKeyword;

	private readonly VerticalAlign alignment;

	public bool IsKeyword => isKeyword;

	public CssLength LengthValue => length;

	public VerticalAlign Alignment => alignment;

	internal VerticalAlignStyle(Token token, VerticalAlign alignment)
		: base(token)
	{
		this.alignment = alignment;
		// The length field is left null here, so callers must check IsKeyword before reading
		// LengthValue.
		isKeyword = true;
	}

	internal VerticalAlignStyle(Token token, CssLength length)
		: base(token)
	{
		this.length = length;
		// The alignment field keeps its default enum value here, so Alignment is meaningful only
		// when IsKeyword is true.
		isKeyword = false;
	}

	protected override string BuildText()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if (!IsKeyword)
		{
			stringBuilder.Append((object)LengthValue);
		}
		else
		{
			stringBuilder.Append(CssConverterRegistry.GetConverter<VerticalAlign>().__nef2d127de37b942baad06145(Alignment));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Creates the baseline keyword value with an empty token.
	/// </summary>
	public static VerticalAlignStyle CreateBaseline()
	{
		return new VerticalAlignStyle(Token.CreateEmpty(), VerticalAlign.Baseline);
	}
}

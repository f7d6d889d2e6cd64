/*
 * Holds a drop-initial-before-adjust value as either a DropInitialBeforeAdjust keyword or a parsed
 * BookmarkLevelValue expression. The two private SetDropInitialBefore overloads switch between the
 * forms through the flag. The token constructor chooses the form from the token type, and
 * BuildValue writes out the active form.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialBeforeAdjustValue : CssValueNode
{
	private DropInitialBeforeAdjust dropAdjust;

	private BookmarkLevelValue length;

	private bool isDropAdjust;

	/// <summary>
	/// With no token, the value starts as the TextBeforeEdge keyword.
	/// </summary>
	internal DropInitialBeforeAdjustValue()
		: base(CssToken.zcy())
	{
		this.SetDropInitialBefore(DropInitialBeforeAdjust.TextBeforeEdge);
	}

	internal DropInitialBeforeAdjustValue(CssToken lexicalUnit)
		: base(lexicalUnit)
	{
		// Six keyword token types map to the enum through EnumParser. Every other token type,
		// including any other keyword, goes to the default branch and is parsed as an expression.
		switch (lexicalUnit.zcw()) {
		case TokenType.KeywordMiddle:
		case TokenType.KeywordBeforeEdge:
		case TokenType.KeywordHanging:
		case TokenType.KeywordMathematical:
		case TokenType.KeywordCentral:
		case TokenType.KeywordTextBeforeEdge:
			this.SetDropInitialBefore(EnumParser.xgk<DropInitialBeforeAdjust>().__n5feceb66ffc86f38d952786c(lexicalUnit));
			break;

		default:
			this.SetDropInitialBefore(BookmarkLevelValue.__n4b227777d4dd1fc61c6f884f(new CssExpressionParser(true).__n5feceb66ffc86f38d952786c(lexicalUnit)));
			break;
		}
	}

	protected override string BuildValue()
	{
		StringBuilder sb = new StringBuilder();
		// When the keyword form is active, its text comes from EnumParser's reverse mapping.
		// Otherwise the expression's ToString output is written.
		if (!(this.UsesExpression)) {
			sb.Append(EnumParser.xgk<DropInitialBeforeAdjust>().__n6b51d431df5d7f141cbececc(this.Keyword));
		} else {
			sb.Append(this.Expression);
		}
		return sb.ToString();
	}

	internal static DropInitialBeforeAdjustValue CreateDefault()
	{
		return new DropInitialBeforeAdjustValue();
	}

	public BookmarkLevelValue Expression
	{
		get
		{
			return this.length;
		}
	}

	private void SetDropInitialBefore(BookmarkLevelValue length)
	{
		this.length = length;
		// True marks the expression form. The keyword overload sets it to false, so whichever
		// setter ran last decides the output.
		this.isDropAdjust = true;
	}

	public DropInitialBeforeAdjust Keyword
	{
		get
		{
			return this.dropAdjust;
		}
	}

	private void SetDropInitialBefore(DropInitialBeforeAdjust type)
	{
		this.dropAdjust = type;
		this.isDropAdjust = false;
	}

	public bool UsesExpression
	{
		get
		{
			return this.isDropAdjust;
		}
	}
}

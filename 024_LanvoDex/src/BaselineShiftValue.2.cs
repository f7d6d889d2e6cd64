/*
 * Holds a baseline-shift value in one of two forms: a BaselineShift keyword or a parsed
 * BookmarkLevelValue expression. The two private SetBaselineShift overloads keep the forms
 * exclusive by setting or clearing the flag. The token constructor picks the form from the token
 * type, and BuildValue writes out whichever form was stored last.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BaselineShiftValue : CssValueNode
{
	private BaselineShift baseline;

	private BookmarkLevelValue length;

	private bool isBaseline;

	/// <summary>
	/// With no token, the value starts as the Baseline keyword.
	/// </summary>
	internal BaselineShiftValue()
		: base(CssToken.zcy())
	{
		this.SetBaselineShift(BaselineShift.Baseline);
	}

	internal BaselineShiftValue(CssToken lexicalUnit)
		: base(lexicalUnit)
	{
		if (lexicalUnit.zcw() == TokenType.KeywordBaseline) {
			this.SetBaselineShift(EnumParser.xgk<BaselineShift>().__n5feceb66ffc86f38d952786c(lexicalUnit));
		} else {
			if (lexicalUnit.zcw() == TokenType.KeywordSub || lexicalUnit.zcw() == TokenType.KeywordSuper) {
				this.SetBaselineShift(EnumParser.xgk<BaselineShift>().__n5feceb66ffc86f38d952786c(lexicalUnit));
			} else {
				// Any token type other than baseline, sub or super is parsed by
				// CssExpressionParser, and the result is converted into a BookmarkLevelValue.
				this.SetBaselineShift(BookmarkLevelValue.__n4b227777d4dd1fc61c6f884f(new CssExpressionParser(true).__n5feceb66ffc86f38d952786c(lexicalUnit)));
			}
		}
	}

	protected override string BuildValue()
	{
		StringBuilder sb = new StringBuilder();
		if (this.UsesExpression) {
			// Append(object) writes the expression's ToString output.
			sb.Append(this.Expression);
		} else {
			sb.Append(EnumParser.xgk<BaselineShift>().__n6b51d431df5d7f141cbececc(this.Keyword));
		}
		return sb.ToString();
	}

	internal static BaselineShiftValue CreateDefault()
	{
		return new BaselineShiftValue();
	}

	public BookmarkLevelValue Expression
	{
		get
		{
			return this.length;
		}
	}

	private void SetBaselineShift(BookmarkLevelValue length)
	{
		// The flag is true only while the expression form is stored, and UsesExpression reports
		// it. The keyword overload clears it, so the last setter called decides what BuildValue
		// writes.
		this.isBaseline = true;
		this.length = length;
	}

	public BaselineShift Keyword
	{
		get
		{
			return this.baseline;
		}
	}

	private void SetBaselineShift(BaselineShift type)
	{
		this.isBaseline = false;
		this.baseline = type;
	}

	public bool UsesExpression
	{
		get
		{
			return this.isBaseline;
		}
	}
}

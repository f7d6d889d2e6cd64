/*
 * Holds a CSS value that is either the auto keyword or a parsed expression. A flag tells which
 * form is held, and SetExpression clears it whenever an expression is stored. ToCssText writes a
 * fixed text for auto and the expression otherwise.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class AutoValue : CssValueBase
{
    private bool isAuto;
    private CssExpression expression;

    /// <summary>
    /// The parameterless form is always auto, built on the component value that ylc returns.
    /// </summary>
    internal AutoValue() : base(ComponentValue2.ylc())
    {
        this.isAuto = true;
    }

    internal AutoValue(ComponentValue2 value) : base(value)
    {
        // A KeywordAuto token marks the value auto. Any other token is read by ExpressionReader,
        // and SetExpression then clears the flag.
        if (value.yla() == TokenType.KeywordAuto)
        {
            this.isAuto = true;
        }
        else
        {
            this.SetExpression(CssExpression.__n4b227777d4dd1fc61c6f884f(new ExpressionReader(true).__n5feceb66ffc86f38d952786c(value)));
        }
    }

    protected override string ToCssText()
    {
        int e = 19;
        StringBuilder builder = new StringBuilder();
        if (this.IsAuto())
        {
            builder.Append(PdfNamedAction.b("ܑ؎ܑܗܐ܁܀َܐܑܗܸܱܸܱܢܸܱܸܵܰܳܳܳܥܧܳܳܢܬܬܢܥ݀ؑܬܥܑ؅?܄ؓ?ܑؐؓܢܣ܃݌ܑܔܱܿܧܷܶܳܿܳ", e));
        }
        else
        {
            builder.Append(this.Expression());
        }
        return builder.ToString();
    }

    internal static AutoValue CreateAuto()
    {
        return new AutoValue();
    }

    public bool IsAuto()
    {
        return this.isAuto;
    }

    public CssExpression Expression()
    {
        return this.expression;
    }

    private void SetExpression(CssExpression value)
    {
        this.expression = value;
        this.isAuto = false;
    }
}

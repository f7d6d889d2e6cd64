/*
 * Stores an expression string and turns it into a Color by passing the text to Evaluator.ᜀ,
 * without using the sprṻ argument. Text() replaces a null value with an empty string. Clone copies
 * the text, then passes the copy to ᜀ.
 */
using System;

class ExpressionValue : ValueBase
{
    public ExpressionValue()
    { }

    public ExpressionValue(string A_0)
    {
        text = A_0;
    }

    #region properties

    public string Text()
    {
        if (text == null)
        {
            text = String.Empty;
        }
        return text;
    }

    public void Text(string A_0)
    {
        text = A_0;
    }

    #endregion

    #region overrides

    protected override Color Evaluate(sprṻ A_0)
    {
        return Evaluator.ᜀ(Text());
    }
    public override CssValue Clone()
    {
        ExpressionValue clone = new ExpressionValue();
        clone.Text(Text());
        ᜀ(clone);
        return clone;
    }

    #endregion

    #region fields

    private string text;

    #endregion
}

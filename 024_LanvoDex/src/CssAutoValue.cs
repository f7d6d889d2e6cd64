/*
 * Holds a CSS value that is either the keyword auto or a parsed bookmark-level expression, and
 * renders whichever it holds back to text. The token constructor picks the case from the token
 * type. Any other token is parsed by a CssExpressionParser and stored through SetExpression, which
 * also clears the auto flag, so the two states never coexist.
 */
using System.Text;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Html;
using LanvoDex.General.Paper.Rendering;
using LanvoDex.General.Paper.Rendering.Css;
using LanvoDex.General.Paper.Rendering.Drawing;
using LanvoDex.General.Paper.Rendering.Html;
using LanvoDex.General.Paper.Services;

internal class CssAutoValue : CssValueNode 
{
    /// <summary>
    /// Stays true until an expression is set; BuildValue uses it to choose between the keyword and
    /// levelValue.
    /// </summary>
    private bool isAuto;
    private BookmarkLevelValue levelValue;

    internal CssAutoValue() : base(CssToken.zcy())
    {
        isAuto = true;
    }

    internal CssAutoValue(CssToken token) : base(token)
    {
        if (token.zcw() == TokenType.KeywordAuto)
        {
            isAuto = true;
        }
        else
        {
            SetExpression(BookmarkLevelValue.__n4b227777d4dd1fc61c6f884f(new CssExpressionParser(true).__n5feceb66ffc86f38d952786c(token)));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildValue()
    {
        StringBuilder a = new StringBuilder();

        if (IsAuto())
        {
            a.Append("auto");
        }
        else
        {
            // Appended through the expression's string form; in the auto state levelValue is never
            // assigned, so this branch is not reached then.
            a.Append(Expression());
        }

        return a.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static CssAutoValue CreateAuto() {
        return new CssAutoValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAuto() {
        return isAuto;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BookmarkLevelValue Expression() {
        return levelValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetExpression(BookmarkLevelValue value) {
        levelValue = value;
        isAuto = false;
    }
}

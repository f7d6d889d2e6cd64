/*
 * Expands the pause shorthand into pause-before and pause-after declarations with one value token
 * each; CreateItems gives their defaults in the same before-then-after order.
 */
using System.Collections.Generic;

/// <summary>
/// Shorthand property for setting the pause-before and pause-after properties.
/// </summary>
internal class PauseProperty : MultiValueProperty
{
    internal PauseProperty(Token rule, IList<Token> parameters)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Pause, rule, parameters)
    {
    }


    private PauseProperty() { ; }

    /// <summary>
    /// This counts raw tokens rather than token groups. One token sets both sides, and two tokens
    /// set before and then after. Zero tokens or more than two throw. Each token is wrapped in its
    /// own one-element array, so each side parses exactly one token.
    /// </summary>
    protected override ComponentList ParseValues(IList<Token> values, ComponentList result)
    {
        switch (values.Count)
        {
            case 1:
                result.Add(new PauseBeforeProperty(this.Reader(), new Token[]{values[0]}));
                result.Add(new PauseAfterProperty(this.Reader(), new Token[]{values[0]}));
                break;
            case 2:
                result.Add(new PauseBeforeProperty(this.Reader(), new Token[]{values[0]}));
                result.Add(new PauseAfterProperty(this.Reader(), new Token[]{values[1]}));
                break;
            default:
                throw new UnexpectedTokenException(Reader());
        }
        return result;
    }

    /// <summary>
    /// The pause-before default comes from Initial and the pause-after default from CreateDefault,
    /// in the same order as ParseValues adds them.
    /// </summary>
    protected override ComponentList CreateItems()
    {
        ComponentList result = new ComponentList();
        result.Add(PauseBeforeProperty.Initial());
        result.Add(PauseAfterProperty.CreateDefault());
        return result;
    }
    
    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new PauseProperty();
    }
}

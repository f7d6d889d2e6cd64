/*
 * Evaluates a media condition whose integer value must be 0 or 1 against whether the context
 * reports enabled. The value 1, also used when no value token is given, matches an enabled
 * context. The value 0 matches a disabled one.
 */
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Media condition whose integer value must be 0 or 1
/// </summary>
internal class ValueMatcher : IntegerPropertyBase, ICondition
{
    public ValueMatcher(Token name, Token value)
        : base(name, value)
    {
        if (GetIntValue() != 0 && GetIntValue() != 1)
        {
            throw new UnexpectedTokenException(value);
        }
    }

    public ValueMatcher(Token name)
        : base(name, 1)
    {
    }

    public override bool Matches(MediaContext context)
    {
        if (GetIntValue() == 1 && context.IsEnabled())
        {
            return true;
        }
        if (GetIntValue() != 0)
        {
            return false;
        }
        return !context.IsEnabled();
    }
}

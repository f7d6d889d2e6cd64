/*
 * Wraps a single struct value, typically an enum member, as a CSS value, with an empty-or-given
 * source token.
 */
using LanvoDex.General.Paper.Css;

/// <summary>
/// Represents a struct type of CSS value.
/// </summary>
internal class EnumPropertyValue<T0> : CssValue2 where T0 : struct
{
    private T0 value;

    internal EnumPropertyValue(TokenReader token, T0 value)
        : base(token)
    {
        this.value = value;
    }

    public T0 Value()
    {
        return this.value;
    }

    protected override string BuildText()
    {
        // A converter registered for T0 takes over formatting when one exists.
        IEnumConverter<T0> mapper = CssEnumRegistry.GetConverter<T0>();
        if (mapper != null)
        {
            return mapper.Format(this.Value());
        }
        // Without a converter the value's own ToString is used, so an enum member such as
        // EmptyCells.Show renders as Show.
        return this.Value().ToString();
    }
}

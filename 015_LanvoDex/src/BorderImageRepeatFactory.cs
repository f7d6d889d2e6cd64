/*
 * Style property for border-image-repeat whose parsed value is a BorderImageRepeatValue built from
 * the raw token list. TypedValue only rejects an empty list and leaves token counting and keyword
 * conversion to the value's constructor. CreateStretch supplies the default value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageRepeatFactory : TypedStyleProperty<BorderImageRepeatValue>
{
    internal BorderImageRepeatFactory(TokenReader declaration, IList<TokenReader> history)
        : base(PropertyType.BorderImageRepeat, declaration, history)
    {

    }

    internal BorderImageRepeatFactory(BorderImageRepeatValue baseNew)
        : base(PropertyType.BorderImageRepeat, baseNew)
    {

    }

    private BorderImageRepeatFactory()
    {

    }

    internal override BorderImageRepeatValue TypedValue(IList<TokenReader> decls)
    {
        // This check must come first because the BorderImageRepeatValue constructor reads decls[0]
        // for its base call.
        if (decls.Count == 0)
        {
            throw new CssParseException(Name);
        }
        return new BorderImageRepeatValue(decls);
    }

    protected override TypedStyleProperty<BorderImageRepeatValue> CreateInstance()
    {
        return new BorderImageRepeatFactory();
    }

    /// <summary>
    /// The default value holds Stretch on both axes.
    /// </summary>
    public static BorderImageRepeatFactory CreateStretch()
    {
        return new BorderImageRepeatFactory(BorderImageRepeatValue.CreateDefault());
    }
}

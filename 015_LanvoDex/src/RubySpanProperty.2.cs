/*
 * Style property whose value is a RubySpanValue. TypedValue checks the tokens through
 * SpireSpecificDeclaration and builds the value from its current token, and OfDefault wraps
 * RubySpanValue.CreateDefault().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubySpanProperty : TypedStyleProperty<RubySpanValue>
{
    internal RubySpanProperty(TokenReader declaration, IList<TokenReader> history)
        : base(PropertyType.RubySpan, declaration, history)
    {
    }

    internal RubySpanProperty(RubySpanValue baseNew)
        : base(PropertyType.RubySpan, baseNew)
    {
    }

    private RubySpanProperty()
    {
    }

    internal override RubySpanValue TypedValue(IList<TokenReader> decls)
    {
        SpireSpecificDeclaration deSpire = new SpireSpecificDeclaration(Name, decls);
        deSpire.Verify();
        // Unlike BackgroundImageProperty, the checker's history is not added to this property, and
        // no token type is tested here: whatever token is current goes to RubySpanValue.
        return new RubySpanValue(deSpire.Current);
    }

    protected override TypedStyleProperty<RubySpanValue> CreateInstance()
    {
        return new RubySpanProperty();
    }

    public static RubySpanProperty OfDefault()
    {
        return new RubySpanProperty(RubySpanValue.CreateDefault());
    }
}

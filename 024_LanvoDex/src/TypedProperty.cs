/*
 * Base for declarations that carry one typed value. Constructors either parse a token list through
 * the subclass's Header(values) or take a value that is already built. Clone and Combine rebuild
 * instances through CreateEmpty. The value is held in hdr and read through Header() and
 * GetHeaderType.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal abstract class TypedProperty<T> : Declaration, CssPropertyBase where T : ValueBase
{
    private T hdr;

    internal abstract T Header(IList<TokenReader> values);

    protected abstract TypedProperty<T> CreateEmpty();

    protected TypedProperty() { }
    protected TypedProperty(CssParent parent) : base(parent) { }
    internal TypedProperty(PropertyType propertyType, TokenReader originUsingCss, IList<TokenReader> values) : this(propertyType, originUsingCss, values, null) { }
    internal TypedProperty(PropertyType propertyType, TokenReader originUsingCss, IList<TokenReader> values, CssParent parent) : base(parent)
    {
        this.cssType = propertyType;
        this.originUsingCss = originUsingCss;
        // SetValues calls Header(values) from inside this constructor, so subclass overrides run
        // before their own constructor bodies.
        SetValues(values);
    }
    internal TypedProperty(PropertyType propertyType, T hdr) : this(propertyType, hdr, null) { }
    internal TypedProperty(PropertyType propertyType, T hdr, CssParent parent) : base(parent)
    {
        this.cssType = propertyType;
        this.hdr = hdr;
    }
    internal TypedProperty(PropertyType propertyType, TokenReader originUsingCss, T hdr) : this(propertyType, originUsingCss, hdr, null) { }
    internal TypedProperty(PropertyType propertyType, TokenReader originUsingCss, T hdr, CssParent parent) : base(parent)
    {
        this.cssType = propertyType;
        this.originUsingCss = originUsingCss;
        this.hdr = hdr;
    }

    public T Header()
    {
        return hdr;
    }

    protected void Header(T hdr)
    {
        this.hdr = hdr;
    }

    private void SetValues(IList<TokenReader> values)
    {
        var valueExtractor = new ValueExtractor(originUsingCss, values);
        valueExtractor.Extract();

        // When the extractor matches, its type and value replace the ones passed in before the
        // header is parsed.
        if (valueExtractor.IsMatched())
        {
            cssType = valueExtractor.GetPropertyType();
            originUsingCss = valueExtractor.GetValue();
        }

        // For a global keyword, hdr stays null and Header() then returns null.
        if (!IsGlobalKeyword())
        {
            hdr = Header(values);
        }
    }

    internal override Declaration Clone()
    {
        var obj = CreateEmpty();
        // The fresh instance has no value yet, so it takes this one's before CopyTo copies the
        // remaining declaration state.
        obj.Header(hdr);

        CopyTo(obj);
        return obj;
    }

    internal override Declaration Combine(Declaration value)
    {
        // The result keeps this declaration's state but takes the argument's value. The cast
        // throws if value is not a TypedProperty<T>.
        var cloneValue = (TypedProperty<T>)Clone();
        cloneValue.Header(((TypedProperty<T>)value).Header());
        return cloneValue;
    }

    protected override ValueBase GetHeaderType()
    {
        return Header();
    }
}

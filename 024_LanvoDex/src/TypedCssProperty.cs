using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;

internal abstract class TypedCssProperty<T> : CssPropertyBase, ICssProperty where T : DeclarationBase
{
    /// 
    /// The value of the property
    /// 
    private T propertyValue;

    internal abstract T ParseValue(IList<CssTokenReader> tokens);

    protected abstract TypedCssProperty<T> CreateEmpty();

    /// 
    /// Creates a new generic model property
    /// 
    protected TypedCssProperty()
    {
    }

    /// 
    /// Creates a new generic model property
    /// 
    /// <param name="configuration">The configuration to use</param>
    protected TypedCssProperty(ReportBuilder configuration)
        : base(configuration)
    {
    }

    /// 
    /// Creates a new generic model property from an enumeration of tokens.
    /// 
    /// <param name="type">The type of the property</param>
    /// <param name="nameToken">The token naming the property</param>
    /// <param name="tokenList">The enumeration containing tokens to build the property</param>
    internal TypedCssProperty(PropertyType type, CssTokenReader nameToken, IList<CssTokenReader> tokenList)
        : this(type, nameToken, tokenList, null)
    {
    }

    /// 
    /// Creates a new generic model property from an enumeration of tokens.
    /// 
    internal TypedCssProperty(PropertyType type, CssTokenReader nameToken, IList<CssTokenReader> tokenList, ReportBuilder configuration)
        : base(configuration)
    {
        SetPropertyType(type);
        SetNameToken(nameToken);
        ParseTokens(tokenList);
    }

    /// 
    /// Creates a new generic model property from an value.
    /// 
    /// <param name="type">The type of the property</param>
    /// <param name="computedValue">The computed value of the property</param>
    internal TypedCssProperty(PropertyType type, T computedValue)
        : this(type, computedValue, null)
    {
    }

    /// 
    /// Creates a new generic model property from an value.
    /// 
    /// <param name="type">The type of the property</param>
    /// <param name="computedValue">The computed value of the property</param>
    internal TypedCssProperty(PropertyType type, T computedValue, ReportBuilder configuration)
        : base(configuration)
    {
        SetPropertyType(type);
        propertyValue = computedValue;
    }

    /// 
    /// Creates a new generic model property from an value.
    /// 
    /// <param name="type">The type of the property</param>
    /// <param name="computedValue">The computed value of the property</param>
    internal TypedCssProperty(PropertyType type, CssTokenReader nameToken, T computedValue)
        : this(type, nameToken, computedValue, null)
    {
    }

    /// 
    /// Creates a new generic model property from an value.
    /// 
    /// <param name="type">The type of the property</param>
    /// <param name="computedValue">The computed value of the property</param>
    internal TypedCssProperty(PropertyType type, CssTokenReader nameToken, T computedValue, ReportBuilder configuration)
        : base(configuration)
    {
        SetPropertyType(type);
        SetNameToken(nameToken);
        propertyValue = computedValue;
    }

    /// 
    /// The value of the property
    /// 
    public T CurrentValue()
    {
        return propertyValue;
    }

    /// 
    /// Sets the value of the property
    /// 
    protected void SetValue(T newValue)
    {
        propertyValue = newValue;
    }

    private void ParseTokens(IList<CssTokenReader> tokens)
    {
        var expander = new ShorthandExpander(GetNameToken(), tokens);
        expander.Expand();

        if (expander.IsExpanded())
        {
            SetNameToken(expander.GetNameToken());
            SetPropertyType(expander.GetPropertyType());
        }

        if (IsInherit())
            return;

        propertyValue = ParseValue(tokens);
    }

    /// 
    /// Creates a new generic model property out of this one
    /// 
    /// <returns>A new generic model property out of this one</returns>
    internal override CssPropertyBase Clone()
    {
        var ret = CreateEmpty();
        ret.SetValue(propertyValue);
        CopyPropertiesTo(ret);
        return ret;
    }

    /// 
    /// Creates a new generic model property out of this one with the value of the other
    /// 
    /// <returns>A new generic model property out of this one</returns>
    /// <param name="other">The property whose value is taken</param>
    internal override CssPropertyBase Merge(CssPropertyBase other)
    {
        var ret = (TypedCssProperty<T>)Clone();
        ret.SetValue(((TypedCssProperty<T>)other).CurrentValue());
        return ret;
    }

    protected override DeclarationBase GetValue2()
    {
        return CurrentValue();
    }
}

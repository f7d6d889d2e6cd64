using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal abstract class StructCssProperty<T> : TypedCssProperty<EnumPropertyValue<T>> where T : struct
{
    /// 
    /// Creates a new enum-valued Declaration
    /// 
    /// <param name="type">The type of the property</param>
    /// <param name="nameToken">The token naming the property</param>
    /// <param name="tokenList">The token List to build the object from</param>
    internal StructCssProperty(PropertyType type, CssTokenReader nameToken, IList<CssTokenReader> tokenList)
        : base(type, nameToken, tokenList)
    {
    }

    /// 
    /// Creates a new enum-valued declaration from an value.
    /// 
    /// <param name="type">The type of the property</param>
    /// <param name="computedValue">The computed value of the property</param>
    internal StructCssProperty(PropertyType type, EnumPropertyValue<T> computedValue)
        : base(type, computedValue)
    {
    }

    /// 
    /// Creates a new enum-valued declaration from an value.
    /// 
    /// <param name="value">The computed value of the declaration</param>
    internal StructCssProperty(PropertyType type, T value)
        : this(type, new EnumPropertyValue<T>(CssTokenReader.Empty(), value))
    {
    }

    protected StructCssProperty()
    {
    }

    internal override EnumPropertyValue<T> ParseValue(IList<CssTokenReader> tokens)
    {
        var reader = new TokenReader(GetNameToken(), tokens);
        reader.Read();
        SetNameToken(reader.GetNameToken());

        T value;
        if (new ValueTypeResolver<T>().TryResolve(reader.GetValueToken(), out value))
        {
            return new EnumPropertyValue<T>(reader.GetValueToken(), value);
        }
        throw new UrlParseException(reader.GetValueToken());
    }
}

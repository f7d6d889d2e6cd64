/*
 * Describes a CSS property: its kind, its name, whether it is inherited, and optionally the token
 * types it accepts and the property kinds listed as its shorthands. Subclasses parse values
 * through ParseValue. GetTokenTypes builds the full token-type list once, on first read. It merges
 * the property's own token types with those of each shorthand property found through GetProperty,
 * then caches the result.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#pragma warning disable 1591

internal abstract partial class CssProperty
{
    private static Dictionary<PropertyType, CssProperty> _dicCssProperties;
    private static Dictionary<string, CssProperty> _dicNameCssProperties;

    private readonly PropertyType _propertyType;
    private readonly string _name;
    private readonly bool _inherited;
    private TokenType[] _appliesTo;
    private readonly PropertyType[] _shorthands;
    /// <summary>
    /// False until GetTokenTypes has stored the merged array; until then _appliesTo holds only the
    /// constructor's token types, or null.
    /// </summary>
    private bool _appliesToResolved;

    internal CssProperty(PropertyType propertyType, string name,
        bool inherited)
    {
        _values = new PropertyValueList();
        _name = name;
        _propertyType = propertyType;
        _inherited = inherited;
    }

    internal CssProperty(PropertyType propertyType, string name,
        bool inherited, params TokenType[] appliesTo)
    {
        _values = new PropertyValueList();
        _name = name;
        _propertyType = propertyType;
        _inherited = inherited;
        _appliesTo = appliesTo;
    }

    internal CssProperty(PropertyType propertyType, string name,
        bool inherited, params PropertyType[] shorthands)
    {
        _values = new PropertyValueList();
        _name = name;
        _propertyType = propertyType;
        _inherited = inherited;
        _shorthands = shorthands;
    }

    /// <summary>
    /// Taking shorthands as a plain array lets the trailing token types still be passed as params.
    /// </summary>
    internal CssProperty(PropertyType propertyType, string name,
        bool inherited, PropertyType[] shorthands, params TokenType[] appliesTo)
    {
        _values = new PropertyValueList();
        _name = name;
        _propertyType = propertyType;
        _inherited = inherited;
        _shorthands = shorthands;
        _appliesTo = appliesTo;
    }

    public abstract CssItem ParseValue(CssToken token, IList<CssToken> tokens, CssContext context);

    public TokenType[] GetTokenTypes
    {
        get
        {
            if (!_appliesToResolved)
            {
                // Copying the array lets the merge append and reorder before the result replaces
                // _appliesTo.
                List<TokenType> lstAppliesTos = _appliesTo != null
                    ? new List<TokenType>(_appliesTo)
                    : new List<TokenType>();

                if (HasSubProperties)
                {
                    foreach (PropertyType shorthand in _shorthands)
                    {
                        CssProperty subProperty = GetProperty(shorthand);
                        // Each shorthand property builds and caches its own merged list first, and
                        // duplicates are skipped; e.g. own {Number} plus a shorthand's {Ident,
                        // Length} gives {Number, Ident, Length}.
                        foreach (TokenType tokenType in subProperty.GetTokenTypes)
                        {
                            if (!lstAppliesTos.Contains(tokenType))
                            {
                                lstAppliesTos.Add(tokenType);
                            }
                        }
                    }
                }

                // Moves Ident to the end, so {Number, Ident, Length} becomes {Number, Length,
                // Ident}.
                if (lstAppliesTos.Contains(TokenType.Ident))
                {
                    lstAppliesTos.Remove(TokenType.Ident);
                    lstAppliesTos.Add(TokenType.Ident);
                }

                _appliesTo = lstAppliesTos.ToArray();
                _appliesToResolved = true;
            }
            return _appliesTo;
        }

    }

    public bool HasSubProperties
    {
        // True for any non-null array, even an empty one, in which case the merge adds nothing.
        get { return _shorthands != null; }
    }

    public PropertyType PropertyKind { get { return _propertyType; } }
    public string Name { get { return _name; } }
    public bool IsInherited { get { return _inherited; } }
    public ValueSet<CssNode> ValueSet { get { return _values; } }

}

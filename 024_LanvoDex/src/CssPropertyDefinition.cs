/*
 * Describes one CSS property by kind, name, inheritance and accepted token types, and leaves
 * parsing of its value to subclasses through ParseValue. A definition may list sub-properties, and
 * GetExpandedTokens merges their token types into its own by looking each one up with
 * GetDefinition. The merged array is cached in the token field, so the first call does the work
 * and later calls return that array.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal abstract partial class CssPropertyDefinition
{
    private readonly string name;
    private readonly PropertyType propertyKind;
    private readonly bool isInherited;
    /// <summary>
    /// Not readonly because GetExpandedTokens replaces it with the merged array. It stays null when
    /// a constructor without token types was used.
    /// </summary>
    private TokenType[] tokenTypes;
    private readonly PropertyType[] subProperties;
    /// <summary>
    /// Set after the first expansion, so later calls return the cached array without walking the
    /// sub-properties again.
    /// </summary>
    private bool tokenTypesExpanded;
    private static Dictionary<PropertyType, CssPropertyDefinition> definitionsByType;
    private static Dictionary<string, CssPropertyDefinition> definitionsByName;

    public abstract CssPropertyBase ParseValue(CssTokenReader reader, IList<CssTokenReader> tokens, ReportBuilder builder);

    internal CssPropertyDefinition(PropertyType propertyKind, string name, bool isInherited)
    {
        childProperties = new PropertyList();
        this.name = name;
        this.propertyKind = propertyKind;
        this.isInherited = isInherited;
    }

    internal CssPropertyDefinition(PropertyType propertyKind, string name, bool isInherited, params TokenType[] tokenTypes)
    {
        childProperties = new PropertyList();
        this.name = name;
        this.propertyKind = propertyKind;
        this.isInherited = isInherited;
        this.tokenTypes = tokenTypes;
    }

    internal CssPropertyDefinition(PropertyType propertyKind, string name, bool isInherited, params PropertyType[] subProperties)
    {
        childProperties = new PropertyList();
        this.name = name;
        this.propertyKind = propertyKind;
        this.isInherited = isInherited;
        this.subProperties = subProperties;
    }

    /// <summary>
    /// Sets both arrays. Because the params slot takes the token types, sub-properties must be
    /// passed as an explicit array.
    /// </summary>
    internal CssPropertyDefinition(PropertyType propertyKind, string name, bool isInherited, PropertyType[] subProperties, params TokenType[] tokenTypes)
    {
        childProperties = new PropertyList();
        this.name = name;
        this.propertyKind = propertyKind;
        this.isInherited = isInherited;
        this.subProperties = subProperties;
        this.tokenTypes = tokenTypes;
    }

    public TokenType[] GetExpandedTokens()
    {
        if (tokenTypesExpanded)
        {
            return tokenTypes;
        }

        // Copying leaves the constructor's array untouched until the merged one replaces it. Null
        // token types start from an empty list.
        List<TokenType> expanded = tokenTypes != null
            ? new List<TokenType>(tokenTypes)
            : new List<TokenType>();

        if (HasSubProperties())
        {
            foreach (PropertyType subProperty in subProperties)
            {
                CssPropertyDefinition definition = GetDefinition(subProperty);
                // The recursive call expands nested sub-properties first, and Contains keeps each
                // token once, in first-seen order. For example, own [Number], A [Ident, Length]
                // and B [Length, Percentage] give [Number, Ident, Length, Percentage].
                foreach (TokenType token in definition.GetExpandedTokens())
                {
                    if (!expanded.Contains(token))
                    {
                        expanded.Add(token);
                    }
                }
            }
        }

        // Identifiers are tried last.
        if (expanded.Contains(TokenType.Ident))
        {
            // Remove drops the single Ident and Add appends it, so the example ends as [Number,
            // Length, Percentage, Ident].
            expanded.Remove(TokenType.Ident);
            expanded.Add(TokenType.Ident);
        }

        tokenTypes = expanded.ToArray();
        tokenTypesExpanded = true;
        return tokenTypes;
    }

    public bool HasSubProperties()
    {
        // True even for an empty array.
        return subProperties != null;
    }

    public PropertyType PropertyKind()
    {
        return propertyKind;
    }

    public string Name()
    {
        return name;
    }

    public bool IsInherited()
    {
        return isInherited;
    }

    public PropertyGroup<DomNode2> ChildProperties()
    {
        return childProperties;
    }
}

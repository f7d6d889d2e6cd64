/*
 * Describes one CSS property by its name, its PropertyType key, whether it is inherited, the token
 * types its value may start with, and any component property types it is built from. Subclasses
 * implement ResolveValue to turn parsed terms into a CssValue. ExpandedTokenTypes merges the token
 * types of each component descriptor, looked up through GetDescriptor, into this descriptor's own
 * on first use and caches the merged array.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using spire = System.Runtime.CompilerServices;

internal abstract partial class CssPropertyDescriptor
{
    private readonly string name;

    private readonly PropertyType propertyType;

    private readonly bool inherited;

    private static Dictionary<PropertyType, CssPropertyDescriptor> descriptorsByType;

    private static Dictionary<string, CssPropertyDescriptor> descriptorsByName;

    /// <summary>
    /// Holds the constructor's token list, or null if none was given; after the first
    /// ExpandedTokenTypes call it holds the merged, cached array instead.
    /// </summary>
    private TokenType[] tokenTypes;

    /// <summary>
    /// Null unless a constructor received component types, and HasComponents tests exactly this.
    /// </summary>
    private readonly PropertyType[] componentTypes;

    private bool tokenTypesExpanded;

    public abstract CssValue ResolveValue(CssTerm property, IList<CssTerm> containerStyle, CssParseContext element);

    internal CssPropertyDescriptor(PropertyType propertyType, string name, bool inherited)
    {
        // Each constructor overload gives the descriptor a new, empty child list.
        children = new CssValueList();
        this.name = name;
        this.propertyType = propertyType;
        this.inherited = inherited;
    }

    internal CssPropertyDescriptor(PropertyType propertyType, string name, bool inherited, params TokenType[] tokenTypes)
    {
        children = new CssValueList();
        this.name = name;
        this.propertyType = propertyType;
        this.inherited = inherited;
        this.tokenTypes = tokenTypes;
    }

    internal CssPropertyDescriptor(PropertyType propertyType, string name, bool inherited, params PropertyType[] componentTypes)
    {
        children = new CssValueList();
        this.name = name;
        this.propertyType = propertyType;
        this.inherited = inherited;
        this.componentTypes = componentTypes;
    }

    internal CssPropertyDescriptor(PropertyType propertyType, string name, bool inherited, PropertyType[] componentTypes, params TokenType[] tokenTypes)
    {
        children = new CssValueList();
        this.name = name;
        this.propertyType = propertyType;
        this.inherited = inherited;
        this.componentTypes = componentTypes;
        this.tokenTypes = tokenTypes;
    }

    [spire.SpecialName]
    public TokenType[] ExpandedTokenTypes()
    {
        if (!tokenTypesExpanded)
        {
            List<TokenType> list;
            if (tokenTypes != null)
            {
                list = new List<TokenType>(tokenTypes);
            }
            else
            {
                list = new List<TokenType>();
            }
            if (HasComponents())
            {
                PropertyType[] array = componentTypes;
                // Each component's own expansion runs first, so tokens from nested components are
                // included as well; duplicates are skipped, and first-seen order is kept.
                foreach (PropertyType key in array)
                {
                    CssPropertyDescriptor descriptor = GetDescriptor(key);
                    TokenType[] array2 = descriptor.ExpandedTokenTypes();
                    TokenType[] array3 = array2;
                    foreach (TokenType item in array3)
                    {
                        if (!list.Contains(item))
                        {
                            list.Add(item);
                        }
                    }
                }
            }
            // Ident is moved to the end. For example, own tokens [Number, Ident] plus a
            // component's [Ident, Percentage] give [Number, Ident, Percentage], which becomes
            // [Number, Percentage, Ident].
            if (list.Contains(TokenType.Ident))
            {
                list.Remove(TokenType.Ident);
                list.Add(TokenType.Ident);
            }
            // Overwrites the original token list, so later calls return this array without
            // recomputing it.
            tokenTypes = list.ToArray();
            tokenTypesExpanded = true;
        }
        return tokenTypes;
    }

    [spire.SpecialName]
    public bool HasComponents()
    {
        return componentTypes != null;
    }

    [spire.SpecialName]
    public PropertyType PropertyType()
    {
        return propertyType;
    }

    [spire.SpecialName]
    public string Name()
    {
        return name;
    }

    [spire.SpecialName]
    public bool IsInherited()
    {
        return inherited;
    }

    [spire.SpecialName]
    public CssChildCollection<Declaration> Children()
    {
        return children;
    }
}

/*
 * Describes one CSS property: its name, its property type, whether it is inherited, and the token
 * types it accepts. A definition that has sub-properties reports the token types of all of them.
 * The TokenTypes getter builds that merged list on its first read and caches it. Every constructor
 * also creates a descriptor collection, which the Children property exposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal abstract partial class CssPropertyDefinition
{
    #region Fields

    private readonly string name;
    private readonly PropertyType propertyType;
    private readonly bool inherited;
    /// <summary>
    /// Left null by constructors that take no token types. The first TokenTypes read replaces it
    /// with the merged array.
    /// </summary>
    private TokenType[] tokenTypes;
    /// <summary>
    /// Null means the definition has no sub-properties. An empty array still makes HasSubProperties
    /// true but adds no tokens.
    /// </summary>
    private readonly PropertyType[] subProperties;
    private bool tokenTypesResolved;
    private static readonly Dictionary<PropertyType, CssPropertyDefinition> definitionsByType = new Dictionary<PropertyType, CssPropertyDefinition>();
    private static readonly Dictionary<string, CssPropertyDefinition> definitionsByName = new Dictionary<string, CssPropertyDefinition>();
    /// <summary>
    /// Each subclass supplies how a token, with the token list and document model, becomes a
    /// property instance.
    /// </summary>
    public abstract CssPropertyBase Resolve(CssToken token, IList<CssToken> tokens, DocumentModel model);
    #endregion
    #region Ctor

    internal CssPropertyDefinition(PropertyType type, string name, bool inherited)
    {
        this.sqe = new DescriptorCollection();
        this.name = name;
        this.propertyType = type;
        this.inherited = inherited;
    }

    internal CssPropertyDefinition(PropertyType type, string name, bool inherited, params TokenType[] tokens)
    {
        this.sqe = new DescriptorCollection();
        this.name = name;
        this.propertyType = type;
        this.inherited = inherited;
        this.tokenTypes = tokens;
    }

    internal CssPropertyDefinition(PropertyType type, string name, bool inherited, params PropertyType[] prop)
    {
        this.sqe = new DescriptorCollection();
        this.name = name;
        this.propertyType = type;
        this.inherited = inherited;
        this.subProperties = prop;
    }

    internal CssPropertyDefinition(PropertyType type, string name, bool inherited, PropertyType[] prop, params TokenType[] tokens)
    {
        this.sqe = new DescriptorCollection();
        this.name = name;
        this.propertyType = type;
        this.inherited = inherited;
        this.subProperties = prop;
        this.tokenTypes = tokens;
    }
    #endregion
    #region Properties

    public TokenType[] TokenTypes
    {
        get
        {
            if (!tokenTypesResolved)
            {
                // The list is a copy, so the constructor's array is left unchanged until the
                // merged result replaces it.
                var tokens = tokenTypes != null ? new List<TokenType>(tokenTypes) : new List<TokenType>();

                if (HasSubProperties)
                {
                    foreach (PropertyType prop in subProperties)
                    {
                        var decl = __ne7f6c011776e8db7cd330b54(prop);
                        // This calls the sub-definition's own TokenTypes, so nested sub-properties
                        // are flattened recursively.
                        var values = decl.TokenTypes;
                        foreach (TokenType token in values)
                        {
                            // Duplicates are skipped, so each token type appears once and keeps
                            // the order it was first seen in.
                            if (!tokens.Contains(token))
                            {
                                tokens.Add(token);
                            }
                        }
                    }
                }

                // Ident is moved to the end. For example, [Ident, Number, String] becomes [Number,
                // String, Ident].
                if (tokens.Contains(TokenType.Ident))
                {
                    tokens.Remove(TokenType.Ident);
                    tokens.Add(TokenType.Ident);
                }

                tokenTypes = tokens.ToArray();
                // Later reads return the cached array without merging again.
                tokenTypesResolved = true;
            }

            return tokenTypes;
        }
    }

    public bool HasSubProperties
    {
        get { return (subProperties != null); }
    }

    public PropertyType PropertyType
    {
        get { return propertyType; }
    }

    public string Name
    {
        get { return name; }
    }

    public bool IsInherited
    {
        get { return inherited; }
    }

    public IPredicate<ElementNode2> Children
    {
        get { return sqe; }
    }
    #endregion
}

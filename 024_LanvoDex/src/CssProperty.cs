/*
 * Describes one CSS property by its kind, name and inheritance flag, with allowed token types
 * either given directly or gathered from the properties listed as its component types.
 * GetAllowedTokens builds that merged list on its first call and stores it back into the tokens
 * field, so later calls return the same cached array. Subclasses supply Expand to turn parsed
 * terms into an AnimationItem.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal abstract partial class CssProperty
{
    private readonly string Name;
    private readonly PropertyType Type;
    private readonly bool Inherited;
    /// <summary>
    /// Holds only the directly given tokens until GetAllowedTokens first runs, and the merged
    /// result after that; stays null for constructors that take no tokens.
    /// </summary>
    private TokenType[] tokens;
    private readonly PropertyType[] types;
    private bool initialized;
    private static Dictionary<PropertyType, CssProperty> Types = new Dictionary<PropertyType, CssProperty>();
    private static Dictionary<string, CssProperty> Properties = new Dictionary<string, CssProperty>();
    public abstract AnimationItem Expand(CssTerm term, IList<CssTerm> terms, ParseContext context);
    internal CssProperty(PropertyType type, string name, bool inherited)
    {
        handlers = new Dispatcher();
        Name = name;
        Type = type;
        Inherited = inherited;
    }
    internal CssProperty(PropertyType type, string name, bool inherited, params TokenType[] tokens)
    {
        handlers = new Dispatcher();
        Name = name;
        Type = type;
        Inherited = inherited;
        this.tokens = tokens;
    }
    internal CssProperty(PropertyType type, string name, bool inherited, params PropertyType[] types)
    {
        handlers = new Dispatcher();
        Name = name;
        Type = type;
        Inherited = inherited;
        this.types = types;
    }
    internal CssProperty(PropertyType type, string name, bool inherited, PropertyType[] types, params TokenType[] tokens)
    {
        handlers = new Dispatcher();
        Name = name;
        Type = type;
        Inherited = inherited;
        this.types = types;
        this.tokens = tokens;
    }
    public TokenType[] GetAllowedTokens()
    {
        if (!initialized)
        {
            // Starts from this property's own tokens, then appends each child's tokens in the
            // order of types, skipping any already present so that a token keeps the place of its
            // first appearance.
            var memory = tokens != null ? new List<TokenType>(tokens) : new List<TokenType>();
            if (HasValidTypes())
            {
                foreach (var type in types)
                {
                    var child = GetProperty(type);
                    var tkns = child.GetAllowedTokens();

                    foreach (var privirel in tkns)
                    {
                        if (!memory.Contains(privirel))
                            memory.Add(privirel);
                    }
                }
            }

            // Moves Ident to the end, e.g. own [Number, Ident] plus child [Ident, String] gives
            // [Number, String, Ident].
            if (memory.Contains(TokenType.Ident))
            {
                memory.Remove(TokenType.Ident);
                memory.Add(TokenType.Ident);
            }

            tokens = memory.ToArray();
            initialized = true;
        }

        return tokens;
    }
    public bool HasValidTypes()
    {
        return types != null;
    }
    public PropertyType GetKind()
    {
        return Type;
    }
    public string GetName()
    {
        return Name;
    }
    public bool GetInherited()
    {
        return Inherited;
    }
    public HandlerList<ElementNode> GetHandlers()
    {
        return handlers;
    }
}

/*
 * Describes one CSS property: its type, name, whether it is inherited, and the token types it
 * accepts, a list of component property types, or both. Subclasses supply Parse. GetTokenTypes
 * builds the full token list on first call by merging the property's own tokens with each
 * component's tokens, which it fetches recursively. It then caches that list in Tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal abstract partial class CssProperty
{
	readonly string Name;
	readonly PropertyType PropertyType;
	readonly bool Inherited;
	TokenType[] Tokens;
	readonly PropertyType[] Properties;
	/// <summary>
	/// Set once GetTokenTypes has merged the lists. After that, Tokens holds the merged array, not
	/// the constructor's.
	/// </summary>
	bool TokensCalculated;

	private static Dictionary<PropertyType, CssProperty> PropertyMap = new Dictionary<PropertyType, CssProperty>();

	private static Dictionary<string, CssProperty> NameMap = new Dictionary<string, CssProperty>();

	public abstract Declaration2 Parse(CssToken2 token, IList<CssToken2> tokens, ParseContext2 context);

	internal CssProperty(PropertyType propertyType, string name, bool inherited)
	{
		this.Listeners = new ListenerCollection();
		this.Name = name;
		this.PropertyType = propertyType;
		this.Inherited = inherited;
	}
	
	internal CssProperty(PropertyType propertyType, string name, bool inherited, params TokenType[] tokens)
	{
		this.Listeners = new ListenerCollection();
		this.Name = name;
		this.PropertyType = propertyType;
		this.Inherited = inherited;
		this.Tokens = tokens;
	}

	internal CssProperty(PropertyType propertyType, string name, bool inherited, params PropertyType[] properties)
	{
		this.Listeners = new ListenerCollection();
		this.Name = name;
		this.PropertyType = propertyType;
		this.Inherited = inherited;
		this.Properties = properties;
	}

	internal CssProperty(PropertyType propertyType, string name, bool inherited, PropertyType[] properties, params TokenType[] tokens)
	{
		this.Listeners = new ListenerCollection();
		this.Name = name;
		this.PropertyType = propertyType;
		this.Inherited = inherited;
		this.Properties = properties;
		this.Tokens = tokens;
	}

	public TokenType[] GetTokenTypes()
	{
		// Later calls return the cached merge without walking the components again.
		if (TokensCalculated)
			return Tokens;

		// The merge works on a copy. A null Tokens, as left by the properties-only constructor,
		// starts an empty list.
		var tokens = Tokens != null ? new List<TokenType>(Tokens) : new List<TokenType>();

		if (HasComponents())
		{
			foreach (var property in Properties)
			{
				var sub = FromProperty(property);
				var st = sub.GetTokenTypes();
				// Duplicates are skipped and first-seen order is kept: own [Number] plus component
				// [Ident, Number] gives [Number, Ident].
				foreach (var t in st) 
				{
					if (!tokens.Contains(t))
						tokens.Add(t);
				}
			}
		}

		// Ident is moved to the end: [Ident, Number, Color] becomes [Number, Color, Ident].
		if (tokens.Contains(TokenType.Ident))
		{
			tokens.Remove(TokenType.Ident);
			tokens.Add(TokenType.Ident);
		}

		Tokens = tokens.ToArray();
		TokensCalculated = true;
		return Tokens;
	}

	public bool HasComponents()
	{
		// Properties is set only by the constructors that take a PropertyType array.
		return (Properties != null);
	}

	public PropertyType GetPropertyType() { return PropertyType; }
	public string GetName() { return Name; }
	public bool IsInherited() { return Inherited; }
	public IListenerCollection<ContextObject> GetListeners() { return Listeners; }
}

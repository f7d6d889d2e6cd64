/*
 * Base for CSS property handlers. Each handler carries a property type, a name, an inherited flag,
 * optional token types and optional sub-properties, and subclasses turn parsed terms into a
 * declaration setter through Evaluate. ExpandTokenTypes merges a handler's own token types with
 * those of its sub-property handlers, found with GetHandler, and caches the merged result.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal abstract partial class CssPropertyHandler
{
	private readonly string name;

	private readonly PropertyType propertyType;

	private readonly bool inherited;

	/// <summary>
	/// Null when no token types were passed in. The first ExpandTokenTypes call replaces it with
	/// the merged array.
	/// </summary>
	private TokenType[] tokenTypes;

	private readonly PropertyType[] subProperties;

	private bool tokenTypesExpanded;

	private sprᤡ<PropertyValue2> values;

	private static Dictionary<PropertyType, CssPropertyHandler> handlersByType;

	private static Dictionary<string, CssPropertyHandler> handlersByName;

	public abstract CssDeclarationSetter Evaluate(CssTerm term, IList<CssTerm> terms, IPropertyContext context);

	internal CssPropertyHandler(PropertyType propertyType, string name, bool inherited)
	{
		values = new EmptyValueList();
		this.name = name;
		this.propertyType = propertyType;
		this.inherited = inherited;
	}

	internal CssPropertyHandler(PropertyType propertyType, string name, bool inherited, params TokenType[] tokenTypes)
	{
		values = new EmptyValueList();
		this.name = name;
		this.propertyType = propertyType;
		this.inherited = inherited;
		this.tokenTypes = tokenTypes;
	}

	internal CssPropertyHandler(PropertyType propertyType, string name, bool inherited, params PropertyType[] subProperties)
	{
		values = new EmptyValueList();
		this.name = name;
		this.propertyType = propertyType;
		this.inherited = inherited;
		this.subProperties = subProperties;
	}

	internal CssPropertyHandler(PropertyType propertyType, string name, bool inherited, PropertyType[] subProperties, params TokenType[] tokenTypes)
	{
		values = new EmptyValueList();
		this.name = name;
		this.propertyType = propertyType;
		this.inherited = inherited;
		this.subProperties = subProperties;
		this.tokenTypes = tokenTypes;
	}

	public TokenType[] ExpandTokenTypes()
	{
		// The merge runs only once. Later calls return the cached array.
		if (!tokenTypesExpanded)
		{
			List<TokenType> list = tokenTypes != null ? new List<TokenType>(tokenTypes) : new List<TokenType>();
			if (HasSubProperties())
			{
				foreach (PropertyType subProperty in subProperties)
				{
					CssPropertyHandler handler = GetHandler(subProperty);
					// Recursive. Each type is added the first time it is seen, so the list keeps
					// first-seen order and holds no duplicates.
					foreach (TokenType tokenType in handler.ExpandTokenTypes())
					{
						if (!list.Contains(tokenType))
						{
							list.Add(tokenType);
						}
					}
				}
			}
			// Moves Ident to the end. For example, own [Ident, Number] plus sub-property [Length]
			// gives [Number, Length, Ident].
			if (list.Contains(TokenType.Ident))
			{
				list.Remove(TokenType.Ident);
				list.Add(TokenType.Ident);
			}
			tokenTypes = list.ToArray();
			tokenTypesExpanded = true;
		}
		return tokenTypes;
	}

	public bool HasSubProperties()
	{
		// True even when an empty array was supplied.
		return subProperties != null;
	}

	public PropertyType PropertyType()
	{
		return propertyType;
	}

	public string Name()
	{
		return name;
	}

	public bool IsInherited()
	{
		return inherited;
	}

	public sprᤡ<PropertyValue2> Values()
	{
		return values;
	}
}

/*
 * Describes one CSS property: its kind, name, whether it inherits, the token types it accepts and
 * any sub-properties it groups. Subclasses turn tokens into a CssProperty through ComputeValue.
 * GetAllowedTokens merges in the token types of the sub-properties on its first call and caches
 * the result in the same field.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal abstract partial class CssPropertyDefinition
{
	private readonly string name;

	private readonly PropertyType propertyKind;

	private readonly bool inherits;

	/// <summary>
	/// Holds the constructor-given tokens, or null for constructors that take none. After the first
	/// GetAllowedTokens call it holds the merged, cached array instead.
	/// </summary>
	private TokenType[] allowedTokens;

	private readonly PropertyType[] subProperties;

	private bool tokensResolved;

	private static Dictionary<PropertyType, CssPropertyDefinition> PropertiesByType;

	private static Dictionary<string, CssPropertyDefinition> PropertiesByName;

	private IPredicate<DomElement> values;

	public abstract CssProperty ComputeValue(Token token, IList<Token> tokens, ReportDocument document);

	internal CssPropertyDefinition(PropertyType kind, string propertyName, bool isInherited)
	{
		// Every constructor sets the value predicate to a PermissiveValidator, and no member shown
		// here replaces it.
		values = new PermissiveValidator();
		name = propertyName;
		propertyKind = kind;
		inherits = isInherited;
	}

	internal CssPropertyDefinition(PropertyType kind, string propertyName, bool isInherited, params TokenType[] tokens)
	{
		values = new PermissiveValidator();
		name = propertyName;
		propertyKind = kind;
		inherits = isInherited;
		allowedTokens = tokens;
	}

	internal CssPropertyDefinition(PropertyType kind, string propertyName, bool isInherited, params PropertyType[] children)
	{
		values = new PermissiveValidator();
		name = propertyName;
		propertyKind = kind;
		inherits = isInherited;
		subProperties = children;
	}

	internal CssPropertyDefinition(PropertyType kind, string propertyName, bool isInherited, PropertyType[] children, params TokenType[] tokens)
	{
		values = new PermissiveValidator();
		name = propertyName;
		propertyKind = kind;
		inherits = isInherited;
		subProperties = children;
		allowedTokens = tokens;
	}

	[SpecialName]
	public TokenType[] GetAllowedTokens()
	{
		if (!tokensResolved)
		{
			// Own tokens come first. Then come each sub-property's tokens not already in the list,
			// in sub-property order. Sub-property definitions resolve their own tokens the same
			// way, so nested groups flatten into one list.
			List<TokenType> list = ((allowedTokens != null) ? new List<TokenType>(allowedTokens) : new List<TokenType>());
			if (HasSubProperties())
			{
				PropertyType[] array = subProperties;
				for (int i = 0; i < array.Length; i++)
				{
					PropertyType subKind = array[i];
					CssPropertyDefinition definition = Lookup(subKind);
					TokenType[] array2 = definition.GetAllowedTokens();
					for (int j = 0; j < array2.Length; j++)
					{
						TokenType tokenType = array2[j];
						if (!list.Contains(tokenType))
						{
							list.Add(tokenType);
						}
					}
				}
			}
			// Ident is moved to the end while the other tokens keep their order, so [Ident,
			// Number] becomes [Number, Ident].
			if (list.Contains(TokenType.Ident))
			{
				list.Remove(TokenType.Ident);
				list.Add(TokenType.Ident);
			}
			allowedTokens = list.ToArray();
			tokensResolved = true;
		}
		return allowedTokens;
	}

	[SpecialName]
	public bool HasSubProperties()
	{
		// An empty children array still counts as having sub-properties, though it adds no tokens.
		return subProperties != null;
	}

	[SpecialName]
	public PropertyType GetPropertyKind()
	{
		return propertyKind;
	}

	[SpecialName]
	public string GetName()
	{
		return name;
	}

	[SpecialName]
	public bool IsInherited()
	{
		return inherits;
	}

	[SpecialName]
	public IPredicate<DomElement> GetValues()
	{
		return values;
	}
}

/*
 * Describes one CSS property value term: its property type, name, inherited flag, the token types
 * it accepts directly and the property types whose terms it also accepts. Subclasses implement
 * Match to build a property from tokens. GetTokenTypes merges the token types of all referenced
 * terms into one list and caches it, so later calls skip that work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal abstract partial class CssValueTerm
{
	private readonly String propName;
	private readonly PropertyType propType;
	private readonly Boolean inherited;
	/// <summary>
	/// Not readonly because GetTokenTypes replaces it with the merged list.
	/// </summary>
	private TokenType[] acceptedTokens;
	private readonly PropertyType[] acceptedProperties;
	/// <summary>
	/// Once this is set, acceptedTokens holds the merged result and is returned as is.
	/// </summary>
	private Boolean acceptedPropDone;
	private static Dictionary<PropertyType, CssValueTerm> factoriesByType;
	private static Dictionary<String, CssValueTerm> factoriesByName;

	public abstract CssProperty Match( CssToken token, IList<CssToken> tokens, CssDocumentContext context );

	internal CssValueTerm( PropertyType propType, String propName, Boolean inherited )
	{
		// Each term gets its own child collection.
		children = new ChildCollection();
		this.propName = propName;
		this.propType = propType;
		this.inherited = inherited;
	}


	internal CssValueTerm( PropertyType propType, String propName, Boolean inherited,
		params TokenType[] acceptedTokens )
	{
		children = new ChildCollection();
		this.propName = propName;
		this.propType = propType;
		this.inherited = inherited;
		this.acceptedTokens = acceptedTokens;
	}

	internal CssValueTerm( PropertyType propType, String propName, Boolean inherited,
		params PropertyType[] acceptedProperties )
	{
		children = new ChildCollection();
		this.propName = propName;
		this.propType = propType;
		this.inherited = inherited;
		this.acceptedProperties = acceptedProperties;
	}

	internal CssValueTerm( PropertyType propType, String propName, Boolean inherited,
		PropertyType[] acceptedProperties, params TokenType[] acceptedTokens )
	{
		children = new ChildCollection();
		this.propName = propName;
		this.propType = propType;
		this.inherited = inherited;
		this.acceptedProperties = acceptedProperties;
		this.acceptedTokens = acceptedTokens;
	}


	public TokenType[] GetTokenTypes()
	{
		if ( acceptedPropDone )
		{
			return acceptedTokens;
		}

		List<TokenType> accTokens;
		// A null token list means the term accepts only what its referenced properties accept.
		if ( acceptedTokens == null )
		{
			accTokens = new List<TokenType>();
		}
		else
		{
			accTokens = new List<TokenType>( acceptedTokens );
		}

		if ( HasPropertyTypes() )
		{
			foreach ( PropertyType pt in acceptedProperties )
			{

				// Each referenced term's own merged list is used, so nested references are
				// followed recursively, and each type is added only once.
				CssValueTerm p = GetPropertyFactory( pt );

				TokenType[] accToks = p.GetTokenTypes();

				for ( int j = 0; j < accToks.Length; j++ )
				{

					TokenType tt = accToks[j];

					if ( !accTokens.Contains( tt ) )
					{
						accTokens.Add( tt );
					}
				}
			}
		}

		// Ident is moved to the end: own [Ident, Number] plus a referenced [Percentage] gives
		// [Number, Percentage, Ident].
		if ( accTokens.Contains( TokenType.Ident ) )
		{
			accTokens.Remove( TokenType.Ident );
			accTokens.Add( TokenType.Ident );
		}

		acceptedPropDone = true;
		return acceptedTokens = accTokens.ToArray();
	}

	public Boolean HasPropertyTypes()
	{
		return acceptedProperties != null;
	}

	public PropertyType GetPropertyType()
	{
		return propType;
	}

	public String GetName()
	{
		return propName;
	}

	/// <summary>
	/// Returns the inherited flag passed to the constructor.
	/// </summary>
	public Boolean IsOptional()
	{
		return inherited;
	}

	public IChildCollection<DomNode> GetChildren()
	{
		return children;
	}
}

/*
 * Holds the declaration of one SGML attribute: its name, which is fixed at construction, plus its
 * type, allowed values, default value and presence. ParseType maps a type keyword, SetValues
 * handles enumerated and notation lists, and ParsePresence reads a presence keyword. Unrecognized
 * keywords raise SgmlFormatException.
 */
using System;
using System.Globalization;
using sp;
using WelriTec.Convertors.Sgml;

internal class AttributeDefinition
{
	public AttributeDefinition(string name)
	{
		this.name = name;
	}

	public string Name
	{
		get
		{
			return this.name;
		}
	}

	public string DefaultValue
	{
		get
		{
			return this.defaultValue;
		}
		set
		{
			this.defaultValue = value;
		}
	}

	public AttributePresence Presence
	{
		get
		{
			return this.presence;
		}
	}

	public string[] EnumValues
	{
		get
		{
			return this.enumValues;
		}
	}

	/// <summary>
	/// Only ENUMERATION and NOTATION are accepted here, because ParseType has no keywords for them.
	/// Any other type throws ArgumentException before either field changes.
	/// </summary>
	public void SetValues(string[] values, AttributeType type)
	{
		if (type != AttributeType.ENUMERATION && type != AttributeType.NOTATION)
		{
			throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, sr.ᜀ(8138, 3), type));
		}
		this.enumValues = values;
		this.type = type;
	}

	public AttributeType Type
	{
		get
		{
			return this.type;
		}
	}

	/// <summary>
	/// Matching is exact and case-sensitive, so a lowercase keyword such as "cdata" falls through
	/// to the SgmlFormatException. When that happens, the previously stored type is left unchanged.
	/// </summary>
	public void ParseType(string typeName)
	{
		switch (typeName)
		{
		case "CDATA":
			this.type = AttributeType.CDATA;
			return;
		case "ENTITY":
			this.type = AttributeType.ENTITY;
			return;
		case "ENTITIES":
			this.type = AttributeType.ENTITIES;
			return;
		case "ID":
			this.type = AttributeType.ID;
			return;
		case "IDREF":
			this.type = AttributeType.IDREF;
			return;
		case "IDREFS":
			this.type = AttributeType.IDREFS;
			return;
		case "NAME":
			this.type = AttributeType.NAME;
			return;
		case "NAMES":
			this.type = AttributeType.NAMES;
			return;
		case "NMTOKEN":
			this.type = AttributeType.NMTOKEN;
			return;
		case "NMTOKENS":
			this.type = AttributeType.NMTOKENS;
			return;
		case "NUMBER":
			this.type = AttributeType.NUMBER;
			return;
		case "NUMBERS":
			this.type = AttributeType.NUMBERS;
			return;
		case "NUTOKEN":
			this.type = AttributeType.NUTOKEN;
			return;
		case "NUTOKENS":
			this.type = AttributeType.NUTOKENS;
			return;
		}
		throw new SgmlFormatException(string.Format(CultureInfo.CurrentUICulture, sr.ᜀ(8236, 3), typeName));
	}

	/// <summary>
	/// Tokens are compared ordinally, ignoring case. The method returns true only when the first
	/// token matches and presence becomes Fixed. The other two recognized tokens set Required or
	/// Implied and return false.
	/// </summary>
	public bool ParsePresence(string token)
	{
		if (string.Equals(token, sr.ᜀ(8556, 7), StringComparison.OrdinalIgnoreCase))
		{
			this.presence = AttributePresence.Fixed;
			return true;
		}
		if (string.Equals(token, sr.ᜀ(8665, 8), StringComparison.OrdinalIgnoreCase))
		{
			this.presence = AttributePresence.Required;
			return false;
		}
		if (string.Equals(token, sr.ᜀ(8579, 8), StringComparison.OrdinalIgnoreCase))
		{
			this.presence = AttributePresence.Implied;
			return false;
		}
		// An unrecognized token throws here and leaves the earlier presence untouched.
		throw new SgmlFormatException(string.Format(CultureInfo.CurrentUICulture, sr.ᜀ(8617, 8), token));
	}

	private string name;

	private AttributeType type;

	private string[] enumValues;

	private string defaultValue;

	private AttributePresence presence;
}

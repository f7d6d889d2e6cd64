/*
 * An immutable record of one style declaration: its kind byte, property name, raw and parsed
 * values, default value and source. All of these are set only by the constructor and read back
 * unchanged.
 */
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

internal class StyleDeclaration
{
	private byte kind;

	private string propertyName;

	private string rawValue;

	/// <summary>
	/// Parsed and default values are untyped, so callers must know the expected type for each
	/// property.
	/// </summary>
	private object parsedValue;

	private object defaultValue;

	private spr2985 source;

	internal StyleDeclaration(byte kind, string propertyName, string rawValue, object parsedValue, object defaultValue, spr2985 source)
	{
		this.kind = kind;
		this.propertyName = propertyName;
		this.rawValue = rawValue;
		this.parsedValue = parsedValue;
		this.defaultValue = defaultValue;
		this.source = source;
	}

	[SpecialName]
	public byte Kind()
	{
		return kind;
	}

	[SpecialName]
	public string PropertyName()
	{
		return propertyName;
	}

	[SpecialName]
	public string RawValue()
	{
		return rawValue;
	}

	[SpecialName]
	public object ParsedValue()
	{
		return parsedValue;
	}

	[SpecialName]
	public object DefaultValue()
	{
		return defaultValue;
	}

	[SpecialName]
	public spr2985 Source()
	{
		return source;
	}
}

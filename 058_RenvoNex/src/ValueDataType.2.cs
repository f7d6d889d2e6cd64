/*
 * Represents the VALUE parameter that names a property's data type. The static constructor creates
 * one shared instance for each of the fourteen predefined type names, and the public constructor
 * also accepts any other name. GetValue returns the stored name as it was kept after unquoting.
 */
using System;
using System.Net.Mail;

class ValueDataType : ParameterBase
{
	public static readonly ValueDataType Binary;
	public static readonly ValueDataType Boolean;
	public static readonly ValueDataType CalAddress;
	public static readonly ValueDataType Date;
	public static readonly ValueDataType DateTime;
	public static readonly ValueDataType Duration;
	public static readonly ValueDataType Float;
	public static readonly ValueDataType Integer;
	public static readonly ValueDataType Period;
	public static readonly ValueDataType Recur;
	public static readonly ValueDataType Text;
	public static readonly ValueDataType Time;
	public static readonly ValueDataType Uri;
	public static readonly ValueDataType UtcOffsetValue;

	private string _value;

	public ValueDataType(string value)
		: base("VALUE")
	{
		// The text is unquoted before it is stored, and GetValue returns the stored
		// form unchanged.
		_value = ValueEscaper.Unquote(value);
	}

	protected internal override string GetValue()
	{
		return _value;
	}

	/// <summary>
	/// Runs before any static field is first read, so every shared instance is ready on first use;
	/// each one goes through the public constructor, so its name also passes through Unquote.
	/// </summary>
	static ValueDataType()
	{
		Binary = new ValueDataType("BINARY");
		Boolean = new ValueDataType("BOOLEAN");
		CalAddress = new ValueDataType("CAL-ADDRESS");
		Date = new ValueDataType("DATE");
		DateTime = new ValueDataType("DATE-TIME");
		Duration = new ValueDataType("DURATION");
		Float = new ValueDataType("FLOAT");
		Integer = new ValueDataType("INTEGER");
		Period = new ValueDataType("PERIOD");
		Recur = new ValueDataType("RECUR");
		Text = new ValueDataType("TEXT");
		Time = new ValueDataType("TIME");
		Uri = new ValueDataType("URI");
		UtcOffsetValue = new ValueDataType("UTC-OFFSET");
	}
}

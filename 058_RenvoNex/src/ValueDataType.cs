/*
 * Represents a VALUE parameter that names a data type. One shared instance exists for each of
 * fourteen type names, created when the class is first used.
 */
using System;

internal class ValueDataType : TextProperty2
{
	public static readonly ValueDataType Binary;

	public static readonly ValueDataType Boolean;

	public static readonly ValueDataType CalAddress;

	public static readonly ValueDataType Date;

	public static readonly ValueDataType DateTimeType;

	public static readonly ValueDataType DurationType;

	public static readonly ValueDataType Float;

	public static readonly ValueDataType Integer;

	public static readonly ValueDataType Period;

	public static readonly ValueDataType Recur;

	public static readonly ValueDataType Text;

	public static readonly ValueDataType Time;

	public static readonly ValueDataType UriType;

	public static readonly ValueDataType UtcOffset;

	private string typeName;

	public ValueDataType(string value)
		: base("VALUE")
	{
		// The name is stored after FieldCodec.Unquote, so GetValue returns that result rather than
		// the input as given.
		typeName = FieldCodec.Unquote(value);
	}

	protected internal override string GetValue()
	{
		return typeName;
	}

	/// <summary>
	/// Runs before any static field is first read, so every shared instance already exists when
	/// code reaches it.
	/// </summary>
	static ValueDataType()
	{
		Binary = new ValueDataType("BINARY");
		Boolean = new ValueDataType("BOOLEAN");
		CalAddress = new ValueDataType("CAL-ADDRESS");
		Date = new ValueDataType("DATE");
		DateTimeType = new ValueDataType("DATE-TIME");
		DurationType = new ValueDataType("DURATION");
		Float = new ValueDataType("FLOAT");
		Integer = new ValueDataType("INTEGER");
		Period = new ValueDataType("PERIOD");
		Recur = new ValueDataType("RECUR");
		Text = new ValueDataType("TEXT");
		Time = new ValueDataType("TIME");
		UriType = new ValueDataType("URI");
		UtcOffset = new ValueDataType("UTC-OFFSET");
	}
}

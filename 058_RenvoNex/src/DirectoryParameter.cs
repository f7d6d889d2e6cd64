/*
 * Holds a DIR parameter as a Uri; text input goes through TextEncoder.CheckQuote first, accepting
 * relative or absolute forms, and Serialize writes the Uri's string form.
 */
using System;

class DirectoryParameter : ParameterBase
{
	private Uri _value;

	public virtual Uri Location
	{
		get { return _value; }
	}

	public DirectoryParameter(string value)
		: this(new Uri(TextEncoder.CheckQuote(value), UriKind.RelativeOrAbsolute))
	{
	}

	public DirectoryParameter(Uri value)
		: base("DIR")
	{
		_value = value;
	}

	protected internal override string Serialize()
	{
		return _value.ToString();
	}
}

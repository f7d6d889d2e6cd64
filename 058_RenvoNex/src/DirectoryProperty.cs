/*
 * Holds a DIR parameter as a Uri. String input is unquoted and accepted as either relative or
 * absolute, and the value is written back through Uri.ToString.
 */
using System;

internal class DirectoryProperty : TextProperty2
{
	private Uri uri;

	[System.Runtime.CompilerServices.SpecialName]
	public virtual Uri GetUri()
	{
		return uri;
	}

	public DirectoryProperty(string value)
		: this(new Uri(FieldCodec.Unquote(value), UriKind.RelativeOrAbsolute))
	{
	}

	public DirectoryProperty(Uri value)
		: base("DIR")
	{
		uri = value;
	}

	protected internal override string GetValue()
	{
		return uri.ToString();
	}
}

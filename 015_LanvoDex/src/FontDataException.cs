/*
 * Exception type derived from FontException2. Each of its four standard constructor shapes,
 * including the serialization one, forwards its arguments to the base unchanged.
 */
using System.Runtime.Serialization;

internal class FontDataException : FontException2
{
	public FontDataException()
	{
	}

	public FontDataException(string message)
		: base(message)
	{
	}

	public FontDataException(string message, System.Exception innerException)
		: base(message, innerException)
	{
	}

	public FontDataException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}

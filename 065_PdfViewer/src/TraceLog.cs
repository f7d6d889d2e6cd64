/*
 * All instances share one static StringBuilder, and the setter overload appends rather than
 * replaces.
 */
using System.Text;

internal class TraceLog
{
	private static StringBuilder buffer = new StringBuilder();

	public StringBuilder Buffer()
	{
		return buffer;
	}

	public void Buffer(StringBuilder text)
	{
		buffer.Append(text);
	}
}

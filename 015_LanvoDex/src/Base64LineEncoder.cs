/*
 * Base64-encodes a byte range once up front and hands out the text in chunks of at most 76
 * characters, advancing a position until AtEnd.
 */
using System;
using System.Text;

internal class Base64LineEncoder
{
	private const int LineLength = 76;
	private readonly string encoded;
	private int position;

	public Base64LineEncoder(byte[] data, int offset, int length)
	{
		encoded = Convert.ToBase64String(data, offset, length);
	}

	public bool AtEnd
	{
		get { return position >= encoded.Length; }
	}

	public string NextLine()
	{
		int length = Math.Min(LineLength, encoded.Length - position);
		string line = encoded.Substring(position, length);
		position += length;
		return line;
	}

	public static string Encode(byte[] data, string separator)
	{
		Base64LineEncoder encoder = new Base64LineEncoder(data, 0, data.Length);
		StringBuilder builder = new StringBuilder();
		// The do-while always appends at least one chunk, so empty data yields just the separator.
		do
		{
			builder.Append(encoder.NextLine());
			builder.Append(separator);
		}
		while (!encoder.AtEnd);
		return builder.ToString();
	}
}

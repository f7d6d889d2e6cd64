/*
 * Base64-encodes a byte range once at construction, then hands out the text in pieces of at most
 * 76 characters, advancing a position until EndReached. ToBase64Lines puts a line break after
 * every piece, including the last, so an empty array yields just the break.
 */
using System;
using System.Text;

internal class Base64Chunker
{
	private const int LineLength = 76;

	private readonly string encoded;

	private int position;

	public Base64Chunker(byte[] input, int offset, int length)
	{
		encoded = Convert.ToBase64String(input, offset, length);
	}

	public bool EndReached
	{
		get
		{
			return position >= encoded.Length;
		}
	}

	public string NextChunk()
	{
		// Once the end is reached, length is 0, so any further call returns an empty string
		// without moving past the end.
		int length = Math.Min(LineLength, encoded.Length - position);
		string chunk = encoded.Substring(position, length);
		position += length;
		return chunk;
	}

	public static string ToBase64Lines(byte[] inArray, string lineBreak)
	{
		Base64Chunker chunker = new Base64Chunker(inArray, 0, inArray.Length);
		StringBuilder builder = new StringBuilder();
		builder.Append(chunker.NextChunk());
		while (!chunker.EndReached)
		{
			builder.Append(lineBreak);
			builder.Append(chunker.NextChunk());
		}
		builder.Append(lineBreak);
		return builder.ToString();
	}
}

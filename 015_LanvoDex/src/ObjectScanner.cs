/*
 * Builds a map from object numbers to byte offsets by scanning the whole stream for text shaped
 * like "number generation obj". FindObjects walks the bytes with a two-byte window of previous and
 * current, and wraps each match in an at.aw tied to the crossTable given at construction. The
 * stream position is saved before the scan and restored after it, so callers keep their place.
 */
using System.Collections.Generic;
using System.IO;

internal class ObjectScanner
{
	private Stream stream;

	private at crossTable;

	public ObjectScanner(Stream stream, at crossTable)
	{
		this.stream = stream;
		this.crossTable = crossTable;
	}

	private bool IsWhiteSpace(int value)
	{
		char ch = (char)value;
		switch (ch)
		{
		case '\0':
		case '\t':
		case '\n':
		case '\f':
		case '\r':
		case ' ':
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Accepts the byte after "obj" only if it is whitespace, '&lt;' or '['. Words that merely
	/// begin with "obj" are therefore rejected.
	/// </summary>
	private bool IsObjectBodyStart(int value)
	{
		char ch = (char)value;
		switch (ch)
		{
		case '\0':
		case '\t':
		case '\n':
		case '\f':
		case '\r':
		case ' ':
		case '<':
		case '[':
			return true;
		default:
			return false;
		}
	}

	private bool IsDigit(int value)
	{
		char ch = (char)value;
		return ch >= '0' && ch <= '9';
	}

	private bool IsSpaceOrTab(int value)
	{
		char ch = (char)value;
		return ch == '\t' || ch == ' ';
	}

	internal Dictionary<long, at.aw> FindObjects()
	{
		long savedPosition = stream.Position;
		Dictionary<long, at.aw> result = new Dictionary<long, at.aw>();
		stream.Seek(0L, SeekOrigin.Begin);
		int previous = stream.ReadByte();
		int current = stream.ReadByte();
		string number = null;
		while (previous >= 0 && current >= 0)
		{
			long objectOffset = 0L;
			int objectNumber = 0;
			int generation = 0;
			long generationOffset = 0L;
			// A candidate starts only at a digit directly preceded by whitespace, so digits inside
			// names or inside other numbers are skipped.
			while (previous > 0 && current > 0 && !(IsWhiteSpace(previous) && IsDigit(current)))
			{
				previous = current;
				current = stream.ReadByte();
			}
			if (IsDigit(current))
			{
				objectOffset = stream.Position - 1L;
				number = ((char)current).ToString();
				previous = current;
				current = stream.ReadByte();
				while (IsDigit(current))
				{
					number += (char)current;
					previous = current;
					current = stream.ReadByte();
				}
				if (IsSpaceOrTab(current) && int.TryParse(number, out objectNumber))
				{
					previous = current;
					current = stream.ReadByte();
					while (IsSpaceOrTab(current))
					{
						previous = current;
						current = stream.ReadByte();
					}
					bool retry = true;
					while (retry)
					{
						retry = false;
						if (!IsDigit(current))
						{
							break;
						}
						generationOffset = stream.Position - 1L;
						number = ((char)current).ToString();
						previous = current;
						current = stream.ReadByte();
						while (IsDigit(current))
						{
							number += (char)current;
							previous = current;
							current = stream.ReadByte();
						}
						if (!IsSpaceOrTab(current) || !int.TryParse(number, out generation))
						{
							break;
						}
						previous = current;
						current = stream.ReadByte();
						while (IsSpaceOrTab(current))
						{
							previous = current;
							current = stream.ReadByte();
						}
						// For input "\n12 0 obj<<" the offset of '1' is stored under key 12. A
						// later object with the same number overwrites the earlier entry, and the
						// generation is parsed but not kept.
						if (current == 'o' && stream.ReadByte() == 'b' && stream.ReadByte() == 'j' && IsObjectBodyStart(stream.ReadByte()))
						{
							result[objectNumber] = new at.aw(at.ObjectType.Normal, objectOffset, null, crossTable);
						}
						else if (IsDigit(current))
						{
							objectOffset = generationOffset;
							objectNumber = generation;
							retry = true;
						}
					}
				}
			}
			previous = current;
			current = (ushort)stream.ReadByte();
		}
		stream.Seek(savedPosition, SeekOrigin.Begin);
		return result;
	}
}

/// <summary>
/// Holds a string stored as UTF-16 characters that end in a zero character, built either from a
/// given value or from a package item's stream.
/// </summary>
internal class UnicodeStringRecord : IBinaryRecord2
{
	private readonly string text;

	internal UnicodeStringRecord(string value)
	{
		text = value;
	}

	internal UnicodeStringRecord(IPackageItem item)
	{
		System.IO.MemoryStream memoryStream = item.aewr(WelriTec.BookmarkStart.b((string)null, 2));
		// When there is no stream, text stays null.
		if (memoryStream != null)
		{
			System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream, System.Text.Encoding.Unicode);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			while (StringHelper.nnn(binaryReader, 2))
			{
				char c = binaryReader.ReadChar();
				if (c == 0)
				{
					break;
				}
				sb.Append(c);
			}
			text = sb.ToString();
		}
	}

	void IBinaryRecord2.__n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
	{
		if (StringHelper.nns(text))
		{
			for (int index = 0; index < text.Length; index++)
			{
				char c = text[index];
				writer.Write((ushort)c);
			}
		}
		// This writes an int, so the terminator is four zero bytes; the reader stops at the first
		// two-byte zero.
		writer.Write(0);
	}

	string IBinaryRecord2.__n5feceb66ffc86f38d952786c()
	{
		return WelriTec.BookmarkStart.b((string)null, 13);
	}

	internal string Text()
	{
		return text;
	}
}

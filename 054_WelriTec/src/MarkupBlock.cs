/// <summary>
/// Holds one markup record of a binary document: its type, position, flags, child records and
/// optional text. The reading constructor parses a version field, flags, position, type, child
/// count and text length, then the children, then the text. Save writes the same layout with its
/// own version value, so a block read in can be written back in the shape the reader expects.
/// </summary>
internal class MarkupBlock
{
	private const int RecordVersion = 12;

	private readonly WelriTec.Documents.Converters.BinaryDoc.Markup.Sdtt type;

	private readonly int left;

	private readonly int top;

	private readonly System.Collections.ArrayList children = new System.Collections.ArrayList();

	private readonly string text;

	private readonly int flags;

	internal MarkupBlock(WelriTec.Documents.Converters.BinaryDoc.Markup.Sdtt blockType, int blockLeft, int blockTop, string blockText)
	{
		type = blockType;
		left = blockLeft;
		top = blockTop;
		text = blockText;
	}

	internal MarkupBlock(System.IO.BinaryReader reader)
	{
		// The leading version field is read and discarded; Save writes RecordVersion in its place.
		reader.ReadInt16();
		flags = reader.ReadInt32();
		left = reader.ReadInt32();
		top = reader.ReadInt32();
		type = (WelriTec.Documents.Converters.BinaryDoc.Markup.Sdtt)reader.ReadInt32();
		int childCount = reader.ReadInt32();
		// The text length comes before the children, while the text itself follows them.
		int textLength = reader.ReadInt32();
		for (int i = 0; i < childCount; i++)
		{
			children.Add(new MarkupChild(reader));
		}
		// A zero or negative length leaves text null, and Text() then returns an empty string.
		if (textLength <= 0)
		{
			return;
		}
		text = BinaryStreamHelper.ReadString(reader, textLength);
	}

	internal void Save(System.IO.BinaryWriter writer, int blockFlags)
	{
		writer.Write((short)RecordVersion);
		// The flags written come from the caller, not from the flags field, so they round-trip
		// only if the caller passes Flags().
		writer.Write(blockFlags);
		writer.Write(left);
		writer.Write(top);
		writer.Write((int)Type());
		writer.Write(children.Count);
		// The length is written as two bytes per character plus 2, so "abc" gives 8; no text gives
		// 0.
		writer.Write((StringChecks.HasText(text) ? (text.Length * 2 + 2) : 0));
		// Children are written in list order, the order the reader adds them back.
		System.Collections.IEnumerator enumerator = children.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				((MarkupChild)enumerator.Current).Save(writer);
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		if (StringChecks.HasText(text))
		{
			BinaryStreamHelper.WriteString(text, writer);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Documents.Converters.BinaryDoc.Markup.Sdtt Type()
	{
		return type;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Left()
	{
		return left;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Top()
	{
		return top;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Text()
	{
		if (!StringChecks.HasText(text))
		{
			return "";
		}
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList Children()
	{
		return children;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Flags()
	{
		return flags;
	}
}

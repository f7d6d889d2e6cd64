/*
 * Holds one record (a kind, a start and end position, optional text and a list of MarkupItem
 * entries) and moves it to and from a binary stream. Write and the BinaryReader constructor share
 * one field order, so neither can change alone.
 */
using System.Collections;
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.Markup;

internal class SdtRecord
{
	private const int RecordMarker = 12;

	private readonly Sdtt kind;

	private readonly int start;

	private readonly int end;

	private readonly string text;

	private readonly int id;

	private readonly ArrayList items = new ArrayList();

	internal Sdtt Kind
	{
		get
		{
			return kind;
		}
	}

	internal int Start
	{
		get
		{
			return start;
		}
	}

	internal int End
	{
		get
		{
			return end;
		}
	}

	internal string Text
	{
		get
		{
			if (!StringUtil.ᜋ(text))
			{
				return "";
			}
			return text;
		}
	}

	internal ArrayList Items
	{
		get
		{
			return items;
		}
	}

	internal int Id
	{
		get
		{
			return id;
		}
	}

	/// <summary>
	/// Layout: short marker 12, then int id, start, end, kind, item count and text length, then the
	/// items, then the text; recordId is written where the id goes.
	/// </summary>
	internal void Write(BinaryWriter writer, int recordId)
	{
		writer.Write((short)RecordMarker);
		writer.Write(recordId);
		writer.Write(start);
		writer.Write(end);
		writer.Write((int)Kind);
		writer.Write(items.Count);
		// The length counts bytes, two per char plus two, e.g. "abc" gives 8; zero means no text
		// follows.
		int textLength = StringUtil.ᜋ(text) ? text.Length * 2 + 2 : 0;
		writer.Write(textLength);
		foreach (MarkupItem item in items)
		{
			item.ᜀ(writer);
		}
		if (StringUtil.ᜋ(text))
		{
			TextCodec.ᜂ(text, writer);
		}
	}

	internal SdtRecord(Sdtt kind, int start, int end, string text)
	{
		this.kind = kind;
		this.start = start;
		this.end = end;
		this.text = text;
	}

	internal SdtRecord(BinaryReader reader)
	{
		// The marker is read and discarded, not checked.
		reader.ReadInt16();
		// Only this constructor sets id; the other leaves it 0.
		id = reader.ReadInt32();
		start = reader.ReadInt32();
		end = reader.ReadInt32();
		kind = (Sdtt)reader.ReadInt32();
		int itemCount = reader.ReadInt32();
		int textLength = reader.ReadInt32();
		for (int i = 0; i < itemCount; i++)
		{
			items.Add(new MarkupItem(reader));
		}
		if (textLength > 0)
		{
			text = TextCodec.ᜃ(reader, textLength);
		}
	}
}

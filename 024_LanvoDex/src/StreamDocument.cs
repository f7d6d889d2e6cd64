/*
 * Lists the fonts of a collection as FontSource objects. GetItems either uses a supplied reader
 * already past the tag, or opens its own reader on the source and checks a 4-byte tag first.
 * ReadCollection then skips a Fixed value, reads the count and builds one font per 32-bit offset,
 * so a zero count yields an empty array.
 */
using System;
using System.Collections;

// The font-collection reader (GetItems: the fonts of a TrueType collection); the provider interface its callers named IProvider is held
// by no file (the built IProvider is the element-template parent, another sense), so callers hold it as StreamDocument.
internal class StreamDocument
{
	private const string CollectionTag = "ttcf";

	private StreamSource source;

	private BigEndianReader reader;

	public StreamDocument(StreamSource streamSource)
	{
		source = streamSource;
	}

	public StreamDocument(StreamSource streamSource, BigEndianReader dataReader)
	{
		source = streamSource;
		reader = dataReader;
	}

	public FontSource[] GetItems()
	{
		int key = 1;
		ArrayList arrayList = new ArrayList();
		try
		{
			// A supplied reader skips the tag check and is not disposed here, so its caller owns
			// it.
			if (reader != null)
			{
				ReadCollection(arrayList, reader);
			}
			else
			{
				using (BigEndianReader fontReader = new BigEndianReader(source))
				{
					string text = fontReader.ReadEncodedString(4, LanvoDex.Actions.PdfNamedAction.b("", key));
					if (string.Compare(text, LanvoDex.Actions.PdfNamedAction.b("", key), ignoreCase: true) != 0)
					{
						throw new FontLoadException(LanvoDex.Actions.PdfNamedAction.b("", key));
					}
					ReadCollection(arrayList, fontReader);
				}
			}
			return (FontSource[])arrayList.ToArray(typeof(FontSource));
		}
		catch (CmapException)
		{
			// Rethrown as is; every other failure, including the tag-mismatch FontLoadException
			// above, is wrapped in a new FontLoadException.
			throw;
		}
		catch (Exception innerException)
		{
			throw new FontLoadException(LanvoDex.Actions.PdfNamedAction.b("", key), innerException);
		}
	}

	private void ReadCollection(ArrayList fonts, BigEndianReader dataReader)
	{
		dataReader.ReadFixed();
		uint count = dataReader.ReadUInt32();
		int index = 0;
		while (true)
		{
			if ((uint)index >= count)
			{
				break;
			}
			uint offset = dataReader.ReadUInt32();
			// Each entry keeps its index and offset, and the provisional FontSource is replaced by
			// one built from the resulting OpenTypeFace's Pen and Outline.
			SourceFile entry = new PrioritizedFileEntry(index, SharedRegistry.Context().Name, source, offset);
			FontSource font = new FontSource(SharedRegistry.Context(), entry);
			OpenTypeFace header = (OpenTypeFace)XpselneTraHost.ᜀ().ᜃ().ᜀ(font);
			font = new FontSource(header.Pen(), header.Outline(), SharedRegistry.Context(), entry);
			fonts.Add(font);
			index++;
		}
	}
}

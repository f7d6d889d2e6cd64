/*
 * Reads the entries of a collection resource into an array. With no supplied reader, it opens its
 * own reader over the data and checks a four-character leading tag first. A supplied reader is
 * used as it stands, with no tag check. Each entry is read from a 32-bit offset and parsed, then
 * stored as a new entry. Any failure other than ReadAbortException is wrapped in ParsingException.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

class CollectionTable : TableBase
{
	private const string HEADER_TAG = "ttcf";
	private ByteStream _fontData;
	private BinaryTableReader _tableReader;

	public CollectionTable(ByteStream data)
	{
		this._fontData = data;
	}

	public CollectionTable(ByteStream stream, BinaryTableReader tableReader)
	{
		this._fontData = stream;
		this._tableReader = tableReader;
	}

	/// <summary>
	/// Reads the entries of the collection.
	/// </summary>
	/// <returns>The entries that were read.</returns>
	public ResourceEntry[] ReadEntries()
	{
		ResourceEntry[] entries;
		ArrayList tables = new ArrayList();
		try
		{
			if (_tableReader == null)
			{
				// Only a reader created here is disposed; a reader passed to the constructor is
				// left open.
				using (BinaryTableReader reader = new BinaryTableReader(_fontData))
				{
					string tag = reader.ReadString(4, PdfNamedAction.b("", 6));
					// The comparison ignores case.
					if (string.Compare(tag, PdfNamedAction.b("", 6), true) != 0)
					{
						throw new ParsingException(PdfNamedAction.b("", 6));
					}
					ReadEntries(tables, reader);
				}
			}
			else
			{
				ReadEntries(tables, _tableReader);
			}
			entries = (ResourceEntry[])tables.ToArray(typeof(ResourceEntry));
		}
		catch (ReadAbortException)
		{
			// ReadAbortException is rethrown unchanged so it is not wrapped below.
			throw;
		}
		catch (Exception e)
		{
			throw new ParsingException(PdfNamedAction.b("", 6), e);
		}
		return entries;
	}

	private void ReadEntries(ArrayList tables, BinaryTableReader reader)
	{
		// The fixed value is read only to advance past it.
		reader.ReadFixed();
		uint numEntries = reader.ReadUInt32();

		for (int i = 0; i < numEntries; i++)
		{
			uint offset = reader.ReadUInt32();
			// Each descriptor uses the loop index and its offset into the same _fontData.
			FileResource resource = new IndexedItemDescriptor(i, ObjectRegistry.Instance.Root, _fontData, offset);
			ResourceEntry entry = new ResourceEntry((ColorFormat)ObjectRegistry.Instance, resource);
			EntryParser parser = new EntryParser();
			ShapeEntry shape = (ShapeEntry)(object)parser.Parse(entry);
			// The first entry only feeds the parser and is replaced by one built from the parsed
			// parts.
			entry = new ResourceEntry(shape.GetFirst(), shape.GetSecond(), (ColorFormat)ObjectRegistry.Instance, resource);
			tables.Add(entry);
		}
	}
}

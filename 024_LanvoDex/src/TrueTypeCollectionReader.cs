/*
 * Reads the list of fonts in a font collection. ReadFonts either opens and disposes its own
 * TableDirectoryReader after checking its first four-byte tag, or uses the reader given to the
 * constructor without that check. In both cases ReadEntries reads a count, then that many offsets,
 * and builds one FontTableEntry per offset through TableTranslator. Any failure other than
 * ParserAbortException comes out as a FontFormatException.
 */
using System;

using System.Collections;

using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using LanvoDex.Actions;

internal class TrueTypeCollectionReader: FontTableReaderBase
{
	private const string CollectionTag="ttcf";
	
	private FontFileSource source;
	
	private TableDirectoryReader reader;
	
	public TrueTypeCollectionReader(FontFileSource fileSource)
	{
		source=fileSource;
	}
	
	public TrueTypeCollectionReader(FontFileSource fileSource, TableDirectoryReader directoryReader)
	{
		source=fileSource;
		reader=directoryReader;
	}
	
	public FontTableEntry[] ReadFonts()
	{
		FontTableEntry[] result;
		int key=6;
		System.Collections.ArrayList entries=new System.Collections.ArrayList();
		try
		{
			// Only a reader opened here gets the tag check and disposal; an injected reader is
			// left open.
			if (reader==null)
			{
				using (TableDirectoryReader directory=new TableDirectoryReader(source))
				{
					string tag=directory.ids(4, PdfNamedAction.b("",key));
					// The third argument true makes the comparison case-insensitive.
					if (string.Compare(tag, PdfNamedAction.b("",key), true)!=0)
					{
						throw new FontFormatException(PdfNamedAction.b("",key));
					}
					ReadEntries(entries, directory);
				}
			}
			else
			{
				ReadEntries(entries, reader);
			}
			result=(FontTableEntry[])entries.ToArray(typeof(FontTableEntry));
		}
		catch (ParserAbortException)
		{
			// ParserAbortException passes through unchanged. Every other exception, including the
			// FontFormatException thrown by the tag check, is wrapped in a new FontFormatException
			// with the original kept as the inner exception.
			throw;
		}
		catch (Exception ex)
		{
			throw new FontFormatException(PdfNamedAction.b("",key), ex);
		}
		return result;
	}

	private void ReadEntries(System.Collections.ArrayList entries, TableDirectoryReader directory)
	{
		directory.idy();
		uint count=directory.ieg();
		// Comparing int i with uint count widens both to long, so the loop ends correctly. A count
		// of zero yields an empty array.
		for (int i=0; i<count; i++)
		{
			uint offset=directory.ieg();
			TableRecordInfo record=new TableRecord(i, Defaults.noi().apjd(), source, offset);
			FontTableEntry entry=new FontTableEntry((KeyedItem)Defaults.noi(), record);
			TableTranslator translator=new TableTranslator();
			DecodedEntry decoded=(DecodedEntry)translator.__n5feceb66ffc86f38d952786c(entry);
			// The first entry serves only as input to the translator; the stored entry is rebuilt
			// from two values of the decoded result plus the same record.
			entry=new FontTableEntry(decoded.__n9400f1b21cb527d7fa3d3eab(), decoded.__nf5ca38f748a1d6eaf726b8a4(), (KeyedItem)Defaults.noi(), record);
			entries.Add(entry);
		}
	}
}

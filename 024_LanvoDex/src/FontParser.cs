/*
 * Reads a font's naming data from a stream into a FontSource. Parse stores the stream, then
 * ReadNameTable scans the table directory for the first table whose tag matches a fixed string and
 * collects full names (name ID 4) and PostScript names (name ID 6) per language ID. Errors are
 * wrapped in sprᢅ, except CmapException, which passes through, and end of stream under Tolerant
 * strictness, which returns result as it stands.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class FontParser : sprᾧ
{
	private StreamSource source;

	private FontSource result;

	public FontSource Parse(StreamSource streamSource)
	{
		int key = 12;
		try
		{
			source = streamSource;
			Initialize();
			ReadNameTable();
			return result;
		}
		catch (EndOfStreamException ex)
		{
			if (EncodingFactory.ᜀ().ᜂ() != EncodingFactory.ParsingStrictness.Tolerant)
			{
				throw new sprᢅ(PdfNamedAction.b("", key), ex);
			}
			return result;
		}
		catch (CmapException)
		{
			throw;
		}
		catch (Exception ex)
		{
			throw new sprᢅ(PdfNamedAction.b("", key), ex);
		}
	}

	private void Initialize()
	{
	}

	private void ReadNameTable()
	{
		int key = 13;
		FontDataReader reader = new FontDataReader(source);
		try
		{
			FontFile fontFile = FontFile.ᜀ();
			reader.ᜀ(source.ᜄ());
			// The header is one 32-bit value followed by four 16-bit values.
			fontFile.ᜀ(new RecordHeader(reader.ᜑ(), reader.ᜄ(), reader.ᜄ(), reader.ᜄ(), reader.ᜄ()));
			Hashtable fullNames = new Hashtable();
			Hashtable postScriptNames = new Hashtable();
			int tableIndex = 0;
			while (tableIndex < fontFile.ᜑ().ᜄ())
			{
				// Each directory record is a 4-byte tag and three 32-bit values; only the second,
				// the table offset, is used.
				string tag = reader.ᜀ(4);
				reader.ᜑ();
				uint tableOffset = reader.ᜑ();
				reader.ᜑ();
				if (tag.ToLower().Trim() == PdfNamedAction.b("", key))
				{
					reader.ᜀ((long)tableOffset);
					reader.ᜄ();
					ushort count = reader.ᜄ();
					ushort storageOffset = reader.ᜄ();
					for (int i = 0; i < count; i++)
					{
						ushort platformId = reader.ᜄ();
						ushort encodingId = reader.ᜄ();
						ushort languageId = reader.ᜄ();
						ushort nameId = reader.ᜄ();
						int nameLength = reader.ᜄ();
						int nameOffset = reader.ᜄ();
						if (nameId == 4)
						{
							string fullName = ReadName(reader, tableOffset, platformId, languageId, encodingId, storageOffset, nameOffset, nameLength);
							// Only the first non-empty name per language ID is kept, so later
							// duplicates are ignored.
							if (fullName != string.Empty && !fullNames.ContainsKey(languageId))
							{
								fullNames.Add(languageId, fullName);
							}
						}
						else if (nameId == 6)
						{
							string postScriptName = ReadName(reader, tableOffset, platformId, languageId, encodingId, storageOffset, nameOffset, nameLength);
							if (postScriptName != string.Empty && !postScriptNames.ContainsKey(languageId))
							{
								postScriptNames.Add(languageId, postScriptName);
							}
						}
					}
					// Only the first matching table is read; if none matches, both caches stay
					// empty.
					break;
				}
				tableIndex++;
			}
			CacheOwner fullNameCache = new CacheOwner();
			CacheOwner postScriptNameCache = new CacheOwner();
			foreach (ushort language in fullNames.Keys)
			{
				fullNameCache.ᜀ((string)fullNames[language], (CacheOwner.LanguageID)language);
			}
			foreach (ushort language in postScriptNames.Keys)
			{
				postScriptNameCache.ᜀ((string)postScriptNames[language], (CacheOwner.LanguageID)language);
			}
			result = new FontSource(fullNameCache, postScriptNameCache, (NamedItem)Context2.ᜁ(), new SourceFile(source));
		}
		finally
		{
			if (reader != null)
			{
				((IDisposable)reader).Dispose();
			}
		}
	}

	private string ReadName(FontDataReader reader, uint tableOffset, ushort platformId, ushort languageId, ushort encodingId, ushort storageOffset, int offset, int length)
	{
		int key = 10;
		string text = string.Empty;
		// Records from any other platform yield an empty string, which the caller discards.
		if (platformId != EncodingFactory.ᜀ().ᜁ())
		{
			return text;
		}
		long position = reader.ᜊ();
		string encodingName = PdfNamedAction.b("", key);
		switch (platformId)
		{
		case 0:
			encodingName = PdfNamedAction.b("", key);
			break;
		case 2:
			switch (encodingId)
			{
			case 0:
				encodingName = PdfNamedAction.b("", key);
				break;
			case 1:
				encodingName = PdfNamedAction.b("", key);
				break;
			case 2:
				encodingName = PdfNamedAction.b("", key);
				break;
			}
			break;
		case 3:
			encodingName = PdfNamedAction.b("", key);
			break;
		}
		// String data starts at the table offset plus storageOffset; a table at 1000 with storage
		// offset 78 and record offset 20 is read from 1098.
		reader.ᜀ(tableOffset + storageOffset + offset);
		text = reader.ᜀ(length, encodingName, true);
		// Restoring the saved position lets the record loop continue with the next 12-byte record.
		reader.ᜀ(position);
		return text;
	}
}

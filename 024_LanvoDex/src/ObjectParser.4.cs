/*
 * Reads a font's table directory at the stream's current offset and finds the first table whose
 * tag matches a decoded key. From that table it collects the strings with name ID 4 and 6 per
 * language into two TextBuilders, which form the FontNameInfo that Parse returns. Parse wraps
 * failures in MalformedObjectException and rethrows ReadAbortException unchanged. In tolerant mode
 * an early end of stream just returns whatever result was already set.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class ObjectParser : ParserBase
{
	#region Variables

	private ByteStream stream;
	private FontNameInfo result;
	#endregion

	#region Constructors

	public ObjectParser() : base()
	{

	}

	#endregion

	#region Methods

	public FontNameInfo Parse(ByteStream A_0)
	{
		int key = 4;
		try
		{
			this.stream = A_0;
			ReadNameTable();
		}
		catch (EndOfStreamException ex)
		{
			// When this is swallowed, result may still be null or hold the value from an earlier
			// call, because the field persists.
			if (ParsingOptions.Instance().GetStrictness() != ParsingOptions.ParsingStrictness.Tolerant)
			{
				throw new MalformedObjectException(PdfNamedAction.DecodeString("", key), ex);
			}
		}
		catch (ReadAbortException)
		{
			throw;
		}
		catch (Exception ex)
		{
			throw new MalformedObjectException(PdfNamedAction.DecodeString("", key), ex);
		}
		return this.result;
	}

	private void ReadNameTable()
	{
		BinaryTableReader reader = new BinaryTableReader(this.stream);
		try
		{
			XRefBuilder builder = XRefBuilder.Create();
			reader.Seek(this.stream.GetOffset());
			// The header is one 32-bit value and four 16-bit values. Its table count bounds the
			// directory loop.
			builder.SetHeader(new FontDirectoryHeader(reader.ReadUInt32(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16()));

			Hashtable fullNames = new Hashtable();
			Hashtable postScriptNames = new Hashtable();

			for (int tableIndex = 0; tableIndex < builder.GetHeader().GetTableCount(); tableIndex++)
			{
				// Each directory record is a 4-byte tag followed by three 32-bit values. Only the
				// offset is kept.
				string tag = reader.ReadString(4);
				reader.ReadUInt32();
				uint tableOffset = reader.ReadUInt32();
				reader.ReadUInt32();

				if (tag.ToLower().Trim() != PdfNamedAction.DecodeString("", 1))
				{
					continue;
				}

				reader.Seek((long)tableOffset);
				reader.ReadUInt16();
				ushort recordCount = reader.ReadUInt16();
				ushort storageOffset = reader.ReadUInt16();

				for (int recordIndex = 0; recordIndex < recordCount; recordIndex++)
				{
					ushort platformId = reader.ReadUInt16();
					ushort encodingId = reader.ReadUInt16();
					ushort languageId = reader.ReadUInt16();
					ushort nameId = reader.ReadUInt16();
					int length = reader.ReadUInt16();
					int offset = reader.ReadUInt16();

					// For each language the first non-empty string wins, and later duplicates are
					// dropped.
					if (nameId == 4)
					{
						string fullName = ReadNameString(reader, tableOffset, platformId, languageId, encodingId, storageOffset, offset, length);
						if (fullName != string.Empty && !fullNames.ContainsKey(languageId))
						{
							fullNames.Add(languageId, fullName);
						}
					}
					else if (nameId == 6)
					{
						string postScriptName = ReadNameString(reader, tableOffset, platformId, languageId, encodingId, storageOffset, offset, length);
						if (postScriptName != string.Empty && !postScriptNames.ContainsKey(languageId))
						{
							postScriptNames.Add(languageId, postScriptName);
						}
					}
				}
				// Only the first matching table is processed.
				break;
			}

			TextBuilder fullNameBuilder = new TextBuilder();
			TextBuilder postScriptNameBuilder = new TextBuilder();

			foreach (ushort languageId in fullNames.Keys)
			{
				fullNameBuilder.Add((string)fullNames[languageId], (TextBuilder.LanguageID)(int)languageId);
			}

			foreach (ushort languageId in postScriptNames.Keys)
			{
				postScriptNameBuilder.Add((string)postScriptNames[languageId], (TextBuilder.LanguageID)(int)languageId);
			}

			this.result = new FontNameInfo(fullNameBuilder, postScriptNameBuilder, (ColorFormat)ObjectRegistry.GetDefault(), new FileResource(this.stream));
		}
		finally
		{
			if ( reader != null ) 
			{
				((IDisposable)reader).Dispose();
			}
		}
	}

	private string ReadNameString(BinaryTableReader reader, uint tableOffset, ushort platformId, ushort languageId, ushort encodingId, ushort storageOffset, int offset, int length)
	{
		int key = 15;
		string text = string.Empty;

		// Records from any other platform than the configured one yield an empty string, which the
		// caller skips.
		if (platformId != ParsingOptions.Instance().GetPlatformId())
		{
			return text;
		}

		// The position is saved and restored because strings sit at
		// tableOffset+storageOffset+offset (for example 1000+54+20 = 1074), while the caller reads
		// records one after another.
		long position = reader.GetPosition();
		string encodingName = PdfNamedAction.DecodeString("", key);

		// The encoding name depends on the platform, and for platform 2 also on the encoding ID.
		// IDs that match nothing keep the initial value.
		if (platformId == 0)
		{
			encodingName = PdfNamedAction.DecodeString("", key);
		}
		else if (platformId == 3)
		{
			encodingName = PdfNamedAction.DecodeString("", key);
		}
		else if (platformId == 2)
		{
			if (encodingId == 0)
			{
				encodingName = PdfNamedAction.DecodeString("", key);
			}
			else if (encodingId == 1)
			{
				encodingName = PdfNamedAction.DecodeString("", key);
			}
			else if (encodingId == 2)
			{
				encodingName = PdfNamedAction.DecodeString("", key);
			}
		}

		reader.Seek(tableOffset + storageOffset + offset);
		text = reader.ReadString(length, encodingName, true);
		reader.Seek(position);

		return text;
	}

	#endregion
}

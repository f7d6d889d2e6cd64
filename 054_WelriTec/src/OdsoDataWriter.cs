/*
 * Writes mail-merge settings into a binary stream as two sections: a fixed header, then an ODSO
 * property block. WriteMailMergeData is the entry point. It stores its arguments in fields that
 * every helper reads, and it records each section's start offset and byte length in fileInfo.
 * Properties are written as an id, a length and then the data. Each list reserves a size slot,
 * writes its items, and then seeks back to patch in the byte count. The stream must therefore
 * allow its Position to be both read and set.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.BinaryDoc;

internal class OdsoDataWriter
{
	private const int DataSourceCategory = 3;

	private const int NoFieldIndex = 65523;

	private const int MaxStringLength = 255;

	/// <summary>
	/// These four fields hold the arguments of the current WriteMailMergeData call for use by the
	/// helpers below.
	/// </summary>
	private sprᴍ settings;

	private sprᷤ fileInfo;

	private FieldMapper fieldMapper;

	private BinaryWriter writer;

	/// <summary>
	/// Writes nothing, and leaves fileInfo untouched, when mailMergeSettings.ᜉ() returns true.
	/// </summary>
	internal void WriteMailMergeData(sprᴍ mailMergeSettings, sprᷤ targetFileInfo, FieldMapper mapper, BinaryWriter output)
	{
		if (mailMergeSettings.ᜉ())
		{
			return;
		}
		settings = mailMergeSettings;
		fileInfo = targetFileInfo;
		fieldMapper = mapper;
		writer = output;
		// The offset is captured before any header bytes are written, so it marks where the header
		// starts.
		fileInfo.ᝅ.jkl.leg = (int)writer.BaseStream.Position;
		fileInfo.ᝅ.jkl.ᜁ = WriteHeader(true);
		WriteOdsoBlock();
	}

	/// <summary>
	/// Writes the header and returns its length in bytes, measured from the stream position on
	/// entry.
	/// </summary>
	private int WriteHeader(bool extended)
	{
		int startPosition = (int)writer.BaseStream.Position;
		bool hasDataSource = StringHelper.ᜋ(settings.ᜎ());
		bool hasHeaderSource = StringHelper.ᜋ(settings.ehd());
		// Bit layout: bit 0 is always set, bit 1 marks a data source and bit 2 a header source,
		// bits 3–6 hold the low four bits of ehg, bit 10 is set when ᜈ is false, and ᜌ occupies
		// bits 13 and up. Bits above 15 are lost in the short cast. For example, with a data
		// source only, ehg 2, ᜈ true and ᜌ 0, the value is 1|2|16 = 19.
		int flags = 0;
		flags |= 1;
		flags |= (hasDataSource ? 2 : 0);
		flags |= (hasHeaderSource ? 4 : 0);
		flags |= (((int)settings.ehg() & 0xF) << 3);
		flags |= ((!settings.ᜈ()) ? 1024 : 0);
		flags |= ((int)settings.ᜌ() << 13);
		writer.Write((short)flags);
		writer.Write((byte)(hasHeaderSource ? 1 : 0));
		writer.Write((byte)0);
		writer.Write(settings.ᜅ());
		// Both source entries are always written. Without a source, they keep type None or
		// TextFile and field index 65523.
		OdsoRecipientEntry dataSourceEntry = new OdsoRecipientEntry();
		dataSourceEntry.ktc = MailMergeDataType.None;
		dataSourceEntry.ᜇ = 65523;
		OdsoRecipientEntry dataSource = dataSourceEntry;
		if (hasDataSource)
		{
			dataSource.ktc = settings.ᜑ();
			// The field index comes from the mapper for category 3 and the source string.
			dataSource.ᜇ = fieldMapper.ᜀ(3, settings.ᜎ());
			dataSource.ᜁ = settings.ehe();
			// Only an entry whose type is None receives the two extra values.
			if (dataSource.ktc == MailMergeDataType.None)
			{
				dataSource.ᜅ = settings.ᜀ();
				dataSource.ᜆ = settings.ᜄ();
			}
		}
		dataSource.ᜀ(writer);
		OdsoRecipientEntry headerSourceEntry = new OdsoRecipientEntry();
		headerSourceEntry.ktc = MailMergeDataType.TextFile;
		headerSourceEntry.ᜇ = 65523;
		OdsoRecipientEntry headerSource = headerSourceEntry;
		if (hasHeaderSource)
		{
			headerSource.ktc = settings.ᜑ();
			headerSource.ᜇ = fieldMapper.ᜀ(3, settings.ehd());
			headerSource.ᜁ = settings.ehe();
			if (headerSource.ktc == MailMergeDataType.None)
			{
				headerSource.ᜅ = settings.ᜏ();
				headerSource.ᜆ = settings.ᜇ();
			}
		}
		headerSource.ᜀ(writer);
		// Bit 0 holds ᜃ, bits from 1 hold ᜂ minus one, and bit 7 is set when ᜍ is false. For
		// example, ᜃ true, ᜂ 3 and ᜍ true give 1|(2<<1) = 5.
		int options = 0;
		options |= (settings.ᜃ() ? 1 : 0);
		options |= ((int)(settings.ᜂ() - 1) << 1);
		options |= ((!settings.ᜍ()) ? 128 : 0);
		writer.Write((short)options);
		writer.Write((short)18080);
		// An accepted string is cut to 255 characters and written after a short count. Otherwise a
		// lone zero count is written.
		if (StringHelper.ᜋ(settings.ᜐ()))
		{
			string text = Truncate(settings.ᜐ());
			writer.Write((short)sprᢅ.ᜁ(text));
			sprᢅ.ᜂ(text, writer);
		}
		else
		{
			writer.Write((short)0);
		}
		// The four strings are written in a fixed order, with the second always empty. The
		// extended form adds a fifth empty string and is followed by ehg written as an int.
		StringCollection stringCollection = new StringCollection();
		stringCollection.Add(settings.ᜊ());
		stringCollection.Add("");
		stringCollection.Add(settings.ehf());
		stringCollection.Add(settings.ᜁ());
		if (extended)
		{
			stringCollection.Add("");
		}
		ol.ᜀ(writer, stringCollection);
		if (extended)
		{
			writer.Write((int)settings.ehg());
		}
		return (int)writer.BaseStream.Position - startPosition;
	}

	/// <summary>
	/// Writes up to six fixed properties (ids 0, 1, 2, 16, 17 and 18), then the optional recipient
	/// and field-map lists. It then stores the block's start offset and byte length in fileInfo.
	/// </summary>
	private void WriteOdsoBlock()
	{
		fileInfo.ᝅ.jkm.leg = (int)writer.BaseStream.Position;
		sprᨵ odso = settings.ehh();
		WriteProperty(0, odso.ᜅ());
		WriteProperty(1, odso.ᜆ());
		WriteProperty(2, odso.ᜁ());
		WriteProperty(16, (int)odso.ᜄ());
		WriteProperty(17, (short)odso.ᜃ());
		WriteProperty(18, odso.ᜇ() ? 1 : 0);
		WriteRecipients();
		WriteFieldMaps();
		fileInfo.ᝅ.jkm.ᜁ = (int)writer.BaseStream.Position - fileInfo.ᝅ.jkm.leg;
	}

	/// <summary>
	/// An empty list writes nothing. Otherwise this writes a property header with a 32-bit size
	/// slot, an array header with the count and a second 32-bit slot, and then each recipient.
	/// </summary>
	private void WriteRecipients()
	{
		OdsoRecipientDataCollection recipients = settings.ehh().ᜈ();
		if (recipients.Count == 0)
		{
			return;
		}
		int sizePosition = BeginLongProperty(OpenOfficePropertyId.RecipientInfo);
		int dataStart = (int)writer.BaseStream.Position;
		int countSizePosition = BeginLongArray(recipients.Count);
		int itemsStart = (int)writer.BaseStream.Position;
		foreach (OdsoRecipientData item in recipients)
		{
			WriteRecipient(item);
		}
		// The patches must run after the last item. The outer size covers the 16-byte array header
		// plus the items, while the inner size covers the items only. For example, two 14-byte
		// recipients give an outer size of 44 and an inner size of 28.
		PatchInt(sizePosition, dataStart);
		PatchInt(countSizePosition, itemsStart);
	}

	/// <summary>
	/// An active recipient omits property 1. Hash is written only when non-zero and UniqueTag only
	/// when non-null, while Column is always written.
	/// </summary>
	private void WriteRecipient(OdsoRecipientData recipient)
	{
		if (!recipient.Active)
		{
			WriteProperty(1, (byte)0);
		}
		WriteProperty(2, recipient.Column);
		if (recipient.Hash != 0)
		{
			WriteProperty(3, recipient.Hash);
		}
		if (recipient.UniqueTag != null)
		{
			WriteProperty(4, recipient.UniqueTag);
		}
		WriteEnd();
	}

	/// <summary>
	/// Follows the same layout as WriteRecipients, but the size slots are 16 bits and the property
	/// header has no -1 marker.
	/// </summary>
	private void WriteFieldMaps()
	{
		sprℒ fieldMaps = settings.ehh().ᜂ();
		if (fieldMaps.ᜀ() == 0)
		{
			return;
		}
		int sizePosition = BeginShortProperty(OpenOfficePropertyId.FieldMapInfo);
		int dataStart = (int)writer.BaseStream.Position;
		int countSizePosition = BeginShortArray(fieldMaps.ᜀ());
		int itemsStart = (int)writer.BaseStream.Position;
		foreach (sprថ item in fieldMaps)
		{
			WriteFieldMap(item);
		}
		PatchShort(sizePosition, dataStart);
		PatchShort(countSizePosition, itemsStart);
	}

	/// <summary>
	/// A map that is not of the Column type writes only the end marker, so it still takes up one
	/// array entry.
	/// </summary>
	private void WriteFieldMap(sprថ fieldMap)
	{
		OdsoFieldMappingType mappingType = fieldMap.ᜃ();
		if (mappingType == OdsoFieldMappingType.Column)
		{
			WriteProperty(1, 1);
			WriteProperty(2, fieldMap.ᜁ());
			WriteProperty(3, fieldMap.ᜆ());
			WriteProperty(4, fieldMap.ᜅ());
		}
		WriteEnd();
	}

	/// <summary>
	/// Writes the id and a -1 marker, then reserves a zero int. It returns that slot's offset for
	/// PatchInt.
	/// </summary>
	private int BeginLongProperty(OpenOfficePropertyId propertyId)
	{
		writer.Write((short)propertyId);
		writer.Write((short)(-1));
		int position = (int)writer.BaseStream.Position;
		writer.Write(0);
		return position;
	}

	private int BeginShortProperty(OpenOfficePropertyId propertyId)
	{
		writer.Write((short)propertyId);
		int position = (int)writer.BaseStream.Position;
		writer.Write((short)0);
		return position;
	}

	/// <summary>
	/// Writes the array header with the count, then reserves a 32-bit size slot and returns its
	/// offset.
	/// </summary>
	private int BeginLongArray(int count)
	{
		writer.Write((short)0);
		writer.Write((short)4);
		writer.Write(count);
		writer.Write((short)1);
		writer.Write((short)(-1));
		int position = (int)writer.BaseStream.Position;
		writer.Write(0);
		return position;
	}

	private int BeginShortArray(int count)
	{
		writer.Write((short)0);
		writer.Write((short)4);
		writer.Write(count);
		writer.Write((short)1);
		int position = (int)writer.BaseStream.Position;
		writer.Write((short)0);
		return position;
	}

	/// <summary>
	/// Stores the bytes written since dataStart at sizePosition, then restores the position so that
	/// writing continues at the end.
	/// </summary>
	private void PatchInt(int sizePosition, int dataStart)
	{
		int position = (int)writer.BaseStream.Position;
		int value = position - dataStart;
		writer.BaseStream.Position = sizePosition;
		writer.Write(value);
		writer.BaseStream.Position = position;
	}

	private void PatchShort(int sizePosition, int dataStart)
	{
		int position = (int)writer.BaseStream.Position;
		// Only the low 16 bits of the length are stored.
		short value = (short)(position - dataStart);
		writer.BaseStream.Position = sizePosition;
		writer.Write(value);
		writer.BaseStream.Position = position;
	}

	/// <summary>
	/// Nothing is written when StringHelper.ᜋ rejects the value. The length prefix is the UTF-16
	/// byte count, so 255 characters give 510 bytes.
	/// </summary>
	private void WriteProperty(int propertyId, string value)
	{
		if (StringHelper.ᜋ(value))
		{
			writer.Write((short)propertyId);
			value = Truncate(value);
			byte[] bytes = Encoding.Unicode.GetBytes(value);
			writer.Write((short)bytes.Length);
			writer.Write(bytes);
		}
	}

	private void WriteProperty(int propertyId, int value)
	{
		writer.Write((short)propertyId);
		writer.Write((short)4);
		writer.Write(value);
	}

	private void WriteProperty(int propertyId, short value)
	{
		writer.Write((short)propertyId);
		writer.Write((short)2);
		writer.Write(value);
	}

	private void WriteProperty(int propertyId, byte value)
	{
		writer.Write((short)propertyId);
		writer.Write((short)1);
		writer.Write(value);
	}

	private void WriteProperty(int propertyId, byte[] value)
	{
		writer.Write((short)propertyId);
		writer.Write((short)value.Length);
		writer.Write(value);
	}

	/// <summary>
	/// Two zero shorts mark the end of a record's properties.
	/// </summary>
	private void WriteEnd()
	{
		writer.Write((short)0);
		writer.Write((short)0);
	}

	/// <summary>
	/// Keeps the first 255 UTF-16 code units and returns shorter strings unchanged.
	/// </summary>
	private static string Truncate(string value)
	{
		if (value.Length > 255)
		{
			return value.Substring(0, 255);
		}
		return value;
	}
}

/*
 * Serializes mail merge settings into a binary stream as two blocks, and records each block's
 * start offset and byte length in fileInfo.StyleSheet.Slot18 and Slot19. WriteSettings stores its
 * arguments in fields, which every other method reads, so it must run first. It then writes the
 * merge data block and after it the property block. Properties are written as a short id, a short
 * byte length and the value. Variable-length sections first write a zero length and are patched
 * once their content is written.
 */
using System;
internal partial class OdsoSettingsWriter
{
	private const int TableIndexKind = 3;
	private const int NoTableIndex = 65523;
	private const int MaxStringLength = 255;
	private MailMergeTarget mailMerge;
	private FileInformationBlock fileInfo;
	private RecipientTable recipientTable;
	private System.IO.BinaryWriter writer;
	/// <summary>
	/// Returns before touching any field or the stream when target.mao() is true, so nothing is
	/// written and Slot18 and Slot19 stay unchanged.
	/// </summary>
	internal void WriteSettings(MailMergeTarget target, FileInformationBlock fileInformation, RecipientTable recipients, System.IO.BinaryWriter output)
	{
		if (target.mao())
		{
			return;
		}
		mailMerge = target;
		fileInfo = fileInformation;
		recipientTable = recipients;
		writer = output;
		fileInfo.StyleSheet.Slot18.mtt = (int)writer.BaseStream.Position;
		fileInfo.StyleSheet.Slot18.mtu = this.WriteMailMergeData(true);
		WriteOdsoProperties();
	}
	private int WriteMailMergeData(bool includeExtra)
	{
		int start = (int)writer.BaseStream.Position;
		bool hasDataSource = StringHelper.gnq(mailMerge.maw());
		bool hasHeaderSource = StringHelper.gnq(mailMerge.mbb());
		// Bit 0 is always set, bit 1 marks a data source, bit 2 a header source, bits 3-6 hold the
		// low four bits of mbg(), bit 10 is set when mba() is false and maz() starts at bit 13.
		// For example, a data source only, mbg() = 2, mba() true and maz() = 0 give 1|2|16 = 19.
		int flags = 0;
		flags |= 1;
		flags |= (hasDataSource ? 2 : 0);
		flags |= (hasHeaderSource ? 4 : 0);
		flags |= ((int)mailMerge.mbg() & 15) << 3;
		flags |= (!mailMerge.mba() ? 1024 : 0);
		flags |= (int)mailMerge.maz() << 13;
		// The short cast keeps 16 bits, so only bits 13-15 of the shifted maz() value reach the
		// stream.
		writer.Write((short)flags);
		writer.Write((byte)(hasHeaderSource ? 1 : 0));
		writer.Write((byte)0);
		writer.Write(mailMerge.mar());
		MergeFieldDescriptor dataDescriptor = new MergeFieldDescriptor();
		dataDescriptor.tgn = WelriTec.MailMergeDataType.None;
		dataDescriptor.tgu = 65523;
		if (hasDataSource)
		{
			dataDescriptor.tgn = mailMerge.may();
			// The table index comes from recipientTable.hxw for the source name. tgs and tgt are
			// only filled when the type is the enum's default value.
			dataDescriptor.tgu = recipientTable.hxw(3, mailMerge.maw());
			dataDescriptor.tgo = mailMerge.mbc();
			if (dataDescriptor.tgn == default(WelriTec.MailMergeDataType))
			{
				dataDescriptor.tgs = mailMerge.mas();
				dataDescriptor.tgt = mailMerge.max();
			}
		}
		dataDescriptor.tgv(writer);
		// Unlike the data descriptor, an absent header source is written with type TextFile rather
		// than None.
		MergeFieldDescriptor headerDescriptor = new MergeFieldDescriptor();
		headerDescriptor.tgn = WelriTec.MailMergeDataType.TextFile;
		headerDescriptor.tgu = 65523;
		if (hasHeaderSource)
		{
			headerDescriptor.tgn = mailMerge.may();
			headerDescriptor.tgu = recipientTable.hxw(3, mailMerge.mbb());
			headerDescriptor.tgo = mailMerge.mbc();
			if (headerDescriptor.tgn == default(WelriTec.MailMergeDataType))
			{
				headerDescriptor.tgs = mailMerge.mbj();
				headerDescriptor.tgt = mailMerge.mbk();
			}
		}
		headerDescriptor.tgv(writer);
		// Bit 0 holds mbd(), bit 1 upward holds mau() - 1 and bit 7 is set when mbe() is false.
		// For example, mbd() true, mau() = 2 and mbe() true give 1|2 = 3.
		short options = 0;
		options |= (short)(mailMerge.mbd() ? 1 : 0);
		options |= (short)(((int)mailMerge.mau() - 1) << 1);
		options |= (short)(!mailMerge.mbe() ? 128 : 0);
		writer.Write(options);
		writer.Write((short)18080);
		// A present string is cut to 255 characters and written with a short prefix from oqy; an
		// absent one writes a single zero short.
		if (StringHelper.gnq(mailMerge.mbi()))
		{
			string truncated = Truncate(mailMerge.mbi());
			writer.Write((short)BitFieldHelper.oqy(truncated));
			BitFieldHelper.oqx(truncated, writer);
		}
		else
		{
			writer.Write((short)0);
		}
		// Entry order is fixed, and the empty strings keep their slots. With includeExtra, a fifth
		// empty entry and a trailing int from mbg() are added. WriteSettings always passes true.
		System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
		names.Add(mailMerge.mav());
		names.Add("");
		names.Add(mailMerge.mbf());
		names.Add(mailMerge.mat());
		if (includeExtra)
		{
			names.Add("");
		}
		BinaryWriterHelper.aelf(writer, names);
		if (includeExtra)
		{
			writer.Write((int)mailMerge.mbg());
		}
		// This byte count becomes Slot18.mtu.
		return (int)writer.BaseStream.Position - start;
	}
	private void WriteOdsoProperties()
	{
		// Slot19's length is computed only after recipients and field mappings are written, so it
		// covers the whole block.
		fileInfo.StyleSheet.Slot19.mtt = (int)writer.BaseStream.Position;
		MailMergeSettings settings = mailMerge.mbh();
		// The string properties with ids 0-2 are omitted when gnq is false; ids 16-18 are always
		// written at a fixed size.
		this.WriteProperty(0, settings.kdd());
		this.WriteProperty(1, settings.kdb());
		this.WriteProperty(2, settings.kcz());
		this.WriteProperty(16, (int)settings.kdc());
		this.WriteProperty(17, (short)settings.kcx());
		this.WriteProperty(18, settings.kcy() ? 1 : 0);
		WriteRecipients();
		WriteFieldMappings();
		fileInfo.StyleSheet.Slot19.mtu = (int)writer.BaseStream.Position - fileInfo.StyleSheet.Slot19.mtt;
	}
	private void WriteRecipient(WelriTec.OdsoRecipientData recipient)
	{
		if (!recipient.Active)
		{
			this.WriteProperty(1, (byte)0);
		}
		this.WriteProperty(2, recipient.Column);
		if (recipient.Hash != 0)
		{
			this.WriteProperty(3, recipient.Hash);
		}
		if (recipient.UniqueTag != null)
		{
			this.WriteProperty(4, recipient.UniqueTag);
		}
		this.WriteEndMarker();
	}
	private void WriteFieldMappings()
	{
		// Writes nothing at all when the list is empty, not even the property header.
		FieldMappingList mappings = mailMerge.mbh().kda();
		if (mappings.acdn() == 0)
		{
			return;
		}
		int propertyLengthPosition = this.BeginProperty(WelriTec.Documents.Converters.BinaryDoc.OpenOfficePropertyId.FieldMapInfo);
		int propertyStart = (int)writer.BaseStream.Position;
		int listLengthPosition = this.BeginRecordList(mappings.acdn());
		int listStart = (int)writer.BaseStream.Position;
		// The enumerator is disposed in finally, as a foreach loop would do.
		System.Collections.IEnumerator enumerator = mappings.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				FieldMapping mapping = (FieldMapping)enumerator.Current;
				this.WriteFieldMapping(mapping);
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Both lengths count from just after their own placeholders. The property length therefore
		// includes the list header.
		PatchShortLength(propertyLengthPosition, propertyStart);
		PatchShortLength(listLengthPosition, listStart);
	}
	private void WriteFieldMapping(FieldMapping mapping)
	{
		// A mapping of any other type still writes an end marker, so the number of records matches
		// acdn().
		WelriTec.OdsoFieldMappingType mappingType = mapping.adgv();
		if (mappingType == WelriTec.OdsoFieldMappingType.Column)
		{
			// A literal 1 picks the int overload, which writes 4 bytes.
			this.WriteProperty(1, 1);
			this.WriteProperty(2, mapping.adgr());
			this.WriteProperty(3, mapping.adgu());
			this.WriteProperty(4, mapping.adgq());
		}
		this.WriteEndMarker();
	}
	private int BeginLongProperty(WelriTec.Documents.Converters.BinaryDoc.OpenOfficePropertyId propertyId)
	{
		writer.Write((short)(int)propertyId);
		writer.Write((short)(-1));
		int result = (int)writer.BaseStream.Position;
		writer.Write(0);
		return result;
	}
	private int BeginProperty(WelriTec.Documents.Converters.BinaryDoc.OpenOfficePropertyId propertyId)
	{
		// Returns the position of the 2-byte zero placeholder for PatchShortLength.
		writer.Write((short)(int)propertyId);
		int result = (int)writer.BaseStream.Position;
		writer.Write((short)0);
		return result;
	}
	private int BeginLongRecordList(int count)
	{
		writer.Write((short)0);
		writer.Write((short)4);
		writer.Write(count);
		writer.Write((short)1);
		writer.Write((short)(-1));
		int result = (int)writer.BaseStream.Position;
		writer.Write(0);
		return result;
	}
	private int BeginRecordList(int count)
	{
		// The list header is 0, 4, count and 1, followed by a short length placeholder.
		writer.Write((short)0);
		writer.Write((short)4);
		writer.Write(count);
		writer.Write((short)1);
		int result = (int)writer.BaseStream.Position;
		writer.Write((short)0);
		return result;
	}
	private void PatchIntLength(int lengthPosition, int start)
	{
		int num = (int)writer.BaseStream.Position;
		int value = num - start;
		writer.BaseStream.Position = lengthPosition;
		writer.Write(value);
		writer.BaseStream.Position = num;
	}
	private void PatchShortLength(int lengthPosition, int start)
	{
		// Seeks back to write the length, then restores the position so later writes continue at
		// the end. For example, a placeholder at 100, start 102 and position 150 write 48.
		int num = (int)writer.BaseStream.Position;
		short value = (short)(num - start);
		writer.BaseStream.Position = lengthPosition;
		writer.Write(value);
		writer.BaseStream.Position = num;
	}
	private void WriteProperty(int id, string value)
	{
		if (!StringHelper.gnq(value))
		{
			return;
		}
		writer.Write((short)id);
		value = Truncate(value);
		// The length counts UTF-16 bytes, so a 255-character value writes 510 bytes.
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
		writer.Write((short)bytes.Length);
		writer.Write(bytes);
	}
	private void WriteProperty(int id, int value)
	{
		writer.Write((short)id);
		writer.Write((short)4);
		writer.Write(value);
	}
	private void WriteProperty(int id, short value)
	{
		writer.Write((short)id);
		writer.Write((short)2);
		writer.Write(value);
	}
	private void WriteProperty(int id, byte value)
	{
		writer.Write((short)id);
		writer.Write((short)1);
		writer.Write(value);
	}
	private void WriteProperty(int id, byte[] value)
	{
		writer.Write((short)id);
		writer.Write((short)value.Length);
		writer.Write(value);
	}
	private void WriteEndMarker()
	{
		// An id of 0 with a length of 0 closes a record.
		writer.Write((short)0);
		writer.Write((short)0);
	}
	private static string Truncate(string value)
	{
		if (value.Length <= 255)
		{
			return value;
		}
		return value.Substring(0, 255);
	}
}

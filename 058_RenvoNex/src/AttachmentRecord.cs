/*
 * Holds one attachment's decoded content bytes and a table of its properties, built either from a
 * TnefEncoder's entries or from a PackWriter's values. The string accessors prefer the Unicode
 * property, fall back to the ANSI one decoded as ASCII, and return an empty string when neither
 * exists. The enum accessors return a default value when their property is absent. Display-name
 * values are decoded by ByteUtil while the record is being built, so later reads see
 * already-decoded bytes.
 */
using System;
using System.Text;
using RenvoNex.Outlook;

internal sealed class AttachmentRecord
{
	/// <summary>
	/// Content bytes decoded with the node id; null for a record made with the parameterless
	/// constructor, in which case DataBase64 gives an empty string.
	/// </summary>
	private readonly byte[] data;

	private readonly NodeId nodeId;

	private readonly PropertyTable properties = new PropertyTable();

	public OutlookImportance Importance()
	{
		if (properties.ContainsKey(Constants.Importance))
		{
			// The stored integer is cast straight to the enum, with no range check.
			return (OutlookImportance)properties.EntryByKey(Constants.Importance).ReadInt32();
		}
		return OutlookImportance.Normal;
	}

	public string Subject()
	{
		if (Properties().ContainsKey(Constants.SubjectUnicode))
		{
			return Encoding.Unicode.GetString(Properties().EntryByKey(Constants.SubjectUnicode).Bytes());
		}
		if (Properties().ContainsKey(Constants.SubjectAnsi))
		{
			return Encoding.ASCII.GetString(Properties().EntryByKey(Constants.SubjectAnsi).Bytes());
		}
		return string.Empty;
	}

	public OutlookSensitivity Sensitivity()
	{
		if (properties.ContainsKey(Constants.Sensitivity))
		{
			return (OutlookSensitivity)properties.EntryByKey(Constants.Sensitivity).ReadInt32();
		}
		return OutlookSensitivity.None;
	}

	public byte[] Data()
	{
		return data;
	}

	public string DataBase64()
	{
		if (data != null)
		{
			return Convert.ToBase64String(data);
		}
		return string.Empty;
	}

	public string DisplayName()
	{
		if (Properties().ContainsKey(Constants.DisplayNameUnicode))
		{
			return Encoding.Unicode.GetString(Properties().EntryByKey(Constants.DisplayNameUnicode).Bytes());
		}
		if (Properties().ContainsKey(Constants.DisplayNameAnsi))
		{
			return Encoding.ASCII.GetString(Properties().EntryByKey(Constants.DisplayNameAnsi).Bytes());
		}
		return string.Empty;
	}

	public string MimeTag()
	{
		if (Properties().ContainsKey(Constants.MimeTagUnicode))
		{
			return Encoding.Unicode.GetString(Properties().EntryByKey(Constants.MimeTagUnicode).Bytes());
		}
		if (Properties().ContainsKey(Constants.MimeTagAnsi))
		{
			return Encoding.ASCII.GetString(Properties().EntryByKey(Constants.MimeTagAnsi).Bytes());
		}
		return string.Empty;
	}

	public string FileNameText()
	{
		if (Properties().ContainsKey(Constants.FileNameUnicode))
		{
			return Encoding.Unicode.GetString(Properties().EntryByKey(Constants.FileNameUnicode).Bytes());
		}
		if (Properties().ContainsKey(Constants.FileNameAnsi))
		{
			return Encoding.ASCII.GetString(Properties().EntryByKey(Constants.FileNameAnsi).Bytes());
		}
		return string.Empty;
	}

	public string LongFileName()
	{
		if (Properties().ContainsKey(Constants.LongFileNameUnicode))
		{
			return Encoding.Unicode.GetString(Properties().EntryByKey(Constants.LongFileNameUnicode).Bytes());
		}
		if (Properties().ContainsKey(Constants.LongFileNameAnsi))
		{
			return Encoding.ASCII.GetString(Properties().EntryByKey(Constants.LongFileNameAnsi).Bytes());
		}
		return string.Empty;
	}

	public PropertyTable Properties()
	{
		return properties;
	}

	public AttachmentRecord()
	{
	}

	internal AttachmentRecord(TnefEncoder encoder, byte[] id, byte[] content)
	{
		// Only the first four bytes of id form the node id; an id shorter than four bytes makes
		// BitConverter throw.
		nodeId = new NodeId(BitConverter.ToUInt32(id, 0));
		data = ByteUtil.Decode(nodeId, content);
		AttachmentEntry[] entries = encoder.GetEntries().ToArray();
		for (int i = 0; i < entries.Length; i++)
		{
			AttachmentEntry entry = entries[i];
			byte[] value;
			// Only display-name values are decoded by encoding mode; every other property is
			// stored exactly as the encoder returns it.
			if (entry.Tag() == Constants.DisplayNameUnicode)
			{
				value = ByteUtil.Decode(encoder.ReadValue(entry, id), EncryptionMode.Unicode);
			}
			else if (entry.Tag() == Constants.DisplayNameAnsi)
			{
				value = ByteUtil.Decode(encoder.ReadValue(entry, id), EncryptionMode.Ansi);
			}
			else
			{
				value = encoder.ReadValue(entry, id);
			}
			// Entries for which the encoder yields no value are skipped, so the table holds only
			// properties that are present.
			if (value != null)
			{
				properties.Add(entry.Tag(), new PropertyItem(entry.Tag(), value));
			}
		}
	}

	internal AttachmentRecord(PackWriter writer, NodeId id, byte[] content)
	{
		data = ByteUtil.Decode(id, content);
		foreach (PropertyItem item in writer.Values())
		{
			if (item.RawId() == Constants.DisplayNameUnicode)
			{
				// SetData changes the writer's own item, and that same item object is then placed
				// in this table.
				item.SetData(ByteUtil.Decode(item.Bytes(), EncryptionMode.Unicode));
			}
			else if (item.RawId() == Constants.DisplayNameAnsi)
			{
				item.SetData(ByteUtil.Decode(item.Bytes(), EncryptionMode.Ansi));
			}
			// Unlike the other constructor, there is no null check, so every writer value is
			// added.
			properties.Add(item.RawId(), item);
		}
	}
}

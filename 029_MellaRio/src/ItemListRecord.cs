internal partial class ItemListRecord : PacketBase
{
	/// <summary>
	/// The record's text fields, counts and flags are read from this object.
	/// </summary>
	private PropertyRecord5 properties;

	internal ItemListRecord(PropertyRecord5 record)
	{
		Tag(241);
		properties = record;
		ComputeLength();
	}

	/// <summary>
	/// Rebuilds the buffer from the current properties, so call it again after they change. The 24
	/// is the fixed header: the version (2 bytes), three string lengths (6), revision, owner count
	/// and owner flag (6), options and attributes (4), and three more string lengths (6). Each
	/// string's size is added on top of that.
	/// </summary>
	internal void ComputeLength()
	{
		int num = 24;
		num += SpreadsheetUtilities.GetUnicodeStringSize(properties.Title);
		num += SpreadsheetUtilities.GetUnicodeStringSize(properties.Author);
		num += SpreadsheetUtilities.GetUnicodeStringSize(properties.Company);
		num += SpreadsheetUtilities.GetUnicodeStringSize(properties.Comments);
		num += SpreadsheetUtilities.GetUnicodeStringSize(properties.Keywords);
		num += SpreadsheetUtilities.GetUnicodeStringSize(properties.Subject);
		Size((short)num);
		data = new byte[Size()];
		WriteFields();
	}

	private void WriteFields()
	{
		int offset = 0;
		short length = 0;
		System.Array.Copy(System.BitConverter.GetBytes(properties.Version), 0, data, offset, 2);
		offset += 2;

		// A missing string is written as length -1. For example, Title "Q1" puts 2 at offset 2.
		length = (short)(properties.Title == null ? -1 : properties.Title.Length);
		System.Array.Copy(System.BitConverter.GetBytes(length), 0, data, offset, 2);
		length = (short)(properties.Author == null ? -1 : properties.Author.Length);
		System.Array.Copy(System.BitConverter.GetBytes(length), 0, data, offset + 2, 2);
		length = (short)(properties.Company == null ? -1 : properties.Company.Length);
		System.Array.Copy(System.BitConverter.GetBytes(length), 0, data, offset + 4, 2);
		offset += 6;

		System.Array.Copy(System.BitConverter.GetBytes(properties.Revision), 0, data, offset, 2);
		RecordList2 owners = properties.Owner.Names();
		System.Array.Copy(System.BitConverter.GetBytes((short)owners.Count()), 0, data, offset + 2, 2);
		// This value is 1 when there are any owner names and 0 when there are none.
		int hasOwners = owners.Count() == 0 ? 0 : 1;
		System.Array.Copy(System.BitConverter.GetBytes((short)hasOwners), 0, data, offset + 4, 2);
		offset += 6;

		System.Array.Copy(System.BitConverter.GetBytes(properties.Options), 0, data, offset, 2);
		System.Array.Copy(System.BitConverter.GetBytes(properties.Attributes), 0, data, offset + 2, 2);
		offset += 4;

		length = (short)(properties.Comments == null ? -1 : properties.Comments.Length);
		System.Array.Copy(System.BitConverter.GetBytes(length), 0, data, offset, 2);
		length = (short)(properties.Keywords == null ? -1 : properties.Keywords.Length);
		System.Array.Copy(System.BitConverter.GetBytes(length), 0, data, offset + 2, 2);
		length = (short)(properties.Subject == null ? -1 : properties.Subject.Length);
		System.Array.Copy(System.BitConverter.GetBytes(length), 0, data, offset + 4, 2);
		offset += 6;

		// String bodies follow the header in the same order as their lengths. Absent strings take
		// no space. Each write returns the bytes it used, and these must match the sizes counted
		// in ComputeLength.
		if (properties.Title != null)
		{
			offset += StringCodec.WritePrefixedString(data, offset, properties.Title);
		}
		if (properties.Author != null)
		{
			offset += StringCodec.WritePrefixedString(data, offset, properties.Author);
		}
		if (properties.Company != null)
		{
			offset += StringCodec.WritePrefixedString(data, offset, properties.Company);
		}
		if (properties.Comments != null)
		{
			offset += StringCodec.WritePrefixedString(data, offset, properties.Comments);
		}
		if (properties.Keywords != null)
		{
			offset += StringCodec.WritePrefixedString(data, offset, properties.Keywords);
		}
		if (properties.Subject != null)
		{
			offset += StringCodec.WritePrefixedString(data, offset, properties.Subject);
		}
	}
}

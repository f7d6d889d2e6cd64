/*
 * Builds the body of record 156 for one sheet. The body holds a visibility byte, the sheet index,
 * a string made of a fixed prefix plus that index, and the sheet name.
 */
using System;

internal partial class HyperlinkRecord2 : BiffRecord
{
	#region Constructors
	internal HyperlinkRecord2()
	{
		recordId = 156;
	}
	#endregion

	#region Methods
	internal void WritePayload(SheetPartWriter part)
	{
		// Eight fixed bytes come first. Each string then adds a 4-byte length and two bytes per
		// character, so a name "Data" adds 12.
		int size = 8;
		string relationId = string.Concat((object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), (object)part.SheetIndex);
		size += 4 + relationId.Length * 2;
		size += 4 + part.Source.Name().Length * 2;
		payload = new byte[size];

		// Byte 0 stays 0 for a visible sheet, 1 for hidden and 2 for very hidden.
		if (!part.Source.IsVisible())
		{
			payload[0] = 1;
			if (part.Source.IsVeryHidden())
				payload[0] = 2;
		}

		Array.Copy(BitConverter.GetBytes(part.SheetIndex), 0, payload, 4, 4);
		int offset = 8;
		BinarySerializer.WriteString(payload, ref offset, relationId);
		BinarySerializer.WriteString(payload, ref offset, part.Source.Name());
	}
	#endregion
}

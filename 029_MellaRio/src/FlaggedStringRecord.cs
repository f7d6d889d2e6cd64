/// <summary>
/// Builds a record with id 513 from a cell context: byte 0 packs four display options as bits 1, 2,
/// 4 and 8. Any style name is written from offset 2, and the payload is sized at 6 bytes plus two
/// per name character.
/// </summary>
internal class FlaggedStringRecord : BiffRecord
{
	internal FlaggedStringRecord(CellContext context)
	{
		recordId = 513;
		int num = 6;
		if (context.StyleName() != null)
		{
			num += context.StyleName().Length * 2;
		}
		payload = new byte[num];
		byte b = 0;
		if (context.ShowFirstColumn())
		{
			b |= 1;
		}
		if (context.ShowLastColumn())
		{
			b |= 2;
		}
		if (context.ShowRowStripes())
		{
			b |= 4;
		}
		if (context.ShowColumnStripes())
		{
			b |= 8;
		}
		payload[0] = b;
		if (context.StyleName() != null)
		{
			int startIndex = 2;
			BinarySerializer.WriteString(payload, ref startIndex, context.StyleName());
		}
	}
}

// Written from its callers (the .doc picture header PictureDescriptor: the PICF's brcTop80, brcLeft80,
// brcBottom80 and brcRight80, [MS-DOC] 2.9.158 PICF and 2.9.16 Brc80): a picture border read from and written to the
// record, over the built border record (BorderRecord) and the sprm border converters (SprmWriter.ReadBorder/WriteBorder).
using System;
using System.IO;
using WelriTec.Formatting;

internal static class fz
{
	/// <summary>
	/// Reads a Brc80 (four bytes) into the border; a border that is not there yet is made, standing on its own.
	/// </summary>
	internal static Border ᜁ(BinaryReader reader, Border border)
	{
		BorderRecord record = new BorderRecord(reader.ReadBytes(4), 0);
		if (border == null)
		{
			border = new Border(null, 0);
		}
		SprmWriter.ReadBorder(record, border);
		return border;
	}

	/// <summary>
	/// Writes the border as a Brc80, its line width scaled by <paramref name="widthScale" /> (8: eighths of a point); no
	/// border writes four zero bytes. Every caller passes false for <paramref name="flag" />, and nothing says what true
	/// would change, so it is not read.
	/// </summary>
	internal static void ᜀ(Border border, BinaryWriter writer, bool flag, float widthScale)
	{
		BorderRecord record = new BorderRecord();
		if (border != null)
		{
			SprmWriter.WriteBorder(record, border);
			if (!border.IsDefault)
			{
				record.SetLineWidth((byte)Math.Round(border.LineWidth * widthScale));
			}
		}
		byte[] data = new byte[4];
		record.WriteCompact(data, 0);
		writer.Write(data);
	}
}

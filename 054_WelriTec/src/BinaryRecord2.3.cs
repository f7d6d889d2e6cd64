/*
 * Reads one fixed-layout record from a binary stream. The record starts with a 32-bit size,
 * followed by eight 32-bit fields, two of which are read and thrown away, and ends with text.
 */
using System.IO;

internal class BinaryRecord2
{
	internal BinaryRecord2(BinaryReader byr)
	{
		int num = byr.ReadInt32();
		this.Type = (ExportOptions)byr.ReadInt32();
		this.Id = byr.ReadInt32();
		this.Category = (PictureFormat)byr.ReadInt32();
		this.Source = (ContentControlFlags)byr.ReadInt32();
		this.Position = byr.ReadInt32();
		this.ByteLength = byr.ReadInt32();
		byr.ReadInt32();
		byr.ReadInt32();
		// The text length passed to the codec is the leading size minus 32.
		this.Text = TextCodec.acue(byr, num - 32);
	}

	internal ExportOptions Type;

	internal int Id;

	internal PictureFormat Category;

	internal ContentControlFlags Source;

	internal int Position;

	internal int ByteLength;

	internal string Text;
}

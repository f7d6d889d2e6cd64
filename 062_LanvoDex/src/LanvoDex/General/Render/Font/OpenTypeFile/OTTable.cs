// One table of an sfnt font (the raw bytes of its directory entry) with the big-endian reads the table
// classes share; OTFont.GetTable returns it, or the table class of its tag.
namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class OTTable
	{
		internal readonly uint Tag;
		internal readonly byte[] Data;
		internal readonly OTFont Font;

		internal OTTable(OTFont font, uint tag, byte[] data)
		{
			Font = font;
			Tag = tag;
			Data = data;
		}

		internal int Length
		{
			get { return Data.Length; }
		}

		internal byte GetByte(int offset)
		{
			return offset < Data.Length ? Data[offset] : (byte)0;
		}

		internal ushort GetUShort(int offset)
		{
			if (offset + 1 >= Data.Length)
				return 0;
			return (ushort)(Data[offset] << 8 | Data[offset + 1]);
		}

		internal short GetShort(int offset)
		{
			return (short)GetUShort(offset);
		}

		internal uint GetUInt(int offset)
		{
			if (offset + 3 >= Data.Length)
				return 0;
			return (uint)(Data[offset] << 24 | Data[offset + 1] << 16 | Data[offset + 2] << 8 | Data[offset + 3]);
		}
	}
}

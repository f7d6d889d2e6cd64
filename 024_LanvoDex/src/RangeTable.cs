/*
 * Maps an index to a byte. Flag 0 reads data directly, Flag 3 searches a list of ranges, and any
 * other flag makes Lookup return 0.
 */
using LanvoDex.Graphics.Layer;
using LanvoDex.Graphics.Color;
using LanvoDex.Graphics.Fonts.Internal.Dcs.Shading.Constant;




internal class RangeTable
	{
		private byte[] data;

		private byte flag;

		public uint MatchStart;

		public uint MatchLength;

		public byte MatchKind;

		public byte[] Data()
		{
			return data;
		}

		public void Data(byte[] value)
		{
			data = value;
		}

		public byte Flag()
		{
			return flag;
		}

		public void Flag(byte value)
		{
			flag = value;
		}

		internal bool HasEntry(int index)
		{
			if (flag != 0)
			{
				return true;
			}
			if (index < data.Length)
			{
				return true;
			}
			return false;
		}

		public byte Lookup(int index)
		{
			byte result = 0;
			int position = 0;
			byte mode = flag;
			if (mode == 0)
			{
				return data[index];
			}
			if (mode != 3)
			{
				return result;
			}
			// The last matched range is cached in the Match fields; the unsigned compare also
			// rejects indexes below MatchStart.
			if ((uint)(index - (long)MatchStart) < MatchLength)
			{
				return MatchKind;
			}
			int length = data.Length;
			byte kind = 0;
			uint start = 0u;
			uint end = 0u;
			// Ranges begin after two bytes. Each record is a kind byte followed by a big-endian
			// 16-bit end, and the ranges run on from 0. Bytes 5, 0x00, 0x0A cover indexes 0–9 with
			// kind 5, and an index past the last end returns 0.
			position += 2;
			while (true)
			{
				if (index < start)
				{
					return result;
				}
				kind = data[position];
				position++;
				end = (uint)(ushort)(data[position] << 8) | data[position + 1];
				position += 2;
				if (index < end)
				{
					MatchStart = start;
					MatchLength = end - start;
					MatchKind = kind;
					return kind;
				}
				start = end;
				if (position >= length)
				{
					return result;
				}
			}
		}
	}

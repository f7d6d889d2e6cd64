/*
 * Parses and writes a segment-mapped character-to-glyph subtable of format 4. Read expands each
 * segment's codes into a mapping, and the constructor keeps entries only up to the first
 * supplementary code. Write turns each kept entry into a one-code segment with a delta and no
 * range offset.
 */
using System;

internal class SegmentMappingTable : sprᰮ
{
	private readonly int language;
	public SegmentMappingTable(int A_0, int A_1, spr᜔ A_2, int A_3)
		: base(A_0, A_1, FilterBasicPlane(A_2))
	{
		language = A_3;
	}
	public int Count()
	{
		return language;
	}
	private static spr᜔ FilterBasicPlane(spr᜔ A_0)
	{
		spr᜔ spr = new spr᜔();
		for (int i = 0; i < A_0.ᜆ(); i++)
		{
			int num = A_0.ᜅ(i);
			if (sprḽ.IsSupplementary(num))
			{
				// Stops rather than skips, so entries after the first supplementary code are
				// dropped.
				break;
			}
			spr.ᜂ(num, A_0.ᜁ(i));
		}
		return spr;
	}
	public static SegmentMappingTable Read(BigEndianReader2 A_0, spr᭱ A_1)
	{
		spr᜔ spr = new spr᜔();
		A_0.BaseStream().Position = A_1.ᜃ();
		A_0.ReadUInt16();
		int num = A_0.ReadUInt16();
		int num2 = A_0.ReadUInt16();
		int num3 = A_0.ReadUInt16();
		A_0.ReadUInt16();
		A_0.ReadUInt16();
		A_0.ReadUInt16();
		int num4 = num3 / 2;
		int[] array = ReadUInt16Array(A_0, num4);
		A_0.ReadUInt16();
		int[] array2 = ReadUInt16Array(A_0, num4);
		int[] array3 = ReadInt16Array(A_0, num4);
		int[] array4 = ReadUInt16Array(A_0, num4);
		// Glyph index words run from the current position to the subtable's stated end; two more
		// are read when four bytes exist beyond that end.
		int num5 = (int)A_1.ᜃ() + num;
		int num6 = num5 - (int)A_0.BaseStream().Position;
		int num7 = num6 / 2;
		if (num5 + 4 <= A_0.BaseStream().Length)
		{
			num7 += 2;
		}
		int[] array5 = ReadUInt16Array(A_0, num7);
		for (int num8 = 0; num8 < num4; num8++)
		{
			int num11 = array2[num8];
			while (num11 <= array[num8])
			{
				int num12;
				if (num11 != 65535)
				{
					int num13 = array4[num8];
					if (num13 == 0)
					{
						// The delta is added modulo 65536; e.g. code 65 with delta -29 gives 36.
						num12 = num11 + array3[num8] & 0xFFFF;
						if (num12 == 65535)
						{
							num12 = 0;
						}
					}
					else if (num13 == 65535)
					{
						num12 = 0;
					}
					else
					{
						int num14 = num11 - array2[num8];
						// Index into the glyph array, counted from the range offset's own slot;
						// e.g. with 4 segments, segment 1, offset 8 and its third code: 4 + 2 - 4
						// + 1 = 3.
						int num15 = array4[num8] / 2 + num14 - num4 + num8;
						num12 = array5[num15];
						if (num12 != 0)
						{
							num12 = num12 + array3[num8] & 0xFFFF;
						}
					}
				}
				else
				{
					num12 = 0;
				}
				spr.ᜁ(num11, num12);
				num11++;
			}
		}
		return new SegmentMappingTable(A_1.ᜂ(), A_1.ᜀ(), spr, num2);
	}
	private static int[] ReadUInt16Array(BigEndianReader2 A_0, int A_1)
	{
		int[] array = new int[A_1];
		for (int i = 0; i < A_1; i++)
		{
			array[i] = A_0.ReadUInt16();
		}
		return array;
	}
	private static int[] ReadInt16Array(BigEndianReader2 A_0, int A_1)
	{
		int[] array = new int[A_1];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = A_0.ReadInt16();
		}
		return array;
	}
	public override void Write(sprṮ A_0)
	{
		A_0.WriteInt16(4);
		bool flag = !ᜃ().ᜄ(65535);
		int num = ᜃ().ᜆ();
		int num4 = num + (flag ? 1 : 0);
		int num5 = 2 * num4;
		// Search fields come from the segment count; for 5 segments: search range 8, entry
		// selector 2, range shift 2.
		int num6 = 2 << (int)Math.Floor(Math.Log(num4) / Math.Log(2.0));
		int num7 = (int)(Math.Log((double)num6 / 2.0) / Math.Log(2.0));
		int num8 = 2 * num4 - num6;
		int[] array4 = new int[num4];
		int[] array5 = new int[num4];
		int[] array6 = new int[num4];
		int[] array7 = new int[num4];
		int[] array8 = new int[0];
		for (int i = 0; i < ᜃ().ᜆ(); i++)
		{
			int num2 = ᜃ().ᜅ(i);
			int num3 = (int)ᜃ().ᜁ(i);
			array4[i] = num2;
			array5[i] = num2;
			array6[i] = num3 - num2;
		}
		if (flag)
		{
			array4[num4 - 1] = 65535;
			array5[num4 - 1] = 65535;
			// A closing 65535 segment is added unless ᜃ().ᜄ(65535) holds; its delta brings 65535
			// to glyph 0.
			array6[num4 - 1] = -65535;
		}
		// Length is 16 header bytes plus four arrays of one word per segment; e.g. 5 segments give
		// 56.
		int num9 = 16 + num5 * 4 + array8.Length * 2;
		A_0.WriteInt16(num9);
		A_0.WriteInt16(language);
		A_0.WriteInt16(num5);
		A_0.WriteInt16(num6);
		A_0.WriteInt16(num7);
		A_0.WriteInt16(num8);
		WriteArray(array4, A_0);
		A_0.WriteInt16(0);
		WriteArray(array5, A_0);
		WriteArray(array6, A_0);
		WriteArray(array7, A_0);
		WriteArray(array8, A_0);
	}
	private static void WriteArray(int[] A_0, sprṮ A_1)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
			int num = A_0[i];
			A_1.WriteInt16(num);
		}
	}
}

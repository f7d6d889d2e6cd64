using System;
using System.Text;

internal class DataHasher
{
	private DataHasher()
	{
	}

	public static Guid CreateGuid(params object[] values)
	{
		return Guid.NewGuid();
	}

	internal static string ToHexString(byte[] data, int offset, int count)
	{
		if (data == null)
		{
			return "Null";
		}
		StringBuilder stringBuilder = new StringBuilder();
		while (count > 0)
		{
			// Each byte becomes two uppercase hex digits and a space, so {0x0A, 0xFF} gives "0A FF
			// ".
			stringBuilder.AppendFormat("{0:X2} ", data[offset]);
			offset++;
			count--;
		}
		return stringBuilder.ToString();
	}

	public static int HashString(string value)
	{
		int num = 352654597;
		int num2 = 352654597;
		int i = 0;
		// Each pass takes four chars and packs them in pairs, as (second << 16) + first and
		// (fourth << 16) + third, with absent chars counted as zero.
		for (int length = value.Length; length > 0; length -= 4)
		{
			int num3 = value[i];
			int num4;
			if (length <= 1)
			{
				num4 = 0;
			}
			else
			{
				num4 = value[i + 1];
			}
			int num5 = num4;
			int num6;
			if (length <= 2)
			{
				num6 = 0;
			}
			else
			{
				num6 = value[i + 2];
			}
			int num7 = num6;
			int num8;
			if (length <= 3)
			{
				num8 = 0;
			}
			else
			{
				num8 = value[i + 3];
			}
			int num9 = num5;
			num9 <<= 16;
			num9 += num3;
			int num10 = num8;
			num10 <<= 16;
			num10 += num7;
			num = (((num << 5) + num + (num >> 27)) ^ num9);
			if (length <= 2)
			{
				break;
			}
			num2 = (((num2 << 5) + num2 + (num2 >> 27)) ^ num10);
			i += 4;
		}
		return num + num2 * 1566083941;
	}
}

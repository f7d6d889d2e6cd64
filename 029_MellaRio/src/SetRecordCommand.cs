/*
 * Fills a 10-byte cell packet: row, column and format index as 16-bit values in bytes 0 to 5, then
 * a 4-byte compressed number in bytes 6 to 9. WriteValue tries four encodings in turn, marks the
 * chosen one in the low two bits of byte 6, and reports false when none stores the value exactly.
 */
using System;

internal class SetRecordCommand : PacketBase
{
	internal SetRecordCommand()
	{
		Tag(638);
		Size(10);
	}
	/// <summary>
	/// Each call replaces the buffer, so bytes 6 to 9 stay zero when WriteValue fails; the int is
	/// widened to double and takes the same path.
	/// </summary>
	internal bool SetRecord(ushort row, ushort column, ushort formatIndex, int value)
	{
		this.data = new byte[10];
		this.data[0] = System.BitConverter.GetBytes(row)[0];
		this.data[1] = System.BitConverter.GetBytes(row)[1];
		this.data[2] = System.BitConverter.GetBytes(column)[0];
		this.data[3] = System.BitConverter.GetBytes(column)[1];
		this.data[4] = System.BitConverter.GetBytes(formatIndex)[0];
		this.data[5] = System.BitConverter.GetBytes(formatIndex)[1];
		return WriteValue(value);
	}
	internal bool SetRecord(ushort row, ushort column, ushort formatIndex, double value)
	{
		this.data = new byte[10];
		this.data[0] = System.BitConverter.GetBytes(row)[0];
		this.data[1] = System.BitConverter.GetBytes(row)[1];
		this.data[2] = System.BitConverter.GetBytes(column)[0];
		this.data[3] = System.BitConverter.GetBytes(column)[1];
		this.data[4] = System.BitConverter.GetBytes(formatIndex)[0];
		this.data[5] = System.BitConverter.GetBytes(formatIndex)[1];
		return WriteValue(value);
	}
	private bool WriteValue(double value)
	{
		double scaled = default;
		bool result = default;
		try
		{
			byte[] bytes = System.BitConverter.GetBytes(value);
			// Tag 0: usable when the double's first four bytes are zero and the two low bits of
			// byte 4 are free; 1.0, for example, keeps its top half 00 00 F0 3F.
			if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
			{
				this.data[6] = bytes[4];
				this.data[7] = bytes[5];
				this.data[8] = bytes[6];
				this.data[9] = bytes[7];
				result = true;
			}
			else if (System.Math.Abs(value - (int)value) < double.Epsilon && System.Math.Abs((int)value) < 536870911)
			{
				int intValue;
				intValue = (int)value * 4;
				this.data[6] = (byte)(System.BitConverter.GetBytes(intValue)[0] + 2);
				this.data[7] = System.BitConverter.GetBytes(intValue)[1];
				this.data[8] = System.BitConverter.GetBytes(intValue)[2];
				this.data[9] = System.BitConverter.GetBytes(intValue)[3];
				result = true;
			}
			else if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
			{
				result = false;
			}
			else
			{
				// Tags 1 and 3 repeat the raw and integer tests on value * 100.
				bytes = System.BitConverter.GetBytes(value * 100);
				if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
				{
					this.data[6] = (byte)(bytes[4] + 1);
					this.data[7] = bytes[5];
					this.data[8] = bytes[6];
					this.data[9] = bytes[7];
					result = true;
				}
				else
				{
					scaled = value * 100;
					if (System.Math.Abs(scaled - (int)scaled) < double.Epsilon && System.Math.Abs((int)scaled) < 536870911)
					{
						this.data[6] = (byte)(System.BitConverter.GetBytes((int)scaled * 4)[0] + 3);
						this.data[7] = System.BitConverter.GetBytes((int)scaled * 4)[1];
						this.data[8] = System.BitConverter.GetBytes((int)scaled * 4)[2];
						this.data[9] = System.BitConverter.GetBytes((int)scaled * 4)[3];
						result = true;
					}
					else
					{
						result = false;
					}
				}
			}
		}
		catch (System.Exception)
		{
			result = false;
		}
		return result;
	}
}

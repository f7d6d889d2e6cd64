/*
 * Reads one 4-bit code and maps it to a result, or -1 when fewer than four bits remain.
 */
using System.Text;
using System.Collections;

internal class TokenScanner : BaseEncoder
{
	public int Scan(BitStreamReader reader, ref int position, ref StringBuilder text, int start, int length, ref bool done, ref ArrayList items) {
		int num = 0;
		if (reader.RemainingBits() >= 4L)
		{
			num = reader.ReadBits(4);
			// Codes 1, 2, 4, 5, 7, 8, 9 map in order to 1 through 7; 0, 3, 6 and 10 to 15 give -1.
			switch (num)
			{
			case 0:
				return -1;
			case 1:
				return 1;
			case 2:
				return 2;
			case 3:
				return -1;
			case 4:
				return 3;
			case 5:
				return 4;
			case 6:
				return -1;
			case 7:
				return 5;
			case 8:
				return 6;
			case 9:
				return 7;
			}
		}
		return -1;
	}
}

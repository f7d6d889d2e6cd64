/// <summary>
/// Turns a string of digits into a bar-and-space pattern string. It writes the start guard, then
/// one six-symbol pattern per digit, with a fixed separator between neighbouring digits. Each
/// digit's pattern comes from row 0 or 1 of DigitPatterns, picked by a parity-table row. For two
/// digits that row is the number mod 4 ("37" gives row 1, so DigitPatterns rows 1 then 0).
/// Otherwise it is a weighted sum mod 10, with weights 3 and 9 alternating ("12345":
/// 3+18+9+36+15=81, row 1). Inputs shorter than two or longer than five, or with non-digits, come
/// out as an empty string.
/// </summary>
internal class BarcodeEncoder4
{
	private static int[,] TwoDigitParity;

	private static int[,] FiveDigitParity;

	private static string[,] DigitPatterns;

	private static string StartGuard;

	private static int ComputeTwoDigitParity(string A_0)
	{
		return int.Parse(A_0) % 4;
	}

	private static int ComputeFiveDigitChecksum(string A_0)
	{
		int sum = 0;
		for (int i = 0; i < A_0.Length; i++)
		{
			sum += (A_0[i] - 48) * (i % 2 * 6 + 3);
		}
		return sum % 10;
	}

	internal static string EncodeDigits(string A_0)
	{
		string result;
		try
		{
			string a = "";
			a += StartGuard;
			if (A_0.Length < 2)
			{
				result = "";
			}
			else
			{
				int[,] parity;
				int row;
				if (A_0.Length == 2)
				{
					parity = TwoDigitParity;
					row = ComputeTwoDigitParity(A_0);
				}
				else
				{
					parity = FiveDigitParity;
					row = ComputeFiveDigitChecksum(A_0);
				}
				for (int i = 0; i < A_0.Length; i++)
				{
					a += DigitPatterns[parity[row, i], A_0[i] - 48];
					if (i < A_0.Length - 1)
					{
						a += "|1B0A00|";
					}
				}
				result = a;
			}
		}
		catch
		{
			result = "";
		}
		return result;
	}

	static BarcodeEncoder4()
	{
		TwoDigitParity = new int[4, 2]
		{
			{
				1,
				1
			},
			{
				1,
				0
			},
			{
				0,
				1
			},
			{
				0,
				0
			}
		};
		FiveDigitParity = new int[10, 5]
		{
			{
				0,
				0,
				1,
				1,
				1
			},
			{
				0,
				1,
				0,
				1,
				1
			},
			{
				0,
				1,
				1,
				0,
				1
			},
			{
				0,
				1,
				1,
				1,
				0
			},
			{
				1,
				0,
				0,
				1,
				1
			},
			{
				1,
				1,
				0,
				0,
				1
			},
			{
				1,
				1,
				1,
				0,
				0
			},
			{
				1,
				0,
				1,
				0,
				1
			},
			{
				1,
				0,
				1,
				1,
				0
			},
			{
				1,
				1,
				0,
				1,
				0
			}
		};
		DigitPatterns = new string[2, 10]
		{
			{
				"|110121|",
				"|121011|",
				"|121101|",
				"|130012|",
				"|102201|",
				"|100212|",
				"|120111|",
				"|111021|",
				"|111102|",
				"|210101|"
			},
			{
				"|011112|",
				"|012102|",
				"|012210|",
				"|011301|",
				"|112011|",
				"|120012|",
				"|111102|",
				"|121020|",
				"|120120|",
				"|112101|"
			}
		};
		StartGuard = "|120|";
	}
}

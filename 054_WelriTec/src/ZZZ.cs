using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.ComponentModel;
using System.Drawing.Imaging;

class HexConverter
{
	internal const int ZeroCode = 0;

	internal const int NineCode = 9;

	private static readonly char[] HashTrimChars;

	static HexConverter()
	{
		HashTrimChars = new char[1]
		{
			'#'
		};
	}

	private HexConverter()
	{
	}

	internal static string ReplaceControlChars(string A_0)
	{
		for (int i = 0; i < 9; i++)
		{
			A_0 = A_0.Replace(Convert.ToChar(i).ToString(), FormatOrdinal(i));
		}
		return A_0;
	}

	internal static string FormatOrdinal(int A_0)
	{
		return string.Format(Spire.CompoundFile.Doc.ClipboardData.b("⁔", 16), A_0 + 1);
	}

	internal static string FormatIntArray(int[] A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < A_0.Length; i++)
		{
			stringBuilder.Append(DoubleParser.__n3fdba35f04dc8c462986c992(A_0[i]));
			stringBuilder.Append(',');
		}
		if (stringBuilder.Length > 0)
		{
			stringBuilder.Length--;
		}
		return stringBuilder.ToString();
	}

	internal static string FormatBytes(byte[] A_0, int A_1)
	{
		return StringUtil.__n5feceb66ffc86f38d952786c(A_0, A_1, 4, true);
	}

	internal static string IntToHex(int A_0)
	{
		return DoubleParser.__n5feceb66ffc86f38d952786c(A_0);
	}

	internal static string FormatObject(object A_0)
	{
		if (A_0 is int)
		{
			return DoubleParser.__n5feceb66ffc86f38d952786c((int)A_0);
		}
		return null;
	}

	internal static int ParseInt(string A_0)
	{
		return DoubleParser.__n4e07408562bedb8b60ce05c1(A_0);
	}

	internal static int ParseHex(string A_0)
	{
		return DoubleParser.__n4b227777d4dd1fc61c6f884f(A_0);
	}

	internal static int ParseArgb(string A_0)
	{
		if (A_0.Length == 8)
		{
			return ParseHex(A_0);
		}
		if (StringUtil.__nef2d127de37b942baad06145(A_0))
		{
			return (int)(DoubleParser.__nef2d127de37b942baad06145(A_0) & 0xFFFFFFFFu);
		}
		return ParseHex(A_0);
	}

	internal static void ReadHexBytes(string A_0, byte[] A_1, int A_2)
	{
		for (int i = 0; i < A_0.Length; i += 2)
		{
			A_1[A_2++] = (byte)DoubleParser.__n4b227777d4dd1fc61c6f884f(A_0.Substring(i, 2));
		}
	}

	internal static void ReadHexBytesReversed(string A_0, byte[] A_1, int A_2)
	{
		A_2 = A_2 + A_0.Length / 2 - 1;
		for (int i = 0; i < A_0.Length; i += 2)
		{
			A_1[A_2--] = (byte)DoubleParser.__n4b227777d4dd1fc61c6f884f(A_0.Substring(i, 2));
		}
	}

	internal static string FormatColor(Color A_0)
	{
		if (A_0.IsEmpty)
		{
			return Spire.CompoundFile.Doc.ClipboardData.b("⁔", 17);
		}
		return DoubleParser.__n5feceb66ffc86f38d952786c(A_0.ToArgb()).Substring(2);
	}

	internal static Color ParseColor(string A_0)
	{
		A_0 = A_0.ToLower();
		if (A_0 == Spire.CompoundFile.Doc.ClipboardData.b("⁔", 15))
		{
			return Color.Empty;
		}
		A_0 = A_0.Trim(HashTrimChars);
		if (IsSixDigitHex(A_0))
		{
			return HexToColor(A_0);
		}
		return Color.FromName(A_0);
	}

	private static Color HexToColor(string A_0)
	{
		int rgb = ParseHex(A_0);
		int red = (rgb & 0xFF0000) >> 16;
		int green = (rgb & 0xFF00) >> 8;
		int blue = rgb & 0xFF;
		return Color.FromArgb(red, green, blue);
	}

	private static bool IsSixDigitHex(string A_0)
	{
		if (A_0.Length != 6)
		{
			return false;
		}
		for (int i = 0; i < A_0.Length; i++)
		{
			if (!StringUtil.__n5feceb66ffc86f38d952786c(A_0[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal static string FormatPackedPair(int A_0)
	{
		int high = A_0 >> 16;
		int fDBSpace = A_0 % 65536;
		string text = DoubleParser.__n3fdba35f04dc8c462986c992(high);
		return string.Format(Spire.CompoundFile.Doc.ClipboardData.b("⁔", 17), text, DoubleParser.__n19581e27de7ced00ff1ce50b(fDBSpace));
	}

	internal static int ParseVersion(string A_0)
	{
		if (!StringUtil.__n4fc82b26aecb47d2868c4efb(A_0))
		{
			return 0;
		}
		string[] array = A_0.Split('.');
		int num = DoubleParser.__nb17ef6d19c7a5b1ee83b907c(array[0]);
		int num2 = 0;
		if (array.Length > 1)
		{
			num2 = DoubleParser.__nb17ef6d19c7a5b1ee83b907c(array[1]);
		}
		return (num << 16) | num2;
	}

#if HEXCONVERTER_ENCODEBYTES_UNUSED // named by nothing; spr4632 is held nowhere and the twins differ (WelriTec.9.cs:241 Base64Lines.WrapBase64, 055 FormatConverter.cs:210 sprᩚ.ᜀ(data, "X2"))
	internal static string EncodeBytes(byte[] A_0)
	{
		return spr4632.__n6b86b273ff34fce19d6b804e(A_0, Spire.CompoundFile.Doc.ClipboardData.b("⁔", 0));
	}
#endif

	internal static int ParseTrailingNumber(string A_0)
	{
		if (!StringUtil.__n4fc82b26aecb47d2868c4efb(A_0))
		{
			return int.MinValue;
		}
		int num = A_0.Length - 1;
		while (num >= 0 && A_0[num] >= '0' && A_0[num] <= '9')
		{
			num--;
		}
		return DoubleParser.__n4a44dc15364204a80fe80e90(A_0.Substring(num + 1));
	}
}
#if WELRITEC_ZZZ_TEXTRECORD_UNUSED // TextRecord (a text field over BinaryFieldBase, declared nowhere): named by no built file
class TextRecord : BinaryFieldBase
{
	private string text;

	internal TextRecord(int A_0, int A_1)
		: base(A_0, A_1)
	{
	}

	internal TextRecord(int A_0, string A_1)
		: base(A_0, BinaryTextCodec.UnicodeByteCount(A_1))
	{
		text = A_1;
	}

	internal override void __n5feceb66ffc86f38d952786c(BinaryReader A_0)
	{
		text = BinaryTextCodec.ReadUnicodeField(A_0, lej());
	}

	internal override void __n5feceb66ffc86f38d952786c(BinaryWriter A_0)
	{
		BinaryTextCodec.WriteUnicodeChars(text, A_0);
	}

	internal string __n5feceb66ffc86f38d952786c()
	{
		return text;
	}
}
#endif
// Second copy of LicenseChecker (answers Free without a licence); the one built is src/SatcitumTernautOdules.cs.
#if WELRITEC_ZZZ_LICENSECHECKER_COPY
class LicenseChecker
{
	internal static string LicenseName;

	internal static string LicenseKey;

	static LicenseChecker()
	{
		LicenseName = string.Empty;
		LicenseKey = string.Empty;
	}

	internal static Spire.License.LicenseType GetLicenseType(License A_0)
	{
		if (A_0 != null)
		{
			if (A_0.GetType() == typeof(Spire.License.LicenseInfo) && !((Spire.License.LicenseInfo)A_0).IsUpdateRightExpired)
			{
				if (((Spire.License.LicenseInfo)A_0).Type == Spire.License.LicenseType.Permanent)
				{
					return Spire.License.LicenseType.Permanent;
				}
			}
		}
		return Spire.License.LicenseType.Free;
	}
}
#endif

/*
 * Turns input text into a string of one-character symbol values, then builds the output by looking
 * up each value in the static 128-entry table abi. Decode and EncodeWithMode both validate the
 * text and then call Encode. Encode passes the text through unchanged in mode 4. In modes 0 to 2
 * it writes the whole text in that one set when CanEncodeWithSet allows it; otherwise it picks a
 * starting set and switches sets character by character. Depending on Theme it may add a check
 * suffix, then it appends 'j' and maps every value through abi, which the static constructor fills
 * once for all instances.
 */
using System.Text;

/// <summary>
/// Relies on CheckInput, CheckSupplement, Source, Theme and Code128Mode, which this class does not
/// declare.
/// </summary>
internal class Code128Encoder : EncoderBase
{
	/// <summary>
	/// Lookup table indexed by symbol value (0 to 127), written only by the static constructor and
	/// read by Encode when it builds the output.
	/// </summary>
	private static string[] abi;

	internal Code128Encoder(BarcodeControl control) : base(control)
	{
	}

	/// <summary>
	/// Maps chars 32 to 95 down by 32 to 0 to 63, and control chars 0 to 31 up by 64 to 64 to 95;
	/// anything from 96 upward comes back unchanged. For example 'A' (65) gives 33 and '\t' (9)
	/// gives 73.
	/// </summary>
	internal static int ShiftCharacter(char ch)
	{
		if (ch > '\u001f' && ch < '`')
		{
			return ch - 32;
		}
		if (ch <= '\u001f')
		{
			return ch + 64;
		}
		return ch;
	}

	/// <summary>
	/// Shifts chars 32 to 127 down by 32, so 'a' (97) gives 65; control chars and chars from 128
	/// upward come back unchanged.
	/// </summary>
	internal static int NormalizeChar(char ch)
	{
		if (ch <= '\u001f' || ch >= '\u0080')
		{
			return ch;
		}
		return ch - 32;
	}

	/// <summary>
	/// Uses the control's configured Code128Mode, cast to int, as the set selector.
	/// </summary>
	internal override string Decode(string text)
	{
		CheckInput(text);
		return Encode(text, (int)Code128Mode);
	}

	/// <summary>
	/// Same as Decode, but the caller supplies the set mode instead of the configured one.
	/// </summary>
	internal string EncodeWithMode(string text, GaldeVik.Code128SetMode mode)
	{
		CheckInput(text);
		return this.Encode(text, (int)mode);
	}

	/// <summary>
	/// Builds "encoded" one symbol char at a time; codeSet tracks the set in force so that a switch
	/// char is written only when the set changes.
	/// </summary>
	private string Encode(string text, int mode)
	{
		int index = 0;
		bool flag = false;
		string encoded = "";
		int codeSet = mode;
		int code;
		// Mode 4 treats each input char as a ready symbol value, so no start or switch chars are
		// added; codeSet stays 4, which later turns on the table bounds check.
		if (mode == 4)
		{
			encoded = text;
		}
		else
		{
			// Fixed-set path: runs only when every char fits the requested set; if it does not,
			// flag stays false and the automatic path below runs instead.
			if ((mode == 0 || mode == 1 || mode == 2) && CanEncodeWithSet(text, mode))
			{
				// The leading char depends on the set: 'g', 'h' and 'i' (values 103, 104 and 105)
				// open sets 0, 1 and 2.
				if (codeSet == 0)
				{
					encoded += 'g';
				}
				else if (codeSet == 1)
				{
					encoded += 'h';
				}
				else if (codeSet == 2)
				{
					encoded += 'i';
				}
				index = 0;
				while (index < text.Length)
				{
					if (codeSet == 2)
					{
						// A single char left over in set 2 cannot form a pair, so 'e' (101)
						// switches to set 0 and the char is written through ShiftCharacter. "123"
						// gives 12, then 'e', then 51 - 32 = 19.
						if (index >= text.Length - 1)
						{
							encoded += 'e';
							codeSet = 0;
							code = ShiftCharacter(text[index]);
							encoded += (char)code;
						}
						else if (text[index] == 'Ê')
						{
							encoded += 'f';
						}
						else if (text[index + 1] == 'Ê')
						{
							encoded += 'e';
							codeSet = 0;
							code = ShiftCharacter(text[index]);
							encoded += (char)code;
							encoded += 'e';
							codeSet = 2;
							encoded += 'f';
						}
						else
						{
							// Packs two ASCII digits into one value; "47" gives 10*4 + 7 = 47. The
							// extra index++ skips the second digit, so each pair consumes two
							// chars.
							code = 10 * (text[index] - 48) + text[index + 1] - 48;
							encoded += (char)code;
							index++;
						}
					}
					else if (codeSet == 1)
					{
						code = NormalizeChar(text[index]);
						encoded += (char)code;
					}
					else
					{
						code = ShiftCharacter(text[index]);
						encoded += (char)code;
					}
					index++;
				}
				flag = true;
			}
			if (!flag)
			{
				// Automatic path: if the mode is outside 0 to 2, the starting set is chosen from
				// the content; otherwise it starts in the requested set.
				codeSet = mode;
				if (mode < 0 || mode > 2)
				{
					// Set 0 is chosen when the text opens with a control char, set 2 when it is
					// all digits or has more than four chars and opens with four digits (e.g.
					// "1234AB"), and set 1 otherwise.
					if (text[0] <= '\u001f')
					{
						codeSet = 0;
					}
					else if (IsNumeric(text))
					{
						codeSet = 2;
					}
					else if (text.Length > 4 && IsNumeric(text.Substring(0, 4)))
					{
						codeSet = 2;
					}
					else
					{
						codeSet = 1;
					}
				}
				if (codeSet == 0)
				{
					encoded += 'g';
				}
				else if (codeSet == 1)
				{
					encoded += 'h';
				}
				else if (codeSet == 2)
				{
					encoded += 'i';
				}
				index = 0;
				while (index < text.Length)
				{
					// Set 2 is entered with 'c' (99) only when four digits start here and at least
					// five chars remain, or kept while two digits are available. "AB12345": at
					// index 2 it writes 'c' and 12, then 34; the lone '5' falls through to set 1.
					if ((index < text.Length - 4 && IsNumeric(text.Substring(index, 4))) || (codeSet == 2 && index < text.Length - 1 && IsNumeric(text.Substring(index, 2))))
					{
						if (codeSet != 2)
						{
							encoded += 'c';
							codeSet = 2;
						}
						code = 10 * (text[index] - 48) + text[index + 1] - 48;
						encoded += (char)code;
						index++;
					}
					else if (text[index] < ' ' || (codeSet == 0 && text[index] > ' ' && text[index] < '`'))
					{
						if (codeSet != 0)
						{
							encoded += 'e';
							codeSet = 0;
						}
						code = ShiftCharacter(text[index]);
						encoded += (char)code;
					}
					else if (text[index] < '\u007f')
					{
						if (codeSet != 1)
						{
							encoded += 'd';
							codeSet = 1;
						}
						code = NormalizeChar(text[index]);
						encoded += (char)code;
					}
					index++;
				}
			}
		}
		// The check calculation receives Extended in place of Standard; the Strict test below
		// still checks the unadjusted Source.Symbology.
		CodeValue symbology = Source.Symbology;
		if (symbology == CodeValue.Standard)
		{
			symbology = CodeValue.Extended;
		}
		if (Theme == TokenKind.Strict && CheckDigitCalculator.IsRestricted(Source.Symbology))
		{
			throw new BarcodeEncodingException(string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("p\ub36d\uaccf\ud9d1\ue093\uc655\ubad7\ud0f9\uba9b\ubc5d\ud899\u87fb\uc03d\ub93f\ucc41\ub4c3\ud7c5\u8a07\ub949\u8ecb\ue51d\ud01f\ubd11\u6213\ufc15", 18), Source.Symbology));
		}
		// Only the Primary and Secondary themes get a suffix; a null segment or null value adds
		// nothing, and CheckSupplement vets the suffix before it is appended.
		if (Theme == TokenKind.Primary || Theme == TokenKind.Secondary)
		{
			EncodedSegment segment = new CheckDigitCalculator().Calculate(symbology, encoded);
			if (segment != null)
			{
				string suffix = segment.GetValue();
				if (suffix != null)
				{
					CheckSupplement(suffix);
					encoded += suffix;
				}
			}
		}
		// 'j' (106) always comes last, after any suffix, so it is mapped through abi like every
		// other value.
		encoded += 'j';
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		string symbols = encoded;
		for (int i = 0; i < symbols.Length; i++)
		{
			char symbol = symbols[i];
			// Only pass-through mode checks bounds, since its values come straight from the input;
			// a char is used directly as an index into abi.
			if (codeSet == 4 && symbol >= abi.Length)
			{
				throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
			}
			stringBuilder.Append(abi[symbol]);
		}
		// A fixed trailer string follows all the mapped symbols.
		stringBuilder.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("o\ub36b", 18));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns true for an empty string, because no char fails the digit test.
	/// </summary>
	private static bool IsNumeric(string text)
	{
		foreach (char ch in text)
		{
			if (ch < '0' || ch > '9')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Like IsNumeric, but skips every occurrence of the allowed char; an empty string or one made
	/// only of that char returns true.
	/// </summary>
	private static bool IsNumericExcept(string text, char allowed)
	{
		foreach (char ch in text)
		{
			if (ch == allowed)
			{
				continue;
			}
			if (ch < '0' || ch > '9')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Adds the first char unweighted and each later char multiplied by its position, then takes
	/// the sum modulo 103. "ih" (105, 104) gives 105 + 104*1 = 209, and 209 % 103 = 3. Text must
	/// hold at least one char, because text[0] is read.
	/// </summary>
	internal static int ComputeChecksum(string text)
	{
		int num = 0;
		int value = 0;
		num += text[0];
		int num2 = 1;
		while (num2 < text.Length)
		{
			value = text[num2];
			num += value * num2;
			num2++;
		}
		return num % 103;
	}

	/// <summary>
	/// Checks whether every char fits one set, with 'Ê' allowed in each: set 0 takes chars up to
	/// '_' (95), set 1 takes 31 to 127, and set 2 takes only digits. Any other mode, and any empty
	/// text, passes.
	/// </summary>
	private static bool CanEncodeWithSet(string text, int mode)
	{
		switch (mode)
		{
		case 0:
			foreach (char ch in text)
			{
				if (ch != 'Ê' && ch > '_')
				{
					return false;
				}
			}
			return true;
		case 1:
			foreach (char ch in text)
			{
				if (ch != 'Ê' && (ch < '\u001f' || ch > '\u007f'))
				{
					return false;
				}
			}
			return true;
		case 2:
			return IsNumericExcept(text, 'Ê');
		default:
			return true;
		}
	}

	static Code128Encoder()
	{
		// Each of the 128 entries is produced by DecodeString with key 1, and abi is assigned only
		// after the whole array is filled, so Encode never sees a partly built table.
		string[] array = new string[128];
		int num = 1;
		array[0] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("dp", num);
		array[1] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("dw", num);
		array[2] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("dq", num);
		array[3] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("dv", num);
		array[4] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("dr", num);
		array[5] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("du", num);
		array[6] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ds", num);
		array[7] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("dt", num);
		array[8] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eI", num);
		array[9] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eF", num);
		array[10] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eJ", num);
		array[11] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eG", num);
		array[12] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eK", num);
		array[13] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eH", num);
		array[14] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eC", num);
		array[15] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eE", num);
		array[16] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eM", num);
		array[17] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eD", num);
		array[18] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eN", num);
		array[19] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eL", num);
		array[20] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eA", num);
		array[21] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eQ", num);
		array[22] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eO", num);
		array[23] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eB", num);
		array[24] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eP", num);
		array[25] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eR", num);
		array[26] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eS", num);
		array[27] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eY", num);
		array[28] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eT", num);
		array[29] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eZ", num);
		array[30] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("eU", num);
		array[31] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("e(", num);
		array[32] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("cp", num);
		array[33] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("cw", num);
		array[34] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("cq", num);
		array[35] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("cv", num);
		array[36] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("cr", num);
		array[37] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("cu", num);
		array[38] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("cs", num);
		array[39] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ct", num);
		array[40] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("oI", num);
		array[41] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("oF", num);
		array[42] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("oJ", num);
		array[43] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("oG", num);
		array[44] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("oK", num);
		array[45] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("oH", num);
		array[46] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("oC", num);
		array[47] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("oE", num);
		array[48] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("aI", num);
		array[49] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("aF", num);
		array[50] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("aJ", num);
		array[51] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("aG", num);
		array[52] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("aK", num);
		array[53] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("aH", num);
		array[54] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("aC", num);
		array[55] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("aE", num);
		array[56] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("}I", num);
		array[57] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("}F", num);
		array[58] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("}J", num);
		array[59] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("}G", num);
		array[60] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("}K", num);
		array[61] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("}H", num);
		array[62] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("}C", num);
		array[63] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("}E", num);
		array[64] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("]p", num);
		array[65] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("]w", num);
		array[66] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("]q", num);
		array[67] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("]v", num);
		array[68] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("]r", num);
		array[69] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("]u", num);
		array[70] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("]s", num);
		array[71] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("]t", num);
		array[72] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("PI", num);
		array[73] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("PF", num);
		array[74] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("PJ", num);
		array[75] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("PG", num);
		array[76] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("PK", num);
		array[77] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("PH", num);
		array[78] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("PC", num);
		array[79] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("PE", num);
		array[80] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("LI", num);
		array[81] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("LF", num);
		array[82] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("LJ", num);
		array[83] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("LG", num);
		array[84] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("LK", num);
		array[85] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("LH", num);
		array[86] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("LC", num);
		array[87] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("LE", num);
		array[88] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("VI", num);
		array[89] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("VF", num);
		array[90] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("VJ", num);
		array[91] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("VG", num);
		array[92] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("VK", num);
		array[93] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("VH", num);
		array[94] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("VC", num);
		array[95] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("VE", num);
		array[96] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("RI", num);
		array[97] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("RF", num);
		array[98] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("RJ", num);
		array[99] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("RG", num);
		array[100] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("RK", num);
		array[101] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("RH", num);
		array[102] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("RC", num);
		array[103] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("RE", num);
		array[104] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("XI", num);
		array[105] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("XF", num);
		array[106] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("XJ", num);
		array[107] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("XG", num);
		array[108] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("XK", num);
		array[109] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("XH", num);
		array[110] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("XC", num);
		array[111] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("XE", num);
		array[112] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ZI", num);
		array[113] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ZF", num);
		array[114] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ZJ", num);
		array[115] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ZG", num);
		array[116] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ZK", num);
		array[117] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ZH", num);
		array[118] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ZC", num);
		array[119] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ZE", num);
		array[120] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("*p", num);
		array[121] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("*w", num);
		array[122] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("*q", num);
		array[123] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("*v", num);
		array[124] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("*r", num);
		array[125] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("*u", num);
		array[126] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("*s", num);
		array[127] = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("*t", num);
		abi = array;
	}
}

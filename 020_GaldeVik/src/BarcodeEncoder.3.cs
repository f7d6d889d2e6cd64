/*
 * Keeps the barcode candidates found for a layout whose decoded digits pass validation, hands each
 * one to layout.ᜐ and returns how many were kept. Each candidate is skipped if its string from
 * code.ᜁ() is null or empty or DecodeParityDigits rejects it. Unless the layout's mode equals
 * spr᜕.ᜂ, VerifyCheckDigit must also accept it. The parity table is built on the first
 * DecodeParityDigits call and then reused by every later call.
 */
using GaldeVik;
using System.Collections.Generic;
using System.Text;

internal class BarcodeEncoder
{
	private static Dictionary<string, int> parityPatterns;

	internal static int AddValidCodes(BarcodeLayout layout)
	{
		BarcodeCandidates candidates = BarcodeQuery.ᜀ().ᜀ(layout, (IFormat)CodeSelectors.ᜑ());
		int num = 0;
		foreach (Barcode2 code in candidates)
		{
			if (string.IsNullOrEmpty(code.ᜁ()))
			{
				continue;
			}
			if (!DecodeParityDigits(code))
			{
				continue;
			}
			// Only layouts whose mode differs from spr᜕.ᜂ get the check-digit test; the others are
			// kept on parity decoding alone.
			if (((object)layout as BarcodeSymbol).ru.__nbb66b674d5c46fd50fc40d5c() != spr᜕.ᜂ)
			{
				if (!VerifyCheckDigit(code))
				{
					continue;
				}
			}
			layout.ᜐ(code);
			num++;
		}
		return num;
	}

	private static bool VerifyCheckDigit(Barcode2 code)
	{
		string text = code.ᜁ();
		string checkDigit = text.Substring(text.Length - 1, 1);
		string mapped = null;
		List<string> candidates = new List<string>();
		// A 7-character string gets each leading digit 0–9 tried in turn. After the last character
		// is dropped, each 8-character candidate leaves the 7 characters that ExpandShortCode
		// requires.
		if (text.Length == 7)
		{
			for (int digit = 0; digit <= 9; digit++)
			{
				candidates.Add(digit.ToString() + text);
			}
		}
		else
		{
			candidates.Add(text);
		}
		bool found = false;
		string body = "";
		foreach (string candidate in candidates)
		{
			// The dropped last character is the check digit, and it is compared against the value
			// mapped from the rest.
			string trimmed = candidate.Substring(0, candidate.Length - 1);
			DigitSpec spec = new CharacterMapper().ᜁ(code.zm, ExpandShortCode(trimmed));
			if (spec != null)
			{
				string value = spec.ᜪ();
				if (value != null)
				{
					mapped = value;
				}
			}
			// The first candidate whose mapped value equals the check digit wins, so lower leading
			// digits take precedence.
			if (mapped != null && mapped == checkDigit)
			{
				found = true;
				body = trimmed;
				break;
			}
		}
		if (found)
		{
			// On success, the matched check value and the body are written back to code. The body
			// keeps whatever leading digit was prefixed.
			code.ᜀ(mapped);
			code.ᜁ(body);
			return true;
		}
		return false;
	}

	private static string ExpandShortCode(string code)
	{
		string text = "";
		// Any string that is not seven characters long or does not start with 0 or 1 gives an
		// empty string.
		if (code[0] != '0' && code[0] != '1')
		{
			return "";
		}
		if (code.Length != 7)
		{
			return "";
		}
		// The last character picks where the inserted filler goes. For "0123452", case '2' gives
		// "012", then "2", then the filler, then "345".
		switch (code[6])
		{
		case '0':
		case '1':
		case '2':
			text = string.Concat(text, code[0]);
			text = string.Concat(text, code[1]);
			text = string.Concat(text, code[2]);
			text = string.Concat(text, code[6]);
			text += BarCodeFormatException.b("", 1);
			text = string.Concat(text, code[3]);
			text = string.Concat(text, code[4]);
			return string.Concat(text, code[5]);
		case '3':
			// With a 3 as the last character, a fourth character of 0, 1 or 2 is rejected.
			if (code[3] == '0' || code[3] == '1' || code[3] == '2')
			{
				return "";
			}
			text = string.Concat(text, code[0]);
			text = string.Concat(text, code[1]);
			text = string.Concat(text, code[2]);
			text = string.Concat(text, code[3]);
			text += BarCodeFormatException.b("", 1);
			text = string.Concat(text, code[4]);
			return string.Concat(text, code[5]);
		case '4':
			text = string.Concat(text, code[0]);
			text = string.Concat(text, code[1]);
			text = string.Concat(text, code[2]);
			text = string.Concat(text, code[3]);
			text = string.Concat(text, code[4]);
			text += BarCodeFormatException.b("", 1);
			return string.Concat(text, code[5]);
		case '5':
		case '6':
		case '7':
		case '8':
		case '9':
			text = string.Concat(text, code[0]);
			text = string.Concat(text, code[1]);
			text = string.Concat(text, code[2]);
			text = string.Concat(text, code[3]);
			text = string.Concat(text, code[4]);
			text = string.Concat(text, code[5]);
			text += BarCodeFormatException.b("", 1);
			return string.Concat(text, code[6]);
		// Only a non-digit last character reaches this case, and it returns the empty string.
		default:
			return text;
		}
	}

	private static bool DecodeParityDigits(Barcode2 code)
	{
		StringBuilder digits = new StringBuilder();
		StringBuilder parity = new StringBuilder();
		for (int i = 0; i < code.ᜁ().Length; i++)
		{
			char c = code.ᜁ()[i];
			// Values 10–19 count as parity B and give digit value−10, while values 0–9 count as
			// parity A. For input values 3 and 12 the result is digits "32" and parity "AB".
			if (c >= '\n')
			{
				parity.Append('B');
				digits.Append((char)(48 + c - 10));
			}
			else
			{
				parity.Append('A');
				digits.Append((char)(48 + c));
			}
		}
		string pattern = parity.ToString();
		if (pattern != null)
		{
			if (parityPatterns == null)
			{
				Dictionary<string, int> patterns = new Dictionary<string, int>(20);
				for (int index = 0; index < 20; index++)
				{
					patterns.Add(BarCodeFormatException.b("", 17), index);
				}
				parityPatterns = patterns;
			}
			int index2;
			if (parityPatterns.TryGetValue(pattern, out index2))
			{
				// Each pair of table indices stands for one digit, index/2. Index 7, for example,
				// appends '3'.
				switch (index2)
				{
				case 0:
				case 1:
					digits.Append('0');
					break;
				case 2:
				case 3:
					digits.Append('1');
					break;
				case 4:
				case 5:
					digits.Append('2');
					break;
				case 6:
				case 7:
					digits.Append('3');
					break;
				case 8:
				case 9:
					digits.Append('4');
					break;
				case 10:
				case 11:
					digits.Append('5');
					break;
				case 12:
				case 13:
					digits.Append('6');
					break;
				case 14:
				case 15:
					digits.Append('7');
					break;
				case 16:
				case 17:
					digits.Append('8');
					break;
				case 18:
				case 19:
					digits.Append('9');
					break;
				}
			}
		}
		// The digit string must come out at 7 or 8 characters, counting any digit appended from
		// the parity pattern.
		if (digits.Length == 8 || digits.Length == 7)
		{
			code.ᜀ(digits.ToString().ToCharArray());
			return true;
		}
		return false;
	}
}

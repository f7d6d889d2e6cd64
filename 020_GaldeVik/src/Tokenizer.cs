/*
 * Turns a string with backslash escapes into plain character codes, and separately splits wide
 * characters into byte pairs. SetInput loads text and rewinds the cursor. Each MoveNext calls
 * ReadChar, which returns the next character or, for a backslash followed by a digit or letters,
 * hands off to ReadEscape. ReadEscape reads a decimal code or an escape name that LookupEscapeName
 * resolves through two lazily built static tables. Decode drives this loop over a whole string,
 * and Reset then clears the cursor state; Encode does not touch that state.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class Tokenizer
{
    /// <summary>
    /// Lazily built tables that map escape names to case numbers in LookupEscapeName: ezu holds
    /// full names and ezv holds two-letter prefixes. Both are static, so every instance shares
    /// them.
    /// </summary>
    private static Dictionary<string, int> ezu;
    private static Dictionary<string, int> ezv;

	/// <summary>
	/// Created on the first GetInstance call and returned on every later call.
	/// </summary>
	private static Tokenizer instance;

	private string input;

	/// <summary>
	/// Index of the next character to read. MoveNext sets it past the input length once the input
	/// runs out.
	/// </summary>
	private int position;

	/// <summary>
	/// Last value read by MoveNext; -1 before the first read and at the end of input.
	/// </summary>
	private int current;

	public Tokenizer()
	{
		input = "";
		current = -1;
		position = -1;
	}

	internal static Tokenizer GetInstance()
	{
		if (instance == null)
		{
			instance = new Tokenizer();
		}
		return instance;
	}

	internal string Input()
	{
		return input;
	}

	/// <summary>
	/// Rewinds to the start of the current input without replacing it.
	/// </summary>
	internal void Restart()
	{
		position = 0;
		current = -1;
	}

	/// <summary>
	/// After Reset the input is null, so SetInput must run before the next MoveNext.
	/// </summary>
	internal void Reset()
	{
		current = -1;
		input = null;
		position = -1;
	}

	internal void SetInput(string text)
	{
		input = text;
		position = 0;
		current = -1;
	}

	/// <summary>
	/// Returns the index after what was consumed, with the decoded code in value. A backslash that
	/// is last, or is followed by another backslash or a non-alphanumeric character, is yielded as
	/// itself, and only the backslash is consumed. At or past the end, value is -1 and index+1 is
	/// returned, which tells MoveNext to stop.
	/// </summary>
	private int ReadChar(int index, string text, out int value)
	{
		if (index >= text.Length)
		{
			value = -1;
			return index + 1;
		}
		if (index == text.Length - 1 || text[index] != '\\')
		{
			value = text[index++];
			return index;
		}
		if (text[index + 1] == '\\')
		{
			value = text[index++];
			return index;
		}
		if (char.IsLetterOrDigit(text[index + 1]))
		{
			return this.ReadEscape(index, text, out value);
		}
		value = text[index++];
		return index;
	}

	/// <summary>
	/// On entry, index points at the backslash, and the returned index is just past the escape.
	/// </summary>
	private int ReadEscape(int index, string text, out int value)
	{
		string digits = "";
		// The first increment skips the backslash. Digits then accumulate while the running number
		// stays under 256, so "\300" gives 30 and leaves the final 0 to be read next.
		if (index + 1 < text.Length && char.IsDigit(text[index + 1]))
		{
			index++;
			int next = index;
			while (next < index + 3 && next < text.Length && char.IsDigit(text[next]) && int.Parse(digits + text[next]) < 256)
			{
				digits += text[next];
				index++;
				next++;
			}
			value = digits.Length > 0 ? int.Parse(digits) : -1;
			return index;
		}
		// With at least two letters, up to three letters after the backslash are uppercased into a
		// name. The count that LookupEscapeName returns includes the backslash and moves index
		// past the escape.
		if (index + 2 < text.Length && char.IsLetter(text[index + 2]) && char.IsLetter(text[index + 1]))
		{
			string name = "";
			int next = index + 1;
			while (next <= index + 3 && next < text.Length && char.IsLetter(text[next]))
			{
				name += char.ToUpper(text[next]);
				next++;
			}
			if (name.Length > 0)
			{
				index += this.LookupEscapeName(name, out value);
			}
			else
			{
				value = text[index++];
			}
			return index;
		}
		if (index + 1 >= text.Length)
		{
			value = -1;
			return index;
		}
		// A single letter that does not start a name yields the backslash alone.
		value = text[index++];
		return index;
	}

	/// <summary>
	/// Returns how many characters the escape consumes, counting the backslash. That is 4 for a
	/// full three-letter name and 3 when only the first two letters match a prefix. With no match
	/// it returns 1 and value 92, the backslash code, so the letters are read afterwards as
	/// ordinary text.
	/// </summary>
	private int LookupEscapeName(string name, out int value)
	{
		int key = 8;
		int nameIndex;
		int prefixIndex;
		if (name != null)
		{
			if (ezu == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(20);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 0);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 1);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 2);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 3);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 4);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 5);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 6);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 7);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 8);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 9);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 10);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 11);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 12);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 13);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 14);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 15);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 16);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 17);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 18);
				names.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 19);
				ezu = names;
			}
			// Full names map to codes 0–7, 16–24, 26, 27 and 127.
			if (ezu.TryGetValue(name, out nameIndex))
			{
				switch (nameIndex)
				{
				case 0:
					value = 0;
					return 4;
				case 1:
					value = 1;
					return 4;
				case 2:
					value = 2;
					return 4;
				case 3:
					value = 3;
					return 4;
				case 4:
					value = 4;
					return 4;
				case 5:
					value = 5;
					return 4;
				case 6:
					value = 6;
					return 4;
				case 7:
					value = 7;
					return 4;
				case 8:
					value = 16;
					return 4;
				case 9:
					value = 17;
					return 4;
				case 10:
					value = 18;
					return 4;
				case 11:
					value = 19;
					return 4;
				case 12:
					value = 20;
					return 4;
				case 13:
					value = 21;
					return 4;
				case 14:
					value = 22;
					return 4;
				case 15:
					value = 23;
					return 4;
				case 16:
					value = 24;
					return 4;
				case 17:
					value = 26;
					return 4;
				case 18:
					value = 27;
					return 4;
				case 19:
					value = 127;
					return 4;
				}
			}
		}
		// When the full name is not listed, the first two letters are tried as a prefix, which
		// covers codes 8, 10–15, 25 and 28–31.
		string prefix = name.Substring(0, 2);
		if (prefix != null)
		{
			if (ezv == null)
			{
				Dictionary<string, int> prefixes = new Dictionary<string, int>(12);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 0);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 1);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 2);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 3);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 4);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 5);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 6);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 7);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 8);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 9);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 10);
				prefixes.Add(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key), 11);
				ezv = prefixes;
			}
			if (ezv.TryGetValue(prefix, out prefixIndex))
			{
				switch (prefixIndex)
				{
				case 0:
					value = 8;
					return 3;
				case 1:
					value = 10;
					return 3;
				case 2:
					value = 11;
					return 3;
				case 3:
					value = 12;
					return 3;
				case 4:
					value = 13;
					return 3;
				case 5:
					value = 14;
					return 3;
				case 6:
					value = 15;
					return 3;
				case 7:
					value = 25;
					return 3;
				case 8:
					value = 28;
					return 3;
				case 9:
					value = 29;
					return 3;
				case 10:
					value = 30;
					return 3;
				case 11:
					value = 31;
					return 3;
				}
			}
		}
		value = 92;
		return 1;
	}

	/// <summary>
	/// Example with "ab": position goes 0→1→2 with true results. The read at index 2 then yields -1
	/// and position 3, so the call returns false.
	/// </summary>
	internal bool MoveNext()
	{
		position = this.ReadChar(position, input, out current);
		return position <= input.Length;
	}

	internal int Current()
	{
		return current;
	}

	/// <summary>
	/// Uses the instance's cursor state and clears it afterwards, so any input set earlier is lost.
	/// </summary>
	internal string Decode(string text)
	{
		string result = "";
		this.SetInput(text);
		while (this.MoveNext())
		{
			result += (char)this.Current();
		}
		this.Reset();
		return result;
	}

	internal string Encode(string text)
	{
		if (text == null)
		{
			return null;
		}
		StringBuilder stringBuilder = new StringBuilder(100);
		string source = text;
		for (int i = 0; i < source.Length; i++)
		{
			char c = source[i];
			// A character above 255 becomes two characters, high byte then low byte: U+0141
			// becomes 0x01 then 0x41. Other characters are copied unchanged.
			if (c < '\0' || c > 'ÿ')
			{
				stringBuilder.Append((char)((c & 0xFF00) >> 8));
				stringBuilder.Append((char)(c & 0xFF));
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}
}

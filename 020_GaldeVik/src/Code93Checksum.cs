/*
 * Computes the two Code 93 check characters for a data string, each a weighted sum of character
 * values reduced modulo 47. The second check is computed over the data with the first check
 * appended.
 */
using System;
using GaldeVik.WebUI;

internal class Code93Checksum : CheckDigitBase
{
	private readonly string data;

	public Code93Checksum(string data)
	{
		this.data = data;
	}

	internal override string Compute()
	{
		// Null, empty or whitespace-only data yields null rather than check characters.
		if (data == null || data.Trim() == "")
		{
			return null;
		}
		string first = ComputeCheckCharacter(data, true);
		// The second check must include the first check character, so the calls cannot be
		// reordered.
		string second = ComputeCheckCharacter(data + first, false);
		return first + second;
	}

	private string ComputeCheckCharacter(string text, bool firstCheck)
	{
		int key = 17;
		int maxWeight = firstCheck ? 20 : 15;
		int[] weights = new int[text.Length];
		// Weights count from the rightmost character and wrap at maxWeight. For a 3-character text
		// they are 3,2,1; with maxWeight 20, the 21st character from the right gets weight 1.
		for (int index = weights.Length - 1; index >= 0; index--)
		{
			int weight = weights.Length - index;
			while (weight > maxWeight)
			{
				weight -= maxWeight;
			}
			weights[index] = weight;
		}
		int sum = 0;
		for (int i = 0; i < weights.Length; i++)
		{
			int value = 0;
			char ch = text[i];
			// Each character is looked up in up to three tables in turn; a later match overwrites
			// the value set by an earlier one.
			if (BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch.ToString()) > -1)
			{
				value = BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch);
			}
			if (BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch.ToString()) > -1)
			{
				value = ch - 65 + BarCodeHtmlHelper.DecodeString("", key).Length;
			}
			if (BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch.ToString()) > -1)
			{
				value = BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch) + 36;
			}
			sum += value * weights[i];
		}
		int check = sum % 47;
		// 0–9 map to '0'–'9', 10–35 to 'A'–'Z', and higher results come from a lookup table.
		if (check < 10)
		{
			return ((char)(48 + check)).ToString();
		}
		if (check < 36)
		{
			return ((char)(65 + check - 10)).ToString();
		}
		if (check < 43)
		{
			return BarCodeHtmlHelper.DecodeString("", key)[check - 36].ToString();
		}
		switch (check)
		{
		case 43:
			return BarCodeHtmlHelper.DecodeString("", key);
		case 44:
			return BarCodeHtmlHelper.DecodeString("", key);
		case 45:
			return BarCodeHtmlHelper.DecodeString("", key);
		case 46:
			return BarCodeHtmlHelper.DecodeString("", key);
		}
		throw new sprᤩ(BarCodeHtmlHelper.DecodeString("", key));
	}
}

/*
 * Produces one check character for a text value as an EncodedSegment's text. GetText turns away
 * empty input, and ComputeCheckDigit sums a value for each character, takes the sum modulo 43 and
 * maps the remainder back to a character.
 */
using System;
using GaldeVik.WebUI;

class CheckDigitGenerator : EncodedSegment
{
	//Copia del riferimento al code della stringa
	private readonly string m_value;

	//Costruttore
	public CheckDigitGenerator(string vCodice)
	{
		m_value = vCodice;
	}

	//Restituisce il carattere di controllo, null se il valore è vuoto
	internal override string GetText()
	{
		// Input that is only whitespace counts as empty and gives null instead of a check
		// character.
		return (m_value == null || m_value.Trim() == "") ? null : ComputeCheckDigit(m_value);
	}

	//Calcola il carattere di controllo modulo 43
	string ComputeCheckDigit(string value)
	{
		const int key = 6;
		int weightedSum = 0;

		for (int i = 0; i < value.Length; i++)
		{
			char code = value[i];
			// Each character is looked up in tables returned by BarCodeHtmlHelper.DecodeString; a
			// character that matches no branch adds nothing.
			if (BarCodeHtmlHelper.DecodeString("", key).IndexOf(code.ToString()) > -1)
			{
				weightedSum += BarCodeHtmlHelper.DecodeString("", key).IndexOf(code);
			}
			else if (BarCodeHtmlHelper.DecodeString("", key).IndexOf(code.ToString()) > -1)
			{
				weightedSum += code - 65 + BarCodeHtmlHelper.DecodeString("", key).Length;
			}
			else if (BarCodeHtmlHelper.DecodeString("", key).IndexOf(code.ToString()) > -1)
			{
				weightedSum += code - 32 - 65 + BarCodeHtmlHelper.DecodeString("", key).Length;
			}
			else if (BarCodeHtmlHelper.DecodeString("", key).IndexOf(code.ToString()) > -1)
			{
				weightedSum += BarCodeHtmlHelper.DecodeString("", key).IndexOf(code) + 36;
			}
		}

		// Remainders 0-9 map to '0'-'9', 10-35 to 'A'-'Z' and 36-42 to the decoded table; a sum of
		// 100 gives 14, which is 'E'.
		int checksum = weightedSum % 43;
		if (checksum < 10)
		{
			return ((char)(48 + checksum)).ToString();
		}
		if (checksum < 36)
		{
			return ((char)(65 + checksum - 10)).ToString();
		}
		return BarCodeHtmlHelper.DecodeString("", key)[checksum - 36].ToString();
	}
}

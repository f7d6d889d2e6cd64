/*
 * Holds static pattern tables and the string helpers that filter input, compute check digits and
 * build two- and five-digit supplement encodings. The static constructor fills every table from
 * BarCodeHtmlHelper.DecodeString once, before any static member is first used, so the encoders
 * always read populated tables. NormalizeCode picks EncodeDigitPairs or EncodeSupplementDigits by
 * input length, and both take each digit's entry from OddDigitPatterns or EvenDigitPatterns.
 */
using System;
using System.Text;

internal class EncodingTables
{
	internal static String StartPattern;
	internal static String MiddlePattern;
	internal static String EndPattern;
	internal static String SeparatorPattern;
	internal static String GuardPattern;
	internal static String[] OddDigitPatterns;
	internal static String[] EvenDigitPatterns;
	internal static String[] ThirdDigitPatterns;
	/// <summary>
	/// Indexed by the supplement check value modulo 10; EncodeSupplementDigits reads the first five
	/// characters of the chosen entry, where '1' selects the odd table and anything else the even
	/// one.
	/// </summary>
	internal static String[] CheckDigitSymbols;
	
	/// <summary>
	/// Every member is static, so an instance carries no state.
	/// </summary>
	internal EncodingTables()
	{
	}
	/// <summary>
	/// Returns text with every character that is not in allowed removed, keeping order and
	/// duplicates; text and allowed must not be null. Example: "a1b2" with allowed "0123456789"
	/// gives "12".
	/// </summary>
	internal static String KeepCharsIn(String text,String allowed)
	{
		StringBuilder sb;
		int i;

		sb = new StringBuilder();
		i = 0;
	
		while (i < text.Length)
		{
			/* Keep the input character only if it is allowed */
			if (allowed.IndexOf(text[i])>= 0)
				sb.Append(text[i]);
			i++;
		}
		return sb.ToString();
	}

	/// <summary>
	/// Filters like KeepCharsIn, then forces the result to exactly length characters by cutting the
	/// tail or padding with '0'. Null or whitespace-only text becomes all zeros. Example: "12a3"
	/// with digits allowed and length 5 gives "123" and then "12300".
	/// </summary>
	internal static String StripAndPad(string text,string allowed,int length)
	{
		if (text==null || text.Trim()=="")
		{
			text="";
		}
		String sr="";
		for (int i=0;i<text.Length;i++)
		{
			char ch=text[i];
			if (allowed.IndexOf(ch)>-1)
			{
				sr=String.Concat(sr,ch);
			}
		}
		if (sr.Length > length)
		{
			sr=sr.Remove(length,sr.Length-length);
		}
		return sr.PadRight(length,'0');
	}

	/// <summary>
	/// Chooses the encoding by length. One digit is padded with '0' to two, two go to
	/// EncodeDigitPairs, four are padded with '0' to five, five go to EncodeSupplementDigits, and
	/// longer input is cut to its first five characters. Empty input gives an empty string.
	/// </summary>
	internal static String NormalizeCode(string code)
	{
		int len=1;
		switch (code.Length)
		{
			case 0:
				return "";
			case 1:
				code=String.Concat(code,"0");
				return EncodeDigitPairs(code);
			case 2:
				return EncodeDigitPairs(code);
			case 3:
				// Three characters are first extended with a decoded string, because the
				// five-digit path reads five characters.
				code += GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
				return EncodeSupplementDigits(code);
			case 4:
				code=String.Concat(code,"0");
				return EncodeSupplementDigits(code);
			case 5:
				return EncodeSupplementDigits(code);
			default:
				code=code.Substring(0,5);
				return EncodeSupplementDigits(code);
		}
	}

	/// <summary>
	/// Weights the digits 3, 1, 3, ... starting from the right and returns the digit that brings
	/// the sum up to a multiple of ten. Example: "123" gives 3*3+2+3*1=14, and 10-4=6, so '6'.
	/// </summary>
	internal static char ComputeCheckDigit(String digits)
	{
		int sum=0, len=digits.Length, j=0;
		while (j<len)
		{
			if (j%2 != 0)
			{
				sum += digits[len-j-1]-'0';
			}
			else
			{
				sum += 3*(digits[len-j-1]-'0');
			}
			j++;
		}
		sum = 10-(sum%10);
		// A sum that is already divisible by ten gives 10 above, which maps to check digit 0.
		if (sum == 10)
			sum = 0;
		return (char)('0'+sum);
	}
	/// <summary>
	/// Encodes a two-digit supplement
	/// </summary>
	/// <param name="digits"></param>
	/// <returns></returns>
	internal static String EncodeDigitPairs(string digits)
	{
		int i=0;
		String result="";
		int basenum=0;
		int check;
		int end;
		int start;
		
		// Builds the numeric value of the digit string, so "34" becomes 34.
		while (i < digits.Length)
		{
			basenum=10*basenum+(int)digits[i]-(int)('0');
			i++;
		}
		
		check = basenum%4;	/* the value modulo 4 selects */
		end=0;				/* the pattern set of each digit */
		start=0;
		// Example: 34 % 4 = 2 gives end 0 and start 1, so the first digit comes from
		// EvenDigitPatterns and the second from OddDigitPatterns.
		switch(check)
		{				
			case 0: end=1; start=1;break;
			case 1: end=1; start=0;break;
			case 2: end=0; start=1;break;
			case 3: end=0; start=0;break;
		}
		// The output is EndPattern, then the first digit's pattern, then SeparatorPattern, then
		// the second digit's pattern. Only digits[0] and digits[1] are read, so at least two digit
		// characters are required.
		result += EndPattern;
		result += end==1?OddDigitPatterns[(int)(digits[0]-'0')]:EvenDigitPatterns[(int)(digits[0]-'0')];
		result += SeparatorPattern;
		return result + (start==1?OddDigitPatterns[(int)(digits[1]-'0')]:EvenDigitPatterns[(int)(digits[1]-'0')]);
	}
	/// <summary>
	/// Encodes a five-digit supplement
	/// </summary>
	/// <param name="digits"></param>
	/// <returns></returns>
	internal static String EncodeSupplementDigits(string digits)
	{
		String result="";
		int len=12;
		// The weights alternate 3 and 9 over five digits, and only the last decimal digit of the
		// sum is used. Example: "12345" gives 3+18+9+36+15=81, which selects CheckDigitSymbols[1].
		// At least five digit characters are required.
		int check=3*(digits[0]-'0')+9*(digits[1]-'0')+3*(digits[2]-'0')+9*(digits[3]-'0')+3*(digits[4]-'0');
		String checkdigit = CheckDigitSymbols[check%10];
		// The same decoded string opens the result and is also placed between the digits, four
		// times in all, with none after the last digit.
		result+=GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len); 
		for (int i = 0; i < 5; i++)
		{
			result+=checkdigit[i]=='1'?OddDigitPatterns[digits[i]-'0']:EvenDigitPatterns[digits[i]-'0'];
			if (i < 4)
			{
				result+=GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
			}
		}
		return result;
	}

	/// <summary>
	/// Translates a case-insensitive string of 'n' and 'w' by position. Odd positions (first,
	/// third, ...) give '1' or '2', and even positions give '0' or '*'. Any other character is
	/// dropped but still advances the position. Example: "nWwn" gives "1*20".
	/// </summary>
	internal static String EncodePattern(string pattern)
	{
		StringBuilder sb=new StringBuilder();
		pattern=pattern.ToLower();
		for (int i=0;i<pattern.Length;i++)
		{
			if ((i+1)%2!=0)
			{
				if (pattern[i]=='n')
					sb.Append('1');
				else if (pattern[i]=='w')
					sb.Append('2');
			}
			else
			{
				if (pattern[i]=='n')
					sb.Append('0');
				else if (pattern[i]=='w')
					sb.Append('*');
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Every field uses the same len argument of 14. OddDigitPatterns, EvenDigitPatterns and
	/// CheckDigitSymbols must hold ten entries each, because callers index them by a digit value or
	/// by a value modulo 10.
	/// </summary>
	static EncodingTables()
	{
		int len=14;
		StartPattern=GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
		MiddlePattern=GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
		EndPattern=GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
		SeparatorPattern=GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
		GuardPattern=GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
		OddDigitPatterns=new String[]{GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len)};
		EvenDigitPatterns=new String[]{GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len)};
		ThirdDigitPatterns=new String[]{GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len)};
		CheckDigitSymbols=new String[]{GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len)};
	}
}

/*
 * Records a token with its position and width, and parses it as hexadecimal only when it has at
 * most four characters; longer tokens yield 0.
 */
using System.Globalization;

internal struct HexToken
{
	public int Position;

	public int Width;

	public string Token;

	public bool IsLong()
	{
		return Token.Length > 4;
	}

	public HexToken(int position, int width, string token)
	{
		Position = position;
		Width = width;
		Token = token;
	}

	public int ParseHex()
	{
		if (Token.Length <= 4)
		{
			return int.Parse(Token, NumberStyles.HexNumber);
		}
		return 0;
	}
}

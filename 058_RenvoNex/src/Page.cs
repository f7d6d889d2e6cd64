using System;
using RenvoNex.Implementation.Smtp;

internal struct Page
{
	private string text;

	private SmtpStatusCode statusCode;

	private char separator;

	internal Page(SmtpStatusCode statusCode, string text, char separator)
	{
		this.statusCode = statusCode;
		this.text = text;
		this.separator = separator;
	}

	internal string Text()
	{
		return text;
	}

	internal SmtpStatusCode StatusCode()
	{
		return statusCode;
	}

	internal char Separator()
	{
		return separator;
	}

	public override string ToString()
	{
		// The code prints without sign, e.g. a code of 250 with separator '-' gives
		// "250(<name>)-text"; int.MinValue makes Math.Abs throw.
		return string.Format("{0}({1}){2}{3}", Math.Abs((int)StatusCode()), StatusCode(), Separator(), Text());
    }
}

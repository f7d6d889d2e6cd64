/*
 * Pulls text out of a string in one of two ways: if it contains a marker from a helper, the first
 * capture group of a lazily built, cached regex becomes QuotedText; otherwise splitting on double
 * quotes sets PlainText.
 */
using System;
using System.Text.RegularExpressions;

internal class QuotedTextParser
{
	private bool hasMatch;

	private string quotedText;

	private string plainText;

	private Regex regex;

	internal string QuotedText
	{
		get
		{
			return quotedText;
		}
	}

	internal string PlainText
	{
		get
		{
			return plainText;
		}
		set
		{
			plainText = value;
		}
	}

	internal bool HasMatch
	{
		get
		{
			return hasMatch;
		}
	}

	private Regex GetRegex()
	{
		if (regex == null)
		{
			regex = new Regex(Spire.CompoundFile.Doc.ClipboardData.b(string.Empty, 15));
		}
		return regex;
	}

	internal QuotedTextParser(string text)
	{
		if (text == null)
		{
			return;
		}
		if (text.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b(string.Empty, 19)) != -1)
		{
			Match match = GetRegex().Match(text);
			if (match.Groups.Count > 1)
			{
				quotedText = match.Groups[1].Value;
				hasMatch = true;
			}
			return;
		}
		char[] separator = new char[1]
		{
			'"'
		};
		string[] array = text.Split(separator);
		// No quote gives the trimmed text, two quotes give the part between them, as a "b" c
		// yields b, and any other count gives empty.
		if (array.Length == 1)
		{
			plainText = text.Trim();
			return;
		}
		if (array.Length == 3)
		{
			plainText = array[1];
		}
		else
		{
			plainText = string.Empty;
		}
	}
}

using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal partial class PageTextExtractor
{
	private static int EntryTotal;

	internal static string ExtractText(byte[] data, List<IVisibility> fontReferences, List<PdfName> fontNames, PdfDocumentWriter writer)
	{
		int stringKey = 14;
		string fontKind = string.Empty;
		if (data == null || data.Length == 0)
		{
			return PdfNamedAction.b("", stringKey);
		}
		string result;
		try
		{
			string text = string.Empty;
			bool inTextBlock = false;
			bool escaped = false;
			int stringDepth = 0;
			bool hasMappedEncoding = false;
			char[] window = new char[EntryTotal];
			for (int i = 0; i < EntryTotal; i++)
			{
				window[i] = ' ';
			}
			for (int position = 0; position < data.Length; position++)
			{
				char current = (char)data[position];
				if (MatchesAnyDelimiter(new string[] { PdfNamedAction.b("", stringKey) }, window))
				{
					int nameStart = 0;
					int operatorEnd = 0;
					for (int p = 0; p < window.Length; p++)
					{
						if (window[p] == '/')
						{
							nameStart = p;
						}
						else if (p > 0 && window[p] == 'f' && window[p - 1] == 'T')
						{
							operatorEnd = p;
							break;
						}
					}
					string windowText = new string(window);
					string operands = windowText.Substring(nameStart + 1, operatorEnd - 1 - nameStart);
					int spaceIndex = operands.IndexOf(' ');
					string fontName = operands.Substring(0, spaceIndex);
					if (fontNames.Contains(PdfName.Parse(fontName)))
					{
						PdfReference fontReference = fontReferences[fontNames.IndexOf(PdfName.Parse(fontName))] as PdfReference;
						PdfDictionary font = writer.ResolveObject((IVisibility)fontReference) as PdfDictionary;
						font.jrm(PdfNamedAction.b("", stringKey)).ToString();
						if (font.jrm(PdfNamedAction.b("", stringKey)).ToString() == PdfNamedAction.b("", stringKey))
						{
							fontKind = PdfNamedAction.b("", stringKey);
							if (font.jrx(PdfNamedAction.b("", stringKey)))
							{
								PdfName encoding = font.jrm(PdfNamedAction.b("", stringKey)) as PdfName;
								if (PdfName.AreNotEqual(encoding, (PdfName)null) && (encoding.GetEncodedValue() == PdfNamedAction.b("", stringKey) || encoding.GetEncodedValue() == PdfNamedAction.b("", stringKey)))
								{
									hasMappedEncoding = true;
								}
							}
							if (font.jrx(PdfNamedAction.b("", stringKey)))
							{
								PdfReference mapReference = font.jrm(PdfNamedAction.b("", stringKey)) as PdfReference;
								if (PdfReference.__n5feceb66ffc86f38d952786c(mapReference, (PdfReference)null) && hasMappedEncoding)
								{
									hasMappedEncoding = false;
								}
							}
						}
						else if (font.jrm(PdfNamedAction.b("", stringKey)).ToString() == PdfNamedAction.b("", stringKey))
						{
							fontKind = PdfNamedAction.b("", stringKey);
						}
					}
				}
				if (inTextBlock && stringDepth == 0)
				{
					if (MatchesAnyDelimiter(new string[] { PdfNamedAction.b("", stringKey) }, window))
					{
						text += Environment.NewLine;
					}
					else if (data[position - 1] == 10 && current == '-')
					{
						if (!text.EndsWith(Environment.NewLine))
						{
							text += Environment.NewLine;
						}
					}
					else if (MatchesAnyDelimiter(new string[] { PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey) }, window))
					{
						text += Environment.NewLine;
					}
				}
				if (stringDepth == 0 && MatchesAnyDelimiter(new string[] { PdfNamedAction.b("", stringKey) }, window))
				{
					inTextBlock = false;
					text += PdfNamedAction.b("", stringKey);
				}
				else if (current == '(' && stringDepth == 0 && !escaped)
				{
					stringDepth = 1;
				}
				else if (current == ')' && stringDepth == 1 && !escaped)
				{
					stringDepth = 0;
				}
				else if (stringDepth == 1)
				{
					if (current == '\\' && !escaped)
					{
						escaped = true;
						if (data.Length >= position + 4)
						{
							char[] ahead = new char[4];
							Array.Copy(data, position, ahead, 0, 4);
							if (new string(ahead) == PdfNamedAction.b("", stringKey))
							{
								position += 3;
								continue;
							}
						}
					}
					else
					{
						if (fontKind == PdfNamedAction.b("", stringKey) && ((current >= ' ' && current <= '~') || (current >= 128 && current < 255)))
						{
							text += current.ToString();
						}
						else if (fontKind == PdfNamedAction.b("", stringKey) && hasMappedEncoding)
						{
							text += current.ToString();
						}
						else if (fontKind == PdfNamedAction.b("", stringKey) && ((current >= 3 && current <= 'a') || (current >= 'c' && current < 226)))
						{
							current = (char)(current + 29);
							text += current.ToString();
						}
						else if (window[EntryTotal - 1] == '\0')
						{
							text += PdfNamedAction.b("", stringKey);
						}
						escaped = false;
					}
				}
				for (int k = 0; k < EntryTotal - 1; k++)
				{
					window[k] = window[k + 1];
				}
				window[EntryTotal - 1] = current;
				if (!inTextBlock && MatchesAnyDelimiter(new string[] { PdfNamedAction.b("", stringKey) }, window))
				{
					inTextBlock = true;
				}
			}
			result = text;
		}
		catch
		{
			result = PdfNamedAction.b("", stringKey);
		}
		return result;
	}

	private static bool MatchesAnyDelimiter(string[] tokens, char[] window)
	{
		foreach (string token in tokens)
		{
			bool tokenMatches;
			if (token.Length <= 1)
			{
				tokenMatches = window[EntryTotal - 3] == token[0];
			}
			else
			{
				tokenMatches = window[EntryTotal - 3] == token[0] && window[EntryTotal - 2] == token[1];
			}
			if (!tokenMatches)
			{
				continue;
			}
			char after = window[EntryTotal - 1];
			if (after != ' ' && after != '\r' && after != '\n')
			{
				continue;
			}
			char before = window[EntryTotal - 4];
			if (before == ' ' || before == '\r' || before == '\n')
			{
				return true;
			}
		}
		return false;
	}
}

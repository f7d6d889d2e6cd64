/*
 * Extracts text from a byte array by reading it one character at a time and keeping the last
 * bufferSize characters in a sliding window that is tested with MatchesAnySuffix. Suffix matches
 * switch between outside and inside a text block, pick up font selections and position lines, and
 * insert line breaks. Inside a block, characters between unescaped parentheses are appended to the
 * result, either unchanged or shifted by 29 depending on the font kind. The font kind comes from
 * resolving a font name through the parallel names and references lists and crossTable. Null or
 * empty input, and any exception, return the same fixed string.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal partial class ByteTextParser
{

	internal static string ParseText(byte[] data, List<IStatusHolder> references, List<PdfName> names, PdfCrossTable crossTable)
	{
		// Persists across iterations and changes only when a font lookup matches, so it governs
		// the decoding of every later string character.
		string fontKind = string.Empty;
		if (data == null)
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		}
		if (data.Length == 0)
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		}
		try
		{
			string text = string.Empty;
			bool inTextBlock = false;
			bool escaped = false;
			// stringState is 0 outside a parenthesized string and 1 inside one; escaped is set by
			// a backslash inside a string and cleared after the next character.
			int stringState = 0;
			string lastLine = "";
			Encoding.Default.GetString(data);
			string currentLine = "";
			// Space padding lets the suffix checks run before bufferSize characters have been
			// read; each check sees only the preceding characters, because current is shifted in
			// later.
			char[] buffer = new char[bufferSize];
			for (int i = 0; i < bufferSize; i++)
			{
				buffer[i] = ' ';
			}
			for (int index = 0; index < data.Length; index++)
			{
				char current = (char)data[index];
				string[] fontSuffixes = new string[1];
				fontSuffixes[0] = LanvoDex.Actions.PdfNamedAction.b("", 0);
				if (MatchesAnySuffix(fontSuffixes, buffer))
				{
					int slashPos = 0;
					int endPos = 0;
					// Keeps the last '/' before the first 'T' then 'f'; for a window ending "/F1
					// 12 Tf", slashPos is 0 and endPos is 8, so operand is "F1 12 " and fontName
					// is "F1".
					for (int p = 0; p < buffer.Length; p++)
					{
						if (buffer[p] == '/')
						{
							slashPos = p;
						}
						else if (buffer[p] == 'f' && buffer[p - 1] == 'T')
						{
							endPos = p;
							break;
						}
					}
					string bufferText = new string(buffer);
					string operand = bufferText.Substring(slashPos + 1, endPos - 1 - slashPos);
					int spacePos = operand.IndexOf(' ');
					string fontName = operand.Substring(0, spacePos);
					if (names.Contains(PdfName.FromString(fontName)))
					{
						// The position of the name in names selects the matching entry in
						// references.
						PdfReference reference = references[names.IndexOf(PdfName.FromString(fontName))] as PdfReference;
						PdfDictionary font = crossTable.ᜄ(reference) as PdfDictionary;
						font.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)).ToString();
						if (font.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", 0))
						{
							fontKind = LanvoDex.Actions.PdfNamedAction.b("", 0);
						}
						else if (font.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", 0))
						{
							fontKind = LanvoDex.Actions.PdfNamedAction.b("", 0);
						}
						else if (font.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 0)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", 0))
						{
							fontKind = LanvoDex.Actions.PdfNamedAction.b("", 0);
						}
					}
				}
				if (inTextBlock)
				{
					if (stringState == 0)
					{
						string[] positionSuffixes = new string[2];
						positionSuffixes[0] = LanvoDex.Actions.PdfNamedAction.b("", 0);
						positionSuffixes[1] = LanvoDex.Actions.PdfNamedAction.b("", 0);
						if (MatchesAnySuffix(positionSuffixes, buffer))
						{
							string lineText = new string(buffer);
							int firstSpace = lineText.IndexOf(' ');
							int lastSpace = lineText.LastIndexOf(' ');
							// Keeps the text between the first and last space of the window; a
							// change from the previous value starts a new output line.
							currentLine = lineText.Substring(firstSpace, lastSpace - firstSpace);
							if (currentLine != lastLine)
							{
								text += Environment.NewLine;
							}
							lastLine = currentLine;
						}
						else if (data[index - 1] != 10)
						{
							string[] newLineSuffixes = new string[3];
							newLineSuffixes[0] = LanvoDex.Actions.PdfNamedAction.b("", 0);
							newLineSuffixes[1] = LanvoDex.Actions.PdfNamedAction.b("", 0);
							newLineSuffixes[2] = LanvoDex.Actions.PdfNamedAction.b("", 0);
							if (MatchesAnySuffix(newLineSuffixes, buffer))
							{
								text += Environment.NewLine;
							}
							else
							{
								string[] emptySuffixes = new string[1];
								emptySuffixes[0] = LanvoDex.Actions.PdfNamedAction.b("", 0);
								if (MatchesAnySuffix(emptySuffixes, buffer))
								{
									text += string.Empty;
								}
							}
						}
					}
					// Stops the character that ends the block from also being handled as string
					// content.
					bool blockEnded = false;
					if (stringState == 0)
					{
						string[] endSuffixes = new string[1];
						endSuffixes[0] = LanvoDex.Actions.PdfNamedAction.b("", 0);
						if (MatchesAnySuffix(endSuffixes, buffer))
						{
							inTextBlock = false;
							text += LanvoDex.Actions.PdfNamedAction.b("", 0);
							blockEnded = true;
						}
					}
					if (!blockEnded)
					{
						if (current == '(' && stringState == 0 && !escaped)
						{
							stringState = 1;
						}
						else if (current == ')' && stringState == 1 && !escaped)
						{
							stringState = 0;
						}
						else if (stringState == 1)
						{
							if (current == '\\' && !escaped)
							{
								escaped = true;
							}
							else
							{
								if (fontKind == LanvoDex.Actions.PdfNamedAction.b("", 0))
								{
									text += current.ToString();
								}
								else if ((current >= 3 && current <= 'a') || (current >= 'c' && current < 226))
								{
									current = (char)(current + 29);
									text += current.ToString();
								}
								else if (buffer[bufferSize - 1] == 0)
								{
									text += LanvoDex.Actions.PdfNamedAction.b("", 0);
								}
								// Clearing only here means an escaped parenthesis is appended as
								// content instead of closing the string.
								escaped = false;
							}
						}
					}
				}
				for (int j = 0; j < bufferSize - 1; j++)
				{
					buffer[j] = buffer[j + 1];
				}
				buffer[bufferSize - 1] = current;
				// The begin check runs after current has entered the window, so the block starts
				// with the next character.
				if (!inTextBlock)
				{
					string[] beginSuffixes = new string[1];
					beginSuffixes[0] = LanvoDex.Actions.PdfNamedAction.b("", 0);
					if (MatchesAnySuffix(beginSuffixes, buffer))
					{
						inTextBlock = true;
					}
				}
			}
			return text;
		}
		catch
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		}
	}
}

/*
 * Pulls readable text out of a raw content-stream byte array by walking it one byte at a time,
 * with each byte widened straight to a char. A fixed-length character window holds the most recent
 * bytes, and MatchesTrailingDelimiter checks it for markers that switch between outside and inside
 * a text block and that pick a font's glyph map from fontGlyphMaps. Inside a block, the loop
 * tracks literal strings, hex strings and escapes, and decodes their bytes into the accumulated
 * text. Positioning operators such as Td, TD, Tm, T* and the quote operator add line breaks.
 * ReadOperandBeforeOperator reads the number that comes just before an operator. Any exception
 * thrown during the scan makes the method return the same fallback call that null and empty input
 * get.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal partial class ByteStreamTextParser
{
	/// <summary>
	/// Returns the decoded text. For null, empty or failing input it returns PdfNamedAction.b with
	/// key 11 instead.
	/// </summary>
	public static string ExtractText(byte[] data)
	{
		int stringKey = 11;
		if (data == null)
		{
			return PdfNamedAction.b("", stringKey);
		}
		if (data.Length == 0)
		{
			return PdfNamedAction.b("", stringKey);
		}
		string result;
		try
		{
			string text = string.Empty;
			bool inTextBlock = false;
			string previousSnapshot = null;
			string currentSnapshot = null;
			string lineTail = null;
			string lastLineTail = null;
			bool shiftGlyphs = false;
			bool escapePending = false;
			int stringState = 0;
			string hexDigits = "";
			bool hexMode = false;
			bool hexDigitPending = false;
			bool hasFontMap = false;
			string lastMatrixValue = string.Empty;
			string matrixValue = string.Empty;
			string previousMarker = string.Empty;
			string currentMarker = string.Empty;
			// The window is filled with spaces first, so marker checks on the first bytes compare
			// against spaces instead of '\0' characters.
			char[] window = new char[windowLength];
			for (int fill = 0; fill < windowLength; fill++)
			{
				window[fill] = ' ';
			}
			float currentY = 0f;
			bool firstPosition = true;
			bool arrayOnNewLine = false;
			for (int pos = 0; pos < data.Length; pos++)
			{
				char ch = (char)data[pos];
				// When a font-selection marker ends the window, the code takes the text between
				// the last '/' and the last "Tf". For example, "/F1 12 Tf" gives "F1 12 T", and
				// the font name is "F1". An unknown name clears hasFontMap but leaves glyphMap as
				// it was.
				if (fontGlyphMaps.Count > 0 && MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", stringKey) }, window))
				{
					int fontStart = 0;
					int fontEnd = 0;
					for (int scan = 0; scan < window.Length; scan++)
					{
						if (window[scan] == '/')
						{
							fontStart = scan;
						}
						else if (scan > 0 && window[scan] == 'f' && window[scan - 1] == 'T')
						{
							fontEnd = scan;
						}
					}
					string operands = new string(window).Substring(fontStart + 1, fontEnd - 1 - fontStart);
					string fontName = operands.Substring(0, operands.IndexOf(' '));
					if (!fontGlyphMaps.ContainsKey(fontName))
					{
						hasFontMap = false;
					}
					else
					{
						foreach (KeyValuePair<string, List<string>> entry in fontGlyphMaps)
						{
							if (entry.Key.Equals(fontName))
							{
								glyphMap = entry.Value;
								hasFontMap = true;
							}
						}
					}
				}
				if (inTextBlock)
				{
					if (ch == '[' && data[pos + 1] == '(' && data[pos - 1] == '\n')
					{
						arrayOnNewLine = true;
					}
					if (ch == ']' && data[pos - 1] == ')' && data[pos + 1] == ' ' && data[pos + 2] == 'T' && pos + 3 < data.Length && data[pos + 3] == 'J')
					{
						arrayOnNewLine = false;
					}
					if (ch == 'T' && data[pos + 1] == '*' && (data[pos + 2] == '[' || data[pos + 2] == '('))
					{
						text += Environment.NewLine;
					}
					// The quote operator after a closing string starts a new line, unless the text
					// already ends with '\n'.
					if (data[pos] == '\'' && data[pos - 1] == ')')
					{
						if (text.Length > 0 && text[text.Length - 1] != '\n')
						{
							text += Environment.NewLine;
						}
					}
					else if (data[pos] == 'T' && data[pos + 1] == 'D' && data[pos - 1] == ' ')
					{
						// The window does not yet contain ch, so it ends with the space before
						// "TD", and the operand read here is the y value. For example, currentY
						// 700 and "0 -14 TD" give deltaY 714, which adds a line break.
						string yValue = ReadOperandBeforeOperator(window);
						if (yValue != string.Empty)
						{
							if (firstPosition)
							{
								currentY = Convert.ToSingle(yValue);
								firstPosition = false;
							}
							else
							{
								float newY = Convert.ToSingle(yValue);
								float deltaY = currentY - newY;
								if (deltaY != 0f && newY != 0f)
								{
									text += Environment.NewLine;
								}
								currentY = newY;
							}
						}
					}
					else if (data[pos] == 'T' && data[pos + 1] == 'd' && data[pos - 1] == ' ')
					{
						// Same as TD, except that an empty operand is not skipped, so
						// Convert.ToSingle throws and the outer catch returns the fallback.
						string yValue = ReadOperandBeforeOperator(window);
						if (firstPosition)
						{
							currentY = Convert.ToSingle(yValue);
							firstPosition = false;
						}
						else
						{
							float newY = Convert.ToSingle(yValue);
							float deltaY = currentY - newY;
							if (deltaY != 0f && newY != 0f)
							{
								text += Environment.NewLine;
							}
							currentY = newY;
						}
					}
					else if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey) }, window))
					{
						text += Environment.NewLine;
					}
					else if (data[pos] == 'T' && data[pos + 1] == 'm' && data[pos - 1] == ' ' && (data[pos + 2] == '\n' || data[pos + 2] == '\r'))
					{
						// Reads the last Tm operand backwards from the byte before the space ahead
						// of "Tm", stopping at the previous space.
						string operand = string.Empty;
						for (int back = pos - 2; data[back] != ' '; back--)
						{
							operand = ((char)data[back]).ToString() + operand;
						}
						matrixValue = operand;
						if (lastMatrixValue == "")
						{
							lastMatrixValue = PdfNamedAction.b("", stringKey);
						}
						if (currentMarker != string.Empty && (Convert.ToSingle(matrixValue) < Convert.ToSingle(lastMatrixValue) || lastMatrixValue == PdfNamedAction.b("", stringKey)))
						{
							text += Environment.NewLine;
						}
						if (currentMarker != previousMarker)
						{
							text += PdfNamedAction.b("", stringKey);
						}
						previousMarker = currentMarker;
						lastMatrixValue = matrixValue;
					}
					if (stringState == 0)
					{
						// Outside a string, a Tm at the end of a line drops one trailing space so
						// that the break added for it does not leave a stray blank.
						if (data[pos] == 'T' && data[pos + 1] == 'm' && data[pos + 2] == '\n' && text.Length > 0 && text[text.Length - 1] == ' ')
						{
							text = text.Remove(text.Length - 1, 1);
						}
						if (!MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey) }, window))
						{
							if (data[pos - 1] != '\n')
							{
								if (MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey) }, window))
								{
									text += Environment.NewLine;
								}
							}
							else if (!text.EndsWith(Environment.NewLine))
							{
								// At the start of each new stream line, the text added since the
								// last line start is compared with the tail taken at the previous
								// line start.
								if (previousSnapshot == null)
								{
									previousSnapshot = PdfNamedAction.b("", stringKey);
								}
								currentSnapshot = text;
								if (previousSnapshot == PdfNamedAction.b("", stringKey))
								{
									previousSnapshot = currentSnapshot;
								}
								if (previousSnapshot.Length != currentSnapshot.Length)
								{
									try
									{
										lineTail = currentSnapshot.Substring(previousSnapshot.Length, currentSnapshot.Length - previousSnapshot.Length);
										lineTail = lineTail.Trim('\r');
										lineTail = lineTail.Trim('\n');
										lineTail = lineTail.Trim(' ');
										// If the new tail repeats the previous one, for example
										// "Total" then "Total" again, it is cut off along with one
										// more character and replaced by a line break. Errors in
										// this step are ignored.
										if (lineTail == lastLineTail)
										{
											if (lineTail.Length > 0)
											{
												text = text.Substring(0, text.Length - lineTail.Length - 1);
											}
											if (text.Length > 0 && text[text.Length - 1] != '\n')
											{
												text += Environment.NewLine;
											}
											currentSnapshot = text;
										}
										lastLineTail = lineTail;
									}
									catch (Exception)
									{
									}
								}
								previousSnapshot = currentSnapshot;
							}
						}
					}
					// Leaving the text block is only recognised outside a string, so marker bytes
					// inside parentheses do not end the block.
					if (stringState == 0 && MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", stringKey) }, window))
					{
						inTextBlock = false;
						if (!arrayOnNewLine)
						{
							text += PdfNamedAction.b("", stringKey);
						}
					}
					else if (ch == '<' && stringState == 0 && !escapePending)
					{
						hexMode = false;
						bool digitFollows = true;
						// Only a '<' followed directly by a digit is decoded. Everything up to the
						// next '>' is read in four-character hex groups.
						char afterBracket = (char)data[pos + 1];
						if (!char.IsDigit(afterBracket))
						{
							digitFollows = false;
						}
						for (int hexEnd = pos; hexEnd < data.Length - 1; hexEnd++)
						{
							if ((char)data[hexEnd] == '>' && digitFollows)
							{
								int length = hexEnd - pos - 1;
								byte[] hexBytes = new byte[length];
								Array.Copy(data, pos + 1, hexBytes, 0, length);
								UTF8Encoding encoding = new UTF8Encoding();
								int group = 0;
								byte[] quad = new byte[4];
								for (int index = 0; index < length; index++)
								{
									quad[group] = hexBytes[index];
									if (group != 3)
									{
										group++;
									}
									else
									{
										// Each group is one char code. For example, "<00480065>"
										// gives 0x48 'H' and 0x65 'e'. Codes of 5000 or more are
										// not appended.
										long code = long.Parse(encoding.GetString(quad), NumberStyles.HexNumber);
										if (code < 5000L)
										{
											text += (char)code;
											group = 0;
										}
									}
								}
								// The three bytes after '>' are checked for operator markers, and
								// a match puts the parser into hex string mode.
								char[] following = new char[3];
								Array.Copy(data, hexEnd + 1, following, 0, 3);
								string operatorText = new string(following);
								if (operatorText.IndexOf(PdfNamedAction.b("", stringKey)) != -1 || operatorText.IndexOf(PdfNamedAction.b("", stringKey)) != -1)
								{
									hexMode = true;
									stringState = 1;
								}
								break;
							}
						}
					}
					else if (ch == '(' && stringState == 0 && !escapePending)
					{
						stringState = 1;
						// The byte right after '(' is checked. If it lies outside both 32–126 and
						// 128–254, the string's bytes are shifted by 29 when they are appended.
						for (int scan = pos; data[scan] != ')'; scan++)
						{
							byte next = data[pos + 1];
							if ((next < 32 || next > 126) && (next < 128 || next >= 255))
							{
								shiftGlyphs = true;
							}
						}
					}
					else if (ch == ')' && stringState == 1 && !escapePending)
					{
						stringState = 0;
						shiftGlyphs = false;
					}
					else if (ch == '>' && stringState == 1 && !escapePending && hexMode)
					{
						stringState = 0;
						hexMode = false;
					}
					else if (stringState == 1)
					{
						if (ch == '\\' && !escapePending)
						{
							escapePending = true;
						}
						else
						{
							bool printable = (ch >= ' ' && ch <= '~') || (ch >= 128 && ch < 255);
							if (printable && hexMode)
							{
								hexDigits += ch.ToString();
								if (!hexDigitPending)
								{
									hexDigitPending = true;
								}
								else
								{
									// In hex mode, pairs of digits make one char. For example,
									// "41" gives 65 'A', and a zero result is skipped.
									ulong value = Convert.ToUInt64(hexDigits, 16);
									char decoded = Convert.ToChar(value);
									if (decoded != 0)
									{
										text += decoded.ToString();
									}
									hexDigitPending = false;
									hexDigits = string.Empty;
								}
							}
							else if (hasFontMap)
							{
								// Glyph maps are indexed by byte value. Escaped \n and \r use the
								// entries at 10 and 13 when the code is out of range.
								if (ch < glyphMap.Count)
								{
									text += glyphMap[ch];
								}
								else if (ch == 'n' && data[pos - 1] == '\\')
								{
									text += glyphMap['\n'];
								}
								else if (ch == 'r' && data[pos - 1] == '\\')
								{
									text += glyphMap['\r'];
								}
								else
								{
									text += ch.ToString();
								}
							}
							else if (shiftGlyphs)
							{
								// The shift maps low control bytes to printable ones. For example,
								// 0x03 plus 29 gives 32, a space.
								text += (char)(ch + 29);
							}
							else
							{
								text += ch.ToString();
							}
							escapePending = false;
						}
					}
				}
				// The window is shifted after processing, so all checks for byte pos see only the
				// bytes up to pos - 1.
				for (int shift = 0; shift < windowLength - 1; shift++)
				{
					window[shift] = window[shift + 1];
				}
				window[windowLength - 1] = ch;
				// Entering a text block is detected after the window is updated, so processing
				// starts from the byte after the marker.
				if (!inTextBlock && MatchesTrailingDelimiter(new string[] { PdfNamedAction.b("", stringKey) }, window))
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

	/// <summary>
	/// Walks backwards from the second-to-last window slot, skipping the trailing space, and
	/// collects characters until it reaches a space. It then reverses them. For example, a window
	/// ending "0 -14 " gives "-14". The result is empty if no earlier space is found.
	/// </summary>
	private static string ReadOperandBeforeOperator(char[] window)
	{
		string reversed = string.Empty;
		string operand = string.Empty;
		for (int index = window.Length - 2; index >= 0; index--)
		{
			char current = window[index];
			if (current == ' ')
			{
				for (int back = reversed.Length - 1; back >= 0; back--)
				{
					operand += reversed[back];
				}
				break;
			}
			reversed += current;
		}
		return operand;
	}
}

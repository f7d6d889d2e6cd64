/*
 * Turns a raw content-stream byte array into plain text by scanning it one byte at a time. A
 * fixed-length sliding character window keeps the most recent bytes, so EndsWithAnyToken can spot
 * operator tokens that end just before the current byte. Text is gathered only between the tokens
 * that switch inTextObject on and off. Parenthesised literal strings and angle-bracket hex strings
 * are decoded into the result, and positioning operators such as TD, Td and T* and the quote
 * operator add line breaks. When destinationMap holds an entry for the font named before a Tf
 * operator, string bytes are looked up in that entry's list instead of being copied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal partial class ContentParser
{
    public static string ExtractText(byte[] data)
	{
		if (data == null || data.Length == 0)
		{
			// Null or empty input gives the same DecryptString result as the catch block at the
			// end.
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 2);
		}
		try
		{
			// stringMode is 0 outside a string and 1 inside one; escaped, hexString and
			// shiftedGlyphs only matter while stringMode is 1.
			string text = string.Empty;
			bool inTextObject = false;
			string lineStart = null;
			string currentText = null;
			string lineTail = null;
			string previousTail = null;
			bool shiftedGlyphs = false;
			bool escaped = false;
			int stringMode = 0;
			string hexDigits = "";
			bool hexString = false;
			bool hasHighDigit = false;
			bool hasFontMap = false;
			// The window starts as spaces so the backward space scans for TD and Td always stop
			// inside it, even near the start of the data.
			char[] buffer = new char[bufferLength];
			for (int fill = 0; fill < bufferLength; fill++)
			{
				buffer[fill] = ' ';
			}
			float currentY = 0f;
			bool firstPosition = true;
			bool inArray = false;
			for (int position = 0; position < data.Length; position++)
			{
				// Each byte is cast straight to a char, so byte values map to chars 0–255 with no
				// encoding step.
				char current = (char)data[position];
				// nameStart ends up at the last '/' in the window and nameEnd at the last 'f' that
				// follows a 'T'. For a window ending "/F1 12 Tf", operands is "F1 12 T" and
				// fontName is "F1".
				if (destinationMap.Count > 0 && EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", 2) }, buffer))
				{
					int nameStart = 0;
					int nameEnd = 0;
					for (int scan = 0; scan < buffer.Length; scan++)
					{
						if (buffer[scan] == '/')
						{
							nameStart = scan;
						}
						else if (scan > 0 && buffer[scan] == 'f' && buffer[scan - 1] == 'T')
						{
							nameEnd = scan;
						}
					}
					string operands = new string(buffer).Substring(nameStart + 1, nameEnd - 1 - nameStart);
					string fontName = operands.Substring(0, operands.IndexOf(' '));
					// On a match, pageNames becomes that font's list and later string bytes index
					// into it. Otherwise hasFontMap is cleared and bytes take the plain paths.
					if (destinationMap.ContainsKey(fontName))
					{
						foreach (KeyValuePair<string, List<string>> entry in destinationMap)
						{
							if (entry.Key.Equals(fontName))
							{
								pageNames = new List<string>();
								pageNames = entry.Value;
								hasFontMap = true;
							}
						}
					}
					else
					{
						hasFontMap = false;
					}
				}
				if (inTextObject)
				{
					// A '[' after a line feed and before '(' starts a TJ array, and a ']' after
					// ')' followed by " TJ" ends it. While inArray is set, the end of a text
					// object adds no separator.
					if (current == '[' && data[position + 1] == 40 && data[position - 1] == 10)
					{
						inArray = true;
					}
					if (current == ']' && data[position - 1] == 41 && data[position + 1] == 32 && data[position + 2] == 84 && position + 3 < data.Length && data[position + 3] == 74)
					{
						inArray = false;
					}
					if (current == 'T' && data[position + 1] == 42 && (data[position + 2] == 91 || data[position + 2] == 40))
					{
						text += Environment.NewLine;
					}
					// A quote byte right after ')' is the quote operator. It adds a line break
					// unless the text already ends in '\n'.
					if (data[position] == 39 && data[position - 1] == 41)
					{
						if (text.Length > 0 && text[text.Length - 1] != '\n')
						{
							text += Environment.NewLine;
						}
					}
					else if (data[position] == 84 && data[position + 1] == 68 && data[position - 1] == 32)
					{
						// The current byte is 'T' and the window's last char is the space before
						// it. Scanning back from the char before that space gives the last
						// operand: for "0 -14 TD" the operand is "-14".
						int spaceIndex = buffer.Length - 2;
						while (spaceIndex >= 0 && buffer[spaceIndex] != ' ')
						{
							spaceIndex--;
						}
						string operand = spaceIndex >= 0 ? new string(buffer, spaceIndex + 1, buffer.Length - 2 - spaceIndex) : string.Empty;
						if (operand != string.Empty)
						{
							if (firstPosition)
							{
								currentY = Convert.ToSingle(operand);
								firstPosition = false;
							}
							else
							{
								float newY = Convert.ToSingle(operand);
								float delta = currentY - newY;
								// The first TD or Td only records Y. After that, a change in Y to
								// a nonzero value adds a break: 700 then 686 gives a delta of 14
								// and a new line.
								if (delta != 0f && newY != 0f)
								{
									text += Environment.NewLine;
								}
								currentY = newY;
							}
						}
					}
					else if (data[position] == 84 && data[position + 1] == 100 && data[position - 1] == 32)
					{
						int spaceIndex = buffer.Length - 2;
						while (spaceIndex >= 0 && buffer[spaceIndex] != ' ')
						{
							spaceIndex--;
						}
						string operand = spaceIndex >= 0 ? new string(buffer, spaceIndex + 1, buffer.Length - 2 - spaceIndex) : string.Empty;
						if (firstPosition)
						{
							currentY = Convert.ToSingle(operand);
							firstPosition = false;
						}
						else
						{
							float newY = Convert.ToSingle(operand);
							float delta = currentY - newY;
							if (delta != 0f && newY != 0f)
							{
								text += Environment.NewLine;
							}
							currentY = newY;
						}
					}
					else if (EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), LanvoDex.Actions.PdfNamedAction.DecryptString("", 2) }, buffer))
					{
						text += Environment.NewLine;
					}
					if (stringMode == 0)
					{
						// Before "Tm" plus a line feed, a trailing space is dropped from the text.
						if (data[position] == 84 && data[position + 1] == 109 && data[position + 2] == 10 && text.Length > 0 && text[text.Length - 1] == ' ')
						{
							text = text.Remove(text.Length - 1, 1);
						}
						if (!EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), LanvoDex.Actions.PdfNamedAction.DecryptString("", 2) }, buffer))
						{
							// At each byte after a line feed, the text added since the last
							// checkpoint is trimmed and compared with the previous segment. A
							// repeat, such as "Total" twice, is cut off with one more char and
							// replaced by a line break.
							if (data[position - 1] == 10)
							{
								if (!text.EndsWith(Environment.NewLine))
								{
									if (lineStart == null)
									{
										lineStart = LanvoDex.Actions.PdfNamedAction.DecryptString("", 2);
									}
									currentText = text;
									if (lineStart == LanvoDex.Actions.PdfNamedAction.DecryptString("", 2))
									{
										lineStart = currentText;
									}
									if (lineStart.Length != currentText.Length)
									{
										// Any Substring error here is swallowed, and lineStart
										// still moves to the current text.
										try
										{
											lineTail = currentText.Substring(lineStart.Length, currentText.Length - lineStart.Length);
											lineTail = lineTail.Trim('\r');
											lineTail = lineTail.Trim('\n');
											lineTail = lineTail.Trim(' ');
											if (lineTail == previousTail)
											{
												if (lineTail.Length > 0)
												{
													text = text.Substring(0, text.Length - lineTail.Length - 1);
												}
												if (text.Length > 0 && text[text.Length - 1] != '\n')
												{
													text += Environment.NewLine;
												}
												currentText = text;
											}
											previousTail = lineTail;
										}
										catch (Exception)
										{
										}
									}
									lineStart = currentText;
								}
							}
							else if (EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), LanvoDex.Actions.PdfNamedAction.DecryptString("", 2) }, buffer))
							{
								text += Environment.NewLine;
							}
						}
					}
					// The closing token ends the text object and appends the DecryptString
					// separator unless a TJ array is still open.
					if (stringMode == 0 && EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", 2) }, buffer))
					{
						inTextObject = false;
						if (!inArray)
						{
							text += LanvoDex.Actions.PdfNamedAction.DecryptString("", 2);
						}
					}
					else if (current == '<' && stringMode == 0 && !escaped)
					{
						hexString = false;
						// A hex string is handled only if a digit follows '<'. The loop stops at
						// the first '>' after it.
						bool startsWithDigit = char.IsDigit((char)data[position + 1]);
						for (int close = position; close < data.Length - 1; close++)
						{
							if (data[close] != '>' || !startsWithDigit)
							{
								continue;
							}
							byte[] hexBytes = new byte[close - position - 1];
							int count = 0;
							for (int source = position + 1; source < close; source++)
							{
								hexBytes[count] = data[source];
								count++;
							}
							UTF8Encoding encoding = new UTF8Encoding();
							int byteIndex = 0;
							byte[] code = new byte[4];
							// Digits are read in groups of four and parsed as hex: "<00410042>"
							// adds 'A' then 'B'. Only a group below 5000 is appended and restarts
							// the grouping.
							for (int item = 0; item < close - position - 1; item++)
							{
								code[byteIndex] = hexBytes[item];
								if (byteIndex != 3)
								{
									byteIndex++;
								}
								else
								{
									long hexValue = long.Parse(encoding.GetString(code), NumberStyles.HexNumber);
									if (hexValue < 5000L)
									{
										text += (char)hexValue;
										byteIndex = 0;
									}
								}
							}
							char[] following = new char[3];
							Array.Copy(data, close + 1, following, 0, 3);
							string next = new string(following);
							// If either token appears in the three bytes after '>', string mode is
							// entered. The same digits are then read again, as pairs, by the
							// hexString branch until the closing '>'.
							if (next.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) != -1 || next.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2)) != -1)
							{
								hexString = true;
								stringMode = 1;
							}
							break;
						}
					}
					else if (current == '(' && stringMode == 0 && !escaped)
					{
						stringMode = 1;
						int end = position;
						// Only the byte right after '(' is tested, once per step of the scan to
						// ')'. A control byte or a byte outside 128–254 sets shiftedGlyphs for the
						// whole string.
						while (data[end] != 41)
						{
							byte first = data[position + 1];
							if (first < 32 || (first > 126 && (first < 128 || first >= 255)))
							{
								shiftedGlyphs = true;
							}
							end++;
						}
					}
					else if (current == ')' && stringMode == 1 && !escaped)
					{
						stringMode = 0;
						shiftedGlyphs = false;
					}
					else if (current == '>' && stringMode == 1 && !escaped && hexString)
					{
						stringMode = 0;
						hexString = false;
					}
					else if (stringMode == 1)
					{
						if (current == '\\' && !escaped)
						{
							// A backslash makes the next byte skip delimiter handling. That byte
							// is still added as text, and escaped is cleared after it.
							escaped = true;
						}
						else
						{
							bool printable = (current >= ' ' && current <= '~') || (current >= 128 && current < 255);
							if (printable && hexString)
							{
								// Hex digits are joined in pairs, so "41" gives 'A'. A zero char
								// is dropped.
								hexDigits += current.ToString();
								if (hasHighDigit)
								{
									ulong charCode = Convert.ToUInt64(hexDigits, 16);
									char decoded = Convert.ToChar(charCode);
									if (decoded != 0)
									{
										text += decoded.ToString();
									}
									hasHighDigit = false;
									hexDigits = string.Empty;
								}
								else
								{
									hasHighDigit = true;
								}
							}
							else if (hasFontMap)
							{
								// The char code is used as an index into the font's list. The
								// escaped letters n and r map to the list entries for '\n' and
								// '\r' when the code is beyond the list.
								if (current < pageNames.Count)
								{
									text += pageNames[current];
								}
								else if (current == 'n' && data[position - 1] == 92)
								{
									text += pageNames['\n'];
								}
								else if (current == 'r' && data[position - 1] == 92)
								{
									text += pageNames['\r'];
								}
								else
								{
									text += current.ToString();
								}
							}
							else if (shiftedGlyphs)
							{
								// Shifted strings add 29 to each code, so byte 0x24 becomes 'A'.
								text += (char)(current + 29);
							}
							else
							{
								text += current.ToString();
							}
							escaped = false;
						}
					}
				}
				// The window moves left by one and takes the current byte, so token checks on the
				// next byte include it.
				for (int shift = 0; shift < bufferLength - 1; shift++)
				{
					buffer[shift] = buffer[shift + 1];
				}
				buffer[bufferLength - 1] = current;
				// The opening token turns text mode on from the next byte onward.
				if (!inTextObject && EndsWithAnyToken(new string[] { LanvoDex.Actions.PdfNamedAction.DecryptString("", 2) }, buffer))
				{
					inTextObject = true;
				}
			}
			return text;
		}
		catch
		{
			// Any exception during the scan discards the partial text and returns the
			// DecryptString fallback.
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 2);
		}
	}
}

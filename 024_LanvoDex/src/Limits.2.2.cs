/*
 * Extracts readable text from the raw bytes of a PDF content stream by scanning them one byte at a
 * time. A sliding window of the last BufferLength bytes is matched against operator markers with
 * MatchesAnySuffix to switch between inside and outside a text block. Inside a block, positioning
 * operators decide where newlines go, and literal and hex strings are decoded into characters.
 * When GroupsByKey has an entry for the font just selected, its list is stored in PendingValues
 * and used to map character codes. Any exception thrown during the scan makes the method return a
 * fixed PdfICCColor.b value instead of partial text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex.ColorSpace;

internal partial class Limits
{
	public static string DecodePdfString(byte[] data)
	{
		// Every fixed marker and fallback string in this method comes from PdfICCColor.b with this
		// key.
		const int stringKey = 15;
		if (data == null || data.Length == 0)
		{
			return PdfICCColor.b("", stringKey);
		}
		string result;
		try
		{
			string text = string.Empty;
			bool inTextBlock = false;
			string previousText = null;
			string currentText = null;
			string lastTrailing = null;
			bool shiftChars = false;
			bool escaped = false;
			int stringMode = 0;
			string hexDigits = "";
			bool hexMode = false;
			bool hexPending = false;
			bool hasFontMap = false;
			string lastLineY = string.Empty;
			string lastLineKey = string.Empty;
			string lineKey = string.Empty;
			// Sliding window of the most recent bytes, filled with spaces so that suffix checks
			// before the window fills do not see stray characters.
			char[] buffer = new char[BufferLength];
			for (int k = 0; k < BufferLength; k++)
			{
				buffer[k] = ' ';
			}
			float lastX = 0f;
			bool firstPosition = true;
			bool inArray = false;
			for (int index = 0; index < data.Length; index++)
			{
				char current = (char)data[index];
				// Font selection: the window positions of the last '/' and the last "Tf" bound the
				// font name. For "/F1 12 Tf", fontPart is "F1 12 T" and fontKey is "F1", which
				// selects that key's list in GroupsByKey as PendingValues.
				if (GroupsByKey.Count > 0 && MatchesAnySuffix(new string[] { PdfICCColor.b("", stringKey) }, buffer))
				{
					int start = 0;
					int end = 0;
					for (int k = 0; k < buffer.Length; k++)
					{
						if (buffer[k] == '/')
						{
							start = k;
						}
						else if (k > 0 && buffer[k] == 'f' && buffer[k - 1] == 'T')
						{
							end = k;
						}
					}
					string line = new string(buffer);
					string fontPart = line.Substring(start + 1, end - 1 - start);
					string fontKey = fontPart.Substring(0, fontPart.IndexOf(' '));
					if (!GroupsByKey.ContainsKey(fontKey))
					{
						hasFontMap = false;
					}
					else
					{
						foreach (KeyValuePair<string, List<string>> pair in GroupsByKey)
						{
							if (pair.Key.Equals(fontKey))
							{
								PendingValues = pair.Value;
								hasFontMap = true;
							}
						}
					}
				}
				if (inTextBlock)
				{
					// The index - 1 and index + 1 lookaheads read outside data at either end of
					// the array, and the outer catch turns the resulting exception into the
					// fallback result.
					if (current == '[' && data[index + 1] == '(' && data[index - 1] == '\n')
					{
						inArray = true;
					}
					if (current == ']' && data[index - 1] == ')' && data[index + 1] == ' ' && data[index + 2] == 'T' && index + 3 < data.Length && data[index + 3] == 'J')
					{
						inArray = false;
					}
					if (current == 'T' && data[index + 1] == '*' && (data[index + 2] == '[' || data[index + 2] == '('))
					{
						text += Environment.NewLine;
					}
					if (data[index] == '\'' && data[index - 1] == ')')
					{
						if (text.Length > 0 && text[text.Length - 1] != '\n')
						{
							text += Environment.NewLine;
						}
					}
					else if (data[index] == 'T' && data[index + 1] == 'D' && data[index - 1] == ' ')
					{
						// The window's last byte is the space before "TD", so the walk starts one
						// position earlier and collects the operand right to left. For "0 -14.5
						// TD" it gathers "5.41-" and reverses it into "-14.5".
						string number = string.Empty;
						string reversed = string.Empty;
						for (int k = buffer.Length - 2; k >= 0; k--)
						{
							if (buffer[k] == ' ')
							{
								for (int j = reversed.Length - 1; j >= 0; j--)
								{
									number += reversed[j];
								}
								break;
							}
							reversed += buffer[k];
						}
						if (number != string.Empty)
						{
							// The first operand only seeds lastX. After that, a new line is
							// started when the value changes and is not zero.
							if (firstPosition)
							{
								lastX = Convert.ToSingle(number);
								firstPosition = false;
							}
							else
							{
								float value = Convert.ToSingle(number);
								float difference = lastX - value;
								if (difference != 0f && value != 0f)
								{
									text += Environment.NewLine;
								}
								lastX = value;
							}
						}
					}
					else if (data[index] == 'T' && data[index + 1] == 'd' && data[index - 1] == ' ')
					{
						string number = string.Empty;
						string reversed = string.Empty;
						for (int k = buffer.Length - 2; k >= 0; k--)
						{
							if (buffer[k] == ' ')
							{
								for (int j = reversed.Length - 1; j >= 0; j--)
								{
									number += reversed[j];
								}
								break;
							}
							reversed += buffer[k];
						}
						if (firstPosition)
						{
							lastX = Convert.ToSingle(number);
							firstPosition = false;
						}
						else
						{
							float value = Convert.ToSingle(number);
							float difference = lastX - value;
							if (difference != 0f && value != 0f)
							{
								text += Environment.NewLine;
							}
							lastX = value;
						}
					}
					else if (MatchesAnySuffix(new string[] { PdfICCColor.b("", stringKey), PdfICCColor.b("", stringKey), PdfICCColor.b("", stringKey) }, buffer))
					{
						text += Environment.NewLine;
					}
					else if (data[index] == 'T' && data[index + 1] == 'm' && data[index - 1] == ' ' && (data[index + 2] == '\n' || data[index + 2] == '\r'))
					{
						// Copies the operand immediately before " Tm", read backwards until a
						// space, as the line's vertical position.
						string lineY = string.Empty;
						for (int k = index - 2; data[k] != ' '; k--)
						{
							lineY = ((char)data[k]).ToString() + lineY;
						}
						if (lastLineY == "")
						{
							lastLineY = PdfICCColor.b("", stringKey);
						}
						// A newline is emitted only when lineKey is non-empty and the position
						// moved down or no earlier position was seen.
						if (lineKey != string.Empty && (Convert.ToSingle(lineY) < Convert.ToSingle(lastLineY) || lastLineY == PdfICCColor.b("", stringKey)))
						{
							text += Environment.NewLine;
						}
						if (lineKey != lastLineKey)
						{
							text += PdfICCColor.b("", stringKey);
						}
						lastLineKey = lineKey;
						lastLineY = lineY;
					}
					if (stringMode == 0)
					{
						if (data[index] == 'T' && data[index + 1] == 'm' && data[index + 2] == '\n' && text.Length > 0 && text[text.Length - 1] == ' ')
						{
							text = text.Remove(text.Length - 1, 1);
						}
						if (!MatchesAnySuffix(new string[] { PdfICCColor.b("", stringKey), PdfICCColor.b("", stringKey) }, buffer))
						{
							if (data[index - 1] != '\n')
							{
								if (MatchesAnySuffix(new string[] { PdfICCColor.b("", stringKey), PdfICCColor.b("", stringKey), PdfICCColor.b("", stringKey) }, buffer))
								{
									text += Environment.NewLine;
								}
							}
							else if (!text.EndsWith(Environment.NewLine))
							{
								// At the start of a source line, the text added since the last
								// snapshot is compared with the previous addition. For "Hello"
								// growing to "Hello World", where the previous addition was also
								// "World", the text is cut back to "Hello" and ends with a
								// newline. This suppresses a segment that is repeated. Any
								// exception in this step is swallowed.
								if (previousText == null)
								{
									previousText = PdfICCColor.b("", stringKey);
								}
								currentText = text;
								if (previousText == PdfICCColor.b("", stringKey))
								{
									previousText = currentText;
								}
								if (previousText.Length != currentText.Length)
								{
									try
									{
										string trailing = currentText.Substring(previousText.Length, currentText.Length - previousText.Length).Trim('\r').Trim('\n').Trim(' ');
										if (trailing == lastTrailing)
										{
											if (trailing.Length > 0)
											{
												text = text.Substring(0, text.Length - trailing.Length - 1);
											}
											if (text.Length > 0 && text[text.Length - 1] != '\n')
											{
												text += Environment.NewLine;
											}
											currentText = text;
										}
										lastTrailing = trailing;
									}
									catch (Exception)
									{
									}
								}
								previousText = currentText;
							}
						}
					}
					if (stringMode == 0 && MatchesAnySuffix(new string[] { PdfICCColor.b("", stringKey) }, buffer))
					{
						inTextBlock = false;
						if (!inArray)
						{
							text += PdfICCColor.b("", stringKey);
						}
					}
					else if (current == '<' && stringMode == 0 && !escaped)
					{
						hexMode = false;
						// Only a '<' followed by a digit is decoded here. The bytes up to the next
						// '>' are read as four-digit hex codes, so "<00480065>" gives 'H' and 'e'.
						bool hexString = char.IsDigit((char)data[index + 1]);
						for (int end = index; end < data.Length - 1; end++)
						{
							if ((char)data[end] != '>' || !hexString)
							{
								continue;
							}
							byte[] hexBytes = new byte[end - index - 1];
							int count = 0;
							for (int k = index + 1; k < end; k++)
							{
								hexBytes[count] = data[k];
								count++;
							}
							UTF8Encoding encoding = new UTF8Encoding();
							int filled = 0;
							byte[] group = new byte[4];
							for (int k = 0; k < end - index - 1; k++)
							{
								group[filled] = hexBytes[k];
								if (filled != 3)
								{
									filled++;
								}
								else
								{
									long code = long.Parse(encoding.GetString(group), NumberStyles.HexNumber);
									// Codes of 5000 or more are not appended. filled then stays at
									// 3, so the next digit overwrites the last slot of the group.
									if (code < 5000L)
									{
										text += (char)code;
										filled = 0;
									}
								}
							}
							char[] suffix = new char[3];
							Array.Copy(data, end + 1, suffix, 0, 3);
							string after = new string(suffix);
							// The three bytes after '>' are checked for markers. The loop index is
							// not advanced past the string, so in hex mode the same digits are
							// visited again on later iterations.
							if (after.IndexOf(PdfICCColor.b("", stringKey)) != -1 || after.IndexOf(PdfICCColor.b("", stringKey)) != -1)
							{
								hexMode = true;
								stringMode = 1;
							}
							break;
						}
					}
					else if (current == '(' && stringMode == 0 && !escaped)
					{
						stringMode = 1;
						byte next = data[index + 1];
						for (int k = index; data[k] != ')'; k++)
						{
							// The check uses the byte right after '(' on every pass until ')'. An
							// unprintable first byte turns on the +29 shift for the whole string.
							if ((next < 32 || next > 126) && (next < 128 || next >= 255))
							{
								shiftChars = true;
							}
						}
					}
					else if (current == ')' && stringMode == 1 && !escaped)
					{
						stringMode = 0;
						shiftChars = false;
					}
					else if (current == '>' && stringMode == 1 && !escaped && hexMode)
					{
						stringMode = 0;
						hexMode = false;
					}
					else if (stringMode == 1)
					{
						if (current == '\\' && !escaped)
						{
							escaped = true;
						}
						else
						{
							bool printable = (current >= ' ' && current <= '~') || (current >= 128 && current < 255);
							if (printable && hexMode)
							{
								hexDigits += current.ToString();
								if (!hexPending)
								{
									hexPending = true;
								}
								else
								{
									// In hex mode, two printable digits form one character, so
									// "41" becomes 'A'. A zero result is dropped.
									char decoded = Convert.ToChar(Convert.ToUInt64(hexDigits, 16));
									if (decoded != 0)
									{
										text += decoded.ToString();
									}
									hexPending = false;
									hexDigits = string.Empty;
								}
							}
							else if (!hasFontMap)
							{
								// Without a font map the byte is used as is, or shifted by 29 so
								// that 0x24 becomes 'A'.
								text += shiftChars ? (char)(current + 29) : current;
							}
							else if (current < PendingValues.Count)
							{
								text += PendingValues[current];
							}
							else if (current == 'n' && data[index - 1] == '\\')
							{
								text += PendingValues['\n'];
							}
							else if (current == 'r' && data[index - 1] == '\\')
							{
								text += PendingValues['\r'];
							}
							else
							{
								text += current.ToString();
							}
							escaped = false;
						}
					}
				}
				// The window is shifted only after the byte has been handled, so every suffix
				// check earlier in this pass sees the bytes before current.
				for (int k = 0; k < BufferLength - 1; k++)
				{
					buffer[k] = buffer[k + 1];
				}
				buffer[BufferLength - 1] = current;
				if (!inTextBlock && MatchesAnySuffix(new string[] { PdfICCColor.b("", stringKey) }, buffer))
				{
					inTextBlock = true;
				}
			}
			result = text;
		}
		catch
		{
			result = PdfICCColor.b("", stringKey);
		}
		return result;
	}
}

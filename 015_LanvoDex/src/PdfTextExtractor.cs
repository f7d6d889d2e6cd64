using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal class PdfTextExtractor
{
	private static int bufferSize;

	private static Dictionary<string, List<string>> glyphMaps;

	private static List<string> currentGlyphMap;

	public static string ExtractText(byte[] data)
	{
		int key = 14;
		if (data == null || data.Length == 0)
		{
			return PdfNamedAction.b("", key);
		}
		string result;
		try
		{
			string text = string.Empty;
			bool inTextBlock = false;
			string previousText = null;
			string currentText = null;
			string addedLine = null;
			string lastAddedLine = null;
			bool shiftCharacters = false;
			bool escaped = false;
			int stringState = 0;
			string hexDigits = "";
			bool hexText = false;
			bool hexPending = false;
			bool useGlyphMap = false;
			string lastMatrixY = string.Empty;
			string matrixY = string.Empty;
			string lastTextValue = string.Empty;
			string textValue = string.Empty;
			char[] buffer = new char[bufferSize];
			for (int k = 0; k < bufferSize; k++)
			{
				buffer[k] = ' ';
			}
			float lineY = 0f;
			bool firstLine = true;
			bool insideArray = false;
			for (int index = 0; index < data.Length; index++)
			{
				char current = (char)data[index];
				if (glyphMaps != null && glyphMaps.Count > 0 && EndsWithOperator(new string[] { PdfNamedAction.b("", key) }, buffer))
				{
					int nameStart = 0;
					int nameEnd = 0;
					for (int k = 0; k < buffer.Length; k++)
					{
						if (buffer[k] == '/')
						{
							nameStart = k;
						}
						else if (k > 0 && buffer[k] == 'f' && buffer[k - 1] == 'T')
						{
							nameEnd = k;
						}
					}
					string bufferText = new string(buffer);
					string fontPart = bufferText.Substring(nameStart + 1, nameEnd - 1 - nameStart);
					int space = fontPart.IndexOf(' ');
					string fontName = fontPart.Substring(0, space);
					if (glyphMaps.ContainsKey(fontName))
					{
						foreach (KeyValuePair<string, List<string>> entry in glyphMaps)
						{
							if (entry.Key.Equals(fontName))
							{
								currentGlyphMap = new List<string>();
								currentGlyphMap = entry.Value;
								useGlyphMap = true;
							}
						}
					}
					else
					{
						useGlyphMap = false;
					}
				}
				if (inTextBlock)
				{
					if (current == '[' && data[index + 1] == '(' && data[index - 1] == '\n')
					{
						insideArray = true;
					}
					if (current == ']' && data[index - 1] == ')' && data[index + 1] == ' ' && data[index + 2] == 'T' && data[index + 3] == 'J')
					{
						insideArray = false;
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
						string operand = ReadOperandBefore(buffer);
						if (operand != string.Empty)
						{
							if (firstLine)
							{
								lineY = Convert.ToSingle(operand);
								firstLine = false;
							}
							else
							{
								float y = Convert.ToSingle(operand);
								float delta = lineY - y;
								if (delta != 0f && y != 0f)
								{
									text += Environment.NewLine;
								}
								lineY = y;
							}
						}
					}
					else if (data[index] == 'T' && data[index + 1] == 'd' && data[index - 1] == ' ')
					{
						string operand = ReadOperandBefore(buffer);
						if (firstLine)
						{
							lineY = Convert.ToSingle(operand);
							firstLine = false;
						}
						else
						{
							float y = Convert.ToSingle(operand);
							float delta = lineY - y;
							if (delta != 0f && y != 0f)
							{
								text += Environment.NewLine;
							}
							lineY = y;
						}
					}
					else if (EndsWithOperator(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, buffer))
					{
						text += Environment.NewLine;
					}
					else if (data[index] == 'T' && data[index + 1] == 'm' && data[index - 1] == ' ' && (data[index + 2] == '\n' || data[index + 2] == '\r'))
					{
						string y = string.Empty;
						for (int k = index - 2; data[k] != ' '; k--)
						{
							y = ((char)data[k]).ToString() + y;
						}
						matrixY = y;
						if (lastMatrixY == "")
						{
							lastMatrixY = PdfNamedAction.b("", key);
						}
						if (textValue != string.Empty)
						{
							if (Convert.ToSingle(matrixY) < Convert.ToSingle(lastMatrixY) || lastMatrixY == PdfNamedAction.b("", key))
							{
								text += Environment.NewLine;
							}
						}
						if (textValue != lastTextValue)
						{
							text += PdfNamedAction.b("", key);
						}
						lastTextValue = textValue;
						lastMatrixY = matrixY;
					}
					if (stringState == 0)
					{
						if (data[index] == 'T' && data[index + 1] == 'm' && data[index + 2] == '\n' && text.Length > 0 && text[text.Length - 1] == ' ')
						{
							text = text.Remove(text.Length - 1, 1);
						}
						if (!EndsWithOperator(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, buffer))
						{
							if (data[index - 1] != '\n')
							{
								if (EndsWithOperator(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, buffer))
								{
									text += Environment.NewLine;
								}
								else if (EndsWithOperator(new string[] { PdfNamedAction.b("", key) }, buffer))
								{
									text += string.Empty;
								}
							}
							else if (!text.EndsWith(Environment.NewLine))
							{
								if (previousText == null)
								{
									previousText = PdfNamedAction.b("", key);
								}
								currentText = text;
								if (previousText == PdfNamedAction.b("", key))
								{
									previousText = currentText;
								}
								if (previousText.Length != currentText.Length)
								{
									try
									{
										addedLine = currentText.Substring(previousText.Length, currentText.Length - previousText.Length);
										addedLine = addedLine.Trim(new char[] { '\r' });
										addedLine = addedLine.Trim(new char[] { '\n' });
										addedLine = addedLine.Trim(new char[] { ' ' });
										if (addedLine == lastAddedLine)
										{
											if (addedLine.Length > 0)
											{
												text = text.Substring(0, text.Length - addedLine.Length - 1);
											}
											if (text.Length > 0 && text[text.Length - 1] != '\n')
											{
												text += Environment.NewLine;
											}
											currentText = text;
										}
										lastAddedLine = addedLine;
									}
									catch (Exception)
									{
									}
								}
								previousText = currentText;
							}
						}
					}
					if (stringState == 0 && EndsWithOperator(new string[] { PdfNamedAction.b("", key) }, buffer))
					{
						inTextBlock = false;
						if (!insideArray)
						{
							text += PdfNamedAction.b("", key);
						}
					}
					else if (current == '<' && stringState == 0 && !escaped)
					{
						hexText = false;
						char next = (char)data[index + 1];
						bool digitFollows = char.IsDigit(next);
						for (int end = index; end < data.Length - 1; end++)
						{
							char endChar = (char)data[end];
							if (endChar == '>' && digitFollows)
							{
								byte[] hexBytes = new byte[end - index - 1];
								int count = 0;
								for (int k = index + 1; k < end; k++)
								{
									hexBytes[count] = data[k];
									count++;
								}
								UTF8Encoding encoding = new UTF8Encoding();
								int digitCount = 0;
								byte[] code = new byte[4];
								for (int k = 0; k < end - index - 1; k++)
								{
									code[digitCount] = hexBytes[k];
									if (digitCount != 3)
									{
										digitCount++;
									}
									else
									{
										string codeText = encoding.GetString(code);
										long value = long.Parse(codeText, NumberStyles.HexNumber);
										if (value < 5000L)
										{
											char decoded = (char)value;
											text += decoded;
											digitCount = 0;
										}
									}
								}
								char[] suffix = new char[3];
								Array.Copy(data, end + 1, suffix, 0, 3);
								string suffixText = new string(suffix);
								if (suffixText.IndexOf(PdfNamedAction.b("", key)) != -1 || suffixText.IndexOf(PdfNamedAction.b("", key)) != -1)
								{
									hexText = true;
									stringState = 1;
								}
								break;
							}
						}
					}
					else if (current == '(' && stringState == 0 && !escaped)
					{
						stringState = 1;
						for (int end = index; data[end] != ')'; end++)
						{
							byte next = data[index + 1];
							if ((next < 32 || next > 126) && (next < 128 || next >= 255))
							{
								shiftCharacters = true;
							}
						}
					}
					else if (current == ')' && stringState == 1 && !escaped)
					{
						stringState = 0;
						shiftCharacters = false;
						if (!insideArray)
						{
							text += string.Empty;
						}
					}
					else if (current == '>' && stringState == 1 && !escaped && hexText)
					{
						stringState = 0;
						hexText = false;
					}
					else if (stringState == 1)
					{
						if (current == '\\' && !escaped)
						{
							escaped = true;
						}
						else
						{
							bool printable = (current >= ' ' && current <= '~') || (current >= 128 && current < 255);
							if (printable && hexText)
							{
								hexDigits += current.ToString();
								if (!hexPending)
								{
									hexPending = true;
								}
								else
								{
									ulong value = Convert.ToUInt64(hexDigits.ToString(), 16);
									char decoded = Convert.ToChar(value);
									if (decoded != 0)
									{
										text += decoded.ToString();
									}
									hexPending = false;
									hexDigits = string.Empty;
								}
							}
							else if (useGlyphMap)
							{
								if (current < currentGlyphMap.Count)
								{
									text += currentGlyphMap[(int)current];
								}
								else if (current == 'n' && data[index - 1] == '\\')
								{
									text += currentGlyphMap['\n'];
								}
								else if (current == 'r' && data[index - 1] == '\\')
								{
									text += currentGlyphMap['\r'];
								}
								else
								{
									text += current.ToString();
								}
							}
							else if (shiftCharacters)
							{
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
				for (int k = 0; k < bufferSize - 1; k++)
				{
					buffer[k] = buffer[k + 1];
				}
				buffer[bufferSize - 1] = current;
				if (!inTextBlock && EndsWithOperator(new string[] { PdfNamedAction.b("", key) }, buffer))
				{
					inTextBlock = true;
				}
			}
			result = text;
		}
		catch
		{
			result = PdfNamedAction.b("", key);
		}
		return result;
	}

	internal static string ExtractTextWithOption(byte[] data, bool option)
	{
		int key = 0;
		if (data == null || data.Length == 0)
		{
			return PdfNamedAction.b("", key);
		}
		string result;
		try
		{
			string text = string.Empty;
			bool inTextBlock = false;
			string previousText = null;
			string currentText = null;
			string addedLine = null;
			string lastAddedLine = null;
			bool escaped = false;
			int hexState = 0;
			char[] buffer = new char[bufferSize];
			for (int k = 0; k < bufferSize; k++)
			{
				buffer[k] = ' ';
			}
			bool hexPending = false;
			string hexDigits = string.Empty;
			float lineY = 0f;
			bool firstLine = true;
			for (int index = 0; index < data.Length; index++)
			{
				char current = (char)data[index];
				if (inTextBlock)
				{
					if (data[index] == '\'' && data[index - 1] == ')')
					{
						if (text.Length > 0 && text[text.Length - 1] != '\n')
						{
							text += Environment.NewLine;
						}
					}
					else if (data[index] == 'T' && data[index + 1] == 'D' && data[index - 1] == ' ')
					{
						string operand = ReadOperandBefore(buffer);
						if (firstLine)
						{
							lineY = Convert.ToSingle(operand);
							firstLine = false;
						}
						else
						{
							float y = Convert.ToSingle(operand);
							float delta = lineY - y;
							if (delta != 0f && y != 0f)
							{
								text += Environment.NewLine;
							}
							lineY = y;
						}
					}
					else if (data[index] == 'T' && data[index + 1] == 'd' && data[index - 1] == ' ')
					{
						string operand = ReadOperandBefore(buffer);
						if (firstLine)
						{
							lineY = Convert.ToSingle(operand);
							firstLine = false;
						}
						else
						{
							float y = Convert.ToSingle(operand);
							float delta = lineY - y;
							if (delta != 0f && y != 0f)
							{
								text += Environment.NewLine;
							}
							lineY = y;
						}
					}
					else if (EndsWithOperator(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, buffer))
					{
						text += Environment.NewLine;
					}
					else if (data[index] == 'T' && data[index + 1] == 'm' && data[index - 1] == ' ' && data[index + 2] == '\n')
					{
						text += Environment.NewLine;
					}
					if (hexState == 0)
					{
						if (data[index] == 'T' && data[index + 1] == 'm' && data[index + 2] == '\n' && text.Length > 0 && text[text.Length - 1] == ' ')
						{
							text = text.Remove(text.Length - 1, 1);
						}
						if (!EndsWithOperator(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, buffer))
						{
							if (data[index - 1] != '\n')
							{
								if (EndsWithOperator(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, buffer))
								{
									text += Environment.NewLine;
								}
								else if (EndsWithOperator(new string[] { PdfNamedAction.b("", key) }, buffer))
								{
									text += string.Empty;
								}
							}
							else if (!text.EndsWith(Environment.NewLine))
							{
								if (previousText == null)
								{
									previousText = PdfNamedAction.b("", key);
								}
								currentText = text;
								if (previousText == PdfNamedAction.b("", key))
								{
									previousText = currentText;
								}
								if (previousText.Length != currentText.Length)
								{
									try
									{
										addedLine = currentText.Substring(previousText.Length, currentText.Length - previousText.Length);
										addedLine = addedLine.Trim(new char[] { '\r' });
										addedLine = addedLine.Trim(new char[] { '\n' });
										addedLine = addedLine.Trim(new char[] { ' ' });
										if (addedLine == lastAddedLine)
										{
											if (addedLine.Length > 0)
											{
												text = text.Substring(0, text.Length - addedLine.Length - 1);
											}
											if (text.Length > 0 && text[text.Length - 1] != '\n')
											{
												text += Environment.NewLine;
											}
											currentText = text;
										}
										lastAddedLine = addedLine;
									}
									catch (Exception)
									{
									}
								}
								previousText = currentText;
							}
						}
					}
					if (hexState == 0 && EndsWithOperator(new string[] { PdfNamedAction.b("", key) }, buffer))
					{
						inTextBlock = false;
						text += PdfNamedAction.b("", key);
					}
					else if (current == '<' && hexState == 0 && !escaped)
					{
						hexState = 1;
					}
					else if (current == '>' && hexState == 1 && !escaped)
					{
						hexState = 0;
						text += PdfNamedAction.b("", key);
					}
					else if (hexState == 1)
					{
						if (current == '\\' && !escaped)
						{
							escaped = true;
						}
						else
						{
							bool printable = (current >= ' ' && current <= '~') || (current >= 128 && current < 255);
							if (printable)
							{
								hexDigits += current.ToString();
								if (!hexPending)
								{
									hexPending = true;
								}
								else
								{
									ulong value = Convert.ToUInt64(hexDigits.ToString(), 16);
									char decoded = Convert.ToChar(value);
									text += decoded.ToString();
									hexPending = false;
									hexDigits = string.Empty;
								}
							}
							escaped = false;
						}
					}
				}
				for (int k = 0; k < bufferSize - 1; k++)
				{
					buffer[k] = buffer[k + 1];
				}
				buffer[bufferSize - 1] = current;
				if (!inTextBlock && EndsWithOperator(new string[] { PdfNamedAction.b("", key) }, buffer))
				{
					inTextBlock = true;
				}
			}
			result = text;
		}
		catch
		{
			result = PdfNamedAction.b("", key);
		}
		return result;
	}

	private static string ReadOperandBefore(char[] buffer)
	{
		string operand = string.Empty;
		string reversed = string.Empty;
		for (int k = buffer.Length - 2; k >= 0; k--)
		{
			char c = buffer[k];
			if (c == ' ')
			{
				for (int j = reversed.Length - 1; j >= 0; j--)
				{
					operand += reversed[j];
				}
				break;
			}
			reversed += c;
		}
		return operand;
	}

	private static bool EndsWithOperator(string[] operators, char[] buffer)
	{
		for (int k = 0; k < operators.Length; k++)
		{
			string op = operators[k];
			char last = buffer[bufferSize - 1];
			char before = buffer[bufferSize - 4];
			bool lastIsSeparator = last == ' ' || last == '\r' || last == '\n';
			bool beforeIsSeparator = before == ' ' || before == '\r' || before == '\n';
			if (op.Length <= 1)
			{
				if (buffer[bufferSize - 3] == op[0] && lastIsSeparator && beforeIsSeparator)
				{
					return true;
				}
			}
			else if (buffer[bufferSize - 3] == op[0] && buffer[bufferSize - 2] == op[1] && lastIsSeparator && beforeIsSeparator)
			{
				return true;
			}
		}
		return false;
	}

	internal static string LookupGlyphName(string name)
	{
		int key = 19;
		if (name == null)
		{
			return name;
		}
		if (ActionCodeTable.aqct == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(155);
			table.Add(PdfNamedAction.b("", key), 0);
			table.Add(PdfNamedAction.b("", key), 1);
			table.Add(PdfNamedAction.b("", key), 2);
			table.Add(PdfNamedAction.b("", key), 3);
			table.Add(PdfNamedAction.b("", key), 4);
			table.Add(PdfNamedAction.b("", key), 5);
			table.Add(PdfNamedAction.b("", key), 6);
			table.Add(PdfNamedAction.b("", key), 7);
			table.Add(PdfNamedAction.b("", key), 8);
			table.Add(PdfNamedAction.b("", key), 9);
			table.Add(PdfNamedAction.b("", key), 10);
			table.Add(PdfNamedAction.b("", key), 11);
			table.Add(PdfNamedAction.b("", key), 12);
			table.Add(PdfNamedAction.b("", key), 13);
			table.Add(PdfNamedAction.b("", key), 14);
			table.Add(PdfNamedAction.b("", key), 15);
			table.Add(PdfNamedAction.b("", key), 16);
			table.Add(PdfNamedAction.b("", key), 17);
			table.Add(PdfNamedAction.b("", key), 18);
			table.Add(PdfNamedAction.b("", key), 19);
			table.Add(PdfNamedAction.b("", key), 20);
			table.Add(PdfNamedAction.b("", key), 21);
			table.Add(PdfNamedAction.b("", key), 22);
			table.Add(PdfNamedAction.b("", key), 23);
			table.Add(PdfNamedAction.b("", key), 24);
			table.Add(PdfNamedAction.b("", key), 25);
			table.Add(PdfNamedAction.b("", key), 26);
			table.Add(PdfNamedAction.b("", key), 27);
			table.Add(PdfNamedAction.b("", key), 28);
			table.Add(PdfNamedAction.b("", key), 29);
			table.Add(PdfNamedAction.b("", key), 30);
			table.Add(PdfNamedAction.b("", key), 31);
			table.Add(PdfNamedAction.b("", key), 32);
			table.Add(PdfNamedAction.b("", key), 33);
			table.Add(PdfNamedAction.b("", key), 34);
			table.Add(PdfNamedAction.b("", key), 35);
			table.Add(PdfNamedAction.b("", key), 36);
			table.Add(PdfNamedAction.b("", key), 37);
			table.Add(PdfNamedAction.b("", key), 38);
			table.Add(PdfNamedAction.b("", key), 39);
			table.Add(PdfNamedAction.b("", key), 40);
			table.Add(PdfNamedAction.b("", key), 41);
			table.Add(PdfNamedAction.b("", key), 42);
			table.Add(PdfNamedAction.b("", key), 43);
			table.Add(PdfNamedAction.b("", key), 44);
			table.Add(PdfNamedAction.b("", key), 45);
			table.Add(PdfNamedAction.b("", key), 46);
			table.Add(PdfNamedAction.b("", key), 47);
			table.Add(PdfNamedAction.b("", key), 48);
			table.Add(PdfNamedAction.b("", key), 49);
			table.Add(PdfNamedAction.b("", key), 50);
			table.Add(PdfNamedAction.b("", key), 51);
			table.Add(PdfNamedAction.b("", key), 52);
			table.Add(PdfNamedAction.b("", key), 53);
			table.Add(PdfNamedAction.b("", key), 54);
			table.Add(PdfNamedAction.b("", key), 55);
			table.Add(PdfNamedAction.b("", key), 56);
			table.Add(PdfNamedAction.b("", key), 57);
			table.Add(PdfNamedAction.b("", key), 58);
			table.Add(PdfNamedAction.b("", key), 59);
			table.Add(PdfNamedAction.b("", key), 60);
			table.Add(PdfNamedAction.b("", key), 61);
			table.Add(PdfNamedAction.b("", key), 62);
			table.Add(PdfNamedAction.b("", key), 63);
			table.Add(PdfNamedAction.b("", key), 64);
			table.Add(PdfNamedAction.b("", key), 65);
			table.Add(PdfNamedAction.b("", key), 66);
			table.Add(PdfNamedAction.b("", key), 67);
			table.Add(PdfNamedAction.b("", key), 68);
			table.Add(PdfNamedAction.b("", key), 69);
			table.Add(PdfNamedAction.b("", key), 70);
			table.Add(PdfNamedAction.b("", key), 71);
			table.Add(PdfNamedAction.b("", key), 72);
			table.Add(PdfNamedAction.b("", key), 73);
			table.Add(PdfNamedAction.b("", key), 74);
			table.Add(PdfNamedAction.b("", key), 75);
			table.Add(PdfNamedAction.b("", key), 76);
			table.Add(PdfNamedAction.b("", key), 77);
			table.Add(PdfNamedAction.b("", key), 78);
			table.Add(PdfNamedAction.b("", key), 79);
			table.Add(PdfNamedAction.b("", key), 80);
			table.Add(PdfNamedAction.b("", key), 81);
			table.Add(PdfNamedAction.b("", key), 82);
			table.Add(PdfNamedAction.b("", key), 83);
			table.Add(PdfNamedAction.b("", key), 84);
			table.Add(PdfNamedAction.b("", key), 85);
			table.Add(PdfNamedAction.b("", key), 86);
			table.Add(PdfNamedAction.b("", key), 87);
			table.Add(PdfNamedAction.b("", key), 88);
			table.Add(PdfNamedAction.b("", key), 89);
			table.Add(PdfNamedAction.b("", key), 90);
			table.Add(PdfNamedAction.b("", key), 91);
			table.Add(PdfNamedAction.b("", key), 92);
			table.Add(PdfNamedAction.b("", key), 93);
			table.Add(PdfNamedAction.b("", key), 94);
			table.Add(PdfNamedAction.b("", key), 95);
			table.Add(PdfNamedAction.b("", key), 96);
			table.Add(PdfNamedAction.b("", key), 97);
			table.Add(PdfNamedAction.b("", key), 98);
			table.Add(PdfNamedAction.b("", key), 99);
			table.Add(PdfNamedAction.b("", key), 100);
			table.Add(PdfNamedAction.b("", key), 101);
			table.Add(PdfNamedAction.b("", key), 102);
			table.Add(PdfNamedAction.b("", key), 103);
			table.Add(PdfNamedAction.b("", key), 104);
			table.Add(PdfNamedAction.b("", key), 105);
			table.Add(PdfNamedAction.b("", key), 106);
			table.Add(PdfNamedAction.b("", key), 107);
			table.Add(PdfNamedAction.b("", key), 108);
			table.Add(PdfNamedAction.b("", key), 109);
			table.Add(PdfNamedAction.b("", key), 110);
			table.Add(PdfNamedAction.b("", key), 111);
			table.Add(PdfNamedAction.b("", key), 112);
			table.Add(PdfNamedAction.b("", key), 113);
			table.Add(PdfNamedAction.b("", key), 114);
			table.Add(PdfNamedAction.b("", key), 115);
			table.Add(PdfNamedAction.b("", key), 116);
			table.Add(PdfNamedAction.b("", key), 117);
			table.Add(PdfNamedAction.b("", key), 118);
			table.Add(PdfNamedAction.b("", key), 119);
			table.Add(PdfNamedAction.b("", key), 120);
			table.Add(PdfNamedAction.b("", key), 121);
			table.Add(PdfNamedAction.b("", key), 122);
			table.Add(PdfNamedAction.b("", key), 123);
			table.Add(PdfNamedAction.b("", key), 124);
			table.Add(PdfNamedAction.b("", key), 125);
			table.Add(PdfNamedAction.b("", key), 126);
			table.Add(PdfNamedAction.b("", key), 127);
			table.Add(PdfNamedAction.b("", key), 128);
			table.Add(PdfNamedAction.b("", key), 129);
			table.Add(PdfNamedAction.b("", key), 130);
			table.Add(PdfNamedAction.b("", key), 131);
			table.Add(PdfNamedAction.b("", key), 132);
			table.Add(PdfNamedAction.b("", key), 133);
			table.Add(PdfNamedAction.b("", key), 134);
			table.Add(PdfNamedAction.b("", key), 135);
			table.Add(PdfNamedAction.b("", key), 136);
			table.Add(PdfNamedAction.b("", key), 137);
			table.Add(PdfNamedAction.b("", key), 138);
			table.Add(PdfNamedAction.b("", key), 139);
			table.Add(PdfNamedAction.b("", key), 140);
			table.Add(PdfNamedAction.b("", key), 141);
			table.Add(PdfNamedAction.b("", key), 142);
			table.Add(PdfNamedAction.b("", key), 143);
			table.Add(PdfNamedAction.b("", key), 144);
			table.Add(PdfNamedAction.b("", key), 145);
			table.Add(PdfNamedAction.b("", key), 146);
			table.Add(PdfNamedAction.b("", key), 147);
			table.Add(PdfNamedAction.b("", key), 148);
			table.Add(PdfNamedAction.b("", key), 149);
			table.Add(PdfNamedAction.b("", key), 150);
			table.Add(PdfNamedAction.b("", key), 151);
			table.Add(PdfNamedAction.b("", key), 152);
			table.Add(PdfNamedAction.b("", key), 153);
			table.Add(PdfNamedAction.b("", key), 154);
			ActionCodeTable.aqct = table;
		}
		int index;
		if (!ActionCodeTable.aqct.TryGetValue(name, out index))
		{
			return name;
		}
		switch (index)
		{
			case 0: return PdfNamedAction.b("", key);
			case 1: return PdfNamedAction.b("", key);
			case 2: return PdfNamedAction.b("", key);
			case 3: return PdfNamedAction.b("", key);
			case 4: return PdfNamedAction.b("", key);
			case 5: return PdfNamedAction.b("", key);
			case 6: return PdfNamedAction.b("", key);
			case 7: return PdfNamedAction.b("", key);
			case 8: return PdfNamedAction.b("", key);
			case 9: return PdfNamedAction.b("", key);
			case 10: return PdfNamedAction.b("", key);
			case 11: return PdfNamedAction.b("", key);
			case 12: return PdfNamedAction.b("", key);
			case 13: return PdfNamedAction.b("", key);
			case 14: return PdfNamedAction.b("", key);
			case 15: return PdfNamedAction.b("", key);
			case 16: return PdfNamedAction.b("", key);
			case 17: return PdfNamedAction.b("", key);
			case 18: return PdfNamedAction.b("", key);
			case 19: return PdfNamedAction.b("", key);
			case 20: return PdfNamedAction.b("", key);
			case 21: return PdfNamedAction.b("", key);
			case 22: return PdfNamedAction.b("", key);
			case 23: return PdfNamedAction.b("", key);
			case 24: return PdfNamedAction.b("", key);
			case 25: return PdfNamedAction.b("", key);
			case 26: return PdfNamedAction.b("", key);
			case 27: return PdfNamedAction.b("", key);
			case 28: return PdfNamedAction.b("", key);
			case 29: return PdfNamedAction.b("", key);
			case 30: return PdfNamedAction.b("", key);
			case 31: return PdfNamedAction.b("", key);
			case 32: return PdfNamedAction.b("", key);
			case 33: return PdfNamedAction.b("", key);
			case 34: return PdfNamedAction.b("", key);
			case 35: return PdfNamedAction.b("", key);
			case 36: return PdfNamedAction.b("", key);
			case 37: return PdfNamedAction.b("", key);
			case 38: return PdfNamedAction.b("", key);
			case 39: return PdfNamedAction.b("", key);
			case 40: return PdfNamedAction.b("", key);
			case 41: return PdfNamedAction.b("", key);
			case 42: return PdfNamedAction.b("", key);
			case 43: return PdfNamedAction.b("", key);
			case 44: return PdfNamedAction.b("", key);
			case 45: return PdfNamedAction.b("", key);
			case 46: return PdfNamedAction.b("", key);
			case 47: return PdfNamedAction.b("", key);
			case 48: return PdfNamedAction.b("", key);
			case 49: return PdfNamedAction.b("", key);
			case 50: return PdfNamedAction.b("", key);
			case 51: return PdfNamedAction.b("", key);
			case 52: return PdfNamedAction.b("", key);
			case 53: return PdfNamedAction.b("", key);
			case 54: return PdfNamedAction.b("", key);
			case 55: return PdfNamedAction.b("", key);
			case 56: return PdfNamedAction.b("", key);
			case 57: return PdfNamedAction.b("", key);
			case 58: return PdfNamedAction.b("", key);
			case 59: return PdfNamedAction.b("", key);
			case 60: return PdfNamedAction.b("", key);
			case 61: return PdfNamedAction.b("", key);
			case 62: return PdfNamedAction.b("", key);
			case 63: return PdfNamedAction.b("", key);
			case 64: return PdfNamedAction.b("", key);
			case 65: return PdfNamedAction.b("", key);
			case 66: return PdfNamedAction.b("", key);
			case 67: return PdfNamedAction.b("", key);
			case 68: return PdfNamedAction.b("", key);
			case 69: return PdfNamedAction.b("", key);
			case 70: return PdfNamedAction.b("", key);
			case 71: return PdfNamedAction.b("", key);
			case 72: return PdfNamedAction.b("", key);
			case 73: return PdfNamedAction.b("", key);
			case 74: return PdfNamedAction.b("", key);
			case 75: return PdfNamedAction.b("", key);
			case 76: return PdfNamedAction.b("", key);
			case 77: return PdfNamedAction.b("", key);
			case 78: return PdfNamedAction.b("", key);
			case 79: return PdfNamedAction.b("", key);
			case 80: return PdfNamedAction.b("", key);
			case 81: return PdfNamedAction.b("", key);
			case 82: return PdfNamedAction.b("", key);
			case 83: return PdfNamedAction.b("", key);
			case 84: return PdfNamedAction.b("", key);
			case 85: return PdfNamedAction.b("", key);
			case 86: return PdfNamedAction.b("", key);
			case 87: return PdfNamedAction.b("", key);
			case 88: return PdfNamedAction.b("", key);
			case 89: return PdfNamedAction.b("", key);
			case 90: return PdfNamedAction.b("", key);
			case 91: return PdfNamedAction.b("", key);
			case 92: return PdfNamedAction.b("", key);
			case 93: return PdfNamedAction.b("", key);
			case 94: return PdfNamedAction.b("", key);
			case 95: return PdfNamedAction.b("", key);
			case 96: return PdfNamedAction.b("", key);
			case 97: return PdfNamedAction.b("", key);
			case 98: return PdfNamedAction.b("", key);
			case 99: return PdfNamedAction.b("", key);
			case 100: return PdfNamedAction.b("", key);
			case 101: return PdfNamedAction.b("", key);
			case 102: return PdfNamedAction.b("", key);
			case 103: return PdfNamedAction.b("", key);
			case 104: return PdfNamedAction.b("", key);
			case 105: return PdfNamedAction.b("", key);
			case 106: return PdfNamedAction.b("", key);
			case 107: return PdfNamedAction.b("", key);
			case 108: return PdfNamedAction.b("", key);
			case 109: return PdfNamedAction.b("", key);
			case 110: return PdfNamedAction.b("", key);
			case 111: return PdfNamedAction.b("", key);
			case 112: return PdfNamedAction.b("", key);
			case 113: return PdfNamedAction.b("", key);
			case 114: return PdfNamedAction.b("", key);
			case 115: return PdfNamedAction.b("", key);
			case 116: return PdfNamedAction.b("", key);
			case 117: return PdfNamedAction.b("", key);
			case 118: return PdfNamedAction.b("", key);
			case 119: return PdfNamedAction.b("", key);
			case 120: return PdfNamedAction.b("", key);
			case 121: return PdfNamedAction.b("", key);
			case 122: return PdfNamedAction.b("", key);
			case 123: return PdfNamedAction.b("", key);
			case 124: return PdfNamedAction.b("", key);
			case 125: return PdfNamedAction.b("", key);
			case 126: return PdfNamedAction.b("", key);
			case 127: return PdfNamedAction.b("", key);
			case 128: return PdfNamedAction.b("", key);
			case 129: return PdfNamedAction.b("", key);
			case 130: return PdfNamedAction.b("", key);
			case 131: return PdfNamedAction.b("", key);
			case 132: return PdfNamedAction.b("", key);
			case 133: return PdfNamedAction.b("", key);
			case 134: return PdfNamedAction.b("", key);
			case 135: return PdfNamedAction.b("", key);
			case 136: return PdfNamedAction.b("", key);
			case 137: return PdfNamedAction.b("", key);
			case 138: return PdfNamedAction.b("", key);
			case 139: return PdfNamedAction.b("", key);
			case 140: return PdfNamedAction.b("", key);
			case 141: return PdfNamedAction.b("", key);
			case 142: return PdfNamedAction.b("", key);
			case 143: return PdfNamedAction.b("", key);
			case 144: return PdfNamedAction.b("", key);
			case 145: return PdfNamedAction.b("", key);
			case 146: return PdfNamedAction.b("", key);
			case 147: return PdfNamedAction.b("", key);
			case 148: return PdfNamedAction.b("", key);
			case 149: return PdfNamedAction.b("", key);
			case 150: return PdfNamedAction.b("", key);
			case 151: return PdfNamedAction.b("", key);
			case 152: return "\u0013";
			case 153: return PdfNamedAction.b("", key);
			case 154: return PdfNamedAction.b("", key);
		}
		return name;
	}

	static PdfTextExtractor()
	{
		bufferSize = 50;
	}
}

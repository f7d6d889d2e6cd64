using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

internal partial class PageTextExtractor
{
	internal static string ExtractText(byte[] content, LanvoDex.PdfPageBase page, System.Collections.Generic.List<PdfName> fonts, System.Collections.Generic.List<IVisibility> fontReferences)
	{
		int mss = 18;
		if (fonts == null)
		{
			return LanvoDex.Actions.PdfNamedAction.b("", mss);
		}

		bool leadSkipped = false;
		System.Collections.Generic.List<PdfArray> widthArrays = new System.Collections.Generic.List<PdfArray>();
		System.Collections.Generic.List<System.Collections.Generic.List<string>> unicodeEntries = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
		System.Collections.Generic.List<System.Collections.Generic.Dictionary<double, double>> unicodeMaps = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<double, double>>();
		PdfDocumentWriter writer = null;
		if (page is LanvoDex.PdfPageWidget)
		{
			writer = (page as LanvoDex.PdfPageWidget).Document.CrossTable;
		}
		else if (page != null)
		{
			writer = page.Document.CrossTable;
		}

		for (int fontIndex = 0; fontIndex < fonts.Count; fontIndex++)
		{
			PdfReference fontReference = fontReferences[fontIndex] as PdfReference;
			PdfDictionary fontDictionary = writer.ResolveObject(fontReference) as PdfDictionary;
			PdfReference widthsReference = fontDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", mss)) as PdfReference;
			if (widthsReference != null)
			{
				PdfDictionary widthsDictionary = writer.ResolveObject(widthsReference) as PdfDictionary;
				PdfArray widths = widthsDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", mss)) as PdfArray;
				widthArrays.Add(widths);
			}

			PdfReference toUnicodeReference = fontDictionary.jrm(LanvoDex.Actions.PdfNamedAction.b("", mss)) as PdfReference;
			if (toUnicodeReference == null)
			{
				continue;
			}

			PdfStream toUnicodeStream = writer.ResolveObject(toUnicodeReference) as PdfStream;
			toUnicodeStream.som();
			byte[] streamData = toUnicodeStream.soi();
			string cmapText = System.Text.Encoding.UTF8.GetString(streamData, 0, streamData.Length);
			int start = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", mss));
			int end = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", mss));
			if (start < 0 && end < 0)
			{
				start = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", mss));
				end = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", mss));
			}

			int rangeStart = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", mss));
			int rangeEnd = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", mss));
			if (rangeStart < 0 && rangeEnd < 0)
			{
				rangeStart = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", mss));
				rangeEnd = cmapText.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", mss));
			}

			if (rangeStart > 0)
			{
				start = rangeStart;
				end = rangeEnd;
			}

			string section = cmapText.Substring(start + 11, end - start - 11);
			System.Collections.Generic.List<string> entries = new System.Collections.Generic.List<string>();
			string rest = section;
			int open = 0;
			int close = 0;
			while (open >= 0)
			{
				open = rest.IndexOf('<');
				close = rest.IndexOf('>');
				if (open >= 0 && close >= 0)
				{
					string entry = rest.Substring(open + 1, close - 1 - open);
					entries.Add(entry);
					rest = rest.Substring(close + 1, rest.Length - 1 - close);
				}
			}

			System.Collections.Generic.Dictionary<double, double> map = new System.Collections.Generic.Dictionary<double, double>();
			bool rangeTriplets = false;
			for (int scan = 0; scan < entries.Count; scan += 3)
			{
				if (scan + 2 >= entries.Count || entries[scan] == entries[scan + 1])
				{
					continue;
				}

				if (long.Parse(entries[scan], System.Globalization.NumberStyles.HexNumber) == long.Parse(entries[scan + 2], System.Globalization.NumberStyles.HexNumber))
				{
					rangeTriplets = true;
					break;
				}
			}

			int index = 0;
			while (index < entries.Count - 1)
			{
				if (rangeTriplets)
				{
					if (index + 2 >= entries.Count)
					{
						break;
					}

					map.Add((double)long.Parse(entries[index], System.Globalization.NumberStyles.HexNumber), (double)long.Parse(entries[index + 2], System.Globalization.NumberStyles.HexNumber));
					index += 3;
				}
				else if (entries[index] != entries[index + 1] || index + 2 >= entries.Count)
				{
					map.Add((double)long.Parse(entries[index], System.Globalization.NumberStyles.HexNumber), (double)long.Parse(entries[index + 1], System.Globalization.NumberStyles.HexNumber));
					index += 2;
				}
				else
				{
					map.Add((double)long.Parse(entries[index], System.Globalization.NumberStyles.HexNumber), (double)long.Parse(entries[index + 2], System.Globalization.NumberStyles.HexNumber));
					index += 3;
				}
			}

			unicodeMaps.Add(map);
			unicodeEntries.Add(entries);
		}

		if (content == null || content.Length == 0)
		{
			return LanvoDex.Actions.PdfNamedAction.b("", mss);
		}

		string text = string.Empty;
		string result;
		try
		{
			bool inTextObject = false;
			bool inLiteral = false;
			int stringState = 0;
			char[] recent = new char[EntryTotal];
			for (int fill = 0; fill < EntryTotal; fill++)
			{
				recent[fill] = ' ';
			}

			bool literalMode = false;
			string fontName = null;
			string hexPending = string.Empty;
			string encodingName = string.Empty;
			int currentFont = 0;
			List<byte> pendingBytes = new List<byte>();
			List<string> usedFontNames = new List<string>();
			List<string> fontHistory = new List<string>();
			bool shortHex = false;
			string[] operators;
			for (int position = 0; position < content.Length; position++)
			{
				char current = (char)content[position];
				operators = new string[1];
				operators[0] = LanvoDex.Actions.PdfNamedAction.b("", mss);
				if (aesy(operators, recent))
				{
					int nameStart = 0;
					int operatorStart = 0;
					for (int scan = 0; scan < recent.Length; scan++)
					{
						if (recent[scan] == '/')
						{
							nameStart = scan;
						}
						else if (recent[scan] == 'T' && recent[scan + 1] == 'f')
						{
							operatorStart = scan;
						}
					}

					string recentText = new string(recent);
					string nameAndSize = recentText.Substring(nameStart + 1, operatorStart - 1 - nameStart);
					int space = nameAndSize.IndexOf(' ');
					fontName = nameAndSize.Substring(0, space);
					usedFontNames.Add(fontName);
				}

				operators = new string[5];
				operators[0] = LanvoDex.Actions.PdfNamedAction.b("", mss);
				operators[1] = LanvoDex.Actions.PdfNamedAction.b("", mss);
				operators[2] = LanvoDex.Actions.PdfNamedAction.b("", mss);
				operators[3] = LanvoDex.Actions.PdfNamedAction.b("", mss);
				operators[4] = LanvoDex.Actions.PdfNamedAction.b("", mss);
				if (aesy(operators, recent))
				{
					if (pendingBytes.Count > 0 && pendingBytes.Contains((byte)')'))
					{
						string decoded = string.Empty;
						int closing = pendingBytes.LastIndexOf((byte)')');
						pendingBytes.RemoveRange(closing, pendingBytes.Count - closing);
						string unicodeText = System.Text.Encoding.BigEndianUnicode.GetString(pendingBytes.ToArray());
						string asciiText = System.Text.Encoding.ASCII.GetString(pendingBytes.ToArray());
						int mapped = 0;
						for (int k = 0; k < unicodeText.Length; k++)
						{
							char glyph = unicodeText[k];
							if (unicodeMaps.Count > currentFont && unicodeMaps[currentFont].ContainsKey(glyph))
							{
								mapped++;
								decoded += ((char)(ushort)unicodeMaps[currentFont][glyph]).ToString();
							}
						}

						pendingBytes.Clear();
						if (mapped != unicodeText.Length)
						{
							decoded = "";
							for (int k = 0; k < asciiText.Length; k++)
							{
								char glyph = asciiText[k];
								if (unicodeMaps.Count > currentFont && unicodeMaps[currentFont].ContainsKey(glyph))
								{
									decoded += ((char)(ushort)unicodeMaps[currentFont][glyph]).ToString();
								}
							}
						}

						text += decoded;
					}
					else
					{
						pendingBytes.Clear();
					}

					stringState = 0;
					leadSkipped = false;
				}

				if (inTextObject)
				{
					bool endOfText = false;
					if (stringState == 0)
					{
						operators = new string[2];
						operators[0] = LanvoDex.Actions.PdfNamedAction.b("", mss);
						operators[1] = LanvoDex.Actions.PdfNamedAction.b("", mss);
						if (!aesy(operators, recent))
						{
							operators = new string[1];
							operators[0] = LanvoDex.Actions.PdfNamedAction.b("", mss);
							if (aesy(operators, recent))
							{
								int nameStart = 0;
								int operatorStart = 0;
								for (int scan = 0; scan < recent.Length; scan++)
								{
									if (recent[scan] == '/')
									{
										nameStart = scan;
									}
									else if (recent[scan] == 'T' && recent[scan + 1] == 'f')
									{
										operatorStart = scan;
									}
								}

								string recentText = new string(recent);
								string nameAndSize = recentText.Substring(nameStart + 1, operatorStart - 1 - nameStart);
								int space = nameAndSize.IndexOf(' ');
								fontName = nameAndSize.Substring(0, space);
								usedFontNames.Add(fontName);
							}
						}

						operators = new string[1];
						operators[0] = LanvoDex.Actions.PdfNamedAction.b("", mss);
						if (aesy(operators, recent))
						{
							inTextObject = false;
							text += LanvoDex.Actions.PdfNamedAction.b("", mss);
							endOfText = true;
						}
					}

					if (!endOfText)
					{
						if (current == '<' && stringState == 0 && !inLiteral)
						{
							if (!literalMode)
							{
								stringState = 1;
								for (int end = position; end < content.Length - 1; end++)
								{
									if ((char)content[end] != '>')
									{
										continue;
									}

									byte[] hexBytes = new byte[end - position - 1];
									int count = 0;
									for (int k = position + 1; k < end; k++)
									{
										hexBytes[count] = content[k];
										count++;
									}

									System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
									int pos = 0;
									int hexLength = end - position - 1;
									byte[] chunk = new byte[hexLength];
									if (hexLength <= 3)
									{
										shortHex = true;
										for (int k = 0; k < 2; k++)
										{
											chunk[pos] = hexBytes[k];
											if (pos == 1)
											{
												char[] pair = utf8.GetString(chunk).ToCharArray();
												string code = string.Concat(pair[0], pair[1]);
												int found = unicodeEntries[0].IndexOf(code);
												found++;
												text += (char)long.Parse(unicodeEntries[0][found], System.Globalization.NumberStyles.HexNumber);
												pos = 0;
											}
											else
											{
												pos++;
											}
										}
									}
									else
									{
										for (int k = 0; k < hexLength; k++)
										{
											chunk[pos] = hexBytes[k];
											string chunkText = utf8.GetString(chunk);
											int charPos = 0;
											if (shortHex && pos == hexLength - 1)
											{
												char[] chars = chunkText.ToCharArray();
												for (int pair = 0; pair < hexLength / 2; pair++)
												{
													string code = null;
													for (int digit = 0; digit < 2; digit++)
													{
														code += chars[charPos];
														charPos++;
													}

													int found = unicodeEntries[0].IndexOf(code);
													found++;
													text += (char)long.Parse(unicodeEntries[0][found], System.Globalization.NumberStyles.HexNumber);
												}

												pos = 0;
											}
											else if (pos == 3 && !shortHex)
											{
												text += (char)long.Parse(chunkText, System.Globalization.NumberStyles.HexNumber);
												pos = 0;
											}
											else
											{
												pos++;
											}
										}
									}

									break;
								}
							}
						}
						else
						{
							if (current == '(' && stringState == 0 && !inLiteral)
							{
								stringState = 1;
								literalMode = true;
							}
							else
							{
								operators = new string[3];
								operators[0] = LanvoDex.Actions.PdfNamedAction.b("", mss);
								operators[1] = LanvoDex.Actions.PdfNamedAction.b("", mss);
								operators[2] = LanvoDex.Actions.PdfNamedAction.b("", mss);
								if (aesy(operators, recent))
								{
									text += System.Environment.NewLine;
									leadSkipped = false;
								}
								else
								{
									operators = new string[1];
									operators[0] = LanvoDex.Actions.PdfNamedAction.b("", mss);
									if (aesy(operators, recent))
									{
										text += System.Environment.NewLine;
										leadSkipped = false;
									}
									else
									{
										operators = new string[1];
										operators[0] = LanvoDex.Actions.PdfNamedAction.b("", mss);
										if (aesy(operators, recent))
										{
											stringState = 0;
											leadSkipped = false;
										}
									}
								}
							}

							if (current == ')' && stringState == 1 && !inLiteral && pendingBytes.Count <= 0)
							{
								stringState = 0;
								leadSkipped = false;
							}

							if (current == '>' && stringState == 1 && !inLiteral)
							{
								if (!literalMode)
								{
									stringState = 0;
									hexPending = string.Empty;
								}
							}
							else if (stringState == 1 && (current != '\\' || inLiteral))
							{
								if ((current >= ' ' && current <= '~') || (current >= 128 && current < 255))
								{
									string blockName = LanvoDex.Actions.PdfNamedAction.b("", mss) + fontName;
									if (fontHistory.Count < 1 || fontHistory[fontHistory.Count - 1] != blockName)
									{
										fontHistory.Add(blockName);
									}

									for (int f = 0; f < fonts.Count; f++)
									{
										if (blockName.Equals(fonts[f].ToString()))
										{
											currentFont = f;
											break;
										}
									}

									encodingName = ((fontReferences[currentFont] as PdfReference).alie() as PdfDictionary).jrm(LanvoDex.Actions.PdfNamedAction.b("", mss)).ToString();
									PdfDictionary currentFontDictionary = (fontReferences[currentFont] as PdfReference).alie() as PdfDictionary;
									if (currentFontDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", mss)) && unicodeEntries.Count > currentFont)
									{
										System.Collections.Generic.List<string> codes = unicodeEntries[currentFont];
										char[] sources = new char[codes.Count];
										char[] targets = new char[codes.Count];
										if (!literalMode)
										{
											int count = 0;
											for (int k = 0; k < codes.Count; k += 2)
											{
												sources[count] = (char)Convert.ToInt32(Convert.ToUInt64(codes[k], 16));
												count++;
											}

											count = 0;
											for (int k = 1; k < codes.Count; k += 2)
											{
												targets[count] = (char)Convert.ToInt32(Convert.ToUInt64(codes[k], 16));
												count++;
											}
										}

										if (hexPending.Length != 0)
										{
											if (hexPending.Length == 1 && !literalMode)
											{
												hexPending += current.ToString();
												current = (char)Convert.ToInt32(Convert.ToUInt64(hexPending, 16));
												hexPending = string.Empty;
												for (int k = 0; k < sources.Length; k++)
												{
													if (current == sources[k])
													{
														current = targets[k];
														if (current != 0)
														{
															text += current.ToString();
														}

														break;
													}
												}
											}
										}
										else if (unicodeMaps[currentFont].ContainsKey(current))
										{
											hexPending += ((char)(ushort)unicodeMaps[currentFont][current]).ToString();
										}
									}

									if (literalMode)
									{
										if (!leadSkipped)
										{
											leadSkipped = true;
										}
										else if (encodingName == LanvoDex.Actions.PdfNamedAction.b("", mss))
										{
											pendingBytes.Add((byte)current);
										}
										else if (!currentFontDictionary.jrx(LanvoDex.Actions.PdfNamedAction.b("", mss)) || unicodeMaps.Count <= currentFont || !unicodeMaps[currentFont].ContainsKey(current))
										{
											text += current.ToString();
										}
										else
										{
											text += ((char)(ushort)unicodeMaps[currentFont][current]).ToString();
										}
									}
								}
								else
								{
									string entryName = LanvoDex.Actions.PdfNamedAction.b("", mss) + fontName;
									if (fontHistory.Count < 1 || fontHistory[fontHistory.Count - 1] != entryName)
									{
										fontHistory.Add(entryName);
									}

									for (int f = 0; f < fonts.Count; f++)
									{
										if (entryName.Equals(fonts[f].ToString()))
										{
											currentFont = f;
											break;
										}
									}

									encodingName = ((fontReferences[currentFont] as PdfReference).alie() as PdfDictionary).jrm(LanvoDex.Actions.PdfNamedAction.b("", mss)).ToString();
									if (unicodeEntries.Count > currentFont)
									{
										System.Collections.Generic.List<string> codes = unicodeEntries[currentFont];
										char[] sources = new char[codes.Count];
										char[] targets = new char[codes.Count];
										int count = 0;
										for (int k = 0; k < codes.Count; k += 2)
										{
											sources[count] = (char)Convert.ToInt32(Convert.ToUInt64(codes[k], 16));
											count++;
										}

										int entry = 0;
										int key = 0;
										while (entry < codes.Count)
										{
											while (codes[entry].Length < 4)
											{
												entry++;
											}

											char code = (char)Convert.ToInt32(Convert.ToUInt64(codes[entry], 16));
											if (entry > 2 && codes[entry - 1] != codes[entry - 2])
											{
												targets[key] = code;
												targets[key + 1] = (char)(code + 1);
												key += 2;
											}
											else
											{
												targets[key] = code;
												key++;
											}

											entry += 2;
										}

										if (hexPending.Length == 0)
										{
											hexPending += current.ToString();
										}
										else if (hexPending.Length == 1 && !literalMode)
										{
											hexPending += current.ToString();
											current = (char)Convert.ToInt32(Convert.ToUInt64(hexPending, 16));
											hexPending = string.Empty;
											for (int k = 0; k < sources.Length; k++)
											{
												if (current == sources[k])
												{
													current = targets[k];
													if (current != 0)
													{
														text += current.ToString();
													}

													break;
												}
											}
										}

										if (literalMode)
										{
											if (encodingName == LanvoDex.Actions.PdfNamedAction.b("", mss))
											{
												pendingBytes.Add((byte)current);
											}
											else if (current < targets.Length)
											{
												text += targets[current - 1].ToString();
											}
										}
									}
								}

								inLiteral = false;
							}
						}
					}
				}

				for (int k = 0; k < EntryTotal - 1; k++)
				{
					recent[k] = recent[k + 1];
				}

				recent[EntryTotal - 1] = current;
				if (!inTextObject)
				{
					operators = new string[1];
					operators[0] = LanvoDex.Actions.PdfNamedAction.b("", mss);
					if (aesy(operators, recent))
					{
						inTextObject = true;
					}
				}
			}

			result = text;
		}
		catch
		{
			result = LanvoDex.Actions.PdfNamedAction.b("", mss);
		}

		return result;
	}
}

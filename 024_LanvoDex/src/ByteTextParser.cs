/*
 * Pulls readable text out of raw bytes that look like PDF content-stream operators, reading one
 * byte at a time as a character. A sliding window of recent characters is tested with
 * MatchesAnySuffix to open and close text blocks, to trigger line breaks and to pick a font whose
 * pendingNames list then maps string bytes to output. Inside a block, the method reads literal
 * strings in parentheses and hex strings in angle brackets into the output. It adds newlines when
 * a TD, Td or Tm operand shows a change in vertical position. Null input, empty input and any
 * exception thrown during the scan all return the same PdfNamedAction.b value.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class ByteTextParser
{
	public static string ParseBytesToText (byte[] data)
	{
		if (data == null) {
			return PdfNamedAction.b ("", 2);
		}
		if (data.Length == 0) {
			return PdfNamedAction.b ("", 2);
		}
		try {
			string text = string.Empty;
			bool inTextBlock = false;
			string lineStart = null;
			string lineText = null;
			string lineTail = null;
			string lastLineTail = null;
			// When set, each byte of the current literal string is written with 29 added; it is
			// set by the scan at '(' and cleared at ')'.
			bool shiftCodes = false;
			bool escapePending = false;
			// inString is 0 outside a string and 1 inside a literal or hex string; the block-end
			// check and several line-break rules only run while it is 0.
			int inString = 0;
			string hexDigits = "";
			bool inHexString = false;
			bool hexPending = false;
			bool hasFontMap = false;
			string previousY = string.Empty;
			string currentY = string.Empty;
			string previousTag = string.Empty;
			string currentTag = string.Empty;
			// The window shifts left one slot after each byte, so its tail holds the latest
			// characters; filling it with spaces makes early suffix checks and backward operand
			// scans meet blanks instead of NUL characters.
			char[] recent = new char[ bufferSize ];
			int quadIndex = 0;
			int fillIndex = 0;

			while (fillIndex < bufferSize) {
				recent [fillIndex] = ' ';
				fillIndex++;
			}

			// lastPosition holds the previous TD/Td operand; the first operand only seeds it and
			// never adds a newline.
			float lastPosition = 0f;
			bool firstPosition = true;
			bool inArray = false;
			string[] patterns;

			for (int index = 0; index < data.Length; index++) {
				char ch = (char)data [index];

				// When a font is matched in the window, its name runs from after the last '/' to
				// before the last "Tf" and is cut at the first space, e.g. "/F1 12 Tf" gives
				// fontSpec "F1 12 T" and fontName "F1".
				if (fieldValues.Count > 0) {
					patterns = new string[ 1 ];
					patterns [0] = PdfNamedAction.b ("", 2);
					if (MatchesAnySuffix (patterns, recent)) {
						int slashIndex = 0;
						int fontEndIndex = 0;
						for (int k = 0; k < recent.Length; k++) {
							if (recent [k] == '/') {
								slashIndex = k;
							} else if (k > 0 && recent [k] == 'f' && recent [k - 1] == 'T') {
								fontEndIndex = k;
							}
						}
						string bufferText = new string (recent);
						string fontSpec = bufferText.Substring (slashIndex + 1, fontEndIndex - 1 - slashIndex);
						int spaceIndex = fontSpec.IndexOf (' ');
						string fontName = fontSpec.Substring (0, spaceIndex);
						// A font name not in fieldValues clears hasFontMap, so later string bytes
						// are written as they are or shifted.
						if (fieldValues.ContainsKey (fontName)) {
							foreach (KeyValuePair <string, List <string>> entry in fieldValues) {
								if (!entry.Key.Equals (fontName))
									continue;

								pendingNames = new List <string> ();
								pendingNames = entry.Value;
								hasFontMap = true;
							}
						} else {
							hasFontMap = false;
						}
					}
				}

				if (inTextBlock) {
					// inArray marks a '[' that follows a newline and precedes '(', up to a ")] TJ"
					// sequence; while it is set, block end adds nothing.
					if (ch == '[' && data [index + 1] == 40 && data [index - 1] == 10) {
						inArray = true;
					}
					if (ch == ']' && data [index - 1] == 41 && data [index + 1] == 32 && data [index + 2] == 84 && data [index + 3] == 74) {
						inArray = false;
					}
					// T* followed by '[' or '(' starts a new output line.
					if (ch == 'T' && data [index + 1] == 42 && (data [index + 2] == 91 || data [index + 2] == 40)) {
						text += Environment.NewLine;
					}

					if (ch == '\'' && data [index - 1] == 41) {
						if (text.Length > 0 && text [text.Length - 1] != '\n') {
							text += Environment.NewLine;
						}
					} else if (ch == 'T' && data [index + 1] == 68 && data [index - 1] == 32) {
						string yValue = string.Empty;
						string reversed = string.Empty;
						for (int k = recent.Length - 2; k >= 0; k--) {
							char previous = recent [k];
							if (previous == ' ') {
								for (int j = reversed.Length - 1; j >= 0; j--) {
									yValue += reversed [j];
								}
								break;
							}
							reversed += previous;
						}
						if (yValue != string.Empty) {
							if (firstPosition) {
								lastPosition = Convert.ToSingle (yValue);
								firstPosition = false;
							} else {
								float position = Convert.ToSingle (yValue);
								float delta = lastPosition - position;
								if (delta != 0f && position != 0f) {
									text += Environment.NewLine;
								}
								lastPosition = position;
							}
						}
					} else if (ch == 'T' && data [index + 1] == 100 && data [index - 1] == 32) {
						string yValue = string.Empty;
						string reversed = string.Empty;
						for (int k = recent.Length - 2; k >= 0; k--) {
							char previous = recent [k];
							if (previous == ' ') {
								for (int j = reversed.Length - 1; j >= 0; j--) {
									yValue += reversed [j];
								}
								break;
							}
							reversed += previous;
						}
						if (firstPosition) {
							lastPosition = Convert.ToSingle (yValue);
							firstPosition = false;
						} else {
							float position = Convert.ToSingle (yValue);
							float delta = lastPosition - position;
							if (delta != 0f && position != 0f) {
								text += Environment.NewLine;
							}
							lastPosition = position;
						}
					} else {
						patterns = new string[ 3 ];
						patterns [0] = PdfNamedAction.b ("", 2);
						patterns [1] = PdfNamedAction.b ("", 2);
						patterns [2] = PdfNamedAction.b ("", 2);
						if (MatchesAnySuffix (patterns, recent)) {
							text += Environment.NewLine;
						} else if (ch == 'T' && data [index + 1] == 109 && data [index - 1] == 32 && (data [index + 2] == 10 || data [index + 2] == 13)) {
							string token = string.Empty;
							int k = index - 2;
							while (data [k] != 32) {
								token = ((char)data [k]).ToString () + token;
								k--;
							}
							currentY = token;
							if (previousY == "") {
								previousY = PdfNamedAction.b ("", 2);
							}
							if (currentTag != string.Empty) {
								if (Convert.ToSingle (currentY) < Convert.ToSingle (previousY) || previousY == PdfNamedAction.b ("", 2)) {
									text += Environment.NewLine;
								}
							}
							if (currentTag != previousTag) {
								text += PdfNamedAction.b ("", 2);
							}
							previousTag = currentTag;
							previousY = currentY;
						}
					}

					if (inString == 0) {
						// Outside strings, a Tm followed by a line feed removes one trailing space
						// from the text.
						if (ch == 'T' && data [index + 1] == 109 && data [index + 2] == 10 && text.Length > 0 && text [text.Length - 1] == ' ') {
							text = text.Remove (text.Length - 1, 1);
						}
						patterns = new string[ 2 ];
						patterns [0] = PdfNamedAction.b ("", 2);
						patterns [1] = PdfNamedAction.b ("", 2);
						if (!MatchesAnySuffix (patterns, recent)) {
							// After a line feed, the text added since the last such point is
							// trimmed and compared with the previous tail. If it repeats, the tail
							// and one character before it are cut, which removes the duplicated
							// line. Exceptions from the substring are swallowed so the scan
							// continues.
							if (data [index - 1] == 10) {
								if (!text.EndsWith (Environment.NewLine)) {
									if (lineStart == null) {
										lineStart = PdfNamedAction.b ("", 2);
									}
									lineText = text;
									if (lineStart == PdfNamedAction.b ("", 2)) {
										lineStart = lineText;
									}
									if (lineStart.Length != lineText.Length) {
										try {
											lineTail = lineText.Substring (lineStart.Length, lineText.Length - lineStart.Length);
											lineTail = lineTail.Trim ('\r');
											lineTail = lineTail.Trim ('\n');
											lineTail = lineTail.Trim (' ');
											if (lineTail == lastLineTail) {
												if (lineTail.Length > 0) {
													text = text.Substring (0, text.Length - lineTail.Length - 1);
												}
												if (text.Length > 0 && text [text.Length - 1] != '\n') {
													text += Environment.NewLine;
												}
												lineText = text;
											}
											lastLineTail = lineTail;
										} catch (Exception) {
										}
									}
									lineStart = lineText;
								}
							} else {
								patterns = new string[ 3 ];
								patterns [0] = PdfNamedAction.b ("", 2);
								patterns [1] = PdfNamedAction.b ("", 2);
								patterns [2] = PdfNamedAction.b ("", 2);
								if (MatchesAnySuffix (patterns, recent)) {
									text += Environment.NewLine;
								} else {
									patterns = new string[ 1 ];
									patterns [0] = PdfNamedAction.b ("", 2);
									if (MatchesAnySuffix (patterns, recent)) {
										text += string.Empty;
									}
								}
							}
						}
					}

					// Block end is only tested outside strings, so the same characters inside a
					// string literal do not close the block.
					bool blockClosed = false;
					if (inString == 0) {
						patterns = new string[ 1 ];
						patterns [0] = PdfNamedAction.b ("", 2);
						blockClosed = MatchesAnySuffix (patterns, recent);
					}

					if (blockClosed) {
						inTextBlock = false;
						if (!inArray) {
							text += PdfNamedAction.b ("", 2);
						}
					} else if (ch == '<' && inString == 0 && !escapePending) {
						inHexString = false;
						bool hexDigitsFollow = true;
						char next = (char)data [index + 1];
						if (!char.IsDigit (next)) {
							hexDigitsFollow = false;
						}
						for (int end = index; end < data.Length - 1; end++) {
							if ((char)data [end] != '>' || !hexDigitsFollow)
								continue;

							byte[] hexBytes = new byte[ end - index - 1 ];
							int copied = 0;
							for (int source = index + 1; source < end; source++) {
								hexBytes [copied] = data [source];
								copied++;
							}
							UTF8Encoding encoding = new UTF8Encoding ();
							quadIndex = 0;
							byte[] quad = new byte[ 4 ];
							for (int k = 0; k < end - index - 1; k++) {
								quad [quadIndex] = hexBytes [k];
								if (quadIndex == 3) {
									string hexText = encoding.GetString (quad);
									long code = long.Parse (hexText, System.Globalization.NumberStyles.HexNumber);
									if (code < 5000L) {
										char decoded = (char)code;
										text += decoded;
										quadIndex = 0;
									}
								} else {
									quadIndex++;
								}
							}
							// If the three bytes after '>' contain either PdfNamedAction.b value,
							// inString and inHexString stay set, so the following bytes are
							// decoded by the two-digit hex branch below.
							char[] suffixChars = new char[ 3 ];
							Array.Copy (data, end + 1, suffixChars, 0, 3);
							string suffix = new string (suffixChars);
							if (suffix.IndexOf (PdfNamedAction.b ("", 2)) != -1 || suffix.IndexOf (PdfNamedAction.b ("", 2)) != -1) {
								inHexString = true;
								inString = 1;
							}
							break;
						}
					} else if (ch == '(' && inString == 0 && !escapePending) {
						// '(' enters a literal string; shiftCodes is set when the byte after '('
						// lies outside both 32–126 and 128–254.
						inString = 1;
						int scan = index;
						while (data [scan] != 41) {
							byte next = data [index + 1];
							if ((next < 32 || next > 126) && (next < 128 || next >= 255)) {
								shiftCodes = true;
							}
							scan++;
						}
					} else if (ch == ')' && inString == 1 && !escapePending) {
						inString = 0;
						shiftCodes = false;
						if (!inArray) {
							text += string.Empty;
						}
					} else if (ch == '>' && inString == 1 && !escapePending && inHexString) {
						inString = 0;
						inHexString = false;
					} else if (inString == 1) {
						// A backslash sets escapePending, so the next byte skips the '(', ')' and
						// '<' branches and is taken as string content.
						if (ch == '\\' && !escapePending) {
							escapePending = true;
						} else {
							bool printable = (ch >= ' ' && ch <= '~') || (ch >= 128 && ch < 255);
							// In hex mode, two digits make one character, e.g. '4' then '1' gives
							// 0x41, 'A'; zero values are dropped.
							if (printable && inHexString) {
								if (hexPending) {
									hexDigits += ch.ToString ();
									ulong value = Convert.ToUInt64 (hexDigits, 16);
									char decoded = Convert.ToChar (value);
									if (decoded != 0) {
										text += decoded.ToString ();
									}
									hexPending = false;
									hexDigits = string.Empty;
								} else {
									hexDigits += ch.ToString ();
									hexPending = true;
								}
							} else if (hasFontMap) {
								// With a font map, the byte value indexes pendingNames; the
								// escapes \n and \r map to entries 10 and 13 when the byte is
								// beyond the list.
								if (ch < pendingNames.Count) {
									text += pendingNames [ch];
								} else if (ch == 'n' && data [index - 1] == 92) {
									text += pendingNames [10];
								} else if (ch == 'r' && data [index - 1] == 92) {
									text += pendingNames [13];
								} else {
									text += ch.ToString ();
								}
							} else if (shiftCodes) {
								// Shifted bytes add 29, so byte 36 becomes 'A' (65).
								text += (char)(ch + 29);
							} else {
								text += ch.ToString ();
							}
							escapePending = false;
						}
					}
				}

				// The window shifts only after the byte is handled, so every check above sees the
				// window without the current character.
				for (int k = 0; k < bufferSize - 1; k++) {
					recent [k] = recent [k + 1];
				}
				recent [bufferSize - 1] = ch;
				// Outside a block, a window match turns extraction on again from the next byte.
				if (!inTextBlock) {
					patterns = new string[ 1 ];
					patterns [0] = PdfNamedAction.b ("", 2);
					if (MatchesAnySuffix (patterns, recent)) {
						inTextBlock = true;
					}
				}
			}
			return text;
		} catch {
			return PdfNamedAction.b ("", 2);
		}
	}
}

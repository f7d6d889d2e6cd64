/*
 * Turns text-operand strings into output text using the font's character map and, for one font
 * name, an encoding object and the dingbat glyph map; it also resolves backslash escapes and
 * lazily caches font state. The character map, width table and font name are each built once on
 * first request and then reused, so the first call to DecodeText or DecodeStringLiteral triggers
 * ReadResourceEntries. The current encoding is created inside DecodeText the first time the
 * matching font is met. A static constructor sets up the shared font directory, lock and exclusion
 * list.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Render.Font;

internal partial class TextOperandParser
{
		/// <summary>
		/// Looks up each character by its decimal code as a string, e.g. 'A' becomes key "65". A
		/// mapped value may become an encoding code, a single character via BytesToChar, an escape
		/// replacement, or a number after its first character. Unmapped characters follow the
		/// backslash rules or pass through unchanged.
		/// </summary>
		private string DecodeText(string text)
		{
			string str = string.Empty;
			bool flag = false;
			string ident = text;
			// Key passed to every DecryptString call in this method.
			int idx = 8;

			for (int i = 0; i < ident.Length; i++)
			{
				char chr = ident[i];
				int code = chr;
				if (CharacterMap().ContainsKey(code.ToString()))
				{
					string dx22 = CharacterMap()[code.ToString()];
					bool mapped = false;
					if (GetFontName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", idx))
					{
						if (currentEncoding == null)
						{
							// Created only once and kept in the field, so later calls reuse the
							// same encoding.
							currentEncoding = CreateEncoding();
						}
						if (currentEncoding != null)
						{
							int encoded = currentEncoding.GetCode(dx22);
							// Zero or negative codes fall through to the generic handling below.
							if (encoded > 0)
							{
								str = string.Concat((object)str, (object)(char)encoded);
								mapped = true;
							}
						}
					}
					if (!mapped)
					{
						if (dx22.Length <= 1)
						{
							str = string.Concat((object)str, (object)BytesToChar(dx22));
						}
						else if (!dx22.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", idx)))
						{
							str += ReplaceEscapedChars(chr, dx22);
						}
						else
						{
							int value = 0;
							// Nonzero numbers after the first character become one character, e.g.
							// a value whose tail is "65" yields 'A'; unparsable or zero values add
							// nothing.
							if (int.TryParse(dx22.Substring(1), out value) && value != 0)
							{
								str = string.Concat((object)str, (object)(char)value);
							}
						}
					}
					// Clears any pending backslash because a mapped character ends the escape.
					flag = false;
				}
				else if (flag)
				{
					// After a backslash only 'n' and 'r' add output, via the map entries for "10"
					// and "13"; the indexer throws if those keys are missing, and other escaped
					// characters are dropped.
					if (chr == 'n')
					{
						int i8 = 10;
						str = string.Concat((object)str, (object)BytesToChar(CharacterMap()[i8.ToString()]));
					}
					else if (chr == 'r')
					{
						int i9 = 13;
						str = string.Concat((object)str, (object)BytesToChar(CharacterMap()[i9.ToString()]));
					}
					flag = false;
				}
				else if (chr == '\\')
				{
					flag = true;
				}
				else if (GetFontName() == LanvoDex.Actions.PdfNamedAction.DecryptString("", idx) && !GetIsLoaded())
				{
					if (currentEncoding == null)
					{
						currentEncoding = CreateEncoding();
					}
					// If the encoding is null or not a CustomEncoding, nothing is appended for
					// this character.
					if (currentEncoding != null && currentEncoding is CustomEncoding)
					{
						string glyphName = currentEncoding.GetName(chr);
						int unicode = DingbatGlyphMap.GetInstance().GetCode(glyphName);
						if (unicode > 0)
						{
							str = string.Concat((object)str, (object)(char)unicode);
						}
						else
						{
							str = string.Concat((object)str, (object)chr);
						}
					}
				}
				else
				{
					str = string.Concat((object)str, (object)chr);
				}
			}
			return str;
		}

		/// <summary>
		/// Works like DecodeText without the encoding paths: a mapped value longer than one
		/// character is replaced by the original character, and shorter values are appended as they
		/// are.
		/// </summary>
		private string DecodeStringLiteral(string text, bool strict)
		{
			string str = string.Empty;
			bool flag = false;
			string ident = text;
			for (int i = 0; i < ident.Length; i++)
			{
				char chr = ident[i];
				int code = chr;
				if (CharacterMap().ContainsKey(code.ToString()))
				{
					string dx23 = CharacterMap()[code.ToString()];
					if (dx23.Length > 1)
					{
						dx23 = "";
						dx23 += chr;
					}
					str += dx23;
					flag = false;
				}
				else if (flag)
				{
					if (chr == 'n')
					{
						int i8 = 10;
						str += CharacterMap()[i8.ToString()];
					}
					else if (chr == 'r')
					{
						int i9 = 13;
						str += CharacterMap()[i9.ToString()];
					}
					flag = false;
				}
				else if (chr == '\\')
				{
					flag = true;
				}
				else
				{
					str = string.Concat((object)str, (object)chr);
				}
			}
			return str;
		}

		/// <summary>
		/// Scans from the end toward the start, so pairing is decided from the right. A character
		/// preceded by a backslash is consumed together with it. Escaped parentheses stay literal,
		/// escaped r, f, b, t and n become control characters, and a doubled backslash becomes one.
		/// For example a, backslash, n gives "a" followed by a newline.
		/// </summary>
		private string EscapeString(string text)
		{
			string d = "";
			int i = text.Length - 1;
			char chr = '\0';
			string ident = text;

			while (i >= 0)
			{
				chr = ident[i];
				switch (chr)
				{
					case '(':
					case ')':
						// The backslash is skipped by stepping back two positions, so it never
						// reaches the output.
						if (i >= 1 && ident[i - 1] == '\\')
						{
							d = chr + d;
							i -= 2;
						}
						else
						{
							d = chr + d;
							i--;
						}
						continue;
					case 'r':
					case 'f':
					case 'b':
					case 't':
					case 'n':
					case '\\':
						if (i >= 1 && ident[i - 1] == '\\')
						{
							switch (chr)
							{
								case 'r':
									chr = '\r';
									break;
								case 'f':
									chr = '\f';
									break;
								case 'b':
									chr = '\b';
									break;
								case 't':
									chr = '\t';
									break;
								case 'n':
									chr = '\n';
									break;
								default:
									chr = '\\';
									break;
							}
							d = chr + d;
							i -= 2;
						}
						else
						{
							d = chr + d;
							i--;
						}
						continue;
					default:
						d = chr + d;
						i--;
						continue;
				}
			}
			return d;
		}

		/// <summary>
		/// Repeats until the searched string is gone, so each pass must remove or change its
		/// occurrences. Any pass that matches no table entry runs the fallback replacement at the
		/// end.
		/// </summary>
		private string ReplaceEscapedSequences(string text)
		{
			int start = 0;
			int idx = 11;
			while (text.Contains(LanvoDex.Actions.PdfNamedAction.DecryptString(":efm>a", idx)))
			{
				// With no backslash, IndexOf returns -1 and the token becomes the first character
				// of the text.
				start = text.IndexOf('\\');
				string token = string.Empty;
				if (start + 1 < text.Length)
				{
					token = text.Substring(start + 1, 1);
				}
				// The eight-entry lookup is built once and kept in the shared
				// KeywordTable.EscapeIndex.
				if (KeywordTable.EscapeIndex == null)
				{
					Dictionary<string, int> dict = new Dictionary<string, int>(8);
					dict.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("}lgo", idx), 0);
					dict.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("e|hn", idx), 1);
					dict.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("hekj", idx), 2);
					dict.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("kiej", idx), 3);
					dict.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("goekj", idx), 4);
					dict.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("befnlo", idx), 5);
					dict.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("befnma", idx), 6);
					dict.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("defnm`", idx), 7);
					KeywordTable.EscapeIndex = dict;
				}
				int val;
				if (KeywordTable.EscapeIndex.TryGetValue(token, out val))
				{
					switch (val)
					{
						case 0:
							text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("-igm", idx), LanvoDex.Actions.PdfNamedAction.DecryptString(".hhl", idx));
							// Continue skips the fallback replacement and rechecks the loop
							// condition on the new text.
							continue;
						case 1:
							text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString(",fcj", idx), LanvoDex.Actions.PdfNamedAction.DecryptString("2dik", idx));
							continue;
						case 2:
							text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("+ejk", idx), LanvoDex.Actions.PdfNamedAction.DecryptString("+ejk", idx));
							continue;
						case 3:
							text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("*ojo", idx), LanvoDex.Actions.PdfNamedAction.DecryptString("(kck", idx));
							continue;
						case 4:
							text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString(")l`m", idx), LanvoDex.Actions.PdfNamedAction.DecryptString("',bkg", idx));
							continue;
						case 5:
							text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("(hgn", idx), LanvoDex.Actions.PdfNamedAction.DecryptString("%dgn", idx));
							continue;
						case 6:
							text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("$bcj", idx), LanvoDex.Actions.PdfNamedAction.DecryptString("%mnj", idx));
							continue;
						case 7:
							text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("%alk", idx), LanvoDex.Actions.PdfNamedAction.DecryptString("'he", idx));
							continue;
					}
				}
				text = text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", idx), "");
			}
			return text;
		}

		/// <summary>
		/// Returns true only when a loaded trueTypeFont exists, either on a TTFFont itself or on
		/// the first descendant of a Type0Font; that descendant array must be non-empty.
		/// </summary>
		private bool HasTrueTypeFont()
		{
			Type0Font font1 = null;
			TTFFont ttfFont = null;
			if (FontViewer != null)
			{
				if (FontViewer is Type0Font)
				{
					font1 = FontViewer as Type0Font;
					ttfFont = font1.descendantFonts[0] as TTFFont;
					if (ttfFont != null)
					{
						if ((ttfFont.trueTypeFont != null))
						{
							return true;
						}
					}
				}
				else if (FontViewer is TTFFont)
				{
					ttfFont = FontViewer as TTFFont;
					if (ttfFont.trueTypeFont != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		internal Dictionary<double, string> WidthTable()
		{
			if (widthTable == null)
			{
				// Built once from ParseToUnicodeMap; later calls return the same dictionary.
				widthTable = ParseToUnicodeMap();
			}
			return widthTable;
		}

		internal Dictionary<string, string> CharacterMap()
		{
			if (characterMap == null)
			{
				characterMap = ReadResourceEntries();
			}
			return characterMap;
		}

		internal string Label()
		{
			return label;
		}

		public string GetFontName()
		{
			if (fontName == null)
			{
				// A null name, including one set through SetFontName, is resolved again on the
				// next call.
				fontName = ResolveFontName();
			}
			return fontName;
		}

		public void SetFontName(string value)
		{
			fontName = value;
		}

		public bool GetIsCached()
		{
			return isCached;
		}

		public void SetIsCached(bool value)
		{
			isCached = value;
		}

		public KeyValuePair<string, string> GetCurrentPair()
		{
			// The resolved entry is returned but not stored here, so ResolveFontEntry runs on
			// every call while the cached value stays null.
			if (cachedEntry.Value == null)
			{
				return ResolveFontEntry();
			}
			return cachedEntry;
		}

		internal bool GetIsLoaded()
		{
			return isLoaded;
		}

		internal void SetIsLoaded(bool value)
		{
			isLoaded = value;
		}

		internal bool IsNotType3Font()
		{
			if (!(FontViewer is Type3Font))
			{
				return true;
			}
			return false;
		}

		static TextOperandParser()
		{
			// Appends the string returned by DecryptString to the system directory path.
			FontDirectory = Environment.SystemDirectory + LanvoDex.Actions.PdfNamedAction.DecryptString("=k~b|{", 17);
			FontFiles = null;
			InstalledFontsLock = new object();
			ExcludedNames = new List<string>();
		}

		internal delegate void LoadCallback(string name, TextOperandParser parser, string path, bool loaded);
}

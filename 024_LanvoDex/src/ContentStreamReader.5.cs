internal partial class ContentStreamReader
{
	/// <summary>
	/// Width of the sliding window of recent bytes; every window test and the shift at the end of
	/// each iteration depend on it.
	/// </summary>
	private static int BufferSize;

	/// <summary>
	/// Walks a raw content stream byte by byte, keeping a fixed-width window of recent characters
	/// that IsTrailingMatch tests against operator strings. These tests detect font selection,
	/// text-object entry and exit, and positioning, and bytes inside parenthesized strings are
	/// appended to the result. fontNames and fontReferences are parallel lists: a name's index in
	/// one picks the reference in the other, which resolver turns into a font dictionary.
	/// </summary>
	internal static string ExtractScriptText(byte[] data, System.Collections.Generic.List<PdfObject> fontReferences, System.Collections.Generic.List<PdfName> fontNames, ObjectResolver resolver)
	{
		string fontMode = string.Empty;
		// Null or empty input returns before the window is allocated.
		if (data == null || data.Length == 0)
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 2);
		}
		try
		{
			string text = string.Empty;
			bool inTextObject = false;
			bool escaped = false;
			int stringDepth = 0;
			string lastPosition = "";
			string position = "";
			// The window starts filled with spaces so tests on it work before enough bytes have
			// been read.
			char[] buffer = new char[BufferSize];
			for (int i = 0; i < BufferSize; i++)
			{
				buffer[i] = ' ';
			}
			for (int index = 0; index < data.Length; index++)
			{
				char current = (char)data[index];
				if (IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 2) }, buffer))
				{
					int nameStart = 0;
					int nameEnd = 0;
					// Keeps the last '/' seen before the first "Tf" pair, so nameStart marks the
					// name just before that pair.
					for (int p = 0; p < buffer.Length; p++)
					{
						if (buffer[p] == '/')
						{
							nameStart = p;
						}
						else if (buffer[p] == 'f' && p > 0 && buffer[p - 1] == 'T')
						{
							nameEnd = p;
							break;
						}
					}
					string fontWindow = new string(buffer);
					// The slice runs from just after '/' through the 'T', and cutting at the first
					// space keeps only the name; for example, "/F1 12 Tf" yields "F1".
					string nameText = fontWindow.Substring(nameStart + 1, nameEnd - 1 - nameStart);
					int nameLength = nameText.IndexOf(' ');
					string fontName = nameText.Substring(0, nameLength);
					// Fonts missing from fontNames leave fontMode as it was.
					if (fontNames.Contains(PdfName.Create(fontName)))
					{
						CosReference reference = fontReferences[fontNames.IndexOf(PdfName.Create(fontName))] as CosReference;
						PdfDictionary font = resolver.Resolve(reference) as PdfDictionary;
						font.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 2)).ToString();
						if (font.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 2)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", 2))
						{
							fontMode = LanvoDex.Actions.PdfNamedAction.b("", 2);
						}
						else if (font.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 2)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", 2))
						{
							fontMode = LanvoDex.Actions.PdfNamedAction.b("", 2);
						}
						else if (font.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 2)).ToString() == LanvoDex.Actions.PdfNamedAction.b("", 2))
						{
							fontMode = LanvoDex.Actions.PdfNamedAction.b("", 2);
						}
					}
				}
				if (inTextObject)
				{
					if (stringDepth == 0)
					{
						if (IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Actions.PdfNamedAction.b("", 2) }, buffer))
						{
							// The text between the window's first and last space is compared with
							// the previous position, and a change adds a line break.
							string positionWindow = new string(buffer);
							int first = positionWindow.IndexOf(' ');
							int last = positionWindow.LastIndexOf(' ');
							position = positionWindow.Substring(first, last - first);
							if (position != lastPosition)
							{
								text += System.Environment.NewLine;
							}
							lastPosition = position;
						}
						else if (data[index - 1] != 10)
						{
							if (IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Actions.PdfNamedAction.b("", 2) }, buffer))
							{
								text += System.Environment.NewLine;
							}
							else if (IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 2) }, buffer))
							{
								text += string.Empty;
							}
						}
					}
					// Operators are tested only at stringDepth 0, so operator-like bytes inside a
					// string literal don't end the text object.
					if (stringDepth == 0 && IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 2) }, buffer))
					{
						inTextObject = false;
						text += LanvoDex.Actions.PdfNamedAction.b("", 2);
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
						// A backslash sets escaped, so the next '(' or ')' doesn't change depth;
						// that character goes through the else branch and clears the flag.
						if (current == '\\' && !escaped)
						{
							escaped = true;
						}
						else
						{
							if (fontMode == LanvoDex.Actions.PdfNamedAction.b("", 2))
							{
								text += current.ToString();
							}
							else if ((current >= 3 && current <= 'a') || (current >= 'c' && current < 226))
							{
								int shifted = current;
								shifted += 29;
								current = (char)shifted;
								text += current.ToString();
							}
							else if (buffer[BufferSize - 1] == '\0')
							{
								text += LanvoDex.Actions.PdfNamedAction.b("", 2);
							}
							escaped = false;
						}
					}
				}
				// Shifts the window left and appends current, so the tests earlier in this
				// iteration saw the window without the current byte.
				for (int k = 0; k < BufferSize - 1; k++)
				{
					buffer[k] = buffer[k + 1];
				}
				buffer[BufferSize - 1] = current;
				// Entry into a text object is tested after the shift, so string handling starts
				// with the next byte.
				if (!inTextObject && IsTrailingMatch(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 2) }, buffer))
				{
					inTextObject = true;
				}
			}
			return text;
		}
		catch
		{
			// Any exception discards the partial text.
			return LanvoDex.Actions.PdfNamedAction.b("", 2);
		}
	}
}

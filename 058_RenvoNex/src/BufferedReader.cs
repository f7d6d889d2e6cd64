using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The HTML lexer the converters read (ParserOptions/ExtractionOptions/TextReaderBuilder/StreamChannel make it over a
/// TokenReaderBase; the Tokenizer reads it with ReadNext/CurrentToken, WordMarkupConverter directly as a SourceNode).
/// Its only twin, HtmlTokenizer2 (the left-out TextCodec rendering), stands on some 900 missing members of its own, so this
/// is written from the callers in its plainest working form: the characters are taken from the source until it reports
/// the end of input, then handed out one token at a time - a text token (runs of text, spaces, line breaks, tabs and
/// no-break spaces, character references decoded), a whole tag (name index from NameTable, tag id, end/self-closing,
/// attributes with decoded values), and the end of file. Comments, declarations and processing instructions give no
/// token; the text of a style or script element is one text token. Encoding detection from the markup is not done (the
/// source's encoding is used as given).
/// </summary>
internal class BufferedReader : SourceNode, IDisposable
{
	private const uint TextSelector = 0x1000000u;
	private static readonly Dictionary<string, char> entities = BuildEntities();

	private TokenReaderBase source;
	private IFlushable listener;
	private readonly Codec token = new Codec();
	private readonly bool plainText;
	private StringBuilder input = new StringBuilder();
	private bool inputComplete;
	private string text;
	private int position;
	private string rawEnd;
	private bool inValue;
	private readonly StringBuilder chars = new StringBuilder();
	private readonly List<TextNodeReader.TextNode> nodes = new List<TextNodeReader.TextNode>();

	/// <summary>
	/// source: the characters; detectEncoding: take a charset named by the markup (not done here); plainText: the input is
	/// plain text, not markup (StreamChannel's text-mode header/footer); runCapacity/maxRuns: the token size limits of a
	/// streaming lexer (this one holds the whole input).
	/// </summary>
	internal BufferedReader(TokenReaderBase source, bool detectEncoding, bool plainText, int runCapacity, int maxRuns)
	{
		this.source = source;
		this.plainText = plainText;
	}

	internal void AttachListener(IFlushable listener)
	{
		this.listener = listener;
	}

	public override void SetListener(IFlushable owner)
	{
		listener = owner;
	}

	internal override Codec Flush()
	{
		return token;
	}

	internal Codec CurrentToken()
	{
		return token;
	}

	internal override SyncState ReadResult()
	{
		return ReadNext();
	}

	/// <summary>
	/// Starts over on new text (the source is a CharBuilder: StreamChannel's header/footer texts). The callers' second
	/// argument (StreamChannel: the text format; WordMarkupConverter.SetInput: its completeness flag) is not needed here:
	/// the text mode is fixed when the reader is made and the whole text is given at once.
	/// </summary>
	internal void Load(string value, bool flag)
	{
		CharBuilder builder = source as CharBuilder;
		if (builder != null)
		{
			builder.SetText(value);
		}
		input = new StringBuilder();
		inputComplete = false;
		text = null;
		position = 0;
		rawEnd = null;
	}

	internal SyncState ReadNext()
	{
		if (!inputComplete)
		{
			if (!Fill())
			{
				return SyncState.None;
			}
			text = input.ToString();
			input = null;
			position = 0;
		}
		while (position < text.Length)
		{
			SyncState state = plainText ? ReadText(text.Length) : ReadMarkup();
			if (state != SyncState.None)
			{
				return state;
			}
		}
		token.ResetTag();
		token.Context = Priority2.EndOfFile;
		token.Level = 0;
		SetRuns();
		return SyncState.End;
	}

	/// <summary>Takes all characters the source has; false while it has not reached the end of its input.</summary>
	private bool Fill()
	{
		char[] buffer = null;
		int start = 0;
		int current = 0;
		int end = 0;
		while (true)
		{
			if (!source.ReadBlock(ref buffer, ref start, ref current, ref end))
			{
				return false;
			}
			if (end > current)
			{
				input.Append(buffer, current, end - current);
			}
			current = end;
			source.Skip(current - start);
			start = current;
			if (source.EndOfInput())
			{
				inputComplete = true;
				return true;
			}
		}
	}

	private SyncState ReadMarkup()
	{
		if (rawEnd != null)
		{
			int close = text.IndexOf("</" + rawEnd, position, StringComparison.OrdinalIgnoreCase);
			int stop = close < 0 ? text.Length : close;
			rawEnd = null;
			if (stop > position)
			{
				BeginText();
				AppendRaw(position, stop);
				position = stop;
				return EndText();
			}
		}
		if (text[position] == '<')
		{
			if (string.CompareOrdinal(text, position, "<!--", 0, 4) == 0)
			{
				int close = text.IndexOf("-->", position + 4, StringComparison.Ordinal);
				position = close < 0 ? text.Length : close + 3;
				return SyncState.None;
			}
			if (position + 1 < text.Length && (text[position + 1] == '!' || text[position + 1] == '?'))
			{
				int close = text.IndexOf('>', position + 2);
				position = close < 0 ? text.Length : close + 1;
				return SyncState.None;
			}
			bool endTag = position + 1 < text.Length && text[position + 1] == '/';
			int nameStart = position + (endTag ? 2 : 1);
			if (nameStart < text.Length && IsAsciiLetter(text[nameStart]))
			{
				return ReadTag(endTag, nameStart);
			}
		}
		int next = text.IndexOf('<', position + 1);
		while (next >= 0 && next + 1 < text.Length && !StartsMarkup(next))
		{
			next = text.IndexOf('<', next + 1);
		}
		return ReadText(next < 0 ? text.Length : next);
	}

	private bool StartsMarkup(int index)
	{
		char c = text[index + 1];
		return IsAsciiLetter(c) || c == '/' || c == '!' || c == '?';
	}

	private SyncState ReadText(int stop)
	{
		BeginText();
		int i = position;
		while (i < stop)
		{
			char c = text[i];
			if (c == '&' && !plainText)
			{
				i = AppendReference(i, stop);
				continue;
			}
			AppendChar(c);
			i++;
		}
		position = stop;
		return EndText();
	}

	private SyncState ReadTag(bool endTag, int nameStart)
	{
		int i = nameStart;
		while (i < text.Length && !IsSpace(text[i]) && text[i] != '>' && text[i] != '/')
		{
			i++;
		}
		string name = text.Substring(nameStart, i - nameStart);
		ContentType2 nameIndex = NameTable.Lookup(name);
		token.ResetTag();
		chars.Length = 0;
		nodes.Clear();
		bool selfClosing = false;
		while (i < text.Length)
		{
			char c = text[i];
			if (c == '>')
			{
				i++;
				break;
			}
			if (c == '/' && i + 1 < text.Length && text[i + 1] == '>')
			{
				selfClosing = true;
				i += 2;
				break;
			}
			if (IsSpace(c) || c == '/')
			{
				i++;
				continue;
			}
			i = ReadAttribute(i);
		}
		position = i;
		byte tag = NameTable.Entries[(byte)nameIndex].TagId;
		token.Context = Priority2.Tag;
		token.Level = 1;
		token.tagNameId = nameIndex;
		token.tagIndex = tag;
		token.originalTagIndex = tag;
		token.tagPartMajor = Codec.TagPartMajor.Complete;
		token.tagPartMinor = token.AttributeCount != 0 ? Codec.TagPartMinor.CompleteNameWithAttributes : Codec.TagPartMinor.CompleteName;
		token.tagFlags = endTag ? Codec.TagFlags.EndTag : Codec.TagFlags.None;
		token.partKind = (byte)(selfClosing ? 7 : 0);
		SetRuns();
		if (!endTag && !selfClosing && (nameIndex == ContentType2.Style || string.Equals(name, "script", StringComparison.OrdinalIgnoreCase)))
		{
			rawEnd = name;
		}
		return SyncState.Tag;
	}

	private int ReadAttribute(int i)
	{
		int nameStart = i;
		while (i < text.Length && !IsSpace(text[i]) && text[i] != '=' && text[i] != '>' && !(text[i] == '/' && i + 1 < text.Length && text[i + 1] == '>'))
		{
			i++;
		}
		int index = token.AddAttribute();
		ref Codec.AttributeEntry entry = ref token.AttributeList[index];
		entry.NameIndex = NameTable.Lookup(text.Substring(nameStart, i - nameStart));
		entry.Name.SetRange(nodes.Count, chars.Length);
		AppendNode(nameStart, i, false);
		entry.Name.End = nodes.Count;
		entry.Major = Codec.AttrPartMajor.Complete;
		entry.Minor = Codec.AttrPartMinor.CompleteName;
		int j = i;
		while (j < text.Length && IsSpace(text[j]))
		{
			j++;
		}
		entry.Value.SetRange(nodes.Count, chars.Length);
		if (j < text.Length && text[j] == '=')
		{
			j++;
			while (j < text.Length && IsSpace(text[j]))
			{
				j++;
			}
			int valueStart;
			int valueEnd;
			if (j < text.Length && (text[j] == '"' || text[j] == '\''))
			{
				entry.Quote = text[j];
				valueStart = j + 1;
				valueEnd = text.IndexOf(text[j], valueStart);
				if (valueEnd < 0)
				{
					valueEnd = text.Length;
				}
				i = Math.Min(valueEnd + 1, text.Length);
			}
			else
			{
				valueStart = j;
				valueEnd = j;
				while (valueEnd < text.Length && !IsSpace(text[valueEnd]) && text[valueEnd] != '>')
				{
					valueEnd++;
				}
				i = valueEnd;
			}
			AppendNode(valueStart, valueEnd, true);
			entry.Minor = Codec.AttrPartMinor.CompleteNameWithCompleteValue;
		}
		entry.Value.End = nodes.Count;
		return i;
	}

	/// <summary>One text node over text[start, end), character references decoded when asked.</summary>
	private void AppendNode(int start, int end, bool decode)
	{
		int first = chars.Length;
		inValue = true;
		for (int i = start; i < end;)
		{
			if (decode && text[i] == '&')
			{
				i = AppendReference(i, end);
				continue;
			}
			chars.Append(text[i]);
			i++;
		}
		inValue = false;
		if (chars.Length > first)
		{
			AddNode(FlagMask.NonSpace, chars.Length - first);
		}
	}

	private void BeginText()
	{
		token.ResetTag();
		chars.Length = 0;
		nodes.Clear();
	}

	private SyncState EndText()
	{
		if (chars.Length == 0)
		{
			return SyncState.None;
		}
		token.Context = Priority2.Text;
		token.Level = 0;
		SetRuns();
		return SyncState.Text;
	}

	private void AppendRaw(int start, int stop)
	{
		for (int i = start; i < stop; i++)
		{
			AppendChar(text[i]);
		}
	}

	/// <summary>Appends one character to the text token, extending the run of its kind or starting a new one.</summary>
	private void AppendChar(char c)
	{
		FlagMask kind;
		switch (c)
		{
			case ' ':
				kind = FlagMask.Space;
				break;
			case '\t':
				kind = FlagMask.Tabulation;
				break;
			case '\r':
			case '\n':
				// One line break is one node: "\r\n" is two characters of the same node.
				if (c == '\n' && chars.Length > 0 && chars[chars.Length - 1] == '\r' && nodes.Count > 0
					&& nodes[nodes.Count - 1].Flags == FlagMask.NewLine && nodes[nodes.Count - 1].Length == 1)
				{
					chars.Append(c);
					ExtendLast();
					return;
				}
				chars.Append(c);
				AddNode(FlagMask.NewLine, 1);
				return;
			case '\u00A0':
				kind = FlagMask.Nbsp;
				break;
			case '\f':
			case '\v':
				kind = FlagMask.LastWhitespace;
				break;
			default:
				kind = FlagMask.NonSpace;
				break;
		}
		chars.Append(c);
		if (nodes.Count > 0 && nodes[nodes.Count - 1].Flags == kind)
		{
			ExtendLast();
		}
		else
		{
			AddNode(kind, 1);
		}
	}

	private void ExtendLast()
	{
		TextNodeReader.TextNode last = nodes[nodes.Count - 1];
		last.Length = last.Length + 1;
		nodes[nodes.Count - 1] = last;
	}

	private void AddNode(FlagMask kind, int length)
	{
		TextNodeReader.TextNode node = default(TextNodeReader.TextNode);
		node.Initialize(ProtectionMask.Normal, kind, TextSelector, length, 0);
		nodes.Add(node);
	}

	/// <summary>Decodes the character reference at text[i] ('&amp;'); returns the index after it.</summary>
	private int AppendReference(int i, int stop)
	{
		int semicolon = text.IndexOf(';', i + 1, Math.Min(stop, i + 34) - (i + 1));
		if (semicolon > i + 1)
		{
			string name = text.Substring(i + 1, semicolon - i - 1);
			int code = -1;
			if (name[0] == '#')
			{
				int value;
				if (name.Length > 1 && (name[1] == 'x' || name[1] == 'X'))
				{
					if (int.TryParse(name.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out value))
					{
						code = value;
					}
				}
				else if (int.TryParse(name.Substring(1), out value))
				{
					code = value;
				}
			}
			else
			{
				char named;
				if (entities.TryGetValue(name, out named))
				{
					code = named;
				}
			}
			if (code > 0 && code <= 0x10FFFF)
			{
				string decoded = char.ConvertFromUtf32(code >= 0xD800 && code <= 0xDFFF ? 0xFFFD : code);
				foreach (char c in decoded)
				{
					AppendDecoded(c);
				}
				return semicolon + 1;
			}
		}
		AppendDecoded('&');
		return i + 1;
	}

	private void AppendDecoded(char c)
	{
		if (inValue)
		{
			chars.Append(c);
		}
		else
		{
			AppendChar(c);
		}
	}

	private void SetRuns()
	{
		char[] array = new char[chars.Length + 1];
		chars.CopyTo(0, array, 0, chars.Length);
		token.Chars = array;
		token.NodeArray = nodes.ToArray();
		token.Range.Clear();
		token.Range.End = token.NodeArray.Length;
		token.Position.ResetToRange(token.Range);
		token.CurrentAttribute = -1;
	}

	private static bool IsSpace(char c)
	{
		return c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\f';
	}

	private static bool IsAsciiLetter(char c)
	{
		return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
	}

	/// <summary>The named references of the library's own entity table (EntityTable: quot, amp, lt, gt, Latin-1), and apos.</summary>
	private static Dictionary<string, char> BuildEntities()
	{
		Dictionary<string, char> map = new Dictionary<string, char>(StringComparer.Ordinal);
		map["quot"] = '"';
		map["amp"] = '&';
		map["lt"] = '<';
		map["gt"] = '>';
		map["apos"] = '\'';
		for (int i = 0; i < 96; i++)
		{
			string name = EntityTable.oxp[(int)NamedCharCode.FirstLatin1 + i].oxz;
			if (name != null)
			{
				map[name] = (char)(0xA0 + i);
			}
		}
		return map;
	}

	void IDisposable.Dispose()
	{
		if (source != null)
		{
			((IDisposable)source).Dispose();
		}
		source = null;
		listener = null;
		GC.SuppressFinalize(this);
	}
}

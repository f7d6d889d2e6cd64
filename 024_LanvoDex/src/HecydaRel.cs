/*
 * Holds a two-way mapping between integer character codes and uppercase hex value strings in the
 * PDF CMap text format, filled by parsing streams or embedded resources and written back out as
 * CMap text. Parse splits the input into tokens with ReadToken and ReadEnclosed and looks each
 * token up in a shared operator table. On a match it hands the entries that follow to the char and
 * range parsers, which all end in AddMapping. AddMapping updates both indexes, tracks the longest
 * code in bytes and regenerates ContentStream when one is attached. ToBytes merges consecutive
 * codes into ranges, writes them in sections of up to 100 and adds a header and a codespace range.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Reflection;
using System.Globalization;
using System.IO;

class HecydaRel
{
	private const string BeginBfChar = "beginbfchar";
	private const string BeginBfRange = "beginbfrange";
	private const string BeginCidChar = "begincidchar";
	private const string BeginCidRange = "begincidrange";
	private const string BeginCodespaceRange = "begincodespacerange";
	private const string EndBfChar = "endbfchar";
	private const string EndBfRange = "endbfrange";
	private const string EndCidChar = "endcidchar";
	private const string EndCidRange = "endcidrange";
	private const string EndCodespaceRange = "endcodespacerange";
	private const string UseCMap = "usecmap";
	private const string WMode = "/WMode";
	private const string BeginResource = "%%BeginResource:";
	/// <summary>
	/// Set by the constructors or by the resource-name token read in Parse; Decode chooses its
	/// decoding path by comparing against it.
	/// </summary>
	private string name;
	/// <summary>
	/// Written out as WMode 0 when true and 1 when false.
	/// </summary>
	private bool horizontal;
	private readonly string registry;
	private readonly string ordering;
	private readonly int supplement;
	/// <summary>
	/// True only while a base map named inside a stream is being parsed, so that map's writing mode
	/// cannot override the outer map's.
	/// </summary>
	private bool loadingBaseMap;
	private bool updateCodeLength = true;
	/// <summary>
	/// Longest code seen, in bytes (hex digits divided by two); grows on each AddMapping while
	/// updateCodeLength is true.
	/// </summary>
	private int maxCodeLength;
	private static string delimiters;
	/// <summary>
	/// When set, every AddMapping replaces its Content with the full ToBytes output, so each added
	/// mapping re-serializes the whole map.
	/// </summary>
	private PdfStream contentStream;
	/// <summary>
	/// Code to its values in priority order; GetValue returns element 0, which is why the parsers
	/// prepend a code's first value.
	/// </summary>
	internal readonly System.Collections.Generic.Dictionary<int, ArrayList> codeMappings = new System.Collections.Generic.Dictionary<int, ArrayList>();
	/// <summary>
	/// Reverse index from uppercase value to the codes that map to it, kept in step with
	/// codeMappings by AddMapping.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<string, ArrayList> valueMappings = new System.Collections.Generic.Dictionary<string, ArrayList>();

	public HecydaRel()
	{
		this.name = PdfNamedAction.b("", 9);
		this.horizontal = true;
		this.registry = PdfNamedAction.b("", 9);
		this.ordering = PdfNamedAction.b("", 9);
		this.supplement = 0;
	}

	public HecydaRel(string name, bool horizontal, string registry, string ordering, int supplement)
	{
		this.name = name;
		this.horizontal = horizontal;
		this.registry = registry;
		this.ordering = ordering;
		this.supplement = supplement;
	}

	/// <summary>
	/// Parse turns a read failure at the end of the stream into EndOfStreamException, which is
	/// swallowed here, so mappings read up to that point are kept. Registry and ordering stay null
	/// and supplement 0, because only constructors assign them.
	/// </summary>
	public HecydaRel(Stream stream)
	{
		try
		{
			this.Parse(stream);
		}
		catch (EndOfStreamException)
		{
		}
	}

	/// <summary>
	/// The parse runs first, so whatever code length it computed is overwritten, and later
	/// AddMapping calls no longer grow it.
	/// </summary>
	public HecydaRel(Stream stream, int maxCodeLength) : this(stream)
	{
		this.maxCodeLength = maxCodeLength;
		this.updateCodeLength = false;
	}

	/// <summary>
	/// Loads the embedded map with this name; Load throws ArgumentException when no such resource
	/// exists.
	/// </summary>
	public HecydaRel(string name)
	{
		this.Load(name);
	}

	/// <summary>
	/// Loads the named base map first, then parses the stream into the same mappings; an
	/// EndOfStreamException from this second parse is not caught.
	/// </summary>
	public HecydaRel(Stream stream, string name) : this(name)
	{
		this.Parse(stream);
	}

	public PdfStream ContentStream
	{
		get
		{
			return this.contentStream;
		}
		set
		{
			this.contentStream = value;
		}
	}

	public int MaxCodeLength
	{
		get
		{
			return this.maxCodeLength;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
	}

	public bool IsHorizontal
	{
		get
		{
			return this.horizontal;
		}
	}

	public string Registry
	{
		get
		{
			return this.registry;
		}
	}

	public string Ordering
	{
		get
		{
			return this.ordering;
		}
	}

	public int Supplement
	{
		get
		{
			return this.supplement;
		}
	}

	public int[] Codes
	{
		get
		{
			// Copies the keys; their order follows dictionary enumeration, not numeric order.
			return (int[])(new ArrayList(this.codeMappings.Keys)).ToArray(typeof(int));
		}
	}

	/// <summary>
	/// Reads the whole archive from the assembly resource on every call.
	/// </summary>
	internal ZipArchive2 LoadResourceArchive()
	{
		string resourceName = PdfNamedAction.b("", 11);
		ZipArchive2 result = null;
		using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
		{
			result = new ZipArchive2();
			result.LoadArchive(manifestResourceStream, false);
		}
		return result;
	}

	public void AddMapping(int code, string value, bool prepend)
	{
		this.AddMapping(code, "", value, prepend);
	}

	/// <summary>
	/// Byte length comes from source when given, otherwise from value: source "8140" gives 2, and
	/// with no source a four-digit value chunk also gives 2. Adding the same code and value twice
	/// lists them twice in both indexes.
	/// </summary>
	public void AddMapping(int code, string source, string value, bool prepend)
	{
		int length;
		if (source != null && source != "")
		{
			length = source.Length / 2;
		}
		else
		{
			length = value.Length / 2;
		}
		if (this.updateCodeLength && length > this.maxCodeLength)
		{
			this.maxCodeLength = length;
		}
		// Values are uppercased so GetCodes, which also uppercases, matches regardless of the case
		// in the input.
		value = value.ToUpper();
		if (!this.codeMappings.ContainsKey(code))
		{
			this.codeMappings[code] = new ArrayList();
		}
		if (prepend)
		{
			this.codeMappings[code].Insert(0, value);
		}
		else
		{
			this.codeMappings[code].Add(value);
		}
		if (!this.valueMappings.ContainsKey(value))
		{
			this.valueMappings[value] = new ArrayList();
		}
		if (prepend)
		{
			this.valueMappings[value].Insert(0, code);
		}
		else
		{
			this.valueMappings[value].Add(code);
		}
		if (this.ContentStream != null)
		{
			// Rebuilt after both indexes are updated so the serialized text includes this mapping.
			this.ContentStream.Content = this.ToBytes();
		}
	}

	public static bool Exists(string name)
	{
		using (Stream stream = HecydaRel.GetResourceStream(name))
		{
			return stream != null;
		}
	}

	public byte[] ToBytes()
	{
		return this.ToBytes(this.Name, this.IsHorizontal, this.Registry, this.Ordering, this.Supplement);
	}

	/// <summary>
	/// Ranges are built before any header text so the section data is ready to copy in after the
	/// codespace range.
	/// </summary>
	public byte[] ToBytes(string name, bool horizontal, string registry, string ordering, int supplement)
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] result;
		try
		{
			StreamWriter streamWriter = new StreamWriter(memoryStream);
			int sectionCount;
			byte[] ranges = this.WriteRanges(out sectionCount);
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			streamWriter.WriteLine(string.Empty);
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			streamWriter.WriteLine(string.Empty);
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			streamWriter.WriteLine(string.Empty);
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			streamWriter.WriteLine(string.Format(PdfNamedAction.b("", 4), registry));
			streamWriter.WriteLine(string.Format(PdfNamedAction.b("", 4), ordering));
			streamWriter.WriteLine(string.Format(PdfNamedAction.b("", 4), supplement));
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			streamWriter.WriteLine(string.Empty);
			streamWriter.WriteLine(string.Format(PdfNamedAction.b("", 4), name));
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			// The writing mode is written as 0 for horizontal and 1 otherwise.
			streamWriter.WriteLine(string.Format(PdfNamedAction.b("", 4), horizontal ? 0 : 1));
			this.WriteCodespaceRange(streamWriter);
			// This flush is required: the range bytes are written straight to the memory stream,
			// and without it the buffered header text would land after them.
			streamWriter.Flush();
			memoryStream.Write(ranges, 0, ranges.Length);
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			streamWriter.WriteLine(PdfNamedAction.b("", 4));
			streamWriter.Flush();
			memoryStream.Seek(0L, SeekOrigin.Begin);
			result = memoryStream.ToArray();
		}
		finally
		{
			memoryStream.Dispose();
		}
		return result;
	}

	/// <summary>
	/// Only the code index is cleared; valueMappings keeps its entries, so GetCodes still returns
	/// codes recorded before the reload.
	/// </summary>
	public void Reload(Stream stream)
	{
		this.codeMappings.Clear();
		this.Parse(stream);
	}

	/// <summary>
	/// Returns the first, highest-priority value, or an empty string for an unknown code or an
	/// empty list.
	/// </summary>
	public string GetValue(int code)
	{
		ArrayList values;
		if (this.codeMappings.TryGetValue(code, out values))
		{
			if (values != null && values.Count > 0)
			{
				return (string)values[0];
			}
		}
		return string.Empty;
	}

	public bool ContainsCode(int code)
	{
		return this.codeMappings.ContainsKey(code);
	}

	/// <summary>
	/// For one specific map name the text is treated as raw bytes and decoded with code page 932.
	/// For any other name it is rebuilt char by char against the known codes.
	/// </summary>
	public string Decode(string text)
	{
		if (this.Name == PdfNamedAction.b("", 18))
		{
			// Each char's low byte becomes one input byte; any higher bits are dropped.
			Encoding encoding = Encoding.GetEncoding(932);
			byte[] bytes = new byte[text.Length];
			int i = 0;
			while (i < bytes.Length)
			{
				bytes[i] = (byte)text[i];
				i++;
			}
			return encoding.GetString(bytes);
		}
		string encodingName = this.Name.ToUpper(CultureInfo.InvariantCulture);
		// The returned encoding is discarded; the call only throws when the uppercased name is not
		// a known encoding.
		Encoding.GetEncoding(encodingName);
		string result = "";
		char[] chars = text.ToCharArray();
		int j = 0;
		while (j < chars.Length)
		{
			if (this.ContainsCode((int)chars[j]))
			{
				result += chars[j];
			}
			else
			{
				char combined = (char)((chars[j] & 'ÿ') << 8);
				if (j < chars.Length - 1)
				{
					j++;
					combined |= (char)(chars[j] & 'ÿ');
				}
				result += combined;
			}
			j++;
		}
		return result;
	}

	/// <summary>
	/// Unlike GetValue, an unknown code yields a one-element array holding an empty string rather
	/// than an empty array.
	/// </summary>
	public string[] GetValues(int code)
	{
		ArrayList values;
		if (this.codeMappings.TryGetValue(code, out values))
		{
			if (values != null && values.Count > 0)
			{
				return (string[])values.ToArray(typeof(string));
			}
		}
		return new string[]
		{
			string.Empty
		};
	}

	public string GetValue(string hexCode)
	{
		// Throws FormatException if the text is not hexadecimal.
		return this.GetValue(int.Parse(hexCode, NumberStyles.HexNumber));
	}

	/// <summary>
	/// An unknown value returns a single 0, which cannot be told apart from a real mapping to code
	/// 0.
	/// </summary>
	public int[] GetCodes(string value)
	{
		value = value.ToUpper();
		ArrayList codes;
		if (this.valueMappings.TryGetValue(value, out codes))
		{
			return (int[])codes.ToArray(typeof(int));
		}
		return new int[1];
	}

	public int[] GetCodes(int value)
	{
		// 65 becomes "41" with no zero padding, so it only matches values that were stored with
		// exactly that many digits.
		return this.GetCodes(Convert.ToString(value, 16).ToUpper());
	}

	/// <summary>
	/// Walks every integer from the smallest to the largest code, skipping gaps, and extends the
	/// current range while codes and parsed values advance together. Each range is capped at 256
	/// codes.
	/// </summary>
	private CodeRange[] BuildRanges()
	{
		int min = int.MaxValue;
		int max = int.MinValue;
		foreach (int code in this.codeMappings.Keys)
		{
			if (code < min)
			{
				min = code;
			}
			if (code > max)
			{
				max = code;
			}
		}
		ArrayList ranges = new ArrayList();
		// With no mappings, min stays int.MaxValue and min + 1 wraps to int.MinValue. The loop
		// then makes one pass and returns a single range at int.MaxValue with an empty value.
		CodeRange range = new CodeRange(min, min, this.GetValue(min));
		for (int code = min + 1; code <= max; code++)
		{
			if (!this.codeMappings.ContainsKey(code))
			{
				continue;
			}
			string value = this.GetValue(code);
			if (range.IsClosed())
			{
				ranges.Add(range);
				range = new CodeRange(code, code, value);
				continue;
			}
			// Values are parsed as hex, so a value that is not hex throws here.
			int parsed = int.Parse(value, NumberStyles.HexNumber);
			// Extends only if the code is adjacent, the parsed value equals range.GetOffset() plus
			// the code, and the range does not yet span 256 codes.
			if (range.End + 1 == code && range.GetOffset() + code == parsed && range.End - range.Start != 255)
			{
				range.End++;
			}
			else
			{
				ranges.Add(range);
				range = new CodeRange(code, code, value);
			}
		}
		ranges.Add(range);
		return (CodeRange[])ranges.ToArray(typeof(CodeRange));
	}

	private byte[] WriteRanges(out int sectionCount)
	{
		MemoryStream memoryStream = new MemoryStream();
		byte[] result;
		try
		{
			StreamWriter streamWriter = new StreamWriter(memoryStream);
			CodeRange[] ranges = this.BuildRanges();
			// Sections hold up to 100 ranges each: 250 ranges give 3 sections of 100, 100 and 50.
			// An exact multiple such as 200 gives a final section with a count of 0.
			sectionCount = ranges.Length / 100 + 1;
			int remainder = ranges.Length % 100;
			int index = 0;
			int section = 0;
			while (section < sectionCount)
			{
				int count = (section == sectionCount - 1) ? remainder : 100;
				streamWriter.Write(count);
				streamWriter.Write(PdfNamedAction.b("", 13));
				streamWriter.WriteLine(PdfNamedAction.b("", 13));
				for (int j = 0; j < count; j++)
				{
					CodeRange range = ranges[index++];
					// Each line carries the range's start and end, both formatted with the same
					// format string, followed by its value.
					streamWriter.WriteLine(string.Format(PdfNamedAction.b("", 13), range.Start.ToString(PdfNamedAction.b("", 13)), range.End.ToString(PdfNamedAction.b("", 13)), range.Value));
				}
				streamWriter.WriteLine(PdfNamedAction.b("", 13));
				section++;
			}
			streamWriter.Flush();
			memoryStream.Seek(0L, SeekOrigin.Begin);
			result = memoryStream.ToArray();
		}
		finally
		{
			memoryStream.Dispose();
		}
		return result;
	}

	/// <summary>
	/// Writes one codespace range from the smallest to the largest code whose first value has at
	/// most four hex digits. If no code qualifies, int.MaxValue and int.MinValue are written as
	/// they are.
	/// </summary>
	private void WriteCodespaceRange(StreamWriter writer)
	{
		int min = int.MaxValue;
		int max = int.MinValue;
		foreach (int code in this.codeMappings.Keys)
		{
			if (this.GetValue(code).Length > 4)
			{
				continue;
			}
			if (code < min)
			{
				min = code;
			}
			if (code > max)
			{
				max = code;
			}
		}
		writer.WriteLine(PdfNamedAction.b("", 7));
		writer.WriteLine(string.Format(PdfNamedAction.b("", 7), min.ToString(PdfNamedAction.b("", 7)), max.ToString(PdfNamedAction.b("", 7))));
		writer.WriteLine(PdfNamedAction.b("", 7));
	}

	/// <summary>
	/// The StreamReader disposes the stream it wraps, so callers' streams are closed afterwards.
	/// Any exception ends parsing but keeps what was read. It is rethrown as EndOfStreamException
	/// only when the reader is at the end; otherwise it is swallowed.
	/// </summary>
	private void Parse(Stream stream)
	{
		using (StreamReader streamReader = new StreamReader(stream))
		{
			try
			{
				string previous = string.Empty;
				while (!streamReader.EndOfStream)
				{
					string token = this.ReadToken(streamReader);
					if (token != null)
					{
						// The operator table is built once and shared through
						// KeywordTables.CMapOperators, so later parses and nested base-map parses
						// reuse it.
						if (KeywordTables.CMapOperators == null)
						{
							Dictionary<string, int> operators = new Dictionary<string, int>(8);
							operators.Add(PdfNamedAction.b("", 10), 0);
							operators.Add(PdfNamedAction.b("", 10), 1);
							operators.Add(PdfNamedAction.b("", 10), 2);
							operators.Add(PdfNamedAction.b("", 10), 3);
							operators.Add(PdfNamedAction.b("", 10), 4);
							operators.Add(PdfNamedAction.b("", 10), 5);
							operators.Add(PdfNamedAction.b("", 10), 6);
							operators.Add(PdfNamedAction.b("", 10), 7);
							KeywordTables.CMapOperators = operators;
						}
						int operation;
						if (KeywordTables.CMapOperators.TryGetValue(token, out operation))
						{
							switch (operation)
							{
							case 0:
								this.ParseCodespaceRange(streamReader);
								break;
							case 1:
								// The token before an operator is its entry count, as in "2"
								// followed by the keyword. A non-numeric token makes int.Parse
								// throw, which stops the parse.
								this.ParseBfChar(streamReader, int.Parse(previous), PdfNamedAction.b("", 10));
								break;
							case 2:
								this.ParseBfRange(streamReader, int.Parse(previous), PdfNamedAction.b("", 10));
								break;
							case 3:
								this.ParseCidChar(streamReader, int.Parse(previous), PdfNamedAction.b("", 10));
								break;
							case 4:
								this.ParseCidRange(streamReader, int.Parse(previous), PdfNamedAction.b("", 10));
								break;
							case 5:
								// The previous token, with its leading '/' removed, names an
								// embedded base map. It is parsed recursively into this same
								// instance while its writing mode is suppressed.
								this.loadingBaseMap = true;
								try
								{
									this.Load(previous.Trim().TrimStart(new char[]
									{
										'/'
									}));
								}
								finally
								{
									this.loadingBaseMap = false;
								}
								break;
							case 6:
							{
								// The writing mode is the next token: 0 means horizontal and any
								// other number vertical.
								string mode = this.ReadToken(streamReader);
								if (mode != null && mode != string.Empty && !this.loadingBaseMap)
								{
									this.horizontal = (int.Parse(mode) == 0);
								}
								break;
							}
							case 7:
							{
								string kind = this.ReadToken(streamReader);
								if (kind == PdfNamedAction.b("", 10))
								{
									string resourceName = this.ReadToken(streamReader);
									this.name = resourceName.Trim(new char[]
									{
										'(',
										')'
									});
									// A name containing this marker pins the code length to 2
									// bytes.
									if (this.name.Contains(PdfNamedAction.b("", 10)))
									{
										this.maxCodeLength = 2;
									}
								}
								break;
							}
							}
						}
					}
					// Kept so the next operator can use it as its count or base-map name.
					previous = token;
				}
			}
			catch (Exception ex)
			{
				if (streamReader.EndOfStream)
				{
					throw new EndOfStreamException(PdfNamedAction.b("", 10), ex);
				}
			}
		}
	}

	/// <summary>
	/// Loads the archive from the assembly resource on every call and returns the entry under a
	/// fixed prefix plus the name, or null when the part is null.
	/// </summary>
	internal static Stream GetResourceStream(string name)
	{
		string resourceName = PdfNamedAction.b("", 19);
		ZipArchive2 archive = null;
		PackagePart part = null;
		using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
		{
			archive = new ZipArchive2();
			archive.LoadArchive(manifestResourceStream, false);
			part = archive.EntryIndex[PdfNamedAction.b("", 19) + name];
		}
		if (part == null)
		{
			return null;
		}
		return part.GetDataStream();
	}

	private void Load(string name)
	{
		using (Stream stream = HecydaRel.GetResourceStream(name))
		{
			if (stream == null)
			{
				throw new ArgumentException(string.Format(PdfNamedAction.b("", 4), name));
			}
			this.Parse(stream);
		}
	}

	/// <summary>
	/// Consumes nothing; the main token loop reads past the codespace entries, acting only on
	/// tokens that are operators.
	/// </summary>
	private void ParseCodespaceRange(StreamReader reader)
	{
	}

	/// <summary>
	/// Each entry is a low and a high hex code followed by an array of values, one hex start value,
	/// or a decimal start value. Values are added in four-digit chunks with the first chunk
	/// prepended, so GetValue returns it.
	/// </summary>
	private void ParseBfRange(StreamReader reader, int count, string endKeyword)
	{
		for (int i = 0; i < count; i++)
		{
			string lowText = this.ReadEnclosed(reader, '<', '>');
			string highText = this.ReadEnclosed(reader, '<', '>');
			int low = int.Parse(lowText, NumberStyles.HexNumber);
			int high = int.Parse(highText, NumberStyles.HexNumber);
			this.SkipDelimiters(reader);
			if (reader.Peek() == '[')
			{
				// The closing ']' is never read here; the next ReadEnclosed skips it while
				// searching for '<'.
				reader.Read();
				for (int code = low; code <= high; code++)
				{
					string valueText = this.ReadEnclosed(reader, '<', '>');
					bool prepend = true;
					for (int j = 0; j < valueText.Length; j += 4)
					{
						string part = valueText.Substring(j, Math.Min(4, valueText.Length - j));
						this.AddMapping(code, part, prepend);
						prepend = false;
					}
				}
			}
			else if (reader.Peek() == '<')
			{
				string valueText = this.ReadEnclosed(reader, '<', '>');
				int digits = valueText.Length;
				// Values longer than eight digits cannot be incremented, so they are accepted only
				// when the range covers a single code.
				if (digits > 8)
				{
					if (low != high)
					{
						throw new NotSupportedException(PdfNamedAction.b("", 2));
					}
					bool prepend = true;
					for (int j = 0; j < valueText.Length; j += 4)
					{
						string part = valueText.Substring(j, Math.Min(4, valueText.Length - j));
						this.AddMapping(low, part, prepend);
						prepend = false;
					}
				}
				else
				{
					int start = int.Parse(valueText, NumberStyles.HexNumber);
					for (int code = low; code <= high; code++)
					{
						// The value advances with the code: low 0x20, high 0x22 and start 0x41
						// give 0x41, 0x42 and 0x43.
						int value = start + (code - low);
						string text = value.ToString(string.Format(PdfNamedAction.b("", 2), digits));
						bool prepend = true;
						for (int j = 0; j < valueText.Length; j += 4)
						{
							string part = text.Substring(j, Math.Min(4, valueText.Length - j));
							this.AddMapping(code, part, prepend);
							prepend = false;
						}
					}
				}
			}
			else
			{
				// A bare token is read as a decimal start value, e.g. 100 for codes 0x20..0x21
				// gives 100 and 101 before formatting.
				int start = int.Parse(this.ReadToken(reader));
				for (int code = low; code <= high; code++)
				{
					int value = code - low + start;
					this.AddMapping(code, value.ToString(PdfNamedAction.b("", 2)), true);
				}
			}
		}
		// Discards tokens until the end keyword or the end of the stream, so anything beyond the
		// counted entries is ignored.
		while (this.ReadToken(reader) != endKeyword && !HecydaRel.IsEndOfStream(reader))
		{
		}
	}

	/// <summary>
	/// Works like ParseBfRange, but each value is stored whole instead of in four-digit chunks, and
	/// every value is prepended.
	/// </summary>
	private void ParseCidRange(StreamReader reader, int count, string endKeyword)
	{
		for (int i = 0; i < count; i++)
		{
			string lowText = this.ReadEnclosed(reader, '<', '>');
			string highText = this.ReadEnclosed(reader, '<', '>');
			int low = int.Parse(lowText, NumberStyles.HexNumber);
			int high = int.Parse(highText, NumberStyles.HexNumber);
			this.SkipDelimiters(reader);
			if (reader.Peek() == '[')
			{
				reader.Read();
				for (int code = low; code <= high; code++)
				{
					string valueText = this.ReadEnclosed(reader, '<', '>');
					this.AddMapping(code, valueText, true);
				}
			}
			else if (reader.Peek() == '<')
			{
				string valueText = this.ReadEnclosed(reader, '<', '>');
				int digits = valueText.Length;
				if (digits > 8)
				{
					if (low != high)
					{
						throw new NotSupportedException(PdfNamedAction.b("", 11));
					}
					this.AddMapping(low, valueText, true);
				}
				else
				{
					int start = int.Parse(valueText, NumberStyles.HexNumber);
					for (int code = low; code <= high; code++)
					{
						int value = start + (code - low);
						this.AddMapping(code, value.ToString(string.Format(PdfNamedAction.b("", 11), digits)), true);
					}
				}
			}
			else
			{
				int start = int.Parse(this.ReadToken(reader));
				for (int code = low; code <= high; code++)
				{
					int value = code - low + start;
					this.AddMapping(code, value.ToString(PdfNamedAction.b("", 11)), true);
				}
			}
		}
		while (this.ReadToken(reader) != endKeyword && !HecydaRel.IsEndOfStream(reader))
		{
		}
	}

	/// <summary>
	/// Passes the code text as the source, so the code's own width, such as 2 bytes for "8140",
	/// drives maxCodeLength.
	/// </summary>
	private void ParseCidChar(StreamReader reader, int count, string endKeyword)
	{
		for (int i = 0; i < count; i++)
		{
			string codeText = this.ReadEnclosed(reader, '<', '>');
			this.SkipDelimiters(reader);
			string valueText;
			if (reader.Peek() == '<')
			{
				valueText = this.ReadEnclosed(reader, '<', '>');
			}
			else
			{
				int value = int.Parse(this.ReadToken(reader));
				valueText = value.ToString(PdfNamedAction.b("", 8));
			}
			int code = int.Parse(codeText, NumberStyles.HexNumber);
			this.AddMapping(code, codeText, valueText, true);
		}
		while (this.ReadToken(reader) != endKeyword && !HecydaRel.IsEndOfStream(reader))
		{
		}
	}

	/// <summary>
	/// A hex value is split into four-digit chunks with the first chunk prepended. A decimal value
	/// is formatted and prepended.
	/// </summary>
	private void ParseBfChar(StreamReader reader, int count, string endKeyword)
	{
		for (int i = 0; i < count; i++)
		{
			string codeText = this.ReadEnclosed(reader, '<', '>');
			this.SkipDelimiters(reader);
			int code = int.Parse(codeText, NumberStyles.HexNumber);
			if (reader.Peek() == '<')
			{
				string valueText = this.ReadEnclosed(reader, '<', '>');
				bool prepend = true;
				for (int j = 0; j < valueText.Length; j += 4)
				{
					string part = valueText.Substring(j, Math.Min(4, valueText.Length - j));
					this.AddMapping(code, part, prepend);
					prepend = false;
				}
			}
			else
			{
				int value = int.Parse(this.ReadToken(reader));
				this.AddMapping(code, value.ToString(PdfNamedAction.b("", 14)), true);
			}
		}
		while (this.ReadToken(reader) != endKeyword && !HecydaRel.IsEndOfStream(reader))
		{
		}
	}

	/// <summary>
	/// Reads up to the next delimiter and consumes that one delimiter. Consecutive delimiters
	/// therefore produce empty strings, never null.
	/// </summary>
	private string ReadToken(StreamReader reader)
	{
		StringBuilder stringBuilder = new StringBuilder();
		while (!HecydaRel.IsEndOfStream(reader) && !this.IsDelimiter(reader))
		{
			stringBuilder.Append((char)reader.Read());
		}
		if (!HecydaRel.IsEndOfStream(reader))
		{
			reader.Read();
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Skips to the opening char, then collects characters until a delimiter, the closing char or
	/// the end. Hex broken by a delimiter is cut there: "&lt;00 41&gt;" returns "00". One more
	/// character, expected to be the closing char, is consumed.
	/// </summary>
	private string ReadEnclosed(StreamReader reader, char open, char close)
	{
		while (reader.Peek() != open && !HecydaRel.IsEndOfStream(reader))
		{
			reader.Read();
		}
		reader.Read();
		this.SkipDelimiters(reader);
		StringBuilder stringBuilder = new StringBuilder();
		while (!HecydaRel.IsEndOfStream(reader) && !this.IsDelimiter(reader) && reader.Peek() != close)
		{
			stringBuilder.Append((char)reader.Read());
		}
		if (!HecydaRel.IsEndOfStream(reader))
		{
			this.SkipDelimiters(reader);
			if (!HecydaRel.IsEndOfStream(reader))
			{
				reader.Read();
			}
		}
		return stringBuilder.ToString();
	}

	private void SkipDelimiters(StreamReader reader)
	{
		while (!HecydaRel.IsEndOfStream(reader) && this.IsDelimiter(reader))
		{
			reader.Read();
		}
	}

	public static bool IsEndOfStream(StreamReader reader)
	{
		return reader.EndOfStream;
	}

	private bool IsDelimiter(StreamReader reader)
	{
		return HecydaRel.ContainsText(HecydaRel.delimiters, new string((char)reader.Peek(), 1));
	}

	public static bool ContainsText(string text, string value)
	{
		// Ordinal substring test that is false when either argument is null or empty.
		return !string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(value) && text.IndexOf(value, StringComparison.Ordinal) >= 0;
	}

	static HecydaRel()
	{
		// The delimiter set is fixed once for all instances before any parsing runs.
		HecydaRel.delimiters = PdfNamedAction.b("", 6);
	}
}

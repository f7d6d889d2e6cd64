/*
 * Reads, builds and writes PostScript CMap resources that map integer character codes to hex
 * strings, keeping a forward table from code to strings and a reverse table from string to codes.
 * Parse tokenizes a stream and sends each begin block to a matching ParseBfChar, ParseBfRange,
 * ParseCidChar or ParseCidRange method, and each of these records its pairs through AddMapping. A
 * usecmap directive loads a named CMap out of an embedded archive resource into the same tables
 * before parsing goes on. Serialize turns the forward table back into CMap text with a header, a
 * code space range and bfrange blocks, and AddMapping pushes that output to Parent after every
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

internal class CMap
{
	public CMap()
	{
		cmapName = "";
		isHorizontal = true;
		registry = "Idemtity-H";
		ordering = "UniJIS-UCS2-H";
		supplement = 0;
	}

	public CMap(string A_0, bool A_1, string A_2, string A_3, int A_4)
	{
		cmapName = A_0;
		isHorizontal = A_1;
		registry = A_2;
		ordering = A_3;
		supplement = A_4;
	}

	/// <summary>
	/// A stream that ends in the middle of a block ends parsing without an error, and the mappings
	/// read before that point are kept.
	/// </summary>
	public CMap(Stream A_0)
	{
		try
		{
			this.Parse(A_0);
		}
		catch (EndOfStreamException)
		{
		}
	}

	/// <summary>
	/// The stream is parsed first, so the code length it produced is overwritten here, and later
	/// AddMapping calls no longer grow it.
	/// </summary>
	public CMap(Stream A_0, int A_1) : this(A_0)
	{
		codeLength = A_1;
		computeCodeLength = false;
	}

	public CMap(string A_0)
	{
		this.LoadUseCMap(A_0);
	}

	/// <summary>
	/// The named embedded CMap is loaded first, and then the stream is parsed. Its mappings are
	/// inserted at the front of each list, so they take precedence in GetUnicodeString.
	/// </summary>
	public CMap(Stream A_0, string A_1) : this(A_1)
	{
		this.Parse(A_0);
	}

	public CMapBase Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}

	public int CodeLength
	{
		get
		{
			return codeLength;
		}
	}

	public string Name
	{
		get
		{
			return cmapName;
		}
	}

	public bool IsHorizontal
	{
		get
		{
			return isHorizontal;
		}
	}

	public string Registry
	{
		get
		{
			return registry;
		}
	}

	public string Ordering
	{
		get
		{
			return ordering;
		}
	}

	public int Supplement
	{
		get
		{
			return supplement;
		}
	}

	public int[] MappedCodes
	{
		get
		{
			// Copies the keys into a new array in dictionary enumeration order, which is not
			// sorted.
			return (int[])new ArrayList(forwardMappings.Keys).ToArray(typeof(int));
		}
	}

	internal sprⷤ LoadEmbeddedArchive()
	{
		// The same prefix is used as the resource name and as the start of every entry key in
		// OpenEmbeddedStream.
		string manifestResourceName = "uEngineOptions.unimap.";
		sprⷤ spr;
		using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResourceName))
		{
			spr = new sprⷤ();
			spr.ᜁ(manifestResourceStream, false);
		}
		return spr;
	}

	/// <summary>
	/// The code length is half the hex length, so "0041" gives 2, and it only ever grows. With A_2
	/// set, the string goes first in the code's list and the code goes first in the string's list,
	/// so lookups that read the first element return it. When a parent is set, the whole map is
	/// serialized again after each single mapping.
	/// </summary>
	public void AddMapping(int A_0, string A_1, bool A_2)
	{
		int num = A_1.Length / 2;
		if (computeCodeLength && num > codeLength)
		{
			codeLength = num;
		}
		// Reverse keys are stored in upper case, matching GetCodesForName, which also converts its
		// input to upper case.
		A_1 = A_1.ToUpper();
		if (!forwardMappings.ContainsKey(A_0))
		{
			forwardMappings[A_0] = new ArrayList();
		}
		if (A_2)
		{
			forwardMappings[A_0].Insert(0, A_1);
		}
		else
		{
			forwardMappings[A_0].Add(A_1);
		}
		if (!reverseMappings.ContainsKey(A_1))
		{
			reverseMappings[A_1] = new ArrayList();
		}
		if (A_2)
		{
			reverseMappings[A_1].Insert(0, A_0);
		}
		else
		{
			reverseMappings[A_1].Add(A_0);
		}
		if (this.Parent != null)
		{
			byte[] array = this.Serialize();
			this.Parent.ᜁ(array);
		}
	}

	public static bool ResourceExists(string A_0)
	{
		bool result;
		// A null stream from OpenEmbeddedStream is allowed in a using statement, and any stream
		// that is found is disposed at once.
		using (Stream stream = OpenEmbeddedStream(A_0))
		{
			result = (stream != null);
		}
		return result;
	}

	public byte[] Serialize()
	{
		return this.SerializeWithHeader(this.Name, this.IsHorizontal, this.Registry, this.Ordering, this.Supplement);
	}

	/// <summary>
	/// A_0 becomes the usecmap name, A_1 chooses WMode 0 for horizontal or 1 otherwise, and A_2,
	/// A_3 and A_4 fill the three header comment lines.
	/// </summary>
	public byte[] SerializeWithHeader(string A_0, bool A_1, string A_2, string A_3, int A_4)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (StreamWriter streamWriter = new StreamWriter(memoryStream))
			{
				int num;
				// The ranges are built before any header text is written, so their bytes can be
				// copied straight into the same memory stream.
				byte[] array = this.SerializeRanges(out num);
				streamWriter.WriteLine("%!PS-Adobe-3.0 Resource-CMap");
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine("%%DocumentNeededResources: procset CIDInit");
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine("%%IncludeResource: procset CIDInit");
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine("%%BeginResource: CMap (TestCMap)");
				streamWriter.WriteLine(string.Format("%%DocumentNeededResources: ProcSet({0})", A_2));
				streamWriter.WriteLine(string.Format("%%IncludeResource: ProcSet({0})", A_3));
				streamWriter.WriteLine(string.Format("%%MD5: {0}", A_4));
				streamWriter.WriteLine("%%EndComments");
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine(string.Format("/{0} usecmap", A_0));
				streamWriter.WriteLine("%%EndProlog");
				streamWriter.WriteLine(string.Format("/WMode {0} def", A_1 ? 0 : 1));
				this.WriteCodeSpaceRange(streamWriter);
				// The flush is required because the range bytes are written to the memory stream
				// directly. Without it, buffered header text would end up after them.
				streamWriter.Flush();
				memoryStream.Write(array, 0, array.Length);
				streamWriter.WriteLine("%%EOF");
				streamWriter.WriteLine("%%EndResource");
				streamWriter.WriteLine("%%EOF");
				streamWriter.WriteLine("%%EOF");
				streamWriter.Flush();
				memoryStream.Seek(0L, SeekOrigin.Begin);
				result = memoryStream.ToArray();
			}
		}
		return result;
	}

	public void Load(Stream A_0)
	{
		forwardMappings.Clear();
		this.Parse(A_0);
	}

	/// <summary>
	/// Only the first string in the list is returned. A code with no mapping gives an empty string.
	/// </summary>
	public string GetUnicodeString(int A_0)
	{
		ArrayList arrayList;
		if (forwardMappings.TryGetValue(A_0, out arrayList) && arrayList != null && arrayList.Count > 0)
		{
			return (string)arrayList[0];
		}
		return string.Empty;
	}

	public bool HasMapping(int A_0)
	{
		return forwardMappings.ContainsKey(A_0);
	}

	/// <summary>
	/// For "JIS-90-RKSJ-H", each char is cut to its low byte and decoded with code page 932.
	/// Otherwise, a char that has a mapping passes through unchanged. An unmapped char is joined
	/// with the following char: the two low bytes 0x12 and 0x34 become U+1234. The following char
	/// is consumed even if it has a mapping of its own, and an unmapped last char 0x12 becomes
	/// U+1200.
	/// </summary>
	public string DecodeText(string A_0)
	{
		Encoding encoding;
		if (this.Name == "JIS-90-RKSJ-H")
		{
			encoding = Encoding.GetEncoding(932);
			byte[] array = new byte[A_0.Length];
			int num = 0;
			while (num < array.Length)
			{
				array[num] = (byte)A_0[num];
				num++;
			}
			return encoding.GetString(array);
		}
		string name = this.Name.ToUpper(CultureInfo.InvariantCulture);
		Encoding.GetEncoding(name);
		string text = "";
		char[] array2 = A_0.ToCharArray();
		int num2 = 0;
		while (num2 < array2.Length)
		{
			if (!this.HasMapping((int)array2[num2]))
			{
				char c = (char)((array2[num2] & 255) << 8);
				if (num2 < array2.Length - 1)
				{
					c |= (char)(array2[++num2] & 255);
				}
				text += c;
			}
			else
			{
				text += array2[num2];
			}
			num2++;
		}
		return text;
	}

	public string[] GetMappedStrings(int A_0)
	{
		ArrayList arrayList;
		if (forwardMappings.TryGetValue(A_0, out arrayList) && arrayList != null && arrayList.Count > 0)
		{
			return (string[])arrayList.ToArray(typeof(string));
		}
		// An unmapped code gives a one-element array holding an empty string, never an empty
		// array.
		return new string[]
		{
			string.Empty
		};
	}

	public string GetUnicodeStringFromHex(string A_0)
	{
		// The argument has to be a hex string, because int.Parse throws a FormatException
		// otherwise.
		return this.GetUnicodeString(int.Parse(A_0, NumberStyles.HexNumber));
	}

	public int[] GetCodesForName(string A_0)
	{
		A_0 = A_0.ToUpper();
		ArrayList arrayList;
		if (reverseMappings.TryGetValue(A_0, out arrayList))
		{
			return (int[])arrayList.ToArray(typeof(int));
		}
		// When the name is missing, the result is a one-element array holding 0, not an empty
		// array.
		return new int[1];
	}

	public int[] GetCodesForChar(int A_0)
	{
		// The hex form has no padding, so 65 becomes "41", and only a reverse key that is exactly
		// "41" matches it.
		string text = Convert.ToString(A_0, 16).ToUpper();
		return this.GetCodesForName(text);
	}

	/// <summary>
	/// Walks every integer from the smallest mapped code to the largest. A code with a mapping
	/// extends the current range only if it directly follows the range end, ᜀ() plus the code
	/// equals the parsed target, and the range does not yet span 255 codes. Otherwise, the current
	/// range is stored and a new one starts at that code.
	/// </summary>
	private CodeRange[] BuildCodeRanges()
	{
		int num = int.MaxValue;
		int num2 = int.MinValue;
		foreach (int num3 in forwardMappings.Keys)
		{
			if (num3 < num)
			{
				num = num3;
			}
			if (num3 > num2)
			{
				num2 = num3;
			}
		}
		ArrayList arrayList = new ArrayList();
		CodeRange codeRange = new CodeRange(num, num, this.GetUnicodeString(num));
		int num5 = num + 1;
		while (num5 <= num2)
		{
			if (this.HasMapping(num5))
			{
				string text = this.GetUnicodeString(num5);
				if (codeRange.ᜁ())
				{
					arrayList.Add(codeRange);
					codeRange = new CodeRange(num5, num5, text);
				}
				else
				{
					int num6 = int.Parse(text, NumberStyles.HexNumber);
					if (codeRange.pxc + 1 == num5 && codeRange.ᜀ() + num5 == num6 && codeRange.pxc - codeRange.pxb != 255)
					{
						codeRange.pxc++;
					}
					else
					{
						arrayList.Add(codeRange);
						codeRange = new CodeRange(num5, num5, text);
					}
				}
			}
			num5++;
		}
		arrayList.Add(codeRange);
		return (CodeRange[])arrayList.ToArray(typeof(CodeRange));
	}

	private byte[] SerializeRanges(out int A_0)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			using (StreamWriter streamWriter = new StreamWriter(memoryStream))
			{
				CodeRange[] array = this.BuildCodeRanges();
				// Ranges are written in blocks of at most 100. For example, 250 ranges give 3
				// blocks of 100, 100 and 50 entries.
				A_0 = array.Length / 100 + 1;
				int num = array.Length % 100;
				int num2 = 0;
				for (int i = 0; i < A_0; i++)
				{
					int num3;
					if (i != A_0 - 1)
					{
						num3 = 100;
					}
					else
					{
						num3 = num;
					}
					streamWriter.Write(num3);
					streamWriter.Write(" ");
					streamWriter.WriteLine("beginbfrange");
					for (int j = 0; j < num3; j++)
					{
						CodeRange codeRange = array[num2++];
						// Each line is written as <start><end><value>, with both bounds in hex
						// without padding.
						streamWriter.WriteLine(string.Format("<{0}><{1}><{2}>", codeRange.pxb.ToString("X"), codeRange.pxc.ToString("X"), codeRange.ᜂ));
					}
					streamWriter.WriteLine("endbfrange");
				}
				streamWriter.Flush();
				memoryStream.Seek(0L, SeekOrigin.Begin);
				result = memoryStream.ToArray();
			}
		}
		return result;
	}

	/// <summary>
	/// Only codes whose first mapped string is at most four characters long affect the bounds. The
	/// bounds are written as four-digit hex.
	/// </summary>
	private void WriteCodeSpaceRange(StreamWriter A_0)
	{
		int num = int.MaxValue;
		int num2 = int.MinValue;
		foreach (int num3 in forwardMappings.Keys)
		{
			if (this.GetUnicodeString(num3).Length > 4)
			{
				continue;
			}
			if (num3 < num)
			{
				num = num3;
			}
			if (num3 > num2)
			{
				num2 = num3;
			}
		}
		A_0.WriteLine("begincodespacerange");
		A_0.WriteLine(string.Format("<{0}> <{1}>", num.ToString("X4"), num2.ToString("X4")));
		A_0.WriteLine("endcodespacerange");
	}

	private void Parse(Stream A_0)
	{
		using (StreamReader streamReader = new StreamReader(A_0))
		{
			try
			{
				// Holds the token read just before the current one. This is the count in front of
				// a begin keyword, as in "2 beginbfchar", and the "/Name" in front of usecmap.
				string text = string.Empty;
				while (!streamReader.EndOfStream)
				{
					string text2 = this.ReadToken(streamReader);
					switch (text2)
					{
					case BeginCodeSpaceRange:
						this.ParseCodeSpaceRange(streamReader);
						break;
					case BeginBfChar:
						this.ParseBfChar(streamReader, int.Parse(text), EndBfChar);
						break;
					case BeginBfRange:
						this.ParseBfRange(streamReader, int.Parse(text), EndBfRange);
						break;
					case BeginCidChar:
						this.ParseCidChar(streamReader, int.Parse(text), EndCidChar);
						break;
					case BeginCidRange:
						this.ParseCidRange(streamReader, int.Parse(text), EndCidRange);
						break;
					case UseCMap:
						// While a used CMap is being loaded, WMode values from it are ignored, so
						// the including CMap keeps its own writing mode.
						this.inUseCMap = true;
						try
						{
							this.LoadUseCMap(text.Trim().TrimStart(new char[]
							{
								'/'
							}));
						}
						finally
						{
							this.inUseCMap = false;
						}
						break;
					case WModeKeyword:
					{
						string text3 = this.ReadToken(streamReader);
						if (text3 != null && text3 != string.Empty && !this.inUseCMap)
						{
							this.isHorizontal = int.Parse(text3) == 0;
						}
						break;
					}
					case BeginResourceKeyword:
						if (this.ReadToken(streamReader) == "CMap")
						{
							this.cmapName = this.ReadToken(streamReader).Trim(new char[]
							{
								'(',
								')'
							});
							// A name that contains "UCS2" fixes the code length at 2, although
							// later AddMapping calls may still raise it.
							if (this.cmapName.Contains("UCS2"))
							{
								this.codeLength = 2;
							}
						}
						break;
					}
					text = text2;
				}
			}
			catch (Exception ex)
			{
				// Any parse error is swallowed unless the reader has reached the end. In that case
				// it is raised again as EndOfStreamException, with the original error kept as the
				// inner exception.
				if (streamReader.EndOfStream)
				{
					throw new EndOfStreamException("Unexpected end", ex);
				}
			}
		}
	}

	/// <summary>
	/// Reads the archive named by the resource prefix and looks up prefix plus A_0. It returns null
	/// when that lookup yields null, and the archive resource stream is disposed before ᜐ() is
	/// called on the entry.
	/// </summary>
	internal static Stream OpenEmbeddedStream(string A_0)
	{
		Assembly executingAssembly = Assembly.GetExecutingAssembly();
		string name = "uEngineOptions.unimap.";
		EmbeddedCMapEntry entry = null;
		using (Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(name))
		{
			sprⷤ spr = new sprⷤ();
			spr.ᜁ(manifestResourceStream, false);
			entry = spr.ᜈ[name + A_0];
		}
		if (entry == null)
		{
			return null;
		}
		return entry.ᜐ();
	}

	private void LoadUseCMap(string A_0)
	{
		Stream stream = CMap.OpenEmbeddedStream(A_0);
		try
		{
			if (stream == null)
			{
				// A missing CMap name makes its caller fail, including the constructor that takes
				// a name and any usecmap found in parsed data.
				throw new ArgumentException(string.Format("The CMap '{0}' is not exist", A_0));
			}
			this.Parse(stream);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	private void ParseCodeSpaceRange(StreamReader A_0)
	{
	}

	/// <summary>
	/// Caps a range at 256 codes, so a start of 0x20 and an end of 0x200 become 0x20 to 0x11F. An
	/// end of int.MaxValue is lowered by one because the callers loop with j &lt;= end, which could
	/// never become false at int.MaxValue.
	/// </summary>
	private static int LimitRangeEnd(int A_0, int A_1)
	{
		long num = (long)A_0 + 255L;
		if (A_1 > num)
		{
			A_1 = (int)num;
		}
		if (A_1 == int.MaxValue)
		{
			A_1--;
		}
		return A_1;
	}

	private void ParseBfRange(StreamReader A_0, int A_1, string A_2)
	{
		for (int i = 0; i < A_1; i++)
		{
			string value = this.ReadDelimited(A_0, '<', '>');
			string value2 = this.ReadDelimited(A_0, '<', '>');
			int num = int.Parse(value, NumberStyles.HexNumber);
			int num2 = CMap.LimitRangeEnd(num, int.Parse(value2, NumberStyles.HexNumber));
			this.SkipWhitespace(A_0);
			// The character after the two bounds decides the form: '[' (91) starts an array with
			// one destination per code, '<' (60) starts a hex start value, and anything else is
			// read as a decimal base.
			if (A_0.Peek() != 91)
			{
				if (A_0.Peek() != 60)
				{
					string value3 = this.ReadToken(A_0);
					int num3 = int.Parse(value3);
					for (int j = num; j <= num2; j++)
					{
						// The decimal form gives consecutive four-digit hex values, so <20><22>
						// 100 maps 0x20 to "0064", 0x21 to "0065" and 0x22 to "0066".
						this.AddMapping(j, (j - num + num3).ToString("X4"), true);
					}
				}
				else
				{
					string text = this.ReadDelimited(A_0, '<', '>');
					int length = text.Length;
					// A destination longer than 8 hex digits can only apply to a single code. It
					// is split into four-digit pieces, and only the first piece goes to the front
					// of the list.
					if (length > 8)
					{
						if (num != num2)
						{
							throw new NotImplementedException("Cid range starting value and ending value are not the same");
						}
						bool flag = true;
						for (int k = 0; k < text.Length; k += 4)
						{
							string text2 = text.Substring(k, Math.Min(4, text.Length - k));
							this.AddMapping(num, text2, flag);
							flag = false;
						}
					}
					else
					{
						int num4 = int.Parse(text, NumberStyles.HexNumber);
						for (int l = num; l <= num2; l++)
						{
							// Each code adds its offset to the start value and keeps the original
							// width, so <41><43><0061> maps 0x41 to "0061", 0x42 to "0062" and
							// 0x43 to "0063".
							string text3 = (num4 + (l - num)).ToString(string.Format("X{0}", length));
							bool flag2 = true;
							for (int m = 0; m < text.Length; m += 4)
							{
								string text4 = text3.Substring(m, Math.Min(4, text.Length - m));
								this.AddMapping(l, text4, flag2);
								flag2 = false;
							}
						}
					}
				}
			}
			else
			{
				// Consumes the '[' so that each ReadDelimited call in the loop reads one
				// destination string.
				A_0.Read();
				for (int n = num; n <= num2; n++)
				{
					string text5 = this.ReadDelimited(A_0, '<', '>');
					bool flag3 = true;
					for (int num5 = 0; num5 < text5.Length; num5 += 4)
					{
						string text6 = text5.Substring(num5, Math.Min(4, text5.Length - num5));
						this.AddMapping(n, text6, flag3);
						flag3 = false;
					}
				}
			}
		}
		// Skips any remaining tokens up to the block's end keyword, or up to the end of the stream
		// if the keyword is missing.
		while (this.ReadToken(A_0) != A_2 && !CMap.IsAtEnd(A_0))
		{
		}
	}

	/// <summary>
	/// Follows the same three destination forms as ParseBfRange, but each hex destination is stored
	/// whole instead of being split into four-digit pieces, and every entry goes to the front of
	/// the list.
	/// </summary>
	private void ParseCidRange(StreamReader A_0, int A_1, string A_2)
	{
		for (int i = 0; i < A_1; i++)
		{
			string value = this.ReadDelimited(A_0, '<', '>');
			string value2 = this.ReadDelimited(A_0, '<', '>');
			int num = int.Parse(value, NumberStyles.HexNumber);
			int num2 = CMap.LimitRangeEnd(num, int.Parse(value2, NumberStyles.HexNumber));
			this.SkipWhitespace(A_0);
			if (A_0.Peek() != 91)
			{
				if (A_0.Peek() != 60)
				{
					string value3 = this.ReadToken(A_0);
					int num3 = int.Parse(value3);
					for (int j = num; j <= num2; j++)
					{
						string text = (j - num + num3).ToString("X4");
						this.AddMapping(j, text, true);
					}
				}
				else
				{
					string text2 = this.ReadDelimited(A_0, '<', '>');
					int length = text2.Length;
					if (length > 8)
					{
						if (num != num2)
						{
							throw new NotImplementedException("Cid range starting value and ending value are not the same");
						}
						this.AddMapping(num, text2, true);
					}
					else
					{
						int num4 = int.Parse(text2, NumberStyles.HexNumber);
						for (int k = num; k <= num2; k++)
						{
							string text3 = (num4 + (k - num)).ToString(string.Format("X{0}", length));
							this.AddMapping(k, text3, true);
						}
					}
				}
			}
			else
			{
				A_0.Read();
				for (int l = num; l <= num2; l++)
				{
					string text4 = this.ReadDelimited(A_0, '<', '>');
					this.AddMapping(l, text4, true);
				}
			}
		}
		while (this.ReadToken(A_0) != A_2 && !CMap.IsAtEnd(A_0))
		{
		}
	}

	private void ParseCidChar(StreamReader A_0, int A_1, string A_2)
	{
		for (int i = 0; i < A_1; i++)
		{
			string text = this.ReadDelimited(A_0, '<', '>');
			this.SkipWhitespace(A_0);
			string value = string.Empty;
			string value2;
			// A hex destination is kept as written. A decimal one is converted to four-digit hex,
			// so <20> 5 stores "0005".
			if (A_0.Peek() == 60)
			{
				value = this.ReadDelimited(A_0, '<', '>');
				value2 = value;
			}
			else
			{
				value = this.ReadToken(A_0);
				int num = int.Parse(value);
				value2 = num.ToString("X4");
			}
			int num2 = int.Parse(text, NumberStyles.HexNumber);
			this.AddMapping(num2, value2, true);
		}
		while (this.ReadToken(A_0) != A_2 && !CMap.IsAtEnd(A_0))
		{
		}
	}

	private void ParseBfChar(StreamReader A_0, int A_1, string A_2)
	{
		for (int i = 0; i < A_1; i++)
		{
			string value = this.ReadDelimited(A_0, '<', '>');
			this.SkipWhitespace(A_0);
			string text = string.Empty;
			int num = int.Parse(value, NumberStyles.HexNumber);
			// A hex destination such as "00410042" becomes the pieces "0041" and "0042", and the
			// first piece goes to the front of the code's list.
			if (A_0.Peek() == 60)
			{
				text = this.ReadDelimited(A_0, '<', '>');
				bool flag = true;
				for (int j = 0; j < text.Length; j += 4)
				{
					string text2 = text.Substring(j, Math.Min(4, text.Length - j));
					this.AddMapping(num, text2, flag);
					flag = false;
				}
			}
			else
			{
				text = this.ReadToken(A_0);
				int num2 = int.Parse(text);
				string value2 = num2.ToString("X4");
				this.AddMapping(num, value2, true);
			}
		}
		while (this.ReadToken(A_0) != A_2 && !CMap.IsAtEnd(A_0))
		{
		}
	}

	/// <summary>
	/// Reads up to the next whitespace character and consumes that single character. When
	/// whitespace characters follow each other, the result is an empty token.
	/// </summary>
	private string ReadToken(StreamReader A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		while (!CMap.IsAtEnd(A_0) && !this.IsWhitespace(A_0))
		{
			stringBuilder.Append((char)A_0.Read());
		}
		if (!CMap.IsAtEnd(A_0))
		{
			A_0.Read();
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Skips to the opening character, reads up to whitespace or the closing character, then skips
	/// whitespace and consumes one more character, which is normally the closing one. For example,
	/// "  &lt; 41 &gt;" gives "41".
	/// </summary>
	private string ReadDelimited(StreamReader A_0, char A_1, char A_2)
	{
		while (A_0.Peek() != A_1 && !CMap.IsAtEnd(A_0))
		{
			A_0.Read();
		}
		A_0.Read();
		this.SkipWhitespace(A_0);
		StringBuilder stringBuilder = new StringBuilder();
		while (!CMap.IsAtEnd(A_0) && !this.IsWhitespace(A_0) && A_0.Peek() != A_2)
		{
			stringBuilder.Append((char)A_0.Read());
		}
		if (!CMap.IsAtEnd(A_0))
		{
			this.SkipWhitespace(A_0);
			if (!CMap.IsAtEnd(A_0))
			{
				A_0.Read();
			}
		}
		return stringBuilder.ToString();
	}

	private void SkipWhitespace(StreamReader A_0)
	{
		while (!CMap.IsAtEnd(A_0) && this.IsWhitespace(A_0))
		{
			A_0.Read();
		}
	}

	public static bool IsAtEnd(StreamReader A_0)
	{
		return A_0.EndOfStream;
	}

	private bool IsWhitespace(StreamReader A_0)
	{
		// At the end of the stream, Peek returns -1, which becomes U+FFFF here and is never found
		// in the whitespace set.
		return CMap.ContainsText(CMap.whitespaceChars, new string((char)A_0.Peek(), 1));
	}

	public static bool ContainsText(string A_0, string A_1)
	{
		// Returns false if either string is null or empty, and otherwise does an ordinal substring
		// search.
		return !string.IsNullOrEmpty(A_0) && !string.IsNullOrEmpty(A_1) && A_0.IndexOf(A_1, StringComparison.Ordinal) >= 0;
	}

	static CMap()
	{
		// The whitespace set is tab, line feed, form feed, carriage return and space.
		whitespaceChars = "\t\n\f\r ";
	}

	private const string BeginBfChar = "beginbfchar";
	private const string BeginBfRange = "beginbfrange";
	private const string BeginCidChar = "begincidchar";
	private const string BeginCidRange = "begincidrange";
	private const string BeginCodeSpaceRange = "begincodespacerange";
	private const string EndBfChar = "endbfchar";
	private const string EndBfRange = "endbfrange";
	private const string EndCidChar = "endcidchar";
	private const string EndCidRange = "endcidrange";
	private const string EndCodeSpaceRange = "endcodespacerange";
	private const string UseCMap = "usecmap";
	private const string WModeKeyword = "/WMode";
	private const string BeginResourceKeyword = "%%BeginResource:";
	private string cmapName;
	private bool isHorizontal;
	private readonly string registry;
	private readonly string ordering;
	private readonly int supplement;
	private bool inUseCMap;
	private bool computeCodeLength = true;

	/// <summary>
	/// Maps each code to its hex strings, with the preferred string first. An entry exists once any
	/// mapping has been added for that code.
	/// </summary>
	internal readonly Dictionary<int, ArrayList> forwardMappings = new Dictionary<int, ArrayList>();

	/// <summary>
	/// Maps each upper-case hex string to the codes that map to it.
	/// </summary>
	private readonly Dictionary<string, ArrayList> reverseMappings = new Dictionary<string, ArrayList>();

	private static string whitespaceChars;
	private int codeLength;
	/// <summary>
	/// When set, it receives the fully serialized map after every AddMapping call.
	/// </summary>
	private CMapBase parent;
}

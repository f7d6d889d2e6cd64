internal partial class HeaderSection : ElementBase
{
	/// <summary>
	/// Both maps start out holding the pair 0→0, so code 0 is already taken before any text is
	/// encoded.
	/// </summary>
	public HeaderSection(Document4 asgoVar, string text, System.Drawing.FontStyle style)
		: base(asgoVar, text, style, true)
	{
		asgu = new GlyphIdMap();
		asgv = new GlyphIdMap();
		asgs = new NameWriter(asgoVar, this);
		asgt = new ContentStreamWriter(asgoVar, false);
		asgv.alat(0, 0);
		asgu.alat(0, 0);
	}

	/// <summary>
	/// Maps each character to a two-byte code and returns the codes big-endian, two bytes per code
	/// point. Each new code point is recorded in asgu and asgv, and BuildEncodedString and
	/// WriteRanges later emit those entries.
	/// </summary>
	public byte[] EncodeText(string A_0)
	{
		char[] array = A_0.ToCharArray();
		// Two bytes per char is the upper bound. A pair that wec reads as one code point still
		// yields only two bytes, so the buffer can end up longer than the data.
		byte[] array2 = new byte[array.Length * 2];
		int num = 0;
		bool flag = false;
		// When nvq.wfh() is true, new codes reuse the index that nvq.wef returns instead of taking
		// the next sequential code.
		if (nvq != null && nvq.wfh())
		{
			flag = true;
		}
		for (int i = 0; i < array.Length; i++)
		{
			uint firstChar = 0u;
			int num2 = CharEncoder.wec(array, i, out firstChar);
			// wec reported that it read two chars for this code point, so the second one is
			// skipped.
			if (num2 == 2)
			{
				i++;
			}
			int num3;
			// This is the fast path: asgu caches character → code for characters already encoded.
			object obj = asgu.alax((int)firstChar);
			if (obj != null)
			{
				num3 = (int)obj;
			}
			else
			{
				int newIndex = nvq.wef((int)firstChar);
				// Different characters can resolve to the same wef index. In that case the
				// existing code is shared, and only the character cache gains an entry.
				obj = asgv.alax(newIndex);
				if (obj != null)
				{
					num3 = (int)obj;
					asgu.alat((int)firstChar, num3);
				}
				else
				{
					// A new index gets either the index itself or asgv.alav(), and the result goes
					// into both maps so later lookups hit the cache.
					num3 = flag ? newIndex : asgv.alav();
					asgv.alat(newIndex, num3);
					asgu.alat((int)firstChar, num3);
				}
			}
			// Big-endian output, so code 0x0123 becomes bytes 0x01, 0x23.
			array2[num++] = (byte)((num3 >> 8) & 0xFF);
			array2[num++] = (byte)(num3 & 0xFF);
		}
		// Trim only when pairs made the output shorter. For example, "a" followed by one two-char
		// code point allocates 6 bytes, writes 4, and returns a 4-byte copy.
		if (num >= array2.Length)
		{
			return array2;
		}
		byte[] array3 = new byte[num];
		System.Array.Copy(array2, 0, array3, 0, num);
		return array3;
	}

	public override void WriteContent(System.IO.Stream A_0)
	{
		// Nothing is written when no asgr delegate is set. Otherwise the delegate receives nvq,
		// the index→code map asgv, and the stream.
		if (asgr != null)
		{
			asgr(nvq, asgv, A_0);
		}
	}

	internal override string BuildEncodedString()
	{
		int num = 6;
		System.Text.StringBuilder empty = new System.Text.StringBuilder();
		empty.Append(spr5768.getNativeString(num));
		// One entry is written per cached character. Each entry holds the assigned code followed
		// by a value taken from the character's glyph through agyh().
		for (int num3 = 0; num3 < asgu.alav(); num3++)
		{
			char ch = (char)asgu.albb(num3);
			int num8 = (int)asgu.alay(num3);
			Glyph glyph = nvq.wef().wcn(ch);
			string text = num8.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
			string nativeString = spr5768.getNativeString(num);
			int caller = __n4523540f1504cd17100c4835(glyph.agyh());
			string text2 = text + nativeString + caller.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
			text2 += spr5768.getNativeString(num);
			empty.Append(text2);
		}
		empty.Append(spr5768.getNativeString(num));
		return empty.ToString();
	}

	public override void DrawPage(ContentWriter A_0)
	{
		// The descriptor refers to asgs and asgt through their ntf() values, and both are rendered
		// afterwards in that order.
		WriteDescriptor(A_0);
		asgs.Render(A_0);
		WriteStream(A_0);
	}

	internal override string BuildLabel()
	{
		int num = 1;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(spr5768.getNativeString(num));
		// Each char of the formatted text is shifted up by 17, so 'A' (65) becomes 'R' (82).
		string text = string.Format(spr5768.getNativeString(num), nte());
		for (int i = 0; i < text.Length; i++)
		{
			stringBuilder.Append((char)(text[i] + 17));
		}
		return stringBuilder.ToString();
	}

	private void WriteDescriptor(ContentWriter A_0)
	{
		int num = 2;
		A_0.akbd(this);
		A_0.acsr();
		A_0.acsn(spr5768.getNativeString(num), spr5768.getNativeString(num));
		A_0.acsn(spr5768.getNativeString(num), spr5768.getNativeString(num));
		A_0.acsn(spr5768.getNativeString(num), spr5768.getNativeString(num));
		// nvr is the string that BuildCaption builds, so BuildCaption has to run before this.
		A_0.acsn(spr5768.getNativeString(num), string.Format(spr5768.getNativeString(num), nvr));
		A_0.acsn(spr5768.getNativeString(num), string.Format(spr5768.getNativeString(num), asgs.ntf()));
		A_0.acsn(spr5768.getNativeString(num), asgt.ntf());
		A_0.acss();
		A_0.akbe();
	}

	private void WriteStream(ContentWriter A_0)
	{
		int num = 5;
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		// The code→character ranges go in the middle of the fixed names, and asgt is rendered only
		// after all of them are queued.
		WriteRanges();
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.WriteName(spr5768.getNativeString(num));
		asgt.Render(A_0);
	}

	private void WriteRanges()
	{
		int num = 3;
		GlyphIdMap glyphIdMap = BuildReverseMap();
		// The entry count is written first, then one named pair per code, key ascending as the map
		// enumerates them.
		asgt.WriteNamed(spr5768.getNativeString(num), glyphIdMap.alav());
		for (int num2 = 0; num2 < glyphIdMap.alav(); num2++)
		{
			int key = glyphIdMap.albb(num2);
			int value = (int)glyphIdMap.alay(num2);
			asgt.WriteNamedPair(spr5768.getNativeString(num), key, value);
		}
		asgt.WriteName(spr5768.getNativeString(num));
	}

	/// <summary>
	/// Inverts asgu from character → code into code → character, which is the direction WriteRanges
	/// writes.
	/// </summary>
	private GlyphIdMap BuildReverseMap()
	{
		GlyphIdMap glyphIdMap = new GlyphIdMap();
		for (int num = 0; num < asgu.alav(); num++)
		{
			int num3 = asgu.albb(num);
			int num4 = (int)asgu.alay(num);
			glyphIdMap.alay(num4, num3);
		}
		return glyphIdMap;
	}

	/// <summary>
	/// Builds nvr from ntc, a separator and nvq.wed(), plus a suffix chosen by nvt() and nvs(). The
	/// combined case is tested first so it is not caught by either single check.
	/// </summary>
	protected override void BuildCaption()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(ntc);
		stringBuilder.Append(spr5768.getNativeString(1));
		stringBuilder.Append(nvq.wed());
		if (nvt() && nvs())
		{
			stringBuilder.Append(spr5768.getNativeString(1));
		}
		else if (nvt())
		{
			stringBuilder.Append(spr5768.getNativeString(1));
		}
		else if (nvs())
		{
			stringBuilder.Append(spr5768.getNativeString(1));
		}
		nvr = stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsSupported()
	{
		return true;
	}
}

/// <summary>
/// Encodes text as two-byte codes, giving each distinct glyph one code. The chosen code is also
/// cached per character, so a repeated character skips the glyph lookup. Writing emits the font
/// dictionary, then the descendant object, then a character-map stream built by inverting the
/// character-to-code table. That map therefore covers only characters that went through EncodeText
/// beforehand. FontSubtype turns the same table into a width list, and Save passes the metrics,
/// glyphCodes and the target stream to the Written callback.
/// </summary>
internal class UnicodeFont : FontBase3
{
	/// <summary>
	/// Optional: when null, Save writes nothing.
	/// </summary>
	internal PdfWriterOptions.WriteCallback Written;

	private PdfPageContent descendant;

	private sprᴖ toUnicodeStream;

	/// <summary>
	/// Maps each encoded character to its assigned code.
	/// </summary>
	private spr᜔ charCodes = new spr᜔();

	/// <summary>
	/// Maps each glyph to its code. Its Count is the next free code.
	/// </summary>
	private spr᜔ glyphCodes = new spr᜔();

	public UnicodeFont(FontContext2 context, string fontName, System.Drawing.FontStyle style)
		: base(context, fontName, style, true)
	{
		descendant = new PdfPageContent(context, this);
		toUnicodeStream = new sprᴖ(context, false);
		// Both tables start with 0 mapped to 0, which reserves code 0, so the first new glyph gets
		// code 1.
		glyphCodes.Add(0, 0);
		charCodes.Add(0, 0);
	}

	public byte[] EncodeText(string text)
	{
		char ch = '\0';
		int code = 0;
		object found = null;
		int glyph = 0;
		// Each character becomes exactly two bytes, so the output is twice the text length.
		byte[] result = new byte[text.Length * 2];
		int pos = 0;
		int index = 0;
		while (index < text.Length)
		{
			ch = text[index];
			found = charCodes[ch];
			// On a cache miss the glyph table is consulted. A character whose glyph already has a
			// code reuses that code and is only added to charCodes.
			if (found == null)
			{
				glyph = metrics.ᜀ(ch);
				found = glyphCodes[glyph];
				if (found == null)
				{
					// Example on a fresh font: "AB" with two distinct glyphs gives A code 1 and B
					// code 2, so the result is 00 01 00 02.
					code = glyphCodes.Count;
					glyphCodes.Add(glyph, code);
					charCodes.Add(ch, code);
				}
				else
				{
					code = (int)found;
					charCodes.Add(ch, code);
				}
			}
			else
			{
				code = (int)found;
			}
			// Big-endian order: code 300 yields 0x01 followed by 0x2C.
			result[pos++] = (byte)((uint)(code >> 8) & 0xFFu);
			result[pos++] = (byte)(code & 0xFF);
			index++;
		}
		return result;
	}

	public override void Save(System.IO.Stream stream)
	{
		if (Written != null)
		{
			Written(metrics, glyphCodes, stream);
		}
	}

	internal override string FontSubtype()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("BTETRNRzcMz", 12));
		// Writes one entry per charCodes pair, including the seeded 0 pair. Characters sharing a
		// glyph appear separately but carry the same code.
		for (int i = 0; i < charCodes.Count; i++)
		{
			char ch = (char)charCodes.GetKeyAt(i);
			int code = (int)charCodes.GetValueAt(i);
			Bounds3 bounds = metrics.ᜌ().ᜃ(ch);
			string text = code.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + LanvoDex.Actions.PdfNamedAction.DecryptString("TtTETRNRzc", 12) + ToGlyphUnits(bounds.GetRight()).ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + LanvoDex.Actions.PdfNamedAction.DecryptString("TETtTETRNRzc", 12);
			stringBuilder.Append(text);
		}
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("ttTETRNRzc", 12));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes the font dictionary, then the descendant, then the map stream, matching the keys the
	/// dictionary refers to.
	/// </summary>
	public override void Write(CrossReferenceWriter writer)
	{
		WriteFontDictionary(writer);
		descendant.Write(writer);
		WriteUnicodeMap(writer);
	}

	internal override string GenerateName()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("EROt", 10));
		string text = string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("BoBLLERyzNZRt", 10), ResourceId);
		for (int i = 0; i < text.Length; i++)
		{
			// Shifts each character up by 17, so the digits '0' to '9' become 'A' to 'J'.
			stringBuilder.Append((char)(text[i] + 17));
		}
		return stringBuilder.ToString();
	}

	private void WriteFontDictionary(CrossReferenceWriter writer)
	{
		writer.RecordObjectOffset(this);
		writer.WriteDelimiter();
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRza", 9), LanvoDex.Actions.PdfNamedAction.DecryptString("NtsNBooszNFztt", 9));
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRza", 9), LanvoDex.Actions.PdfNamedAction.DecryptString("NtsNYRRooszNFztt", 9));
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRza", 9), LanvoDex.Actions.PdfNamedAction.DecryptString("NtsNLzEroROROooszNFztt", 9));
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRza", 9), string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("tzONLookoBLLERyzNZRsNzkzRROozt", 9), displayName));
		// The descendant's key is placed inside a formatted value rather than written as a
		// separate value.
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRza", 9), string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("tsNLowkolorytsNLowkzNEkrBsNROossttsNLowkzNEkrBsNEoErROlooszNEzBLLERyzNERszNszEsEkozEs", 9), descendant.get_ResourceKey()));
		writer.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("nNRza", 9), toUnicodeStream.get_ResourceKey());
		writer.WriteSeparator();
		writer.WriteXrefHeader();
	}

	private void WriteUnicodeMap(CrossReferenceWriter writer)
	{
		// The calls on toUnicodeStream run in a fixed order: the header lines, then
		// WriteCharMappings, then the closing lines, and only then is the stream object written.
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("MaLNnNlaMasNttNoLkNkMNszBKKEkKstszBBsNlLMonsMNzz", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("tNszkoZowknsMNRzZzLMasNnNlaMasNttNoLkNkMNEoLLEzoNkLNrksAsMNrzLtkNozxNLksNsMNzbRztksMNRzktNzkERkoZkLLasNnNlaMasNttNoLkNkMNözZkLLzNLkBN", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("ErRkNkttlLzBLLEszyzBBkotLLwEZBÕÖÙÓÕzN", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("ZoEozNnNlaMasNttNoLkNkMNoLkNoLtLztt", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("ZoEozNnNlaMasNttNoLkNkMNoLkNoLtLAozZoEozNAozkzNEkLLLzRkLLkMNoLkNoLtLLzRkLLkMNSoLERltMNb", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("nkboNEROsMNszBKKEkKMNAozNNuKMaszkLMOozEMNzZEkLismkiEkMNTMNbkMNboszkLAozÿÑö1zozÈÿÑÈÿÈ1zozöÈÿÈÑÈÿÈ1ÿ", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("nkboNEROsMNszBKKEkKMNAozNNuKMaszkLMOozEMNzZEkLismkiEkMNTMNbkMNboszkLAozÿÑÈÿÑÈÿÈ1zozÑÿÑÈÿÈ1zozÈÿÑÈÿÈnAMNsN", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("nkboNEROsMNszBKKEkKMNAozNNuKMaszkLMOozEMNzZEkLismkiEkMNTMNbkMNboszkLAozÿÑÈÿÑÈÿÈ1zozÑÈÿÈÑÈÿÈ1zozÈÿÈÿÈnAMNsN", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("nkboNEROsMNszBKKEkKMNAozNNuKMaszkLMOozEMNzZEkLismkiEkMNTMNbkMNboAozNNEzZRtEozkzNAozÿÑÈÿÑÈÿÈ1zozÑÿÑÈÿÈ1zozÈÿÑÈÿÈnAMNsN", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("nkboNEROsMNszBKKEkKMNAozNNuKMaszkLMOozEMNzZEkLismkiEkMNTMNbkMNboAozNNEzZRtEozkzNAozÿÑÈÿÑÈÿÈ1zozÑÿÑÈÿÈ1zozÈÿÑÈÿÈnAMNsN", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("nkboNEROsMNszBKKEkKMNAozNNuKMaszkLMOozEMNzZEkLismkiEkMNTMNbkMNboAozNNEzZRtEozkzNAozÿÈÿÕÈÿÈf1zozÈÿÈÿÑÈÿÈ1zozÈÿÑÈÿÈnAMNsN", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("nkboNEROsMNlLMonsMNzzNeusNBzsNszBKKEkKMNRoUkosMNnNlaMasNttNoLkNkMNoLkNoLtLAozbzRzcNbtnsbtns", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("nkboNEROsMNlLMonsMNzzNeusNBzsNszBKKEkKMNRoUkosMNnNlaMasNttNoLkNkMNoLkNoLtLAozRkNzzkoZoNAozbzRzcNbtnsbtns", 19));
		WriteCharMappings();
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("OooszkzBtNpoEozbtNOozkzcNBoZEBR", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("OooszkzBtNpoEozbtNzREozEkRLNBoZEBR", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("OooszkzBtNozEkRLNpoEozbtNRzbtNNoSbRNBoZEBR", 19));
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("OooszkzBtNozEkRLNpoEozbtNRzbtNNozLkNpRkbkRtNBoZEBR", 19));
		((PdfObject2)toUnicodeStream).Write(writer);
	}

	private void WriteCharMappings()
	{
		spr᜔ map = BuildCodeToCharMap();
		// The entry count is passed before the individual code and character pairs.
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("OooszozNFzkOtnOosE", 7), map.Count);
		for (int i = 0; i < map.Count; i++)
		{
			int code = map.GetKeyAt(i);
			int ch = (int)map.GetValueAt(i);
			toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("nReESEkREN", 7), code, ch);
		}
		toUnicodeStream.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("zkENREozB", 7));
	}

	/// <summary>
	/// Inverts charCodes so that codes become keys. Several characters can share one code, but each
	/// code key holds only one character.
	/// </summary>
	private spr᜔ BuildCodeToCharMap()
	{
		spr᜔ reversed = new spr᜔();
		for (int i = 0; i < charCodes.Count; i++)
		{
			int ch = charCodes.GetKeyAt(i);
			int code = (int)charCodes.GetValueAt(i);
			reversed[code] = ch;
		}
		return reversed;
	}

	/// <summary>
	/// Combines resourceName, a fixed part, the metrics name and a style suffix. Bold with italic
	/// is tested first, because the plain Bold branch would otherwise catch it. A regular style
	/// appends nothing after the metrics name.
	/// </summary>
	protected override void Initialize()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(resourceName);
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("nasasasyzkoEozRkLMtNasasasyzkoEozRkLMtNasasasyzkoEozRkLMtNNarkscsNstn", 19));
		stringBuilder.Append(metrics.ᜤ());
		if (IsBold() && IsItalic())
		{
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("nasasasyzkoEozRkLMt", 19));
		}
		else if (IsBold())
		{
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("nasasasyzkoEozRkLMt", 19));
		}
		else if (IsItalic())
		{
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("nasasasyzkoEozRkLMt", 19));
		}
		displayName = stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsEmbeddable()
	{
		return true;
	}
}

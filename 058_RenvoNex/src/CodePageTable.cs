// Written from its callers, declared in no copy: the RTF control-word table RtfTokenizer (FindKeyword/ReadControlWord)
// and BlockDecoder (DecodeSymbol/ApplyEntryMode/ApplyStatus) read. ebi[hash] = first keyword id of a hash bucket,
// ebj[id] = the keyword (eol name bytes, eog hash, eoi character a symbol word stands for, eoj parameter when none is
// written, eok BlockDecoder handles the word, eoh the value ApplyEntryMode/ApplyStatus take), ebk = the hash step.
// Plainest working form: the original table is in no folder, so only the control words whose id the handling code
// makes evident are mapped; every other word stays unknown (id 0, skipped as RTF readers skip unknown words). No new id.
// Evidence per id:
//   46 bin        RtfTokenizer: the parameter is the count of raw bytes that follow.
//   67 par        RtfTokenizer gives "\<CR>"/"\<LF>" this id (RTF's other spelling of \par); UrlRequestWriter ends the
//                 paragraph (line break, open link closed) on it.
//  125 tab        RtfTokenizer gives a raw tab and "\<TAB>" this id; UrlRequestWriter writes a tab step.
//   47 line       UrlRequestWriter: a line break that, unlike 67, leaves the paragraph (and an open link) as it is.
//   80 uc         BlockDecoder: the parameter becomes the tokenizer's Unicode fallback skip count (none written: 1, RTF's default).
//  174 fonttbl    BlockDecoder: the group that starts building the table of font entries (family, pitch, charset,
//                 code page); UrlRequestWriter skips it as a destination at plain-text level.
//  112 f          BlockDecoder: the font number - a new entry inside the font table, selects an entry outside it.
//  279 deff       BlockDecoder: the default font number (the start entry, remembered before the entry exists).
//   34 fcharset   BlockDecoder: the entry's character set (kind and code page from the charset number).
//   42 fprq       BlockDecoder: the entry's pitch, 0..2 (RtfFontPitch).
//  239 cpg        BlockDecoder: the entry's code page.
//  164 ansicpg    BlockDecoder: the document code page (1..65534), ignored once aligned.
//   29 field      UrlRequestWriter: the destination that opens a field.
//  305 fldinst    UrlRequestWriter: the field's instruction group (text gathered for the field reader).
//  268 fldrslt    UrlRequestWriter: the field's result group (text written, captured as link text).
//   49 pict       UrlRequestWriter: the picture destination.
//    6 picwgoal   UrlRequestWriter: picture width inside \pict, used as twips (\picw is not in twips).
//  153 pichgoal   UrlRequestWriter: picture height inside \pict, used as twips.
//  135 v          UrlRequestWriter: hidden text on while the parameter is not 0 (toggle: default 1).
//  291 fromhtml   BlockReadStream: a header word with a parameter >= 1 that selects the HTML encapsulation (RetryPolicy2 2
//                 = RtfEncapsulation.Html), as \fromhtml1 marks HTML kept in RTF; BlockDecoder ends its header state on it.
//  328 fromtext   BlockReadStream: the header word that selects the text encapsulation (RetryPolicy2 1 = Text); BlockDecoder
//                 treats it as 291.
// Table size: 333 entries, the highest id a reader names is 332 (RtfTokenizer.FindKeyword).
internal static class CodePageTable
{
	internal struct KeywordEntry
	{
		internal short eog;

		internal byte eoh;

		internal ushort eoi;

		internal short eoj;

		internal bool eok;

		internal byte[] eol;
	}

	private const int HashSize = 1021;

	internal static readonly short[] ebi = new short[HashSize];

	internal static readonly KeywordEntry[] ebj = new KeywordEntry[333];

	static CodePageTable()
	{
		for (int i = 0; i < ebj.Length; i++)
		{
			// An unmapped slot never matches: no name, and a hash no word gives.
			ebj[i].eog = -1;
			ebj[i].eol = new byte[0];
		}
		Add(46, "bin", 0, false);
		Add(67, "par", 0, false);
		Add(125, "tab", 0, false);
		Add(47, "line", 0, false);
		Add(80, "uc", 1, true);
		Add(174, "fonttbl", 0, true);
		Add(112, "f", 0, true);
		Add(279, "deff", 0, true);
		Add(34, "fcharset", 0, true);
		Add(42, "fprq", 0, true);
		Add(239, "cpg", 0, true);
		Add(164, "ansicpg", 0, true);
		Add(29, "field", 0, false);
		Add(305, "fldinst", 0, false);
		Add(268, "fldrslt", 0, false);
		Add(49, "pict", 0, false);
		Add(6, "picwgoal", 0, false);
		Add(153, "pichgoal", 0, false);
		Add(135, "v", 1, false);
		Add(291, "fromhtml", 0, true);
		Add(328, "fromtext", 0, true);
	}

	private static void Add(short id, string name, short defaultParameter, bool handledByDecoder)
	{
		short hash = 0;
		byte[] bytes = System.Text.Encoding.ASCII.GetBytes(name);
		foreach (byte b in bytes)
		{
			hash = ebk(hash, b);
		}
		// FindKeyword walks one bucket through consecutive ids, so a bucket holds one word here.
		if (ebi[hash] != 0)
		{
			throw new System.InvalidOperationException("RTF keyword hash collision: " + name);
		}
		ebi[hash] = id;
		ebj[id].eog = hash;
		ebj[id].eol = bytes;
		ebj[id].eoj = defaultParameter;
		ebj[id].eok = handledByDecoder;
	}

	internal static short ebk(short hash, byte c)
	{
		return (short)((hash * 33 + c) % HashSize);
	}
}

/*
 * Holds the header fields of a TrueType font's post table, plus two lookups between glyph indices
 * and glyph names that are filled for format 2 and format 4 data. A table created from a
 * TrueTypeFile starts as format 3, which carries no names. A table created from a ChainLink gets
 * empty maps, and ParseContent fills them: it reads the fixed header and then branches on the
 * version. Every getter calls EnsureLoaded before returning its field. GetTableData writes back
 * only the fixed header when IsComplete is set, and otherwise hands the work to the base class.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// PostScript ("post") table of a TrueType font.
/// </summary>
internal class FontSubset : FontTable3
{
	#region Table tags

	/// <summary>
	/// Table tag.
	/// </summary>
	public const string PostMethod = "post";
	/// <summary>
	/// post.
	/// </summary>
	public const string PostAlias = "post";

	#endregion

	#region fields

	/// <summary>
	/// Format version read by ParseContent, compared against 1, 2, 2.5, 3 and 4 to choose how the
	/// glyph-name data after the header is read.
	/// </summary>
	float m_version;
	/// <summary>
	/// Italic angle exactly as read by ReadFixed, returned by Ratio.
	/// </summary>
	float m_italicAngle;

	#region underline position

	/// <summary>
	/// The distance from the baseline of the glyph to the top of the underline
	/// </summary>
	private short m_top;
	/// <summary>
	/// The thickness of the underline
	/// </summary>
	private short m_thickness;

	#endregion

	#region Fixed pitch and memory hints

	/// <summary>
	/// Fixed-pitch flag, returned by Offset; the TrueTypeFile constructor sets it to zero.
	/// </summary>
	uint m_fixedPitch;
	uint m_minMemType42;
	uint m_maxMemType42;
	uint m_minMemType1;
	uint m_maxMemType1;

	#endregion

	#region Character "name" to "encoding" and "encoding" to "name"

	/// <summary>
	/// Maps a glyph name to the last glyph index given that name, because later glyphs overwrite
	/// earlier entries. Only the ChainLink constructor creates it.
	/// </summary>
	Hashtable m_stringToCode = null;
	/// <summary>
	/// Maps a glyph index to its name string. Only format 2 and format 4 parsing fill it, and only
	/// the ChainLink constructor creates it.
	/// </summary>
	Hashtable m_codeToGlyph = null;
	/// <summary>
	/// Built-in name table indexed directly by name index. Format 2 parsing uses it for indices up
	/// to 257, and GetNameAt falls back to it when a glyph has no parsed name. Each element is one
	/// whole string, so a lookup returns that entire element.
	/// </summary>
	string[] m_encoding = new string[]{
										LanvoDex.Actions.PdfNamedAction.DecryptString("1\u0028!\u004a6\"\u004b]HM", 3),
										".notdef/.null/nonmarkingreturn/space/exclam/quotedbl/numbersign/dollar",
										"percent/ampersand/quotesingle/parenleft/parenright/asterisk/plus/comma",
										"hyphen/period/slash/zero/one/two/three/four",
										"five/six/seven/eight/nine/colon/semicolon/less",
										"equal/greater/question/at/A/B/C/D",
										"E/F/G/H/I/J/K/L",
										"M/N/O/P/Q/R/S/T",
										"U/V/W/X/Y/Z/bracketleft/backslash",
										"bracketright/asciicircum/underscore/grave/a/b/c/d",
										"e/f/g/h/i/j/k/l",
										"m/n/o/p/q/r/s/t",
										"u/v/w/x/y/z/braceleft/bar",
										"braceright/asciitilde/Adieresis/Aring/Ccedilla/Eacute/Ntilde/Odieresis",
										"Udieresis/aacute/agrave/acircumflex/adieresis/atilde/aring/ccedilla",
										"eacute/egrave/ecircumflex/edieresis/iacute/igrave/icircumflex/idieresis",
										"ntilde/oacute/ograve/ocircumflex/odieresis/otilde/uacute/ugrave",
										"ucircumflex/udieresis/dagger/degree/cent/sterling/section/bullet",
										"paragraph/germandbls/registered/copyright/trademark/acute/dieresis/notequal",
										"AE/Oslash/infinity/plusminus/lessequal/greaterequal/yen/mu",
										"partialdiff/summation/product/pi/integral/ordfeminine/ordmasculine/Omega",
										"ae/oslash/questiondown/exclamdown/logicalnot/radical/florin/approxequal",
										"Delta/guillemotleft/guillemotright/ellipsis/nobreakspace/Agrave/Atilde/Otilde",
										"OE/oe/endash/emdash/quotedblleft/quotedblright/quoteleft/quoteright",
										"divide/lozenge/ydieresis/Ydieresis/fraction/currency/guilsinglleft/guilsinglright",
										"fi/fl/daggerdbl/periodcentered/quotesinglbase/quotedblbase/perthousand/Acircumflex",
										"Ecircumflex/Aacute/Edieresis/Egrave/Iacute/Icircumflex/Idieresis/Igrave",
										"Oacute/Ocircumflex/apple/Ograve/Uacute/Ucircumflex/Ugrave/dotlessi",
										"circumflex/tilde/macron/breve/dotaccent/ring/cedilla/hungarumlaut",
										"ogonek/caron/uni2206/quotesinglbase/florin/bullet/trademarksans/Gcedilla",
										"divide/Hcircumflex/Iacute/Icircumflex/Idieresis/Igrave/Uacute/Ucircumflex",
										"Ugrave/Iogonek/Ohungarumlaut/Ccaron/Adieresis/Amacron/Aogonek/Aring",
										"Cacute/Eacute/Gbreve/Scedilla/Tcommaaccent/ccedilla/amacron/aogonek",
										"aring/cacute/edieresis/idieresis/grave/gbreve/scedilla/tcommaaccent",
										"Edieresis/Euro/Gdotaccent/Iogonek/Idotaccent/Rcommaaccent/Tcaron/Scaron",
										"Scommaaccent/Ydieresis/Zacute/Zdotaccent/Eogonek/Oacute/Lcommaaccent/Zcaron",
										"eogonek/eth/ldotaccent/ohungarumlaut/division/lcommaaccent/lozenge/zcaron",
										"Zdotaccent/Yacute/yacute/Lacute/lacute/Rcaron/rcaron/uni2215",
										"Ncommaaccent/Umacron/uni2070/ncommaaccent/nacute/nonbreakingspace/umacron/Nacute",
										"threequarters/Cdotaccent/Ecaron/Dcroat/dmacron/dcaron/iogonek/uogonek",
										"Dcaron/dcroat/cdotaccent/cacute/ecaron/emacron/Emacron/zacute",
										"zdotaccent/Zacute/Zcaron/Amacron/Aogonek/Cacute/Cdotaccent/Ccaron",
										"Dcaron/Dcroat/Eogonek/Ebreve/Ecaron/Edotaccent/Emacron/Gacute",
										"Gbreve/Gcommaaccent/Gdotaccent/Gmacron/Iogonek/Idotaccent/Imacron/Kcommaaccent",
										"Lacute/Lcaron/Lcommaaccent/Nacute/Ncaron/Ncommaaccent/Ntilde/Omacron",
										"Oogonek/Otilde/Racute/Rcaron/Rcommaaccent/Sacute/Scaron/Scommaaccent",
										"Tcaron/Tcommaaccent/Uogonek/Uring/Utilde/Ydieresis/Zacute/Zdotaccent/Zcaron/uni2219",
										"uni2220/uni25A1/uni25AC/uni22C4/uni2663/uni2664/uni2666/uni2665",
										"uni2665/uni2660/uni2663/uni25CF/uni25CB/uni25AB/uni25A9/uni25A1",
										"uni25AC/uni25AD/uni25AE/uni25AF/uni2219/uni25AA/uni25B2/uni25BC",
										"uni25C6/uni25CA/uni25C9/uni25CC/uni25CD/uni25D8/uni25D9/uni25E6",
										"uni2615/uni261C/uni261E/uni263A/uni263B/uni2605/uni2022/uni25C7",
										"uni25C8/uni2687/uni2666/uni2662/uni2660/uni2759/uni00B6/uni2063",
										"uni278A/uni278B/uni278C/uni278D/uni278E/uni278F/uni2790/uni2791",
										"uni2792/uni2793/uni2794/uni2192/uni27A3/uni2194/uni2195/uni2799",
										"uni279B/uni279C/uni279D/uni279E/uni279F/uni27A0/uni27A1/uni27A2",
										"uni27A4/uni27A5/uni27A6/uni27A7/uni27A8/uni27A9/uni27AB/uni27AD",
										"uni27AF/uni27B2/uni27B3/uni27B5/uni27B8/uni27BA/uni27BB/uni27BC",
										"uni27BD/uni27BE/uni003F/uni003F/uni003F/uni003F/uni003F/uni003F",
										"uni003F/apple/Agrave/Atilde/Ccedilla/Eacute/Egrave/Iacute",
										"Igrave/Ntilde/Ograve/Otilde/Scaron/Uacute/Ugrave/Ydieresis",
										"Zcaron/aacute/agrave/atilde/brokenbar/copyright/currency/degree",
										"dieresis/eight/facemasculine/five/four/logicalnot/minus/multiply",
										"nine/onehalf/onequarter/onesuperior/registered/section/six/three",
										"threesuperior/twosuperior/uni25CA/macron/acute/dotaccent/fraction/hyphen",
										"notequal/one/periodcentered/plusminus/scaron/seven/sfthyphen/tilde",
										"two/uni03BC/uni2206/uni3164/uni3200/uni3201/uni3202/uni3203",
										"uni3204/uni3205/uni3206/uni3207/uni3208/uni3209/uni320A/uni320B",
										"uni320C/uni320D/uni320E/uni320F/uni3210/uni3211/uni3212/uni3213",
										"uni3214/uni3215/uni3216/uni3217/uni3218/uni3219/uni321A/uni321B",
										"uni321C/uni321D/uni321E/uni321F/uni3220/uni3221/uni3222/uni3223",
										"uni3224/uni3225/uni3226/uni3227/uni3228/uni3229/uni00AD/uni25C6",
										"apple/apple/apple/apple/apple/uni232B/uni2326/uni2301",
										"uni2303/uni2302/uni2305/uni2306/uni2318/uni2324/uni2321/uni2325",
										"uni261E/uni261C/uni261F/uni261D",
								 };
	#endregion

	#endregion

	#region constructors

	/// <summary>
	/// Creates a new table of format 3 (no glyph names).
	/// </summary>
	public FontSubset(TrueTypeFile font) : base(font)
	{
		// Marks the table as format 3, so GetTableData writes only the header. Both maps stay null
		// in this constructor.
		m_version = 3f;
		m_fixedPitch = 0u;
	}

	/// <summary>
	/// Creates a table that is read from a font file.
	/// </summary>
	public FontSubset(ChainLink link, uint checksum, uint offset, uint length)
		: base(link, checksum, offset, length)
	{
		// Both maps start empty so that lookups on a parsed table without names find nothing
		// instead of failing.
		m_stringToCode = new Hashtable();
		m_codeToGlyph = new Hashtable();
	}

	#endregion

	#region properties

	/// <summary>
	/// Get the table format version
	/// </summary>
	public float Scale()
	{
		// Returns the stored format version, not a scale factor.
		EnsureLoaded();
		return m_version;
	}

	/// <summary>
	/// Get ItalicAngle
	/// </summary>
	public float Ratio()
	{
		EnsureLoaded();
		return m_italicAngle;
	}

	/// <summary>
	/// Get Top of underline pos
	/// </summary>
	public short Flags()
	{
		// Returns the underline top position read from the header.
		EnsureLoaded();
		return m_top;
	}

	/// <summary>
	/// Get thickness of underline
	/// </summary>
	public short UnderlineThickness()
	{
		EnsureLoaded();
		return m_thickness;
	}

	/// <summary>
	/// Get FixedPitch flag
	/// </summary>
	public uint Offset()
	{
		// Returns the fixed-pitch flag, not a byte offset.
		EnsureLoaded();
		return m_fixedPitch;
	}

	/// <summary>
	/// Get minimum memory usage when downloaded as a Type 42 font
	/// </summary>
	public uint MinMemType42()
	{
		EnsureLoaded();
		return m_minMemType42;
	}

	/// <summary>
	/// Get maximum memory usage when downloaded as a Type 42 font
	/// </summary>
	public uint Capacity()
	{
		// Returns the maximum Type 42 memory value.
		EnsureLoaded();
		return m_maxMemType42;
	}

	/// <summary>
	/// Get minimum memory usage when downloaded as a Type 1 font
	/// </summary>
	public uint Checksum3()
	{
		// Returns the minimum Type 1 memory value, not a checksum.
		EnsureLoaded();
		return m_minMemType1;
	}

	/// <summary>
	/// Get maximum memory usage when downloaded as a Type 1 font
	/// </summary>
	public uint Version()
	{
		// Returns the maximum Type 1 memory value, not the table version; Scale returns the
		// version.
		EnsureLoaded();
		return m_maxMemType1;
	}

	/// <summary>
	/// Get charactor name
	/// </summary>
	/// <param name="code">Glyph index.</param>
	/// <returns></returns>
	public string GetNameAt(int code)
	{
		EnsureLoaded();
		// Names parsed from the font take priority over the built-in table.
		if (m_codeToGlyph.ContainsKey(code))
			return (string)m_codeToGlyph[code];
		// Falls back to the built-in table element with the same index, when the code is within
		// its length.
		if (code < m_encoding.Length)
			return m_encoding[code];
		// Codes that match neither map get a fixed fallback string produced by DecryptString.
		return LanvoDex.Actions.PdfNamedAction.DecryptString("1\u0028!\u004a6\"\u004b]kgv\u000cmjt", 17);
	}

	/// <summary>
	/// Map a character name to a font code.
	/// </summary>
	/// <param name="name">Character name.</param>
	/// <returns></returns>
	public int IndexOfName(string name)
	{
		EnsureLoaded();
		// Unknown names map to 0 rather than signalling a miss, so a caller cannot tell an unknown
		// name from glyph 0 by the result alone.
		if (!m_stringToCode.ContainsKey(name))
			return 0;
		return (int)m_stringToCode[name];
	}

	#endregion

	#region overrides

	internal override void Read2(BigEndianReader reader)
	{
		base.Read2(reader);
	}

	/// <summary>
	/// Read the table content
	/// </summary>
	/// <param name="reader">Font reader.</param>
	protected override void ParseContent(BigEndianReader reader)
	{
		base.ParseContent(reader);
		reader.Seek((long)Length);

		// The header is read in order: two fixed values, two Int16 values, then five UInt32
		// values. This is 32 bytes, the same layout GetTableData writes.
		m_version = reader.ReadFixed();
		m_italicAngle = reader.ReadFixed();
		m_top = reader.ReadInt16();
		m_thickness = reader.ReadInt16();

		m_fixedPitch = reader.ReadUInt32();
		m_minMemType42 = reader.ReadUInt32();
		m_maxMemType42 = reader.ReadUInt32();
		m_minMemType1 = reader.ReadUInt32();
		m_maxMemType1 = reader.ReadUInt32();

		// Format 1 stores no per-glyph data after the header, so nothing more is read.
		if (m_version == 1f)
			return;

		if (m_version == 2f)
		{
			// Format 2 continues with a glyph count, then one UInt16 name index per glyph, then
			// length-prefixed name strings.
			ushort glyphCount = reader.ReadUInt16();
			// A count that differs from the GlyphCount of Program.MaxProfile is only logged;
			// parsing carries on with the count read here.
			if (glyphCount != Program.MaxProfile().GlyphCount())
			{
				ErrorLog.Write(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
			}

			// The largest index seen is tracked while reading, because it decides how many custom
			// name strings follow.
			ushort[] nameIndices = new ushort[glyphCount];
			ushort maxIndex = 0;
			for (int i = 0; i < glyphCount; i++)
			{
				ushort index = reader.ReadUInt16();
				// Indices of 32768 or more are logged and replaced by 0, so they fall back to the
				// first built-in entry.
				if (index >= 32768)
				{
					ErrorLog.Write(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), i, index));
					index = 0;
				}
				nameIndices[i] = index;
				if (index > maxIndex)
				{
					maxIndex = index;
				}
			}

			// Indices above 257 point at custom strings. For example, maxIndex 260 gives nameCount
			// 3, and strings are read for indices 258, 259 and 260. If no index exceeds 257, no
			// strings are read.
			int nameCount = maxIndex > 257 ? maxIndex - 257 : 0;
			string[] names = new string[nameCount];
			// Each string is a one-byte length followed by that many bytes, so a name is at most
			// 255 bytes long.
			for (int i = 0; i < nameCount; i++)
			{
				byte nameLength = reader.ReadByte();
				names[i] = reader.ReadEncodedString((int)nameLength, LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
			}

			for (int glyph = 0; glyph < glyphCount; glyph++)
			{
				int index = nameIndices[glyph];
				// Skips indices that have no string read for them; given how nameCount is derived,
				// none should exceed 257 + nameCount.
				if (index > 257 + nameCount)
					continue;
				// Index 258 maps to names[0]; in the example above, index 260 maps to names[2].
				if (index > 257)
					m_codeToGlyph[glyph] = names[index - 257 - 1];
				else if (index < m_encoding.Length)
					m_codeToGlyph[glyph] = m_encoding[index];
				else
					continue;
				// The reverse map is filled only for glyphs that received a name, because the
				// other branches skip with continue.
				m_stringToCode[m_codeToGlyph[glyph]] = glyph;
			}
			return;
		}

		// Formats 2.5 and 3 store nothing further that this class reads.
		if (m_version == 2.5)
			return;

		if (m_version == 3f)
			return;

		// Format 4 reads one UInt16 per glyph, using the glyph count from Program.MaxProfile
		// instead of a count stored in the table.
		if (m_version == 4f)
		{
			for (int glyph = 0; glyph < Program.MaxProfile().GlyphCount(); glyph++)
			{
				// Each value is turned into a name string with a format string from DecryptString,
				// and the name is recorded in both maps.
				m_codeToGlyph[glyph] = string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), reader.ReadUInt16());
				m_stringToCode[m_codeToGlyph[glyph]] = glyph;
			}
		}
	}

	/// <summary>
	/// Write the table content
	/// </summary>
	internal override void GetTableData(out byte[] data, out uint checksum, out uint length)
	{
		// When IsComplete is set, the table is serialized from the fields rather than left to the
		// base class.
		if (IsComplete)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (BigEndianWriter2 writer = new BigEndianWriter2(stream, true))
				{
					// Only the 32-byte header is written, with no glyph-name data, which matches
					// the format 3 that the TrueTypeFile constructor sets.
					writer.WriteFixed(m_version);
					writer.WriteFixed(m_italicAngle);
					writer.WriteInt16(m_top);
					writer.WriteInt16(m_thickness);
					writer.WriteUInt32(m_fixedPitch);
					writer.WriteUInt32(m_minMemType42);
					writer.WriteUInt32(m_maxMemType42);
					writer.WriteUInt32(m_minMemType1);
					writer.WriteUInt32(m_maxMemType1);

					// WriteTable gets both the writer and the stream, so it can produce the data,
					// checksum and length outputs from what was just written.
					WriteTable(writer, stream, out data, out checksum, out length);
				}
			}
			return;
		}

		// Otherwise the base class supplies the data, checksum and length.
		base.GetTableData(out data, out checksum, out length);
	}

	#endregion
}

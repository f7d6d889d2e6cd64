/*
 * Reads TrueType fonts and font collections from a path, byte array or other source into a
 * FontDocument, lists the fonts a source holds, and writes fonts back out whole, with one table
 * rebuilt, or reduced to chosen glyphs. Every path first creates a FontReader over the input
 * stream and calls SelectFont (or, when listing, the collection header check directly), which
 * positions the reader at one font before any table is read. Each Read method locates one table
 * and parses it into a field, and later steps read those fields, so the order of calls matters.
 * All parsed state lives in instance fields that each call overwrites, so one instance works on
 * one font at a time.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using LanvoDex.Actions;

using FontStyle = System.Drawing.FontStyle;
using NameString = LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString;


internal class TrueTypeParser
{
	internal FontProgram										Document;

	private static readonly string[]							tablesToCopy;
	/// <summary>
	/// Maps every full font name found in a collection to that font's offset; it is only ever added
	/// to, so names from earlier collections stay on the instance, and a name shared by two fonts
	/// keeps the later offset.
	/// </summary>
	private readonly IDictionary								fontOffsetsByName;			// Value is of type uint

	private AnnotationTable										annotationTable;
	private FontHeaderTable										fontHeader;
	private MetricsTable										metrics;
	private HorizontalHeaderTable								horizontalHeader;
	private PostTable											postTable;
	private EncodingTable2										encodingTable;
	private sprᨚ												names;
	private FontReader											reader;
	/// <summary>
	/// Set by SelectFont and copied onto the document by CreateDocument.
	/// </summary>
	private bool												isCollection;

	private SpacingTable										spacingTable;

	private sprῘ												extraTable;
	/// <summary>
	/// The three subset streams are filled only by the glyph-subsetting Save overloads and consumed
	/// by WriteSubset.
	/// </summary>
	private MemoryStream										secondSubsetTable;
	private MemoryStream										thirdSubsetTable;
	private MemoryStream										firstSubsetTable;
	/// <summary>
	/// Filled by ReadCollectionHeader; fontCount is forced to zero when the header's count cannot
	/// fit the stream, so loops over fontOffsets never run past the array.
	/// </summary>
	private int													fontCount;
	private uint[]												fontOffsets;
	/// <summary>
	/// Set only by the overload that takes a hint and never cleared, so it keeps affecting
	/// GetFontStyle on later loads through the same instance.
	/// </summary>
	private string												nameHint;

	/// <summary>
	/// Never assigned here; whatever the caller stores is passed to the annotation table when the
	/// document is built.
	/// </summary>
	internal Dictionary<char, int>								CharIndexMap;
	internal BinaryFontReader									Cache;
	private SortedList											sortedEntries;
	
	// ——————————————————————————————————————————————————————————————————————————
	public TrueTypeParser()
	{
		// The name-to-offset map is created once per instance and reused by every call to
		// BuildCollectionIndex.
		fontOffsetsByName = TableDirectoryFactory.ᜀ();
	}

	// ——————————————————————————————————————————————————————————————————————————
	public FontDocument Load(FontSource source, string fontName)
	{
		// The stream is disposed after parsing, so everything the document needs must already be
		// read into fields; the source is attached afterwards so the Save overloads can reopen it.
		using(Stream stream = source.ᜁ())
		{
			FontDocument result = LoadFromStream(stream, fontName);
			result.ᜀ(source);

			return result;
		}
	}

	// ——————————————————————————————————————————————————————————————————————————
	public FontDocument Load(string path, string fontName)
	{
		return Load(new sprẶ(path), fontName);
	}

	// ——————————————————————————————————————————————————————————————————————————
	public FontDocument Load(byte[] data, string fontName)
	{
		return Load(new MemoryFontSource(data), fontName);
	}

	// ——————————————————————————————————————————————————————————————————————————
	public FontDocument Load(byte[] data, string hint, string fontName)
	{
		// The hint is only consulted when the tables give a regular style, as the name-based
		// fallback in GetFontStyle.
		nameHint = hint;
		return Load(new MemoryFontSource(data), fontName);
	}

	// ——————————————————————————————————————————————————————————————————————————
	private FontDocument LoadFromStream(Stream stream, string fontName)
	{
		// The header and name tables are read first because GetFontStyle, called from
		// CreateDocument, needs both; the post and horizontal header tables must precede
		// ReadEncodingTable, which throws if either is missing.
		reader = new FontReader(stream);
		SelectFont(fontName);
		ReadFontHeader();
		ReadNameTable();
		ReadMetrics();
		ReadHorizontalHeader();
		ReadPostTable();
		ReadEncodingTable();
		ReadAnnotationTable();
		ReadSpacingTable();

		return CreateDocument();
	}

	// ——————————————————————————————————————————————————————————————————————————
	internal FontEntry[] ReadAllFonts(FontSource source)
	{
		// Any failure, including a malformed file, yields an empty array instead of an exception,
		// so callers listing many sources can skip bad ones.
		try
		{
			if(!source.ᜀ())
				return new FontEntry[0];

			using(Stream stream = source.ᜁ())
			{
				reader = new FontReader(stream);

				if(ReadCollectionHeader())
					return ReadCollectionEntries(source);

				// Not a collection: the single font starts at offset zero, and a failed check
				// there also gives an empty result.
				if(!SeekFont(0))
					return new FontEntry[0];

				FontEntry result = ReadFontEntry(source, false);
				return new FontEntry[]{result};
			}
		}
		catch(Exception)
		{
			return new FontEntry[0];
		}
	}

	// ——————————————————————————————————————————————————————————————————————————
	private FontEntry ReadFontEntry(FontSource source, bool inCollection)
	{
		ReadFontHeader();
		ReadNameTable();
		ReadMetrics();

		// Records whether one particular table is present, without reading it.
		bool		hasTable = reader.ᜂ().ContainsKey(PdfNamedAction.b("䥛", 13));
		FontStyle	style = GetFontStyle();
		string		fullName = names.ᜂ(NameString.FullFontName);
		string		familyName = names.ᜂ(NameString.FamilyName);

		// Every language variant of the full and family names is gathered; using the name as both
		// key and value keeps each distinct spelling once.
		NameSet	fullNames = new NameSet(false);
		string[] fullNameList = names.ᜃ(NameString.FullFontName);
		for(int index = 0; index < fullNameList.Length; ++index)
		{
			string name = fullNameList[index];
			fullNames[name] = name;
		}

		NameSet	familyNames = new NameSet(false);
		string[] familyNameList = names.ᜃ(NameString.FamilyName);
		for(int index = 0; index < familyNameList.Length; ++index)
		{
			string name = familyNameList[index];
			familyNames[name] = name;
		}

		return new FontEntry(source, fullName, familyName, fullNames, familyNames, style, inCollection, hasTable);
	}
	
	// ——————————————————————————————————————————————————————————————————————————
	private FontEntry[] ReadCollectionEntries(FontSource source)
	{
		// A collection header whose count was rejected leaves fontCount at zero, giving an empty
		// list.
		if(fontCount <= 0)
			return new FontEntry[0];

		ArrayList	entries = new ArrayList();
		for(int index = 0; index < fontCount; ++index)
		{
			// Each font's table directory is reached by moving the stream to its offset from the
			// header before the tables are read.
			reader.ᜄ().Position = fontOffsets[index];
			reader.ᜃ();

			entries.Add(ReadFontEntry(source, true));
		}

		return (FontEntry[])entries.ToArray(typeof(FontEntry));
	}
	
	// ——————————————————————————————————————————————————————————————————————————
	private void BuildCollectionIndex()
	{
		// Only reached after ReadCollectionHeader returned true, which always leaves a positive
		// count, so this guards against misuse.
		if(fontCount <= 0)
			throw new InvalidOperationException(PdfNamedAction.b("䥛", 15));

		for(int index = 0; index < fontCount; ++index)
		{
			reader.ᜄ().Position = fontOffsets[index];
			reader.ᜃ();
			// Only the name table of each font is parsed, which is enough to index fonts by every
			// full name they declare.
			reader.ᜁ(PdfNamedAction.b("䥛", 15));
			ParseNames();

			string[] fullNames = names.ᜃ(NameString.FullFontName);

			foreach(string fullName in fullNames)
				fontOffsetsByName[fullName] = fontOffsets[index];
		}
	}

	// ——————————————————————————————————————————————————————————————————————————
	internal void Save(FontDocument document, Stream output)
	{
		if(document == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 2));

		using(Stream input = document.lkz().ᜁ())
		{
			reader = new FontReader(input);
			SelectFont(document.lkp());

			// Every table of the selected font is copied unchanged, so the output holds just that
			// font even when the input was a collection.
			TableWriter writer = new TableWriter(reader.ᜅ().ᜃ);

			foreach(string key in reader.ᜂ().Keys)
				writer.ᜀ(key, reader.ᜀ(key));

			writer.ᜀ(output);
		}
	}

	// ——————————————————————————————————————————————————————————————————————————
	internal void Save(FontDocument document, SecurityOptions tableOptions, SecurityOptions glyphOptions, Stream output)
	{
		if(document == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 12));

		if(glyphOptions == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 12));

		if(output == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 12));

		using(Stream input = document.lkz().ᜁ())
		{
			reader = new FontReader(input);
			SelectFont(document.lkp());
			ReadFontHeader();
			ReadHorizontalHeader();
			ReadPostTable();
			ReadEncodingTable();
			ReadAnnotationTable();
			ReadExtraTable();

			TableBuilder builder = new TableBuilder(reader.ᜁ(), fontHeader.IsShortLocaFormat());
			// Both table arguments are fetched with GetTable, which throws if a table is absent.
			ushort newGlyphCount = (ushort)builder.ᜀ(GetTable(PdfNamedAction.b("䥛", 12)), GetTable(PdfNamedAction.b("䥛", 12)), encodingTable, glyphOptions);

			// The builder must produce exactly the glyph count the options ask for; otherwise
			// nothing is written.
			if(newGlyphCount != glyphOptions.ᜆ())
				throw new InvalidOperationException(PdfNamedAction.b("䥛", 12));

			firstSubsetTable = builder.ᜃ();
			secondSubsetTable = builder.ᜂ();
			thirdSubsetTable = builder.ᜄ();
			// Both fields that ReadEncodingTable passes to the encoding table are set to the new
			// glyph count so the rewritten tables agree with the reduced glyph set.
			postTable.ᜍ = newGlyphCount;
			horizontalHeader.ᜊ = newGlyphCount;

			// Unlike the three-argument overload, this one also updates the annotation and extra
			// tables with the options before they are written.
			annotationTable.ᜀ(tableOptions);
			extraTable.ᜁ(glyphOptions);

			WriteSubset(output);
		}
	}

	// ——————————————————————————————————————————————————————————————————————————
	internal void Save(FontDocument document, SecurityOptions options, Stream output)
	{
		if(document == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 14));

		if(output == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 14));

		using(Stream input = document.lkz().ᜁ())
		{
			reader = new FontReader(input);
			SelectFont(document.lkp());
			ReadFontHeader();
			ReadHorizontalHeader();
			ReadPostTable();
			ReadEncodingTable();
			ReadAnnotationTable();
			ReadExtraTable();

			TableBuilder builder = new TableBuilder(reader.ᜁ(), fontHeader.IsShortLocaFormat());
			// Same subsetting as the overload above, but the resulting glyph count is not checked
			// and the annotation and extra tables are written as read.
			ushort newGlyphCount = (ushort)builder.ᜀ(GetTable(PdfNamedAction.b("䥛", 14)), GetTable(PdfNamedAction.b("䥛", 14)), encodingTable, options);

			firstSubsetTable = builder.ᜃ();
			secondSubsetTable = builder.ᜂ();
			thirdSubsetTable = builder.ᜄ();
			postTable.ᜍ = newGlyphCount;
			horizontalHeader.ᜊ = newGlyphCount;

			WriteSubset(output);
		}
	}

	// ——————————————————————————————————————————————————————————————————————————
	internal void Save(FontDocument document, SecurityOptions options, Stream output, bool tableOnly)
	{
		if(document == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 5));

		if(options == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 5));

		if(output == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 5));

		using(Stream input = document.lkz().ᜁ())
		{
			reader = new FontReader(input);
			SelectFont(document.lkp());
			// Only one table is rebuilt from the options; the font header and other tables are not
			// parsed here.
			reader.ᜁ(PdfNamedAction.b("䥛", 5));

			TableParser parser = TableParser.ᜀ(reader.ᜁ());
			parser.ᜀ(options);

			// With tableOnly the output holds just the rebuilt table; otherwise a font is
			// assembled from it plus those tables of tablesToCopy that the source has.
			if(tableOnly)
				parser.ᜀ(output);
			else
			{
				TableWriter writer = new TableWriter(reader.ᜅ().ᜃ);

				writer.ᜀ(PdfNamedAction.b("䥛", 5), parser.ᜂ());

				string[] keys = tablesToCopy;
				for(int i = 0; i < keys.Length; ++i)
				{
					string key = keys[i];
					if(!reader.ᜂ().ContainsKey(key))
						continue;

					writer.ᜀ(key, reader.ᜀ(key));
				}

				writer.ᜀ(output);
			}
		}
	}

	// ——————————————————————————————————————————————————————————————————————————
	internal Hashtable Save(FontDocument document, SecurityOptions options, int count)
	{
		if(document == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 3));

		if(options == null)
			throw new ArgumentNullException(PdfNamedAction.b("䥛", 3));

		using(Stream input = document.lkz().ᜁ())
		{
			reader = new FontReader(input);
			SelectFont(document.lkp());
			ReadFontHeader();

			TableBuilder builder = new TableBuilder(reader.ᜁ(), fontHeader.IsShortLocaFormat());
			// Only the font header is read, because the builder needs its loca format; the result
			// is returned and nothing is written.
			return builder.ᜀ(GetTable(PdfNamedAction.b("䥛", 3)), GetTable(PdfNamedAction.b("䥛", 3)), options, count);
		}
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void ReadExtraTable()
	{
		reader.ᜁ(PdfNamedAction.b("䥛", 14));
		extraTable = new sprῘ(reader.ᜁ());
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void SelectFont(string fontName)
	{
		// Reset first so a non-collection font loaded after a collection is not flagged as one.
		isCollection = false;

		if(!ReadCollectionHeader())
		{
			if(!SeekFont(0))
				throw new InvalidOperationException(PdfNamedAction.b("䥛", 12));

			return;
		}

		isCollection = true;
		// The collection is indexed by name on each call, so the lookup below finds the font whose
		// full name, in any language, matches.
		BuildCollectionIndex();

		uint offset = (uint)fontOffsetsByName[fontName];

		if(!SeekFont((int)offset))
			throw new InvalidOperationException(PdfNamedAction.b("䥛", 12));
	}

	// ——————————————————————————————————————————————————————————————————————————
	private bool SeekFont(int offset)
	{
		// Offsets come from the collection header, or zero for a single font; ᜀ must succeed for
		// the offset to count as a font.
		reader.ᜄ().Position = offset;
		return reader.ᜀ();
	}
	
	// ——————————————————————————————————————————————————————————————————————————
	private void ReadFontHeader()
	{
		reader.ᜁ(PdfNamedAction.b("䥛", 17));
		fontHeader = FontHeaderTable.Read(reader.ᜁ());
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void ReadHorizontalHeader()
	{
		reader.ᜁ(PdfNamedAction.b("䥛", 2));
		horizontalHeader = new HorizontalHeaderTable(reader.ᜁ());
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void ReadPostTable()
	{
		reader.ᜁ(PdfNamedAction.b("䥛", 4));
		postTable = new PostTable(reader.ᜁ());
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void ReadNameTable()
	{
		reader.ᜁ(PdfNamedAction.b("䥛", 9));
		ParseNames();
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void ReadMetrics()
	{
		reader.ᜁ(PdfNamedAction.b("䥛", 15));
		metrics = new MetricsTable(reader.ᜁ());
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void ReadEncodingTable()
	{
		// The encoding table needs values from both of these tables, so they must be read first.
		if(postTable == null)
			throw new InvalidOperationException(PdfNamedAction.b("䥛", 13));

		if(horizontalHeader == null)
			throw new InvalidOperationException(PdfNamedAction.b("䥛", 13));

		reader.ᜁ(PdfNamedAction.b("䥛", 13));
		encodingTable = new EncodingTable2(reader.ᜁ(), horizontalHeader.ᜊ, postTable.ᜍ);
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void ReadAnnotationTable()
	{
		reader.ᜁ(PdfNamedAction.b("䥛", 3));
		annotationTable = AnnotationTable.ᜀ(reader.ᜁ());
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void ReadSpacingTable()
	{
		// The spacing table is optional; an empty default is used when absent so CreateDocument
		// can always query it.
		if(reader.ᜂ().ContainsKey(PdfNamedAction.b("䥛", 2)))
		{
			reader.ᜁ(PdfNamedAction.b("䥛", 2));
			spacingTable = SpacingTable.ᜀ(reader.ᜁ());
		}
		else
			spacingTable = new SpacingTable();
	}

	// ——————————————————————————————————————————————————————————————————————————
	private FontDocument CreateDocument()
	{
		FontDocument document = new FontDocument();
		document.ᜁ(isCollection);

		if(reader.ᜂ().ContainsKey(PdfNamedAction.b("䥛", 11)))
			document.ᜂ(true);

		document.ᜃ((int)fontHeader.UnitsPerEm);
		document.ᜋ((int)fontHeader.XMin);
		document.ᜊ((int)fontHeader.YMin);
		document.ᜈ((int)fontHeader.XMax);
		document.ᜇ((int)fontHeader.YMax);
		document.ᜀ(metrics);
		document.ᜀ(names);

		// Three ways to get the vertical metrics: the first pair of metrics fields as is, the
		// second set with its descent negated, or the first pair plus a derived gap.
		if(document.ᜏ())
		{
			document.ᜂ((int)metrics.llo);
			document.ᜄ((int)metrics.llp);
			document.ᜉ(metrics.llo + metrics.llp);
		}
		else if(metrics.ᜀ())
		{
			document.ᜂ((int)metrics.ᜉ);
			document.ᜄ(-metrics.ᜊ);
			// With ᜉ 800, ᜊ -200 and ᜋ 90, the second value is 200 and the line spacing 800 + 200
			// + 90 = 1090.
			document.ᜉ(metrics.ᜉ - metrics.ᜊ + metrics.ᜋ);
		}
		else
		{
			document.ᜂ((int)metrics.llo);
			document.ᜄ((int)metrics.llp);
			// With ᜆ 100, llo 800, llp 200, ᜁ 900 and ᜅ -200, the span 1100 exceeds 800 + 200 by
			// 100, so the gap is 100 + 100 = 200 and spacing 1200; a negative result is clamped to
			// zero.
			int lineGap = Math.Max(0, horizontalHeader.ᜆ - (metrics.llo + metrics.llp - (horizontalHeader.ᜁ - horizontalHeader.ᜅ)));
			document.ᜉ(metrics.llo + metrics.llp + lineGap);
		}

		if(metrics.ᜃ())
		{
			// Spreads any difference between the two vertical values and the em size over both,
			// then adds a gap of 30 percent of their sum less that difference; with 900, 300 and
			// an em of 1000 the excess is 200, each side grows by 100 and the gap is 360 - 200 =
			// 160.
			int excess = document.lkr() + document.ᜍ() - fontHeader.UnitsPerEm;
			int lowerPart = excess / 2;								// Round lower
			int upperPart = excess - lowerPart;						// Round upper
			int extraGap = (int)(0.3 * (document.lkr() + document.ᜍ()));
			extraGap -= excess;

			if(extraGap <= 0)
				extraGap = 0;

			document.ᜂ(document.lkr() + lowerPart);
			document.ᜄ(document.ᜍ() + upperPart);
			document.ᜉ(document.lkr() + document.ᜍ() + extraGap);
		}

		// Turns the two horizontal header values into an angle in degrees, negated; equal values
		// such as 1 and 1 give -45, a zero first value gives 0.
		document.ᜀ((float)(-Math.Atan2(horizontalHeader.ᜄ, horizontalHeader.ᜃ) * 180 / Math.PI));
		document.ᜎ((int)metrics.ᜟ);
		document.ᜏ((int)metrics.lls);
		document.ᜍ((int)metrics.ᜣ);
		document.ᜆ((int)metrics.ᜢ);
		document.ᜅ((int)metrics.ᜧ);
		document.ᜐ((int)metrics.ᜦ);
		document.ᜀ(GetFontStyle());
		document.ᜁ((int)metrics.ᜇ);
		document.ᜄ(annotationTable.ᜁ() | metrics.ᜂ());
		document.ᜀ(annotationTable.ᜀ(encodingTable, document.ᜢ(), CharIndexMap));
		document.ᜀ(annotationTable);

		// True only when the bit with value 4 is set and the bit with value 8 is clear.
		bool flag = (metrics.ᜅ & 4) != 0 && (metrics.ᜅ & 8) == 0;
		document.ᜀ(flag);
		document.ᜀ(spacingTable.ᜀ());

		return document;
	}

	// ——————————————————————————————————————————————————————————————————————————
	private FontStyle GetFontStyle()
	{
		FontStyle style;

		// When ᜄ is zero the style comes from the font header instead of the metrics table.
		if(metrics.ᜄ == 0)
			style = fontHeader.ComputeFontStyle();
		else
			style = metrics.ᜁ();

		// The subfamily name can add bold or italic to whatever style the tables gave.
		string subFamilyName = names.ᜁ(NameString.SubFamilyName);

		if(StreamHelper.ᜀ(subFamilyName, PdfNamedAction.b("䥛", 16), true))
			style |= FontStyle.Bold;

		if(StreamHelper.ᜀ(subFamilyName, PdfNamedAction.b("䥛", 16), true))
			style |= FontStyle.Italic;

		// The hint passed to Load is a last resort, used only when nothing above marked the font
		// bold or italic.
		if(style == FontStyle.Regular)
		{
			if(StreamHelper.ᜀ(nameHint, PdfNamedAction.b("䥛", 16), true))
				style |= FontStyle.Bold;

			if(StreamHelper.ᜀ(nameHint, PdfNamedAction.b("䥛", 16), true))
				style |= FontStyle.Italic;
		}

		return style;
	}

	// ——————————————————————————————————————————————————————————————————————————
	private spr᫊ GetTable(string key)
	{
		// An absent key yields null from the table directory, which turns into an exception naming
		// the key.
		spr᫊ table = (spr᫊)reader.ᜂ()[key];

		if(table == null)
			throw new InvalidOperationException(string.Format(PdfNamedAction.b("䥛", 6), key));

		return table;
	}

	// ——————————————————————————————————————————————————————————————————————————
	private bool ReadCollectionHeader()
	{
		// The header is always read from the start of the stream, whatever position earlier reads
		// left.
		reader.ᜁ().ᜂ().Position = 0;
		string tag = new string(reader.ᜁ().ᜀ(4));

		if(tag != PdfNamedAction.b("䥛", 16))
			return false;

		int version = reader.ᜁ().ᜄ();

		if(version != 0x00010000 && version != 0x00020000)
			return false;

		fontCount = reader.ᜁ().ᜄ();

		Stream headerStream = reader.ᜁ().ᜂ();
		long remaining = headerStream.Length - headerStream.Position;

		// The count is rejected if the bytes left cannot hold four bytes per offset, which stops
		// an oversized array being allocated from a corrupt header.
		if(fontCount < 0 || fontCount > remaining / 4)
		{
			fontCount = 0;
			return false;
		}

		fontOffsets = new uint[fontCount];

		for(int index = 0; index < fontCount; ++index)
			fontOffsets[index] = reader.ᜁ().ᜆ();

		// A version 2 header carries three more values after the offsets; they are read and
		// dropped.
		if(version == 0x00020000)
		{
			reader.ᜁ().ᜆ();
			reader.ᜁ().ᜆ();
			reader.ᜁ().ᜆ();
		}

		return true;
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void ParseNames()
	{
		// String offsets in the records are relative to the table's storage area, which is located
		// from this start position.
		long tableStart = reader.ᜁ().ᜂ().Position;
		ushort format = reader.ᜁ().ᜈ();					// Format
		if(format != 0)
			throw new InvalidOperationException(PdfNamedAction.b("䥛", 9));

		ushort count = reader.ᜁ().ᜈ();					// Count
		ushort storageOffset = reader.ᜁ().ᜈ();			// String storage offset
		names = new sprᨚ();

		for(int index = 0; index < count; ++index)
		{
			int platformId = reader.ᜁ().ᜈ();				// Platform ID
			int encodingId = reader.ᜁ().ᜈ();				// Encoding ID
			int languageId = reader.ᜁ().ᜈ();				// Language ID
			int nameId = reader.ᜁ().ᜈ();					// Name ID
			int length = reader.ᜁ().ᜈ();					// String length
			int offset = reader.ᜁ().ᜈ();					// String offset
			Encoding encoding = null;						// .NET Encoding

			int platform = platformId;
			if(platform == 3)
			{
				// Follows the TrueType name table platforms: Windows records are read as
				// big-endian UTF-16 only for encodings 0, 1 and 10, all Unicode-platform records
				// likewise, and Macintosh Roman-range encodings as code page 1252.
				if(encodingId == 0 || encodingId == 1 || encodingId == 10)
					encoding = Encoding.BigEndianUnicode;
			}
			else if (platform == 0)
			{
				encoding = Encoding.BigEndianUnicode;
			}
			else if (platform == 1)
			{
				if(encodingId == 0 || encodingId == 1 || encodingId == 2 || encodingId == 3 || encodingId == 25)
					encoding = Encoding.GetEncoding(1252);
			}
			else if (platform == 2)
			{
				string encodingName = PdfNamedAction.b("䥛", 9);

				if(encodingId == 0)
					encodingName = PdfNamedAction.b("䥛", 9);
				else if(encodingId == 1)
					encodingName = PdfNamedAction.b("䥛", 9);
				else if(encodingId == 2)
					encodingName = PdfNamedAction.b("䥛", 9);

				encoding = Encoding.GetEncoding(encodingName);
			}

			// Records in other encodings are skipped; the stream has not moved yet, so it already
			// points at the next record.
			if(encoding == null)
				continue;

			int recordPosition = (int)reader.ᜁ().ᜂ().Position;

			// The string is read from storage, then the saved position is restored so the next
			// record is read from where this one ended.
			reader.ᜁ().ᜂ().Position = tableStart + storageOffset + offset;

			byte[] bytes = reader.ᜁ().ᜁ(length);
			string value = encoding.GetString(bytes);

			names.ᜀ((NameString)nameId, languageId, value);
			reader.ᜁ().ᜂ().Position = recordPosition;
		}
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void WriteSubset(Stream output)
	{
		// Rebuilt tables replace the originals, while CopyTable passes through the rest and
		// silently leaves out those the font lacks.
		TableWriter writer = new TableWriter(reader.ᜅ().ᜃ);

		CopyTable(writer, PdfNamedAction.b("䥛", 18));
		WriteTable(writer, PdfNamedAction.b("䥛", 18), horizontalHeader.ᜃ());
		WriteTable(writer, PdfNamedAction.b("䥛", 18), postTable.ᜃ());
		WriteTable(writer, PdfNamedAction.b("䥛", 18), thirdSubsetTable.ToArray());

		CopyTable(writer, PdfNamedAction.b("䥛", 18));
		CopyTable(writer, PdfNamedAction.b("䥛", 18));
		CopyTable(writer, PdfNamedAction.b("䥛", 18));
		WriteTable(writer, PdfNamedAction.b("䥛", 18), firstSubsetTable.ToArray());
		WriteTable(writer, PdfNamedAction.b("䥛", 18), secondSubsetTable.ToArray());
		WriteTable(writer, PdfNamedAction.b("䥛", 18), annotationTable.ᜃ());

		CopyTable(writer, PdfNamedAction.b("䥛", 18));
		CopyTable(writer, PdfNamedAction.b("䥛", 18));

		WriteTable(writer, PdfNamedAction.b("䥛", 18), extraTable.ᜃ());

		writer.ᜀ(output);
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void CopyTable(TableWriter writer, string key)
	{
		// Absent tables are skipped rather than raising an error.
		if(reader.ᜂ().ContainsKey(key))
			writer.ᜀ(key, reader.ᜀ(key));
	}

	// ——————————————————————————————————————————————————————————————————————————
	private void WriteTable(TableWriter writer, string key, byte[] data)
	{
		// Writes the given bytes unconditionally, unlike CopyTable.
		writer.ᜀ(key, data);
	}
	
	// ——————————————————————————————————————————————————————————————————————————
	static TrueTypeParser()
	{
		// Lists the tables copied next to the rebuilt table in the four-argument Save.
		tablesToCopy = new string[]	{	PdfNamedAction.b("䥛", 6), PdfNamedAction.b("䥛", 6), PdfNamedAction.b("䥛", 6), PdfNamedAction.b("䥛", 6),
										PdfNamedAction.b("䥛", 6), PdfNamedAction.b("䥛", 6), PdfNamedAction.b("䥛", 6), PdfNamedAction.b("䥛", 6)};
	}
}

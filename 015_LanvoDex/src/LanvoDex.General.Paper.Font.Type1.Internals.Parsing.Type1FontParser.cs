/*
 * Reads an embedded Type 1 font program out of a ComposedResult and returns it as a
 * FontEncodingMap. CollectSlots first picks up to four slots by comparing each slot's svi() with
 * the ContextFactory values, which decides whether a FontProgramHolder or a CffFontProgram is
 * built. ParseProgram then loads each chosen slot's stream into the shared DecodeState and runs
 * DictionaryReader and CharStringReader (non-CFF holders only), followed by ProcedureDecoder. Each
 * reader gets this instance as owner, and the node-processing method dispatches by sender type to
 * code that copies parsed entries into the holder. CollectSlots must run before ParseProgram, and
 * the dictionary pass must finish before the charstring pass.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

/// <summary>
/// Parses font programs and also handles the parsed nodes itself, so the readers it creates and the
/// holder they fill are tied together through the fields below.
/// </summary>
internal class Type1FontParser : FontParserBase, INodeProcessor
{
	/// <summary>
	/// Slot whose stream is read when the decode flag is false; set either by the single-slot
	/// shortcut or by a slot matching uij().
	/// </summary>
	private FontSlot fontSlot;
	/// <summary>
	/// Slot matching uik(); selecting it sets the decode flag true, so ParseProgram reads this slot
	/// instead of fontSlot.
	/// </summary>
	private FontSlot encodedFontSlot;
	/// <summary>
	/// Slot matching uil(); ProcedureDecoder falls back to it only when no procedure slot exists.
	/// </summary>
	private FontSlot compactSlot;
	/// <summary>
	/// Slot matching uim(); it takes precedence over compactSlot as the ProcedureDecoder source.
	/// </summary>
	private FontSlot procedureSlot;
	/// <summary>
	/// Holder built in the entry method and filled by every Process and Load method; it stays null
	/// if no slot matched.
	/// </summary>
	private FontProgramHolder program;
	/// <summary>
	/// Shared with every reader this class creates; each pass overwrites its data before building
	/// the next reader.
	/// </summary>
	private DecodeState decodeState;
	/// <summary>
	/// Compiled once in the static constructor and used for every metrics line.
	/// </summary>
	private static Regex metricsPattern;
	/// <summary>
	/// Compiled once in the static constructor; only its first match per kerning line is used.
	/// </summary>
	private static Regex kerningPattern;

	/// <summary>
	/// The decode state is created once per parser and then reused by all passes.
	/// </summary>
	public Type1FontParser()
	{
		decodeState = new DecodeState();
	}

	#region CreateTypeConverter_Method
	/// <summary>
	/// Collects the slots, chooses the holder type, parses the streams into the holder and returns
	/// it as the encoding map.
	/// </summary>
	public FontEncodingMap __n5feceb66ffc86f38d952786c(ComposedResult result)
	{
		try
		{
			CollectSlots(result);
			
			// A plain or encoded font slot wins even when CFF slots are also present; a
			// CffFontProgram is built only when neither of the first two slots was found.
			if (encodedFontSlot != null || fontSlot != null)
			{
				program = new FontProgramHolder(result);
			}
			else if (procedureSlot != null || compactSlot != null)
			{
				program = new CffFontProgram(result);
			}
			
			ParseProgram();
			return program;
		}
		catch (AbortException)
		{
			// Abort requests pass through unchanged instead of being wrapped, so callers can tell
			// cancellation apart from parse failures.
			throw;
		}
		catch (System.Exception ex)
		{
			// Any other failure is wrapped, with the original exception kept as the inner
			// exception.
			throw new ExtractionException("One or more errors occured while attempting to retrieve the object @u<{0}> with respect to current embedded type 1 font program.", ex);
		}
	}
	
	/// <summary>
	/// Assigns slot fields and the decode flag from the slots returned by mtx(); a null result is
	/// rejected before any field changes.
	/// </summary>
	private void CollectSlots(ComposedResult result)
	{
		if (result == null)
		{
			throw new UnexpectedStateException("value");
		}
		// A lone slot with a null svi() is taken as the font slot without comparing it with the
		// ContextFactory values.
		if (result.mtx().Length == 1 && result.mtx()[0].svi() == null)
		{
			fontSlot = result.mtx()[0];
			decodeState.xgq(false);
			return;
		}
		// The loop runs from the last index down to 0, so when several slots match the same value,
		// the lowest index is assigned last and wins. For example, matches at 3 and 1 leave index
		// 1 in the field.
		for (int index = result.mtx().Length - 1; index >= 0; index--)
		{
			// This is a separate if rather than part of the chain below, so the same slot is still
			// compared against uik, uil and uim. The decode flag ends up set by the lowest-index
			// slot matching uij or uik.
			if (result.mtx()[index].svi() == ContextFactory.hun().uij())
			{
				fontSlot = result.mtx()[index];
				decodeState.xgq(false);
			}
			
			if (result.mtx()[index].svi() == ContextFactory.hun().uik())
			{
				encodedFontSlot = result.mtx()[index];
				decodeState.xgq(true);
			}
			else if (result.mtx()[index].svi() == ContextFactory.hun().uil())
			{
				compactSlot = result.mtx()[index];
			}
			else if (result.mtx()[index].svi() == ContextFactory.hun().uim())
			{
				procedureSlot = result.mtx()[index];
			}
		}
	}
	
	/// <summary>
	/// Runs up to two independent passes: a dictionary-plus-charstring pass for non-CFF holders,
	/// then a procedure pass for whichever of the procedure or compact slots exists.
	/// </summary>
	private void ParseProgram()
	{
		StreamSource source;
		// CFF holders and a null holder skip the first pass entirely.
		if (program != null && !(program is CffFontProgram))
		{
			// The flag set in CollectSlots selects the encoded slot's stream over the plain font
			// slot's stream.
			if (decodeState.xgs())
			{
				source = encodedFontSlot.svj();
			}
			else
			{
				source = fontSlot.svj();
			}
			
			Stream stream = source.__nd4735e3a265e16eee03f5971();
			try
			{
				// The stream is rewound before being copied whole into a byte array, so any
				// earlier reads of it do not shift the data.
				stream.Position = 0;
				byte[] data = new byte[stream.Length];
				stream.Read(data, 0, (int)stream.Length);
				// The raw bytes must be in the decode state before DictionaryReader is constructed
				// from it.
				decodeState.xgq(data);
				
				DictionaryReader dictionaryReader = new DictionaryReader(decodeState);
				// Registering this instance as owner links the reader to
				// __n4e07408562bedb8b60ce05c1, whose DictionaryReader branch runs
				// ProcessDictionary.
				dictionaryReader.SetOwner(this);
				try
				{
					dictionaryReader.lgn();
				}
				finally
				{
					// Clearing the owner in finally drops the back-reference even when the reader
					// throws.
					dictionaryReader.SetOwner(null);
				}
				
				// The charstring pass works on data taken from the holder after the dictionary
				// pass has written into it, which is why the two passes cannot be swapped.
				decodeState.xgq(program.__n98a3ab7c340e8a033e7b37b6().ujw());
				CharStringReader charStringReader = new CharStringReader(decodeState);
				charStringReader.SetOwner(this);
				try
				{
					int position;
					// Resolving starts at offset 0; the returned position is not used.
					charStringReader.Resolve(0, out position);
				}
				finally
				{
					charStringReader.SetOwner(null);
				}
			}
			finally
			{
				// The stream is closed only when the source's __nef2d127de37b942baad06145 check
				// returns true; otherwise it is left open.
				if (source != null && source.__nef2d127de37b942baad06145())
				{
					stream.Close();
				}
			}
		}
		
		// The procedure pass runs for both holder kinds and prefers the procedure slot over the
		// compact slot.
		if (procedureSlot != null)
		{
			source = procedureSlot.svj();
		}
		else if (compactSlot != null)
		{
			source = compactSlot.svj();
		}
		else
		{
			source = null;
		}
		
		if (source != null)
		{
			Stream stream = source.__nd4735e3a265e16eee03f5971();
			try
			{
				stream.Position = 0;
				byte[] data = new byte[stream.Length];
				stream.Read(data, 0, (int)stream.Length);
				// The procedure bytes replace whatever data the first pass left in the decode
				// state.
				decodeState.xgq(data);
				ProcedureDecoder decoder = new ProcedureDecoder(decodeState);
				decoder.SetOwner(this);
				try
				{
					decoder.vub();
				}
				finally
				{
					decoder.SetOwner(null);
				}
			}
			finally
			{
				if (source.__nef2d127de37b942baad06145())
				{
					stream.Close();
				}
			}
		}
		
		// For a holder reporting "CidFontType0", the GlyphNameMap from ParserContext is passed to
		// the encoding table's hpy after all passes.
		if (program.__nb17ef6d19c7a5b1ee83b907c() == "CidFontType0")
		{
			((EncodingTable2)program.__n6f4b6612125fb3a0daecd279()).hpy((GlyphNameMap)ParserContext.mth());
		}
	}
	
	/// <summary>
	/// Dispatches by the runtime type of the sender; senders of any other type are ignored.
	/// </summary>
	public void __n4e07408562bedb8b60ce05c1(object sender)
	{
		if (sender is ProcedureDecoder)
		{
			ProcessProcedure(sender);
		}
		else if (sender is CharStringReader)
		{
			ProcessCharStrings(sender);
		}
		else if (sender is DictionaryReader)
		{
			ProcessDictionary(sender);
		}
	}
	
	/// <summary>
	/// Walks the decoder's entries and applies each keyed value to the holder. Entries with null
	/// keys are skipped, and in the else-if chain only the first key comparison that matches is
	/// acted on.
	/// </summary>
	private void ProcessProcedure(object sender)
	{
		ProcedureDecoder decoder = (ProcedureDecoder)sender;
		foreach (ObjectWriter entry in decoder.vua().rph())
		{
			string key = entry.lgs();
			if (key == null)
			{
				continue;
			}
			
			if (key == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				// Encoding changes from this pass apply only to CFF holders; for other holders the
				// matching key does nothing.
				if (program is CffFontProgram)
				{
					string value = (string)entry.lgu();
					if (value == LanvoDex.Actions.PdfNamedAction.b("", 7))
					{
						((EncodingTable2)program.__n6f4b6612125fb3a0daecd279()).hpx().xgw();
					}
					else if (value == "**FONT**")
					{
						((EncodingTable2)program.__n6f4b6612125fb3a0daecd279()).hpx().Clear();
						
						// The table is cleared first and then refilled from the map looked up by
						// the program's name string; when the lookup returns null, the table stays
						// empty.
						EncodingMap map =
							ResourceLocator.gmj().gmm().aabr(program.__nb17ef6d19c7a5b1ee83b907c());
						if (map != null)
						{
							foreach (int code in map.Keys)
							{
								((EncodingTable2)program.__n6f4b6612125fb3a0daecd279()).hpx().xgv(code, map.xgw(code));
							}
						}
					}
				}
			}
			else if (key == "BlendLeading")
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aaav((string)entry.lgu());
			}
			else if (key == "CharPath")
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aaax((string)entry.lgu());
			}
			else if (key == "Annote")
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aaaz((string)entry.lgu());
			}
			else if (key == "vmMetrics")
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aabb(ReadDouble(entry));
			}
			else if (key == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aabd(ReadDouble(entry));
			}
			else if (key == "MapData")
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aabf(ReadDouble(entry));
			}
			else if (key == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aaax(ReadDouble(entry));
			}
			else if (key == "StandardHVWV")
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aabi(ReadDouble(entry));
			}
			else if (key == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aaaq = ReadDouble(entry);
			}
			else if (key == "AllChars")
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aaar = ReadDouble(entry);
			}
			else if (key == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).__n44cb730c420480a0477b505a(ReadDouble(entry));
			}
			else if (key == "MaxSubrs")
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).aabl(ReadDouble(entry));
			}
			else if (key == "TypeDesc")
			{
				((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).__n0b918943df0962bc7a1824c0(ReadBoolean(entry));
			}
			else if (key == "FontBBox")
			{
				// FontBBox must split into exactly four parts on spaces and tabs. "0 -200 1000
				// 800" gives bounds (0, -200, 1000, 800), while a doubled space adds an empty part
				// and the box is skipped.
				string value = (string)entry.lgu();
				string[] parts = value.Split(new char[] { ' ', '\t' });
				if (parts.Length == 4)
				{
					// A bad number leaves the bounding box unset rather than failing the whole
					// font.
					try
					{
						((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).__n0b918943df0962bc7a1824c0(new GlyphBounds(NumberParser.ParseDouble(parts[0]), NumberParser.ParseDouble(parts[1]), NumberParser.ParseDouble(parts[2]), NumberParser.ParseDouble(parts[3])));
					}
					catch (FormatException)
					{
					}
				}
			}
			else if (key == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				// Each string line of the metrics node is matched separately; non-string lines are
				// skipped.
				ContentNode3 metrics = (ContentNode3)entry.lgu();
				foreach (ObjectWriter line in metrics.rph())
				{
					if (line.lgt() != ObjectTypeEnum.String)
					{
						continue;
					}
					
					string text = (string)line.lgu();
					MatchCollection matches = metricsPattern.Matches(text);
					string code = string.Empty;
					string name = string.Empty;
					string box = string.Empty;
					GlyphBounds bounds = null;
					// When a line yields several matches, a later successful group overwrites the
					// earlier value; groups that never match leave an empty string.
					foreach (Match match in matches)
					{
						if (match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 7)].Success)
						{
							code = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 7)].Value;
						}
						if (match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 7)].Success)
						{
							name = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 7)].Value;
						}
						if (match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 7)].Success)
						{
							box = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 7)].Value.Trim();
						}
					}
					
					// The glyph box is optional; without a four-part box, bounds stays null and is
					// passed as null.
					if (box != string.Empty)
					{
						string[] parts = box.Split(new char[] { ' ', '\t' });
						if (parts.Length == 4)
						{
							try
							{
								bounds = new GlyphBounds(NumberParser.ParseDouble(parts[0]), NumberParser.ParseDouble(parts[1]), NumberParser.ParseDouble(parts[2]), NumberParser.ParseDouble(parts[3]));
							}
							catch (FormatException)
							{
							}
						}
					}
					
					// int.Parse of an empty code throws FormatException, so a line without a code
					// only logs a warning naming the glyph and adds no metrics.
					try
					{
						((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).__n0b918943df0962bc7a1824c0((CharComparer)new CharCode(name), (double)int.Parse(code), bounds);
					}
					catch (FormatException)
					{
						ParseWarnings.gma(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 7), name));
					}
				}
			}
			else if (key == LanvoDex.Actions.PdfNamedAction.b("", 7))
			{
				// Kerning lines use a single match each; lines that do not match are skipped
				// silently.
				ContentNode3 pairs = (ContentNode3)entry.lgu();
				foreach (ObjectWriter line in pairs.rph())
				{
					if (line.lgt() != ObjectTypeEnum.String)
					{
						continue;
					}
					
					string text = (string)line.lgu();
					Match match = kerningPattern.Match(text);
					if (!match.Success)
					{
						continue;
					}
					
					string first = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 7)].Value;
					string second = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 7)].Value;
					string amount = match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 7)].Value;
					try
					{
						((FontBuilder)program.__nf5ca38f748a1d6eaf726b8a4()).__n0b918943df0962bc7a1824c0((CharComparer)new CharCode(first), (CharComparer)new CharCode(second), NumberParser.ParseDouble(amount));
					}
					catch (FormatException)
					{
						// An unparsable amount logs a warning with both names and drops that pair
						// only.
						ParseWarnings.gma(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 7), first, second));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Each entry produced by the charstring reader goes through the same ApplyEntry logic as
	/// dictionary entries.
	/// </summary>
	private void ProcessCharStrings(object sender)
	{
		CharStringReader reader = (CharStringReader)sender;
		foreach (ObjectWriter entry in reader.mrt())
		{
			ApplyEntry(program, entry);
		}
	}
	
	/// <summary>
	/// Entries are applied first, and then the reader's lgm() value is stored on the holder.
	/// </summary>
	private void ProcessDictionary(object sender)
	{
		DictionaryReader reader = (DictionaryReader)sender;
		foreach (ObjectWriter entry in reader.lgo())
		{
			ApplyEntry(program, entry);
		}
		program.__n98a3ab7c340e8a033e7b37b6().ujx(reader.lgm());
	}
	
	/// <summary>
	/// Rebuilds the charstring table sized to the node's entry count, plus a name-to-index lookup.
	/// With duplicate names A, B, A, both A elements stay in the array but the lookup maps A to
	/// index 2.
	/// </summary>
	private void LoadCharStrings(FontProgramHolder holder, ContentNode3 node)
	{
		holder.__n98a3ab7c340e8a033e7b37b6().ukj().lhd = new ElementData[node.rph().Count];
		holder.__n98a3ab7c340e8a033e7b37b6().ukj().lhe = new Hashtable();
		for (int index = 0; index < node.rph().Count; index++)
		{
			ObjectWriter entry = node.rph().lgv(index);
			ElementData element = new ElementData();
			element.Name(entry.lgs());
			// Entries of any other kind keep their name but get no data.
			if (entry.lgt() == ObjectTypeEnum.PSProgramBytes)
			{
				element.Data((byte[])entry.lgu());
			}
			
			holder.__n98a3ab7c340e8a033e7b37b6().ukj().lhd[index] = element;
			holder.__n98a3ab7c340e8a033e7b37b6().ukj().lhe[element.Name()] = index;
		}
	}
	
	/// <summary>
	/// Replaces the FontInfo2 on each call and fills okf with one GlyphProgram per array item.
	/// Items that are not byte arrays become GlyphPrograms with no bytes set.
	/// </summary>
	private void LoadSubroutines(FontProgramHolder holder, PsArray array)
	{
		holder.__n98a3ab7c340e8a033e7b37b6().ujx().gjy(new FontInfo2());
		holder.__n98a3ab7c340e8a033e7b37b6().ujx().gjx().okf = new GlyphProgram[array.pmy().Count];
		for (int index = 0; index < array.pmy().Count; index++)
		{
			CharStringEntry entry = array.pmy().jxg(index);
			GlyphProgram glyphProgram = new GlyphProgram();
			if (entry.jxd() is byte[])
			{
				glyphProgram.mrv((byte[])entry.jxd());
			}
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gjx().okf[index] = glyphProgram;
		}
	}
	
	/// <summary>
	/// Applies one parsed entry to the holder. Dictionary entries are either loaded as charstrings
	/// or flattened recursively; other entries are matched by key, the first matching comparison
	/// wins, and unknown keys are ignored.
	/// </summary>
	private void ApplyEntry(FontProgramHolder holder, ObjectWriter entry)
	{
		if (entry.lgt() == ObjectTypeEnum.Dictionary)
		{
			string name = entry.lgs();
			if (name != null && name == LanvoDex.Actions.PdfNamedAction.b("", 2))
			{
				// Charstrings are loaded into the program field, not into the holder argument.
				LoadCharStrings(program, (ContentNode3)entry.lgu());
			}
			else
			{
				ApplyDictionary(holder, (ContentNode3)entry.lgu());
			}
			return;
		}
		
		string key = entry.lgs();
		if (key == null)
		{
			return;
		}
		
		if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujz().epj(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujz().epi(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujz().epl(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujz().epn(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujz().epk(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujz().epl(ReadNumber(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujz().epl(ReadBoolean(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujz().epn(ReadNumber(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujz().epi(ReadNumber(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			// String values must equal one specific name, and any other name throws
			// NotSupportedException. Array values are read item by item.
			if (entry.lgt() == ObjectTypeEnum.String)
			{
				string encodingName = ReadString(entry);
				if (encodingName == LanvoDex.Actions.PdfNamedAction.b("", 2))
				{
					((EncodingTable2)holder.__n6f4b6612125fb3a0daecd279()).hpx().xgw();
				}
				else
				{
					throw new NotSupportedException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 2), encodingName));
				}
			}
			else if (entry.lgt() == ObjectTypeEnum.Array)
			{
				PsArray items = (PsArray)entry.lgu();
				foreach (CharStringEntry item in items.pmy())
				{
					if (item.jxf() == ArrayItemTypeEnum.AutoFillInstruction)
					{
						// The pattern takes an optional leading number, then two numbers and the
						// rest of the line, separated by spaces or tabs.
						Regex fillPattern = new Regex(@"^(\d+)?[ \t]+(\d+)[ \t]+(\d+)[ \t]+(.*)");
						string text = Encoding.ASCII.GetString((byte[])item.jxd());
						Match match = fillPattern.Match(text);
						if (match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Success
							&& match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Success
							&& match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Success)
						{
							int start = int.Parse(match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Value);
							int step = int.Parse(match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Value);
							int limit = int.Parse(match.Groups[LanvoDex.Actions.PdfNamedAction.b("", 2)].Value);
							// The step must be positive or the loop would never end. Start 32,
							// step 2, limit 40 maps codes 32, 34, 36, 38 and 40 to the same name.
							if (step > 0)
							{
								// A long counter keeps code += step from wrapping past
								// int.MaxValue when the limit is near it.
								for (long code = start; code <= limit; code += step)
								{
									((EncodingTable2)holder.__n6f4b6612125fb3a0daecd279()).hpx().xgv((int)code, LanvoDex.Actions.PdfNamedAction.b("", 2));
								}
							}
						}
					}
					else if (item.jxf() == ArrayItemTypeEnum.EncodingItem)
					{
						((EncodingTable2)holder.__n6f4b6612125fb3a0daecd279()).hpx().xgv(item.jxe(), Encoding.ASCII.GetString((byte[])item.jxd()));
					}
				}
			}
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			// ReadInteger yields int.MinValue for entries that are not numbers, and that value is
			// stored as is.
			holder.__n98a3ab7c340e8a033e7b37b6().ukc(ReadInteger(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().uke(ReadInteger(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ukf().ywh(ReadNumbers(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ukg().jxl(ReadNumbers(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx(ReadInteger(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ukh().gkv(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx((double)ReadInteger(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gka(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gjx(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gkd(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			// Subroutines are loaded into the program field, replacing any previous FontInfo2.
			LoadSubroutines(program, ReadArray(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			// The raw value's ToString is used whatever its type.
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gkd(entry.lgu().ToString());
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gjy(ReadNumbers(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gkh(ReadNumbers(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gka(ReadNumbers(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gjx(ReadNumbers(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gjy(ReadNumber(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gkh(ReadInteger(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gjy(ReadInteger(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gjy(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gki(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gkh(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gko(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gka(ReadBoolean(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gkd(ReadInteger(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gki(ReadInteger(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gka(ReadInteger(entry));
			// After the integer is stored, the holder's current gko() value is copied into the
			// shared decode state used by the readers.
			decodeState.xgq(holder.__n98a3ab7c340e8a033e7b37b6().ujx().gko());
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gkl(ReadString(entry));
		}
		else if (key == LanvoDex.Actions.PdfNamedAction.b("", 2))
		{
			holder.__n98a3ab7c340e8a033e7b37b6().ujx().gka(ReadBoolean(entry));
		}
	}
	
	/// <summary>
	/// Only InlineArray entries are read. The text is trimmed, split on spaces and tabs, and empty
	/// parts are dropped, so "1  2" gives [1, 2].
	/// </summary>
	private double[] ReadNumbers(ObjectWriter entry)
	{
		try
		{
			if (entry.lgt() == ObjectTypeEnum.InlineArray)
			{
				string text = ((string)entry.lgu()).Trim();
				if (text.Length > 0)
				{
					string[] parts = text.Split(new char[] { ' ', '\t' });
					// Counting the non-empty parts first sizes the result exactly before the
					// second loop fills it.
					int count = 0;
					foreach (string part in parts)
					{
						if (part != string.Empty)
						{
							count++;
						}
					}
					double[] values = new double[count];
					int position = 0;
					foreach (string part in parts)
					{
						if (part != string.Empty)
						{
							values[position++] = NumberParser.ParseDouble(part);
						}
					}
					return values;
				}
			}
		}
		catch (FormatException)
		{
			// A part that fails to parse logs the whole text and falls through to the empty array.
			ParseWarnings.gma(string.Format("Could not convert the string '{0}' to double in current embedded type 1 font program.", (string)entry.lgu()));
		}
		// Non-inline entries, blank text and parse failures all return an empty array, never null.
		return new double[0];
	}
	
	/// <summary>
	/// Returns the empty string for any non-string entry, so callers never get null from here.
	/// </summary>
	private string ReadString(ObjectWriter entry)
	{
		if (entry.lgt() == ObjectTypeEnum.String)
		{
			return (string)entry.lgu();
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Accepts Number or Integer entries holding a boxed double or int. Doubles are truncated
	/// toward zero, so 2.7 becomes 2 and -2.7 becomes -2; anything else gives int.MinValue.
	/// </summary>
	private int ReadInteger(ObjectWriter entry)
	{
		if (entry.lgt() == ObjectTypeEnum.Number || entry.lgt() == ObjectTypeEnum.Integer)
		{
			if (entry.lgu() is double)
			{
				return (int)(double)entry.lgu();
			}
			if (entry.lgu() is int)
			{
				return (int)entry.lgu();
			}
		}
		return int.MinValue;
	}
	
	/// <summary>
	/// Unlike ReadInteger, a boxed int is not accepted here and yields double.MinValue.
	/// </summary>
	private double ReadNumber(ObjectWriter entry)
	{
		if (entry.lgt() == ObjectTypeEnum.Number && entry.lgu() is double)
		{
			return (double)entry.lgu();
		}
		return double.MinValue;
	}
	
	private double ReadDouble(ObjectWriter entry)
	{
		if (entry.lgt() == ObjectTypeEnum.Number && entry.lgu() is double)
		{
			return (double)entry.lgu();
		}
		
		if (entry.lgt() == ObjectTypeEnum.String && entry.lgu() is string)
		{
			// On failure TryParse overwrites value with 0, so an unparsable string returns 0
			// rather than double.MinValue.
			double value = double.MinValue;
			double.TryParse(
				NumberParser.NormalizeDecimalSeparator((string)entry.lgu()),
				NumberStyles.Float,
				CultureInfo.InvariantCulture,
				out value);
			return value;
		}
		
		return double.MinValue;
	}
	
	/// <summary>
	/// bool.Parse accepts "true" or "false" in any case with surrounding whitespace; every other
	/// string and every non-string entry gives false.
	/// </summary>
	private bool ReadBoolean(ObjectWriter entry)
	{
		if (entry.lgt() == ObjectTypeEnum.String && entry.lgu() is string)
		{
			try
			{
				return bool.Parse((string)entry.lgu());
			}
			catch (FormatException)
			{
				return false;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns null for non-array entries.
	/// </summary>
	private PsArray ReadArray(ObjectWriter entry)
	{
		if (entry.lgt() == ObjectTypeEnum.Array)
		{
			return (PsArray)entry.lgu();
		}
		return null;
	}
	
	/// <summary>
	/// Nested dictionaries are applied to the same holder, so their keys act exactly like top-level
	/// keys.
	/// </summary>
	private void ApplyDictionary(FontProgramHolder holder, ContentNode3 node)
	{
		foreach (ObjectWriter entry in node.rph())
		{
			ApplyEntry(holder, entry);
		}
	}
	#endregion
	
	/// <summary>
	/// Builds both regexes once for the type. IgnorePatternWhitespace makes unescaped whitespace in
	/// the patterns insignificant, and IgnoreCase applies to both.
	/// </summary>
	static Type1FontParser()
	{
		const int patternKey = 14;
		
		RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace;
		
		metricsPattern = new Regex
		(
			LanvoDex.Actions.PdfNamedAction.b("", patternKey),
			options
		);
		
		kerningPattern = new Regex
		(
			LanvoDex.Actions.PdfNamedAction.b("", patternKey),
			options
		);
	}
	
}

/*
 * Loads a Type 1 font from a set of files into a font object. It builds a full font when an
 * outline file is present and a metrics-only font when only metrics files are. Parse sorts the
 * files by extension, then LoadFont runs up to three stages over the shared FontContext:
 * Type1Parser over the outline bytes, CollectionWriter over the encrypted section those results
 * yield, and Type1FontSerializer over the metrics file. Each stage gets this loader as owner while
 * it runs, and Write routes it by type to code that copies entries into the font. The context
 * carries the binary flag and the current byte buffer between stages, so their order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

/// <summary>
/// Acts as the owner of each parsing stage. Through IByteWriter it receives the stage objects and
/// moves their parsed entries into the font being built.
/// </summary>
internal class Type1FontLoader : FontParserBase, IByteWriter
{
	/// <summary>
	/// Outline file in text form. Choosing it sets the context's binary flag to false.
	/// </summary>
	private FileEntry fontFile;

	/// <summary>
	/// Outline file in binary form. Choosing it sets the context's binary flag to true.
	/// </summary>
	private FileEntry binaryFontFile;

	private FileEntry metricsFile;

	/// <summary>
	/// Read in preference to metricsFile when both are present.
	/// </summary>
	private FileEntry printerMetricsFile;

	/// <summary>
	/// Result of Parse. It is a ReadOnlyFont when no outline file was supplied, and later stages
	/// write into it.
	/// </summary>
	private DocumentFont font;

	/// <summary>
	/// Shared with every parser stage. It holds the binary flag, the current input bytes and values
	/// pushed back by ApplyEntry.
	/// </summary>
	private FontContext context;

	/// <summary>
	/// Both patterns are built once in the static constructor and shared by all instances.
	/// </summary>
	private static Regex charMetricsPattern;

	private static Regex kernPairPattern;

	public Type1FontLoader()
	{
		this.context = new FontContext();
	}

	/// <summary>
	/// A FontException2 is rethrown unchanged so callers keep its type. Any other failure,
	/// including the NotSupportedException from an unknown encoding name, is wrapped in a
	/// ParserException with the original as inner exception.
	/// </summary>
	public ITextRun Parse(NamePair2 files)
	{
		try
		{
			this.SelectFiles(files);
			// An outline file takes precedence over metrics files. A metrics file supplied
			// alongside it is still read later by LoadFont.
			if (this.binaryFontFile != null || this.fontFile != null)
			{
				this.font = new DocumentFont(files);
			}
			else if (this.printerMetricsFile != null || this.metricsFile != null)
			{
				this.font = new ReadOnlyFont(files);
			}
			this.LoadFont();
			return this.font;
		}
		catch (FontException2)
		{
			throw;
		}
		catch (Exception innerException)
		{
			throw new ParserException(PdfNamedAction.b("OmAkcHx7HzAmaDQvJncg", 14), innerException);
		}
	}

	public ITextRun Load(NamePair2 files, BigEndianReader reader)
	{
		return null;
	}

	private void SelectFiles(NamePair2 files)
	{
		if (files == null)
		{
			throw new FontDataException(PdfNamedAction.b("", 10));
		}
		// A single file with no extension is taken as a text outline file, and no metrics file is
		// looked for.
		if (files.Items().Length == 1 && files.Items()[0].Extension() == null)
		{
			this.fontFile = files.Items()[0];
			this.context.Apply(false);
			return;
		}
		// The loop runs from the end down to index 0 and each match overwrites the earlier one, so
		// the lowest-indexed file of each kind wins. With a binary outline at index 0 and a text
		// outline at index 1, the text file is chosen first with Apply(false), then the binary one
		// sets Apply(true), so the binary file is used.
		for (int i = files.Items().Length - 1; i >= 0; i--)
		{
			// This check is a separate if, not part of the else-if chain below. A file matching it
			// is still compared against the other extensions.
			if (files.Items()[i].Extension() == SharedServices.Instance().FontFileExtension())
			{
				this.fontFile = files.Items()[i];
				this.context.Apply(false);
			}
			if (files.Items()[i].Extension() == SharedServices.Instance().BinaryFontFileExtension())
			{
				this.binaryFontFile = files.Items()[i];
				this.context.Apply(true);
			}
			else if (files.Items()[i].Extension() == SharedServices.Instance().MetricsFileExtension())
			{
				this.metricsFile = files.Items()[i];
			}
			else if (files.Items()[i].Extension() == SharedServices.Instance().PrinterMetricsFileExtension())
			{
				this.printerMetricsFile = files.Items()[i];
			}
		}
	}

	private void LoadFont()
	{
		// Metrics-only fonts skip outline parsing entirely and go straight to the metrics step.
		if (this.font != null && !(this.font is ReadOnlyFont))
		{
			// The binary flag set in SelectFiles decides which outline file is opened. It is
			// always the one chosen last in that loop.
			ContentSource2 source = this.context.IsBinary() ? this.binaryFontFile.Source() : this.fontFile.Source();
			Stream stream = source.OpenStream();
			try
			{
				// The stream is rewound because a source may hand back a stream that was already
				// read.
				stream.Position = 0L;
				byte[] data = new byte[stream.Length];
				stream.Read(data, 0, (int)stream.Length);
				// The whole file becomes the context buffer that Type1Parser reads from.
				this.context.Apply(data);
				Type1Parser parser = new Type1Parser(this.context);
				parser.SetOwner(this);
				// The owner is cleared in finally, so the parser is detached from this loader even
				// if parsing throws.
				try
				{
					parser.ParseContents();
				}
				finally
				{
					parser.SetOwner(null);
				}
				// ReadFontEntries, reached through Write during the first stage, stored the
				// parser's stream data as the font's encrypted data. That data is now the input
				// for the private-dictionary stage.
				this.context.Apply(this.font.FontData().EncryptedData());
				CollectionWriter writer = new CollectionWriter(this.context);
				writer.SetOwner(this);
				int position;
				try
				{
					writer.Locate(0, out position);
				}
				finally
				{
					writer.SetOwner(null);
				}
			}
			finally
			{
				// The stream is closed only when the source says it owns it. Otherwise its
				// lifetime is left to the source.
				if (source != null && source.OwnsStream())
				{
					stream.Close();
				}
			}
		}
		ContentSource2 metricsSource;
		// Printer metrics are preferred over plain metrics. At most one of them is parsed.
		if (this.printerMetricsFile != null)
		{
			metricsSource = this.printerMetricsFile.Source();
		}
		else if (this.metricsFile != null)
		{
			metricsSource = this.metricsFile.Source();
		}
		else
		{
			metricsSource = null;
		}
		if (metricsSource != null)
		{
			Stream metricsStream = metricsSource.OpenStream();
			try
			{
				metricsStream.Position = 0L;
				byte[] metricsData = new byte[metricsStream.Length];
				metricsStream.Read(metricsData, 0, (int)metricsStream.Length);
				// This replaces the outline bytes in the context, so it must come after both
				// outline stages have finished.
				this.context.Apply(metricsData);
				Type1FontSerializer serializer = new Type1FontSerializer(this.context);
				serializer.SetOwner(this);
				try
				{
					serializer.Parse();
				}
				finally
				{
					serializer.SetOwner(null);
				}
			}
			finally
			{
				if (metricsSource.OwnsStream())
				{
					metricsStream.Close();
				}
			}
		}
		// For a font with this particular name, the glyph encoding is pointed at the shared
		// dingbat map instead of the parsed mapping.
		if (this.font.Name() == PdfNamedAction.b("", 12))
		{
			((GlyphEncoding2)this.font.Glyph()).Source((GlyphEncoding)DingbatGlyphMap.GetInstance());
		}
	}

	/// <summary>
	/// Dispatches on the runtime type of the stage object. Objects of any other type are ignored.
	/// </summary>
	public void Write(object value)
	{
		if (value is Type1FontSerializer)
		{
			this.ReadMetrics(value);
			return;
		}
		if (value is CollectionWriter)
		{
			this.ReadPrivateEntries(value);
			return;
		}
		if (value is Type1Parser)
		{
			this.ReadFontEntries(value);
		}
	}

	/// <summary>
	/// Walks the serializer's top-level entries and maps each key to a case number. Keys without
	/// text or without a table entry are skipped.
	/// </summary>
	private void ReadMetrics(object value)
	{
		Type1FontSerializer serializer = (Type1FontSerializer)value;
		foreach (Type1Object entry in serializer.Resources().Context())
		{
			string key = entry.Text();
			if (key == null)
			{
				continue;
			}
			// The key table is built on first use and stored statically, so every loader
			// afterwards shares the same instance.
			if (SymbolTables.NameIndex11 == null)
			{
				Dictionary<string, int> index = new Dictionary<string, int>(19);
				index.Add(PdfNamedAction.b("", 15), 0);
				index.Add(PdfNamedAction.b("", 15), 1);
				index.Add(PdfNamedAction.b("", 15), 2);
				index.Add(PdfNamedAction.b("", 15), 3);
				index.Add(PdfNamedAction.b("", 15), 4);
				index.Add(PdfNamedAction.b("", 15), 5);
				index.Add(PdfNamedAction.b("", 15), 6);
				index.Add(PdfNamedAction.b("", 15), 7);
				index.Add(PdfNamedAction.b("", 15), 8);
				index.Add(PdfNamedAction.b("", 15), 9);
				index.Add(PdfNamedAction.b("", 15), 10);
				index.Add(PdfNamedAction.b("", 15), 11);
				index.Add(PdfNamedAction.b("", 15), 12);
				index.Add(PdfNamedAction.b("", 15), 13);
				index.Add(PdfNamedAction.b("", 15), 14);
				index.Add(PdfNamedAction.b("", 15), 15);
				index.Add(PdfNamedAction.b("", 15), 16);
				index.Add(PdfNamedAction.b("", 15), 17);
				index.Add(PdfNamedAction.b("", 15), 18);
				SymbolTables.NameIndex11 = index;
			}
			int kind;
			if (!SymbolTables.NameIndex11.TryGetValue(key, out kind))
			{
				continue;
			}
			switch (kind)
			{
			case 0:
				// Encoding keywords are honoured only for metrics-only fonts. For full fonts the
				// encoding comes from the outline file.
				if (this.font is ReadOnlyFont)
				{
					string text = (string)entry.Value();
					if (text == PdfNamedAction.b("", 15))
					{
						((GlyphEncoding2)this.font.Glyph()).Mapping().InitializeActions();
					}
					else if (text == PdfNamedAction.b("", 15))
					{
						((GlyphEncoding2)this.font.Glyph()).Mapping().Clear();
						// The encoding table is looked up by font name. If none is found, the
						// mapping stays empty after the Clear.
						NamedActionTable2 table = ParserSettings.Instance().EncodingTables().Find(this.font.Name());
						if (table != null)
						{
							foreach (int code in table.Keys)
							{
								((GlyphEncoding2)this.font.Glyph()).Mapping().PutEntry(code, table.GetEntry(code));
							}
						}
					}
				}
				break;
			case 1:
				((Caption2)this.font.Metrics()).SetCaption((string)entry.Value());
				break;
			case 2:
				((Caption2)this.font.Metrics()).SetName((string)entry.Value());
				break;
			case 3:
				((Caption2)this.font.Metrics()).SetDescription((string)entry.Value());
				break;
			case 4:
				((Caption2)this.font.Metrics()).SetWidth(this.ToDouble(entry));
				break;
			case 5:
				((Caption2)this.font.Metrics()).SetHeight(this.ToDouble(entry));
				break;
			case 6:
				((Caption2)this.font.Metrics()).SetLeft(this.ToDouble(entry));
				break;
			case 7:
				((Caption2)this.font.Metrics()).SetTop(this.ToDouble(entry));
				break;
			case 8:
				((Caption2)this.font.Metrics()).SetRight(this.ToDouble(entry));
				break;
			case 9:
				((Caption2)this.font.Metrics()).UnderlinePosition = this.ToDouble(entry);
				break;
			case 10:
				((Caption2)this.font.Metrics()).UnderlineThickness = this.ToDouble(entry);
				break;
			case 11:
				((Caption2)this.font.Metrics()).SetExtent(this.ToDouble(entry));
				break;
			case 12:
				((Caption2)this.font.Metrics()).SetWeight(this.ToDouble(entry));
				break;
			case 13:
				((Caption2)this.font.Metrics()).SetFixedPitch(this.ToBool(entry));
				break;
			case 14:
			{
				string[] parts = ((string)entry.Value()).Split(new char[] { ' ', '\t' });
				// The box is set only when splitting gives exactly four parts. A doubled space
				// such as "0 0  10 10" yields five parts and the box is silently left unset. A
				// part that fails to parse is also ignored.
				if (parts.Length == 4)
				{
					try
					{
						((Caption2)this.font.Metrics()).SetFontBox(new BoundingBox3(NumberParser.ParseNumber(parts[0]), NumberParser.ParseNumber(parts[1]), NumberParser.ParseNumber(parts[2]), NumberParser.ParseNumber(parts[3])));
					}
					catch (FormatException)
					{
					}
				}
				break;
			}
			case 15:
				foreach (Type1Object item in ((ContextHolder)entry.Value()).Context())
				{
					if (item.Kind() != ObjectTypeEnum.String)
					{
						continue;
					}
					// All matches on the line are scanned, and for each field the last match in
					// which its group succeeded supplies the value. Fields never found stay empty.
					MatchCollection matches = charMetricsPattern.Matches((string)item.Value());
					string width = string.Empty;
					string name = string.Empty;
					string bounds = string.Empty;
					BoundingBox3 box = null;
					foreach (Match match in matches)
					{
						if (match.Groups[PdfNamedAction.b("", 15)].Success)
						{
							width = match.Groups[PdfNamedAction.b("", 15)].Value;
						}
						if (match.Groups[PdfNamedAction.b("", 15)].Success)
						{
							name = match.Groups[PdfNamedAction.b("", 15)].Value;
						}
						if (match.Groups[PdfNamedAction.b("", 15)].Success)
						{
							bounds = match.Groups[PdfNamedAction.b("", 15)].Value.Trim();
						}
					}
					// The glyph box is optional. A missing or malformed bounds field leaves box
					// null, and the metric is still added.
					if (bounds != string.Empty)
					{
						string[] corners = bounds.Split(new char[] { ' ', '\t' });
						if (corners.Length == 4)
						{
							try
							{
								box = new BoundingBox3(NumberParser.ParseNumber(corners[0]), NumberParser.ParseNumber(corners[1]), NumberParser.ParseNumber(corners[2]), NumberParser.ParseNumber(corners[3]));
							}
							catch (FormatException)
							{
							}
						}
					}
					// An empty or non-integer width makes int.Parse throw FormatException. The
					// glyph is then logged and left out rather than aborting the metrics read.
					try
					{
						((Caption2)this.font.Metrics()).AddCharMetric(new NameValue(name), int.Parse(width), box);
					}
					catch (FormatException)
					{
						DebugLog.WriteMessage(string.Format(PdfNamedAction.b("", 15), name));
					}
				}
				break;
			case 17:
				foreach (Type1Object item in ((ContextHolder)entry.Value()).Context())
				{
					if (item.Kind() != ObjectTypeEnum.String)
					{
						continue;
					}
					// Lines that do not match the kern-pair pattern are skipped. An amount that
					// fails to parse is logged and its pair is dropped.
					Match match = kernPairPattern.Match((string)item.Value());
					if (!match.Success)
					{
						continue;
					}
					string first = match.Groups[PdfNamedAction.b("", 15)].Value;
					string second = match.Groups[PdfNamedAction.b("", 15)].Value;
					string amount = match.Groups[PdfNamedAction.b("", 15)].Value;
					try
					{
						((Caption2)this.font.Metrics()).AddKernPair(new NameValue(first), new NameValue(second), NumberParser.ParseNumber(amount));
					}
					catch (FormatException)
					{
						DebugLog.WriteMessage(string.Format(PdfNamedAction.b("", 15), first, second));
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// The private-dictionary entries go through the same ApplyEntry table as the public font
	/// entries.
	/// </summary>
	private void ReadPrivateEntries(object value)
	{
		CollectionWriter writer = (CollectionWriter)value;
		foreach (Type1Object entry in writer.GetState())
		{
			this.ApplyEntry(this.font, entry);
		}
	}

	private void ReadFontEntries(object value)
	{
		Type1Parser parser = (Type1Parser)value;
		foreach (Type1Object entry in parser.ObjectList())
		{
			this.ApplyEntry(this.font, entry);
		}
		// This stores the section that LoadFont later places in the context for CollectionWriter.
		// It therefore has to run during the parser stage.
		this.font.FontData().SetEncryptedData(parser.StreamData());
	}

	/// <summary>
	/// Builds two structures: an array of entries in source order and a name-to-position index. If
	/// a name appears twice, the index points to the later entry. Items that are not program bytes
	/// keep null Data.
	/// </summary>
	private void ApplyCharStrings(DocumentFont target, ContextHolder holder)
	{
		target.FontData().CharStrings().Entries = new BinaryEntry[holder.Context().Count];
		target.FontData().CharStrings().Index = new Hashtable();
		for (int i = 0; i < holder.Context().Count; i++)
		{
			Type1Object item = holder.Context().ItemAt(i);
			BinaryEntry entry = new BinaryEntry();
			entry.Name = item.Text();
			if (item.Kind() == ObjectTypeEnum.PSProgramBytes)
			{
				entry.Data = (byte[])item.Value();
			}
			target.FontData().CharStrings().Entries[i] = entry;
			target.FontData().CharStrings().Index[entry.Name] = i;
		}
	}

	private void ApplySubroutines(DocumentFont target, ConfigHolder array)
	{
		// A fresh list replaces any earlier one, so a repeated subroutine array discards the
		// previous entries.
		target.FontData().Private().SetValue(new ResourceList2());
		target.FontData().Private().Values().Entries = new DataBlock[array.ReadConfig().Count];
		for (int i = 0; i < array.ReadConfig().Count; i++)
		{
			TypedItem item = array.ReadConfig().ItemAt(i);
			DataBlock block = new DataBlock();
			// Entries that are not byte arrays become empty blocks, which keeps positions aligned
			// with subroutine numbers.
			if (item.Value != null && item.Value is byte[])
			{
				block.SetData((byte[])item.Value);
			}
			target.FontData().Private().Values().Entries[i] = block;
		}
	}

	private void ApplyEntry(DocumentFont target, Type1Object entry)
	{
		// A nested dictionary is either the one with the special char-strings name or is flattened
		// into the same target by recursing through ApplyDictionary.
		if (entry.Kind() == ObjectTypeEnum.Dictionary)
		{
			string name = entry.Text();
			if (name != null && name == PdfNamedAction.b("", 1))
			{
				this.ApplyCharStrings(this.font, (ContextHolder)entry.Value());
				return;
			}
			this.ApplyDictionary(target, (ContextHolder)entry.Value());
			return;
		}
		string key = entry.Text();
		if (key == null)
		{
			return;
		}
		// Built once and shared like the metrics table. Keys it does not list are ignored.
		if (SymbolTables.FontKeyIndex == null)
		{
			Dictionary<string, int> index = new Dictionary<string, int>(40);
			index.Add(PdfNamedAction.b("", 1), 0);
			index.Add(PdfNamedAction.b("", 1), 1);
			index.Add(PdfNamedAction.b("", 1), 2);
			index.Add(PdfNamedAction.b("", 1), 3);
			index.Add(PdfNamedAction.b("", 1), 4);
			index.Add(PdfNamedAction.b("", 1), 5);
			index.Add(PdfNamedAction.b("", 1), 6);
			index.Add(PdfNamedAction.b("", 1), 7);
			index.Add(PdfNamedAction.b("", 1), 8);
			index.Add(PdfNamedAction.b("", 1), 9);
			index.Add(PdfNamedAction.b("", 1), 10);
			index.Add(PdfNamedAction.b("", 1), 11);
			index.Add(PdfNamedAction.b("", 1), 12);
			index.Add(PdfNamedAction.b("", 1), 13);
			index.Add(PdfNamedAction.b("", 1), 14);
			index.Add(PdfNamedAction.b("", 1), 15);
			index.Add(PdfNamedAction.b("", 1), 16);
			index.Add(PdfNamedAction.b("", 1), 17);
			index.Add(PdfNamedAction.b("", 1), 18);
			index.Add(PdfNamedAction.b("", 1), 19);
			index.Add(PdfNamedAction.b("", 1), 20);
			index.Add(PdfNamedAction.b("", 1), 21);
			index.Add(PdfNamedAction.b("", 1), 22);
			index.Add(PdfNamedAction.b("", 1), 23);
			index.Add(PdfNamedAction.b("", 1), 24);
			index.Add(PdfNamedAction.b("", 1), 25);
			index.Add(PdfNamedAction.b("", 1), 26);
			index.Add(PdfNamedAction.b("", 1), 27);
			index.Add(PdfNamedAction.b("", 1), 28);
			index.Add(PdfNamedAction.b("", 1), 29);
			index.Add(PdfNamedAction.b("", 1), 30);
			index.Add(PdfNamedAction.b("", 1), 31);
			index.Add(PdfNamedAction.b("", 1), 32);
			index.Add(PdfNamedAction.b("", 1), 33);
			index.Add(PdfNamedAction.b("", 1), 34);
			index.Add(PdfNamedAction.b("", 1), 35);
			index.Add(PdfNamedAction.b("", 1), 36);
			index.Add(PdfNamedAction.b("", 1), 37);
			index.Add(PdfNamedAction.b("", 1), 38);
			index.Add(PdfNamedAction.b("", 1), 39);
			SymbolTables.FontKeyIndex = index;
		}
		int kind;
		if (!SymbolTables.FontKeyIndex.TryGetValue(key, out kind))
		{
			return;
		}
		switch (kind)
		{
		case 0:
			target.FontData().Info().SetNotice(this.ToText(entry));
			return;
		case 1:
			target.FontData().Info().SetVersion(this.ToText(entry));
			return;
		case 2:
			target.FontData().Info().SetStyle(this.ToText(entry));
			return;
		case 3:
			target.FontData().Info().SetMetric(this.ToText(entry));
			return;
		case 4:
			target.FontData().Info().SetFamily(this.ToText(entry));
			return;
		case 5:
			target.FontData().Info().SetStyle(this.ToNumber(entry));
			return;
		case 6:
			target.FontData().Info().SetStyle(this.ToBool(entry));
			return;
		case 7:
			target.FontData().Info().SetMetric(this.ToNumber(entry));
			return;
		case 8:
			target.FontData().Info().SetVersion(this.ToNumber(entry));
			return;
		case 9:
			target.FontData().SetValue(this.ToText(entry));
			return;
		case 10:
		{
			// A named encoding is accepted only if it equals one specific name, which installs the
			// default mapping. Any other name throws NotSupportedException.
			if (entry.Kind() == ObjectTypeEnum.String)
			{
				string encodingName = this.ToText(entry);
				if (encodingName != PdfNamedAction.b("", 1))
				{
					throw new NotSupportedException(string.Format(PdfNamedAction.b("", 1), encodingName));
				}
				((GlyphEncoding2)target.Glyph()).Mapping().InitializeActions();
				return;
			}
			if (entry.Kind() != ObjectTypeEnum.Array)
			{
				return;
			}
			foreach (TypedItem item in ((ConfigHolder)entry.Value()).ReadConfig())
			{
				// Each auto-fill instruction gives a first, step and last value that fill a run of
				// codes with one glyph name. A step of zero or less is skipped because the loop
				// would never end. The range is clamped to 0..255, so first -5, step 2, last 300
				// fills codes 0, 2, …, 254.
				if (item.Kind == ArrayItemTypeEnum.AutoFillInstruction)
				{
					Regex pattern = new Regex(PdfNamedAction.b("", 1));
					Match match = pattern.Match(Encoding.ASCII.GetString((byte[])item.Value));
					if (!match.Groups[PdfNamedAction.b("", 1)].Success || !match.Groups[PdfNamedAction.b("", 1)].Success || !match.Groups[PdfNamedAction.b("", 1)].Success)
					{
						continue;
					}
					int first = int.Parse(match.Groups[PdfNamedAction.b("", 1)].Value);
					int step = int.Parse(match.Groups[PdfNamedAction.b("", 1)].Value);
					int last = int.Parse(match.Groups[PdfNamedAction.b("", 1)].Value);
					if (step <= 0)
					{
						continue;
					}
					if (first < 0)
					{
						first = 0;
					}
					if (last > 255)
					{
						last = 255;
					}
					for (int code = first; code <= last; code += step)
					{
						((GlyphEncoding2)target.Glyph()).Mapping().PutEntry(code, PdfNamedAction.b("", 1));
					}
				}
				else if (item.Kind == ArrayItemTypeEnum.EncodingItem)
				{
					((GlyphEncoding2)target.Glyph()).Mapping().PutEntry(item.Index, Encoding.ASCII.GetString((byte[])item.Value));
				}
			}
			return;
		}
		case 11:
			target.FontData().SetFontType(this.ToInt(entry));
			return;
		case 12:
			target.FontData().SetUniqueId(this.ToInt(entry));
			return;
		case 13:
			target.FontData().Matrix().SetValues(this.ToArray(entry));
			return;
		case 14:
			target.FontData().BoundingBox().SetValues(this.ToArray(entry));
			return;
		case 15:
			target.FontData().SetValue(this.ToInt(entry));
			return;
		case 16:
			target.FontData().Encoding().SetName(this.ToText(entry));
			return;
		case 17:
			target.FontData().SetValue((double)this.ToInt(entry));
			return;
		case 18:
			target.FontData().Private().SetOption(this.ToText(entry));
			return;
		case 19:
			target.FontData().Private().Values(this.ToText(entry));
			return;
		case 20:
			target.FontData().Private().SetStem(this.ToText(entry));
			return;
		case 21:
			this.ApplySubroutines(this.font, this.AsArray(entry));
			return;
		case 22:
			target.FontData().Private().SetStem(entry.Value().ToString());
			return;
		case 23:
			target.FontData().Private().SetValue(this.ToArray(entry));
			return;
		case 24:
			target.FontData().Private().SetSnap(this.ToArray(entry));
			return;
		case 25:
			target.FontData().Private().SetOption(this.ToArray(entry));
			return;
		case 26:
			target.FontData().Private().Values(this.ToArray(entry));
			return;
		case 27:
			target.FontData().Private().SetValue(this.ToNumber(entry));
			return;
		case 28:
			target.FontData().Private().SetSnap(this.ToInt(entry));
			return;
		case 29:
			target.FontData().Private().SetValue(this.ToInt(entry));
			return;
		case 30:
			target.FontData().Private().SetValue(this.ToText(entry));
			return;
		case 31:
			target.FontData().Private().SetFuzz(this.ToText(entry));
			return;
		case 32:
			target.FontData().Private().SetSnap(this.ToText(entry));
			return;
		case 33:
			target.FontData().Private().Password(this.ToText(entry));
			return;
		case 34:
			target.FontData().Private().SetOption(this.ToBool(entry));
			return;
		case 35:
			target.FontData().Private().SetStem(this.ToInt(entry));
			return;
		case 36:
			target.FontData().Private().SetFuzz(this.ToInt(entry));
			return;
		// After the option is stored, the private value is read back and pushed into the shared
		// context, so later work that uses the context sees it.
		case 37:
			target.FontData().Private().SetOption(this.ToInt(entry));
			this.context.Apply(target.FontData().Private().Password());
			return;
		case 38:
			target.FontData().Private().SetGroup(this.ToText(entry));
			return;
		case 39:
			target.FontData().Private().SetOption(this.ToBool(entry));
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Only inline arrays are converted. Any other kind, empty text or a parse failure gives an
	/// empty array, and a parse failure is also logged.
	/// </summary>
	private double[] ToArray(Type1Object value)
	{
		try
		{
			if (value.Kind() == ObjectTypeEnum.InlineArray)
			{
				string text = (string)value.Value();
				if (text.Length > 0)
				{
					string[] parts = text.Trim().Split(new char[] { ' ', '\t' });
					// Non-empty tokens are counted first so the result fits exactly. For "1  2",
					// splitting gives "1", "" and "2", and the result is {1, 2}.
					int count = 0;
					foreach (string part in parts)
					{
						if (part != string.Empty)
						{
							count++;
						}
					}
					double[] result = new double[count];
					int index = 0;
					foreach (string part in parts)
					{
						if (part != string.Empty)
						{
							result[index++] = NumberParser.ParseNumber(part);
						}
					}
					return result;
				}
			}
		}
		catch (FormatException)
		{
			DebugLog.WriteMessage(string.Format(PdfNamedAction.b("", 7), (string)value.Value()));
		}
		return new double[0];
	}

	/// <summary>
	/// Returns an empty string, not null, for entries that are not strings.
	/// </summary>
	private string ToText(Type1Object value)
	{
		if (value.Kind() == ObjectTypeEnum.String)
		{
			return (string)value.Value();
		}
		return string.Empty;
	}

	/// <summary>
	/// A double is truncated toward zero, so 3.9 becomes 3 and -3.9 becomes -3. int.MinValue marks
	/// an entry that is not numeric.
	/// </summary>
	private int ToInt(Type1Object value)
	{
		if (value.Kind() == ObjectTypeEnum.Number || value.Kind() == ObjectTypeEnum.Integer)
		{
			if (value.Value() is double)
			{
				return (int)(double)value.Value();
			}
			if (value.Value() is int)
			{
				return (int)value.Value();
			}
		}
		return int.MinValue;
	}

	private double ToNumber(Type1Object value)
	{
		if (value.Kind() == ObjectTypeEnum.Number && value.Value() is double)
		{
			return (double)value.Value();
		}
		return double.MinValue;
	}

	private double ToDouble(Type1Object value)
	{
		if (value.Kind() == ObjectTypeEnum.Number && value.Value() is double)
		{
			return (double)value.Value();
		}
		if (value.Kind() == ObjectTypeEnum.String && value.Value() is string)
		{
			// double.TryParse writes 0 to result when it fails. An unparsable string therefore
			// returns 0, while a non-number, non-string entry returns double.MinValue.
			double result = double.MinValue;
			double.TryParse(NumberParser.NormalizeDecimal((string)value.Value()), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			return result;
		}
		return double.MinValue;
	}

	private bool ToBool(Type1Object value)
	{
		if (value.Kind() != ObjectTypeEnum.String || !(value.Value() is string))
		{
			return false;
		}
		try
		{
			// bool.Parse accepts "true" or "false" in any case with surrounding whitespace. Every
			// other string gives false.
			return bool.Parse((string)value.Value());
		}
		catch (FormatException)
		{
			return false;
		}
	}

	/// <summary>
	/// Returns null for anything that is not an array entry.
	/// </summary>
	private ConfigHolder AsArray(Type1Object value)
	{
		if (value.Kind() == ObjectTypeEnum.Array)
		{
			return (ConfigHolder)value.Value();
		}
		return null;
	}

	/// <summary>
	/// Entries of a nested dictionary are applied to the same target as top-level ones, so nesting
	/// does not change where values land.
	/// </summary>
	private void ApplyDictionary(DocumentFont target, ContextHolder holder)
	{
		foreach (Type1Object entry in holder.Context())
		{
			this.ApplyEntry(target, entry);
		}
	}

	/// <summary>
	/// The patterns are compiled, case-insensitive and ignore pattern whitespace. They are built
	/// once per process before first use.
	/// </summary>
	static Type1FontLoader()
	{
		Type1FontLoader.charMetricsPattern = new Regex(PdfNamedAction.b("EQQULh0WSQ0PWEA=", 7), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
		Type1FontLoader.kernPairPattern = new Regex(PdfNamedAction.b("AAksEzIKTR4JXEMeFUsNCQ==", 7), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
	}
}

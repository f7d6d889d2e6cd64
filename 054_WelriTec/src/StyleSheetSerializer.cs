/*
 * Reads and writes a binary style sheet. The sheet is a length-prefixed header holding counts,
 * default font indices and latent-style flag words, followed by one length-prefixed record per
 * style. ReadStyleSheet seeks to the sheet, parses the header and reads each record through
 * ReadStyle. It then resolves base, next and linked references through the name-to-index map it
 * fills, and applies latent-style settings. WriteStyleSheet mirrors this: it writes size
 * placeholders and patches them once the bytes that follow are known. Every helper uses the reader
 * or writer stored by the entry point, and the format codecs share stateHolder and formatState
 * across all styles.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class StyleSheetSerializer
{
	/// <summary>
	/// Byte count of the five ushorts that ReadStyleBase consumes.
	/// </summary>
	private const int StdBaseLegacySize = 10;
	/// <summary>
	/// Byte count of the legacy part plus ReadStyleExtra's ushort, int32 and ushort (10 + 8).
	/// WriteHeader writes it as the base size, and WriteStyleBase emits exactly that many bytes.
	/// </summary>
	private const int StdBaseSize = 18;
	/// <summary>
	/// Maps each style name read so far to its index. The map is filled by ReadStyle and searched
	/// by value in ResolveStyleReferences to turn stored indices back into names.
	/// </summary>
	private Dictionary<string, int> styleIds;
	private readonly ConversionContext context;
	private readonly StyleCollection styles;
	/// <summary>
	/// Set by ReadStyleSheet before any helper reads. All read helpers advance this one stream, so
	/// their call order defines the layout.
	/// </summary>
	private BinaryReader reader;
	/// <summary>
	/// Set by WriteStyleSheet. WriteStyle and its helpers seek backwards on this stream to patch
	/// lengths, so it must be seekable.
	/// </summary>
	private BinaryWriter writer;
	/// <summary>
	/// One holder is reused for every paragraph property read and write of this instance.
	/// </summary>
	private readonly StateHolder stateHolder;
	private readonly FormatState formatState;
	internal static bool isInitialized;

	internal StyleSheetSerializer(ConversionContext context, StringTable stringTable, StyleCollection styles)
	{
		// A fresh state pair per serializer means state from one document's styles does not carry
		// into another serializer.
		this.stateHolder = new StateHolder();
		this.formatState = new FormatState();
		this.context = context;
		this.styles = styles;
		this.paragraphPropWriter = new ParagraphBuilder2(null, stringTable);
		this.charPropWriter = new CharacterPropertyCodec(this.context, stringTable);
		this.styleWriter = new TableRowSprmWriter(null, stringTable, (RowReaderContext)268);
	}

	/// <summary>
	/// When the sheet length read from docContext is zero, nothing is read and only the styleIds
	/// reference is kept.
	/// </summary>
	internal void ReadStyleSheet(BinaryReader reader, DocumentContext4 docContext, Dictionary<string, int> styleIds)
	{
		this.styleIds = styleIds;
		if (docContext.rbp.occ.afdg == 0)
		{
			return;
		}
		this.reader = reader;
		// The sheet starts at afdf, and afdg (checked above) is its length; ReadStyles uses the
		// sum as the end bound.
		reader.BaseStream.Position = (long)docContext.rbp.occ.afdf;
		int headerSize = (int)reader.ReadUInt16();
		// headerSize counts bytes from here, after the size field itself, which matches how
		// WriteStyleSheet computes it.
		long headerStart = reader.BaseStream.Position;
		int styleCount = (int)reader.ReadUInt16();
		int baseSize = (int)reader.ReadUInt16();
		reader.ReadUInt16();
		int maxStiWhenSaved = (int)reader.ReadUInt16();
		int maxFixedIndex = (int)reader.ReadUInt16();
		// Only a header whose fifth field is 15 is accepted; WriteHeader writes 15 in the same
		// slot. Any other value leaves the document's styles unread.
		if (maxFixedIndex != 15)
		{
			return;
		}
		int fontCount = (int)reader.ReadUInt16();
		long fontStart = reader.BaseStream.Position;
		Document document = this.styles.Document;
		CharacterFormat defaultFormat = this.styles.Document.DefCharFormat;
		if (this.styles.Document.DefCharFormat == null)
		{
			defaultFormat = new CharacterFormat(this.styles.Document);
		}
		document.DefCharFormat = defaultFormat;
		defaultFormat = this.styles.Document.DefCharFormat;
		// Fonts are read only into a format that still reports IsDefault. With fontCount 7 as
		// WriteHeader writes it, three ids are read here, the fourth below, and the loop skips the
		// remaining three.
		if (fontCount >= 3 && defaultFormat.IsDefault)
		{
			defaultFormat.FontNameAscii = this.context.adsk((int)reader.ReadInt16());
			defaultFormat.FontNameFarEast = this.context.adsk((int)reader.ReadInt16());
			defaultFormat.FontNameNonFarEast = this.context.adsk((int)reader.ReadInt16());
		}
		long headerEnd = headerStart + (long)headerSize;
		// The fourth font id is read only if the header still has room, so a shorter header is not
		// overrun.
		if (reader.BaseStream.Position < headerEnd && fontCount > 3)
		{
			defaultFormat.FontNameBidi = this.context.adsk((int)reader.ReadInt16());
		}
		// Skips unread font ids so the stream ends exactly fontCount * 2 bytes past fontStart. For
		// example, with 7 ids and 4 read, 6 more bytes are skipped.
		while (reader.BaseStream.Position - fontStart < (long)fontCount * 2L)
		{
			reader.ReadInt16();
		}
		// When the font block fills the header there are no latent-style words, so defaults are
		// loaded instead.
		if (reader.BaseStream.Position >= headerEnd)
		{
			this.styles.LatentStyles.LoadDefaults();
		}
		else
		{
			if (maxStiWhenSaved <= 156)
			{
				this.styles.LatentStyles.ResetDefaults();
			}
			this.ReadLatentStyles(maxStiWhenSaved);
		}
		// Jumps to the header end whatever the latent-style reader consumed, so style records are
		// always read from the declared boundary.
		reader.BaseStream.Position = headerEnd;
		this.ReadStyles(docContext, styleCount, baseSize);
		this.jrw(this.styles.Document);
		// References are resolved only after all records are read, because a base, next or linked
		// style may appear later in the sheet.
		this.ResolveStyleReferences();
		if (maxStiWhenSaved <= 156)
		{
			this.ApplyLatentStyles();
		}
	}

	/// <summary>
	/// For each style, turns stored base, next and linked indices into names by scanning styleIds
	/// for the first entry whose value equals the index. An index of 4095 skips the lookup.
	/// </summary>
	private void ResolveStyleReferences()
	{
		foreach (Style style in this.styles)
		{
			// A style whose name equals this fixed constant gets no reference resolution.
			if (style.Name == "-$'9la&Mo")
			{
				continue;
			}
			string baseName = string.Empty;
			if (style.BasedOnIstd == 4095)
			{
				if (style is ParagraphStyle)
				{
					style.ixc();
				}
			}
			else
			{
				baseName = string.Empty;
				foreach (KeyValuePair<string, int> pair in this.styleIds)
				{
					if (pair.Value == style.BasedOnIstd)
					{
						baseName = pair.Key;
						break;
					}
				}
				if (!string.IsNullOrEmpty(baseName))
				{
					IStyle baseStyle = this.styles.FindByName(baseName);
					// A base is applied only when it is a different object of the same StyleType,
					// so a style never becomes its own base and never inherits across types.
					if (!object.ReferenceEquals(style, baseStyle) && style != null && baseStyle != null && baseStyle.StyleType == style.StyleType)
					{
						style.ApplyBaseStyle(baseStyle.Name);
					}
				}
			}
			if (style.NextIstd != 4095)
			{
				foreach (KeyValuePair<string, int> pair in this.styleIds)
				{
					if (pair.Value == style.NextIstd)
					{
						style.NextStyle = pair.Key;
						break;
					}
				}
			}
			if (style.LinkedIstd != 4095)
			{
				foreach (KeyValuePair<string, int> pair in this.styleIds)
				{
					if (pair.Value == style.LinkedIstd)
					{
						style.LinkStyle = pair.Key;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies latent-style settings onto real styles that have a matching entry, skipping
	/// identifier 65. It runs only when the saved maximum is 156 or less.
	/// </summary>
	private void ApplyLatentStyles()
	{
		InputBindings latentStyles = this.styles.LatentStyles;
		foreach (Style style in this.styles)
		{
			if (style.StyleIdentifier == (BuiltInStyleId)65)
			{
				continue;
			}
			LatentStyleEntry entry = latentStyles.Entries().twu(style.StyleIdentifier);
			if (entry == null)
			{
				continue;
			}
			style.Locked = entry.cqm();
			style.QuickFormat = entry.cqn();
			style.UIPriority = entry.cqp();
			// When cqq is set, both hidden flags are cleared on the style and the entry is updated
			// through cql and cqo.
			if (entry.cqq())
			{
				style.IsSemiHidden = false;
				style.UnhideWhenUsed = false;
				entry.cql(false);
				entry.cqo(false);
			}
		}
	}

	/// <summary>
	/// Reads count int32 flag words, one per built-in identifier in index order, after skipping the
	/// one ushort that WriteLatentStyles writes first.
	/// </summary>
	private void ReadLatentStyles(int count)
	{
		this.reader.ReadUInt16();
		InputBindings latentStyles = this.styles.LatentStyles;
		for (int i = 0; i < count; i++)
		{
			int flags = this.reader.ReadInt32();
			bool locked = (flags & 1) != 0;
			bool semiHidden = (flags & 2) != 0;
			bool unhideWhenUsed = (flags & 4) != 0;
			bool quickFormat = (flags & 8) != 0;
			// Bits 4 to 15 hold the priority. For example, flags 1203 (0x4B3) gives locked and
			// semiHidden from the low bits 3, and priority 1203 >> 4 = 75.
			int priority = flags >> 4 & 4095;
			LatentStyleEntry entry = new LatentStyleEntry((BuiltInStyleId)i, locked, quickFormat, semiHidden, priority, unhideWhenUsed);
			// Only entries that latentStyles.Matches rejects are passed to twu.
			if (!latentStyles.Matches(entry))
			{
				latentStyles.Entries().twu(entry);
			}
		}
	}

	/// <summary>
	/// Reads two int32-length-prefixed blocks, character properties into DefCharFormat and then
	/// paragraph properties. This is the same layout that WriteDocumentDefaults produces.
	/// </summary>
	private void ReadDocumentDefaults()
	{
		int count = this.reader.ReadInt32();
		byte[] bytes = this.ReadAvailableBytes(count);
		this.charPropWriter.Initialize(bytes, this.styles.Document.DefCharFormat, this.formatState, this.styleIds);
		int count2 = this.reader.ReadInt32();
		byte[] bytes2 = this.ReadAvailableBytes(count2);
		ParagraphFormat paragraphFormat = new ParagraphFormat(this.styles.Document);
		this.paragraphPropWriter.kvm(bytes2, paragraphFormat, this.stateHolder);
	}

	/// <summary>
	/// Clamps a requested length to the bytes left in the stream. For example, count 100 with 40
	/// bytes remaining reads 40, and a position past the end reads 0.
	/// </summary>
	private byte[] ReadAvailableBytes(int count)
	{
		long remaining = this.reader.BaseStream.Length - this.reader.BaseStream.Position;
		if (count > remaining)
		{
			count = (int)Math.Max(0L, remaining);
		}
		return this.reader.ReadBytes(count);
	}

	/// <summary>
	/// Reads records in index order until count is reached, the sheet end is passed, or ReadStyle
	/// reports an unreadable record. Any of these leaves the remaining styles unread.
	/// </summary>
	private void ReadStyles(DocumentContext4 docContext, int count, int baseSize)
	{
		bool namesFlag = docContext.qzz != 0;
		int end = docContext.rbp.occ.afdf + docContext.rbp.occ.afdg;
		int i = 0;
		while (i < count)
		{
			if (this.reader.BaseStream.Position >= (long)end)
			{
				return;
			}
			// The loop index becomes the style's index, so empty records still consume an index.
			if (!this.ReadStyle(i, baseSize, namesFlag))
			{
				return;
			}
			i++;
		}
	}

	/// <summary>
	/// Writes the size placeholder, the header and the latent-style words, then patches the size
	/// with the header length, excluding the size field itself. The return value is the total
	/// number of bytes from the size field to the end.
	/// </summary>
	internal int WriteStyleSheet(BinaryWriter writer)
	{
		this.writer = writer;
		int count = this.styles.cjs();
		int sizePosition = (int)this.writer.BaseStream.Position;
		this.writer.Write((ushort)0);
		int headerStart = (int)this.writer.BaseStream.Position;
		// 267 is passed both as the saved maximum and as the number of latent-style words, so the
		// reader's loop count matches what is written.
		this.WriteHeader(count, 267);
		this.WriteLatentStyles(267);
		int headerEnd = (int)this.writer.BaseStream.Position;
		int headerSize = headerEnd - headerStart;
		this.writer.BaseStream.Position = (long)sizePosition;
		this.writer.Write((ushort)headerSize);
		// Returns to the end after patching so the style records are appended after the header.
		this.writer.BaseStream.Position = (long)headerEnd;
		this.jrz(count);
		return (int)this.writer.BaseStream.Position - sizePosition;
	}

	/// <summary>
	/// Field order mirrors ReadStyleSheet: count, base size, a constant 1, the maximum identifier,
	/// 15, then font count 7 followed by seven ushorts.
	/// </summary>
	private void WriteHeader(int count, int maxSti)
	{
		this.writer.Write((ushort)count);
		this.writer.Write((ushort)StdBaseSize);
		this.writer.Write((ushort)1);
		this.writer.Write((ushort)maxSti);
		this.writer.Write((ushort)15);
		this.writer.Write((ushort)7);
		CharacterFormat characterFormat = this.styles.Document.DefCharFormat;
		// Without a document default, a style found by a fixed name supplies the fonts, or a new
		// empty format does.
		if (characterFormat == null)
		{
			Style fallbackStyle = this.styles.FindByName("v*1 < */ucv");
			if (fallbackStyle != null)
			{
				characterFormat = fallbackStyle.CharacterFormat;
			}
			else
			{
				characterFormat = new CharacterFormat(this.styles.Document);
			}
		}
		// Seven zero ushorts keep the header length equal to the font count of 7 written above.
		if (characterFormat == null)
		{
			for (int i = 0; i < 7; i++)
			{
				this.writer.Write((ushort)0);
			}
			return;
		}
		this.writer.Write((ushort)this.context.adsm(characterFormat.FontNameAscii));
		this.writer.Write((ushort)this.context.adsm(characterFormat.FontNameFarEast));
		this.writer.Write((ushort)this.context.adsm(characterFormat.FontNameNonFarEast));
		this.writer.Write((ushort)this.context.adsm(characterFormat.FontNameBidi));
		this.writer.Write((ushort)0);
		this.writer.Write((ushort)0);
		this.writer.Write((ushort)0);
	}

	/// <summary>
	/// Writes a leading ushort 4, then count int32 words. An identifier with no entry gets a word
	/// packed from the collection-wide defaults.
	/// </summary>
	private void WriteLatentStyles(int count)
	{
		this.writer.Write((ushort)4);
		InputBindings latentStyles = this.styles.LatentStyles;
		int defaults = 0;
		defaults |= (latentStyles.IsPressed() ? 1 : 0);
		defaults |= (latentStyles.IsLocked() ? 2 : 0);
		defaults |= (latentStyles.IsActive() ? 4 : 0);
		defaults |= (latentStyles.IsHeld() ? 8 : 0);
		// The priority is shifted into bits 4 and up, the same place ReadLatentStyles extracts it
		// from.
		defaults |= latentStyles.Priority() << 4;
		for (int i = 0; i < count; i++)
		{
			int flags = 0;
			LatentStyleEntry entry = latentStyles.Entries().twu((BuiltInStyleId)i);
			if (entry == null)
			{
				flags = defaults;
			}
			else
			{
				flags |= (entry.cqm() ? 1 : 0);
				flags |= (entry.cqo() ? 2 : 0);
				flags |= (entry.cqq() ? 4 : 0);
				flags |= (entry.cqn() ? 8 : 0);
				flags |= entry.cqp() << 4;
			}
			this.writer.Write(flags);
		}
	}

	/// <summary>
	/// Each block is written as an int32 byte length followed by the bytes, which is what
	/// ReadDocumentDefaults reads back.
	/// </summary>
	private void WriteDocumentDefaults()
	{
		AttributeValue3 charProps = this.charPropWriter.WriteFormatBlock(this.styles.Document.DefCharFormat, this.formatState, false);
		this.writer.Write(charProps.jsd().Length);
		this.writer.Write(charProps.jsd());
		CompressedRecord paraProps = this.paragraphPropWriter.kvk(this.styles.DefaultParaPr, this.stateHolder);
		this.writer.Write(paraProps.jsd().Length);
		this.writer.Write(paraProps.jsd());
	}

	/// <summary>
	/// Returns false only when the style type is unreadable, which stops ReadStyles. A zero-length
	/// record returns true without creating a style.
	/// </summary>
	private bool ReadStyle(int index, int baseSize, bool namesFlag)
	{
		int length = (int)this.reader.ReadUInt16();
		if (length == 0)
		{
			return true;
		}
		int start = (int)this.reader.BaseStream.Position;
		Style style = this.ReadStyleBase(index);
		if (style == null)
		{
			return false;
		}
		// The extra fields are read only when the recorded base is longer than the legacy 10
		// bytes.
		if (baseSize > StdBaseLegacySize)
		{
			this.ReadStyleExtra(style);
		}
		// Repositioning to start + baseSize skips any base bytes this reader does not parse.
		this.reader.BaseStream.Position = (long)(start + baseSize);
		AlignStreamToWord(this.reader.BaseStream, start);
		string text = StringCodec.upp(this.reader, namesFlag, true);
		// The stored name may list aliases after commas. For example, "Heading,H1,Title" gives the
		// name "Heading" and the aliases "H1" and "Title".
		string[] names = text.Split(new char[]
		{
			','
		});
		style.ivq(names[0]);
		// Properties are read only if the record still has bytes. Any bytes left after them are
		// skipped so the next record starts at start + length.
		if (this.reader.BaseStream.Position - start < length)
		{
			this.ReadStyleProperties(style, start);
			AlignStreamToWord(this.reader.BaseStream, start);
			int end = start + length;
			int remaining = end - (int)this.reader.BaseStream.Position;
			if (remaining > 0)
			{
				this.reader.BaseStream.Position += remaining;
			}
			AlignStreamToWord(this.reader.BaseStream, start);
		}
		string[] aliases = new string[names.Length - 1];
		Array.Copy(names, 1, aliases, 0, aliases.Length);
		// Identifier 0 is forced to have no base and to take a fixed name and id.
		if ((int)style.StyleIdentifier == 0 && style.BasedOnIstd != 4095)
		{
			style.BasedOnIstd = 4095;
		}
		if (style.Name == "22Ii.r+yJ[" || (int)style.StyleIdentifier == 0)
		{
			style.Name = "1-895i8iKF";
			style.StyleId = "1-895i8iKF";
		}
		// Runs before the Add below because Dictionary.Add throws on a key already in styleIds.
		this.EnsureUniqueName(style);
		this.styleIds.Add(style.Name, style.StyleDocId);
		// The style is registered only when cjp finds nothing for its StyleId.
		if (this.styles.cjp(style.StyleId) == null)
		{
			this.styles.Document.StyleNameIds.Add(style.StyleId, style.Name);
			this.styles.cjg(style, aliases);
		}
		return true;
	}

	/// <summary>
	/// Builds candidate names from the original name and a counter starting at 0 until one is not
	/// yet in styleIds. The style is renamed only if the name changed.
	/// </summary>
	private void EnsureUniqueName(Style style)
	{
		string name = style.Name;
		int suffix = 0;
		while (this.styleIds.ContainsKey(name))
		{
			name = string.Format("unB</)rfErs", style.Name, suffix);
			suffix++;
		}
		if (name != style.Name)
		{
			style.ivq(name);
		}
	}

	private Style ReadStyleBase(int index)
	{
		Style style = null;
		int value = (int)this.reader.ReadUInt16();
		// The low 12 bits hold the identifier, and bits 13 and 14 (8192, 16384) are stored as
		// separate flags.
		BuiltInStyleId styleIdentifier = (BuiltInStyleId)(value & 4095);
		bool flag1 = (value & 8192) != 0;
		bool flag2 = (value & 16384) != 0;
		value = (int)this.reader.ReadUInt16();
		StyleType styleType = (StyleType)(value & 15);
		// A type above 4 yields null, which ReadStyle treats as a failed record.
		if ((int)styleType > 4)
		{
			return style;
		}
		style = Style.ivw(styleType, index, styleIdentifier, (string)null, this.styles.Document);
		// In the second ushort the type sits in the low 4 bits and the base index in the upper 12.
		// For example, 0xFFF0 gives type 0 and base 4095.
		style.BasedOnIstd = value >> 4 & 4095;
		style.ivl = flag1;
		style.ivm = flag2;
		value = (int)this.reader.ReadUInt16();
		style.NextIstd = value >> 4 & 4095;
		// This ushort is skipped; WriteStyleBase fills it with the record length.
		this.reader.ReadUInt16();
		value = (int)this.reader.ReadUInt16();
		style.AutomaticallyUpdate = ((value & 1) != 0);
		style.Hidden = ((value & 2) != 0);
		// Either of the two bits in mask 12 sets LidsSet, and writing sets both.
		style.LidsSet = ((value & 12) != 0);
		style.PersonalCompose = ((value & 16) != 0);
		style.PersonalReply = ((value & 32) != 0);
		style.Personal = ((value & 64) != 0);
		style.IsSemiHidden = ((value & 256) != 0);
		style.Locked = ((value & 512) != 0);
		style.ivn = ((value & 1024) != 0);
		style.UnhideWhenUsed = ((value & 2048) != 0);
		style.QuickFormat = ((value & 4096) != 0);
		return style;
	}

	private void ReadStyleExtra(Style style)
	{
		int value = (int)this.reader.ReadUInt16();
		style.LinkedIstd = (value & 4095);
		// Zero is mapped to 4095, the value the resolver skips. WriteStyleBase maps the other way
		// when writing.
		if (style.LinkedIstd == 0)
		{
			style.LinkedIstd = 4095;
		}
		style.Rsid = this.reader.ReadInt32();
		value = (int)this.reader.ReadUInt16();
		style.UIPriority = (value >> 4 & 4095);
	}

	/// <summary>
	/// Reads each type's property blocks in the same order WriteStyleProperties writes them,
	/// aligning before each block. An unknown type reads nothing.
	/// </summary>
	private void ReadStyleProperties(Style style, int start)
	{
		TableStyle2 tableStyle = (style.StyleType == StyleType.TableStyle) ? (TableStyle2)style : null;
		switch (style.StyleType)
		{
		case StyleType.ParagraphStyle:
			AlignStreamToWord(this.reader.BaseStream, start);
			this.ReadParagraphFormat(style.ParaPr);
			AlignStreamToWord(this.reader.BaseStream, start);
			this.ReadCharacterFormat(style.RunPr);
			return;
		case StyleType.CharacterStyle:
			AlignStreamToWord(this.reader.BaseStream, start);
			this.ReadCharacterFormat(style.RunPr);
			return;
		case StyleType.TableStyle:
			AlignStreamToWord(this.reader.BaseStream, start);
			this.ReadTableProperties(tableStyle);
			AlignStreamToWord(this.reader.BaseStream, start);
			this.ReadTableParagraphProperties(tableStyle);
			AlignStreamToWord(this.reader.BaseStream, start);
			this.ReadTableCharacterProperties(tableStyle);
			return;
		case StyleType.ListStyle:
			AlignStreamToWord(this.reader.BaseStream, start);
			this.ReadParagraphFormat(style.ParaPr);
			return;
		}
	}

	private void WriteStyle(Style style)
	{
		// For a style whose lowercased name equals this constant, the document's default formats
		// are passed to jcv on the style's formats before writing.
		if (style.Name.ToLower() == "4u{=h<rvarO5bqnVywmxgr][OiR_K0f8ea_'g-4}.bw'FNrM7I,bhs")
		{
			if (this.styles.Document.DefCharFormat != null)
			{
				style.CharacterFormat.jcv(this.styles.Document.DefCharFormat);
			}
			if (this.styles.Document.DefParaFormat != null)
			{
				style.ParaPr.jcv(this.styles.Document.DefParaFormat);
			}
		}
		int sizePosition = (int)this.writer.BaseStream.Position;
		// Placeholder for the record length, patched after the record is complete.
		this.writer.Write((ushort)0);
		int start = (int)this.writer.BaseStream.Position;
		int upxSizePosition = this.WriteStyleBase(style);
		AlignStreamToWord(this.writer.BaseStream, start);
		string name = this.styles.cjg(style, true);
		StringCodec.upp(name, int.MaxValue, this.writer, true, true);
		this.WriteStyleProperties(style, start);
		AlignStreamToWord(this.writer.BaseStream, start);
		int end = (int)this.writer.BaseStream.Position;
		int length = end - start;
		// The record is rejected when StringHelper.nnn accepts its total length.
		if (StringHelper.nnn((long)length))
		{
			throw new InvalidOperationException("q:)cF+SVn)G$bhs");
		}
		// The same length is written into both the leading size field and the slot reserved by
		// WriteStyleBase. The stream then returns to the end for the next record.
		this.writer.BaseStream.Seek((long)sizePosition, SeekOrigin.Begin);
		this.writer.Write((ushort)length);
		this.writer.BaseStream.Seek((long)upxSizePosition, SeekOrigin.Begin);
		this.writer.Write((ushort)length);
		this.writer.BaseStream.Seek((long)end, SeekOrigin.Begin);
	}

	/// <summary>
	/// Writes the 18-byte base in ReadStyleBase and ReadStyleExtra order. It returns the position
	/// of the reserved ushort that WriteStyle later fills.
	/// </summary>
	private int WriteStyleBase(Style style)
	{
		int value = (int)style.StyleIdentifier;
		value |= (style.ivl ? 8192 : 0);
		value |= (style.ivm ? 16384 : 0);
		this.writer.Write((ushort)value);
		value = (int)style.StyleType;
		if (style.BaseStyle != null)
		{
			value |= this.styles.Document.Styles.cjl(style.BaseStyle as Style) << 4;
		}
		else if ((int)style.StyleIdentifier == 0 || style.StyleIdentifier == (BuiltInStyleId)65 || style.StyleIdentifier == (BuiltInStyleId)105 || style.StyleIdentifier == (BuiltInStyleId)107 || style.StyleIdentifier == (BuiltInStyleId)157 || style.StyleIdentifier == (BuiltInStyleId)4094)
		{
			// 65520 is 0xFFF0, so a reader extracting bits 4 to 15 gets 4095, the same no-base
			// value it treats as a skip.
			value |= 65520;
		}
		this.writer.Write((ushort)value);
		// The low 4 bits carry the number of property blocks, and the upper 12 carry the
		// next-style index. When no next style is set, the style's own StyleDocId is used.
		value = GetUpxCount(style.StyleType);
		if (string.IsNullOrEmpty(style.NextStyle))
		{
			value |= style.StyleDocId << 4;
		}
		else
		{
			value |= this.styles.Document.Styles.cjj(style.NextStyle) << 4;
		}
		this.writer.Write((ushort)value);
		int upxSizePosition = (int)this.writer.BaseStream.Position;
		this.writer.Write((ushort)0);
		value = 0;
		value |= (style.AutomaticallyUpdate ? 1 : 0);
		value |= (style.Hidden ? 2 : 0);
		value |= (style.LidsSet ? 12 : 0);
		value |= (style.PersonalCompose ? 16 : 0);
		value |= (style.PersonalReply ? 32 : 0);
		value |= (style.Personal ? 64 : 0);
		value |= (style.IsSemiHidden ? 256 : 0);
		value |= (style.Locked ? 512 : 0);
		value |= (style.ivn ? 1024 : 0);
		value |= (style.UnhideWhenUsed ? 2048 : 0);
		// Bit 4096 comes from IsPrimaryStyle.
		value |= (style.IsPrimaryStyle ? 4096 : 0);
		this.writer.Write((ushort)value);
		int linkedIndex = 0;
		if (!string.IsNullOrEmpty(style.LinkStyle))
		{
			int linkStyleIndex = this.styles.Document.Styles.cjj(style.LinkStyle);
			// A lookup result of 4095 is written as 0, which ReadStyleExtra turns back into 4095.
			linkedIndex = (linkStyleIndex != 4095) ? linkStyleIndex : 0;
		}
		this.writer.Write((ushort)linkedIndex);
		this.writer.Write(style.Rsid);
		value = 0;
		value |= style.UIPriority << 4;
		this.writer.Write((ushort)value);
		return upxSizePosition;
	}

	/// <summary>
	/// The block order here must match ReadStyleProperties, and the number of blocks per type must
	/// match GetUpxCount.
	/// </summary>
	private void WriteStyleProperties(Style style, int start)
	{
		switch (style.StyleType)
		{
		case StyleType.ParagraphStyle:
			AlignStreamToWord(this.writer.BaseStream, start);
			this.WriteParagraphFormat(style.ParaPr);
			AlignStreamToWord(this.writer.BaseStream, start);
			this.WriteCharacterFormat(style.RunPr);
			return;
		case StyleType.CharacterStyle:
			AlignStreamToWord(this.writer.BaseStream, start);
			this.WriteCharacterFormat(style.RunPr);
			return;
		case StyleType.TableStyle:
		{
			TableStyle2 tableStyle = (TableStyle2)style;
			AlignStreamToWord(this.writer.BaseStream, start);
			StyleDataReader tableProps = this.styleWriter.__n5feceb66ffc86f38d952786c(tableStyle);
			tableProps.qyb(this.writer);
			AlignStreamToWord(this.writer.BaseStream, start);
			CompressedRecord paraProps = new CompressedRecord(style.StyleDocId, this.paragraphPropWriter.kvm(tableStyle));
			paraProps.__n5feceb66ffc86f38d952786c(this.writer, false);
			AlignStreamToWord(this.writer.BaseStream, start);
			AttributeValue3 charProps = new AttributeValue3(this.charPropWriter.WriteRun(tableStyle));
			charProps.__n5feceb66ffc86f38d952786c(this.writer, false);
			return;
		}
		case StyleType.ListStyle:
			AlignStreamToWord(this.writer.BaseStream, start);
			this.WriteParagraphFormat(style.ParaPr);
			return;
		}
		// Any style type outside the four handled cases stops the write with an exception.
		throw new InvalidOperationException("q:)cF+SVn)G$bhs2n*n,(\u007fH\\mF>DH\u0003yMH");
	}

	/// <summary>
	/// Consumes one table-property block from the reader and hands its data to the table codec.
	/// </summary>
	private void ReadTableProperties(TableStyle2 style)
	{
		StyleDataReader data = new StyleDataReader(this.reader);
		this.styleWriter.__n5feceb66ffc86f38d952786c(data.jsd(), style);
	}

	private void ReadTableCharacterProperties(TableStyle2 style)
	{
		AttributeValue3 data = new AttributeValue3(this.reader, false);
		this.charPropWriter.InitializeFromRun(data.jsd(), style, this.styleIds);
	}

	private void ReadTableParagraphProperties(TableStyle2 style)
	{
		CompressedRecord data = new CompressedRecord(this.reader, false);
		this.paragraphPropWriter.kvm(data.jsd(), style);
	}

	private void ReadParagraphFormat(ParagraphFormat format)
	{
		CompressedRecord data = new CompressedRecord(this.reader, false);
		this.paragraphPropWriter.kvm(data, format, this.stateHolder);
	}

	private void ReadCharacterFormat(CharacterFormat format)
	{
		AttributeValue3 data = new AttributeValue3(this.reader, false);
		this.charPropWriter.Initialize(data.jsd(), format, this.formatState, this.styleIds);
	}

	private void WriteParagraphFormat(ParagraphFormat format)
	{
		CompressedRecord data = this.paragraphPropWriter.kvk(format, this.stateHolder);
		data.__n5feceb66ffc86f38d952786c(this.writer, false);
	}

	private void WriteCharacterFormat(CharacterFormat format)
	{
		AttributeValue3 data = this.charPropWriter.WriteFormatBlock(CloneForStyle(format), this.formatState, false);
		data.__n5feceb66ffc86f38d952786c(this.writer, false);
	}

	/// <summary>
	/// Works on a clone so that removing property 50 does not change the style's own format.
	/// </summary>
	private static CharacterFormat CloneForStyle(CharacterFormat format)
	{
		CharacterFormat characterFormat = (CharacterFormat)format.Clone();
		characterFormat.Remove(50);
		return characterFormat;
	}

	/// <summary>
	/// When StringHelper.nnn accepts the offset from start, advances one byte. If that moves past
	/// the end, the stream is first lengthened by SetLength, which lets a writer pad.
	/// </summary>
	internal static void AlignStreamToWord(Stream stream, int start)
	{
		int offset = (int)stream.Position - start;
		if (!StringHelper.nnn((long)offset))
		{
			return;
		}
		int position = (int)stream.Position + 1;
		if (stream.Length < (long)position)
		{
			stream.SetLength((long)position);
		}
		stream.Position = (long)position;
	}

	/// <summary>
	/// The counts equal the number of blocks WriteStyleProperties writes per type: paragraph 2,
	/// character 1, table 3, list 1. Any other type throws.
	/// </summary>
	private static int GetUpxCount(StyleType styleType)
	{
		switch (styleType)
		{
		case StyleType.ParagraphStyle:
			return 2;
		case StyleType.CharacterStyle:
			return 1;
		case StyleType.TableStyle:
			return 3;
		case StyleType.ListStyle:
			return 1;
		}
		throw new InvalidOperationException("");
	}
}

/*
 * Converts character formatting between attribute collections and a binary stream of property
 * records, in both directions. For output, the entry points put the target format in the shared
 * field wordAttrCollection_0 and the run data in runInfo, then the base class drives
 * WriteAttributes. WriteAttributes emits one record per attribute key and hands the keys in
 * VirtualKeys to WriteSpecialKey. For input, WriteRunProperties and WriteParagraphRun set the same
 * fields and pass the bytes to sprmParser; through spr㑪.TryReadRecord, each record's value is
 * decoded back into the format or into runInfo. All targets live in fields, so one run is handled
 * at a time and the fields must be set before each parse or write.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Formatting.Revisions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

/// <summary>
/// Implements spr㑪 through TryReadRecord for the input side and overrides WriteAttributes and
/// WriteSpecialKey of spr㑕 for the output side; most record codes appear in both halves with
/// mirrored encodings.
/// </summary>
internal class CharacterSprmHandler : spr㑕, spr㑪
{
	/// <summary>
	/// Supplies the font-name/index lookups (method_8, method_9, method_10) used whenever spr㑹 is
	/// not selected by method_55.
	/// </summary>
	private readonly sprほ docContext;

	private readonly spr㑮 sprmParser;

	/// <summary>
	/// May be null; every read and write of its members checks for null first, so run-level flags
	/// are silently skipped when no info object was supplied.
	/// </summary>
	private spr㑢 runInfo;

	/// <summary>
	/// Set only by GetRunPropertyBytes and never reset, so it stays in force for later writes
	/// through the same instance.
	/// </summary>
	private bool markSpecial;

	/// <summary>
	/// WriteAttributes registers these keys through method_60 on every call; each must have a case
	/// in WriteSpecialKey, whose default case throws.
	/// </summary>
	private static readonly int[] VirtualKeys = new int[3] { 16, 202, 402 };

	/// <summary>
	/// Chains to the other constructor with context.Document, so the base class and this class
	/// share the same document.
	/// </summary>
	internal CharacterSprmHandler(sprほ context, spr㑖 authorTable)
		: this(context.Document, context, authorTable)
	{
		docContext = context;
		sprmParser = new spr㑮(this, null);
	}

	internal CharacterSprmHandler(Document document, sprほ context, spr㑖 authorTable)
		: base(document, authorTable)
	{
		docContext = context;
		sprmParser = new spr㑮(this, null);
	}

	/// <summary>
	/// Despite the name, this parses: data goes to sprmParser and the decoded values land in
	/// format, while run-level flags land in info.
	/// </summary>
	internal void WriteRunProperties(byte[] data, CharacterFormat format, spr㑢 info)
	{
		wordAttrCollection_0 = format;
		runInfo = info;
		sprmParser.method_1(data);
	}

	/// <summary>
	/// Parses into run.RunPr and records the run in sprヸ_0; runInfo keeps whatever value an earlier
	/// call left.
	/// </summary>
	internal void WriteParagraphRun(byte[] data, sprヸ run)
	{
		sprヸ_0 = run;
		wordAttrCollection_0 = run.RunPr;
		sprmParser.method_1(data);
	}

	internal spr㑧 BuildRunPropertyResult(CharacterFormat format, spr㑢 info, bool special)
	{
		return new spr㑧(GetRunPropertyBytes(format, info, special));
	}

	/// <summary>
	/// Stores info and the special flag before the base method_1 runs, because WriteAttributes and
	/// WriteSpecialKey read both fields during that call.
	/// </summary>
	internal byte[] GetRunPropertyBytes(CharacterFormat format, spr㑢 info, bool special)
	{
		runInfo = info;
		markSpecial = special;
		return method_1(format);
	}

	/// <summary>
	/// Rewinds the output stream so a reused instance starts writing from the beginning instead of
	/// appending.
	/// </summary>
	internal byte[] BuildRunStream(sprヸ run)
	{
		spr㑯_0.BaseStream.Position = 0L;
		wordAttrCollection_0 = run.RunPr;
		WriteAttributes();
		// Each keyed entry with its own RunPr is written between method_37 and method_38 under a
		// const_360 record; on input, TryReadRecord hands const_360 to method_54 with the record
		// size.
		foreach (BuiltinStyleIds key in run.method_60().Keys)
		{
			sprロ entry = run.method_60()[key];
			if (entry.RunPr != null)
			{
				long position = method_37(sprオ.const_360, key);
				wordAttrCollection_0 = entry.RunPr;
				WriteAttributes();
				method_38(position);
			}
		}
		return method_2();
	}

	protected override void WriteAttributes()
	{
		method_60(VirtualKeys);
		if (markSpecial)
		{
			// Written before the null check, so even a null format still produces this mark;
			// TryReadRecord consumes nothing for const_3.
			method_4(sprオ.const_3, true);
		}
		// With no format, only the virtual-key records and the optional mark are emitted.
		if (wordAttrCollection_0 == null)
		{
			return;
		}
		WordAttrCollection originalFormat = null;
		// For a changed format, the attributes of FormatRevision.method_0() are written first
		// while a clone of the current format is kept aside; after the loop that clone becomes the
		// current format again and method_47 is called with const_310 and const_81, which the
		// reader answers with method_45 on a fresh CharacterFormat and a skipped byte.
		if ((wordAttrCollection_0 as CharacterFormat).IsChangedFormat && !method_57())
		{
			WordAttrCollection revisedCopy = wordAttrCollection_0.Clone() as WordAttrCollection;
			revisedCopy.SetOwner(base.document_0.OwnerBase);
			revisedCopy.method_49(wordAttrCollection_0.FormatRevision.method_0());
			originalFormat = revisedCopy;
			wordAttrCollection_0 = wordAttrCollection_0.FormatRevision.method_0();
		}
		// A style name that FindByName cannot resolve writes no style record; the reader maps
		// const_196 back through method_19 and stores the index under key 50.
		if (wordAttrCollection_0 is CharacterFormat && !string.IsNullOrEmpty((wordAttrCollection_0 as CharacterFormat).CharStyleName))
		{
			Style style = wordAttrCollection_0.Document.Styles.DocStyleCollection.FindByName((wordAttrCollection_0 as CharacterFormat).CharStyleName);
			if (style != null)
			{
				method_16(sprオ.const_196, style.StyleDocId);
			}
		}
		// method_61 is called with each key before its case runs, and method_62 once after the
		// loop.
		foreach (int item in wordAttrCollection_0.method_18())
		{
			object value = wordAttrCollection_0.method_19(item);
			method_61(item);
			switch (item)
			{
			case 10:
				method_8(sprオ.const_7, value);
				break;
			case 20:
			{
				// Colors that are not in ColorTable.list_0 give -1 and are dropped, so only table
				// colors survive; the reader range-checks the byte against the same list.
				int colorIndex = ColorTable.list_0.IndexOf((Color)value);
				if (colorIndex >= 0)
				{
					method_23(sprオ.const_70, colorIndex);
				}
				break;
			}
			case 30:
				method_20(sprオ.const_230, value);
				break;
			case 40:
				method_20(sprオ.const_231, value);
				break;
			case 45:
				method_8(sprオ.const_69, value);
				break;
			case 60:
				WriteToggleProperty(60, sprオ.const_8, value);
				break;
			case 70:
				WriteToggleProperty(70, sprオ.const_9, value);
				break;
			case 80:
				WriteToggleProperty(80, sprオ.const_10, value);
				break;
			case 90:
				method_8(sprオ.const_11, value);
				break;
			case 100:
				WriteToggleProperty(100, sprオ.const_12, value);
				break;
			case 110:
				WriteToggleProperty(110, sprオ.const_13, value);
				break;
			case 120:
				WriteToggleProperty(120, sprオ.const_14, value);
				break;
			case 130:
				WriteToggleProperty(130, sprオ.const_15, value);
				break;
			case 140:
				method_8(sprオ.const_75, value);
				break;
			case 150:
				// Uses factor 20, matching the reader, which divides the Int16 by 20: a raw 250
				// reads back as 12.5.
				method_17(sprオ.const_267, value, 20f);
				break;
			case 160:
				method_22(sprオ.const_76, value);
				break;
			case 170:
				method_8(sprオ.const_19, value);
				break;
			case 180:
				method_8(sprオ.const_16, value);
				break;
			case 190:
				// Factor 2 mirrors the reader's division by 2, so a raw 24 reads back as 12; key
				// 200 is read as a signed Int16, where raw -4 gives -2.
				method_17(sprオ.const_199, value, 2f);
				break;
			case 200:
				method_17(sprオ.const_182, value, 2f);
				break;
			case 210:
				method_8(sprオ.const_79, value);
				break;
			case 220:
				method_17(sprオ.const_183, value, 2f);
				break;
			case 230:
				WriteFontIndex(sprオ.const_201, value);
				break;
			case 235:
				WriteFontIndex(sprオ.const_202, value);
				break;
			case 240:
				WriteFontIndex(sprオ.const_203, value);
				break;
			case 250:
				WriteToggleProperty(250, sprオ.const_22, value);
				break;
			case 260:
				WriteToggleProperty(260, sprオ.const_23, value);
				break;
			case 265:
				method_8(sprオ.const_20, value);
				break;
			case 268:
				method_8(sprオ.const_26, value);
				break;
			case 270:
				WriteFontIndex(sprオ.const_204, value);
				break;
			case 290:
				method_16(sprオ.const_185, value);
				break;
			case 300:
				method_8(sprオ.const_80, value);
				break;
			case 310:
				method_8(sprオ.const_67, value);
				break;
			case 330:
				method_8(sprオ.const_24, value);
				break;
			case 340:
				method_16(sprオ.const_186, value);
				break;
			case 350:
				method_17(sprオ.const_206, value, 2f);
				break;
			case 360:
				method_28(sprオ.const_234, value, 8f);
				break;
			case 370:
				method_34(sprオ.const_188, value);
				break;
			case 380:
				// With IsNoProof set, both locale records carry 1024 whatever the stored value;
				// the reader ignores 1024 for const_191 and const_192, so the stored locales are
				// not overwritten on input.
				if (CurrentFormat().IsNoProof)
				{
					method_16(sprオ.const_191, 1024);
					method_16(sprオ.const_192, 1024);
				}
				else
				{
					method_16(sprオ.const_191, value);
					// The far-east locale is written only when it differs from key 380, so equal
					// locales produce one record.
					if (CurrentFormat().LocaleIdASCII != CurrentFormat().LocaleIdFarEast)
					{
						method_16(sprオ.const_192, CurrentFormat().method_34(390));
					}
				}
				break;
			case 400:
				method_8(sprオ.const_68, value);
				break;
			case 440:
				method_8(sprオ.const_25, value);
				break;
			case 450:
				method_25(sprオ.const_236, value);
				break;
			case 460:
				// Keys 460 and 470 go out together as two single bytes behind one const_184
				// header, so an amount outside 0 to 255 is cut to its low byte; the reader fills
				// both keys from the same record.
				if (wordAttrCollection_0.method_7(460))
				{
					spr㑯_0.method_5(sprオ.const_184);
					sprヹ kind = (sprヹ)wordAttrCollection_0.method_36(460);
					spr㑯_0.Write((byte)kind);
					int amount = (int)wordAttrCollection_0.method_36(470);
					spr㑯_0.Write((byte)amount);
				}
				break;
			case 480:
				method_20(sprオ.const_237, value);
				break;
			case 490:
				method_16(sprオ.const_195, value);
				break;
			case 770:
			{
				WelriTec.Documents.Emphasis emphasis = (WelriTec.Documents.Emphasis)value;
				// Zero emphasis writes nothing; the reader stores whatever byte it finds, zero
				// included.
				if (emphasis != 0)
				{
					method_8(sprオ.const_74, (byte)emphasis);
				}
				break;
			}
			case 780:
				WriteFormatFlags((FormatFlags)value);
				break;
			case 880:
				WriteIntPair((IntPairRecord)value);
				break;
			// Keys 10012 and 10014 produce output only when the matching IsDeleteRevision or
			// IsInsertRevision flag is set, and WriteRevisionMark also needs a non-null revision
			// object.
			case 10012:
				if ((wordAttrCollection_0 as CharacterFormat).IsDeleteRevision)
				{
					WriteRevisionMark(false);
				}
				break;
			case 10014:
				if ((wordAttrCollection_0 as CharacterFormat).IsInsertRevision)
				{
					WriteRevisionMark(true);
				}
				break;
			}
		}
		method_62();
		if (originalFormat != null)
		{
			wordAttrCollection_0 = originalFormat;
			originalFormat = null;
			method_47(sprオ.const_310, sprオ.const_81);
		}
	}

	/// <summary>
	/// Writes a toggle relative to what the run inherits. When the character style, or failing that
	/// the base format, defines the key, the value becomes azi if the run's own value matches it
	/// and azj if it differs; for example, a run whose own value and style value are both true gets
	/// azi. Without either source, azh and azg pass through unchanged and any other value maps from
	/// the run's boolean: true gives azj and false gives azi. Formats owned by a ListLevel skip all
	/// of this and write the raw value.
	/// </summary>
	private void WriteToggleProperty(short key, sprオ sprm, object value)
	{
		FlagValue flagValue = (FlagValue)value;
		CharacterFormat characterFormat = wordAttrCollection_0 as CharacterFormat;
		if (!(characterFormat.OwnerBase is WelriTec.Documents.ListLevel))
		{
			Style style = document_0.Styles.FindByName(characterFormat.CharStyleName);
			CharacterFormat baseFormat = characterFormat.BaseFormat as CharacterFormat;
			bool inheritedValue = false;
			bool ownValue = characterFormat.method_67(key);
			if (style != null && style.CharacterFormat.HasValue(key))
			{
				inheritedValue = style.CharacterFormat.method_67(key);
				flagValue = ((ownValue == inheritedValue) ? FlagValue.azi : FlagValue.azj);
			}
			else if (baseFormat != null && baseFormat.HasValue(key))
			{
				inheritedValue = baseFormat.method_67(key);
				flagValue = ((ownValue == inheritedValue) ? FlagValue.azi : FlagValue.azj);
			}
			else
			{
				flagValue = ((flagValue == FlagValue.azh || flagValue == FlagValue.azg) ? flagValue : (ownValue ? FlagValue.azj : FlagValue.azi));
			}
		}
		if (flagValue != null)
		{
			method_8(sprm, flagValue);
		}
	}

	/// <summary>
	/// Emits the records tied to VirtualKeys, which are written before any attribute record in
	/// WriteAttributes.
	/// </summary>
	protected override void WriteSpecialKey(int key)
	{
		switch (key)
		{
		case 402:
			// Key 402 groups the writes for keys 160, 370 and 360 with the raw 380 and 390 locales
			// under const_193 and const_194; unlike const_191 and const_192, the reader stores
			// those two locales without filtering 1024.
			method_24(sprオ.const_235, 160);
			method_35(sprオ.const_307, 370);
			method_31(sprオ.const_308, 360);
			method_16(sprオ.const_193, CurrentFormat().method_34(380));
			method_16(sprオ.const_194, CurrentFormat().method_34(390));
			break;
		case 202:
			if (runInfo != null)
			{
				if (runInfo.bool_0)
				{
					spr㑯_0.method_0(sprオ.const_17, (byte)1);
				}
				if (runInfo.bool_2)
				{
					spr㑯_0.method_0(sprオ.const_18, (byte)1);
				}
			}
			break;
		case 16:
			if (runInfo != null)
			{
				// An int_0 of -1 means nothing is written; the reader of const_238 restores int_0
				// and also sets bool_0.
				if (runInfo.int_0 != -1)
				{
					spr㑯_0.method_3(sprオ.const_238, runInfo.int_0);
				}
				if (runInfo.bool_3)
				{
					spr㑯_0.method_0(sprオ.const_5, (byte)1);
				}
				if (runInfo.bool_1)
				{
					spr㑯_0.method_0(sprオ.const_4, (byte)1);
				}
				// Four-byte payload: bytes 0 to 1 hold the font index of string_0 cut to a short,
				// and bytes 2 to 3 hold char_0; the const_239 reader takes two UInt16 values in
				// that order and sets bool_0.
				if (runInfo.char_0 != 0 && !string.IsNullOrEmpty(runInfo.string_0))
				{
					spr㑯_0.method_5(sprオ.const_239);
					byte[] array = new byte[4];
					BitConverter.GetBytes((short)docContext.method_8(runInfo.string_0)).CopyTo(array, 0);
					byte[] bytes = BitConverter.GetBytes(runInfo.char_0);
					array[2] = bytes[0];
					array[3] = bytes[1];
					spr㑯_0.Write(array);
				}
			}
			break;
		default:
			// Reached if VirtualKeys gains a key without a matching case here.
			throw new InvalidOperationException($"Invalid virtual key {key}.");
		}
	}

	/// <summary>
	/// A null name writes nothing; method_55 selects spr㑹.smethod_1 or docContext.method_8, the
	/// same split SetFontName uses with smethod_0 and method_10 when reading.
	/// </summary>
	private void WriteFontIndex(sprオ sprm, object value)
	{
		if (value != null)
		{
			string fontName = (string)value;
			sprオ code = sprm;
			int fontIndex = (method_55() ? spr㑹.smethod_1(fontName) : docContext.method_8(fontName));
			spr㑯_0.method_1(code, fontIndex);
		}
	}

	/// <summary>
	/// Writes three records per revision: the mark byte, the author index from spr㑖_0, and the date
	/// through spr㐵.smethod_3. The reader's counterparts are const_2/const_1, const_179/const_187
	/// and const_228/const_233.
	/// </summary>
	private void WriteRevisionMark(bool isInsert)
	{
		EditRevision editRevision = (isInsert ? CurrentFormat().InsertRevision : CurrentFormat().DeleteRevision);
		if (editRevision != null)
		{
			spr㑯_0.method_0(isInsert ? sprオ.const_2 : sprオ.const_1, (byte)129);
			int authorIndex = base.spr㑖_0.method_2(editRevision.Author);
			spr㑯_0.method_1(isInsert ? sprオ.const_179 : sprオ.const_187, authorIndex);
			spr㑯_0.method_5(isInsert ? sprオ.const_228 : sprオ.const_233);
			spr㐵.smethod_3(editRevision.DateTime, spr㑯_0);
		}
	}

	/// <summary>
	/// Records whose kind is not Value1 are reported as handled without reading any bytes, and
	/// unknown codes return false so the caller decides what to do with them. The reader is kept in
	/// binaryReader_0 so the helper methods read from the same stream.
	/// </summary>
	bool spr㑪.TryReadRecord(sprオ sprm, spr㑰 kind, int size, BinaryReader reader)
	{
		if (kind != spr㑰.Value1)
		{
			return true;
		}
		binaryReader_0 = reader;
		switch (sprm)
		{
		case sprオ.const_2:
			// Any non-zero byte creates a fresh insertion revision; the author and date arrive in
			// later records and fill this object.
			if (binaryReader_0.ReadByte() != 0)
			{
				CurrentFormat().IsInsertRevision = true;
				CurrentFormat().InsertRevision = new EditRevision(EditRevisionType.Insertion);
			}
			break;
		case sprオ.const_1:
			if (binaryReader_0.ReadByte() != 0)
			{
				CurrentFormat().IsDeleteRevision = true;
				CurrentFormat().DeleteRevision = new EditRevision(EditRevisionType.Deletion);
			}
			break;
		case sprオ.const_0:
		case sprオ.const_3:
			break;
		case sprオ.const_5:
			if (runInfo != null)
			{
				runInfo.bool_3 = binaryReader_0.ReadByte() == 1;
			}
			break;
		case sprオ.const_4:
			if (runInfo != null)
			{
				runInfo.bool_1 = binaryReader_0.ReadByte() == 1;
			}
			break;
		case sprオ.const_6:
			break;
		case sprオ.const_7:
			wordAttrCollection_0.SetAttr(10, ToFlagValue((byte)binaryReader_0.ReadByte(), 10));
			break;
		case sprオ.const_16:
			wordAttrCollection_0.SetAttr(180, ToFlagValue((byte)binaryReader_0.ReadByte(), 180));
			break;
		case sprオ.const_17:
			if (runInfo != null)
			{
				runInfo.bool_0 = binaryReader_0.ReadByte() == 1;
			}
			break;
		case sprオ.const_18:
			if (runInfo != null)
			{
				runInfo.bool_2 = binaryReader_0.ReadByte() == 1;
			}
			break;
		case sprオ.const_19:
			wordAttrCollection_0.SetAttr(170, ToFlagValue((byte)binaryReader_0.ReadByte(), 170));
			break;
		case sprオ.const_20:
			wordAttrCollection_0.SetAttr(265, ToFlagValue((byte)binaryReader_0.ReadByte(), 265));
			break;
		case sprオ.const_22:
			wordAttrCollection_0.SetAttr(250, ToFlagValue((byte)binaryReader_0.ReadByte(), 250));
			break;
		case sprオ.const_23:
			wordAttrCollection_0.SetAttr(260, ToFlagValue((byte)binaryReader_0.ReadByte(), 260));
			break;
		case sprオ.const_8:
			wordAttrCollection_0.SetAttr(60, ToFlagValue((byte)binaryReader_0.ReadByte(), 60));
			break;
		case sprオ.const_9:
			wordAttrCollection_0.SetAttr(70, ToFlagValue((byte)binaryReader_0.ReadByte(), 70));
			break;
		case sprオ.const_10:
			wordAttrCollection_0.SetAttr(80, ToFlagValue((byte)binaryReader_0.ReadByte(), 80));
			break;
		case sprオ.const_11:
			wordAttrCollection_0.SetAttr(90, ToFlagValue((byte)binaryReader_0.ReadByte(), 90));
			break;
		case sprオ.const_12:
			wordAttrCollection_0.SetAttr(100, ToFlagValue((byte)binaryReader_0.ReadByte(), 100));
			break;
		case sprオ.const_13:
			wordAttrCollection_0.SetAttr(110, ToFlagValue((byte)binaryReader_0.ReadByte(), 110));
			break;
		case sprオ.const_14:
			wordAttrCollection_0.SetAttr(120, ToFlagValue((byte)binaryReader_0.ReadByte(), 120));
			break;
		case sprオ.const_15:
			wordAttrCollection_0.SetAttr(130, ToFlagValue((byte)binaryReader_0.ReadByte(), 130));
			break;
		case sprオ.const_25:
			wordAttrCollection_0.SetAttr(440, ToFlagValue((byte)binaryReader_0.ReadByte(), 440));
			break;
		case sprオ.const_24:
			wordAttrCollection_0.SetAttr(330, ToFlagValue((byte)binaryReader_0.ReadByte(), 330));
			break;
		case sprオ.const_67:
			wordAttrCollection_0.SetAttr(310, (TextEffect)binaryReader_0.ReadByte());
			break;
		case sprオ.const_26:
			wordAttrCollection_0.SetAttr(268, ToFlagValue((byte)binaryReader_0.ReadByte(), 268));
			break;
		case sprオ.const_69:
			wordAttrCollection_0.SetAttr(45, (sprヿ)binaryReader_0.ReadByte());
			break;
		case sprオ.const_68:
		{
			int byteValue = binaryReader_0.ReadByte();
			// Only the values 0, 1, 2 and 255 are stored; any other byte is consumed and dropped.
			if (byteValue == 0 || byteValue == 1 || byteValue == 2 || byteValue == 255)
			{
				wordAttrCollection_0.SetAttr(400, byteValue);
			}
			break;
		}
		case sprオ.const_74:
			wordAttrCollection_0.SetAttr(770, (WelriTec.Documents.Emphasis)reader.ReadByte());
			break;
		case sprオ.const_70:
		{
			int colorIndex = binaryReader_0.ReadByte();
			if (colorIndex >= 0 && colorIndex < ColorTable.list_0.Count)
			{
				Color color = ColorTable.list_0[colorIndex];
				wordAttrCollection_0.SetAttr(20, color);
			}
			break;
		}
		case sprオ.const_75:
			wordAttrCollection_0.SetAttr(140, ToUnderlineStyle(binaryReader_0.ReadByte()));
			break;
		case sprオ.const_76:
			wordAttrCollection_0.SetAttr(160, ValueConverter.smethod_1((EnumByteCode)binaryReader_0.ReadByte()));
			break;
		case sprオ.const_80:
			wordAttrCollection_0.SetAttr(300, ToFlagValue((byte)binaryReader_0.ReadByte(), 300));
			break;
		case sprオ.const_79:
			wordAttrCollection_0.SetAttr(210, (VerticalAlignment)binaryReader_0.ReadByte());
			break;
		case sprオ.const_82:
			break;
		case sprオ.const_81:
			binaryReader_0.ReadByte();
			break;
		case sprオ.const_83:
		case sprオ.const_180:
		case sprオ.const_304:
		case sprオ.const_305:
		case sprオ.const_306:
			break;
		case sprオ.const_179:
			ReadRevisionAuthor(CurrentFormat().InsertRevision);
			break;
		case sprオ.const_187:
			ReadRevisionAuthor(CurrentFormat().DeleteRevision);
			break;
		case sprオ.const_182:
			wordAttrCollection_0.SetAttr(200, (float)binaryReader_0.ReadInt16() / 2f);
			break;
		// const_199 and const_302 both feed key 190 with the same unsigned division by 2.
		case sprオ.const_199:
		case sprオ.const_302:
			wordAttrCollection_0.SetAttr(190, (float)binaryReader_0.ReadUInt16() / 2f);
			break;
		case sprオ.const_201:
			SetFontName(230, binaryReader_0.ReadInt16());
			break;
		case sprオ.const_202:
			SetFontName(235, binaryReader_0.ReadInt16());
			break;
		case sprオ.const_203:
			SetFontName(240, binaryReader_0.ReadInt16());
			break;
		case sprオ.const_205:
		case sprオ.const_232:
			break;
		case sprオ.const_228:
			ReadRevisionDate(CurrentFormat().InsertRevision);
			break;
		case sprオ.const_204:
			SetFontName(270, binaryReader_0.ReadInt16());
			break;
		case sprオ.const_206:
			wordAttrCollection_0.SetAttr(350, (float)binaryReader_0.ReadUInt16() / 2f);
			break;
		case sprオ.const_230:
			wordAttrCollection_0.SetAttr(30, binaryReader_0.ReadInt32());
			break;
		case sprオ.const_231:
			wordAttrCollection_0.SetAttr(40, binaryReader_0.ReadInt32());
			break;
		case sprオ.const_229:
			// Unlike const_238, this sets int_0 without touching bool_0.
			if (runInfo != null)
			{
				runInfo.int_0 = binaryReader_0.ReadInt32();
			}
			break;
		case sprオ.const_234:
			method_39(360);
			break;
		case sprオ.const_233:
			ReadRevisionDate(CurrentFormat().DeleteRevision);
			break;
		case sprオ.const_236:
			wordAttrCollection_0.SetAttr(450, ValueConverter.smethod_7(binaryReader_0.ReadInt32()));
			break;
		case sprオ.const_235:
			wordAttrCollection_0.SetAttr(160, ValueConverter.smethod_7(binaryReader_0.ReadInt32()));
			break;
		case sprオ.const_237:
			wordAttrCollection_0.SetAttr(480, binaryReader_0.ReadInt32());
			break;
		case sprオ.const_238:
			if (runInfo != null)
			{
				runInfo.int_0 = binaryReader_0.ReadInt32();
				runInfo.bool_0 = true;
			}
			break;
		case sprオ.const_267:
			wordAttrCollection_0.SetAttr(150, (float)binaryReader_0.ReadInt16() / 20f);
			break;
		case sprオ.const_239:
			if (runInfo != null)
			{
				runInfo.string_0 = docContext.method_9(binaryReader_0.ReadUInt16());
				runInfo.char_0 = (char)binaryReader_0.ReadUInt16();
				runInfo.bool_0 = true;
			}
			break;
		case sprオ.const_184:
			wordAttrCollection_0.SetAttr(460, (sprヹ)binaryReader_0.ReadByte());
			wordAttrCollection_0.SetAttr(470, (int)binaryReader_0.ReadByte());
			break;
		case sprオ.const_183:
			wordAttrCollection_0.SetAttr(220, (float)binaryReader_0.ReadUInt16() / 2f);
			break;
		case sprオ.const_185:
			wordAttrCollection_0.SetAttr(290, (short)binaryReader_0.ReadUInt16());
			break;
		case sprオ.const_186:
			wordAttrCollection_0.SetAttr(340, (short)binaryReader_0.ReadUInt16());
			break;
		case sprオ.const_307:
			method_43(370);
			break;
		case sprオ.const_308:
			method_40(360);
			break;
		case sprオ.const_193:
			wordAttrCollection_0.SetAttr(380, (short)binaryReader_0.ReadUInt16());
			break;
		case sprオ.const_194:
			wordAttrCollection_0.SetAttr(390, (short)binaryReader_0.ReadUInt16());
			break;
		case sprオ.const_188:
			method_41(370);
			break;
		case sprオ.const_191:
		{
			// 1024 is treated as no value, which is the marker the writer uses for IsNoProof runs.
			int localeId = (short)binaryReader_0.ReadUInt16();
			if (localeId != 1024)
			{
				wordAttrCollection_0.SetAttr(380, (short)localeId);
			}
			break;
		}
		case sprオ.const_192:
		{
			int farEastLocaleId = (short)binaryReader_0.ReadUInt16();
			if (farEastLocaleId != 1024)
			{
				wordAttrCollection_0.SetAttr(390, (short)farEastLocaleId);
			}
			break;
		}
		case sprオ.const_195:
			wordAttrCollection_0.SetAttr(490, (spr㑏)binaryReader_0.ReadInt16());
			break;
		case sprオ.const_196:
		{
			CharacterFormat characterFormat = wordAttrCollection_0 as CharacterFormat;
			// Key 50 is set even when method_19 finds no style; the style id is copied only when
			// the lookup succeeds.
			int styleIndex = (short)binaryReader_0.ReadInt16();
			wordAttrCollection_0.SetAttr(50, styleIndex);
			Style style = wordAttrCollection_0.Document.Styles.method_19(styleIndex, false);
			if (style != null)
			{
				characterFormat.method_89(style.StyleId);
			}
			break;
		}
		case sprオ.const_197:
		{
			// One font index fills all four font keys (230, 270, 235, 240) with the same name.
			string fontName = docContext.method_9(binaryReader_0.ReadInt16());
			wordAttrCollection_0.SetAttr(230, fontName);
			wordAttrCollection_0.SetAttr(270, fontName);
			wordAttrCollection_0.SetAttr(235, fontName);
			wordAttrCollection_0.SetAttr(240, fontName);
			break;
		}
		case sprオ.const_198:
		{
			// One language value fills keys 380, 340 and 390 together.
			short languageId = (short)binaryReader_0.ReadUInt16();
			wordAttrCollection_0.SetAttr(380, languageId);
			wordAttrCollection_0.SetAttr(340, languageId);
			wordAttrCollection_0.SetAttr(390, languageId);
			break;
		}
		case sprオ.const_189:
		case sprオ.const_190:
		case sprオ.const_299:
		case sprオ.const_301:
			break;
		case sprオ.const_309:
			ReadFormatFlags(reader);
			break;
		case sprオ.const_84:
			ReadIntPair(reader);
			break;
		case sprオ.const_310:
			method_45(new CharacterFormat(document_0));
			break;
		case sprオ.const_360:
			method_54(this, reader, size, PropertyMarker.const_0);
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Empty or null names from the lookup leave the key unset rather than storing an empty string.
	/// </summary>
	private void SetFontName(int key, int fontIndex)
	{
		string text = (method_55() ? spr㑹.smethod_0(fontIndex) : docContext.method_10(fontIndex));
		if (!string.IsNullOrEmpty(text))
		{
			wordAttrCollection_0.SetAttr(key, text);
		}
	}

	/// <summary>
	/// Layout: bit 0, bit 1, bits 8 to 10 (mask 0x700) shifted down into the sprヺ field, bit 12,
	/// then an Int32. Bits 8 to 10 are read back, so field values 0 to 7 survive the round trip.
	/// </summary>
	private void ReadFormatFlags(BinaryReader reader)
	{
		FormatFlags flags = new FormatFlags();
		int bits = reader.ReadUInt16();
		flags.method_1((bits & 1) != 0);
		flags.method_3((bits & 2) != 0);
		flags.method_5((sprヺ)((bits & 0x700) >> 8));
		flags.method_7((bits & 0x1000) != 0);
		flags.method_9(reader.ReadInt32());
		wordAttrCollection_0.SetAttr(780, flags);
	}

	/// <summary>
	/// The length byte 6 covers the 2-byte bit field plus the Int32. For example, method_0 true,
	/// method_4 equal to 3 and method_6 true give 1 | 0x300 | 0x1000 = 0x1301.
	/// </summary>
	private void WriteFormatFlags(FormatFlags flags)
	{
		spr㑯_0.method_5(sprオ.const_309);
		spr㑯_0.Write((byte)6);
		int value = 0;
		value = (flags.method_0() ? 1 : 0) | (flags.method_2() ? 2 : 0) | ((int)flags.method_4() << 8) | (flags.method_6() ? 4096 : 0);
		spr㑯_0.Write((ushort)value);
		spr㑯_0.Write(flags.method_8());
	}

	/// <summary>
	/// The first Int32 goes to method_2 and the second to method_0; the record is stored only when
	/// method_3 is non-zero afterwards, so zero records vanish on input.
	/// </summary>
	private void ReadIntPair(BinaryReader reader)
	{
		IntPairRecord record = new IntPairRecord();
		record.method_2(reader.ReadInt32());
		record.method_0(reader.ReadInt32());
		if (record.method_3() != 0)
		{
			wordAttrCollection_0.SetAttr(880, record);
		}
	}

	/// <summary>
	/// The length byte 8 covers two Int32 values, written as method_3 then method_1, the same order
	/// ReadIntPair consumes them.
	/// </summary>
	private void WriteIntPair(IntPairRecord record)
	{
		spr㑯_0.method_5(sprオ.const_84);
		spr㑯_0.Write((byte)8);
		spr㑯_0.Write(record.method_3());
		spr㑯_0.Write(record.method_1());
	}

	/// <summary>
	/// The two-byte index is read even when the revision is null, so the stream position stays the
	/// same either way.
	/// </summary>
	private void ReadRevisionAuthor(EditRevision revision)
	{
		int authorIndex = binaryReader_0.ReadInt16();
		if (revision != null)
		{
			revision.Author = base.spr㑖_0.method_1(authorIndex);
		}
	}

	/// <summary>
	/// The date is consumed before the null check for the same reason as the author index.
	/// </summary>
	private void ReadRevisionDate(EditRevision revision)
	{
		DateTime dateTime = spr㐵.smethod_2(binaryReader_0);
		if (revision != null)
		{
			revision.DateTime = dateTime;
		}
	}

	/// <summary>
	/// Maps 0 to azg, 1 to azh, 128 to azi, 129 to azj and any other byte to azh.
	/// </summary>
	private FlagValue ToFlagValue(int code, short key)
	{
		if (code != 0 && code != 1)
		{
			return code switch
			{
				128 => FlagValue.azi, 
				129 => FlagValue.azj, 
				_ => FlagValue.azh, 
			};
		}
		return (code == 0) ? FlagValue.azg : FlagValue.azh;
	}

	/// <summary>
	/// Listed codes pass through unchanged; any other byte, for example one that matches no listed
	/// member, becomes None.
	/// </summary>
	private UnderlineStyle ToUnderlineStyle(int code)
	{
		return (UnderlineStyle)code switch
		{
			UnderlineStyle.DashLong => UnderlineStyle.DashLong, 
			UnderlineStyle.WavyDouble => UnderlineStyle.WavyDouble, 
			UnderlineStyle.None => UnderlineStyle.None, 
			UnderlineStyle.Single => UnderlineStyle.Single, 
			UnderlineStyle.Words => UnderlineStyle.Words, 
			UnderlineStyle.Double => UnderlineStyle.Double, 
			UnderlineStyle.Dotted => UnderlineStyle.Dotted, 
			UnderlineStyle.Thick => UnderlineStyle.Thick, 
			UnderlineStyle.Dash => UnderlineStyle.Dash, 
			UnderlineStyle.DotDash => UnderlineStyle.DotDash, 
			UnderlineStyle.DotDotDash => UnderlineStyle.DotDotDash, 
			UnderlineStyle.Wavy => UnderlineStyle.Wavy, 
			UnderlineStyle.DottedHeavy => UnderlineStyle.DottedHeavy, 
			UnderlineStyle.DashHeavy => UnderlineStyle.DashHeavy, 
			UnderlineStyle.DotDashHeavy => UnderlineStyle.DotDashHeavy, 
			UnderlineStyle.DotDotDashHeavy => UnderlineStyle.DotDotDashHeavy, 
			UnderlineStyle.WavyHeavy => UnderlineStyle.WavyHeavy, 
			_ => UnderlineStyle.None, 
		};
	}

	/// <summary>
	/// A hard cast, so a non-CharacterFormat in wordAttrCollection_0 throws InvalidCastException
	/// here.
	/// </summary>
	private CharacterFormat CurrentFormat()
	{
		return (CharacterFormat)wordAttrCollection_0;
	}
}

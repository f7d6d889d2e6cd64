/*
 * Translates paragraph properties between a ParagraphFormat attribute collection and the binary
 * sprm byte form, in both directions. Reading goes through ApplyParagraphBytes or ApplyRecord.
 * These set brn and tableInfo and then hand the bytes to the ByteSprmStream that was built with
 * this object as its ISprmVisitor, while ApplySprm decodes each Pap operand into attribute keys,
 * frame attributes, list data or table flags. Writing goes through ApplyProperties, which
 * BuildParagraphBytes calls directly for a conditional style and each of its per-condition
 * formats. Both directions share brn as the current target collection and tableInfo as table
 * state, so these must be set before each pass. Lengths in twips are divided by 20 into points on
 * reading and multiplied by 20 on writing.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.BinaryDoc;

using System.Collections.Generic;

internal class ParagraphSprmApplier : AttrWriterBase, ISprmVisitor
{
	/// <summary>
	/// Builds the sprm stream once from the reader, with this instance as its visitor; every later
	/// read pass reuses it.
	/// </summary>
	internal ParagraphSprmApplier(BinaryReader reader, sprᰨ owner) : base(owner)
	{
		this.sprmStream = new ByteSprmStream(this, reader);
	}

	/// <summary>
	/// When the format belongs to a Paragraph that has a paragraph style, the style's position in
	/// the document styles replaces format.Istd before the bytes are built, and a position of 4095
	/// is stored as 0. Formats with other owners keep whatever Istd they already hold.
	/// </summary>
	internal ParagraphPropertyBlock CreateRecord(ParagraphFormat format, sprᰬ table)
	{
		if (format.OwnerBase is Paragraph && ((Paragraph)format.OwnerBase).ParaStyle != null)
		{
			int istd = format.Document.Styles.ᜁ((Style)((Paragraph)format.OwnerBase).ParaStyle);
			if (istd == 4095)
			{
				istd = 0;
			}
			format.Istd = istd;
		}
		// Istd is read after the update above, so the record carries the resolved style index next
		// to the serialized bytes.
		return new ParagraphPropertyBlock(format.Istd, this.SerializeParagraph(format, table));
	}

	internal byte[] SerializeParagraph(ParagraphFormat format, sprᰬ table)
	{
		// Table state is stored first because ApplyProperties writes table sprms only when
		// tableInfo is non-null.
		this.tableInfo = table;
		return base.ᜀ((WordAttrCollection)format);
	}

	internal void ApplyRecord(ParagraphPropertyBlock record, ParagraphFormat format, sprᰬ table)
	{
		// Istd is set before the bytes are applied, so a PIstd sprm inside the bytes overrides the
		// record's value.
		format.Istd = record.ᜁ();
		this.ApplyParagraphBytes(record.ᜃ(), format, table);
	}

	internal void ApplyParagraphBytes(byte[] data, ParagraphFormat format, sprᰬ table)
	{
		// Target and table state must be set before the stream is read, because ApplySprm writes
		// into brn and tableInfo.
		this.SetParagraphFormat(format, table);
		this.sprmStream.ᜀ(data);
		this.ResetState();
	}

	internal void ApplyBytesToParagraph(byte[] data, ConditionalStyle style)
	{
		// brr keeps the conditional style and brn its ParaPr; tableInfo is left as an earlier call
		// set it.
		this.brr = style;
		this.brn = style.ParaPr;
		this.sprmStream.ᜀ(data);
	}

	internal void SetParagraphFormat(ParagraphFormat format, sprᰬ table)
	{
		this.brn = format;
		this.tableInfo = table;
	}

	internal void ResetState()
	{
	}

	/// <summary>
	/// Operands of non-Pap sprms are ignored, and the sprm is reported as handled by returning
	/// true. Listed Pap codes read their operand and return true, while unlisted codes go to
	/// ApplyMappedSprm, whose false result marks the sprm as not recognised.
	/// </summary>
	public bool ApplySprm(SprmCode sprm, SprmType type, int length, BinaryReader reader)
	{
		if (type != SprmType.Pap)
		{
			return true;
		}
		// Kept in bro so that the helper methods called from these cases read from the same
		// reader.
		this.bro = reader;
		switch (sprm)
		{
		case SprmCode.PIstd:
		{
			// The style index is stored both on the Istd property and under attribute key 1000.
			int istd = this.bro.ReadInt16();
			this.ParaFormat.Istd = istd;
			this.brn.SetAttr(1000, istd);
			break;
		}
		case SprmCode.PIstdPermute:
		{
			// The leading byte is skipped, then the first and last style indices are read,
			// followed by last - first + 1 replacement indices. Example: first 10 and last 12 read
			// three values, and an Istd of 11 becomes the second of them. An Istd equal to first,
			// or a last below first (empty array), leaves Istd unchanged.
			reader.ReadByte();
			int first = reader.ReadUInt16();
			int last = reader.ReadUInt16();
			int[] permutation = new int[(last >= first) ? (last - first + 1) : 0];
			for (int i = 0; i < permutation.Length; i++)
			{
				permutation[i] = reader.ReadUInt16();
			}
			if (this.ParaFormat.Istd > first && this.ParaFormat.Istd <= last)
			{
				this.ParaFormat.Istd = permutation[this.ParaFormat.Istd - first];
			}
			break;
		}
		case SprmCode.PJc:
			// PJc lands in key 1610 and PJcEx in key 1020; ApplyProperties writes key 1020 back
			// out as PJc through WriteJustification.
			this.brn.SetAttr(1610, (HorizontalAlignment)this.bro.ReadByte());
			break;
		case SprmCode.PJcEx:
			this.brn.SetAttr(1020, (HorizontalAlignment)this.bro.ReadByte());
			break;
		case SprmCode.PFSideBySide:
			this.brn.SetAttr(1030, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFKeep:
			this.brn.SetAttr(1040, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFKeepFollow:
			this.brn.SetAttr(1050, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFPageBreakBefore:
			this.brn.SetAttr(1060, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFNoLineNumb:
			this.brn.SetAttr(1130, this.bro.ReadByte() == 1);
			break;
		// Table sprms are recorded only when table info was supplied. A set flag raises the depth
		// ᜃ to 1 only while it is still 0, so a depth already set by PItap is kept.
		case SprmCode.PFInTable:
			if (this.tableInfo != null)
			{
				bool inTable = this.bro.ReadByte() == 1;
				if (inTable && this.tableInfo.ᜃ == 0)
				{
					this.tableInfo.ᜃ = 1;
				}
			}
			break;
		case SprmCode.PFTtp:
			if (this.tableInfo != null)
			{
				this.tableInfo.lvr = this.bro.ReadByte() == 1;
			}
			break;
		case SprmCode.PSubTableEndOfCell:
			if (this.tableInfo != null)
			{
				this.tableInfo.ᜂ = this.bro.ReadByte() == 1;
			}
			break;
		case SprmCode.PSubTableEndOfRow:
			if (this.tableInfo != null)
			{
				this.tableInfo.lvs = this.bro.ReadByte() == 1;
			}
			break;
		case SprmCode.PItap:
			if (this.tableInfo != null)
			{
				// A depth outside 0..1000 is replaced by 1, so -3 and 5000 both become 1.
				this.tableInfo.ᜃ = this.bro.ReadInt32();
				if (this.tableInfo.ᜃ < 0 || this.tableInfo.ᜃ > 1000)
				{
					this.tableInfo.ᜃ = 1;
				}
			}
			break;
		// These codes are accepted without reading their operand here.
		case SprmCode.PTableProps:
		case SprmCode.PAnld:
		case SprmCode.PIpgp:
		case SprmCode.PCrLf:
		case SprmCode.PIncLvl:
		case SprmCode.PTIstdInfo:
			break;
		case SprmCode.PRsid:
		{
			// Only the values 0 and 1 change key 1580; any other value leaves it untouched.
			int rsid = this.bro.ReadInt32();
			if (rsid == 0)
			{
				this.brn.SetAttr(1580, false);
			}
			else if (rsid == 1)
			{
				this.brn.SetAttr(1580, true);
			}
			break;
		}
		case SprmCode.PFNoAutoHyph:
			this.brn.SetAttr(1410, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFLockAnchor:
			this.ParaFormat.Frame.SetAttr(5, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFWidowControl:
			this.brn.SetAttr(1470, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFKinsoku:
			this.brn.SetAttr(1070, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFWordWrap:
			this.brn.SetAttr(1080, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFOverflowPunct:
			this.brn.SetAttr(1090, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFTopLinePunct:
			this.brn.SetAttr(1100, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFAutoSpaceDE:
			this.brn.SetAttr(1240, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFAutoSpaceDN:
			this.brn.SetAttr(1250, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFBiDi:
			this.ParaFormat.IsBidi = this.bro.ReadByte() == 1;
			break;
		case SprmCode.PFNumRMIns:
			// PFNumRMIns and PNumRM share one ListLevel2 under key 1125, which is created by
			// whichever of the two sprms arrives first.
			if (this.ParaFormat.ᜐ(1125) == null)
			{
				this.ParaFormat.SetAttr(1125, new ListLevel2());
			}
			((ListLevel2)this.ParaFormat.ᜐ(1125)).ᜁ(reader.ReadByte() != 0);
			break;
		case SprmCode.PFUsePgsuSettings:
			this.brn.SetAttr(1260, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFAdjustRight:
			this.brn.SetAttr(1270, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PNoSpaceBetweenSameStyle:
			this.brn.SetAttr(1022, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFMirrorIndents:
			this.brn.SetAttr(1145, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PWr:
			this.ParaFormat.Frame.SetAttr(18, (FrameTextWrap)this.bro.ReadByte());
			break;
		case SprmCode.POutLvl:
			this.brn.SetAttr(1280, this.bro.ReadByte());
			break;
		case SprmCode.PWall:
			// The operand byte is consumed and discarded.
			this.bro.ReadByte();
			break;
		case SprmCode.PWHeightAbs:
		{
			// The sign picks the rule: a positive height is Exact, zero is Auto, and a negative
			// height is AtLeast with the negative value stored as it is, e.g. -400 stores -400
			// with AtLeast.
			int height = this.bro.ReadInt16();
			if (height > 0)
			{
				this.ParaFormat.Frame.SetAttr(6, (short)height);
				this.ParaFormat.Frame.SetAttr(7, FrameSizeRule.Exact);
			}
			else if (height == 0)
			{
				this.ParaFormat.Frame.SetAttr(6, (short)0);
				this.ParaFormat.Frame.SetAttr(7, FrameSizeRule.Auto);
			}
			else
			{
				this.ParaFormat.Frame.SetAttr(6, (short)height);
				this.ParaFormat.Frame.SetAttr(7, FrameSizeRule.AtLeast);
			}
			break;
		}
		case SprmCode.PDcs:
		{
			// The low 3 bits give the drop cap position and bits 3 to 7 give the second value, so
			// 25 yields position 1 and 3.
			int dropCap = this.bro.ReadInt16();
			this.ParaFormat.Frame.SetAttr(20, (DropCapPosition)(dropCap & 7));
			this.ParaFormat.Frame.SetAttr(21, (dropCap & 248) >> 3);
			break;
		}
		// The plain and Ex shading and border sprms target the same attribute keys through
		// different helper methods.
		case SprmCode.PShd:
			this.ᜇ(1460);
			break;
		case SprmCode.PShdEx:
			this.ᜅ(1460);
			break;
		case SprmCode.PBrcTop:
			this.ᜆ(1350);
			break;
		case SprmCode.PBrcLeft:
			this.ᜆ(1360);
			break;
		case SprmCode.PBrcBottom:
			this.ᜆ(1370);
			break;
		case SprmCode.PBrcRight:
			this.ᜆ(1380);
			break;
		case SprmCode.PBrcBetween:
			this.ᜆ(1390);
			break;
		case SprmCode.PBrcBar:
			this.ᜆ(1400);
			break;
		case SprmCode.PBrcTopEx:
			this.ᜄ(1350);
			break;
		case SprmCode.PBrcLeftEx:
			this.ᜄ(1360);
			break;
		case SprmCode.PBrcBottomEx:
			this.ᜄ(1370);
			break;
		case SprmCode.PBrcRightEx:
			this.ᜄ(1380);
			break;
		case SprmCode.PBrcBetweenEx:
			this.ᜄ(1390);
			break;
		case SprmCode.PDxaAbs:
			this.ᜁ(3, 8);
			break;
		case SprmCode.PDyaAbs:
			this.ᜂ(4, 15);
			break;
		case SprmCode.PDxaWidth:
			this.ParaFormat.Frame.SetAttr(17, this.bro.ReadInt16());
			break;
		case SprmCode.PDyaFromText:
			this.ParaFormat.Frame.SetAttr(16, this.bro.ReadInt16());
			break;
		case SprmCode.PDxaFromText:
			this.ParaFormat.Frame.SetAttr(9, this.bro.ReadInt16());
			break;
		case SprmCode.PFNoAllowOverlap:
			this.ParaFormat.Frame.SetAttr(13, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFrameTextFlow:
			this.ParaFormat.Frame.SetAttr(14, (TextDirection)this.bro.ReadInt16());
			break;
		case SprmCode.PWAlignFont:
			this.brn.SetAttr(1510, (TextAlignment)this.bro.ReadUInt16());
			break;
		case SprmCode.PPc:
			this.ᜃ(11, 12);
			break;
		case SprmCode.PDxaRight:
			// Twips become points, so 360 becomes 18f. The right indent is stored without the
			// limit that SetMeasurement applies to the left indents.
			this.brn.SetAttr(1150, this.bro.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaLeft:
			this.SetMeasurement(1160, this.bro.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaLeft1:
			this.SetMeasurement(1170, this.bro.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaRight80:
			this.brn.SetAttr(1630, this.bro.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaLeft80:
			this.SetMeasurement(1620, this.bro.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaLeft180:
			this.SetMeasurement(1640, this.bro.ReadInt16() / 20f);
			break;
		case SprmCode.PNestEx:
			// PNestEx and PNest add a signed delta to the current value instead of replacing it.
			this.AddToIntAttr(1160);
			break;
		case SprmCode.PNest:
			this.AddToIntAttr(1620);
			break;
		case SprmCode.PDyaBefore:
			this.brn.SetAttr(1200, this.bro.ReadInt16() / 20f);
			break;
		case SprmCode.PDyaAfter:
			this.brn.SetAttr(1220, this.bro.ReadInt16() / 20f);
			break;
		case SprmCode.PFBeforeAuto:
			this.brn.SetAttr(1210, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PFAfterAuto:
			this.brn.SetAttr(1230, this.bro.ReadByte() == 1);
			break;
		case SprmCode.PDyaLine:
		{
			// The operand is two shorts: the line value and a multiple flag. A negative line means
			// Exactly whatever the flag says; otherwise the flag picks Multiple or AtLeast.
			// Example: -240 gives Exactly and -12f, while 240 with flag 1 gives Multiple and 12f.
			int line = this.bro.ReadInt16();
			bool multiple = this.bro.ReadInt16() != 0;
			LineSpacingRule rule;
			if (line < 0)
			{
				rule = LineSpacingRule.Exactly;
			}
			else if (multiple)
			{
				rule = LineSpacingRule.Multiple;
			}
			else
			{
				rule = LineSpacingRule.AtLeast;
			}
			this.brn.SetAttr(1655, rule);
			this.brn.SetAttr(1650, line / 20f);
			break;
		}
		case SprmCode.PIlfo:
		{
			int listIndex = this.bro.ReadInt16();
			// The value 2047 is stored as list index 0.
			if (listIndex == 2047)
			{
				listIndex = 0;
			}
			this.brn.SetAttr(1120, listIndex);
			break;
		}
		case SprmCode.PIlvl:
		{
			byte level = this.bro.ReadByte();
			// Any byte for which ListLevel.ᜆ returns false is stored as level 0.
			if (!ListLevel.ᜆ((int)level))
			{
				level = 0;
			}
			this.ParaFormat.SetAttr(1110, (int)level);
			break;
		}
		case SprmCode.PNumRM:
			if (this.ParaFormat.ᜐ(1125) == null)
			{
				this.ParaFormat.SetAttr(1125, new ListLevel2());
			}
			this.ReadListLevel((ListLevel2)this.ParaFormat.ᜐ(1125));
			break;
		case SprmCode.PChgTabs:
			// The two tab sprms differ only in the boolean passed to TabCollectionCodec.
			TabCollectionCodec.ᜀ(this.bro, this.ParaFormat.Tabs, false);
			break;
		case SprmCode.PChgTabsWithTolerance:
			TabCollectionCodec.ᜀ(this.bro, this.ParaFormat.Tabs, true);
			break;
		case SprmCode.PCnf:
			// Passes this instance as the visitor, together with the operand length and the
			// paragraph type.
			this.ᜀ((ISprmVisitor)this, reader, length, TableStylePrType.Para);
			break;
		case SprmCode.PPropRMark:
			this.ᜁ((WordAttrCollection)new ParagraphFormat((IDocument)this.brs));
			break;
		default:
			return this.ApplyMappedSprm(sprm, reader);
		}
		return true;
	}

	/// <summary>
	/// Falls back to the static sprmToAttr table and returns false when the sprm has no entry
	/// there, leaving its operand unread. Keys 1155, 1165, 1175, 1205 and 1225 are read as
	/// hundredths, so 150 becomes 1.5f; any other mapped key stores the short as a float.
	/// </summary>
	private bool ApplyMappedSprm(SprmCode sprm, BinaryReader reader)
	{
		object attr = DictionaryHelper.ᜀ(sprmToAttr, (object)sprm);
		if (attr == null)
		{
			return false;
		}
		int key = (int)attr;
		switch (key)
		{
		case 1155:
		case 1165:
		case 1175:
		case 1205:
		case 1225:
			this.ParaFormat.SetAttr(key, reader.ReadInt16() / 100f);
			break;
		default:
			this.ParaFormat.SetAttr(key, (float)reader.ReadInt16());
			break;
		}
		return true;
	}

	/// <summary>
	/// Values of MaxMeasurement points or more are dropped, which leaves any earlier value for the
	/// key in place.
	/// </summary>
	private void SetMeasurement(int key, float value)
	{
		if (value < MaxMeasurement)
		{
			this.brn.SetAttr(key, value);
		}
	}

	private void AddToIntAttr(int key)
	{
		// Adds a signed delta to the int stored under key and clamps the result at zero, so a
		// current 100 with a delta of -150 stores 0. The key must already hold an int value, or
		// the cast fails.
		int delta = this.bro.ReadInt16();
		int current = (int)this.brn.bou(key);
		int sum = current + delta;
		this.brn.SetAttr(key, (sum >= 0) ? sum : 0);
	}

	/// <summary>
	/// Rewinds the shared writer to 0 and writes the base ParaPr. Then, for each condition that has
	/// its own ParaPr, it writes a PCnf header and the nested properties, and passes the header's
	/// position back to base. brn is left on the last collection written.
	/// </summary>
	internal byte[] BuildParagraphBytes(ConditionalStyle style)
	{
		this.brp.BaseStream.Position = 0L;
		this.brn = style.ParaPr;
		this.ApplyProperties();
		foreach (ConditionalFormattingCode conditionalFormattingCode in style.ᜄ().Keys)
		{
			ConditionalFormatting conditionalFormatting = style.ᜄ()[conditionalFormattingCode];
			if (conditionalFormatting.ParaPr != null)
			{
				long position = base.ᜀ(SprmCode.PCnf, conditionalFormattingCode);
				this.brn = conditionalFormatting.ParaPr;
				this.ApplyProperties();
				base.ᜀ(position);
			}
		}
		return this.bry();
	}

	/// <summary>
	/// Writes one pass over brn. The base receives specialAttrKeys first, and WriteParagraphSprm
	/// handles exactly those four keys.
	/// </summary>
	protected override void ApplyProperties()
	{
		this.ᜀ(specialAttrKeys);
		WordAttrCollection changedFormat = null;
		// When the format has a tracked change and bsb() is false, the revision copy is written as
		// the properties, and the current collection is kept in changedFormat for the PPropRMark
		// step at the end.
		if (((ParagraphFormat)this.brn).IsChangedFormat && !this.bsb())
		{
			changedFormat = this.brn;
			this.brn = this.brn.FormatRevision.ᜀ();
		}
		// Each stored key and value pair is written as its own sprm. Keys without a case go
		// through attrToSprm and are skipped when they have no mapping.
		for (int i = 0; i < this.brn.Count; i++)
		{
			int key = this.brn.dwl(i);
			object value = this.brn.dwm(i);
			switch (key)
			{
			case 20:
				base.ᜀ(value);
				break;
			case 40:
				this.ᜁ(value);
				break;
			case 1000:
				// The style index is written only when bsb() is true and a base format exists; the
				// index is that of the owning Style in DocStyleCollection.
				if (this.bsb() && ((ParagraphFormat)this.brn).BaseFormat != null)
				{
					Style style = ((ParagraphFormat)this.brn).BaseFormat.OwnerBase as Style;
					int styleIndex = this.brn.Document.Styles.DocStyleCollection.ᜁ(style);
					this.ᜄ(SprmCode.PIstd, (object)styleIndex);
				}
				break;
			case 1020:
				this.WriteJustification((HorizontalAlignment)value);
				break;
			case 1030:
				this.ᜁ(SprmCode.PFSideBySide, value);
				break;
			case 1040:
				this.ᜁ(SprmCode.PFKeep, value);
				break;
			case 1050:
				this.ᜁ(SprmCode.PFKeepFollow, value);
				break;
			case 1060:
				this.ᜁ(SprmCode.PFPageBreakBefore, value);
				break;
			case 1070:
				this.ᜁ(SprmCode.PFKinsoku, value);
				break;
			case 1080:
				this.ᜁ(SprmCode.PFWordWrap, value);
				break;
			case 1090:
				this.ᜁ(SprmCode.PFOverflowPunct, value);
				break;
			case 1100:
				this.ᜁ(SprmCode.PFTopLinePunct, value);
				break;
			case 1125:
				this.WriteListLevel();
				break;
			case 1130:
				this.ᜁ(SprmCode.PFNoLineNumb, value);
				break;
			case 1140:
			{
				TabCollection tabs = this.ParaFormat.Tabs;
				if (tabs != null)
				{
					TabCollectionCodec.ᜀ(tabs, this.brp);
				}
				break;
			}
			case 1145:
				this.ᜁ(SprmCode.PFMirrorIndents, (object)(bool)value);
				break;
			case 1150:
				// Indent points become twips with rounding, so 18.5f gives 370. In bidi paragraphs
				// the left and right sprms swap.
				this.WriteDirectionalIndent((int)Math.Round((float)value * 20f), SprmCode.PDxaRight80, SprmCode.PDxaLeft80);
				break;
			case 1155:
				this.ᜂ(SprmCode.PDxcRight, value, 100f);
				break;
			case 1160:
				this.WriteDirectionalIndent((int)Math.Round((float)value * 20f), SprmCode.PDxaLeft80, SprmCode.PDxaRight80);
				break;
			case 1165:
				this.ᜂ(SprmCode.PDxcLeft, value, 100f);
				break;
			case 1170:
				this.ᜂ(SprmCode.PDxaLeft180, value, 20f);
				break;
			case 1175:
				this.ᜂ(SprmCode.PDxcLeft1, value, 100f);
				break;
			case 1200:
				this.ᜂ(SprmCode.PDyaBefore, value, 20f);
				break;
			case 1205:
				this.ᜂ(SprmCode.PDylBefore, value, 100f);
				break;
			case 1210:
				this.ᜁ(SprmCode.PFBeforeAuto, value);
				break;
			case 1220:
				this.ᜂ(SprmCode.PDyaAfter, value, 20f);
				break;
			case 1225:
				this.ᜂ(SprmCode.PDylAfter, value, 100f);
				break;
			case 1230:
				this.ᜁ(SprmCode.PFAfterAuto, value);
				break;
			case 1240:
				this.ᜁ(SprmCode.PFAutoSpaceDE, value);
				break;
			case 1250:
				this.ᜁ(SprmCode.PFAutoSpaceDN, value);
				break;
			case 1260:
				this.ᜁ(SprmCode.PFUsePgsuSettings, value);
				break;
			case 1270:
				this.ᜁ(SprmCode.PFAdjustRight, value);
				break;
			case 1280:
				this.ᜅ(SprmCode.POutLvl, value);
				break;
			case 1410:
				this.ᜁ(SprmCode.PFNoAutoHyph, value);
				break;
			case 1460:
				this.ᜂ(SprmCode.PShd, value);
				break;
			case 1470:
				this.ᜁ(SprmCode.PFWidowControl, value);
				break;
			case 1510:
				this.ᜄ(SprmCode.PWAlignFont, value);
				break;
			case 1560:
				this.ᜁ(SprmCode.PFBiDi, (object)(bool)value);
				break;
			default:
				this.TryWriteMappedSprm(key, value);
				break;
			}
		}
		// List sprms follow the attribute loop. A revision pass writes the revision copy of the
		// list format with isRevision set.
		if (this.brn.OwnerBase is Paragraph)
		{
			if (changedFormat == null)
			{
				this.WriteListFormat(((Paragraph)this.brn.OwnerBase).ListFormat, false);
			}
			else
			{
				ListFormat revision = ((Paragraph)this.brn.OwnerBase).ListFormat.FormatRevision.ᜀ() as ListFormat;
				this.WriteListFormat(revision, true);
			}
		}
		else if (this.brn.OwnerBase is ParagraphStyle)
		{
			if (changedFormat == null)
			{
				this.WriteListFormat(((ParagraphStyle)this.brn.OwnerBase).ListFormat, false);
			}
			else
			{
				ListFormat revision = ((ParagraphStyle)this.brn.OwnerBase).ListFormat.FormatRevision.ᜀ() as ListFormat;
				this.WriteListFormat(revision, true);
			}
		}
		this.bsc();
		// Table flags are written after the attributes; PFInTable and PItap are both written
		// whenever the depth is non-zero.
		if (this.tableInfo != null)
		{
			if (this.tableInfo.ᜂ)
			{
				this.brp.WriteSprmFlag(SprmCode.PSubTableEndOfCell, this.tableInfo.ᜂ);
			}
			if (this.tableInfo.lvs)
			{
				this.brp.WriteSprmFlag(SprmCode.PSubTableEndOfRow, this.tableInfo.lvs);
			}
			if (this.tableInfo.ᜃ != 0)
			{
				this.brp.WriteSprmFlag(SprmCode.PFInTable, true);
			}
			if (this.tableInfo.lvr)
			{
				this.brp.WriteSprmFlag(SprmCode.PFTtp, this.tableInfo.lvr);
			}
			if (this.tableInfo.ᜃ != 0)
			{
				this.brp.WriteSprmInt(SprmCode.PItap, this.tableInfo.ᜃ);
			}
		}
		// Indent, justification, spacing and revision sprms come last, after the table flags.
		base.ᜀ(SprmCode.PDxaRight, 1150, 20f);
		base.ᜀ(SprmCode.PDxaLeft, 1160, 20f);
		base.ᜀ(SprmCode.PDxaLeft1, 1170, 20f);
		this.ᜆ(SprmCode.PJcEx, 1020);
		this.ᜊ(SprmCode.PNoSpaceBetweenSameStyle, 1022);
		this.ᜋ(SprmCode.PRsid, 1580);
		if (changedFormat != null)
		{
			// brn is switched back to the original collection before PPropRMark is written, so
			// that call sees the changed format and brn is not left on the revision copy.
			this.brn = changedFormat;
			base.ᜀ(SprmCode.PPropRMark, SprmCode.PWall);
		}
	}

	/// <summary>
	/// There are three cases. A real list with a current list style goes to WriteStyleListFormat. A
	/// non-empty list without one writes only PIlvl, and only when key 0 is set. An empty list
	/// writes PIlvl when key 0 is set and then writes PIlfo 0.
	/// </summary>
	private void WriteListFormat(ListFormat listFormat, bool isRevision)
	{
		if (listFormat.ListType != ListType.NoList && !listFormat.IsEmptyList && listFormat.CurrentListStyle != null)
		{
			this.WriteStyleListFormat(listFormat, isRevision);
			return;
		}
		if (!listFormat.IsEmptyList)
		{
			if (listFormat.HasKey(0))
			{
				this.ᜅ(SprmCode.PIlvl, (object)listFormat.ListLevelNumber);
			}
			return;
		}
		if (listFormat.HasKey(0))
		{
			this.ᜅ(SprmCode.PIlvl, (object)listFormat.ListLevelNumber);
		}
		this.ᜄ(SprmCode.PIlfo, (object)0);
	}

	private void WriteStyleListFormat(ListFormat listFormat, bool isRevision)
	{
		string styleName = null;
		Style style = null;
		ParagraphFormat paragraphFormat = null;
		if (listFormat.OwnerParagraph != null)
		{
			paragraphFormat = listFormat.OwnerParagraph.Format;
			style = listFormat.OwnerParagraph.ParaStyle as Style;
			// For a revision, the style comes from the base format of the revision copy instead of
			// the paragraph's ParaStyle.
			if (isRevision)
			{
				paragraphFormat = paragraphFormat.FormatRevision.ᜀ() as ParagraphFormat;
				if (paragraphFormat.BaseFormat != null)
				{
					style = paragraphFormat.BaseFormat.OwnerBase as ParagraphStyle;
				}
				else
				{
					style = null;
				}
			}
			styleName = (style != null) ? style.Name : null;
		}
		// The index is looked up before the branch, so it is also available for the PIlfo sprm at
		// the end.
		int listIndex = listFormat.Document.ListStyles.ᜀ(listFormat, true);
		// A styled paragraph without its own list reference attaches the list to its style instead
		// of writing sprms. The style gets the list index, and the level too when the list style
		// has more than one level, and the list level records the style name. Nothing changes if
		// the style already has a list index other than -1.
		if (styleName != null && !paragraphFormat.HasListReference)
		{
			Document document = listFormat.OwnerParagraph.Document;
			ParagraphStyle paragraphStyle = style as ParagraphStyle;
			if (paragraphStyle.ListIndex != -1)
			{
				return;
			}
			ListStyle listStyle = listFormat.OwnerParagraph.Document.ListStyles.FindByName(listFormat.CustomStyleName);
			paragraphStyle.ListIndex = listIndex;
			document.Styles.ᜁ(paragraphStyle);
			if (listStyle.Levels.Count > 1)
			{
				paragraphStyle.ListLevel = listFormat.ListLevelNumber;
			}
			styleName = styleName.Replace(BookmarkStart.b("", 17), "");
			listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = styleName;
			return;
		}
		// Otherwise PIlvl and PIlfo are written only for the keys the list format holds.
		if (listFormat.HasKey(0))
		{
			this.ᜅ(SprmCode.PIlvl, (object)listFormat.ListLevelNumber);
		}
		if (listFormat.HasKey(1))
		{
			this.ᜄ(SprmCode.PIlfo, (object)listIndex);
		}
	}

	/// <summary>
	/// Counts the list styles that come before the first one whose Name equals CustomStyleName, or
	/// all of them if none matches. A null LFOStyleName returns that count plus 1. Otherwise the
	/// dictionary is created empty on each call, so the result is ListStyles.Count + 1; with three
	/// list styles it returns 4.
	/// </summary>
	private int GetListIndex(ListFormat listFormat)
	{
		Dictionary<int, Dictionary<int, string>> dictionary = new Dictionary<int, Dictionary<int, string>>();
		int nextIndex = 0;
		int listIndex = 0;
		if (listFormat.LFOStyleName == string.Empty || listFormat.CurrentListStyle.Name != string.Empty)
		{
			foreach (ListStyle listStyle in listFormat.Document.ListStyles)
			{
				if (listStyle.Name == listFormat.CustomStyleName)
				{
					break;
				}
				listIndex++;
			}
		}
		if (listFormat.LFOStyleName == null)
		{
			listIndex++;
			return listIndex;
		}
		if (nextIndex == 0)
		{
			nextIndex = listFormat.Document.ListStyles.Count + 1;
		}
		if (dictionary.ContainsKey(listIndex))
		{
			Dictionary<int, string> names = dictionary[listIndex];
			foreach (int key in names.Keys)
			{
				if (names[key] == listFormat.LFOStyleName)
				{
					return key;
				}
			}
		}
		if (!dictionary.ContainsKey(listIndex))
		{
			dictionary.Add(listIndex, new Dictionary<int, string>());
		}
		dictionary[listIndex].Add(nextIndex, listFormat.LFOStyleName);
		listIndex = nextIndex;
		return listIndex;
	}

	protected override void WriteParagraphSprm(int key)
	{
		// Handles the four keys listed in specialAttrKeys; any other key throws
		// InvalidOperationException.
		switch (key)
		{
		case 1172:
		{
			TabCollection tabs = this.ParaFormat.Tabs;
			if (tabs != null)
			{
				TabCollectionCodec.ᜀ(tabs, this.brp);
			}
			return;
		}
		case 1174:
			this.WriteLineSpacing();
			return;
		case 1288:
			// Frame position, width, placement and wrap are written together under key 1288. Width
			// and wrap are written only when brn is a ParagraphFormat whose Frame holds key 17 or
			// key 18.
			base.ᜀ(SprmCode.PDxaAbs, 3, 8);
			this.ᜁ(SprmCode.PDyaAbs, 4, 15);
			if (this.brn is ParagraphFormat && this.ParaFormat.Frame.HasKey(17))
			{
				this.ᜂ(SprmCode.PDxaWidth, this.ParaFormat.Frame.ᜐ(17), 1f);
			}
			this.ᜂ(SprmCode.PPc, 11, 12);
			if (this.brn is ParagraphFormat && this.ParaFormat.Frame.HasKey(18))
			{
				this.ᜅ(SprmCode.PWr, this.ParaFormat.Frame.ᜐ(18));
			}
			return;
		case 1522:
			// Extended shading and border sprms for key 1460 and keys 1350 to 1390.
			this.ᜄ(SprmCode.PShdEx, 1460);
			this.ᜈ(SprmCode.PBrcTopEx, 1350);
			this.ᜈ(SprmCode.PBrcLeftEx, 1360);
			this.ᜈ(SprmCode.PBrcBottomEx, 1370);
			this.ᜈ(SprmCode.PBrcRightEx, 1380);
			this.ᜈ(SprmCode.PBrcBetweenEx, 1390);
			return;
		default:
			throw new InvalidOperationException(string.Format(BookmarkStart.b("", 2), key));
		}
	}

	/// <summary>
	/// Looks up key in attrToSprm and, when an entry is found, writes the value after parsing its
	/// text as an int. Returns whether an entry existed.
	/// </summary>
	private bool TryWriteMappedSprm(int key, object value)
	{
		object sprm = DictionaryHelper.ᜀ(attrToSprm, (object)key);
		if (sprm != null)
		{
			this.ᜄ((SprmCode)sprm, (object)int.Parse(value.ToString()));
		}
		return sprm != null;
	}

	private void WriteJustification(HorizontalAlignment alignment)
	{
		// Bidi paragraphs swap Left and Right before writing; other alignments pass through
		// unchanged.
		if (this.ParaFormat.IsBidi)
		{
			switch (alignment)
			{
			case HorizontalAlignment.Left:
				alignment = HorizontalAlignment.Right;
				break;
			case HorizontalAlignment.Right:
				alignment = HorizontalAlignment.Left;
				break;
			}
		}
		this.brp.WriteSprmByte(SprmCode.PJc, (int)alignment);
	}

	private void WriteDirectionalIndent(int value, SprmCode sprm, SprmCode bidiSprm)
	{
		SprmCode sprmCode;
		// Bidi paragraphs use bidiSprm, so a right indent is written as a left one and the
		// reverse.
		if (this.ParaFormat.IsBidi)
		{
			sprmCode = bidiSprm;
		}
		else
		{
			sprmCode = sprm;
		}
		this.brp.WriteSprmShort(sprmCode, value);
	}

	private void WriteLineSpacing()
	{
		// The rule defaults to Multiple when key 1655 is absent, and nothing is written without
		// key 1650. Exactly with a positive value is written negated, which is how the reading
		// case recognises it: 12f Exactly gives -240 with flag 0, while 1.5f Multiple gives 30
		// with flag 1.
		LineSpacingRule lineSpacingRule = LineSpacingRule.Multiple;
		if (this.brn.dwh(1655))
		{
			lineSpacingRule = (LineSpacingRule)this.brn.bou(1655);
		}
		if (!this.brn.dwh(1650))
		{
			return;
		}
		int lineSpacing = (int)Math.Round((float)this.brn.bou(1650) * 20f);
		int value;
		if (lineSpacingRule == LineSpacingRule.Exactly && lineSpacing > 0)
		{
			value = -lineSpacing;
		}
		else
		{
			value = lineSpacing;
		}
		this.brp.WriteSprmCode(SprmCode.PDyaLine);
		this.brp.Write((short)value);
		this.brp.Write((short)((lineSpacingRule != LineSpacingRule.Multiple) ? 0 : 1));
	}

	/// <summary>
	/// Reads the PNumRM operand in the order WriteListLevel writes it: flag byte, skipped byte,
	/// encoded short, DOS date and time, nine bytes, nine pattern types, skipped short, nine ints,
	/// then NumberTextSize characters of fixed Unicode text. The length byte that WriteListLevel
	/// emits is not read here.
	/// </summary>
	private void ReadListLevel(ListLevel2 level)
	{
		int flag = this.bro.ReadByte();
		level.ᜀ(flag != 0);
		this.bro.ReadByte();
		level.ᜁ(SprmValueCodec.ᜀ((int)this.bro.ReadInt16()));
		((ListLevelBase)level).ᜀ(DosDateTime.ReadDosDateTime(this.bro));
		for (int i = 0; i < 9; i++)
		{
			level.ᜇ()[i] = this.bro.ReadByte();
		}
		for (int i = 0; i < 9; i++)
		{
			level.ᜂ()[i] = (ListPatternType)this.bro.ReadByte();
		}
		this.bro.ReadInt16();
		for (int i = 0; i < 9; i++)
		{
			level.ᜈ()[i] = this.bro.ReadInt32();
		}
		level.ᜀ(StringCodec.ReadFixedUnicode(this.bro, NumberTextSize));
	}

	private void WriteListLevel()
	{
		// Writes PFNumRMIns when level.ᜉ() holds, and writes the full PNumRM block only when
		// level.ᜅ() holds. The field order must stay in step with ReadListLevel.
		ListLevel2 level = (ListLevel2)this.ParaFormat.ᜐ(1125);
		if (level == null)
		{
			return;
		}
		if (level.ᜉ())
		{
			this.brp.WriteSprmFlag(SprmCode.PFNumRMIns, true);
		}
		if (!level.ᜅ())
		{
			return;
		}
		this.brp.WriteSprmCode(SprmCode.PNumRM);
		// NumRmSize is written as the operand length byte.
		this.brp.Write((byte)NumRmSize);
		this.brp.Write((byte)(level.ᜃ() ? 1 : 0));
		this.brp.Write((byte)0);
		this.brp.Write((short)SprmValueCodec.ᜀ(level.ᜊ()));
		DosDateTime.WriteDosDateTime(level.ᜋ(), this.brp);
		for (int i = 0; i < 9; i++)
		{
			this.brp.Write(level.ᜇ()[i]);
		}
		for (int i = 0; i < 9; i++)
		{
			this.brp.Write((byte)level.ᜂ()[i]);
		}
		this.brp.Write((short)0);
		for (int i = 0; i < 9; i++)
		{
			this.brp.Write(level.ᜈ()[i]);
		}
		StringCodec.WriteFixedUnicode(level.ᜄ(), this.brp, NumberTextSize);
	}

	private ParagraphFormat ParaFormat
	{
		get
		{
			// brn can hold collections that are not a ParagraphFormat, and this cast throws for
			// them; WriteParagraphSprm tests the type before it uses Frame.
			return (ParagraphFormat)this.brn;
		}
	}

	static ParagraphSprmApplier()
	{
		// Both lookup tables are filled from alternating sprm and attribute key pairs; these five
		// keys are the ones ApplyMappedSprm reads as hundredths.
		object[] mappings = new object[]
		{
			SprmCode.PDylBefore, 1205,
			SprmCode.PDylAfter, 1225,
			SprmCode.PDxcLeft1, 1175,
			SprmCode.PDxcLeft, 1165,
			SprmCode.PDxcRight, 1155
		};
		DictionaryHelper.ᜁ(mappings, sprmToAttr, attrToSprm);
	}

	private readonly ByteSprmStream sprmStream;

	/// <summary>
	/// Table state that SerializeParagraph and SetParagraphFormat set; writing reads it and reading
	/// updates it.
	/// </summary>
	private sprᰬ tableInfo;

	private const int NumRmSize = 128;

	private const int NumberTextSize = 64;

	/// <summary>
	/// Upper limit, in points, that SetMeasurement applies.
	/// </summary>
	private const int MaxMeasurement = 31680;

	private static readonly Hashtable sprmToAttr = new Hashtable();

	private static readonly Hashtable attrToSprm = new Hashtable();

	/// <summary>
	/// Keys passed to the base at the start of ApplyProperties.
	/// </summary>
	private static readonly int[] specialAttrKeys = new int[]
	{
		1174,
		1172,
		1288,
		1522
	};
}

/*
 * Translates paragraph formatting between binary sprm records and ParagraphFormat attribute
 * collections, in both directions. On read, a ParagraphSprmBuffer parses a byte record and calls
 * back ApplySprm for each sprm, which decodes the operand and stores it on the format held in the
 * shared attributes field, plus any table-nesting flags on mergeState. On write,
 * SerializeParagraphs or the base class's SerializeAttributes drives WriteParagraphAttributes,
 * which walks the current attribute collection and emits the matching sprms. Because attributes
 * and mergeState are instance state, a target must be assigned before each parse or write, and one
 * instance handles one format at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Serves as the ISprmHandler for its own sprm buffer, so parsing and decoding share the
/// attributes, reader and mergeState fields set by the entry methods.
/// </summary>
internal class SprmParagraphReader : PropertyMapperBase, ISprmHandler
{
	/// <summary>
	/// Maps the five sprm codes listed in the static constructor to attribute keys, used on read
	/// for codes the switch in ApplySprm does not handle.
	/// </summary>
	private static readonly Hashtable sprmToAttribute;

	/// <summary>
	/// Reverse of sprmToAttribute, filled from the same pairs, consulted by TryWriteMapped for
	/// attribute keys with no explicit case.
	/// </summary>
	private static readonly Hashtable attributeToSprm;

	/// <summary>
	/// Keys passed to WriteDeferredAttributes at the start of each write; each of the four has its
	/// own case in WriteParagraphSprms, and any other key there throws.
	/// </summary>
	private static readonly int[] deferredAttributes;

	/// <summary>
	/// Created once per reader over the given input stream and reused by every Parse call.
	/// </summary>
	private readonly ParagraphSprmBuffer sprmBuffer;

	/// <summary>
	/// Table-nesting flags for the paragraph being read or written; it may be null, and every use
	/// checks for that first.
	/// </summary>
	private MergeState mergeState;

	internal SprmParagraphReader(BinaryReader input, NameTable names, ConverterOptions options)
		: base(names, options)
	{
		// Passing this makes the buffer call back into ApplySprm for each sprm it finds.
		sprmBuffer = new ParagraphSprmBuffer(this, input);
	}

	/// <summary>
	/// Prepares a style-table entry: it records the merge state, refreshes Istd from the owning
	/// paragraph's style when there is one, and pairs that index with the serialized attribute
	/// bytes.
	/// </summary>
	internal RowSprmSet BuildStyleEntry(ParagraphFormat format, MergeState state)
	{
		mergeState = state;
		Paragraph paragraph = format.OwnerBase as Paragraph;
		if (paragraph != null && paragraph.ParaStyle != null)
		{
			int istd = format.Document.Styles.GetStyleIndex((Style)paragraph.ParaStyle);
			// A style index of 4095 returned by the lookup is stored as 0.
			if (istd == 4095)
			{
				istd = 0;
			}
			format.Istd = istd;
		}
		// Istd keeps its previous value when the owner is not a paragraph or has no paragraph
		// style.
		return new RowSprmSet(format.Istd, SerializeAttributes(format));
	}

	/// <summary>
	/// Inverse of BuildStyleEntry: the stored index is set first, then the sprm bytes are applied
	/// on top, so a PIstd sprm in the bytes overrides it.
	/// </summary>
	internal void ApplyStyleEntry(RowSprmSet entry, ParagraphFormat format, MergeState state)
	{
		format.Istd = entry.GetIstd();
		ApplyParagraphBytes(entry.GetSprmBytes(), format, state);
	}

	/// <summary>
	/// Decodes a full paragraph sprm record into the given format.
	/// </summary>
	internal void ApplyParagraphBytes(byte[] data, ParagraphFormat format, MergeState state)
	{
		// The target must be assigned before Parse, because every ApplySprm callback writes
		// through the attributes field.
		AssignParagraphFormat(format, state);
		sprmBuffer.Parse(data);
		FlushBuffer();
	}

	/// <summary>
	/// Reads sprms into the paragraph part of a conditional-format source; mergeState is left as
	/// the last call set it.
	/// </summary>
	internal void SetParagraphRecord(byte[] data, ConditionalFormatSource source)
	{
		conditionalSource = source;
		attributes = source.ParaPr;
		sprmBuffer.Parse(data);
	}

	internal void AssignParagraphFormat(ParagraphFormat format, MergeState state)
	{
		attributes = format;
		mergeState = state;
	}

	internal void FlushBuffer()
	{
	}

	/// <summary>
	/// Returns true when a sprm was consumed or deliberately ignored, and false only when a
	/// paragraph sprm matches neither the switch nor the mapping table.
	/// </summary>
	public bool ApplySprm(SprmCode code, SprmType type, int length, BinaryReader input)
	{
		// Sprms of other types are reported as handled without reading their operands here.
		if (type != SprmType.Pap)
		{
			return true;
		}
		reader = input;
		switch (code)
		{
		case SprmCode.PIstd:
		{
			int istd = reader.ReadInt16();
			CurrentFormat.Istd = istd;
			attributes.SetAttr(1000, istd);
			break;
		}
		// Operand layout: one skipped byte, first and last style indices, then one 16-bit entry
		// per index in that range; a reversed range gives an empty table.
		case SprmCode.PIstdPermute:
		{
			input.ReadByte();
			int first = input.ReadUInt16();
			int last = input.ReadUInt16();
			int[] permutation = new int[(last >= first) ? (last - first + 1) : 0];
			for (int i = 0; i < permutation.Length; i++)
			{
				permutation[i] = input.ReadUInt16();
			}
			// The current index is remapped only when it lies above first and up to last; for
			// first 10 and last 12, Istd 11 becomes permutation[1].
			if (CurrentFormat.Istd > first && CurrentFormat.Istd <= last)
			{
				CurrentFormat.Istd = permutation[CurrentFormat.Istd - first];
			}
			break;
		}
		case SprmCode.PJc:
			attributes.SetAttr(1610, (HorizontalAlignment)reader.ReadByte());
			break;
		case SprmCode.PJcEx:
		{
			HorizontalAlignment horizontalAlignment = (HorizontalAlignment)reader.ReadByte();
			attributes.SetAttr(1020, horizontalAlignment);
			break;
		}
		case SprmCode.PDxaRight:
			// Distances are stored as the signed 16-bit operand divided by 20, the
			// twentieths-of-a-point unit of the format; 720 becomes 36.
			attributes.SetAttr(1150, reader.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaLeft:
			// Left and first-line indents go through SetIndent, which drops values of 31680 or
			// more.
			SetIndent(1160, reader.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaLeft1:
			SetIndent(1170, reader.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaRight80:
			attributes.SetAttr(1630, reader.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaLeft80:
			SetIndent(1620, reader.ReadInt16() / 20f);
			break;
		case SprmCode.PDxaLeft180:
			SetIndent(1640, reader.ReadInt16() / 20f);
			break;
		// Nest sprms shift the existing indent by a signed delta rather than setting it.
		case SprmCode.PNestEx:
			AdjustIndent(1160);
			break;
		case SprmCode.PNest:
			AdjustIndent(1620);
			break;
		case SprmCode.PFSideBySide:
			attributes.SetAttr(1030, reader.ReadByte() == 1);
			break;
		case SprmCode.PFKeep:
			attributes.SetAttr(1040, reader.ReadByte() == 1);
			break;
		case SprmCode.PFKeepFollow:
			attributes.SetAttr(1050, reader.ReadByte() == 1);
			break;
		case SprmCode.PFPageBreakBefore:
			attributes.SetAttr(1060, reader.ReadByte() == 1);
			break;
		case SprmCode.PFNoLineNumb:
			attributes.SetAttr(1130, reader.ReadByte() == 1);
			break;
		case SprmCode.PFInTable:
			// A set table flag raises priority to 1 only when it is still 0, so a depth already
			// given by PItap is kept.
			if (mergeState != null && reader.ReadByte() == 1 && mergeState.priority == 0)
			{
				mergeState.priority = 1;
			}
			break;
		case SprmCode.PFTtp:
			if (mergeState != null)
			{
				mergeState.useDefault = reader.ReadByte() == 1;
			}
			break;
		case SprmCode.PSubTableEndOfCell:
			if (mergeState != null)
			{
				mergeState.pending = reader.ReadByte() == 1;
			}
			break;
		case SprmCode.PSubTableEndOfRow:
			if (mergeState != null)
			{
				mergeState.enabled = reader.ReadByte() == 1;
			}
			break;
		case SprmCode.PItap:
			if (mergeState != null)
			{
				mergeState.priority = reader.ReadInt32();
				// Depths outside 0 to 1000 are replaced with 1.
				if (mergeState.priority < 0 || mergeState.priority > 1000)
				{
					mergeState.priority = 1;
				}
			}
			break;
		case SprmCode.PBrcTop:
			ReadBorder(1350);
			break;
		case SprmCode.PBrcLeft:
			ReadBorder(1360);
			break;
		case SprmCode.PBrcBottom:
			ReadBorder(1370);
			break;
		case SprmCode.PBrcRight:
			ReadBorder(1380);
			break;
		case SprmCode.PBrcBetween:
			ReadBorder(1390);
			break;
		case SprmCode.PBrcBar:
			ReadBorder(1400);
			break;
		// The extended border sprms write the same attribute keys as the plain ones, so whichever
		// comes later in the record wins.
		case SprmCode.PBrcTopEx:
			ReadBorderEx(1350);
			break;
		case SprmCode.PBrcLeftEx:
			ReadBorderEx(1360);
			break;
		case SprmCode.PBrcBottomEx:
			ReadBorderEx(1370);
			break;
		case SprmCode.PBrcRightEx:
			ReadBorderEx(1380);
			break;
		case SprmCode.PBrcBetweenEx:
			ReadBorderEx(1390);
			break;
		case SprmCode.PIlvl:
		{
			byte level = reader.ReadByte();
			// A level that ListLevel rejects is stored as 0.
			if (!ListLevel.IsValidLevel(level))
			{
				level = 0;
			}
			CurrentFormat.SetAttr(1110, level);
			break;
		}
		case SprmCode.PIlfo:
		{
			int listIndex = reader.ReadInt16();
			// A list index of 2047 is stored as 0.
			if (listIndex == 2047)
			{
				listIndex = 0;
			}
			attributes.SetAttr(1120, listIndex);
			break;
		}
		// Both tab sprms change CurrentFormat.Tabs in place, passing whether the format is a
		// style's; only the first one sets the tolerance flag.
		case SprmCode.PChgTabsWithTolerance:
			TabStopWriter.ReadTabs(reader, CurrentFormat.Tabs, true, IsStyleContext());
			break;
		case SprmCode.PChgTabs:
			TabStopWriter.ReadTabs(reader, CurrentFormat.Tabs, false, IsStyleContext());
			break;
		case SprmCode.PFBeforeAuto:
			attributes.SetAttr(1210, reader.ReadByte() == 1);
			break;
		case SprmCode.PFAfterAuto:
			attributes.SetAttr(1230, reader.ReadByte() == 1);
			break;
		case SprmCode.PFNoAutoHyph:
			attributes.SetAttr(1410, reader.ReadByte() == 1);
			break;
		case SprmCode.PFLockAnchor:
			((ParagraphFormat)attributes).Frame.SetAttr(5, reader.ReadByte() == 1);
			break;
		case SprmCode.PFWidowControl:
			attributes.SetAttr(1470, reader.ReadByte() == 1);
			break;
		case SprmCode.PFKinsoku:
			attributes.SetAttr(1070, reader.ReadByte() == 1);
			break;
		case SprmCode.PFWordWrap:
			attributes.SetAttr(1080, reader.ReadByte() == 1);
			break;
		case SprmCode.PFOverflowPunct:
			attributes.SetAttr(1090, reader.ReadByte() == 1);
			break;
		case SprmCode.PFTopLinePunct:
			attributes.SetAttr(1100, reader.ReadByte() == 1);
			break;
		case SprmCode.PFAutoSpaceDE:
			attributes.SetAttr(1240, reader.ReadByte() == 1);
			break;
		case SprmCode.PFAutoSpaceDN:
			attributes.SetAttr(1250, reader.ReadByte() == 1);
			break;
		case SprmCode.PFBiDi:
			CurrentFormat.IsBidi = reader.ReadByte() == 1;
			break;
		// The numbering-revision object under key 1125 is created on first use, so PFNumRMIns and
		// PNumRM can arrive in either order and share one instance.
		case SprmCode.PFNumRMIns:
			if (CurrentFormat.GetDirectValue(1125) == null)
			{
				CurrentFormat.SetAttr(1125, new ListLevelData());
			}
			((ListLevelData)CurrentFormat.GetDirectValue(1125)).SetInserted(input.ReadByte() != 0);
			break;
		case SprmCode.PNumRM:
			if (CurrentFormat.GetDirectValue(1125) == null)
			{
				CurrentFormat.SetAttr(1125, new ListLevelData());
			}
			ReadListLevelData((ListLevelData)CurrentFormat.GetDirectValue(1125));
			break;
		case SprmCode.PFUsePgsuSettings:
			attributes.SetAttr(1260, reader.ReadByte() == 1);
			break;
		case SprmCode.PFAdjustRight:
			attributes.SetAttr(1270, reader.ReadByte() == 1);
			break;
		case SprmCode.PFNoAllowOverlap:
			((ParagraphFormat)attributes).Frame.SetAttr(13, reader.ReadByte() == 1);
			break;
		case SprmCode.PWAlignFont:
			attributes.SetAttr(1510, (TextAlignment)reader.ReadUInt16());
			break;
		case SprmCode.PFrameTextFlow:
			((ParagraphFormat)attributes).Frame.SetAttr(14, (TextDirection)reader.ReadInt16());
			break;
		case SprmCode.POutLvl:
			attributes.SetAttr(1280, reader.ReadByte());
			break;
		// The one-byte operand is read and discarded.
		case SprmCode.PWall:
			reader.ReadByte();
			break;
		case SprmCode.PPropRMark:
			// Revision data is read into a new, separate ParagraphFormat of the same document.
			ReadPropertyRevision(new ParagraphFormat((IDocument)document));
			break;
		case SprmCode.PCnf:
			// Conditional formatting is read by the base class with this instance as handler and
			// the sprm length to bound it.
			ReadConditionalFormat(this, input, length, TableStylePrType.Para);
			break;
		case SprmCode.PDxaAbs:
			ReadHorizontalPosition(3, 8);
			break;
		case SprmCode.PDyaAbs:
			ReadVerticalPosition(4, 15);
			break;
		case SprmCode.PDxaWidth:
			((ParagraphFormat)attributes).Frame.SetAttr(17, reader.ReadInt16());
			break;
		case SprmCode.PPc:
			ReadPositionCode(11, 12);
			break;
		case SprmCode.PWr:
			((ParagraphFormat)attributes).Frame.SetAttr(18, (FrameTextWrap)reader.ReadByte());
			break;
		case SprmCode.PDyaFromText:
			((ParagraphFormat)attributes).Frame.SetAttr(16, reader.ReadInt16());
			break;
		case SprmCode.PDxaFromText:
			((ParagraphFormat)attributes).Frame.SetAttr(9, reader.ReadInt16());
			break;
		// The sign selects the size rule: positive gives Exact, zero gives Auto with height 0, and
		// negative gives AtLeast while keeping the negative value, so -300 is stored as -300 with
		// AtLeast.
		case SprmCode.PWHeightAbs:
		{
			int height = reader.ReadInt16();
			if (height > 0)
			{
				((ParagraphFormat)attributes).Frame.SetAttr(6, (short)height);
				((ParagraphFormat)attributes).Frame.SetAttr(7, FrameSizeRule.Exact);
			}
			else if (height == 0)
			{
				((ParagraphFormat)attributes).Frame.SetAttr(6, (short)0);
				((ParagraphFormat)attributes).Frame.SetAttr(7, FrameSizeRule.Auto);
			}
			else
			{
				((ParagraphFormat)attributes).Frame.SetAttr(6, (short)height);
				((ParagraphFormat)attributes).Frame.SetAttr(7, FrameSizeRule.AtLeast);
			}
			break;
		}
		case SprmCode.PDcs:
		{
			// The low three bits become the DropCapPosition and bits 3 to 7 are shifted down into
			// attribute 21; an operand of 25 gives position 1 and 3.
			int dropCap = reader.ReadInt16();
			((ParagraphFormat)attributes).Frame.SetAttr(20, (DropCapPosition)(dropCap & 7));
			((ParagraphFormat)attributes).Frame.SetAttr(21, (dropCap & 248) >> 3);
			break;
		}
		case SprmCode.PShd:
			ReadShading(1460);
			break;
		case SprmCode.PShdEx:
			ReadShadingEx(1460);
			break;
		case SprmCode.PDyaLine:
		{
			int line = reader.ReadInt16();
			bool multiple = reader.ReadInt16() != 0;
			LineSpacingRule lineSpacingRule;
			// A negative line value selects Exactly, otherwise the second word picks Multiple when
			// nonzero and AtLeast when zero; the value keeps its sign, so -240 is stored as -12
			// with Exactly.
			if (line < 0)
			{
				lineSpacingRule = LineSpacingRule.Exactly;
			}
			else if (multiple)
			{
				lineSpacingRule = LineSpacingRule.Multiple;
			}
			else
			{
				lineSpacingRule = LineSpacingRule.AtLeast;
			}
			attributes.SetAttr(1655, lineSpacingRule);
			attributes.SetAttr(1650, line / 20f);
			break;
		}
		case SprmCode.PDyaBefore:
			attributes.SetAttr(1200, reader.ReadInt16() / 20f);
			break;
		case SprmCode.PDyaAfter:
			attributes.SetAttr(1220, reader.ReadInt16() / 20f);
			break;
		case SprmCode.PFMirrorIndents:
			attributes.SetAttr(1145, reader.ReadByte() == 1);
			break;
		case SprmCode.PNoSpaceBetweenSameStyle:
			attributes.SetAttr(1022, reader.ReadByte() == 1);
			break;
		case SprmCode.PRsid:
		{
			int rsid = reader.ReadInt32();
			// Only 0 and 1 change attribute 1580; other values leave it as it was.
			if (rsid == 0)
			{
				attributes.SetAttr(1580, false);
			}
			else if (rsid == 1)
			{
				attributes.SetAttr(1580, true);
			}
			break;
		}
		// These sprms are accepted without reading their operands here.
		case SprmCode.PTIstdInfo:
		case SprmCode.PTableProps:
		case SprmCode.PCrLf:
		case SprmCode.PIpgp:
		case SprmCode.PIncLvl:
		case SprmCode.PAnld:
			break;
		default:
			return TryReadMapped(code, input);
		}
		return true;
	}

	/// <summary>
	/// Reads a sprm from the mapping table; the five keys listed in the case labels are scaled by
	/// 1/100, so an operand of 150 becomes 1.5, and other mapped keys keep the raw 16-bit value.
	/// </summary>
	private bool TryReadMapped(SprmCode code, BinaryReader input)
	{
		object obj = DictionaryHelper.GetValue(sprmToAttribute, code);
		if (obj != null)
		{
			int attribute = (int)obj;
			switch (attribute)
			{
			case 1155:
			case 1165:
			case 1175:
			case 1205:
			case 1225:
				CurrentFormat.SetAttr(attribute, input.ReadInt16() / 100f);
				break;
			default:
				CurrentFormat.SetAttr(attribute, (float)input.ReadInt16());
				break;
			}
		}
		return obj != null;
	}

	/// <summary>
	/// Values of 31680 or more are skipped, leaving any earlier value of that key in place.
	/// </summary>
	private void SetIndent(int key, float value)
	{
		if (value < 31680f)
		{
			attributes.SetAttr(key, value);
		}
	}

	/// <summary>
	/// Adds the signed 16-bit delta to the inherited indent and clamps at zero; an inherited 100
	/// with delta -150 is stored as 0.
	/// </summary>
	private void AdjustIndent(int key)
	{
		int delta = reader.ReadInt16();
		int value = (int)attributes.GetInheritedValue(key) + delta;
		attributes.SetAttr(key, (value >= 0) ? value : 0);
	}

	/// <summary>
	/// Writes the base paragraph attributes, then each conditional format that has paragraph
	/// properties, and returns everything written.
	/// </summary>
	internal byte[] SerializeParagraphs(ConditionalFormatSource source)
	{
		// Rewinding the shared writer drops bytes left from a previous call.
		writer.BaseStream.Position = 0L;
		attributes = source.ParaPr;
		WriteCurrentAttributes();
		foreach (ConditionalFormattingCode key in source.GetConditionalFormats().Keys)
		{
			ConditionalFormatProperties properties = source.GetConditionalFormats()[key];
			if (properties.ParaPr != null)
			{
				// Each conditional block is opened with a PCnf header and closed with the position
				// it returned, so the header can describe the bytes written between the two calls.
				long position = BeginConditionalFormat(SprmCode.PCnf, key);
				attributes = properties.ParaPr;
				WriteCurrentAttributes();
				EndConditionalFormat(position);
			}
		}
		return GetWrittenBytes();
	}

	/// <summary>
	/// Emits sprms for every entry of the current attribute collection, then list, common and
	/// table-nesting sprms, extended indent sprms, and finally a property revision when the format
	/// holds one.
	/// </summary>
	protected override void WriteParagraphAttributes()
	{
		// Keys in deferredAttributes are written by WriteParagraphSprms before the main loop.
		WriteDeferredAttributes(deferredAttributes);
		WordAttrCollection revisedFormat = null;
		// For a changed format, the old format is what the loop writes, while a clone with the
		// revision accepted and attribute 1580 removed is kept for the PPropRMark at the end.
		if (((ParagraphFormat)attributes).IsChangedFormat)
		{
			WordAttrCollection wordAttrCollection = attributes.FormatRevision.GetOldFormat().Clone() as WordAttrCollection;
			((ParagraphFormat)attributes).AcceptFormatRevision(wordAttrCollection);
			wordAttrCollection.Remove(1580);
			revisedFormat = wordAttrCollection;
			// From here on, attributes points at the old format until the revision block at the
			// end.
			attributes = attributes.FormatRevision.GetOldFormat();
		}
		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.GetKeyAt(i);
			object value = attributes.GetValueAt(i);
			switch (key)
			{
			case 1470:
				WriteBool(SprmCode.PFWidowControl, value);
				break;
			case 1510:
				WriteShort(SprmCode.PWAlignFont, value);
				break;
			case 1560:
				WriteBool(SprmCode.PFBiDi, (bool)value);
				break;
			case 1410:
				WriteBool(SprmCode.PFNoAutoHyph, value);
				break;
			case 1460:
				WriteShading(SprmCode.PShd, value);
				break;
			case 1260:
				WriteBool(SprmCode.PFUsePgsuSettings, value);
				break;
			case 1270:
				WriteBool(SprmCode.PFAdjustRight, value);
				break;
			case 1280:
				WriteByte(SprmCode.POutLvl, value);
				break;
			case 1240:
				WriteBool(SprmCode.PFAutoSpaceDE, value);
				break;
			case 1250:
				WriteBool(SprmCode.PFAutoSpaceDN, value);
				break;
			case 1220:
				WriteScaledShort(SprmCode.PDyaAfter, value, 20f);
				break;
			case 1225:
				WriteScaledShort(SprmCode.PDylAfter, value, 100f);
				break;
			case 1230:
				WriteBool(SprmCode.PFAfterAuto, value);
				break;
			case 1205:
				WriteScaledShort(SprmCode.PDylBefore, value, 100f);
				break;
			case 1210:
				WriteBool(SprmCode.PFBeforeAuto, value);
				break;
			case 1175:
				WriteScaledShort(SprmCode.PDxcLeft1, value, 100f);
				break;
			case 1200:
				WriteScaledShort(SprmCode.PDyaBefore, value, 20f);
				break;
			case 1165:
				WriteScaledShort(SprmCode.PDxcLeft, value, 100f);
				break;
			case 1170:
				WriteScaledShort(SprmCode.PDxaLeft180, value, 20f);
				break;
			case 1150:
				// The right indent uses the right sprm for left-to-right paragraphs and the left
				// sprm for bidirectional ones, and 1160 below does the mirror swap; both are
				// rounded to twentieths, so 18.0 is written as 360.
				WriteIndent((int)Math.Round((float)value * 20f), SprmCode.PDxaRight80, SprmCode.PDxaLeft80);
				break;
			case 1155:
				WriteScaledShort(SprmCode.PDxcRight, value, 100f);
				break;
			case 1160:
				WriteIndent((int)Math.Round((float)value * 20f), SprmCode.PDxaLeft80, SprmCode.PDxaRight80);
				break;
			case 1140:
			{
				TabCollection tabCollection = CurrentFormat.Tabs;
				if (tabCollection != null)
				{
					TabStopWriter.WriteTabs(tabCollection, writer);
				}
				break;
			}
			case 1145:
				WriteBool(SprmCode.PFMirrorIndents, (bool)value);
				break;
			case 1100:
				WriteBool(SprmCode.PFTopLinePunct, value);
				break;
			case 1125:
				WriteListLevelData();
				break;
			case 1130:
				WriteBool(SprmCode.PFNoLineNumb, value);
				break;
			case 1080:
				WriteBool(SprmCode.PFWordWrap, value);
				break;
			case 1090:
				WriteBool(SprmCode.PFOverflowPunct, value);
				break;
			case 1050:
				WriteBool(SprmCode.PFKeepFollow, value);
				break;
			case 1060:
				WriteBool(SprmCode.PFPageBreakBefore, value);
				break;
			case 1070:
				WriteBool(SprmCode.PFKinsoku, value);
				break;
			case 1030:
				WriteBool(SprmCode.PFSideBySide, value);
				break;
			case 1040:
				WriteBool(SprmCode.PFKeep, value);
				break;
			case 1000:
				// The style index is written only when the base class asks for it and the format
				// has a base format owned by a style.
				if (IsStyleIndexNeeded() && ((ParagraphFormat)attributes).BaseFormat != null)
				{
					Style style = ((ParagraphFormat)attributes).BaseFormat.OwnerBase as Style;
					int istd = attributes.Document.Styles.DocStyleCollection.GetStyleIndex(style);
					WriteShort(SprmCode.PIstd, istd);
				}
				break;
			case 1020:
				WriteAlignment((HorizontalAlignment)value);
				break;
			case 20:
				WriteParagraphRevision(value);
				break;
			case 40:
				WriteParagraphInsertion(value);
				break;
			default:
				TryWriteMapped(key, value);
				break;
			}
		}
		// List sprms come from the owner's ListFormat, whether the owner is a paragraph or a
		// paragraph style; other owners write none.
		if (attributes.OwnerBase is Paragraph)
		{
			WriteListFormat((attributes.OwnerBase as Paragraph).ListFormat);
		}
		else if (attributes.OwnerBase is ParagraphStyle)
		{
			WriteListFormat((attributes.OwnerBase as ParagraphStyle).ListFormat);
		}
		WriteCommonAttributes();
		// Each table flag is written only when set, and PItap follows PFInTable whenever priority
		// is nonzero.
		if (mergeState != null)
		{
			if (mergeState.pending)
			{
				writer.WriteBool(SprmCode.PSubTableEndOfCell, mergeState.pending);
			}
			if (mergeState.enabled)
			{
				writer.WriteBool(SprmCode.PSubTableEndOfRow, mergeState.enabled);
			}
			if (mergeState.priority != 0)
			{
				writer.WriteBool(SprmCode.PFInTable, true);
			}
			if (mergeState.useDefault)
			{
				writer.WriteBool(SprmCode.PFTtp, mergeState.useDefault);
			}
			if (mergeState.priority != 0)
			{
				writer.WriteInt(SprmCode.PItap, mergeState.priority);
			}
		}
		// These calls emit the newer indent, alignment, spacing and rsid sprms from their
		// attributes, alongside the older indent and alignment sprms written by the loop.
		WriteScaledAttribute(SprmCode.PDxaRight, 1150, 20f);
		WriteScaledAttribute(SprmCode.PDxaLeft, 1160, 20f);
		WriteScaledAttribute(SprmCode.PDxaLeft1, 1170, 20f);
		WriteByteAttribute(SprmCode.PJcEx, 1020);
		WriteBoolAttribute(SprmCode.PNoSpaceBetweenSameStyle, 1022);
		WriteIntAttribute(SprmCode.PRsid, 1580);
		// The revised snapshot is restored into attributes so WritePropertyRevision writes it
		// under PPropRMark.
		if (revisedFormat != null)
		{
			attributes = revisedFormat;
			WritePropertyRevision(SprmCode.PPropRMark, SprmCode.PWall);
		}
	}

	/// <summary>
	/// A real list with a style writes a list reference, while an empty list writes list index 0
	/// and, when key 0 is set, its level; a ListFormat matching neither writes nothing.
	/// </summary>
	private void WriteListFormat(ListFormat listFormat)
	{
		if (listFormat.ListType != ListType.NoList && !listFormat.IsEmptyList && listFormat.CurrentListStyle != null)
		{
			WriteListReference(listFormat);
		}
		else if (listFormat.IsEmptyList)
		{
			if (listFormat.HasKey(0))
			{
				WriteByte(SprmCode.PIlvl, listFormat.ListLevelNumber);
			}
			WriteShort(SprmCode.PIlfo, 0);
		}
	}

	/// <summary>
	/// When the owning paragraph has a style name and no direct list reference, the list is
	/// attached to that paragraph style instead of writing sprms; otherwise PIlvl and PIlfo are
	/// written for the keys that are set.
	/// </summary>
	private void WriteListReference(ListFormat listFormat)
	{
		string text = null;
		if (listFormat.OwnerParagraph != null)
		{
			text = listFormat.OwnerParagraph.StyleName;
		}
		int listIndex = listFormat.Document.ListStyles.GetListIndex(listFormat, true);
		if (text != null && !listFormat.OwnerParagraph.Format.HasListReference)
		{
			Document ownerDocument = listFormat.OwnerParagraph.Document;
			ParagraphStyle paragraphStyle = ownerDocument.Styles.FindByName(text, StyleType.ParagraphStyle) as ParagraphStyle;
			// A style that already has a list index is left unchanged, and nothing is written for
			// this paragraph.
			if (paragraphStyle.ListIndex != -1)
			{
				return;
			}
			ListStyle listStyle = listFormat.OwnerParagraph.Document.ListStyles.FindByName(listFormat.CustomStyleName);
			paragraphStyle.ListIndex = listIndex;
			ownerDocument.Styles.UpdateStyle(paragraphStyle);
			// The style's list level is set only when the list style has more than one level.
			if (listStyle.Levels.Count > 1)
			{
				paragraphStyle.ListLevel = listFormat.ListLevelNumber;
			}
			text = text.Replace(ColumnCollection.DecodeString("", 7), "");
			listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = text;
			return;
		}
		if (listFormat.HasKey(0))
		{
			WriteByte(SprmCode.PIlvl, listFormat.ListLevelNumber);
		}
		if (listFormat.HasKey(1))
		{
			WriteShort(SprmCode.PIlfo, listIndex);
		}
	}

	/// <summary>
	/// Writes one grouped key from deferredAttributes: tabs, line spacing, frame position and size,
	/// or extended shading and borders.
	/// </summary>
	protected override void WriteParagraphSprms(int key)
	{
		switch (key)
		{
		case 1172:
		{
			TabCollection tabCollection = CurrentFormat.Tabs;
			if (tabCollection != null)
			{
				TabStopWriter.WriteTabs(tabCollection, writer);
			}
			return;
		}
		case 1174:
			WriteLineSpacing();
			return;
		case 1288:
			WriteHorizontalPosition(SprmCode.PDxaAbs, 3, 8);
			WriteVerticalPosition(SprmCode.PDyaAbs, 4, 15);
			// Frame width and wrap are written only when set directly on the frame and the
			// attributes are a ParagraphFormat.
			if (attributes is ParagraphFormat && ((ParagraphFormat)attributes).Frame.HasKey(17))
			{
				WriteScaledShort(SprmCode.PDxaWidth, ((ParagraphFormat)attributes).Frame.GetDirectValue(17), 1f);
			}
			WritePositionCode(SprmCode.PPc, 11, 12);
			if (attributes is ParagraphFormat && ((ParagraphFormat)attributes).Frame.HasKey(18))
			{
				WriteByte(SprmCode.PWr, ((ParagraphFormat)attributes).Frame.GetDirectValue(18));
			}
			return;
		case 1522:
			WriteShadingAttribute(SprmCode.PShdEx, 1460);
			WriteBorderAttribute(SprmCode.PBrcTopEx, 1350);
			WriteBorderAttribute(SprmCode.PBrcLeftEx, 1360);
			WriteBorderAttribute(SprmCode.PBrcBottomEx, 1370);
			WriteBorderAttribute(SprmCode.PBrcRightEx, 1380);
			WriteBorderAttribute(SprmCode.PBrcBetweenEx, 1390);
			return;
		// Any key outside the four deferred ones raises InvalidOperationException.
		default:
			throw new InvalidOperationException(string.Format(ColumnCollection.DecodeString("", 5), key));
		}
	}

	/// <summary>
	/// Writes an attribute through the mapping table as a 16-bit value parsed from its string form,
	/// and returns false when the key is not mapped.
	/// </summary>
	private bool TryWriteMapped(int key, object value)
	{
		object obj = DictionaryHelper.GetValue(attributeToSprm, key);
		if (obj != null)
		{
			WriteShort((SprmCode)obj, int.Parse(value.ToString()));
		}
		return obj != null;
	}

	/// <summary>
	/// For bidirectional paragraphs Left and Right are swapped before writing, so a stored Left is
	/// written as Right; other alignments are written as they are.
	/// </summary>
	private void WriteAlignment(HorizontalAlignment alignment)
	{
		if (CurrentFormat.IsBidi)
		{
			if (alignment == HorizontalAlignment.Left)
			{
				alignment = HorizontalAlignment.Right;
			}
			else if (alignment == HorizontalAlignment.Right)
			{
				alignment = HorizontalAlignment.Left;
			}
		}
		writer.WriteByteValue(SprmCode.PJc, (int)alignment);
	}

	/// <summary>
	/// Chooses the sprm by direction: code for left-to-right paragraphs, bidiCode for bidirectional
	/// ones.
	/// </summary>
	private void WriteIndent(int value, SprmCode code, SprmCode bidiCode)
	{
		SprmCode sprmCode = CurrentFormat.IsBidi ? bidiCode : code;
		writer.WriteShortValue(sprmCode, value);
	}

	/// <summary>
	/// The rule defaults to Multiple when attribute 1655 is absent, and nothing is written when
	/// attribute 1650 is absent.
	/// </summary>
	private void WriteLineSpacing()
	{
		LineSpacingRule lineSpacingRule = LineSpacingRule.Multiple;
		if (attributes.ContainsAttr(1655))
		{
			lineSpacingRule = (LineSpacingRule)attributes.GetInheritedValue(1655);
		}
		if (!attributes.ContainsAttr(1650))
		{
			return;
		}
		int spacing = (int)Math.Round((float)attributes.GetInheritedValue(1650) * 20f);
		// Exactly is encoded by a negative value, the inverse of the read in ApplySprm; 12.0 with
		// Exactly is written as -240.
		if (lineSpacingRule == LineSpacingRule.Exactly && spacing > 0)
		{
			spacing = -spacing;
		}
		writer.WriteOpcode(SprmCode.PDyaLine);
		writer.Write((short)spacing);
		// The second word is 1 only for Multiple, which is what the read side checks to tell
		// Multiple from AtLeast.
		writer.Write((short)((lineSpacingRule != LineSpacingRule.Multiple) ? 0 : 1));
	}

	/// <summary>
	/// Operand layout: changed flag, one skipped byte, author name index, date, nine level bytes,
	/// nine pattern types, a skipped 16-bit word, nine 32-bit level numbers, and 64 flag bits.
	/// </summary>
	private void ReadListLevelData(ListLevelData data)
	{
		int changed = reader.ReadByte();
		data.SetChanged(changed != 0);
		reader.ReadByte();
		data.SetAuthor(nameTable.GetName(reader.ReadInt16()));
		data.SetDate(DateTimeWriter.ReadDateTime(reader));
		for (int i = 0; i < 9; i++)
		{
			data.GetLevelBytes()[i] = reader.ReadByte();
		}
		for (int j = 0; j < 9; j++)
		{
			data.GetPatternTypes()[j] = (ListPatternType)reader.ReadByte();
		}
		reader.ReadInt16();
		for (int k = 0; k < 9; k++)
		{
			data.GetLevelNumbers()[k] = reader.ReadInt32();
		}
		data.SetFlags(BitFieldHelper.ReadBits(reader, 64));
	}

	/// <summary>
	/// Writes the insert flag and numbering revision from key 1125, only the insert flag when there
	/// is no numbering revision, and nothing when the key is absent.
	/// </summary>
	private void WriteListLevelData()
	{
		ListLevelData data = (ListLevelData)CurrentFormat.GetDirectValue(1125);
		if (data == null)
		{
			return;
		}
		if (data.IsInserted())
		{
			writer.WriteBool(SprmCode.PFNumRMIns, true);
		}
		if (!data.HasNumberingRevision())
		{
			return;
		}
		writer.WriteOpcode(SprmCode.PNumRM);
		// A constant byte 128 comes before the fields that ReadListLevelData reads, and the writes
		// then mirror that layout, with zero in both skipped slots.
		writer.Write((byte)128);
		writer.Write((byte)(data.IsChanged() ? 1 : 0));
		writer.Write((byte)0);
		writer.Write((short)nameTable.IndexOfName(data.GetAuthor()));
		DateTimeWriter.WriteDateTime(data.GetDate(), writer);
		for (int i = 0; i < 9; i++)
		{
			writer.Write(data.GetLevelBytes()[i]);
		}
		for (int j = 0; j < 9; j++)
		{
			writer.Write((byte)data.GetPatternTypes()[j]);
		}
		writer.Write((short)0);
		for (int k = 0; k < 9; k++)
		{
			writer.Write(data.GetLevelNumbers()[k]);
		}
		BitFieldHelper.WriteBits(data.GetFlags(), writer, 64);
	}

	/// <summary>
	/// Casts the shared attributes field, so it throws InvalidCastException when attributes holds a
	/// collection that is not a ParagraphFormat.
	/// </summary>
	private ParagraphFormat CurrentFormat
	{
		get
		{
			return (ParagraphFormat)attributes;
		}
	}

	static SprmParagraphReader()
	{
		sprmToAttribute = new Hashtable();
		attributeToSprm = new Hashtable();
		// The order of these keys is the order in which WriteDeferredAttributes is given them.
		deferredAttributes = new int[4] { 1174, 1172, 1288, 1522 };
		// The array holds sprm code and attribute key pairs, which fill both lookup tables.
		DictionaryHelper.FillMaps(new object[10]
		{
			SprmCode.PDylBefore,
			1205,
			SprmCode.PDylAfter,
			1225,
			SprmCode.PDxcLeft1,
			1175,
			SprmCode.PDxcLeft,
			1165,
			SprmCode.PDxcRight,
			1155
		}, sprmToAttribute, attributeToSprm);
	}
}

/*
 * Converts paragraph formatting between a ParagraphFormat attribute collection and binary
 * paragraph property records, each identified by a SprmOpcode. On import, ImportParagraph or
 * ImportParagraphBytes points the codec at a target format and export state through SetTarget,
 * then hands the bytes to the AttributeLoader. TryApplySprm reads each opcode's operand from the
 * BinaryReader and stores it under a numeric attribute key, in the format's Frame, or in table
 * nesting flags on ParagraphExportState. On export, SerializeParagraph records the export state
 * and passes the format to the base writer's dlg. The WriteParagraphAttributes override walks the
 * format's keys and writes the matching opcodes, and WriteBlockKey handles the grouped keys. The
 * current format, reader and export state live in shared instance fields, so a target must be set
 * before bytes are parsed.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Collections.Generic;
using WelriTec.Collections;
using System.IO;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ParagraphSprmCodec : DocumentWriterBase, IAttributeReader
{
	/// <summary>
	/// Maps SprmOpcode to attribute key for the five opcodes that have no case of their own in
	/// TryApplySprm's switch; m_attrToSprm is the reverse lookup used on export.
	/// </summary>
	private static Hashtable m_sprmToAttr;
	private static Hashtable m_attrToSprm;
	/// <summary>
	/// Grouped attribute keys handed to dlg at the start of WriteParagraphAttributes; WriteBlockKey
	/// has a case for each entry and throws for any other value.
	/// </summary>
	private static int[] m_blockKeys;
	private AttributeLoader m_properties;
	/// <summary>
	/// Table nesting state read and written alongside the paragraph; it may be null, and every
	/// table-related branch checks for that before touching it.
	/// </summary>
	private ParagraphExportState m_exportState;

	static ParagraphSprmCodec()
	{
		m_sprmToAttr = new Hashtable();
		m_attrToSprm = new Hashtable();
		m_blockKeys = new int[] { 1174, 1172, 1288, 1522 };
		object[] pairs = new object[]
		{
			SprmOpcode.PDylBefore, 1205,
			SprmOpcode.PDylAfter, 1225,
			SprmOpcode.PDxcLeft1, 1175,
			SprmOpcode.PDxcLeft, 1165,
			SprmOpcode.PDxcRight, 1155
		};
		// DictionaryMapper.ule receives the pair array and both tables; the array alternates
		// opcode and attribute key.
		DictionaryMapper.ule(pairs, m_sprmToAttr, m_attrToSprm);
	}

	internal ParagraphSprmCodec(BinaryReader reader, CodecContext doc)
		: base(doc)
	{
		// The loader is given this codec and the reader that supplies operand bytes.
		this.m_properties = new AttributeLoader(this, reader);
	}

	private ParagraphFormat CurrentFormat
	{
		// Casts the shared current format, so it throws if dkv holds a collection that is not a
		// ParagraphFormat.
		get { return (ParagraphFormat)this.dkv; }
	}

	internal RowPropertyBlock ExportParagraphProperties(ParagraphFormat modelIn, ParagraphExportState istdParaMan)
	{
		// The style index is resolved before serializing so the returned block carries it; a ckb
		// result of 4095 is stored as 0, and formats not owned by a Paragraph, or with no
		// paragraph style, keep their existing Istd.
		ParagraphFormat paraFormat = modelIn;
		if (paraFormat.OwnerBase is Paragraph)
		{
			Paragraph para = paraFormat.OwnerBase as Paragraph;
			if (para.ParaStyle != null)
			{
				int id = paraFormat.Document.Styles.ckb((Style)para.ParaStyle);
				if(id == 4095)
				{
					id = 0;
				}
				paraFormat.Istd = id;
			}
		}
		return new RowPropertyBlock(modelIn.Istd, this.SerializeParagraph(modelIn, istdParaMan));
	}

	internal byte[] SerializeParagraph(ParagraphFormat modelIn, ParagraphExportState istdPapMan)
	{
		// The export state must be set before dlg runs, because the table flags written by
		// WriteParagraphAttributes come from it.
		this.m_exportState = istdPapMan;
		return this.dlg(modelIn);
	}

	internal void ImportParagraph(RowPropertyBlock papx, ParagraphFormat pap, ParagraphExportState istdPapMan)
	{
		// Istd comes from the block header first, and the property bytes may then override it
		// through PIstd or PIstdPermute.
		pap.Istd = papx.mko();
		this.ImportParagraphBytes(papx.jvn(), pap, istdPapMan);
	}

	internal void ImportParagraphBytes(byte[] papx, ParagraphFormat pap, ParagraphExportState istdPapMan)
	{
		// SetTarget must come first so that every opcode handled during kwe lands on pap and on
		// the given export state.
		this.SetTarget(pap, istdPapMan);
		this.m_properties.kwe(papx);
		this.EndParagraph();
	}

	internal void LoadParagraphData(byte[] papx, DocTableStyle istd)
	{
		// Loads a table style's paragraph properties: dkz becomes the style and dkv its ParaPr,
		// while m_exportState is left as it was.
		this.dkz = istd;
		this.dkv = istd.ParaPr;
		this.m_properties.kwe(papx);
	}

	internal void SetTarget(ParagraphFormat modelIn, ParagraphExportState istdPapMan)
	{
		this.dkv = modelIn;
		this.m_exportState = istdPapMan;
	}

	internal void EndParagraph()
	{
	}

	/// <summary>
	/// Returns true without reading anything when the context is not Paragraph. Otherwise each
	/// known opcode consumes its own operand from reader, which is also kept in dkw for the helper
	/// methods. Unknown opcodes fall through to TryApplyMappedSprm, whose false result reports the
	/// opcode as unhandled.
	/// </summary>
	public bool TryApplySprm(SprmOpcode op, AttributeContext size, int operand, BinaryReader reader)
	{
		if (size != AttributeContext.Paragraph) return true;

		this.dkw = reader;
		switch (op)
		{
			case SprmOpcode.PFInTable:
				// Only raises the nesting depth from 0 to 1, so a depth already set by PItap is
				// not overwritten.
				if (this.m_exportState != null && this.dkw.ReadByte() == 1 && this.m_exportState.ahlq == 0)
					this.m_exportState.ahlq = 1;
				break;
			case SprmOpcode.PFTtp:
				if (this.m_exportState != null)
					this.m_exportState.ahln = this.dkw.ReadByte() == 1;
				break;
			case SprmOpcode.PJc80:
				// PJc80 is stored under 1610, separately from PJc, which uses 1020.
				this.dkv.SetAttr(1610, (WelriTec.Documents.HorizontalAlignment)this.dkw.ReadByte());
				break;
			case SprmOpcode.PFSideBySide:
				this.dkv.SetAttr(1030, this.dkw.ReadByte() == 1);
				break;
			case SprmOpcode.PFKeep:
				this.dkv.SetAttr(1040, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFKeepFollow:
				this.dkv.SetAttr(1050, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFPageBreakBefore:
				this.dkv.SetAttr(1060, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFNoLineNumb:
				this.dkv.SetAttr(1130, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFCrLf:
				break;
			// BIDI
			case SprmOpcode.PFBiDi:
				// Goes through CurrentFormat because IsBidi is a ParagraphFormat property;
				// WriteAlignment and WriteBidiIndent consult it on export.
				CurrentFormat.IsBidi = this.dkw.ReadByte() == 1;
				break;
			case SprmOpcode.PFNumRMIns:
				// The list definition object is created on first use, so PFNumRMIns and PNumRM
				// both fill the same instance under key 1125.
				if (CurrentFormat.dby(1125) == null)
					CurrentFormat.SetAttr(1125, new ListDefinitionData());
				((ListDefinitionData)CurrentFormat.dby(1125)).nxw(reader.ReadByte() != 0);
				break;
			case SprmOpcode.PFUsePgsuSettings:
				this.dkv.SetAttr(1260, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFAdjustRight:
				this.dkv.SetAttr(1270, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFInnerTableCell:
				if (this.m_exportState != null)
					this.m_exportState.ahlp = this.dkw.ReadByte() == 1;
				break;
			case SprmOpcode.PFInnerTtp:
				if (this.m_exportState != null)
					this.m_exportState.ahlo = this.dkw.ReadByte() == 1;
				break;
			case SprmOpcode.PFNoAutoHyph:
				this.dkv.SetAttr(1410, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFLocked:
				(this.dkv as ParagraphFormat).Frame.SetAttr(5, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFWidowControl:
				this.dkv.SetAttr(1470, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFKinsoku:
				this.dkv.SetAttr(1070, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFWordWrap:
				this.dkv.SetAttr(1080, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFOverflowPunct:
				this.dkv.SetAttr(1090, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFTopLinePunct:
				this.dkv.SetAttr(1100, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFAutoSpaceDE:
				this.dkv.SetAttr(1240, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFAutoSpaceDN:
				this.dkv.SetAttr(1250, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PWr:
				(this.dkv as ParagraphFormat).Frame.SetAttr(18, (FrameAnchorType)this.dkw.ReadByte());
				break;
			case SprmOpcode.PJc:
				{
					WelriTec.Documents.HorizontalAlignment align = (WelriTec.Documents.HorizontalAlignment)this.dkw.ReadByte();
					this.dkv.SetAttr(1020, align);
				}
				break;
			case SprmOpcode.PFNoAllowOverlap:
				(this.dkv as ParagraphFormat).Frame.SetAttr(13, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFDyaBeforeAuto:
				this.dkv.SetAttr(1210, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFDyaAfterAuto:
				this.dkv.SetAttr(1230, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PIncLvl:
				break;
			case SprmOpcode.PFMirrorIndents:
				this.dkv.SetAttr(1145, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PFContextualSpacing:
				this.dkv.SetAttr(1022, (this.dkw.ReadByte() == 1));
				break;
			case SprmOpcode.PPc:
				this.dln(11, 12);
				break;
			case SprmOpcode.PIlvl:
				{
					byte level = this.dkw.ReadByte();
					// A level rejected by ListLevel.aisl is replaced by 0 before being stored
					// under 1110.
					level = ListLevel.aisl((int)level) ? level : (byte)0;
					CurrentFormat.SetAttr(1110, (int)level);
				}
				break;
			case SprmOpcode.PWHeightAbs:
				{
					int height = this.dkw.ReadInt16();
					ParagraphFormat format = this.dkv as ParagraphFormat;
					// The sign of the height picks the rule: positive means AtLeast, negative
					// means Exact with the negative value stored as read, and 0 means Auto. For
					// example, -300 stores -300 with Exact.
					if (height > 0)
					{
						format.Frame.SetAttr(6, (short)height);
						format.Frame.SetAttr(7, FrameHeightRule.AtLeast);
					}
					else if (height < 0)
					{
						format.Frame.SetAttr(6, (short)height);
						format.Frame.SetAttr(7, FrameHeightRule.Exact);
					}
					else
					{
						format.Frame.SetAttr(6, (short)0);
						format.Frame.SetAttr(7, FrameHeightRule.Auto);
					}
				}
				break;
			case SprmOpcode.PDcs:
				{
					// The low three bits give the alignment, and bits 3 to 7 give the value stored
					// under frame key 21; operand 25 yields alignment 1 and value 3.
					int dropCap = this.dkw.ReadInt16();
					(this.dkv as ParagraphFormat).Frame.SetAttr(20, (FrameAlignment)(dropCap & 7));
					(this.dkv as ParagraphFormat).Frame.SetAttr(21, ((dropCap & 248) >> 3));
				}
				break;
			case SprmOpcode.PShd80:
				this.dlk(1460);
				break;
			case SprmOpcode.PWall:
				// The operand byte is consumed and discarded so the reader stays aligned with the
				// next opcode.
				this.dkw.ReadByte();
				break;
			case SprmOpcode.POutLvl:
				this.dkv.SetAttr(1280, this.dkw.ReadByte());
				break;
			case SprmOpcode.PIstd:
				{
					// The index is kept both as the Istd property and under attribute 1000.
					int istd = this.dkw.ReadInt16();
					CurrentFormat.Istd = istd;
					this.dkv.SetAttr(1000, istd);
				}
				break;
			case SprmOpcode.PWAlignFont:
				this.dkv.SetAttr(1510, (TextAlignment)this.dkw.ReadUInt16());
				break;
			case SprmOpcode.PFrameTextFlow:
				(this.dkv as ParagraphFormat).Frame.SetAttr(14, (TextDirection)this.dkw.ReadInt16());
				break;
			case SprmOpcode.PNest:
				this.AddToAttribute(1160);
				break;
			case SprmOpcode.PNest80:
				this.AddToAttribute(1620);
				break;
			case SprmOpcode.PIlfo:
				{
					int listIndex = this.dkw.ReadInt16();
					// 2047 is stored as 0.
					if (listIndex == 2047)
						listIndex = 0;
					this.dkv.SetAttr(1120, listIndex);
				}
				break;
			// Border flags
			case SprmOpcode.PBrcTop80:
				this.dls(1350);
				break;
			case SprmOpcode.PBrcLeft80:
				this.dls(1360);
				break;
			case SprmOpcode.PBrcBottom80:
				this.dls(1370);
				break;
			case SprmOpcode.PBrcRight80:
				this.dls(1380);
				break;
			case SprmOpcode.PBrcBetween80:
				this.dls(1390);
				break;
			case SprmOpcode.PDyaLine:
				{
					// Two shorts follow: the spacing and a multiple flag. A negative spacing means
					// Exactly; otherwise the flag chooses Multiple or AtLeast. The spacing is
					// divided by 20 and keeps its sign, so 240 with flag 1 gives Multiple and 12,
					// and -360 gives Exactly and -18.
					int line = this.dkw.ReadInt16();
					bool multiple = this.dkw.ReadInt16() != 0;
					WelriTec.LineSpacingRule rule;
					if (line >= 0)
						rule = multiple ? WelriTec.LineSpacingRule.Multiple : WelriTec.LineSpacingRule.AtLeast;
					else
						rule = WelriTec.LineSpacingRule.Exactly;
					this.dkv.SetAttr(1655, rule);
					this.dkv.SetAttr(1650, (float)(line / 20f));
				}
				break;
			case SprmOpcode.PIpgp:
				break;
			case SprmOpcode.PTableProps:
				break;
			case SprmOpcode.PBrcBar80:
				this.dls(1400);
				break;
			case SprmOpcode.PRsid:
				// Only 0 and 1 change attribute 1580; any other value is read and ignored.
				int val1 = this.dkw.ReadInt32();
				if (val1 == 0)
					this.dkv.SetAttr(1580, false);
				if (val1 == 1)
					this.dkv.SetAttr(1580, true);
				break;
			case SprmOpcode.PDxaRight80:
				// Distances are divided by 20 here as in the other distance opcodes, so 720
				// becomes 36.
				this.dkv.SetAttr(1630, (float)(this.dkw.ReadInt16() / 20f));
				break;
			case SprmOpcode.PDxaLeft80:
				// SetIndent stores the value only when it is below 31680.
				this.SetIndent(1620, (float)(this.dkw.ReadInt16() / 20f));
				break;
			case SprmOpcode.PDxaLeft180:
				this.SetIndent(1640, (float)(this.dkw.ReadInt16() / 20f));
				break;
			case SprmOpcode.PItap:
				if (this.m_exportState != null)
				{
					// The depth is an int32; any value below 0 or above 1000 is replaced by 1.
					this.m_exportState.ahlq = this.dkw.ReadInt32();
					if (this.m_exportState.ahlq < 0 || this.m_exportState.ahlq > 1000)
						this.m_exportState.ahlq = 1;
				}
				break;
			case SprmOpcode.PDxaRight:
				this.dkv.SetAttr(1150, (float)(this.dkw.ReadInt16() / 20f));
				break;
			case SprmOpcode.PDxaLeft:
				this.SetIndent(1160, (float)(this.dkw.ReadInt16() / 20f));
				break;
			case SprmOpcode.PDxaLeft1:
				this.SetIndent(1170, (float)(this.dkw.ReadInt16() / 20f));
				break;
			case SprmOpcode.PDyaFromText:
				(this.dkv as ParagraphFormat).Frame.SetAttr(16, (this.dkw.ReadInt16()));
				break;
			case SprmOpcode.PDxaFromText:
				(this.dkv as ParagraphFormat).Frame.SetAttr(9, (this.dkw.ReadInt16()));
				break;
			case SprmOpcode.PDxaAbs:
				this.dlj(3, 8);
				break;
			case SprmOpcode.PDyaAbs:
				this.dli(4, 15);
				break;
			case SprmOpcode.PDxaWidth:
				(this.dkv as ParagraphFormat).Frame.SetAttr(17, (this.dkw.ReadInt16()));
				break;
			case SprmOpcode.PIstdPermute:
				{
					// The layout is one ignored byte, the first and last style indexes, then one
					// ushort per index in that range. With first 10 and last 12, three entries are
					// read, and an Istd of 11 becomes the second entry. An Istd equal to first
					// stays unchanged because the test is strictly greater. If last is below
					// first, no entries are read.
					reader.ReadByte();
					int first = reader.ReadUInt16();
					int last = reader.ReadUInt16();
					int[] istds = new int[last >= first ? last - first + 1 : 0];
					for (int i = 0; i < istds.Length; i++)
						istds[i] = reader.ReadUInt16();
					if (CurrentFormat.Istd > first && CurrentFormat.Istd <= last)
						CurrentFormat.Istd = istds[CurrentFormat.Istd - first];
				}
				break;
			case SprmOpcode.PDyaBefore:
				this.dkv.SetAttr(1200, (float)(this.dkw.ReadInt16() / 20f));
				break;
			case SprmOpcode.PDyaAfter:
				this.dkv.SetAttr(1220, (float)(this.dkw.ReadInt16() / 20f));
				break;
			case SprmOpcode.PAnld80:
				break;
			case SprmOpcode.PChgTabs:
				TabStopSerializer.ssn(this.dkw, CurrentFormat.Tabs, true);
				break;
			case SprmOpcode.PChgTabsPapx:
				TabStopSerializer.ssn(this.dkw, CurrentFormat.Tabs, false);
				break;
			case SprmOpcode.PShd:
				this.dlv(1460);
				break;
			case SprmOpcode.PBrcTop:
				this.dlr(1350);
				break;
			case SprmOpcode.PBrcLeft:
				this.dlr(1360);
				break;
			case SprmOpcode.PBrcBottom:
				this.dlr(1370);
				break;
			case SprmOpcode.PBrcRight:
				this.dlr(1380);
				break;
			case SprmOpcode.PBrcBetween:
				this.dlr(1390);
				break;
			case SprmOpcode.PNumRM:
				if (CurrentFormat.dby(1125) == null)
					CurrentFormat.SetAttr(1125, new ListDefinitionData());
				// Fills the shared instance from the full list definition layout described in
				// ReadListDefinition.
				this.ReadListDefinition((ListDefinitionData)CurrentFormat.dby(1125));
				break;
			case SprmOpcode.PPropRMark:
				this.dlj(new ParagraphFormat((IDocument)this.dla));
				break;
			case SprmOpcode.PCnf:
				this.dlg(this, reader, operand, PropertyType.Paragraph);
				break;
			case SprmOpcode.PTIstdInfo:
				break;
			default:
				return this.TryApplyMappedSprm(op, reader);
		}
		return true;
	}

	private bool TryApplyMappedSprm(SprmOpcode op, BinaryReader reader)
	{
		// All five mapped keys are divided by 100, so an operand of 150 stores 1.5; the default
		// branch stores the raw value. When the opcode is absent from the table, no operand bytes
		// are read and false is returned.
		object dest = DictionaryMapper.ulf(ParagraphSprmCodec.m_sprmToAttr, op);
		if (dest != null)
		{
			switch ((int)dest)
			{
				case 1165:
				case 1155:
				case 1175:
				case 1205:
				case 1225:
					CurrentFormat.SetAttr((int)dest, (float)(reader.ReadInt16() / 100.0f));
					break;
				default:
					CurrentFormat.SetAttr((int)dest, (float)reader.ReadInt16());
					break;
			}
		}
		return dest != null;
	}

	void SetIndent(int key, float value)
	{
		// Values of 31680 or more are dropped, and the previous value stays.
		if (value < 31680f)
			this.dkv.SetAttr(key, value);
	}

	void AddToAttribute(int key)
	{
		// The operand is a signed delta in twentieths added to the current value, and a negative
		// sum is clamped to 0. For example, current 10 with operand -400 gives 10 - 20 = -10,
		// which is stored as 0.
		float val = (float)(this.dkw.ReadInt16() / 20f);
		float current = Convert.ToSingle(this.dkv.dbz(key));
		float sum = current + val;
		this.dkv.SetAttr(key, sum < 0 ? 0f : sum);
	}

	#region Generator only
	internal byte[] SerializeParagraphs(DocTableStyle dxa)
	{
		// Rewinds the writer so the output starts with the style's base paragraph properties. Each
		// conditional entry that has paragraph properties is then written after a PCnf header. The
		// position returned by that header call is passed back to dlg once the entry's properties
		// are written, and dlh supplies the final bytes.
		this.dkx.BaseStream.Position = 0;
		this.dkv = dxa.ParaPr;
		this.dlg();
		foreach (CellKey st in dxa.FormatEntries().Keys)
		{
			ParagraphRangeValue ch = dxa.FormatEntries()[st];
			if (ch.ParaPr != null)
			{
				long skip = this.dlg(SprmOpcode.PCnf, st);
				this.dkv = ch.ParaPr;
				this.dlg();
				this.dlg(skip);
			}
		}
		return dlh();
	}

	protected override void WriteParagraphAttributes()
	{
		dlg(m_blockKeys);

		WordAttrCollection restoreFormat = null;
		// When the format carries a revision and dly is false, the attributes written are those of
		// FormatRevision.abyg(). The current collection is saved in restoreFormat and put back at
		// the end, where PPropRMark is emitted.
		if ((this.dkv as ParagraphFormat).IsChangedFormat && !this.dly())
		{
			restoreFormat = this.dkv;
			this.dkv = this.dkv.FormatRevision.abyg();
		}
		// Keys that have no case here and no entry in m_attrToSprm produce no output.
		for (int i = 0; i < this.dkv.Count; i++)
		{
			int key = this.dkv.jga(i);
			object val = this.dkv.jgb(i);
			switch (key)
			{
				//List format
				case 40: dlj(val); break;
				case 20: dlg(val); break;

				//General
				case 1020:
					WriteAlignment((WelriTec.Documents.HorizontalAlignment)val);
					break;
				case 1030: dlj(SprmOpcode.PFSideBySide, val); break;
				case 1040: dlj(SprmOpcode.PFKeep, val); break;
				case 1050: dlj(SprmOpcode.PFKeepFollow, val); break;
				case 1060: dlj(SprmOpcode.PFPageBreakBefore, val); break;
				case 1070: dlj(SprmOpcode.PFKinsoku, val); break;
				case 1080: dlj(SprmOpcode.PFWordWrap, val); break;
				case 1090: dlj(SprmOpcode.PFOverflowPunct, val); break;
				case 1100: dlj(SprmOpcode.PFTopLinePunct, val); break;
				case 1130: dlj(SprmOpcode.PFNoLineNumb, val); break;
				case 1000:
					// Attribute 1000 writes a PIstd only when dly is true and a base format
					// exists; the index comes from the base format's owning style.
					if (this.dly() && (this.dkv as ParagraphFormat).BaseFormat != null)
					{
						Style nextstyle = (this.dkv as ParagraphFormat).BaseFormat.OwnerBase as Style;
						int istd = this.dkv.Document.Styles.DocStyleCollection.ckb(nextstyle);
						this.dlq(SprmOpcode.PIstd, istd);
					}
					break;
				case 1125: WriteListDefinition(); break;

				case 1140:
					WelriTec.Collections.TabCollection tabs = CurrentFormat.Tabs;
					// continue moves to the next key just as break would, since nothing follows
					// the switch inside the loop.
					if (tabs == null) continue;
					TabStopSerializer.ssn(tabs, dkx); break;
				case 1145: dlj(SprmOpcode.PFMirrorIndents, (bool)val); break;
				// Distances are converted back to twentieths with rounding, so 36.0 becomes 720,
				// and WriteBidiIndent swaps the left and right opcodes for bidi paragraphs.
				case 1150: WriteBidiIndent((int)Math.Round((float)val * 20), SprmOpcode.PDxaRight80, SprmOpcode.PDxaLeft80); break;
				case 1155: dlg(SprmOpcode.PDxcRight, val, 100.0f); break;
				case 1160: WriteBidiIndent((int)Math.Round((float)val * 20), SprmOpcode.PDxaLeft80, SprmOpcode.PDxaRight80); break;
				case 1165: dlg(SprmOpcode.PDxcLeft, val, 100.0f); break;
				case 1170: dlg(SprmOpcode.PDxaLeft180, val, 20.0f); break;
				case 1175: dlg(SprmOpcode.PDxcLeft1, val, 100.0f); break;
				case 1200: dlg(SprmOpcode.PDyaBefore, val, 20.0f); break;
				case 1205: dlg(SprmOpcode.PDylBefore, val, 100.0f); break;
				case 1210: dlj(SprmOpcode.PFDyaBeforeAuto, val); break;
				case 1220: dlg(SprmOpcode.PDyaAfter, val, 20.0f); break;
				case 1225: dlg(SprmOpcode.PDylAfter, val, 100.0f); break;
				case 1230: dlj(SprmOpcode.PFDyaAfterAuto, val); break;
				case 1240: dlj(SprmOpcode.PFAutoSpaceDE, val); break;
				case 1250: dlj(SprmOpcode.PFAutoSpaceDN, val); break;
				case 1260: dlj(SprmOpcode.PFUsePgsuSettings, val); break;
				case 1270: dlj(SprmOpcode.PFAdjustRight, val); break;
				case 1280:
					dln(SprmOpcode.POutLvl, val); break;
				case 1410: dlj(SprmOpcode.PFNoAutoHyph, val); break;
				case 1460: dlo(SprmOpcode.PShd80, val); break;
				case 1510: dlq(SprmOpcode.PWAlignFont, val); break;
				case 1470: dlj(SprmOpcode.PFWidowControl, val); break;
				case 1560: dlj(SprmOpcode.PFBiDi, (bool)val);
					break;
				default:
					TryWriteMappedAttribute(key, val);
					break;
			}
		}
		// List settings come from the owning Paragraph or ParagraphStyle rather than from the
		// attribute loop, using the revision's list format when restoreFormat is set.
		if (this.dkv.OwnerBase is Paragraph)
		{
			if (restoreFormat != null)
			{
				ListFormat list = (this.dkv.OwnerBase as Paragraph).ListFormat.FormatRevision.abyg() as ListFormat;
				WriteListFormat(list, true);
			}
			else
				WriteListFormat((this.dkv.OwnerBase as Paragraph).ListFormat, false);
		}
		else if (this.dkv.OwnerBase is ParagraphStyle)
		{
			if (restoreFormat != null)
			{
				ListFormat list = (this.dkv.OwnerBase as ParagraphStyle).ListFormat.FormatRevision.abyg() as ListFormat;
				WriteListFormat(list, true);
			}
			else
				WriteListFormat((this.dkv.OwnerBase as ParagraphStyle).ListFormat, false);
		}

		dlz();

		// Table flags gathered during import are written back after the paragraph attributes.
		// PFInTable and PItap both depend on a nonzero depth, so a depth of 2 yields PFInTable
		// true followed by PItap 2.
		if (this.m_exportState != null)
		{
			if (this.m_exportState.ahlp)
			{
				this.dkx.hxl(SprmOpcode.PFInnerTableCell, this.m_exportState.ahlp);
			}

			if (this.m_exportState.ahlo)
			{
				this.dkx.hxl(SprmOpcode.PFInnerTtp, this.m_exportState.ahlo);
			}

			if (this.m_exportState.ahlq != 0)
			{
				this.dkx.hxl(SprmOpcode.PFInTable, true);
			}

			if (this.m_exportState.ahln)
			{
				this.dkx.hxl(SprmOpcode.PFTtp, this.m_exportState.ahln);
			}

			if (this.m_exportState.ahlq != 0)
			{
				this.dkx.hxo(SprmOpcode.PItap, this.m_exportState.ahlq);
			}
		}
		// These calls pass an attribute key and, for distances, a scale of 20 instead of a value,
		// covering keys 1150, 1160, 1170, 1020, 1022 and 1580.
		this.dlg(SprmOpcode.PDxaRight, 1150, 20f);
		this.dlg(SprmOpcode.PDxaLeft, 1160, 20f);
		this.dlg(SprmOpcode.PDxaLeft1, 1170, 20f);
		this.dlm(SprmOpcode.PJc, 1020);
		this.dli(SprmOpcode.PFContextualSpacing, 1022);
		this.dlr(SprmOpcode.PRsid, 1580);
		if (restoreFormat != null)
		{
			this.dkv = restoreFormat;
			// PPropRMark is written only after the current format has been restored.
			this.dlg(SprmOpcode.PPropRMark, SprmOpcode.PWall);
		}
	}

	private void WriteListFormat(WelriTec.Formatting.ListFormat property, bool restoreOverride)
	{
		// There are three cases. A list with a type and a current style writes a full reference.
		// An empty list writes PIlfo 0, preceded by PIlvl when key 0 is set. Otherwise only PIlvl
		// is written, and only when key 0 is set.
		if (property.ListType != ListType.NoList && !property.IsEmptyList && property.CurrentListStyle != null)
			WriteListReference(property, restoreOverride);
		else if (property.IsEmptyList)
		{
			if (property.HasKey(0))
				dln(SprmOpcode.PIlvl, property.ListLevelNumber);

			dlq(SprmOpcode.PIlfo, 0);
		}
		else if (property.HasKey(0))
			dln(SprmOpcode.PIlvl, property.ListLevelNumber);
	}

	private void WriteListReference(ListFormat property, bool restoreOverride)
	{
		string styleName = null;
		Style paraStyle = null;
		ParagraphFormat pFormat = null;
		if (property.OwnerParagraph != null)
		{
			pFormat = property.OwnerParagraph.Format;
			paraStyle = property.OwnerParagraph.ParaStyle;
			// For a revision, the format and style come from the revision's format and its base
			// format's owning ParagraphStyle, not from the paragraph's current ones.
			if (restoreOverride)
			{
				pFormat = pFormat.FormatRevision.abyg() as ParagraphFormat;
				paraStyle = pFormat.BaseFormat != null ? pFormat.BaseFormat.OwnerBase as ParagraphStyle : null;
			}
			styleName = paraStyle == null ? null : paraStyle.Name;
		}
		// The list index is computed before the branch because both the style path and the
		// paragraph path use it.
		int listIndex = property.Document.ListStyles.cig(property, true);
		// When the paragraph has a style and its format holds no list reference, the list is
		// attached to the style and no PIlvl or PIlfo is written. If that style already has a list
		// index, nothing is written at all.
		if (styleName != null && !pFormat.HasListReference)
		{
			Document doc = property.OwnerParagraph.Document;
			ParagraphStyle pStyle = paraStyle as ParagraphStyle;
			if (pStyle.ListIndex == -1)
			{
				ListStyle listStyle = property.OwnerParagraph.Document.ListStyles.FindByName(property.CustomStyleName);
				pStyle.ListIndex = listIndex;
				doc.Styles.ckb(pStyle);
				// The style's ListLevel is set only when the list style has more than one level.
				if (listStyle.Levels.Count > 1)
					pStyle.ListLevel = property.ListLevelNumber;
				// Spaces are removed before the name is stored on the list level, so a style named
				// "List Para" is recorded as "ListPara".
				styleName = styleName.Replace(" ", "");
				listStyle.Levels[property.ListLevelNumber].ParaStyleName = styleName;
			}
		}
		else
		{
			if (property.HasKey(0))
			{
				dln(SprmOpcode.PIlvl, (int)property.ListLevelNumber);
			}
			if (property.HasKey(1))
			{
				this.dlq(SprmOpcode.PIlfo, listIndex);
			}
		}
	}

	protected override void WriteBlockKey(int actpra)
	{
		switch (actpra)
		{
			case 1288:
				// The frame block writes the horizontal and vertical position and PPc, and writes
				// width and wrap only when the Frame holds keys 17 and 18.
				this.dli(SprmOpcode.PDxaAbs, 3, 8);
				this.dlg(SprmOpcode.PDyaAbs, 4, 15);

				if (this.dkv is ParagraphFormat && (this.dkv as ParagraphFormat).Frame.HasKey(17))
					this.dlg(SprmOpcode.PDxaWidth, (this.dkv as ParagraphFormat).Frame.dby(17), 1f);

				this.dlj(SprmOpcode.PPc, 11, 12);
				if (this.dkv is ParagraphFormat && (this.dkv as ParagraphFormat).Frame.HasKey(18))
					this.dln(SprmOpcode.PWr, (this.dkv as ParagraphFormat).Frame.dby(18));
				break;
			case 1172:
				WelriTec.Collections.TabCollection tabs = CurrentFormat.Tabs;
				if (tabs == null) break;
				TabStopSerializer.ssn(tabs, dkx); break;
			case 1174:
				WriteLineSpacing();
				break;
			case 1522:
				this.dlq(SprmOpcode.PShd, 1460);
				this.dlv(SprmOpcode.PBrcTop, 1350);
				this.dlv(SprmOpcode.PBrcLeft, 1360);
				this.dlv(SprmOpcode.PBrcBottom, 1370);
				this.dlv(SprmOpcode.PBrcRight, 1380);
				this.dlv(SprmOpcode.PBrcBetween, 1390);
				break;
			default:
				// Any key outside the four listed in m_blockKeys is rejected.
				throw new InvalidOperationException(
				  string.Format("Invalid block key {0}.", actpra));
		}
	}

	private bool TryWriteMappedAttribute(int key, object val)
	{
		// The value is converted through int.Parse of its string form before writing.
		object dest = DictionaryMapper.ulf(ParagraphSprmCodec.m_attrToSprm, key);
		if (dest != null)
			this.dlq((SprmOpcode)dest, int.Parse(val.ToString()));
		return dest != null;
	}

	void WriteAlignment(WelriTec.Documents.HorizontalAlignment align)
	{
		// For bidi paragraphs, Left and Right are swapped before PJc80 is written; other
		// alignments pass through unchanged.
		if (CurrentFormat.IsBidi)
		{
			switch (align)
			{
				case WelriTec.Documents.HorizontalAlignment.Right: align = WelriTec.Documents.HorizontalAlignment.Left; break;
				case WelriTec.Documents.HorizontalAlignment.Left: align = WelriTec.Documents.HorizontalAlignment.Right; break;
			}
		}
		this.dkx.hxl(SprmOpcode.PJc80, (int)align);
	}

	void WriteBidiIndent(int val, SprmOpcode actGrpprl_n, SprmOpcode actGrpprl_b)
	{
		// actGrpprl_b is used for bidi paragraphs and actGrpprl_n otherwise.
		SprmOpcode act = this.CurrentFormat.IsBidi ? actGrpprl_b : actGrpprl_n;
		this.dkx.hxm(act, val);
	}

	private void WriteLineSpacing()
	{
		// Without key 1655 the rule defaults to Multiple; without key 1650 nothing is written at
		// all.
		WelriTec.LineSpacingRule rule = WelriTec.LineSpacingRule.Multiple;
		if (this.dkv.jfs(1655))
			rule = (WelriTec.LineSpacingRule)this.dkv.dbz(1655);
		if (this.dkv.jfs(1650))
		{
			int atrcal = (int)Math.Round((float)this.dkv.dbz(1650) * 20);
			// This reverses the PDyaLine read: with Exactly, a positive value is negated, so 18
			// points gives -360, and the second short is 1 only for Multiple.
			int expression = rule == WelriTec.LineSpacingRule.Exactly && atrcal > 0 ? -atrcal : atrcal;
			this.dkx.hxl(SprmOpcode.PDyaLine);
			this.dkx.Write((short)expression);
			this.dkx.Write((short)(rule == WelriTec.LineSpacingRule.Multiple ? 1 : 0));
		}
	}

	private void ReadListDefinition(ListDefinitionData prop)
	{
		// The field order is a flag byte, an ignored byte, a short converted by
		// ListIdConverter.usb, a value read by BinaryHelper.ibl, nine bytes, nine pattern bytes,
		// an ignored short, nine int32 values, and the field read by ListNameCodec.uto with 64.
		int ilvl = this.dkw.ReadByte();
		prop.nxy(ilvl != 0);
		this.dkw.ReadByte();
		var expr = this.dkw.ReadInt16();
		prop.nxl(ListIdConverter.usb(expr));
		prop.nxn(BinaryHelper.ibl(this.dkw));
		for (int i = 0; i < 9; i++)
			prop.nxz()[i] = this.dkw.ReadByte();
		for (int i = 0; i < 9; i++)
			prop.nya()[i] = (ListPatternType)this.dkw.ReadByte();
		this.dkw.ReadInt16();
		for (int i = 0; i < 9; i++)
			prop.nyb()[i] = this.dkw.ReadInt32();
		prop.nxw(ListNameCodec.uto(this.dkw, 64));
	}

	private void WriteListDefinition()
	{
		// Nothing is written without a list definition; PFNumRMIns is written when nxw is true,
		// and the full PNumRM record when nxu is true.
		var expr = (ListDefinitionData)CurrentFormat.dby(1125);
		if (expr == null)
			return;
		if (expr.nxw())
		{
			this.dkx.hxl(SprmOpcode.PFNumRMIns, true);
		}
		if (expr.nxu())
		{
			this.dkx.hxl(SprmOpcode.PNumRM);
			// After the leading byte 128, the fields follow ReadListDefinition's order, with zeros
			// written for its two ignored fields.
			this.dkx.Write((byte)128);
			this.dkx.Write((byte)(expr.nxx() ? 1 : 0));
			this.dkx.Write((byte)0);
			this.dkx.Write((short)ListIdConverter.usb(expr.nxk()));
			BinaryHelper.ibm(expr.nxm(), this.dkx);
			for (int i = 0; i < 9; i++)
				this.dkx.Write(expr.nxz()[i]);
			for (int i = 0; i < 9; i++)
				this.dkx.Write((byte)expr.nya()[i]);
			this.dkx.Write((short)0);
			for (int i = 0; i < 9; i++)
				this.dkx.Write(expr.nyb()[i]);
			ListNameCodec.utn(expr.nxy(), this.dkx, 64);
		}
	}
	#endregion
}

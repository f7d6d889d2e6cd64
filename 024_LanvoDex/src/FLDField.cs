/*
 * Turns a character range of a Word binary document into HTML-style elements, and defines three
 * binary records. ScanTextRange finds the paragraph mark, then ProcessFieldRange applies paragraph
 * properties and splits the range into character-property runs. AppendTextSegment makes one
 * element per run, and ProcessFieldCharacter routes each character into that element according to
 * field state. The textType field holds that state across runs and calls, so a field opened in one
 * run continues in later ones. The record classes read and write their parts in one fixed order,
 * so a written record reads back the same.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TextFieldConverter
{
	internal enum TextType
	{
		Text,
		Instr,
		Del,
		DelInstr
	}

	private DocumentContext2 document;

	private TextType textType;

	private LayoutOptions styles;

	private int skipCount;

	private int currentFieldId;

	internal int FlagCount;

	public LayoutOptions Styles
	{
		get
		{
			return styles;
		}
		set
		{
			styles = value;
		}
	}

	public DocumentContext2 Document
	{
		get
		{
			return document;
		}
		set
		{
			document = value;
		}
	}

	/// <summary>
	/// Moves forward from start until it reaches end or a carriage return, so the range handed on
	/// stops before the paragraph mark. isEmpty is taken before the scan, so it is true only when
	/// start already equals end.
	/// </summary>
	internal int ScanTextRange(ParagraphBlock paragraph, int start, long end, bool flag)
	{
		int position = start;
		bool isEmpty = position == end;
		System.Collections.ArrayList segments = new System.Collections.ArrayList();
		while (position != end && document.agvn().agty[position] != '\r')
		{
			position++;
		}
		return ProcessFieldRange(paragraph, start, position, isEmpty, segments);
	}

	/// <summary>
	/// positions[i + 1] is read for each property group, so positions must hold one more boundary
	/// than sprmGroups has groups.
	/// </summary>
	protected int ProcessFieldRange(ParagraphBlock paragraph, int start, int end, bool isEmpty, System.Collections.ArrayList segments)
	{
		bool startsWithObject = false;
		int position = start;
		EntryGroup group = document.agvk().__n5feceb66ffc86f38d952786c((long)position);
		EntryList[] sprmGroups = document.agvl().ampj((long)position, (long)end);
		long[] positions = document.agvl().ampk((long)position, (long)end);
		EntryList sprmSet = sprmGroups.Length > 0 ? sprmGroups[sprmGroups.Length - 1] : null;
		paragraph.Properties(new ParagraphPropertyDecoder());
		// An empty range gets its paragraph properties and returns end at once, with no elements
		// added. Only this path passes the akoj lookup for end to ParseSprms; the non-empty path
		// passes null.
		if (isEmpty)
		{
			if (group != null)
			{
				paragraph.Properties().ParseSprms(document, group.Entries(), group.Length(), sprmSet, document.agvm().akoj((long)end), -1);
			}
			return end;
		}
		if (group != null)
		{
			paragraph.Properties().ParseSprms(document, group.Entries(), group.Length(), sprmSet, null, -1);
		}
		for (int i = 0; i < sprmGroups.Length; i++)
		{
			long segmentStart = positions[i];
			long segmentEnd = positions[i + 1];
			// Runs may extend past the requested range, so the first run is clipped to start and
			// the last to end. Example: boundaries 5, 12, 20 with start 10 and end 18 give
			// segments 10–12 and 12–18.
			if (i == 0 && segmentStart < position)
			{
				segmentStart = position;
			}
			if (i == sprmGroups.Length - 1 && segmentEnd > end)
			{
				segmentEnd = end;
			}
			char[] chars = document.agvn().agty.ToCharArray((int)segmentStart, (int)(segmentEnd - segmentStart));
			if (chars.Length <= 0)
			{
				continue;
			}
			if (chars[0] == 8)
			{
				startsWithObject = true;
			}
			// Each non-empty segment advances position by its length, so the next run's characters
			// get their own document positions.
			position = AppendTextSegment(paragraph, chars, sprmGroups[i], position, group != null ? group.Length() : 0);
		}
		// The result is normally end plus one, which steps past the mark ScanTextRange stopped at.
		// If any segment began with character 8, end is returned unchanged.
		if (!startsWithObject)
		{
			end++;
		}
		return end;
	}

	/// <summary>
	/// The new element is added to the paragraph before its style is set. The returned position is
	/// always advanced by the full run length, whether or not an element was made.
	/// </summary>
	protected int AppendTextSegment(ParagraphBlock paragraph, char[] chars, EntryList sprms, int position, int styleIndex)
	{
		if (skipCount > 0 || chars.Length <= 0)
		{
			skipCount--;
		}
		else
		{
			HtmlElement element = new HtmlElement();
			paragraph.Children().Add(element);
			element.Style(new HtmlStyle());
			element.Style().ApplyRunProperties(document, sprms.Entries(), false, (ushort)styleIndex);
			ProcessFieldCharacter(element, chars, position, sprms);
		}
		return position + chars.Length;
	}

	private ActionEntry GetActionEntry(short index)
	{
		return document.agvl().ampd.apyi.aaew()[(int)index] as ActionEntry;
	}

	/// <summary>
	/// Only the first entry with this opcode is read: a 16-bit font index at byte 0 and a 16-bit
	/// character code at byte 2. The font index selects the font name. With no such entry the
	/// outputs stay empty and zero.
	/// </summary>
	private void ReadSymbol(EntryList sprms, out string fontName, out short charCode)
	{
		fontName = "";
		charCode = 0;
		foreach (PrlEntry entry in sprms.Entries())
		{
			if (entry.Sprm.aafc() != 27145)
			{
				continue;
			}
			short fontIndex = System.BitConverter.ToInt16(entry.RawData, 0);
			short code = System.BitConverter.ToInt16(entry.RawData, 2);
			ActionEntry font = GetActionEntry(fontIndex);
			fontName = font.agtd();
			charCode = code;
			return;
		}
	}

	/// <summary>
	/// The first matching entry decides the result. For sprmCFSpec the answer is its first data
	/// byte, and later entries are not examined.
	/// </summary>
	private static bool IsSpecialCharacter(EntryList sprms)
	{
		foreach (PrlEntry entry in sprms.Entries())
		{
			SprmEnum sprmEnum = (SprmEnum)entry.Sprm.aafc();
			if ((int)sprmEnum > 27139)
			{
				if (sprmEnum == SprmEnum.sprmCSymbol || sprmEnum == SprmEnum.sprmCHsp)
				{
					return true;
				}
			}
			else
			{
				if (sprmEnum == SprmEnum.sprmCFSpec)
				{
					return entry.RawData[0] == 1;
				}
				if (sprmEnum == SprmEnum.sprmCPicLocation)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Scans the akoi list for position plus one. Example: position 41 matches a stored 42.
	/// </summary>
	protected bool ContainsListEntry(int position)
	{
		int target = position + 1;
		for (int i = 0; i < document.agvm().akoi().Count; i++)
		{
			if ((long)document.agvm().akoi()[i] == target)
			{
				return true;
			}
		}
		return false;
	}

	protected void ProcessFieldCharacter(HtmlElement element, char[] chars, int position, EntryList sprms)
	{
		// isSpecial is computed once per run, so the '(' and characters 8 and 1 are treated as
		// special for every character in that run or for none.
		bool isSpecial = IsSpecialCharacter(sprms);
		for (int i = 0; i < chars.Length; i++, position++)
		{
			char c = chars[i];
			// Each break replaces the element's BreakOptions, so several breaks in one run leave a
			// single break on the element.
			if (c == 11)
			{
				element.BreakOptions(new BreakOptions());
				continue;
			}
			if (c == '\r' || c == 12)
			{
				continue;
			}
			if (c == 14)
			{
				element.BreakOptions(new BreakOptions());
				element.BreakOptions().assi(BreakOptions.WbrType.Column);
				continue;
			}
			// Field begin switches later characters to instruction text. Because textType is a
			// field, this carries into following runs until an end marker.
			if (c == 19)
			{
				textType = TextType.Instr;
				continue;
			}
			// The separator adds a marker but leaves textType unchanged. Characters between the
			// separator and the end marker therefore still go to Content.
			if (c == 20)
			{
				element.Background(new BackgroundInfo());
				element.Background().yix(BackgroundInfo.WfldCharTypeProperty.Separate);
				continue;
			}
			if (c == 21)
			{
				element.Background(new BackgroundInfo());
				element.Background().yix(BackgroundInfo.WfldCharTypeProperty.End);
				textType = TextType.Text;
				continue;
			}
			if (c == '(' && isSpecial)
			{
				string fontName;
				short charCode;
				ReadSymbol(sprms, out fontName, out charCode);
				element.ListRenderer(new CaptionedTarget());
				element.ListRenderer().Caption = fontName;
				element.ListRenderer().Target = new ShortValue2(charCode);
				continue;
			}
			// Looks up an object by the character's document position. Nothing is written when the
			// key or its target is missing.
			if (c == 8 && isSpecial)
			{
				LookupKey key = document.agvo().akom.wdr((long)position);
				if (key != null)
				{
					object target = document.agvo().akon.lmk(key.qxf());
					if (target != null)
					{
						FieldWriter.apxg(document, key, target, element, styles);
					}
				}
				continue;
			}
			if (c == 1 && isSpecial)
			{
				FieldWriter.apxg(document, element, sprms, styles);
				continue;
			}
			// Any control character not handled above, except tab, is dropped, and so is U+FFFF.
			if ((c <= 31 && c != '\t') || c == char.MaxValue)
			{
				continue;
			}
			switch (textType)
			{
			case TextType.Text:
				if (element.FontSettings() == null)
				{
					element.FontSettings(new FontSettings());
				}
				FontSettings settings = element.FontSettings();
				settings.apvf(string.Concat(settings.apve(), c));
				break;
			case TextType.Instr:
				element.Content(string.Concat(element.Content(), c));
				break;
			case TextType.Del:
				element.Id(string.Concat(element.Id(), c));
				break;
			case TextType.DelInstr:
				element.Title(string.Concat(element.Title(), c));
				break;
			}
		}
	}
}

internal class TableStreamRecord : RecordBase
{
	private VersionedRecord CLB = new VersionedRecord();

	private FontTable PlfBkf = new FontTable();

	private CodedRecord PlfBkl = new CodedRecord();

	/// <summary>
	/// Reads the three sub-records in this order; WriteFields writes them in the same order.
	/// </summary>
	protected override void ReadFields(System.IO.BinaryReader A_0)
	{
		CLB.__n5feceb66ffc86f38d952786c(A_0);
		PlfBkf.__n5feceb66ffc86f38d952786c(A_0);
		PlfBkl.__n5feceb66ffc86f38d952786c(A_0);
	}

	protected override void WriteFields(System.IO.BinaryWriter A_0)
	{
		CLB.__n06de973bb45531d52cdbd483(A_0);
		PlfBkf.__n06de973bb45531d52cdbd483(A_0);
		PlfBkl.__n06de973bb45531d52cdbd483(A_0);
	}
}

internal class GeometryFormula : RecordBase
{
	internal enum FormulaType
	{
		Sum,
		sgfProduct,
		sgfMid,
		sgfAbsolute,
		sgfMin,
		Max,
		If,
		sgfMod,
		sgfATan2,
		sgfSin,
		sgfCos,
		sgfCosATan2,
		sgfSinATan2,
		Sqrt,
		sgfSumAngle,
		sgfEllipse,
		sgfTan
	}

	private FormulaType formulaType;

	private ushort highOrderPart;

	private ushort lowOrderPart;

	private ushort valueForPosition;

	private bool calculated1;

	private bool calculated2;

	private bool calculated3;

	/// <summary>
	/// One 16-bit word holds the formula type in its low 13 bits and three flags in bits 13–15.
	/// Example: 0xA005 gives type 5 (Max), with calculated1 and calculated3 true and calculated2
	/// false.
	/// </summary>
	protected override void ReadFields(System.IO.BinaryReader A_0)
	{
		ushort num = A_0.ReadUInt16();
		formulaType = (FormulaType)(num & 0x1FFF);
		calculated1 = ((num >> 13) & 1) == 1;
		calculated2 = ((num >> 14) & 1) == 1;
		calculated3 = ((num >> 15) & 1) == 1;
		highOrderPart = A_0.ReadUInt16();
		lowOrderPart = A_0.ReadUInt16();
		valueForPosition = A_0.ReadUInt16();
	}

	protected override void WriteFields(System.IO.BinaryWriter A_0)
	{
		// Masking the type to 13 bits keeps it from overwriting the flag bits when the word is
		// rebuilt.
		ushort value = (ushort)(((int)formulaType & 0x1FFF) | (calculated1 ? 1 : 0) << 13 | (calculated2 ? 1 : 0) << 14 | (calculated3 ? 1 : 0) << 15);
		A_0.Write(value);
		A_0.Write(highOrderPart);
		A_0.Write(lowOrderPart);
		A_0.Write(valueForPosition);
	}
}

internal partial class EntryListRecord : RecordBase
{
	internal readonly System.Collections.ArrayList Entries;

	/// <summary>
	/// ykb probes the reader before each entry, and the first failed probe ends the list. The
	/// trailing timestamp record is always read after the entries.
	/// </summary>
	protected override void ReadFields(System.IO.BinaryReader A_0)
	{
		while (true)
		{
			RecordEntry entry = new RecordEntry();
			if (!entry.ykb(A_0))
			{
				break;
			}
			entry.__n5feceb66ffc86f38d952786c(A_0);
			Entries.Add(entry);
		}
		aesw.__n5feceb66ffc86f38d952786c(A_0);
	}

	protected override void WriteFields(System.IO.BinaryWriter A_0)
	{
		if (aesw == null)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		foreach (RecordEntry entry in Entries)
		{
			entry.__n06de973bb45531d52cdbd483(A_0);
		}
		aesw.__n06de973bb45531d52cdbd483(A_0);
	}

	/// <summary>
	/// Records match on entry count, timestamp, file list counts, iou and, for each llq item, qyz
	/// and the runtime type of aafo. Entries are compared only by how many there are.
	/// </summary>
	public override bool Equals(object A_0)
	{
		EntryListRecord other = A_0 as EntryListRecord;
		if (other == null)
		{
			return false;
		}
		if (Entries.Count != other.Entries.Count)
		{
			return false;
		}
		if (aesw.Timestamp != other.aesw.Timestamp)
		{
			return false;
		}
		if (aesw.File.llp().Count != other.aesw.File.llp().Count)
		{
			return false;
		}
		if (aesw.File.iou() != other.aesw.File.iou())
		{
			return false;
		}
		if (aesw.File.llq().Count != other.aesw.File.llq().Count)
		{
			return false;
		}
		for (int i = 0; i < aesw.File.llq().Count; i++)
		{
			ContentItem item = (ContentItem)aesw.File.llq()[i];
			ContentItem otherItem = (ContentItem)other.aesw.File.llq()[i];
			if (item.aafp().qyz() != otherItem.aafp().qyz())
			{
				return false;
			}
			if (item.aafo().GetType() != otherItem.aafo().GetType())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Both members are created here, so ReadFields can add entries and read the trailing record in
	/// place.
	/// </summary>
	public EntryListRecord()
	{
		Entries = new System.Collections.ArrayList();
		aesw = new TimestampRecord();
	}
}

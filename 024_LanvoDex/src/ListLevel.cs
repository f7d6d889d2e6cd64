/*
 * Holds the formatting of one list level and moves it between formats. ApplyLevel fills the fields
 * from a binary ListLevelRecord and the document's font table, turning byte codes into enum values
 * and the level text into an escaped string. The properties and two list builders expose the same
 * fields afterwards: CreateSettings returns three setting entries and GetPropertyValues returns
 * thirteen property entries. WriteLevel then emits justification, font and shading into a content
 * node, so ApplyLevel or the setters must fill those fields first or nothing is written.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Text;

internal class ListLevel : ElementBase
{
	private MergeSpan leftIndent;

	private MergeSpan firstLineIndent;

	private MergeSpan hangingIndent;

	private FontIndex fontIndex;

	private CellMargin runProps;

	private LevelTextValue levelText;

	private MergeSpan tabPosition;

	private Alignment2 alignment;

	private JustificationSprm paragraphProps;

	private FontProperties fontProps;

	private BandStyle shading;

	private MergeSpan startAt;

	private Numbering numbering;

	private CellMargin listRunProps;

	/// <summary>
	/// Starts as NullValue, so a level whose follow byte is not 0, 1 or 2 keeps a distinct
	/// no-suffix marker instead of Tab, the enum's first member.
	/// </summary>
	private ListLevel.WlistLevelSuffixValues suffix = ListLevel.WlistLevelSuffixValues.NullValue;

	public MergeSpan StartAt
	{
		get
		{
			return this.startAt;
		}
		set
		{
			this.startAt = value;
		}
	}

	public Numbering Numbering
	{
		get
		{
			return this.numbering;
		}
		set
		{
			this.numbering = value;
		}
	}

	public CellMargin ListRunProps
	{
		get
		{
			return this.listRunProps;
		}
		set
		{
			this.listRunProps = value;
		}
	}

	public MergeSpan LeftIndent
	{
		get
		{
			return this.leftIndent;
		}
		set
		{
			this.leftIndent = value;
		}
	}

	public MergeSpan FirstLineIndent
	{
		get
		{
			return this.firstLineIndent;
		}
		set
		{
			this.firstLineIndent = value;
		}
	}

	public MergeSpan HangingIndent
	{
		get
		{
			return this.hangingIndent;
		}
		set
		{
			this.hangingIndent = value;
		}
	}

	public FontIndex FontIndex
	{
		get
		{
			return this.fontIndex;
		}
		set
		{
			this.fontIndex = value;
		}
	}

	public CellMargin RunProps
	{
		get
		{
			return this.runProps;
		}
		set
		{
			this.runProps = value;
		}
	}

	public ListLevel.WlistLevelSuffixValues Suffix
	{
		get
		{
			return this.suffix;
		}
		set
		{
			this.suffix = value;
		}
	}

	public LevelTextValue LevelText
	{
		get
		{
			return this.levelText;
		}
		set
		{
			this.levelText = value;
		}
	}

	public MergeSpan TabPosition
	{
		get
		{
			return this.tabPosition;
		}
		set
		{
			this.tabPosition = value;
		}
	}

	public Alignment2 Alignment
	{
		get
		{
			return this.alignment;
		}
		set
		{
			this.alignment = value;
		}
	}

	public JustificationSprm ParagraphProps
	{
		get
		{
			return this.paragraphProps;
		}
		set
		{
			this.paragraphProps = value;
		}
	}

	public FontProperties FontProps
	{
		get
		{
			return this.fontProps;
		}
		set
		{
			this.fontProps = value;
		}
	}

	public BandStyle Shading
	{
		get
		{
			return this.shading;
		}
		set
		{
			this.shading = value;
		}
	}

	/// <summary>
	/// Replaces each of the nine control characters U+0000 through U+0008 with the string
	/// PdfNamedAction.b returns for the same argument, making one full Replace pass per character.
	/// Characters from U+0009 upward pass through unchanged, and an empty input comes back empty.
	/// </summary>
	private static string EscapeControlChars(string A_0)
	{
		string text = A_0;
		int ciXmlEscapeVersion = 3;
		text = text.Replace('\0'.ToString(), LanvoDex.Actions.PdfNamedAction.b("", ciXmlEscapeVersion));
		text = text.Replace('\u0001'.ToString(), LanvoDex.Actions.PdfNamedAction.b("", ciXmlEscapeVersion));
		text = text.Replace('\u0002'.ToString(), LanvoDex.Actions.PdfNamedAction.b("", ciXmlEscapeVersion));
		text = text.Replace('\u0003'.ToString(), LanvoDex.Actions.PdfNamedAction.b("", ciXmlEscapeVersion));
		text = text.Replace('\u0004'.ToString(), LanvoDex.Actions.PdfNamedAction.b("", ciXmlEscapeVersion));
		text = text.Replace('\u0005'.ToString(), LanvoDex.Actions.PdfNamedAction.b("", ciXmlEscapeVersion));
		text = text.Replace('\u0006'.ToString(), LanvoDex.Actions.PdfNamedAction.b("", ciXmlEscapeVersion));
		text = text.Replace('\a'.ToString(), LanvoDex.Actions.PdfNamedAction.b("", ciXmlEscapeVersion));
		text = text.Replace('\b'.ToString(), LanvoDex.Actions.PdfNamedAction.b("", ciXmlEscapeVersion));
		return text;
	}

	/// <summary>
	/// Loads this level from a binary record: A_0 supplies the font table, A_1 the level data, A_2
	/// the start number and A_3 a font index. Each call replaces StartAt, LeftIndent,
	/// FirstLineIndent, LevelText, ParagraphProps, FontProps and Shading with new objects, while
	/// Suffix and FontIndex are written only on matching input.
	/// </summary>
	internal void ApplyLevel(WordDocument A_0, ListLevelRecord A_1, int A_2, short A_3)
	{
		this.StartAt = new MergeSpan(A_2);
		this.LeftIndent = new MergeSpan(A_1.GetLevelInfo().GetStartAt());
		this.FirstLineIndent = new MergeSpan((int)A_1.GetLevelInfo().GetNumberFormat());
		byte followChar = A_1.GetLevelInfo().GetFollowChar();
		// Maps the follow byte so that 0 gives Tab, 1 gives Space and 2 gives Nothing; any other
		// value, such as 3, leaves Suffix as it was.
		switch (followChar)
		{
		case 0:
			this.Suffix = ListLevel.WlistLevelSuffixValues.Tab;
			break;
		case 1:
			this.Suffix = ListLevel.WlistLevelSuffixValues.Space;
			break;
		case 2:
			this.Suffix = ListLevel.WlistLevelSuffixValues.Nothing;
			break;
		}
		// 4095 means no font, and FontIndex is then left unchanged. Any other value, for example
		// 2, takes the third entry of the font table and converts it through
		// FontConverter.ToFontInfo.
		if (A_3 != 4095)
		{
			this.FontIndex = new FontIndex(FontConverter.ToFontInfo((FontEntry)A_0.GetFontTable().GetFonts()[(int)A_3]));
		}
		this.LevelText = new LevelTextValue();
		// Decodes the text bytes as UTF-16 little-endian, so 4 bytes give 2 characters, then
		// escapes the low control characters before storing the result.
		this.LevelText.SetValue(ListLevel.EscapeControlChars(Encoding.Unicode.GetString(A_1.GetText().GetBytes())));
		this.ParagraphProps = new JustificationSprm();
		byte justification = A_1.GetLevelInfo().GetJustification();
		// Codes 0, 1 and 2 map to left, center and right; any other code keeps whatever
		// Justification the new JustificationSprm started with.
		switch (justification)
		{
		case 0:
			this.ParagraphProps.Justification = JustificationSprm.WjcValue.Left;
			break;
		case 1:
			this.ParagraphProps.Justification = JustificationSprm.WjcValue.Center;
			break;
		case 2:
			this.ParagraphProps.Justification = JustificationSprm.WjcValue.Right;
			break;
		}
		this.FontProps = new FontProperties();
		// Font properties come from the record's paragraph property data with no batch or style
		// context, while the shading below is applied from its run property data.
		this.FontProps.Apply(A_0, A_1.GetParagraphProperties(), 0, (RecordBatch)null, (StyleContext)null, -1);
		this.Shading = new BandStyle();
		this.Shading.Apply(A_0, A_1.GetRunProperties(), false, (ushort)0);
	}

	/// <summary>
	/// Builds three entries in a fixed order: start number, numbering, then list run properties. A
	/// field that is null still gets an entry.
	/// </summary>
	public SettingEntry[] CreateSettings()
	{
		int num = 2;
		ArrayList list = new ArrayList();
		list.Add(new SettingEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (SettingValue)this.startAt));
		list.Add(new SettingEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (SettingValue)this.numbering));
		list.Add(new SettingEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (SettingValue)this.listRunProps));
		return (SettingEntry[])list.ToArray(typeof(SettingEntry));
	}

	/// <summary>
	/// Forwards to CreateSettings, so callers going through ElementBase get the same three entries.
	/// </summary>
	SettingEntry[] ElementBase.GetSettings()
	{
		return this.CreateSettings();
	}

	/// <summary>
	/// Returns thirteen entries in field order with startAt last. The suffix goes in boxed as an
	/// Enum, the rest go in as ElementBase, and null fields are included.
	/// </summary>
	public PropertyEntry[] GetPropertyValues()
	{
		int num = 7;
		ArrayList list = new ArrayList();
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.leftIndent));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.firstLineIndent));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.hangingIndent));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.fontIndex));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.runProps));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (Enum)this.suffix));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.levelText));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.tabPosition));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.alignment));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.paragraphProps));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.fontProps));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.shading));
		list.Add(new PropertyEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (ElementBase)this.startAt));
		return (PropertyEntry[])list.ToArray(typeof(PropertyEntry));
	}

	/// <summary>
	/// Writes justification, then font properties, then shading into A_0, skipping any that are
	/// null. Indents, level text, start number and the other fields are not written here.
	/// </summary>
	internal void WriteLevel(ContentNode A_0, WriterContext A_1)
	{
		if (this.paragraphProps != null)
		{
			this.paragraphProps.WriteJustification(A_0);
		}
		if (this.fontProps != null)
		{
			this.fontProps.Write(A_0, A_1);
		}
		if (this.shading != null)
		{
			this.shading.Write(A_0, A_1);
		}
	}

	/// <summary>
	/// The Description attributes give each member readable text, and NullValue is the initial
	/// value of the suffix field.
	/// </summary>
	internal enum WlistLevelSuffixValues
	{
		[Description("Tab")]
		Tab,
		[Description("Space")]
		Space,
		[Description("Nothing")]
		Nothing,
		[Description("null value")]
		NullValue
	}
}

// The RTF reader's state types its built pieces use and no folder declares: character state, page state, tab stops (its field group
// and row paddings are DocElement2 and CellContext).
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfDocumentReader
{
	// Reading-state fields the pieces (RtfDocumentReader.ParseTokens to .ApplyCharacterProperty, .ApplySectionSetting to .RebuildParagraphs) use beyond the field blocks of RtfDocumentReader.LoadDocument
	// and RtfDocumentReader.GetCurrentParagraph.cs; types are those the pieces assign or test.
	private string customPropertyName;
	private object customPropertyValue;
	private Spire.CompoundFile.Doc.PropertyType customPropertyType;
	private Stack<string> themeStack;
	private WelriTec.Fields.TextRange currentTextRange;
	private byte[] imageBytes;
	private LineBreakClear currentFormat;
	private BreakFormatSource previousFormat;
	private BreakFormatSource previousContext;
	private BreakFormatSource savedContext;
	private PageLayout savedLayout;
	private bool skipNext;
	private bool skipFlush;
	private bool pendingBreak;
	private bool inSpacing;
	private bool inSection;
	private bool inSection2;
	private bool inNumbering;
	private bool inBookmark;
	private bool inTextRun;
	private bool inStyleBlock;
	private bool inListLevel;
	// The cell format of the row being read: the row start (.16) sets a new one, \cellx (.17) stores it per column; under
	// its other names cell borders (.20 wgy) go to it, and the row's own borders (.20 wgz) to the row format.
	private WelriTec.Formatting.CellFormat cellFormat;
	private WelriTec.Formatting.CellFormat GetCellFormat() { return cellFormat; }
	private void SetCellFormat(WelriTec.Formatting.CellFormat format) { cellFormat = format; }
	private WelriTec.Formatting.CellFormat CurrentCellFormat() { return GetCellFormat(); }
	private WelriTec.Formatting.CellFormat wgy() { return GetCellFormat(); }
	private WelriTec.Formatting.RowFormat wgz() { return GetRowFormat(); }
	// \cellx (.17) stores the cell's format and starts the next one; the cell width check (.21) reads the row's layout.
	private void PushCellFormat(WelriTec.Formatting.CellFormat format) { SetCellFormat(format); }
	private WelriTec.Formatting.RowFormat GetCurrentTableFormat() { return GetRowFormat(); }
	// The destination state EnterState sets (RtfDocumentReader.GetCurrentParagraph.cs wgv): the control-word dispatch (.ProcessFieldCode) switches on the
	// states EnterState sets, the group end (.ParseTokens) tests the list states.
	private ShapeKind GetState() { return wgv(); }
	private ShapeKind GetDestinationKind() { return wgv(); }
	// The font-table entry (currentEntry) and colour-table entry (currentField) under their short names: the list level's font
	// (.13) is looked up by making the font entry current and reading it back; a border's colour (.20) likewise.
	private FontDefinition wgr() { return currentEntry; }
	private void wgs(FontDefinition entry) { currentEntry = entry; }
	private RtfColor wgt() { return currentField; }
	private void wgs(RtfColor entry) { currentField = entry; }
	// The list override being read from the list override table (.3) and the map from each override's \ls number to its
	// name (.3 fills it, .13 re-keys it as whc, .17 looks a paragraph's \ls up in it); the reader's other rendering
	// (055 RtfDocumentReader.3/.ApplyListProperty) names the map GetListOverrideNames.
	private ListOverride currentListOverride;
	private Dictionary<string, string> listOverrideNames;
	private Dictionary<string, string> GetListOverrideNames()
	{
		if (listOverrideNames == null)
			listOverrideNames = new Dictionary<string, string>();
		return listOverrideNames;
	}
	private Dictionary<string, string> whc() { return GetListOverrideNames(); }
	private Dictionary<string, string> GetListOverrideStyleNames() { return GetListOverrideNames(); }
	// The form-field data of the {\*\formfield} group being read (RtfDocumentReader.ParseTokens creates it; .ApplyCharacterProperty fills it; .BuildFieldsFromText/.BuildField use it).
	private ElementSink listFormat;

	// The form-field settings of the {\*\formfield} group (listFormat) put on the field the pieces (.7, .9) append:
	// the common ones first, then those of its kind; as the reader's other rendering does it (055 RtfDocumentReader.10.2
	// ApplyFormFieldCommon, ApplyCheckBoxForm, ApplyTextForm, ApplyDropDownForm).
	private void ApplyFormFieldProperties(WelriTec.Fields.FormField field)
	{
		if (listFormat.GetName() != null && document.Bookmarks[listFormat.GetName()] == null)
		{
			field.Name = listFormat.GetName();
		}
		field.Help = listFormat.GetHelpText();
		field.StatusBarHelp = listFormat.GetStatusText();
		field.MacroOnStart = listFormat.GetEntryMacro();
		field.MacroOnEnd = listFormat.GetExitMacro();
		field.Enabled = listFormat.GetEnabled();
		field.CalculateOnExit = listFormat.GetCalculateOnExit();
	}

	private void AppendFormField(WelriTec.Fields.CheckBoxFormField field)
	{
		field.SizeType = listFormat.GetSizeType();
		field.CheckBoxSize = listFormat.GetCheckBoxSize();
		field.Checked = listFormat.GetChecked();
	}

	private void AppendFormField(WelriTec.Fields.TextFormField field)
	{
		if (listFormat.GetDefaultText() == null && listFormat.GetMaxLength() < WelriTec.Collections.ColumnCollection.b("", 18).Length && listFormat.GetMaxLength() != 0)
		{
			field.DefaultText = string.Empty;
		}
		else
		{
			field.DefaultText = listFormat.GetDefaultText() != null ? listFormat.GetDefaultText() : WelriTec.Collections.ColumnCollection.b("", 18);
		}
		if (listFormat.GetMaxLength() > 0)
		{
			field.MaximumLength = listFormat.GetMaxLength();
		}
		field.StringFormat = listFormat.GetFormat() != null ? listFormat.GetFormat() : string.Empty;
	}

	private void AppendFormField(WelriTec.Fields.DropDownFormField field)
	{
		field.DefaultDropDownValue = listFormat.GetDefaultResult();
	}

	private BreakFormatSource CreateBreakFormatSource()
	{
		return new BreakFormatSource();
	}

	/// <summary>
	/// The character formatting of the current group (font, size, colors, bold, italic, ...); pushed and popped with
	/// the groups and applied to runs, paragraph marks and styles by ApplyCharacterFormat. The pieces name the three
	/// colors both ways (wit/FirstBorder the text color, wiv/SecondBorder the shading, wix/ThirdBorder the highlight;
	/// the other renderings of the reader, 054 RtfReader.23, read them the same way), so the second names stand over
	/// the same fields.
	/// </summary>
	internal class BreakFormatSource
	{
		// Font size in points; -1 until a size is read (set to 12 on creation, as the reader's other renderings do).
		public float wja = -1f;

		// Bidi (right-to-left) run: the size and locale go to the bidi members.
		public FlagValue wjj;

		// Text color, shading color and highlight color, each with whether it was given.
		public bool wiu;
		public RtfColor wit = new RtfColor();
		public bool wiw;
		public RtfColor wiv = new RtfColor();
		public bool wiy;
		public RtfColor wix = new RtfColor();

		// Font name (may carry a language in parentheses).
		public string wiz = string.Empty;

		// Locale id; int.MinValue while not given.
		public int wjt = int.MinValue;

		// Bold, italic and the other on/off character properties.
		public FlagValue win;
		public FlagValue wio;
		public FlagValue wip;
		public FlagValue wir;
		public FlagValue wis;
		public FlagValue wiq;

		// Underline kind, shadow, hidden, sub/superscript.
		public UnderlineStyle wjk;
		public bool wjl;
		public bool wjm;
		public SubSuperScript wjn;
		// The character set of the following characters (\loch, \hich, \dbch): the slot between wjn and wjp.
		public WelriTec.Converters.CharacterEncodingType wjo;

		// Character spacing and position (float.MaxValue while not given), horizontal scale in percent (100 as in
		// the reader's other renderings).
		public float wjp = float.MaxValue;
		public float wjq = float.MaxValue;
		public short wjs = 100;

		// Insert/delete revision, its author and time (DateTime.MinValue while not given).
		public bool wjv;
		public bool wjw;
		public string wjx = string.Empty;
		public System.DateTime wjy = System.DateTime.MinValue;

		// The rest of the block the format copy (RtfDocumentReader.TableCells CopyFormat) carries (wik..wjm); no built piece sets
		// or reads these. Types and start values by their slots in the reader's readable rendering (ListFormatter.25
		// FormatState, whose slots match the known fields above): three flags, kerning, alignment, style, left/right
		// indent, space before/after, scaling.
		public bool wik;
		public bool wil;
		public bool wim;
		public float wjb = -1f;
		public WelriTec.Documents.HorizontalAlignment wjc;
		public StyleIdentifier wjd;
		public float wje;
		public float wjf;
		public float wjg;
		public float wjh;
		public float wji = -1f;

		internal BreakFormatSource()
		{
			wja = 12f;
		}

		public bool HasFirstBorder
		{
			get { return wiu; }
			set { wiu = value; }
		}

		public RtfColor FirstBorder
		{
			get { return wit; }
			set { wit = value; }
		}

		public bool HasSecondBorder
		{
			get { return wiw; }
			set { wiw = value; }
		}

		public RtfColor SecondBorder
		{
			get { return wiv; }
			set { wiv = value; }
		}

		public bool HasThirdBorder
		{
			get { return wiy; }
			set { wiy = value; }
		}

		public RtfColor ThirdBorder
		{
			get { return wix; }
			set { wix = value; }
		}

		public BreakFormatSource wjz()
		{
			return (BreakFormatSource)MemberwiseClone();
		}

		public BreakFormatSource Clone()
		{
			return (BreakFormatSource)MemberwiseClone();
		}
	}

	/// <summary>
	/// The page settings of the current section (\margl, \paperw, \headery, ...), applied to the section's page setup
	/// by ApplyPageLayout. Header and footer distances and the default tab width start at 36 points, as in the
	/// reader's other renderings (055 RtfDocumentReader.24, RtfImporter.23, ListFormatter.25).
	/// </summary>
	internal class PageLayout
	{
		private float? gutter;
		private float? topMargin;
		private float? leftMargin;
		private float? rightMargin;
		private float? bottomMargin;

		// Header distance, footer distance, default tab width.
		public float wke = 36f;
		public float wkf = 36f;
		public float wkj = 36f;

		// Vertical alignment, page size, orientation, gutter at the top.
		public PageAlignment wkk;
		public SizeF wkl;
		internal PageOrientation wkm;
		public bool wkp;

		// Three section flags the section copy (RtfDocumentReader.RebuildParagraphs CopySectionState) carries; no built piece sets or
		// reads them (bools in every rendering of that copy; their meaning is not plain).
		public bool wkg;
		public bool wkh;
		public bool wki;

		// The margin and gutter setters of the section copy (its order bottom, left, right, top, gutter is that of
		// ApplyPageLayout in RtfDocumentReader.ApplyPageLayout).
		public void SetBottomMargin(float? value)
		{
			bottomMargin = value;
		}

		public void SetLeftMargin(float? value)
		{
			leftMargin = value;
		}

		public void SetRightMargin(float? value)
		{
			rightMargin = value;
		}

		public void SetTopMargin(float? value)
		{
			topMargin = value;
		}

		public void SetGutter(float? value)
		{
			gutter = value;
		}

		public float? wkq()
		{
			return gutter;
		}

		public float? wkr()
		{
			return topMargin;
		}

		public float? wks()
		{
			return leftMargin;
		}

		public float? wkt()
		{
			return rightMargin;
		}

		public float? wku()
		{
			return bottomMargin;
		}
	}
}

/// <summary>
/// A tab stop of the paragraph being read (\tx with its \tq* kind and \tl* leader), kept per position and added to
/// each paragraph's tabs.
/// </summary>
internal partial class DefaultParagraphFormat
{
	private float position;
	private TabJustification justification;
	private TabLeader leader;

	public float GetTabPosition()
	{
		return position;
	}

	public TabJustification GetTabJustification()
	{
		return justification;
	}

	public TabLeader GetTabLeader()
	{
		return leader;
	}

	public DefaultParagraphFormat Clone()
	{
		return (DefaultParagraphFormat)MemberwiseClone();
	}
}

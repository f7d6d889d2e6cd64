/*
 * Holds the formatting of one list level. ApplyLevel fills it from a StreamSection's header,
 * footer, entries and extras, plus a lookup in the DocumentContext2. GetChildElements and
 * GetPropertyEntries expose the stored fields as named pairs. Render then writes the
 * justification, paragraph and run settings into an ElementContainer2. ApplyLevel should run
 * before Render, because Render skips any part that is still null.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;


using LanvoDex.Actions;

/// <summary>
/// Each field is set through its property or by ApplyLevel and may stay null. The listing methods
/// pass fields along even when they are null.
/// </summary>
internal class FieldWriter2 : PropertyBase
{
    private IntegerItem firstLineIndent;
    private IntegerItem leftIndent;
    private IntegerItem rightIndent;
    private SectionInfo tabStop;
    private ToggleProperty marker;
    private NamedValueProperty label;
    private IntegerItem offset;
    private Alignment alignment;
    private PropertyAlignmentHandler justification;
    private ParagraphPropertyDecoder renderer;
    private HtmlStyle positioner;
    private IntegerItem indent;
    private LevelInfo tabs;
    private ToggleProperty numbering;
    /// <summary>
    /// Starts as NullValue and keeps that value when ApplyLevel reads a suffix byte other than 0, 1
    /// or 2.
    /// </summary>
    private FieldWriter2.WlistLevelSuffixValues suffixKind = FieldWriter2.WlistLevelSuffixValues.NullValue;

    #region WlistLevel Enum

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

    #endregion

	#region Schema Collections
	
	/// <summary>
	/// Returns three entries in a fixed order: indent, tabs, numbering. ApplyLevel never sets tabs
	/// or numbering, so they are null unless assigned through their properties.
	/// </summary>
	public ChildNode[] GetChildElements()
	{
		System.Collections.ArrayList schemas = new System.Collections.ArrayList();
		schemas.Add(new ChildNode(PdfNamedAction.b("", 14), (AttributeValue)this.indent));
		schemas.Add(new ChildNode(PdfNamedAction.b("", 14), (AttributeValue)this.tabs));
		schemas.Add(new ChildNode(PdfNamedAction.b("", 14), (AttributeValue)this.numbering));
		
		return (ChildNode[])(schemas.ToArray(typeof(ChildNode)));
	}

	#endregion

	#region Attribute Collections
	
	/// <summary>
	/// Returns thirteen entries in field order. suffixKind is boxed as an Enum rather than cast to
	/// PropertyBase, and indent also appears in GetChildElements.
	/// </summary>
	public NamedActionItem[] GetPropertyEntries()
	{
		System.Collections.ArrayList attributes = new System.Collections.ArrayList();
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.firstLineIndent));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.leftIndent));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.rightIndent));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.tabStop));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.marker));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (System.Enum)this.suffixKind));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.label));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.offset));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.alignment));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.justification));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.renderer));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.positioner));
		attributes.Add(new NamedActionItem(PdfNamedAction.b("", 0), (PropertyBase)this.indent));
		
		return (NamedActionItem[])(attributes.ToArray(typeof(NamedActionItem)));
	}

	#endregion

	#region Public Properties

	public IntegerItem Indent
	{
		get { return this.indent; }
		set { this.indent = value; }
	}
	
	public LevelInfo Tabs
	{
		get { return this.tabs; }
		set { this.tabs = value; }
	}

	public ToggleProperty Numbering
	{
		get { return this.numbering; }
		set { this.numbering = value; }
	}

	public IntegerItem FirstLineIndent
	{
		get { return this.firstLineIndent; }
		set { this.firstLineIndent = value; }
	}
	
	public IntegerItem LeftIndent
	{
		get { return this.leftIndent; }
		set { this.leftIndent = value; }
	}
	
	public IntegerItem RightIndent
	{
		get { return this.rightIndent; }
		set { this.rightIndent = value; }
	}
	
	public SectionInfo TabStop
	{
		get { return this.tabStop; }
		set { this.tabStop = value; }
	}
	
	public ToggleProperty Marker
	{
		get { return this.marker; }
		set { this.marker = value; }
	}
	
	public FieldWriter2.WlistLevelSuffixValues SuffixKind
	{
		get { return this.suffixKind; }
		set { this.suffixKind = value; }
	}
	
	public NamedValueProperty Label
	{
		get { return this.label; }
		set { this.label = value; }
	}
	
	public IntegerItem Offset
	{
		get { return this.offset; }
		set { this.offset = value; }
	}
	
	public Alignment Alignment
	{
		get { return this.alignment; }
		set { this.alignment = value; }
	}
	
	public PropertyAlignmentHandler Justification
	{
		get { return this.justification; }
		set { this.justification = value; }
	}
	
	public ParagraphPropertyDecoder Renderer
	{
		get { return this.renderer; }
		set { this.renderer = value; }
	}
	
	public HtmlStyle Positioner
	{
		get { return this.positioner; }
		set { this.positioner = value; }
	}

	#endregion

	#region Helper Methods
	/// <summary>
	/// Each Replace runs on the output of the previous one, covering U+0000 through U+0008 in
	/// ascending order. An empty input comes back empty, and a null input throws
	/// NullReferenceException at the first Replace.
	/// </summary>
	static string ReplaceControlChars(string value)
	{
		var returnStr = value;
		var length = 2;
		returnStr = returnStr.Replace("\u0000", PdfNamedAction.b("", length));
		returnStr = returnStr.Replace("\u0001", PdfNamedAction.b("", length));
		returnStr = returnStr.Replace("\u0002", PdfNamedAction.b("", length));
		returnStr = returnStr.Replace("\u0003", PdfNamedAction.b("", length));
		returnStr = returnStr.Replace("\u0004", PdfNamedAction.b("", length));
		returnStr = returnStr.Replace("\u0005", PdfNamedAction.b("", length));
		returnStr = returnStr.Replace("\u0006", PdfNamedAction.b("", length));
		returnStr = returnStr.Replace("\u0007", PdfNamedAction.b("", length));
		returnStr = returnStr.Replace("\u0008", PdfNamedAction.b("", length));
		return returnStr;
	}
	#endregion

	#region Initialize List Level
	/// <summary>
	/// Overwrites Indent, FirstLineIndent, LeftIndent, Label, Justification, Renderer and
	/// Positioner with new objects built from listLevel. TabStop and SuffixKind change only on the
	/// conditions below. All other fields keep their previous values.
	/// </summary>
	internal void ApplyLevel(DocumentContext2 wDocument, StreamSection listLevel, int i, short iLvlForCurListLevel)
	{
		// The caller's i is stored as is, with no range check.
		this.Indent = new IntegerItem(i);
		this.FirstLineIndent = new IntegerItem(listLevel.Header.aoit());
		this.LeftIndent = new IntegerItem((int)listLevel.Header.aoiv());

		// Maps 0 to Tab, 1 to Space and 2 to Nothing. Any other byte leaves SuffixKind unchanged.
		byte follow = listLevel.Header.aoix();
        switch (follow)
        {
            case 0:
                this.SuffixKind = WlistLevelSuffixValues.Tab;
                break;
            case 1:
                this.SuffixKind = WlistLevelSuffixValues.Space;
                break;
            case 2:
                this.SuffixKind = WlistLevelSuffixValues.Nothing;
                break;
        }

		// When iLvlForCurListLevel equals 0xFFF, the lookup is skipped and TabStop keeps its
		// earlier value. Otherwise the value indexes the array from aeqd, and an index outside
		// that array throws.
		if ((int)iLvlForCurListLevel != 0xFFF)
        {
            this.TabStop = new SectionInfo(CharacterStyle.aofr((FlaggedValue)wDocument.agvh().aeqd()[(int)iLvlForCurListLevel]));
        }

        this.Label = new NamedValueProperty();
        // Encoding.Unicode reads the footer bytes as UTF-16 little-endian, so bytes 41 00 42 00
        // give "AB". Control characters U+0000 to U+0008 are then replaced before storing.
        this.Label.Label = ReplaceControlChars(Encoding.Unicode.GetString(listLevel.Footer.asta()));

        this.Justification = new PropertyAlignmentHandler();

		// Maps 0 to Left, 1 to Center and 2 to Right. For any other byte, set_Alignment is not
		// called, and the handler keeps whatever alignment its constructor gave it.
		byte justification = listLevel.Header.aoiw();
        switch (justification)
        {
            case 0:
                this.Justification.set_Alignment(PropertyAlignmentHandler.WjcValue.Left);
                break;
            case 1:
                this.Justification.set_Alignment(PropertyAlignmentHandler.WjcValue.Center);
                break;
            case 2:
                this.Justification.set_Alignment(PropertyAlignmentHandler.WjcValue.Right);
                break;
        }

        this.Renderer = new ParagraphPropertyDecoder();
        // The level's Entries are parsed starting at position 0, with both optional lists passed
        // as null and -1 as the last argument.
        this.Renderer.ParseSprms(wDocument, listLevel.Entries, 0, (EntryList)null, (ItemList2)null, -1);

        this.Positioner = new HtmlStyle();
        // The level's Extras are passed with false and a zero ushort.
        this.Positioner.ApplyRunProperties(wDocument, listLevel.Extras, false, (ushort)0);
    }

	#endregion

    #region Apply list level properties.

	/// <summary>
	/// Writes in a fixed order: alignment first, then the renderer's actions, then the positioner's
	/// actions. Each step runs only if its object is non-null, so an instance that ApplyLevel never
	/// filled writes nothing.
	/// </summary>
	internal void Render(ElementContainer2 pFIN, RenderContext port)
	{
		if (justification != null)
		{
			justification.ExportAlignment(pFIN);
		}
		if (renderer != null)
		{
			renderer.ApplyActions(pFIN, port);
		}
		if (positioner != null)
		{
			positioner.WriteActions(pFIN, port);
		}
	}

    #endregion
}

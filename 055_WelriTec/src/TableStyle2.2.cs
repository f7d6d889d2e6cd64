/*
 * Defines a table style that owns paragraph, frame, list and row formats plus a map of conditional
 * formats keyed by code. Each format is built for the style's document and then passed the owning
 * style through its a method, a step CloneImpl repeats for the clone. ApplyBaseStyle lets a table
 * base style feed its four formats into these ones, and Close shuts the formats down and drops
 * them.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Core.Escher;


internal class TableStyle2 : Style, IStyleFormats, IStyle {
    private ParagraphFormat paragraph;

    private FrameFormat frame;

    private ListFormat list;

    private RowFormat row;

    private Dictionary<ConditionalFormattingCode, ConditionalFormatting> conditionalFormats;

    public ParagraphFormat Paragraph() {
        return paragraph;
    }

    ParagraphFormat IStyleFormats.a() {
        return this.Paragraph();
    }

    public FrameFormat Frame() {
        return frame;
    }

    FrameFormat IStyleFormats.b() {
        return this.Frame();
    }

    public ListFormat List() {
        return list;
    }

    ListFormat IStyleFormats.c() {
        return this.List();
    }

    public RowFormat Row() {
        return row;
    }

    internal TableStyle2 BaseTableStyle() {
        return base.BaseStyle as TableStyle2;
    }

    public override StyleType Kind() {
        return StyleType.TableStyle;
    }

    internal Dictionary<ConditionalFormattingCode, ConditionalFormatting> ConditionalFormats() {
        return conditionalFormats;
    }

    /// <summary>
    /// The double cast throws InvalidCastException if the document is not a Document.
    /// </summary>
    internal TableStyle2(IDocument document) : base((Document)(object)document) {
        conditionalFormats = new Dictionary<ConditionalFormattingCode, ConditionalFormatting>();
        paragraph = new ParagraphFormat((IDocument)Document);
        paragraph.a(this);
        frame = new FrameFormat(Document);
        frame.a(this);
        list = new ListFormat(Document);
        list.a(this);
        row = new RowFormat(Document);
        row.a(this);
    }

    internal ConditionalFormatting AddConditionalFormat(ConditionalFormattingCode code) {
        ConditionalFormatting format = new ConditionalFormatting(code, Document);
        // Dictionary.Add throws ArgumentException if the code already has a format, so each code
        // holds at most one.
        conditionalFormats.Add(code, format);
        return format;
    }

    public override void ApplyBaseStyle(string styleName) {
        base.ApplyBaseStyle(styleName);
        // BaseTableStyle is null when there is no base style or it is not a TableStyle2, and then
        // only the base Style handling applies.
        if (this.BaseTableStyle() != null) {
            paragraph.ApplyBase(this.BaseTableStyle().Paragraph());
            frame.ApplyBase(this.BaseTableStyle().Frame());
            list.ApplyBase(this.BaseTableStyle().List());
            row.ApplyBase(this.BaseTableStyle().Row());
        }
    }

    public override IStyle Clone() {
        return (TableStyle2)CloneImpl();
    }

    IStyle IStyle.Clone() {
        // The explicit interface call goes through the virtual Clone, so it reaches the CloneImpl
        // below.
        return ((Style)this).Clone();
    }

    protected override object CloneImpl() {
        TableStyle2 clone = (TableStyle2)base.CloneImpl();
        // The clone gets its own dictionary holding the same entries, so later adds on one style
        // do not reach the other.
        clone.conditionalFormats = new Dictionary<ConditionalFormattingCode, ConditionalFormatting>(conditionalFormats);
        // Each format is rebuilt from the source's through ImportContainer and then passed the
        // clone, not this style, through a.
        clone.paragraph = new ParagraphFormat((IDocument)Document);
        clone.paragraph.ImportContainer(this.Paragraph());
        clone.paragraph.a(clone);
        clone.frame = new FrameFormat(Document);
        clone.frame.ImportContainer(this.Frame());
        clone.frame.a(clone);
        clone.list = new ListFormat(Document);
        clone.list.ImportContainer(List());
        clone.list.a(clone);
        clone.row = new RowFormat(Document);
        clone.row.ImportContainer(Row());
        clone.row.a(clone);
        return clone;
    }

    internal override void Close() {
        base.Close();
        // The null checks make a repeated Close skip the formats; after Close the format accessors
        // return null.
        if (paragraph != null) {
            paragraph.Close();
            paragraph = null;
        }

        if (frame != null) {
            frame.Close();
            frame = null;
        }

        if (list != null) {
            list.Close();
            list = null;
        }

        if (row != null) {
            row.Close();
            row = null;
        }
    }
}

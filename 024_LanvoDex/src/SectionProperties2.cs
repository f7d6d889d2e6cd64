/*
 * Builds the properties of one document section from a list of Sprm records and exposes them as
 * named ActionItems. ApplyProperties creates eight property groups and offers each sprm to them in
 * turn; the first group that accepts it claims it, and only unclaimed sprms reach a switch that
 * sets the section mark, title page, vertical alignment and the two direction flags. Groups that
 * end up with no actions are set to null. GetProperties then wraps every field, null or not, into
 * a fixed-order array.
 */
using System.Collections;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SectionProperties2 : ElementBase
{
    private SectionFormat primarySection;
    private SectionFormat secondarySection;
    private ParagraphFormat paragraphFormat;
    private ParagraphFormat secondaryParagraphFormat;
    /// <summary>
    /// NullValue remains when no sprmSBkc is seen or its operand byte is above 4.
    /// </summary>
    private WsectionMarkValue sectionMark = WsectionMarkValue.NullValue;
    private ColumnLayout columns;
    private SectionProperties3 headerFooter;
    private PageNumbering pageNumbering;
    private BorderInfo lineNumbering;
    private SectionProperties sectionEntries;
    private TabStops tabStops;
    private ColumnsProperties pageBorders;
    private ChildElement firstElement;
    private VerticalJustificationAction verticalAlignment;
    private ChildElement secondElement;
    private ChildElement titlePage;
    private TextDirectionContainer textDirection;
    private ChildElement bidi;
    private ChildElement rtlGutter;
    private Margins2 margins;

    [System.Runtime.CompilerServices.SpecialName]
    public SectionFormat PrimarySection()
    {
        return primarySection;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void PrimarySection(SectionFormat value)
    {
        primarySection = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SectionFormat SecondarySection()
    {
        return secondarySection;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SecondarySection(SectionFormat value)
    {
        secondarySection = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColumnLayout Columns()
    {
        return columns;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Columns(ColumnLayout value)
    {
        columns = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SectionProperties3 HeaderFooter()
    {
        return headerFooter;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void HeaderFooter(SectionProperties3 value)
    {
        headerFooter = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderInfo LineNumbering()
    {
        return lineNumbering;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void LineNumbering(BorderInfo value)
    {
        lineNumbering = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColumnsProperties PageBorders()
    {
        return pageBorders;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void PageBorders(ColumnsProperties value)
    {
        pageBorders = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public VerticalJustificationAction VerticalAlignment()
    {
        return verticalAlignment;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void VerticalAlignment(VerticalJustificationAction value)
    {
        verticalAlignment = value;
    }

    /// <summary>
    /// This pair reads and writes titlePage, the same field ApplyProperties sets from
    /// sprmSFTitlePage.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ChildElement PageWidth()
    {
        return titlePage;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void PageWidth(ChildElement value)
    {
        titlePage = value;
    }

    /// <summary>
    /// The eight groups are recreated on each call. sectionMark, titlePage, verticalAlignment, bidi
    /// and rtlGutter are not reset, so a second call keeps their earlier values unless a matching
    /// sprm replaces them.
    /// </summary>
    internal void ApplyProperties(FontLoader loader, RecordList records)
    {
        lineNumbering = new BorderInfo();
        pageBorders = new ColumnsProperties();
        headerFooter = new SectionProperties3();
        columns = new ColumnLayout();
        margins = new Margins2();
        paragraphFormat = new ParagraphFormat();
        pageNumbering = new PageNumbering();
        tabStops = new TabStops();

        foreach (Sprm sprm in records.GetItems())
        {
            // The || chain short-circuits, so a sprm accepted by an earlier group never reaches
            // later groups or the switch. Reordering the chain changes which group receives codes
            // that more than one group would accept.
            if (headerFooter.ApplySprm(sprm)
                || pageBorders.ApplySprm(sprm)
                || lineNumbering.agqq(sprm)
                || margins.ailt(sprm)
                || tabStops.ube(sprm)
                || paragraphFormat.yjd(sprm)
                || columns.aohp(sprm)
                || pageNumbering.ailk(sprm))
            {
                continue;
            }

            // The code from the descriptor's aagf is cast to SprmEnum, and codes without a case
            // below are ignored.
            SprmEnum code = (SprmEnum)sprm.Descriptor().aagf();
            switch (code)
            {
                case SprmEnum.sprmSBkc:
                    // The operand byte is mapped case by case rather than cast, because the enum
                    // numbers differ: byte 0 becomes Continuous, which has value 2, and byte 2
                    // becomes Next_page, which has value 0. Bytes above 4 leave the previous mark.
                    switch (sprm.OperandBytes()[0])
                    {
                        case 0:
                            sectionMark = WsectionMarkValue.Continuous;
                            break;
                        case 1:
                            sectionMark = WsectionMarkValue.Next_column;
                            break;
                        case 2:
                            sectionMark = WsectionMarkValue.Next_page;
                            break;
                        case 3:
                            sectionMark = WsectionMarkValue.Even_page;
                            break;
                        case 4:
                            sectionMark = WsectionMarkValue.Odd_page;
                            break;
                    }
                    break;
                case SprmEnum.sprmSFTitlePage:
                    // The first operand byte is stored as-is, with no check of its range.
                    titlePage = new ChildElement(sprm.OperandBytes()[0]);
                    break;
                case SprmEnum.sprmSVjc:
                    // The operand byte is cast straight to the justification enum, so any byte
                    // value passes through.
                    verticalAlignment = new VerticalJustificationAction(
                        (VerticalJustificationAction.OmlverticalJustificationType)sprm.OperandBytes()[0]);
                    break;
                case SprmEnum.sprmSFBiDi:
                    bidi = new ChildElement(sprm.OperandBytes()[0]);
                    break;
                case SprmEnum.sprmSFRTLGutter:
                    rtlGutter = new ChildElement(sprm.OperandBytes()[0]);
                    break;
            }
        }

        // Empty groups become null, so GetProperties reports null for them instead of an object
        // with no actions.
        if (ActionItem.CountActions(lineNumbering) == 0)
        {
            lineNumbering = null;
        }
        if (ActionItem.CountActions(pageBorders) == 0)
        {
            pageBorders = null;
        }
        if (ActionItem.CountActions(headerFooter) == 0)
        {
            headerFooter = null;
        }
        if (ActionItem.CountActions(columns) == 0)
        {
            columns = null;
        }
        if (ActionItem.CountActions(margins) == 0)
        {
            margins = null;
        }
        if (ActionItem.CountActions(paragraphFormat) == 0)
        {
            paragraphFormat = null;
        }
        if (ActionItem.CountActions(pageNumbering) == 0)
        {
            pageNumbering = null;
        }
        if (ActionItem.CountActions(tabStops) == 0)
        {
            tabStops = null;
        }
    }

    /// <summary>
    /// Section properties have no child nodes, so an empty array is returned.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Returns twenty items, one per field in a fixed order, each named by PdfNamedAction.b with
    /// offset 3. Null fields are included as null values rather than skipped.
    /// </summary>
    public ActionItem[] GetProperties()
    {
        int offset = 3;
        ArrayList list = new ArrayList();
        list.Add(new ActionItem(PdfNamedAction.b("", offset), primarySection));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), secondarySection));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), paragraphFormat));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), secondaryParagraphFormat));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), sectionMark));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), columns));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), headerFooter));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), pageNumbering));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), lineNumbering));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), sectionEntries));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), tabStops));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), pageBorders));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), firstElement));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), verticalAlignment));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), secondElement));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), titlePage));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), textDirection));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), bidi));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), rtlGutter));
        list.Add(new ActionItem(PdfNamedAction.b("", offset), margins));
        return (ActionItem[])list.ToArray(typeof(ActionItem));
    }

    /// <summary>
    /// The Description strings give each mark's text form. NullValue is the default, meaning no
    /// mark has been set.
    /// </summary>
    internal enum WsectionMarkValue : int
    {
        [Description("next-page")]
        Next_page = 0,
        [Description("next-column")]
        Next_column = 1,
        [Description("continuous")]
        Continuous = 2,
        [Description("even-page")]
        Even_page = 3,
        [Description("odd-page")]
        Odd_page = 4,
        [Description("null value")]
        NullValue = 5,
    }
}

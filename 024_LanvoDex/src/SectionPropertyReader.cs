/*
 * Turns a section's property modifier records (sprms) into setting objects and lists them as named
 * fields. ReadSectionProperties creates eight fresh setting groups and offers each record to them
 * in a fixed order. It decodes records that no group claims through a switch on the sprm code, and
 * sets groups left empty afterwards to null. BuildNamedActions then pairs each of the twenty
 * fields with a decoded name, so its output reflects whatever the last ReadSectionProperties call
 * and the setters left in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SectionPropertyReader : ActionBase4
{
    private HeaderFooterSet headerDefault;
    private HeaderFooterSet footerDefault;
    private SectionColumns sectionColumns;
    private SectionColumns alternateColumns;
    /// <summary>
    /// Stays NullValue until an sprmSBkc record with an operand byte from 0 to 4 is read.
    /// </summary>
    private WsectionMarkValue sectionMark = WsectionMarkValue.NullValue;
    private ColumnDescriptor columnLayout;
    private SectionSprmHandler lineNumbering;
    private TextDirectionSetting textDirection;
    private PageBorderSettings pageBorders;
    private VerticalAlignmentSetting verticalAlignment;
    private SectionStartSetting sectionStart;
    private PageNumberSettings pageNumbering;
    private ActionSource firstSource;
    private VerticalAlignmentProperty verticalJustification;
    private ActionSource secondSource;
    private ActionSource titlePage;
    private ColumnSpacingSetting columnSpacing;
    private ActionSource bidi;
    private ActionSource rtlGutter;
    private LineSpacingSetting lineSpacing;

    public SectionPropertyReader()
    {
    }

    /// <summary>
    /// Getter and setter pairs share a name and differ only in parameters, and each reads or writes
    /// one field with no checks. A setter call made before ReadSectionProperties is lost for
    /// pageBorders, pageNumbering, lineNumbering and columnLayout, because that method recreates
    /// them. headerDefault and footerDefault are kept, and verticalJustification is kept unless a
    /// record overwrites it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public HeaderFooterSet HeaderDefault()
    {
        return headerDefault;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void HeaderDefault(HeaderFooterSet value)
    {
        headerDefault = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public HeaderFooterSet FooterDefault()
    {
        return footerDefault;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FooterDefault(HeaderFooterSet value)
    {
        footerDefault = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColumnDescriptor ColumnLayout()
    {
        return columnLayout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ColumnLayout(ColumnDescriptor value)
    {
        columnLayout = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SectionSprmHandler LineNumbering()
    {
        return lineNumbering;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void LineNumbering(SectionSprmHandler value)
    {
        lineNumbering = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PageBorderSettings PageBorders()
    {
        return pageBorders;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void PageBorders(PageBorderSettings value)
    {
        pageBorders = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PageNumberSettings PageNumbering()
    {
        return pageNumbering;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void PageNumbering(PageNumberSettings value)
    {
        pageNumbering = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public VerticalAlignmentProperty VerticalJustification()
    {
        return verticalJustification;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void VerticalJustification(VerticalAlignmentProperty value)
    {
        verticalJustification = value;
    }

    /// <summary>
    /// TopMargin reads and writes the titlePage field, the same one that an sprmSFTitlePage record
    /// sets.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ActionSource TopMargin()
    {
        return titlePage;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void TopMargin(ActionSource value)
    {
        titlePage = value;
    }

    /// <summary>
    /// Only the eight groups created here are reset; sectionMark, titlePage, verticalJustification,
    /// bidi and rtlGutter keep values from an earlier call unless a record in entries overwrites
    /// them.
    /// </summary>
    internal void ReadSectionProperties(DocumentContext5 context, EntryCollection entries)
    {
        pageBorders = new PageBorderSettings();
        pageNumbering = new PageNumberSettings();
        lineNumbering = new SectionSprmHandler();
        columnLayout = new ColumnDescriptor();
        lineSpacing = new LineSpacingSetting();
        sectionColumns = new SectionColumns();
        textDirection = new TextDirectionSetting();
        sectionStart = new SectionStartSetting();

        foreach (SprmRecord sprm in entries.Items())
        {
            // The || chain stops at the first group whose ApplySprm returns true, so each record
            // is applied to at most one group, and the order here decides which group wins if two
            // accept the same code.
            if (lineNumbering.ApplySprm(sprm)
                || pageNumbering.ApplySprm(sprm)
                || pageBorders.ApplySprm(sprm)
                || lineSpacing.ApplySprm(sprm)
                || sectionStart.ApplySprm(sprm)
                || sectionColumns.ApplySprm(sprm)
                || columnLayout.ApplySprm(sprm)
                || textDirection.ApplySprm(sprm))
            {
                continue;
            }

            // Reached only by records that no group claimed; codes not listed in the switch are
            // ignored.
            SprmEnum code = (SprmEnum)sprm.Sprm().GetCode();
            switch (code)
            {
                case SprmEnum.sprmSBkc:
                    // The raw byte does not match the enum numbering: byte 2 gives Next_page,
                    // whose value is 0, and byte 0 gives Continuous, whose value is 2, so the byte
                    // cannot be cast directly. Any byte above 4 leaves sectionMark as it was.
                    switch (sprm.OperandData()[0])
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
                    // These cases keep only the first operand byte, widened to int, and replace
                    // any earlier value for the same code, so the last such record in entries
                    // wins.
                    titlePage = new ActionSource((int)sprm.OperandData()[0]);
                    break;
                case SprmEnum.sprmSVjc:
                    // The byte is cast straight to OmlverticalJustificationType with no range
                    // check.
                    verticalJustification = new VerticalAlignmentProperty((VerticalAlignmentProperty.OmlverticalJustificationType)sprm.OperandData()[0]);
                    break;
                case SprmEnum.sprmSFBiDi:
                    bidi = new ActionSource((int)sprm.OperandData()[0]);
                    break;
                case SprmEnum.sprmSFRTLGutter:
                    rtlGutter = new ActionSource((int)sprm.OperandData()[0]);
                    break;
            }
        }

        // Groups that FormField.CountNodes reports as holding zero nodes are set to null, so the
        // getters and BuildNamedActions see null rather than an empty object.
        if (FormField.CountNodes(pageBorders) == 0)
        {
            pageBorders = null;
        }
        if (FormField.CountNodes(pageNumbering) == 0)
        {
            pageNumbering = null;
        }
        if (FormField.CountNodes(lineNumbering) == 0)
        {
            lineNumbering = null;
        }
        if (FormField.CountNodes(columnLayout) == 0)
        {
            columnLayout = null;
        }
        if (FormField.CountNodes(lineSpacing) == 0)
        {
            lineSpacing = null;
        }
        if (FormField.CountNodes(sectionColumns) == 0)
        {
            sectionColumns = null;
        }
        if (FormField.CountNodes(textDirection) == 0)
        {
            textDirection = null;
        }
        if (FormField.CountNodes(sectionStart) == 0)
        {
            sectionStart = null;
        }
    }

    /// <summary>
    /// Returns a new zero-length array on every call, so callers walking children find none here.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    public FormField[] BuildNamedActions()
    {
        // Every name is decoded from the same string argument with the same key. The list order
        // follows the field declarations, and null fields are passed as null.
        const int key = 12;
        List<FormField> fields = new List<FormField>();
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), headerDefault));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), footerDefault));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), sectionColumns));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), alternateColumns));
        // sectionMark is boxed as an Enum, so a section with no sprmSBkc record still contributes
        // NullValue here.
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), (Enum)sectionMark));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), columnLayout));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), lineNumbering));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), textDirection));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), pageBorders));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), verticalAlignment));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), sectionStart));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), pageNumbering));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), firstSource));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), verticalJustification));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), secondSource));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), titlePage));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), columnSpacing));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), bidi));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), rtlGutter));
        fields.Add(new FormField(PdfNamedAction.DecodeString("", key), lineSpacing));
        return fields.ToArray();
    }

    /// <summary>
    /// The Description attributes hold the text form of each mark; NullValue means that no
    /// recognised break code was read.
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

/*
 * Decodes frame-positioning property modifiers from a binary Word document into a FrameProperties
 * object, then exposes them as named attribute nodes, alongside a table of Open XML package
 * relationship-type URIs. The caller feeds each PrlEntry to ApplySprm in turn; every recognised
 * code overwrites one or two fields, so for a repeated code the last entry wins. GetAttributes
 * then reads whatever state has built up, and the getters expose the measurements and positions
 * directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Docx;

/// <summary>
/// Accumulates the frame settings of one paragraph; the sprm and ChildNode types it relies on come
/// from the imported document-structure namespaces.
/// </summary>
internal class FrameProperties : PropertyBase
{
    private IntegerItem lines;
    private TwipsValue width;
    private TwipsValue heightAbs;
    private TwipsValue aroundDyaFromText;
    private TwipsValue aroundDxaFromText;
    private TabPosition positionX;
    private TabPosition positionY;
    private ToggleProperty anchorLock;

    /// <summary>
    /// The enum-typed fields start at NullValue so an unset setting stays distinguishable from a
    /// real choice; fields that ApplySprm never assigns keep this initial value.
    /// </summary>
    private WdropCapValue wDropCap = WdropCapValue.NullValue;
    private WwrapValue wWrap = WwrapValue.NullValue;
    private WAnchorValue wVAnchor = WAnchorValue.NullValue;
    private WAnchorValue wHAnchor = WAnchorValue.NullValue;
    private WxAlignType wXAlign = WxAlignType.NullValue;
    private WyAlignType wYAlign = WyAlignType.NullValue;
    private WheightRuleType wHeightRule = WheightRuleType.NullValue;
    private WheightRuleType wSecondaryHeightRule = WheightRuleType.NullValue;

    public FrameProperties()
    {
    }

    public TwipsValue HeightAbs()
    {
        return heightAbs;
    }

    public TwipsValue Width()
    {
        return width;
    }

    public TabPosition PositionX()
    {
        return positionX;
    }

    public TabPosition PositionY()
    {
        return positionY;
    }

    /// <summary>
    /// Returns true when the sprm code is one of the handled frame codes, and false, with no field
    /// changed, for any other code.
    /// </summary>
    internal bool ApplySprm(PrlEntry prl)
    {
        #region [WORD97 TABLE]


        bool flag = true;
        SprmEnum sprmEnum = (SprmEnum)prl.Sprm.Code;
        switch (sprmEnum)
        {
            case SprmEnum.sprmPPc:
                // The positioning byte packs two 2-bit selectors: bits 4-5 pick wVAnchor and bits
                // 6-7 pick wHAnchor; the shift binds tighter than the mask, so this is (temp >> 4)
                // & 3.
                byte temp = prl.RawData[0];
                int hpos = temp >> 4 & 0x3;
                int vpos = temp >> 6 & 0x3;
                // For example, temp = 0x60 (96) gives hpos = 6 & 3 = 2, so wVAnchor becomes Text,
                // and vpos = 1 & 3 = 1, so wHAnchor becomes Margin; a selector of 3 leaves the
                // field as it was.
                switch (hpos)
                {
                    case 0:
                        this.wVAnchor = WAnchorValue.Margin;
                        break;
                    case 1:
                        this.wVAnchor = WAnchorValue.Page;
                        break;
                    case 2:
                        this.wVAnchor = WAnchorValue.Text;
                        break;
                    default:
                        break;
                }
                switch (vpos)
                {
                    case 0:
                        this.wHAnchor = WAnchorValue.Text;
                        break;
                    case 1:
                        this.wHAnchor = WAnchorValue.Margin;
                        break;
                    case 2:
                        this.wHAnchor = WAnchorValue.Page;
                        break;
                    default:
                        break;
                }
                break;
            case SprmEnum.sprmPWr:
                byte temp2 = prl.RawData[0];
                // The byte-to-enum mapping is explicit because the stored order differs from the
                // enum's declared order; for example, byte 3 maps to None, which is declared after
                // Through. Bytes above 5 leave wWrap unchanged.
                switch (temp2)
                {
                    case 0:
                        this.wWrap = WwrapValue.Auto;
                        break;
                    case 1:
                        this.wWrap = WwrapValue.Not_beside;
                        break;
                    case 2:
                        this.wWrap = WwrapValue.Around;
                        break;
                    case 3:
                        this.wWrap = WwrapValue.None;
                        break;
                    case 4:
                        this.wWrap = WwrapValue.Tight;
                        break;
                    case 5:
                        this.wWrap = WwrapValue.Through;
                        break;

                    default:
                        break;
                }
                break;
            case SprmEnum.sprmPDyaFromText:
                // Distances, height and width read the first two bytes of RawData as unsigned, in
                // the machine's byte order; RawData must hold at least two bytes or BitConverter
                // throws.
                aroundDyaFromText = new TwipsValue(BitConverter.ToUInt16(prl.RawData, 0));
                break;
            case SprmEnum.sprmPDxaFromText:
                aroundDxaFromText = new TwipsValue(BitConverter.ToUInt16(prl.RawData, 0));
                break;
            case SprmEnum.sprmPDxaAbs:
                // Positions are read as signed 16-bit values, so on a little-endian machine the
                // bytes 0x10 0xFF give -240 rather than 65296.
                positionX = new TabPosition(BitConverter.ToInt16(prl.RawData, 0));
                break;
            case SprmEnum.sprmPDyaAbs:
                positionY = new TabPosition(BitConverter.ToInt16(prl.RawData, 0));
                break;
            case SprmEnum.sprmPWHeightAbs:
                this.heightAbs = new TwipsValue(BitConverter.ToUInt16(prl.RawData, 0));
                break;
            case SprmEnum.sprmPDxaWidth:
                this.width = new TwipsValue(BitConverter.ToUInt16(prl.RawData, 0));
                break;
            default:
                flag = false;
                break;
        }
        #endregion


        return flag;
    }

    /// <summary>
    /// Emits the settings in a fixed order, one node per field, pairing the same name call with the
    /// field's current value. wSecondaryHeightRule is the only field not emitted.
    /// </summary>
    public ChildNode[] GetAttributes()
    {
        int key = 13;
        List<ChildNode> nodes = new List<ChildNode>();
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), wDropCap));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), lines));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), width));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), heightAbs));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), aroundDyaFromText));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), aroundDxaFromText));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), wWrap));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), wVAnchor));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), wHAnchor));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), positionX));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), wXAlign));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), positionY));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), wYAlign));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), wHeightRule));
        nodes.Add(new ChildNode(PdfNamedAction.b("", key), anchorLock));
        return nodes.ToArray();
    }

    /// <summary>
    /// A frame has no nested elements, so this always returns a new empty array.
    /// </summary>
    public NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }

    /// <summary>
    /// The Description text on each member is its textual form; NullValue marks a setting that was
    /// never supplied.
    /// </summary>
    internal enum WdropCapValue
    {
        [Description("none")]
        None,
        [Description("drop")]
        Drop,
        [Description("margin")]
        Margin,

        [Description("null value")]
        NullValue
    }

    /// <summary>
    /// Members are declared in their own order; only ApplySprm's explicit switch ties them to
    /// stored byte values.
    /// </summary>
    internal enum WwrapValue
    {
        [Description("auto")]
        Auto,
        [Description("not-beside")]
        Not_beside,
        [Description("around")]
        Around,
        [Description("tight")]
        Tight,
        [Description("through")]
        Through,
        [Description("none")]
        None,

        [Description("null value")]
        NullValue
    }
}

/// <summary>
/// Relationship-type URI constants identify the kind of each part in an Open XML package, such as
/// styles, numbering, fonts, notes, comments, settings and images; both the OPC core-properties
/// namespace and the officeDocument namespace appear, plus one Office-specific key-map entry.
/// </summary>
internal class RelationshipTypes2
{
    public const string CoreProperties =
        "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
    public const string OfficeDocument =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
    /// <summary>
    /// The concatenation builds a single constant string at compile time; it is split only for line
    /// length.
    /// </summary>
    public const string ExtendedProperties =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships" +
        "/extended-properties";
    public const string KeyMapCustomizations =
        "http://schemas.microsoft.com/office/2006/relationships/keyMapCustomizations";
    public const string Styles =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
    public const string Numbering =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering";
    public const string FontTable =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/fontTable";
    public const string Font =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/font";
    public const string Footnotes =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/footnotes";
    public const string Endnotes =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/endnotes";
    public const string Comments =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
    public const string Settings =
         "http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings";
    public const string WebSettings =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/webSettings";
    public const string Image =
        "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
}

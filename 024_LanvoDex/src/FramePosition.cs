/*
 * Collects a frame's position, size, anchoring and text wrapping from Word binary property
 * modifiers (sprms) and exposes them as child nodes and plain getters. ApplySprm is called once
 * per sprm record. Each recognised sprm decodes its operand bytes and overwrites one or two
 * fields, so a later sprm of the same kind replaces an earlier one. GetChildNodes copies every
 * field, whether set or not, into a fixed-order array. The Get methods return single measurements
 * at any time.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class FramePosition : ActionBase4
{
    private NumberValue m_numberValue;
    private TwipMeasure m_frameWidth;
    private TwipMeasure m_frameHeight;
    /// <summary>
    /// Holds the distance set by sprmPDyaFromText; the field below gets sprmPDxaFromText.
    /// </summary>
    private TwipMeasure m_dyaHeightSpace;
    private TwipMeasure m_dxaHeightSpace;
    private SignedTwips m_frameX;
    private SignedTwips m_frameY;
    private ActionSource m_source;
    /// <summary>
    /// Enum fields start at their NullValue member, so a field that no sprm has assigned stays
    /// distinct from real values such as None or Auto.
    /// </summary>
    private WdropCapValue m_dropCap = WdropCapValue.NullValue;
    private WwrapValue m_textWrap = WwrapValue.NullValue;
    private LanvoDex.General.Paper.Word.Docx.WAnchorValue m_hAnchor = LanvoDex.General.Paper.Word.Docx.WAnchorValue.NullValue;
    private LanvoDex.General.Paper.Word.Docx.WAnchorValue m_vAnchor = LanvoDex.General.Paper.Word.Docx.WAnchorValue.NullValue;
    private LanvoDex.General.Paper.Word.Docx.WxAlignType m_xAlign = LanvoDex.General.Paper.Word.Docx.WxAlignType.NullValue ;
    private LanvoDex.General.Paper.Word.Docx.WyAlignType m_yAlign = LanvoDex.General.Paper.Word.Docx.WyAlignType.NullValue ;
    private LanvoDex.General.Paper.Word.Docx.WheightRuleType m_heightRule = LanvoDex.General.Paper.Word.Docx.WheightRuleType.NullValue;
    private LanvoDex.General.Paper.Word.Docx.WheightRuleType m_heightRealValue = LanvoDex.General.Paper.Word.Docx.WheightRuleType.NullValue ;

    /// <summary>
    /// Each Description attribute holds the member's text form.
    /// </summary>
    internal enum WdropCapValue
    {
        [System.ComponentModel.Description("none")]
        None = 0,
        [System.ComponentModel.Description("drop")]
        Drop,
        [System.ComponentModel.Description("margin")]
        Margin,

        [System.ComponentModel.Description("null value")]
        NullValue = 3


    }
    /// <summary>
    /// Members 0 to 5 match the sprmPWr operand codes one for one, but ApplySprm maps them with an
    /// explicit switch rather than a cast.
    /// </summary>
    internal enum WwrapValue
    {
        [System.ComponentModel.Description("auto" )]
        Auto = 0,

        [System.ComponentModel.Description("not-beside")]
        Not_beside = 1,

        [System.ComponentModel.Description("around")]
        Around = 2 ,

        [System.ComponentModel.Description("tight" )]
        Tight = 3 ,


        [System.ComponentModel.Description("through")]
        Through = 4,

        [System.ComponentModel.Description("none" )]
        None = 5,

        [System.ComponentModel.Description("null value")]
        NullValue = 6

    } 
    /// <summary>
    /// Decodes one sprm into its field or fields and returns true. For any sprm it does not handle,
    /// it returns false and changes nothing. The sprm code comes from propval.Sprm.aaff() cast to
    /// SprmEnum.
    /// </summary>
    internal bool ApplySprm(SprmRecord propval)
    {
        bool result = true;
        SprmEnum  enumValue = (SprmEnum )propval.Sprm.aaff();

        switch (enumValue)
        {
            case SprmEnum.sprmPPc:
                {
                    // Only the top four bits of the operand byte are used: bits 4-5 pick the
                    // horizontal anchor and bits 6-7 the vertical one, while bits 0-3 are ignored.
                    // An empty operand array throws IndexOutOfRangeException.
                    byte tmp = propval.OperandData[0];
                    int _hanchor = (tmp >> 4) & 0x03;
                    // Code 3 matches no case, so m_hAnchor keeps its previous value, which is
                    // NullValue if it was never set.
                    switch (_hanchor)
                    {
                        case 0: m_hAnchor = LanvoDex.General.Paper.Word.Docx.WAnchorValue.Margin; break;
                        case 1: m_hAnchor = LanvoDex.General.Paper.Word.Docx.WAnchorValue.Page; break;
                        case 2: m_hAnchor = LanvoDex.General.Paper.Word.Docx.WAnchorValue.Text; break;
                        default: break;

                    }
                    // The vertical codes are ordered differently from the horizontal ones: 0 is
                    // Text here but Margin above. Example: operand 0x90 gives (0x90>>4)&3 = 1,
                    // Page horizontally, and (0x90>>6)&3 = 2, Page vertically.
                    int _vanchor = (tmp >> 6) & 0x03;
                    switch (_vanchor)
                    {
                        case 0: m_vAnchor = LanvoDex.General.Paper.Word.Docx.WAnchorValue.Text; break;
                        case 1: m_vAnchor = LanvoDex.General.Paper.Word.Docx.WAnchorValue.Margin; break;
                        case 2: m_vAnchor = LanvoDex.General.Paper.Word.Docx.WAnchorValue.Page; break;
                        default: break;

                    }
                }
                break;
            case SprmEnum.sprmPWr:
                {

                    byte _wrapType = propval.OperandData[0];
                    // Codes above 5 leave m_textWrap unchanged.
                    switch (_wrapType)
                    {
                        case 0: m_textWrap = WwrapValue.Auto; break;
                        case 1: m_textWrap = WwrapValue.Not_beside; break;
                        case 2: m_textWrap = WwrapValue.Around; break;
                        case 3: m_textWrap = WwrapValue.Tight; break;
                        case 4: m_textWrap = WwrapValue.Through; break;
                        case 5: m_textWrap = WwrapValue.None; break;
                        default: break;
                    }
                }
                break;
            case SprmEnum.sprmPDxaAbs:
                // The first two operand bytes are read as a signed 16-bit value in the machine's
                // byte order, so bytes FF FF on a little-endian machine give -1. Fewer than two
                // bytes makes BitConverter throw.
                m_frameX = new SignedTwips((int)BitConverter.ToInt16(propval.OperandData, 0));
                break;

            case SprmEnum.sprmPDyaAbs:
                m_frameY = new SignedTwips((int)BitConverter.ToInt16(propval.OperandData, 0));
                break;

            case SprmEnum.sprmPDxaWidth:
                // Width, height and the from-text distances are read as unsigned 16-bit values, so
                // the same FF FF bytes give 65535 rather than -1.
                m_frameWidth = new TwipMeasure((uint)BitConverter.ToUInt16(propval.OperandData, 0));
                break;

            case SprmEnum.sprmPWHeightAbs:
                m_frameHeight = new TwipMeasure((uint)BitConverter.ToUInt16(propval.OperandData, 0));
                break;

            case SprmEnum.sprmPDxaFromText:
                m_dxaHeightSpace = new TwipMeasure((uint)BitConverter.ToUInt16(propval.OperandData, 0));
                break;

            case SprmEnum.sprmPDyaFromText:
                m_dyaHeightSpace = new TwipMeasure((uint)BitConverter.ToUInt16(propval.OperandData, 0));
                break;


            default:
                result = false;
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns 15 nodes in a fixed order, each pairing a name from PdfNamedAction.b with a field's
    /// current value. Fields that no sprm set are included with their initial value. The order
    /// interleaves the axes: X position, X alignment, Y position, Y alignment.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        ArrayList nodes = new ArrayList();
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_dropCap));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_numberValue));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_frameWidth));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_frameHeight));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_dyaHeightSpace));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_dxaHeightSpace));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_textWrap));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_hAnchor));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_vAnchor));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_frameX));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_xAlign));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_frameY));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_yAlign));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_heightRule));
        nodes.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 1), m_source));
        return (ChildNode[])nodes.ToArray(typeof(ChildNode));
    }

    public FormField[] GetNestedItems()
    {
        // Has no nested items, so it returns a new empty array on each call rather than null.
        return new FormField[0];
    }

    /// <summary>
    /// These getters return the last value ApplySprm decoded, or the field's initial value if the
    /// matching sprm never appeared.
    /// </summary>
    public TwipMeasure GetHeight()
    {
        return m_frameHeight;
    }

    public TwipMeasure GetWidth()
    {
        return m_frameWidth;
    }

    public SignedTwips GetPositionX()
    {
        return m_frameX;
    }

    public SignedTwips GetPositionY()
    {
        return m_frameY;
    }
}

/*
 * Holds the floating-position settings of a table frame, filled from binary property records and
 * exposed as a flat list of name and value pairs. ReadFrameProperties is called once per record:
 * it checks the record's SprmEnum code, stores the matching field and returns whether the code was
 * handled, so any field no record touches keeps its initial value. GetProperties then reports all
 * ten fields in a fixed order, and GetChildren reports no nested entries.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Docx;

internal class AnchorFrameProperties : PropertyBase2 {
    private TwipLength leftFromText;
    private TwipLength rightFromText;
    private TwipLength topFromText;
    private TwipLength bottomFromText;
    /// <summary>
    /// The anchor and alignment fields start at NullValue, so a field that no record sets is
    /// reported as that value rather than as the enum's first member.
    /// </summary>
    private WAnchorValue vertAnchor = WAnchorValue.NullValue;
    private WAnchorValue horzAnchor = WAnchorValue.NullValue;
    private WxAlignType xAlign = WxAlignType.NullValue;
    private SignedMeasure xPosition;
    private WyAlignType yAlign = WyAlignType.NullValue;
    private SignedMeasure yPosition;

    public AnchorFrameProperties() {
    }

    /// <summary>
    /// Returns false only for codes outside the seven handled below; every handled code returns
    /// true.
    /// </summary>
    internal bool ReadFrameProperties(PropertyReader reader) {
        bool flag = true;
        SprmEnum sprm = (SprmEnum) reader.anpx().znh();
        // The position-code record packs both anchors into its first data byte: bits 6-7 give the
        // horizontal anchor and bits 4-5 the vertical one, and the low four bits are ignored.
        if (sprm == SprmEnum.sprmTPc) {
            byte b = reader.anqa()[0];
            // Example: byte 0x60 gives (0x60 & 0xC0) >> 6 = 1, so Margin horizontally, and (0x60 &
            // 0x30) >> 4 = 2, so Text vertically.
            int horz = (b & 0xc0) >> 6;
            // A field value of 3 matches no case, so the anchor keeps the value it already held.
            switch (horz) {
                case 0:
                    this.horzAnchor = WAnchorValue.Text;
                    break;

                case 1:
                    this.horzAnchor = WAnchorValue.Margin;
                    break;

                case 2:
                    this.horzAnchor = WAnchorValue.Page;
                    break;
            }
            // The vertical field maps numbers to anchors in a different order: 0 means Margin here
            // but Text for the horizontal field.
            int vert = (b & 0x30) >> 4;
            switch (vert) {
                case 0:
                    this.vertAnchor = WAnchorValue.Margin;
                    break;

                case 1:
                    this.vertAnchor = WAnchorValue.Page;
                    break;

                case 2:
                    this.vertAnchor = WAnchorValue.Text;
                    break;
            }
            return flag;
        }
        // Each remaining code reads the first two bytes of the record's data as an unsigned 16-bit
        // value. A later record with the same code overwrites the earlier value.
        switch (sprm) {
            case SprmEnum.sprmTDxaAbs:
                this.xPosition = new SignedMeasure((int) BitConverter.ToUInt16(reader.anqa(), 0));
                break;

            case SprmEnum.sprmTDyaAbs:
                this.yPosition = new SignedMeasure((int) BitConverter.ToUInt16(reader.anqa(), 0));
                break;

            case SprmEnum.sprmTDxaFromText:
                this.leftFromText = new TwipLength((uint) BitConverter.ToUInt16(reader.anqa(), 0));
                break;

            case SprmEnum.sprmTDyaFromText:
                this.topFromText = new TwipLength((uint) BitConverter.ToUInt16(reader.anqa(), 0));
                break;

            case SprmEnum.sprmTDxaFromTextRight:
                this.rightFromText = new TwipLength((uint) BitConverter.ToUInt16(reader.anqa(), 0));
                break;

            case SprmEnum.sprmTDyaFromTextBottom:
                this.bottomFromText = new TwipLength((uint) BitConverter.ToUInt16(reader.anqa(), 0));
                break;

            default:
                flag = false;
                break;
        }
        return flag;
    }

    /// <summary>
    /// Returns the four text distances, then the vertical and horizontal anchors, then x alignment
    /// and position, then y alignment and position. Fields never read are reported with their
    /// initial values.
    /// </summary>
    public ActionInfo[] GetProperties() {
        ArrayList list = new ArrayList();
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (IPropertyValue) this.leftFromText));
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (IPropertyValue) this.rightFromText));
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (IPropertyValue) this.topFromText));
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (IPropertyValue) this.bottomFromText));
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (Enum) this.vertAnchor));
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (Enum) this.horzAnchor));
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (Enum) this.xAlign));
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (IPropertyValue) this.xPosition));
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (Enum) this.yAlign));
        list.Add(new ActionInfo(PdfNamedAction.b("", 13), (IPropertyValue) this.yPosition));
        return (ActionInfo[]) list.ToArray(typeof(ActionInfo));
    }

    public ActionEntry[] GetChildren() {
        return new ActionEntry[0];
    }

    internal void WriteFrameProperties(PropertyWriter writer, DocumentContext2 context) {
    }
}

/*
 * Collects a table's floating-position settings from binary sprms and exposes them as attributes.
 * ReadSprm decodes one sprm into the matching field and returns false for any sprm it does not
 * handle, so a caller can pass that sprm elsewhere. GetAttributes then passes all ten fields, set
 * or not, to spec134.AddAttribute in a fixed order. Anchors and alignments start as NullValue, and
 * the distance and position fields stay unset until their sprm is read.
 */
using System;
using LanvoDex.General.Paper.Word.Docx;

internal class TablePositionProperties : ElementBase {
    private TwipsValue distanceFromTextLeft;
    private TwipsValue distanceFromTextRight;
    private TwipsValue distanceFromTextTop;
    private TwipsValue distanceFromTextBottom;
    private WAnchorValue verticalAnchor = WAnchorValue.NullValue;
    private WAnchorValue horizontalAnchor = WAnchorValue.NullValue;
    private WxAlignType horizontalAlign = WxAlignType.NullValue;
    private FontSizeValue horizontalPosition;
    private WyAlignType verticalAlign = WyAlignType.NullValue;
    private FontSizeValue verticalPosition;


    /// <summary>
    /// Returns true only for the seven sprm codes handled here. A later sprm with the same code
    /// overwrites the value stored by an earlier one.
    /// </summary>
    internal bool ReadSprm(Sprm sprm)
    {
        bool flag = true;
        LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)sprm.Descriptor.GetSprmCode();
        if (sprmEnum == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTPc)
        {
            // Only the first operand byte is used: bits 6-7 select the horizontal anchor and bits
            // 4-5 the vertical one. For 0x90, (0x90 & 0xC0) >> 6 = 2 gives Page, and (0x90 & 0x30)
            // >> 4 = 1 also gives Page. A field value of 3 matches no case and leaves that anchor
            // unchanged.
            byte position = sprm.OperandBytes[0];
            switch ((position & 192) >> 6)
            {
                case 0:
                    horizontalAnchor = WAnchorValue.Text;
                    break;
                case 1:
                    horizontalAnchor = WAnchorValue.Margin;
                    break;
                case 2:
                    horizontalAnchor = WAnchorValue.Page;
                    break;
            }
            // The vertical field orders its values differently from the horizontal one: here 0
            // means Margin and 2 means Text.
            switch ((position & 48) >> 4)
            {
                case 0:
                    verticalAnchor = WAnchorValue.Margin;
                    break;
                case 1:
                    verticalAnchor = WAnchorValue.Page;
                    break;
                case 2:
                    verticalAnchor = WAnchorValue.Text;
                    break;
            }
        }
        else
        {
            switch (sprmEnum)
            {
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDxaFromText:
                    // Each distance and position operand is read as an unsigned 16-bit value from
                    // offset 0 in machine byte order, so the operand must have at least two bytes.
                    distanceFromTextLeft = new TwipsValue((uint)BitConverter.ToUInt16(sprm.OperandBytes, 0));
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDxaAbs:
                    horizontalPosition = new FontSizeValue(BitConverter.ToUInt16(sprm.OperandBytes, 0));
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDxaFromTextRight:
                    distanceFromTextRight = new TwipsValue((uint)BitConverter.ToUInt16(sprm.OperandBytes, 0));
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDyaFromText:
                    distanceFromTextTop = new TwipsValue((uint)BitConverter.ToUInt16(sprm.OperandBytes, 0));
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDyaAbs:
                    verticalPosition = new FontSizeValue(BitConverter.ToUInt16(sprm.OperandBytes, 0));
                    break;
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDyaFromTextBottom:
                    distanceFromTextBottom = new TwipsValue((uint)BitConverter.ToUInt16(sprm.OperandBytes, 0));
                    break;
                // An unhandled code leaves every field untouched.
                default:
                    flag = false;
                    break;
            }
        }
        return flag;
    }

    /// <summary>
    /// The order of these calls fixes the order of the returned attributes.
    /// </summary>
    public ChildNode[] GetAttributes()
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        spec134.AddAttribute(arrayList, distanceFromTextLeft);
        spec134.AddAttribute(arrayList, distanceFromTextRight);
        spec134.AddAttribute(arrayList, distanceFromTextTop);
        spec134.AddAttribute(arrayList, distanceFromTextBottom);
        spec134.AddAttribute(arrayList, verticalAnchor);
        spec134.AddAttribute(arrayList, horizontalAnchor);
        spec134.AddAttribute(arrayList, horizontalAlign);
        spec134.AddAttribute(arrayList, horizontalPosition);
        spec134.AddAttribute(arrayList, verticalAlign);
        spec134.AddAttribute(arrayList, verticalPosition);
        return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
    }

    /// <summary>
    /// Table positioning has no child elements, so an empty array is returned.
    /// </summary>
    public ActionItem[] GetChildElements()
    {
        return new ActionItem[0];
    }

    internal void ReadSprm(ActionWriter writer, WriteContext context)
    {
    }
}

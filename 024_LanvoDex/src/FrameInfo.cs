/*
 * Holds a section's paper-bin numbers for the first page and for the other pages. They are filled
 * either through the setters or by ReadPaperBin, one property modifier at a time, and exposed as
 * two attributes with no children.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System;
using System.Collections;

internal class FrameInfo : PropertyBase
{
  private IntegerItem paperBinFirst;
  private IntegerItem paperBinOther;

  public IntegerItem GetSectionPaperBinFirst()
  {
    return this.paperBinFirst;
  }

  public void SetSectionPaperBinFirst(IntegerItem value)
  {
    this.paperBinFirst = value;
  }

  public IntegerItem GetSectionPaperBinOther()
  {
    return this.paperBinOther;
  }

  public void SetSectionPaperBinOther(IntegerItem value)
  {
    this.paperBinOther = value;
  }

  /// <summary>
  /// Returns true only for the two paper-bin sprm codes. Any other code leaves both fields
  /// untouched and returns false, which lets a caller see the entry was not consumed.
  /// </summary>
  internal bool ReadPaperBin(PrlEntry prl)
  {
    bool handled = true;
    SprmEnum sprmEnum = (SprmEnum) prl.Sprm.GetValue();
    switch (sprmEnum)
    {
      case SprmEnum.sprmSDmBinFirst:
        // The bin number is the signed 16-bit value in the operand's first two bytes, widened to
        // int. A repeated sprm overwrites the earlier value.
        this.paperBinFirst = new IntegerItem((int) BitConverter.ToInt16(prl.RawData, 0));
        break;
      case SprmEnum.sprmSDmBinOther:
        this.paperBinOther = new IntegerItem((int) BitConverter.ToInt16(prl.RawData, 0));
        break;
      default:
        handled = false;
        break;
    }
    return handled;
  }

  public ChildNode[] GetAttributes()
  {
    ArrayList arrayList = new ArrayList();
    // The first-page bin comes before the other-pages bin, and a field not yet set is passed as
    // null.
    arrayList.Add((object) new ChildNode(PdfNamedAction.DecodeString("\uE083\uE081\uE082\uE083\uE082\uE083", 6), (AttributeValue) this.paperBinFirst));
    arrayList.Add((object) new ChildNode(PdfNamedAction.DecodeString("\uE083\uE081\uE082\uE083\uE082\uE083", 6), (AttributeValue) this.paperBinOther));
    return (ChildNode[]) arrayList.ToArray(typeof (ChildNode));
  }

  public NamedActionItem[] GetChildren()
  {
    return new NamedActionItem[0];
  }

  public FrameInfo()
  {
  }
}

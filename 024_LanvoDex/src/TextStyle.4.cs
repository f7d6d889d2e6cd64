/*
 * Holds a text style's alignment, underline flag and font family, which Read unpacks from one
 * 16-bit field and Write packs back.
 */
using System.IO;

internal partial class TextStyle : RecordBase
{
  internal TextStyle.Justification get_Alignment()
  {
    return this.alignment;
  }

  internal void set_Alignment(TextStyle.Justification A_1)
  {
    this.alignment = A_1;
  }

  internal bool get_Underlined()
  {
    return this.underlined;
  }

  internal void set_Underlined(bool A_1)
  {
    this.underlined = A_1;
  }

  internal TextStyle.FontFamily get_Family()
  {
    return this.family;
  }

  internal void set_Family(TextStyle.FontFamily A_1)
  {
    this.family = A_1;
  }

  protected override void Read(BinaryReader A_1)
  {
    // Bits 0-1 hold alignment, bit 2 underline and bits 4-6 family; other bits are dropped.
    short num = BinaryHelper.icx(A_1);
    this.set_Alignment((TextStyle.Justification) (num & 3));
    this.set_Underlined((num >> 2 & 1) == 1);
    this.set_Family((TextStyle.FontFamily) (num >> 4 & 7));
  }

  protected override void Write(BinaryWriter A_1)
  {
    // Bit 3 is always set here; e.g. alignment 2, underlined, family 1 gives 2|4|16|8 = 30.
    short A_2 = (short) ((int) this.get_Alignment() | (this.get_Underlined() ? 4 : 0) | (int) this.get_Family() << 4 | 8);
    BinaryHelper.icx(A_1, A_2);
  }
}

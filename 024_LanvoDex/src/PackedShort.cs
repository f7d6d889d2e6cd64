/*
 * Stores a short and converts it to and from an int with the low bit set as a tag.
 */
using System;
using LanvoDex.Actions;
internal class PackedShort : ValueBase
{
  private short shortValue;
  /// <summary>
  /// Shifts left and sets bit 0, so 5 becomes 11 and -3 becomes -5.
  /// </summary>
  protected override int __na4ecdd704d258aa841bb3f9a() => ((int) this.shortValue) << 1 | 1;

  protected override void __na4ecdd704d258aa841bb3f9a(int packed)
  {
    int num = 7;
    // An even packed value throws; the arithmetic shift keeps the sign, so -5 gives back -3.
    if ((packed & 1) != 1)
      throw new Exception(PdfNamedAction.b("", num));
    this.shortValue = (short) (packed >> 1);
  }

  public override bool __na4ecdd704d258aa841bb3f9a(object other)
  {
    PackedShort packedShort = other as PackedShort;
    if (packedShort == null)
      return false;
    // Two objects are equal only when both are PackedShort and their packed ints match.
    return packedShort.__na4ecdd704d258aa841bb3f9a().Equals(this.__na4ecdd704d258aa841bb3f9a());
  }
}

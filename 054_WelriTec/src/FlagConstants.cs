/// <summary>
/// Groups integer constants: four masks that each select four adjacent bits, single-bit flags,
/// small values, three spacing values of 4, and uint.MaxValue with all 32 bits set.
/// </summary>
internal class FlagConstants
{
  public const int Nibble0Mask = 15;
  public const int Nibble1Mask = 3840;
  public const int Nibble2Mask = 61440;
  public const int Nibble3Mask = 983040;
  public const int None = 0;
  public const int Flag64 = 64;
  public const int Flag32 = 32;
  public const int SpacingA = 4;
  public const int Value88 = 88;
  public const int Value90 = 90;
  public const int Value2 = 2;
  public const int SpacingB = 4;
  public const int SpacingC = 4;
  public const uint AllBits = 4294967295;
}

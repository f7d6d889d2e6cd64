/// <summary>
/// Holds named integer constants and nothing else, with no state or methods, so its values are read
/// directly as FlagConstants members.
/// </summary>
internal class FlagConstants
{
  public const int LimitBits = 15;
  public const int DefaultBits = 15;
  public const int ModeNone = 0;
  public const int ModeOne = 1;
  public const int ModeTwo = 2;
  public const int MinusTwo = -2;
  public const int MinusThree = -3;
  public const int MinusFive = -5;
  public const int BufferSize = 8192;
  public const int ChunkSize = 128;
}

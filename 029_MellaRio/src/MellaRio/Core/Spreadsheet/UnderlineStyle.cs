namespace MellaRio.Core.Spreadsheet
{
  public enum UnderlineStyle : int
  {
    Continuous,
    TurnOff,
    Dotted,
    Dash,
    DashDot,
    DashDotDot,
    Double,
    HeavyWave,
    LongDash,
    None,
    Thick,
    ThickDotted,
    ThickDash,
    ThickDashDot,
    ThickDashDotDot,
    ThickLongDash,
    DoubleWave,
    Word,
    Wave,
  }
}

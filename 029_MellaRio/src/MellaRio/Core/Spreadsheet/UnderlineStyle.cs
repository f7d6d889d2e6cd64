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
    // the ECMA-376 ST_Underline names the callers use (CellTokenMapper.ParseHexColor/.ResolveResultCode) for the same eighteen underlines named above
    Single = Continuous,
    Words = Word,
    Heavy = Thick,
    DottedHeavy = ThickDotted,
    DashHeavy = ThickDash,
    DashedHeavy = ThickDash,
    DashLong = LongDash,
    DashLongHeavy = ThickLongDash,
    DotDash = DashDot,
    DotDashHeavy = ThickDashDot,
    DashDotHeavy = ThickDashDot,
    DotDotDash = DashDotDot,
    DotDotDashHeavy = ThickDashDotDot,
    DashDotDotHeavy = ThickDashDotDot,
    Wavy = Wave,
    WavyHeavy = HeavyWave,
    WavyDouble = DoubleWave,
    // the font record's accounting underlines (FontFormat, RecordParser.2): not among the names above; fresh values
    SingleAccounting = 19,
    DoubleAccounting = 20
  }
}

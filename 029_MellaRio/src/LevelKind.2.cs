/// <summary>
/// Eleven levels, Level0 through Level10, each equal to its own number.
/// </summary>
internal enum LevelKind
{
  Level0,
  Level1,
  Level2,
  Level3,
  Level4,
  Level5,
  Level6,
  Level7,
  Level8,
  Level9,
  Level10,
}

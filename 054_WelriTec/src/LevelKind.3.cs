/// <summary>
/// Five consecutive levels, 0 to 4; Level0 is the default value.
/// </summary>
internal enum LevelKind
{
	Level0 = 0,
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4
}

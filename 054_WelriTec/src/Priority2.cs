/// <summary>
/// Levels 1 to 5; no member is 0, so default(Priority2) is unnamed.
/// </summary>
internal enum Priority2 : int
{
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4,
	Level5 = 5
}

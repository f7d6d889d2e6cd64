/// <summary>
/// Only levels 3 and 4 are named, so default(LevelKind) is 0 and unnamed.
/// </summary>
internal enum LevelKind : int
{
	Value3 = 3,
	Value4 = 4
}

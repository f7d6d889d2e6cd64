/// <summary>
/// Seven consecutive stages, 0 to 6; Stage0 is the default value.
/// </summary>
internal enum StageKind
{
	Stage0 = 0,
	Stage1 = 1,
	Stage2 = 2,
	Stage3 = 3,
	Stage4 = 4,
	Stage5 = 5,
	Stage6 = 6
}

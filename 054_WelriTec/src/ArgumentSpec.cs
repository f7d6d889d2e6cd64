/// <summary>
/// Five consecutive specifiers, 0 to 4; Spec0 is the default value.
/// </summary>
internal enum ArgumentSpec
{
	Spec0 = 0,
	Spec1 = 1,
	Spec2 = 2,
	Spec3 = 3,
	Spec4 = 4
}

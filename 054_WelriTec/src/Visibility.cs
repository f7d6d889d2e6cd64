/// <summary>
/// Only 0 and 254 are named; every other value is unnamed.
/// </summary>
internal enum Visibility
{
	State0 = 0,
	State254 = 254
}

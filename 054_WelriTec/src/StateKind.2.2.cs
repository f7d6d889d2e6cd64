/// <summary>
/// Four consecutive states, 0 to 3; State0 is the default value.
/// </summary>
internal enum StateKind
{
	State0 = 0,
	State1 = 1,
	State2 = 2,
	State3 = 3
}

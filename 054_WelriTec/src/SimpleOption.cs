/// <summary>
/// Three consecutive options, 0 to 2; Option0 is the default value.
/// </summary>
internal enum SimpleOption
{
	Option0 = 0,
	Option1 = 1,
	Option2 = 2
}

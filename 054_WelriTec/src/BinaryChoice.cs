/// <summary>
/// Two options, 0 and 1; Option0 is the zero default.
/// </summary>
internal enum BinaryChoice
{
	Option0 = 0,
	Option1 = 1
}

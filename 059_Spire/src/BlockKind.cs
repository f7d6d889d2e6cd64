/// <summary>
/// Two values marking a start and an end: zero and one.
/// </summary>
internal enum BlockKind
{
	Start,
	End
}

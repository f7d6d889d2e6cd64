/// <summary>
/// Three placeholder kinds numbered 0 to 2; default gives Kind0.
/// </summary>
internal enum CursorKind
{
	Kind0=0x0,
	Kind1=0x1,
	Kind2=0x2
}

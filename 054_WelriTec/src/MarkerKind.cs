/// <summary>
/// A single member with the explicit value 32772; the default zero matches no member.
/// </summary>
internal enum MarkerKind
{
	Value0 = 32772
}

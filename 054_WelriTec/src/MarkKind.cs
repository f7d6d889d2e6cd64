/// <summary>
/// Two members, zero and 254, with no values between them.
/// </summary>
internal enum MarkKind
{
	Value0,
	Value1 = 254
}

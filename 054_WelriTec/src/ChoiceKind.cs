internal enum ChoiceKind
{
	/// <summary>
	/// Default aliases Second (2); no member is 0, so default(ChoiceKind) is unnamed.
	/// </summary>
	First = 1,
	Second = 2,
	Third = 3,
	Default = 0x2
}

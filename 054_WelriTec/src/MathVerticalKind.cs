/// <summary>
/// Two vertical values; Default aliases Value0, so the zero value is Default.
/// </summary>
internal enum MathVerticalKind : int
{
	Value0 = 0,
	Value1 = 1,
	Default = 0 
}

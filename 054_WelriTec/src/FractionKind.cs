/// <summary>
/// Fraction values 0 to 2; Last aliases Value2, the highest named value.
/// </summary>
internal enum FractionKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Last = 2 
}

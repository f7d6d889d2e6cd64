/// <summary>
/// Value0 is 0 and each following member steps up by 100, up to Value9 = 900.
/// </summary>
internal enum ShowState
{
	Value0,
	Value1 = 100,
	Value2 = 200,
	Value3 = 300,
	Value4 = 400,
	Value5 = 500,
	Value6 = 600,
	Value7 = 700,
	Value8 = 800,
	Value9 = 900
}

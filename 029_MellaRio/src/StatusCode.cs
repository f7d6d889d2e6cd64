/// <summary>
/// Members take the implicit values 0 to 21, so their order is their numeric value.
/// </summary>
internal enum StatusCode
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7,
	Value8,
	Value9,
	Value10,
	Value11,
	Value12,
	Value13,
	Value14,
	Value15,
	Value16,
	Value17,
	Value18,
	Value19,
	Value20,
	Value21
}

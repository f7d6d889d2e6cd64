/// <summary>
/// Thirty-four values in the 0xF000 range, mostly consecutive but skipping codes such as 0xF00C and
/// 0xF00E, then a higher block from 0xF118, where Value31 (0xF11E) comes before the lower Value32
/// (0xF11D), so declaration order is not numeric order.
/// </summary>
internal enum SystemCommand
{
	Value0 = 0xF000,
	Value1 = 0xF001,
	Value2 = 0xF002,
	Value3 = 0xF003,
	Value4 = 0xF004,
	Value5 = 0xF005,
	Value6 = 0xF006,
	Value7 = 0xF007,
	Value8 = 0xF008,
	Value9 = 0xF009,
	Value10 = 0xF00A,
	Value11 = 0xF00B,
	Value12 = 0xF00D,
	Value13 = 0xF00F,
	Value14 = 0xF010,
	Value15 = 0xF011,
	Value16 = 0xF012,
	Value17 = 0xF013,
	Value18 = 0xF014,
	Value19 = 0xF015,
	Value20 = 0xF017,
	Value21 = 0xF018,
	Value22 = 0xF01A,
	Value23 = 0xF01B,
	Value24 = 0xF01C,
	Value25 = 0xF01D,
	Value26 = 0xF01E,
	Value27 = 0xF01F,
	Value28 = 0xF02A,
	Value29 = 0xF118,
	Value30 = 0xF11A,
	Value31 = 0xF11E,
	Value32 = 0xF11D,
	Value33 = 0xF122
}

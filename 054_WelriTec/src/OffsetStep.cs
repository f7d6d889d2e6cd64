/// <summary>
/// Offsets from 0 down to -20 in steps of -4, plus an extra -19.
/// </summary>
internal enum OffsetStep : int
{
	Value0 = 0,
	ValueMinus4 = -4,
	ValueMinus8 = -8,
	ValueMinus12 = -12,
	ValueMinus16 = -16,
	ValueMinus20 = -20,
	ValueMinus19 = -19, 
}

/// <summary>
/// Four placeholder phases numbered 0 to 3; default gives Phase0.
/// </summary>
internal enum Phase
{
	Phase0 = 0x0,
	Phase1 = 0x1,
	Phase2 = 0x2,
	Phase3 = 0x3,
}

using MellaRio.Core.Spreadsheet;

internal class Rc4State
{
	public uint[] SBox = new uint[256uL];

	public uint I;

	public uint J;
}

/// <summary>
/// Read, Write, Execute and Shared each use a distinct bit, so a mask test can tell them apart.
/// </summary>
internal struct FlagSet
{
	public const int Read = 2;

	public const int Write = 1;

	public const int Execute = 4;

	public const int Shared = 8;

	public short Major;

	public short Minor;

	public uint Mask;
}

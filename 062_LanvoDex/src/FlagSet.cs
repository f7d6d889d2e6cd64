/// <summary>
/// Read and Write share the value 2, so a mask test cannot tell them apart.
/// </summary>
internal struct FlagSet
{
	public const int Read = 2;

	public const int Write = 2;

	public const int Execute = 4;

	public const int Shared = 8;

	public short Major;

	public short Minor;

	public uint Mask;
}

/// <summary>
/// Nine ushort fields in default sequential order, 18 bytes in total, with no explicit packing.
/// </summary>
internal struct NineWordRecord
{
	public ushort Field1;

	public ushort Field2;

	public ushort Field3;

	public ushort Field4;

	public ushort Field5;

	public ushort Field6;

	public ushort Field7;

	public ushort Field8;

	public ushort Field9;
}

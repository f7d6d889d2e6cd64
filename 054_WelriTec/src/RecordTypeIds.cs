/// <summary>
/// Holds 19 integer constants, TypeId01 to TypeId19, each equal to its own number; as const fields
/// their values are compiled into every caller, and the private constructor prevents any instance.
/// </summary>
internal class RecordTypeIds
{
	public const int TypeId01 = 1;

	public const int TypeId02 = 2;

	public const int TypeId03 = 3;

	public const int TypeId04 = 4;

	public const int TypeId05 = 5;

	public const int TypeId06 = 6;

	public const int TypeId07 = 7;

	public const int TypeId08 = 8;

	public const int TypeId09 = 9;

	public const int TypeId10 = 10;

	public const int TypeId11 = 11;

	public const int TypeId12 = 12;

	public const int TypeId13 = 13;

	public const int TypeId14 = 14;

	public const int TypeId15 = 15;

	public const int TypeId16 = 16;

	public const int TypeId17 = 17;

	public const int TypeId18 = 18;

	public const int TypeId19 = 19;

	private RecordTypeIds()
	{
	}
}

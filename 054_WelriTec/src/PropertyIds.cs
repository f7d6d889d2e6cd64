/// <summary>
/// Integer property codes numbered 1 through 19, held as constants in a class with no state.
/// </summary>
internal class PropertyIds
{
	public const int PropertyCode01 = 1;
	public const int PropertyCode02 = 2;
	public const int PropertyCode03 = 3;
	public const int PropertyCode04 = 4;
	public const int PropertyCode05 = 5;
	public const int PropertyCode06 = 6;
	public const int PropertyCode07 = 7;
	public const int PropertyCode08 = 8;
	public const int PropertyCode09 = 9;
	public const int PropertyCode10 = 10;
	public const int PropertyCode11 = 11;
	public const int PropertyCode12 = 12;
	public const int PropertyCode13 = 13;
	public const int PropertyCode14 = 14;
	public const int PropertyCode15 = 15;
	public const int PropertyCode16 = 16;
	public const int PropertyCode17 = 17;
	public const int PropertyCode18 = 18;
	public const int PropertyCode19 = 19;

	/// <summary>
	/// The private constructor keeps the class from being instantiated, so the constants are
	/// reached only through the type name.
	/// </summary>
	private PropertyIds()
	{
	}
}

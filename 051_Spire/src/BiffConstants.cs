/// <summary>
/// Holds shared byte, character and integer constants for other code to reference by name; being
/// abstract with only constants, it is not meant to be instantiated.
/// </summary>
internal abstract class BiffConstants
{
	public const byte TypeMarkerThree = 3;
	public const byte TypeMarker131 = 131;
	public const byte TypeMarker139 = 139;
	public const byte TypeMarker99 = 99;
	public const byte TypeMarkerFive = 5;
	public const byte TypeMarker245 = 245;
	public const char CodeC = 'C';
	public const char CodeL = 'L';
	public const char CodeN = 'N';
	public const char CodeD = 'D';
	public const char CodeM = 'M';
	public const char CodeF = 'F';
	public const int DefaultCount = 10;
}

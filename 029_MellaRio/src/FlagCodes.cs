/// <summary>
/// Groups named byte constants: the consecutive values 0 through 7, the value 32, and a descending
/// run from 255 down to 252.
/// </summary>
internal abstract class FlagCodes
{
	public const byte Code0 = 0;

	public const byte Code1 = 1;

	public const byte Code2 = 2;

	public const byte Code3 = 3;

	public const byte Code4 = 4;

	public const byte Code5 = 5;

	public const byte Code6 = 6;

	public const byte Code7 = 7;

	public const byte Code32 = 32;

	public const byte Code255 = byte.MaxValue;

	public const byte Code254 = 254;

	public const byte Code253 = 253;

	public const byte Code252 = 252;
}

/// <summary>
/// An abstract holder of named byte constants: 0 through 7, 32, and 252 through 255. Being
/// abstract, it cannot be instantiated and only serves its constants.
/// </summary>
internal abstract class PaletteIndexes
{
	public const byte ByteValue0 = 0;

	public const byte ByteValue1 = 1;

	public const byte ByteValue2 = 2;

	public const byte ByteValue3 = 3;

	public const byte ByteValue4 = 4;

	public const byte ByteValue5 = 5;

	public const byte ByteValue6 = 6;

	public const byte ByteValue7 = 7;

	public const byte ByteValue32 = 32;

	public const byte ByteValue255 = 255;

	public const byte ByteValue254 = 254;

	public const byte ByteValue253 = 253;

	public const byte ByteValue252 = 252;
}

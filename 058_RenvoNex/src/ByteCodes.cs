/// <summary>
/// Four byte constants, each equal to the number its name ends in.
/// </summary>
internal class ByteCodes
{
	internal const byte Code3 = 3;

	internal const byte Code2 = 2;

	internal const byte Code1 = 1;

	internal const byte Code0 = 0;
}

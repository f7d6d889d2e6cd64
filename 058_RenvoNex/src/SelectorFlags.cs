/// <summary>
/// Four byte constants, Flag0 to Flag3, holding the values 0 to 3.
/// </summary>
internal class SelectorFlags
{
	internal const byte Flag3 = 3;

	internal const byte Flag2 = 2;

	internal const byte Flag1 = 1;

	internal const byte Flag0 = 0;
}

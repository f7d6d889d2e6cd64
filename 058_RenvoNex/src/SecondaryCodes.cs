/// <summary>
/// Six byte constants, one for each value 0 through 5, named by value.
/// </summary>
internal class SecondaryCodes
{
	internal const byte CodeOne = 1;
	internal const byte CodeFour = 4;
	internal const byte CodeThree = 3;
	internal const byte CodeZero = 0;
	internal const byte CodeTwo = 2;
	internal const byte CodeFive = 5;
}

/// <summary>
/// Holds a BorderFormat created in the constructor and eleven string settings that start as null.
/// </summary>
internal class ExportOptions
{
	internal BorderFormat Config;
	internal string ValueOne;
	internal string ValueTwo;
	internal string ValueThree;
	internal string ValueFour;
	internal string ValueFive;
	internal string ValueSix;
	internal string ValueSeven;
	internal string ValueEight;
	internal string ValueNine;
	internal string ValueTen;
	internal string ValueEleven;
	internal ExportOptions()
	{
		Config = new BorderFormat();
	}
}

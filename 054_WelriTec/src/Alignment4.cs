/// <summary>
/// Six consecutive values from 0 to 5; zero is the default value.
/// </summary>
internal enum Alignment4
{
	Align0 = 0,
	Align1 = 1,
	Align2 = 2,
	Align3 = 3,
	Align4 = 4,
	Align5 = 5
}

/// <summary>
/// Steps of 100 from 0 to 900; intermediate values have no names.
/// </summary>
internal enum Percentage2
{
	Percent0 = 0,
	Percent100 = 100,
	Percent200 = 200,
	Percent300 = 300,
	Percent400 = 400,
	Percent500 = 500,
	Percent600 = 600,
	Percent700 = 700,
	Percent800 = 800,
	Percent900 = 900,
}

/// <summary>
/// Holds four integer values with no checks or logic of its own.
/// </summary>
internal class Metrics
{
	internal int FirstValue
	{
		get;
		set;
	}

	internal int SecondValue
	{
		get;
		set;
	}

	internal int ThirdValue
	{
		get;
		set;
	}

	internal int FourthValue
	{
		get;
		set;
	}
}

/// <summary>
/// Holds a gradient shade type and four integer values, each read and written through its own
/// get/set pair that stores any value as given, with no checks.
/// </summary>
internal class GradientShadeSettings
{
	/// <summary>
	/// Holds the enum's default value until SetShadeType is called.
	/// </summary>
	private WelriTec.Documents.GradientShadeType shadeType;

	/// <summary>
	/// Like the other three values, this stays zero until its setter runs.
	/// </summary>
	private int firstValue;

	private int secondValue;

	private int thirdValue;

	private int fourthValue;

	internal WelriTec.Documents.GradientShadeType GetShadeType()
	{
		return shadeType;
	}

	internal void SetShadeType(WelriTec.Documents.GradientShadeType value)
	{
		shadeType = value;
	}

	internal int GetFirstValue()
	{
		return firstValue;
	}

	internal void SetFirstValue(int value)
	{
		firstValue = value;
	}

	internal int GetSecondValue()
	{
		return secondValue;
	}

	internal void SetSecondValue(int value)
	{
		secondValue = value;
	}

	internal int GetThirdValue()
	{
		return thirdValue;
	}

	internal void SetThirdValue(int value)
	{
		thirdValue = value;
	}

	internal int GetFourthValue()
	{
		return fourthValue;
	}

	internal void SetFourthValue(int value)
	{
		fourthValue = value;
	}
}

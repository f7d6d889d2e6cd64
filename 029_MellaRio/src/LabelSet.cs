/// <summary>
/// Holds three string labels, each read and written through a getter and setter method of the same
/// name, plus an integer field. No values are checked, so labels that are never set stay null.
/// </summary>
internal class LabelSet
{
	private string primary;

	private string secondary;

	private string tertiary;

	[System.Runtime.CompilerServices.SpecialName]
	public string Primary()
	{
		return primary;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Primary(string value)
	{
		primary = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Secondary()
	{
		return secondary;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Secondary(string value)
	{
		secondary = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Tertiary()
	{
		return tertiary;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Tertiary(string value)
	{
		tertiary = value;
	}

	/// <summary>
	/// Equals int.MinValue + 1.
	/// </summary>
	internal int SentinelValue = -2147483647;
}

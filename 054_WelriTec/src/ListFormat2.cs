/// <summary>
/// Stores a list's pattern type and its custom pattern part as two independent settable values,
/// with no validation or link between them.
/// </summary>
internal class ListFormat2
{
	private CustomPatternPart customPart;
	private WelriTec.Documents.ListPatternType pattern;
	internal CustomPatternPart CustomPart
	{
		get
		{
			return customPart;
		}
		set
		{
			customPart = value;
		}
	}
	internal WelriTec.Documents.ListPatternType Pattern
	{
		get
		{
			return pattern;
		}
		set
		{
			pattern = value;
		}
	}
}

/// <summary>
/// Holds four string labels as plain fields with no behavior.
/// </summary>
internal class LabelSet3
{
	internal string FirstLabel;

	internal string SecondLabel;

	internal string ThirdLabel;

	internal string FourthLabel;
}

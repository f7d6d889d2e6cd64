namespace WelriTec.Documents
{
	/// <summary>
	/// Alignment of phonetic guide (ruby) text over its base text (w:rubyAlign), in the order the format lists them.
	/// </summary>
	public enum RubyAlign
	{
		Center = 0,
		DistributeLetter = 1,
		DistributeSpace = 2,
		Left = 3,
		Right = 4,
		RightVertical = 5
	}
}

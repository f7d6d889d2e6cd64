/// <summary>
/// Carries a parent CountSourceBase and a separator character, which is '#' unless set otherwise.
/// </summary>
internal class ParseSettings
{
	private CountSourceBase parent;

	private char separator = '#';

	internal CountSourceBase Parent
	{
		get
		{
			return this.parent;
		}
		set
		{
			this.parent = value;
		}
	}

	internal char Separator
	{
		get
		{
			return this.separator;
		}
		set
		{
			this.separator = value;
		}
	}
}

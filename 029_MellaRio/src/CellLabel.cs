/// <summary>
/// Stores an index, text, hidden flag, tag and owner; Text reads and writes TextValue directly.
/// </summary>
internal class CellLabel
{
	internal int Index;

	internal string TextValue;

	internal bool IsHidden;

	internal string Tag;

	internal LegendPosition Owner;

	public string Text
	{
		get
		{
			return TextValue;
		}
		set
		{
			TextValue = value;
		}
	}
}

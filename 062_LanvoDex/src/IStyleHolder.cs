/// <summary>
/// Gets and sets a StyleValue and compares its style with another holder's.
/// </summary>
internal interface IStyleHolder
{
	bool SameStyle(IStyleHolder other);

	StyleValue Style();

	void Style(StyleValue style);
}

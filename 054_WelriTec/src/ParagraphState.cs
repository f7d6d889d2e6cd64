/// <summary>
/// Mutable paragraph flags with an index, marker and title; Reset clears every flag, nulls the
/// title, zeros the marker and sets index to NoIndex, while CreateDefault marks a reset instance
/// default with index 0.
/// </summary>
internal class ParagraphState
{
	internal const int NoIndex = -1;

	internal bool isDefault;

	internal bool isVisible;

	internal bool isLocked;

	internal bool isDirty;

	internal int index;

	internal char marker;

	internal string title;

	internal ParagraphState()
	{
		Reset();
	}

	internal void Reset()
	{
		isDefault = false;
		isVisible = false;
		isLocked = false;
		isDirty = false;
		index = -1;
		marker = '\0';
		title = null;
	}

	internal static ParagraphState CreateDefault()
	{
		ParagraphState state = new ParagraphState();
		state.isDefault = true;
		state.index = 0;
		return state;
	}
}

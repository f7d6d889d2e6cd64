internal partial class SessionState
{
	internal ImageLayer store;

	internal ColorValue2 options;

	public SessionState()
	{
		// The constructor sets options to ColorValue2(false) and leaves store null.
		options = new ColorValue2(false);
	}
}

namespace WelriTec
{
	/// <summary>
	/// The browser level a document saved as a web page is optimized for (the web settings' target); None when
	/// no target is set.
	/// </summary>
	public enum WebTarget
	{
		None = 0,
		Html4PlusCss1 = 1,
		Html4PlusCss2 = 2,
		XhtmlPlusCss1 = 3,
		XhtmlPlusCss2 = 4
	}
}

namespace WelriTec
{
	/// <summary>
	/// How a document opens in the editor.
	/// </summary>
	public enum DocumentViewType
	{
		None = 0,
		PrintLayout = 1,
		/// <summary>
		/// The same view as PrintLayout: RTF's \viewkind1 is the "Page Layout view".
		/// </summary>
		PageLayout = 1,
		OutlineLayout = 2,
		NormalLayout = 4,
		WebLayout = 5
	}
}

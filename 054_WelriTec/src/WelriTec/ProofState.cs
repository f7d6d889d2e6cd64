namespace WelriTec
{
	/// <summary>
	/// State of the spelling or grammar check of a document.
	/// </summary>
	public enum ProofState
	{
		None = 0,
		Clean = 1,
		Dirty = 2,
		AfterClean = 3
	}
}

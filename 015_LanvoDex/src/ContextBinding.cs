/// <summary>
/// Returns its own PdfDictionary, created on construction, through the explicit IFlagged.Flag.
/// </summary>
internal sealed class ContextBinding : IFlagged
{
	IToggle IFlagged.Flag
	{
		get
		{
			return this.m_dictionary;
		}
	}

	private PdfDictionary m_dictionary = new PdfDictionary();

	public ContextBinding()
	{
	}
}

namespace WelriTec.Interface
{
	/// <summary>
	/// A Word document as the document parts see it.
	/// </summary>
	public interface IDocument
	{
		WelriTec.Collections.SectionCollection Sections { get; }

		Section LastSection { get; }
	}
}

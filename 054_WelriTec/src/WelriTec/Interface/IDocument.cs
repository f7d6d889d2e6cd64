namespace WelriTec.Interface
{
	/// <summary>
	/// A Word document as the document parts see it.
	/// </summary>
	public interface IDocument
	{
		WelriTec.Collections.SectionCollection Sections { get; }

		Section LastSection { get; }

		/// <summary>
		/// The page background (colour or picture) every page is drawn on (PageLayoutCalculator/PageLayout2 constructors).
		/// </summary>
		Background Background { get; }
	}
}

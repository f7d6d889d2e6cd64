namespace WelriTec.Interface
{
	/// <summary>
	/// A section of a document.
	/// </summary>
	public interface ISection : ICompositeObject
	{
		Body Body { get; }

		/// <summary>
		/// The page size, orientation and margins of the section.
		/// </summary>
		PageSetup PageSetup { get; }

		/// <summary>
		/// The text columns of the section.
		/// </summary>
		WelriTec.Collections.ColumnCollection Columns { get; }

		/// <summary>
		/// How the section starts.
		/// </summary>
		WelriTec.Documents.SectionBreakType BreakCode { get; set; }

		/// <summary>
		/// The headers and footers of the section.
		/// </summary>
		HeadersFooters HeadersFooters { get; }
	}
}

using WelriTec.Documents;

namespace WelriTec.Interface
{
	/// <summary>
	/// Base contract for items placed inside a paragraph. OwnerParagraph gives that paragraph, and
	/// ApplyStyle takes a style by its name.
	/// </summary>
	public interface IParagraphBase : IDocumentObject
	{
		/// <summary>
		/// Gets the owner paragraph.
		/// </summary>
		/// <returns><see cref="WelriTec.Documents.Paragraph"/></returns>
        Paragraph OwnerParagraph { get; }

		/// <summary>
		/// Applies the style type for this paragraph.
		/// </summary>
		void ApplyStyle(string styleName);


		/// <summary>
		/// Name of the style  applied on the paragraph scope.specified the <see cref="WelriTec.Documents.BuiltinStyle"/> or user styles.
		/// </summary>
        string StyleName { get; }
	}
}

using WelriTec.Formatting;

namespace WelriTec.Interface
{
	/// <summary>
	/// Represents  the range of text.
	/// </summary>
	public interface ITextRange : IParagraphBase, IDocumentObject
	{
		/// <summary>
		/// Gets the character formatting options.
		/// </summary>
        CharacterFormat CharacterFormat { get;}

		/// <summary>
		/// Applies character formatting to the text range.
		/// </summary>
		/// <param name="charFormat">Character formatting options.</param>
		void ApplyCharacterFormat(CharacterFormat charFormat);
	}
}

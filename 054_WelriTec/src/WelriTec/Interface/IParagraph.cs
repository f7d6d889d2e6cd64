using WelriTec.Collections;
using WelriTec.Formatting;

namespace WelriTec.Interface
{
	/// <summary>
	/// A paragraph: its items, its format and the format of its paragraph mark.
	/// </summary>
	public interface IParagraph : ICompositeObject
	{
		ParagraphItemCollection Items { get; }

		ParagraphFormat Format { get; }

		CharacterFormat BreakCharacterFormat { get; }

		string Text { get; set; }

		string StyleName { get; }

		ListFormat ListFormat { get; }

		void ApplyStyle(string styleName);

		ITextRange AppendText(string text);
	}
}

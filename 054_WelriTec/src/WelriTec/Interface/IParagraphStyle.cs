using WelriTec.Formatting;
using WelriTec.Collections;

namespace WelriTec.Interface
{
	/// <summary>
	/// Defines a built-in or user-defined paragraph style.
	/// </summary>
    public interface IParagraphStyle : IStyle
	{

		/// <summary>
		/// Represents paragraph formatting options.
		/// </summary>
		ParagraphFormat ParagraphFormat{ get;}


		/// <summary>
		/// Represents character formatting options.
		/// </summary>
		CharacterFormat CharacterFormat{get;}
	}
}

using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec.Interface
{
	/// <summary>
	/// Text box that is both a paragraph item and a container, with its content held in Body.
	/// </summary>
	public interface ITextBox : IParagraphBase, IDocumentObject, ICompositeObject
	{
		/// <summary>
		/// Gets the body object of the textbox.
		/// </summary>
		Body Body{get;}

		/// <summary>
		/// Gets the format object of the textbox.
		/// </summary>
		TextBoxFormat Format{get;}
	} 
}

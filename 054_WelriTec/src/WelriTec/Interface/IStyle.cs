using WelriTec.Documents;
using WelriTec.Collections;

namespace WelriTec.Interface
{
	/// <summary>
	/// A style is a named collection of all the formatting directives that alter the appearance of
	///  a paragraph,table or list.
	/// </summary>
	public interface IStyle
	{
		/// <summary>
		/// Gets or sets locale independent style name. 
		/// </summary>
		string Name { get; set; }


		/// <summary>
		/// Unique identifier of the style.
		/// </summary>
		string StyleId{get;}


		/// <summary>
		/// Gets the type of the style.<see cref="WelriTec.Documents.StyleType"/>
		/// </summary>
		StyleType StyleType{get;}

		/// <summary>
		///Returns a new style object that is a copy of the current instance.
		/// </summary>
		/// <returns>new style object.</returns>
		IStyle Clone();
	}

}

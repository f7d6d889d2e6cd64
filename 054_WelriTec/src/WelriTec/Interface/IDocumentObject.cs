using WelriTec.Documents;

namespace WelriTec.Interface
{
	/// <summary>
	/// Contract shared by every node of the document tree. Owner is the parent that holds this
	/// object among its child objects. NextSibling and PreviousSibling stay within that parent and
	/// skip siblings inside widget children. The widget-sibling methods return null when there is
	/// none.
	/// </summary>
	public interface IDocumentObject
	{
		/// <summary>
		/// Get owner document.
		/// </summary>
		Document Document{get;}


		/// <summary>
		/// Gets parent object.Parent object can contain a collection of child objects.
		/// </summary>
		DocumentObject Owner{get;}

		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		DocumentObjectType DocumentObjectType{get;}

		/// <summary>
		/// Gets the next sibling object,not contains the widget's child's siblings.
		/// </summary>
		IDocumentObject NextSibling{get;}

		/// <summary>
		/// Gets the previous sibling object.not contains the widget's child's siblings.
		/// </summary>
		IDocumentObject PreviousSibling{get;}

		/// <summary>
		/// Gets a value indicating whether the current object is composite object.
		/// </summary>
		bool IsComposite{get;}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>new instance</returns>
		DocumentObject Clone();

		/// <summary>
		/// Gets the widget's next sibling.
		/// </summary>
		/// <returns>null or a <see cref="WelriTec.Interface.IDocumentObject"/>.</returns>
		IDocumentObject GetNextWidgetSibling();

		/// <summary>
		/// Gets the widget's previous sibling.
		/// </summary>
		/// <returns>null or a <see cref="WelriTec.Interface.IDocumentObject"/>.</returns>
		IDocumentObject GetPreviousWidgetSibling();

	} 
}

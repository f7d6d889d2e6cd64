using WelriTec.Collections;

namespace WelriTec.Interface
{
	/// <summary>
	/// Represents the composite objects,such as Body, Paragraph, Table, and so on.
	/// </summary>
	public interface ICompositeObject : IDocumentObject
	{

		/// <summary>
		/// Gets the items contained in the container.
		/// </summary>
		DocumentObjectCollection ChildObjects{get;}
	}
}

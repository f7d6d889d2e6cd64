// Written from its callers (the WordML writer WordMlWriter: the last section writes the
// document's section properties, and TextUtilities' walk up from a paragraph's last owners).
namespace WelriTec
{
	public abstract partial class DocumentObject
	{
		/// <summary>
		/// True when the node is the last of its owner's child list (it has no next sibling).
		/// </summary>
		internal bool IsLastChild
		{
			get { return NextSibling == null; }
		}
	}
}

using System.Collections.Generic;

namespace WelriTec.Interface
{
    /// <summary>
    /// Read-only indexed collection of documents that adds an indexer to ICollectionBase.
    /// </summary>
    public interface IDocumentCollection : System.Collections.IEnumerable, ICollectionBase
	{

		/// <summary>
		/// Gets the <see cref="WelriTec.Document"/> with the specified index.
		/// </summary>
		IDocument this[int index]{ get;}

	}
}

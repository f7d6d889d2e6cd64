using System.Collections.Generic;

namespace WelriTec.Interface
{
    /// <summary>
    /// Read-only indexed view of document objects that adds an indexer to ICollectionBase.
    /// </summary>
    public interface IDocumentObjectCollection : System.Collections.IEnumerable, ICollectionBase
	{
		/// <summary>
		/// Gets the <see cref="DocumentObject"/> with the specified index.
		/// </summary>
        DocumentObject this[int index] { get;}

	}
}

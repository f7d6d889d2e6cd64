using System.Collections.Generic;

namespace WelriTec.Interface
{
    /// <summary>
    /// A collection of serializable items that can be filled from an XML content reader.
    /// </summary>
    public interface IXDLSSerializableCollection : System.Collections.IEnumerable
    {
        IDocumentSerializable AddNewItem(IXDLSContentReader reader);
        IDocumentSerializable CreateNewItem(IXDLSContentReader reader);
        /// <summary>
        /// AddItem takes an item that is already built, while the two methods above build one from
        /// the reader.
        /// </summary>
        void AddItem(IDocumentSerializable item);
        string TagItemName { get; }
        int Count { get; }
    }
}

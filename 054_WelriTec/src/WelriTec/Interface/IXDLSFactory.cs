/*
 * Declares a factory that builds a serializable item from an XML content reader.
 */
using WelriTec.Interface;

namespace WelriTec.Interface
{
    public interface IXDLSFactory
    {
        IDocumentSerializable Create(IXDLSContentReader reader);
    }
}

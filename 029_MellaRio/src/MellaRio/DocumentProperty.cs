// Class held by no folder: the public document property the collections hand out (over XlsDocumentProperty;
// the custom property collections construct it with a name and a value).
using Spire.CompoundFile.XLS;

namespace MellaRio
{
    public class DocumentProperty : XlsDocumentProperty
    {
        public DocumentProperty(string name, object value)
            : base(name, value)
        {
        }

        internal DocumentProperty(BuiltInPropertyType id)
            : base(id)
        {
        }
    }
}

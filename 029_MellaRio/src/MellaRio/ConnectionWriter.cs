/*
 * Copies the markup of each child element under an XML document's root onto an evaluation context,
 * together with the root's namespace. It is built from a registry, whose Owner supplies the
 * context, or from a context directly. LoadDocument then stores the document and reads it at once.
 */
namespace MellaRio {
    using System.Xml;

    internal class ConnectionWriter {
		private LookupRegistry registry;

		private EvaluationContext context;
		private string partName;
		private XmlDocument document;

		internal ConnectionWriter(LookupRegistry A_0, string A_1)
        {
            this.registry = A_0;
            this.context = A_0.Owner;
            this.partName = A_1;
        }

		internal ConnectionWriter(EvaluationContext A_0, string A_1)
        {
            this.context = A_0;
            this.partName = A_1;
        }

        internal void LoadDocument(XmlDocument A_0) {
            this.document = A_0;
            ReadElements();
        }

        private void ReadElements() {
            XmlElement documentElement = document.DocumentElement;
            // Without a root element the context's ahgl is left as it was.
            if (documentElement != null) {
                ElementCollection elements = new ElementCollection();
                elements.upk = documentElement.NamespaceURI;
                foreach (object childNode in documentElement.ChildNodes) {
                    // Only element children are kept, so text, comments and whitespace are
                    // skipped.
                    if (childNode is XmlElement) {
                        XmlElement element = (XmlElement)childNode;
                        string outerXml = element.OuterXml;
                        elements.upj.Add(outerXml);
                    }
                }

                this.context.ahgl = elements;
            }
        }
    }
}

/*
 * Writes a standalone XML document with root klyt wrapping slds, which holds one element per
 * defined name in the context's ahhx collection. Each element is named by the item's GetTitle and
 * carries ColorName as its name attribute. Its body is raw markup that ValueConverter4.adrw makes
 * from GetTag.
 */
namespace MellaRio {
    using System.Xml;

    internal class LayoutWriter {
		private EvaluationContext context;
		private WorkbookContext4 workbook;

        internal LayoutWriter(WorkbookContext4 A_0) {
			context = A_0.awuu;
            workbook = A_0;
        }

        internal void WriteWorkbook(XmlTextWriter A_0) {
            A_0.WriteStartDocument(standalone: true);
            A_0.WriteStartElement("klyt");
            A_0.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            A_0.WriteAttributeString("xsi", "noNamespaceSchemaLocation", null, "Layout.xsd");
            A_0.WriteStartElement("slds");

            NamedItemCollection2 items = context.ahhx();
            for (int i = 0; i < items.Count; i++) {
                DefinedName2 item = items.anan(i);
                WriteItem(A_0, item);
            }

            A_0.WriteEndElement();
            // These two calls close slds and then klyt, matching the two start calls.
            A_0.WriteEndElement();
            A_0.WriteEndDocument();
            A_0.Flush();
        }

        private void WriteItem(XmlTextWriter A_0, DefinedName2 A_1) {
            string text = A_1.GetTitle();
            string tag = A_1.GetTag();
            A_0.WriteStartElement(text);
            A_0.WriteAttributeString("name", null, A_1.ColorName);
            // WriteRaw does not escape its text, so the converted tag must already be well-formed
            // XML.
            A_0.WriteRaw(ValueConverter4.adrw(tag));
            A_0.WriteEndElement();
        }
    }
}

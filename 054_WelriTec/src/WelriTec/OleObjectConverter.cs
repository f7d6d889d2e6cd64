/*
 * Reads one settings XML element into the document's compatibility settings. Two recognised child
 * elements each set a compatibility flag or option from ReadToggleValue, and any other child
 * element is copied by CopyNodeToStream into document.DocxPropsCompat2010. The loop ends on the
 * first node whose local name matches the end name.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using WelriTec.Documents;

namespace WelriTec
{
    internal partial class OleObjectConverter
    {
        //Methods
        private void ReadCompatibilitySettings2(XmlReader reader)
        {
            if (reader == null)
                throw new Exception(BookmarkStart.b(64429));

            // Skips leading non-element nodes, such as whitespace or a declaration, so the name
            // check sees the first element.
            while (reader.NodeType != XmlNodeType.Element)
                reader.Read();

            if (reader.LocalName != BookmarkStart.b(64397))
                throw new XmlException(BookmarkStart.b(64413));

            // An empty element has no children, so the reader is left on it.
            if (reader.IsEmptyElement)
                return;

            bool isCompat = false;
            reader.Read();
            while (reader.LocalName != BookmarkStart.b(64365))
            {
                // Reset on each pass so only a copied child skips the Read below.
                isCompat = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string name = reader.LocalName;
                    if (name == BookmarkStart.b(64379))
                    {
                        document.Settings.GetCompatibility().SetCompatibilityFlag(ReadToggleValue(reader));
                    }
                    else if (name == BookmarkStart.b(64389))
                    {
                        document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontUseIndentAsNumberingTabStop, ReadToggleValue(reader));
                    }
                    else
                    {
                        document.DocxPropsCompat2010.Add(CopyNodeToStream(reader));
                        // Setting isCompat skips the Read below for this child, leaving the reader
                        // where CopyNodeToStream left it.
                        isCompat = true;
                    }
                    if (!isCompat)
                        reader.Read();
                }
                else
                    reader.Read();
            }
        }
    }
}

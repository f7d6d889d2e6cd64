// Stand-in for the XmlRender library's XmlBrowser control: shows an XML document as indented text.
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace XmlRender
{
    public class XmlBrowser : TextBox
    {
        XmlDocument document;
        public XmlBrowser() { Multiline = true; ReadOnly = true; ScrollBars = ScrollBars.Both; WordWrap = false; }
        public XmlDocument XmlDocument
        {
            get { return document; }
            set
            {
                document = value;
                var sw = new StringWriter();
                using (var w = new XmlTextWriter(sw) { Formatting = Formatting.Indented }) value?.WriteTo(w);
                Text = sw.ToString();
            }
        }
    }
}

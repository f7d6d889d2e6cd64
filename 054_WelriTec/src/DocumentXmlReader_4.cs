/*
 * Both readers parse XML parts into the shared document object. ReadThemeFonts reads its stream
 * from the start, checks the root element name and passes one matching sibling element to
 * ReadLocaleTarget with the document's ThemeFontLanguage. ReadCompatSettings walks the children of
 * one container element: two recognised names set document options, and any other child goes
 * through hhk into DocxPropsCompat2010.
 */
using System;
using System.IO;
using System.Xml;

internal partial class DocumentXmlReader : System.IDisposable
{
    private void ReadThemeFonts(System.IO.Stream A_0)
    {
        int num = 13;
        // Rewinding lets the stream be parsed from its first byte even if earlier code already
        // read from it.
        A_0.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.pdc(A_0);
        if (xmlReader == null)
        {
            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("\u001a\t\u001b\u0012ဟ\b\u0015\u0018\u0014ဝ\u0012\f\u0017\u001e\f\rရ\u0018\u001bːพ\u0012\u001e\r\u0017ด\"\u0012ಠ,\u0014ൊถั\u001aႼ\u0016໥ܷ'\u0014๫๎ȭ0\u001c̦ဇ$\u001b㽧\u000e\u0014\u0017\u0012ဟ\t\u001f\u0012", num));
        }
        // Read past the XML declaration, whitespace and comments until the reader sits on the root
        // element.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (xmlReader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\u001a\t\u001b\u0012ဟ\n\u001f\r\u0018ရ\u0014\u0012\u001b\u001d", num)
            && xmlReader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\u001a\t\u001b\u0012ဟ\n\u001f\r\u0018ရ\u0014\u0012\u001b\u001d", num))
        {
            // The message includes the local name that was actually found.
            throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("\u001a\t\u001b\u0012ဟ\n\u001f\r\u0018ရ\u0014\u0012\u001b\u001d", num) + xmlReader.LocalName);
        }
        // An empty root has no children, so nothing is read.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }
        // ReadToNextSibling matches by local name and namespace URI, and ReadLocaleTarget runs
        // only when such a sibling is found.
        if (xmlReader.ReadToNextSibling(Spire.CompoundFile.Doc.ClipboardData.b("\u001a\t\u001b\u0012ဟ\n\u001f\r\u0018ရ\u0014\u0012\u001b\u001d", num), Spire.CompoundFile.Doc.ClipboardData.b("\u001a\t\u001b\u0012ဟ\n\u001f\r\u0018ရ\u0014\u0012\u001b\u001d", num)))
        {
            ReadLocaleTarget(xmlReader, document.ThemeFontLanguage);
        }
    }

    private void ReadCompatSettings(System.Xml.XmlReader A_0)
    {
        bool flag = false;
        int num2 = 16;
        if (A_0 == null)
        {
            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("\b\u0019\u0004\u0017ဘ\u001c\u0018\t\u001fဩ\u001f\u000e\u001e\f", num2));
        }
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        if (A_0.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\b\u0019\u0004\u0017ဘ\u001c\u0018\t\u001fဩ\u001f\u000e\u001e\f", num2))
        {
            throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("\b\u0019\u0004\u0017ဘ\u001c\u0018\t\u001fဩ\u001f\u000e\u001e\f", num2));
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        flag = false;
        // Move off the container's start tag onto its first child.
        A_0.Read();
        // The loop stops when the reader reaches a node whose local name equals the container's,
        // such as its end tag.
        while (A_0.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("\b\u0019\u0004\u0017ဘ\u001c\u0018\t\u001fဩ\u001f\u000e\u001e\f", num2))
        {
            flag = false;
            // Text, whitespace and other non-element nodes are skipped one read at a time.
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }
            string text = A_0.LocalName;
            if (text == Spire.CompoundFile.Doc.ClipboardData.b("\b\u0019\u0004\u0017ဘ\u001c\u0018\t\u001fဩ\u001f\u000e\u001e\f", num2))
            {
                document.DOP.rbh().rge().rmb(HasChildAttributes(A_0));
            }
            else if (text == Spire.CompoundFile.Doc.ClipboardData.b("\b\u0019\u0004\u0017ဘ\u001c\u0018\t\u001fဩ\u001f\u000e\u001e\f", num2))
            {
                document.Settings.lvd().lvg(WelriTec.Documents.CompatibilityOptions.DontUseIndentAsNumberingTabStop, HasChildAttributes(A_0));
            }
            else
            {
                document.DocxPropsCompat2010.Add(hhk(A_0));
                // Setting the flag skips the Read below, so the loop goes on from wherever hhk
                // left the reader.
                flag = true;
            }
            if (!flag)
            {
                A_0.Read();
            }
        }
    }
}

/*
 * Wraps an XmlTextReader over a stream and offers cursor-style helpers for forward-only parsing.
 * The constructor rewinds the stream, builds the reader and moves to the root element. Callers
 * then step with MoveToNamedElement or TryReadElement, skip subtrees with SkipCurrentElement, and
 * read attributes, text or outer XML at the current node. Every method shares and advances the one
 * reader, so the order of calls decides what each one sees.
 */
using System.IO;
using System.Xml;

internal class XmlReaderWrapper
{
    /// <summary>
    /// Single forward-only reader shared by every method; each call moves it, so positions carry
    /// over from one call to the next.
    /// </summary>
    private readonly XmlTextReader m_reader;

    public XmlReaderWrapper(Stream A_0)
    {
        // Rewinds first so that a stream already read from is parsed from its start, which needs a
        // seekable stream.
        A_0.Position = 0;
        m_reader = XmlReaderFactory.aods(A_0);
        Init();
    }

    private void Init()
    {
        m_reader.XmlResolver = null; // so that no external is referenced
        m_reader.MoveToContent(); // move to the outer most element if not already there
    }

    public bool TryReadElement(string A_0)
    {
        return MoveToNamedElement(A_0, ReaderOptions.None);
    }

    public bool MoveToNamedElement(string A_0, ReaderOptions A_1)
    {
        // Returns from an attribute to its element so that the empty-element check sees the
        // element itself.
        m_reader.MoveToElement();
        // An empty element named A_0 has no children and no end tag, so there is nothing to find.
        if (IsEmpty && GetLocalName() == A_0)
        {
            return false;
        }
        // A_0 names the enclosing element: any child start tag returns true, its end tag returns
        // false, and text or whitespace stop the search only when the matching flag is set. In
        // <row><c/></row> with A_0 "row", one call stops on c and the next reaches </row> and
        // returns false.
        while (m_reader.Read())
        {
            switch (m_reader.NodeType)
            {
                case XmlNodeType.Element:
                    return true;
                case XmlNodeType.Text:
                    if ((A_1 & ReaderOptions.StopOnText) != 0)
                    {
                        return true;
                    }
                    break;
                case XmlNodeType.Whitespace:
                    if ((A_1 & ReaderOptions.StopOnWhitespace) != 0)
                    {
                        return true;
                    }
                    break;
                case XmlNodeType.SignificantWhitespace:
                    if ((A_1 & ReaderOptions.StopOnSignificantWhitespace) != 0)
                    {
                        return true;
                    }
                    break;
                case XmlNodeType.EndElement:
                    // Any end tag with this local name ends the search, whatever its namespace or
                    // depth.
                    if (IsEndElementNamed(A_0))
                    {
                        return false;
                    }
                    break;
            }
        }
        return false;
    }

    public void SkipCurrentElement()
    {
        m_reader.MoveToElement();
        // Empty elements have no end tag, so there is nothing to skip.
        if (IsEmpty)
        {
            return;
        }
        string soFar = GetLocalName();
        while (!IsEndElementNamed(soFar))
        {
            m_reader.Read();
            if (m_reader.NodeType == XmlNodeType.Element)
            {
                // Child elements are skipped as whole subtrees, so their contents are not examined
                // node by node.
                m_reader.Skip();
            }
        }
    }

    public bool IsEndElementNamed(string A_0)
    {
        if (m_reader.NodeType == XmlNodeType.EndElement)
        {
            return GetLocalName() == A_0;
        }
        return false;
    }

    public string GetAttribute(string A_0, string A_1)
    {
        string result = A_1;
        // Scans from the reader's current position, so the caller should be on the element; the
        // first attribute whose local name matches wins, and its prefix is ignored.
        while (m_reader.MoveToNextAttribute())
        {
            if (GetLocalName() == A_0)
            {
                result = m_reader.Value;
                break;
            }
        }
        // Returns to the owning element so that later navigation starts from it.
        m_reader.MoveToElement();
        return result;
    }

    public int GetAttributeInt(string A_0, int A_1)
    {
        string str = GetAttribute(A_0, null);
        // The default applies only when the attribute is absent; a value that is present is passed
        // to NumberFormatter3 for parsing.
        if (str == null)
        {
            return A_1;
        }
        return NumberFormatter3.ardp(str);
    }

    public double GetAttributeDouble(string A_0, double A_1)
    {
        string str = GetAttribute(A_0, null);
        if (str == null)
        {
            return A_1;
        }
        return NumberFormatter3.ardq(str);
    }

    public bool MoveToElementNode()
    {
        return m_reader.MoveToElement();
    }

    public bool HasNamespaceAttribute()
    {
        // Returns true at the first attribute whose prefix is not "xmlns" and leaves the reader on
        // that attribute without moving back to the element.
        while (m_reader.MoveToNextAttribute())
        {
            if (m_reader.Prefix != "xmlns")
            {
                return true;
            }
        }
        return false;
    }

    public string ReadText()
    {
        return m_reader.ReadString();
    }

    public string ReadOuterXmlContent()
    {
        // ReadOuterXml leaves the reader on the node after the element, and Whitespace nodes are
        // then skipped so the next call starts on content; SignificantWhitespace nodes are not
        // skipped.
        string xml = m_reader.ReadOuterXml();
        while (m_reader.NodeType == XmlNodeType.Whitespace)
        {
            m_reader.Read();
        }
        return xml;
    }

    public string GetPrefix()
    {
        string str = m_reader.Prefix;
        return str;
    }

    public string GetLocalName()
    {
        string name = m_reader.LocalName;
        return name;
    }

    private bool IsEmpty
    {
        get
        {
            bool isEmpty = m_reader.IsEmptyElement;
            return isEmpty;
        }
    }

    public string GetValue()
    {
        string value = m_reader.Value;
        return value;
    }

    public string GetNamespaceUri()
    {
        string namespaceURI = m_reader.NamespaceURI;
        return namespaceURI;
    }
}

using System;
using System.Xml;
using System.IO;

/// <summary>
/// Forward-only helper around an XML text reader
/// </summary>
internal class XmlReaderWrapper 
{
    #region Fields

    private readonly XmlTextReader m_reader;

    #endregion

    #region Constructor

    public XmlReaderWrapper(Stream stream)
    {
        stream.Position = 0;

        m_reader = XmlHelper.CreateXmlReaderFromStream(stream);

        InitTokenReader();
    }

    #endregion

    #region Init

    /// <summary>
    /// Just inits reader for use
    /// </summary>
    private void InitTokenReader()
    {
        m_reader.XmlResolver = null;
        m_reader.MoveToContent();
    }

    #endregion

    #region Public functions

    public bool FindElement(string nodeName)
    {
        return FindElementWith(nodeName, XmlReadOptions.None);
    }

    /// <summary>
    /// Reads to the next element; stops at the end tag of the given node,
    /// or at text and whitespace nodes when the options ask for them
    /// </summary>
    /// <param name="nodeName"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    public bool FindElementWith(string nodeName, XmlReadOptions options)
    {
        m_reader.MoveToElement();

        if (IsEmptyElement() && LocalName == nodeName)
            return false;

        while (m_reader.Read())
        {
            XmlNodeType tokenType = m_reader.NodeType;
            switch (tokenType)
            {
                case XmlNodeType.Element:
                    return true;

                case XmlNodeType.Text:
                    if ((options & XmlReadOptions.TextOnly) != 0)
                        return true;
                    break;

                case XmlNodeType.Whitespace:
                    if ((options & XmlReadOptions.WhiteSpace) != 0)
                        return true;
                    break;

                case XmlNodeType.SignificantWhitespace:
                    if ((options & XmlReadOptions.SignificantWhiteSpace) != 0)
                        return true;
                    break;

                case XmlNodeType.EndElement:
                    if (IsEndElement(nodeName))
                        return false;
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Skips to the end tag of the current element
    /// </summary>
    public void SkipElement()
    {
        string localName;

        m_reader.MoveToElement();

        if (IsEmptyElement())
            return;

        localName = LocalName;

        while (!IsEndElement(localName))
        {
            m_reader.Read();

            if (m_reader.NodeType == XmlNodeType.Element)
                m_reader.Skip();
        }
    }

    /// <summary>
    /// Checks whether the current node is the end tag of the given element
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool IsEndElement(string name)
    {
        if (m_reader.NodeType == XmlNodeType.EndElement)
        {
            return LocalName == name;
        }

        return false;
    }

    /// <summary>
    /// Returns the value of the named attribute of the current element
    /// </summary>
    /// <param name="name"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public string GetAttribute(string name, string defaultValue)
    {
        string stringValue = defaultValue;

        while (m_reader.MoveToNextAttribute())
        {
            if (LocalName == name)
            {
                stringValue = m_reader.Value;
                break;
            }
        }

        m_reader.MoveToElement();

        return stringValue;
    }

    //Parses an integer attribute and returns its numeric value
    public int GetIntAttribute(string name, int defaultValue)
    {
        string colorValue = GetAttribute(name, null);

        return colorValue == null ? defaultValue : ValueConverter2.ParseIntegerLoose(colorValue);
    }

    //Parses Decimal attribute and returns its numeric value
    public double GetDoubleAttribute(string name, double defaultValue)
    {
        string stringValue = GetAttribute(name, null);

        return stringValue == null ? defaultValue : ValueConverter2.ParseDoubleOrZero(stringValue);
    }

    /// <summary>
    /// Moves the reader back from an attribute to its element
    /// </summary>
    /// <returns></returns>
    public bool MoveToElement()
    {
        return m_reader.MoveToElement();
    }

    public bool MoveToNextNamespaceDeclaration()
    {
        while (m_reader.MoveToNextAttribute())
        {
            if (m_reader.Prefix != "xmlns")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reads tag contents as a string
    /// </summary>
    /// <returns></returns>
    public string ReadText()
    {
        return m_reader.ReadString();
    }

    /// <summary>
    /// Reads the entire contents of the node in a XML document
    /// </summary>
    /// <returns></returns>
    public string ReadOuterXml()
    {
        string outStr = m_reader.ReadOuterXml();

        if (m_reader.NodeType == XmlNodeType.Whitespace)
            m_reader.Read();

        return outStr;
    }

    #endregion

    #region Public props

    //Returns the current namespace prefix
    public string Prefix
    {
        get
        {
            return m_reader.Prefix;
        }
    }

    //Returns the current local name of the XML node
    public string LocalName
    {
        get
        {
            return m_reader.LocalName;
        }
    }

    //Check if the node XML empty
    private bool IsEmptyElement()
    {
        return m_reader.IsEmptyElement;
    }

    //Returns the current text value of the XML node
    public string Value
    {
        get
        {
            return m_reader.Value;
        }
    }

    //Returns the namespace URI of the current node
    public string NamespaceUri
    {
        get
        {
            return m_reader.NamespaceURI;
        }
    }

    #endregion
}

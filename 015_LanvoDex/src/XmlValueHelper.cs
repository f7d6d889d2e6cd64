using System;
using System.Globalization;
using System.Xml;
using LanvoDex.Actions;

/// <summary>
/// Converts values to and from the text of XML elements
/// </summary>
internal class XmlValueHelper
{
    private const string FalseText = "False";
    private const string TrueText = "True";
    private const string NumberPattern = "^[+-]?[\\d]+([.]?[\\d])*$";
    private const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

    private XmlValueHelper()
    {
    }

    /// <summary>
    /// replace the content of an element by a text
    /// </summary>
    public static void SetElementText(XmlElement element, string text)
    {
        int key = 13;
        if (element == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        RemoveChildren(element);
        XmlText textNode = element.OwnerDocument.CreateTextNode(text);
        element.AppendChild(textNode);
    }

    /// <summary>
    /// write a boolean value to an element
    /// </summary>
    public static void SetBooleanValue(XmlElement element, bool value)
    {
        int key = 12;
        if (element == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        string text;
        if (value)
        {
            text = PdfNamedAction.b("", key);
        }
        else
        {
            text = PdfNamedAction.b("", key);
        }
        SetElementText(element, text);
    }

    /// <summary>
    /// read a boolean value from a text
    /// </summary>
    public static bool ParseBoolean(string text)
    {
        int key = 1;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        return text.Equals(PdfNamedAction.b("", key));
    }

    /// <summary>
    /// write a float value to an element
    /// </summary>
    public static void SetFloatValue(XmlElement element, float value)
    {
        int key = 11;
        if (element == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        string text = value.ToString(CultureInfo.InvariantCulture);
        SetElementText(element, text);
    }

    /// <summary>
    /// read a float value from a text
    /// </summary>
    public static float ParseFloat(string text)
    {
        int key = 17;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        double result = 0d;
        double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        return (float)result;
    }

    /// <summary>
    /// write an integer value to an element
    /// </summary>
    public static void SetIntValue(XmlElement element, int value)
    {
        int key = 14;
        if (element == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        string text = value.ToString(CultureInfo.InvariantCulture);
        SetElementText(element, text);
    }

    /// <summary>
    /// read an integer value from a text
    /// </summary>
    public static int ParseInt(string text)
    {
        int key = 13;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        double result = 0d;
        double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        return (int)result;
    }

    /// <summary>
    /// write a uri to an element
    /// </summary>
    public static void SetUriValue(XmlElement element, Uri value)
    {
        int key = 9;
        if (element == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        string text = value.ToString();
        SetElementText(element, text);
    }

    /// <summary>
    /// read a uri from a text
    /// </summary>
    public static Uri ParseUri(string text)
    {
        int key = 15;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        return new Uri(text);
    }

    /// <summary>
    /// write a date to an element
    /// </summary>
    public static void SetDateTimeValue(XmlElement element, DateTime value)
    {
        int key = 14;
        if (element == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        string text = value.ToString(PdfNamedAction.b("", key));
        SetElementText(element, text);
    }

    /// <summary>
    /// read a date from a text, an empty text gives the current time
    /// </summary>
    public static DateTime ParseDateTime(string text)
    {
        int key = 19;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        if (text == string.Empty)
        {
            return DateTime.Now;
        }

        DateTime result;
        if (DateTime.TryParse(text, out result))
        {
            return result;
        }
        return ParseFormattedDateTime(text, PdfNamedAction.b("", key));
    }

    /// <summary>
    /// read a date from a text as long as the given format, a bad text gives the current time
    /// </summary>
    public static DateTime ParseFormattedDateTime(string text, string format)
    {
        int key = 15;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        DateTime result;
        try
        {
            if (text.StartsWith(PdfNamedAction.b("", key)))
            {
                text = text.Substring(2, format.Length);
            }
            else
            {
                text = text.Substring(0, format.Length);
            }
            result = DateTime.Parse(text);
        }
        catch
        {
            result = DateTime.Now;
        }
        return result;
    }

    /// <summary>
    /// replace the content of an element by a child element
    /// </summary>
    public static void AppendElement(XmlElement parent, XmlElement child)
    {
        int key = 3;
        if (parent == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }
        if (child == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        RemoveChildren(parent);
        parent.AppendChild(child);
    }

    /// <summary>
    /// remove all child nodes of a node
    /// </summary>
    private static void RemoveChildren(XmlNode node)
    {
        int key = 1;
        if (node == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        XmlNodeList children = node.ChildNodes;
        int count = children.Count;
        for (int i = 0; i < count; i++)
        {
            XmlNode child = children[0];
            node.RemoveChild(child);
        }
    }
}

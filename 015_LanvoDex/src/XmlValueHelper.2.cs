using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// Converts values to and from the text of XmlElements.
/// </summary>
internal class XmlValueHelper
{
    const string FALSE_STRING = "False";
    const string TRUE_STRING = "True";
    const string REAL_PATTERN_TEXT = @"^[+-]?[\d]+([.]?[\d])*$";
    const string DATE_FORMAT = "yyyy-MM-ddTHH:mm:ss";

    private XmlValueHelper()
    {
    }

    #region Helper Methods

    /// <summary>
    /// Set a string value in an XmlElement.
    /// </summary>
    /// <param name="element">An xml element</param>
    /// <param name="value">A string value</param>
    public static void WriteText(XmlElement element, string value)
    {
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }
        if (value != null)
        {
            ClearChildren(element);
            XmlText nodeValue = element.OwnerDocument.CreateTextNode(value);
            element.AppendChild(nodeValue);
        }
    }
    
    /// <summary>
    /// Set a bool value in an XmlElement.
    /// </summary>
    /// <param name="element">An xml element</param>
    /// <param name="value">A bool value</param>
    public static void WriteBoolean(XmlElement element, bool value)
    {
        string boolString;
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }

        if (value)
        {
            boolString = TRUE_STRING;
        }
        else
        {
            boolString = FALSE_STRING;
        }
        WriteText(element, boolString);
    }

    /// <summary>
    /// Get the boolean value from a string.
    /// </summary>
    /// <param name="str">The string representation of the boolean</param>
    /// <returns>The boolean value.</returns>
    public static bool ParseBoolean(string str)
    {
        if (str == null)
        {
            throw new ArgumentNullException("str");
        }
        return str.Equals(TRUE_STRING);
    }

    /// <summary>
    /// Set a float value in an XmlElement.
    /// </summary>
    /// <param name="element">An xml element</param>
    /// <param name="value">A float value</param>
    public static void WriteSingle(XmlElement element, float value)
    {
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }
        string s = value.ToString(CultureInfo.InvariantCulture);
        WriteText(element, s);
    }

    /// <summary>
    /// Get a real number from a string.
    /// </summary>
    /// <param name="str">The string representation of the float value</param>
    /// <returns>The float value.</returns>
    public static float ParseSingle(string str)
    {
        if (str == null)
        {
            throw new ArgumentNullException("str");
        }

        double value = 0.0;
        Double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return (float)value;
    }

    /// <summary>
    /// Set a integer value in an XmlElement.
    /// </summary>
    /// <param name="element">An xml element</param>
    /// <param name="value">An integer value</param>
    public static void WriteInt32(XmlElement element, int value)
    {
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }
        string s = value.ToString(CultureInfo.InvariantCulture);
        WriteText(element, s);
    }

    /// <summary>
    /// Get a integer number from a string.
    /// </summary>
    /// <param name="str">The string representation of the int value</param>
    /// <returns>The integer value.</returns>
    public static int ParseInt32(string str)
    {
        if (str == null)
        {
            throw new ArgumentNullException("str");
        }
        double value = 0.0;
        Double.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return (int)value;
    }

    /// <summary>
    /// Set a Uri value in an XmlElement.
    /// </summary>
    /// <param name="element">An xml element</param>
    /// <param name="value">A Uri value</param>
    public static void WriteUri(XmlElement element, Uri value)
    {
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }
        string s = value.ToString();
        WriteText(element, s);
    }

    /// <summary>
    /// Get a Uri value from a string.
    /// </summary>
    /// <param name="str">The string representation of the Uri</param>
    /// <returns>The Uri value.</returns>
    public static Uri ParseUri(string str)
    {
        if (str == null)
        {
            throw new ArgumentNullException("str");
        }
        Uri val = new Uri(str);
        return val;
    }

    /// <summary>
    /// Set a DataTime value in an XmlElement.
    /// </summary>
    /// <param name="element">An xml element</param>
    /// <param name="value">A DataTime value</param>
    public static void WriteDateTime(XmlElement element, DateTime value)
    {
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }
        string date = value.ToString(DATE_FORMAT);
        WriteText(element, date);
    }

    /// <summary>
    /// Get a DataTime value from a string.
    /// </summary>
    /// <param name="str">The string representation of the DataTime</param>
    /// <returns>The DataTime value.</returns>
    public static DateTime ParseDateTime(string str)
    {
        DateTime retval = new DateTime();
        if (str != null)
        {
            if (str != string.Empty)
            {
                if (DateTime.TryParse(str, out retval))
                {
                    return retval;
                }

                retval = ParseDateTimeWithFallback(str, DATE_FORMAT);
            }
            else
            {
                retval = DateTime.Now;
            }
        }
        else
        {
            throw new ArgumentNullException("str");
        }
        return retval;
    }

    /// <summary>
    /// Get a DataTime value from a string.
    /// </summary>
    /// <param name="str">The string representation of the DataTime</param>
    /// <param name="format">The format of the DataTime</param>
    /// <returns>The DataTime value.</returns>
    public static DateTime ParseDateTimeWithFallback(string str, string format)
    {
        DateTime retval = new DateTime();
        if (str != null)
        {
            try
            {
                if (str.StartsWith("D:"))
                {
                    str = str.Substring(2, format.Length);
                }
                else
                {
                    str = str.Substring(0, format.Length);
                }
                retval = DateTime.Parse(str);
            }
            catch
            {
                retval = DateTime.Now;
            }
        }
        else
        {
            throw new ArgumentNullException("str");
        }
        return retval;
    }

    /// <summary>
    /// Adds a node to the parent node.
    /// </summary>
    /// <param name="element">The parent node to add the node to.</param>
    /// <param name="node">The node to add the the parent node.</param>
    public static void AppendElement(XmlElement element, XmlElement node)
    {
        if (element == null)
        {
            throw new ArgumentNullException("element");
        }
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }
        ClearChildren(element);
        element.AppendChild(node);
    }

    private static void ClearChildren(XmlNode parentNode)
    {
        if (parentNode == null)
        {
            throw new ArgumentNullException("parentNode");
        }
        //remove all child nodes
        XmlNodeList children = parentNode.ChildNodes;
        int x = 0;
        int count = children.Count;
        while (x < count)
        {
            XmlNode child = children[0];
            parentNode.RemoveChild(child);
            x++;
        }
    }

    #endregion
}

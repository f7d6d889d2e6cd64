using System;
using System.Globalization;
using System.Xml;


/// <summary>
/// Contains helper methods to serialize an object to and Deserialize from a xml element. 
/// </summary>
internal class XmlValueHelper 
{
    #region Fields
    private const string FalseValue = "False";
    private const string TrueValue = "True";
    private const string RegExPattern = @"^[+-]?[\d]+([.]?[\d])*$";
    private const string DateTimeFormatString = @"yyyy-MM-ddTHH:mm:ss";
    #endregion

    #region Methods
    #region Serialization
    #region Basic
    /// <summary>
    /// Replaces the children of an XmlElement with a text node holding the given text.
    /// </summary>
    /// <param name="element">The element to which the text node would be appended.</param>
    /// <param name="innerText">The inner text for the element.</param>
    public static void AppendText(XmlElement element, string innerText)
    {
        if (null == element)
            throw new ArgumentNullException("element");

        if (null == innerText)
            throw new ArgumentNullException("innerText");

        RemoveChildren(element);
        XmlText textNode = element.OwnerDocument.CreateTextNode(innerText);
        element.AppendChild(textNode);
    }

    /// <summary>
    /// Sets the inner text of an XmlElement to a boolean value.
    /// </summary>
    /// <param name="element">The element to which the value is to be written.</param>
    /// <param name="booleanValue">The value for the element.</param>
    public static void WriteBoolean(XmlElement element, bool booleanValue)
    {
        if (null == element)
            throw new ArgumentNullException("element");

        string outputText = (booleanValue) ? TrueValue : FalseValue;
        AppendText(element, outputText);
    }
    #endregion

    #region Float
    public static bool ParseBoolean(string value)
    {
        if (null == value)
            throw new ArgumentNullException("value");

        if (value.Equals("true"))
            return true;

        return false;
    }

    /// <summary>
    /// Adds the float value to a xml element 
    /// </summary>
    /// <param name="element">The element to which the value is to be written</param>
    /// <param name="value">The value for the element</param>
    public static void WriteFloat(XmlElement element, float value)
    {
        if (null == element)
            throw new ArgumentNullException("element");

        string text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        AppendText(element, text);
    }
    #endregion

    #region number
    public static float ParseFloat(string value)
    {
        if (null == value)
            throw new ArgumentNullException("value");

        double num = 0.0;
        System.Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out num);
        return (float)num;
    }

    /// <summary>
    /// Adds the integer value to a xml element 
    /// </summary>
    /// <param name="element">The element to which the value is to be written</param>
    /// <param name="value">The value for the element</param>
    public static void WriteInt(XmlElement element, int value)
    {
        if (null == element)
            throw new ArgumentNullException("element");

        string text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        AppendText(element, text);
    }
    #endregion

    #region Integer
    public static int ParseInt(string value)
    {
        if (null == value)
            throw new ArgumentNullException("value");

        double num = 0.0;
        System.Double.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out num);
        return (int)num;
    }
    #endregion

    #region Uri
    /// <summary>
    /// Adds Uri to the given xml element as inner text
    /// </summary>
    /// <param name="element">The xml element to which value is to be written</param>
    /// <param name="value">Uri value to be set</param>
    public static void WriteUri(XmlElement element, Uri value)
    {
        if (null == element)
            throw new ArgumentNullException("element");

        string value1 = value.ToString();
        AppendText(element, value1);
    }

    /// <summary>
    /// Converts string to System.Uri object
    /// </summary>
    /// <param name="value">A string that contains Uri part</param>
    /// <returns>A vlid Uri object</returns>
    public static Uri ParseUri(string value)
    {
        if (null == value)
            throw new ArgumentNullException("value");

        return new Uri(value);
    }
    #endregion

    #region DateTime
    /// <summary>
    /// Sets the given DateTime value to a xmlelement as inner text
    /// </summary>
    /// <param name="element">xml element</param>
    /// <param name="value">The datetime value to be set</param>
    public static void WriteDateTime(XmlElement element, DateTime value)
    {
        if (null == element)
            throw new ArgumentNullException("element");

        string text = value.ToString(DateTimeFormatString);
        AppendText(element, text);
    }

    /// <summary>
    /// Converts the string to an instance of DateTime.
    /// </summary>
    /// <param name="value">The string to be converted.</param>
    /// <returns>An instance of DateTime</returns>
    public static DateTime ParseDateTime(string value)
    {
        if (null == value)
            throw new ArgumentNullException("value");

        if(value == "")
             return DateTime.Now ;
            DateTime dt=DateTime.Now;
        if (DateTime.TryParse(value, out dt) == true)
             return dt;

      
        return ParseDateTimeWithFormat(value, DateTimeFormatString);
    }

    /// <summary>
    /// Converts the string to an instance of DateTime.
    /// </summary>
    /// <param name="value">The string to be converted.</param>
    /// <param name="format">The current value's format type.</param>
    /// <returns>An instance of DateTime</returns>
    public static DateTime ParseDateTimeWithFormat(string value, string format)
    {

        if (null == value)
            throw new ArgumentNullException("value");

        DateTime result = DateTime.Now;
        try
        {
            if (value.StartsWith("-"))
            {
                value = value.Substring(2, format.Length);

                if (value.Contains("+"))
                {
                    value = value.Split('+')[0];
                }

                if (!System.DateTime.TryParseExact(value, format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out result))
                {
                    System.DateTime.TryParseExact(value, format, 
                        new System.Globalization.CultureInfo("zh-CN"), 
                        DateTimeStyles.None, out result);
                }
            }
            else
            {
                value = value.Substring(0, format.Length);
                result = DateTime.Parse(value);
            }
        }
        catch { result = DateTime.Now; }
        return result;
    }
    #endregion

    #region XmlElement
    /// <summary>
    /// Replaces the children of an XmlElement with the given child element.
    /// </summary>
    /// <param name="element">XmlElement to be appended to.</param>
    /// <param name="childElement">XmlElement which would be added as child.</param>
    public static void AppendChild(XmlElement element, XmlElement childElement)
    {
        if (null == element)
            throw new ArgumentNullException("element");

        if (null == childElement)
            throw new ArgumentNullException("childElement");

        RemoveChildren(element);
        element.AppendChild(childElement);
    }
    #endregion

    /// <summary>
    /// Removes all child items from a xml node
    /// </summary>
    /// <param name="node">The node whose children are to be removed</param>
    private static void RemoveChildren(XmlNode node)
    {
        if (null == node)
            throw new ArgumentNullException("node");

        XmlNodeList list = node.ChildNodes;
        int count = 0;
        int size = list.Count;

        while (count < size)
        {
            XmlNode child = list[0];
            node.RemoveChild(child);
            count++;
        }
    }
    #endregion
    #endregion
}

/*
 * Gives typed access to the simple fields of one XMP structure node that sits under a parent
 * XmlNode. Float fields are read with GetFloat and written with the float overload of SetValue.
 * Text fields are read with GetText and written with the string overload. The constructor passes
 * its placement arguments and the insideArray flag to XmpStructure. The prefix and namespace
 * overrides supply this structure's own naming, and InitializeEntities adds nothing. Each accessor
 * finds its field name by calling PdfNamedAction.Decrypt with an integer index and then
 * GetSimpleField, so the class holds no state of its own.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PdfXmpStructure : XmpStructure
{
    #region Constructors
    /// <summary>
    /// The prefix, name and namespaceUri given here go only to the base. GetPrefix and
    /// GetNamespaceUri below compute their values again on every call rather than reading these
    /// arguments.
    /// </summary>
    internal PdfXmpStructure(XmpMetadata xmp, XmlNode parent, string prefix, string name, string namespaceUri, bool insideArray)
        : base(xmp, parent, prefix, name, namespaceUri, insideArray)
    {
    }
    #endregion

    #region Structure description
    protected override string GetPrefix()
    {
        return PdfNamedAction.Decrypt("", 9);
    }

    protected override string GetNamespaceUri()
    {
        return PdfNamedAction.Decrypt("", 6);
    }

    /// <summary>
    /// The body is empty, so this structure sets up no child entities beyond what XmpStructure does
    /// itself.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
    #endregion

    #region Float fields accessors
    /// <summary>
    /// Turning the stored text into a float happens in XmpSimpleField.GetFloat. Missing or
    /// non-numeric content is not caught here, so whatever that method does reaches the caller.
    /// </summary>
    public float ReadScale()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 9));
        return field.GetFloat();
    }

    /// <summary>
    /// Overload resolution picks the float SetValue, so how the number is formatted as XMP text is
    /// left to XmpSimpleField.
    /// </summary>
    public void WriteScale(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 19));
        field.SetValue(value);
    }

    public float ReadAngle()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 17));
        return field.GetFloat();
    }

    public void WriteOffset(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 7));
        field.SetValue(value);
    }

    public float ReadOffset()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 15));
        return field.GetFloat();
    }

    /// <summary>
    /// Float writers have no null check because float is a value type and cannot be null.
    /// </summary>
    public void WriteWidth(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 18));
        field.SetValue(value);
    }

    public float ReadHeight()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 4));
        return field.GetFloat();
    }

    public void WriteAngle(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 12));
        field.SetValue(value);
    }

    public float ReadDepth()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 11));
        return field.GetFloat();
    }

    public void WriteMargin(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 6));
        field.SetValue(value);
    }

    public float ReadWidth()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 3));
        return field.GetFloat();
    }

    public void WriteLength(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 17));
        field.SetValue(value);
    }

    public float ReadGap()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 10));
        return field.GetFloat();
    }

    public void WriteGap(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 12));
        field.SetValue(value);
    }

    /// <summary>
    /// Like every float reader here, this makes one lookup and one GetFloat call, with no caching
    /// between calls.
    /// </summary>
    public float ReadLeft()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 19));
        return field.GetFloat();
    }

    public void WriteRight(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 0));
        field.SetValue(value);
    }

    public float ReadRight()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 9));
        return field.GetFloat();
    }

    public void WriteDepth(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 1));
        field.SetValue(value);
    }

    public float ReadBottom()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 3));
        return field.GetFloat();
    }

    public void WriteTop(float value)
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 11));
        field.SetValue(value);
    }
    #endregion

    #region String fields accessors
    /// <summary>
    /// The field text is returned as stored, without parsing or trimming.
    /// </summary>
    public string ReadCaption()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 18));
        return field.GetText();
    }

    /// <summary>
    /// Text writers differ from the float ones. They throw ArgumentNullException before
    /// GetSimpleField is reached, so a null argument never changes the structure.
    /// </summary>
    public void WriteWidthText(string value)
    {
        // Check the parameters
        if (value == null)
        {
            // The parameter name reported in the exception comes from the same Decrypt index that
            // the field lookup below uses.
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 8));
        }

        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 8));
        field.SetValue(value);
    }

    public string ReadTitle()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 16));
        return field.GetText();
    }

    public void WriteGapText(string value)
    {
        // Check the parameters
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 2));
        }

        // The lookup runs only after the null check has passed, so the field is fetched only when
        // a value will really be written.
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 2));
        field.SetValue(value);
    }

    public string ReadLabel()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 8));
        return field.GetText();
    }

    public void WriteOffsetText(string value)
    {
        // Check the parameters
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 6));
        }

        // SetValue receives the caller's string as given. Any escaping or validation for XML is
        // left to XmpSimpleField.
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 6));
        field.SetValue(value);
    }
    #endregion
}

using System;
using System.Globalization;
using WelriTec.Convertors.Sgml;

/// <summary>
/// Represents attribute definition in a <see cref="SGMLDTD"/>.
/// </summary>
internal class SGMLAttribute
{
    private string _name;
    private AttributeType _attributeType;
    private string[] _Enumerations;
    private string _value;
    private AttributePresence _attributePresence;
    /// <summary>
    /// Initializes a new instance of the <see cref="SGMLAttribute"/> class.
    /// </summary>
    /// <param name="name">A <see cref="System.String"/> value that indicates the <see cref="AttributeName"/>.</param>
    public SGMLAttribute(string name)
    {
        this._name = name;
    }
    /// <summary>
    /// Gets the name of the attribute.
    /// </summary>
    /// <value>The name.</value>
    public string AttributeName
    {
        get { return _name; }
    }
    /// <summary>
    /// Gets or sets the value in attribute name-value pair
    /// </summary>
    /// <value>The value.</value>
    public string Value
    {
        get { return _value; }
        set { _value = value; }
    }
    /// <summary>
    /// Gets the attribute presence default value for this attribute if it was not specified in a start tag
    /// </summary>
    /// <value>The attribute presence.</value>
    public AttributePresence AttributePresence
    {
        get { return _attributePresence; }
    }
    /// <summary>
    /// Gets the enumerations.
    /// </summary>
    /// <value>The enumerations.</value>
    public string[] Enumerations
    {
        get { return _Enumerations; }
    }
    /// <summary>
    /// Sets the enumerations.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="attributeDataType">Type of the attribute data.</param>
    public void SetEnumerations(string[] value, AttributeType attributeDataType)
    {
        if (attributeDataType == AttributeType.NOTATION || attributeDataType == AttributeType.ENUMERATION)
        {
            _Enumerations = value;
            _attributeType = attributeDataType;
        }
        else
            throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, "Invalid enumeration data type: {0}.", attributeDataType));
    }
    /// <summary>
    /// Gets the type of the attribute.
    /// </summary>
    /// <value>The type of the attribute.</value>
    public AttributeType AttributeType
    {
        get { return _attributeType; }
    }
    /// <summary>
    /// Sets the type of the attribute.
    /// </summary>
    /// <param name="value">The value.</param>
    public void SetAttributeType(string value)
    {
        switch (value)
        {
            case @"CDATA":// character data
                {
                    this._attributeType = AttributeType.CDATA;
                    break;
                }
            case @"ENTITY"://an entity name
                {
                    this._attributeType = AttributeType.ENTITY;
                    break;
                }
            case @"ENTITIES":// a list of entity names
                {
                    this._attributeType = AttributeType.ENTITIES;
                    break;
                }
            case @"NMTOKEN":// a name composed of name characters, by itself not case significant
                {
                    this._attributeType = AttributeType.NMTOKEN;
                    break;
                }
            case @"NMTOKENS":// one or more names
                {
                    this._attributeType = AttributeType.NMTOKENS;
                    break;
                }
            case @"NAME":// a name
                {
                    this._attributeType = AttributeType.NAME;
                    break;
                }
            case @"NAMES":// a list of names
                {
                    this._attributeType = AttributeType.NAMES;
                    break;
                }
            case @"ID":// a name that uniquely identifies an element in a document
                {
                    this._attributeType = AttributeType.ID;
                    break;
                }
            case @"IDREF"://reference to a unique id
                {
                    this._attributeType = AttributeType.IDREF;
                    break;
                }
            case @"IDREFS":// a list of unique element ids
                {
                    this._attributeType = AttributeType.IDREFS;
                    break;
                }
            case @"NUMBER":// a string of chars composed of digit chars
                {
                    this._attributeType = AttributeType.NUMBER;
                    break;
                }
            case @"NUMBERS":// one or more digit strings
                {
                    this._attributeType = AttributeType.NUMBERS;
                    break;
                }
            case @"NUTOKEN":// token composed of name chars
                {
                    this._attributeType = AttributeType.NUTOKEN;
                    break;
                }
            case @"NUTOKENS":// one or more tokens
                {
                    this._attributeType = AttributeType.NUTOKENS;
                    break;
                }
            default:
                {
                    throw new InvalidEnumArgumentException(string.Format(CultureInfo.CurrentUICulture, "Invalid AttributeType: {0}", value));
                }
        }
    }
    /// <summary>
    /// Tests the presence.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    public bool TestPresence(string value)
    {
        if (string.Equals(value, @"#IMPLIED", StringComparison.OrdinalIgnoreCase))
        {
            this._attributePresence = AttributePresence.Implied;
            return false;
        }
        else if (string.Equals(value, @"#REQUIRED", StringComparison.OrdinalIgnoreCase))
        {
            this._attributePresence = AttributePresence.Required;
            return false;
        }
        else if (string.Equals(value, @"#FIXED", StringComparison.OrdinalIgnoreCase))
        {
            this._attributePresence = AttributePresence.Fixed;
            return true;
        }
        else
            throw new InvalidEnumArgumentException(string.Format(CultureInfo.CurrentUICulture, "Invalid AttributePresence: '{0}'", value));
    }
}

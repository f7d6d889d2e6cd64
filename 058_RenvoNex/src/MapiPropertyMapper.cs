/*
 * Holds a property's name, XML namespace and type name as plain settable strings, and maps the
 * type name onto an OutlookPropertyType. None of the setters check their input, so TypeName must
 * be set before GetPropertyType is called.
 */
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal class MapiPropertyMapper
{
    private string propertyName;
    private string xmlNamespace;
    private string typeName;

    public string PropertyName
    {
        get
        {
            return this.propertyName;
        }
        set
        {
            this.propertyName = value;
        }
    }

    public string XmlNamespace
    {
        get
        {
            return this.xmlNamespace;
        }
        set
        {
            this.xmlNamespace = value;
        }
    }

    public string TypeName
    {
        get
        {
            return this.typeName;
        }
        set
        {
            this.typeName = value;
        }
    }

    /// <summary>
    /// Lower-cases the type name and matches it against fixed groups. For example, "UI2" becomes
    /// "ui2" and yields PT_LONG. A null TypeName throws NullReferenceException at the ToLower call.
    /// </summary>
    public OutlookPropertyType GetPropertyType()
    {
        switch (this.typeName.ToLower())
        {
            case "i1":
            case "i2":
            case "ui1":
                return OutlookPropertyType.PT_SHORT;
            case "ui2":
            case "i4":
            case "int":
                return OutlookPropertyType.PT_LONG;
            case "ui4":
            case "i8":
                return OutlookPropertyType.PT_LONGLONG;
            case "r4":
                return OutlookPropertyType.PT_FLOAT;
            case "r8":
            case "float":
                return OutlookPropertyType.PT_DOUBLE;
            case "datetime.rfc1123":
            case "date":
            case "datetime":
            case "datetime.tz":
                return OutlookPropertyType.PT_SYSTIME;
            case "fixed.14.4":
                return OutlookPropertyType.PT_CURRENCY;
            case "boolean":
                return OutlookPropertyType.PT_BOOLEAN;
        }
        // Any name that is not listed, including an empty string, falls back to PT_STRING8.
        return OutlookPropertyType.PT_STRING8;
    }
}

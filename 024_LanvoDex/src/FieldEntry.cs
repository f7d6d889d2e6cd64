/*
 * Holds four settable strings for one field entry: an id, a name kept in the page id field, an
 * action type and a value. Each constructor except the four-argument one sets the type from a
 * PdfNamedAction.b call with its own number and takes the value as given, from an enum's
 * description, or from a record.
 */
using System;
using System.ComponentModel;
using LanvoDex.Actions;

internal class FieldEntry
{
    /// <summary>
    /// Each instance gets an id from the generator, which only the four-argument constructor
    /// replaces.
    /// </summary>
    string _actionID = IdGenerator.agef().aged();
    string _pageId;
    string _type;
    string _value;

    public virtual string Id
    {
        get { return _actionID; }
        set { _actionID = value; }
    }

    public string Name
    {
        get { return _pageId; }
        set { _pageId = value; }
    }

    virtual public string Action
    {
        get { return _type; }
        set { _type = value; }
    }

    public string Value
    {
        get { return _value; }
        set { _value = value; }
    }

    /// <summary>
    /// Uses the member's DescriptionAttribute text, else its name, and returns null when that text
    /// equals the string from PdfNamedAction.b with 19.
    /// </summary>
    internal static String GetDescription(Enum enumObj)
    {
        System.Reflection.FieldInfo fieldinfo = enumObj.GetType().GetField(enumObj.ToString());

        Object[] objs = fieldinfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
        string x;
        if (objs.Length > 0)
            x = ((DescriptionAttribute)objs[0]).Description;
        else
            x = enumObj.ToString();

        if (x == PdfNamedAction.b("", 19))
            return null;

        return x;
    }

    internal FieldEntry(String pageId, String value)
    {
        _type = PdfNamedAction.b("", 2);
        _pageId = pageId;
        _value = value;
    }

    internal FieldEntry(String type, String pageId, String value, String actionID)
    {
        _type = type;
        _pageId = pageId;
        _value = value;
        _actionID = actionID;
    }

    internal FieldEntry(String pageId, Enum type)
    {
        _type = PdfNamedAction.b("", 8);
        _pageId = pageId;
        _value = GetDescription(type);
    }

    /// <summary>
    /// Value is left null here.
    /// </summary>
    internal FieldEntry(String pageId)
    {
        _type = PdfNamedAction.b("", 1);
        _pageId = pageId;
    }

    internal FieldEntry(String pageId, IValueRecord action)
    {
        _type = PdfNamedAction.b("", 11);
        _pageId = pageId;
        // A null action leaves the value null.
        if (action != null)
            _value = action.__n5feceb66ffc86f38d952786c();
    }
}

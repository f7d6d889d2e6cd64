/*
 * Holder for one parsed Type 1 value: an object value, a text string and an ObjectTypeEnum kind,
 * each read and written through overloads of the same name. ArrayObjectParser fills only Value and
 * Kind.
 */
using ObjectTypeEnum = LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum;

internal class Type1Object
{
    private object value;

    private string text;

    private ObjectTypeEnum kind;

    public string Text()
    {
        return text;
    }

    public void Text(string newText)
    {
        text = newText;
    }

    public object Value()
    {
        return value;
    }

    public void Value(object newValue)
    {
        value = newValue;
    }

    public ObjectTypeEnum Kind()
    {
        return kind;
    }

    public void Kind(ObjectTypeEnum newKind)
    {
        kind = newKind;
    }
}

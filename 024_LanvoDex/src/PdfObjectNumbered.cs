/// <summary>
/// Wraps an unsigned object number. It reports no child nodes, returning an empty array rather than
/// null, and exposes the number as one name/value pair under the Page field name, written as
/// decimal text.
/// </summary>
internal class PdfObjectNumbered : PropertyBase, AttributeValue
{
    private uint objectNumber;
    public uint ObjectNumber
    {
        get
        {
            return objectNumber;
        }
        set
        {
            objectNumber = value;
        }
    }

    internal PdfObjectNumbered()
    {
    }

    internal PdfObjectNumbered(uint excursion)
    {
        this.objectNumber = excursion;
    }

    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }

    public NamedActionItem[] GetNameValuePairs()
    {
        return new NamedActionItem[] { new NamedActionItem(FieldNames.GetName(FieldNames.Page), objectNumber.ToString()) };
    }

    public string ObjectNumberText()
    {
        return objectNumber.ToString();
    }
}

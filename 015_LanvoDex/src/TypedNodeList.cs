/*
 * A FormatContainer restricted to NumberedList2 items: Add throws ArgumentException for any other
 * item, and Write passes the writer to each item in enumeration order.
 */
using System;

internal class TypedNodeList : FormatContainer
{
    internal override void Add(FormatContainer item)
    {
        if (item is NumberedList2)
        {
            base.Add(item);
            return;
        }

        throw new ArgumentException();
    }

    internal override void Write(IDocumentWriter writer)
    {
        foreach (NumberedList2 item in this)
        {
            item.Write(writer);
        }
    }
}

/*
 * Adds spr1448 items to the underlying List and rejects null with ArgumentNullException.
 */
using System;
internal class ItemCollection : LanvoDex.PdfCollection
{
    public ItemCollection()
    { }

    public int AddNonNull(spr1448 item)
    {
        if (item == null)
        {
            throw new ArgumentNullException("item");
        }

        return this.List.Add(item);
    }
}

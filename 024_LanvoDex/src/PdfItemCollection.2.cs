using System;
using System.Collections.Generic;
using LanvoDex;

internal class PdfItemCollection : PdfCollection
{
    public PdfItemCollection()
    {
    }

    /// <summary>
    /// Adds the specified field.
    /// </summary>
    /// <param name="field">The field.</param>
    public int AddItem(PdfField2 field)
    {
        if (field == null)
        {
            throw new ArgumentNullException("pdfField");
        }
        return base.List.Add(field);
    }

}

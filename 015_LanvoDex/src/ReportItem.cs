/*
 * Stores one report entry's label, visibility and selection flags, tint, format options and owning
 * font metrics as properties. GetText returns the same field as Label, and Accept passes this item
 * to the visitor's Visit.
 */
using System;

using System.Drawing;

internal class ReportItem : IListenerRegistry
{

    private String itemDescribe;
    private FontMetrics item;

    private bool NotHasItem_NeedCreate;
    private bool createEnd;

    public bool Visible
    {
        get { return createEnd; }
        set { createEnd = value; }
    }

    public override String GetText()
    {
        return itemDescribe;
    }

    public bool Selected
    {
        get { return NotHasItem_NeedCreate; }
        set { NotHasItem_NeedCreate = value; }
    }

    public String Label
    {
        get { return itemDescribe; }
        set { itemDescribe = value; }
    }

    private FormatOptions details = new FormatOptions();
    public FormatOptions Details
    {
        get { return details; }
    }

    /// <summary>
    /// Color.Empty stands until a tint is assigned.
    /// </summary>
    private Color tint = Color.Empty;
    public Color Tint
    {
        get { return tint; }
        set { tint = value; }
    }

    internal FontMetrics Owner
    {
        get { return item; }
        set { item = value; }
    }

    public void Accept(Visitor pars)
    {
        pars.Visit(this);
    }
}

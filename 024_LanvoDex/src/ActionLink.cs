/*
 * Holds the data for one link entry: a label, an spr658 options object, a fill color, a FontHandle
 * parent, and required and read-only flags. None of the setters check their input. Visitors reach
 * it through the double-dispatch method, and DisplayText returns the label.
 */
using System.Drawing;

internal class ActionLink : ActionLinkBase
{
    private string label;
    /// <summary>
    /// Created with the object and never replaced, because Options has no setter, so every read of
    /// Options returns this same instance.
    /// </summary>
    private spr658 options = new spr658();
    /// <summary>
    /// Stays Color.Empty until FillColor is assigned.
    /// </summary>
    private Color fillColor = Color.Empty;
    private FontHandle parent;
    private bool isRequired;
    private bool isReadOnly;

    public bool IsReadOnly
    {
        get
        {
            return this.isReadOnly;
        }
        set
        {
            this.isReadOnly = value;
        }
    }

    public bool IsRequired
    {
        get
        {
            return this.isRequired;
        }
        set
        {
            this.isRequired = value;
        }
    }

    public string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            this.label = value;
        }
    }

    public spr658 Options
    {
        get
        {
            return this.options;
        }
    }

    public Color FillColor
    {
        get
        {
            return this.fillColor;
        }
        set
        {
            this.fillColor = value;
        }
    }

    internal FontHandle Parent
    {
        get
        {
            return this.parent;
        }
        set
        {
            this.parent = value;
        }
    }

    public void __n5feceb66ffc86f38d952786c(Visitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this);
    }

    /// <summary>
    /// Returns the label unchanged, so it is null until Label is set.
    /// </summary>
    public override string DisplayText()
    {
        return this.label;
    }
}

/*
 * A color style that holds a title and a destination string. Resolving it parses the destination
 * into a color, or returns ColorValue.Empty when the destination is empty. Clone copies both
 * strings and the base state into a new instance.
 */
using LanvoDex.General;

using LanvoDex;
using LanvoDex.Actions;

internal class NamedColorStyle : ColorStyle
{
    public string Title
    {
        get
        {
            // A null value is replaced by an empty string on first read, so this getter never
            // returns null.
            if (title == null)
            {
                title = string.Empty;
            }
            return title;
        }
        set
        {
            title = value;
        }
    }

    public string Destination
    {
        get
        {
            if (destination == null)
            {
                destination = string.Empty;
            }
            return destination;
        }
        set
        {
            destination = value;
        }
    }

    protected override ColorValue Resolve(StyleContext A_0)
    {
        // The getter turns null into an empty string, so this check also covers a destination that
        // was never set.
        if (Destination.Length == 0)
        {
            return ColorValue.Empty;
        }
        return ColorParser.Parse(Destination);
    }

    public override Style Clone()
    {
        NamedColorStyle style = new NamedColorStyle();
        style.Title = Title;
        style.Destination = Destination;
        CopyBaseTo(style);
        return style;
    }
}

/*
 * Holds one highlight colour from the nested enum, exposed as a single attribute with no children.
 * ApplyColor builds a PdfEntry, sets its value through the switch over the colour, and adds it to
 * an element container as a drawing. The enum's Description attributes carry each colour's text
 * form.
 */
using System;
using System.ComponentModel;
using LanvoDex.Actions;

internal class HighlightColorItem : PropertyBase
{
    /// <summary>
    /// Starts as NullValue, but the only constructor overwrites it with the caller's colour.
    /// </summary>
    private WhighlightColorValues color = WhighlightColorValues.NullValue;

    internal HighlightColorItem(WhighlightColorValues color)
    {
        this.color = color;
    }

    public WhighlightColorValues Color
    {
        get { return color; }
        set { color = value; }
    }

    public ChildNode[] GetAttributes()
    {
        // The colour is boxed as Enum so the attribute node receives the enum value itself rather
        // than a string.
        return new ChildNode[] { new ChildNode(PdfNamedAction.b("", 2), (Enum)color) };
    }

    public NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }

    internal void ApplyColor(ElementContainer2 container)
    {
        // The entry is created with its name first. Its value is set by exactly one branch of the
        // switch below, before the entry is handed to the container.
        PdfEntry entry = new PdfEntry(PdfNamedAction.b("", 15));
        // Each named colour has its own case calling agof once on the entry. No case falls
        // through, so the entry gets exactly one value.
        switch (color)
        {
            case WhighlightColorValues.Black:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Blue:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Cyan:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Green:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Magenta:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Red:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Yellow:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.White:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Dark_blue:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Dark_cyan:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Dark_green:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Dark_magenta:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Dark_red:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Dark_yellow:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Dark_gray:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            case WhighlightColorValues.Light_gray:
                entry.agof(PdfNamedAction.b("", 15));
                break;
            // Default catches None, NullValue and any integer cast to the enum that matches no
            // declared member, so the entry always gets a value before it is added.
            default:
                entry.agof(PdfNamedAction.b("", 15));
                break;
        }
        // The entry is added whatever branch ran, so every call to ApplyColor adds exactly one
        // drawing to the container.
        container.AddDrawing(entry);
    }

    /// <summary>
    /// Eighteen members, numbered from Black at 0 through Light_gray at 15, None at 16 and
    /// NullValue at 17. Each Description maps an underscore in the member name to a hyphen, so
    /// Dark_blue reads "dark-blue" and Light_gray reads "light-gray". NullValue reads "null value"
    /// and serves as the field's initial value.
    /// </summary>
    internal enum WhighlightColorValues
    {
        [Description("black")]
        Black,
        [Description("blue")]
        Blue,
        [Description("cyan")]
        Cyan,
        [Description("green")]
        Green,
        [Description("magenta")]
        Magenta,
        [Description("red")]
        Red,
        [Description("yellow")]
        Yellow,
        [Description("white")]
        White,
        [Description("dark-blue")]
        Dark_blue,
        [Description("dark-cyan")]
        Dark_cyan,
        [Description("dark-green")]
        Dark_green,
        [Description("dark-magenta")]
        Dark_magenta,
        [Description("dark-red")]
        Dark_red,
        [Description("dark-yellow")]
        Dark_yellow,
        [Description("dark-gray")]
        Dark_gray,
        [Description("light-gray")]
        Light_gray,
        [Description("none")]
        None,
        [Description("null value")]
        NullValue,
    }
}

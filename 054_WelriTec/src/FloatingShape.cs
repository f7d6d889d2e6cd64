/*
 * Holds the settings of a floating shape as plain internal fields that callers read and write
 * directly, with no behaviour of its own. The constructor only creates Format, so every other
 * field starts at its type default: null strings, zero numbers, false flags.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;

class FloatingShape
{
    internal LineStyle3 Format;
    internal int ZOrder;
    internal string Id;
    internal string Label;
    internal string AltText;
    internal string Caption;
    internal string Tag;
    internal string Title;
    internal string Anchor;
    /// <summary>
    /// Position and size start at zero, and nothing here checks their range or unit.
    /// </summary>
    internal double Left;
    internal double Top;
    internal double Width;
    internal double Height;
    internal string Source;
    internal string Target;
    internal string Fill;
    internal string Stroke;
    internal string StrokeStyle;
    internal string Opacity;
    internal TextWrappingStyle WrapStyle;
    internal TextWrappingType WrapType;
    internal string Hyperlink;
    internal string Href;
    internal string Tooltip;
    internal string Prefix;
    internal string Suffix;
    internal string Language;
    internal string Author;
    internal string Version;
    internal string Created;
    internal string Modified;
    internal string Owner;
    internal string Group;
    internal string Layer;
    internal string Style;
    internal string Theme;
    internal string Font;
    internal string FontFamily;
    internal string Color;
    /// <summary>
    /// Defaults to false, so a new shape is not visible until a caller sets it.
    /// </summary>
    internal bool IsVisible;
    internal string Comment;
    internal string Reference;
    internal string Path;
    internal string Location;
    internal bool IsLocked;
    /// <summary>
    /// Creating Format here lets callers set line properties at once without a null check.
    /// </summary>
    internal FloatingShape()
    {
        this.Format = new LineStyle3();
    }
}

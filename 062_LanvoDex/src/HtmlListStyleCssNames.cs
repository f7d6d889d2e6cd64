/*
 * Maps each HtmlListStyle value to its CSS property name through a static Hashtable built on first
 * access. GetStyleName reads the StyleNames property, whose getter fills the table once by calling
 * Register for every pair, and later reads reuse that same table. The class cannot be instantiated
 * and keeps its only state in the static field.
 */
using System.Collections;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class HtmlListStyleCssNames
{
    /// <summary>
    /// Null until the first StyleNames read; afterwards it holds the name for each registered
    /// style, keyed by the boxed HtmlListStyle value.
    /// </summary>
    static Hashtable names;

    private HtmlListStyleCssNames() { }

    /// <summary>
    /// Goes through StyleNames, so it must only run after names has been assigned. Hashtable.Add
    /// throws ArgumentException if the same style is registered twice.
    /// </summary>
    private static void Register(string name, HtmlListStyle style)
    {
        StyleNames.Add(style, name);
    }

    private static Hashtable StyleNames
    {
        get
        {
            if (names == null)
            {
                // Assigned before the Register calls because each Register reads StyleNames again,
                // and with names still null that read would re-enter this branch without end. The
                // capacity of 43 equals the number of pairs registered below.
                names = new Hashtable(43);
                Register("background-color", HtmlListStyle.BackgroundColor);
                Register("background-image", HtmlListStyle.BackgroundImage);
                Register("border-collapse", HtmlListStyle.BorderCollapse);
                Register("border-color", HtmlListStyle.BorderColor);
                Register("border-style", HtmlListStyle.BorderStyle);
                Register("border-width", HtmlListStyle.BorderWidth);
                Register("color", HtmlListStyle.Color);
                Register("cursor", HtmlListStyle.Cursor);
                Register("direction", HtmlListStyle.Direction);
                Register("display", HtmlListStyle.Display);
                Register("filter", HtmlListStyle.Filter);
                Register("font-family", HtmlListStyle.FontFamily);
                Register("font-size", HtmlListStyle.FontSize);
                Register("font-style", HtmlListStyle.FontStyle);
                Register("font-variant", HtmlListStyle.FontVariant);
                Register("font-weight", HtmlListStyle.FontWeight);
                Register("height", HtmlListStyle.Height);
                Register("left", HtmlListStyle.Left);
                Register("list-style-image", HtmlListStyle.ListStyleImage);
                Register("list-style-type", HtmlListStyle.ListStyleType);
                Register("margin", HtmlListStyle.Margin);
                Register("margin-bottom", HtmlListStyle.MarginBottom);
                Register("margin-left", HtmlListStyle.MarginLeft);
                Register("margin-right", HtmlListStyle.MarginRight);
                Register("margin-top", HtmlListStyle.MarginTop);
                Register("overflow-x", HtmlListStyle.OverflowX);
                Register("overflow-y", HtmlListStyle.OverflowY);
                Register("overflow", HtmlListStyle.Overflow);
                Register("padding", HtmlListStyle.Padding);
                Register("padding-bottom", HtmlListStyle.PaddingBottom);
                Register("padding-left", HtmlListStyle.PaddingLeft);
                Register("padding-right", HtmlListStyle.PaddingRight);
                Register("padding-top", HtmlListStyle.PaddingTop);
                Register("position", HtmlListStyle.Position);
                Register("text-align", HtmlListStyle.TextAlign);
                Register("text-decoration", HtmlListStyle.TextDecoration);
                Register("text-overflow", HtmlListStyle.TextOverflow);
                Register("top", HtmlListStyle.Top);
                Register("vertical-align", HtmlListStyle.VerticalAlign);
                Register("visibility", HtmlListStyle.Visibility);
                Register("width", HtmlListStyle.Width);
                Register("white-space", HtmlListStyle.WhiteSpace);
                Register("z-index", HtmlListStyle.ZIndex);
            }

            return names;
        }
    }

    /// <summary>
    /// Returns null for a style with no registered name, since the Hashtable indexer yields null
    /// for a missing key; for example, HtmlListStyle.Width gives "width".
    /// </summary>
    public static string GetStyleName(HtmlListStyle style)
    {
        return (string)StyleNames[style];
    }
}

/*
 * Holds a style container, an option set and an active flag for one layout, creating the style and
 * options on first read so neither getter returns null unless null was set, and builds a path
 * element from the style inside a given rectangle.
 */
using System.Drawing;

internal class LayoutState
{
    private ElementContainer style = null;
    private Element2 options = null;
    private bool isActive;

    public Element2 Options
    {
        get
        {
            if (null == options)
            {
                options = new Element2();
            }
            return options;
        }

        set
        {
            options = value;

        }
    }

    public bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            this.isActive = value;
        }
    }

    public ElementContainer Style
    {
        get
        {
            if (null == style)
            {
                style = new ElementContainer();
            }
            return style;
        }
        set
        {
            style = value;
        }
    }

    public PathElement2 BuildLayout(RenderContext3 font, RectangleF rect, ElementScaler page)
    {
        // The render context's resources and the scaler are wrapped in a session adapter, and a
        // fresh layout builder runs over it on every call, so Setup must come before Build and no
        // builder state carries over between calls.
        SessionAdapter fonta = new SessionAdapter(font.Resources, page);
        LayoutBuilder textManager = new LayoutBuilder(fonta);
        textManager.Setup(Style, rect);
        return textManager.Build();
    }
}

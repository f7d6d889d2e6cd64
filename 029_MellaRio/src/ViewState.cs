/*
 * Plain holder for a view's title, caption, visible, enabled and selected flags, level, border
 * side and owner kind, with no checks in its setters.
 */
using System.Drawing.Drawing2D;

internal class ViewState
{
    private bool visible;
    private bool enabled;
    private bool selected;
    private int level;
    private string title = "";
    private string caption = "";
    private BorderSide style;
    private CodeKind owner;

    /// <summary>
    /// Only the level gets a starting value, 9; the flags start false and the two enums at their
    /// default values.
    /// </summary>
    public ViewState()
    {
        level = 9;
    }

    internal string GetTitle()
    {
        return title;
    }

    /// <summary>
    /// Null is accepted and stored, so GetTitle can return null even though the field starts as an
    /// empty string; SetCaption behaves the same way.
    /// </summary>
    internal void SetTitle(string value)
    {
        title = value;
    }

    internal string GetCaption()
    {
        return caption;
    }

    internal void SetCaption(string value)
    {
        caption = value;
    }

    internal bool GetVisible()
    {
        return visible;
    }

    internal void SetVisible(bool value)
    {
        visible = value;
    }

    internal bool GetEnabled()
    {
        return enabled;
    }

    internal void SetEnabled(bool value)
    {
        enabled = value;
    }

    internal bool GetSelected()
    {
        return selected;
    }

    internal void SetSelected(bool value)
    {
        selected = value;
    }

    internal int GetLevel()
    {
        return level;
    }

    internal void SetLevel(int value)
    {
        level = value;
    }

    internal BorderSide GetStyle()
    {
        return style;
    }

    internal void SetStyle(BorderSide value)
    {
        style = value;
    }

    internal CodeKind GetOwner()
    {
        return owner;
    }

    internal void SetOwner(CodeKind value)
    {
        owner = value;
    }
}

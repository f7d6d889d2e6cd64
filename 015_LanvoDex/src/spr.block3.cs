/*
 * Holds a rectangle's width, height, left and top, and exposes a Changed event. The setters raise
 * nothing, so callers must call RaiseChanged after changing values to notify listeners.
 */
using System;

internal class ChangeNotifier2
{
    private int m_width;

    private int m_height;

    private int m_left;

    private int m_top;

    public event EventHandler Changed;

    public int Width
    {
        get { return m_width; }
        set { m_width = value; }
    }

    public int Height
    {
        get { return m_height; }
        set { m_height = value; }
    }

    public int Left
    {
        get { return m_left; }
        set { m_left = value; }
    }

    public int Top
    {
        get { return m_top; }
        set { m_top = value; }
    }

    public void RaiseChanged()
    {
        // With no handlers attached, Changed is null and nothing is raised.
        if (Changed != null)
        {
            Changed(this, new EventArgs());
        }
    }
}

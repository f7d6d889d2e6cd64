/*
 * Carries text formatting for a LogarithmicAxis: font, color, caption, width, depth and an enabled
 * flag. Font, color and depth each stay automatic until they are set explicitly. The font is
 * copied lazily from the axis owner's font, the color comes from the owner's palette, and depth
 * reads as 0. Dispose releases any font held in the field, once.
 */
using System;
using System.Drawing;

internal partial class ItemTextFormat : IDisplayItem
{
    private LogarithmicAxis context;
    private Font font;
    private bool isAutoColor;
    private Color color;
    private string caption;
    private int width;
    private int depth;
    private bool isEnabled;
    private int index;
    private bool disposed;
    private bool autoText = true;
    private bool isAutoDepth = true;

    internal ItemTextFormat(LogarithmicAxis axis)
    {
        int key = 9;
        context = axis;
        isAutoColor = true;
        color = axis.Owner2().StyleSetHost().Palette.GetColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        caption = "";
        width = 100;
        depth = 0;
    }

    internal LogarithmicAxis GetContext()
    {
        return context;
    }

    public Font Font()
    {
            // The first call copies the owner's font and also applies the owner's color, which
            // takes ForeColor out of automatic mode.
            if (font == null)
            {
                font = RenderHelpers.CloneFont(GetContext().Owner2().FontValue());
                ForeColor(context.Owner2().ColorValue());
            }

            return font;
        }

    public void Font(Font value)
    { font = value; }

    public Color ForeColor()
    {
            int key = 9;
            if (!isAutoColor)
            {
                return color;
            }
            // The automatic color branch depends on the owner's ActivePage(): 40 takes the first
            // branch and 41 the second. Both branches read the palette with key 9.
            if (context.Owner2().ActivePage() <= 40)
            {
                return context.Owner2().StyleSetHost().Palette.GetColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            return context.Owner2().StyleSetHost().Palette.GetColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

    public void ForeColor(Color value)
    {
            isAutoColor = false;
            color = value;
        }

    public string Caption()
    { return caption; }

    public void Caption(string value)
    { caption = value; }

    public bool IsAutoText
    {
        get { return autoText; }
        set { autoText = value; }
    }

    public int Width()
    { return width; }

    /// <summary>
    /// This setter is write-only and stores into the same field that Width() returns, so
    /// ZoomPercent = 150 makes Width() return 150.
    /// </summary>
    public int ZoomPercent
    {
        set { width = value; }
    }

    public int Depth()
    {
            // While depth is automatic, 0 is reported whatever value is stored.
            if (isAutoDepth)
            {
                return 0;
            }

            return depth;
        }

    public void Depth(int value)
    {
            depth = value;
            isAutoDepth = false;
        }

    public bool IsEnabled()
    { return isEnabled; }

    public void IsEnabled(bool value)
    { isEnabled = value; }

    /// <summary>
    /// IsFocused reports the automatic-depth flag, which IsVisible(bool) sets. Passing true also
    /// resets depth to 0, and passing false makes Depth() return the stored depth.
    /// </summary>
    public bool IsFocused()
    { return isAutoDepth; }

    public void IsVisible(bool value)
    {
            isAutoDepth = value;
            if (value)
            {
                depth = 0;
            }
        }

    internal int Index
    {
        get { return index; }
        set { index = value; }
    }

    internal float GetPointSize()
    {
        // Measures Font() through the owner's canvas context and rounds the height up to a whole
        // number. The call may trigger the lazy font copy.
        return RenderHelpers.CeilingToInt(
            context.Owner2().Canvas.Context().GetFontHeight(Font()));
    }

    ~ItemTextFormat()
    {
        Dispose12(false);
    }

    public void Dispose()
    {
        Dispose12(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose12(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        // Only the disposing path frees the font, and the finalizer leaves it alone.
        if (disposing && font != null)
        {
            font.Dispose();
        }
        disposed = true;
    }
}

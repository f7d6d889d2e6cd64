/*
 * Lays out and paints a text box that can be rotated, drawn either as plain text or as a list of
 * formatted runs, on a page preview canvas. The CellViewport supplies the font, fill, line and
 * bounds and is disposed along with this object. MeasureRotatedSize must run before Draw: it
 * stores the unrotated text size that Draw uses as its paint rectangle, and returns the box that
 * holds the rotated text. Draw temporarily changes the canvas transform and text rendering hint,
 * then restores both.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RotatedTextBox : IDocumentSession
{
    private CellViewport viewport;
    private int rotation;
    private string text;
    private PatternKind horizontalAlignment;
    private PatternKind verticalAlignment;
    private TextItemCollection2 textRuns;
    /// <summary>
    /// Starts true and becomes false as soon as Rotation(int) is called, even when the value set is
    /// 0.
    /// </summary>
    internal bool rotationIsDefault;
    /// <summary>
    /// The unrotated size from the last MeasureRotatedSize call. It stays Size.Empty until that
    /// call, so an earlier Draw paints a zero-sized area.
    /// </summary>
    private Size textSize;
    private bool disposed;

    internal RotatedTextBox(PagePreview preview, object owner, AreaKind areaKind, BrushStyle brushStyle)
    {
        rotationIsDefault = true;
        textSize = Size.Empty;
        viewport = new CellViewport(preview, owner, areaKind, brushStyle);
        rotation = 0;
        text = "";
        viewport.Fill().FillType = TextAlign.Left;
        horizontalAlignment = PatternKind.Center;
        verticalAlignment = PatternKind.Center;
        viewport.Line.Kind(TextAlign.Left);
        textRuns = new TextItemCollection2();
    }

    /// <summary>
    /// The finalizer passes false, so the viewport is not disposed from the finalizer thread.
    /// </summary>
    ~RotatedTextBox()
    {
        Dispose15(false);
    }

    internal CellViewport Context()
    {
        return viewport;
    }

    public ITextLayout TextFormat()
    {
        return viewport;
    }

    public int Rotation()
    {
        return rotation;
    }

    public void Rotation(int value)
    {
        rotation = value;
        rotationIsDefault = false;
    }

    public string Title()
    {
        return text;
    }

    public void Text(string value)
    {
        text = value;
    }

    public PatternKind HorizontalAlignment()
    {
        return horizontalAlignment;
    }

    public void HorizontalAlignment(PatternKind value)
    {
        horizontalAlignment = value;
    }

    public PatternKind Secondary()
    {
        return verticalAlignment;
    }

    public void ApplyPrimary(PatternKind value)
    {
        verticalAlignment = value;
    }

    public ITextRunCollection TextRuns()
    {
        return textRuns;
    }

    internal bool HasItems()
    {
        return textRuns.Count > 0;
    }

    internal bool HasText()
    {
        if (text == null)
        {
            return false;
        }
        if (text.Length <= 0)
        {
            return false;
        }
        return true;
    }

    internal void Draw()
    {
        if (!HasText())
        {
            return;
        }
        // Nothing is painted when the source is a LogarithmicAxis and the overlay host reports
        // empty bounds.
        if (viewport.Source is LogarithmicAxis && viewport.Preview().OverlayHost().IsBoundsEmpty())
        {
            return;
        }
        Canvas canvas = viewport.Preview().Canvas;
        // The hint is saved here because it is switched to anti-aliasing only when both the canvas
        // host fill and this box's fill are transparent. It is restored at the end under the same
        // test.
        TextRenderingHint oldHint = viewport.Preview().Canvas.TextRenderingHint();
        if (viewport.Preview().CanvasHost().Fill().IsTransparent && viewport.Fill().IsTransparent)
        {
            canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        viewport.UpdateBounds();
        int centerX = viewport.Bounds.X + viewport.Bounds.Width / 2;
        int centerY = viewport.Bounds.Y + viewport.Bounds.Height / 2;
        // The rectangle is centred on the origin, and the origin is then moved to the viewport
        // centre. Rotating after that turns the text about its own centre. For example, with a
        // 40x10 textSize the rectangle spans (-20,-5) to (20,5).
        RectangleF area = new RectangleF((float)(-textSize.Width / 2), (float)(-textSize.Height / 2), (float)textSize.Width, (float)textSize.Height);
        canvas.TranslateTransform((float)centerX, (float)centerY);
        canvas.RotateTransform((-Rotation()));
        viewport.Line.DrawRectangle(area);
        viewport.Fill().FillArea(area);

        if (HasItems())
        {
            TextAlignment alignment = new TextAlignment();
            alignment.Horizontal(RotatedTextHelper.ToStringAlignment(HorizontalAlignment()));
            alignment.Vertical(RotatedTextHelper.ToStringAlignment(Secondary()));
            TextBlockLayout layout = new TextBlockLayout(area, alignment, TextRuns(), Context().Font());
            layout.Draw(canvas);
        }
        else
        {
            RotatedTextHelper.DrawRotatedTextBounds(canvas, area, Title(), 0, viewport.Font(), viewport.Color(), HorizontalAlignment(), Secondary());
        }

        // This clears the translation and rotation above, along with any transform that was set
        // before Draw.
        canvas.ResetTransform();
        if (viewport.Preview().CanvasHost().Fill().IsTransparent && viewport.Fill().IsTransparent)
        {
            canvas.SetTextRenderingHint(oldHint);
        }
    }

    internal Size MeasureRotatedSize(SizeF bounds)
    {
        Size size = Size.Empty;
        if (HasItems())
        {
            TextAlignment alignment = new TextAlignment();
            alignment.Horizontal(StringAlignment.Center);
            alignment.Vertical(StringAlignment.Center);
            RectangleF area = new RectangleF(0f, 0f, bounds.Width, bounds.Height);
            TextBlockLayout layout = new TextBlockLayout(area, alignment, TextRuns(), Context().Font());
            RectangleF measured = layout.Layout(Context().Preview().Canvas);
            size = new Size((int)(measured.Width + 0.5), (int)(measured.Height + 0.5));
        }
        else
        {
            Canvas canvas = viewport.Preview().Canvas;
            // Repeated trailing copies of the string from GetString("", 9) are removed before
            // measuring, one character at a time. This only matches when that string is one
            // character long.
            if (Title().Length > 0 && Title().Substring(Title().Length - 1, 1) == RecordTableEnumerator.GetString("", 9))
            {
                string trimmed = Title().Substring(0, Title().Length - 1);
                while (trimmed.Length > 0 && trimmed.Substring(trimmed.Length - 1, 1) == RecordTableEnumerator.GetString("", 9))
                {
                    trimmed = trimmed.Substring(0, trimmed.Length - 1);
                }
                size = RotatedTextHelper.MeasureRotatedTextArea(canvas, trimmed, 0, viewport.Font(), bounds, HorizontalAlignment(), Secondary());
            }
            else
            {
                size = RotatedTextHelper.MeasureRotatedTextArea(canvas, Title(), 0, viewport.Font(), bounds, HorizontalAlignment(), Secondary());
            }

            // lineSize is the size of that string measured alone, which stands for one line.
            // textExtent is the text's unwrapped width.
            Size lineSize = RotatedTextHelper.MeasureRotatedTextArea(canvas, RecordTableEnumerator.GetString("", 9), 0, viewport.Font(), bounds, HorizontalAlignment(), Secondary());
            Size textExtent = RotatedTextHelper.MeasureTextSize(canvas, text, TextFormat().GetFont());
            // When the measured text is taller than one line, contains none of that string, and
            // fits the preview width unwrapped, the box is made one line tall and twice as wide.
            // The width is capped at the preview width minus lineSize.Width. For example, a 100x40
            // size with a 10x20 lineSize in a 180-wide preview becomes 170x20.
            if (lineSize.Height < size.Height
                && !Title().Contains(RecordTableEnumerator.GetString("", 9))
                && viewport.Preview().Width() > textExtent.Width)
            {
                size.Height = lineSize.Height;
                size.Width = 2 * size.Width;
                if (size.Width > viewport.Preview().Width() - lineSize.Width)
                {
                    size.Width = viewport.Preview().Width() - lineSize.Width;
                }
            }
        }

        // The returned size is the axis-aligned box around the rotated rectangle. For example,
        // 100x20 at 30 degrees gives width (int)(86.6+10+0.5)=97 and height (int)(50+17.3+0.5)=67.
        // At 90 degrees it gives 20x100.
        textSize = size;
        double angle = rotation * Math.PI / 180d;
        int width = (int)(size.Width * Math.Abs(Math.Cos(angle)) + size.Height * Math.Abs(Math.Sin(angle)) + 0.5);
        int height = (int)(size.Width * Math.Abs(Math.Sin(angle)) + size.Height * Math.Abs(Math.Cos(angle)) + 0.5);
        return new Size(width, height);
    }

    public void Dispose()
    {
        Dispose15(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag turns repeated calls into no-ops. The viewport is released only when the
    /// call comes from Dispose(), not from the finalizer.
    /// </summary>
    protected virtual void Dispose15(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        if (disposing && viewport != null)
        {
            viewport.Dispose();
        }
        disposed = true;
    }
}

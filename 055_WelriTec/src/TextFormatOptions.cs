/*
 * A plain holder of text layout and drawing settings, exposed as public fields with no behavior,
 * so callers set whichever fields they need.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Rendering;

/// <summary>
///     Options for laying out and drawing text.
/// </summary>
internal class TextFormatOptions
{
    public DrawingTextDirection TextDirection;
    public System.Drawing.RectangleF Bounds;
    public VerticalAlignment VerticalAnchor;
    public HorizontalAlignment HorizontalAnchor;
    public PageSetup PageLayout;
    public bool IsEnabled;
    public float Spacing;
    public Paddings Padding;
    /// <summary>
    /// Starts at 1 rather than 0; every other field keeps its type's default until it is assigned.
    /// </summary>
    public float Scale = 1f;
}

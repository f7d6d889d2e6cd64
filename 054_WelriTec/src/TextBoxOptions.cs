/*
 * Plain settings for laying out and drawing a text box; every field is public, and each field the
 * caller does not set keeps its default value, except Scale, which starts at 1.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Rendering;
using WelriTec.Formatting;

class TextBoxOptions
{
    public DrawingTextDirection Direction;
    public RectangleF Bounds;
    public WelriTec.Documents.VerticalAlignment VerticalAlignment;
    public WelriTec.Documents.HorizontalAlignment HorizontalAlignment;
    public PageSetup Page;
    public bool WrapText;
    public float Rotation;
    public Paddings Insets;
    public float Scale = 1.0f;
}

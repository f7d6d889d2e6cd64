/*
 * Plain mutable holder of the settings used to lay out a block of text within its bounds. Nothing
 * here is checked or derived; Scale starts at 1, and Entries stays null until assigned.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;

internal class TextLayoutInfo
{
    public WelriTec.Rendering.DrawingTextDirection TextDirection;
    public RectangleF Bounds;
    public WelriTec.Documents.VerticalAlignment VerticalAlign;
    public WelriTec.Documents.HorizontalAlignment HorizontalAlign;
    public PageSetup PageLayout;
    public bool AllowOverflow;
    public float Spacing;
    public Paddings Margins;
    public List<LayoutEntry> Entries;
    public float Scale = 1;
}

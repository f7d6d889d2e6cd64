/*
 * Represents a block of text lines drawn with one font, with bounds found by measuring every line.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class PsMultilineText : DrawableElement
{
    /// <summary>
    /// Created once and shared by every instance as the starting font until Font is set.
    /// </summary>
    private static readonly CodeKey DefaultFont =
        ((FontProvider)FontFactory.Instance()).CreateFont(PdfNamedAction.DecodeString("", 17), 12.0f, FontStyle.Regular);

    private readonly ArrayList lines;
    private CodeKey font = DefaultFont;
    private readonly int index;

    /// <summary>
    /// The X position is moved left by 1.75, which is half of the 3.5 added to the width in
    /// ComputeBounds.
    /// </summary>
    public PsMultilineText(PointF dimensions, string fontName, ArrayList symbolAndChars, int codeLength)
        : base(new PointF(dimensions.X - 1.75f, dimensions.Y), fontName)
    {
        lines = symbolAndChars;
        index = codeLength;
    }

    public CodeKey Font
    {
        get { return font; }
        set { font = value; }
    }

    public ArrayList Lines
    {
        get { return lines; }
    }

    public int Index
    {
        get { return index; }
    }

    public override RectangleF ComputeBounds()
    {
        float num1 = font.GetLineHeight();
        float num2 = font.GetLineHeight();
        for (int i = 0; i < lines.Count; ++i)
        {
            SizeF sizeF = font.MeasureString((string)lines[i]);
            if (sizeF.Width > num1)
                num1 = sizeF.Width;
            if (sizeF.Height > num2)
                num2 = sizeF.Height;
        }
        return new RectangleF(GetPosition(), new SizeF(num1 + 3.5f, num2));
    }

    public override void Accept(IElementVisitor processor)
    {
        processor.Visit(this);
    }
}

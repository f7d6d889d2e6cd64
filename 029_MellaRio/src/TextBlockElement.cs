/*
 * Lays out and draws one piece of split text as a positioned text element. The constructor
 * measures the segment once and stores the result in OffsetX and OffsetY, while Translate later
 * draws it at a given point. Measuring and drawing both build their font through CreateFont from
 * the segment owner's size, style flags and name.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class TextBlockElement : PositionedElement
{
	private SplitSegment segment;

	public TextBlockElement(SplitSegment source)
	{
		SizeF sizeF;
		segment = source;
		// For this special text the size is measured with that string, after which the text is
		// cleared and the width set to 0, so only its height is kept.
		if (segment.Text == RecordTableEnumerator.GetString("", 15))
		{
			segment.Text = RecordTableEnumerator.GetString("", 15);
			sizeF = MeasureText(segment);
			segment.Text = "";
			sizeF.Width = 0f;
		}
		else
		{
			sizeF = MeasureText(source);
		}
		// OffsetX receives the measured height and OffsetY the width.
		OffsetX = sizeF.Height;
		OffsetY = sizeF.Width;
	}

	public override void Translate(ref ShapeGroup context, PointF location)
	{
		float x = location.X;
		float y = location.Y;
		DrawText(ref context, segment, new PointF(x, y));
	}

	private SizeF MeasureText(SplitSegment source)
	{
		FontCache font = CreateFont(source);
		TextElement2 element = new TextElement2(font.ToDescriptor(), Color.Black, new PointF(0f, 0f), source.Text, source.Owner.IsSuperscript(), source.Owner.IsSubscript());
		SizeF sizeF = element.MeasureSize();
		float width = sizeF.Width;
		// The height comes from a fixed sample string, so every segment in the same font gets the
		// same line height whatever its text; the font size is truncated to an int here.
		Size size = TextMetrics.MeasureTextSize(font.Name, (int)font.Size, RecordTableEnumerator.GetString("", 17), font.Style);
		return new SizeF(width, size.Height);
	}

	private void DrawText(ref ShapeGroup context, SplitSegment source, PointF location)
	{
		FontCache font = CreateFont(source);
		// Empty text adds nothing to the group.
		if (source.Text.Length <= 0)
		{
			return;
		}
		Color color = Color.FromArgb(255, source.Owner.Color().R, source.Owner.Color().G, source.Owner.Color().B);
		source.Text = source.Text.Replace('\r', ' ');
		// The y position is raised by the font's Descent2, and carriage returns have already been
		// replaced with spaces.
		TextElement2 element = new TextElement2(font.ToDescriptor(), color, new PointF(location.X, location.Y - font.Descent2), source.Text, source.Owner.IsSuperscript(), source.Owner.IsSubscript());
		element.Underline = (int)source.Owner.UnderlineKind();
		context.Add(element);
	}

	private FontCache CreateFont(SplitSegment source)
	{
		// The size is clamped to at least 1; each set flag ORs in its style, and Regular adds no
		// bits.
		float size = Math.Max(1f, source.Owner.IntegerSize());
		FontStyle style = (source.Owner.IsBold() ? FontStyle.Bold : FontStyle.Regular)
			| (source.Owner.IsItalic() ? FontStyle.Italic : FontStyle.Regular)
			| (source.Owner.IsStrikeout() ? FontStyle.Strikeout : FontStyle.Regular)
			| ((source.Owner.UnderlineKind() != 0) ? FontStyle.Underline : FontStyle.Regular);
		return FontCache.GetCached(source.Owner.FontName(), size, style);
	}
}

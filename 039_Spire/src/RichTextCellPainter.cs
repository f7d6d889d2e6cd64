/*
 * Paints a rich-text cell by laying out a RichTextBox that hosts the cell's FlowDocument and
 * drawing it as a VisualBrush over the cell rectangle. DrawCellBackground builds the brush and
 * returns the configured text margin, which a caller can pass to DeflateByMargin to get the inner
 * text area.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Spire.Spreadsheet.Grid;

internal class RichTextCellPainter
{
	private Dictionary<Size, VisualBrush> brushCache = new Dictionary<Size, VisualBrush>();

	private Thickness textMargin = new Thickness(0.0);

	public Thickness TextMargin
	{
		get
		{
			return textMargin;
		}
		set
		{
			textMargin = value;
		}
	}

	public Thickness DrawCellBackground(DrawingContext drawingContext, Rect cellRect, GridStyleInfo style)
	{
		VisualBrush brush = CreateBrush(cellRect.Size, style);
		drawingContext.DrawRectangle(brush, null, cellRect);
		return textMargin;
	}

	/// <summary>
	/// Shrinks the rectangle by the margin on all four sides. For example, (10,20,100,50) with a
	/// margin of 5 on every side gives (15,25,90,40). An empty rectangle, or one too small for the
	/// margins (height 10 with top+bottom 10), returns a zero rectangle.
	/// </summary>
	public Rect DeflateByMargin(Rect rect, Thickness margin)
	{
		if (rect.IsEmpty || rect.Height <= margin.Top + margin.Bottom || rect.Width <= margin.Left + margin.Right)
		{
			return new Rect(0.0, 0.0, 0.0, 0.0);
		}
		rect.Height -= margin.Bottom + margin.Top;
		rect.Y += margin.Top;
		rect.Width -= margin.Right + margin.Left;
		rect.X += margin.Left;
		return rect;
	}

	/// <summary>
	/// Client-area animation is switched off while the editor is built and laid out, and the
	/// finally block restores the previous setting even if layout throws.
	/// </summary>
	private VisualBrush CreateBrush(Size size, GridStyleInfo style)
	{
		bool animationEnabled = WpfHelper.IsClientAreaAnimationEnabled();
		try
		{
			WpfHelper.SetClientAreaAnimationEnabled(false);
			FlowDocument document = style.CellValue as FlowDocument;
			RichTextBox richTextBox = new RichTextBox();
			// A FlowDocument can belong to only one RichTextBox, so a document that is already
			// hosted is rendered through its existing parent.
			if (document.Parent == null)
			{
				richTextBox.Document = document;
			}
			else
			{
				richTextBox = document.Parent as RichTextBox;
			}
			richTextBox.Background = Brushes.Transparent;
			richTextBox.BorderThickness = new Thickness(0.0);
			richTextBox.BeginInit();
			richTextBox.Width = size.Width;
			richTextBox.Height = size.Height;
			// Right-to-left cells are mirrored horizontally by scaling X by -1.
			if (style.FlowDirection == FlowDirection.RightToLeft)
			{
				richTextBox.LayoutTransform = new ScaleTransform(-1.0, 1.0);
			}
			richTextBox.EndInit();
			richTextBox.Measure(size);
			richTextBox.Arrange(new Rect(size));
			VisualBrush visualBrush = new VisualBrush();
			visualBrush.Visual = richTextBox;
			brushCache[size] = visualBrush;
			return visualBrush;
		}
		finally
		{
			WpfHelper.SetClientAreaAnimationEnabled(animationEnabled);
		}
	}
}

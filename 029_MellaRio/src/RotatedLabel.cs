/*
 * Draws and measures outlined or rotated text, picks readable contrast colors, and fills
 * fixed-layout binary records. OutlinedTextRenderer must get its colors and offsets from one of
 * its two style setters before its draw methods have any effect. RotatedLabel caches the unrotated
 * size in MeasureLabel, and RenderLabel centers and rotates that cached rectangle, so measuring
 * must come first. ContrastHelper picks a color by comparing brightness with one shared threshold.
 * Each record class sets a numeric code and writes values into its Data buffer at fixed byte
 * offsets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class OutlinedTextRenderer : TextBase
{
	/// <summary>
	/// Only used when useSolidFill is true. fillBrush is only used when it is false, and each
	/// setter switches the flag to its own mode.
	/// </summary>
	protected Color fillColor;

	protected Color outlineColor;

	protected int outlineWidth;

	/// <summary>
	/// stepX and stepY start at zero, so the draw methods loop zero times and draw nothing until a
	/// setter gives both offsets a nonzero value.
	/// </summary>
	protected int stepX;

	protected int stepY;

	protected Brush fillBrush;

	protected bool useSolidFill;

	public OutlinedTextRenderer()
	{
		outlineWidth = 2;
		fillBrush = null;
		useSolidFill = true;
	}

	public void SetColorStyle(Color fill, Color outline, int width, int offsetX, int offsetY)
	{
		fillColor = fill;
		useSolidFill = true;
		outlineColor = outline;
		outlineWidth = width;
		stepX = offsetX;
		stepY = offsetY;
	}

	/// <summary>
	/// The brush is used as given and is never disposed here, so the caller keeps ownership and
	/// must keep it alive while drawing.
	/// </summary>
	public void SetBrushStyle(Brush fill, Color outline, int width, int offsetX, int offsetY)
	{
		fillBrush = fill;
		useSolidFill = false;
		outlineColor = outline;
		outlineWidth = width;
		stepX = offsetX;
		stepY = offsetY;
	}

	public bool DrawStringAtPoint(Canvas context, FontFamily family, FontStyle style, int emSize, string text, Point origin, StringFormat format)
	{
		// The copy count is the smaller offset magnitude. For example, stepX=4 and stepY=2 give 2
		// copies, while stepX=4 and stepY=0 give none.
		int steps = Math.Min(Math.Abs(stepX), Math.Abs(stepY));
		for (int step = 0; step < steps; step++)
		{
			GraphicsPath path = new GraphicsPath();
			// Integer division spreads the copies toward the negated offset. With stepX=4, stepY=2
			// and steps=2, step 0 is drawn at the origin and step 1 at (-2,-1), and each later
			// copy paints over the earlier ones.
			path.AddString(text, family, (int)style, emSize, new Point(origin.X + step * -stepX / steps, origin.Y + step * -stepY / steps), format);
			Pen pen = new Pen(outlineColor, outlineWidth);
			pen.LineJoin = LineJoin.Round;
			// The outline is stroked before the fill, so the fill covers the inner half of the
			// pen-centered stroke and only the outer half stays visible. Round joins keep sharp
			// glyph corners from spiking.
			context.DrawPath(pen, path);
			if (useSolidFill)
			{
				// The solid brush is created and disposed for every copy.
				using (SolidBrush brush = new SolidBrush(fillColor))
				{
					context.FillPath(brush, path);
				}
			}
			else
			{
				context.FillPath(fillBrush, path);
			}
			pen.Dispose();
			path.Dispose();
		}
		return true;
	}

	public bool DrawStringInRectangle(Canvas context, FontFamily family, FontStyle style, int emSize, string text, Rectangle layoutRect, StringFormat format)
	{
		int steps = Math.Min(Math.Abs(stepX), Math.Abs(stepY));
		for (int step = 0; step < steps; step++)
		{
			GraphicsPath path = new GraphicsPath();
			// This works like the point variant but shifts the whole layout rectangle and keeps
			// its size, so wrapping and alignment are the same for every copy.
			path.AddString(text, family, (int)style, emSize, new Rectangle(layoutRect.X + step * -stepX / steps, layoutRect.Y + step * -stepY / steps, layoutRect.Width, layoutRect.Height), format);
			Pen pen = new Pen(outlineColor, outlineWidth);
			pen.LineJoin = LineJoin.Round;
			context.DrawPath(pen, path);
			if (useSolidFill)
			{
				using (SolidBrush brush = new SolidBrush(fillColor))
				{
					context.FillPath(brush, path);
				}
			}
			else
			{
				context.FillPath(fillBrush, path);
			}
			pen.Dispose();
			path.Dispose();
		}
		return true;
	}

	public bool MeasureStringAtPoint(Canvas context, FontFamily family, FontStyle style, int emSize, string text, Point origin, StringFormat format, ref float offsetX, ref float offsetY)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddString(text, family, (int)style, emSize, origin, format);
		// The outputs are seeded with the origin before the helper, which may update them through
		// ref. On failure the method returns false and the outputs keep whatever the helper left.
		offsetX = origin.X;
		offsetY = origin.Y;
		bool found = GraphicsPathHelper.GetPathMinOffset(context, path, ref offsetX, ref offsetY);
		path.Dispose();
		if (!found)
		{
			return false;
		}
		float penX = 0f;
		float penY = 0f;
		// The outline width is converted as an X distance, with Y set to 0. The converted X value
		// is then added to both outputs.
		if (!GraphicsPathHelper.ConvertToDeviceUnits(context, outlineWidth, 0f, ref penX, ref penY))
		{
			return false;
		}
		offsetX = offsetX + penX;
		offsetY = offsetY + penX;
		return true;
	}

	public bool MeasureStringInRectangle(Canvas context, FontFamily family, FontStyle style, int emSize, string text, Rectangle layoutRect, StringFormat format, ref float offsetX, ref float offsetY)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddString(text, family, (int)style, emSize, layoutRect, format);
		// Unlike the point variant, the outputs are seeded with the rectangle's width and height,
		// not its position.
		offsetX = layoutRect.Width;
		offsetY = layoutRect.Height;
		bool found = GraphicsPathHelper.GetPathMinOffset(context, path, ref offsetX, ref offsetY);
		path.Dispose();
		if (!found)
		{
			return false;
		}
		float penX = 0f;
		float penY = 0f;
		if (!GraphicsPathHelper.ConvertToDeviceUnits(context, outlineWidth, 0f, ref penX, ref penY))
		{
			return false;
		}
		offsetX = offsetX + penX;
		offsetY = offsetY + penX;
		return true;
	}
}

internal class RotatedLabel : DisposableBase
{
	private LayoutState layout;

	private int rotation;

	private string text;

	private TextAlignment horizontalAlignment;

	private TextAlignment verticalAlignment;

	private DisposableList effects;

	/// <summary>
	/// Starts true and is cleared only by the Rotation setter in this class.
	/// </summary>
	internal bool autoSize;

	/// <summary>
	/// Holds the unrotated size from the last MeasureLabel call. It stays Size.Empty until then,
	/// and RenderLabel would then draw into a zero-size rectangle.
	/// </summary>
	private Size textSize;

	private bool disposed;

	internal RotatedLabel(SheetPreview preview, object owner, LayoutOptions options, ColorKind2 colorKind)
	{
		autoSize = true;
		textSize = Size.Empty;
		layout = new LayoutState(preview, owner, options, colorKind);
		rotation = 0;
		text = "";
		layout.GetFrame().SetStyle(BorderStyle7.None);
		horizontalAlignment = TextAlignment.Center;
		verticalAlignment = TextAlignment.Center;
		layout.GetFill().SetStyle(BorderStyle7.None);
		effects = new DisposableList();
	}

	~RotatedLabel()
	{
		// Passes false, so the finalizer only marks the label disposed and never touches layout.
		Dispose4(false);
	}

	internal LayoutState TextShape
	{
		get
		{
			return layout;
		}
	}

	public IRenderHost RenderHost
	{
		get
		{
			return layout;
		}
	}

	public int Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
			autoSize = false;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public TextAlignment HorizontalAlignment
	{
		get
		{
			return horizontalAlignment;
		}
		set
		{
			horizontalAlignment = value;
		}
	}

	public TextAlignment VerticalAlignment
	{
		get
		{
			return verticalAlignment;
		}
		set
		{
			verticalAlignment = value;
		}
	}

	public EffectList Effects
	{
		get
		{
			return effects;
		}
	}

	internal bool HasEffects
	{
		get
		{
			return effects.Count > 0;
		}
	}

	internal bool HasText
	{
		get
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
	}

	internal void RenderLabel()
	{
		if (!HasText)
		{
			return;
		}
		// Nothing is drawn for a label whose parent is an AxisRange while the overlay view is
		// active.
		if (layout.GetParent() is AxisRange && layout.GetPreview().GetOverlayView().IsActive())
		{
			return;
		}
		Canvas context = layout.GetPreview().GetRenderContext();
		// The previous hint is saved before anti-aliasing is switched on. It is restored only
		// under the same visibility test, which is checked again after drawing.
		TextRenderingHint previousHint = layout.GetPreview().GetRenderContext().GetTextRenderingHint();
		if (layout.GetPreview().GetSheetView().GetFrame().IsVisible() && layout.GetFrame().IsVisible())
		{
			context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		layout.UpdateBounds();
		int centerX = layout.Bounds.X + layout.Bounds.Width / 2;
		int centerY = layout.Bounds.Y + layout.Bounds.Height / 2;
		// Integer halving places the text rectangle around the origin. For example, a width of 101
		// gives X=-50, so the rectangle spans -50 to 51.
		RectangleF rect = new RectangleF((float)(-textSize.Width / 2), (float)(-textSize.Height / 2), textSize.Width, textSize.Height);
		// Translating before rotating makes the rotation pivot on the center of the layout bounds,
		// and the angle passed is the negated Rotation.
		context.TranslateTransform(centerX, centerY);
		context.RotateTransform(-Rotation);
		layout.GetFrame().SetBounds(rect);
		layout.GetShape().SetBounds(rect);
		if (HasEffects)
		{
			TextFormat format = new TextFormat();
			// Drawing with effects uses the alignment properties, even though MeasureLabel centers
			// the runs when it measures them.
			format.Alignment = TextMeasurer.ToStringAlignment(HorizontalAlignment);
			format.LineAlignment = TextMeasurer.ToStringAlignment(VerticalAlignment);
			RichTextLayout richText = new RichTextLayout(rect, format, Effects, TextShape.GetFont());
			richText.Draw(context);
		}
		else
		{
			TextMeasurer.DrawText(context, rect, Text, 0, layout.GetFont(), layout.GetTextColor(), HorizontalAlignment, VerticalAlignment);
		}
		// This sets the canvas to the identity transform, not to whatever transform it had before
		// RenderLabel.
		context.ResetTransform();
		if (layout.GetPreview().GetSheetView().GetFrame().IsVisible() && layout.GetFrame().IsVisible())
		{
			context.SetTextRenderingHint(previousHint);
		}
	}

	internal Size MeasureLabel(SizeF available)
	{
		Size size = Size.Empty;
		if (!HasEffects)
		{
			size = TextMeasurer.MeasureText(layout.GetPreview().GetRenderContext(), Text, 0, layout.GetFont(), available, HorizontalAlignment, VerticalAlignment);
			textSize = size;
			double angle = (double)rotation * Math.PI / 180.0;
			// Returns the bounding box of the rotated rectangle, w|cos|+h|sin| by w|sin|+h|cos|,
			// rounded by adding 0.5 and truncating. For example, 100x20 at 90 degrees gives
			// 20x100, and at 45 degrees 120*0.7071+0.5 truncates to 85 for both sides.
			int width = (int)((double)size.Width * Math.Abs(Math.Cos(angle)) + (double)size.Height * Math.Abs(Math.Sin(angle)) + 0.5);
			int height = (int)((double)size.Width * Math.Abs(Math.Sin(angle)) + (double)size.Height * Math.Abs(Math.Cos(angle)) + 0.5);
			return new Size(width, height);
		}
		TextFormat format = new TextFormat();
		// Measurement with effects always centers the runs and ignores the alignment properties.
		format.Alignment = StringAlignment.Center;
		format.LineAlignment = StringAlignment.Center;
		RectangleF rect = new RectangleF(0f, 0f, available.Width, available.Height);
		RichTextLayout richText = new RichTextLayout(rect, format, Effects, TextShape.GetFont());
		RectangleF arranged = richText.ArrangeRuns(TextShape.GetPreview().GetRenderContext());
		// The arranged size is rounded half-up by adding 0.5 and truncating, which holds for
		// nonnegative sizes.
		size = new Size((int)((double)arranged.Width + 0.5), (int)((double)arranged.Height + 0.5));
		textSize = size;
		double rotatedAngle = (double)rotation * Math.PI / 180.0;
		int rotatedWidth = (int)((double)size.Width * Math.Abs(Math.Cos(rotatedAngle)) + (double)size.Height * Math.Abs(Math.Sin(rotatedAngle)) + 0.5);
		int rotatedHeight = (int)((double)size.Width * Math.Abs(Math.Sin(rotatedAngle)) + (double)size.Height * Math.Abs(Math.Cos(rotatedAngle)) + 0.5);
		return new Size(rotatedWidth, rotatedHeight);
	}

	public void Dispose()
	{
		Dispose4(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose4(bool disposing)
	{
		// The disposed flag makes repeated calls do nothing, and only layout is released.
		if (disposed)
		{
			return;
		}
		if (disposing && layout != null)
		{
			layout.Dispose();
		}
		disposed = true;
	}
}

internal struct ContrastHelper
{
	private static readonly float brightnessThreshold;

	public static Color GetReadableColor(ContrastStyle style, Color color)
	{
		if (style == ContrastStyle.AutoMinor || style == ContrastStyle.AutoMajor)
		{
			// Auto styles are first turned into a concrete darken or lighten style, keeping their
			// Minor or Major strength.
			style = ResolveAutoStyle(color, style);
		}
		float amount = 0f;
		switch (style)
		{
		case ContrastStyle.None:
			return Color.Transparent;
		case ContrastStyle.WindowText:
			return SystemColors.WindowText;
		case ContrastStyle.Original:
			return color;
		case ContrastStyle.DarkenMinor:
			amount = -ColorMath.MinorBrightnessStep;
			break;
		case ContrastStyle.DarkenMajor:
			amount = -ColorMath.MajorBrightnessStep;
			break;
		case ContrastStyle.LightenMinor:
			amount = ColorMath.MinorBrightnessStep;
			break;
		case ContrastStyle.LightenMajor:
			amount = ColorMath.MajorBrightnessStep;
			break;
		case ContrastStyle.BlackOrWhite:
			return GetBlackOrWhite(color);
		}
		// Darken and lighten styles reach this call with a signed amount, and any style not listed
		// in the switch arrives with amount 0.
		return ColorMath.AdjustBrightness(color, amount);
	}

	private static ContrastStyle ResolveAutoStyle(Color color, ContrastStyle style)
	{
		// Colors brighter than 0.4 are darkened and the rest are lightened. For example, yellow
		// has brightness (1+0)/2 = 0.5, so AutoMajor resolves to DarkenMajor.
		if (color.GetBrightness() > brightnessThreshold)
		{
			if (style != ContrastStyle.AutoMinor)
			{
				return ContrastStyle.DarkenMajor;
			}
			return ContrastStyle.DarkenMinor;
		}
		if (style != ContrastStyle.AutoMinor)
		{
			return ContrastStyle.LightenMajor;
		}
		return ContrastStyle.LightenMinor;
	}

	private static Color GetBlackOrWhite(Color color)
	{
		// Navy (0,0,128) has brightness about 0.25, so it gets white, while mid-gray 128 at about
		// 0.502 gets black.
		if (color.GetBrightness() > brightnessThreshold)
		{
			return Color.Black;
		}
		return Color.White;
	}

	static ContrastHelper()
	{
		brightnessThreshold = 0.4f;
	}
}

internal class RowRecord : PacketBase
{
	internal RowRecord()
	{
		SetCode(520);
		SetLength(16);
		Data = new byte[GetLength()];
	}

	internal void WriteRow(Row2 row)
	{
		// The last column is written as an exclusive end. Cells in columns 3 to 7 give 3 and 8,
		// and a row without cells writes 0 and 0.
		if (row.GetCellCount() > 0)
		{
			WriteRowWithBounds(row, row.GetFirstColumn(), row.GetLastColumn() + 1);
			return;
		}
		WriteRowWithBounds(row, 0, 0);
	}

	internal void WriteRowWithBounds(Row2 row, int firstColumn, int lastColumn)
	{
		// Bytes 0-1 hold the row index, 2-3 the first column, 4-5 the end column and 6-7 the first
		// two bytes of the height encoding. This method leaves bytes 8-11 untouched.
		Array.Copy(BitConverter.GetBytes((ushort)row.RowIndex), 0, Data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)firstColumn), 0, Data, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)lastColumn), 0, Data, 4, 2);
		Array.Copy(BitConverter.GetBytes(row.GetHeight()), 0, Data, 6, 2);
		int options = row.GetOptions();
		// Bits 12-15 move to bits 28-31 and the rest are kept. For example, 0x1234 becomes
		// 0x10000234.
		options = (options & 0xF000) << 16 | options & 0x0FFF0FFF;
		Array.Copy(BitConverter.GetBytes(options), 0, Data, 12, 4);
	}
}

internal class WindowInfoRecord : PacketBase
{
	internal WindowInfoRecord()
	{
		SetCode(2131);
	}

	internal void WriteDimensions(int first, int second, int third, int fourth)
	{
		// Each write method allocates a new 12-byte buffer, so a later call discards what an
		// earlier one wrote.
		SetLength(12);
		Data = new byte[GetLength()];
		// 83 and 8 are the low and high bytes of the code 2131 set in the constructor.
		Data[0] = 83;
		Data[1] = 8;
		Array.Copy(BitConverter.GetBytes((ushort)first), 0, Data, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)second), 0, Data, 6, 2);
		Array.Copy(BitConverter.GetBytes((ushort)third), 0, Data, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)fourth), 0, Data, 10, 2);
	}

	internal void WriteFlags(int flags)
	{
		SetLength(12);
		Data = new byte[GetLength()];
		Data[0] = 83;
		Data[1] = 8;
		// Only the low byte of flags is kept, so 0x1FF is stored as 0xFF.
		Data[4] = (byte)flags;
	}

	internal void WriteFlagsValue(int flags)
	{
		SetLength(12);
		Data = new byte[GetLength()];
		Data[0] = 83;
		Data[1] = 8;
		Data[4] = (byte)flags;
	}
}

internal class ItemListRecord : PacketBase
{
	internal ItemListRecord()
	{
		SetCode(2152);
	}

	internal void WriteItems(ItemCollection items)
	{
		// Each range takes 8 bytes after a fixed part. For example, two ranges give a length of
		// 47, with the ranges at bytes 27-42 and the options at 43-44.
		SetLength((short)(items.Ranges.Count * 8 + 31));
		Data = new byte[GetLength()];
		int offset = 0;
		Data[offset] = 104;
		Data[offset + 1] = 8;
		offset += 12;
		Data[offset] = 3;
		offset += 7;
		// Only the first two bytes of the int count's encoding are copied, at bytes 19-20.
		Array.Copy(BitConverter.GetBytes(items.Ranges.Count), 0, Data, offset, 2);
		offset += 2;
		Data[offset] = 4;
		offset += 6;
		foreach (CellRange5 range in items.Ranges)
		{
			Array.Copy(BitConverter.GetBytes(range.firstColumn), 0, Data, offset, 2);
			Array.Copy(BitConverter.GetBytes(range.lastColumn), 0, Data, offset + 2, 2);
			Array.Copy(BitConverter.GetBytes(range.firstRow), 0, Data, offset + 4, 2);
			Array.Copy(BitConverter.GetBytes(range.lastRow), 0, Data, offset + 6, 2);
			offset += 8;
		}
		// The options take 2 bytes right after the last range, and the final 2 bytes of the buffer
		// stay as allocated.
		Array.Copy(BitConverter.GetBytes(items.Options), 0, Data, offset, 2);
		offset += 4;
	}
}

internal class CodeRecord : PacketBase
{
	internal CodeRecord(ushort value)
	{
		// A value of zero is replaced by 8 before being stored as the record's 2-byte data, in
		// machine byte order.
		if (value == 0)
		{
			value = 8;
		}
		SetCode(85);
		SetLength(2);
		Data = BitConverter.GetBytes(value);
	}
}

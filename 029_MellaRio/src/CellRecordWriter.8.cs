/*
 * Copies one text box's formatting onto a target box and its cell: border line, fill, font and
 * font colour, offsets, locking, rotation, text or title, and fill and line styles. WriteCell
 * drives the work, calling WriteShapeFormat for the border and WriteFillInfo for the fill.
 * WriteFillInfo hands pattern, gradient and texture fills to WriteFillDefinition, which uses
 * WriteThemeColors for gradient stops and WriteFontDefinition for tiling or stretching. The
 * _usePalette field picks between two branches for locking and for line detail.
 */
using System;
using System.Drawing;
using System.IO;

internal partial class CellRecordWriter : IDisposable
{
	#region Methods

	private void WriteCell(TextBoxFormat A_0, CoordinateBox A_1, bool A_2)
	{
		string text = null;
		bool collected = false;
		Segment segment = null;
		Color color = default(Color);
		Color fontColor, segmentColor;
		WriteShapeFormat(A_0.GetBindingTracker(), A_1.GetCell().GetBorder());
		WriteFillInfo(A_0.GetAnimator(), A_1.GetCell().GetFill());
		// The content font and colour are applied only when content resolves or an index other
		// than -1 is set.
		if (A_0.ResolveContent() != null || A_0.GetIndex() != -1)
		{
			A_1.GetCell().SetFont(CreateFont(A_0.BuildContent()));
			if (!A_0.BuildContent().ColorData.IsAutomatic())
			{
				color = A_0.BuildContent().Color();
				if (!color.IsEmpty)
				{
					fontColor = A_0.BuildContent().Color();
					// A colour with zero alpha is made opaque by OR-ing in 0xFF000000 (-16777216),
					// which keeps its RGB; for example ARGB 0x00FF0000 becomes opaque red
					// 0xFFFF0000.
					if (fontColor.A != 0)
						A_1.GetCell().SetFontColor(A_0.BuildContent().Color());
					else
						A_1.GetCell().SetFontColor(Color.FromArgb(A_0.BuildContent().Color().ToArgb() | -16777216));
				}
			}
		}

		// Without the palette, locking is applied only when CanPresent is false; with it, locking
		// is always applied. In both branches a hidden box counts as locked.
		if (!_usePalette)
		{
			if (!A_0.CanPresent())
			{
				A_1.GetCell().SetOffsetX(A_0.GetOffsetXRaw());
				A_1.GetCell().SetOffsetY(A_0.GetOffsetYRaw());
				A_1.GetCell().SetLocked(A_0.IsLockedFlag() || A_0.IsHiddenFlag());
			}
		}
		else
		{
			if (!A_0.CanPresent())
			{
				A_1.GetCell().SetOffsetX(A_0.GetOffsetXRaw());
				A_1.GetCell().SetOffsetY(A_0.GetOffsetYRaw());
			}
			A_1.GetCell().SetLocked(A_0.IsLockedFlag() || A_0.IsHiddenFlag());
		}
		A_1.GetCell().SetVisible(true);
		A_1.SetRotation(A_0.GetAngle());
		// When the name is locked, text goes to the writer's title only under the palette with A_2
		// set, when there is a single cell or a border-kind layout, and the first cell has a value
		// that yields non-null text. Every other palette case with A_2 set clears the box text.
		// With A_2 set and no palette, nothing changes. With A_2 false, the text is cleared only
		// when a caption exists.
		if (A_0.GetNameLocked())
		{
			if (A_2)
			{
				if (_usePalette)
				{
					if (_workbook.Cells().Count == 1 || SegmentCollection2.IsBorderKind(_workbook.Layout()))
					{
						if (_workbook.Cells()[0].GetValue() != null)
						{
							text = GetCellText(_workbook.Cells()[0]);
							if (text != null)
							{
								_writer.GetTitle().SetText(text);
							}
							else
							{
								A_1.SetText("");
							}
						}
						else
						{
							A_1.SetText("");
						}
					}
					else
					{
						A_1.SetText("");
					}
				}
			}
			else if (A_0.Caption != null)
			{
				A_1.SetText("");
			}
		}
		else
		{
			// A box without a text frame gets its text cleared instead of the label.
			if (A_1.GetTextFrame() != null)
			{
				A_1.SetText(A_0.BuildLabel());
				if (A_0.GetEntries() != null)
				{
					collected = false;
					// Runs are collected only for more than one entry. The first entry's font
					// replaces the cell font when CollectRuns returns true or there is exactly one
					// entry; an empty list changes nothing.
					if (A_0.GetEntries().Count > 1)
					{
						collected = CollectRuns(A_0.GetEntries(), A_0.BuildLabel(), A_1.GetRuns());
					}
					if (collected || A_0.GetEntries().Count == 1)
					{
						segment = (Segment)A_0.GetEntries()[0];
						A_1.GetCell().SetFont(CreateFont(segment.GetFont()));
						color = segment.GetFont().Color();
						if (!color.IsEmpty)
						{
							segmentColor = segment.GetFont().Color();
							if (segmentColor.A != 0)
								A_1.GetCell().SetFontColor(segment.GetFont().Color());
							else
								A_1.GetCell().SetFontColor(Color.FromArgb(segment.GetFont().Color().ToArgb() | -16777216));
						}
					}
				}
			}
			else
			{
				A_1.SetText("");
			}
		}

		// Fill and line styles are applied last, on every path.
		A_1.SetFill(UnitConverter2.Translate(A_0.GetFillStyle()));
		A_1.SetLine(UnitConverter2.Translate(A_0.GetLineStyle()));
	}

    private Font CreateFont(FontFormat A_0)
    {
        FontStyle style = FontStyle.Regular;
        double size;
        string name;
        if (A_0.IsBold())
            style |= FontStyle.Bold;
        // Underline is chosen by a nonzero FontFamily value, as the code stands.
        if ((int)A_0.FontFamily() != 0)
            style |= FontStyle.Underline;
        if (A_0.HasNoOutline())
            style |= FontStyle.Strikeout;
        if (A_0.IsItalic())
            style |= FontStyle.Italic;
        size = A_0.FontSize();
        name = A_0.FontName();
        Font font;
        // If the Font constructor throws, FontRegistry supplies a style and construction is
        // retried with the same name and size. The retry is not guarded, so a second failure
        // propagates.
        try
        {
            font = new Font(name, (float)size, style);
        }
        catch
        {
            TextMetrics metrics = FontRegistry.FindFont(name, style, false);
            font = new Font(A_0.FontName(), (float)size, metrics.Style());
        }
        return font;
    }
    
    /// <summary>
    /// Returns false at the first differing name, bold, italic, size, underline or strikeout; other
    /// Font properties are not compared, and sizes must match exactly as floats.
    /// </summary>
    private bool FontsEqual(Font A_0, Font A_1)
	{
		if (A_0.Name != A_1.Name)
		{
			return false;
		}
		if (A_0.Bold != A_1.Bold)
		{
			return false;
		}
		if (A_0.Italic != A_1.Italic)
		{
			return false;
		}
		if (A_0.Size != A_1.Size)
		{
			return false;
		}
		if (A_0.Underline != A_1.Underline)
		{
			return false;
		}
		if (A_0.Strikeout != A_1.Strikeout)
		{
			return false;
		}

		return true;
	}

	private void WriteShapeFormat(StyleSource2 A_0, CanvasView A_1)
	{
		Color color = default(Color);
		// A null source leaves the target untouched. Invisible and automatic sources set only the
		// fill mode and return before style and colour are written.
		if (A_0 == null)
		{
			return;
		}
		if (!A_0.IsVisible())
		{
			A_1.SetFillMode(FillMode3.None);
			return;
		}
		if (A_0.IsAutomatic())
		{
			A_1.SetFillMode(FillMode3.Automatic);
			return;
		}
		A_1.SetStyle(UnitConverter2.Translate(A_0.GetStyle()));
		color = A_0.GetColor();
		// An empty colour switches the target to automatic colour rather than writing a value.
		if (!color.IsEmpty)
		{
			A_1.SetAutoColor(false);
			A_1.SetColor(ShadeColor(A_0.GetColor(), A_0.GetTransparency()));
		}
		else
		{
			A_1.SetAutoColor(true);
		}

		if (_usePalette)
		{
			if (A_0.HasCustomWeight())
			{
				// Points are converted to device units by DPI/72; at 96 DPI, 1.5 pt gives 1.5 * 96
				// / 72 = 2. Without a custom weight, the line width is left as it was.
				A_1.GetLine().SetWidth(A_0.GetWeightPoints() * _workbook.Workbook().GetDpi() / 72d);
			}
			A_1.GetLine().SetDashStyle(UnitConverter2.Translate(A_0.GetDashStyle()));
			A_1.GetLine().SetCompoundType(UnitConverter2.Translate(A_0.GetCompoundType()));
			A_1.GetLine().SetCapStyle(UnitConverter2.Translate(A_0.GetCapStyle()));
			A_1.GetLine().SetJoinStyle(UnitConverter2.Translate(A_0.GetJoinStyle()));
			A_1.GetLine().SetBeginArrowStyle(UnitConverter2.Translate(A_0.GetBeginArrowStyle()));
			A_1.GetLine().SetBeginArrowLength(UnitConverter2.Translate(A_0.GetBeginArrowLength()));
			A_1.GetLine().SetBeginArrowWidth(UnitConverter2.Translate(A_0.GetBeginArrowWidth()));
			A_1.GetLine().SetEndArrowStyle(UnitConverter2.Translate(A_0.GetEndArrowStyle()));
			A_1.GetLine().SetEndArrowLength(UnitConverter2.Translate(A_0.GetEndArrowLength()));
			A_1.GetLine().SetEndArrowWidth(UnitConverter2.Translate(A_0.GetEndArrowWidth()));
			if (A_0.GetGradient() != null)
			{
				WriteThemeColors(A_0.GetGradient(), A_1.GetGradientOptions());
			}
		}
		else
		{
			A_1.GetLine().SetWeight(UnitConverter2.Translate(A_0.GetWeight()));
			A_1.GetLine().SetWidth((double)UnitConverter2.Translate(A_0.GetWidth()));
		}
	}

	private void WriteFillInfo(Animator A_0, FillContext A_1)
	{
		if (A_0 == null)
		{
			return;
		}

		Color foreColor = default(Color);
		Color backColor = default(Color);
		// The mode set here from the fill type may be overwritten by WriteFillDefinition for
		// pattern, gradient and texture definitions.
		A_1.SetFillMode(UnitConverter2.Translate(A_0.GetFillType()));
		if (A_0.GetFillType() == LockState.Solid)
		{
			foreColor = A_0.GetForeColor();
			if (!foreColor.IsEmpty)
				A_1.SetForeColor(ShadeColor(A_0.GetForeColor(), A_0.GetTransparency()));
			backColor = A_0.GetBackColor();
			if (!backColor.IsEmpty)
				A_1.SetBackColor(ShadeColor(A_0.GetBackColor(), A_0.GetTransparency()));
		}

		if (A_0.HasDefinition())
			WriteFillDefinition(A_0.GetDefinition(), A_1);
		// Visibility is written after every other fill property.
		A_1.SetVisible(A_0.IsVisible());
    }

    private void WriteFillDefinition(CellFormat9 A_0, FillContext A_1)
	{
		IHatchBrush brush = A_1.GetBrush();
		switch (A_0.Mode())
		{
			case AccessMode.Pattern:
				A_1.SetFillMode(FillMode3.Pattern);
				// Pattern colours come from the parent container and are made opaque before being
				// passed to the brush.
				Color backColor = ToOpaque(A_0.GetParentContainer().GetBackColor());
				Color foreColor = ToOpaque(A_0.GetParentContainer().GetForeColor());
				brush.SetPattern(backColor, foreColor, UnitConverter2.Translate(A_0.Comment()));
				break;
			case AccessMode.Gradient:
				A_1.SetFillMode(FillMode3.Gradient);
				WriteThemeColors(A_0.NumberPart(), brush.GetGradient());
				break;
			case AccessMode.Texture:
				A_1.SetFillMode(FillMode3.Texture);
				byte[] imageBytes = A_0.FontPart().GetSecretBytes();
				// The stream is left open, which Image.FromStream requires for as long as the
				// image is in use. Tiling or stretch settings are written before the image is
				// attached.
				MemoryStream imageStream = new MemoryStream(imageBytes);
				Image image = Image.FromStream(imageStream);
				WriteFontDefinition(A_0, A_0.FontPart(), brush.Brush());
				brush.Brush().SetImage(image);
				break;
		}
	}

	private void WriteThemeColors(FillStyle A_0, IPathFillOptions A_1)
	{
		A_1.SetAngle((float)A_0.Angle());
		A_1.SetGradientType(UnitConverter2.Translate(A_0.GetFillKind()));
		A_1.SetFocus(UnitConverter2.Translate(A_0.GetHitZone()));
		// Stops are appended in source order to whatever stops the options already hold.
		for (int i = 0; i < A_0.Stops().Count; i++)
		{
			ColorEntry stop = A_0.Stops()[i];
			Color redSource = stop.GetBrush().Color;
			int red = redSource.R;
			Color greenSource = stop.GetBrush().Color;
			int green = greenSource.G;
			Color blueSource = stop.GetBrush().Color;
			int blue = blueSource.B;
			// Opacity is read as a percentage and scaled to alpha with integer division, so 50
			// gives 50 * 255 / 100 = 127. The brush colour's own alpha is dropped.
			Color stopColor = Color.FromArgb(stop.GetOpacity() * 255 / 100, red, green, blue);
			A_1.GetStops().Add(stopColor, (float)stop.GetPosition());
		}
	}


	private void WriteFontDefinition(CellFormat9 A_0, DocumentProtection A_1, FontTarget A_2)
	{
		// Transparency is written even when A_1 is null. The rest depends on A_1.
		A_2.SetTransparency(A_0.GetParentContainer().GetTransparency());
		if (A_1 == null)
		{
			return;
		}
		A_2.SetTiled(A_1.IsCertificateEncryptor());
		// IsCertificateEncryptor selects tiling, with offsets, scale, alignment and flip.
		// Otherwise a stretch mode with edge offsets and rotate-with-shape is written.
		if (A_1.IsCertificateEncryptor())
		{
			A_2.SetTileOffsetX(A_1.GetCertificateEncryptor().GetOffsetX());
			A_2.SetTileOffsetY(A_1.GetCertificateEncryptor().GetOffsetY());
			A_2.SetTileScaleX(A_1.GetCertificateEncryptor().GetScaleX());
			A_2.SetTileScaleY(A_1.GetCertificateEncryptor().GetScaleY());
			A_2.SetTileAlignment(UnitConverter2.Translate(A_1.GetCertificateEncryptor().GetAlignment()));
			A_2.SetTileFlip(UnitConverter2.Translate(A_1.GetCertificateEncryptor().GetFlipMode()));
		}
		else
		{
			A_2.SetStretchMode(UnitConverter2.Translate(A_1.GetPasswordEncryptor().GetMode()));
			A_2.SetLeftOffset(A_1.GetPasswordEncryptor().GetLeft());
			A_2.SetTopOffset(A_1.GetPasswordEncryptor().GetTop());
			A_2.SetRightOffset(A_1.GetPasswordEncryptor().GetRight());
			A_2.SetBottomOffset(A_1.GetPasswordEncryptor().GetBottom());
			A_2.SetRotateWithShape(A_1.GetPasswordEncryptor().GetRotateWithShape());
		}
	}

	#endregion Methods
}

/*
 * Translates chart and cell formatting (gradient fills, color blends, border entries, colors) into
 * writer option objects and handles the writer's disposal. The gradient helpers only add stops, an
 * angle, a shape or a fill mode to the options they are given, chosen by a mode and a variant
 * number. WriteTableRows copies each border record onto the matching entry of a formula cell,
 * delegating fill and shape formatting to other writer methods. Dispose, Close and the finalizer
 * all funnel into Dispose3, which releases the two renderers at most once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class CellRecordWriter : IDisposable
{
	private void WriteGradientFill(IPathFillOptions options, ColorMode2 mode, int variant, Color firstColor, Color secondColor)
	{
		// Vertical gets 0 degrees and the other two linear modes 90; variant 1 runs first to
		// second color, 2 reverses it, 3 mirrors first-second-first, and any other variant gives
		// second-first-second.
		if (mode == ColorMode2.Horizontal || mode == ColorMode2.Linear || mode == ColorMode2.Vertical)
		{
			if (mode != ColorMode2.Vertical)
			{
				options.SetAngle(90f);
			}
			else
			{
				options.SetAngle(0f);
			}
			if (variant == 1)
			{
				options.GradientStops().Add(firstColor, 0f);
				options.GradientStops().Add(secondColor, 100f);
				return;
			}
			if (variant == 2)
			{
				options.GradientStops().Add(secondColor, 0f);
				options.GradientStops().Add(firstColor, 100f);
				return;
			}
			if (variant == 3)
			{
				options.GradientStops().Add(firstColor, 0f);
				options.GradientStops().Add(secondColor, 50f);
				options.GradientStops().Add(firstColor, 100f);
				return;
			}
			options.GradientStops().Add(secondColor, 0f);
			options.GradientStops().Add(firstColor, 50f);
			options.GradientStops().Add(secondColor, 100f);
			return;
		}
		// Diagonal modes reuse the same four stop layouts at -45 or 45 degrees; as in the linear
		// branch, no shape is set.
		if (mode == ColorMode2.DiagonalDown || mode == ColorMode2.DiagonalUp)
		{
			if (mode == ColorMode2.DiagonalDown)
			{
				options.SetAngle(-45f);
			}
			else
			{
				options.SetAngle(45f);
			}
			if (variant == 1)
			{
				options.GradientStops().Add(firstColor, 0f);
				options.GradientStops().Add(secondColor, 100f);
				return;
			}
			if (variant == 2)
			{
				options.GradientStops().Add(secondColor, 0f);
				options.GradientStops().Add(firstColor, 100f);
				return;
			}
			if (variant == 3)
			{
				options.GradientStops().Add(firstColor, 0f);
				options.GradientStops().Add(secondColor, 50f);
				options.GradientStops().Add(firstColor, 100f);
				return;
			}
			options.GradientStops().Add(secondColor, 0f);
			options.GradientStops().Add(firstColor, 50f);
			options.GradientStops().Add(secondColor, 100f);
			return;
		}
		// Two fixed stops with a rectangular shape; the variant only picks the corner, with any
		// value other than 1 to 3 falling to bottom-right.
		if (mode == ColorMode2.FromCorner)
		{
			options.GradientStops().Add(firstColor, 0f);
			options.GradientStops().Add(secondColor, 100f);
			options.SetShape(GradientShape2.Rectangular);
			if (variant == 1)
			{
				options.SetFillMode(FillMode.TopLeft);
				return;
			}
			if (variant == 2)
			{
				options.SetFillMode(FillMode.TopRight);
				return;
			}
			if (variant == 3)
			{
				options.SetFillMode(FillMode.BottomLeft);
				return;
			}
			options.SetFillMode(FillMode.BottomRight);
			return;
		}
		// Every remaining mode becomes a path gradient, where only variant 1 keeps first-to-second
		// order and any other variant reverses it.
		options.SetShape(GradientShape2.Path);
		if (variant == 1)
		{
			options.GradientStops().Add(firstColor, 0f);
			options.GradientStops().Add(secondColor, 100f);
			return;
		}
		options.GradientStops().Add(secondColor, 0f);
		options.GradientStops().Add(firstColor, 100f);
	}

	private void WriteColorBlend(IPathFillOptions options, ColorBlend blend, int angle)
	{
		options.SetShape(GradientShape2.Linear);
		// Inputs 90, 0 and 270 are remapped to 0, 90 and 180; any other angle passes through
		// unchanged.
		if (angle == 90)
		{
			options.SetAngle(0f);
		}
		else if (angle == 0)
		{
			options.SetAngle(90f);
		}
		else if (angle == 270)
		{
			options.SetAngle(180f);
		}
		else
		{
			options.SetAngle((float)angle);
		}
		// Only inputs 0, 90 and 270 reach this forward branch, since the remapped angle equals 0
		// or 90 only for those inputs; Positions must be at least as long as Colors.
		if (options.GetAngle() == 90f || options.GetAngle() == 0f || angle == 270)
		{
			for (int i = 0; i < blend.Colors.Length; i++)
			{
				options.GradientStops().Add(blend.Colors[i], blend.Positions[i] * 100f);
			}
			return;
		}
		// Other angles add stops in reverse with mirrored positions, e.g. colors A,B,C at 0, 0.3,
		// 1 become C at 0, B at 70, A at 100.
		for (int j = blend.Colors.Length - 1; j >= 0; j--)
		{
			options.GradientStops().Add(blend.Colors[j], 100f - blend.Positions[j] * 100f);
		}
	}

	private string GetCurrencySymbol(int formatIndex, out bool alternate)
	{
		// Set before the switch so every path leaves it defined; only indexes 14 through 19 set it
		// true.
		alternate = false;
		// Indexes 5, 6, 42 and 44 prefix the current culture's currency symbol, so their output
		// varies with the thread culture.
		NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
		switch (formatIndex)
		{
		case 1:
			return "";
		case 2:
			return "";
		case 3:
			return "";
		case 4:
			return "";
		case 5:
		case 6:
			return currentInfo.CurrencySymbol + "";
		case 7:
		case 8:
			return "";
		case 9:
			return "";
		case 10:
			return "";
		case 11:
			return "";
		case 12:
			return "";
		case 13:
			return "";
		case 14:
			alternate = true;
			return "";
		case 15:
			alternate = true;
			return "";
		case 16:
			alternate = true;
			return "";
		case 17:
			alternate = true;
			return "";
		case 18:
			alternate = true;
			return "";
		case 19:
			alternate = true;
			return "";
		case 20:
			return "";
		case 21:
			return "";
		case 22:
			return "";
		case 23:
		case 24:
			return "";
		case 25:
		case 26:
			return "";
		case 27:
		case 36:
		case 50:
		case 52:
		case 57:
			return "";
		case 28:
		case 29:
		case 51:
		case 53:
		case 54:
		case 58:
			return "";
		case 30:
			return "";
		case 31:
			return "";
		case 32:
			return "";
		case 33:
			return "";
		case 34:
		case 55:
			return "";
		case 35:
		case 56:
			return "";
		case 37:
			return "";
		case 38:
			return "";
		case 39:
			return "";
		case 40:
			return "";
		case 41:
			return "";
		case 42:
			return currentInfo.CurrencySymbol + "";
		case 43:
			return "";
		case 44:
			return currentInfo.CurrencySymbol + "";
		case 45:
			return "";
		case 46:
			return "";
		case 47:
			return "";
		case 48:
			return "";
		default:
			return "";
		}
	}

	private void WriteTableRows(FormulaCell formulaCell, SheetCell sheetCell)
	{
		// The enumerator is walked and disposed by hand, matching what a foreach loop does.
		IEnumerator enumerator = sheetCell.Borders().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellRecord record = (CellRecord)enumerator.Current;
				MarkerKind2 kind = UnitConverter2.ToMarkerKind(record.Kind);
				// Each record's kind selects the entry to update, so the formula cell is expected
				// to hold an entry for every kind appearing in the borders.
				int index = formulaCell.Entries().IndexOf(kind);
				CellRecord6 entry = formulaCell.Entries()[index];
				entry.SetVisible(record.IsVisible);
				if (!record.IsVisible)
				{
					// The hidden value is copied only for invisible records, and major or minor
					// values only for entries of that kind.
					entry.SetHiddenValue(record.HiddenValue());
				}
				WriteShapeFormat((StyleSource2)record, entry.Format());
				if (kind == MarkerKind2.Major)
				{
					entry.SetMajorValue(record.MajorValue());
				}
				else if (kind == MarkerKind2.Minor)
				{
					entry.SetMinorValue(record.MinorValue());
				}
				entry.SetWidth(record.Width());
				entry.SetStyle(record.Style());
				WriteStyledCell(record.Source(), entry.Fill(), sheetCell.ValueToken());
				if (record.HasOverride())
				{
					// The override value is copied only when the record reports one, leaving the
					// entry's existing value otherwise.
					entry.SetOverrideValue(record.OverrideValue());
				}
				entry.SetLineColor(record.LineColor());
				entry.SetTransparency(record.Transparency());
				entry.SetAuto(record.IsAuto());
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	private void WriteElement(Annotation annotation, ElementOptions options)
	{
		// Fill is written before the outline; the cast throws InvalidCastException if the
		// annotation is not an Animator.
		WriteFillInfo((Animator)annotation, options.FillOptions());
		WriteElement(annotation.Outline(), options.LineOptions());
	}

	private void WriteShape(OutlineStyle outline, ControlBase control)
	{
		WriteFillInfo((Animator)outline, control.FillOptions());
		WriteElement(outline.Outline(), control.LineOptions());
	}

	private Color AdjustAlpha(Color color, int percent)
	{
		// Integer arithmetic truncates, so 50 percent gives alpha 127; a percent outside 0 to 100
		// gives an alpha outside 0 to 255, which FromArgb rejects.
		return Color.FromArgb(percent * 255 / 100, color);
	}

	private Color ToOpaque(Color color)
	{
		return Color.FromArgb(255, color.R, color.G, color.B);
	}

	private Color ShadeColor(Color color, double shade)
	{
		// A shade of exactly 0.5 returns the color unchanged, alpha included; either branch
		// rebuilds the color without alpha, so the result is opaque.
		if (shade < 0.5)
		{
			// Below 0.5 each channel is scaled down, e.g. shade 0.25 gives factor 0.5 and R 200
			// becomes 100.
			double factor = shade * 2.0;
			color = Color.FromArgb((int)((double)color.R * factor), (int)((double)color.G * factor), (int)((double)color.B * factor));
		}
		else if (shade > 0.5)
		{
			// Above 0.5 each channel moves toward 255 by the factor, e.g. shade 0.75 gives factor
			// 0.5 and R 100 becomes 177 after truncation.
			double factor = (1.0 - shade) * 2.0;
			color = Color.FromArgb((int)((double)color.R + (double)(255 - color.R) * factor), (int)((double)color.G + (double)(255 - color.G) * factor), (int)((double)color.B + (double)(255 - color.B) * factor));
		}
		return color;
	}

	private bool IsReservedToken(TokenKind3 token)
	{
		switch (token)
		{
		case TokenKind3.Area:
		case TokenKind3.MemArea:
		case TokenKind3.MemError:
		case TokenKind3.MemNoMemory:
		case TokenKind3.MemFunction:
		case TokenKind3.RefError:
		case TokenKind3.AreaError:
			return true;
		}
		switch (token)
		{
		case TokenKind3.NameX:
		case TokenKind3.Ref3D:
		case TokenKind3.RefError3D:
		case TokenKind3.AreaError3D:
		case TokenKind3.RefN3D:
		case TokenKind3.AreaN3D:
		case TokenKind3.ArrayA:
			return true;
		case TokenKind3.Area3D:
			return false;
		}
		return false;
	}

	~CellRecordWriter()
	{
		// The finalizer passes false so the renderer objects are not touched during finalization.
		Dispose3(false);
	}

	public void Dispose()
	{
		Dispose3(true);
		// Suppressing finalization after explicit disposal avoids a second, redundant Dispose3
		// call from the finalizer.
		GC.SuppressFinalize(this);
	}

	public void Close()
	{
		Dispose();
	}

	protected virtual void Dispose3(bool disposing)
	{
		// The flag makes repeated Dispose or Close calls no-ops, so each renderer is disposed at
		// most once.
		if (isDisposed)
		{
			return;
		}
		if (disposing)
		{
			if (bitmapRenderer != null)
			{
				bitmapRenderer.Dispose();
			}
			if (metafileRenderer != null)
			{
				metafileRenderer.Dispose();
			}
		}
		isDisposed = true;
	}
}
